// Stand-in for the report engine (GrapeCity.ActiveReports) and the report library built on it
// (Philips.Respironics.ActiveReports.*): nothing is rendered; each report keeps what it was given.
using System;
using System.Collections.Generic;
using Encore.BL.Summarization.PTD.View;
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using Encore.ReportTemplateManagement.Contract.Enumerations;
using GrapeCity.ActiveReports;
using Philips.Respironics.ActiveReports.DataContainers;
using Philips.Respironics.ActiveReports.DataContainers.PatientMessages;
using Philips.Respironics.ActiveReports.Interaction;
using Philips.Respironics.ActiveReports.Interaction.PerformanceCheck;
using Philips.Respironics.TherapyDataContainers.PTD;

namespace GrapeCity.ActiveReports
{
    public class SectionReport
    {
        /// <summary>
        /// The body is empty in this stub, so nothing is laid out and no pages are made, unlike the
        /// GrapeCity ActiveReports SectionReport, whose Run builds the report's pages into its
        /// Document.
        /// </summary>
        public void Run()
        {
        }
    }
}

namespace Philips.Respironics.ActiveReports.DataContainers
{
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

    public class Address
    {
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    public class Patient
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Address PatientAddress { get; set; }
        public string CurrentMaskDescription { get; set; }
        public double PatientTimeZoneOffset { get; set; }
        public int StartOfDayHour { get; set; }
    }

    public class PatientDemographics
    {
        public int LsValue { get; set; }
    }

    public class ReportComponent
    {
        public ReportElement Component { get; set; }
    }

    public class ReportTemplate
    {
        public string TemplateName { get; set; }
        public List<ReportComponent> ReportComponents { get; set; }
    }
}

namespace Philips.Respironics.ActiveReports.DataContainers.PatientMessages
{
    public class PatientMessagesData
    {
        public int InteractionHint { get; set; }
    }

    public class PatientMessagesClearedData
    {
        public int InteractionHint { get; set; }
    }
}

namespace Philips.Respironics.ActiveReports.Interaction
{
    public class EquipmentInteraction
    {
        public int InteractionHint { get; set; }
        public int Product { get; set; }
        public EquipmentType EquipmentType { get; set; }
    }

    public class DeviceRxInteraction
    {
        public int InteractionHint { get; set; }
        public int Product { get; set; }
        public DeviceRxData DeviceRx { get; set; }
        public Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure UnitOfPressure { get; set; }
    }

    public class InteractionReport : SectionReport
    {
        public InteractionReport(string productName, object interaction, Patient patient)
        {
            ProductName = productName;
            Interaction = interaction;
            Patient = patient;
        }

        public string ProductName { get; }
        public object Interaction { get; }
        public Patient Patient { get; }
    }
}

namespace Philips.Respironics.ActiveReports.Interaction.Prescription
{
    public class PrescriptionReport : InteractionReport
    {
        public PrescriptionReport(string productName, EquipmentInteraction interaction, Patient patient) : base(productName, interaction, patient)
        {
        }

        public PrescriptionReport(string productName, DeviceRxInteraction interaction, Patient patient) : base(productName, interaction, patient)
        {
        }
    }
}

namespace Philips.Respironics.ActiveReports.Interaction.PerformanceCheck
{
    public class PerformanceCheckData
    {
        public int InteractionHint { get; set; }
        public int Product { get; set; }
    }

    public class PerformanceCheckReport : InteractionReport
    {
        public PerformanceCheckReport(string productName, PerformanceCheckData data, Patient patient) : base(productName, data, patient)
        {
        }
    }
}

namespace Philips.Respironics.ActiveReports.Interaction.PatientMessages
{
    public class PatientMessageReport : InteractionReport
    {
        public PatientMessageReport(string productName, PatientMessagesData data, Patient patient) : base(productName, data, patient)
        {
        }
    }

    public class PatientMessagesClearedReport : InteractionReport
    {
        public PatientMessagesClearedReport(string productName, PatientMessagesClearedData data, Patient patient) : base(productName, data, patient)
        {
        }
    }
}

namespace Philips.Respironics.ActiveReports.Therapy
{
    public class TherapyDataReportParameters
    {
        public Patient PatientDemographics { get; set; }
        public bool IsOfficeInternational { get; set; }
        public int MaxDetailDays { get; set; }
        public float MinimumComplianceHours { get; set; }
        public Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure UnitOfPressure { get; set; }
        public Philips.Respironics.ActiveReports.DataContainers.LeakDisplayed LeakDisplayed { get; set; }
    }

    public class TherapyReportSettings
    {
        public string ProductName { get; set; }
        public PatientTherapyDeviceData PTD { get; set; }
        public PatientSummarizedTherapyDataView View { get; set; }
        public DeviceData DeviceData { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TherapyDataReportParameters Parameters { get; set; }
        public ReportTemplate ReportTemplate { get; set; }
        public bool DetailsReportEnabled { get; set; }
    }

    public class TemplatedTherapyDataReport : SectionReport
    {
        public TemplatedTherapyDataReport(TherapyReportSettings settings)
        {
            Settings = settings;
        }

        public TherapyReportSettings Settings { get; }
    }
}

namespace Philips.Respironics.ActiveReports.Therapy.WaveformReport
{
    public class WaveformReportSettings
    {
        public int Product { get; set; }
        public Patient Patient { get; set; }
        public DateTime SelectedDate { get; set; }
        public PatientSummarizedTherapyDataView View { get; set; }
    }

    public class WaveFormFlowDataReport : SectionReport
    {
        public WaveFormFlowDataReport(string productName, WaveformReportSettings settings)
        {
            ProductName = productName;
            Settings = settings;
        }

        public string ProductName { get; }
        public WaveformReportSettings Settings { get; }
    }
}
