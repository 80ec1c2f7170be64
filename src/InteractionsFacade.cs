/*
 * Builds section reports for patient interactions and answers date queries about downloaded
 * therapy data. GetInteractionReport dispatches on the interaction type. Download interactions go
 * through GetTherapyReport. Equipment, prescription, performance-check and patient-message
 * interactions are fetched from the reports-management data provider by a key derived from the
 * interaction GUID. GetTherapyReport summarizes the download and can trim the summarized days and
 * sessions to a date range. It then loads a view, attaches the newest device prescription through
 * PopulatePrescription, and builds either a waveform report or a templated therapy report.
 * GetOximetryDates and GetWaveFormDates repeat the summarize-and-load steps to list dates that
 * carry a given channel. GetTherapyReport and RemoveOverlappingDownloads change the shared current
 * patient in PatientList, and CreatePatient reads whichever patient is current at that moment.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Encore.BL.DeviceDefinition.Parser;
using Encore.BL.PrescriptionConversion;
using Encore.BL.Summarization.PTD.View;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using Encore.DI;
using Encore.Exception;
using Encore.Logger;
using Encore.ReportsManagement;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;
using Encore.ReportTemplateManagement.Contract.Enumerations;
using Encore.Utilities;
using EncoreLite.DAL;
using EncoreLite.DataContainers;
using EncoreLite.Infrastructure;

using GrapeCity.ActiveReports;
using Philips.Respironics.ActiveReports.DataContainers;
using Philips.Respironics.ActiveReports.DataContainers.PatientMessages;
using Philips.Respironics.ActiveReports.Interaction.PatientMessages;
using Philips.Respironics.ActiveReports.Interaction.PerformanceCheck;
using Philips.Respironics.ActiveReports.Interaction.Prescription;
using Philips.Respironics.ActiveReports.Therapy;
using Philips.Respironics.ActiveReports.Therapy.WaveformReport;
using Philips.Respironics.ActiveReports.Interaction;
using Philips.Respironics.TherapyDataContainers.PSTD;
using Philips.Respironics.TherapyDataContainers.PSTD.V4;
using Philips.Respironics.TherapyDataContainers.PSTD.V6;
using Philips.Respironics.TherapyDataContainers.PTD;
using Philips.Respironics.TherapySummarization.Main;
using Respironics.EncoreBasic.Infrastructure.Utilities;
using CoreAppUtilities = EncoreLite.Infrastructure.Utilities;
using Patient = EncoreLite.DAL.Patient;

 
namespace EncoreLite.BL
{
    /// <summary>
    /// Class <c>InteractionsFacade</c> contains logic associated with Interaction and Report rendering, based around
    /// activities on the Interactions tab.
    /// </summary>
    public static class InteractionsFacade
    {
        /// <summary>
        /// Number of days handed to the templated therapy report as MaxDetailDays; the waveform
        /// branch does not use it.
        /// </summary>
        const int DEFAULT_DETAIL_DAYS = 7;

        /// <summary>
        /// This method gets an interaction report to render as PDF based on the given interaction type. 
        /// It populates the data required for the interaction report and then returns a SectionReport. 
        /// </summary>
        /// <param name="interaction"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public static SectionReport GetInteractionReport(IInteractionManager interaction)
        {
            if (interaction == null)
            {
                throw new ArgumentNullException(nameof(interaction));
            }

            // The current patient is read from the shared PatientList here, not taken from the
            // interaction, and is used only to look up the last mask description.
            Patient patient = PatientList.Factory().CurrentPatient;
            SectionReport report = null;
            IRetrieveInteractionReportData reportsManagementData = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>();
            // Report-side patient data is fetched once with the product id cast from the enum, and
            // shared by every provider-backed branch below; the download branch builds its own
            // patient instead.
            Philips.Respironics.ActiveReports.DataContainers.Patient reportsPatient = reportsManagementData.GetPatientData((int)EncoreProducts.EncorePro);
            reportsPatient.CurrentMaskDescription = GetLastMaskPrescriptionforCurrentPatient(patient);

            // The result stays null only when a TherapyChartsDownload interaction is not a
            // DownloadInteraction, because the "as" cast then yields null and no report is built.
            switch (interaction.InteractionData.InteractionType)
            {
                case InteractionTypes.TherapyChartsDownload:
                    DownloadInteraction downloadInteraction = interaction as DownloadInteraction;
                    if (downloadInteraction != null) { report = GetTherapyReport(downloadInteraction, TherapyReportType.Full); }

                    break;
                case InteractionTypes.Device:
                    // The provider is queried by the absolute value of the interaction GUID's hash
                    // code, a non-negative int, not by the GUID itself; each provider-backed
                    // branch derives its key the same way.
                    int prescriptionInteractionHint = Math.Abs(interaction.InteractionData.InteractionGUID.GetHashCode());
                    EquipmentInteraction deviceInteraction = reportsManagementData.GetEquipmentInteraction(prescriptionInteractionHint, (int)EncoreProducts.EncorePro, EquipmentType.Device);
                    // The device, mask and humidifier branches differ only in the EquipmentType
                    // passed to GetEquipmentInteraction; all three render through
                    // PrescriptionReport.
                    report = new PrescriptionReport(PresenterUtilities.ProductName, deviceInteraction, reportsPatient);
                    break;
                case InteractionTypes.Mask:
                    int maskPrescriptionInteractionHint = Math.Abs(interaction.InteractionData.InteractionGUID.GetHashCode());
                    EquipmentInteraction maskInteraction = reportsManagementData.GetEquipmentInteraction(maskPrescriptionInteractionHint, (int)EncoreProducts.EncorePro, EquipmentType.Mask);
                    report = new PrescriptionReport(PresenterUtilities.ProductName, maskInteraction, reportsPatient);
                    break;

                case InteractionTypes.HumidifierSetting:
                    int humidifierPrescriptionInteractionHint = Math.Abs(interaction.InteractionData.InteractionGUID.GetHashCode());
                    EquipmentInteraction humidifierInteraction = reportsManagementData.GetEquipmentInteraction(humidifierPrescriptionInteractionHint, (int)EncoreProducts.EncorePro, EquipmentType.Humidifier);
                    report = new PrescriptionReport(PresenterUtilities.ProductName, humidifierInteraction, reportsPatient);
                    break;
                case InteractionTypes.DeviceRx:

                    int deviceRxPrescriptionInteractionHint = Math.Abs(interaction.InteractionData.InteractionGUID.GetHashCode());
                    // Device prescriptions use a dedicated retrieval that returns a
                    // DeviceRxInteraction, yet render through the same PrescriptionReport class as
                    // equipment interactions.
                    DeviceRxInteraction deviceRxInteraction = reportsManagementData.GetDeviceRxInteraction(deviceRxPrescriptionInteractionHint, (int)EncoreProducts.EncorePro);
                    report = new PrescriptionReport(PresenterUtilities.ProductName, deviceRxInteraction, reportsPatient);
                    break;

                case InteractionTypes.PerformanceCheck:
                    int performanceCheckInteractionHint = Math.Abs(interaction.InteractionData.InteractionGUID.GetHashCode());
                    PerformanceCheckData performanceCheckInteractionData = reportsManagementData.GetPerformanceCheckInteractionData(performanceCheckInteractionHint, (int)EncoreProducts.EncorePro);
                    report = new PerformanceCheckReport(PresenterUtilities.ProductName, performanceCheckInteractionData, reportsPatient);
                    break;

                case InteractionTypes.PatientMessages:

                    // Direct cast: for this interaction type the data object must be a
                    // PatientMessageInteractionData, otherwise an InvalidCastException is thrown
                    // before any report is built.
                    PatientMessageInteractionData patientMessageInteractionData = (PatientMessageInteractionData)interaction.InteractionData;
                    // The cleared flag chooses between the report of messages cleared on the
                    // device and the report listing the patient messages themselves.
                    if (patientMessageInteractionData.IsMessagesClearedOnDevice)
                    {
                        int messageClearedInteractionHint = Math.Abs(interaction.InteractionData.InteractionGUID.GetHashCode());
                        PatientMessagesClearedData patientMessageClearedData = reportsManagementData.GetPatientMessagesClearedData(messageClearedInteractionHint);
                        report = new PatientMessagesClearedReport(PresenterUtilities.ProductName, patientMessageClearedData, reportsPatient);
                    }
                    else
                    {
                        int messageInteractionHint = Math.Abs(interaction.InteractionData.InteractionGUID.GetHashCode());
                        PatientMessagesData patientMessageData = reportsManagementData.GetPatientMessagesData(messageInteractionHint);
                        report = new PatientMessageReport(PresenterUtilities.ProductName, patientMessageData, reportsPatient);
                    }
                    break;

                // PrescriptionSettings and ImportedTherapyData fall through to default, so they
                // throw NotSupportedException just like any type not listed, for example
                // MaskSetting.
                case InteractionTypes.PrescriptionSettings:

                case InteractionTypes.ImportedTherapyData:
                default:
                    throw new NotSupportedException(string.Format("Getting a report is not support for {0} interaction type.", interaction.InteractionData.InteractionType.ToString()));

            }

            return report;
        }

        /// <summary>
        /// This method will take an interaction with the given report type and generate an ActiveReport.
        /// </summary>
        /// <param name="interaction">An interaction object containing download data</param>
        /// <param name="reportType">The report type</param>
        /// <returns>Returns a SectionReport that represents an ActiveReport</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="interaction"/> is null.</exception>
        public static SectionReport GetTherapyReport(DownloadInteraction interaction, TherapyReportType reportType)
        {
            if (interaction == null)
            {
                throw new ArgumentNullException(nameof(interaction));
            }
            // The range covers the download's whole PTD span, converted with ToTherapyDate, so the
            // delegated overload only trims data if the summary extends past that span.
            System.DateTime startDate = interaction.PTD.StartRange.ToTherapyDate();
            System.DateTime endDate = interaction.PTD.EndRange.ToTherapyDate();

            return GetTherapyReport(interaction, reportType, startDate, endDate);
        }

        /// <summary>
        /// Builds a therapy report for the download limited by day to startDate through endDate
        /// inclusive. Before summarizing, it sets CurrentIdentifier.InteractionGuid and makes the
        /// download's patient current. It returns null when summarization does not succeed. For the
        /// Waveform type, startDate is the selected day.
        /// </summary>
        public static SectionReport GetTherapyReport(DownloadInteraction interaction, TherapyReportType reportType, DateTime startDate, DateTime endDate)
        {
            if (interaction == null)
            {
                throw new ArgumentNullException("interaction");
            }

            // Set the Interaction for moving between day.
            CurrentIdentifier.InteractionGuid = interaction.InteractionData.InteractionGUID;

            SectionReport report = null;
            PatientList patientList = PatientList.Factory();
            // The current patient is switched before the lookup is checked, so later calls in this
            // method, including CreatePatient, see the download's patient.
            patientList.SetCurrentPatient(interaction.PatientGuid);

            if (patientList.CurrentPatient==null)
            {
                // The exception names CurrentPatient rather than a parameter, and carries both the
                // patient GUID and the interaction GUID to identify the missing record.
                throw new ArgumentNullException("CurrentPatient", String.Format("Patient GUID {0} from download interaction {1} was not found in the patient list.", interaction.PatientGuid.ToString(), interaction.Data.InteractionGUID.ToString()));
            }
            Patient dalPatient = patientList.CurrentPatient;
            // Office settings supply the LS fallback, histogram default, pressure unit, leak
            // display, report country and the device-settings flag used below.
            Settings settings = Settings.Factory();

            // Summarize Data
            SummarizationReturnStatus summarizedData = TherapyDataSummarization.Summarize((float)(CoreAppUtilities.TimeZoneOffset), CoreAppUtilities.StartOfDayHour, new List<PatientTherapyDeviceData> { interaction.PTD }, null);
            // Any status other than Success skips all report building, and the method returns null
            // without throwing.
            if (summarizedData.Status == (PTDSummarizationStatus.Success))
            {
                // The summary is treated as V4, and its days and sessions as V6 types; summaries
                // of another shape fail here or in the filtering casts with InvalidCastException.
                var pstdv4 = (PatientSummarizedTherapyDataV4)summarizedData.PSTD;

                // Filter the PSTD data to the requested date range.
                if ((startDate > pstdv4.SummaryStartDay) || (endDate < pstdv4.SummaryEndDay))
                {
                    // New lists are built only when the requested range starts after, or ends
                    // before, the summary's range; otherwise the summary is used unchanged.
                    SortedList<System.DateTime, SummarizedDay> newSummarizedDays = new SortedList<System.DateTime, SummarizedDay>();
                    SortedList<System.DateTime, SummarizedSession> newSummarizedSessions = new SortedList<System.DateTime, SummarizedSession>();

                    for (int i = 0; i < pstdv4.SummarizedDays.Count; i++)
                    {
                        // A day is kept when its date lies in the inclusive range; for example, 3
                        // Mar to 5 Mar keeps the days of 3, 4 and 5 Mar. Keys are copied
                        // unchanged, so the SortedList order is kept.
                        if ((((SummarizedDayV6)pstdv4.SummarizedDays.Values[i]).Day.Date >= startDate.Date) && (((SummarizedDayV6)pstdv4.SummarizedDays.Values[i]).Day.Date <= endDate.Date))
                        {
                            newSummarizedDays.Add(pstdv4.SummarizedDays.Keys[i], pstdv4.SummarizedDays.Values[i]);
                        }
                    }

                    // increment the end range, because this will be converted into a date/time, and we need to get
                    // all of the sessions on the last day as well.
                    endDate = endDate.AddDays(1);
                    // A session is kept when it overlaps the range: it starts before the day after
                    // endDate and ends on or after startDate. With a range of 3 to 5 Mar, endDate
                    // becomes 6 Mar. A session from 5 Mar 22:00 to 6 Mar 06:00 is kept, one from 2
                    // Mar 22:00 to 3 Mar 06:00 is kept, and one starting 6 Mar is dropped.
                    foreach (var sessionKvp in pstdv4.SummarizedSessions)
                    {
                        if ((((SessionInfoV6)((SummarizedSessionV4)sessionKvp.Value).Information).StartTime.Date < endDate.Date) && (((SessionInfoV6)((SummarizedSessionV4)sessionKvp.Value).Information).EndTime.Date >= startDate.Date))
                        {
                            newSummarizedSessions.Add(sessionKvp.Key, sessionKvp.Value);
                        }
                    }

                    // The trimmed lists are assigned back onto pstdv4, the object passed as
                    // summarizedData.PSTD to LoadView and PopulatePrescription, so both see only
                    // the filtered days and sessions.
                    pstdv4.SummarizedSessions = newSummarizedSessions;
                    pstdv4.SummarizedDays = newSummarizedDays;
                }

                // Map V3 or V5 to PatientSummarizedTherapyDataView using Pat ID and filtered dates
                var view = new PatientSummarizedTherapyDataView(0, new List<System.DateTime>());
                // The view is built with patient id 0 and an empty date list; PopulatePrescription
                // below uses the same id 0 when it loads the device prescription.
                view.LoadView(summarizedData.PSTD);

                //Populate PatientSummarizedTherapyDataView object with device prescription
                PopulatePrescription(summarizedData.PSTD, 0, view);

                PatientDemographics patientDemographics = dalPatient.ConvertPatientDemographics();

                // Device identity comes from the PTD itself rather than from stored patient
                // equipment; see CreateDeviceData for what happens when the model is empty.
                DeviceData deviceData = CreateDeviceData(interaction.PTD.ModelNumber, interaction.PTD.SerialNumber, interaction.PTD.DeviceFirmwareVersion);
                
                Country reportCountry = Utility.EnumTypeTo<Country>(settings.Data.Address.Country , CoreAppUtilities.DefaultCountry);

                switch (reportType)
                {
                    // Waveform reports use startDate as the selected day and fetch their own
                    // report-side patient from the provider, not through CreatePatient.
                    case TherapyReportType.Waveform:

                        IRetrieveInteractionReportData reportsManagementDataWaveform = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>();
                        IRetrieveTherapyReportData therapyReportsManagementData = ReportsManagementFactory.GetObject<IRetrieveTherapyReportData>();
                        Philips.Respironics.ActiveReports.DataContainers.Patient reportsPatientWaveform = reportsManagementDataWaveform.GetPatientData((int)EncoreProducts.EncorePro);
                        reportsPatientWaveform.CurrentMaskDescription = GetLastMaskPrescriptionforCurrentPatient(dalPatient);
                        DateTime selectedDate = startDate;

                        WaveFormView waveFormView = new WaveFormView(view.Day);
                        // The returned waveforms are not stored, and waveFormView is not used
                        // again.
                        waveFormView.GetWaveforms(interaction.PTD);
                        WaveformReportSettings waveformReportSettings = therapyReportsManagementData.GetWaveformReportData((int)EncoreProducts.EncorePro, reportsPatientWaveform, selectedDate, view);
                        report = new WaveFormFlowDataReport(PresenterUtilities.ProductName, waveformReportSettings);
                        // Run generates the report pages before it is returned, so callers receive
                        // an already generated report; the templated branch below does the same.
                        report.Run();
                        break;
                    default:

                        // A non-positive LS value on the patient is replaced by the office LS
                        // value from settings.
                        if (patientDemographics.LsValue <= 0)
                        {
                            patientDemographics.LsValue = settings.Data.LSValue;
                        }

                        bool includeHistogram = false;
                        // A negative patient IncludeHistogram defers to the office setting; zero
                        // means no histogram and a positive value means include it. For example, a
                        // patient value of -1 with an office value of 1 gives true.
                        if (dalPatient.Data.Demographics.IncludeHistogram >= 0)
                        {
                            includeHistogram = (dalPatient.Data.Demographics.IncludeHistogram > 0);
                        }
                        else
                        {
                            includeHistogram = (settings.Data.IncludeHistogram > 0);
                        }

                        // Using the UserPreferences, determine if we want to use the 4 part Therapy Data Report or the Abbreviated Therapy Data Report
                        // by setting the TemplateType according to the user preferences.
                        TemplateTypes templateType = TemplateTypes.SystemPatientReport;
                        // Waveform never reaches this switch. Abbreviated and Full/Standard pick
                        // the BCTest variant when a histogram is included, Compliance ignores the
                        // histogram, and any other type gets SystemPatientReportBC, so the initial
                        // SystemPatientReport value is always overwritten.
                        switch (reportType)
                        {
                            case TherapyReportType.Abbreviated:
                                if(includeHistogram)
                                    templateType = TemplateTypes.SystemPatientComplianceBCTestReport;
                                else
                                    templateType = TemplateTypes.SystemPatientComplianceBCReport;
                                break;
                            case TherapyReportType.Compliance:
                                templateType = TemplateTypes.SystemPatientComplianceReport;
                                break;
                            case TherapyReportType.Full:
                            case TherapyReportType.Standard:
                                if (includeHistogram)
                                    templateType = TemplateTypes.SystemPatientReportBCTest;
                                else
                                    templateType = TemplateTypes.SystemPatientReportBC;
                                break;
                            default:
                                templateType = TemplateTypes.SystemPatientReportBC;
                                break;

                        }

                        TherapyDataReportParameters reportParameters = new TherapyDataReportParameters();
                        // CreatePatient reads the patient made current at the top of this method,
                        // so the report demographics come from that patient, not from the
                        // patientDemographics object above.
                        reportParameters.PatientDemographics = CreatePatient();
                        // The office is international when the country in the settings' address is
                        // not the USA; an unknown or empty country counts as the default country.
                        reportParameters.IsOfficeInternational = (reportCountry != Country.USA);
                        reportParameters.MaxDetailDays = DEFAULT_DETAIL_DAYS;

                        //Set the User Preferences for "Min Hrs Usage" "Unit of Pressure" and "Leak Displayed" 
                        reportParameters.MinimumComplianceHours = (float)CoreAppUtilities.MinimumHoursDailyUsage;
                        // Unrecognised stored values fall back to cmH2O pressure and total leakage
                        // through the Map helpers.
                        reportParameters.UnitOfPressure = MapUnitOfPressure(settings.Data.UnitOfPressure);
                        reportParameters.LeakDisplayed = MapLeakDisplayed(settings.Data.LeakDisplayed);

                        IRetrieveTherapyReportData reportsManagementData = ReportsManagementFactory.GetObject<IRetrieveTherapyReportData>();
                        // Report dates come from the view's RequestedStartDate and
                        // RequestedEndDate days rather than from the startDate and endDate
                        // parameters.
                        TherapyReportSettings reportSettings = reportsManagementData.GetTherapyReportSettings(PresenterUtilities.ProductName, interaction.PTD, view, deviceData, view.RequestedStartDate.Day, view.RequestedEndDate.Day, reportParameters);

                        // The chosen template id is passed through HandleVentTemplates together
                        // with ModeDataSourceSpansLastOfDay, and the id it returns, not
                        // templateType, is the one loaded.
                        int reportTemplateId = reportsManagementData.HandleVentTemplates((int)templateType, reportSettings.View.ModeDataSourceSpansLastOfDay);

                        Philips.Respironics.ActiveReports.DataContainers.ReportTemplate reportTemplate = reportsManagementData.GetReportTemplateByID(reportTemplateId);

                        //Device Setting component is removed if the "Device Settings" is not selected in the UP's
                        
                        if (!settings.Data.ShowDeviceSettingsOnTherpayReports && ((reportTemplate.TemplateName) != "SystemPatientReport"))
                        {
                            // This runs only when device settings are switched off in settings and
                            // the loaded template's name is not "SystemPatientReport"; then every
                            // DeviceSettingsDetail component is removed from the template.
                            reportTemplate.ReportComponents.RemoveAll(rComp => rComp.Component == ReportElement.DeviceSettingsDetail);
                        }

                        reportSettings.ReportTemplate = reportTemplate;
                        reportSettings.DetailsReportEnabled = true;
                        report = new TemplatedTherapyDataReport(reportSettings);
                        report.Run();
                        break;
                }

            }

                // Null here means summarization did not succeed, since both switch branches assign
                // a report.
                return report;
            }


        /// <summary>
        /// Method will populate the given PatientSummarizedTherapyDataView with prescription.
        /// </summary>
        /// <returns></returns>
        private static bool PopulatePrescription(PatientSummarizedTherapyData pstd, int patientId,
            PatientSummarizedTherapyDataView view)
        {
            // Finds the session with the highest key, loads the device prescription in effect at
            // that session's end time for patientId, converts it with a zero time-zone offset and
            // stores it on view.DeviceRxInteraction. It returns true when there is nothing to do
            // and false only when an exception was caught. Callers in this class ignore the
            // result.
            bool retValue = true;
            double deviceSummarizationTimeZoneOffset = 0;
            // Casting null yields null; the pstd null checks short-circuit before pstdv4 is
            // dereferenced.
            var pstdv4 = (PatientSummarizedTherapyDataV4)pstd;
            
            // Both the summarized days and the summarized sessions must be non-empty for any
            // prescription to be attached.
            if ((pstd != null) && (pstdv4.SummarizedDays != null) && (pstdv4.SummarizedDays.Count > 0))
            {
                try
                {
                    if ((pstd != null) && (pstdv4.SummarizedSessions != null) && (pstdv4.SummarizedSessions.Count > 0))
                    {
                        // SortedList keys are ascending, so the loop starts at the latest session.
                        // TryGetValue with the list's own key always succeeds, so the body runs
                        // once and then breaks.
                        for (var index = pstdv4.SummarizedSessions.Count - 1; index >= 0; index--)
                        {
                            SummarizedSession session;
                            if (pstdv4.SummarizedSessions.TryGetValue(pstdv4.SummarizedSessions.Keys[index], out session))
                            {
                                // The prescription data access object is resolved from the DI
                                // container by its registered name on each call.
                                var deviceRxDataAccess = (IDeviceRxDataAccess)DIContext.GetObject("DeviceRxDataAccess");
                                DeviceRxData deviceRxData = deviceRxDataAccess.LoadDevicePrescriptionSettingsByDate(((SessionInfoV6)((SummarizedSessionV4)session).Information).EndTime, patientId);
                                var unitOfPressure = CoreReportUtilities.GetPatientUnitOfPressure(patientId);
                                var translations = DeviceDefinitionUtilities.GetTranslations(Thread.CurrentThread.CurrentUICulture);
                                // The pressure unit and the translations for the current UI
                                // culture shape how the converted prescription is displayed in the
                                // view.
                                view.DeviceRxInteraction = CoreReportUtilities.MapDeviceRxDataToDeviceRxInteraction(PrescriptionConverter.ConvertUDFRxToEncoreRx(patientId, ((SummarizedSessionV4)session).Information, deviceRxData, deviceSummarizationTimeZoneOffset), unitOfPressure, translations);
                                break;
                            }
                        }
                    }
                }
                    
                catch (System.Exception e)
                {
                    // Any failure during the lookup or conversion is logged and swallowed, leaving
                    // view.DeviceRxInteraction unchanged, and the method reports false.
                    Log.LogError("PatientSummarizedTherapyDataView:PopulateDayView - SystemException Caught", e, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                    retValue = false;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Maps the <see cref="Encore.DataContainers.LeakDisplayed"/> type to the <see cref="Philips.Respironics.ActiveReports.DataContainers.LeakDisplayed"/> type. 
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static Philips.Respironics.ActiveReports.DataContainers.LeakDisplayed MapLeakDisplayed(Encore.DataContainers.LeakDisplayed source)
        {
            // Any leak value other than the two listed maps to TotalLeakage.
            switch (source)
            {
                case Encore.DataContainers.LeakDisplayed.TotalLeakage:
                    return Philips.Respironics.ActiveReports.DataContainers.LeakDisplayed.TotalLeakage;
                case Encore.DataContainers.LeakDisplayed.UnintentionalLeakage:
                    return Philips.Respironics.ActiveReports.DataContainers.LeakDisplayed.UnintentionalLeakage;
                default:
                    return Philips.Respironics.ActiveReports.DataContainers.LeakDisplayed.TotalLeakage;
            }
        }

        /// <summary>
        /// Maps the <see cref="Encore.DataContainers.UnitOfPressure"/> type to the <see cref="Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure"/> type. 
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure MapUnitOfPressure(Encore.DataContainers.UnitOfPressure source)
        {
            // Any pressure unit other than the three listed maps to cmH2O.
            switch (source)
            {
                case Encore.DataContainers.UnitOfPressure.CMH2O:
                    return Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure.CMH2O;
                case Encore.DataContainers.UnitOfPressure.HPA:
                    return Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure.HPA;
                case Encore.DataContainers.UnitOfPressure.GCM2:
                    return Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure.GCM2;
                default:
                    return Philips.Respironics.ActiveReports.DataContainers.UnitOfPressure.CMH2O;
            }
        }

        /// <summary>
        /// Builds the report-side patient from whatever patient PatientList currently holds, so
        /// GetTherapyReport calls it only after making the download's patient current. Offset and
        /// start-of-day are forced to fixed values, country is copied from the demographics
        /// address, and the mask description comes from the last mask-setting interaction.
        /// </summary>
        public static Philips.Respironics.ActiveReports.DataContainers.Patient CreatePatient()
        {
            Patient dalPatient = PatientList.Factory().CurrentPatient;

            Philips.Respironics.ActiveReports.DataContainers.Patient patient = dalPatient.ConvertToActiveReportsPatient();

            patient.PatientTimeZoneOffset = 0; // Already zeroed out, no need to calculate again based on summary interaction.
            patient.StartOfDayHour = 12;  // Already zeroed out, no need to calculate again based on summary interaction.
            patient.PatientAddress.Country = dalPatient.Data.Demographics.Address.Country;

            patient.CurrentMaskDescription = InteractionsFacade.GetLastMaskPrescriptionforCurrentPatient(dalPatient);

            return patient;
        }

        /// <summary>
        /// This method gets the list of days with oximetry data from the summarized therapy data for the interaction passed in.
        /// </summary>
        /// <param name="interaction">An interaction object containing download data</param>
        /// <returns>Returns an IList of type DateTime object</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="interaction"/> is null.</exception>
        public static IList<DateTime> GetOximetryDates(DownloadInteraction interaction)
        {
            if (interaction == null)
            {
                throw new ArgumentNullException("interaction");
            }

            // Create Oximetry List 
            IList<DateTime> list = new List<DateTime>();

            Settings.Factory();

            // Summarize Data
            SummarizationReturnStatus summarizedData = TherapyDataSummarization.Summarize((float)(CoreAppUtilities.TimeZoneOffset), CoreAppUtilities.StartOfDayHour, interaction.PTD);
            // Unlike GetTherapyReport, no date filtering is applied, so dates come from the whole
            // PTD. A failed summary returns an empty list.
            if (summarizedData.Status == (PTDSummarizationStatus.Success))
            {
                // Map V3 or V5 to PatientSummarizedTherapyDataView using Pat ID and filtered dates
                var view = new PatientSummarizedTherapyDataView(0, new List<System.DateTime>());
                view.LoadView(summarizedData.PSTD);

                //Populate PatientSummarizedTherapyDataView object with device prescription
                PopulatePrescription(summarizedData.PSTD, 0, view);

                // A date counts as an oximetry date when its waveform channel types include
                // HypnogramFlags; dates are added in the order GetWaveformTypesByDate enumerates
                // them.
                foreach (KeyValuePair<System.DateTime, List<PeriodicChannelTypes>> item in view.Day.GetWaveformTypesByDate())
                {
                    if (item.Value.Contains(PeriodicChannelTypes.HypnogramFlags))
                    {
                        list.Add(item.Key);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// This method gets a list of dates with waveform data based on the interaction provided.
        /// </summary>
        /// <param name="interaction">An interaction object containing download data</param>
        /// <returns>Returns an IList of DateTime Objects with waveform data</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="interaction"/> is null.</exception>

        public static IList<DateTime> GetWaveFormDates(DownloadInteraction interaction)
        {
            if (interaction == null)
            {
                throw new ArgumentNullException("interaction");
            }

            // Create WaveForm List 
            IList<DateTime> list = new List<DateTime>();

            Settings.Factory();

            // Summarize Data
            SummarizationReturnStatus summarizedData = TherapyDataSummarization.Summarize((float)(CoreAppUtilities.TimeZoneOffset), CoreAppUtilities.StartOfDayHour, interaction.PTD);
            // A failed summary returns an empty list, and the whole PTD is searched without date
            // filtering.
            if (summarizedData.Status == (PTDSummarizationStatus.Success))
            {
                // Map V3 or V5 to PatientSummarizedTherapyDataView using Pat ID and filtered dates
                var view = new PatientSummarizedTherapyDataView(0, new List<System.DateTime>());
                view.LoadView(summarizedData.PSTD);

                //Populate PatientSummarizedTherapyDataView object with device prescription
                PopulatePrescription(summarizedData.PSTD, 0, view);

                foreach (KeyValuePair<System.DateTime, List<PeriodicChannelTypes>> item in view.Day.GetWaveformTypesByDate())
                {
                    // A date counts as a waveform date when its channel types include Leak.
                    if (item.Value.Contains(PeriodicChannelTypes.Leak))
                    {
                        list.Add(item.Key);
                    }
                }

            }
            return list;
        }

        /// <summary>
        /// This method deletes a download, if it has matching datetime stamps on the first download listed in the patient's interaction list. 
        /// </summary>
        /// <param name="patientGuid">Global Identifier for the current patient</param>
        /// <param name="newDownload">The latest incoming download</param>
        /// <returns>Returns a boolean if the download is a duplicate.</returns>
        public static bool RemoveOverlappingDownloads(Guid patientGuid, DownloadInteraction newDownload)
        {
            // Makes patientGuid current, then compares the new download with each other download
            // returned for its raw range. An exact match deletes the new download and returns
            // true. A same-device download with the same start and flags but an earlier end is
            // deleted as superseded. For example, an older 1–10 Mar download is removed by a new
            // 1–15 Mar one. Exceptions are logged and swallowed.
            bool isDuplicate = false;

            try
            {
                PatientList patientList = PatientList.Factory();
                patientList.SetCurrentPatient(patientGuid);
                if (patientList.CurrentPatient != null)
                {
                    // Only downloads returned for the new download's raw therapy start and end
                    // dates are compared.
                    IList<DeviceDownloadSummary> patientDownloads = patientList.CurrentPatient.GetDownloads(newDownload.Data.RawTherapyStartDate, newDownload.Data.RawTherapyEndDate);
                    foreach (DeviceDownloadSummary downloadSummary in patientDownloads)
                    {
                        // Skip the current record.
                        if (downloadSummary.InteractionGuid != newDownload.Data.InteractionGUID)
                        {
                            // Exact duplicate: serial number, raw start, raw end and both data
                            // flags match, so the incoming download is deleted, not the stored
                            // one.
                            if ((downloadSummary.SerialNumber == newDownload.Data.SerialNumber) &&
                                (downloadSummary.RawTherapyStartDate == newDownload.Data.RawTherapyStartDate) &&
                                (downloadSummary.RawTherapyEndDate == newDownload.Data.RawTherapyEndDate) &&
                                (downloadSummary.HasOximetryData == newDownload.Data.HasOximetryData) &&
                                (downloadSummary.HasWaveformData == newDownload.Data.HasWaveFormData))
                            {
                                isDuplicate = true;
                                patientList.CurrentPatient.DeleteInteraction(newDownload.Data.InteractionGUID);
                            }
                            else
                            {
                                // Reached only when some field differs. Since serial, start and
                                // flags must still match here, a superseded download has an end
                                // strictly earlier than the new one.
                                bool supercedsOlderData = true;
                                supercedsOlderData = supercedsOlderData && (downloadSummary.SerialNumber == newDownload.Data.SerialNumber);
                                supercedsOlderData = supercedsOlderData && (downloadSummary.RawTherapyStartDate == newDownload.Data.RawTherapyStartDate);
                                supercedsOlderData = supercedsOlderData && (downloadSummary.RawTherapyEndDate <= newDownload.Data.RawTherapyEndDate);
                                supercedsOlderData = supercedsOlderData && (downloadSummary.HasOximetryData == newDownload.Data.HasOximetryData);
                                supercedsOlderData = supercedsOlderData && (downloadSummary.HasWaveformData == newDownload.Data.HasWaveFormData);
                                if (supercedsOlderData)
                                {
                                    patientList.CurrentPatient.DeleteInteraction(downloadSummary.InteractionGuid);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError("Error removing overlapping downloads.", e, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            }

            return isDuplicate;
        }

        /// <summary>
        /// This method converts PTD device information to a Encore.DataContainers.Prescription.DeviceData object.
        /// </summary>
        /// <param name="modelNumber">the device model number</param>
        /// <param name="serialNumber">the device serial number</param>
        /// <param name="deviceFirmware">the device firmware</param>
        /// <returns>Returns Encore.DataContainers.Prescription.DeviceData</returns>
        private static DeviceData CreateDeviceData(string modelNumber, string serialNumber, string deviceFirmware)
        {
            // Model and description are set only for a non-empty model number; serial and firmware
            // are copied as given, null included.
            DeviceData deviceData = new DeviceData();
            if (!string.IsNullOrEmpty(modelNumber))
            {
                deviceData.Model = modelNumber;
                deviceData.Description = LookupTables.GetDeviceDescriptionByUnitModel(deviceData.Model);
            }
            deviceData.SerialNumber = serialNumber;
            deviceData.DeviceFirmwareVersion = deviceFirmware;
            return deviceData;
        }

        public static string GetLastMaskPrescriptionforCurrentPatient(Patient dalPatient)
        {
            // The description of a new MaskData is returned when the patient is null, has no
            // MaskSetting interaction, or that interaction is not a MaskRxInteraction with data.
            // Otherwise the mask is looked up in MaskList by its model GUID.
            EncoreLite.DataContainers.ListManagement.MaskData patientMaskData = new EncoreLite.DataContainers.ListManagement.MaskData();
            MaskRxInteraction maskRxInteraction = null;
            IInteractionSummary interactionSummary = null;

            if (dalPatient != null)
            {
                interactionSummary = dalPatient.GetLastInteractionByType(InteractionTypes.MaskSetting);
                if (interactionSummary != null)
                {
                    maskRxInteraction = dalPatient.GetInteractionManager(interactionSummary.InteractionGuid) as MaskRxInteraction;
                    if ((maskRxInteraction != null) && (maskRxInteraction.Data != null))
                    {
                        patientMaskData = MaskList.Factory().GetMask(maskRxInteraction.Data.MaskModelGuid);
                    }
                }
            }
            return patientMaskData.Description;
        }

    }
}
