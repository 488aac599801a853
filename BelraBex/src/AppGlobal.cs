namespace BelraBex
{
    /// <summary>
    /// Settings shared by the day-end analysis.
    /// </summary>
    public static class AppGlobal
    {
        /// <summary>
        /// The database the day-end reads; empty is the server's own database.
        /// </summary>
        public static string gConnectionSting = "";

        /// <summary>
        /// Day-ends shown on one page.
        /// </summary>
        public static int mAcctDayEndCount = 20;

        /// <summary>
        /// The recon ID of the opening balances, shown as day-end 0.
        /// </summary>
        public const int SDDateTime = -2;

        /// <summary>
        /// What SQLGetId gives for a missing ID.
        /// </summary>
        public const int SDNotFound = -1;

        public enum SDReservationStatus
        {
            CheckedOut = (int)Enums.ReservationStatus.CheckedOut,
            Void = (int)Enums.ReservationStatus.Cancelled
        }
    }
}
