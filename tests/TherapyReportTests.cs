/*
 * Tests how InteractionsFacade builds therapy reports for a download. It covers which template is
 * picked from the report type and the histogram choices, which days and device prescription the
 * report covers, and which patient, device and settings values reach the report parameters. Most
 * tests use a three-night download whose nights carry leak, leak with hypnogram, and flow
 * channels, so each channel kind sits on known days. Report unwraps the templated report and fails
 * the test if another report class comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.DataContainers;
using Encore.ReportTemplateManagement.Contract.Enumerations;
using EncoreLite.BL;
using EncoreLite.DAL;
using EncoreLite.DataContainers;
using Philips.Respironics.ActiveReports.Therapy;
using Philips.Respironics.ActiveReports.Therapy.WaveformReport;
using Philips.Respironics.TherapyDataContainers.PTD;
using Xunit;

namespace EncoreLite.Tests
{
    public class TherapyReportTests
    {
        /// <summary>
        /// Date of the first night's 22:00 start; report days are this date and the next two.
        /// </summary>
        private static readonly DateTime Day1 = TestData.FirstNight.Date;
        /// <summary>
        /// Night channel sets: the hypnogram appears only on the second night and flow only on the
        /// third, which the oximetry and waveform date test relies on.
        /// </summary>
        private static readonly PeriodicChannelTypes[] Leak = { PeriodicChannelTypes.Leak };
        private static readonly PeriodicChannelTypes[] LeakAndHypnogram = { PeriodicChannelTypes.Leak, PeriodicChannelTypes.HypnogramFlags };
        private static readonly PeriodicChannelTypes[] Flow = { PeriodicChannelTypes.Flow };

        /// <summary>
        /// Sessions run from Day1 22:00 to Day1+1 06:00, then the same hours on the next two
        /// nights, so the download ends at 06:00 on Day1+3.
        /// </summary>
        private static DownloadInteraction ThreeNights(Patient patient)
        {
            return TestData.AddDownload(patient, "D-1", TestData.FirstNight, Leak, LeakAndHypnogram, Flow);
        }

        private static TherapyReportSettings Report(DownloadInteraction download, TherapyReportType type)
        {
            return Assert.IsType<TemplatedTherapyDataReport>(InteractionsFacade.GetTherapyReport(download, type)).Settings;
        }

        [Fact]
        public void GetTherapyReport_GivesTheTemplateDaysParametersAndPrescriptionTheCodeChose()
        {
            Patient patient = TestData.NewPatient();
            Guid rx = TestData.AddDeviceRx(patient, "D-1", new DateTime(2026, 1, 10)).Data.InteractionGUID;
            TestData.AddMaskRx(patient, "Nasal mask", Day1, Guid.Empty);
            DownloadInteraction download = ThreeNights(patient);
            // Changed after the data is built, to check that the report reads the pressure unit
            // and leak mode when it is made and maps them onto the report library's own enums.
            Settings.Factory().Data.UnitOfPressure = UnitOfPressure.HPA;
            Settings.Factory().Data.LeakDisplayed = LeakDisplayed.UnintentionalLeakage;

            TherapyReportSettings report = Report(download, TherapyReportType.Full);

            // Full type with patient histogram -1 and settings 0 gives the template without a
            // histogram; device settings are shown by default, so their detail component is
            // present.
            Assert.Equal("SystemPatientReportBC", report.ReportTemplate.TemplateName);
            Assert.Contains(report.ReportTemplate.ReportComponents, c => c.Component == ReportElement.DeviceSettingsDetail);
            // Sessions starting on Day1, Day1+1 and Day1+2 give this range when no dates are
            // passed.
            Assert.Equal((Day1, Day1.AddDays(2)), (report.StartDate, report.EndDate));
            Assert.Equal(rx, report.View.DeviceRxInteraction.DeviceRx.InteractionGuid);
            Assert.Same(download.PTD, report.PTD);
            Assert.Equal(("500X", "D-1", "1.2"), (report.DeviceData.Model, report.DeviceData.SerialNumber, report.DeviceData.DeviceFirmwareVersion));
            TherapyDataReportParameters parameters = report.Parameters;
            // The mask description comes from the only mask prescription, and an office in USA
            // makes the report domestic.
            Assert.Equal(("Doe", "Nasal mask", false, 7, 4f), (parameters.PatientDemographics.LastName, parameters.PatientDemographics.CurrentMaskDescription, parameters.IsOfficeInternational, parameters.MaxDetailDays, parameters.MinimumComplianceHours));
            Assert.Equal((Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure.HPA, Philips.Respironics.ActiveReports.DataContainers.LeakDisplayed.UnintentionalLeakage), (parameters.UnitOfPressure, parameters.LeakDisplayed));
            Assert.True(report.DetailsReportEnabled);
            // Making the report also records this download as the current interaction.
            Assert.Equal(download.Data.InteractionGUID, EncoreLite.Infrastructure.CurrentIdentifier.InteractionGuid);
        }

        [Theory]
        [InlineData(TherapyReportType.Full, 1, 0, TemplateTypes.SystemPatientReportBCTest)]
        [InlineData(TherapyReportType.Standard, -1, 1, TemplateTypes.SystemPatientReportBCTest)]
        [InlineData(TherapyReportType.Standard, 0, 1, TemplateTypes.SystemPatientReportBC)]
        [InlineData(TherapyReportType.Abbreviated, 1, 0, TemplateTypes.SystemPatientComplianceBCTestReport)]
        [InlineData(TherapyReportType.Abbreviated, -1, 0, TemplateTypes.SystemPatientComplianceBCReport)]
        [InlineData(TherapyReportType.Compliance, 1, 1, TemplateTypes.SystemPatientComplianceReport)]
        [InlineData((TherapyReportType)99, 1, 1, TemplateTypes.SystemPatientReportBC)]
        public void GetTherapyReport_TemplateFollowsTheTypeAndTheHistogramChoice(TherapyReportType type, int patientHistogram, int settingsHistogram, TemplateTypes template)
        {
            Patient patient = TestData.NewPatient();
            patient.Data.Demographics.IncludeHistogram = patientHistogram;
            Settings.Factory().Data.IncludeHistogram = settingsHistogram;

            Assert.Equal(template.ToString(), Report(ThreeNights(patient), type).ReportTemplate.TemplateName);
        }

        [Fact]
        public void GetTherapyReport_HiddenDeviceSettings_AndTheOfficeCountryDecidesInternational()
        {
            Patient patient = TestData.NewPatient();
            // The patient lives in Canada while the office stays in USA; later the two swap,
            // showing that only the office country decides IsOfficeInternational.
            patient.Data.Demographics.Address.Country = "Canada";
            Settings.Factory().Data.ShowDeviceSettingsOnTherpayReports = false;
            DownloadInteraction download = ThreeNights(patient);

            TherapyReportSettings report = Report(download, TherapyReportType.Compliance);
            patient.Data.Demographics.Address.Country = "USA";
            Settings.Factory().Data.Address.Country = "Canada";
            TherapyReportSettings canadianOffice = Report(download, TherapyReportType.Compliance);

            Assert.DoesNotContain(report.ReportTemplate.ReportComponents, c => c.Component == ReportElement.DeviceSettingsDetail);
            // With device settings hidden, the compliance template is expected to hold three
            // components.
            Assert.Equal(3, report.ReportTemplate.ReportComponents.Count);
            Assert.Equal((false, true), (report.Parameters.IsOfficeInternational, canadianOffice.Parameters.IsOfficeInternational));
        }

        [Fact]
        public void GetTherapyReport_RangeCutsDaysAtBothEnds_AndTakesThePrescriptionInForceAtTheEndOfTheLatestSession()
        {
            Patient patient = TestData.NewPatient();
            // Three prescriptions for D-1: one long before the download, one at noon on Day1+1,
            // and one on Day1+9, after every session.
            Guid first = TestData.AddDeviceRx(patient, "D-1", new DateTime(2026, 1, 10)).Data.InteractionGUID;
            Guid second = TestData.AddDeviceRx(patient, "D-1", Day1.AddDays(1).AddHours(12)).Data.InteractionGUID;
            TestData.AddDeviceRx(patient, "D-1", Day1.AddDays(9));
            DownloadInteraction download = ThreeNights(patient);

            // The middle day's session ends at 06:00 on Day1+2, after the noon prescription, so
            // the second prescription applies. The first day's session ends at 06:00 on Day1+1,
            // before that noon, so the first applies. For the last two days the latest session
            // ends at 06:00 on Day1+3, before the Day1+9 prescription, so the second applies
            // again.
            var middle = (TemplatedTherapyDataReport)InteractionsFacade.GetTherapyReport(download, TherapyReportType.Full, Day1.AddDays(1), Day1.AddDays(1));
            var firstDay = (TemplatedTherapyDataReport)InteractionsFacade.GetTherapyReport(download, TherapyReportType.Full, Day1, Day1);
            var lastTwoDays = (TemplatedTherapyDataReport)InteractionsFacade.GetTherapyReport(download, TherapyReportType.Full, Day1.AddDays(1), Day1.AddDays(2));

            Assert.Equal((Day1.AddDays(1), Day1.AddDays(1)), (middle.Settings.StartDate, middle.Settings.EndDate));
            // Only the requested day remains among the view's waveform dates, showing that the
            // range trims days at both ends.
            Assert.Equal(new[] { Day1.AddDays(1) }, middle.Settings.View.Day.GetWaveformTypesByDate().Keys);
            Assert.Equal(second, middle.Settings.View.DeviceRxInteraction.DeviceRx.InteractionGuid);
            Assert.Equal(first, firstDay.Settings.View.DeviceRxInteraction.DeviceRx.InteractionGuid);
            Assert.Equal(new[] { Day1.AddDays(1), Day1.AddDays(2) }, lastTwoDays.Settings.View.Day.GetWaveformTypesByDate().Keys);
            Assert.Equal((Day1.AddDays(1), Day1.AddDays(2), second), (lastTwoDays.Settings.StartDate, lastTwoDays.Settings.EndDate, lastTwoDays.Settings.View.DeviceRxInteraction.DeviceRx.InteractionGuid));
        }

        [Fact]
        public void GetTherapyReport_Waveform_GivesTheWaveformReportOfTheStartDate()
        {
            Patient patient = TestData.NewPatient();
            TestData.AddMaskRx(patient, "Nasal mask", Day1, Guid.Empty);

            // The waveform type takes the range's start date as its single selected day.
            var report = Assert.IsType<WaveFormFlowDataReport>(InteractionsFacade.GetTherapyReport(ThreeNights(patient), TherapyReportType.Waveform, Day1.AddDays(1), Day1.AddDays(2)));

            Assert.Equal((Day1.AddDays(1), "Nasal mask", (int)EncoreProducts.EncorePro), (report.Settings.SelectedDate, report.Settings.Patient.CurrentMaskDescription, report.Settings.Product));
            // The view still covers both days of the requested range.
            Assert.Equal(2, report.Settings.View.Day.GetWaveformTypesByDate().Count);
        }

        [Fact]
        public void GetTherapyReport_NoSessionGivesNull_AndAnUnknownPatientThrows()
        {
            Patient patient = TestData.NewPatient();
            // No nights means no channel sets and an end before the start, so there is no session
            // to report.
            DownloadInteraction empty = TestData.AddDownload(patient, "D-1", TestData.FirstNight);
            DownloadInteraction stranger = ThreeNights(patient);
            // A patient Guid that matches no patient is expected to throw ArgumentNullException
            // rather than return null.
            stranger.PatientGuid = Guid.NewGuid();

            Assert.Null(InteractionsFacade.GetTherapyReport(empty, TherapyReportType.Full));
            Assert.Throws<ArgumentNullException>(() => InteractionsFacade.GetTherapyReport(stranger, TherapyReportType.Full));
        }

        [Fact]
        public void GetInteractionReport_Download_GivesTheFullTherapyReport()
        {
            Patient patient = TestData.NewPatient();
            patient.Data.Demographics.IncludeHistogram = 1;

            // The generic report for a download is expected to be the full therapy report, here
            // with a histogram because the patient value is 1.
            var report = Assert.IsType<TemplatedTherapyDataReport>(InteractionsFacade.GetInteractionReport(ThreeNights(patient)));

            Assert.Equal(nameof(TemplateTypes.SystemPatientReportBCTest), report.Settings.ReportTemplate.TemplateName);
        }

        [Fact]
        public void GetOximetryAndWaveFormDates_GiveTheDaysWithHypnogramAndLeakChannels()
        {
            DownloadInteraction download = ThreeNights(TestData.NewPatient());

            // Oximetry dates are the days with a hypnogram channel, only Day1+1. Waveform dates
            // are the days with a leak channel, Day1 and Day1+1, and the flow-only Day1+2 appears
            // in neither.
            IList<DateTime> oximetry = InteractionsFacade.GetOximetryDates(download);
            IList<DateTime> waveform = InteractionsFacade.GetWaveFormDates(download);

            Assert.Equal(new[] { Day1.AddDays(1) }, oximetry);
            Assert.Equal(new[] { Day1, Day1.AddDays(1) }, waveform);
        }
    }
}
