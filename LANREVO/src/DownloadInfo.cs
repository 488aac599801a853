/*
 * Serializable holder pairing one reservation with its transactions and a rate name ID.
 */
namespace LANREVO
{
    using System;

    [Serializable]
    public class DownloadInfo
    {
        public SdlReservation Reservation { get; set; }

        public SdlTransaction[] Transactions { get; set; }

        public int RateNameID { get; set; }
    }
}
