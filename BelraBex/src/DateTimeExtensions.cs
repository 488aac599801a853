using System;

namespace BelraBex
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Returns the last second of the day for a given DateTime object.
        /// </summary>
        public static DateTime ToEndOfDay(this DateTime pDateTime)
        {
            // Returns 23:59:59.000, so later fractions of that second fall after it; on 31
            // December 9999, AddDays(1) throws ArgumentOutOfRangeException.
            return pDateTime.Date.AddDays(1).AddSeconds(-1);
        }

        /// <summary>
        /// Returns the last second of the month for a given DateTime object.
        /// </summary>
        public static DateTime ToEndOfMonth(this DateTime pDateTime)
        {
            // Drops the time of day; any February 2024 date becomes 29 February.
            pDateTime = new DateTime(pDateTime.Year, pDateTime.Month,
                DateTime.DaysInMonth(pDateTime.Year, pDateTime.Month));

            return pDateTime.ToEndOfDay();
        }
    }
}
