using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.Services.Protocols;
using System.Web.Services;
using System.Web;
namespace LANREVO
{
    public partial class SdlReservation
    {
        public struct availStruct
        {
            public int AvailabilityID;
            public int ProductID;
            public int VenueID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            /// <summary>
            /// Comment (Afrikaans) says this limit is kept in the SD setting for every channel
            /// except SPMS.
            /// </summary>
            public int BookingLimit; //Gaan behou word in die SD instelling vir alle kanale behalwe SPMS 

            //MeetChannel bykomende velde
            public int ProductTypeID;
            /// <summary>
            /// Set together with OrigDateDeparture; holds the arrival as first given, so a changed
            /// stay can still be matched to its earlier dates.
            /// </summary>
            public DateTime OrigDateArrival;
            public DateTime OrigDateDeparture;
        }

        /// <summary>
        /// Serializable so group data can be passed or stored whole; every field maps to a column
        /// in SdBlocks or SdGroupReservations.
        /// </summary>
        [Serializable]
        public struct groupInfo
        {
            public int CRS_GlobalGroupID; // tbl SdBlocks 
            public int CRS_GroupReservationID; // tbl SdGroupReservations
            public int GroupFolio; //tbl SdGroupReservations
            public string GroupName; // tbl SdBlocks 
            public DateTime ArrivalDate; // tbl SdBlocks 
            public DateTime DepartureDate; // tbl SdBlocks 
            public string InternationalGroundHandler; // tbl SdBlocks 
            public string LocalGroundHandler; // tbl SdBlocks 
            public int ReservationStatusID; // tbl SdBlocks 
            public string BookedByName; // tbl SdBlocks 
            public string BookedByContactPerson; // tbl SdBlocks 
            public string BookedByTell; // tbl SdBlocks 
            public string PayByName; // tbl SdBlocks 
        }


        // CRS
        [Serializable]
        public struct reportInfo
        {
            public int VenueID;
            public int PMSFolio;
            public int CRSFolio;
            public string Room;
            public string RoomType;
            public string GuestName;
            public string BookedBy;
            public string IntTourOp;
            public string PaymentResponsibility;

            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            /// <summary>
            /// Only "CheckedIn" or "Confirmed" appear here; Available and Allocation rows are
            /// filtered out before this report is built.
            /// </summary>
            public string Status; // tbl SdReservationStatuses "CheckedIn" of "Confirmed" Available en Allocation parameters word buite hierdie report gelaat omdat hierdie parameters gefilter word

            public decimal SingleRate;
            public decimal SharingRate;
            public decimal ExtraRate;
            public decimal UnitRate;
            public decimal Child1Rate;
            public decimal Child2Rate;
            public decimal Child3Rate;

            /// <summary>
            /// VatAmount, AccomInclVAT and AccomExclVAT are filled separately; nothing here ties
            /// them to each other or to the rates above.
            /// </summary>
            public decimal VatAmount;
            public decimal AccomInclVAT;
            public decimal AccomExclVAT;
            public decimal Extras;
            public decimal Payment1;
            public decimal Payment2;
            public decimal Balance;

            /// <summary>
            /// short limits each head count to 32767.
            /// </summary>
            public short Adults;
            public short Child1;
            public short Child2;
            public short Child3;
        }

    }
}
