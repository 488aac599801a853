/*
 * Static helpers that log users or channel managers in, list and save per-venue integrator
 * credentials and channel commission settings, confirm and create bookings, and report online
 * deposits as an HTML table. They also reset channel availability, look up unsaved or undelivered
 * reservations and build room/rate code tables from channel responses. Most methods read or write
 * SQL Server through SdlDB connections or the Sdl* data classes, and return plain strings, JSON
 * text or lists of anonymous objects for the caller to serialise. Most failures come back in-band
 * as an "ERROR" string, a placeholder row, false or an empty result, though two loaders log and
 * rethrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LanteLio;

using LANREVO.BookingEngine;
using LANREVO.VCSQueryService;

using static LANREVO.SdlDB;

namespace LANREVO
{
    /// <summary>
    /// Server Reservation System: SRS
    /// </summary>
    [Serializable]
    public class SRS
    {
        /// <summary>
        /// Integrator display names. The string switches below compare the incoming integrator name
        /// against these exactly, so callers must send this display text and not the ChannelID enum
        /// member name.
        /// </summary>
        private struct Integrators
        {
            public const string In1 = "In1 Solutions";
            public const string eRes = "eRes";
            public const string Staah = "Staah";
            public const string JalvaNix = "JalvaNix";
            public const string BookingCom = "Booking.com";
            public const string NBridge = "NightsBridge";
            public const string Expedia = "Expedia";
            public const string TripAdvisor = "TripAdvisor";
            public const string Agoda = "Agoda";
            public const string Sabre = "Sabre";
            public const string MyAllocator = "MyAllocator";
            public const string HostelWorld = "HostelWorld";
            public const string AirBNB = "Airbnb";
            public const string Su = "Su";
            public const string WebHotelier = "WebHotelier";
            public const string Tourvest = "Tourvest";
        }
        
        /// <summary>
        /// One row of SxRoomCodes as read by LoadAuthoriseIntegratorsRoomTypes. A blank RoomCode
        /// marks a room whose channel code is not filled in, and that drives the "Check Rooms"
        /// markers.
        /// </summary>
        public struct IntegratorRoomTypes
        {
            public int VenueID;
            public int ChannelID;
            public int ProductTypeID;
            public string HotelCode;
            public string RoomCode;
        }
        /// <summary>
        /// Selects which MyAllocator request body GetMyAllocatorRequest builds.
        /// </summary>
        public enum MyAllocatorRequests
        {
            VendorSet,
            RoomList,
            PropertyList
        }

        /// <summary>
        /// Room or rate entry used while building the HostelWorld codes table. Room entries fill
        /// RoomID and RoomName. Rate entries fill RateID and RateName plus the RoomID they belong
        /// to, which PopulateCodesTable uses to join rates to rooms.
        /// </summary>
        public struct MappingStruct
        {
            public string RoomID;
            public string RoomName;
            public string RateID;
            public string RateName;
        }
        /// <summary>
        /// Shape of the JSON returned by LoginAuthenticate. Field names become the JSON property
        /// names, and -1 or an empty string mark a value that does not apply to that kind of login.
        /// </summary>
        private struct LoginData
        {
            public int UserID;
            public string Name;
            public int Type;
            public int ChannelID;
            public int VenueID;
            public int IntegratorID;
            public string IntegratorName;
        }
        /// <summary>
        /// One line of the online deposits report. loadOnlineReservations fills it for older temp
        /// reservations and TempBooking.LoadDeposits for newer ones; LoadDeposits then groups and
        /// totals the lines by channel and venue name.
        /// </summary>
        public struct OnlineDeposits
        {
            /// <summary>
            /// When false, the report leaves the arrival and departure cells blank.
            /// </summary>
            public bool IsAccommodation;
            public string VenueName;
            public string ChannelName;
            public DateTime DateCreated;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public string Guest;
            public string Company;
            public string WebResNumber;
            public string MerchantRef;
            public string IntegratorName;
            public decimal DepositTotal;
            public decimal AccommodationTotal;
            /// <summary>
            /// Fees is the bank commission on DepositTotal, FeesVat the VAT on that commission,
            /// TotalFees their sum and PayClient what is left of the deposit after TotalFees. The
            /// arithmetic is in loadOnlineReservations.
            /// </summary>
            public decimal Fees;
            public decimal FeesVat;
            public decimal TotalFees;
            public decimal PayClient;
        }
        /// <summary>
        /// Checks system users first and, if none matches, channel-manager credentials. Any
        /// rejection returns the literal "ERROR"; success returns the serialised LoginData. For
        /// example, a channel login gives {"UserID":-1,"Name":"...","Type":2,"ChannelID":12,...}.
        /// </summary>
        public static string LoginAuthenticate(string pUsername, string pPassword)
        {
            // Blank or whitespace-only credentials stop here, before any database call.
            if (string.IsNullOrWhiteSpace(pUsername) || string.IsNullOrWhiteSpace(pPassword))
            {
                return "ERROR"; // No username and password, cannot proceed
            }

            // Zero or less means no system user matched, which sends control to the
            // channel-manager branch below.
            int userID = SdlUsers.getUserID(pUsername, pPassword); // System user

            // -1 and "" are the not-applicable markers used for every LoginData field.
            SRS.LoginData value = default(SRS.LoginData);

            value.UserID = -1;
            value.Name = "";
            value.Type = -1;
            value.ChannelID = -1;
            value.VenueID = -1;
            value.IntegratorID = -1;
            value.IntegratorName = "";

            if (userID > 0)
            {
                SdlUser sdlUser = SdlUsers.getUser(userID);

                // Only user types 0, 1 and 4 get through, and type 1 also needs a positive
                // VenueID. Types 2, 5 and any unknown type return "ERROR". A system account
                // therefore never yields Type 2; only the channel branch reports that type.
                switch (sdlUser.UserType)
                {
                    // On line user type:
                    case 2: // Channel not the user
                        return "ERROR";

                    // System user type:
                    case 1: // Venue
                        // A venue user without a venue cannot be scoped, so it is rejected rather
                        // than returned with VenueID -1.
                        if (sdlUser.VenueID <= 0)
                        {
                            return "ERROR";
                        }

                        // Venue logins are scoped by VenueID alone; channel and integrator stay
                        // -1.
                        value = new SRS.LoginData
                        {
                            UserID = sdlUser.UserID,
                            Name = sdlUser.DisplayName,
                            Type = sdlUser.UserType,
                            ChannelID = -1,
                            VenueID = sdlUser.VenueID,
                            IntegratorID = -1,
                            IntegratorName = ""
                        };
                        break;

                    // Types 0 and 4 share one unscoped shape, with VenueID and ChannelID both left
                    // at -1.
                    case 0: // Admin
                    case 4:	// Lordalia User
                        value = new SRS.LoginData
                        {
                            UserID = sdlUser.UserID,
                            Name = sdlUser.DisplayName,
                            Type = sdlUser.UserType,
                            ChannelID = -1,
                            VenueID = -1,
                            IntegratorID = -1,
                            IntegratorName = ""
                        };
                        break;

                    case 5: // On Demand User
                        return "ERROR";

                    default: // Unknown user type
                        return "ERROR";
                }

                // Only accepted system users reach this log call; rejected ones returned earlier.
                writeLoginLog(sdlUser);
            }
            else
            {
                // Channel Manager Login
                var channelId = SdlChannels.GetChannelID(pUsername, pPassword);

                // Credentials that match neither a system user nor a channel end here.
                if(channelId <= 0)
                {
                    return "ERROR";
                }

                // Channel logins carry only the ChannelID and report Type 2, with no user or
                // venue.
                value = new SRS.LoginData
                {
                    UserID = -1,
                    Name = SdlChannels.GetName(channelId), // The channel name is used as the display name
                    Type = 2, // Channel Manager
                    ChannelID = channelId,
                    VenueID = -1,
                    IntegratorID = -1,
                    IntegratorName = ""
                };

                // Channel logins are logged here because writeLoginLog only handles SdlUser
                // records.
                SdlDB.WriteLog("SRS - Channel ==>> UserName: " + pUsername + ", ChannelID: " + channelId, (int)SdlDB.ChannelID.SRS, SdlDB.LogType.Debug, false);
            }

            // The struct is serialised by field name, so renaming a LoginData field changes the
            // JSON the client reads.
            return ConvertJsonToString(value);
        }
        /// <summary>
        /// Writes a one-line debug log entry for a system-user login. The wording depends on user
        /// type; any type other than 0, 1 or 4 is written as "Unknown Login" with its numeric type
        /// and venue.
        /// </summary>
        private static void writeLoginLog(SdlUser user)
        {
            string userLog = string.Empty;

            switch (user.UserType)
            {
                case 0: // Admin
                    userLog = "Name: " + user.DisplayName + ", Type: Admin, UserID: " + user.UserID;
                    break;
                case 4: // Lordalia User
                    userLog = "Name: " + user.DisplayName + ", Type: LordaliaEmployee, UserID: " + user.UserID;
                    break;
                case 1: // Venue
                    userLog = "Name: " + user.DisplayName + ", Type: Venue, UserID: " + user.UserID + ",  VenueID: " + user.VenueID;
                    break;
                default:
                    userLog = "Unknown Login: " + user.DisplayName + ", Type: " + user.UserType + ", UserID: " + user.UserID + ",  VenueID: " + user.VenueID;
                    break;
            }

            SdlDB.WriteLog("SRS - User ==>> " + userLog, (int)SdlDB.ChannelID.SRS, SdlDB.LogType.Debug, false);
        }
        /// <summary>
        /// Returns one anonymous row per API venue, holding that venue's stored credentials for
        /// each integrator and a "Check Rooms" marker for each integrator whose room mapping looks
        /// incomplete. A positive pIntegratorID narrows the list to venues linked to any channel of
        /// that integrator. No venues gives a single-element list holding "ERROR".
        /// </summary>
        public static List<object> LoadAuthoriseIntegratorsTable(int pIntegratorID = -1)
        {
            List<object> returnObj = new List<object>();

            string where = string.Empty;

            // Nested IN: integrator to its channels in SdChannels, then channels to their venues
            // through SdVenueChannels.
            if (pIntegratorID > 0)
            {
                where = " WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels (NOLOCK) WHERE ChannelID in (SELECT ChannelID FROM SdChannels (NOLOCK) WHERE IntegratorID =" + pIntegratorID + "))";
            }

            // loadAPIVenues receives this WHERE text directly; it is empty when no integrator
            // filter applies.
            List<SdlVenues.APIVenue> venues = SdlVenues.loadAPIVenues(where);

            if (venues == null || venues.Count <= 0)
            {
                // Callers detect failure by this single "ERROR" element, not by an empty list.
                returnObj.Clear();
                returnObj.Add("ERROR");
                return returnObj;
            }

            // Room codes are loaded once for every venue and then filtered per venue in memory by
            // the Exists checks.
            List<SRS.IntegratorRoomTypes> roomTypes = LoadAuthoriseIntegratorsRoomTypes();

            for (int i = 0; i < venues.Count; i++)
            {
                // Each flag becomes "Check Rooms" or an empty string in the output row. False
                // means the venue's mapping for that integrator looks complete.
                var in1ShowRooms = false;
                var webHotelierShowRooms = false;
                var tourVestShowRooms = false;
                var suShowRooms = false;
                var hostelWorldShowRooms = false;
                var airbnbShowRooms = false;
                var tripAdvisorShowRooms = false;
                var agodaShowRooms = false;
                var sabreShowRooms = false;
                var myAllocatorShowRooms = false;
                var expediaShowRooms = false;
                var jalvaNixShowRooms = false;
                var eResShowRooms = false;
                var bookingShowRooms = false;
                var suiteShowRooms = false;
                var staahShowRooms = false;

                // For each integrator checked here, the marker is raised when the venue has no
                // SxRoomCodes row for that channel at all, or has at least one such row with a
                // blank RoomCode. Example: venue 7 with codes "A" and "" for a channel gives true;
                // with "A" and "B" it gives false. In1 and TripAdvisor have no check in this
                // branch and stay false.
                if (roomTypes != null && roomTypes.Count > 0)
                {
                    staahShowRooms= !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Staah && R.VenueID == venues[i].VenueID) ||
                                    roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Staah && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    eResShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.eRes && R.VenueID == venues[i].VenueID) ||
                                      roomTypes.Exists(R => R.ChannelID == (int)ChannelID.eRes && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    jalvaNixShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.JalvaNix && R.VenueID == venues[i].VenueID) ||
                                            roomTypes.Exists(R => R.ChannelID == (int)ChannelID.JalvaNix && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    bookingShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.BookingCom && R.VenueID == venues[i].VenueID) ||
                                       roomTypes.Exists(R => R.ChannelID == (int)ChannelID.BookingCom && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    // The suite marker is worked out from the NBridge channel's room codes.
                    suiteShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.NBridge && R.VenueID == venues[i].VenueID) ||
                                        roomTypes.Exists(R => R.ChannelID == (int)ChannelID.NBridge && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    expediaShowRooms= !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Expedia && R.VenueID == venues[i].VenueID) ||
                                        roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Expedia && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    agodaShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Agoda && R.VenueID == venues[i].VenueID) ||
                                     roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Agoda && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    sabreShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Sabre && R.VenueID == venues[i].VenueID) ||
                                     roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Sabre && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    myAllocatorShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.MyAllocator && R.VenueID == venues[i].VenueID) ||
                                            roomTypes.Exists(R => R.ChannelID == (int)ChannelID.MyAllocator && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    hostelWorldShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.HostelWorld && R.VenueID == venues[i].VenueID) ||
                                            roomTypes.Exists(R => R.ChannelID == (int)ChannelID.HostelWorld && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    airbnbShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.AirBNB && R.VenueID == venues[i].VenueID) ||
                                       roomTypes.Exists(R => R.ChannelID == (int)ChannelID.AirBNB && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    suShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Su && R.VenueID == venues[i].VenueID) ||
                                  roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Su && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    tourVestShowRooms = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Tourvest && R.VenueID == venues[i].VenueID) ||
                                         roomTypes.Exists(R => R.ChannelID == (int)ChannelID.Tourvest && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));

                    webHotelierShowRooms  = !roomTypes.Exists(R => R.ChannelID == (int)ChannelID.WebHotelier && R.VenueID == venues[i].VenueID) ||
                                             roomTypes.Exists(R => R.ChannelID == (int)ChannelID.WebHotelier && R.VenueID == venues[i].VenueID && string.IsNullOrEmpty(R.RoomCode));
                }
                else
                {
                    // With an empty SxRoomCodes table, every integrator, In1 and TripAdvisor
                    // included, is marked for a room check.
                    in1ShowRooms = webHotelierShowRooms = tourVestShowRooms = suShowRooms = hostelWorldShowRooms = airbnbShowRooms = 
                    tripAdvisorShowRooms = agodaShowRooms = sabreShowRooms = myAllocatorShowRooms = expediaShowRooms = jalvaNixShowRooms = eResShowRooms = 
                    bookingShowRooms = suiteShowRooms = staahShowRooms = true;
                }

                // These member names are the keys the caller sees after serialisation, including
                // the lower-case bookingRoomsSet and suiteRoomsSet. Renaming any of them changes
                // that contract.
                returnObj.Add(new
                {
                    venues[i].VenueID,
                    venues[i].Name,
                    venues[i].In1UserName,
                    venues[i].In1Password,
                    In1RoomsSet = in1ShowRooms ? "Check Rooms" : "",
                    venues[i].StaahUserName,
                    venues[i].StaahPassword,
                    StaahRoomsSet = staahShowRooms ? "Check Rooms" : "",
                    venues[i].JalvaNixUserName,
                    venues[i].JalvaNixPassword,
                    venues[i].JalvaNixServiceURL,
                    JalvaNixRoomsSet = jalvaNixShowRooms ? "Check Rooms" : "",
                    venues[i].eResUserName,
                    venues[i].eResPassword,
                    venues[i].eResServiceURL,
                    eResRoomsSet = eResShowRooms ? "Check Rooms" : "",
                    venues[i].BookingComLegalEntityID,
                    venues[i].BookingComUserName,
                    venues[i].BookingComPassword,
                    venues[i].BookingComCAPIAuthorised,
                    venues[i].BookingSuiteAuthorised,
                    bookingRoomsSet = bookingShowRooms ? "Check Rooms" : "",
                    suiteRoomsSet = suiteShowRooms ? "Check Rooms" : "",
                    venues[i].ExpediaUserName,
                    venues[i].ExpediaPassword,
                    ExpediaRoomsSet = expediaShowRooms ? "Check Rooms" : "",
                    venues[i].TripAdvisorAPIKey,
                    TripAdvisorRoomsSet = tripAdvisorShowRooms ? "Check Rooms" : "",
                    AgodaRoomsSet = agodaShowRooms ? "Check Rooms" : "",
                    venues[i].SabreUserName,
                    venues[i].SabrePassword,
                    SabreRoomsSet = sabreShowRooms ? "Check Rooms" : "",
                    MyAllocatorRoomsSet = myAllocatorShowRooms ? "Check Rooms" : "",
                    venues[i].MyAllocatorUserToken,
                    venues[i].ExpediaHotelCollect,
                    venues[i].HostelWorldUserName,
                    venues[i].HostelWorldPassword,
                    HostelWorldRoomsSet = hostelWorldShowRooms ? "Check Rooms" : "",
                    AirbnbRoomsSet = airbnbShowRooms ? "Check Rooms" : "",
                    SuRoomsSet = suShowRooms ? "Check Rooms" : "",
                    venues[i].SuAPIKey,
                    TourVestRoomsSet = tourVestShowRooms ? "Check Rooms" : "",
                    WebHotelierRoomsSet = webHotelierShowRooms ? "Check Rooms" : "",
                    venues[i].WebHotelierServiceURL,
                    venues[i].WebHotelierUserName,
                    venues[i].WebHotelierPassword
                });
            }

            return returnObj;
        }
        /// <summary>
        /// Reads SxRoomCodes into IntegratorRoomTypes: all rows, or one venue's rows when pVenueID
        /// is positive. Failures are logged and rethrown wrapped, so LoadAuthoriseIntegratorsTable
        /// fails outright rather than treating the mapping as empty.
        /// </summary>
        private static List<SRS.IntegratorRoomTypes> LoadAuthoriseIntegratorsRoomTypes(int pVenueID = -1)
        {
            List<SRS.IntegratorRoomTypes> roomTypes = new List<SRS.IntegratorRoomTypes>();

            try
            {
                string where = "SELECT VenueID,ProductTypeID,SxRoomCodes.ChannelID,SxRoomCodes.HotelCode,SxRoomCodes.RoomCode FROM SxRoomCodes WITH (NOLOCK)";

                // The filter applies only to a positive id; this file calls the method without one
                // and so loads every venue's codes.
                if (pVenueID > 0)
                {
                    where = where + " WHERE VenueID = " + pVenueID;
                }

                IntegratorRoomTypes rt = default(IntegratorRoomTypes);

                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();

                    using (SqlCommand cmd = new SqlCommand(where, con))
                    {
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Reset for each row so no field carries over from the previous
                                // row.
                                rt = default(IntegratorRoomTypes);
                                // Column indexes follow the SELECT list: VenueID, ProductTypeID,
                                // ChannelID, HotelCode, RoomCode.
                                rt.VenueID = SdlDB.SQLGetId(reader, 0);
                                rt.ProductTypeID = SdlDB.SQLGetId(reader, 1);
                                rt.ChannelID = SdlDB.SQLGetId(reader, 2);
                                rt.HotelCode = SdlDB.SQLGetString(reader, 3);
                                rt.RoomCode = SdlDB.SQLGetString(reader, 4);
                                roomTypes.Add(rt);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The message names the room-types load, and the original exception is kept as
                // InnerException.
                throw new Exception("SdRoomTypes : Error in RoomTypes table, could not load Integrators RoomTypes...", ex);
            }

            return roomTypes;
        }
        /// <summary>
        /// Lists every venue against one channel, with the venue's commission settings when it is
        /// linked and zeros with Authorised=false when it is not. Returns ["ERROR"] when the
        /// channel cache is null or no venues load. Returns an empty list when no cached channel
        /// has pChannelID.
        /// </summary>
        public static List<object> LoadAuthoriseChannelsTable(int pChannelID)
        {
            List<object> returnObj = new List<object>();

            string commissionCurrency;
            float depositPerc;
            float commissionPerc;
            decimal commissionAmount;
            decimal commissionMonthly;
            string facebookPageID;
            string rateName;
            bool authorised;

            // One SdlVenueChannel instance serves all venues; load() refills it for each
            // venue-channel pair.
            SdlVenueChannel venueChannel = new SdlVenueChannel();

            if (SdlChannels.mChannels != null)
            {
                foreach (SdlChannel chResult in SdlChannels.mChannels)
                {
                    // Only the first cached channel with this id is processed; the break below
                    // ends the scan.
                    if (chResult.ChannelID == pChannelID)
                    {
                        // Venues are loaded only after the channel is found, and only once.
                        SdlVenue[] result = SdlVenues.loadAll();

                        if (result != null && result.Length > 0)
                        {
                            foreach (SdlVenue r in result)
                            {
                                // A true result from load is what marks the venue as authorised
                                // for this channel.
                                if (venueChannel.load(chResult.ChannelID, r.VenueID))
                                {
                                    commissionCurrency = venueChannel.CurrencySymbol;
                                    depositPerc = venueChannel.DepositPerc;
                                    commissionPerc = venueChannel.CommissionPerc;
                                    commissionAmount = venueChannel.CommAmount;
                                    commissionMonthly = venueChannel.CommMonthly;
                                    facebookPageID = venueChannel.FacebookPageID;
                                    rateName = venueChannel.RateName;
                                    authorised = true;
                                }
                                else
                                {
                                    commissionCurrency = venueChannel.CurrencySymbol;
                                    depositPerc = 0;
                                    commissionPerc = 0;
                                    commissionAmount = 0;
                                    commissionMonthly = 0;
                                    facebookPageID = "";
                                    rateName = "";
                                    authorised = false;
                                }

                                // Numbers go out as preformatted strings. Percentages use one
                                // decimal ("0.0"), so 12.5f becomes "12.5" and 3 becomes "3.0";
                                // amounts use two decimals ("0.00").
                                returnObj.Add(new
                                {
                                    r.VenueID,
                                    r.Name,
                                    CommissionCurrency = commissionCurrency,
                                    DepositPerc = depositPerc.ToString("0.0"),
                                    CommPerc = commissionPerc.ToString("0.0"),
                                    CommAmount = commissionAmount.ToString("0.00"),
                                    CommMonthly = commissionMonthly.ToString("0.00"),
                                    FacebookPageID = facebookPageID,
                                    RateName = rateName,
                                    Authorised = authorised,
                                    chResult.IntegratorID,
                                    chResult.ChannelID
                                });
                            }

                            // The channel has been listed, so the rest of the cache is skipped.
                            break;
                        }
                        else
                        {
                            // A channel with no venues replaces the result with a single "ERROR"
                            // element.
                            returnObj.Clear();
                            returnObj.Add("ERROR");
                            break;
                        }
                    }
                }
            }
            else
            {
                // Without the channel cache, no channel can be matched.
                returnObj.Clear();
                returnObj.Add("ERROR");
            }

            return returnObj;
        }
        /// <summary>
        /// Writes integrator credentials for each venue record in the JSON array pIntegrator,
        /// choosing columns by pIntegratorName. Records with VenueID zero or less are skipped. A
        /// record missing a listed property throws, and records before it stay saved. Returns false
        /// for empty input or an unknown name, and true otherwise even when nothing was written.
        /// </summary>
        public static bool SaveAuthorisedIntegrators(string pIntegratorName, string pIntegrator)
        {
            if (string.IsNullOrEmpty(pIntegratorName) || string.IsNullOrEmpty(pIntegrator))
            {
                return false;
            }

            // pIntegrator must be a JSON array; each element is re-parsed as a JObject below.
            List<Object> jsonRecords = JsonConvert.DeserializeObject<List<Object>>(pIntegrator);

            if (jsonRecords == null || jsonRecords.Count <= 0)
            {
                return false;
            }

            // Reassigned for each record, so parameters never carry over between venues.
            List<SqlParameter> parameters = null;

            // Compared against the Integrators display strings.
            switch (pIntegratorName)
            {
                case SRS.Integrators.BookingCom:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        // Converted straight from the JToken here; the other branches go through
                        // ToString first.
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"]);

                        if (VenueID > 0)
                        {
                            // The SET fragment and its parameter list go to
                            // SdlVenues.UpdateIntegrators together, so every @name here needs a
                            // matching SqlParameter below.
                            string set = " BookingComLegalEntityID=@BookingComLegalEntityID,BookingComUserName=@BookingComUserName,BookingComPassword=@BookingComPassword" +
                                         ",BookingSuiteAuthorised=@BookingSuiteAuthorised,BookingComCAPIAuthorised=@BookingComCAPIAuthorised";

                            parameters = new[]
                            {
                                new SqlParameter("@BookingComLegalEntityID", jsonRecord["BookingComLegalEntityID"].ToString()),
                                new SqlParameter("@BookingComUserName", jsonRecord["BookingComUserName"].ToString()),
                                new SqlParameter("@BookingComPassword", jsonRecord["BookingComPassword"].ToString()),
                                new SqlParameter("@BookingSuiteAuthorised", SqlDbType.Bit)
                                {
                                    Value = Convert.ToBoolean(jsonRecord["BookingSuiteAuthorised"])
                                },
                                new SqlParameter("@BookingComCAPIAuthorised", SqlDbType.Bit)
                                {
                                    Value = Convert.ToBoolean(jsonRecord["BookingComCAPIAuthorised"])
                                }
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    // Reported as success whether or not any record had a positive VenueID.
                    return true;

                case SRS.Integrators.eRes:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            string set = " EResUserName=@EResUserName,EResPassword=@EResPassword,EResServiceURL=@EResServiceURL";

                            parameters = new[]
                            {
                                new SqlParameter("@EResUserName", jsonRecord["EResUserName"].ToString()),
                                new SqlParameter("@EResPassword", jsonRecord["EResPassword"].ToString()),
                                new SqlParameter("@EResServiceURL", jsonRecord["EResServiceURL"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.WebHotelier:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            // Unlike the other branches, the values are embedded into the SET text
                            // through SdlDB.setString and no parameter list is passed.
                            string set = " WebHotelierUserName=" + SdlDB.setString(jsonRecord["WebHotelierUserName"].ToString(), true) +
                                         ",WebHotelierPassword=" + SdlDB.setString(jsonRecord["WebHotelierPassword"].ToString(), true) +
                                         ",WebHotelierServiceURL=" + SdlDB.setString(jsonRecord["WebHotelierServiceURL"].ToString(), true);

                            SdlVenues.UpdateIntegrators(VenueID, set, null);
                        }
                    }
                    return true;

                case SRS.Integrators.Sabre:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            string set = " SabreUserName=@SabreUserName,SabrePassword=@SabrePassword";

                            parameters = new[]
                            {
                                new SqlParameter("@SabreUserName", jsonRecord["SabreUserName"].ToString()),
                                new SqlParameter("@SabrePassword", jsonRecord["SabrePassword"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.HostelWorld:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            string set = " HostelWorldUserName=@HostelWorldUserName,HostelWorldPassword=@HostelWorldPassword";

                            parameters = new[]
                            {
                                new SqlParameter("@HostelWorldUserName", jsonRecord["HostelWorldUserName"].ToString()),
                                new SqlParameter("@HostelWorldPassword", jsonRecord["HostelWorldPassword"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.MyAllocator:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        // A record without MyAllocatorUserToken is skipped rather than throwing,
                        // so the stored token stays as it was.
                        if (VenueID > 0 && jsonRecord["MyAllocatorUserToken"] != null)
                        {
                            string set = " MyAllocatorUserToken=@MyAllocatorUserToken";

                            parameters = new[]
                            {
                                new SqlParameter("@MyAllocatorUserToken", jsonRecord["MyAllocatorUserToken"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.Expedia:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            // ExpediaHotelCollect is sent as the JSON value's text, not as a typed
                            // bit parameter.
                            string set = " ExpediaUserName=@ExpediaUserName,ExpediaPassword=@ExpediaPassword,ExpediaHotelCollect=@ExpediaHotelCollect";

                            parameters = new[]
                            {
                                new SqlParameter("@ExpediaUserName", jsonRecord["ExpediaUserName"].ToString()),
                                new SqlParameter("@ExpediaPassword", jsonRecord["ExpediaPassword"].ToString()),
                                new SqlParameter("@ExpediaHotelCollect", jsonRecord["ExpediaHotelCollect"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.In1:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            string set = " In1UserName=@In1UserName,In1Password=@In1Password";

                            parameters = new[]
                            {
                                new SqlParameter("@In1UserName", jsonRecord["In1UserName"].ToString()),
                                new SqlParameter("@In1Password", jsonRecord["In1Password"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.JalvaNix:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            string set = " JalvaNixUserName=@JalvaNixUserName,JalvaNixPassword=@JalvaNixPassword,JalvaNixServiceURL=@JalvaNixServiceURL";

                            parameters = new[]
                            {
                                new SqlParameter("@JalvaNixUserName", jsonRecord["JalvaNixUserName"].ToString()),
                                new SqlParameter("@JalvaNixPassword", jsonRecord["JalvaNixPassword"].ToString()),
                                new SqlParameter("@JalvaNixServiceURL", jsonRecord["JalvaNixServiceURL"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.Staah:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            string set = " StaahUserName=@StaahUserName,StaahPassword=@StaahPassword";

                            parameters = new[]
                            {
                                new SqlParameter("@StaahUserName", jsonRecord["StaahUserName"].ToString()),
                                new SqlParameter("@StaahPassword", jsonRecord["StaahPassword"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.Su:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            string set = " SuAPIKey=@SuAPIKey";

                            parameters = new[]
                            {
                                new SqlParameter("@SuAPIKey", jsonRecord["SuAPIKey"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                case SRS.Integrators.TripAdvisor:
                    foreach (object jo in jsonRecords)
                    {
                        JObject jsonRecord = JObject.Parse(jo.ToString());
                        int VenueID = Convert.ToInt32(jsonRecord["VenueID"].ToString());

                        if (VenueID > 0)
                        {
                            string set = " TripAdvisorAPIKey=@TripAdvisorAPIKey";

                            parameters = new[]
                            {
                                new SqlParameter("@TripAdvisorAPIKey", jsonRecord["TripAdvisorAPIKey"].ToString())
                            }.ToList();

                            SdlVenues.UpdateIntegrators(VenueID, set, parameters);
                        }
                    }
                    return true;

                // These two names are accepted, but nothing is stored for them.
                case SRS.Integrators.AirBNB:
                case SRS.Integrators.Tourvest:
                    return true;

                // Any name without a case above returns false before any write.
                default:
                    return false;
            }
        }
        /// <summary>
        /// Saves or removes the venue links for one channel from a JSON array of venue rows. Rows
        /// with Authorised true are loaded, overwritten and saved; rows with Authorised false have
        /// their link deleted. Returns false only for empty input.
        /// </summary>
        public static bool SaveAuthorisedChannels(string pChannel)
        {
            if (string.IsNullOrEmpty(pChannel))
            {
                return false;
            }

            List<object> jsonRecords = JsonConvert.DeserializeObject<List<object>>(pChannel);

            if (jsonRecords == null || jsonRecords.Count <= 0)
            {
                return false;
            }

            // ChannelID and IntegratorID are read once, from the first element, and applied to
            // every row, so the array must describe a single channel.
            JObject jsonRecord = JObject.Parse(jsonRecords[0].ToString());
            int channelID = Convert.ToInt32(jsonRecord["ChannelID"]);
            int integratorID = Convert.ToInt32(jsonRecord["IntegratorID"]);

            int venueID = -1;

            // Every row, the first included, is processed here; the first was read above only for
            // the shared ids.
            foreach (object jo in jsonRecords)
            {
                jsonRecord = JObject.Parse(jo.ToString());
                venueID = Convert.ToInt32(jsonRecord["VenueID"]);

                if (Convert.ToBoolean(jsonRecord["Authorised"]))
                {
                    SdlVenueChannel venueChannel = new SdlVenueChannel();
                    // The load result is ignored. Whatever load leaves in the object is
                    // overwritten field by field below, and fields not set here, such as RateName,
                    // keep what load read.
                    venueChannel.load(channelID, venueID);

                    venueChannel.CurrencySymbol = jsonRecord["CurrencySymbol"].ToString();
                    // float.Parse uses the current culture, so the decimal separator in
                    // DepositPerc and CommPerc must match it.
                    venueChannel.DepositPerc = float.Parse(jsonRecord["DepositPerc"].ToString());
                    venueChannel.CommissionPerc = float.Parse(jsonRecord["CommPerc"].ToString());
                    venueChannel.CommAmount = Convert.ToDecimal(jsonRecord["CommAmount"]);
                    venueChannel.CommMonthly = Convert.ToDecimal(jsonRecord["CommMonthly"]);
                    venueChannel.FacebookPageID = jsonRecord["FacebookPageID"].ToString();
                    venueChannel.ChannelID = channelID;
                    venueChannel.IntegratorID = integratorID;
                    venueChannel.VenueID = venueID;
                    // Both e-mail flags are switched on for every saved link, whatever was stored
                    // before.
                    venueChannel.EmailGuest = true;
                    venueChannel.EmailVenue = true;
                    venueChannel.save();
                }
                else
                {
                    // Venues not marked authorised lose their link to this channel.
                    SdlVenueChannel.Delete(channelID, venueID);
                }
            }

            return true;
        }
        /// <summary>
        /// Returns the Success flag of a MyAllocator JSON reply. Text that is not a JSON object
        /// makes JObject.Parse throw, and a reply without Success makes the bool cast throw, so in
        /// those cases callers get an exception rather than false.
        /// </summary>
        public static bool ParseMyAllocatorResponse(string responseText)
        {
            JObject myAllocatorResponse = JObject.Parse(responseText);

            if (myAllocatorResponse != null && (bool)myAllocatorResponse["Success"])
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Sends the booking e-mail for a VCS reference through the booking engine and, only when
        /// that reports success, through SdlTempBooking too. Returns true unless the reference is
        /// empty or a call throws; a false result from the first call still returns true.
        /// </summary>
        public static bool SendConfirmation(string pVCSRef)
        {
            if (string.IsNullOrEmpty(pVCSRef))
            {
                return false;
            }

            try
            {
                if (LANREVO.BookingEngine.TempBooking.SendBookingEmail(pVCSRef))
                {
                    SdlTempBooking.SendBookingEmail(pVCSRef, "");
                }

                return true;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Email could not Be Sent: pVCSRef=" + pVCSRef + " " + ex, -1, SdlDB.LogType.System, false);
                return false;
            }
        }
        /// <summary>
        /// Turns a temporary booking into a reservation. An existing booking for the reference is
        /// converted directly. Otherwise the booking is posted as a form to the remote BookSave
        /// page, and success means the reply equals the accepted callback XML.
        /// </summary>
        public static bool CreateBooking(string pVCSRef, string pBookingEngine)
        {
            if (string.IsNullOrEmpty(pVCSRef) || string.IsNullOrEmpty(pBookingEngine))
            {
                return false;
            }

            LANREVO.BookingEngine.TempBooking booking = LANREVO.BookingEngine.TempBooking.GetBookingByReference(pVCSRef); // Check if Reservation already exist...

            // A positive BookingID means the booking is already on file, so no remote call is
            // made.
            if (booking.BookingID > 0) // Existing Reservation
            {
                return booking.ConvertToReservation();
            }

            string url = "https://www.booknow-host.example/booknow/BookSave.aspx";
            string apiResponse = string.Empty;

            string postArgRef = pVCSRef;
            // Any engine value other than "Accommodation" is posted with the activity engine tag.
            string postArgBookingEngine = "LordaliaActivity";
            string postArgUserEmail = string.Empty;

            try
            {
                // The booking's e-mail is required; without one nothing is posted.
                postArgUserEmail = SdlTempBooking.GetBookingEmail(postArgRef);

                if (pBookingEngine == "Accommodation")
                {
                    postArgBookingEngine = "LordaliaBookNow";
                }

                // The e-mail from the lookup is the value that can still be empty at this point.
                if (string.IsNullOrEmpty(postArgRef) || string.IsNullOrEmpty(postArgBookingEngine) || string.IsNullOrEmpty(postArgUserEmail))
                {
                    return false;
                }

                using (WebClient wc = new WebClient())
                {
                    // Fields p2, m_1 and m_2 carry the reference, the engine tag and the e-mail.
                    NameValueCollection postArgs = new NameValueCollection
					{
						{ "p2", postArgRef },
						{ "m_1", postArgBookingEngine },
						{ "m_2", postArgUserEmail },
					};

                    // UploadValues sends the fields form-encoded with POST and returns the raw
                    // reply bytes, which are decoded as UTF-8.
                    byte[] respArr = wc.UploadValues(url, "POST", postArgs);
                    apiResponse = Encoding.UTF8.GetString(respArr);
                }

                // The comparison is exact and case-sensitive, so any extra whitespace in the reply
                // counts as failure.
                return apiResponse == "<CallBackResponse>Accepted</CallBackResponse>";
            }
            catch (Exception ex)
            {
                // Network or lookup failures are logged with the reference and engine, and
                // reported as false.
                SdlDB.WriteLog("Create Booking Failed: vcsRef=" + postArgRef + ", pBookingEngine=" + pBookingEngine + " " + ex, -1, SdlDB.LogType.System, false);
                return false;
            }
        }
        /// <summary>
        /// Loads a venue's room setup for the channel behind an integrator display name. It never
        /// returns null: bad input or no rooms gives a new empty list.
        /// </summary>
        public static List<RoomSetup> RoomSetup(string pIntegratorName, int pVenueID)
        {
            if (string.IsNullOrEmpty(pIntegratorName) || pVenueID <= 0)
            {
                return new List<RoomSetup>();
            }

            // An unknown name maps to channel -1, which is passed unchanged to RoomSetup.LoadAll.
            List<RoomSetup> rooms = LANREVO.RoomSetup.LoadAll(pVenueID, getIntegratorChannelID(pIntegratorName));

            if (rooms == null || rooms.Count <= 0)
            {
                return new List<RoomSetup>();
            }

            return rooms;
        }
        /// <summary>
        /// Translates an Integrators display string to its numeric ChannelID. Each of the sixteen
        /// constants has a case; anything else gives -1.
        /// </summary>
        private static int getIntegratorChannelID(string pIntegratorName)
        {
            switch (pIntegratorName)
            {
                case SRS.Integrators.Agoda:
                    return (int)ChannelID.Agoda;
                case SRS.Integrators.AirBNB:
                    return (int)ChannelID.AirBNB;
                case SRS.Integrators.BookingCom:
                    return (int)ChannelID.BookingCom;
                case SRS.Integrators.eRes:
                    return (int)ChannelID.eRes;
                case SRS.Integrators.Expedia:
                    return (int)ChannelID.Expedia;
                case SRS.Integrators.HostelWorld:
                    return (int)ChannelID.HostelWorld;
                case SRS.Integrators.In1:
                    return (int)ChannelID.In1;
                case SRS.Integrators.MyAllocator:
                    return (int)ChannelID.MyAllocator;
                case SRS.Integrators.NBridge:
                    return (int)ChannelID.NBridge;
                case SRS.Integrators.Sabre:
                    return (int)ChannelID.Sabre;
                case SRS.Integrators.JalvaNix:
                    return (int)ChannelID.JalvaNix;
                case SRS.Integrators.Staah:
                    return (int)ChannelID.Staah;
                case SRS.Integrators.Su:
                    return (int)ChannelID.Su;
                case SRS.Integrators.WebHotelier:
                    return (int)ChannelID.WebHotelier;
                case SRS.Integrators.TripAdvisor:
                    return (int)ChannelID.TripAdvisor;
                case SRS.Integrators.Tourvest:
                    return (int)ChannelID.Tourvest;

                default:
                    return -1;
            }
        }
        /// <summary>
        /// A null or empty list returns false without calling RoomSetup.SaveRooms.
        /// </summary>
        public static bool SaveRoomSetup(List<RoomSetup> pRooms)
        {
            if (pRooms == null || pRooms.Count <= 0)
            {
                return false;
            }

            return LANREVO.RoomSetup.SaveRooms(pRooms);
        }
        /// <summary>
        /// Renders the online deposits between two dates as one HTML table, grouped by channel and
        /// then by venue. Rows arrive sorted from loadOnlineReservations. Each change of venue or
        /// channel name closes the running subtotal before the next group starts, and venue,
        /// channel and grand totals follow the last row.
        /// </summary>
        public static string LoadDeposits(DateTime pStartDate, DateTime pEndDate, int pChannelID, int pVenueID)
        {
            List<OnlineDeposits> deposits = loadOnlineReservations(pChannelID, pVenueID, pStartDate, pEndDate);

            if (deposits == null || deposits.Count <= 0)
            {
                // This message sits directly inside the table element, not in a cell.
                return "<table class='table table-condensed table-hover table-striped table-bordered'>No online reservations were found for selected Dates.</table>";
            }

            string result = string.Empty;
            // Three sets of accumulators run side by side: per venue, per channel and for the
            // whole report. Each row adds to all three.
            int rCounterVenue = 0;
            decimal depositTotalVenue = 0;
            decimal accommodationTotalVenue = 0;
            decimal bankFeesVenue = 0;
            decimal feesVatVenue = 0;
            decimal totalFeesVenue = 0;
            decimal payClientVenue = 0;

            int rCounterChannel = 0;
            decimal depositTotalChannel = 0;
            decimal accommodationTotalChannel = 0;
            decimal bankFeesChannel = 0;
            decimal feesVatChannel = 0;
            decimal totalFeesChannel = 0;
            decimal payClientChannel = 0;

            int rCounter = 0;
            decimal depositTotalGrand = 0;
            decimal accommodationTotalGrand = 0;
            decimal bankFeesGrand = 0;
            decimal feesVatGrand = 0;
            decimal totalFeesGrand = 0;
            decimal payClientGrand = 0;

            string rowColour = " style='background-color:#E8E8E8' ";
            bool showVenueSubTotals = true;

            string prevVenueName = "";
            string prevChannelName = "";

            // Banner and spacer rows span 15 columns. The caption cell of each total row spans 6,
            // so with its label cell the six totals fall under the Deposit through Pay To Client
            // headings.
            int cellCount = 15;
            int cellCount2 = 6;

            result = "<table class='table table-hover table-striped table-bordered'>";

            foreach (OnlineDeposits depo in deposits)
            {
                // prevChannelName is empty only before the first row, so the table head is written
                // once: the integrator/channel banner and the first venue's heading.
                if (string.IsNullOrEmpty(prevChannelName))
                {
                    prevVenueName = depo.VenueName;
                    prevChannelName = depo.ChannelName;
                    result = result + "<thead>";
                    result = result + "<tr class='tableheader'><td align='center' colspan='" + cellCount + "'><b>" + WebUtility.HtmlEncode(depo.IntegratorName) + " - " + WebUtility.HtmlEncode(depo.ChannelName) + "</b></td></tr>";
                    result = result + getHeader(depo.VenueName, cellCount);
                    result = result + "</thead><tbody>";
                }

                // Writes the subtotal of the venue group that just ended, before the channel
                // check, so it comes ahead of any channel total.
                if (depo.VenueName != prevVenueName)
                {
                    result = result + "<tr><td colspan='" + cellCount2 + "'>" + rCounterVenue + " reservations recorded</td><td align='right'><b>Venue Total :</b></td><td><b>" + depositTotalVenue.ToString("#,##0.00") + "</b></td><td><b>" + accommodationTotalVenue.ToString("#,##0.00") + "</b></td><td><b>" + bankFeesVenue.ToString("#,##0.00") + "</b></td><td><b>" + feesVatVenue.ToString("#,##0.00") + "</b></td><td><b>" + totalFeesVenue.ToString("#,##0.00") + "</b></td><td><b>" + payClientVenue.ToString("#,##0.00") + "</b></td></tr>";
                }

                // Assume a spacer is needed before the next venue heading unless a channel change
                // below has already written one.
                showVenueSubTotals = true;
                // On a channel change, the channel total is written and reset, followed by a
                // spacer and the new channel banner. Venue totals are reset only by the venue
                // check below. If the venue name stays the same across two channels, its totals
                // keep running and no new venue heading is written.
                if (depo.ChannelName != prevChannelName)
                {
                    result = result + "<tr><td colspan='" + cellCount2 + "'>" + rCounterChannel + " reservations recorded</td><td align='right'><b>Channel Total :</b></td><td><b>" + depositTotalChannel.ToString("#,##0.00") + "</b></td><td><b>" + accommodationTotalChannel.ToString("#,##0.00") + "</b></td><td><b>" + bankFeesChannel.ToString("#,##0.00") + "</b></td><td><b>" + feesVatChannel.ToString("#,##0.00") + "</b></td><td><b>" + totalFeesChannel.ToString("#,##0.00") + "</b></td><td><b>" + payClientChannel.ToString("#,##0.00") + "</b></td></tr>";
                    showVenueSubTotals = false;
                    rCounterChannel = 0;
                    depositTotalChannel = 0;
                    accommodationTotalChannel = 0;
                    bankFeesChannel = 0;
                    feesVatChannel = 0;
                    totalFeesChannel = 0;
                    payClientChannel = 0;
                    prevChannelName = depo.ChannelName;

                    // Spacer and banner open the new channel group; its first venue heading comes
                    // from the venue check below.
                    result = result + "<tr><td colspan='" + cellCount + "'><br/></td></tr>";
                    result = result + "<tr class='tableheader'><td align='center' colspan='" + cellCount + "'><b>" + WebUtility.HtmlEncode(depo.IntegratorName) + " - " + WebUtility.HtmlEncode(depo.ChannelName) + "</b></td></tr>";
                }

                // The reset must come after the subtotal rows above have used the old values;
                // reversing the order would print zeros.
                if (depo.VenueName != prevVenueName)
                {
                    rCounterVenue = 0;
                    depositTotalVenue = 0;
                    accommodationTotalVenue = 0;
                    bankFeesVenue = 0;
                    feesVatVenue = 0;
                    totalFeesVenue = 0;
                    payClientVenue = 0;
                    prevVenueName = depo.VenueName;

                    if (showVenueSubTotals)
                    {
                        result = result + "<tr><td colspan='" + cellCount + "'><br/></td></tr>";
                    }
                    result = result + getHeader(depo.VenueName, cellCount);
                }

                // Stripes by position inside the venue group: the first, third and later odd rows
                // are plain, and the even rows are grey.
                rowColour = (rCounterVenue % 2 == 0) ? "" : " style='background-color:#E8E8E8' ";

                result = result + "<tr " + rowColour + ">";
                // Creation shows the time to the minute; stay dates show the day only.
                result = result + "<td>" + depo.DateCreated.ToString("dd MMM yyyy HH:mm") + "</td>";
                // Activity deposits have no stay dates, so these cells stay empty.
                result = result + "<td>" + (depo.IsAccommodation ? depo.DateArrival.ToString("dd MMM yyyy") : "") + "</td>";
                result = result + "<td>" + (depo.IsAccommodation ? depo.DateDeparture.ToString("dd MMM yyyy") : "") + "</td>";
                result = result + "<td>" + WebUtility.HtmlEncode(depo.Guest) + "</td>";
                result = result + "<td>" + WebUtility.HtmlEncode(depo.Company) + "</td>";
                result = result + "<td>" + WebUtility.HtmlEncode(depo.WebResNumber) + "</td>";
                result = result + "<td>" + WebUtility.HtmlEncode(depo.MerchantRef) + "</td>";
                result = result + "<td>" + depo.DepositTotal.ToString("#,##0.00") + "</td>";
                result = result + "<td>" + depo.AccommodationTotal.ToString("#,##0.00") + "</td>";
                // Fee cells are shown only when the booking company equals the channel name,
                // ignoring case and outer spaces; other rows show 0.00. Either way, the
                // accumulators below add the row's own fee fields.
                if (depo.Company.ToUpper().Trim() == depo.ChannelName.ToUpper().Trim())
                {
                    result = result + "<td>" + depo.Fees.ToString("#,##0.00") + "</td>";
                    result = result + "<td>" + depo.FeesVat.ToString("#,##0.00") + "</td>";
                    result = result + "<td>" + depo.TotalFees.ToString("#,##0.00") + "</td>";
                    result = result + "<td>" + depo.PayClient.ToString("#,##0.00") + "</td>";
                }
                else
                {
                    result = result + "<td>0.00</td>";
                    result = result + "<td>0.00</td>";
                    result = result + "<td>0.00</td>";
                    result = result + "<td>0.00</td>";
                }
                result = result + "</tr>";

                // Totals add the unrounded decimals and only the output is formatted to two
                // places, so a printed total can differ by a cent from the sum of the printed
                // rows.
                rCounterVenue++;
                depositTotalVenue = depositTotalVenue + depo.DepositTotal;
                accommodationTotalVenue = accommodationTotalVenue + depo.AccommodationTotal;
                bankFeesVenue = bankFeesVenue + depo.Fees;
                feesVatVenue = feesVatVenue + depo.FeesVat;
                totalFeesVenue = totalFeesVenue + depo.TotalFees;
                payClientVenue = payClientVenue + depo.PayClient;

                rCounterChannel++;
                depositTotalChannel = depositTotalChannel + depo.DepositTotal;
                accommodationTotalChannel = accommodationTotalChannel + depo.AccommodationTotal;
                bankFeesChannel = bankFeesChannel + depo.Fees;
                feesVatChannel = feesVatChannel + depo.FeesVat;
                totalFeesChannel = totalFeesChannel + depo.TotalFees;
                payClientChannel = payClientChannel + depo.PayClient;

                rCounter++;
                depositTotalGrand = depositTotalGrand + depo.DepositTotal;
                accommodationTotalGrand = accommodationTotalGrand + depo.AccommodationTotal;
                bankFeesGrand = bankFeesGrand + depo.Fees;
                feesVatGrand = feesVatGrand + depo.FeesVat;
                totalFeesGrand = totalFeesGrand + depo.TotalFees;
                payClientGrand = payClientGrand + depo.PayClient;

            }

            // After the loop, the last venue and channel groups are still open, so their totals
            // and the grand total are written here.
            result = result + "<tr><td colspan='" + cellCount2 + "'>" + rCounterVenue + " reservations recorded</td><td align='right'><b>Venue Total :</b></td><td><b>" + depositTotalVenue.ToString("#,##0.00") + "</b></td><td><b>" + accommodationTotalVenue.ToString("#,##0.00") + "</b></td><td><b>" + bankFeesVenue.ToString("#,##0.00") + "</b></td><td><b>" + feesVatVenue.ToString("#,##0.00") + "</b></td><td><b>" + totalFeesVenue.ToString("#,##0.00") + "</b></td><td><b>" + payClientVenue.ToString("#,##0.00") + "</b></td></tr>";
            result = result + "<tr><td colspan='" + cellCount2 + "'>" + rCounterChannel + " reservations recorded</td><td align='right'><b>Channel Total :</b></td><td><b>" + depositTotalChannel.ToString("#,##0.00") + "</b></td><td><b>" + accommodationTotalChannel.ToString("#,##0.00") + "</b></td><td><b>" + bankFeesChannel.ToString("#,##0.00") + "</b></td><td><b>" + feesVatChannel.ToString("#,##0.00") + "</b></td><td><b>" + totalFeesChannel.ToString("#,##0.00") + "</b></td><td><b>" + payClientChannel.ToString("#,##0.00") + "</b></td></tr>";
            result = result + "<tr><td colspan='" + cellCount + "'><br/></td></tr><tr><td colspan='" + cellCount2 + "'>" + rCounter + " reservations recorded</td><td align='right'><b>Grand Total :</b></td><td><b>" + depositTotalGrand.ToString("#,##0.00") + "</b></td><td><b>" + accommodationTotalGrand.ToString("#,##0.00") + "</b></td><td><b>" + bankFeesGrand.ToString("#,##0.00") + "</b></td><td><b>" + feesVatGrand.ToString("#,##0.00") + "</b></td><td><b>" + totalFeesGrand.ToString("#,##0.00") + "</b></td><td><b>" + payClientGrand.ToString("#,##0.00") + "</b></td></tr>";
            result = result + "</tbody></table>";

            return result;
        }
        /// <summary>
        /// Collects report rows from the older TempReservation tables, then appends the rows from
        /// TempBooking.LoadDeposits. Before reading, it stamps terminal and commission values onto
        /// TempReservation rows that have none. Any failure is logged against pVenueID and rethrown
        /// wrapped.
        /// </summary>
        private static List<OnlineDeposits> loadOnlineReservations(int pChannelID, int pVenueID, DateTime pDate, DateTime pEndDate)
        {
            List<OnlineDeposits> deposits = new List<OnlineDeposits>();
            OnlineDeposits dep = default(OnlineDeposits);

            // Populate the SPMS Folio Commission (Bank Fees) for creator/modifier update reservations
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                conn.Open();

                // The first pass covers channels with ShowMultipleVenues = 0, taking commission
                // from the venue's own SdVenueChannels row. The terminal falls back from the
                // channel's VCSTerminal to the venue's, then to a fixed literal. Only rows with a
                // null VCSTerminal are touched, so each row is stamped once and keeps those values
                // afterwards.
                string sqlComm = "update tempreservation set VCSTerminal=(SELECT isnull(SdChannels.VCSTerminal, (SELECT isnull(SdVenues.VCSTerminal,'S024') FROM SdVenues (NOLOCK) WHERE SdVenues.VenueID=tempreservation.venueid)) FROM SdChannels WHERE SdChannels.ChannelID=tempreservation.channelid) ,CommissionPerc=(SELECT SdVenueChannels.CommissionPerc FROM SdVenueChannels (NOLOCK) WHERE SdVenueChannels.VenueID=tempreservation.venueid AND SdVenueChannels.ChannelID=tempreservation.channelid) ,CommissionAmount=(SELECT SdVenueChannels.CommAmount FROM SdVenueChannels (NOLOCK) WHERE SdVenueChannels.VenueID=tempreservation.venueid AND SdVenueChannels.ChannelID=tempreservation.channelid) where ChannelID in (SELECT SdChannels.ChannelID FROM SdChannels (NOLOCK) WHERE SdChannels.ShowMultipleVenues=0) and VCSTerminal is null";

                SqlCommand cmdComm = new SqlCommand(sqlComm, conn);
                cmdComm.ExecuteNonQuery();

                // The second pass does the same for ShowMultipleVenues = 1 channels, but takes the
                // commission percentage and amount from channel-level columns on SdChannels
                // instead of the venue link.
                sqlComm = "update tempreservation set VCSTerminal=(SELECT isnull(SdChannels.VCSTerminal, (SELECT isnull(SdVenues.VCSTerminal,'S024') FROM SdVenues (NOLOCK) WHERE SdVenues.VenueID=tempreservation.venueid)) FROM SdChannels WHERE SdChannels.ChannelID=tempreservation.channelid) ,CommissionPerc=(SELECT SdChannels.LordaliaCommPerc FROM SdChannels (NOLOCK) WHERE SdChannels.ChannelID=tempreservation.channelid) ,CommissionAmount=(SELECT SdChannels.LordaliaCommAmount FROM SdChannels (NOLOCK) WHERE SdChannels.ChannelID=tempreservation.channelid) where ChannelID in (SELECT SdChannels.ChannelID FROM SdChannels (NOLOCK) WHERE SdChannels.ShowMultipleVenues=1) and VCSTerminal is null";

                cmdComm = new SqlCommand(sqlComm, conn);
                cmdComm.ExecuteNonQuery();

                // The reader below reads by column index, so any change to this SELECT list must
                // be mirrored there.
                string sql = "SELECT " +
                                "(SELECT SdVenues.Name FROM SdVenues (NOLOCK) WHERE SdVenues.VenueID = TempReservation.VenueID)," +
                                "TempReservation.DateCreated," +
                                "TempRoom.DateArrive," +
                                "TempRoom.DateDepart," +
                                "(TempReservation.Title + ' '  + ISNULL(TempReservation.FirstName,'') + ' '  + ISNULL(TempReservation.LastName,'')),TempRoom.DepositAmount," +
                                "TempRoom.Amount," +
                                "TempReservation.WebResNumber," +
                                "(SELECT TOP 1 C.Name FROM SdChannels C (NOLOCK) WHERE C.ChannelID = TempReservation.ChannelID)," +
                                "TempReservation.VCSTerminal," +
                                "TempReservation.CommissionPerc," +
                                "TempReservation.CommissionAmount," +
                                "TempReservation.BookedByName," +
                                "(SELECT TOP 1 I.Name FROM SdIntegrators I (NOLOCK) WHERE I.IntegratorID = (SELECT TOP 1 C.IntegratorID FROM SdChannels C (NOLOCK) WHERE C.ChannelID = TempReservation.ChannelID))," +
                                "TempReservation.VCSRefNum," +
                                "TempRoom.IsAccommodation," +
                                "TempReservation.VenueID" +
                                " FROM TempReservation" +
                                " inner join TempRoom on TempReservation.BookID=TempRoom.BookID" +
                                " WHERE (TempReservation.DateCreated >= @Date AND TempReservation.DateCreated < @EndDate) AND TempReservation.Saved=" + SdlDB.SQLBoolean(true) + " AND TempReservation.WebResNumber IS NOT NULL";

                // Numeric filters are added only when positive; zero or less means all venues or
                // all channels.
                if (pVenueID > 0)
                {
                    sql = sql + " AND TempReservation.VenueID=" + pVenueID;
                }
                if (pChannelID > 0)
                {
                    sql = sql + " AND TempReservation.ChannelID=" + pChannelID;
                }

                // LoadDeposits groups on consecutive names, so this ordering by channel, then
                // venue, then creation time is what keeps each group together.
                sql = sql + " ORDER BY TempReservation.ChannelID, TempReservation.VenueID, TempReservation.DateCreated,TempRoom.BookID";

                SqlCommand cmd = new SqlCommand(sql, conn);
                // Whole days with an inclusive end. A start and end on the same day D select
                // DateCreated >= D 00:00 and < D+1 00:00.
                cmd.Parameters.Add("@Date", SqlDbType.DateTime).Value = pDate.Date;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1);

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        dep = default(OnlineDeposits);
                        dep.VenueName = SdlDB.SQLGetString(reader, 0);
                        // Rows from this source get " (OLD)" added to their venue and channel
                        // names, so they form their own groups, separate from rows of the newer
                        // source.
                        dep.VenueName = dep.VenueName + " (OLD)";
                        dep.DateCreated = reader.GetDateTime(1);
                        // GetDateTime reads these columns directly, so a NULL arrive or depart
                        // date makes the read throw, and that ends in the wrapped exception.
                        dep.DateArrival = reader.GetDateTime(2);
                        dep.DateDeparture = reader.GetDateTime(3);
                        dep.Guest = SdlDB.SQLGetString(reader, 4);
                        dep.DepositTotal = SdlDB.SQLGetDecimal(reader, 5);
                        dep.AccommodationTotal = SdlDB.SQLGetDecimal(reader, 6);
                        dep.WebResNumber = SdlDB.SQLGetString(reader, 7);
                        dep.ChannelName = SdlDB.SQLGetString(reader, 8);
                        dep.ChannelName = dep.ChannelName + " (OLD)";

                        // Column 10 is the commission percentage stamped above. Fees = deposit ×
                        // percentage / 100; for example, a deposit of 1000 at 3.5 gives about 35.
                        float percentage = reader.IsDBNull(10) ? 0f : reader.GetFloat(10);
                        if (percentage != 0f)
                        {
                            dep.Fees = dep.DepositTotal * (decimal)(percentage / 100f);
                        }
                        else
                        {
                            dep.Fees = 0;
                        }
                        dep.Company = SdlDB.SQLGetString(reader, 12);
                        dep.IntegratorName = SdlDB.SQLGetString(reader, 13);
                        dep.MerchantRef = SdlDB.SQLGetString(reader, 14);
                        // A NULL IsAccommodation counts as accommodation.
                        dep.IsAccommodation = reader.IsDBNull(15) ? true : reader.GetBoolean(15);

                        // A blank booker, or one whose name contains GUEST in any case, is
                        // reported under the channel name, which then also passes the fee-display
                        // test in LoadDeposits.
                        if(dep.Company.Trim() == "" || dep.Company.ToUpper().Contains("GUEST"))
                        {
                            dep.Company = dep.ChannelName;
                        }

                        // With a fee of 35 and SdlDB.SAVATPercentage at 15: TotalFees = 35 + 5.25
                        // = 40.25, FeesVat = 5.25 and PayClient = 1000 − 40.25 = 959.75. A zero
                        // fee gives PayClient 0, not the full deposit.
                        dep.TotalFees = dep.Fees + (dep.Fees * ((decimal)SdlDB.SAVATPercentage / 100));
                        dep.FeesVat = dep.TotalFees - dep.Fees;
                        dep.PayClient = dep.TotalFees > 0 ? dep.DepositTotal - dep.TotalFees : 0;
                        deposits.Add(dep);
                    }

                    reader.Close();
                    // The connection is closed here, before the second source is queried.
                    conn.Close();
                }

                // Rows from the newer source are appended after the sorted older rows, so the
                // combined list is ordered only within each source.
                deposits.AddRange(loadOnlineReservationsNew(pDate, pEndDate, pVenueID, pChannelID));
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get details", ex);
            }

            return deposits;
        }
        /// <summary>
        /// Passes the same filters on to TempBooking.LoadDeposits, with the argument order changed.
        /// </summary>
        private static List<OnlineDeposits> loadOnlineReservationsNew(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID)
        {
            return LANREVO.BookingEngine.TempBooking.LoadDeposits(pStartDate, pEndDate, pVenueID, pChannelID);
        }

        /// <summary>
        /// A venue banner plus the 13 column headings. Their order must match the cells
        /// LoadDeposits writes for each row.
        /// </summary>
        private static string getHeader(string pVenueName, int pColCount)
        {
            return "<tr class='tableheaderlight'><td align='center' colspan='" + pColCount + "'><b>" + WebUtility.HtmlEncode(pVenueName) + "</b></td></tr>" +
                   "<tr class='tableheaderlight'>" +
                   "<th>Created</th>" +
                   "<th>Arrival</th>" +
                   "<th>Departure</th>" +
                   "<th>Guest</th>" +
                   "<th>Booking Company</th>" +
                   "<th>Web Reference</th>" +
                   "<th>Merchant Reference</th>" +
                   "<th>Deposit</th>" +
                   "<th>Accom Total</th>" +
                   "<th>Bank Fees</th>" +
                   "<th>Vat on Bank Fee</th>" +
                   "<th>Total Fees</th>" +
                   "<th>Pay To Client</th>" +
                   "</tr>";
        }
        /// <summary>
        /// Pushes fresh availability for a venue to one integrator, chosen by display name. Names
        /// with no case here, TripAdvisor and Tourvest among the constants, return an empty string
        /// instead of a status message.
        /// </summary>
        public static string ResetAvail(string pName, int pVenueID)
        {
            string result = string.Empty;
            switch (pName)
            {
                case SRS.Integrators.Staah:
                    result = doResetAvail(SdlReservation.SyncType.Staah, pVenueID);
                    break;
                case SRS.Integrators.In1:
                    result = doResetAvail(SdlReservation.SyncType.In1, pVenueID);
                    break;
                case SRS.Integrators.BookingCom:
                    result = doResetAvail(SdlReservation.SyncType.BookingCom, pVenueID);
                    break;
                case SRS.Integrators.eRes:
                    result = doResetAvail(SdlReservation.SyncType.eRes, pVenueID);
                    break;
                case SRS.Integrators.JalvaNix:
                    result = doResetAvail(SdlReservation.SyncType.JalvaNix, pVenueID);
                    break;
                case SRS.Integrators.NBridge:
                    result = doResetAvail(SdlReservation.SyncType.NBridge, pVenueID);
                    break;
                case SRS.Integrators.Expedia:
                    result = doResetAvail(SdlReservation.SyncType.Expedia, pVenueID);
                    break;
                case SRS.Integrators.Agoda:
                    result = doResetAvail(SdlReservation.SyncType.Agoda, pVenueID);
                    break;
                case SRS.Integrators.Sabre:
                    result = doResetAvail(SdlReservation.SyncType.Sabre, pVenueID);
                    break;
                case SRS.Integrators.HostelWorld:
                    result = doResetAvail(SdlReservation.SyncType.HostelWorld, pVenueID);
                    break;
                case SRS.Integrators.MyAllocator:
                    result = doResetAvail(SdlReservation.SyncType.MyAllocator, pVenueID);
                    break;
                case SRS.Integrators.AirBNB:
                    result = doResetAvail(SdlReservation.SyncType.AirBNB, pVenueID);
                    break;
                case SRS.Integrators.Su:
                    result = doResetAvail(SdlReservation.SyncType.Su, pVenueID);
                    break;
                case SRS.Integrators.WebHotelier:
                    result = doResetAvail(SdlReservation.SyncType.WebHotelier, pVenueID);
                    break;
            }

            return result;
        }
        /// <summary>
        /// Sends availability from today to a channel-specific end date, for one product per
        /// product type of the venue, retrying each send after SQL deadlocks. Returns "Reset
        /// Completed !" or an error text that includes the exception message.
        /// </summary>
        private static string doResetAvail(SdlReservation.SyncType pSyncType, int pVenueID)
        {
            string result = "ERROR - Could not reset availability";

            try
            {
                int venueID = pVenueID;
                // Parallel lists: an entry of productIDs and the entry at the same position in
                // integratorRateTypes belong to the same room.
                ArrayList productIDs = new ArrayList();
                ArrayList integratorRateTypes = new ArrayList();

                DateTime start;
                DateTime end;

                start = DateTime.Today.Date;
                // By default the window ends one year less five days from today. JalvaNix and
                // Staah get two years less five days, Agoda 445 days, and BookingCom 16 months
                // less five days.
                end = start.AddYears(1).AddDays(-5).Date;

                if (pSyncType == SdlReservation.SyncType.JalvaNix || pSyncType == SdlReservation.SyncType.Staah)
                {
                    end = start.AddYears(2).AddDays(-5).Date;
                }
                if (pSyncType == SdlReservation.SyncType.Agoda)
                {
                    end = start.AddDays(445).Date;
                }
                if (pSyncType == SdlReservation.SyncType.BookingCom)
                {
                    end = start.AddMonths(16).AddDays(-5).Date;
                }

                // A null room array means there is nothing to send, and the generic error text is
                // returned.
                SdlRoom[] rooms = SdlRoom.LoadAll(venueID, -1, true);

                if (rooms == null)
                {
                    return result;
                }

                // Keeps the first room seen for each ProductTypeID, and its ProductID stands for
                // that type. Rooms (P1,T1), (P2,T1), (P3,T2) give products P1 and P3.
                foreach (SdlRoom r in rooms)
                {
                    if (!integratorRateTypes.Contains(r.ProductTypeID))
                    {
                        productIDs.Add(r.ProductID);
                        integratorRateTypes.Add(r.ProductTypeID);
                    }
                }

                if (productIDs == null)
                {
                    return result;
                }

                bool updateAvailComplete = false;

                // Products are sent one at a time, in the order collected.
                foreach (int id in productIDs)
                {
                    updateAvailComplete = false;

                    // Retries with no delay and no limit, but only when the inner exception is SQL
                    // Server deadlock error 1205. Any other exception leaves the loop and ends the
                    // whole reset through the outer catch.
                    while (!updateAvailComplete)
                    {
                        try
                        {
                            SdlReservation.UpdateAvail(start, end, id, venueID, pSyncType);
                            updateAvailComplete = true;
                        }
                        catch (Exception ex) when (ex.InnerException is SqlException sqlEx && sqlEx.Number == 1205)
                        {
                            // Try again after a dead lock
                        }
                    }
                }

                return result = "Reset Completed !";
            }
            catch (Exception ex)
            {
                return result = "ERROR - Could not reset availability !  - " + ex.Message;
            }
        }
        /// <summary>
        /// Looks for a reservation whose WebResNumber ends with the given text and returns a
        /// message with its id. With pDownloaded true the id comes from ReservationID, otherwise
        /// from Row_ReservationID. A null reference becomes an empty string, and the pattern '%'
        /// then matches any row, so the first row found is reported.
        /// </summary>
        public static string CheckReservationExists(string pWebResNumber, bool pDownloaded = true)
        {
            int resID = -1;

            string sql = "SELECT " + (pDownloaded ? "ReservationID" : "Row_ReservationID") + " FROM SdReservations (NOLOCK) WHERE WebResNumber LIKE '%' + @WebResNumber";

            SqlConnection conn = SdlDB.newConnection();
            SqlDataReader reader = null;

            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@WebResNumber", pWebResNumber ?? string.Empty);
                reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    resID = SdlDB.SQLGetId(reader, 0);
                }
            }
            catch
            {
                // Query errors are swallowed, so they surface as "Reservation not found !".
                if (reader != null) reader.Close();
                conn.Close();
            }
            finally
            {
                if (reader != null) reader.Close();
                conn.Close();
            }

            // An id of zero or less counts as not found.
            if (resID <= 0)
            {
                return "Reservation not found !";
            }

            return "Reservation exists with folio (" + resID + ") !";
        }
        /// <summary>
        /// A temporary reservation joined with its room dates. GetReservationDetails and
        /// GetUnSavedReservations fill it, and GetVCSTransaction takes it.
        /// </summary>
        public struct UnsavedReservations
        {
            public string VenueName;
            public string GuestName;
            public string VCSRefNum;
            public DateTime Created;
            public int BookID;
            public int VenueID;
            /// <summary>
            /// Terminal used together with VCSRefNum to look the payment up in the VCS query
            /// service.
            /// </summary>
            public string TerminalID;
            public bool IsActivity;
            public DateTime Arrival;
            public DateTime Departure;
        }
        /// <summary>
        /// Reads one temporary reservation by VCS reference. If the join returns several room rows,
        /// later rows overwrite earlier ones, so the last room's dates win. No match or an error
        /// returns the default struct, whose BookID is 0.
        /// </summary>
        public static UnsavedReservations GetReservationDetails(string pVCSRefNum)
        {
            UnsavedReservations res = default(UnsavedReservations);

            string sql = "SELECT R.DateCreated, R.BookID, R.VCSRefNum, (SELECT V.Name FROM SdVenues AS V (NOLOCK) WHERE V.VenueID = R.VenueID) AS Venue,  (ISNULL(R.FirstName,'') + ' ' + ISNULL(R.LastName,'')) AS Guest, R.VenueID, R.VCSTerminal, R.IsActivity, T.DateArrive, T.DateDepart FROM TempReservation AS R (NOLOCK) INNER JOIN TempRoom AS T (NOLOCK) ON T.BookID = R.BookID WHERE R.VCSRefNum = @VCSRefNum";
            try
            {
                using (SqlConnection conn = newConnection())
                {
                    conn.Open();

                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@VCSRefNum", pVCSRefNum ?? string.Empty);

                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    res.VenueName = SdlDB.SQLGetString(reader, 3);
                                    res.GuestName = SdlDB.SQLGetString(reader, 4);
                                    res.VCSRefNum = SdlDB.SQLGetString(reader, 2);
                                    res.Created = SdlDB.SQLGetDateTime(reader[0]);
                                    res.BookID = SdlDB.SQLGetId(reader, 1);
                                    res.VenueID = SdlDB.SQLGetId(reader, 5);
                                    res.TerminalID = SdlDB.SQLGetString(reader, 6);
                                    res.IsActivity = !reader.IsDBNull(7) && reader.GetBoolean(7);
                                    res.Arrival = SdlDB.SQLGetDateTime(reader[8]);
                                    res.Departure = SdlDB.SQLGetDateTime(reader[9]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.APIWriteLog(-1, ex, LogType.System);
            }

            return res;
        }
        /// <summary>
        /// Without a reference, returns temp reservations from the last seven days that never got a
        /// WebResNumber, oldest first. With a reference, returns the rows for exactly that
        /// reference. Each room row of the join becomes its own entry. Errors are logged, and
        /// whatever was read so far is returned.
        /// </summary>
        public static List<UnsavedReservations> GetUnSavedReservations(string pVCSRefNum = "")
        {
            List<UnsavedReservations> unsavedRes = new List<UnsavedReservations>();

            string sql = "SELECT R.DateCreated, R.BookID, R.VCSRefNum, (SELECT V.Name FROM SdVenues AS V (NOLOCK) WHERE V.VenueID = R.VenueID) AS Venue, (ISNULL(R.FirstName,'') + ' ' + ISNULL(R.LastName,'')) AS Guest, R.VenueID, R.VCSTerminal, R.IsActivity, T.DateArrive, T.DateDepart FROM TempReservation AS R (NOLOCK) INNER JOIN TempRoom AS T (NOLOCK) ON T.BookID = R.BookID ";
            string staticWhere = string.IsNullOrEmpty(pVCSRefNum) ? ("WHERE R.WebResNumber IS NULL AND R.DateCreated > DATEADD(DAY,-7,GETDATE()) ORDER BY R.DateCreated") : ("WHERE R.VCSRefNum = @VCSRefNum");

            sql = sql + staticWhere;

            try
            {
                using (SqlConnection conn = newConnection())
                {
                    conn.Open();

                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        if (!string.IsNullOrEmpty(pVCSRefNum))
                        {
                            cmd.Parameters.AddWithValue("@VCSRefNum", pVCSRefNum);
                        }

                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    UnsavedReservations res = default(UnsavedReservations);
                                    res.VenueName = SdlDB.SQLGetString(reader, 3);
                                    res.GuestName = SdlDB.SQLGetString(reader, 4);
                                    res.VCSRefNum = SdlDB.SQLGetString(reader, 2);
                                    res.Created = SdlDB.SQLGetDateTime(reader[0]);
                                    res.BookID = SdlDB.SQLGetId(reader, 1);
                                    res.VenueID = SdlDB.SQLGetId(reader, 5);
                                    res.TerminalID = SdlDB.SQLGetString(reader, 6);
                                    res.IsActivity = !reader.IsDBNull(7) && reader.GetBoolean(7);
                                    res.Arrival = SdlDB.SQLGetDateTime(reader[8]);
                                    res.Departure = SdlDB.SQLGetDateTime(reader[9]);

                                    unsavedRes.Add(res);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.APIWriteLog(-1, ex, LogType.System);
            }

            return unsavedRes;
        }
        /// <summary>
        /// Asks the VCS query service for the transaction of an unsaved reservation. pResponse
        /// receives the bank response text whenever the service answers with a result. Returns true
        /// only when the response code is "0000" and the bank response contains "approve" in any
        /// case, e.g. "Approved".
        /// </summary>
        public static bool GetVCSTransaction(UnsavedReservations pUnsavedRes, out string pResponse)
        {
            pResponse = string.Empty;

            try
            {
                using (VCSQueryWCF service = new VCSQueryWCF())
                {
                    TransactionViewResponse result = new TransactionViewResponse();

                    // Query credentials come from BankingDetails; the terminal and reference
                    // identify the transaction.
                    result = service.GetTransactionByTIDAndReference(BankingDetails.VCSQueryUserName, BankingDetails.VCSQueryPassword, pUnsavedRes.TerminalID, pUnsavedRes.VCSRefNum);

                    if (result == null)
                    {
                        SdlDB.APIWriteLog(pUnsavedRes.VenueID, new Exception("Error in VCS Response"), LogType.API);
                        return false;
                    }

                    // Every answer is logged before it is judged.
                    SdlDB.WriteLog(result, pUnsavedRes.VenueID, LogType.API);

                    pResponse = result.BankResponse;

                    // A missing transaction gives a quiet false; unlike the other non-success
                    // codes below, it is not logged as an error.
                    if (result.VCSResponseCode == "9007")
                    {
                        return false; // Could not find VCS Transaction
                    }

                    if (result.VCSResponseCode != "0000")
                    {
                        // The logged message carries the service text plus terminal and reference,
                        // so the failed lookup can be traced.
                        string error = result.VCSResponseMessage;
                        error = "Could not get transaction on VCS:\n" + error + " \nTerminalID = " + pUnsavedRes.TerminalID + " \nVCSRefNum = " + pUnsavedRes.VCSRefNum;
                        SdlDB.APIWriteLog(pUnsavedRes.VenueID, new Exception(error), LogType.API);
                        return false;
                    }

                    return result.BankResponse.ToLower().Contains("approve");
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught here; other exceptions from the service reach the
                // caller.
                SdlDB.APIWriteLog(pUnsavedRes.VenueID, ex, LogType.API);
            }

            return false; //Deposit error !

        }

        /// <summary>
        /// Lists web reservations that never received a ReservationID, limited to stays not yet
        /// departed, rows not hidden from support, and venues not linked to a lite channel, ordered
        /// by venue then arrival. No rows gives one "No Bookings" placeholder row; a failure gives
        /// one "ERROR" row with the exception in its VenueID member, so consumers must handle mixed
        /// value types.
        /// </summary>
        public static List<object> GetUndeliveredReservations()
        {
            // We go and get all online reservations could not be download based on date of arrival.
            SqlConnection conn = SdlDB.newConnection();

            SqlDataReader reader = null;
            List<object> returnObj = new List<object>();

            // Guest Name is built as "First - Last" from the first contact linked to the
            // reservation. DateDeparture is compared with the current date and time, not with
            // midnight.
            string sql =
              @"SELECT
							  (SELECT Name FROM SdVenues (NOLOCK) WHERE VenueID=SdReservations.VenueID) As [Venue Name] 
								,VenueID
								,Row_ReservationID as [CRS Folio]
								,WebResNumber as [Reference]
								,(SELECT ISNULL(FirstName,'') + ' - ' + ISNULL(LastName,'') FROM SdContacts (NOLOCK) WHERE Row_ContactID=(SELECT top 1 Row_ContactID FROM SxReservationContacts (NOLOCK) WHERE Row_ReservationID=SdReservations.Row_ReservationID)) as [Guest Name]
								,DateArrival as [Arrival]
								,DateDeparture as [Departure]
								,DateCreated [Created]
							FROM SdReservations 
							(NOLOCK) WHERE ReservationID IS NULL
							AND WebResNumber IS NOT NULL
							AND DateDeparture >= getdate()
							AND HideSupport=" + SdlDB.SQLBoolean(false) + " AND VenueID NOT IN (SELECT vc.VenueID FROM SdVenueChannels AS vc WHERE vc.VenueID=SdReservations.VenueID AND vc.ChannelID IN (SELECT ChannelID from SdChannels where IsLiteChannel=" + SdlDB.SQLBoolean(true) + ")) ORDER BY VenueID,DateArrival";

            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(sql, conn);
                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Member names must stay the same as in the two placeholder rows below,
                        // because consumers read the same members from all three shapes.
                        returnObj.Add(new
                        {
                            VenueName = SdlDB.SQLGetString(reader, 0),
                            VenueID = SdlDB.SQLGetId(reader, 1),
                            CRSFolio = SdlDB.SQLGetId(reader, 2),
                            Reference = SdlDB.SQLGetString(reader, 3),
                            GuestName = SdlDB.SQLGetString(reader, 4),
                            Arrival = SdlDB.SQLGetDateTime(reader[5]),
                            Departure = SdlDB.SQLGetDateTime(reader[6]),
                            Created = SdlDB.SQLGetDateTime(reader[7])
                        });
                    }
                }
                else
                {
                    returnObj.Add(new
                    {
                        VenueName = "No Bookings",
                        VenueID = "",
                        CRSFolio = "",
                        Reference = "",
                        GuestName = "",
                        Arrival = "",
                        Departure = "",
                        Created = ""
                    });
                }
            }
            catch (Exception ex)
            {
                returnObj.Add(new
                {
                    VenueName = "ERROR",
                    VenueID = ex,
                    CRSFolio = "",
                    Reference = "",
                    GuestName = "",
                    Arrival = "",
                    Departure = "",
                    Created = ""
                });
            }
            finally
            {
                if (reader != null) reader.Close();
                conn.Close();
            }

            return returnObj;
        }

        /// <summary>
        /// Runs the SRSWarnings stored procedure and returns the first two columns of its first
        /// result set as Warning and ResStyle rows. An empty result gives a "No Warnings" row, and
        /// a failure gives an "ERROR" row with the exception in ResStyle.
        /// </summary>
        public static List<object> GetUndeliveredReservationsWarnings()
        {
            List<object> returnObj = new List<object>();

            SqlConnection conn = SdlDB.newConnection();

            // CommandTimeout 0 lets the procedure run with no time limit.
            SqlDataAdapter adap = new SqlDataAdapter(new SqlCommand("SRSWarnings", conn) { CommandTimeout = 0, CommandType = CommandType.StoredProcedure });

            DataSet ds = new DataSet();

            try
            {
                // Because the connection is opened first, Fill uses it and leaves it open, so the
                // finally block is what closes it.
                conn.Open();

                adap.Fill(ds);

                // A procedure that returns no result set makes Tables[0] throw, which ends up as
                // the ERROR row.
                if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        returnObj.Add(new
                        {
                            Warning = DataSetGetString(dr[0]),
                            ResStyle = DataSetGetString(dr[1])
                        });
                    }
                }
                else
                {
                    returnObj.Add(new
                    {
                        Warning = "No Warnings",
                        ResStyle = ""
                    });
                }
            }
            catch (Exception ex)
            {
                returnObj.Add(new
                {
                    Warning = "ERROR",
                    ResStyle = ex
                });
            }
            finally
            {
                conn.Close();
            }

            return returnObj;
        }

        #region MyAllocator
        /// <summary>
        /// Builds the HTML codes table from XML room and rate-plan nodes. Agoda rows are every room
        /// crossed with every rate plan; BookingCom rows come from rate nodes two levels below each
        /// room; other channels get headers only. Any error, such as a missing attribute, is logged
        /// and returns an empty string.
        /// </summary>
        public static string GenerateCodesTable(ChannelID pIntegrator, string pVenueName, XmlNodeList pRooms, XmlNodeList pRateplans, string pHotelName)
        {
            string result = string.Empty;
            try
            {
                // For BookingCom, the title uses the first non-empty hotel_name attribute found on
                // a room, falling back to pHotelName.
                if (pIntegrator == ChannelID.BookingCom)
                {
                    string localHotelName = string.Empty;
                    foreach (XmlNode xnRoom in pRooms)
                    {
                        // A room without hotel_name makes the attribute lookup null and throws,
                        // which ends in the logged error.
                        localHotelName = xnRoom.Attributes["hotel_name"].Value;
                        if (!string.IsNullOrEmpty(localHotelName))
                        {
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(localHotelName))
                    {
                        pHotelName = localHotelName;
                    }
                }

                Table table = createTable(pIntegrator, true, pVenueName, pHotelName);

                if (pIntegrator == ChannelID.Agoda)
                {
                    string RoomName = "";
                    string RoomCode = "";
                    string RateName = "";
                    string RateCode = "";

                    // Rate plans are not tied to rooms here, so 3 rooms and 2 rate plans give 6
                    // rows.
                    foreach (XmlNode xnRoom in pRooms)
                    {
                        RoomName = xnRoom.Attributes["room_name"].Value;
                        RoomCode = xnRoom.Attributes["room_id"].Value;

                        foreach (XmlNode xnRateplan in pRateplans)
                        {
                            RateName = xnRateplan.Attributes["rateplan_name"].Value;
                            RateCode = xnRateplan.Attributes["rateplan_id"].Value;

                            TableRow rRate = new TableRow();
                            rRate.Cells.Add(new TableCell() { Text = RoomName, CssClass = "roomName" });
                            rRate.Cells.Add(new TableCell() { Text = RoomCode, CssClass = "roomCode" });
                            rRate.Cells.Add(new TableCell() { Text = RateName, CssClass = "rateName" });
                            rRate.Cells.Add(new TableCell() { Text = RateCode, CssClass = "rateCode" });
                            table.Rows.Add(rRate);
                        }
                    }
                }
                else if (pIntegrator == ChannelID.BookingCom)
                {
                    string RoomName = string.Empty;
                    string RoomCode = string.Empty;
                    string RateName = string.Empty;
                    string RateCode = string.Empty;

                    foreach (XmlNode rRoom in pRooms)
                    {
                        RoomName = rRoom.Attributes["room_name"].Value;
                        RoomCode = rRoom.Attributes["id"].Value;

                        // Each room's children are walked one more level down, and every
                        // grandchild must have rate_name and id attributes.
                        foreach (XmlNode rRoomPolicy in rRoom.ChildNodes)
                        {
                            foreach (XmlNode xnRatePolicy in rRoomPolicy.ChildNodes)
                            {
                                RateName = xnRatePolicy.Attributes["rate_name"].Value;
                                RateCode = xnRatePolicy.Attributes["id"].Value;

                                TableRow rRate = new TableRow();
                                rRate.Cells.Add(new TableCell() { Text = RoomName, CssClass = "roomName" });
                                rRate.Cells.Add(new TableCell() { Text = RoomCode, CssClass = "roomCode" });
                                rRate.Cells.Add(new TableCell() { Text = RateName, CssClass = "rateName" });
                                rRate.Cells.Add(new TableCell() { Text = RateCode, CssClass = "rateCode" });
                                table.Rows.Add(rRate);
                            }
                        }
                    }
                }

                // Reached only when nothing threw, so a partially built table is never returned.
                result = WebUiTableToString(table);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, LogType.System);
            }

            return result;
        }
        /// <summary>
        /// Creates the table with two header rows: a title naming the integrator, venue and hotel,
        /// then the column captions. MyAllocator tables have two columns, name and code; all others
        /// have four, adding rate name and rate code. pIsRoom switches the captions between Room
        /// and Property.
        /// </summary>
        public static Table createTable(ChannelID pIntegrator, bool pIsRoom, string pVenueName, string pHotelName)
        {
            Table result = new Table();

            result.CssClass = "table table-bordered table-hover table-striped";

            // pIntegrator is concatenated as an enum, so its member name appears in the title.
            TableHeaderRow topHeader = new TableHeaderRow
            {
                Cells = {
					new TableCell() { Text = pIntegrator + " Codes: (" + pVenueName + " - " + pHotelName + ")" , CssClass = "col-1"},
					new TableCell() { Text = "", CssClass = "col-2"}
				}
            };

            if (pIntegrator != ChannelID.MyAllocator)
            {
                topHeader.Cells.Add(new TableCell() { Text = "", CssClass = "col-3" });
                topHeader.Cells.Add(new TableCell() { Text = "", CssClass = "col-4" });
            }

            topHeader.CssClass = "tableheader";

            result.Rows.Add(topHeader);

            TableHeaderRow colHeader = new TableHeaderRow
            {
                Cells = {
					new TableCell() { Text = (pIsRoom ? "Room" : "Property") + " Name", CssClass = "col-1"},
					new TableCell() { Text = (pIsRoom ? "Room" : "Property") + " Code", CssClass = "col-2"}
				}
            };

            if (pIntegrator != ChannelID.MyAllocator)
            {
                colHeader.Cells.Add(new TableCell() { Text = "Rate Name", CssClass = "col-3" });
                colHeader.Cells.Add(new TableCell() { Text = "Rate Code", CssClass = "col-4" });
            }

            colHeader.CssClass = "tableheader";
            result.Style["border-collapse"] = "collapse";

            result.Rows.Add(colHeader);

            return result;
        }
        /// <summary>
        /// Builds the codes table from raw response text. Only MyAllocator and HostelWorld add
        /// rows; the other listed channels and any unlisted value give the header-only table.
        /// Errors are logged and return an empty string.
        /// </summary>
        public static string GenerateCodesTable(ChannelID pIntegrator, string pVenueName, bool pIsRoom, string pReturnedXML, string pReturnedXML2, string pHotelName)
        {
            string result = string.Empty;

            try
            {
                Table table = createTable(pIntegrator, pIsRoom, pVenueName, pHotelName);

                JObject jResult = null;

                switch (pIntegrator)
                {
                    case ChannelID.eRes:
                        break;
                    case ChannelID.Staah:
                        break;
                    case ChannelID.JalvaNix:
                        break;
                    case ChannelID.BookingCom:
                        break;
                    case ChannelID.NBridge:
                        break;
                    case ChannelID.Expedia:
                        break;
                    case ChannelID.Agoda:
                        break;
                    case ChannelID.Sabre:
                        break;
                    case ChannelID.TripAdvisor:
                        break;
                    case ChannelID.TravelBook:
                        break;
                    // For MyAllocator, pReturnedXML holds JSON, not XML. Rooms come from its
                    // RoomTypes array and properties from Properties.
                    case ChannelID.MyAllocator:
                        //Step1: Create a JObject from the xml response
                        jResult = JObject.Parse(pReturnedXML);

                        //Step2: Create a JArray to store an array in an object, so that later if the name of the Room/Property tag change it does not break the code
                        JArray items = new JArray();
                        //Check if the pXMLResult is for Rooms/Properties Type
                        if (pIsRoom)
                        {
                            // A missing array leaves items null, and the foreach below then throws
                            // into the catch.
                            items = (JArray)jResult["RoomTypes"];
                        }
                        else
                        {
                            items = (JArray)jResult["Properties"];
                        }
                        //Check if the item was it a Room/Property
                        if (pIsRoom)
                        {
                            string RoomName = "";
                            string RoomCode = "";

                            foreach (JObject item in items)
                            {
                                // A room is skipped only when Disabled exists and its text is
                                // exactly "true".
                                if (item["Disabled"] == null || item["Disabled"].ToString() != "true")
                                {
                                    // Start adding room details to codes table
                                    RoomName = item["Label"].ToString();
                                    RoomCode = item["RoomId"].ToString();

                                    TableRow row = new TableRow();
                                    row.Cells.Add(new TableCell() { Text = RoomName, CssClass = "roomName" });
                                    row.Cells.Add(new TableCell() { Text = RoomCode, CssClass = "roomCode" });
                                    table.Rows.Add(row);
                                    // End of  adding room details to codes table
                                }

                            }
                        }
                        else
                        {
                            string PropertyName = "";
                            string PropertyId = "";

                            // Property rows reuse the room CSS classes and have no disabled
                            // filter.
                            foreach (JObject item in items)
                            {
                                // Start adding property detail to codes table
                                PropertyName = item["name"].ToString();
                                PropertyId = item["id"].ToString();

                                TableRow row = new TableRow();
                                row.Cells.Add(new TableCell() { Text = PropertyName, CssClass = "roomName" });
                                row.Cells.Add(new TableCell() { Text = PropertyId, CssClass = "roomCode" });
                                table.Rows.Add(row);
                                // End of  adding room details to codes table	
                            }
                        }

                        break;
                    // HostelWorld needs two XML documents: rate plans in pReturnedXML and room
                    // types in pReturnedXML2.
                    case ChannelID.HostelWorld:
                        XmlNodeList rateplans = getNodes(pReturnedXML, "rateplan");
                        XmlNodeList roomTypes = getNodes(pReturnedXML2, "roomtype");

                        if (roomTypes != null && rateplans != null)
                        {
                            // Populate room ids and names
                            List<SRS.MappingStruct> roomList = new List<SRS.MappingStruct>();
                            foreach (XmlNode room in roomTypes)
                            {
                                SRS.MappingStruct map = default(SRS.MappingStruct);

                                map.RoomID = getSingleNode(room, "roomtypeid");
                                map.RoomName = getSingleNode(room, "displayname");
                                roomList.Add(map);
                            }

                            // Populate rateIDS
                            List<SRS.MappingStruct> rates = new List<SRS.MappingStruct>();
                            string value = string.Empty;
                            foreach (XmlNode rate in rateplans)
                            {
                                value = getSingleNode(rate, "active");
                                // Rate plans whose active value is missing, empty or "0" are left
                                // out.
                                if (string.IsNullOrEmpty(value) || value == "0")
                                {
                                    continue;
                                }

                                SRS.MappingStruct map = default(SRS.MappingStruct);

                                // "@id" reads the rateplan's id attribute. name and roomtypeid
                                // read child elements or, failing that, attributes with the same
                                // name.
                                map.RateID = getSingleNode(rate, "@id");
                                map.RateName = getSingleNode(rate, "name");
                                map.RoomID = getSingleNode(rate, "roomtypeid");

                                rates.Add(map);
                            }

                            // Rooms and rates are joined on RoomID inside PopulateCodesTable.
                            PopulateCodesTable(ref table, roomList, rates);
                        }
                        break;
                    default:
                        break;
                }

                result = WebUiTableToString(table);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, LogType.System);
            }

            return result;
        }
        /// <summary>
        /// Adds one four-cell row for each rate whose RoomID equals a room's RoomID. When pRates is
        /// empty, each room instead gets a two-cell row with name and code. While rates exist, a
        /// room with no matching rate adds no row.
        /// </summary>
        public static void PopulateCodesTable(ref Table pTable, List<SRS.MappingStruct> pRooms, List<SRS.MappingStruct> pRates)
        {
            foreach (SRS.MappingStruct room in pRooms)
            {
                if (!ListIsNullOrEmpty(pRates))
                {
                    foreach (SRS.MappingStruct rate in pRates)
                    {
                        if (room.RoomID != rate.RoomID) continue; // Only connected rooms/rates

                        TableRow row = new TableRow();
                        row.Cells.Add(new TableCell() { Text = room.RoomName, CssClass = "roomName" });
                        row.Cells.Add(new TableCell() { Text = room.RoomID, CssClass = "roomCode" });
                        row.Cells.Add(new TableCell() { Text = rate.RateName, CssClass = "rateName" });
                        row.Cells.Add(new TableCell() { Text = rate.RateID, CssClass = "rateCode" });
                        pTable.Rows.Add(row);
                    }
                }
                else
                {
                    TableRow row = new TableRow();
                    row.Cells.Add(new TableCell() { Text = room.RoomName, CssClass = "roomName" });
                    row.Cells.Add(new TableCell() { Text = room.RoomID, CssClass = "roomCode" });
                    pTable.Rows.Add(row);
                }
            }
        }
        /// <summary>
        /// Parses the text and returns every element named pNode anywhere below the root.
        /// XmlResolver is cleared so external resources are not fetched while loading. Invalid XML
        /// throws to the caller.
        /// </summary>
        private static XmlNodeList getNodes(string pXML, string pNode)
        {
            XmlDataDocument xDoc = new XmlDataDocument();
            xDoc.XmlResolver = null;
            xDoc.LoadXml(pXML);

            return xDoc.DocumentElement.GetElementsByTagName(pNode);
        }
        private static string getSingleNode(XmlNode pXmlNode, string pPath)
        {
            if (pXmlNode == null || string.IsNullOrEmpty(pPath)) return string.Empty;

            try
            {
                XmlNode xn = pXmlNode.SelectSingleNode(pPath);

                if (xn != null && !string.IsNullOrEmpty(xn.Value))
                {
                    return xn.Value;
                }

                if (xn != null && !string.IsNullOrEmpty(xn.InnerText))
                {
                    return xn.InnerText;
                }

                return pXmlNode.Attributes[pPath] != null ? pXmlNode.Attributes[pPath].Value : string.Empty;
            }
            catch
            {
            }

            return string.Empty;
        }
        /// <summary>
        /// Serialises any value to single-line JSON, leaving out members whose value is null.
        /// </summary>
        public static string ConvertJsonToString(object pValue)
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

            // JSON Settings
            jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSettings.NullValueHandling = NullValueHandling.Ignore;
            jsonSettings.MissingMemberHandling = MissingMemberHandling.Ignore;

            string serialisedValue = JsonConvert.SerializeObject(pValue, jsonSettings);
            return serialisedValue;
        }
        /// <summary>
        /// Renders a WebControls Table to its HTML markup through an HtmlTextWriter over a
        /// StringWriter.
        /// </summary>
        public static string WebUiTableToString(Table pTable)
        {
            string result = string.Empty;

            using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
            {
                pTable.RenderControl(new HtmlTextWriter(stringWriter));
                result = stringWriter.ToString();
            }

            return result;
        }
        /// <summary>
        /// Builds the JSON body for a MyAllocator call, and the two string arguments mean different
        /// things per request. VendorSet takes a callback URL and password; RoomList takes a user
        /// token and property id; PropertyList takes only the user token and ignores pValue2.
        /// </summary>
        public static string GetMyAllocatorRequest(MyAllocatorRequests pMyAllocatorRequests, string pValue1, string pValue2)
        {
            switch (pMyAllocatorRequests)
            {
                case MyAllocatorRequests.VendorSet:
                    return GetVendorSetRequest(pValue1, pValue2);

                case MyAllocatorRequests.RoomList:
                    return GetRoomListRequest(pValue1, pValue2);

                case MyAllocatorRequests.PropertyList:
                    return GetPropertyListRequest(pValue1);

                default: //No matching request
                    return string.Empty;
            }
        }
        /// <summary>
        /// Vendor credentials come from the MyAllocator integrator codes with venue -1. Keys such
        /// as "Auth/VendorId" are single flat property names containing a slash, not nested
        /// objects.
        /// </summary>
        private static string GetVendorSetRequest(string pURL, string pPassword)
        {
            RateRule.IntegratorCodes ic = RateRule.GetIntegratorCodes(ChannelID.MyAllocator, -1);

            string request = SRS.ConvertJsonToString(new JObject()
			{
				["Auth/VendorId"] = ic.UserName,
				["Auth/VendorPassword"] = ic.Password,
				["Callback/URL"] = pURL,
				["Callback/Password"] = pPassword,
				["Callback/NotifyBooking"] = false
			});

            return request;
        }
        /// <summary>
        /// Adds the user token and the property id to the vendor credentials to pick which
        /// property's rooms are listed.
        /// </summary>
        private static string GetRoomListRequest(string pMyAllocatorUserToken, string pHotelCode)
        {
            RateRule.IntegratorCodes ic = RateRule.GetIntegratorCodes(ChannelID.MyAllocator, -1);

            string request = SRS.ConvertJsonToString(new JObject()
			{
				["Auth/VendorId"] = ic.UserName,
				["Auth/VendorPassword"] = ic.Password,
				["Auth/UserToken"] = pMyAllocatorUserToken,
				["Auth/PropertyId"] = pHotelCode
			});

            return request;
        }
        /// <summary>
        /// The same vendor credentials plus the user token, with no property id.
        /// </summary>
        private static string GetPropertyListRequest(string pMyAllocatorUserToken)
        {
            RateRule.IntegratorCodes ic = RateRule.GetIntegratorCodes(ChannelID.MyAllocator, -1);

            string request = SRS.ConvertJsonToString(new JObject()
			{
				["Auth/VendorId"] = ic.UserName,
				["Auth/VendorPassword"] = ic.Password,
				["Auth/UserToken"] = pMyAllocatorUserToken
			});

            return request;
        }
        #endregion //MyAllocator

        /// <summary>
        /// Splits one channel property into a new channel property for each product type of the
        /// rooms linked to it. Each new property is named after the matching room type's AirBNBName
        /// and has those rooms repointed to it. It also receives that type's rates, the original's
        /// gallery images and fee policies, and the room type's bed setups. Returns false on any
        /// failed save or error, and splits finished before that stay saved.
        /// </summary>
        public static bool SplitChannelPropertyRoomTypes(int pChannelPropertyID)
        {
            try
            {
                if (pChannelPropertyID <= 0)
                {
                    return false;
                }

                // cp is reused and changed for every split, so after the first save it no longer
                // holds the original id. The loop below compares against pChannelPropertyID for
                // that reason.
                ChannelProperty cp = ChannelProperty.Load(pChannelPropertyID);

                if (cp == null || cp.ChannelPropertyID <= 0)
                {
                    return false;
                }

                // Both lists are read once, before any change, so later repointing does not change
                // which rooms the loops see.
                List<SdlRoom.ChannelRooms> linkedRooms = SdlRoom.GetChannelRoomsLinkedToChannel(cp.VenueID, cp.ChannelID);
                SdlRoomType[] unlinkedRoomTypes = SdlRoomType.LoadAll(cp.VenueID, cp.ChannelID, "", true);

                List<int> productTypeIDs = new List<int>();

                // Nothing has been split yet, so cp.ChannelPropertyID still equals
                // pChannelPropertyID in this loop.
                for (int i = 0; i < linkedRooms.Count; i++)
                {
                    if (linkedRooms[i].ChannelPropertyID == cp.ChannelPropertyID && !productTypeIDs.Contains(linkedRooms[i].ProductTypeID))
                    {
                        productTypeIDs.Add(linkedRooms[i].ProductTypeID);
                    }
                }

                // Called with the distinct product types of this property's rooms, before any
                // split is saved.
                LANREVO.RoomSetup.getProductTypeRates(cp.ChannelID, cp.VenueID, productTypeIDs);

                List<int> completedProductTypeIDs = new List<int>();

                for (int i = 0; i < linkedRooms.Count; i++)
                {
                    // Each product type is split only once, even when several rooms share it.
                    if (linkedRooms[i].ChannelPropertyID == pChannelPropertyID && !completedProductTypeIDs.Contains(linkedRooms[i].ProductTypeID))
                    {
                        // First create ChannelProperty for link to each room
                        for (int j = 0; j < unlinkedRoomTypes.Length; j++)
                        {
                            // Get corresponding  Room Type from unlinked room types (as based on ProductTypeID)
                            if (unlinkedRoomTypes[j].ProductTypeID == linkedRooms[i].ProductTypeID)
                            {
                                // Save new ChannelProperty linked to individual room type (product id)
                                cp.ChannelPropertyID = -1;
                                // Setting the id to -1 before Save makes cp describe a new record.
                                // The code after Save uses cp.ChannelPropertyID as the new
                                // property's id.
                                cp.PropertyName = unlinkedRoomTypes[j].AirBNBName;

                                if (!cp.Save())
                                {
                                    return false;
                                }

                                // Change ChannelPropertyID on relevant room type linked to ProductType
                                if (!SdlRoom.UpdateRoomChannelPropertyID(cp.VenueID, cp.ChannelID, cp.ChannelPropertyID, linkedRooms[i].ProductTypeID))
                                {
                                    return false;
                                }

                                // Save rates to the new ChannelProperty
                                if (!ListIsNullOrEmpty(cp.Rates))
                                {
                                    RoomSetup roomSetup = new RoomSetup();
                                    roomSetup.Rates = new List<RoomSetup.Rate>();
                                    roomSetup.VenueID = cp.VenueID;
                                    roomSetup.ChannelID = cp.ChannelID;
                                    roomSetup.ProductTypeID = linkedRooms[i].ProductTypeID;

                                    for (int k = 0; k < cp.Rates.Count; k++)
                                    {
                                        // Only rates of this product type are linked to the new
                                        // property and gathered for the room-setup save.
                                        if (cp.Rates[k].ProductTypeID == linkedRooms[i].ProductTypeID)
                                        {
                                            // 1. Save new VenueChannel record, to link room rate to channel
                                            SdlVenueChannel.LinkRateToChannel(cp.VenueID, cp.ChannelID, cp.ChannelPropertyID, cp.Rates[k].RateName, cp.Rates[k].RateNameID);

                                            roomSetup.Rates.Add(new RoomSetup.Rate()
                                            {
                                                ProductTypeID = linkedRooms[i].ProductTypeID,
                                                RateCode = cp.Rates[k].RateCode,
                                                RateNameID = cp.Rates[k].RateNameID
                                            });
                                        }
                                    }

                                    // 2. Save new records in the SxAvailConfig
                                    if (!ListIsNullOrEmpty(roomSetup.Rates))
                                    {
                                        LANREVO.RoomSetup.saveRoomSetupRates(roomSetup);
                                    }
                                }

                                // Save gallery images to the new ChannelProperty
                                List<SdlImage.ImageStruct> images = SdlImage.LoadGalleryImages1(cp.VenueID, pChannelPropertyID);
                                // Images are read by the original pChannelPropertyID on every
                                // pass, not from the previous split.
                                if (!ListIsNullOrEmpty(images))
                                {
                                    for (int l = 0; l < images.Count; l++)
                                    {
                                        SdlImage.SaveGalleryImage(new SdlImage.ImageStruct()
                                        {
                                            TagID = images[l].TagID,
                                            Tag2ID = images[l].Tag2ID,
                                            VenueID = images[l].VenueID,
                                            Amenity = images[l].Amenity,
                                            Caption = images[l].Caption,
                                            Image = images[l].Image,
                                            IsMain = images[l].IsMain
                                        }, cp.ChannelPropertyID); // Save all gallery images to each split ChannelProperty
                                    }
                                }
                               
                                // Save fee policies to the new ChannelProperty
                                List<SdlFeePolicies> feePolicies = SdlFeePolicies.loadAll(cp.VenueID, pChannelPropertyID);
                                // Fee policies are loaded by the original id on every pass, then
                                // given the new id and saved.
                                if(!ListIsNullOrEmpty(feePolicies))
                                {
                                    for(int m=0;m<feePolicies.Count;m++)
                                    {
                                        feePolicies[m].ChannelPropertyID = cp.ChannelPropertyID;
                                        feePolicies[m].save();
                                    }
                                }

                                // Save room type bed setups to the new ChannelProperty
                                if(!ListIsNullOrEmpty(unlinkedRoomTypes[j].BedSetups))
                                {
                                    SdlRoomType.SaveRoomTypeBedSetups(unlinkedRoomTypes[j].BedSetups, // Room Type SdlRoomType.RoomTypeBedSetup List
                                                                        unlinkedRoomTypes[j].VenueID, // Room Type VenueID
                                                                        cp.ChannelPropertyID,  // ChannelProperty ChannelPropertyID
                                                                        unlinkedRoomTypes[j].ProductTypeID); // Room Type ProductTypeID
                                }

                                // Only the first room type with this ProductTypeID is used.
                                break;
                            }
                        }

                        // Recorded even when no room type matched, so that type is not retried for
                        // later rooms.
                        completedProductTypeIDs.Add(linkedRooms[i].ProductTypeID);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into false, leaving earlier splits in place.
                SdlDB.WriteLog(ex, -1, LogType.System);
            }

            return false;
        }
    }
}
