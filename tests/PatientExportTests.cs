/*
 * Checks the binary patient export from start to finish. Each test builds a patient in the
 * in-memory data layer through TestData, runs PatientExport.SavePatientExport against a temporary
 * file, and reads the file back as a list of serialized sections. The expected layout is 22
 * sections in a fixed order: the version string comes first, the patient is at 6, downloads are at
 * 15 and device statuses are at 21. Device statuses are seeded separately by serial number,
 * because the export is expected to include one for each device that the patient's prescriptions
 * and downloads name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Encore.DataContainers;
using Encore.EDI.DataContainers.Types.DeviceData;
using EncoreLite.BL;
using EncoreLite.DAL;
using EncorePro.DAL.Interface.DataContainers;
using EncorePro.DAL.Interface.DataContainers.Interaction;
using EncorePro.DAL.Interface.DataContainers.ListManagement;
using EncorePro.DAL.Interface.DataContainers.People;
using EncorePro.DAL.Interface.DataContainers.Prescription;
using Philips.Respironics.TherapyDataContainers.PTD;
using Xunit;

namespace EncoreLite.Tests
{
    public class PatientExportTests : IDisposable
    {
        /// <summary>
        /// Channel list for a single night that records only leak; passing it twice to AddDownload
        /// gives a two-night download with one leak channel per night.
        /// </summary>
        private static readonly PeriodicChannelTypes[] Leak = { PeriodicChannelTypes.Leak };
        /// <summary>
        /// Path.GetTempFileName creates an empty file at once, and xUnit builds a new instance for
        /// each test, so every test writes to its own file and Dispose removes it.
        /// </summary>
        private readonly string _path = Path.GetTempFileName();
        private readonly Guid _clinician = Guid.NewGuid();

        public void Dispose()
        {
            File.Delete(_path);
        }

        /// <summary>
        /// Stores trial status for one serial number in the shared status store. NewPatient clears
        /// that store, so this must be called after it.
        /// </summary>
        private static void AddStatus(string serialNumber)
        {
            DeviceStatusDataAccess.Factory().Statuses[serialNumber] = new AutoIQTrialStatusData
            {
                DeviceSerialNumber = serialNumber, UnitModelNumber = "500X", TotalAutoIQTrialDays = 30, AutoTrialRxDaysIssued = 300, AutoTrialRxDaysUsed = 4,
                MinimumTherapyHoursAchieved = 4, ContinuousTherapyHoursAchieved = 2, IsInAutoTrialMode = true, IsInAutoCheckMode = false,
                AutoBiLevelTrialCapable = false, BiLevelTrialCapable = true, AutoTrialCapable = true, AutoCheckCapable = false
            };
        }

        [Fact]
        public void SavePatientExport_WritesTheVersionAndEverySectionFromThePatientsData()
        {
            Patient patient = TestData.NewPatient();
            // The referring physician is also the humidifier prescriber below, while the mask has
            // a second physician. The physicians section is expected to list the two in that order
            // with no repeat.
            Guid referring = TestData.AddPhysician("Referring").PhysicianGuid;
            Guid prescriber = TestData.AddPhysician("Prescriber").PhysicianGuid;
            patient.Data.Demographics.PhysicianGuid = referring;
            TestData.AddMaskRx(patient, "Nasal mask", TestData.FirstNight, prescriber);
            TestData.AddHumidifierRx(patient, TestData.FirstNight, referring);
            // Two device prescriptions with different times; the device prescription section is
            // expected newest first, so D-2 comes before D-1.
            TestData.AddDeviceRx(patient, "D-1", new DateTime(2026, 1, 10));
            TestData.AddDeviceRx(patient, "D-2", new DateTime(2026, 2, 10));
            // D-1 covers two nights and D-3 one night five days later, while D-2 has a
            // prescription but no download.
            TestData.AddDownload(patient, "D-1", TestData.FirstNight, Leak, Leak);
            TestData.AddDownload(patient, "D-3", TestData.FirstNight.AddDays(5), Leak);
            // Statuses exist for all three serials, and section 21 is expected to hold all of
            // them, including D-2, known only from a prescription, and D-3, known only from a
            // download.
            new[] { "D-1", "D-2", "D-3" }.ToList().ForEach(AddStatus);

            ExportResults result = new PatientExport(_clinician, "Ann", "Lee").SavePatientExport(_path, patient.Data.Guid);

            Assert.Equal(ExportResults.Success, result);
            // ReadExport deserializes objects until the end of the file, so the count of 22 also
            // proves nothing extra follows the last section.
            List<object> sections = TestData.ReadExport(_path);
            Assert.Equal(22, sections.Count);
            Assert.Equal("2.13", sections[0]);
            Assert.Equal(new[] { "Referring", "Prescriber" }, ((List<PhysicianDT>)sections[2]).Select(p => p.LastName));
            ClinicianDT clinician = Assert.Single((List<ClinicianDT>)sections[3]);
            Assert.Equal((_clinician, "Ann", "Lee"), (clinician.EntityId, clinician.FirstName, clinician.LastName));
            Assert.Equal(new[] { EquipmentType.Mask, EquipmentType.Humidifier }, ((List<EquipmentDT>)sections[5]).Select(e => e.EquipmentType));
            var patientDT = (PatientDT)sections[6];
            Assert.Equal(("Doe", "Pittsburgh", referring, _clinician), (patientDT.LastName, patientDT.City, patientDT.ReferringPhysicianEPGUID, patientDT.ClinicianGUID));
            Assert.Equal(50, Assert.Single(patientDT.PatientSettings).SettingDefinitionId);
            var equipmentRx = (List<AccessoryPrescriptionDT>)sections[9];
            Assert.Equal(new[] { "Nasal mask", "Heated humidifier" }, equipmentRx.Select(rx => rx.Description));
            // The mask row takes the prescription's lot number and the humidifier row takes its
            // serial number, both into the same field.
            Assert.Equal(new[] { "LOT-Nasal mask", "H-1" }, equipmentRx.Select(rx => rx.SerialNumber_LotNumber));
            var deviceRx = (List<DeviceRxDT>)sections[10];
            Assert.Equal(new[] { "D-2", "D-1" }, deviceRx.Select(rx => rx.SerialNumber_LotNumber));
            Assert.Equal("CPAP", deviceRx[0].PrescriptionSettings[0].UnitMode);
            var downloads = (List<DownloadDT>)sections[15];
            Assert.Equal(new[] { "D-1", "D-3" }, downloads.Select(d => d.DeviceSerial));
            // Two channels is the one leak channel from each of D-1's two nights; the three bytes
            // are the raw therapy data that TestData gives every download.
            Assert.Equal(2, downloads[0].Channels.Count);
            Assert.Equal(new byte[] { 1, 2, 3 }, downloads[0].TherapyData);
            Assert.Equal(new[] { "D-1", "D-2", "D-3" }, ((List<DeviceStatusDT>)sections[21]).Select(s => s.SerialNumber));
            // Sections with no data for this patient are still expected as empty lists, which
            // keeps the positions of the later sections fixed.
            foreach (int empty in new[] { 1, 4, 7, 8, 11, 12, 13, 14, 16, 17, 18, 19, 20 })
            {
                Assert.Empty((System.Collections.IList)sections[empty]);
            }
        }

        [Fact]
        public void SavePatientExport_UnknownPatient_Fails()
        {
            // A real patient exists, so the failure comes from the unmatched Guid and not from an
            // empty patient list.
            TestData.NewPatient();

            Assert.Equal(ExportResults.Fail, new PatientExport(_clinician, "Ann", "Lee").SavePatientExport(_path, Guid.NewGuid()));
        }

        [Fact]
        public void SavePatientExport_DownloadWithoutTherapyData_WarnsAndKeepsTheDownloadsBeforeIt()
        {
            Patient patient = TestData.NewPatient();
            TestData.AddDownload(patient, "D-1", TestData.FirstNight, Leak);
            // Passing null gives a download with no therapy data; its range is set by hand because
            // there are no nights to derive it from.
            TestData.AddDownload(patient, "D-2", TestData.FirstNight, TestData.FirstNight.AddHours(8), null);
            AddStatus("D-1");

            ExportResults result = new PatientExport(_clinician, "Ann", "Lee").SavePatientExport(_path, patient.Data.Guid);

            // The run is expected to warn rather than fail and still write all 22 sections,
            // keeping D-1, which was added first, and leaving D-2 out.
            Assert.Equal(ExportResults.Warning, result);
            List<object> sections = TestData.ReadExport(_path);
            Assert.Equal(22, sections.Count);
            Assert.Equal("D-1", Assert.Single((List<DownloadDT>)sections[15]).DeviceSerial);
            Assert.Equal("D-1", Assert.Single((List<DeviceStatusDT>)sections[21]).SerialNumber);
        }

        [Fact]
        public void SavePatientExport_LaterExportsWithTheSameObject_StartFromSuccessAndWriteOnlyThatPatientOverTheOlderFile()
        {
            Patient first = TestData.NewPatient("First");
            TestData.AddDeviceRx(first, "D-1", new DateTime(2026, 1, 10));
            // Three nights and a 4096-byte payload make the first file far larger than the second
            // patient's. A rewrite that left the old tail in place would add sections and break
            // the count of 22.
            TestData.AddDownload(first, "D-1", TestData.FirstNight, Leak, Leak, Leak).RawTherapyData = new byte[4096];
            AddStatus("D-1");
            // AddPatient, unlike NewPatient, keeps the first patient in the list, so both patients
            // exist when the exports run.
            Patient second = TestData.AddPatient("Second");
            TestData.AddDeviceRx(second, "D-9", new DateTime(2026, 1, 10));
            AddStatus("D-9");
            var export = new PatientExport(_clinician, "Ann", "Lee");
            // A failed call on the same object must not carry its result into later calls; the
            // final Success assertion checks that each call starts fresh.
            Assert.Equal(ExportResults.Fail, export.SavePatientExport(_path, Guid.NewGuid()));
            export.SavePatientExport(_path, first.Data.Guid);

            ExportResults result = export.SavePatientExport(_path, second.Data.Guid);

            Assert.Equal(ExportResults.Success, result);
            List<object> sections = TestData.ReadExport(_path);
            Assert.Equal(22, sections.Count);
            Assert.Equal("Second", ((PatientDT)sections[6]).LastName);
            Assert.Equal("D-9", Assert.Single((List<DeviceStatusDT>)sections[21]).SerialNumber);
        }
    }
}
