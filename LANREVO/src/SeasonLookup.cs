
namespace LANREVO
{
    /// <summary>
    /// Commission authorized.
    /// </summary>
    public enum CommAuthorised
    {
        /// <summary>
        /// Provisionals and confirmed bookings.
        /// </summary>
        All,
        /// <summary>
        /// Provisional bookings only.
        /// </summary>
        Provisional,
        /// <summary>
        /// Confirmed bookings only.
        /// </summary>
        Confirmed
    }

    /// <summary>
    /// Currency ISO code
    /// </summary>
    public enum Currency
    {
        /// <summary>
        /// South African Rand
        /// </summary>
        ZAR = 0,
        /// <summary>
        /// US Dollar
        /// </summary>
        USD,
        /// <summary>
        /// Euro
        /// </summary>
        EUR,
        /// <summary>
        /// UK Pounds
        /// </summary>
        GBP
    }
    /// <summary>
    /// Definition of a reservation action.
    /// </summary>
    public enum ReservationAction
    {
        /// <summary>
        /// A new reservation.
        /// </summary>
        New = 0,
        /// <summary>
        /// An amended reservation.
        /// </summary>
        Amended = 1,
        /// <summary>
        /// Cancelled.
        /// </summary>
        Cancelled = 2
    }
}
