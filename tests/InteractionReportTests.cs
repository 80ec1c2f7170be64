/*
 * Checks by example which report InteractionsFacade builds for each kind of interaction and what
 * that report carries. Tests add interactions or prescriptions to a fresh patient from TestData
 * and ask the facade for the report. They then compare its type and its interaction container with
 * the hint that Hint computes from the same manager. The last tests cover how the report patient
 * and its latest mask prescription are chosen, and which interaction types throw.
 */
using System;
using Encore.DataContainers;
using EncoreLite.BL;
using EncoreLite.DAL;
using EncoreLite.DataContainers;
using GrapeCity.ActiveReports;
using Philips.Respironics.ActiveReports.DataContainers.PatientMessages;
using Philips.Respironics.ActiveReports.Interaction;
using Philips.Respironics.ActiveReports.Interaction.PatientMessages;
using Philips.Respironics.ActiveReports.Interaction.PerformanceCheck;
using Philips.Respironics.ActiveReports.Interaction.Prescription;
using Xunit;

namespace EncoreLite.Tests
{
    public class InteractionReportTests
    {
        /// <summary>
        /// Expected interaction hint: the absolute value of the interaction GUID's hash code, so
        /// each assertion ties a report to the manager it came from. Math.Abs throws
        /// OverflowException if that hash is int.MinValue.
        /// </summary>
        private static int Hint(IInteractionManager manager)
        {
            return Math.Abs(manager.InteractionData.InteractionGUID.GetHashCode());
        }

        [Fact]
        public void GetInteractionReport_MaskPrescription_GivesThePrescriptionReportOfThatMask()
        {
            Patient patient = TestData.NewPatient();
            MaskRxInteraction mask = TestData.AddMaskRx(patient, "Nasal mask", TestData.FirstNight, Guid.Empty);

            var report = Assert.IsType<PrescriptionReport>(InteractionsFacade.GetInteractionReport(mask));

            var interaction = Assert.IsType<EquipmentInteraction>(report.Interaction);
            // The container carries the hint, the product as the int of an EncoreProducts member,
            // and the Mask equipment type; the report's ProductName is checked separately as a
            // string.
            Assert.Equal((Hint(mask), (int)EncoreProducts.EncorePro, EquipmentType.Mask), (interaction.InteractionHint, interaction.Product, interaction.EquipmentType));
            // The report's patient carries the description of the mask just prescribed.
            Assert.Equal("Nasal mask", report.Patient.CurrentMaskDescription);
            Assert.Equal("EncoreLite", report.ProductName);
        }

        /// <summary>
        /// Device interactions map to the Device equipment type and humidifier prescriptions to
        /// Humidifier, and both are reported as prescriptions.
        /// </summary>
        [Theory]
        [InlineData(InteractionTypes.Device, EquipmentType.Device)]
        [InlineData(InteractionTypes.Humidifier_Prescription, EquipmentType.Humidifier)]
        public void GetInteractionReport_EquipmentPrescription_GivesItsEquipmentType(InteractionTypes type, EquipmentType equipmentType)
        {
            Patient patient = TestData.NewPatient();
            InteractionManager manager = TestData.AddInteraction(patient, new InteractionData { InteractionType = type });

            var report = Assert.IsType<PrescriptionReport>(InteractionsFacade.GetInteractionReport(manager));

            Assert.Equal((Hint(manager), equipmentType), (((EquipmentInteraction)report.Interaction).InteractionHint, ((EquipmentInteraction)report.Interaction).EquipmentType));
        }

        [Fact]
        public void GetInteractionReport_DeviceRxAndPerformanceCheck_GiveTheirReports()
        {
            Patient patient = TestData.NewPatient();
            var deviceRx = TestData.AddDeviceRx(patient, "D-1", TestData.FirstNight);
            InteractionManager check = TestData.AddInteraction(patient, new InteractionData { InteractionType = InteractionTypes.PerformanceCheck });

            var rxReport = Assert.IsType<PrescriptionReport>(InteractionsFacade.GetInteractionReport(deviceRx));
            // A device prescription gives a PrescriptionReport holding a DeviceRxInteraction,
            // while a performance check gets its own report type.
            var checkReport = Assert.IsType<PerformanceCheckReport>(InteractionsFacade.GetInteractionReport(check));

            Assert.Equal(Hint(deviceRx), Assert.IsType<DeviceRxInteraction>(rxReport.Interaction).InteractionHint);
            Assert.Equal(Hint(check), Assert.IsType<PerformanceCheckData>(checkReport.Interaction).InteractionHint);
        }

