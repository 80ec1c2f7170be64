using System;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.Prescription;
using Philips.Respironics.TherapyDataContainers.PTD;

namespace EncoreLite.DAL
{
    /// <summary>
    /// Base of the interaction managers: holds the interaction's data.
    /// </summary>
    /// <typeparam name="TData">The class of the interaction's data.</typeparam>
    public abstract class InteractionManager<TData> : IInteractionManager where TData : InteractionData
    {
        /// <summary>
        /// Gets or sets the data of the interaction.
        /// </summary>
        public TData Data { get; set; }

        /// <summary>
        /// Gets the data of the interaction.
        /// </summary>
        public InteractionData InteractionData
        {
            get { return Data; }
        }
    }

    /// <summary>
    /// The manager of an interaction that carries only its interaction data, such as patient messages,
    /// a performance check or a device.
    /// </summary>
    public class InteractionManager : InteractionManager<InteractionData>
    {
    }

    /// <summary>
    /// The manager of a therapy download.
    /// </summary>
    public class DownloadInteraction : InteractionManager<DownloadInteractionData>
    {
        /// <summary>
        /// Gets or sets the GUID of the patient the download belongs to.
        /// </summary>
        public Guid PatientGuid { get; set; }

        /// <summary>
        /// Gets or sets the therapy data of the device.
        /// </summary>
        public PatientTherapyDeviceData PTD { get; set; }

        /// <summary>
        /// Gets or sets the raw therapy data as downloaded.
        /// </summary>
        public byte[] RawTherapyData { get; set; }
    }

    /// <summary>
    /// The manager of a mask prescription.
    /// </summary>
    public class MaskRxInteraction : InteractionManager<MaskRxInteractionData>
    {
    }

    /// <summary>
    /// The manager of a humidifier prescription.
    /// </summary>
    public class HumidifierRxInteraction : InteractionManager<HumidifierRxInteractionData>
    {
    }

    /// <summary>
    /// The manager of an accessory prescription.
    /// </summary>
    public class AccessoryRxInteraction : InteractionManager<AccessoryRxInteractionData>
    {
    }
}

namespace EncoreLite.DataContainers.Archive
{
    /// <summary>
    /// The manager of a device prescription.
    /// </summary>
    public class DeviceRxInteraction : EncoreLite.DAL.InteractionManager<DevicePrescriptionData>
    {
    }
}
