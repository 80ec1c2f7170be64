// Stand-in for the report data layer (Encore.ReportsManagement.*, Encore.ReportTemplateManagement.*):
// each call returns a container made from its arguments, so a report shows what its caller chose.
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.BL.Summarization.PTD.View;
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using Encore.ReportsManagement.Contract.Interfaces;
using Encore.ReportTemplateManagement.Contract.Enumerations;
using Philips.Respironics.ActiveReports.DataContainers;
using Philips.Respironics.ActiveReports.DataContainers.PatientMessages;
using Philips.Respironics.ActiveReports.Interaction;
using Philips.Respironics.ActiveReports.Interaction.PerformanceCheck;
using Philips.Respironics.ActiveReports.Therapy;
using Philips.Respironics.ActiveReports.Therapy.WaveformReport;
using Philips.Respironics.TherapyDataContainers.PTD;

namespace Encore.ReportTemplateManagement.Contract.Enumerations
{
    public enum TemplateTypes
    {
        SystemPatientReport = 1,
        SystemPatientReportBC,
        SystemPatientReportBCTest,
        SystemPatientComplianceReport,
        SystemPatientComplianceBCReport,
        SystemPatientComplianceBCTestReport
    }

    public enum ReportElement
    {
        ComplianceSummary,
        TherapySummary,
        DeviceSettingsDetail,
        DetailedData
    }
}

namespace Encore.ReportsManagement.Contract.Interfaces
{
    public interface IRetrieveInteractionReportData
    {
        Patient GetPatientData(int product);
        EquipmentInteraction GetEquipmentInteraction(int interactionHint, int product, EquipmentType equipmentType);
        DeviceRxInteraction GetDeviceRxInteraction(int interactionHint, int product);
        PerformanceCheckData GetPerformanceCheckInteractionData(int interactionHint, int product);
        PatientMessagesClearedData GetPatientMessagesClearedData(int interactionHint);
        PatientMessagesData GetPatientMessagesData(int interactionHint);
    }

    public interface IRetrieveTherapyReportData
    {
        WaveformReportSettings GetWaveformReportData(int product, Patient patient, DateTime selectedDate, PatientSummarizedTherapyDataView view);
        TherapyReportSettings GetTherapyReportSettings(string productName, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, DeviceData deviceData, DateTime startDate, DateTime endDate, TherapyDataReportParameters parameters);
        int HandleVentTemplates(int templateId, bool modeDataSourceSpansLastOfDay);
        ReportTemplate GetReportTemplateByID(int templateId);
    }
}

namespace Encore.ReportsManagement.Contract.Factories
{
    public static class ReportsManagementFactory
    {
        public static T GetObject<T>()
        {
            return (T)(object)new Encore.ReportsManagement.ReportsManagementData();
        }
    }
}

namespace Encore.ReportsManagement
{
    public class ReportsManagementData : IRetrieveInteractionReportData, IRetrieveTherapyReportData
    {
        public Patient GetPatientData(int product)
        {
            return new Patient { PatientAddress = new Address() };
        }

        public EquipmentInteraction GetEquipmentInteraction(int interactionHint, int product, EquipmentType equipmentType)
        {
            return new EquipmentInteraction { InteractionHint = interactionHint, Product = product, EquipmentType = equipmentType };
        }

        public DeviceRxInteraction GetDeviceRxInteraction(int interactionHint, int product)
        {
            return new DeviceRxInteraction { InteractionHint = interactionHint, Product = product };
        }

        public PerformanceCheckData GetPerformanceCheckInteractionData(int interactionHint, int product)
        {
            return new PerformanceCheckData { InteractionHint = interactionHint, Product = product };
        }

        public PatientMessagesClearedData GetPatientMessagesClearedData(int interactionHint)
        {
            return new PatientMessagesClearedData { InteractionHint = interactionHint };
        }

        public PatientMessagesData GetPatientMessagesData(int interactionHint)
        {
            return new PatientMessagesData { InteractionHint = interactionHint };
        }

        public WaveformReportSettings GetWaveformReportData(int product, Patient patient, DateTime selectedDate, PatientSummarizedTherapyDataView view)
        {
            return new WaveformReportSettings { Product = product, Patient = patient, SelectedDate = selectedDate, View = view };
        }

        public TherapyReportSettings GetTherapyReportSettings(string productName, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, DeviceData deviceData, DateTime startDate, DateTime endDate, TherapyDataReportParameters parameters)
        {
            return new TherapyReportSettings { ProductName = productName, PTD = ptd, View = view, DeviceData = deviceData, StartDate = startDate, EndDate = endDate, Parameters = parameters };
        }

        public int HandleVentTemplates(int templateId, bool modeDataSourceSpansLastOfDay)
        {
            return templateId;
        }

        public ReportTemplate GetReportTemplateByID(int templateId)
        {
            return new ReportTemplate
            {
                TemplateName = ((TemplateTypes)templateId).ToString(),
                ReportComponents = Enum.GetValues<ReportElement>().Select(element => new ReportComponent { Component = element }).ToList()
            };
        }
    }

    public static class CoreReportUtilities
    {
        public static Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure GetPatientUnitOfPressure(int patientId)
        {
            return Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure.CMH2O;
        }

        public static DeviceRxInteraction MapDeviceRxDataToDeviceRxInteraction(DeviceRxData deviceRx, Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure unitOfPressure, IDictionary<string, string> translations)
        {
            return new DeviceRxInteraction { DeviceRx = deviceRx, UnitOfPressure = unitOfPressure };
        }
    }
}
