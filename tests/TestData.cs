/*
 * Builds test data straight into the program's singleton stores: patients, physicians, mask and
 * humidifier lists, device statuses and settings. Each prescription or download is written both as
 * an interaction manager and as the summary added to the patient. NewPatient empties every store
 * and resets settings before adding a patient, so each test starts from the same state; because
 * the stores are shared, the assembly attribute turns off parallel test runs. ReadExport is the
 * reading side for the export tests and turns an export file back into its sequence of serialized
 * sections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Encore.DataContainers;
using EncoreLite.DAL;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.Archive;
using EncoreLite.DataContainers.ListManagement;
using EncoreLite.DataContainers.Prescription;
using Philips.Respironics.TherapyDataContainers.PTD;
using Philips.Respironics.TherapyDataContainers.PTD.Periodic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EncoreLite.Tests
{
    // Fills the in-memory data layer the way the program does, one fresh patient per test.
    internal static class TestData
    {
        /// <summary>
        /// 22:00 on the first night. AddDownload runs each session from this hour to 06:00 the next
        /// morning, so report days are the dates on which sessions start.
        /// </summary>
        public static readonly DateTime FirstNight = new DateTime(2026, 3, 1, 22, 0, 0);

        /// <summary>
        /// Clears every shared list and the status store, then sets settings to fixed values:
        /// histogram off, device settings shown, office in USA, pressure in cmH2O and total leak.
        /// Tests change these, and the stores outlive a single test.
        /// </summary>
        public static Patient NewPatient(string lastName = "Doe")
        {
            PatientList.Factory().Patients.Clear();
            PhysicianList.Factory().Physicians.Clear();
            MaskList.Factory().Entries.Clear();
            HumidifierList.Factory().Entries.Clear();
            DeviceStatusDataAccess.Factory().Statuses.Clear();
            SettingsData settings = Settings.Factory().Data;
            settings.IncludeHistogram = 0;
            settings.ShowDeviceSettingsOnTherpayReports = true;
            settings.Address.Country = "USA";
            settings.UnitOfPressure = UnitOfPressure.CMH2O;
            settings.LeakDisplayed = LeakDisplayed.TotalLeakage;
            return AddPatient(lastName);
        }

        /// <summary>
        /// Adds without clearing, so a second patient can sit beside the first; the added patient
        /// also becomes the current one.
        /// </summary>
        public static Patient AddPatient(string lastName)
        {
            var patient = new Patient();
            patient.Data.Guid = Guid.NewGuid();
            patient.Data.CreatedTime = new DateTime(2026, 1, 5);
            patient.Data.UpdatedTime = new DateTime(2026, 2, 7);
            // The patient's IncludeHistogram of -1 is the value the report tests expect to defer
            // to the settings value.
            patient.Data.Demographics = new PatientDemographicsData
            {
                Id = "F-17",
                FirstName = "Jane",
                LastName = lastName,
                LSValue = 30,
                IncludeHistogram = -1,
                Address = new AddressData { Street1 = "1 Main St", City = "Pittsburgh", State = "PA", PostalCode = "15222", Country = "USA" }
            };
            PatientList.Factory().Patients.Add(patient.Data.Guid, patient);
            PatientList.Factory().SetCurrentPatient(patient.Data.Guid);
            return patient;
        }

        public static PhysicianData AddPhysician(string lastName)
        {
            var physician = new PhysicianData { PhysicianGuid = Guid.NewGuid(), LastName = lastName, SpecialtyId = 3 };
            PhysicianList.Factory().Physicians.Add(physician.PhysicianGuid, physician);
            return physician;
        }

        /// <summary>
        /// Registers the mask in the mask list under a fresh Guid so its description can be looked
        /// up. The lot number is built from the description, so "Nasal mask" gives "LOT-Nasal
        /// mask".
        /// </summary>
        public static MaskRxInteraction AddMaskRx(Patient patient, string description, DateTime time, Guid prescribedBy)
        {
            var mask = new MaskData { EquipmentGuid = Guid.NewGuid(), Description = description, Active = true };
            MaskList.Factory().Entries.Add(mask.EquipmentGuid, mask);
            var manager = new MaskRxInteraction
            {
                Data = new MaskRxInteractionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.Mask_Prescription, InteractionTime = time, MaskModelGuid = mask.EquipmentGuid, PrescribedBy = prescribedBy, LotNumber = "LOT-" + description }
            };
            // The summary carries the same Guid, time, model and prescriber as the manager, so the
            // patient's summary list and the stored interaction agree.
            patient.AddInteraction(new MaskRxSummary { InteractionGuid = manager.Data.InteractionGUID, InteractionType = InteractionTypes.Mask_Prescription, InteractionTime = time, ModelGuid = mask.EquipmentGuid, PrescribedBy = prescribedBy }, manager);
            return manager;
        }

        public static HumidifierRxInteraction AddHumidifierRx(Patient patient, DateTime time, Guid prescribedBy)
        {
            var humidifier = new HumidifierData { EquipmentGuid = Guid.NewGuid(), Description = "Heated humidifier", Active = true };
            HumidifierList.Factory().Entries.Add(humidifier.EquipmentGuid, humidifier);
            var manager = new HumidifierRxInteraction
            {
                Data = new HumidifierRxInteractionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.Humidifier_Prescription, InteractionTime = time, HumidifierModelGuid = humidifier.EquipmentGuid, PrescribedBy = prescribedBy, SerialNumber = "H-1" }
            };
            patient.AddInteraction(new HumidifierRxSummary { InteractionGuid = manager.Data.InteractionGUID, InteractionType = InteractionTypes.Humidifier_Prescription, InteractionTime = time, ModelGuid = humidifier.EquipmentGuid, PrescribedBy = prescribedBy }, manager);
            return manager;
        }

        /// <summary>
        /// Every device prescription has the same model and two settings, Mode CPAP and Pressure
        /// 10, and its UpdatedTime equals its prescription time.
        /// </summary>
        public static DeviceRxInteraction AddDeviceRx(Patient patient, string serialNumber, DateTime time)
        {
            var data = new DevicePrescriptionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.Device_Prescription, InteractionTime = time, UpdatedTime = time, SerialNumber = serialNumber, ModelNumber = "500X" };
            data.DeviceSettings.Add(new Dictionary<string, DevicePrescriptionSetting>
            {
                { "Mode", new DevicePrescriptionSetting { ID = "Mode", CurrentValue = "CPAP", ValueType = "Enum" } },
                { "Pressure", new DevicePrescriptionSetting { ID = "Pressure", CurrentValue = 10, ValueType = "Int" } }
            });
            var manager = new DeviceRxInteraction { Data = data };
            patient.AddInteraction(new InteractionSummary { InteractionGuid = data.InteractionGUID, InteractionType = InteractionTypes.Device_Prescription, InteractionTime = time }, manager);
            return manager;
        }

        /// <summary>
        /// Gives the data a new Guid, replacing any it had, and files it with a plain summary built
        /// from its type and time.
        /// </summary>
        public static InteractionManager AddInteraction(Patient patient, InteractionData data)
        {
            data.InteractionGUID = Guid.NewGuid();
            var manager = new InteractionManager { Data = data };
            patient.AddInteraction(new InteractionSummary { InteractionGuid = data.InteractionGUID, InteractionType = data.InteractionType, InteractionTime = data.InteractionTime }, manager);
            return manager;
        }

        // Adds a download with one session a night from 22:00 to 06:00, each with the channel types given for it.
        public static DownloadInteraction AddDownload(Patient patient, string serialNumber, DateTime firstNight, params PeriodicChannelTypes[][] nights)
        {
            // EndRange is the morning after the last night. For three nights from 22:00 on day D
            // it is D+3 at 22:00 minus 16 hours, which is D+3 at 06:00. With no nights it falls at
            // 06:00 on day D, before StartRange, and ChannelSets stays empty.
            var ptd = new PatientTherapyDeviceData { ModelNumber = "500X", SerialNumber = serialNumber, DeviceFirmwareVersion = "1.2", StartRange = firstNight, EndRange = firstNight.AddDays(nights.Length).AddHours(-16), ChannelSets = new Dictionary<uint, List<Channel>>() };
            for (int night = 0; night < nights.Length; night++)
            {
                DateTime start = firstNight.AddDays(night);
                // Channel sets are keyed from 1 upward, one per night, and every channel in a
                // night shares the 22:00 to 06:00 span.
                ptd.ChannelSets.Add((uint)night + 1, nights[night].Select(type => new Channel { ChannelType = type, StartTime = start, EndTime = start.AddHours(8) }).ToList());
            }
            return AddDownload(patient, serialNumber, ptd.StartRange, ptd.EndRange, ptd);
        }

        /// <summary>
        /// Called directly when a test needs a chosen range or no therapy data. The interaction
        /// time is the end of the range, and every download gets the same three raw bytes.
        /// </summary>
        public static DownloadInteraction AddDownload(Patient patient, string serialNumber, DateTime start, DateTime end, PatientTherapyDeviceData ptd, bool oximetry = false)
        {
            var manager = new DownloadInteraction
            {
                PatientGuid = patient.Data.Guid,
                PTD = ptd,
                RawTherapyData = new byte[] { 1, 2, 3 },
                Data = new DownloadInteractionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.Download, InteractionTime = end, SerialNumber = serialNumber, RawTherapyStartDate = start, RawTherapyEndDate = end, HasOximetryData = oximetry }
            };
            // The summary mirrors the manager's serial, range and oximetry flag, so both views of
            // the patient describe the same download.
            patient.AddInteraction(new DeviceDownloadSummary { InteractionGuid = manager.Data.InteractionGUID, InteractionType = InteractionTypes.Download, InteractionTime = end, SerialNumber = serialNumber, RawTherapyStartDate = start, RawTherapyEndDate = end, HasOximetryData = oximetry }, manager);
            return manager;
        }

        /// <summary>
        /// Reads objects one after another until the stream is exhausted, so every section comes
        /// back in write order. Bytes left after the last section would show up as an extra item or
        /// an exception.
        /// </summary>
        public static List<object> ReadExport(string path)
        {
            var sections = new List<object>();
            using (FileStream stream = File.OpenRead(path))
            {
                var formatter = new BinaryFormatter();
                while (stream.Position < stream.Length)
                {
                    sections.Add(formatter.Deserialize(stream));
                }
            }
            return sections;
        }
    }
}
