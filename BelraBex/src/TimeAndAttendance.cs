using System;

namespace BelraBex
{
    /// <summary>
    /// One clocking of an employee: clocked in and out (with who clocked out), the original times
    /// and who changed them, and the employee's hourly rate.
    /// </summary>
    public class TimeAndAttendance
    {
        public int TimeAndAttendanceID { get; set; }
        public int UserID { get; set; }
        public DateTime DateTimeClockin { get; set; }
        public DateTime DateTimeClockout { get; set; }
        public int ClockOutUserID { get; set; }
        public DateTime OriginalClockInDate { get; set; }
        public DateTime OriginalClockOutDate { get; set; }
        public int ChangedClockInUserID { get; set; }
        public int ChangedClockOutUserID { get; set; }
        public decimal Rate { get; set; }
    }
}
