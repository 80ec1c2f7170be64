// Stand-in for the Encore Pro data transfer objects (EncorePro.DAL.Interface.*): plain serializable
// containers with the members that the export writes.
using System;
using System.Collections.Generic;
using Encore.DataContainers;
using EncorePro.DAL.Interface.DataContainers.Base;
using Philips.Respironics.TherapyDataContainers.PTD;
using Philips.Respironics.TherapyDataContainers.PTD.Periodic;

namespace EncorePro.DAL.Interface.DataContainers
{
    public enum ExportResults
    {
        Success,
        Warning,
        Fail
    }
}

namespace EncorePro.DAL.Interface.DataContainers.Base
{
    public enum StoredTherapyDataTypes
    {
        PTDSummary,
        PSTDSummary
    }
}

namespace EncorePro.DAL.Interface.DataContainers.Office
{
    [Serializable]
    public class OfficeDT
    {
    }
}

namespace EncorePro.DAL.Interface.DataContainers.InsuranceProvider
{
    [Serializable]
    public class InsuranceProviderDT
    {
    }
}

namespace EncorePro.DAL.Interface.DataContainers.Reminder
{
    [Serializable]
    public class ReminderDT
    {
    }

    [Serializable]
    public class ReminderInteractionDT
    {
    }
}

namespace EncorePro.DAL.Interface.DataContainers.ListManagement
{
    [Serializable]
    public class EquipmentDT
    {
        public EquipmentType EquipmentType { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
    }

    [Serializable]
    public class PrivateLabelDeviceDT
    {
    }
}

namespace EncorePro.DAL.Interface.DataContainers.People
{
    public enum PreferredContactMethods
    {
        Phone,
        EMail
    }

    [Serializable]
    public class PhysicianDT
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string Fax { get; set; }
        public string GroupPractice { get; set; }
        public string HospitalAffiliation { get; set; }
        public string LastName { get; set; }
        public string PostalCode { get; set; }
        public string Specialty { get; set; }
        public string State { get; set; }
        public string Title { get; set; }
        public string UniquePhysicianId { get; set; }
        public string Url { get; set; }
        public string WorkPhone { get; set; }
        public bool Active { get; set; }
        public string EntityId { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastUpdate { get; set; }
    }

    [Serializable]
    public class ClinicianDT
    {
        public bool Active { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastUpdate { get; set; }
        public Guid EntityId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int ClinicianRole { get; set; }
    }

    [Serializable]
    public class PatientDTSetting
    {
        public object SettingValue { get; set; }
        public int SettingDefinitionId { get; set; }
    }

    [Serializable]
    public class PatientDT
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AlternatePhone { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string EMail { get; set; }
        public string FaclityPatientID { get; set; }
        public string FirstName { get; set; }
        public string HomePhone { get; set; }
        public string LastName { get; set; }
        public bool PatientActive { get; set; }
        public Guid PatientGUID { get; set; }
        public string EntityId { get; set; }
        public string PostalCode { get; set; }
        public int StartOfDayHour { get; set; }
        public string State { get; set; }
        public string WorkPhone { get; set; }
        public DateTime LastUpdate { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid ClinicianGUID { get; set; }
        public PreferredContactMethods PreferredContactMethod { get; set; }
        public Guid ReferringPhysicianEPGUID { get; set; }
        public List<PatientDTSetting> PatientSettings { get; set; }
    }
}

namespace EncorePro.DAL.Interface.DataContainers.Prescription
{
    [Serializable]
    public class PrescriptionHistoryDT
    {
        public DateTime ActionDate { get; set; }
        public PrescriptionTypes PrescriptionType { get; set; }
        public int PrescriptionId { get; set; }
    }

    [Serializable]
    public class DeviceRxSettingsDT
    {
        public int PrescriptionId { get; set; }
        public string SettingCode { get; set; }
        public object SettingValue { get; set; }
        public string ValueType { get; set; }
        public int PrescriptionSettingID { get; set; }
    }

