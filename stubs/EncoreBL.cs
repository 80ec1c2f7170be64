// Stand-in for the Encore business libraries (Encore.BL.*): the summarized-therapy views, the
// prescription conversion and the device definition translations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Encore.BL.Summarization.PTD.View;
using Encore.DataContainers.Prescription;
using Philips.Respironics.ActiveReports.Interaction;
using Philips.Respironics.TherapyDataContainers.PSTD;
using Philips.Respironics.TherapyDataContainers.PSTD.V4;
using Philips.Respironics.TherapyDataContainers.PSTD.V6;
using Philips.Respironics.TherapyDataContainers.PTD;
using Philips.Respironics.TherapyDataContainers.PTD.Periodic;

namespace Encore.BL.Summarization.PTD.View
{
    public class PatientSummarizedTherapyDataView
    {
        public PatientSummarizedTherapyDataView(int patientId, List<DateTime> dates)
        {
        }

        public DayView Day { get; private set; }
        public SummarizedDayV6 RequestedStartDate { get; private set; }
        public SummarizedDayV6 RequestedEndDate { get; private set; }
        public bool ModeDataSourceSpansLastOfDay { get; set; }
        public DeviceRxInteraction DeviceRxInteraction { get; set; }

        public void LoadView(PatientSummarizedTherapyData pstd)
        {
            var pstdv4 = (PatientSummarizedTherapyDataV4)pstd;
            List<SummarizedDayV6> days = pstdv4.SummarizedDays.Values.Cast<SummarizedDayV6>().ToList();
            Day = new DayView(days, pstdv4.SummarizedSessions.Values.Cast<SummarizedSessionV4>().Select(session => (SessionInfoV6)session.Information).ToList());
            RequestedStartDate = days.FirstOrDefault();
            RequestedEndDate = days.LastOrDefault();
        }
    }

    public class DayView
    {
        private readonly List<SummarizedDayV6> _days;
        private readonly List<SessionInfoV6> _sessions;

        public DayView(List<SummarizedDayV6> days, List<SessionInfoV6> sessions)
        {
            _days = days;
            _sessions = sessions;
        }

        public SortedList<DateTime, List<PeriodicChannelTypes>> GetWaveformTypesByDate()
        {
            var types = new SortedList<DateTime, List<PeriodicChannelTypes>>();
            foreach (SummarizedDayV6 day in _days)
            {
                types.Add(day.Day, _sessions.Where(session => session.Day == day.Day).SelectMany(session => session.ChannelTypes).Distinct().ToList());
            }
            return types;
        }
    }

    public class WaveFormView
    {
        public WaveFormView(DayView day)
        {
        }

        public List<Channel> GetWaveforms(PatientTherapyDeviceData ptd)
        {
            return ptd.ChannelSets == null ? new List<Channel>() : ptd.ChannelSets.Values.SelectMany(channels => channels).ToList();
        }
    }
}

namespace Encore.BL.PrescriptionConversion
{
    public static class PrescriptionConverter
    {
        public static DeviceRxData ConvertUDFRxToEncoreRx(int patientId, SessionInfo session, DeviceRxData deviceRx, double timeZoneOffset)
        {
            return deviceRx;
        }
    }
}

namespace Encore.BL.DeviceDefinition.Parser
{
    public static class DeviceDefinitionUtilities
    {
        public static IDictionary<string, string> GetTranslations(CultureInfo culture)
        {
            return new Dictionary<string, string>();
        }
    }
}
