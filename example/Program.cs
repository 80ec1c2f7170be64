/*
 * Seeds the in-memory data layer's singletons with preferences, one physician, one mask,
 * humidifier and accessory model, one patient with prescriptions, messages and a therapy download,
 * and a device status. It then runs the library's jobs in turn and prints each result: the patient
 * export and its sections, the interaction reports, the therapy reports, the oximetry and waveform
 * days, and the removal of overlapping downloads. All of these share state only through the
 * `Factory()` singletons, so the seeding has to come first. The current patient is selected before
 * any report is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Encore.DataContainers;
using Encore.EDI.DataContainers.Types.DeviceData;
using EncoreLite.BL;
using EncoreLite.DAL;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.Archive;
using EncoreLite.DataContainers.ListManagement;
using EncoreLite.DataContainers.Prescription;
using GrapeCity.ActiveReports;
using EquipmentInteraction = Philips.Respironics.ActiveReports.Interaction.EquipmentInteraction;
using InteractionReport = Philips.Respironics.ActiveReports.Interaction.InteractionReport;
using Philips.Respironics.ActiveReports.Therapy;
using Philips.Respironics.ActiveReports.Therapy.WaveformReport;
using Philips.Respironics.TherapyDataContainers.PTD;
using Philips.Respironics.TherapyDataContainers.PTD.Periodic;

namespace EncoreLite.Example
{
    /// <summary>
    /// Fills the in-memory data layer with one patient, then runs each job of the library once.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The reference time that every therapy range, channel and download end is an offset from.
        /// </summary>
        private static readonly DateTime FirstNight = new DateTime(2026, 3, 1, 22, 0, 0);

        public static void Main()
        {
            Settings.Factory().Data.Address.Country = "USA";
            Settings.Factory().Data.IncludeHistogram = 1;
            var physician = new PhysicianData { PhysicianGuid = Guid.NewGuid(), Title = "Dr.", FirstName = "Sam", LastName = "Reyes" };
            // Physicians are keyed by their own GUID, and the patient's demographics and the mask
            // prescription name this physician by the same GUID.
            PhysicianList.Factory().Physicians.Add(physician.PhysicianGuid, physician);
            var mask = new MaskData { EquipmentGuid = Guid.NewGuid(), Description = "Nasal pillows mask", Active = true };
            var humidifier = new HumidifierData { EquipmentGuid = Guid.NewGuid(), Description = "Heated humidifier", Active = true };
            var accessory = new AccessoryData { EquipmentGuid = Guid.NewGuid(), Description = "Heated tube", Active = true };
            // Each list is keyed by `EquipmentGuid`, and `GetMask`, `GetHumidifier` and
            // `GetAccessory` return null for any other GUID, so the prescriptions below must carry
            // these same model GUIDs.
            MaskList.Factory().Entries.Add(mask.EquipmentGuid, mask);
            HumidifierList.Factory().Entries.Add(humidifier.EquipmentGuid, humidifier);
            AccessoryList.Factory().Entries.Add(accessory.EquipmentGuid, accessory);

            var patient = new Patient();
            patient.Data.Guid = Guid.NewGuid();
            patient.Data.CreatedTime = new DateTime(2026, 1, 5);
            patient.Data.UpdatedTime = new DateTime(2026, 3, 4);
            patient.Data.Demographics = new PatientDemographicsData
            {
                Id = "F-17", FirstName = "Jane", LastName = "Doe", PhysicianGuid = physician.PhysicianGuid, LSValue = 30, IncludeHistogram = -1,
                Address = new AddressData { Street1 = "1 Main St", City = "Pittsburgh", State = "PA", PostalCode = "15222", Country = "USA" }
            };
            // Keyed by `Data.Guid`, the key that `SetCurrentPatient` later looks up; a GUID not in
            // this dictionary selects no patient.
            PatientList.Factory().Patients.Add(patient.Data.Guid, patient);

            var deviceRx = new DevicePrescriptionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.DeviceRx, InteractionTime = new DateTime(2026, 2, 20), SerialNumber = "P123", ModelNumber = "500X" };
            deviceRx.DeviceSettings.Add(new Dictionary<string, DevicePrescriptionSetting> { { "Mode", new DevicePrescriptionSetting { ID = "Mode", CurrentValue = "CPAP" } } });
            // `Add` copies the GUID, type and time from the manager's data into the summary before
            // registering both with the patient.
            Add(patient, new InteractionSummary(), new DeviceRxInteraction { Data = deviceRx });
            var maskRx = new MaskRxInteraction { Data = new MaskRxInteractionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.Mask, InteractionTime = new DateTime(2026, 2, 20), MaskModelGuid = mask.EquipmentGuid, PrescribedBy = physician.PhysicianGuid, LotNumber = "L-9" } };
            // `Add` fills only the GUID, type and time, so the model and prescriber are set on the
            // summary here, repeating what the data holds.
            Add(patient, new MaskRxSummary { ModelGuid = mask.EquipmentGuid, PrescribedBy = physician.PhysicianGuid }, maskRx);
            var humidifierRx = new HumidifierRxInteraction { Data = new HumidifierRxInteractionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.HumidifierSetting, InteractionTime = new DateTime(2026, 2, 20), HumidifierModelGuid = humidifier.EquipmentGuid, SerialNumber = "H-5" } };
            Add(patient, new HumidifierRxSummary { ModelGuid = humidifier.EquipmentGuid }, humidifierRx);
            var accessoryRx = new AccessoryRxInteraction { Data = new AccessoryRxInteractionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.Accessory_Prescription, InteractionTime = new DateTime(2026, 2, 21), AccessoryModelGuid = accessory.EquipmentGuid } };
            Add(patient, new AccessoryRxSummary { ModelGuid = accessory.EquipmentGuid }, accessoryRx);
            // The non-generic manager carries only the base interaction data, which is enough for
            // patient messages.
            var messages = new InteractionManager { Data = new PatientMessageInteractionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.PatientMessages, InteractionTime = new DateTime(2026, 3, 3) } };
            Add(patient, new InteractionSummary(), messages);
            // The download ends two days and eight hours after `FirstNight`, which takes in both
            // nights of channels built in `AddDownload`.
            DownloadInteraction download = AddDownload(patient, FirstNight.AddDays(2).AddHours(8));
            // Statuses are keyed by serial number, and `GetAutoIQTrialStatus` returns null for any
            // other serial, so the key matches the "P123" of the prescription and downloads.
            DeviceStatusDataAccess.Factory().Statuses.Add("P123", new AutoIQTrialStatusData
            {
                DeviceSerialNumber = "P123", UnitModelNumber = "500X", TotalAutoIQTrialDays = 30, AutoTrialRxDaysIssued = 14, AutoTrialRxDaysUsed = 2, MinimumTherapyHoursAchieved = 4, ContinuousTherapyHoursAchieved = 3,
                IsInAutoTrialMode = false, IsInAutoCheckMode = false, AutoBiLevelTrialCapable = false, BiLevelTrialCapable = true, AutoTrialCapable = true, AutoCheckCapable = true
            });

            // Export the patient, then read the file back section by section.
            string path = Path.Combine(Path.GetTempPath(), "patient-export.bin");
            var export = new PatientExport(Guid.NewGuid(), "Ann", "Lee");
            Console.WriteLine("Export: " + export.SavePatientExport(path, patient.Data.Guid));
            using (FileStream stream = File.OpenRead(path))
            {
                var formatter = new BinaryFormatter();
                Console.WriteLine("   version " + formatter.Deserialize(stream));
                // Reading stops once the position reaches the stream's length, so the loop needs
                // no stored section count; section numbering starts at 1 because the first object
                // read is the version.
                for (int section = 1; stream.Position < stream.Length; section++)
                {
                    object value = formatter.Deserialize(stream);
                    // A list is shown as its count and the name of its type's first generic
                    // argument; any other value is shown as its type's name.
                    Console.WriteLine("   section " + section + ": " + (value is IList list ? list.Count + " " + value.GetType().GetGenericArguments()[0].Name : value.GetType().Name));
                }
            }
            // Uses a fresh GUID that no patient in `PatientList` has, and prints what the export
            // returns for it.
            Console.WriteLine("   an unknown patient GUID: " + export.SavePatientExport(path, Guid.NewGuid()));

            // The report of each interaction, and the report patient.
            PatientList.Factory().SetCurrentPatient(patient.Data.Guid);
            // The device prescription is fetched back through `GetInteractionManager`, which
            // returns the same `DeviceRxInteraction` that `Add` registered under its GUID.
            foreach (IInteractionManager manager in new IInteractionManager[] { maskRx, humidifierRx, messages, patient.GetInteractionManager(deviceRx.InteractionGUID) })
            {
                var report = (InteractionReport)InteractionsFacade.GetInteractionReport(manager);
                string equipment = report.Interaction is EquipmentInteraction equipmentInteraction ? ", equipment " + equipmentInteraction.EquipmentType : string.Empty;
                // `InteractionHint` is read by reflection, by name, on the interaction's runtime
                // type.
                object hint = report.Interaction.GetType().GetProperty("InteractionHint").GetValue(report.Interaction);
                Console.WriteLine("Interaction report " + manager.InteractionData.InteractionType + ": " + report.GetType().Name + " over " + report.Interaction.GetType().Name + " hint " + hint + equipment + ", mask " + report.Patient.CurrentMaskDescription);
            }
            // The accessory prescription is expected to raise `NotSupportedException`; only that
            // exception is caught and printed, and any other exception ends the program.
            try
            {
                InteractionsFacade.GetInteractionReport(accessoryRx);
            }
            catch (NotSupportedException exception)
            {
                Console.WriteLine("Interaction report accessory: " + exception.Message);
            }
            var reportPatient = InteractionsFacade.CreatePatient();
            Console.WriteLine("Report patient: " + reportPatient.FirstName + " " + reportPatient.LastName + ", " + reportPatient.PatientAddress.City + ", mask " + InteractionsFacade.GetLastMaskPrescriptionforCurrentPatient(patient));

            // The therapy reports.
            foreach (TherapyReportType type in new[] { TherapyReportType.Full, TherapyReportType.Compliance })
            {
                // The cast holds only when the report for Full and Compliance is a
                // `TemplatedTherapyDataReport`; any other class throws `InvalidCastException`
                // here.
                TherapyReportSettings settings = ((TemplatedTherapyDataReport)InteractionsFacade.GetTherapyReport(download, type)).Settings;
                Console.WriteLine("Therapy report " + type + ": template " + settings.ReportTemplate.TemplateName + " (" + string.Join(", ", settings.ReportTemplate.ReportComponents.Select(c => c.Component)) + "), days "
                    + settings.StartDate.ToString("yyyy-MM-dd") + " to " + settings.EndDate.ToString("yyyy-MM-dd") + ", prescription of " + settings.View.DeviceRxInteraction.DeviceRx.InteractionTime.ToString("yyyy-MM-dd"));
            }
            // The waveform report takes a start and an end date; both are the first night's date,
            // so one day is asked for.
            WaveformReportSettings waveform = ((WaveFormFlowDataReport)InteractionsFacade.GetTherapyReport(download, TherapyReportType.Waveform, FirstNight.Date, FirstNight.Date)).Settings;
            Console.WriteLine("Therapy report Waveform: WaveFormFlowDataReport of " + waveform.SelectedDate.ToString("yyyy-MM-dd"));

            // The days with oximetry and waveform data.
            Console.WriteLine("Oximetry days: " + string.Join(", ", InteractionsFacade.GetOximetryDates(download).Select(d => d.ToString("yyyy-MM-dd"))));
            Console.WriteLine("Waveform days: " + string.Join(", ", InteractionsFacade.GetWaveFormDates(download).Select(d => d.ToString("yyyy-MM-dd"))));

            // A newer download of the same device and start supersedes the first one.
            DownloadInteraction newer = AddDownload(patient, FirstNight.AddDays(3).AddHours(8));
            // The newer download has the same serial and start as the first but ends one day
            // later. The list afterwards prints the range of each summary of type `Download`, and
            // the `Cast` throws if one of them is not a `DeviceDownloadSummary`.
            Console.WriteLine("Overlap removal, duplicate: " + InteractionsFacade.RemoveOverlappingDownloads(patient.Data.Guid, newer) + ", downloads left: "
                + string.Join(", ", patient.GetInteractionsByType(InteractionTypes.Download).Values.Cast<DeviceDownloadSummary>().Select(d => d.RawTherapyStartDate.ToString("yyyy-MM-dd HH:mm") + " to " + d.RawTherapyEndDate.ToString("yyyy-MM-dd HH:mm"))));
        }

        /// <summary>
        /// `Patient.AddInteraction` keys both the summaries and the managers by
        /// `summary.InteractionGuid`, so copying the manager's GUID keeps the two entries paired; a
        /// second call with the same GUID replaces both.
        /// </summary>
        private static void Add(Patient patient, InteractionSummary summary, IInteractionManager manager)
        {
            summary.InteractionGuid = manager.InteractionData.InteractionGUID;
            summary.InteractionType = manager.InteractionData.InteractionType;
            summary.InteractionTime = manager.InteractionData.InteractionTime;
            patient.AddInteraction(summary, manager);
        }

        /// <summary>
        /// Builds a download of device "P123" that runs from `FirstNight` to `end`, registers it
        /// with the patient and returns its manager.
        /// </summary>
        private static DownloadInteraction AddDownload(Patient patient, DateTime end)
        {
            // The therapy data covers `FirstNight` to `end` and holds two channel sets, keyed 1
            // and 2.
            var ptd = new PatientTherapyDeviceData { ModelNumber = "500X", SerialNumber = "P123", DeviceFirmwareVersion = "2.1", StartRange = FirstNight, EndRange = end, ChannelSets = new Dictionary<uint, List<Channel>>() };
            // Set 1 holds one leak channel over the first night, 22:00 plus seven hours; set 2
            // holds a leak channel and hypnogram flags over the next night, starting one day later
            // and lasting eight hours.
            ptd.ChannelSets.Add(1, new List<Channel> { new Channel { ChannelType = PeriodicChannelTypes.Leak, StartTime = FirstNight, EndTime = FirstNight.AddHours(7) } });
            ptd.ChannelSets.Add(2, new List<Channel>
            {
                new Channel { ChannelType = PeriodicChannelTypes.Leak, StartTime = FirstNight.AddDays(1), EndTime = FirstNight.AddDays(1).AddHours(8) },
                new Channel { ChannelType = PeriodicChannelTypes.HypnogramFlags, StartTime = FirstNight.AddDays(1), EndTime = FirstNight.AddDays(1).AddHours(8) }
            });
            // The interaction time is the download's end, so a later download sorts after an
            // earlier one by time.
            var download = new DownloadInteraction
            {
                PatientGuid = patient.Data.Guid,
                PTD = ptd,
                RawTherapyData = new byte[] { 7, 7, 7 },
                Data = new DownloadInteractionData { InteractionGUID = Guid.NewGuid(), InteractionType = InteractionTypes.TherapyChartsDownload, InteractionTime = end, SerialNumber = "P123", RawTherapyStartDate = FirstNight, RawTherapyEndDate = end }
            };
            // The summary repeats the serial and the raw range because `Patient.GetDownloads`
            // reads only `DeviceDownloadSummary` entries. It keeps those whose start is at or
            // before the query end and whose end is at or after the query start. For example, a
            // query over the second night's date matches the first download, which ends two days
            // and eight hours after `FirstNight`.
            Add(patient, new DeviceDownloadSummary { SerialNumber = "P123", RawTherapyStartDate = FirstNight, RawTherapyEndDate = end }, download);
            return download;
        }
    }
}
