// Stand-in for the therapy summarization library (Philips.Respironics.TherapySummarization.Main):
// each channel set is one session, grouped into therapy days by the start-of-day hour.
using System;
using System.Collections.Generic;
using System.Linq;
using Philips.Respironics.TherapyDataContainers.PSTD;
using Philips.Respironics.TherapyDataContainers.PSTD.V4;
using Philips.Respironics.TherapyDataContainers.PSTD.V6;
using Philips.Respironics.TherapyDataContainers.PTD;
using Philips.Respironics.TherapyDataContainers.PTD.Periodic;

namespace Philips.Respironics.TherapySummarization.Main
{
    public enum PTDSummarizationStatus
    {
        Success,
        NoTherapyData
    }

    public class SummarizationReturnStatus
    {
        public PTDSummarizationStatus Status { get; set; }
        public PatientSummarizedTherapyData PSTD { get; set; }
    }

    public static class TherapyDataSummarization
    {
        public static SummarizationReturnStatus Summarize(float timeZoneOffset, int startOfDayHour, PatientTherapyDeviceData ptd)
        {
            return Summarize(timeZoneOffset, startOfDayHour, new List<PatientTherapyDeviceData> { ptd }, null);
        }

        public static SummarizationReturnStatus Summarize(float timeZoneOffset, int startOfDayHour, List<PatientTherapyDeviceData> ptds, PatientSummarizedTherapyData previous)
        {
            var days = new SortedList<DateTime, SummarizedDay>();
            var sessions = new SortedList<DateTime, SummarizedSession>();
            foreach (PatientTherapyDeviceData ptd in ptds.Where(data => data != null && data.ChannelSets != null))
            {
                foreach (List<Channel> channels in ptd.ChannelSets.Values.Where(set => set.Count > 0))
                {
                    DateTime start = channels[0].StartTime.AddHours(timeZoneOffset);
                    DateTime day = start.AddHours(-startOfDayHour).Date;
                    if (!days.ContainsKey(day))
                    {
                        days.Add(day, new SummarizedDayV6 { Day = day });
                    }
                    sessions.Add(start, new SummarizedSessionV4
                    {
                        Information = new SessionInfoV6
                        {
                            StartTime = start,
                            EndTime = channels[channels.Count - 1].EndTime.AddHours(timeZoneOffset),
                            Day = day,
                            ChannelTypes = channels.Select(channel => channel.ChannelType).Distinct().ToList()
                        }
                    });
                }
            }
            var pstd = new PatientSummarizedTherapyDataV4 { SummarizedDays = days, SummarizedSessions = sessions };
            if (days.Count > 0)
            {
                pstd.SummaryStartDay = days.Keys[0];
                pstd.SummaryEndDay = days.Keys[days.Count - 1];
            }
            return new SummarizationReturnStatus
            {
                Status = sessions.Count > 0 ? PTDSummarizationStatus.Success : PTDSummarizationStatus.NoTherapyData,
                PSTD = pstd
            };
        }
    }
}
