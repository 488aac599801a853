/*
 * Gathers what the booking page for one channel, and optionally one venue, needs: venue and
 * channel details, room types, colours and font, specials, and whether agent login is offered. The
 * constructor loads all of this once from a ParamsStruct, with loadBookingEngineData filling the
 * public properties in a fixed order. The static helpers check authorisation, look up the channel
 * link and filter specials for callers that need them separately.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;

namespace LANREVO
{
    public class BookingEngineClass
    {
        /// <summary>
        /// Nothing is loaded, and Params stays default, unless ChannelID is positive. The result of
        /// loadBookingEngineData is not checked, so after a failure the properties set before the
        /// error keep their values and the rest stay at defaults.
        /// </summary>
        public BookingEngineClass(ParamsStruct pParams)
        {
            if (pParams.ChannelID > 0)
            {
                Params = pParams;

                loadBookingEngineData(pParams);
            }
        }

        public ParamsStruct Params { get; set; }

        public int VenueID { get; set; }

        public int ChannelID { get; set; }

        public string AuthorisedMessage { get; set; }

        public bool ShowMultipleVenues { get; set; }

        /// <summary>
        /// Loaded for the channel; its first entry supplies VenueID when no venue was given.
        /// </summary>
        public List<SdlVenues.VenueDetails> VenuesInChannel { get; set; }

        public SdlVenue.MinimumVenueDetails VenueDetails { get; set; }

        public VenueChannelInfo ChannelDetails { get; set; }

        public SdlRoomType[] RoomTypes { get; set; }
        ///<summary>If this is true, additional availability days will be extracted</summary>
        public bool ShowAvailability { get; set; }

        public BookingEngineStyle BookingEngineStyles { get; set; }

        public List<SdlChannelVenueSpecial> AllSpecials { get; set; }

        public bool HasAgentLogin { get; set; }

        /// <summary>
        /// A positive venue id decides the result through that venue alone. Otherwise a positive
        /// channel id must be authorised and must also allow multiple venues. When neither id is
        /// positive, the check passes.
        /// </summary>
        public static bool CheckAuthorisation(int pVenueID, int pChannelID)
        {
            string lError = "";
            if (pVenueID > 0)
            {
                if (!SdlVenues.IsAuthorised(pVenueID, pChannelID))
                {
                    string lName = SdlVenues.getName(pVenueID);

                    lError = (string.IsNullOrEmpty(lName) ? "Venue" : lName) + " is not authorized to use online reservations.";

                    return false;
                }
            }
            else if (pChannelID > 0)
            {
                if (!SdlVenues.IsAuthorised(-1, pChannelID) || !SdlChannels.ShowMultipleVenues(pChannelID))
                {
                    string lName = SdlChannels.GetName(pChannelID);

                    lError = (string.IsNullOrEmpty(lError) ? "Channel" : lError) + " is not authorized to use online reservations.";
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Order matters: VenueID must be settled first, because styles, venue details, channel
        /// details, room types, availability, specials and agent login are all keyed on it. Any
        /// exception is logged twice, as a context line and as the exception itself, and the method
        /// returns false.
        /// </summary>
        private bool loadBookingEngineData(ParamsStruct pParams)
        {
            try
            {
                VenueID = pParams.VenueID;
                ChannelID = pParams.ChannelID;

                ShowMultipleVenues = SdlChannels.ShowMultipleVenues(ChannelID);

                VenuesInChannel = SdlVenues.LoadAllNamesAndIDs(ChannelID);

                // When no venue is given, it falls back to the first venue of the channel. For
                // example, VenueID 0 with venues [12, 15] becomes 12; with an empty channel list
                // it stays zero or negative.
                if (VenueID <= 0 && VenuesInChannel.Count > 0)
                {
                    VenueID = VenuesInChannel[0].VenueID;
                }

                // FromColours borrows the styling of another venue or channel; each From id is
                // used only when positive, and otherwise the current id stands in.
                if (pParams.FromColours)
                {
                    BookingEngineStyles = getBookingEngineStyles(pParams.FromVenueID > 0 ? pParams.FromVenueID : VenueID,
                        pParams.FromChannelID > 0 ? pParams.FromChannelID : ChannelID);
                }
                else
                {
                    BookingEngineStyles = getBookingEngineStyles(VenueID, ChannelID);
                }
                VenueDetails =
                    SdlVenue.loadMinimumData(VenueID, SdlDB.newConnection());

                ChannelDetails = GetChannelDetails(VenueID, ChannelID);

                RoomTypes = SdlRoomType.LoadAllWithoutRoomCodes(VenueID, ChannelID, pParams.RoomType, false);

                // The request flag can turn extra availability on; the venue setting is consulted
                // only when the flag is off, so the flag can never turn it off.
                ShowAvailability = pParams.ShowAddAvail;
                if (!ShowAvailability)
                {
                    //If availability was not requested in the url, check if the venue wants the availability shown
                    ShowAvailability = SdlVenues.ShowExtraAvailability(VenueID, ChannelID);
                }

                // Specials run from today with no upper bound.
                AllSpecials = SdlChannelVenueSpecial.GetListOfSpecials(ChannelID, VenueID, DateTime.Today,
                    DateTime.MaxValue);

                // A multi-venue channel counts accounts across the whole channel (venue -1);
                // otherwise only the single venue's accounts are counted (channel -1).
                if (ShowMultipleVenues)
                {
                    HasAgentLogin = SdlAccount.CountAccounts(-1, ChannelID) > 0;
                }
                else
                {
                    HasAgentLogin = SdlAccount.CountAccounts(VenueID, -1) > 0;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Error occurred as stated for " + pParams.ChannelID, pParams.VenueID, SdlDB.LogType.BookingEngine, false);
                SdlDB.WriteLog(ex, pParams.VenueID, SdlDB.LogType.BookingEngine);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts each stored Color to an HTML colour string with ColorTranslator.ToHtml, which
        /// gives a known colour name or #RRGGBB. The colours come from the given ids, but the font
        /// is read for this instance's VenueID and ChannelID.
        /// </summary>
        private BookingEngineStyle getBookingEngineStyles(int pVenueID, int pChannelID)
        {
            SdlVenues.WebsiteColours lWebsiteColours = SdlVenues.GetWebsiteColours(pVenueID, pChannelID);

            WebsiteHtmlColours lWebsiteHtmlColours;

            lWebsiteHtmlColours.PanelColor = ColorTranslator.ToHtml(lWebsiteColours.PanelColor);
            lWebsiteHtmlColours.PanelFontColor = ColorTranslator.ToHtml(lWebsiteColours.PanelFontColor);

            lWebsiteHtmlColours.PanelBodyColor = ColorTranslator.ToHtml(lWebsiteColours.PanelBodyColor);
            lWebsiteHtmlColours.PanelBodyFontColor = ColorTranslator.ToHtml(lWebsiteColours.PanelBodyFontColor);

            lWebsiteHtmlColours.BackgroundColor = ColorTranslator.ToHtml(lWebsiteColours.BackgroundColor);

            lWebsiteHtmlColours.GridHeaderColor = ColorTranslator.ToHtml(lWebsiteColours.GridHeaderColor);
            lWebsiteHtmlColours.GridHeaderFontColor = ColorTranslator.ToHtml(lWebsiteColours.GridHeaderFontColor);

            lWebsiteHtmlColours.ButtonBackgroundColor = ColorTranslator.ToHtml(lWebsiteColours.ButtonBackgroundColor);
            lWebsiteHtmlColours.ButtonFontColor = ColorTranslator.ToHtml(lWebsiteColours.ButtonFontColor);

            lWebsiteHtmlColours.ButtonHoverBackgroundColor =
                ColorTranslator.ToHtml(lWebsiteColours.ButtonHoverBackgroundColor);
            lWebsiteHtmlColours.ButtonHoverFontColor = ColorTranslator.ToHtml(lWebsiteColours.ButtonHoverFontColor);

            lWebsiteHtmlColours.CalendarSoldColour = ColorTranslator.ToHtml(lWebsiteColours.CalendarSoldColour);
            lWebsiteHtmlColours.CalendarCurrentDateColour =
                ColorTranslator.ToHtml(lWebsiteColours.CalendarCurrentDateColour);
            lWebsiteHtmlColours.CalendarSpecialsColour = ColorTranslator.ToHtml(lWebsiteColours.CalendarSpecialsColour);

            string lFont = SdlVenues.GetWebsiteFont(VenueID, ChannelID);

            return new BookingEngineStyle
            {
                Font = lFont,
                ColourStyles = lWebsiteHtmlColours,
            };
        }

        public struct BookingEngineStyle
        {
            public WebsiteHtmlColours ColourStyles;
            public string Font;
        }

        /// <summary>
        /// FromVenueID and FromChannelID matter only when FromColours is set. RoomType is passed to
        /// the room type load, and ShowAddAvail forces extra availability on.
        /// </summary>
        public struct ParamsStruct
        {
            public int VenueID;

            public int ChannelID;

            public string FaceBookID;

            public int FromVenueID;

            public int FromChannelID;

            public bool FromColours;

            public string RoomType;

            public int Day;

            public int Month;

            public int Year;

            public int Nights;

            public bool ShowAddAvail;

            public bool ShowVenueDetails;

            public string ResponseUrl;
        }

        public struct WebsiteHtmlColours
        {
            public string PanelColor;
            public string PanelFontColor;

            public string PanelBodyColor;
            public string PanelBodyFontColor;

            public string BackgroundColor;

            public string GridHeaderColor;
            public string GridHeaderFontColor;

            public string ButtonBackgroundColor;
            public string ButtonFontColor;

            public string ButtonHoverBackgroundColor;
            public string ButtonHoverFontColor;

            public string CalendarSoldColour;
            public string CalendarSpecialsColour;
            public string CalendarCurrentDateColour;
        }

        /// <summary>
        /// Scans the cached channel list for a channel that is a website channel of its own with
        /// the given id, and returns the first one whose venue link loads. If the cache is null, or
        /// nothing matches or loads, a new empty VenueChannelInfo is returned rather than null.
        /// </summary>
        public static VenueChannelInfo GetChannelDetails(int pVenueID, int pChannelID)
        {
            VenueChannelInfo lChannelInfo = new VenueChannelInfo();
            if (SdlChannels.mChannels != null)
            {
                foreach (SdlChannel lChannel in SdlChannels.mChannels)
                {
                    if (lChannel.OwnWebsiteChannel && lChannel.ChannelID == pChannelID)
                    {
                        SdlVenueChannel lVenueChannel = new SdlVenueChannel();
                        if (lVenueChannel.load(lChannel.ChannelID, pVenueID))
                        {
                            lChannelInfo = new VenueChannelInfo
                            {
                                mVenueChannel = lVenueChannel
                            };
                            break;
                        }
                    }
                }
            }
            return lChannelInfo;
        }

        /// <summary>
        /// Any special with a voucher has it replaced by "true", so callers learn that a voucher
        /// exists without seeing the code. Specials with a null or empty voucher pass through
        /// unchanged.
        /// </summary>
        public static List<SdlChannelVenueSpecial> GetActiveSpecials(int pVenueID, int pChannelID, DateTime pStartDate, DateTime pEndDate)
        {
            List<SdlChannelVenueSpecial> lList = SdlChannelVenueSpecial.GetListOfSpecials(pChannelID, pVenueID, pStartDate, pEndDate);
            for (int i = 0; i < lList.Count; i++)
            {
                if (!string.IsNullOrEmpty(lList[i].Voucher))
                {
                    lList[i].Voucher = "true";
                }
            }
            return lList;
        }

        /// <summary>
        /// Keeps only specials whose voucher equals pVoucher exactly, using an ordinal,
        /// case-sensitive comparison. A null or empty pVoucher never matches, so it returns an
        /// empty list.
        /// </summary>
        public static List<SdlChannelVenueSpecial> GetActiveVoucherSpecials(string pVoucher, int pVenueID, int pChannelID, DateTime pStartDate, DateTime pEndDate)
        {
            List<SdlChannelVenueSpecial> lReturn = new List<SdlChannelVenueSpecial>();
            List<SdlChannelVenueSpecial> lList = SdlChannelVenueSpecial.GetListOfSpecials(pChannelID, pVenueID, pStartDate, pEndDate);
            for (int i = 0; i < lList.Count; i++)
            {
                if (!string.IsNullOrEmpty(lList[i].Voucher) && lList[i].Voucher == pVoucher)
                {
                    lReturn.Add(lList[i]);
                }
            }
            return lReturn;
        }
    }
}