    [Serializable]
    public class RxSettingsWrapperDT
    {
        public int PrescriptionId { get; set; }
        public int Rank { get; set; }
        public string UnitMode { get; set; }
        public string UnitModeAttribute { get; set; }
        public List<DeviceRxSettingsDT> DeviceSettings { get; set; }
    }

    [Serializable]
    public class DeviceRxDT
    {
        public int CheckSum { get; set; }
        public Guid InteractionGUID { get; set; }
        public DateTime InteractionTime { get; set; }
        public InteractionTypes InteractionType { get; set; }
        public DateTime LastUpdate { get; set; }
        public Guid PrescribedBy { get; set; }
        public string SerialNumber_LotNumber { get; set; }
        public string UnitModelNumber { get; set; }
        public Guid CreatedBy { get; set; }
        public int PrescriptionID { get; set; }
        public string DeviceCode { get; set; }
        public string EntityId { get; set; }
        public string CircuitType { get; set; }
        public int PrescriptionState { get; set; }
        public List<RxSettingsWrapperDT> PrescriptionSettings { get; set; }
        public List<PrescriptionHistoryDT> PrescriptionHistories { get; set; }
    }

    [Serializable]
    public class AccessoryPrescriptionDT
    {
        public List<PrescriptionHistoryDT> PrescriptionHistories { get; set; }
        public Guid InteractionGUID { get; set; }
        public InteractionTypes InteractionType { get; set; }
        public DateTime InteractionTime { get; set; }
        public DateTime LastUpdate { get; set; }
        public Guid CreatedBy { get; set; }
        public string EntityId { get; set; }
        public string Description { get; set; }
        public EquipmentType EquipmentType { get; set; }
        public string Comments { get; set; }
        public Guid PrescribedBy { get; set; }
        public string SerialNumber_LotNumber { get; set; }
    }
}

namespace EncorePro.DAL.Interface.DataContainers.Interaction
{
    [Serializable]
    public class DownloadDT
    {
        public Guid CreatedBy { get; set; }
        public DateTime DateCreated { get; set; }
        public string EntityId { get; set; }
        public Guid InteractionGUID { get; set; }
        public DateTime InteractionTime { get; set; }
        public InteractionTypes InteractionType { get; set; }
        public DateTime LastUpdate { get; set; }
        public PatientTherapyDeviceData PTDContainer { get; set; }
        public StoredTherapyDataTypes SerializedType { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceSerial { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public IDictionary<uint, List<Channel>> Channels { get; set; }
        public byte[] TherapyData { get; set; }
    }

    [Serializable]
    public class DeviceStatusDT
    {
        public string DeviceFirmwareVersion { get; set; }
        public string SerialNumber { get; set; }
        public string UnitModel { get; set; }
        public ushort TotalAutoTrialDays { get; set; }
        public byte AutoTrialRxDaysIssued { get; set; }
        public byte AutoTrialRxdaysUsed { get; set; }
        public int MinimumTherapyHoursAchieved { get; set; }
        public int ContinuousTherapyHoursAchieved { get; set; }
        public bool IsInAutoTrialMode { get; set; }
        public bool IsInCPAPCheckMode { get; set; }
        public bool AutoBiLevelTrialCapable { get; set; }
        public bool BiLevelTrialCapable { get; set; }
        public bool AutoTrialCapable { get; set; }
        public bool CPAPCheckCapable { get; set; }
    }

    [Serializable]
    public class FOSQDT
    {
    }

    [Serializable]
    public class ESSDT
    {
    }

    [Serializable]
    public class PatientContactDT
    {
    }

    [Serializable]
    public class PhoneInComplianceDT
    {
    }

    [Serializable]
    public class NoteDT
    {
    }

    [Serializable]
    public class ShortFOSQDT
    {
    }

    [Serializable]
    public class ComplianceVICDT
    {
    }
}
