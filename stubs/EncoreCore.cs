// Stand-in for the shared Encore libraries: exceptions, the shared enums and containers, the device
// prescription data-access contract, device status data, and the utility and lookup helpers.
using System;

namespace Encore.Exception
{
    public class EncoreNetException : System.Exception
    {
        public EncoreNetException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace Encore.DataContainers
{
    public enum InteractionTypes
    {
        Download = 1,
        TherapyChartsDownload = Download,
        Device_Prescription = 2,
        DeviceRx = Device_Prescription,
        Mask_Prescription = 3,
        Mask = Mask_Prescription,
        MaskSetting = Mask_Prescription,
        Humidifier_Prescription = 4,
        HumidifierSetting = Humidifier_Prescription,
        Device = 5,
        Accessory_Prescription = 6,
        PerformanceCheck = 7,
        PatientMessages = 8,
        PrescriptionSettings = 9,
        ImportedTherapyData = 10
    }

    public enum EquipmentType
    {
        Device,
        Mask,
        Humidifier,
        Accessory
    }

    public enum PrescriptionTypes
    {
        New,
        Change
    }

    public enum EncoreProducts
    {
        EncorePro = 1
    }

    public enum Country
    {
        USA,
        Canada
    }

    public enum UnitOfPressure
    {
        CMH2O,
        HPA,
        GCM2
    }

    public enum LeakDisplayed
    {
        TotalLeakage,
        UnintentionalLeakage
    }
}

namespace Encore.DataContainers.Prescription
{
    public class DeviceData
    {
        public string Model { get; set; }
        public string Description { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceFirmwareVersion { get; set; }
    }

    public class DeviceRxData
    {
        public Guid InteractionGuid { get; set; }
        public DateTime InteractionTime { get; set; }
        public string SerialNumber { get; set; }
        public string ModelNumber { get; set; }
    }
}

namespace Encore.DAL.Interface.Prescription
{
    public interface IDeviceRxDataAccess
    {
        Encore.DataContainers.Prescription.DeviceRxData LoadDevicePrescriptionSettingsByDate(DateTime date, int patientId);
    }
}

namespace Encore.EDI.DataContainers.Types.DeviceData
{
    public class AutoIQTrialStatusData
    {
        public string DeviceFirmwareVersion { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string UnitModelNumber { get; set; }
        public int? TotalAutoIQTrialDays { get; set; }
        public int? AutoTrialRxDaysIssued { get; set; }
        public int? AutoTrialRxDaysUsed { get; set; }
        public int? MinimumTherapyHoursAchieved { get; set; }
        public int? ContinuousTherapyHoursAchieved { get; set; }
        public bool? IsInAutoTrialMode { get; set; }
        public bool? IsInAutoCheckMode { get; set; }
        public bool? AutoBiLevelTrialCapable { get; set; }
        public bool? BiLevelTrialCapable { get; set; }
        public bool? AutoTrialCapable { get; set; }
        public bool? AutoCheckCapable { get; set; }
    }
}

namespace Encore.Utilities
{
    public static class Utility
    {
        public static T EnumTypeTo<T>(string name, T defaultValue) where T : struct
        {
            return Enum.TryParse(name, out T value) ? value : defaultValue;
        }
    }

    public static class LookupTables
    {
        public static string GetDeviceDescriptionByUnitModel(string unitModel)
        {
            return unitModel;
        }
    }
}
