/*
 * Checks by example how DataContainerConverter maps prescriptions, patients, device status,
 * downloads and physicians into export containers. Each test builds its input through the
 * Prescription helper or TestData, converts it and compares the result's fields with literal
 * expectations. These include numbers too large for their target fields and the exceptions for
 * null or unset input. Two tests change the input after a first conversion, so a second conversion
 * shows which state it reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.DataContainers;
using Encore.EDI.DataContainers.Types.DeviceData;
using EncoreLite.BL;
using EncoreLite.DAL;
using EncoreLite.DataContainers.Prescription;
using EncorePro.DAL.Interface.DataContainers.Base;
using EncorePro.DAL.Interface.DataContainers.Interaction;
using EncorePro.DAL.Interface.DataContainers.People;
using EncorePro.DAL.Interface.DataContainers.Prescription;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyDataContainers.PTD;
using Xunit;

namespace EncoreLite.Tests
{
    public class DataContainerConverterTests
    {
        /// <summary>
        /// Created is every test prescription's interaction time and Changed its later update time,
        /// so an assertion shows which of the two a history entry or export field took.
        /// </summary>
        private static readonly DateTime Created = new DateTime(2026, 1, 10);
        private static readonly DateTime Changed = new DateTime(2026, 2, 3);

        private static DevicePrescriptionData Prescription(PrescriptionTypes type)
        {
            return new DevicePrescriptionData { InteractionGUID = Guid.NewGuid(), InteractionTime = Created, UpdatedTime = Changed, PrescriptionType = type };
        }

        [Fact]
        public void DevicePrescription_NewHasOneHistory_ChangeAddsTheChangeAtTheUpdateTime()
        {
            DeviceRxDT created = DataContainerConverter.ConvertToDevicePrescriptionExport(Prescription(PrescriptionTypes.New), Guid.Empty);
            DeviceRxDT changed = DataContainerConverter.ConvertToDevicePrescriptionExport(Prescription(PrescriptionTypes.Change), Guid.Empty);

            // Single fails unless a New prescription yields exactly one history, dated at its
            // interaction time.
            Assert.Equal((Created, PrescriptionTypes.New), created.PrescriptionHistories.Select(h => (h.ActionDate, h.PrescriptionType)).Single());
            // A Change keeps the creation entry first and adds the change at the update time;
            // Assert.Equal compares the two sequences element by element, so the order matters.
            Assert.Equal(new[] { (Created, PrescriptionTypes.New), (Changed, PrescriptionTypes.Change) }, changed.PrescriptionHistories.Select(h => (h.ActionDate, h.PrescriptionType)));
            Assert.All(changed.PrescriptionHistories, h => Assert.Equal(changed.PrescriptionID, h.PrescriptionId));
        }

        [Fact]
        public void DevicePrescription_RanksTheGroupsInOrderAndTakesTheirModes()
        {
            DevicePrescriptionData rx = Prescription(PrescriptionTypes.New);
            rx.DeviceSettings.Add(new Dictionary<string, DevicePrescriptionSetting>
            {
                { "Mode", new DevicePrescriptionSetting { ID = "M", CurrentValue = "APAP" } },
                { "ModeAttribute", new DevicePrescriptionSetting { ID = "A", CurrentValue = "Flex" } }
            });
            rx.DeviceSettings.Add(new Dictionary<string, DevicePrescriptionSetting> { { "Ramp", new DevicePrescriptionSetting { ID = "R", CurrentValue = 5 } } });
            Guid clinician = Guid.NewGuid();

            DeviceRxDT export = DataContainerConverter.ConvertToDevicePrescriptionExport(rx, clinician);

            // Ranks count from 1 in the order the groups were added; the Ramp group has no Mode or
            // ModeAttribute key, so both come out null for rank 2.
            Assert.Equal(new[] { (1, "APAP", "Flex"), (2, null, null) }, export.PrescriptionSettings.Select(s => (s.Rank, s.UnitMode, s.UnitModeAttribute)));
            // Setting codes come from each setting's ID, not its dictionary key, in the group's
            // insertion order.
            Assert.Equal(new[] { "M", "A" }, export.PrescriptionSettings[0].DeviceSettings.Select(s => s.SettingCode));
            Assert.Equal(5, export.PrescriptionSettings[1].DeviceSettings.Single().SettingValue);
            Assert.Equal(clinician, export.CreatedBy);
            // A prescription with no setting groups gives null PrescriptionSettings, not an empty
            // list.
            Assert.Null(DataContainerConverter.ConvertToDevicePrescriptionExport(Prescription(PrescriptionTypes.New), clinician).PrescriptionSettings);
            Assert.Throws<ArgumentNullException>(() => DataContainerConverter.ConvertToDevicePrescriptionExport(null, clinician));
        }

        /// <summary>
        /// Cases read as LS value, histogram choice, then expected setting IDs and values: 30 and
        /// -1 export only ID 50 holding 30; 0 and 0 only ID 100 holding false; -5 and 2 only ID 100
        /// holding true. So a zero or negative LS value is left out, and so is a histogram choice
        /// of -1.
        /// </summary>
        [Theory]
        [InlineData(30, -1, new[] { 50 }, new object[] { 30 })]
        [InlineData(0, 0, new[] { 100 }, new object[] { false })]
        [InlineData(-5, 2, new[] { 100 }, new object[] { true })]
        public void Patient_ExportsTheLSValueWhenPositiveAndTheHistogramChoiceWhenSet(int lsValue, int includeHistogram, int[] ids, object[] values)
        {
            Patient patient = TestData.NewPatient();
            patient.Data.Demographics.LSValue = lsValue;
            patient.Data.Demographics.IncludeHistogram = includeHistogram;

            PatientDT export = DataContainerConverter.ConvertPatientToExport(patient, Guid.Empty);

            Assert.Equal(ids, export.PatientSettings.Select(s => s.SettingDefinitionId));
            Assert.Equal(values, export.PatientSettings.Select(s => s.SettingValue));
            Assert.Equal((new DateTime(2026, 1, 5), new DateTime(2026, 2, 7)), (export.CreatedDate, export.LastUpdate));
        }

        [Fact]
        public void DeviceStatus_KeepsTheLowBits_AndAnUnsetFieldOrNoStatusIsAnInvalidCast()
        {
            var status = new AutoIQTrialStatusData
            {
                DeviceSerialNumber = "D-1", TotalAutoIQTrialDays = 70000, AutoTrialRxDaysIssued = 300, AutoTrialRxDaysUsed = 3, MinimumTherapyHoursAchieved = 4,
                ContinuousTherapyHoursAchieved = 2, IsInAutoTrialMode = true, IsInAutoCheckMode = false, AutoBiLevelTrialCapable = false,
                BiLevelTrialCapable = true, AutoTrialCapable = true, AutoCheckCapable = true
            };

            DeviceStatusDT export = DataContainerConverter.ConvertToDeviceStatusAndCapabilitiesExport(status);
            // Cleared only after the first conversion, so that conversion sees every field set and
            // the second meets a nullable flag with no value.
            status.IsInAutoCheckMode = null;

            // The counts keep only their low bits: 70000 − 65536 = 4464 for the ushort and 300 −
            // 256 = 44 for the byte.
            Assert.Equal(("D-1", (ushort)4464, (byte)44, true), (export.SerialNumber, export.TotalAutoTrialDays, export.AutoTrialRxDaysIssued, export.CPAPCheckCapable));
            // Both failures are expected as InvalidCastException; the inner exception tells an
            // unset flag (InvalidOperationException) from a missing status
            // (ArgumentNullException).
            Assert.IsType<InvalidOperationException>(Assert.Throws<InvalidCastException>(() => DataContainerConverter.ConvertToDeviceStatusAndCapabilitiesExport(status)).InnerException);
            Assert.IsType<ArgumentNullException>(Assert.Throws<InvalidCastException>(() => DataContainerConverter.ConvertToDeviceStatusAndCapabilitiesExport(null)).InnerException);
        }

        [Fact]
        public void Download_StoresTheFormatAndNeedsTherapyData()
        {
            Patient patient = TestData.NewPatient();
            var ptd = new PatientTherapyDeviceData { FormatType = FormatTypes.Summary, SerialNumber = "D-1" };
            var summary = TestData.AddDownload(patient, "D-1", Created, Changed, ptd);
            var noTherapyData = TestData.AddDownload(patient, "D-1", Created, Changed, null);

            DownloadDT export = DataContainerConverter.ConvertDownloadToExport(summary);
            ptd.FormatType = FormatTypes.Detail;

            Assert.Equal(StoredTherapyDataTypes.PSTDSummary, export.SerializedType);
            Assert.Empty(export.Channels);
            Assert.Equal(Guid.Empty, export.CreatedBy);
            // After ptd switches to Detail, converting the same download again gives PTDSummary
            // while the earlier export keeps PSTDSummary. So the type is read from the download's
            // device data at each conversion, and that data is the ptd object passed in.
            Assert.Equal(StoredTherapyDataTypes.PTDSummary, DataContainerConverter.ConvertDownloadToExport(summary).SerializedType);
            // A download added without therapy data is rejected only when it is converted.
            Assert.Throws<ArgumentNullException>(() => DataContainerConverter.ConvertDownloadToExport(noTherapyData));
        }

        [Fact]
        public void Physician_NoneGivesAnEmptyExport()
        {
            // A null physician gives an empty export instead of throwing.
            PhysicianDT export = DataContainerConverter.ConvertPhysicianToExport(null);

            Assert.Null(export.EntityId);
            Assert.False(export.Active);
        }
    }
}
