/*
 * Maps device status, device prescription, patient, download, clinician and physician data into
 * the export containers whose names end in DT. Each public static method builds and returns a new
 * export object from its inputs alone, and no state is shared between calls, so they can be called
 * in any order. Most of them reject a null main argument, but the physician converter returns an
 * empty object instead. The prescription converter does the most work: it turns each settings
 * dictionary into a ranked wrapper and adds one or two history entries depending on the
 * prescription type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.EDI.DataContainers.Types.DeviceData;
using EncorePro.DAL.Interface;
using EncorePro.DAL.Interface.DataContainers.Interaction;
using EncorePro.DAL.Interface.DataContainers.People;
using EncorePro.DAL.Interface.DataContainers.Prescription;
using EncoreLite.DAL;
using Encore.DataContainers;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyDataContainers.PTD;
using EncoreLite.Infrastructure;
using EncoreLite.DataContainers;
using EncorePro.DAL.Interface.DataContainers.Base;
using EncoreLite.DataContainers.Prescription;

namespace EncoreLite.BL
{
    /// <summary>
    /// Data container converter class.
    /// </summary>
    public static class DataContainerConverter
    {
        #region Methods

        /// <summary>
        /// Converts to device status and capabilities export.
        /// </summary>
        /// <param name="statusData">The status data.</param>
        /// <returns></returns>
        public static DeviceStatusDT ConvertToDeviceStatusAndCapabilitiesExport(AutoIQTrialStatusData statusData)
        {
            DeviceStatusDT deviceStatusExport;

            // The null check sits inside the try, so a null argument is not surfaced as
            // ArgumentNullException; it is caught and rethrown as the InvalidCastException below,
            // like any failure while reading the Value members.
            try
            {
                if (statusData == null)
                {
                    throw new ArgumentNullException("statusData");
                }
                deviceStatusExport = new DeviceStatusDT()
                {
                    DeviceFirmwareVersion = statusData.DeviceFirmwareVersion,
                    SerialNumber = statusData.DeviceSerialNumber,
                    UnitModel = statusData.UnitModelNumber,
                    TotalAutoTrialDays = (ushort)statusData.TotalAutoIQTrialDays.Value,
                    AutoTrialRxDaysIssued = (byte)(statusData.AutoTrialRxDaysIssued.Value),
                    AutoTrialRxdaysUsed = (byte)(statusData.AutoTrialRxDaysUsed.Value),
                    MinimumTherapyHoursAchieved = statusData.MinimumTherapyHoursAchieved.Value,
                    ContinuousTherapyHoursAchieved = statusData.ContinuousTherapyHoursAchieved.Value,
                    IsInAutoTrialMode = statusData.IsInAutoTrialMode.Value,
                    IsInCPAPCheckMode = statusData.IsInAutoCheckMode.Value,
                    AutoBiLevelTrialCapable = statusData.AutoBiLevelTrialCapable.Value,
                    BiLevelTrialCapable = statusData.BiLevelTrialCapable.Value,
                    AutoTrialCapable = statusData.AutoTrialCapable.Value,
                    CPAPCheckCapable = statusData.AutoCheckCapable.Value
                };
            }
            catch(Exception e)
            {
                // Every failure in the mapping, including the null argument, reaches the caller as
                // InvalidCastException with the original exception as its inner exception. Callers
                // must inspect InnerException to tell the causes apart.
                throw new InvalidCastException("statusData", e);
            }
            return deviceStatusExport;
        }

        /// <summary>
        /// Converts to device prescription export.
        /// </summary>
        /// <param name="deviceRx">The device rx.</param>
        /// <param name="clinicianGUID">The clinician GUID.</param>
        /// <returns></returns>
        public static DeviceRxDT ConvertToDevicePrescriptionExport(DevicePrescriptionData deviceRx, Guid clinicianGUID)
        {
            if (deviceRx == null)
            {
                throw new ArgumentNullException("deviceRx");
            }

            DeviceRxDT deviceRxDT = new DeviceRxDT();
            deviceRxDT.CheckSum = deviceRx.Checksum;
            deviceRxDT.InteractionGUID = deviceRx.InteractionGUID;
            deviceRxDT.InteractionTime = deviceRx.InteractionTime;
            deviceRxDT.InteractionType = deviceRx.InteractionType;
            deviceRxDT.LastUpdate = deviceRx.UpdatedTime;
            deviceRxDT.PrescribedBy = deviceRx.PrescribedBy;
            deviceRxDT.SerialNumber_LotNumber = deviceRx.SerialNumber;
            deviceRxDT.UnitModelNumber = deviceRx.ModelNumber;
            deviceRxDT.CreatedBy = clinicianGUID;
            // The integer prescription id is the hash of the interaction GUID, so the same GUID
            // always yields the same id. Because a 128-bit GUID is folded into 32 bits, two
            // different interactions can share an id.
            deviceRxDT.PrescriptionID = deviceRx.InteractionGUID.GetHashCode();
            deviceRxDT.DeviceCode = deviceRx.Device;
            // EntityId is the string form of the GUID copied on the line above, so it matches
            // deviceRx.InteractionGUID.
            deviceRxDT.EntityId = deviceRxDT.InteractionGUID.ToString();
            // Placeholder values in case any filtering is based off of these values.
            deviceRxDT.CircuitType = "NA";
            deviceRxDT.PrescriptionState = 1; 

            /// Dal expects prescription setting ranking to be 1 more than theri index in the list i.e ranking of first item should be 1,second 2 etc.
            /// Used List as we need insert facility only.

            RxSettingsWrapperDT rxSettingWrapper;
            DeviceRxSettingsDT deviceRxSetting;

            int rank = 1;
            // Each dictionary in DeviceSettings becomes one RxSettingsWrapperDT, keyed by setting
            // name. For example, three dictionaries produce three wrappers with ranks 1, 2 and 3,
            // because rank is increased only after a wrapper is added.
            foreach(Dictionary<string, DevicePrescriptionSetting> deviceSettings in deviceRx.DeviceSettings)
            {
                rxSettingWrapper = new RxSettingsWrapperDT();
                // The wrapper reuses the same GUID hash as deviceRxDT.PrescriptionID. That shared
                // id is what ties the wrapper and its settings to the prescription.
                rxSettingWrapper.PrescriptionId = deviceRx.InteractionGUID.GetHashCode();
                rxSettingWrapper.Rank = rank;
                // "Mode" and "ModeAttribute" are optional. When a key is missing, the matching
                // wrapper property is left at its default. When a key is present, its entry is
                // still exported again as an ordinary setting by the inner loop, which walks every
                // entry.
                if (deviceSettings.ContainsKey("Mode"))
                {
                    rxSettingWrapper.UnitMode = deviceSettings["Mode"].CurrentValue.ToString();

                }
                if (deviceSettings.ContainsKey("ModeAttribute"))
                {
                    rxSettingWrapper.UnitModeAttribute = deviceSettings["ModeAttribute"].CurrentValue.ToString();
                }
                rxSettingWrapper.DeviceSettings = new List<DeviceRxSettingsDT>();

                // Each entry becomes one DeviceRxSettingsDT in the dictionary's enumeration order.
                // ID, CurrentValue and ValueType are copied as they are, without conversion.
                foreach (KeyValuePair<string, DevicePrescriptionSetting> keyValueSetting in deviceSettings)
                {
                    deviceRxSetting = new DeviceRxSettingsDT();
                    deviceRxSetting.PrescriptionId = rxSettingWrapper.PrescriptionId;
                    deviceRxSetting.SettingCode = keyValueSetting.Value.ID;
                    deviceRxSetting.SettingValue = keyValueSetting.Value.CurrentValue;
                    deviceRxSetting.ValueType = keyValueSetting.Value.ValueType;
                    // PrescriptionSettingID is given the prescription id, not a per-setting value,
                    // so every setting in every wrapper of this prescription carries the same
                    // number.
                    deviceRxSetting.PrescriptionSettingID = rxSettingWrapper.PrescriptionId;
                    rxSettingWrapper.DeviceSettings.Add(deviceRxSetting);
                }
                // The list is created on first use. If DeviceSettings is empty, the loop never
                // runs and PrescriptionSettings is never assigned here.
                if (deviceRxDT.PrescriptionSettings == null)
                {
                    deviceRxDT.PrescriptionSettings = new List<RxSettingsWrapperDT>();
                }
                deviceRxDT.PrescriptionSettings.Add(rxSettingWrapper);
                rank++;
            }
           //Add correct prescription histories based on interaction type. This is like a very small version of building a prescription history graph. There is always a prescription made upon first create from interaction creation with the history time being
            //the same as the interaction time. If there are any pre-existing prescription histories there will be a prescription change which need to be added to histories, these contain the interaction time but the change time of the canonical pre-existing history. The canonical pre-existing
            //is then changed to also contain the new interaction time.
            //Create an appropriate prescription history container. Should be there whether it is a new prescription or a prescription change
            if (deviceRx.PrescriptionType == PrescriptionTypes.New)
            {
                PrescriptionHistoryDT newPrescriptionHistory = new PrescriptionHistoryDT();
                newPrescriptionHistory.ActionDate = deviceRxDT.InteractionTime;
                newPrescriptionHistory.PrescriptionType = PrescriptionTypes.New;
                newPrescriptionHistory.PrescriptionId = deviceRxDT.PrescriptionID;
                deviceRxDT.PrescriptionHistories = new List<PrescriptionHistoryDT>();
                deviceRxDT.PrescriptionHistories.Add(newPrescriptionHistory);
            }
            else
            {
                // The original entry is always typed New and dated at the interaction time,
                // whatever the real type is, so it stands for the creation of the prescription.
                PrescriptionHistoryDT originalPrescriptionHistory = new PrescriptionHistoryDT();
                originalPrescriptionHistory.ActionDate = deviceRxDT.InteractionTime;
                originalPrescriptionHistory.PrescriptionType = PrescriptionTypes.New;
                originalPrescriptionHistory.PrescriptionId = deviceRxDT.PrescriptionID;
                deviceRxDT.PrescriptionHistories = new List<PrescriptionHistoryDT>();
                deviceRxDT.PrescriptionHistories.Add(originalPrescriptionHistory);

                // The second entry is dated by deviceRx.UpdatedTime rather than the interaction
                // time. For example, a changed prescription yields a New entry at InteractionTime
                // followed by a change entry at UpdatedTime, both with the same PrescriptionId.
                PrescriptionHistoryDT updatedPrescriptionHistory = new PrescriptionHistoryDT();
                updatedPrescriptionHistory.ActionDate = deviceRx.UpdatedTime;
                updatedPrescriptionHistory.PrescriptionType = deviceRx.PrescriptionType;
                updatedPrescriptionHistory.PrescriptionId = deviceRxDT.PrescriptionID;
                deviceRxDT.PrescriptionHistories.Add(updatedPrescriptionHistory);
            }
            return deviceRxDT;            
        }

        /// <summary>
        /// Converts to patient export.
        /// </summary>
        /// <param name="patient">The patient.</param>
        /// <param name="clinicianGUID">The clinician GUID.</param>
        /// <returns></returns>
        public static PatientDT ConvertPatientToExport(Patient patient, Guid clinicianGUID)
        {
            if (patient == null)
            {
                throw new ArgumentNullException("patient");
            }
            
            // Settings.Factory() is called before the export is built, and
            // Utilities.StartOfDayHour is read further down.
            Settings.Factory();

            PatientDT Export = new PatientDT();
            // Only patient itself is null-checked. Data, Demographics and Address are dereferenced
            // directly, so a null in any of them throws NullReferenceException here or on a later
            // line.
            Export.AddressLine1 = patient.Data.Demographics.Address.Street1;
            Export.AddressLine2 = patient.Data.Demographics.Address.Street2;
            Export.AlternatePhone = patient.Data.Demographics.CellPhone;
            Export.City = patient.Data.Demographics.Address.City;
            Export.Country = patient.Data.Demographics.Address.Country;
            Export.EMail = patient.Data.Demographics.Email;
            Export.FaclityPatientID = patient.Data.Demographics.Id;
            Export.FirstName = patient.Data.Demographics.FirstName;
            Export.HomePhone = patient.Data.Demographics.HomePhone;
            Export.LastName = patient.Data.Demographics.LastName;
            // PatientActive is always true and PreferredContactMethod is always Phone, whatever
            // the source record holds.
            Export.PatientActive = true;
            Export.PatientGUID = patient.Data.Guid;
            Export.EntityId = patient.Data.Guid.ToString();
            Export.PostalCode = patient.Data.Demographics.Address.PostalCode;
            Export.StartOfDayHour = Utilities.StartOfDayHour;
            Export.State = patient.Data.Demographics.Address.State;
            Export.WorkPhone = patient.Data.Demographics.WorkPhone;
            Export.LastUpdate = patient.GetLastModifiedDate();
            Export.CreatedDate = patient.GetCreationDate();
            Export.ClinicianGUID = clinicianGUID;
            Export.PreferredContactMethod = PreferredContactMethods.Phone;
            Export.ReferringPhysicianEPGUID = patient.Data.Demographics.PhysicianGuid;

            /*
             * Add patient settings 
             * */
            Export.PatientSettings = new List<PatientDTSetting>();
            // The LS percent setting is exported only when LSValue is positive. A value of zero or
            // below leaves it out, and the id 50 marks it as that setting.
            if (patient.Data.Demographics.LSValue > 0)
            {
                PatientDTSetting LSPercentSetting = new PatientDTSetting();
                //LS percent = 50
                LSPercentSetting.SettingValue = patient.Data.Demographics.LSValue;
                LSPercentSetting.SettingDefinitionId = 50;
                Export.PatientSettings.Add(LSPercentSetting);
            }
            // IncludeHistogram is treated as three states: a negative value omits the setting, 0
            // exports false, and any positive value exports true. For example, -1 is omitted, 0
            // becomes false and 2 becomes true.
            if (patient.Data.Demographics.IncludeHistogram >= 0)
            {
                PatientDTSetting IncludeHistogramSetting = new PatientDTSetting();
                //Include Histogram = 100
                IncludeHistogramSetting.SettingValue = patient.Data.Demographics.IncludeHistogram > 0;
                IncludeHistogramSetting.SettingDefinitionId = 100;
                Export.PatientSettings.Add(IncludeHistogramSetting);
            }
            return Export;
        }

        /// <summary>
        /// Converts to download export.
        /// </summary>
        /// <param name="download">The download.</param>
        /// <returns></returns>
        public static DownloadDT ConvertDownloadToExport(DownloadInteraction download)
        {
            // Both the download and its PTD container must be non-null. download.Data is not
            // checked and is dereferenced from the first assignment onward.
            if (download == null)
            {
                throw new ArgumentNullException("download");
            }
            if (download.PTD == null)
            {
                throw new ArgumentNullException("download.PTD");
            }

            DownloadDT Export = new DownloadDT();
            // CreatedBy is always Guid.Empty for downloads, unlike the prescription export, which
            // takes a clinician GUID.
            Export.CreatedBy = Guid.Empty;
            Export.DateCreated = download.Data.CreatedTime;
            Export.EntityId = download.Data.InteractionGUID.ToString();
            Export.InteractionGUID = download.Data.InteractionGUID;
            Export.InteractionTime = download.Data.InteractionTime;
            Export.InteractionType = download.Data.InteractionType;
            Export.LastUpdate = download.Data.UpdatedTime;
            // The export holds the same PTD object reference, not a separate instance.
            Export.PTDContainer = download.PTD;

            // Only the Summary format maps to PSTDSummary. Every other FormatTypes value falls
            // through to PTDSummary.
            if (download.PTD.FormatType == FormatTypes.Summary)
            {
                Export.SerializedType = StoredTherapyDataTypes.PSTDSummary;
            }
            else
            {
                Export.SerializedType = StoredTherapyDataTypes.PTDSummary;
            }
            Export.DeviceModel = download.PTD.ModelNumber;
            Export.DeviceSerial = download.PTD.SerialNumber;
            Export.DeviceFirmwareVersion = download.PTD.DeviceFirmwareVersion;
            // Channels is always a new, non-null dictionary, even when the PTD has no channel
            // sets. In that case it stays empty.
            Export.Channels = new Dictionary<uint, List<Philips.Respironics.TherapyDataContainers.PTD.Periodic.Channel>>();
            if (download.PTD.ChannelSets != null)
            {
                // Each key/value pair is added as it is, so the channel lists in the export are
                // the same List objects held by download.PTD.ChannelSets.
                foreach (KeyValuePair<uint, List<Philips.Respironics.TherapyDataContainers.PTD.Periodic.Channel>> channelSet in download.PTD.ChannelSets)
                {
                    Export.Channels.Add(channelSet);
                }
            }
            // The raw therapy data is assigned directly from the interaction, alongside the parsed
            // PTD container.
            Export.TherapyData = download.RawTherapyData; 
            return Export;
        }

        /// <summary>
        /// Converts to clinician export.
        /// </summary>
        /// <param name="clinicianGUID">The clinician GUID.</param>
        /// <param name="clinicianFirstName">First name of the clinician.</param>
        /// <param name="clinicianLastName">The clinician last name.</param>
        /// <returns></returns>
        public static ClinicianDT ConvertClinicianToExport(Guid clinicianGUID, string clinicianFirstName, string clinicianLastName)
        {
            // DateCreated and LastUpdate are read from DateTime.Now separately and in local time,
            // so they can differ by a few ticks. The physician converter instead uses UTC and
            // copies one value into both. EntityId is the GUID itself here, not its string form,
            // and nothing is validated, so null names pass straight through.
            return new ClinicianDT()
            {
                Active = true,
                DateCreated = DateTime.Now,
                LastUpdate = DateTime.Now,
                EntityId = clinicianGUID,
                FirstName = clinicianFirstName,
                LastName = clinicianLastName,
                ClinicianRole = 1 // Clinician Role enumeration - 1 is physician
            };
        }

        /// <summary>
        /// Converts to physician export.
        /// </summary>
        /// <param name="physicianData">The physician data.</param>
        /// <returns></returns>
        public static PhysicianDT ConvertPhysicianToExport(PhysicianData physicianData)
        {
            // A null physicianData does not throw. It returns a PhysicianDT with only default
            // values, including Active and both dates left unset.
            PhysicianDT physician = new PhysicianDT();
            if (physicianData != null)
            {
                // Address is dereferenced without a check, so non-null physician data with a null
                // Address throws NullReferenceException.
                physician.Address1 = physicianData.Address.Street1;
                physician.Address2 = physicianData.Address.Street2;
                physician.City = physicianData.Address.City;
                physician.Country = physicianData.Address.Country;
                physician.Email = physicianData.Email;
                physician.FirstName = physicianData.FirstName;
                physician.Fax = physicianData.Fax;
                physician.GroupPractice = physicianData.Group;
                physician.HospitalAffiliation = physicianData.Affiliation;
                physician.LastName = physicianData.LastName;
                physician.PostalCode = physicianData.Address.PostalCode;
                // The specialty id is exported as its string form rather than as a number.
                physician.Specialty = physicianData.SpecialtyId.ToString();
                physician.State = physicianData.Address.State;
                physician.Title = physicianData.Title;
                physician.UniquePhysicianId = physicianData.UPin;
                physician.Url = physicianData.Url;
                physician.WorkPhone = physicianData.Phone;
                physician.Active = true;
                physician.EntityId = physicianData.PhysicianGuid.ToString();
                // DateCreated is stamped with the current UTC time, not taken from the source
                // data, and LastUpdate copies it so the two are identical.
                physician.DateCreated = DateTime.UtcNow;
                physician.LastUpdate = physician.DateCreated;
            }
            return physician;
        }

        #endregion
    }
}
