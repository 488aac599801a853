using System;

namespace ZenviDex
{
    public partial class SuhRevenueVSBudget
    {
        /// <summary>A closed day-end (SdReconciliation): its close date and id.</summary>
        private struct DayEndDetails
        {
            public DateTime CloseDate;
            public int ReconID;
        }

        /// <summary>A GL account of the report and its description.</summary>
        private class GlCodes
        {
            public string GlCode;
            public string GLAccountDescription;
        }

        /// <summary>The two forms of the report SuhReportForm opens: over a period, or for one day-end.</summary>
        public enum ReportName
        {
            ReportByPeriod,
            ReportByDayEnd,
            // SuhReportForm's names
            RevenueCompareBudget = ReportByPeriod,
            DailyRevenueVSBudget = ReportByDayEnd
        }

        /// <summary>The windows the report totals over: the day-end's day, its month to date, its year to date.</summary>
        private enum TimeFrameEnum
        {
            Day,
            Month,
            Year
        }
    }
}
