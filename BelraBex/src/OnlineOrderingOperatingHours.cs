/*
 * Holds one set of online-ordering opening hours, with a from time, a to time and a closed flag
 * for each day from Monday to Sunday. Times are plain strings in the "HH:mm" shape the defaults
 * use, and nothing in this class parses or checks them, so any format rules belong to the code
 * that reads them.
 */
namespace BelraBex
{
    public class OnlineOrderingOperatingHours
    {

        /// <summary>
        /// Every day starts open from 08:00 to 17:00, so a new instance already describes a full
        /// seven-day schedule even if the caller sets nothing.
        /// </summary>
        public OnlineOrderingOperatingHours()
        {
            MonFromTime = "08:00";

            MonToTime   = "17:00";

            MonClosed   = false;

            TueFromTime = "08:00";

            TueToTime   = "17:00";

            TueClosed   = false;

            WedFromTime = "08:00";

            WedToTime   = "17:00";

            WedClosed   = false;

            ThurFromTime= "08:00";

            ThurToTime  = "17:00";

            ThurClosed  = false;

            FriFromTime = "08:00";

            FriToTime   = "17:00";

            FriClosed   = false;

            SatFromTime = "08:00";

            SatToTime   = "17:00";

            SatClosed   = false;

            SunFromTime = "08:00";

            SunToTime   = "17:00";

            SunClosed   = false;
        }
        public string MonFromTime { get; set; }

        public string MonToTime { get; set; }

        /// <summary>
        /// Each day's Closed flag is kept apart from its times; setting it leaves that day's From
        /// and To strings as they were.
        /// </summary>
        public bool MonClosed { get; set; }

        public string TueFromTime { get; set; }

        public string TueToTime { get; set; }

        public bool TueClosed { get; set; }

        public string WedFromTime { get; set; }

        public string WedToTime { get; set; }

        public bool WedClosed { get; set; }

        public string ThurFromTime { get; set; }

        public string ThurToTime { get; set; }

        public bool ThurClosed { get; set; }

        public string FriFromTime { get; set; }

        public string FriToTime { get; set; }

        public bool FriClosed { get; set; }

        public string SatFromTime { get; set; }

        public string SatToTime { get; set; }

        public bool SatClosed { get; set; }

        public string SunFromTime { get; set; }

        public string SunToTime { get; set; }

        public bool SunClosed { get; set; }

    }
}
