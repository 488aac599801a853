/*
 * Stores, loads and applies booking rules (closed, closed on arrival or departure, minimum and
 * maximum stay, minimum and maximum advance) for a venue, channel, product type and date range in
 * the SdRateRules table. Every query goes through load, which turns rows into Rule structs, and
 * every write of a whole rule goes through an instance's SaveRateRule and save, so a Rule must be
 * turned into a RateRule with ConvertRule before it can be saved. DeactivateOldRules and the
 * DeleteRateRule overloads clear IsActive instead of removing rows. The bundling methods cut a
 * date range into contiguous segments, each carrying the flags and stay limits of the rules that
 * cover it. PassesRateRules and PassesRateRule check a stay against those results. The remaining
 * static helpers supply per-channel credentials, booking horizons, a signature hash, echo tokens
 * and timestamps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace LANREVO
{
    /// <summary>
    /// An instance holds one rule while it is being saved, and its Value is an object that save
    /// converts to an int. The static members do the querying, bundling and checking, and they
    /// share the default failure message.
    /// </summary>
    [Serializable]
    public class RateRule
    {
        /// <summary>
        /// - Indicator for Closed Rules
        /// </summary>
        public enum ClosedRule
        {
            /// <summary>
            /// These values match how setRuleMessage reads RuleValue for the closed-type rules,
            /// where only a value of exactly 1 sets the flag.
            /// </summary>
            closed  = 1,
            Open    = 0
        }

        /// <summary>
        /// Holds one SdRateRules row in the shape load reads it. Because this is a struct, a list
        /// element read into a variable is a copy. Code that changes a rule, such as
        /// PassesRateRules and bundleClosedRateRules, must write the changed copy back by index.
        /// </summary>
        [Serializable]
        public struct Rule
        {
            /// <summary>
            /// - Rate Rule ID
            /// </summary>
            public int RateRuleID;

            /// <summary>
            /// - Product Type ID
            /// </summary>
            public int ProductTypeID;

            /// <summary>
            /// - Venue ID
            /// </summary>
            public int VenueID;

            /// <summary>
            /// - Channel ID
            /// </summary>
            public int ChannelID;

            /// <summary>
            /// - Value for the Rule Type
            /// </summary>
            public int RuleValue;

            /// <summary>
            /// - Rule Start Date
            /// </summary>
            public DateTime FromDate;

            /// <summary>
            /// - Rule End Date
            /// </summary>
            public DateTime ToDate;

            /// <summary>
            /// - Rule Type
            /// </summary>
            public int RuleType;

            /// <summary>
            /// - Updated ? true : false
            /// </summary>
            public bool Updated;

            /// <summary>
            /// - Rate Name ID for Public rate
            /// </summary>
            public int PublicRateID;

            /// <summary>
            /// - Rate Name ID for Corporate rate
            /// </summary>
            public int CompanyRateID;

            /// <summary>
            /// - Date Created
            /// </summary>
            public DateTime DateCreated;

            /// <summary>
            /// - Offset Type (Advance Rules) 
            ///     <para>D - Day(s) </para>
            ///     <para>M - Month / S </para>
            ///     <para>Y - Year / s </para>
            /// </summary>
            public string OffsetType;

            /// <summary>
            /// Filled by load from the IsActive column. Rows that DeleteRateRule and
            /// DeactivateOldRules switch off stay in the table with this flag cleared.
            /// </summary>
            public bool IsActive;

            /// <summary>
            /// load does not select this column, so Rules it returns keep the default value here.
            /// setWebUpdated is what writes the column.
            /// </summary>
            public DateTime DateUpdated;

            /// <summary>
            /// - Auto generated RateRuleGuid
            /// </summary>
            public Guid Guid;
        }

        /// <summary>
        /// Credentials and endpoint returned by GetIntegratorCodes. Any field that a channel's case
        /// does not set stays null.
        /// </summary>
        public struct IntegratorCodes
        {
            public string UserName;
            public string Password;
            public string URL;
        }

        /// <summary>
        /// - Default Rate Rule message for no rule
        /// </summary>
        private static string mDefaultRateRuleMessage = "Rate Rule requirements not met !";

        /// <summary>
        /// - Venue ID 
        /// </summary>
        public int VenueID { get; set; }

        /// <summary>
        /// - Channel ID
        /// </summary>
        public int ChannelID { get; set; }

        /// <summary>
        /// - Rule Type.
        /// </summary>
        public SdlDB.RateRuleType Type { get; set; }

        /// <summary>
        /// - Rule Start Date.
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary>
        /// - Rule End Date.
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// - ProductTypeID. If 0 then applied to all ProductTypes
        /// </summary>
        public int ProductTypeID { get; set; }

        /// <summary>
        /// - Value for rule.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// - Public Rate RateName ID. If 0 then part of all Public Rates.
        /// </summary>
        public int PublicRateID { get; set; }

        /// <summary>
        /// - Company/Corporate Rate RateName ID. If 0 then part of all Company Rates.
        /// </summary>
        public int CompanyRateID { get; set; }

        /// <summary>
        /// - RateRuleID.
        /// </summary>
        public int RateRuleID { get; set; }

        /// <summary>
        /// - Enums (D - Days, M - Months, Y - Years)
        /// </summary>
        public string OffsetType { get; set; }

        /// <summary>
        /// - Is this rate Active ? true : falses
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// - Whether or not the rate was updated on the website. true | false
        /// </summary>
        public bool Updated { get; set; }

        /// <summary>
        /// - Date updated [ DateUpdated ]
        /// </summary>
        public DateTime DateUpdated { get; set; }
        /// <summary>
        /// - Auto generated RateRuleGuid
        /// </summary>
        public Guid Guid { get; set; }

        #region  methods 

        /// <summary>
        /// - Reset Availability based on VenueID. If ProductTypeID &amp; ChannelID is specefied it will add to the queue for the specefied Input
        /// </summary>
        /// <param name="pVenueID">VenueID</param>
        /// <param name="pStartDate">Start Date</param>
        /// <param name="pEndDate">End Date</param>
        /// <param name="pSyncType">SyncType</param>
        /// <param name="pProductTypeID">ProductTypeID</param>
        /// <param name="pChannelID">ChannelID</param>
        public static void ResetAvail(int pVenueID, DateTime pStartDate, DateTime pEndDate, SdlReservation.SyncType pSyncType,
            int pProductTypeID = -1, int pChannelID = -1)
        {
            // The fast path needs both IDs to be positive. A positive product type given with the
            // default channel of -1 falls through, and every room of the venue is processed.
            if (pProductTypeID > 0 && pChannelID > 0)
            {
                SdlReservation.UpdateAvail(pStartDate, pEndDate, SdlRoom.getProductID(pProductTypeID, pVenueID, pChannelID), pVenueID, pSyncType);
                return;
            }

            // The channel is passed on unchanged, so a channel of -1 reaches LoadAll as -1.
            SdlRoom[] lRooms = SdlRoom.LoadAll(pVenueID, pChannelID, true);
            System.Collections.ArrayList lProductTypeIDs = new System.Collections.ArrayList();
            
            // With no rooms loaded, nothing is queued.
            if (lRooms == null) { return; }

            foreach (SdlRoom lRoom in lRooms)
            {
                // Only the first room met for each product type queues an update, using that
                // room's ProductID. For example, three rooms of type 4 and one of type 6 give two
                // UpdateAvail calls.
                if (!lProductTypeIDs.Contains(lRoom.ProductTypeID))
                {
                    SdlReservation.UpdateAvail(pStartDate, pEndDate, lRoom.ProductID, pVenueID, pSyncType);
                    lProductTypeIDs.Add(lRoom.ProductTypeID);
                }
            }
        }

        /// <summary>
        /// - Create Open Rule
        /// </summary>
        /// <param name="pVenueID">VenueID</param>
        /// <param name="pStartDate">Start Date</param>
        /// <param name="pEndDate">End Date</param>
        /// <param name="pProductTypeID">ProductTypeID</param>
        /// <param name="pChannelID">ChannelID</param>
        /// <returns>An Open Rule</returns>
        public static Rule CreateOpenRule(int pVenueID, DateTime pStartDate, DateTime pEndDate,
            int pProductTypeID, int pChannelID)
        {
            // Returns a placeholder rule with type 0 and value 0. The fields that are not listed
            // keep their defaults, so RateRuleID is 0, IsActive is false and Guid is empty.
            // getRateRuleClosed and bundleClosedRateRules use it so that a date range never ends
            // up with no rule at all.
            return new Rule
            {
                ChannelID = pChannelID,
                VenueID = pVenueID,
                ProductTypeID = pProductTypeID,
                RuleType = 0,
                RuleValue = 0,
                FromDate = pStartDate,
                ToDate = pEndDate
            };
        }
        
        /// <summary>
        /// - Checks if the given <paramref name="Integrator"/> has the minimum information required to make an Availability request.
        /// </summary>
        /// <param name="Integrator">Integrator to validate for</param>
        /// <param name="pVenueCodes">VenueCodes</param>
        /// <param name="pVenueID">VenueID</param>
        /// <returns>true if the right variables are set.</returns>
        private static bool ConfigValid(SdlDB.ChannelID Integrator, ref SdlVenues.VenueCodes pVenueCodes, int pVenueID)
        {
            // Loads the venue's codes only for the five channels with a case here. For any other
            // channel, pVenueCodes stays as the caller passed it in.
            switch (Integrator)
            {
                case SdlDB.ChannelID.BookingCom:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.BookingCom);
                    break;
                case SdlDB.ChannelID.Expedia:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.Expedia);
                    break;
                case SdlDB.ChannelID.eRes:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.eRes);
                    break;
                case SdlDB.ChannelID.Agoda:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.Agoda);
                    break;
                case SdlDB.ChannelID.JalvaNix:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.JalvaNix);
                    break;
            }

            // These three channels count as configured without any check of the credentials.
            switch (Integrator)
            {
                case SdlDB.ChannelID.JalvaNix:
                case SdlDB.ChannelID.NBridge:
                case SdlDB.ChannelID.Agoda:
                    return true;
            }

            // Every other channel needs both a non-empty user name and a non-empty password in the
            // venue codes.
            if (!string.IsNullOrEmpty(pVenueCodes.UserName) && !string.IsNullOrEmpty(pVenueCodes.Password))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// - Get Rate Rule Message
        /// </summary>
        /// <returns>a printable message that indicates the Date Range of the rule</returns>
        public override string ToString()
        {
            // Formats a line such as "Minimum Length of Stay from 3 March ..." with the day
            // unpadded. The rule's Value is not part of the text. For a type that GetRuleTypeText
            // does not list, the line begins with " from".
            return GetRuleTypeText(Type) + @" from " + FromDate.ToString("d MMMM yyyy") + @" to " + ToDate.ToString("d MMMM yyyy") + "."; 
        }

        /// <summary>
        /// - Get the text for the specefied rule type
        /// </summary>
        /// <param name="Type">Rule Type: <see cref="SdlDB.RateRuleType"/></param>
        /// <returns></returns>
        private string GetRuleTypeText(SdlDB.RateRuleType Type)
        {
            string lRuleText = "";

            // Rule types without a case here, including any added later, return the empty text.
            switch (Type)
            {
                case SdlDB.RateRuleType.Closed:
                    lRuleText = "Close Room";
                    break;
                case SdlDB.RateRuleType.MinimumStay:
                    lRuleText = "Minimum Length of Stay";
                    break;
                case SdlDB.RateRuleType.MaximumStay:
                    lRuleText = "Maximum Length of Stay";
                    break;
                case SdlDB.RateRuleType.ClosedOnArrival:
                    lRuleText = "Closed on Arrival";
                    break;
                case SdlDB.RateRuleType.ClosedOnDeparture:
                    lRuleText = "Closed on Departure";
                    break;
                case SdlDB.RateRuleType.MinAdvance:
                    lRuleText = "Minimum Advance";
                    break;
                case SdlDB.RateRuleType.MaxAdvance:
                    lRuleText = "Maximum Advance";
                    break;
            }

            return lRuleText;
        }

        /// <summary>
        /// - Get Integrator Codes
        /// </summary>
        /// <param name="Integrator">Channel ID</param>
        /// <param name="pIsDebug">IsDebug Mode</param>
        /// <returns>an Integrator Code for the given <paramref name="Integrator"/>.</returns>
        public static IntegratorCodes GetIntegratorCodes(SdlDB.ChannelID Integrator, bool pIsDebug)
        {
            // Passes -1 so the three-argument overload receives no venue.
            return GetIntegratorCodes(Integrator, pIsDebug, -1);
        }

        /// <summary>
        /// - Get Integrator Codes (based on debug)
        /// </summary>
        /// <param name="Integrator">Channel ID</param>
        /// <param name="pVenueID">VenueID</param>
        /// <returns>an Integrator Code for the given <paramref name="Integrator"/>.</returns>
        public static IntegratorCodes GetIntegratorCodes(SdlDB.ChannelID Integrator, int pVenueID = -1)
        {
            // With only a channel, this overload is chosen and the mode comes from
            // SdlDB.IsLordaliaPC().
            return GetIntegratorCodes(Integrator, SdlDB.IsLordaliaPC(), pVenueID);
        }

        /// <summary>
        /// - Get Integrator Codes
        /// </summary>
        /// <param name="Integrator">Channel ID</param>
        /// <param name="pIsDebug">IsDebug Mode</param>
        /// <param name="pVenueID">VenueID</param>
        /// <returns>an Integrator Code for the given <paramref name="Integrator"/>.</returns>
        public static IntegratorCodes GetIntegratorCodes(SdlDB.ChannelID Integrator, bool pIsDebug, int pVenueID)
        {
            IntegratorCodes lStruct = new IntegratorCodes();
            // A channel without a case returns the struct with null fields. Only some cases fill
            // URL, so callers must not assume it is set.
            switch (Integrator)
            {
                case SdlDB.ChannelID.JalvaNix:
                    // The debug flag picks between the test and live credential pairs. Both
                    // branches set the same URL.
                    if (pIsDebug) // Test
                    {
                        lStruct.Password = "JALVANIX_TEST_PASSWORD";
                        lStruct.UserName = "JALVANIX_TEST_USERNAME";
                        lStruct.URL = "https://cmtpi.jalvanix.com/pmsxchangev2/services/LORDALIA";
                    }
                    else // Live 
                    {
                        lStruct.Password = "JALVANIX_LIVE_PASSWORD";
                        lStruct.UserName = "JALVANIX_LIVE_USERNAME";
                        lStruct.URL = "https://cmtpi.jalvanix.com/pmsxchangev2/services/LORDALIA";
                    }
                    break;
                case SdlDB.ChannelID.BookingCom:
                    lStruct.Password = "BOOKINGCOM_PASSWORD";
                    lStruct.UserName = "BOOKINGCOM_USERNAME";
                    break;
                // This channel gets a password and an empty user name, with no URL.
                case SdlDB.ChannelID.HostelWorld:
                    lStruct.Password = "HOSTELWORLD_PASSWORD"; 
                    lStruct.UserName = "";
                    break;
                case SdlDB.ChannelID.MyAllocator:
                    lStruct.Password = "MYALLOCATOR_PASSWORD";
                    lStruct.UserName = "MYALLOCATOR_USERNAME";
                    lStruct.URL = "https://api.myallocator.com/pms/v201804/json/ARIUpdate";
                    break;
                case SdlDB.ChannelID.AirBNB:
                    if (pIsDebug)
                    {
                        lStruct.Password = "AIRBNB_TEST_CLIENT_SECRET";
                        lStruct.UserName = "AIRBNB_TEST_CLIENT_ID";
                    }
                    else
                    {
                        lStruct.Password = "AIRBNB_LIVE_CLIENT_SECRET";
                        lStruct.UserName = "AIRBNB_LIVE_CLIENT_ID";
                    }
                    break;
 
            }

            return lStruct;
        }

        /// <summary>
        /// - Get Integrator URL
        /// </summary>
        /// <param name="pIntegrator">Integrator</param>
        /// <returns>URL for the given Integrator</returns>
        private string GetIntegratorURL(SdlDB.ChannelID pIntegrator)
        {
            string mIntegratorURL = "";
            // Channels without a case return an empty string. The last two cases look the URL up
            // for this instance's VenueID rather than taking it as a parameter.
            switch(pIntegrator)
            {
                case  SdlDB.ChannelID.BookingCom:
                    mIntegratorURL = "https://supply-xml.booking.com/hotels/xml/availability";
                    break;
                case SdlDB.ChannelID.Expedia:
                    mIntegratorURL = "https://services.expediapartnercentral.com/eqc/ar";
                    break ;
                case SdlDB.ChannelID.JalvaNix:
                    // JalvaNix and Agoda URLs depend on the venue, so this instance's VenueID
                    // must be set.
                    mIntegratorURL = SdlVenues.getJalvaNixServiceURL(this.VenueID);
                    break;
                case SdlDB.ChannelID.Agoda:
                    mIntegratorURL = SdlVenues.GetServiceURL(this.VenueID, SdlReservation.SyncType.Agoda);
                    break;
            }

            return mIntegratorURL;
        }

        /// <summary>
        /// - Get Max Days
        /// </summary>
        /// Max Days based on Channel 
        ///  293 - Bookings 445 *** 
        ///  549 - Hostel World 365+360=725 (1yr +360days) **
        ///  545 - Hotels.com 18M = (365 x 1) + (30.416667 x 6) = 614  +5 = 625 ***
        ///  84  - Hostel Bookers 16M = (365 x 1) + (30.416667 x 4) = 610 +5 = 615 ***
        ///  12  - Expedia 2Y *** 
        ///  157 - Laterooms 1Y *** 
        ///  512 - Trivago 3Y or the last month of the rates ***
        ///  11  - ebookers 1Y ***
        ///  156 - LateRooms Wholesale 5Y ***
        ///  492 - LateRooms HotelBeds 2Y ***
        ///  52  - HostelWorld Wholesale 745?
        ///  42  - Bed And Breakfast.com 2Y ***
        ///  493 - Partner Hotel 3Y ***
        ///  
        /// <returns>Max Days based on ChannelID</returns>
        public static int getMaxDays(int pChannelID)
        {
            // Passing -1 for the venue and product type makes getMaxDaysFromRates return 0. The
            // channel that would use rate data therefore always falls back to its three-year
            // horizon.
            return getMaxDays(pChannelID, -1, -1);
        }

        /// <summary>
        /// - Get Max Days
        /// </summary>
        /// Max Days based on Channel 
        ///  293 - Bookings 445 *** 
        ///  549 - Hostel World 365+360=725 (1yr +360days) **
        ///  545 - Hotels.com 18M = (365 x 1) + (30.416667 x 6) = 614  +5 = 625 ***
        ///  84  - Hostel Bookers 16M = (365 x 1) + (30.416667 x 4) = 610 +5 = 615 ***
        ///  12  - Expedia 2Y *** 
        ///  157 - Laterooms 1Y *** 
        ///  512 - Trivago 3Y or the last month of the rates ***
        ///  11  - ebookers 1Y ***
        ///  156 - LateRooms Wholesale 5Y ***
        ///  492 - LateRooms HotelBeds 2Y ***
        ///  52  - HostelWorld Wholesale 745?
        ///  42  - Bed And Breakfast.com 2Y ***
        ///  493 - Partner Hotel 3Y ***
        ///  
        /// <returns>Max Days based on ChannelID</returns>
        public static int getMaxDays(int pChannelID, int pVenueID, int pProductTypeID)
        {
            int lMaxDaysFromRates;
            // Most cases return the whole days from now to now plus a period less five days. Days
            // truncates, and DateTime.Now is read a second time, so the result can be one below
            // the whole-day difference. For example, one year can give 359 instead of 360, or 360
            // across a leap day.
            switch (pChannelID)
            {
                // These three channels return fixed day counts that do not depend on the current
                // date.
                case (int)SdlDB.ChannelID.Agoda:
                    return 445;
                case (int)SdlDB.ChannelID.Su: 
                    return 725;
                case (int)SdlDB.ChannelID.AirBNB:
                    DateTime lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddMonths(18);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.BookingCom:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddMonths(16);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.eRes:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(2);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.Expedia:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(1);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.HostelWorld:
                    // For this channel, the horizon comes from the last month that has rates for
                    // the venue, product type and channel. A result of 0 or less means no usable
                    // rate data.
                    lMaxDaysFromRates = getMaxDaysFromRates(pVenueID, pChannelID, pProductTypeID);
                    if (lMaxDaysFromRates > 0)
                    {
                        lLocalDateTime = DateTime.Now;
                        lLocalDateTime = lLocalDateTime.AddYears(3);
                        // The rate-based horizon is used only when it fits inside the three-year
                        // cap. For example, a horizon of 400 days from the rates is returned as it
                        // is, while 1200 days is replaced by the cap of about 1090.
                        if ((lLocalDateTime.AddDays(-5) - DateTime.Now).Days >= lMaxDaysFromRates)
                        {
                            return lMaxDaysFromRates;
                        }
                    }
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(3);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.In1:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(1);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.NBridge:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(5);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.MyAllocator:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(2);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.JalvaNix:
                    return 745;
                case (int)SdlDB.ChannelID.Staah:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(2);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.Sabre:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(3);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.WebHotelier:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(3);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
                // Channels without a case get a one-year horizon less five days.
                default:
                    lLocalDateTime = DateTime.Now;
                    lLocalDateTime = lLocalDateTime.AddYears(1);
                    return (lLocalDateTime.AddDays(-5) - DateTime.Now).Days;
            }
        }

        /// <summary>
        /// - Get Max days based on the Months in the Rate SetUp
        /// </summary>
        /// <param name="pVenueID">VenueID</param>
        /// <param name="pChannelID">ChannelID</param>
        /// <param name="pProductTypeID">ProductTypeID</param>
        /// <returns>Max days from current date based on the Rate SetUp</returns>
        private static int getMaxDaysFromRates(int pVenueID, int pChannelID, int pProductTypeID)
        {
            // Any non-positive ID returns 0 at once, which getMaxDays reads as no rate data.
            if (pVenueID <= 0 || pProductTypeID <= 0 || pChannelID <= 0)
            {
                return 0;
            }
            try
            {
                StringBuilder lSQL = new StringBuilder();
                // Finds the highest year in SdMonthRates for the venue and product type, counting
                // only rate names linked to the channel in SXRateCodes. It then finds the highest
                // month within that year.
                lSQL.Append("SELECT ");
                lSQL.Append("Max(M1.YearVal)");
                // The subquery looks for the month matching only venue, product type and year. The
                // rate-name and channel filter of the outer query is not applied here.
                lSQL.Append(",(SELECT Max(M2.MonthVal) FROM SdMonthRates M2 WITH (NOLOCK) WHERE M2.YearVal=Max(M1.YearVal) AND M2.VenueID=M1.VenueID AND M2.ProductTypeID=M1.ProductTypeID)");
                lSQL.Append("FROM SdMonthRates M1 WITH (NOLOCK) ");
                // The IDs are added as integer text, and each one is known to be positive from the
                // guard above.
                lSQL.Append("WHERE M1.VenueID=" + pVenueID.ToString() + " AND M1.ProductTypeID=" + pProductTypeID.ToString());
                lSQL.Append(" AND M1.RateNameID IN (SELECT X.RateNameID FROM SXRateCodes X WITH (NOLOCK) WHERE X.VenueID=M1.VenueID AND X.ProductTypeID=M1.ProductTypeID AND X.ChannelID=" + pChannelID.ToString() + ") ");
                lSQL.Append("GROUP BY M1.VenueID,M1.ProductTypeID");
                int lYear = 0,lMonth = 0;
                using (SqlConnection lSqlConn = SdlDB.newConnection())
                {
                    lSqlConn.Open();
                    using (SqlCommand lSqlComm = new SqlCommand(lSQL.ToString(), lSqlConn))
                    {
                        using (SqlDataReader lReader = lSqlComm.ExecuteReader())
                        {
                            // Grouping by venue and product type under a fixed venue and product
                            // type gives at most one row. With no row, year and month stay 0.
                            if (lReader.Read())
                            {
                                // NULL columns become -1. A value outside the Int16 range throws,
                                // which the catch logs, and the method returns 0.
                                lYear = !lReader.IsDBNull(0) ? Convert.ToInt16(lReader[0]) : -1;
                                lMonth = !lReader.IsDBNull(1) ? Convert.ToInt16(lReader[1]) : -1;
                            }
                        }
                    }
                }

                // Both parts must be positive. Otherwise, such as with no data or NULLs, the
                // method returns 0.
                if (lYear > 0 && lMonth > 0)
                {
                    // Measures up to midnight at the start of the month's last day. For month 6
                    // that is day 30 at 00:00, and Days drops any part of a day, so a date in the
                    // past gives 0 or a negative number.
                    TimeSpan lDateDiff = new DateTime(lYear, lMonth, DateTime.DaysInMonth(lYear,lMonth)) - DateTime.Now;
                    return lDateDiff.Days; 
                }
                
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers get 0 and fall back to the channel's
                // cap.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return 0;
        }

        /// <summary>
        /// - Save Rate Rule
        /// </summary>
        /// <returns>True = Success / False = Main Structure Error or Rate Rule DB Error</returns>
        public bool SaveRateRule()
        {
            // Needs a positive venue, channel and product type and a non-null Value. Rules with
            // product type 0 are therefore refused here. The two date tests always pass because
            // DateTime is a value type.
            if (this.VenueID > 0 
                && this.ChannelID > 0
                && this.FromDate != null
                && this.ToDate != null 
                && this.ProductTypeID > 0
                && this.Value != null)
            {
                // save throws, wrapped, on database errors. A false result therefore means only
                // that the checks failed or that no row was affected.
                return save();
            }
            // A failed check is logged against this venue and returns false without touching the
            // database.
            SdlDB.WriteLog("Some Rate Rule fields missing",this.VenueID, SdlDB.LogType.System, false);
            return false;
        }
        
        /// <summary>
        /// - Update the Updated Flag in SdRateRules
        /// </summary>
        /// <param name="pRule">Rule to flag as updated</param>
        /// <returns>true if a row was updated</returns>
        public static bool setWebUpdated(Rule pRule)
        {
            string SQL = "";
            bool lIsSuccess = false;
            // The row is matched by venue, rule ID and channel together, so a rule ID under a
            // different venue or channel updates nothing.
            string lWhere = "VenueID= " + pRule.VenueID.ToString() + " AND RateRuleID =" + pRule.RateRuleID.ToString()
                    + " AND ChannelID=" + pRule.ChannelID.ToString();
            try
            {
                SQL = "UPDATE SdRateRules SET Updated=@Updated" 
                    + " ,DateUpdated=@DateUpdated WHERE " + lWhere;
                using (SqlConnection lConn = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(SQL, lConn))
                    {
                        // Sets Updated to true and stamps DateUpdated with local time. No other
                        // column changes.
                        lCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                        lCmd.Parameters.Add("@DateUpdated", SqlDbType.DateTime).Value = DateTime.Now;
                        lConn.Open();

                        // Returns true only when at least one row matched.
                        lIsSuccess = lCmd.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The error is logged, then thrown again wrapped, so callers see an exception
                // rather than false.
                throw new Exception("Could not load the RateRules", ex);
            }
            return lIsSuccess;
        }

        /// <summary>
        /// - Deactivate the Rate Rules matching the given <paramref name="pRule"/>
        /// </summary>
        /// <param name="pRule">Rule to match</param>
        /// <param name="pIsOwnWebsite">Match the exact dates and rates of the rule</param>
        /// <returns>true if any rule was deactivated</returns>
        public static Boolean DeleteRateRule(Rule pRule, bool pIsOwnWebsite = false)
        {
            string lWhere = string.Empty;
            // The own-website form needs an exact match on type, value, both rate IDs, product
            // type and exact dates. It does not filter on IsActive.
            if (pIsOwnWebsite)
            {
                lWhere = "WHERE ( VenueID = " + pRule.VenueID.ToString() + " AND RuleType = " + pRule.RuleType.ToString()
                    + " AND ChannelID = " + pRule.ChannelID.ToString() + " AND RuleValue = " + pRule.RuleValue.ToString()
                    + " AND FromDate = @StartDate AND ToDate = @EndDate AND PublicRateID = " + pRule.PublicRateID.ToString()
                    + " AND CompanyRateID = " + pRule.CompanyRateID.ToString() +
                    " AND ProductTypeID = " + pRule.ProductTypeID.ToString() + " )";
            }
            else
            {
                // The default form matches active rules lying within the dates, with the same
                // value, public rate and product type. It ignores RuleType and CompanyRateID, so
                // rules of another type that share the value are switched off too.
                lWhere = "WHERE ( VenueID = " + pRule.VenueID.ToString() +
    " AND ChannelID = " + pRule.ChannelID.ToString() + " AND RuleValue = " + pRule.RuleValue.ToString()
    + " AND FromDate >= @StartDate AND ToDate <= @EndDate AND PublicRateID = " + pRule.PublicRateID.ToString() +
    " AND ProductTypeID = " + pRule.ProductTypeID.ToString() +
    " AND IsActive=" + SdlDB.SQLBoolean(true) + " )";
            }

            // The Guid test is joined with OR outside the parentheses. Any row with that Guid is
            // switched off whatever its venue, channel or dates.
            if (pRule.Guid != Guid.Empty)
            {
                lWhere += " OR Guid='" + pRule.Guid.ToString() + "'";
            }
            // The rule's FromDate and ToDate fill @StartDate and @EndDate in the overload below.
            return DeleteRateRule(pRule, pIsOwnWebsite, lWhere);
        }

        /// <summary>
        /// - Deactivate the Rate Rules matching the given where condition
        /// </summary>
        /// <param name="pRule">Rule supplying the start and end dates</param>
        /// <param name="pIsOwnWebsite">Own website rule</param>
        /// <param name="pWhere">Where Condition</param>
        /// <returns>true if any rule was deactivated</returns>
        public static Boolean DeleteRateRule(Rule pRule,bool pIsOwnWebsite, string pWhere)
        {
            Boolean lDeleted = false;

            try
            {
                // The leading space keeps the condition from running into the SET clause.
                pWhere = " " + pWhere;
                using (SqlConnection lConn = SdlDB.newConnection())
                {
                    lConn.Open();
                    String lSQL = string.Empty;

                    // Rows are not removed. Only IsActive is cleared, and the getters filter on
                    // that column.
                    lSQL = "UPDATE SdRateRules SET IsActive=" + SdlDB.SQLBoolean(false) + pWhere;

                    if (!string.IsNullOrEmpty(lSQL))
                    {
                        using (SqlCommand lSQLComm = new SqlCommand(lSQL, lConn))
                        {
                            // Both date parameters are always added, so any condition passed in
                            // may use @StartDate and @EndDate.
                            lSQLComm.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pRule.FromDate;
                            lSQLComm.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pRule.ToDate;
                            // True when at least one row was switched off.
                            lDeleted = lSQLComm.ExecuteNonQuery() > 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The error is logged and thrown again wrapped.
                throw new Exception("Could not Delete the RateRules", ex);
            }
            return lDeleted;
        }

        /// <summary>
        /// - Update the Updated Flag in SdRateRules
        /// </summary>
        /// <param name="pRules">Rules to flag as updated</param>
        /// <returns>true if any row was updated</returns>
        public static bool setWebUpdated(List<Rule> pRules)
        {
            string SQL = "";
            bool lIsSuccess = false;
            // Venue and channel come from the first rule, so the list must hold at least one rule.
            // Every rule in it is treated as belonging to that venue and channel.
            string lWhere = "VenueID= '" + pRules[0].VenueID.ToString() + "' AND RateRuleID in ( ";
            // Builds a quoted ID list. For example, rules 7 and 9 give RateRuleID in ( '7' , '9'
            // ).
            for (int i = 0; i < pRules.Count; i++)
            {
                if (i == 0)
                {
                    lWhere = lWhere + "'" + pRules[i].RateRuleID.ToString() + "'";
                }
                else
                {
                    lWhere = lWhere + " , '" + pRules[i].RateRuleID.ToString() + "'";
                }
            }
            // The channel filter also comes from the first rule only.
            lWhere = lWhere + " ) AND ChannelID=" + pRules[0].ChannelID.ToString();
            try
            {
                SQL = "UPDATE SdRateRules SET Updated=@Updated" + 
                    " ,DateUpdated=@DateUpdated WHERE " + lWhere;
                using (SqlConnection lConn = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(SQL, lConn))
                    {
                        lCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                        lCmd.Parameters.Add("@DateUpdated", SqlDbType.DateTime).Value = DateTime.Now;
                        lConn.Open();

                        lIsSuccess = lCmd.ExecuteNonQuery() > 0;
                    }
                }
                // Conflicting older rules are switched off only after the flag update succeeds.
                // Each rule runs its own DeactivateOldRules, and an exception there ends the loop
                // through the catch below.
                if (lIsSuccess)
                {
                    for (int i = 0; i < pRules.Count; i++)
                    {
                        DeactivateOldRules(pRules[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The error is logged and thrown again wrapped. The returned value reflects only
                // the flag update.
                throw new Exception("Could not load the RateRules", ex);
            }
            return lIsSuccess;
        }

        /// <summary>
        /// - Get Rate Rules for a given <paramref name="pVenueID"/>.
        /// </summary>
        /// <param name="pVenueID">Venue ID to find rate rules for.</param>
        /// <param name="pIncludeAdvance">Include Advance Rules.</param>
        /// <returns>a List of Rate Rules for the given <paramref name="pVenueID"/>.</returns>
        public static List<Rule> getRateRules(int pVenueID, bool pIncludeAdvance = true)
        {
            // A channel of -1 means the main overload returns only rules not yet marked as
            // Updated, across every channel of the venue.
            return getRateRules(pVenueID, -1, -1, -1, pIncludeAdvance, false);
        }
        /// <summary>
        /// - Get Rate Rules for a given <paramref name="pVenueID"/>.
        /// </summary>
        /// <param name="pVenueID">Venue ID to find rate rules for.</param>
        /// <param name="pChannelID">Channel ID to find rate rules for.</param>
        /// <param name="pIncludeAdvance">Include Advance Rules.</param>
        /// <returns>a List of Rate Rules for the given <paramref name="pVenueID"/>.</returns>
        public static List<Rule> getRateRules(int pVenueID, int pChannelID, bool pIncludeAdvance = true)
        {
            // Calls the six-parameter overload with no rate name and no product type, which leaves
            // inactive rules out.
            return getRateRules( pVenueID, pChannelID, -1, -1, pIncludeAdvance);
        }
        /// <summary>
        /// - Get Rate Rules for a given <paramref name="pVenueID"/>.
        /// </summary>
        /// <param name="pVenueID">Venue ID to find rate rules for.</param>
        /// <param name="pChannelID">Channel ID to find rate rules for.</param>
        /// <param name="pRateNameID">RateNameID </param>
        /// <param name="pIncludeAdvance">Include Advance Rules.</param>
        /// <param name="pIncludeInactive">Include Inactive Rules : true | false</param>
        /// <returns>a List of Rate Rules for the given <paramref name="pVenueID"/>.</returns>
        public static List<Rule> getRateRules(int pVenueID, int pChannelID, int pRateNameID, bool pIncludeAdvance = true,
            bool pIncludeInactive = false)
        {
            // Fills in -1 for the product type, so rules of every product type are returned.
            return getRateRules(pVenueID, pChannelID, pRateNameID, -1, pIncludeAdvance, pIncludeInactive);
        }
        /// <summary>
        /// - Get Rate Rules for a given <paramref name="pVenueID"/>.
        /// </summary>
        /// <param name="pVenueID">Venue ID to find rate rules for.</param>
        /// <param name="pChannelID">Channel ID to find rate rules for.</param>
        /// <param name="pRateNameID">RateNameID </param>
        /// <param name="pProductTypeID">ProductTypeID</param>
        /// <param name="pIncludeAdvance">Include Advance Rules.</param>
        /// <param name="pIncludeInactive">Include Inactive Rules. : true | false </param>
        /// <returns>a List of Rate Rules for the given <paramref name="pVenueID"/>.</returns>
        public static List<Rule> getRateRules(int pVenueID, int pChannelID, int pRateNameID, int pProductTypeID, bool pIncludeAdvance = true,
            bool pIncludeInactive = false)
        {
            // Builds a WHERE clause from the positive filters only and passes it to load. A value
            // of -1 or 0 for channel, rate name or product type leaves that filter out.
            List<SqlParameter> lSQLPrms = new List<SqlParameter>();
            String lWhere = "";
            
            lSQLPrms.Add(new SqlParameter("@startDate", SqlDbType.DateTime));
            // The cut-off is one day before now, so rules ending earlier are not returned. load
            // also drops any rule whose ToDate is before today.
            lSQLPrms[0].Value = DateTime.Now.AddDays(-1);
            
            lWhere = "WHERE VenueID= " + pVenueID.ToString();
            if (pChannelID > 0)
            {
                lWhere = lWhere + " AND ChannelID= " + pChannelID.ToString();
            }
            else
            {
                // Without a channel, only rules still marked as not Updated are returned. The
                // @Updated parameter is then the second in the list.
                lWhere = lWhere + " AND Updated=@Updated";
                lSQLPrms.Add(new SqlParameter("@Updated", SqlDbType.Bit));
                lSQLPrms[1].Value = false;
            }

            if (pRateNameID > 0)
            {
                // A rate name matches when it is either the public or the corporate rate of the
                // rule.
                lWhere = lWhere + " AND (PublicRateID = " + pRateNameID.ToString() + " OR CompanyRateID=" +
                    pRateNameID.ToString() + ")"; 
            }

            if (pProductTypeID > 0)
            {
                lWhere = lWhere + " AND ProductTypeID = " + pProductTypeID.ToString();
            }

            // Rules ending at or before the cut-off are excluded.
            lWhere = lWhere + " AND ToDate>@startDate";

            // When advance rules are not wanted, both advance types are left out, and the other
            // rule types stay.
            if (!pIncludeAdvance)
            {
                lWhere = lWhere + " AND RuleType <> " + ((int)SdlDB.RateRuleType.MinAdvance).ToString() +
                    " AND RuleType <> " + ((int)SdlDB.RateRuleType.MaxAdvance).ToString();
            }
            // Inactive rules are left out unless they are asked for.
            if (!pIncludeInactive)
            {
                lWhere = lWhere + " AND Isactive = " + SdlDB.SQLBoolean(true);
            }
            
            // The tab separates ORDER BY from the last condition. The order, by product type and
            // then start date, is what bundleRateRules later scans.
            lWhere = lWhere + "\tORDER BY ProductTypeID, FromDate ";
            
            // The parameter list is handed to load, which adds the parameters to its command and
            // clears them afterwards.
            return load(lWhere, lSQLPrms);
        }

        /// <summary>
        /// - Get Closed Rule for a given <paramref name="pVenueID"/>.
        /// </summary>
        /// <param name="pVenueID">Venue ID to find rate rules for.</param>
        /// <param name="pStartDate">Start Date</param>
        /// <param name="pEndDate">End Date</param>
        /// <param name="pProductTypeID">ProductTypeID</param>
        /// <param name="pChannelID">ChannelID</param>
        /// <param name="pRateRuleID">RateRuleID</param>
        /// <returns>a List of Rate Rules for the given <paramref name="pVenueID"/>.</returns>
        public static List<Rule> getRateRuleClosed(int pVenueID, DateTime pStartDate, DateTime pEndDate, 
            int pProductTypeID, int pChannelID, int pRateRuleID = 0)
        {
            List<SqlParameter> lSQLPrms = new List<SqlParameter>();
            String lWhere = "";
            List<Rule> lRules = new List<Rule>();

            // Both bounds go in as parameters, with the start date first and the end date second.
            lSQLPrms.Add(new SqlParameter("@startDate", SqlDbType.DateTime));
            lSQLPrms[0].Value = pStartDate;
            lSQLPrms.Add(new SqlParameter("@endDate", SqlDbType.DateTime));
            lSQLPrms[1].Value = pEndDate;

            lWhere = "WHERE VenueID= " + pVenueID.ToString();

            // Picks closed rules for this channel and product type that overlap the range, with
            // both ends inclusive. For example, a range of days 5 to 8 matches a rule covering
            // days 8 to 12. IsActive is not filtered.
            lWhere = lWhere + " AND ((RuleType=" + ((int)SdlDB.RateRuleType.Closed).ToString() +
                " AND ChannelID=" + pChannelID.ToString() + " AND FromDate<=@endDate AND ToDate>=@startDate AND ProductTypeID = " +
                pProductTypeID.ToString() + ") ";

            // A positive rule ID adds that rule through OR. It still has to belong to the venue
            // but may be of any type, channel or date.
            if (pRateRuleID > 0)
            {
                lWhere = lWhere + "OR RateRuleID = " + pRateRuleID.ToString() ;
            }
            // The closing parenthesis joins the OR group and sorts the rules by start date.
            lWhere = lWhere + ") ORDER BY FromDate";

            lRules =  load(lWhere, lSQLPrms);

            // When no rule matches, a single open placeholder covering the whole range is
            // returned, so the list is never empty.
            if (lRules.Count == 0)
            {
                lRules.Add(CreateOpenRule(pVenueID, pStartDate, pEndDate, pProductTypeID, pChannelID));
            }
            
            return lRules;
        }

        /// <summary>
        /// - Convert Rule to the RateRule object
        /// </summary>
        /// <param name="pRule">Rule<see cref="Rule"/></param>
        /// <returns></returns>
        public static RateRule ConvertRule(RateRule.Rule pRule)
        {
            // RuleValue is boxed into Value, and RuleType is cast to the enum. Guid and
            // DateCreated are not copied, so a rule saved after this conversion writes a null
            // Guid.
            return new RateRule()
            {
                RateRuleID = pRule.RateRuleID,
                ChannelID = pRule.ChannelID, CompanyRateID = pRule.CompanyRateID,
                FromDate = pRule.FromDate, OffsetType = pRule.OffsetType, 
                ProductTypeID = pRule.ProductTypeID, PublicRateID = pRule.PublicRateID,
                ToDate = pRule.ToDate, Type = (SdlDB.RateRuleType)pRule.RuleType,
                Value = pRule.RuleValue, VenueID = pRule.VenueID,
                IsActive = pRule.IsActive, Updated = pRule.Updated,
                DateUpdated = pRule.DateUpdated
            };
        }

        /// <summary>
        /// - Deactivate the rules that conflict with the given <paramref name="pRule"/>
        /// </summary>
        /// <param name="pRule">Rule</param>
        /// <returns>true if the conflicting rules were deactivated</returns>
        public static bool DeactivateOldRules(Rule pRule)
        {
            // Clears IsActive on active rules of the same venue, channel, type, public rate and
            // product type whose value differs from pRule. A first pass handles rules lying fully
            // inside pRule's dates. A second pass handles rules that still overlap, keeping their
            // parts outside pRule's dates. The result is whatever the last pass that found rules
            // left, so it is false when no conflicting rule exists in either pass.
            string lWhere = string.Empty;
            bool lSuccess = false;
            try
            {
                // The first pass selects rules lying fully within pRule's dates.
                lWhere = " WHERE VenueID = " + pRule.VenueID.ToString() + " AND RuleType = " + pRule.RuleType.ToString()
                    + " AND ChannelID = " + pRule.ChannelID.ToString()
                    + " AND FromDate >= @StartDate AND ToDate <= @EndDate AND PublicRateID = " + pRule.PublicRateID.ToString()
                    + " And ProductTypeID = " + pRule.ProductTypeID.ToString()
                    + " AND IsActive=" + SdlDB.SQLBoolean(true);

                // For the three closed types, a conflict is a rule with the opposite flag, written
                // as SdlDB.SQLBoolean gives it. For other types, it is any different value. For
                // example, a new minimum stay of 3 matches stored values of 2 or 4 but not 3.
                switch (pRule.RuleType)
                {
                    case (int)SdlDB.RateRuleType.Closed:
                    case (int)SdlDB.RateRuleType.ClosedOnArrival:
                    case (int)SdlDB.RateRuleType.ClosedOnDeparture:
                        lWhere = lWhere + " AND RuleValue = " + SdlDB.SQLBoolean(!Convert.ToBoolean(pRule.RuleValue));
                        break;
                    default:
                        lWhere = lWhere + " AND RuleValue <> " + pRule.RuleValue.ToString();
                        break;
                }

                // The dates go in as parameters without their time part. This list is used again
                // by the second pass, which works because load clears the parameters from its
                // command after reading.
                List<SqlParameter> lPrms = new List<SqlParameter>();
                lPrms.Add(new SqlParameter("@startDate", SqlDbType.DateTime));
                lPrms[0].Value = pRule.FromDate.Date;
                lPrms.Add(new SqlParameter("@EndDate", SqlDbType.DateTime));
                lPrms[1].Value = pRule.ToDate.Date;
                
                // load drops rules that ended before today, so expired rules are left as they are.
                List<LANREVO.RateRule.Rule> pRules = RateRule.load(lWhere, lPrms);
                if (!SdlDB.ListIsNullOrEmpty<RateRule.Rule>(pRules))
                {
                    // True at this point means rules were found. Each save then replaces the
                    // value, and the first failure stops the loop.
                    lSuccess = true;
                    for (int i = 0; i < pRules.Count; i++)
                    {
                        RateRule lRateRule = RateRule.ConvertRule(pRules[i]);
                        lRateRule.IsActive = false;
                        // The row is updated in place because its RateRuleID is positive and
                        // IsActive is now false.
                        lSuccess = lRateRule.SaveRateRule();
                        if (lSuccess == false)
                        {
                            break;
                        }
                    }
                }

                // The second pass selects rules that overlap pRule's dates at all. Rules switched
                // off by the first pass no longer match the IsActive filter.
                lWhere = " WHERE VenueID = " + pRule.VenueID.ToString() + " AND RuleType = " + pRule.RuleType.ToString()
                    + " AND ChannelID = " + pRule.ChannelID.ToString()
                    + " AND ToDate >= @StartDate AND FromDate <= @EndDate AND PublicRateID = " + pRule.PublicRateID.ToString()
                    + " And ProductTypeID = " + pRule.ProductTypeID.ToString()
                    + " AND IsActive=" + SdlDB.SQLBoolean(true);

                switch (pRule.RuleType)
                {
                    case (int)SdlDB.RateRuleType.Closed:
                    case (int)SdlDB.RateRuleType.ClosedOnArrival:
                    case (int)SdlDB.RateRuleType.ClosedOnDeparture:
                        lWhere = lWhere + " AND RuleValue = " + SdlDB.SQLBoolean(!Convert.ToBoolean(pRule.RuleValue));
                        break;
                    default:
                        lWhere = lWhere + " AND RuleValue <> " + pRule.RuleValue.ToString();
                        break;
                }

                // The same parameter objects are reused and bound to the new command.
                pRules = RateRule.load(lWhere, lPrms);
                if (!SdlDB.ListIsNullOrEmpty<RateRule.Rule>(pRules))
                {
                    lSuccess = true;
                    for (int i = 0; i < pRules.Count; i++)
                    {
                        RateRule lRateRule = RateRule.ConvertRule(pRules[i]);
                        lRateRule.IsActive = false;
                        // The part after pRule runs from the day after pRule ends to the existing
                        // rule's end. If the existing rule ends within pRule, this range is empty
                        // and nothing is inserted.
                        DateTime lKeptFrom = pRule.ToDate.AddDays(1);
                        DateTime lKeptTo = lRateRule.ToDate;
                        // The parts outside this rule's dates are kept. Example with a new rule
                        // from day 10 to day 20: an existing rule from day 15 to day 30 is
                        // deactivated and its part from day 21 to day 30 is saved as a new row; one
                        // from day 5 to day 12 stays active as day 5 to day 9; one from day 5 to
                        // day 30 keeps both parts.
                        if (lRateRule.FromDate < pRule.FromDate)
                        {
                            lRateRule.IsActive = true;
                            lRateRule.ToDate = pRule.FromDate.AddDays(-1);
                        }

                        // A leftover of a single day is saved too.
                        if (lKeptFrom <= lKeptTo)
                        {
                            // Starts from the row as it was loaded, so the inserted piece keeps
                            // the original value and active flag. It then takes only the later
                            // part of the dates.
                            RateRule lRuleToUpdate = RateRule.ConvertRule(pRules[i]);
                            lRuleToUpdate.FromDate = lKeptFrom;
                            lRuleToUpdate.ToDate = lKeptTo;
                            // A RateRuleID of -1 makes save insert a new row, and the insert
                            // forces IsActive to true.
                            lRuleToUpdate.RateRuleID = -1;
                            lSuccess = lRuleToUpdate.SaveRateRule();
                            if (lSuccess == false)
                            {
                                break;
                            }
                        }

                        // Writes the original row last, either trimmed and still active or
                        // switched off. A failure stops the loop.
                        lSuccess = lRateRule.SaveRateRule();
                        if (lSuccess == false)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and thrown again wrapped, so the false set here never
                // reaches the caller.
                lSuccess = false;
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not de-activate the RateRules", ex);
            }
            return lSuccess;
        }

        /// <summary>
        /// - Load Rate Rules
        /// </summary>
        /// <param name="pWhere">Where Condition</param>
        /// <param name="pParms">SQL Parameters</param>
        /// <returns></returns>
        private static List<Rule> load(string pWhere, List<SqlParameter> pParms = null)
        {
            // Runs one SELECT with the given WHERE clause, which may include ORDER BY. It returns
            // an empty list when no row qualifies and throws, wrapped, on any error.
            string lSQL = "";
            Rule lRule = new Rule();
            List<Rule> lRules = new List<Rule>();
            try
            {
                // The column order is fixed, and the reader below depends on it by index. Any
                // change here must be matched there.
                lSQL = "SELECT RateRuleID,ProductTypeID,VenueID,ChannelID,RuleValue,FromDate,ToDate,RuleType,Updated,PublicRateID,CompanyRateID,DateCreated,OffsetType,IsActive,Guid FROM SdRateRules (NOLOCK) " + pWhere;
                using (SqlConnection lSqlConn = SdlDB.newConnection())
                {
                    using (SqlCommand lSqlComm = new SqlCommand(lSQL, lSqlConn))
                    {
                        // The caller's parameter objects are added as they are, not copied.
                        if (pParms != null)
                        {
                            foreach (SqlParameter lPrm in pParms)
                            {
                                lSqlComm.Parameters.Add(lPrm);
                            }
                        }
                        // The connection opens only after the command and its parameters are
                        // ready.
                        lSqlConn.Open();
                        using (SqlDataReader lReader = lSqlComm.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                lRule = new Rule();
                                lRule.RateRuleID = SdlDB.SQLGetId(lReader, 0);
                                lRule.ProductTypeID = SdlDB.SQLGetId(lReader, 1);
                                lRule.VenueID = SdlDB.SQLGetId(lReader, 2);
                                lRule.ChannelID = SdlDB.SQLGetId(lReader, 3);
                                lRule.RuleValue = SdlDB.SQLGetId(lReader, 4);
                                lRule.FromDate = SdlDB.SQLGetDateTime(lReader[5]);
                                lRule.ToDate = SdlDB.SQLGetDateTime(lReader[6]);
                                // Rules that ended before today are skipped after the dates are
                                // read, so no caller ever receives an expired rule.
                                if (lRule.ToDate < DateTime.Today)
                                {
                                    continue;
                                }
                                lRule.RuleType = SdlDB.SQLGetId(lReader, 7);
                                // Updated and IsActive are read directly as booleans.
                                lRule.Updated = lReader.GetBoolean(8);
                                lRule.PublicRateID = SdlDB.SQLGetId(lReader, 9);
                                lRule.CompanyRateID = SdlDB.SQLGetId(lReader, 10);
                                lRule.DateCreated = SdlDB.SQLGetDateTime(lReader[11]);
                                lRule.OffsetType = SdlDB.SQLGetString(lReader, 12);
                                lRule.IsActive = lReader.GetBoolean(13);
                                // A NULL Guid becomes Guid.Empty. Otherwise the stored text is
                                // parsed, and text that does not parse throws, which the catch
                                // wraps.
                                lRule.Guid = lReader.IsDBNull(14) ? Guid.Empty : new Guid(SdlDB.SQLGetString(lReader, 14));
                                lRules.Add(lRule);
                            }
                        }
                        // Detaches the parameters so that the same SqlParameter objects can be
                        // added to another command, as DeactivateOldRules does with its list.
                        lSqlComm.Parameters.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The error is logged and thrown again wrapped.
                throw new Exception("Could not load the RateRules", ex);
            }
            return lRules;
        }

        /// <summary>
        /// - Get List Close bundled Rate Rules. 
        ///< para> combines the rules based on valid dates and rule value from the list of rate rules <paramref name="pRateRules"/></para>
        /// </summary>
        /// <param name="pRateRules">List of Rate Rules</param>
        /// <param name="pStartDate">Start Date for the Rate rules</param>
        /// <param name="pEndDate">End Date for the Rate rules</param>
        /// <param name="pProductTypeID">Product Type ID for the Rate Rules</param>
        /// <returns>a List Bundles Messages</returns>
        public static List<SdhRate.BundleMessage> bundleClosedRateRules(List<RateRule.Rule> pRateRules,
            DateTime pStartDate, DateTime pEndDate, int pProductTypeID)
        {
            // The range and product type are held in one message that is passed to
            // bundleRateRules. The caller's list is trimmed and shortened in place before
            // bundling.
            SdhRate.BundleMessage lRate = new SdhRate.BundleMessage();
            lRate.ProductTypeID = pProductTypeID;
            lRate.StartDate = pStartDate;
            lRate.EndDate = pEndDate;
            List<int> lRulesToDeactivate = new List<int>();

            // With no rules or with a single rule, nothing is resolved and the list goes straight
            // to bundling.
            if (!SdlDB.ListIsNullOrEmpty<RateRule.Rule>(pRateRules) && pRateRules.Count>1)
            {
                int lVenueID = pRateRules[0].VenueID;
                int lChannelID = pRateRules[0].ChannelID;
                // The array is a snapshot of the rules before any trimming. Each rule is checked
                // against the other rules' original dates, not against already trimmed ones.
                RateRule.Rule[] lRulesCopy = new Rule[pRateRules.Count];
                pRateRules.CopyTo(lRulesCopy, 0);
                RateRule.Rule lTempRule = new Rule();
                for (int i = 0; i < pRateRules.Count; i++)
                {
                    for (int j = 0; j < lRulesCopy.Length; j++)
                    {
                        // A pair counts only when j is a newer rule with a different value for the
                        // same product type and public rate and the two date ranges overlap. Every
                        // other pair is skipped.
                        if (pRateRules[i].RateRuleID == lRulesCopy[j].RateRuleID || //same rule
                            pRateRules[i].RuleValue == lRulesCopy[j].RuleValue ||   //same values
                            pRateRules[i].ProductTypeID != lRulesCopy[j].ProductTypeID || //not for the same ProductType
                            pRateRules[i].PublicRateID != lRulesCopy[j].PublicRateID || //not for the same Public RateID
                            pRateRules[i].DateCreated >= lRulesCopy[j].DateCreated || //not created after
                            pRateRules[i].ToDate < lRulesCopy[j].FromDate || //not ending before
                            pRateRules[i].FromDate > lRulesCopy[j].ToDate) //not starting after
                        { continue; }
                        else
                        {
                            // When the dates are identical, the newer rule wins outright. The
                            // older rule is marked and no further rules are compared with it.
                            if (pRateRules[i].FromDate == lRulesCopy[j].FromDate &&
                                pRateRules[i].ToDate == lRulesCopy[j].ToDate)
                            { 
                                lRulesToDeactivate.Add(pRateRules[i].RateRuleID);
                                break; 
                            }
                            
                            // Works on a copy because the list holds structs. The copy is written
                            // back below.
                            lTempRule = pRateRules[i];
                            // A start inside the newer rule moves to the day after that rule ends,
                            // and an end inside it moves to the day before it starts. For example,
                            // an older rule for days 1 to 10 against a newer rule for days 5 to 15
                            // becomes days 1 to 4. A newer rule lying strictly inside the older
                            // one leaves the older one unchanged.
                            if (lTempRule.FromDate <= lRulesCopy[j].ToDate &&
                                lTempRule.FromDate >= lRulesCopy[j].FromDate)  //overlap on head
                                {
                                    lTempRule.FromDate = lRulesCopy[j].ToDate.AddDays(1);
                                }
                            
                            if (lTempRule.ToDate >= lRulesCopy[j].FromDate && 
                                lTempRule.ToDate <= lRulesCopy[j].ToDate)  //overlap on tail
                                {
                                    lTempRule.ToDate = lRulesCopy[j].FromDate.AddDays(-1);
                                }

                            // Writes the trimmed copy back, so later comparisons for this rule use
                            // the new dates.
                            pRateRules[i] = lTempRule;

                            // A rule trimmed on both sides can end before it starts. It is then
                            // marked, and the same ID may be marked more than once.
                            if (pRateRules[i].FromDate > pRateRules[i].ToDate)
                            {
                                lRulesToDeactivate.Add(pRateRules[i].RateRuleID);
                            }          
                        }
                    }
                }

                // The marked rules are only removed from the list. Nothing is written to the
                // database.
                if (!SdlDB.ListIsNullOrEmpty<int>(lRulesToDeactivate))
                {
                    for (int i = 0; i < lRulesToDeactivate.Count; i++)
                    {
                        for (int j = 0; j < pRateRules.Count; j++)
                        {
                            if (pRateRules[j].RateRuleID == lRulesToDeactivate[i])
                            {
                                // Removing the first rule with the ID and then breaking keeps the
                                // index loop valid. An ID marked twice finds nothing the second
                                // time.
                                pRateRules.Remove(pRateRules[j]);
                                break;
                            }
                        }
                    }
                }

                // If every rule was removed, an open placeholder covering the range stands in,
                // with venue and channel taken from the first rule in the original list.
                if (SdlDB.ListIsNullOrEmpty<RateRule.Rule>(pRateRules))
                { 
                    pRateRules = new List<Rule>(); 
                    pRateRules.Add(CreateOpenRule(lVenueID, pStartDate, pEndDate, pProductTypeID, lChannelID)); 
                }
            }
                // Runs for every input, including lists that skipped the resolution step.
                return bundleRateRules(pRateRules, lRate);

        }

        /// <summary>
        /// - Get List of bundled Rate Rules. 
        ///< para> combines the rules based on valid dates and rule value from the list of rate rules <paramref name="pRateRules"/></para>
        /// </summary>
        /// <param name="pRateRules">List of Rate Rules</param>
        /// <param name="pStartDate">Start Date for the Rate rules</param>
        /// <param name="pEndDate">End Date for the Rate rules</param>
        /// <param name="pProductTypeID">Product Type ID for the Rate Rules</param>
        /// <returns>a List Bundles Messages</returns>
        public static List<SdhRate.BundleMessage> bundleRateRules(List<RateRule.Rule> pRateRules, DateTime pStartDate,
            DateTime pEndDate, int pProductTypeID)
        {
            // Builds the message holding the range and product type, then bundles.
            SdhRate.BundleMessage lRate = new SdhRate.BundleMessage();
            lRate.ProductTypeID = pProductTypeID;
            lRate.StartDate = pStartDate;
            lRate.EndDate = pEndDate;
            return bundleRateRules(pRateRules, lRate);

        }

        /// <summary>
        /// - Get List of bundled Rate Rules. 
        ///< para> combines the rules based on valid dates and rule value from the list of rate rules <paramref name="pRateRules"/></para>
        /// </summary>
        /// <param name="pRateRules">List of Rate Rules</param>
        /// <param name="pRate">Message holding the Start Date, End Date and Product Type ID for the Rate Rules</param>
        /// <returns>a List Bundles Messages</returns>
        public static List<SdhRate.BundleMessage> bundleRateRules(List<RateRule.Rule> pRateRules, SdhRate.BundleMessage pRate)
        {
            // Cuts the range from pRate.StartDate to pRate.EndDate into contiguous segments at
            // rule starts and rule ends. Each segment gets the flags and stay limits of the rules
            // of pRate's product type that fully cover it. For example, a range of days 1 to 10
            // with one rule for days 3 to 5 gives segments 1–2, 3–5 and 6–10, and only 3–5 carries
            // the rule's setting.
            List<SdhRate.BundleMessage> lRateRule = new List<SdhRate.BundleMessage>();
            SdhRate.BundleMessage lRuleMessage = new SdhRate.BundleMessage();
            RateRule.Rule lSetter = new Rule();
            List<RateRule.Rule> lFinalRules = new List<Rule>();
            DateTime lDateTime = DateTime.MinValue;
            List<DateTime> lEndDates = new List<DateTime>();
            List<DateTime> lDateTimes = new List<DateTime>();
            // Each rule of the product type adds its start date as a cut point. It also adds one
            // more end date to lEndDates.
            for (int i = 0; i < pRateRules.Count; i++)
            {
                if (pRateRules[i].ProductTypeID != pRate.ProductTypeID) { continue; }

                // A rule that began before today counts as starting today.
                DateTime lDateVal = pRateRules[i].FromDate;
                if (pRateRules[i].FromDate < DateTime.Today)
                {
                    lDateVal = DateTime.Today;
                }

                // Starts outside the range are not cut points, and duplicates are kept out.
                if (lDateVal >= pRate.StartDate && lDateVal <= pRate.EndDate)
                {
                    if (!lDateTimes.Contains(lDateVal))
                    { lDateTimes.Add(lDateVal); }
                }
                // Picks the earliest end date not yet recorded and below the range end, or else
                // the range end itself. This step looks at rules of every product type. Repeated
                // once per matching rule, it leaves lEndDates in ascending order.
                lDateTime = pRate.EndDate;
                for (int j = 0; j < pRateRules.Count; j++)
                {
                    if (!lEndDates.Contains(pRateRules[j].ToDate))
                    {
                        if (pRateRules[j].ToDate < lDateTime)
                        {
                            lDateTime = pRateRules[j].ToDate;
                        }
                    }
                }
                // For example, rules ending on days 5 and 8 within a range ending on day 10 give
                // [5, 8], and the range end is added after the loop.
                if (!lEndDates.Contains(lDateTime))
                { lEndDates.Add(lDateTime); }
            }

            // The range end is always a cut point, so the last segment reaches it.
            if (!lEndDates.Contains(pRate.EndDate))
            { lEndDates.Add(pRate.EndDate); }
            // With no start inside the range, the range start itself acts as the only cut point.
            if(lDateTimes.Count<=0)
            {lDateTimes.Add(pRate.StartDate); }
            // lSetter is the segment being built. Its FromDate always holds the first day not yet
            // covered.
            lSetter.FromDate = pRate.StartDate;
            for (int k = 0; k < lDateTimes.Count; k++)
            {
                // A later start closes the open stretch at the day before it. For example, a start
                // of day 3 with the open stretch at day 1 adds segment 1–2.
                if (lDateTimes[k] > lSetter.FromDate)
                {
                    lSetter.ToDate = lDateTimes[k].AddDays(-1);
                    lFinalRules.Add(lSetter);
                    lSetter.FromDate = lDateTimes[k];
                }
                int t;
                // Ends are taken in order until one reaches the next start. Each end at or after
                // the open day closes a segment there, and the next one begins the following day.
                for (t = 0; t < lEndDates.Count; t++)
                {
                    // Stops at an end that reaches the next cut point so that point can open its
                    // own segment.
                    if (k + 1 < lDateTimes.Count && lEndDates[t] >= lDateTimes[k + 1]) { break; }

                    // Ends already passed fail this test and are skipped.
                    if (lEndDates[t] >= lSetter.FromDate)
                    {
                        lSetter.ToDate = lEndDates[t];
                        lFinalRules.Add(lSetter);
                        lSetter.FromDate = lEndDates[t].AddDays(1);
                    }
                }
                // When every end was used up before the next start, a segment is closed at the
                // current start day.
                if (t >= lEndDates.Count && k + 1 < lDateTimes.Count)
                {
                    if (lSetter.FromDate <= lDateTimes[k + 1])
                    {
                        lSetter.ToDate = lDateTimes[k];
                        lFinalRules.Add(lSetter);
                        lSetter.FromDate = lDateTimes[k].AddDays(1);
                    }
                    
                }
                // For the last start, any ends left unused close the remaining segments.
                if (k + 1 >= lDateTimes.Count)
                {
                    for (; t < lEndDates.Count; t++)
                    {
                        if (lEndDates[t] >= lSetter.FromDate)
                        {
                            lSetter.ToDate = lEndDates[t];
                            lFinalRules.Add(lSetter);
                            lSetter.FromDate = lEndDates[t].AddDays(1);
                        }
                    }
                }
            }

            // Each segment gets a fresh default message, so values from one segment do not carry
            // over into the next.
            for (int j = 0; j < lFinalRules.Count; j++)
            {
                lRuleMessage = setRuleMessage();
                for (int i = 0; i < pRateRules.Count; i++)
                {
                    if (pRateRules[i].ProductTypeID == pRate.ProductTypeID)
                    {

                        // A rule applies only when both ends of the segment lie inside its dates.
                        // When several rules apply, the later rule in the list overwrites the same
                        // field.
                        if (lFinalRules[j].FromDate >= pRateRules[i].FromDate && lFinalRules[j].FromDate <= pRateRules[i].ToDate
                            && lFinalRules[j].ToDate >= pRateRules[i].FromDate && lFinalRules[j].ToDate <= pRateRules[i].ToDate)
                        {
                            setRuleMessage(pRateRules[i], ref lRuleMessage);
                        }
                        // Venue, channel and product type come from the first rule of this product
                        // type, whether or not that rule covers the segment.
                        if (lRuleMessage.VenueID <= 0)
                        {
                            lRuleMessage.VenueID = pRateRules[i].VenueID;
                        }
                        if (lRuleMessage.ChannelID <= 0)
                        {
                            lRuleMessage.ChannelID = pRateRules[i].ChannelID;
                        }
                        if (lRuleMessage.ProductTypeID <= 0)
                        {
                            lRuleMessage.ProductTypeID = pRateRules[i].ProductTypeID;
                        }
                    }
                }

                // The segment's dates replace any dates a rule might have set.
                lRuleMessage.StartDate = lFinalRules[j].FromDate;
                lRuleMessage.EndDate = lFinalRules[j].ToDate;

                lRateRule.Add(lRuleMessage);
            }

            return lRateRule;
        }

        /// <summary>
        /// Convert Rule to normal values
        /// </summary>
        /// <param name="rule">Rule <see cref="Rule"/></param>
        /// <param name="ruleMessage">Rule Message</param>
        private static void setRuleMessage(RateRule.Rule rule, ref SdhRate.BundleMessage ruleMessage)
        {
            // Maps one rule onto the message fields. Advance types and unknown types leave the
            // message unchanged.
            switch (rule.RuleType)
            {
                case (int)SdlDB.RateRuleType.Closed:
                    // Only a value of exactly 1 sets the flag. Any other value, including 2,
                    // clears it.
                    ruleMessage.Closed = (rule.RuleValue == 1) ? true : false;
                    break;
                case (int)SdlDB.RateRuleType.ClosedOnArrival:
                    ruleMessage.COA = (rule.RuleValue == 1) ? true : false;
                    break;
                case (int)SdlDB.RateRuleType.ClosedOnDeparture:
                    ruleMessage.COD = (rule.RuleValue == 1) ? true : false;
                    break;
                // The stay limits set an upload flag together with the value, so a limit of 0 is
                // still uploaded.
                case (int)SdlDB.RateRuleType.MaximumStay:
                    ruleMessage.UploadMaxLOS = true;
                    ruleMessage.MaxLos = rule.RuleValue;
                    break;
                case (int)SdlDB.RateRuleType.MinimumStay:
                    ruleMessage.UploadMinLOS = true;
                    ruleMessage.MinLos = rule.RuleValue;
                    break;
                // The message is left as it was for other rule types.
                default: break;
            }
        }

        /// <summary>
        /// - Get the Defaults for a SdhRate.BundleMessage
        /// </summary>
        /// <returns>default Rule message</returns>
        private static SdhRate.BundleMessage setRuleMessage()
        {
            // Only the flags and limits are given values here. All other fields keep the defaults
            // of a new message.
            return new SdhRate.BundleMessage()
            {
                Closed = false,
                COA = false,
                COD = false,
                MaxLos = 0,
                MinLos = 0
            };
        }

        #region private 
        
        /// <summary>
        /// - Save Method for the Class
        /// </summary>
        /// <returns></returns>
        private bool save()
        {
            string SQL = string.Empty;
            bool lSaved = false;
            try
            {
                // A RateRuleID of 0 or less inserts a new row. A positive ID updates that row.
                if (this.RateRuleID <= 0)
                {
                    SQL = "INSERT INTO SdRateRules (ProductTypeID,VenueID,"
                        + "ChannelID,RuleValue,FromDate,ToDate,RuleType,PublicRateID,CompanyRateID,Updated,DateCreated," +
                            "OffsetType,IsActive,Guid)"
                            + " VALUES (@ProductTypeID,@VenueID,@ChannelID,@RuleValue,@FromDate,@ToDate,"
                            + "@RuleType,@PublicRateID,@CompanyRateID,@Updated,@DateCreated,@OffsetType,@IsActive,@Guid)";
                }else
                {
                    // The update writes every column, including a fresh DateCreated, so each save
                    // of an existing rule resets its creation time.
                    SQL = "UPDATE SdRateRules SET ProductTypeID=@ProductTypeID,VenueID=@VenueID,ChannelID=@ChannelID,"
                            + "RuleValue=@RuleValue,FromDate=@FromDate,ToDate=@ToDate,RuleType=@RuleType,"
                            + "PublicRateID=@PublicRateID,CompanyRateID=@CompanyRateID,Updated=@Updated,DateCreated=@DateCreated," +
                            "OffsetType=@OffsetType,IsActive=@IsActive,Guid=@Guid" +
                            " WHERE RateRuleID =" + this.RateRuleID.ToString();
                }

                using (SqlConnection lConn = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(SQL, lConn))
                    {
                        // Only the date part is stored. For example, 14:30 on a day becomes
                        // midnight of that day.
                        lCmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = this.FromDate.Date;
                        lCmd.Parameters.Add("@ToDate", SqlDbType.DateTime).Value = this.ToDate.Date;
                        lCmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = this.ProductTypeID;
                        lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = VenueID;
                        lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = this.ChannelID;
                        // Value is converted to an int, so a Value that cannot be converted throws
                        // here and is wrapped below.
                        lCmd.Parameters.Add("@RuleValue", SqlDbType.Int).Value = Convert.ToInt32(this.Value);
                        lCmd.Parameters.Add("@RuleType", SqlDbType.Int).Value = (int)this.Type;
                        lCmd.Parameters.Add("@PublicRateID", SqlDbType.Int).Value = PublicRateID;
                        lCmd.Parameters.Add("@CompanyRateID", SqlDbType.Int).Value = CompanyRateID;
                        // A new row is always stored as not Updated. An existing row keeps the
                        // Updated flag the instance carries.
                        lCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = (this.RateRuleID>0 && this.Updated)? true : false;
                        // Local time is written as the creation time on insert and update alike.
                        lCmd.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = DateTime.Now;
                        lCmd.Parameters.Add("@OffsetType", SqlDbType.NVarChar).Value = this.OffsetType != null ? this.OffsetType : "";
                        // Inserts are always active. An update writes the instance's IsActive,
                        // which is how the deactivating methods switch rows off.
                        lCmd.Parameters.Add("@IsActive", SqlDbType.Bit).Value = this.RateRuleID<=0 || this.IsActive ? true : false;

                        // An empty Guid is stored as NULL, and load reads NULL back as Guid.Empty.
                        if (this.Guid == Guid.Empty)
                        {
                            lCmd.Parameters.Add("@Guid", SqlDbType.NVarChar).Value = DBNull.Value;
                        }
                        else
                        {
                            lCmd.Parameters.Add("@Guid", SqlDbType.NVarChar).Value = this.Guid.ToString();
                        }
                        
                        lConn.Open();
                        // Returns true when the statement affected a row.
                        lSaved = lCmd.ExecuteNonQuery() > 0 ? true : false;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The error is logged and thrown again wrapped, so SaveRateRule passes the
                // exception on.
                throw new Exception("Could not save the RateRule", ex);
            }
            return lSaved;
        }
        #endregion

        #region Hostel World

        /// <summary>
        /// - Get the Signature for the HostelWorld request
        /// </summary>
        /// <param name="pUserName">username</param>
        /// <param name="pPassWord">password</param>
        /// <returns>signature</returns>
        public static string getHostelWorldSignature(string pUserName, string pPassWord)
        {
            string mResponse = string.Empty;
            string mSignature = "";
            System.Security.Cryptography.SHA1 lSha1;
            try
            {
                // This constant is placed between the user name and the password in the hashed
                // text.
                mSignature = "HOSTELWORLD_SIGNATURE_KEY";
                using (lSha1 = new System.Security.Cryptography.SHA1Managed())
                {
                    // Hashes the UTF-8 text "user--key", with "--password" added when a password
                    // is given. The 20-byte SHA-1 result becomes 40 lower-case hex characters with
                    // the dashes from BitConverter removed.
                    mResponse = BitConverter.ToString(lSha1.ComputeHash(Encoding.UTF8.GetBytes(pUserName + "--" + mSignature +
                        (string.IsNullOrEmpty(pPassWord) ? "" : ("--" + pPassWord))))).Replace("-", String.Empty).ToLower();
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, and the empty string set at the start is returned.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return mResponse;
        }

        #endregion

        public static string getEchotoken()
        {
            // Next with an exclusive upper bound gives a four-digit value from 1000 to 9998.
            Random lRandom = new Random();
            return lRandom.Next(1000, 9999).ToString();
        }

        /// <summary>
        /// - Get the Time Stamp for the Expedia Messages
        /// </summary>
        /// <returns></returns>
        public static string getTimeStamp()
        {
            string lString = "";
            string lOffset = "";
           // The zone offset is computed as local time minus UTC, and only its whole hours are
           // used. An offset of 5 h 30 min is therefore written as +05:00.
           if (DateTime.Now > DateTime.UtcNow)
           {
                lOffset = "+" + ((DateTime.Now - DateTime.UtcNow).Hours > 9 ? (DateTime.Now - DateTime.UtcNow).Hours.ToString() :
                    "0" + (DateTime.Now -DateTime.UtcNow).Hours.ToString());
           }
           else
           {
               // Negative offsets below ten hours are padded, so -5 gives -05. Equal local and UTC
               // times also land here and give -00.
               lOffset = ((DateTime.Now - DateTime.UtcNow).Hours < -9 ? (DateTime.Now - DateTime.UtcNow).Hours.ToString() :
                   "-0" + Math.Abs((DateTime.Now - DateTime.UtcNow).Hours).ToString());
            }

           // Writes the date and hour, zero-padding each part below 10, with the hour on the
           // 24-hour clock.
           lString = lString  + (DateTime.Now.Date.Year > 9 ? "" : "0") + (DateTime.Now.Date.Year.ToString()) + "-" +
                    (DateTime.Now.Date.Month > 9 ? "" : "0") + DateTime.Now.Date.Month.ToString() + "-" +
                    (DateTime.Now.Date.Day > 9 ? "" : "0") + DateTime.Now.Date.Day.ToString() + "T" +
                    (DateTime.Now.Hour > 9 ? "" : "0") + DateTime.Now.Hour.ToString() + ":" ;

           // Seconds are always written as :00, and the offset is followed by :00 minutes.
           lString = lString + (DateTime.Now.Minute > 9 ? "" : "0") + DateTime.Now.Minute.ToString() + ":00" 
                   + lOffset + ":00" ;
           return lString;
        }

        /// <summary>
        /// - Rate Rule Check on BookingCom Message
        /// </summary>
        /// <param name="pVenueID">VenueID</param>
        /// <param name="pChannelID">Channel ID</param>
        /// <param name="pRateNameID">Rate Name ID</param>
        /// <param name="pProductTypeID">Product Type ID</param>
        /// <param name="pArrivalDate">ArrivalDate</param>
        /// <param name="pDepartureDate">Departure Date</param>
        /// <returns>Error text; empty if the rate rules are met</returns>
        public static string PassesRateRules(int pVenueID, int pChannelID, int pRateNameID,
            int pProductTypeID, DateTime pArrivalDate, DateTime pDepartureDate)
        {
            string pErrorText = string.Empty;

            // Any missing ID or unset date returns the default failure message instead of an empty
            // string.
            if (pVenueID <= 0 || pChannelID <= 0 || pRateNameID <= 0 ||
                pProductTypeID <= 0 || pArrivalDate == DateTime.MinValue || pDepartureDate == DateTime.MinValue)
            {
                return mDefaultRateRuleMessage;
            }

            try
            {
                // Loads active rules, advance rules included, for this venue, channel, rate name
                // and product type, ending after yesterday.
                List<Rule> pRules = getRateRules(pVenueID, pChannelID, pRateNameID, pProductTypeID, true, false);

                if (pRules != null && pRules.Count > 0)
                {
                    for (int i = 0; i < pRules.Count; i++)
                    {
                        // Each closed rule is moved to end one day earlier before bundling. For
                        // example, a closure ending on day 20 covers segments only up to day 19.
                        if (pRules[i].RuleType == (int)SdlDB.RateRuleType.Closed)
                        {
                            Rule lRule = pRules[i];
                            lRule.ToDate = lRule.ToDate.AddDays(-1);
                            pRules[i] = lRule;
                        }
                    }

                    foreach (Rule lRule in pRules)
                    {
                        if (lRule.RuleType == (int)SdlDB.RateRuleType.MaxAdvance ||
                            lRule.RuleType == (int)SdlDB.RateRuleType.MinAdvance)
                        {
                            // Minimum advance counts back from the arrival date, while maximum
                            // advance counts forward from now.
                            int lAmount = lRule.RuleValue;
                            DateTime lToDate = DateTime.MinValue;
                            string lText = lAmount.ToString();
                            DateTime lListDate = DateTime.Now;
                            if (lRule.RuleType == (int)SdlDB.RateRuleType.MinAdvance)
                            {
                                lAmount = lAmount * -1;
                                lListDate = pArrivalDate;
                            }
                            // Hours, days, months and years are recognised. Any other offset
                            // leaves the boundary at DateTime.MinValue, which fails both tests
                            // below.
                            switch (lRule.OffsetType)
                            {
                                case "H":
                                    lToDate = lListDate.AddHours(lAmount);
                                    lText = lRule.RuleValue.ToString() + " hour/s";
                                    break;
                                case "D":
                                    lToDate = lListDate.AddDays(lAmount);
                                    lText = lRule.RuleValue.ToString() + " day/s";
                                    break;
                                case "M":
                                    lToDate = lListDate.AddMonths(lAmount);
                                    lText = lRule.RuleValue.ToString() + " month/s";
                                    break;
                                case "Y":
                                    lToDate = lListDate.AddYears(lAmount);
                                    lText = lRule.RuleValue.ToString() + " year/s";
                                    break;
                            }

                            // For example, a minimum advance of 3 days with arrival on day 12
                            // gives a boundary of day 9. If today is day 10, this yields "Minimum
                            // advance of 3 day/s".
                            if (lRule.RuleType == (int)SdlDB.RateRuleType.MinAdvance && lToDate < DateTime.Today)
                            {
                                pErrorText = "Minimum advance of " + lText;
                            }
                            // For example, a maximum advance of 30 days fails for an arrival 40
                            // days ahead.
                            if (lRule.RuleType == (int)SdlDB.RateRuleType.MaxAdvance && lToDate < pArrivalDate)
                            {
                                pErrorText = "No Availability";
                            }

                            // The first advance failure ends the scan.
                            if (!string.IsNullOrEmpty(pErrorText))
                            {
                                break;
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(pErrorText))
                {
                    return pErrorText;
                }

                // Bundles the rules from arrival to departure for the product type. The shortened
                // closed rules and the advance rules are included, and advance rules add cut
                // points but set no fields.
                List<SdhRate.BundleMessage> lBundledRateRules = bundleRateRules(pRules, pArrivalDate, pDepartureDate, pProductTypeID);

                if (lBundledRateRules.Count > 0)
                {
                    foreach (SdhRate.BundleMessage lRule in lBundledRateRules)
                    {
                        // A closed segment blocks the stay unless it starts on the departure day,
                        // so a closure starting on departure still allows checkout.
                        if (lRule.Closed && !lRule.COA && !lRule.COD)
                        {
                            if (lRule.StartDate.Date != pDepartureDate.Date)
                            {
                                pErrorText = "No Availability";
                                break;
                            }
                        }
                        // Closed on arrival blocks only the segment that contains the arrival
                        // date.
                        if (lRule.COA)
                        {
                            if (lRule.StartDate.Date <= pArrivalDate.Date && lRule.EndDate.Date >= pArrivalDate.Date)
                            {
                                pErrorText = "No Availability";
                                break;
                            }
                        }
                        // Closed on departure blocks only the segment that contains the departure
                        // date.
                        if (lRule.COD)
                        {
                            if (lRule.StartDate.Date <= pDepartureDate.Date && lRule.EndDate.Date >= pDepartureDate.Date)
                            {
                                pErrorText = "No Availability";
                                break;
                            }
                        }
                        // Nights are taken as TotalDays, so times of day can make the value
                        // fractional. For example, a stay from day 1 to day 5 is 4 nights and
                        // fails a maximum of 3.
                        if (lRule.MaxLos != 0)
                        {
                            if (lRule.MaxLos < (pDepartureDate - pArrivalDate).TotalDays)
                            {
                                pErrorText = "Maximum Stay of " + lRule.MaxLos + (lRule.MaxLos > 1 ? " nights" : " night");
                                break;
                            }
                        }
                        // For example, 3 nights against a minimum of 5 gives "Minimum Stay of 5
                        // nights".
                        if (lRule.MinLos != 0)
                        {
                            if (lRule.MinLos > (pDepartureDate - pArrivalDate).TotalDays)
                            {
                                pErrorText = "Minimum Stay of " + lRule.MinLos + (lRule.MinLos > 1 ? " nights" : " night");
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(pErrorText))
                        {
                            break;
                        }
                    }
                }

                return pErrorText;

            }catch (Exception ex)
            {
                // Any error is logged against the venue and reported as the default failure
                // message.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                return mDefaultRateRuleMessage;
            }
        }

        /// <summary>
        /// - Check Rate Rules on the given <paramref name="pRateRule"/>
        /// </summary>
        /// <param name="pRateRule">RateRule (<see cref="Rule"/>)</param>
        /// <param name="pVenueID">Venue ID</param>
        /// <param name="pChannelID">Channel ID</param>
        /// <param name="pArrivalDate">Arrival Date</param>
        /// <param name="pDepartureDate">Departure Date</param>
        /// <param name="pPublicRate">Public Rate</param>
        /// <returns>
        /// Error text if the requirements of the pRateRule rate rule are not satisfied; otherwise empty.
        /// </returns>
        public static string PassesRateRule(Rule pRateRule, int pVenueID, int pChannelID,
            DateTime pArrivalDate, DateTime pDepartureDate, bool pPublicRate = true)
        {
            string lErrorText = string.Empty;

            // A negative rule type or any missing ID or date returns the default message. Advance
            // types pass through and return an empty string.
            if (pRateRule.RuleType <0 || pVenueID <= 0 || pChannelID <= 0 || 
                pArrivalDate == DateTime.MinValue || pDepartureDate == DateTime.MinValue)
            {
                return mDefaultRateRuleMessage;
            }
            try
            {
                if (pRateRule.RuleType == (int)SdlDB.RateRuleType.Closed)
                {
                    // A non-zero value blocks any stay that overlaps the rule, with both ends
                    // inclusive. For example, a departure on the rule's first day is blocked.
                    if (Convert.ToBoolean(pRateRule.RuleValue) && pArrivalDate <= pRateRule.ToDate && pDepartureDate >= pRateRule.FromDate)
                    {
                        lErrorText = "Room is Closed for selected dates.";
                    }
                }
                else if (pRateRule.RuleType == (int)SdlDB.RateRuleType.ClosedOnArrival)
                {
                    // Blocks an arrival on any day from the rule's start to its end, inclusive.
                    if (Convert.ToBoolean(pRateRule.RuleValue) && pArrivalDate <= pRateRule.ToDate && pArrivalDate >= pRateRule.FromDate)
                    {
                        lErrorText = "Room can not Arrive between " + pRateRule.FromDate.Date.ToString("dd MMMM yyyy") + " and " + pRateRule.ToDate.Date.ToString("dd MMMM yyyy");
                    }
                }
                else if (pRateRule.RuleType == (int)SdlDB.RateRuleType.ClosedOnDeparture)
                {
                    // Blocks a departure on any day from the rule's start to its end, inclusive.
                    if (Convert.ToBoolean(pRateRule.RuleValue) && pDepartureDate <= pRateRule.ToDate && pDepartureDate >= pRateRule.FromDate)
                    {
                        lErrorText = "Room can not Depart between " + pRateRule.FromDate.Date.ToString("dd MMMM yyyy") + " and " + pRateRule.ToDate.Date.ToString("dd MMMM yyyy");
                    }
                }
                else if (pRateRule.RuleType == (int)SdlDB.RateRuleType.MaximumStay)
                {
                    // The stay limits apply when the arrival falls on or after the rule's start
                    // and strictly before its end, so an arrival on the end date is not checked.
                    if (pArrivalDate < pRateRule.ToDate && pArrivalDate >= pRateRule.FromDate)
                    {
                        if (pRateRule.RuleValue < (pDepartureDate - pArrivalDate).TotalDays)
                        {
                            lErrorText = "Room can not be booked if the length of stay exceeds "
                                + pRateRule.RuleValue.ToString() + " bed night/s.";
                        }
                    }
                }
                else if (pRateRule.RuleType == (int)SdlDB.RateRuleType.MinimumStay)
                {
                    if (pArrivalDate < pRateRule.ToDate && pArrivalDate >= pRateRule.FromDate)
                    {
                        // For example, a minimum of 3 against a 2-night stay fails. The message
                        // then states the limit as not exceeding 2 nights.
                        if (pRateRule.RuleValue > (pDepartureDate - pArrivalDate).TotalDays)
                        {
                            lErrorText = "Room can not be booked if the length of stay does not exceed "
                                + (pRateRule.RuleValue -1).ToString() + " bed night/s.";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error is logged against the venue and reported as the default failure
                // message.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                return mDefaultRateRuleMessage;
            }
            return lErrorText;
        }
        #endregion
    }
 }