        [Fact]
        public void GetInteractionReport_PatientMessages_ClearedOrNot()
        {
            Patient patient = TestData.NewPatient();
            // Both interactions share the PatientMessages type; only IsMessagesClearedOnDevice,
            // true here and left at its default below, chooses between the cleared report and the
            // message report.
            InteractionManager cleared = TestData.AddInteraction(patient, new PatientMessageInteractionData { InteractionType = InteractionTypes.PatientMessages, IsMessagesClearedOnDevice = true });
            InteractionManager messages = TestData.AddInteraction(patient, new PatientMessageInteractionData { InteractionType = InteractionTypes.PatientMessages });

            SectionReport clearedReport = InteractionsFacade.GetInteractionReport(cleared);
            SectionReport messagesReport = InteractionsFacade.GetInteractionReport(messages);

            Assert.Equal(Hint(cleared), Assert.IsType<PatientMessagesClearedData>(Assert.IsType<PatientMessagesClearedReport>(clearedReport).Interaction).InteractionHint);
            Assert.Equal(Hint(messages), Assert.IsType<PatientMessagesData>(Assert.IsType<PatientMessageReport>(messagesReport).Interaction).InteractionHint);
        }

        [Fact]
        public void GetInteractionReport_UnsupportedTypeOrNoManager_Throws()
        {
            Patient patient = TestData.NewPatient();
            InteractionManager accessory = TestData.AddInteraction(patient, new InteractionData { InteractionType = InteractionTypes.Accessory_Prescription });
            InteractionManager imported = TestData.AddInteraction(patient, new InteractionData { InteractionType = InteractionTypes.ImportedTherapyData });

            // Accessory prescriptions and imported therapy data have no report and throw
            // NotSupportedException; a null manager throws ArgumentNullException instead.
            Assert.Throws<NotSupportedException>(() => InteractionsFacade.GetInteractionReport(accessory));
            Assert.Throws<NotSupportedException>(() => InteractionsFacade.GetInteractionReport(imported));
            Assert.Throws<ArgumentNullException>(() => InteractionsFacade.GetInteractionReport(null));
        }

        [Fact]
        public void CreatePatient_GivesTheCurrentPatientWithTheLatestMask()
        {
            Patient patient = TestData.NewPatient();
            // Masks are added out of time order, at days 3, 9 and 0 after the first night, so
            // expecting the day-9 mask shows the choice follows prescription time, not the order
            // of adding.
            TestData.AddMaskRx(patient, "Full face", TestData.FirstNight.AddDays(3), Guid.Empty);
            TestData.AddMaskRx(patient, "Nasal pillows", TestData.FirstNight.AddDays(9), Guid.Empty);
            TestData.AddMaskRx(patient, "Nasal", TestData.FirstNight, Guid.Empty);

            // CreatePatient takes no patient, so the test expects it to describe the patient
            // created above, with offset 0 and start-of-day hour 12.
            var reportPatient = InteractionsFacade.CreatePatient();

            Assert.Equal(("Jane", "Doe", "1 Main St", "USA"), (reportPatient.FirstName, reportPatient.LastName, reportPatient.PatientAddress.Street1, reportPatient.PatientAddress.Country));
            Assert.Equal((0d, 12), (reportPatient.PatientTimeZoneOffset, reportPatient.StartOfDayHour));
            Assert.Equal("Nasal pillows", reportPatient.CurrentMaskDescription);
        }

        [Fact]
        public void GetLastMaskPrescription_NoPatientOrNoMask_GivesTheEmptyDescription()
        {
            Patient patient = TestData.NewPatient();
            TestData.AddHumidifierRx(patient, TestData.FirstNight, Guid.Empty);

            // A patient with only a humidifier prescription and a null patient both give null, not
            // an exception.
            Assert.Null(InteractionsFacade.GetLastMaskPrescriptionforCurrentPatient(patient));
            Assert.Null(InteractionsFacade.GetLastMaskPrescriptionforCurrentPatient(null));
        }
    }
}
