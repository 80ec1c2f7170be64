using System;
using System.Collections.Generic;
using Encore.EDI.DataContainers.Types.DeviceData;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.ListManagement;

namespace EncoreLite.DAL
{
    /// <summary>
    /// The user preferences.
    /// </summary>
    public class Settings : DataSingleton<Settings>
    {
        /// <summary>
        /// Gets the preferences.
        /// </summary>
        public SettingsData Data { get; } = new SettingsData();
    }

    /// <summary>
    /// The physicians, by physician GUID.
    /// </summary>
    public class PhysicianList : DataSingleton<PhysicianList>
    {
        /// <summary>
        /// Gets the physicians by physician GUID.
        /// </summary>
        public Dictionary<Guid, PhysicianData> Physicians { get; } = new Dictionary<Guid, PhysicianData>();
    }

    /// <summary>
    /// Base of the equipment model lists, which hold their models by model GUID.
    /// </summary>
    /// <typeparam name="TList">The list's own class.</typeparam>
    /// <typeparam name="TData">The model class.</typeparam>
    public abstract class EquipmentList<TList, TData> : DataSingleton<TList>
        where TList : EquipmentList<TList, TData>, new()
        where TData : EquipmentData
    {
        /// <summary>
        /// Gets the models by model GUID.
        /// </summary>
        public Dictionary<Guid, TData> Entries { get; } = new Dictionary<Guid, TData>();

        /// <summary>
        /// Finds a model.
        /// </summary>
        /// <param name="modelGuid">The GUID of the model.</param>
        /// <returns>The model, or null when the list does not hold it.</returns>
        protected TData Find(Guid modelGuid)
        {
            Entries.TryGetValue(modelGuid, out TData data);
            return data;
        }
    }

    /// <summary>
    /// The mask models.
    /// </summary>
    public class MaskList : EquipmentList<MaskList, MaskData>
    {
        /// <summary>
        /// Gets a mask model.
        /// </summary>
        /// <param name="modelGuid">The GUID of the model.</param>
        /// <returns>The model, or null when it is unknown.</returns>
        public MaskData GetMask(Guid modelGuid)
        {
            return Find(modelGuid);
        }
    }

    /// <summary>
    /// The humidifier models.
    /// </summary>
    public class HumidifierList : EquipmentList<HumidifierList, HumidifierData>
    {
        /// <summary>
        /// Gets a humidifier model.
        /// </summary>
        /// <param name="modelGuid">The GUID of the model.</param>
        /// <returns>The model, or null when it is unknown.</returns>
        public HumidifierData GetHumidifier(Guid modelGuid)
        {
            return Find(modelGuid);
        }
    }

    /// <summary>
    /// The accessory models.
    /// </summary>
    public class AccessoryList : EquipmentList<AccessoryList, AccessoryData>
    {
        /// <summary>
        /// Gets an accessory model.
        /// </summary>
        /// <param name="modelGuid">The GUID of the model.</param>
        /// <returns>The model, or null when it is unknown.</returns>
        public AccessoryData GetAccessory(Guid modelGuid)
        {
            return Find(modelGuid);
        }
    }

    /// <summary>
    /// The status and capabilities of the devices, by serial number.
    /// </summary>
    public class DeviceStatusDataAccess : DataSingleton<DeviceStatusDataAccess>
    {
        /// <summary>
        /// Gets the device statuses by serial number.
        /// </summary>
        public Dictionary<string, AutoIQTrialStatusData> Statuses { get; } = new Dictionary<string, AutoIQTrialStatusData>();

        /// <summary>
        /// Gets the status of a device.
        /// </summary>
        /// <param name="serialNumber">The serial number of the device.</param>
        /// <returns>The status, or null when it is unknown.</returns>
        public AutoIQTrialStatusData GetAutoIQTrialStatus(string serialNumber)
        {
            Statuses.TryGetValue(serialNumber, out AutoIQTrialStatusData status);
            return status;
        }
    }
}
