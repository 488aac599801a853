/*
 * Declares three serializable value structs that carry PMS and CRS reservation IDs, guest, room,
 * date and money fields, room counts per type and channel, and group ID pairs per venue. They hold
 * data only and have no behaviour or validation.
 */
using System;
using LanteLio.PMS2EMAIL;
using LanteLio.SdlSMSService;


namespace LANREVO
{
    /// <summary>
    /// Definition of the CRS compare fields.
    /// </summary>
    [Serializable]
    public struct CRSCompare
    {
        /// <summary>
        /// Reservation and group IDs are kept separately for each system, so one entry can pair a
        /// record on each side.
        /// </summary>
        public int PMS_ReservationID;
        public int PMS_Group_ReservationID;
        public int CRS_ReservationID;
        public int CRS_GroupReservationID;
        public bool IsActive;
        public bool IsTempStorage;
        public bool NoShow;
        public decimal Charges;
        public decimal Payments;
        public decimal Expenses;
        public string Room;
        public string RoomType;
        public string Firstname;
        public string Lastname;
        public DateTime DateCreated;
        public DateTime DateArrival;
        public DateTime DateDepart;
    }

    /// <summary>
    /// Definition of the CRS compare fields.
    /// </summary>
    [Serializable]
    public struct CRSCompareRoom
    {
        public int ProductTypeID;
        public string RoomType;
        public string Channel;
        /// <summary>
        /// A plain count; the struct enforces no range.
        /// </summary>
        public int Rooms;
    }

    /// <summary>
    /// Definition of the CRS group reservations
    /// </summary>
    [Serializable]
    public struct CRSGroupInfo
    {
        /// <summary>
        /// Group IDs for both systems sit together with the venue, so each entry links one group
        /// across them.
        /// </summary>
        public int CRSGroupID;
        public int PMSGroupID;
        public int VenueID;
    }
}
