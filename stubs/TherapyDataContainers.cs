// Stand-in for the therapy data containers library (Philips.Respironics.TherapyDataContainers.*):
// the device's raw therapy data and the summarized days and sessions made from it.
using System;
using System.Collections.Generic;
using Philips.Respironics.TherapyDataContainers.Base;
using Philips.Respironics.TherapyDataContainers.PTD.Periodic;
using Philips.Respironics.TherapyDataContainers.PSTD;

namespace Philips.Respironics.TherapyDataContainers.Base
{
    public enum FormatTypes
    {
        Detail,
        Summary
    }
}

namespace Philips.Respironics.TherapyDataContainers.PTD
{
    public enum PeriodicChannelTypes
    {
        Flow,
        Leak,
        HypnogramFlags
    }

    public static class TherapyDateExtensions
    {
        public static DateTime ToTherapyDate(this DateTime time)
        {
            return time;
        }
    }

    [Serializable]
    public class PatientTherapyDeviceData
    {
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public FormatTypes FormatType { get; set; }
        public DateTime StartRange { get; set; }
        public DateTime EndRange { get; set; }
        public Dictionary<uint, List<Channel>> ChannelSets { get; set; }
    }
}

namespace Philips.Respironics.TherapyDataContainers.PTD.Periodic
{
    [Serializable]
    public class Channel
    {
        public Philips.Respironics.TherapyDataContainers.PTD.PeriodicChannelTypes ChannelType { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}

namespace Philips.Respironics.TherapyDataContainers.PSTD
{
    public class PatientSummarizedTherapyData
    {
    }

    public class SummarizedDay
    {
    }

    public class SummarizedSession
    {
    }

    public class SessionInfo
    {
    }
}

namespace Philips.Respironics.TherapyDataContainers.PSTD.V4
{
    public class PatientSummarizedTherapyDataV4 : PatientSummarizedTherapyData
    {
        public DateTime SummaryStartDay { get; set; }
        public DateTime SummaryEndDay { get; set; }
        public SortedList<DateTime, SummarizedDay> SummarizedDays { get; set; }
        public SortedList<DateTime, SummarizedSession> SummarizedSessions { get; set; }
    }

    public class SummarizedSessionV4 : SummarizedSession
    {
        public SessionInfo Information { get; set; }
    }
}

namespace Philips.Respironics.TherapyDataContainers.PSTD.V6
{
    public class SummarizedDayV6 : SummarizedDay
    {
        public DateTime Day { get; set; }
    }

    public class SessionInfoV6 : SessionInfo
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public DateTime Day { get; set; }
        public List<Philips.Respironics.TherapyDataContainers.PTD.PeriodicChannelTypes> ChannelTypes { get; set; }
    }
}
