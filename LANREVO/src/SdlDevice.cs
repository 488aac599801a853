/*
 * Holds one device's settings and session data: its venue, channel and user IDs, calendar display
 * counts, which panels are expanded, login state, last login time and server URLs. It is a plain
 * data holder with no behaviour of its own.
 */
using System;
namespace LANREVO
{
    public class sdlDevice
    {

        public int DeviceId { get; set; }

        public int VenueId { get; set; }

        public int ChannelId { get; set; }

        public int DaysVisibleOnCalendar { get; set; }
        public int HistoryDaysVisibleOnCalendar { get; set; }

        public int RoomsVisibleOnCalendar { get; set; }

        public DateTime LastLogin { get; set; }

        public bool BookingAgentsExpanded { get; set; }
        public bool GuestsExpanded { get; set; }
        public bool ReservationsExpanded { get; set; }
        public bool TransactionsExpanded { get; set; }

        public bool IsLiteChannel { get; set; }
        public bool IsLoggedIn { get; set; } 

        public string LiteServerURL { get; set; }
        public string PMSServerURL { get; set; }

        public string DeviceLinkId { get; set; }
        public int UserId { get; set; }

    }
}
