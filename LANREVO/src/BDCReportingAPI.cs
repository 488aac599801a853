/*
 * Types describing a reservation report: the report kind, numbered 1 to 4 so a default value of 0
 * matches no member, and a serializable record naming the reservation, venue and the values each
 * kind may need.
 */
using System;

namespace LANREVO
{
    public class BDCReportingAPI
    {
        public enum BookingComReportType
        {
            CCInvalid = 1,

            StayChanged = 2,

            NoShow = 3,

            CancelDueToInvalidCC = 4
        }

        [Serializable]
        public struct BComReports
        {
            public int ReservationID;

            public int VenueID;

            public string WebResNumber;

            public BookingComReportType ReportType;

            public DateTime NewDateDepart;

            public decimal NewTotal;

            public bool WaiveNoShowFees;

            public bool DoGroup;
        }
    }
}
