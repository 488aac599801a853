/*
 * Reads and writes venue rows in SdVenues and works out per-day room availability from SdRooms,
 * SdReservations and the channel link tables. All of it runs through static methods that each open
 * their own SdlDB connection unless one is passed in. loadAll is the central reader. getVenue,
 * loadVenue, loadChannelVenues and the mVenues property all call it, so every call queries the
 * database again. Narrower readers serve channel integrations. The availability methods subtract
 * active, non-no-show reservations from room counts, often limited to rooms that a channel maps in
 * SxChannelRooms. The static mGroupName, set by the constructor, narrows every later loadAll. Most
 * methods log failures through SdlDB.WriteLog and rethrow them wrapped.
 */
using System.Data;
using System.Data.SqlClient;
using CurrencyCodes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using LanteLio;

namespace LANREVO
{
    /// <summary>
    /// Summary description for venues
    /// </summary>
    [Serializable]
    public class SdlVenues
    {
        /// <summary>
        /// Each read runs loadAll() with no venue or channel filter, so it returns a fresh array
        /// built by a full SdVenues query every time; only the static group name narrows it.
        /// Reading it once into a local, as getVenue does, keeps a lookup to a single query instead
        /// of one per access.
        /// </summary>
        public static SdlVenue[] mVenues { get { return loadAll(); } }
        /// <summary>
        /// Colour set that GetWebsiteColours fills from either the channel's or the venue's stored
        /// RGB columns. A field that the method never reaches, because no row was found, keeps
        /// default(Color), which is Color.Empty, rather than one of the fallback colours.
        /// </summary>
        public struct WebsiteColours
        {
            public Color PanelColor;
            public Color PanelFontColor;
            public Color PanelBodyColor;
            public Color PanelBodyFontColor;
            public Color BackgroundColor;
            public Color GridHeaderColor;
            public Color GridHeaderFontColor;
            public Color ButtonBackgroundColor;
            public Color ButtonFontColor;
            public Color ButtonHoverBackgroundColor;
            public Color ButtonHoverFontColor;
            public Color CalendarSoldColour;
            public Color CalendarSpecialsColour;
            public Color CalendarCurrentDateColour;
        }

        /// <summary>
        /// One day of one room's availability as read by GetAvailabilityPerRoomType. Available
        /// holds the value the query emits through SdlDB.SQLBoolean, read back as an int: the true
        /// value when no qualifying reservation covers that room on Date. It is not a count of
        /// rooms.
        /// </summary>
        public struct Availability
        {
            public DateTime Date;
            public int Available;
        }

        /// <summary>
        /// Groups the per-day Availability entries of one room (ProductID).
        /// GetAvailabilityPerRoomType creates one of these per room from the first night's result
        /// set and appends each later night to the same entry.
        /// </summary>
        public struct AvailabilityProduct
        {
            public int ProductID;
            public List<Availability> Availability;
        }

        /// <summary>
        /// Group filter shared by the whole process. Because it is static, any constructor call
        /// changes which venues every later loadAll returns, for every caller and thread. An empty
        /// string means no GroupName1 condition; a null value is sent to SQL as an empty string but
        /// still adds the condition.
        /// </summary>
        private static string mGroupName = "";

        /// <summary>
        /// Stores pGroupName before touching mVenues, so the load that reading the property
        /// triggers is already filtered by this group.
        /// </summary>
        public SdlVenues(SqlConnection conn, string pGroupName)
        {
            mGroupName = pGroupName;
            // Reading mVenues here already performs a full load through loadAll; a database
            // failure surfaces as the exception loadAll throws, not as a null value.
            if (mVenues == null)
            {
                loadAll();
            }
        }

        /// <summary>
        /// Gets a venue from the currently loaded venue collection
        /// </summary>
        /// <param name="venueID">the venue with this ID will be returned</param>
        /// <returns></returns>
        public static SdlVenue getVenue(int venueID)
        {
            // One read of mVenues means one full load per call, even for IDs that are then
            // rejected; the linear scan afterwards compares VenueID only. Non-positive IDs and IDs
            // that are not in the current group return null.
            SdlVenue[] venues = mVenues;
            if (venues != null && venueID > 0)
            {
                foreach (SdlVenue V in venues)
                {
                    if (venueID == V.VenueID)
                        return V;
                }
            }
            return null;
        }


        /// <summary>
        /// Deletes a venue
        /// </summary>
        /// <param name="venueID">the venue with this ID will be deleted</param>
        /// <returns></returns>
        public static bool delete(int venueID)
        {
            // Returns true only when the DeleteVenue stored procedure ran without throwing. It
            // does not check how many rows were affected, so an unknown ID still gives true.
            // Negative IDs skip the call and return false, while zero is passed through to the
            // procedure.
            bool rVal = false;
            SqlConnection theConn = SdlDB.newConnection();
            if (venueID >= 0)
            {
                try
                {
                    theConn.Open();
                    SqlCommand sql = new SqlCommand("DeleteVenue", theConn);
                    sql.Parameters.Add("@VenueID", SqlDbType.Int).Value = venueID;
                    sql.CommandType = CommandType.StoredProcedure;
                    sql.ExecuteNonQuery();
                    theConn.Close();
                    rVal = true;
                }
                catch (Exception err)
                {
                    // On failure the connection is closed, the error is logged against the venue,
                    // and false is returned instead of rethrowing, unlike most methods in this
                    // class.
                    theConn.Close();
                    SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                    return false;
                }

            }
            return rVal;
        }


        /// <summary>
        /// Writes the details the PMS sends of its venue (PMS2WEB.UploadVenueInfo) to the venue's SdVenues row, made
        /// when the CRS has none yet; the columns are those loadAll reads them from. Images go separately (SdlImage).
        /// </summary>
        internal static bool saveFromPMS(SdlVenue pVenue)
        {
            // VenueID is required because both the UPDATE and the fallback INSERT key on it; the
            // INSERT writes the ID explicitly rather than letting the table assign one.
            if (pVenue.VenueID <= 0)
            {
                return false;
            }
            // Each parameter name without its leading @ must equal an SdVenues column name,
            // because both the SET list and the INSERT column list are derived from these names.
            // Null strings become empty strings. The three list properties are joined with commas,
            // matching how loadAll splits Location, FacilitiesProvided and ExtWebsites on commas.
            // @WebDescription carries TermsAndConditions, the mirror of loadAll reading
            // WebDescription into TermsAndConditions.
            List<SqlParameter> lColumns = new List<SqlParameter>
            {
                new SqlParameter("@Rooms", pVenue.Rooms), new SqlParameter("@Name", pVenue.Name ?? ""),
                new SqlParameter("@Groupname1", pVenue.Groupname1 ?? ""), new SqlParameter("@Groupname2", pVenue.Groupname2 ?? ""),
                new SqlParameter("@Groupname3", pVenue.Groupname3 ?? ""), new SqlParameter("@Website", pVenue.Website ?? ""),
                new SqlParameter("@PostalAddress", pVenue.PostalAddress ?? ""), new SqlParameter("@PostalProv", pVenue.PostalProv ?? ""),
                new SqlParameter("@PostalCode", pVenue.PostalCode ?? ""), new SqlParameter("@PostalCity", pVenue.PostalCity ?? ""),
                new SqlParameter("@PostalCountryID", pVenue.PostalCountryID), new SqlParameter("@PhysicalAddress", pVenue.PhysicalAddress ?? ""),
                new SqlParameter("@PhysicalProv", pVenue.PhysicalProv ?? ""), new SqlParameter("@PhysicalCode", pVenue.PhysicalCode ?? ""),
                new SqlParameter("@PhysicalCity", pVenue.PhysicalCity ?? ""), new SqlParameter("@PhysicalCountryID", pVenue.PhysicalCountryID),
                new SqlParameter("@AdminLastname", pVenue.AdminLastname ?? ""), new SqlParameter("@AdminFirstname", pVenue.AdminFirstname ?? ""),
                new SqlParameter("@AdminCell", pVenue.AdminCell ?? ""), new SqlParameter("@AdminTell", pVenue.AdminTell ?? ""),
                new SqlParameter("@AdminFax", pVenue.AdminFax ?? ""), new SqlParameter("@AdminEmail", pVenue.AdminEmail ?? ""),
                new SqlParameter("@TechicalLastname", pVenue.TechicalLastname ?? ""), new SqlParameter("@TechicalFirstname", pVenue.TechicalFirstname ?? ""),
                new SqlParameter("@TechicalCell", pVenue.TechicalCell ?? ""), new SqlParameter("@TechicalTell", pVenue.TechicalTell ?? ""),
                new SqlParameter("@TechicalFax", pVenue.TechicalFax ?? ""), new SqlParameter("@TechicalEmail", pVenue.TechicalEmail ?? ""),
                new SqlParameter("@CommPerc", pVenue.CommPerc), new SqlParameter("@CommAmount", pVenue.CommAmount),
                new SqlParameter("@CommMontlyAmount", pVenue.CommMontlyAmount), new SqlParameter("@CommCurrency", pVenue.CommCurrency),
                new SqlParameter("@CommAuthorised", pVenue.CommAuthorised), new SqlParameter("@MaxGuests", pVenue.MaxGuests),
                new SqlParameter("@Location", string.Join(",", pVenue.Location.ToArray())), new SqlParameter("@VenueType", pVenue.VenueType ?? ""),
                new SqlParameter("@SinglesFrom", pVenue.SinglesFrom), new SqlParameter("@DormsFrom", pVenue.DormsFrom),
                new SqlParameter("@SharingFrom", pVenue.SharingFrom), new SqlParameter("@ChildPolicy", pVenue.ChildPolicy ?? ""),
                new SqlParameter("@StarGrading", pVenue.StarGrading), new SqlParameter("@WebDescriptionShort", pVenue.WebDescriptionShort ?? ""),
                new SqlParameter("@WebDescription", pVenue.TermsAndConditions ?? ""), new SqlParameter("@Attractions", pVenue.Attractions ?? ""),
                new SqlParameter("@EventsActivities", pVenue.EventsAcivities ?? ""), new SqlParameter("@FacilitiesProvided", string.Join(",", pVenue.FacilitiesProvided.ToArray())),
                new SqlParameter("@LanguagesSpoken", pVenue.LanguagesSpoken ?? ""), new SqlParameter("@TimeArrive", pVenue.TimeArrive ?? ""),
                new SqlParameter("@TimeDepart", pVenue.TimeDepart ?? ""), new SqlParameter("@Latitude", pVenue.Latitude),
                new SqlParameter("@Longitude", pVenue.Longitude), new SqlParameter("@Directions", pVenue.Directions ?? ""),
                new SqlParameter("@WebCancellationPolicy", pVenue.WebCancellationPolicy ?? ""), new SqlParameter("@DistFromAirport", pVenue.DistFromAirport ?? ""),
                new SqlParameter("@AirportName", pVenue.AirportName ?? ""), new SqlParameter("@ExtWebsites", string.Join(",", pVenue.ExtWebsites.ToArray())),
                new SqlParameter("@Child1Label", pVenue.Child1Text ?? ""), new SqlParameter("@Child2Label", pVenue.Child2Text ?? ""),
                new SqlParameter("@Child3Label", pVenue.Child3Text ?? ""), new SqlParameter("@UseTax", pVenue.UseTax),
                new SqlParameter("@TaxPercentage", pVenue.TaxPercentage),
                new SqlParameter("@ProvisionalStatusFontColour", pVenue.ProvisionalStatusFontColour ?? ""), new SqlParameter("@ProvisionalStatusFillColour", pVenue.ProvisionalStatusFillColour ?? ""),
                new SqlParameter("@ConfirmedStatusFontColour", pVenue.ConfirmedStatusFontColour ?? ""), new SqlParameter("@ConfirmedStatusFillColour", pVenue.ConfirmedStatusFillColour ?? ""),
                new SqlParameter("@InHouseStatusFontColour", pVenue.InHouseStatusFontColour ?? ""), new SqlParameter("@InHouseStatusFillColour", pVenue.InHouseStatusFillColour ?? ""),
                new SqlParameter("@CheckedOutStatusFontColour", pVenue.CheckedOutStatusFontColour ?? ""), new SqlParameter("@CheckedOutStatusFillColour", pVenue.CheckedOutStatusFillColour ?? ""),
                new SqlParameter("@ActiveOutStatusFontColour", pVenue.ActiveOutStatusFontColour ?? ""), new SqlParameter("@ActiveOutStatusFillColour", pVenue.ActiveOutStatusFillColour ?? ""),
                new SqlParameter("@EnforceBusinessSource", pVenue.EnforceBusinessSource), new SqlParameter("@EnforceModeOfTravel", pVenue.EnforceModeOfTravel)
            };
            // Example: for @Rooms, lNames gets Rooms and lSets gets Rooms=@Rooms. Joined, the sets
            // give UPDATE SdVenues SET Rooms=@Rooms,Name=@Name,... WHERE VenueID=@VenueID.
            List<string> lNames = new List<string>();
            List<string> lSets = new List<string>();
            foreach (SqlParameter lColumn in lColumns)
            {
                lNames.Add(lColumn.ParameterName.Substring(1));
                lSets.Add(lColumn.ParameterName.Substring(1) + "=" + lColumn.ParameterName);
            }
            // The using block disposes the connection on every exit path. Database errors are not
            // caught or logged here; they propagate to the caller.
            using (SqlConnection theConn = SdlDB.newConnection())
            {
                theConn.Open();
                SqlCommand sqlComms = new SqlCommand("UPDATE SdVenues SET " + string.Join(",", lSets) + " WHERE VenueID=@VenueID", theConn);
                sqlComms.Parameters.AddRange(lColumns.ToArray());
                sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenue.VenueID;
                // A positive row count means the venue row already existed and has been updated,
                // so the INSERT is skipped and true is returned.
                if (sqlComms.ExecuteNonQuery() > 0)
                {
                    return true;
                }
                // Reuses the same command with its attached parameters and only swaps the text.
                // The INSERT names VenueID first and then every column in the same order as the
                // VALUES list, e.g. (VenueID,Rooms,Name,...) VALUES (@VenueID,@Rooms,@Name,...).
                // Its row count decides the result.
                sqlComms.CommandText = "INSERT INTO SdVenues (VenueID," + string.Join(",", lNames) + ") VALUES (@VenueID,@" + string.Join(",@", lNames) + ")";
                return sqlComms.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// "ClientID,Name" of each of the venues that the help desk's clients (SdlDB.SHDConnection) know.
        /// </summary>
        internal static List<string> GetClientNames(int[] pVenueIDs)
        {
            // A null ID array is treated as empty and gives an empty list. Each ID costs one query
            // on the same open connection, and venue IDs are looked up as ClientID values. IDs
            // with no Clients row are skipped, so the result can be shorter than the input and
            // does not keep positions.
            List<string> lNames = new List<string>();
            using (SqlConnection clientData = SdlDB.SHDConnection)
            {
                clientData.Open();
                foreach (int lVenueID in pVenueIDs ?? new int[0])
                {
                    SqlCommand sqlComms = new SqlCommand("SELECT ClientID, Name FROM Clients WITH (NOLOCK) WHERE ClientID=@ClientID", clientData);
                    sqlComms.Parameters.Add("@ClientID", SqlDbType.Int).Value = lVenueID;
                    using (SqlDataReader sRes = sqlComms.ExecuteReader())
                    {
                        if (sRes.Read())
                        {
                            // Each entry is the ClientID, a comma, then the Name, e.g. 1207,Sunset
                            // Lodge.
                            lNames.Add(SdlDB.SQLGetId(sRes, 0) + "," + SdlDB.SQLGetString(sRes, 1));
                        }
                    }
                }
            }
            return lNames;
        }

        /// <summary>
        /// Loads all Venues in the Backpack
        /// </summary>
        /// <returns></returns>
        public static SdlVenue[] loadAllBackpackers()
        {

            // Passing true adds VenueType = 'Backpacker' to the filter, on top of any group filter
            // from mGroupName.
            return loadAll(true);
        }


        /// <summary>
        /// Loads all of the venues for a given channel
        /// </summary>
        /// <param name="channelID"></param>
        /// <returns></returns>
        public static SdlVenue[] loadChannelVenues(int channelID)
        {

            // A channel ID of zero or below adds no channel condition, so it returns the same set
            // as loadAll().
            return loadAll(false, channelID);
        }


        /// <summary>
        /// ID and name pair returned by loadSRSVenues; nothing else of the venue is read for it.
        /// </summary>
        public struct SRSVenue
        {
            public int VenueID;
            public string Name;
        }

        /// <summary>
        /// Same result as the mVenues property: every venue in the current group, ordered by Name,
        /// without the backpacker or channel conditions.
        /// </summary>
        public static SdlVenue[] loadAll()
        {
            return loadAll(false);
        }

        /// <summary>
        /// The one venue pVenueID, read as loadAll reads every venue; null when there is no such venue.
        /// </summary>
        internal static SdlVenue loadVenue(int pVenueID, SqlConnection pConnection)
        {
            // Passing the venue ID adds VenueID = @VenueID to the filter, but the group filter
            // still applies, so a venue outside the current mGroupName is reported as missing
            // (null). pConnection is opened and closed inside loadAll, so it must be closed when
            // it is passed in.
            SdlVenue[] venues = loadAll(false, -1, pVenueID, pConnection);
            return venues.Length > 0 ? venues[0] : null;
        }
        /// <summary>
        /// Loads all of the venues that have been stored
        /// </summary>
        /// <returns></returns>
        private static SdlVenue[] loadAll(bool pOnlyBackpackers, int channelID = -1, int venueID = -1, SqlConnection pConnection = null)
        {
            string station = "";
            string filter = "";
            // A supplied connection is used instead of a new one, but loadAll still opens and
            // closes it itself. Passing a connection that is already open makes Open throw.
            // Neither connection is disposed here.
            SqlConnection theConn = pConnection ?? SdlDB.newConnection();
            List<SdlVenue> rVal = new List<SdlVenue>();
            SdlVenue thisVenue;
            DataSet thisDataSet = new DataSet();

            try
            {
                // Filter clauses are appended in a fixed order (group, backpacker, channel,
                // venue). Each later clause checks for an existing WHERE to choose between WHERE
                // and AND. Example: a group name and channelID 7 give WHERE GroupName1 =
                // @GroupName AND VenueID IN (SELECT VenueID FROM SdVenueChannels ... WHERE
                // ChannelID = 7).
                if (mGroupName != "")
                    filter = " WHERE GroupName1 = @GroupName";
                if (pOnlyBackpackers)
                {
                    if (filter.Contains("WHERE"))
                        filter += " AND ";
                    else
                        filter += " WHERE ";
                    filter += " VenueType = 'Backpacker'";
                }
                if (channelID > 0)
                {
                    if (filter.Contains("WHERE"))
                        filter += " AND ";
                    else
                        filter += " WHERE ";
                    // channelID is an int, so concatenating it can only add digits to the SQL
                    // text. Only venues linked to that channel in SdVenueChannels pass.
                    filter += " VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + channelID + ")";
                }                
                if (venueID > 0)
                {
                    filter += (filter.Contains("WHERE") ? " AND " : " WHERE ") + " VenueID = @VenueID";
                }
                // Column order here is the contract for the positional row[n] reads below: row[0]
                // is VenueID, row[41] Location, row[64] LogoImage, row[100] the button background
                // red, and row[261] SMSConfNumbers. Inserting a column anywhere but the end shifts
                // every later index and silently misassigns fields.
                string sSql = "SELECT VenueID,Rooms,Name,Groupname1,Groupname2,Groupname3,Website,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,AdminLastname,AdminFirstname,AdminCell,AdminTell,AdminFax,AdminEmail,TechicalLastname,TechicalFirstname,TechicalCell,TechicalTell,TechicalFax,TechicalEmail,CommPerc,CommAmount,CommMontlyAmount,CommCurrency,CommAuthorised,eResUserName,eResPassword,eResIPAddress,eResPort,In1UserName,In1Password,MaxGuests,Location,VenueType,SinglesFrom,DormsFrom,SharingFrom,ChildPolicy,StarGrading,WebDescriptionShort,WebDescription,Attractions,EventsActivities,FacilitiesProvided,LanguagesSpoken,TimeArrive,TimeDepart,RoomTypes,Latitude,Longitude,Directions,WebCancellationPolicy,DistFromAirport,AirportName,ExtWebsites,LogoImage,MainImage,SmallImage,RoomsImage,FacilitiesImage,WebsiteBackgroundColorR,WebsiteBackgroundColorG,WebsiteBackgroundColorB,WebsiteVenueNameColorR,WebsiteVenueNameColorG,WebsiteVenueNameColorB,WebsitePanelColorR,WebsitePanelColorG,WebsitePanelColorB,WebsitePanelFontColorR,WebsitePanelFontColorG,WebsitePanelFontColorB,WebsiteGridHeaderColorR,WebsiteGridHeaderColorG,WebsiteGridHeaderColorB,WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB,StaahUserName,StaahPassword,Child1Label,Child2Label,Child3Label,JalvaNixUserName,JalvaNixPassword,JalvaNixServiceURL,UseTax,TaxPercentage,LabelContactText1,LabelContactText2,ShowExtraAvailability,WebsiteButtonBackgroundColorR,WebsiteButtonBackgroundColorG,WebsiteButtonBackgroundColorB,WebsiteButtonFontColorR,WebsiteButtonFontColorG,WebsiteButtonFontColorB,WebsiteButtonHoverBackgroundColorR,WebsiteButtonHoverBackgroundColorG,WebsiteButtonHoverBackgroundColorB,WebsiteButtonHoverFontColorR,WebsiteButtonHoverFontColorG,WebsiteButtonHoverFontColorB,IntegratorID,CurrencySymbol,DefaultCountry,ConfirmationDepositPercentage,Levy1Name,Levy2Name,Levy1Percentage,Levy2Percentage,Levy1AccomOnly,Levy2AccomOnly,Levy1RateType,Levy2RateType,TaxName,AllowInvoiceCancel,InvoiceSummaryDisplayed,CompanyRegNo,VATRegNo,ApplyLevy1OnPackageExtras,ApplyLevy2OnPackageExtras,InvoiceHeader,ProFormaHeader,LevyHeading,InvoiceMessage,ProFormaMessage,BankName,BankBranchName,BankBranchCode,BankAccountHolder,BankAccountNumber,BankSwiftCode,InvoiceBanking,ProFormaBanking,InvoiceCancel,ProFormaCancel,DefaultRateNameID,BookingComPassword,BookingComUserName,DepositDueDays,DepositDueFromDateCreated,EnforceCC,ReservationText1,ReservationText2,ReservationText3,ReservationText4,SurveyEmailAddress,GuestRevuActive,SurveyManualControlActive,MajesticActive,RevinateActive,RevinateUsername,RevinatePassword,eGuestSurvActive,eGuestSurvUserID,eGuestSurvPassword,eGuestSurvEstID,EverlyticActive,EverlyticUserName,EverlyticAPIKey,PayNowID,ExpediaPassword,ExpediaUserName,TripAdvisorAPIKey,AgodaAPIKey,ProvisionalStatusFontColour,ProvisionalStatusFillColour,ConfirmedStatusFontColour,ConfirmedStatusFillColour,InHouseStatusFontColour,InHouseStatusFillColour,CheckedOutStatusFontColour,CheckedOutStatusFillColour,ActiveOutStatusFontColour,ActiveOutStatusFillColour,Font,EnforceBusinessSource,EnforceModeOfTravel,ShowNumAvailRooms,WebsitePanelBodyColorR,WebsitePanelBodyColorG,WebsitePanelBodyColorB,WebsitePanelBodyFontColorR,WebsitePanelBodyFontColorG,WebsitePanelBodyFontColorB,WebsiteCalendarSoldColorR,WebsiteCalendarSoldColorG,WebsiteCalendarSoldColorB,WebsiteCalendarCurrentDateColorR,WebsiteCalendarCurrentDateColorG,WebsiteCalendarCurrentDateColorB,WebsiteCalendarSpecialsColorR,WebsiteCalendarSpecialsColorG,WebsiteCalendarSpecialsColorB,SendGuestConfirmationSMS,SendVenueConfirmationSMS,GuestOnlineAccount,eResServiceURL,BookingComLegalEntityID,WebCancellationPolicy2,PetsPolicy,ChildPolicy2,GuestIdentification,InformArrivalTime,Renovation,PayBeforeStay,SecurityDeposit,SecurityDepositAmount,AirportCode,TransportPrice,JourneyTime,TransportArranged,TransportType,TattooRestriction,RenovationFrom,RenovationTo,HasRestaurant,BreakfastPrice,BookingSuiteAuthorised,EnforceMobileNo,EnforceTelNo,EnforceAddress,EnforceNationality,ShowBusinessSource,ShowModeOfTravel,ShowMobileNo,ShowTelNo,ShowAddress,ShowNationality,BookingComCAPIAuthorised,ExpediaHotelCollect,BookingComVenueName,SecurityDepositCollectMethod,SecurityDepositCollectWhen,SecurityDepositCollectNumDays,SecurityDepositReturnMethod,SecurityDepositReturnWhen,EnforceIDPassport,ShowIDPassport,PayGateCompanyID,PayGatePassword,SaveCancelAsNoShow,ShowAvailability,AllowPayLater,GoogleMapsPin,SetIntCatTaxed,GoogleHotelPropertyName,GoogleHotelActivated,GoogleHotelLinked,DisplayUnitsLeft,AfterHoursCell,SMSConfNumbers FROM SdVenues (NOLOCK) " + filter + " ORDER BY Name";

                theConn.Open();
                // CommandTimeout 0 lets the query run with no time limit, which matters because
                // each row includes five image blobs and the unfiltered load reads every venue.
                SqlCommand sqlComms = new SqlCommand(sSql, theConn) { CommandTimeout = 0 };
                // Both parameters are always added even when the filter does not use them, which
                // SQL Server accepts. A null group name is sent as an empty string.
                sqlComms.Parameters.Add("@GroupName", SqlDbType.NVarChar).Value = mGroupName ?? "";
                sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = venueID;
                // Fill sees an already open connection and leaves it open, so the explicit Close
                // below releases it. All rows are buffered in the DataSet before any mapping
                // starts, so the connection is free while the rows are converted.
                SqlDataAdapter ad = new SqlDataAdapter(sqlComms);
                ad.Fill(thisDataSet);
                theConn.Close();

                // Each row becomes a new SdlVenue. A failure on any non-image column, such as a
                // bad cast, aborts the whole load through the outer catch, so one malformed venue
                // row stops every venue in the call from loading.
                foreach (DataRow row in thisDataSet.Tables[0].Rows)
                {
                    thisVenue = new SdlVenue();
                    thisVenue.VenueID = SdlDB.DataSetGetId(row[0]);
                    thisVenue.Rooms = SdlDB.DataSetGetId(row[1]);
                    thisVenue.Name = SdlDB.DataSetGetString(row[2]);
                    thisVenue.Groupname1 = SdlDB.DataSetGetString(row[3]);
                    thisVenue.Groupname2 = SdlDB.DataSetGetString(row[4]);
                    thisVenue.Groupname3 = SdlDB.DataSetGetString(row[5]);
                    thisVenue.Website = SdlDB.DataSetGetString(row[6]);
                    thisVenue.PostalAddress = SdlDB.DataSetGetString(row[7]);
                    thisVenue.PostalProv = SdlDB.DataSetGetString(row[8]);
                    thisVenue.PostalCode = SdlDB.DataSetGetString(row[9]);
                    thisVenue.PostalCity = SdlDB.DataSetGetString(row[10]);
                    thisVenue.PostalCountryID = SdlDB.DataSetGetId(row[11]);
                    thisVenue.PhysicalAddress = SdlDB.DataSetGetString(row[12]);
                    thisVenue.PhysicalProv = SdlDB.DataSetGetString(row[13]);
                    thisVenue.PhysicalCode = SdlDB.DataSetGetString(row[14]);
                    thisVenue.PhysicalCity = SdlDB.DataSetGetString(row[15]);
                    thisVenue.PhysicalCountryID = SdlDB.DataSetGetId(row[16]);
                    thisVenue.AdminLastname = SdlDB.DataSetGetString(row[17]);
                    thisVenue.AdminFirstname = SdlDB.DataSetGetString(row[18]);
                    thisVenue.AdminCell = SdlDB.DataSetGetString(row[19]);
                    thisVenue.AdminTell = SdlDB.DataSetGetString(row[20]);
                    thisVenue.AdminFax = SdlDB.DataSetGetString(row[21]);
                    thisVenue.AdminEmail = SdlDB.DataSetGetString(row[22]);
                    thisVenue.TechicalLastname = SdlDB.DataSetGetString(row[23]);
                    thisVenue.TechicalFirstname = SdlDB.DataSetGetString(row[24]);
                    thisVenue.TechicalCell = SdlDB.DataSetGetString(row[25]);
                    thisVenue.TechicalTell = SdlDB.DataSetGetString(row[26]);
                    thisVenue.TechicalFax = SdlDB.DataSetGetString(row[27]);
                    thisVenue.TechicalEmail = SdlDB.DataSetGetString(row[28]);
                    thisVenue.CommPerc = SdlDB.DataSetGetFloat(row[29]);
                    thisVenue.CommAmount = SdlDB.DataSetGetDecimal(row[30]);
                    thisVenue.CommMontlyAmount = SdlDB.DataSetGetDecimal(row[31]);
                    thisVenue.CommCurrency = SdlDB.DataSetGetId(row[32]);
                    thisVenue.CommAuthorised = SdlDB.DataSetGetId(row[33]);
                    thisVenue.eResUserName = SdlDB.DataSetGetString(row[34]);
                    thisVenue.eResPassword = SdlDB.DataSetGetString(row[35]);
                    thisVenue.eResIPAddress = SdlDB.DataSetGetString(row[36]);
                    thisVenue.eResPort = SdlDB.DataSetGetId(row[37]);
                    thisVenue.In1UserName = SdlDB.DataSetGetString(row[38]);
                    thisVenue.In1Password = SdlDB.DataSetGetString(row[39]);

                    // MaxGuests and StarGrading are converted with Convert.ToInt32 rather than an
                    // SdlDB helper, so any numeric column type is accepted, and they are 0 when
                    // the column is null.
                    if (row[40] != null && row[40] != DBNull.Value)
                        thisVenue.MaxGuests = Convert.ToInt32(row[40]);
                    else
                        thisVenue.MaxGuests = 0;

                    // When the column text is empty, Split returns one empty string, so Location
                    // gets a single empty entry rather than staying empty; 'A,B' gives two
                    // entries. AddRange appends, so the SdlVenue must already hold an existing
                    // list.
                    station = "";
                    station = SdlDB.DataSetGetString(row[41]);
                    thisVenue.Location.AddRange(station.Split(','));

                    thisVenue.VenueType = SdlDB.DataSetGetString(row[42]);
                    thisVenue.SinglesFrom = SdlDB.DataSetGetDecimal(row[43]);
                    thisVenue.DormsFrom = SdlDB.DataSetGetDecimal(row[44]);
                    thisVenue.SharingFrom = SdlDB.DataSetGetDecimal(row[45]);
                    thisVenue.ChildPolicy = SdlDB.DataSetGetString(row[46]);


                    if (row[47] != null && row[47] != DBNull.Value)
                        thisVenue.StarGrading = Convert.ToInt32(row[47]);
                    else
                        thisVenue.StarGrading = 0;


                    thisVenue.WebDescriptionShort = SdlDB.DataSetGetString(row[48]);
                    // WebDescription is read into TermsAndConditions; saveFromPMS writes the same
                    // property back to the same column, so the pair round-trips.
                    thisVenue.TermsAndConditions = SdlDB.DataSetGetString(row[49]);
                    thisVenue.Attractions = SdlDB.DataSetGetString(row[50]);
                    thisVenue.EventsAcivities = SdlDB.DataSetGetString(row[51]);

                    // FacilitiesProvided uses the same comma split as Location, including the
                    // single empty entry for empty text.
                    station = "";
                    station = SdlDB.DataSetGetString(row[52]);

                    thisVenue.FacilitiesProvided.AddRange(station.Split(','));
                    thisVenue.LanguagesSpoken = SdlDB.DataSetGetString(row[53]);

                    // Null arrival and departure times default to 14:00 and 10:00. Other values
                    // are kept as the stored text with no format check.
                    if (row[54] != null && row[54] != DBNull.Value)
                        thisVenue.TimeArrive = Convert.ToString(row[54]);
                    else
                        thisVenue.TimeArrive = "14:00";

                    if (row[55] != null && row[55] != DBNull.Value)
                        thisVenue.TimeDepart = Convert.ToString(row[55]);
                    else
                        thisVenue.TimeDepart = "10:00";


                    // Latitude and Longitude default to 0 when null, which looks the same as a
                    // stored 0 coordinate to callers.
                    if (row[57] != null && row[57] != DBNull.Value)
                        thisVenue.Latitude = Convert.ToDouble(row[57]);
                    else
                        thisVenue.Latitude = 0;


                    if (row[58] != null && row[58] != DBNull.Value)
                        thisVenue.Longitude = Convert.ToDouble(row[58]);
                    else
                        thisVenue.Longitude = 0;


                    thisVenue.Directions = SdlDB.DataSetGetString(row[59]);
                    thisVenue.WebCancellationPolicy = SdlDB.DataSetGetString(row[60]);
                    thisVenue.DistFromAirport = SdlDB.DataSetGetString(row[61]);
                    thisVenue.AirportName = SdlDB.DataSetGetString(row[62]);


                    station = "";
                    station = SdlDB.DataSetGetString(row[63]);
                    thisVenue.ExtWebsites.AddRange(station.Split(','));

                    // Each image is decoded in its own try, so a corrupt blob is logged through
                    // APIWriteLog and skipped, leaving that image at its prior value, while the
                    // rest of the venue still loads. The MemoryStream is left open because a GDI+
                    // Bitmap needs its source stream to stay open for the Bitmap's lifetime.
                    try
                    {
                        if (row[64] != null && row[64] != DBNull.Value)
                        {
                            MemoryStream rStream = new MemoryStream((byte[])row[64]);
                            thisVenue.LogoImage = new Bitmap(rStream);
                        }
                        else
                            thisVenue.LogoImage = null;
                    }
                    catch (Exception err)
                    {
                        SdlDB.APIWriteLog(thisVenue.VenueID, new Exception("Logo Image not Valid", err), SdlDB.LogType.System);
                    }

                    try
                    {
                        if (row[65] != null && row[65] != DBNull.Value)
                        {
                            MemoryStream rStream = new MemoryStream((byte[])row[65]);
                            thisVenue.MainImage = new Bitmap(rStream);
                        }
                        else
                            thisVenue.MainImage = null;
                    }
                    catch (Exception err)
                    {
                        SdlDB.APIWriteLog(thisVenue.VenueID, new Exception("Main Image not Valid", err), SdlDB.LogType.System);
                    }

                    try
                    {
                        if (row[66] != null && row[66] != DBNull.Value)
                        {
                            MemoryStream rStream = new MemoryStream((byte[])row[66]);
                            thisVenue.SmallImage = new Bitmap(rStream);
                        }
                        else
                            thisVenue.SmallImage = null;
                    }
                    catch (Exception err)
                    {
                        SdlDB.APIWriteLog(thisVenue.VenueID, new Exception("Small Image not Valid", err), SdlDB.LogType.System);
                    }

                    try
                    {
                        if (row[67] != null && row[67] != DBNull.Value)
                        {
                            MemoryStream rStream = new MemoryStream((byte[])row[67]);
                            thisVenue.RoomsImage = new Bitmap(rStream);
                        }
                        else
                            thisVenue.RoomsImage = null;
                    }
                    catch (Exception err)
                    {
                        SdlDB.APIWriteLog(thisVenue.VenueID, new Exception("Rooms Image not Valid", err), SdlDB.LogType.System);
                    }

                    try
                    {
                        if (row[68] != null && row[68] != DBNull.Value)
                        {
                            MemoryStream rStream = new MemoryStream((byte[])row[68]);
                            thisVenue.FacilitiesImage = new Bitmap(rStream);
                        }
                        else
                            thisVenue.FacilitiesImage = null;
                    }
                    catch (Exception err)
                    {
                        SdlDB.APIWriteLog(thisVenue.VenueID, new Exception("Facilities Image not Valid", err), SdlDB.LogType.System);
                    }

                    // R, G and B are shared by every colour group below. A group that finds a null
                    // component only clears its Loaded flag and keeps the previous group's byte,
                    // so the flag, not the bytes, decides whether a colour is built.
                    // Convert.ToByte throws for values outside 0 to 255, which ends the whole load
                    // through the outer catch.
                    byte R = 0;
                    byte G = 0;
                    byte B = 0;

                    // The Loaded flags are only ever cleared in this loop, never set. A colour is
                    // built only while its flag still holds the value SdlVenue started it with and
                    // all three of its columns were non-null.
                    if (row[69] == null || row[69] == DBNull.Value)
                        thisVenue.WebsiteBackgroundColorLoaded = false;
                    else
                        R = Convert.ToByte(row[69]);

                    if (row[70] == null || row[70] == DBNull.Value)
                        thisVenue.WebsiteBackgroundColorLoaded = false;
                    else
                        G = Convert.ToByte(row[70]);

                    if (row[71] == null || row[71] == DBNull.Value)
                        thisVenue.WebsiteBackgroundColorLoaded = false;
                    else
                        B = Convert.ToByte(row[71]);

                    // Background colour example: columns 20, 40, 60 with the flag still set give
                    // Color.FromArgb(20,40,60), fully opaque; one null among them leaves
                    // WebsiteBackgroundColor untouched.
                    if (thisVenue.WebsiteBackgroundColorLoaded)
                        thisVenue.WebsiteBackgroundColor = Color.FromArgb(R, G, B);

                    if (row[72] == null || row[72] == DBNull.Value)
                        thisVenue.WebsiteVenueNameColorLoaded = false;
                    else
                        R = Convert.ToByte(row[72]);


                    if (row[73] == null || row[73] == DBNull.Value)
                        thisVenue.WebsiteVenueNameColorLoaded = false;
                    else
                        G = Convert.ToByte(row[73]);


                    if (row[74] == null || row[74] == DBNull.Value)
                        thisVenue.WebsiteVenueNameColorLoaded = false;
                    else
                        B = Convert.ToByte(row[74]);

                    if (row[75] == null || row[75] == DBNull.Value)
                        thisVenue.WebsitePanelColorLoaded = false;
                    else
                        R = Convert.ToByte(row[75]);


                    if (row[76] == null || row[76] == DBNull.Value)
                        thisVenue.WebsitePanelColorLoaded = false;
                    else
                        G = Convert.ToByte(row[76]);


                    if (row[77] == null || row[77] == DBNull.Value)
                        thisVenue.WebsitePanelColorLoaded = false;
                    else
                        B = Convert.ToByte(row[77]);

                    // Panel colour follows the same rule: built only when its three columns were
                    // all present and the flag was not cleared.
                    if (thisVenue.WebsitePanelColorLoaded)
                        thisVenue.WebsitePanelColor = Color.FromArgb(R, G, B);

                    if (row[78] == null || row[78] == DBNull.Value)
                        thisVenue.WebsitePanelFontColorLoaded = false;
                    else
                        R = Convert.ToByte(row[78]);


                    if (row[79] == null || row[79] == DBNull.Value)
                        thisVenue.WebsitePanelFontColorLoaded = false;
                    else
                        G = Convert.ToByte(row[79]);


                    if (row[80] == null || row[80] == DBNull.Value)
                        thisVenue.WebsitePanelFontColorLoaded = false;
                    else
                        B = Convert.ToByte(row[80]);

                    if (thisVenue.WebsitePanelFontColorLoaded)
                        thisVenue.WebsitePanelFontColor = Color.FromArgb(R, G, B);

                    if (row[81] == null || row[81] == DBNull.Value)
                        thisVenue.WebsiteGridHeaderColorLoaded = false;
                    else
                        R = Convert.ToByte(row[81]);


                    if (row[82] == null || row[82] == DBNull.Value)
                        thisVenue.WebsiteGridHeaderColorLoaded = false;
                    else
                        G = Convert.ToByte(row[82]);

                    if (row[83] == null || row[83] == DBNull.Value)
                        thisVenue.WebsiteGridHeaderColorLoaded = false;
                    else
                        B = Convert.ToByte(row[83]);

                    if (thisVenue.WebsiteGridHeaderColorLoaded)
                        thisVenue.WebsiteGridHeaderColor = Color.FromArgb(R, G, B);

                    if (row[84] == null || row[84] == DBNull.Value)
                        thisVenue.WebsiteGridHeaderFontColorLoaded = false;
                    else
                        R = Convert.ToByte(row[84]);


                    if (row[85] == null || row[85] == DBNull.Value)
                        thisVenue.WebsiteGridHeaderFontColorLoaded = false;
                    else
                        G = Convert.ToByte(row[85]);


                    if (row[86] == null || row[86] == DBNull.Value)
                        thisVenue.WebsiteGridHeaderFontColorLoaded = false;
                    else
                        B = Convert.ToByte(row[86]);

                    if (thisVenue.WebsiteGridHeaderFontColorLoaded)
                        thisVenue.WebsiteGridHeaderFontColor = Color.FromArgb(R, G, B);

                    // Negative commission currency and authorisation values are clamped to 0, so
                    // later code sees 0 or a positive number.
                    if (thisVenue.CommCurrency < 0)
                        thisVenue.CommCurrency = 0;

                    if (thisVenue.CommAuthorised < 0)
                        thisVenue.CommAuthorised = 0;

                    thisVenue.StaahUserName = SdlDB.DataSetGetString(row[87]);
                    thisVenue.StaahPassword = SdlDB.DataSetGetString(row[88]);

                    thisVenue.Child1Text = SdlDB.DataSetGetString(row[89]);
                    thisVenue.Child2Text = SdlDB.DataSetGetString(row[90]);
                    thisVenue.Child3Text = SdlDB.DataSetGetString(row[91]);
                    thisVenue.JalvaNixUserName = SdlDB.DataSetGetString(row[92]);
                    thisVenue.JalvaNixPassword = SdlDB.DataSetGetString(row[93]);
                    thisVenue.JalvaNixServiceURL = SdlDB.DataSetGetString(row[94]);

                    // UseTax defaults to true when null, unlike most flags in this loop, which
                    // default to false. loadAPIVenues and getAPIVenue default the same column to
                    // false instead.
                    if (row[95] == null || row[95] == DBNull.Value || Convert.ToBoolean(row[95]))
                        thisVenue.UseTax = true;
                    else
                        thisVenue.UseTax = false;

                    // TaxPercentage defaults to 14.0 when null. The (float) cast unboxes directly,
                    // so it only works when the column comes back as System.Single (SQL real). A
                    // SQL float column would arrive as double and throw InvalidCastException.
                    if (row[96] == null || row[96] == DBNull.Value)
                        thisVenue.TaxPercentage = 14.0f;
                    else
                        thisVenue.TaxPercentage = (float)row[96];

                    thisVenue.ContactText1Label = SdlDB.DataSetGetString(row[97]);
                    thisVenue.ContactText2Label = SdlDB.DataSetGetString(row[98]);

                    // Pattern used for most bit columns: null, DBNull or false give false, and
                    // anything Convert.ToBoolean reads as true gives true.
                    if (row[99] == null || row[99] == DBNull.Value || Convert.ToBoolean(row[99]) == false)
                        thisVenue.ShowExtraAvailability = false;
                    else
                        thisVenue.ShowExtraAvailability = true;

                    // Only the R column is checked for null. When R is present, G and B are
                    // converted without checks. A null R gives the default button background
                    // 234,244,255, the same default GetWebsiteColours uses.
                    if (row[100] == null || row[100] == DBNull.Value)
                    {
                        R = 234;
                        G = 244;
                        B = 255;
                    }
                    else
                    {
                        R = Convert.ToByte(row[100]);
                        G = Convert.ToByte(row[101]);
                        B = Convert.ToByte(row[102]);
                    }
                    thisVenue.WebsiteButtonBackgroundColor = Color.FromArgb(R, G, B);

                    // Button font colours default to black (0,0,0) when the R column is null.
                    if (row[103] == null || row[103] == DBNull.Value)
                    {
                        R = 000;
                        G = 000;
                        B = 000;
                    }
                    else
                    {
                        R = Convert.ToByte(row[103]);
                        G = Convert.ToByte(row[104]);
                        B = Convert.ToByte(row[105]);
                    }
                    thisVenue.WebsiteButtonFontColor = Color.FromArgb(R, G, B);

                    // The hover background uses the same 234,244,255 default as the plain button
                    // background, and the hover font below uses black.
                    if (row[106] == null || row[106] == DBNull.Value)
                    {
                        R = 234;
                        G = 244;
                        B = 255;
                    }
                    else
                    {
                        R = Convert.ToByte(row[106]);
                        G = Convert.ToByte(row[107]);
                        B = Convert.ToByte(row[108]);
                    }
                    thisVenue.WebsiteButtonHoverBackgroundColor = Color.FromArgb(R, G, B);

                    if (row[109] == null || row[109] == DBNull.Value)
                    {
                        R = 000;
                        G = 000;
                        B = 000;
                    }
                    else
                    {
                        R = Convert.ToByte(row[109]);
                        G = Convert.ToByte(row[110]);
                        B = Convert.ToByte(row[111]);
                    }
                    thisVenue.WebsiteButtonHoverFontColor = Color.FromArgb(R, G, B);

                    // IntegratorID falls back to 2 only for null; any stored value, including 0 or
                    // negatives, is kept as it is.
                    if (row[112] == null || row[112] == DBNull.Value)
                        thisVenue.IntegratorID = 2; //Default Hosting on LIVE
                    else
                        thisVenue.IntegratorID = Convert.ToInt32(row[112]);

                    // The CurrencySymbol column feeds CRSLITECurrencySymbol, the same mapping both
                    // API venue readers use.
                    thisVenue.CRSLITECurrencySymbol = SdlDB.DataSetGetString(row[113]);
                    thisVenue.DefaultCountry = SdlDB.DataSetGetString(row[114]);
                    thisVenue.ConfirmationDepositPercentage = SdlDB.DataSetGetFloat(row[115]);
                    thisVenue.Levy1Name = SdlDB.DataSetGetString(row[116]);
                    thisVenue.Levy2Name = SdlDB.DataSetGetString(row[117]);
                    thisVenue.Levy1Percentage = SdlDB.DataSetGetFloat(row[118]);
                    thisVenue.Levy2Percentage = SdlDB.DataSetGetFloat(row[119]);

                    if (row[120] == null || row[120] == DBNull.Value || Convert.ToBoolean(row[120]) == false)
                        thisVenue.Levy1AccomOnly = false;
                    else
                        thisVenue.Levy1AccomOnly = true;

                    if (row[121] == null || row[121] == DBNull.Value || Convert.ToBoolean(row[121]) == false)
                        thisVenue.Levy2AccomOnly = false;
                    else
                        thisVenue.Levy2AccomOnly = true;

                    // Levy rate types default to 1 when null; stored values are converted with
                    // Convert.ToInt32, so any numeric column type is accepted.
                    if (row[122] == null || row[122] == DBNull.Value)
                        thisVenue.Levy1RateType = 1;
                    else
                        thisVenue.Levy1RateType = Convert.ToInt32(row[122]);

                    if (row[123] == null || row[123] == DBNull.Value)
                        thisVenue.Levy2RateType = 1;
                    else
                        thisVenue.Levy2RateType = Convert.ToInt32(row[123]);

                    thisVenue.TaxName = SdlDB.DataSetGetString(row[124]);

                    if (row[125] == null || row[125] == DBNull.Value || Convert.ToBoolean(row[125]) == false)
                        thisVenue.AllowInvoiceCancel = false;
                    else
                        thisVenue.AllowInvoiceCancel = true;

                    if (row[126] == null || row[126] == DBNull.Value || Convert.ToBoolean(row[126]) == false)
                        thisVenue.InvoiceSummaryDisplayed = false;
                    else
                        thisVenue.InvoiceSummaryDisplayed = true;

                    thisVenue.CompanyRegNo = SdlDB.DataSetGetString(row[127]);
                    thisVenue.VATRegNo = SdlDB.DataSetGetString(row[128]);

                    if (row[129] == null || row[129] == DBNull.Value || Convert.ToBoolean(row[129]) == false)
                        thisVenue.ApplyLevy1OnPackageExtras = false;
                    else
                        thisVenue.ApplyLevy1OnPackageExtras = true;

                    if (row[130] == null || row[130] == DBNull.Value || Convert.ToBoolean(row[130]) == false)
                        thisVenue.ApplyLevy2OnPackageExtras = false;
                    else
                        thisVenue.ApplyLevy2OnPackageExtras = true;

                    // Document headings fall back to fixed English text when null: Tax Invoice,
                    // Invoice and Levy. An empty stored string is kept as empty and does not
                    // trigger the fallback.
                    if (row[131] == null || row[131] == DBNull.Value)
                        thisVenue.InvoiceHeader = "Tax Invoice";
                    else
                        thisVenue.InvoiceHeader = Convert.ToString(row[131]);

                    if (row[132] == null || row[132] == DBNull.Value)
                        thisVenue.ProFormaHeader = "Invoice";
                    else
                        thisVenue.ProFormaHeader = Convert.ToString(row[132]);

                    if (row[133] == null || row[133] == DBNull.Value)
                        thisVenue.LevyHeading = "Levy";
                    else
                        thisVenue.LevyHeading = Convert.ToString(row[133]);

                    thisVenue.InvoiceMessage = SdlDB.DataSetGetString(row[134]);
                    thisVenue.ProFormaMessage = SdlDB.DataSetGetString(row[135]);
                    thisVenue.BankName = SdlDB.DataSetGetString(row[136]);
                    thisVenue.BankBranchName = SdlDB.DataSetGetString(row[137]);
                    thisVenue.BankBranchCode = SdlDB.DataSetGetString(row[138]);
                    thisVenue.BankAccountHolder = SdlDB.DataSetGetString(row[139]);
                    thisVenue.BankAccountNumber = SdlDB.DataSetGetString(row[140]);
                    thisVenue.BankSwiftCode = SdlDB.DataSetGetString(row[141]);

                    if (row[142] == null || row[142] == DBNull.Value || Convert.ToBoolean(row[142]) == false)
                        thisVenue.InvoiceBanking = false;
                    else
                        thisVenue.InvoiceBanking = true;

                    if (row[143] == null || row[143] == DBNull.Value || Convert.ToBoolean(row[143]) == false)
                        thisVenue.ProFormaBanking = false;
                    else
                        thisVenue.ProFormaBanking = true;

                    if (row[144] == null || row[144] == DBNull.Value || Convert.ToBoolean(row[144]) == false)
                        thisVenue.InvoiceCancel = false;
                    else
                        thisVenue.InvoiceCancel = true;

                    if (row[145] == null || row[145] == DBNull.Value || Convert.ToBoolean(row[145]) == false)
                        thisVenue.ProFormaCancel = false;
                    else
                        thisVenue.ProFormaCancel = true;

                    thisVenue.DefaultRateNameID = SdlDB.DataSetGetId(row[146]);

                    thisVenue.BookingComPassword = SdlDB.DataSetGetString(row[147]);
                    thisVenue.BookingComUserName = SdlDB.DataSetGetString(row[148]);

                    thisVenue.DepositDueDays = SdlDB.DataSetGetId(row[149]);

                    // DepositDueFromDateCreated defaults to true when null, like UseTax, the
                    // reverse of the other flags near it.
                    if (row[150] == null || row[150] == DBNull.Value || Convert.ToBoolean(row[150]))
                        thisVenue.DepositDueFromDateCreated = true;
                    else
                        thisVenue.DepositDueFromDateCreated = false;

                    if (row[151] == null || row[151] == DBNull.Value || Convert.ToBoolean(row[151]) == false)
                        thisVenue.EnforceCC = false;
                    else
                        thisVenue.EnforceCC = true;

                    thisVenue.ReservationText1 = SdlDB.DataSetGetString(row[152]);
                    thisVenue.ReservationText2 = SdlDB.DataSetGetString(row[153]);
                    thisVenue.ReservationText3 = SdlDB.DataSetGetString(row[154]);
                    thisVenue.ReservationText4 = SdlDB.DataSetGetString(row[155]);

                    thisVenue.SurveyEmailAddress = SdlDB.DataSetGetString(row[156]);

                    if (row[157] == null || row[157] == DBNull.Value || Convert.ToBoolean(row[157]) == false)
                        thisVenue.GuestRevuActive = false;
                    else
                        thisVenue.GuestRevuActive = true;

                    if (row[158] == null || row[158] == DBNull.Value || Convert.ToBoolean(row[158]) == false)
                        thisVenue.SurveyManualControlActive = false;
                    else
                        thisVenue.SurveyManualControlActive = true;

                    if (row[159] == null || row[159] == DBNull.Value || Convert.ToBoolean(row[159]) == false)
                        thisVenue.MajesticActive = false;
                    else
                        thisVenue.MajesticActive = true;

                    if (row[160] == null || row[160] == DBNull.Value || Convert.ToBoolean(row[160]) == false)
                        thisVenue.RevinateActive = false;
                    else
                        thisVenue.RevinateActive = true;

                    thisVenue.RevinateUsername =  SdlDB.DataSetGetString(row[161]);
                    thisVenue.RevinatePassword = SdlDB.DataSetGetString(row[162]);

                    if (row[163] == null || row[163] == DBNull.Value || Convert.ToBoolean(row[163]) == false)
                        thisVenue.eGuestSurvActive = false;
                    else
                        thisVenue.eGuestSurvActive = true;

                    thisVenue.eGuestSurvUserID = SdlDB.DataSetGetId(row[164]);
                    thisVenue.eGuestSurvPassword = SdlDB.DataSetGetString(row[165]);
                    thisVenue.eGuestSurvEstID = SdlDB.DataSetGetId(row[166]);

                    if (row[167] == null || row[167] == DBNull.Value || Convert.ToBoolean(row[167]) == false)
                        thisVenue.EverlyticActive = false;
                    else
                        thisVenue.EverlyticActive = true;

                    thisVenue.EverlyticUserName =  SdlDB.DataSetGetString(row[168]);
                    thisVenue.EverlyticAPIKey = SdlDB.DataSetGetString(row[169]);
                    thisVenue.PayNowID =  SdlDB.DataSetGetId(row[170]);
                    thisVenue.ExpediaPassword = SdlDB.DataSetGetString(row[171]);
                    thisVenue.ExpediaUserName = SdlDB.DataSetGetString(row[172]);
                    thisVenue.TripAdvisorAPIKey = SdlDB.DataSetGetString(row[173]);
                    thisVenue.AgodaAPIKey = SdlDB.DataSetGetString(row[174]);

                    thisVenue.ProvisionalStatusFontColour = SdlDB.DataSetGetString(row[175]);
                    thisVenue.ProvisionalStatusFillColour = SdlDB.DataSetGetString(row[176]);
                    thisVenue.ConfirmedStatusFontColour = SdlDB.DataSetGetString(row[177]);
                    thisVenue.ConfirmedStatusFillColour = SdlDB.DataSetGetString(row[178]);
                    thisVenue.InHouseStatusFontColour = SdlDB.DataSetGetString(row[179]);
                    thisVenue.InHouseStatusFillColour = SdlDB.DataSetGetString(row[180]);
                    thisVenue.CheckedOutStatusFontColour = SdlDB.DataSetGetString(row[181]);
                    thisVenue.CheckedOutStatusFillColour = SdlDB.DataSetGetString(row[182]);
                    thisVenue.ActiveOutStatusFontColour = SdlDB.DataSetGetString(row[183]);
                    thisVenue.ActiveOutStatusFillColour = SdlDB.DataSetGetString(row[184]);
                    thisVenue.Font = SdlDB.DataSetGetString(row[185]);

                    if (row[186] == null || row[186] == DBNull.Value || Convert.ToBoolean(row[186]) == false)
                        thisVenue.EnforceBusinessSource = false;
                    else
                        thisVenue.EnforceBusinessSource = true;

                    if (row[187] == null || row[187] == DBNull.Value || Convert.ToBoolean(row[187]) == false)
                        thisVenue.EnforceModeOfTravel = false;
                    else
                        thisVenue.EnforceModeOfTravel = true;

                    if (row[188] == null || row[188] == DBNull.Value || Convert.ToBoolean(row[188]) == false)
                        thisVenue.ShowNumAvailRooms = false;
                    else
                        thisVenue.ShowNumAvailRooms = true;

                    if (row[189] == null || row[189] == DBNull.Value)
                        thisVenue.WebsitePanelBodyColorLoaded = false;
                    else
                        R = Convert.ToByte(row[189]);

                    if (row[190] == null || row[190] == DBNull.Value)
                        thisVenue.WebsitePanelBodyColorLoaded = false;
                    else
                        G = Convert.ToByte(row[190]);

                    if (row[191] == null || row[191] == DBNull.Value)
                        thisVenue.WebsitePanelBodyColorLoaded = false;
                    else
                        B = Convert.ToByte(row[191]);

                    if (thisVenue.WebsitePanelBodyColorLoaded)
                        thisVenue.WebsitePanelBodyColor = Color.FromArgb(R, G, B);

                    if (row[192] == null || row[192] == DBNull.Value)
                        thisVenue.WebsitePanelBodyFontColorLoaded = false;
                    else
                        R = Convert.ToByte(row[192]);

                    if (row[193] == null || row[193] == DBNull.Value)
                        thisVenue.WebsitePanelBodyFontColorLoaded = false;
                    else
                        G = Convert.ToByte(row[193]);

                    if (row[194] == null || row[194] == DBNull.Value)
                        thisVenue.WebsitePanelBodyFontColorLoaded = false;
                    else
                        B = Convert.ToByte(row[194]);

                    if (thisVenue.WebsitePanelBodyFontColorLoaded)
                        thisVenue.WebsitePanelBodyFontColor = Color.FromArgb(R, G, B);

                    if (row[195] == null || row[195] == DBNull.Value)
                        thisVenue.WebsiteCalendarSoldColorLoaded = false;
                    else
                        R = Convert.ToByte(row[195]);

                    if (row[196] == null || row[196] == DBNull.Value)
                        thisVenue.WebsiteCalendarSoldColorLoaded = false;
                    else
                        G = Convert.ToByte(row[196]);

                    if (row[197] == null || row[197] == DBNull.Value)
                        thisVenue.WebsiteCalendarSoldColorLoaded = false;
                    else
                        B = Convert.ToByte(row[197]);

                    if (thisVenue.WebsiteCalendarSoldColorLoaded)
                        thisVenue.WebsiteCalendarSoldColor = Color.FromArgb(R, G, B);

                    if (row[198] == null || row[198] == DBNull.Value)
                        thisVenue.WebsiteCalendarCurrentDateColorLoaded = false;
                    else
                        R = Convert.ToByte(row[198]);

                    if (row[199] == null || row[199] == DBNull.Value)
                        thisVenue.WebsiteCalendarCurrentDateColorLoaded = false;
                    else
                        G = Convert.ToByte(row[199]);

                    if (row[200] == null || row[200] == DBNull.Value)
                        thisVenue.WebsiteCalendarCurrentDateColorLoaded = false;
                    else
                        B = Convert.ToByte(row[200]);

                    if (thisVenue.WebsiteCalendarCurrentDateColorLoaded)
                        thisVenue.WebsiteCalendarCurrentDateColor = Color.FromArgb(R, G, B);

                    if (row[201] == null || row[201] == DBNull.Value)
                        thisVenue.WebsiteCalendarSpecialsColorLoaded = false;
                    else
                        R = Convert.ToByte(row[201]);

                    if (row[202] == null || row[202] == DBNull.Value)
                        thisVenue.WebsiteCalendarSpecialsColorLoaded = false;
                    else
                        G = Convert.ToByte(row[202]);

                    if (row[203] == null || row[203] == DBNull.Value)
                        thisVenue.WebsiteCalendarSpecialsColorLoaded = false;
                    else
                        B = Convert.ToByte(row[203]);

                    if (thisVenue.WebsiteCalendarSpecialsColorLoaded)
                        thisVenue.WebsiteCalendarSpecialsColor = Color.FromArgb(R, G, B);

                    if (row[204] == null || row[204] == DBNull.Value || Convert.ToBoolean(row[204]) == false)
                        thisVenue.SendGuestConfirmationSMS = false;
                    else
                        thisVenue.SendGuestConfirmationSMS = true;

                    if (row[205] == null || row[205] == DBNull.Value || Convert.ToBoolean(row[205]) == false)
                        thisVenue.SendVenueConfirmationSMS = false;
                    else
                        thisVenue.SendVenueConfirmationSMS = true;


                    if (row[206] == null || row[206] == DBNull.Value || Convert.ToBoolean(row[206]) == false)
                        thisVenue.GuestOnlineAccount = false;
                    else
                        thisVenue.GuestOnlineAccount = true;

                    thisVenue.eResServiceURL = SdlDB.DataSetGetString(row[207]);
                    thisVenue.BookingComLegalEntityID = SdlDB.DataSetGetString(row[208]);
                    thisVenue.WebCancellationPolicy2 = SdlDB.DataSetGetString(row[209]);
                    thisVenue.PetsPolicy = SdlDB.DataSetGetString(row[210]);
                    thisVenue.ChildPolicy2 = SdlDB.DataSetGetString(row[211]);

                    if (row[212] == null || row[212] == DBNull.Value || Convert.ToBoolean(row[212]) == false)
                        thisVenue.GuestIdentification = false;
                    else
                        thisVenue.GuestIdentification = true;

                    if (row[213] == null || row[213] == DBNull.Value || Convert.ToBoolean(row[213]) == false)
                        thisVenue.InformArrivalTime = false;
                    else
                        thisVenue.InformArrivalTime = true;

                    if (row[214] == null || row[214] == DBNull.Value || Convert.ToBoolean(row[214]) == false)
                        thisVenue.Renovation = false;
                    else
                        thisVenue.Renovation = true;

                    if (row[215] == null || row[215] == DBNull.Value || Convert.ToBoolean(row[215]) == false)
                        thisVenue.PayBeforeStay = false;
                    else
                        thisVenue.PayBeforeStay = true;

                    if (row[216] == null || row[216] == DBNull.Value || Convert.ToBoolean(row[216]) == false)
                        thisVenue.SecurityDeposit = false;
                    else
                        thisVenue.SecurityDeposit = true;

                    thisVenue.SecurityDepositAmount = SdlDB.DataSetGetDecimal(row[217]);
                    thisVenue.AirportCode = SdlDB.DataSetGetString(row[218]);
                    thisVenue.TransportPrice = SdlDB.DataSetGetDecimal(row[219]);
                    thisVenue.JourneyTime = SdlDB.DataSetGetString(row[220]);

                    if (row[221] == null || row[221] == DBNull.Value || Convert.ToBoolean(row[221]) == false)
                        thisVenue.TransportArranged = false;
                    else
                        thisVenue.TransportArranged = true;

                    thisVenue.TransportType = SdlDB.DataSetGetString(row[222]);

                    if (row[223] == null || row[223] == DBNull.Value || Convert.ToBoolean(row[223]) == false)
                        thisVenue.TattooRestriction = false;
                    else
                        thisVenue.TattooRestriction = true;

                    // RenovationFrom and RenovationTo go through SQLGetDateTime on the raw cell,
                    // unlike the DataSetGet helpers used elsewhere in this loop.
                    thisVenue.RenovationFrom = SdlDB.SQLGetDateTime(row[224]);
                    thisVenue.RenovationTo = SdlDB.SQLGetDateTime(row[225]);

                    if (row[226] == null || row[226] == DBNull.Value || Convert.ToBoolean(row[226]) == false)
                        thisVenue.HasRestaurant = false;
                    else
                        thisVenue.HasRestaurant = true;

                    thisVenue.BreakfastPrice = SdlDB.DataSetGetDecimal(row[227]);

                    if (row[228] == null || row[228] == DBNull.Value || Convert.ToBoolean(row[228]) == false)
                        thisVenue.BookingSuiteAuthorised = false;
                    else
                        thisVenue.BookingSuiteAuthorised = true;

                    if (row[229] == null || row[229] == DBNull.Value || Convert.ToBoolean(row[229]) == false)
                        thisVenue.EnforceMobileNo = false;
                    else
                        thisVenue.EnforceMobileNo = true;

                    if (row[230] == null || row[230] == DBNull.Value || Convert.ToBoolean(row[230]) == false)
                        thisVenue.EnforceTelNo = false;
                    else
                        thisVenue.EnforceTelNo = true;

                    if (row[231] == null || row[231] == DBNull.Value || Convert.ToBoolean(row[231]) == false)
                        thisVenue.EnforceAddress = false;
                    else
                        thisVenue.EnforceAddress = true;

                    if (row[232] == null || row[232] == DBNull.Value || Convert.ToBoolean(row[232]) == false)
                        thisVenue.EnforceNationality = false;
                    else
                        thisVenue.EnforceNationality = true;

                    if (row[233] == null || row[233] == DBNull.Value || Convert.ToBoolean(row[233]) == false)
                        thisVenue.ShowBusinessSource = false;
                    else
                        thisVenue.ShowBusinessSource = true;

                    if (row[234] == null || row[234] == DBNull.Value || Convert.ToBoolean(row[234]) == false)
                        thisVenue.ShowModeOfTravel = false;
                    else
                        thisVenue.ShowModeOfTravel = true;

                    if (row[235] == null || row[235] == DBNull.Value || Convert.ToBoolean(row[235]) == false)
                        thisVenue.ShowMobileNo = false;
                    else
                        thisVenue.ShowMobileNo = true;

                    if (row[236] == null || row[236] == DBNull.Value || Convert.ToBoolean(row[236]) == false)
                        thisVenue.ShowTelNo = false;
                    else
                        thisVenue.ShowTelNo = true;

                    if (row[237] == null || row[237] == DBNull.Value || Convert.ToBoolean(row[237]) == false)
                        thisVenue.ShowAddress = false;
                    else
                        thisVenue.ShowAddress = true;

                    if (row[238] == null || row[238] == DBNull.Value || Convert.ToBoolean(row[238]) == false)
                        thisVenue.ShowNationality = false;
                    else
                        thisVenue.ShowNationality = true;

                    if (row[239] == null || row[239] == DBNull.Value || Convert.ToBoolean(row[239]) == false)
                        thisVenue.BookingComCAPIAuthorised = false;
                    else
                        thisVenue.BookingComCAPIAuthorised = true;

                    // ExpediaHotelCollect defaults to Hotel Collect when null, the same default
                    // used by both API venue readers.
                    if (row[240] == null || row[240] == DBNull.Value)
                        thisVenue.ExpediaHotelCollect = "Hotel Collect";
                    else
                        thisVenue.ExpediaHotelCollect = SdlDB.DataSetGetString(row[240]);

                    // These string columns become an empty string when null before
                    // DataSetGetString is even called, so their result does not depend on how that
                    // helper treats null.
                    if (row[241] == null || row[241] == DBNull.Value)
                        thisVenue.BookingComVenueName = "";
                    else
                        thisVenue.BookingComVenueName = SdlDB.DataSetGetString(row[241]);

                    if (row[242] == null || row[242] == DBNull.Value)
                        thisVenue.SecurityDepositCollectMethod = "";
                    else
                        thisVenue.SecurityDepositCollectMethod = SdlDB.DataSetGetString(row[242]);

                    if (row[243] == null || row[243] == DBNull.Value)
                        thisVenue.SecurityDepositCollectWhen = "";
                    else
                        thisVenue.SecurityDepositCollectWhen = SdlDB.DataSetGetString(row[243]);

                    thisVenue.SecurityDepositCollectNumDays = SdlDB.DataSetGetId(row[244]);

                    if (row[245] == null || row[245] == DBNull.Value)
                        thisVenue.SecurityDepositReturnMethod = "";
                    else
                        thisVenue.SecurityDepositReturnMethod = SdlDB.DataSetGetString(row[245]);

                    if (row[246] == null || row[246] == DBNull.Value)
                        thisVenue.SecurityDepositReturnWhen = "";
                    else
                        thisVenue.SecurityDepositReturnWhen = SdlDB.DataSetGetString(row[246]);

                    if (row[247] == null || row[247] == DBNull.Value || Convert.ToBoolean(row[247]) == false)
                        thisVenue.EnforceIDPassport = false;
                    else
                        thisVenue.EnforceIDPassport = true;

                    if (row[248] == null || row[248] == DBNull.Value || Convert.ToBoolean(row[248]) == false)
                        thisVenue.ShowIDPassport = false;
                    else
                        thisVenue.ShowIDPassport = true;

                    // PayGateCompanyID is read as a long and defaults to -1 when null, so callers
                    // can detect a missing ID with a negative check.
                    if (row[249] == null || row[249] == DBNull.Value)
                        thisVenue.PayGateCompanyID = -1;
                    else
                        thisVenue.PayGateCompanyID = SdlDB.DataSetGetLongId(row[249]);

                    if (row[250] == null || row[250] == DBNull.Value)
                        thisVenue.PayGatePassword = "";
                    else
                        thisVenue.PayGatePassword = SdlDB.DataSetGetString(row[250]);

                    if (row[251] == null || row[251] == DBNull.Value || Convert.ToBoolean(row[251]) == false)
                        thisVenue.SaveCancelAsNoShow = false;
                    else
                        thisVenue.SaveCancelAsNoShow = true;

                    if (row[252] == null || row[252] == DBNull.Value || Convert.ToBoolean(row[252]) == false)
                        thisVenue.ShowAvailability = false;
                    else
                        thisVenue.ShowAvailability = true;

                    if (row[253] == null || row[253] == DBNull.Value || Convert.ToBoolean(row[253]) == false)
                        thisVenue.AllowPayLater = false;
                    else
                        thisVenue.AllowPayLater = true;


                    if (row[254] == null || row[254] == DBNull.Value)
                        thisVenue.GoogleMapsPin = "";
                    else
                        thisVenue.GoogleMapsPin = SdlDB.DataSetGetString(row[254]);

                    // SetIntCatTaxed, GoogleHotelActivated, GoogleHotelLinked and DisplayUnitsLeft
                    // default to true when null. loadAPIVenues and getAPIVenue default the two
                    // Google flags to false instead.
                    if (row[255] == null || row[255] == DBNull.Value || Convert.ToBoolean(row[255]))
                        thisVenue.SetIntCatTaxed = true;
                    else
                        thisVenue.SetIntCatTaxed = false;


                    if (row[256] == null || row[256] == DBNull.Value)
                        thisVenue.GoogleHotelPropertyName = "";
                    else
                        thisVenue.GoogleHotelPropertyName = SdlDB.DataSetGetString(row[256]);

                    if (row[257] == null || row[257] == DBNull.Value || Convert.ToBoolean(row[257]))
                        thisVenue.GoogleHotelActivated = true;
                    else
                        thisVenue.GoogleHotelActivated = false;

                    if (row[258] == null || row[258] == DBNull.Value || Convert.ToBoolean(row[258]))
                        thisVenue.GoogleHotelLinked = true;
                    else
                        thisVenue.GoogleHotelLinked = false;

                    if (row[259] == null || row[259] == DBNull.Value || Convert.ToBoolean(row[259]))
                        thisVenue.DisplayUnitsLeft = true;
                    else
                        thisVenue.DisplayUnitsLeft = false;

                    thisVenue.AfterHoursCell = SdlDB.DataSetGetString(row[260]);
                    thisVenue.SMSConfNumbers = SdlDB.DataSetGetString(row[261]);
                    // The venue is added only after every column has been mapped, so the result
                    // never holds a half-filled venue.
                    rVal.Add(thisVenue);


                }
            }
            catch (Exception err)
            {
                // The connection is closed only if it is still open, since the failure may come
                // after the Close that follows Fill. The error is logged and rethrown wrapped, so
                // callers of getVenue, mVenues and the other wrappers see an exception rather than
                // null or a partial array.
                if (theConn.State == ConnectionState.Open)
                    theConn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlVenue : Error in Venues table, could not load Venues...", err);
            }
            // Order follows ORDER BY Name. A filter that matches nothing returns an empty array,
            // not null.
            return rVal.ToArray();
        }

        /// <summary>
        /// Loads all of the venues that have been stored
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public static List<SRSVenue> loadSRSVenues(string pWhere = "")
        {            
            SRSVenue thisSRSVenue;            
            List<SRSVenue> rSRSVenues = new List<SRSVenue>();
            try
            {                
                // pWhere is appended as raw SQL between the table and ORDER BY, so it must carry
                // its own WHERE keyword, e.g. WHERE VenueType = 'Backpacker'. An empty string
                // lists every venue, ignoring mGroupName.
                string sSql = "SELECT VenueID,Name FROM SdVenues (NOLOCK) " + pWhere + " ORDER BY Name";                
                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComms = new SqlCommand(sSql, theConn))
                    {
                        theConn.Open();
                        // CommandTimeout 0 removes the time limit; the reader streams rows while
                        // the connection stays open.
                        sqlComms.CommandTimeout = 0;
                        using (SqlDataReader sRes = sqlComms.ExecuteReader())
                        {
                            while (sRes.Read())
                            {
                                thisSRSVenue = new SRSVenue();
                                thisSRSVenue.VenueID = SdlDB.DataSetGetId(sRes[0]);
                                thisSRSVenue.Name = SdlDB.DataSetGetString(sRes[1]);
                                rSRSVenues.Add(thisSRSVenue);
                            }
                        }
                    }
                }                
            }
            catch (Exception err)
            {
                // Unlike the other loaders, a failure is logged and swallowed. The caller gets
                // whatever rows were read before the error, possibly an empty list, and no
                // exception.
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
            }
            return rSRSVenues;
        }

        /// <summary>
        /// Integration-facing slice of a venue: credentials, service URLs, tax and levy settings
        /// and a few flags. loadAPIVenues and getAPIVenue fill different subsets, so SMSConfNumbers
        /// and the two SMS flags are only set by getAPIVenue; fields a reader does not set stay
        /// null or default.
        /// </summary>
        public struct APIVenue
        {
            public int VenueID;
            public string eResUserName;
            public string eResPassword;
            public string eResServiceURL;
            public string In1UserName;
            public string In1Password;
            public string StaahUserName;
            public string StaahPassword;
            public string JalvaNixUserName;
            public string JalvaNixPassword;
            public string JalvaNixServiceURL;
            public string BookingComHotelCode;
            public string BookingComLegalEntityID;
            public string BookingComPassword;
            public string BookingComUserName;
            public string ExpediaPassword;
            public string ExpediaUserName;
            public string TripAdvisorAPIKey;
            public string AgodaAPIKey;
            public string AdminEmail;
            public string Name;
            public bool BookingSuiteAuthorised;
            public bool BookingComCAPIAuthorised;
            public string ExpediaHotelCollect;
            public bool UseTax;
            public float TaxPercentage;
            public string Levy1Name;
            public string Levy2Name;
            public float Levy1Percentage;
            public float Levy2Percentage;
            public bool Levy1AccomOnly;
            public bool Levy2AccomOnly;
            public int Levy1RateType;
            public int Levy2RateType;
            public string CRSLITECurrencySymbol;
            public string SabreUserName;
            public string SabrePassword;
            public string MyAllocatorUserToken;
            public string HostelWorldUserName;
            public string HostelWorldPassword;
            public bool SaveCancelAsNoShow;
            public string TimeArrive;
            public string TimeDepart;
            public string VenueType;
            public bool SetIntCatTaxed;
            public string GoogleHotelPropertyName;
            public bool GoogleHotelActivated;
            public bool GoogleHotelLinked;
            public string SuAPIKey;
            public bool SendGuestConfirmationSMS;
            public bool SendVenueConfirmationSMS;
            public string SMSConfNumbers;
            public string AdminTell;
            public string AdminCell;
            public string WebHotelierServiceURL;
            public string WebHotelierUserName;
            public string WebHotelierPassword;
        }


        /// <summary>
        /// Loads all API venues in the system
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public static List<APIVenue> loadAPIVenues(string pWhere = "")
        {
            APIVenue thisVenue;
            List<APIVenue> rVenues = new List<APIVenue>();
            SqlConnection theConn = SdlDB.newConnection();
            DataSet thisDataSet = new DataSet();
            try
            {
                // Column positions in this list drive the row[n] reads below, e.g. row[22] is
                // TaxPercentage and row[39] is BookingComHotelCode. pWhere is raw SQL placed
                // before ORDER BY and must include WHERE when it is not empty.
                string sSql = "SELECT VenueID,eResUserName,eResPassword,In1UserName,In1Password,StaahUserName,StaahPassword,JalvaNixUserName,JalvaNixPassword,JalvaNixServiceURL,BookingComPassword,BookingComUserName,ExpediaPassword,ExpediaUserName,TripAdvisorAPIKey,AgodaAPIKey,AdminEmail,Name,eResServiceURL,BookingComLegalEntityID,BookingSuiteAuthorised,UseTax,TaxPercentage,Levy1Name,Levy2Name,Levy1Percentage,Levy2Percentage,Levy1AccomOnly,Levy2AccomOnly,Levy1RateType,Levy2RateType,CurrencySymbol,BookingComCAPIAuthorised,ExpediaHotelCollect,SabreUserName,SabrePassword,MyAllocatorUserToken,HostelWorldUserName,HostelWorldPassword,BookingComHotelCode,SaveCancelAsNoShow,TimeArrive,TimeDepart,VenueType,SetIntCatTaxed,GoogleHotelPropertyName,GoogleHotelActivated,GoogleHotelLinked,SuAPIKey,WebHotelierServiceURL,WebHotelierUserName,WebHotelierPassword FROM SdVenues (NOLOCK) " + pWhere + " ORDER BY Name";
                SqlCommand sqlComms = new SqlCommand(sSql, theConn);

                theConn.Open();
                sqlComms.CommandTimeout = 0;
                // Fill buffers every row, and the connection is closed before the loop, so mapping
                // runs without holding a connection. Any mapping error still ends in the catch and
                // rethrows.
                new SqlDataAdapter(sqlComms).Fill(thisDataSet);
                theConn.Close();

                foreach (DataRow row in thisDataSet.Tables[0].Rows)
                {
                    thisVenue = new APIVenue();
                    thisVenue.VenueID = SdlDB.DataSetGetId(row[0]);

                    thisVenue.eResUserName = SdlDB.DataSetGetString(row[1]);
                    thisVenue.eResPassword = SdlDB.DataSetGetString(row[2]);
                    thisVenue.In1UserName = SdlDB.DataSetGetString(row[3]);
                    thisVenue.In1Password = SdlDB.DataSetGetString(row[4]);
                    thisVenue.StaahUserName = SdlDB.DataSetGetString(row[5]);
                    thisVenue.StaahPassword = SdlDB.DataSetGetString(row[6]);
                    thisVenue.JalvaNixUserName = SdlDB.DataSetGetString(row[7]);
                    thisVenue.JalvaNixPassword = SdlDB.DataSetGetString(row[8]);
                    thisVenue.JalvaNixServiceURL = SdlDB.DataSetGetString(row[9]);
                    thisVenue.BookingComPassword = SdlDB.DataSetGetString(row[10]);
                    thisVenue.BookingComUserName = SdlDB.DataSetGetString(row[11]);
                    thisVenue.ExpediaPassword = SdlDB.DataSetGetString(row[12]);
                    thisVenue.ExpediaUserName = SdlDB.DataSetGetString(row[13]);
                    thisVenue.TripAdvisorAPIKey = SdlDB.DataSetGetString(row[14]);
                    thisVenue.AgodaAPIKey = SdlDB.DataSetGetString(row[15]);
                    thisVenue.AdminEmail = SdlDB.DataSetGetString(row[16]);
                    thisVenue.Name = SdlDB.DataSetGetString(row[17]);
                    thisVenue.eResServiceURL = SdlDB.DataSetGetString(row[18]);
                    thisVenue.BookingComLegalEntityID = SdlDB.DataSetGetString(row[19]);

                    if (row[20] == null || row[20] == DBNull.Value || Convert.ToBoolean(row[20]) == false)
                        thisVenue.BookingSuiteAuthorised = false;
                    else
                        thisVenue.BookingSuiteAuthorised = true;

                    // UseTax defaults to false here, whereas loadAll defaults the same column to
                    // true.
                    if (row[21] == null || row[21] == DBNull.Value || Convert.ToBoolean(row[21]) == false)
                        thisVenue.UseTax = false;
                    else
                        thisVenue.UseTax = true;

                    // TaxPercentage and both levy percentages default to 14.0 when null and are
                    // unboxed straight to float, so the columns must come back as System.Single;
                    // loadAll reads the levies through DataSetGetFloat instead.
                    if (row[22] == null || row[22] == DBNull.Value)
                        thisVenue.TaxPercentage = 14.0f;
                    else
                        thisVenue.TaxPercentage = (float)row[22];

                    thisVenue.Levy1Name = SdlDB.DataSetGetString(row[23]);
                    thisVenue.Levy2Name = SdlDB.DataSetGetString(row[24]);

                    if (row[25] == null || row[25] == DBNull.Value)
                        thisVenue.Levy1Percentage = 14.0f;
                    else
                        thisVenue.Levy1Percentage = (float)row[25];

                    if (row[26] == null || row[26] == DBNull.Value)
                        thisVenue.Levy2Percentage = 14.0f;
                    else
                        thisVenue.Levy2Percentage = (float)row[26];

                    if (row[27] == null || row[27] == DBNull.Value || Convert.ToBoolean(row[27]) == false)
                        thisVenue.Levy1AccomOnly = false;
                    else
                        thisVenue.Levy1AccomOnly = true;

                    if (row[28] == null || row[28] == DBNull.Value || Convert.ToBoolean(row[28]) == false)
                        thisVenue.Levy2AccomOnly = false;
                    else
                        thisVenue.Levy2AccomOnly = true;

                    if (row[29] == null || row[29] == DBNull.Value)
                        thisVenue.Levy1RateType = 1;
                    else
                        thisVenue.Levy1RateType = Convert.ToInt32(row[29]);

                    if (row[30] == null || row[30] == DBNull.Value)
                        thisVenue.Levy2RateType = 1;
                    else
                        thisVenue.Levy2RateType = Convert.ToInt32(row[30]);

                    thisVenue.CRSLITECurrencySymbol = SdlDB.DataSetGetString(row[31]);

                    if (row[32] == null || row[32] == DBNull.Value || Convert.ToBoolean(row[32]) == false)
                        thisVenue.BookingComCAPIAuthorised = false;
                    else
                        thisVenue.BookingComCAPIAuthorised = true;

                    if (row[33] == null || row[33] == DBNull.Value)
                        thisVenue.ExpediaHotelCollect = "Hotel Collect";
                    else
                        thisVenue.ExpediaHotelCollect = SdlDB.DataSetGetString(row[33]);

                    // The Sabre and MyAllocator fields check for null before calling
                    // DataSetGetString and use string.Empty in that case.
                    if (row[34] != null && row[34] != DBNull.Value)
                        thisVenue.SabreUserName = SdlDB.DataSetGetString(row[34]);
                    else
                        thisVenue.SabreUserName = string.Empty;

                    if (row[35] != null && row[35] != DBNull.Value)
                        thisVenue.SabrePassword = SdlDB.DataSetGetString(row[35]);
                    else
                        thisVenue.SabrePassword = string.Empty;

                    if (row[36] != null && row[36] != DBNull.Value)
                        thisVenue.MyAllocatorUserToken = SdlDB.DataSetGetString(row[36]);
                    else
                        thisVenue.MyAllocatorUserToken = string.Empty;

                    thisVenue.HostelWorldUserName = SdlDB.DataSetGetString(row[37]);
                    thisVenue.HostelWorldPassword = SdlDB.DataSetGetString(row[38]);
                    thisVenue.BookingComHotelCode = SdlDB.DataSetGetString(row[39]);

                    if (row[40] == null || row[40] == DBNull.Value || Convert.ToBoolean(row[40]) == false)
                        thisVenue.SaveCancelAsNoShow = false;
                    else
                        thisVenue.SaveCancelAsNoShow = true;

                    // Arrival and departure times are read as plain strings here, without the
                    // 14:00 and 10:00 defaults that loadAll applies.
                    thisVenue.TimeArrive = SdlDB.DataSetGetString(row[41]);
                    thisVenue.TimeDepart = SdlDB.DataSetGetString(row[42]);

                    thisVenue.VenueType = SdlDB.DataSetGetString(row[43]);

                    // SetIntCatTaxed defaults to true when null. The two Google flags below
                    // default to false, the reverse of loadAll for those two.
                    if (row[44] == null || row[44] == DBNull.Value || Convert.ToBoolean(row[44]))
                        thisVenue.SetIntCatTaxed = true;
                    else
                        thisVenue.SetIntCatTaxed = false;

                    thisVenue.GoogleHotelPropertyName = SdlDB.DataSetGetString(row[45]);

                    if (row[46] == null || row[46] == DBNull.Value || Convert.ToBoolean(row[46]) == false)
                        thisVenue.GoogleHotelActivated = false;
                    else
                        thisVenue.GoogleHotelActivated = true;

                    if (row[47] == null || row[47] == DBNull.Value || Convert.ToBoolean(row[47]) == false)
                        thisVenue.GoogleHotelLinked = false;
                    else
                        thisVenue.GoogleHotelLinked = true;

                    thisVenue.SuAPIKey = SdlDB.DataSetGetString(row[48]);
                    thisVenue.WebHotelierServiceURL = SdlDB.DataSetGetString(row[49]);
                    thisVenue.WebHotelierUserName = SdlDB.DataSetGetString(row[50]);
                    thisVenue.WebHotelierPassword = SdlDB.DataSetGetString(row[51]);
                    rVenues.Add(thisVenue);
                }
            }
            catch (Exception err)
            {
                if (theConn.State == ConnectionState.Open)
                    theConn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlVenue : Error in Venues table, could not load API Venues...", err);
            }
            return rVenues;
        }

        /// <summary>
        /// Gets one APIVenue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static APIVenue getAPIVenue(int pVenueID)
        {

            // Builds the clause VenueID = 42 for venue 42 and delegates. An unknown ID returns an
            // APIVenue whose VenueID is -1.
            return getAPIVenue("VenueID = " + pVenueID);
        }


        /// <summary>
        /// Gets an APIVenue by it's hotel code
        /// </summary>
        /// <param name="pHotelCode"></param>
        /// <returns></returns>
        public static APIVenue getAPIVenue(string pHotelCode, SdlDB.ChannelID pChannel)
        {
            // Single quotes are doubled so the hotel code stays inside its string literal, e.g.
            // AB'C becomes AB''C, and a null code becomes an empty literal. The subquery accepts
            // every venue holding that HotelCode in SxRoomCodes, and only the first row the server
            // returns is used.
            return getAPIVenue("VenueID IN (SELECT VenueID FROM SXRoomCodes WITH (NOLOCK) WHERE HotelCode = '" + (pHotelCode ?? "").Replace("'", "''") + "')");
        }


        /// <summary>
        /// Gets one APIVenue
        /// </summary>
        /// <param name="pWhere"></param>
        /// <returns></returns>
        public static APIVenue getAPIVenue(string pWhere)
        {
            // VenueID -1 marks not found. It stays -1 when the query returns no row, and the other
            // fields remain null or default.
            APIVenue rVenue = new APIVenue();
            rVenue.VenueID = -1;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                // pWhere is placed after WHERE as raw SQL and must be a complete condition. Column
                // positions drive the reader calls below. Compared with loadAPIVenues, this list
                // adds SendGuestConfirmationSMS, SendVenueConfirmationSMS, SMSConfNumbers and
                // AdminTell at positions 48 to 51.
                SqlCommand sqlComms = new SqlCommand("SELECT VenueID,eResUserName,eResPassword,In1UserName,In1Password,StaahUserName,StaahPassword,JalvaNixUserName,JalvaNixPassword,JalvaNixServiceURL,BookingComPassword,BookingComUserName,ExpediaPassword,ExpediaUserName,TripAdvisorAPIKey,AgodaAPIKey,AdminEmail,Name,eResServiceURL,BookingComLegalEntityID,BookingSuiteAuthorised,UseTax,TaxPercentage,Levy1Name,Levy2Name,Levy1Percentage,Levy2Percentage,Levy1AccomOnly,Levy2AccomOnly,Levy1RateType,Levy2RateType,CurrencySymbol,BookingComCAPIAuthorised,ExpediaHotelCollect,SabreUserName,SabrePassword,MyAllocatorUserToken,HostelWorldUserName,HostelWorldPassword,BookingComHotelCode,SaveCancelAsNoShow,TimeArrive,TimeDepart,VenueType,SetIntCatTaxed,GoogleHotelPropertyName,GoogleHotelActivated,GoogleHotelLinked,SendGuestConfirmationSMS,SendVenueConfirmationSMS,SMSConfNumbers,AdminTell,SuAPIKey,WebHotelierServiceURL,WebHotelierUserName,WebHotelierPassword FROM SdVenues (NOLOCK) Where " + pWhere, theConn);
                sqlComms.CommandTimeout = 0;
                theConn.Open();
                SqlDataReader sRes = sqlComms.ExecuteReader();
                // Only the first row is read, even if the condition matches several venues; with
                // no ORDER BY, which one comes first is up to the server.
                if (sRes.Read())
                {
                    // The typed getters need exact column types: GetInt32 needs int, GetBoolean
                    // needs bit and GetFloat needs real. A mismatch throws InvalidCastException
                    // and ends in the catch, which logs and rethrows.
                    rVenue.VenueID = sRes.GetInt32(0);
                    rVenue.eResUserName = sRes.IsDBNull(1) ? "" : sRes.GetString(1);
                    rVenue.eResPassword = sRes.IsDBNull(2) ? "" : sRes.GetString(2);
                    rVenue.In1UserName = sRes.IsDBNull(3) ? "" : sRes.GetString(3);
                    rVenue.In1Password = sRes.IsDBNull(4) ? "" : sRes.GetString(4);
                    rVenue.StaahUserName = sRes.IsDBNull(5) ? "" : sRes.GetString(5);
                    rVenue.StaahPassword = sRes.IsDBNull(6) ? "" : sRes.GetString(6);
                    rVenue.JalvaNixUserName = sRes.IsDBNull(7) ? "" : sRes.GetString(7);
                    rVenue.JalvaNixPassword = sRes.IsDBNull(8) ? "" : sRes.GetString(8);
                    rVenue.JalvaNixServiceURL = sRes.IsDBNull(9) ? "" : sRes.GetString(9);
                    rVenue.BookingComPassword = sRes.IsDBNull(10) ? "" : sRes.GetString(10);
                    rVenue.BookingComUserName = sRes.IsDBNull(11) ? "" : sRes.GetString(11);
                    rVenue.ExpediaPassword = sRes.IsDBNull(12) ? "" : sRes.GetString(12);
                    rVenue.ExpediaUserName = sRes.IsDBNull(13) ? "" : sRes.GetString(13);
                    rVenue.TripAdvisorAPIKey = sRes.IsDBNull(14) ? "" : sRes.GetString(14);
                    rVenue.AgodaAPIKey = sRes.IsDBNull(15) ? "" : sRes.GetString(15);
                    rVenue.AdminEmail = sRes.IsDBNull(16) ? "" : sRes.GetString(16);
                    rVenue.Name = sRes.IsDBNull(17) ? "" : sRes.GetString(17);
                    rVenue.eResServiceURL = sRes.IsDBNull(18) ? "" : sRes.GetString(18);
                    rVenue.BookingComLegalEntityID = sRes.IsDBNull(19) ? "" : sRes.GetString(19);
                    rVenue.BookingSuiteAuthorised = sRes.IsDBNull(20) ? false : sRes.GetBoolean(20);
                    rVenue.UseTax = sRes.IsDBNull(21) ? false : sRes.GetBoolean(21);
                    rVenue.TaxPercentage = sRes.IsDBNull(22) ? 14.0f : sRes.GetFloat(22);
                    rVenue.Levy1Name = sRes.IsDBNull(23) ? "" : sRes.GetString(23);
                    rVenue.Levy2Name = sRes.IsDBNull(24) ? "" : sRes.GetString(24);
                    rVenue.Levy1Percentage = sRes.IsDBNull(25) ? 14.0f : sRes.GetFloat(25);
                    rVenue.Levy2Percentage = sRes.IsDBNull(26) ? 14.0f : sRes.GetFloat(26);
                    rVenue.Levy1AccomOnly = sRes.IsDBNull(27) ? false : sRes.GetBoolean(27);
                    rVenue.Levy2AccomOnly = sRes.IsDBNull(28) ? false : sRes.GetBoolean(28);
                    rVenue.Levy1RateType = sRes.IsDBNull(29) ? 1 : Convert.ToInt32(sRes.GetValue(29));
                    rVenue.Levy2RateType = sRes.IsDBNull(30) ? 1 : Convert.ToInt32(sRes.GetValue(30));
                    rVenue.CRSLITECurrencySymbol = sRes.IsDBNull(31) ? "" : sRes.GetString(31);
                    rVenue.BookingComCAPIAuthorised = sRes.IsDBNull(32) ? false : sRes.GetBoolean(32);
                    rVenue.ExpediaHotelCollect = sRes.IsDBNull(33) ? "Hotel Collect" : sRes.GetString(33);
                    rVenue.SabreUserName = sRes.IsDBNull(34) ? string.Empty : sRes.GetString(34);
                    rVenue.SabrePassword = sRes.IsDBNull(35) ? string.Empty : sRes.GetString(35);
                    rVenue.MyAllocatorUserToken = sRes.IsDBNull(36) ? string.Empty : sRes.GetString(36);
                    rVenue.HostelWorldUserName = sRes.IsDBNull(37) ? string.Empty : sRes.GetString(37);
                    rVenue.HostelWorldPassword = sRes.IsDBNull(38) ? string.Empty : sRes.GetString(38);

                    rVenue.BookingComHotelCode = sRes.IsDBNull(39) ? "" : sRes.GetString(39);
                    rVenue.SaveCancelAsNoShow = sRes.IsDBNull(40) ? false : sRes.GetBoolean(40);
                    rVenue.TimeArrive = sRes.IsDBNull(41) ? "" : sRes.GetString(41);
                    rVenue.TimeDepart = sRes.IsDBNull(42) ? "" : sRes.GetString(42);
                    rVenue.VenueType = sRes.IsDBNull(43) ? "" : sRes.GetString(43);
                    rVenue.SetIntCatTaxed = sRes.IsDBNull(44) ? true : sRes.GetBoolean(44);
                    rVenue.GoogleHotelPropertyName = sRes.IsDBNull(45) ? string.Empty : sRes.GetString(45);
                    rVenue.GoogleHotelActivated = sRes.IsDBNull(46) ? false : sRes.GetBoolean(46);
                    rVenue.GoogleHotelLinked = sRes.IsDBNull(47) ? false : sRes.GetBoolean(47);
                    rVenue.SendGuestConfirmationSMS = sRes.IsDBNull(48) ? false : sRes.GetBoolean(48);
                    rVenue.SendVenueConfirmationSMS = sRes.IsDBNull(49) ? false : sRes.GetBoolean(49);
                    // SMSConfNumbers falls back to AdminTell (column 51) when it is null, and to
                    // an empty string when both are null. Example: SMSConfNumbers null and
                    // AdminTell 555 0100 give 555 0100.
                    rVenue.SMSConfNumbers = sRes.IsDBNull(50) ? sRes.IsDBNull(51) ? "" : sRes.GetString(51) : sRes.GetString(50);
                    rVenue.SuAPIKey = sRes.IsDBNull(52) ? "" : sRes.GetString(52);
                    rVenue.WebHotelierServiceURL = sRes.IsDBNull(53) ? "" : sRes.GetString(53);
                    rVenue.WebHotelierUserName = sRes.IsDBNull(54) ? "" : sRes.GetString(54);
                    rVenue.WebHotelierPassword = sRes.IsDBNull(55) ? "" : sRes.GetString(55);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                if (theConn.State == ConnectionState.Open)
                    theConn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlVenue : Error in Venues table, could not get API Venue...", err);
            }
            return rVenue;
        }

        /// <summary>
        /// Query Integrator Section of SdVenues
        /// </summary>
        /// <param name="pVenueID">Venue ID</param>
        /// <param name="pSQLStr">SQL String / Values (Key = SQl Values, Value = Parameter Value</param>
        /// <param name="parms">SQL Parameters</param>
        /// <returns></returns>
        public static Boolean UpdateIntegrators(int pVenueID, string pSQLStr, List<SqlParameter> parms = null)
        {
            bool rVal = false;

            // A non-positive venue or an empty SET text returns false without touching the
            // database.
            if (pVenueID <= 0 || string.IsNullOrEmpty(pSQLStr))
                return false;

            try
            {
                // pSQLStr is the raw SET list, e.g. StaahUserName=@User,StaahPassword=@Pass, with
                // its parameters in parms. @VenueID is always appended here, so parms must not
                // contain it too. A SqlParameter can belong to only one command's collection, so
                // the same parameter objects cannot be passed on to another command afterwards.
                string sSQL = "UPDATE SdVenues SET " + pSQLStr + " WHERE VenueID=@VenueID";
                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComms = new SqlCommand(sSQL, theConn))
                    {
                        if (parms != null && parms.Count > 0)
                        {
                            for (int i = 0; i < parms.Count; i++)
                                sqlComms.Parameters.Add(parms[i]);
                        }
                        sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                        theConn.Open();
                        // Returns true when at least one row changed, so an unknown VenueID gives
                        // false rather than an error. Database errors are logged and rethrown
                        // wrapped.
                        rVal = (sqlComms.ExecuteNonQuery() > 0);
                    }
                }

            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlVenue ID " + pVenueID, err);
            }

            return rVal;
        }

        /// <summary>
        /// Converts each channel venue from loadChannelVenues into the lighter VenueInfo shape.
        /// Bitmaps go through ConvertBitmap and lists through SdlDB.ToList. Each venue also gets
        /// its deposit percentage from GetDepositPercentage with no agent, so the call makes one
        /// full venue load plus per-venue deposit queries.
        /// </summary>
        public static SdlVenue.VenueInfo[] LoadAllVenueInfo(int pChannelID)
        {
            SdlVenue[] thisVenues = loadChannelVenues(pChannelID);
            List<SdlVenue.VenueInfo> rVal = new List<SdlVenue.VenueInfo>();
            SdlVenue.VenueInfo currVenue = new SdlVenue.VenueInfo();

            if (thisVenues != null && thisVenues.Length > 0)
            {
                for (int i = 0; i < thisVenues.Length; i++)
                {
                    currVenue.VenueID = thisVenues[i].VenueID;
                    currVenue.Rooms = thisVenues[i].Rooms;
                    currVenue.Name = thisVenues[i].Name;
                    currVenue.Website = thisVenues[i].Website;
                    currVenue.PostalAddress = thisVenues[i].PostalAddress;
                    currVenue.PostalProv = thisVenues[i].PostalProv;
                    currVenue.PostalCode = thisVenues[i].PostalCode;
                    currVenue.PostalCity = thisVenues[i].PostalCity;
                    currVenue.PostalCountryID = thisVenues[i].PostalCountryID;
                    currVenue.PhysicalAddress = thisVenues[i].PhysicalAddress;
                    currVenue.PhysicalProv = thisVenues[i].PhysicalProv;
                    currVenue.PhysicalCode = thisVenues[i].PhysicalCode;
                    currVenue.PhysicalCity = thisVenues[i].PhysicalCity;
                    currVenue.PhysicalCountryID = thisVenues[i].PhysicalCountryID;
                    currVenue.AdminLastname = thisVenues[i].AdminLastname;
                    currVenue.AdminFirstname = thisVenues[i].AdminFirstname;
                    currVenue.AdminCell = thisVenues[i].AdminCell;
                    currVenue.AdminTell = thisVenues[i].AdminTell;
                    currVenue.AdminFax = thisVenues[i].AdminFax;
                    currVenue.AdminEmail = thisVenues[i].AdminEmail;
                    currVenue.TechicalLastname = thisVenues[i].TechicalLastname;
                    currVenue.TechicalFirstname = thisVenues[i].TechicalFirstname;
                    currVenue.TechicalCell = thisVenues[i].TechicalCell;
                    currVenue.TechicalTell = thisVenues[i].TechicalTell;
                    currVenue.TechicalFax = thisVenues[i].TechicalFax;
                    currVenue.TechicalEmail = thisVenues[i].TechicalEmail;
                    currVenue.MaxGuests = thisVenues[i].MaxGuests;
                    currVenue.Location = SdlDB.ToList<string>(thisVenues[i].Location);
                    currVenue.VenueType = thisVenues[i].VenueType;
                    currVenue.SinglesFrom = thisVenues[i].SinglesFrom;
                    currVenue.SharingFrom = thisVenues[i].SharingFrom;
                    currVenue.DormsFrom = thisVenues[i].DormsFrom;
                    currVenue.ChildPolicy = thisVenues[i].ChildPolicy;
                    currVenue.StarGrading = thisVenues[i].StarGrading;
                    currVenue.WebDescriptionShort = thisVenues[i].WebDescriptionShort;
                    currVenue.TermsAndConditions = thisVenues[i].TermsAndConditions;
                    currVenue.Attractions = thisVenues[i].Attractions;
                    currVenue.EventsActivities = thisVenues[i].EventsAcivities;
                    currVenue.FacilitiesProvided = SdlDB.ToList<string>(thisVenues[i].FacilitiesProvided);
                    currVenue.LanguagesSpoken = thisVenues[i].LanguagesSpoken;
                    currVenue.TimeArrive = thisVenues[i].TimeArrive;
                    currVenue.TimeDepart = thisVenues[i].TimeDepart;
                    currVenue.Latitude = thisVenues[i].Latitude;
                    currVenue.Longitude = thisVenues[i].Longitude;
                    currVenue.Directions = thisVenues[i].Directions;
                    currVenue.WebCancellationPolicy = thisVenues[i].WebCancellationPolicy;
                    currVenue.DistFromAirport = thisVenues[i].DistFromAirport;
                    currVenue.AirportName = thisVenues[i].AirportName;
                    currVenue.ExtWebsites = SdlDB.ToList<string>(thisVenues[i].ExtWebsites);
                    currVenue.LogoImage = SdlVenue.ConvertBitmap(thisVenues[i].LogoImage);
                    currVenue.MainImage = SdlVenue.ConvertBitmap(thisVenues[i].MainImage);
                    currVenue.SmallImage = SdlVenue.ConvertBitmap(thisVenues[i].SmallImage);
                    currVenue.RoomsImage = SdlVenue.ConvertBitmap(thisVenues[i].RoomsImage);
                    currVenue.FacilitiesImage = SdlVenue.ConvertBitmap(thisVenues[i].FacilitiesImage);
                    // One or more extra database round trips per venue. With an agent ID of -1,
                    // the percentage comes from SdChannels or SdVenueChannels, depending on
                    // SdlChannels.ShowMultipleVenues for this channel.
                    currVenue.DepositPercentage = GetDepositPercentage(thisVenues[i].VenueID, pChannelID, -1);
                    currVenue.WebsiteBackgroundColor = thisVenues[i].WebsiteBackgroundColor;
                    currVenue.WebsitePanelColor = thisVenues[i].WebsitePanelColor;
                    currVenue.WebsitePanelFontColor = thisVenues[i].WebsitePanelFontColor;
                    currVenue.WebsiteGridHeaderColor = thisVenues[i].WebsiteGridHeaderColor;
                    currVenue.WebsiteGridHeaderFontColor = thisVenues[i].WebsiteGridHeaderFontColor;
                    currVenue.WebsiteBackgroundColorLoaded = thisVenues[i].WebsiteBackgroundColorLoaded;
                    currVenue.WebsiteVenueNameColorLoaded = thisVenues[i].WebsiteVenueNameColorLoaded;
                    currVenue.WebsitePanelColorLoaded = thisVenues[i].WebsitePanelColorLoaded;
                    currVenue.WebsitePanelFontColorLoaded = thisVenues[i].WebsitePanelFontColorLoaded;
                    currVenue.WebsiteGridHeaderColorLoaded = thisVenues[i].WebsiteGridHeaderColorLoaded;
                    currVenue.WebsiteGridHeaderFontColorLoaded = thisVenues[i].WebsiteGridHeaderFontColorLoaded;

                    rVal.Add(currVenue);
                }
            }

            return rVal.ToArray();
        }


        /// <summary>
        /// Overwrites the caller's array slot by slot with the channel's venues in Name order: slot
        /// i gets the i-th channel venue, so the array must be no longer than the channel's venue
        /// list. Returns true whenever pVenue is not null, even when it is empty.
        /// </summary>
        public static Boolean loadVenueInfo(int pChannelID, ref SdlVenue[] pVenue)
        {
            SdlVenue[] thisVenues = loadChannelVenues(pChannelID);
            if (pVenue != null && pVenue.Length > 0)
            {
                SdlVenue thisSdlVenue;

                for (int i = 0; i < pVenue.Length; i++)
                {
                    thisSdlVenue = new SdlVenue();

                    thisSdlVenue.VenueID = thisVenues[i].VenueID;
                    thisSdlVenue.Rooms = thisVenues[i].Rooms;
                    thisSdlVenue.Name = thisVenues[i].Name;
                    thisSdlVenue.Website = thisVenues[i].Website;
                    thisSdlVenue.PostalAddress = thisVenues[i].PostalAddress;
                    thisSdlVenue.PostalProv = thisVenues[i].PostalProv;
                    thisSdlVenue.PostalCode = thisVenues[i].PostalCode;
                    thisSdlVenue.PostalCity = thisVenues[i].PostalCity;
                    thisSdlVenue.PostalCountryID = thisVenues[i].PostalCountryID;
                    thisSdlVenue.PhysicalAddress = thisVenues[i].PhysicalAddress;
                    thisSdlVenue.PhysicalProv = thisVenues[i].PhysicalProv;
                    thisSdlVenue.PhysicalCode = thisVenues[i].PhysicalCode;
                    thisSdlVenue.PhysicalCity = thisVenues[i].PhysicalCity;
                    thisSdlVenue.PhysicalCountryID = thisVenues[i].PhysicalCountryID;
                    thisSdlVenue.AdminLastname = thisVenues[i].AdminLastname;
                    thisSdlVenue.AdminFirstname = thisVenues[i].AdminFirstname;
                    thisSdlVenue.AdminCell = thisVenues[i].AdminCell;
                    thisSdlVenue.AdminTell = thisVenues[i].AdminTell;
                    thisSdlVenue.AdminFax = thisVenues[i].AdminFax;
                    thisSdlVenue.AdminEmail = thisVenues[i].AdminEmail;
                    thisSdlVenue.TechicalLastname = thisVenues[i].TechicalLastname;
                    thisSdlVenue.TechicalFirstname = thisVenues[i].TechicalFirstname;
                    thisSdlVenue.TechicalCell = thisVenues[i].TechicalCell;
                    thisSdlVenue.TechicalTell = thisVenues[i].TechicalTell;
                    thisSdlVenue.TechicalFax = thisVenues[i].TechicalFax;
                    thisSdlVenue.TechicalEmail = thisVenues[i].TechicalEmail;
                    thisSdlVenue.MaxGuests = thisVenues[i].MaxGuests;
                    // Lists and Bitmaps are assigned by reference, so each copy shares those
                    // objects with the venue that was loaded.
                    thisSdlVenue.Location = thisVenues[i].Location;
                    thisSdlVenue.VenueType = thisVenues[i].VenueType;
                    thisSdlVenue.SinglesFrom = thisVenues[i].SinglesFrom;
                    thisSdlVenue.SharingFrom = thisVenues[i].SharingFrom;
                    thisSdlVenue.DormsFrom = thisVenues[i].DormsFrom;
                    thisSdlVenue.ChildPolicy = thisVenues[i].ChildPolicy;
                    thisSdlVenue.StarGrading = thisVenues[i].StarGrading;
                    thisSdlVenue.WebDescriptionShort = thisVenues[i].WebDescriptionShort;
                    thisSdlVenue.TermsAndConditions = thisVenues[i].TermsAndConditions;
                    thisSdlVenue.Attractions = thisVenues[i].Attractions;
                    thisSdlVenue.FacilitiesProvided = thisVenues[i].FacilitiesProvided;
                    thisSdlVenue.LanguagesSpoken = thisVenues[i].LanguagesSpoken;
                    thisSdlVenue.TimeArrive = thisVenues[i].TimeArrive;
                    thisSdlVenue.TimeDepart = thisVenues[i].TimeDepart;
                    thisSdlVenue.Latitude = thisVenues[i].Latitude;
                    thisSdlVenue.Longitude = thisVenues[i].Longitude;
                    thisSdlVenue.Directions = thisVenues[i].Directions;
                    thisSdlVenue.WebCancellationPolicy = thisVenues[i].WebCancellationPolicy;
                    thisSdlVenue.DistFromAirport = thisVenues[i].DistFromAirport;
                    thisSdlVenue.AirportName = thisVenues[i].AirportName;
                    thisSdlVenue.ExtWebsites = thisVenues[i].ExtWebsites;
                    thisSdlVenue.LogoImage = thisVenues[i].LogoImage;
                    thisSdlVenue.MainImage = thisVenues[i].MainImage;
                    thisSdlVenue.SmallImage = thisVenues[i].SmallImage;
                    thisSdlVenue.RoomsImage = thisVenues[i].RoomsImage;
                    thisSdlVenue.FacilitiesImage = thisVenues[i].FacilitiesImage;
                    thisSdlVenue.WebsiteBackgroundColor = thisVenues[i].WebsiteBackgroundColor;
                    thisSdlVenue.WebsitePanelColor = thisVenues[i].WebsitePanelColor;
                    thisSdlVenue.WebsitePanelFontColor = thisVenues[i].WebsitePanelFontColor;
                    thisSdlVenue.WebsiteGridHeaderColor = thisVenues[i].WebsiteGridHeaderColor;
                    thisSdlVenue.WebsiteGridHeaderFontColor = thisVenues[i].WebsiteGridHeaderFontColor;
                    thisSdlVenue.WebsiteBackgroundColorLoaded = thisVenues[i].WebsiteBackgroundColorLoaded;
                    thisSdlVenue.WebsiteVenueNameColorLoaded = thisVenues[i].WebsiteVenueNameColorLoaded;
                    thisSdlVenue.WebsitePanelColorLoaded = thisVenues[i].WebsitePanelColorLoaded;
                    thisSdlVenue.WebsitePanelFontColorLoaded = thisVenues[i].WebsitePanelFontColorLoaded;
                    thisSdlVenue.WebsiteGridHeaderColorLoaded = thisVenues[i].WebsiteGridHeaderColorLoaded;
                    thisSdlVenue.WebsiteGridHeaderFontColorLoaded = thisVenues[i].WebsiteGridHeaderFontColorLoaded;

                    pVenue[i] = thisSdlVenue;
                }
            }

            return (pVenue != null);
        }


        /// <summary>
        /// Returns a trimmed venue shape for a channel, optionally narrowed by a substring search
        /// over the name and physical address fields. Images come back as raw byte arrays rather
        /// than Bitmaps, so nothing is decoded.
        /// </summary>
        public static SdlVenue.VenueInfoFiltered[] LoadChannelVenuesFiltered(int pChannelID, string pFilter)
        {
            string station = "";
            SqlConnection theConn = SdlDB.newConnection();

            List<SdlVenue.VenueInfoFiltered> rVal = new List<SdlVenue.VenueInfoFiltered>();
            SdlVenue.VenueInfoFiltered currVenue;
            DataSet thisDataSet = new DataSet();

            try
            {
                // Non-positive channels return an empty array before any connection is opened.
                if (pChannelID <= 0)
                    return rVal.ToArray();

                // pChannelID is an int concatenated into the subquery; the search text itself goes
                // only through @Filter.
                string sSql = "SELECT VenueID,Rooms,Name,Website,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,MaxGuests,Location,VenueType,SinglesFrom,DormsFrom,SharingFrom,StarGrading,WebDescriptionShort,Directions,LogoImage,MainImage,SmallImage,RoomsImage,FacilitiesImage FROM SdVenues WITH (NOLOCK) WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID + ")";
                if (!string.IsNullOrEmpty(pFilter))
                {
                    // A field matches when it contains the filter anywhere, via '%' + @Filter +
                    // '%'. Example: filter Bay matches Name Sunset Bay Lodge or PhysicalCity
                    // Bayview. Any % or _ inside the filter still acts as a LIKE wildcard.
                    sSql += " AND (Name LIKE '%' + @Filter + '%' OR PhysicalAddress LIKE '%' + @Filter + '%' OR PhysicalProv LIKE '%' + @Filter + '%' OR PhysicalCode LIKE '%' + @Filter + '%' OR PhysicalCity LIKE '%' + @Filter + '%')";
                }
                sSql += " ORDER BY Name";

                theConn.Open();
                SqlCommand sqlComms = new SqlCommand(sSql, theConn) { CommandTimeout = 0 };
                // @Filter is sent even when the clause was left out; SQL Server accepts a
                // parameter the text does not reference.
                sqlComms.Parameters.Add("@Filter", SqlDbType.NVarChar).Value = pFilter ?? "";
                SqlDataAdapter ad = new SqlDataAdapter(sqlComms);
                ad.Fill(thisDataSet);
                theConn.Close();


                foreach (DataRow row in thisDataSet.Tables[0].Rows)
                {
                    currVenue = new SdlVenue.VenueInfoFiltered();

                    currVenue.VenueID = SdlDB.DataSetGetId(row[0]);
                    currVenue.Rooms = SdlDB.DataSetGetId(row[1]);
                    currVenue.Name = SdlDB.DataSetGetString(row[2]);
                    currVenue.Website = SdlDB.DataSetGetString(row[3]);
                    currVenue.PhysicalAddress = SdlDB.DataSetGetString(row[4]);
                    currVenue.PhysicalProv = SdlDB.DataSetGetString(row[5]);
                    currVenue.PhysicalCode = SdlDB.DataSetGetString(row[6]);
                    currVenue.PhysicalCity = SdlDB.DataSetGetString(row[7]);
                    currVenue.PhysicalCountryID = SdlDB.DataSetGetId(row[8]);

                    if (row[9] != null && row[9] != DBNull.Value)
                        currVenue.MaxGuests = Convert.ToInt32(row[9]);
                    else
                        currVenue.MaxGuests = 0;

                    station = "";
                    station = SdlDB.DataSetGetString(row[10]);
                    // Location is created here before AddRange; an empty column still yields one
                    // empty entry from Split.
                    currVenue.Location = new List<string>();
                    currVenue.Location.AddRange(station.Split(','));

                    currVenue.VenueType = SdlDB.DataSetGetString(row[11]);
                    currVenue.SinglesFrom = SdlDB.DataSetGetDecimal(row[12]);
                    currVenue.DormsFrom = SdlDB.DataSetGetDecimal(row[13]);
                    currVenue.SharingFrom = SdlDB.DataSetGetDecimal(row[14]);

                    if (row[15] != null && row[15] != DBNull.Value)
                        currVenue.StarGrading = Convert.ToInt32(row[15]);
                    else
                        currVenue.StarGrading = 0;


                    currVenue.WebDescriptionShort = SdlDB.DataSetGetString(row[16]);                    
                    currVenue.Directions = SdlDB.DataSetGetString(row[17]);


                    // Images are passed through as the stored bytes with no decoding, so an
                    // invalid blob is not detected here, unlike in loadAll.
                    if (row[18] != null && row[18] != DBNull.Value)
                        currVenue.LogoImage = (byte[])row[18];
                    else
                        currVenue.LogoImage = null;

                    if (row[19] != null && row[19] != DBNull.Value)
                        currVenue.MainImage = (byte[])row[19];
                    else
                        currVenue.MainImage = null;

                    if (row[20] != null && row[20] != DBNull.Value)
                        currVenue.SmallImage = (byte[])row[20];
                    else
                        currVenue.SmallImage = null;

                    if (row[21] != null && row[21] != DBNull.Value)
                        currVenue.RoomsImage = (byte[])row[21];
                    else
                        currVenue.RoomsImage = null;

                    if (row[22] != null && row[22] != DBNull.Value)
                        currVenue.FacilitiesImage = (byte[])row[22];
                    else
                        currVenue.FacilitiesImage = null;

                    rVal.Add(currVenue);
                }
            }
            catch (Exception err)            
            {
                if (theConn.State == ConnectionState.Open)
                    theConn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlVenue : Error in Venues table, could not load Venues...", err);
            }
            return rVal.ToArray();
        }


        /// <summary>
        /// Runs two checks. First, the venue must be linked to the channel in SdVenueChannels.
        /// Second, for a specific venue, its Clients row on the SHD connection must have
        /// VenueStatusID 1. With pVenueID of zero or below only the first check runs, asking
        /// whether the channel has any linked venue at all.
        /// </summary>
        public static Boolean IsAuthorised(int pVenueID, int pChannelID)
        {
            if (pChannelID <= 0)
                return false;

            string whereStr = " WHERE ChannelID = " + pChannelID;
            if (pVenueID > 0)
                whereStr = whereStr + " AND  VenueID = " + pVenueID;

            // Example: channel 5 and venue 9 count rows matching WHERE ChannelID = 5 AND VenueID =
            // 9; any count above zero passes this stage.
            bool rVal = (SdlDB.countRows("SdVenueChannels", whereStr, SdlDB.newConnection()) > 0);
                
            if (rVal == false)
                return false;

            if (pVenueID <= 0)
                return rVal;

            // Status starts at 3, so a venue with no Clients row is treated as not authorised;
            // only a stored 1 returns true.
            int venueStatus = 3;
            SqlDataReader sRes;
            SqlConnection clientData = SdlDB.SHDConnection;
            try
            {
                // The venue ID is used as the ClientID. GetInt32 requires VenueStatusID to be an
                // int column and throws on null, which ends in the catch.
                SqlCommand sqlComms = new SqlCommand("SELECT VenueStatusID FROM Clients WITH (NOLOCK) WHERE ClientID = " + pVenueID, clientData);
                clientData.Open();
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    venueStatus = sRes.GetInt32(0);
                }
                sRes.Close();
                clientData.Close();
            }
            catch (Exception err)
            {
                clientData.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client details", err);
            }
            return venueStatus == 1;
        }



        /// <summary>
        /// Counts the rooms at the venue that have the same product type as prodID and no
        /// reservation matching SdlReservation.AvailabilityString for the one-night window from
        /// pDate to the next day. Example: prodID 12 is type 3, type 3 has 5 rooms and 2 of them
        /// are booked that night, so the result is 3.
        /// </summary>
        public static int CountAvailProducts(DateTime pDate, int venueID, int prodID)
        {
            int rVal = 0;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();

            // Non-positive product IDs return 0 without a query; venueID is not checked.
            if (prodID <= 0)
                return 0;

            try
            {
                string sqlStr = "SELECT (SELECT COUNT(*) FROM SdRooms (NOLOCK) WHERE VenueID=" + venueID + " AND ProductTypeID=(SELECT TOP 1 ProductTypeID FROM SdRooms (NOLOCK) WHERE VenueID=" + venueID + " AND ProductID=" + prodID + ") and ProductID not in (SELECT ProductID FROM SdReservations (NOLOCK) WHERE " + SdlReservation.AvailabilityString(venueID) + "))";
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                // @StartDate and @EndDate feed the condition that AvailabilityString builds. Both
                // are cut to midnight, so any time on pDate counts as that whole night.
                sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pDate.Date;
                sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pDate.AddDays(1).Date;
                sqlComms.CommandTimeout = 0;
                theConn.Open();
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = sRes.GetInt32(0);
                }
                sRes.Close();
                theConn.Close();

            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("Could not count products", err);
            }
            // COUNT(*) cannot go negative here, so the result is already at least 0; the check
            // keeps the same floor the other counters apply.
            if (rVal < 0)
                rVal = 0;
            return rVal;
        }

        /// <summary>
        /// Gets several prduct availability between dates (inclusive)
        /// </summary>
        /// <param name="pStartDate"></param>
        /// <param name="pEndDate"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pProductTypeID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static List<int> CountAvailProducts(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pProductTypeID, int pChannelID)
        {
            List<int> rList = new List<int>();
            if (pProductTypeID <= 0)
                return rList;

            // A recursive CTE yields one date per night. The anchor is @StartDate, and each step
            // adds a day while the next day is still before @EndDate. Example: start day D and end
            // day D+3 give D, D+1 and D+2, so three counts. A start equal to the end still yields
            // the anchor day, so one count.
            string countStr = "WITH mycte AS (" +
                  "	SELECT CAST(@StartDate AS DATETIME) DateValue" +
                  "	UNION ALL" +
                  "	SELECT  DateValue + 1" +
                  "	FROM    mycte " +
                  "	WHERE   DateValue + 1 < @EndDate) SELECT";

            // The rooms counted are those of the type at the venue that the channel maps in
            // SxChannelRooms, or every room of the type when the channel maps none at this venue.
            // The IDs are ints concatenated into the text.
            string whereStr = "FROM SdRooms WITH (NOLOCK) WHERE VenueID = " + pVenueID
                + " AND ProductTypeID = " + pProductTypeID
                + " AND ((ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms WITH (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms WITH (NOLOCK) WHERE VenueID=" + pVenueID + " AND ChannelID= " + pChannelID + ") <= 0))";

            // A reservation occupies a night when it arrives on or before it and departs after it,
            // is active, and is not a no-show. Only reservations on the rooms selected by whereStr
            // count.
            string whereSubStr = " VenueID=" + pVenueID
                + " AND DateDeparture>DateValue"
                + " AND DateArrival<=DateValue"
                + " AND IsActive=" + SdlDB.SQLBoolean(true)
                + " AND NoShow=" + SdlDB.SQLBoolean(false)
                + " AND PRODUCTID IN (SELECT SdRooms.ProductID " + whereStr + ")";

            try
            {
                // Each CTE row computes total rooms minus occupied rooms for its DateValue.
                // OPTION(MAXRECURSION 0) lifts SQL Server's default limit of 100 recursion levels,
                // so ranges longer than 100 days do not fail.
                countStr += " (SELECT COUNT(*) " + whereStr + ") - (SELECT COUNT(*) FROM SdReservations WITH (NOLOCK) WHERE " + whereSubStr + ") FROM mycte OPTION(MAXRECURSION 0)";

                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    theConn.Open();
                    using (SqlCommand sqlComms = new SqlCommand(countStr, theConn))
                    {
                        sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                        sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                        sqlComms.CommandTimeout = 0;

                        using (SqlDataReader sRes = sqlComms.ExecuteReader())
                        {
                            while (sRes.Read())
                            {
                                // Negative differences are floored at 0; they occur when more
                                // reservations than counted rooms overlap a night. One value is
                                // added per CTE row.
                                int valCount = sRes.GetInt32(0);
                                if (valCount < 0)
                                    valCount = 0;
                                rList.Add(valCount);
                            }
                        }
                    }
                }

            }
            catch (Exception err)
            {                
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not count products", err);
            }
            return rList;
        }

        /// <summary>
        /// Gets several prduct availability between dates (inclusive)
        /// </summary>
        /// <param name="pStartDate"></param>
        /// <param name="pEndDate"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pProductTypeID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static List<int> CountAvailProducts(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pProductTypeID, int pChannelID, List<KeyValuePair<int, int>> pActiveRooms)
        {
            // Same per-night count, but the room set comes from pActiveRooms, where Key is a
            // ProductID and Value its ProductTypeID, instead of querying SdRooms and
            // SxChannelRooms.
            List<int> rList = new List<int>();
            if (pProductTypeID <= 0)
                return rList;

            string countStr;
            string prodIDs = string.Empty;

            // Builds a comma list of the ProductIDs whose type matches. Example:
            // {(11,3),(12,3),(13,4)} with type 3 gives 11 , 12, and the total used below is 2.
            for (int i=0; i < pActiveRooms.Count; i++)
            {
                if (pActiveRooms[i].Value == pProductTypeID)
                {
                    if (!string.IsNullOrEmpty(prodIDs))
                        prodIDs += " , ";
                    prodIDs += pActiveRooms[i].Key.ToString();
                }
            }

            // Occupied nights are counted only on the listed rooms. When no active room has the
            // type, the list is empty and IN () is a syntax error, so the call logs and throws.
            string whereSubStr = " VenueID=" + pVenueID
                + " AND DateDeparture>DateValue"
                + " AND DateArrival<=DateValue"
                + " AND IsActive=" + SdlDB.SQLBoolean(true)
                + " AND NoShow=" + SdlDB.SQLBoolean(false)
                + " AND PRODUCTID IN (" + prodIDs + ")";

            try
            {
                // The total is a literal count computed in C#, e.g. (2), so each CTE row is that
                // number minus the night's occupied count.
                countStr = "WITH mycte AS (" +
                  "	SELECT CAST(@StartDate AS DATETIME) DateValue" +
                  "	UNION ALL" +
                  "	SELECT  DateValue + 1" +
                  "	FROM    mycte " +
                  "	WHERE   DateValue + 1 < @EndDate) SELECT (" + pActiveRooms.FindAll(R => R.Value == pProductTypeID).Count + ") - (SELECT COUNT(*) FROM SdReservations WITH (NOLOCK) WHERE " + whereSubStr + ") FROM mycte OPTION(MAXRECURSION 0)";

                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    theConn.Open();
                    using (SqlCommand sqlComms = new SqlCommand(countStr, theConn))
                    {
                        sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                        sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                        sqlComms.CommandTimeout = 0;

                        using (SqlDataReader sRes = sqlComms.ExecuteReader())
                        {
                            while (sRes.Read())
                            {
                                int valCount = sRes.GetInt32(0);
                                if (valCount < 0)
                                    valCount = 0;
                                rList.Add(valCount);
                            }
                        }
                    }
                }

            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not count products", err);
            }
            return rList;
        }



        /// <summary>
        /// Gets daily availability per product ID
        /// </summary>
        /// <param name="pStartDate"></param>
        /// <param name="pEndDate"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pProductTypeID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static List<AvailabilityProduct> GetAvailabilityPerRoomType(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID, int pProductTypeID = -1)
        {
            List<AvailabilityProduct> rList = new List<AvailabilityProduct>();
            // A start after the end returns an empty list. Equal dates also return an empty list,
            // because the WHILE body never runs and there is no result set to read.
            if (pStartDate > pEndDate)
                return rList;

            string sqlStr;
            // @CurrentDate is the loop variable declared inside the batch below. IsTempStorage
            // rows are excluded here, unlike in the CountAvailProducts queries.
            string sqlSubStr = " VenueID=@VenueID"
                + " AND DateDeparture>@CurrentDate"
                + " AND DateArrival<=@CurrentDate"
                + " AND IsActive=" + SdlDB.SQLBoolean(true)
                + " AND IsTempStorage=" + SdlDB.SQLBoolean(false)
                + " AND NoShow=" + SdlDB.SQLBoolean(false);

            try
            {
                // A T-SQL WHILE loop runs one SELECT per night, from @StartDate up to but not
                // including @EndDate, so the reader sees one result set per night. Each row is a
                // room with that night and the SQLBoolean true value when no qualifying
                // reservation covers it. GROUP BY ProductID collapses duplicate room rows.
                sqlStr = "DECLARE @CurrentDate DATETIME = @StartDate; WHILE(@CurrentDate < @EndDate) BEGIN " +
                    "SELECT SdRooms.ProductID,@CurrentDate ,(CASE WHEN" +
                    "	 ProductID NOT IN (SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " + sqlSubStr + ")" +
                    "	 THEN " + SdlDB.SQLBoolean(true) +
                    "	 ELSE " + SdlDB.SQLBoolean(false) + " END) AS Available FROM SdRooms WITH(NOLOCK) WHERE VenueID = @VenueID " +
                    (pProductTypeID > 0 ? " AND ProductTypeID = @ProductTypeID" : "") +
                    " AND ( (ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms WITH (NOLOCK) WHERE SxChannelRooms.VenueID = @VenueID AND SxChannelRooms.ChannelID = @ChannelID)) OR ((SELECT COUNT(*) FROM SxChannelRooms WITH (NOLOCK) WHERE VenueID = @VenueID AND ChannelID = @ChannelID) <= 0) ) GROUP BY SdRooms.ProductID" +
                    "	SET @CurrentDate = DATEADD(DAY, 1, @CurrentDate);" +
                    "	END";

                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    theConn.Open();
                    using (SqlCommand sqlComms = new SqlCommand(sqlStr, theConn))
                    {
                        sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                        sqlComms.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                        // @ProductTypeID is always sent, but the SQL only refers to it when
                        // pProductTypeID is positive, so -1 covers every type.
                        sqlComms.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = pProductTypeID;
                        sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                        sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                        sqlComms.CommandTimeout = 0;

                        using (SqlDataReader sRes = sqlComms.ExecuteReader())
                        {
                            // The first result set seeds one AvailabilityProduct per room. Later
                            // result sets, read through NextResult, append their night to the
                            // entry with the matching ProductID. Every night's SELECT returns the
                            // same rooms, because only the CASE depends on the date, so each later
                            // row finds its entry.
                            while (sRes.Read())
                            {
                                AvailabilityProduct tempAvail = new AvailabilityProduct();
                                tempAvail.ProductID = sRes.GetInt32(0);
                                tempAvail.Availability = new List<Availability>();
                                tempAvail.Availability.Add(new Availability() { Date = sRes.GetDateTime(1), Available = sRes.GetInt32(2) });
                                rList.Add(tempAvail);
                            }

                            while (sRes.NextResult())
                            {
                                while (sRes.Read())
                                {
                                    int productID = sRes.GetInt32(0);
                                    int prodIndex = rList.FindIndex(A => A.ProductID == productID);

                                    rList[prodIndex].Availability.Add(new Availability() { Date = sRes.GetDateTime(1), Available = sRes.GetInt32(2) });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get availablility for products", err);
            }
            return rList;
        }

        /// <summary>
        /// Returns the room count shared by every product type at the venue, or 0 when the types
        /// differ in size or the venue has no rooms. Example: types with 4, 4 and 4 rooms give 4,
        /// while 4, 4 and 6 give 0. Negative IDs return 0 at once; 0 is still queried.
        /// </summary>
        public static int GetActivityMaxPax(int pVenueID)
        {
            if (pVenueID < 0)
                return 0;

            int maxPax = 0;
            bool firstLoop = true;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                // GROUP BY ProductTypeID yields one count per type in no guaranteed order. That
                // does not matter, because only equality between counts is tested.
                SqlCommand sqlComms = new SqlCommand("SELECT COUNT(ProductTypeID) FROM SdRooms WITH (NOLOCK) WHERE VenueID = @VenueID GROUP BY ProductTypeID", theConn);
                sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                theConn.Open();
                sRes = sqlComms.ExecuteReader();
                while (sRes.Read())
                {
                    if (firstLoop)
                    {
                        firstLoop = false;
                        maxPax = sRes.GetInt32(0);
                    }
                    else if (maxPax != sRes.GetInt32(0))
                    {
                        maxPax = 0;
                        break;
                    }
                }
                sRes.Close();
                theConn.Close();

            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get max pax", err);
            }
            return maxPax;
        }


        /// <summary>
        /// One activity slot from GetAvailActivityProducts: the product type, its display time
        /// placed on today's date, whether it is always shown, and the booked guest count capped at
        /// the max pax.
        /// </summary>
        [Serializable]
        public struct activityProduct
        {
            public int Guests;
            public int ProductTypeID;
            public DateTime StartTime;
            public bool FixedDisplay;
        }

        /// <summary>
        /// Negative venue IDs return null rather than an empty list.
        /// </summary>
        public static List<activityProduct> GetAvailActivityProducts(DateTime pDate, int pVenueID, int pMaxPax)
        {
            if (pVenueID < 0)
                return null;

            List<activityProduct> rVal = new List<activityProduct>();
            activityProduct thisActivity;
            string[] splitArr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            int tempCount = 0;

            try
            {
                // The batch copies the venue's active, non-temporary, non-no-show reservations
                // overlapping @Date into the session temp table #TempResers. For each
                // ProductTypeID, DisplayTime and AlwaysVisible group, it counts those whose room
                // belongs to that type, orders by DisplayTime, then drops the table. The inner
                // ProductTypeID subquery must return one row per ProductID.
                SqlCommand sqlComms = new SqlCommand("SELECT ProductID,DateArrival,DateDeparture " +
                    "INTO #TempResers FROM SdReservations WITH (NOLOCK) WHERE VenueID = @VenueID AND DateArrival<=@Date AND DateDeparture>@Date AND IsActive=" + SdlDB.SQLBoolean(true) + " AND IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND NoShow=" + SdlDB.SQLBoolean(false) + " " +
                    "SELECT mR.ProductTypeID, mR.DisplayTime, mR.AlwaysVisible, (SELECT COUNT(*) " +
                    " FROM #TempResers " +
                    " WHERE DateDeparture>@Date " +
                    " AND DateArrival<=@Date " +
                    " AND (SELECT ProductTypeID FROM SdRooms WITH (NOLOCK) WHERE ProductID= #TempResers.ProductID AND VenueID = @VenueID) = mR.ProductTypeID) AS NumBooked " +
                    "FROM SdRooms AS mR WITH (NOLOCK) WHERE mR.VenueID = @VenueID " +
                    "GROUP BY mR.ProductTypeID, mR.DisplayTime, mR.AlwaysVisible ORDER BY mR.DisplayTime;" +
                    " DROP TABLE #TempResers;", theConn);
                sqlComms.Parameters.Add("@Date", SqlDbType.DateTime).Value = pDate.Date;
                sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                sqlComms.CommandTimeout = 0;
                theConn.Open();
                sRes = sqlComms.ExecuteReader();
                while (sRes.Read())
                {
                    thisActivity = new activityProduct();
                    thisActivity.ProductTypeID = SdlDB.SQLGetId(sRes, 0);
                    // DisplayTime must be text of the form hours:minutes, e.g. 09:30 gives 9 and
                    // 30. A null DisplayTime or a value without a colon throws and aborts the
                    // whole call.
                    splitArr = sRes.GetString(1).Split(':');
                    // The time is placed on the server's current date, not on pDate, so only the
                    // time of day in StartTime is meaningful.
                    thisActivity.StartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Convert.ToInt32(splitArr[0]), Convert.ToInt32(splitArr[1]), 0);
                    thisActivity.FixedDisplay = sRes.IsDBNull(2) ? false : sRes.GetBoolean(2);
                    tempCount = sRes.GetInt32(3);
                    // Guests is capped at pMaxPax: 7 booked with a max pax of 5 gives 5.
                    thisActivity.Guests = tempCount > pMaxPax ? pMaxPax : tempCount;
                    rVal.Add(thisActivity);
                }
                sRes.Close();
                theConn.Close();

            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get activities", err);
            }

            return rVal;
        }

        /// <summary>
        /// Asks the GetActivityFirstAvailDate stored procedure for an activity date starting from
        /// pDate, with pNext passed as a bit. pDate is replaced only when the procedure returns a
        /// non-null first column, and the method then returns true. Otherwise pDate keeps its value
        /// and the method returns false.
        /// </summary>
        public static bool GetFirstAvailableDate(ref DateTime pDate, int pVenueID, int pGuests, int pMaxPax, bool pNext)
        {
            bool rVal = false;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                SqlCommand sqlComms = new SqlCommand("GetActivityFirstAvailDate", theConn);
                sqlComms.Parameters.Add("@Date", SqlDbType.DateTime).Value = pDate.Date;
                sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                sqlComms.Parameters.Add("@Guests", SqlDbType.Int).Value = pGuests;
                sqlComms.Parameters.Add("@MaxPax", System.Data.SqlDbType.Int).Value = pMaxPax;
                sqlComms.Parameters.Add("@Next", System.Data.SqlDbType.Bit).Value = pNext;
                sqlComms.CommandType = System.Data.CommandType.StoredProcedure;
                theConn.Open();
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read() && !(sRes.IsDBNull(0)))
                {
                    rVal = true;
                    pDate = sRes.GetDateTime(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get first available activity date", err);
            }

            return rVal;
        }

        /// <summary>
        /// One group of reservations that share the same arrival and departure dates, with how many
        /// reservations are in it.
        /// </summary>
        private struct dailyDetails
        {
            public int Count;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
        }

        /// <summary>
        /// Free room count for one day from GetAvailRoomCountByDay; it is not floored, so it can be
        /// negative.
        /// </summary>
        [Serializable]
        public struct availRoomCountByDay
        {
            public DateTime Date;
            public int CountAvail;
        }

        /// <summary>
        /// Gives, for every day from pStartDate to pEndDate inclusive, pRoomTypeCount minus the
        /// reservations at the venue that cover that day. Reservations are fetched once, grouped by
        /// arrival and departure pair, and subtracted in memory. Negative venue IDs return null.
        /// </summary>
        public static List<availRoomCountByDay> GetAvailRoomCountByDay(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pRoomTypeCount)
        {
            if (pVenueID < 0)
                return null;

            List<availRoomCountByDay> rVal = new List<availRoomCountByDay>();
            availRoomCountByDay tempVal;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();

            List<dailyDetails> availCounts = new List<dailyDetails>();
            dailyDetails tempDaily;

            try
            {
                // All active, non-temporary, non-no-show reservations at the venue are counted,
                // whatever their room type, so pRoomTypeCount is reduced by bookings on every room
                // type.
                SqlCommand sqlComms = new SqlCommand("SELECT COUNT(ReservationID) AS [Count], DateArrival, DateDeparture FROM SdReservations WITH (NOLOCK) WHERE VenueID = @VenueID AND DateDeparture>@StartDate AND DateArrival<=@EndDate AND IsActive=1 AND IsTempStorage=0 AND NoShow=0 GROUP BY DateArrival, DateDeparture", theConn);
                sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                theConn.Open();
                sRes = sqlComms.ExecuteReader();
                while (sRes.Read())
                {
                    tempDaily = new dailyDetails();
                    tempDaily.Count = sRes.GetInt32(0);
                    tempDaily.ArrivalDate = sRes.GetDateTime(1);
                    tempDaily.DepartureDate = sRes.GetDateTime(2);

                    availCounts.Add(tempDaily);
                }

                // Example: pRoomTypeCount 10 and one group of 2 arriving on day D and leaving on
                // D+2 give 8 for D and D+1 and 10 for D+2, since the departure day is free.
                // Results are not floored at 0, so overbooked days come out negative.
                for (DateTime currDate = pStartDate; currDate <= pEndDate; currDate = currDate.AddDays(1))
                {
                    tempVal = new availRoomCountByDay();
                    tempVal.Date = currDate.Date;
                    tempVal.CountAvail = pRoomTypeCount;
                    foreach (dailyDetails item in availCounts)
                    {
                        if (item.ArrivalDate.Date <= currDate.Date && item.DepartureDate.Date > currDate.Date)
                            tempVal.CountAvail -= item.Count;
                    }
                    rVal.Add(tempVal);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not count product types", err);
            }

            return rVal;
        }

        /// <summary>
        /// Free rooms of one product type. GetAvailProductTypesByDay uses it per day, and
        /// getAvailProductTypes uses it for the whole stay.
        /// </summary>
        [Serializable]
        public struct availProdType
        {
            public int Count;
            public int ProductTypeID;
            public string ProductTypeName;
        }

        /// <summary>
        /// Every product type's free count for one day. Products must be created before anything is
        /// added, as the reader loops do.
        /// </summary>
        [Serializable]
        public struct availProdTypeByDay
        {
            public DateTime Date;
            public List<availProdType> Products;
        }

        /// <summary>
        /// Negative venue IDs return null.
        /// </summary>
        public static List<availProdTypeByDay> GetAvailProductTypesByDay(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID = -1)
        {
            if (pVenueID < 0)
                return null;

            List<availProdTypeByDay> rVal = new List<availProdTypeByDay>();
            availProdType tempProd;
            availProdTypeByDay tempProdDate = new availProdTypeByDay() { Products = new List<availProdType>() };
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            // The temp table name gets a random suffix from 0 to 51, e.g. #TempResers17. # tables
            // are private to the connection's session, and the batch drops the table at its end.
            string tmpTable = "#TempResers" + new Random().Next(52).ToString();

            try
            {
                // The batch first copies the venue's reservations into the temp table, optionally
                // limited to rooms the channel maps, and then loops day by day over that smaller
                // set.
                sqlStr = "DECLARE @CurrentDate AS DateTime, @Count AS int SET @CurrentDate = @StartDate; SELECT ProductID,DateArrival,DateDeparture INTO " + tmpTable + " FROM SdReservations WITH (NOLOCK) WHERE VenueID = @VenueID";

                if (pChannelID > 0)
                    sqlStr += " AND ((ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=@VenueID AND SxChannelRooms.ChannelID=@ChannelID)) OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=@VenueID AND ChannelID=@ChannelID) <= 0))";

                // Each loop pass first advances @CurrentDate by a day and then selects, so
                // @StartDate is sent as the day before pStartDate and the passes cover pStartDate
                // through pEndDate inclusive. Capacity per type is the number of channel-mapped
                // rooms of that type when the channel maps any rooms at the venue, otherwise
                // SdRoomTypes.RoomCount. Occupied rooms come from temp table rows covering the
                // day.
                sqlStr += " AND DateDeparture>@StartDate"
                + " AND DateArrival<=@EndDate"
                + " AND IsActive=" + SdlDB.SQLBoolean(true)
                + " AND NoShow=" + SdlDB.SQLBoolean(false)
                + " SET @Count = 0; WHILE (@CurrentDate < @EndDate) BEGIN"
                + " SET @CurrentDate = DATEADD(DAY, 1, @CurrentDate); SELECT @CurrentDate AS Date, mR.ProductTypeID, mR.ProductTypeName, "
                + "((CASE WHEN ((SELECT COUNT(*) FROM SxChannelRooms WITH (NOLOCK) WHERE VenueID = @VenueID AND ChannelID = @ChannelID) > 0) THEN "
                + "(SELECT COUNT(*) FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID = @VenueID AND SdRooms.ProductTypeID = mR.ProductTypeID AND SdRooms.ProductID IN "
                + "(SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID = @VenueID AND SxChannelRooms.ChannelID = @ChannelID)) "
                + "ELSE mR.RoomCount END)-(SELECT COUNT(*) FROM " + tmpTable + " WHERE DateDeparture>@CurrentDate AND DateArrival<=@CurrentDate AND "
                + "(SELECT ProductTypeID FROM SdRooms WITH (NOLOCK) WHERE ProductID= " + tmpTable + ".ProductID AND VenueID = @VenueID) = mR.ProductTypeID)) "
                + "AS NumAvail FROM SdRoomTypes AS mR WITH (NOLOCK) WHERE mR.VenueID = @VenueID "
                + " GROUP BY mR.ProductTypeID, mR.ProductTypeName, mR.RoomCount; end "
                + "DROP TABLE " + tmpTable + ";";

                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                // Example: start day D and end day D+2 send @StartDate as D-1. The passes select
                // D, D+1 and D+2, giving three result sets and three list entries.
                sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date.AddDays(-1);
                sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                sqlComms.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                sqlComms.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                sqlComms.CommandTimeout = 0;
                theConn.Open();
                sRes = sqlComms.ExecuteReader();
                // The first result set is read before the NextResult loop. Each entry's date is
                // taken from its first row, so an empty result set leaves Date at
                // DateTime.MinValue, but the entry is still added.
                while (sRes.Read())
                {
                    if (tempProdDate.Date == DateTime.MinValue)
                        tempProdDate.Date = sRes.GetDateTime(0);

                    tempProd = new availProdType();
                    tempProd.ProductTypeID = SdlDB.SQLGetId(sRes, 1);
                    tempProd.ProductTypeName = sRes.IsDBNull(2) ? "" : sRes.GetString(2);
                    tempProd.Count = sRes.GetInt32(3);
                    tempProdDate.Products.Add(tempProd);
                }
                rVal.Add(tempProdDate);

                while (sRes.NextResult())
                {
                    tempProdDate = new availProdTypeByDay() { Products = new List<availProdType>() };
                    while (sRes.Read())
                    {
                        if (tempProdDate.Date == DateTime.MinValue)
                            tempProdDate.Date = sRes.GetDateTime(0);
                        // tempProd is a struct, and all three fields are overwritten before Add,
                        // so reusing it works: List.Add stores a copy.
                        tempProd.ProductTypeID = SdlDB.SQLGetId(sRes, 1);
                        tempProd.ProductTypeName = sRes.IsDBNull(2) ? "" : sRes.GetString(2);
                        tempProd.Count = sRes.GetInt32(3);
                        tempProdDate.Products.Add(tempProd);
                    }
                    rVal.Add(tempProdDate);
                }

                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                // On failure the temp table drop is attempted, and a drop error is only logged.
                // The finally block then closes the connection and rethrows the original error
                // wrapped, so the catch never returns normally.
                try
                {
                    SqlCommand sqlComms = new SqlCommand("DROP TABLE " + tmpTable + ";", theConn);
                    sRes = sqlComms.ExecuteReader();
                }
                catch (Exception err2)
                {
                    SdlDB.WriteLog("Could Not Drop table, " + tmpTable + " - " + err2, pVenueID, SdlDB.LogType.System, false);
                }
                finally
                {
                    theConn.Close();
                    SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                    throw new Exception("Could not count product types", err);
                }
            }

            return rVal;

        }

        /// <summary>
        /// Summary row for GetLiveAvailVenues: name, website, type, physical province and city, and
        /// the two from-prices, with nulls turned into empty strings or 0.
        /// </summary>
        [Serializable]
        public struct AvailVenue
        {
            public int VenueID;
            public string Name;
            public string Website;
            public string VenueType;
            public string Province;
            public string City;
            public decimal SinglesFrom;
            public decimal SharingFrom;
        }


        public static AvailVenue[] GetLiveAvailVenues(DateTime pArrival, DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType)
        {

            // Uses channel 73 and a fresh connection, then hands both to the full overload.
            return GetLiveAvailVenues(pArrival, pDeparture, pCountryID, pProvince, pCity, pVenueType, 73, SdlDB.newConnection());
        }

        /// <summary>
        /// Lists venues linked to the channel that have at least one room free under
        /// SdlReservation.AvailabilityString for the arrival-to-departure window. The list is
        /// narrowed by an optional country, a province prefix, a city prefix and an exact venue
        /// type.
        /// </summary>
        public static AvailVenue[] GetLiveAvailVenues(DateTime pArrival, DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType, int pChannelID, SqlConnection pConn)
        {
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = pConn;
            AvailVenue tempVal;
            List<AvailVenue> rVal = new List<AvailVenue>();

            try
            {
                // AvailabilityString gets the column reference SdVenues.VenueID, so the room
                // subquery is tied to each outer venue row. A non-positive channel falls back to
                // 73.
                sqlStr = "SELECT VenueID, Name, Website, VenueType, PhysicalProv, PhysicalCity, SinglesFrom, SharingFrom FROM SdVenues WITH (NOLOCK) WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + (pChannelID > 0 ? pChannelID : 73) + ") AND ((SELECT COUNT(ProductID) FROM SdRooms WITH (NOLOCK) WHERE VenueID=SdVenues.VenueID AND ProductID NOT IN (SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " + SdlReservation.AvailabilityString("SdVenues.VenueID") + " )) > 0)";

                if (pCountryID > 0)
                    sqlStr += " AND PhysicalCountryID=" + pCountryID;
                // Province and city match by prefix, so Cape matches Cape Town. Empty or null
                // values add no condition, though their parameters are still sent.
                if (!String.IsNullOrEmpty(pProvince))
                    sqlStr += " AND PhysicalProv LIKE @Province + '%'";
                if (!String.IsNullOrEmpty(pCity))
                    sqlStr += " AND PhysicalCity LIKE @City + '%'";
                if (!String.IsNullOrEmpty(pVenueType))
                    sqlStr += " AND VenueType=@VenueType";

                sqlStr += " ORDER BY Name";

                // pConn is opened here, so it must be closed when passed in. It is closed again
                // before returning, also on failure, and it is not disposed.
                theConn.Open();
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pArrival.Date;
                sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pDeparture.Date;
                sqlComms.Parameters.Add("@Province", SqlDbType.NVarChar).Value = pProvince ?? "";
                sqlComms.Parameters.Add("@City", SqlDbType.NVarChar).Value = pCity ?? "";
                sqlComms.Parameters.Add("@VenueType", SqlDbType.NVarChar).Value = pVenueType ?? "";
                sRes = sqlComms.ExecuteReader();
                while (sRes.Read())
                {
                    tempVal = new AvailVenue();
                    tempVal.VenueID = SdlDB.SQLGetId(sRes, 0);
                    tempVal.Name = sRes.IsDBNull(1) ? "" : sRes.GetString(1);
                    tempVal.Website = sRes.IsDBNull(2) ? "" : sRes.GetString(2);
                    tempVal.VenueType = sRes.IsDBNull(3) ? "" : sRes.GetString(3);
                    tempVal.Province = sRes.IsDBNull(4) ? "" : sRes.GetString(4);
                    tempVal.City = sRes.IsDBNull(5) ? "" : sRes.GetString(5);
                    tempVal.SinglesFrom = sRes.IsDBNull(6) ? 0 : sRes.GetDecimal(6);
                    tempVal.SharingFrom = sRes.IsDBNull(7) ? 0 : sRes.GetDecimal(7);
                    rVal.Add(tempVal);
                }
                sRes.Close();
                theConn.Close();

            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlVenue : Error in Venues table, could not load Venues...", err);
            }
            return rVal.ToArray();
        }

        /// <summary>
        /// Returns one boxed availProdType per product type at the venue. Count starts as the
        /// number of rooms of the type visible to the channel and is then lowered to the lowest
        /// nightly count from CountAvailProducts, so it ends as the stay's worst night.
        /// </summary>
        public static ArrayList getAvailProductTypes(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID = -1)
        {
            int tempID = 0;
            ArrayList rVal = new ArrayList();
            availProdType tempVal;
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                // Assigning every field makes the local struct definitely assigned, which C#
                // requires before the loop can copy it into the list.
                tempVal.Count = 0;
                tempVal.ProductTypeID = -1;
                tempVal.ProductTypeName = "";

                // For each type R, counts the rooms of that type that the channel maps in
                // SxChannelRooms, or all of them when the channel maps none at the venue. With
                // pChannelID -1 there are no mappings, so all rooms count.
                string whereStr = "FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID = " + pVenueID
                    + " AND SdRooms.ProductTypeID = R.ProductTypeID"
                    + " AND ((SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms WITH (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms WITH (NOLOCK) WHERE VenueID=" + pVenueID + " AND ChannelID= " + pChannelID + ") <= 0))";

                sqlStr = "SELECT R.ProductTypeID, R.ProductTypeName, (SELECT COUNT(*) " + whereStr + ") FROM SdRooms R WITH (NOLOCK) WHERE R.VenueID = " + pVenueID;

                // For a positive channel that maps rooms at the venue, this outer condition also
                // keeps only types that own at least one mapped room.
                if (pChannelID > 0)
                {
                    sqlStr += " AND ((R.ProductID IN (SELECT ProductID FROM SxChannelRooms WITH (NOLOCK) WHERE VenueID = " + pVenueID + " AND ChannelID = " + pChannelID + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms WITH (NOLOCK) WHERE VenueID = " + pVenueID + " AND ChannelID = " + pChannelID + ") <= 0))";
                }

                sqlStr += " GROUP BY R.ProductTypeID, R.ProductTypeName";

                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                sqlComms.CommandTimeout = 0;
                theConn.Open();
                sRes = sqlComms.ExecuteReader();
                while (sRes.Read())
                {
                    tempID = SdlDB.SQLGetId(sRes, 0);


                    tempVal.ProductTypeID = tempID;
                    tempVal.ProductTypeName = sRes.IsDBNull(1) ? "" : sRes.GetString(1);
                    tempVal.Count = sRes.IsDBNull(2) ? 0 : sRes.GetInt32(2);
                    if (tempVal.Count < 0)
                        tempVal.Count = 0;

                    rVal.Add(tempVal);
                }

                for (int i = 0; i < rVal.Count; i++)
                {
                    // Items come out of the ArrayList as unboxed copies, so the changed copy must
                    // be written back to rVal[i].
                    availProdType prodCheck = (availProdType)rVal[i];

                    // Example: a type with 5 rooms and nightly counts 3, 1 and 4 ends with Count
                    // 1, while an empty count list leaves 5. Each type costs one more query on its
                    // own connection while this reader is still open.
                    List<int> prodCounts = CountAvailProducts(pStartDate.Date, pEndDate.Date, pVenueID, prodCheck.ProductTypeID, pChannelID);
                    if (!SdlDB.ListIsNullOrEmpty(prodCounts))
                    {
                        for (int j=0; j < prodCounts.Count; j++)
                        {
                            if (prodCounts[j] <= prodCheck.Count)
                                prodCheck.Count = prodCounts[j];
                        }
                        rVal[i] = prodCheck;
                    }
                }

                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not count product types", err);
            }

            return rVal;
        }


        /// <summary>
        /// One free room with its type and venue names, as returned boxed by getAvailProducts.
        /// </summary>
        [Serializable]
        public struct availProd
        {
            public int ProductID;
            public int ProductTypeID;
            public int VenueId;
            public string ProductName;
            public string ProductTypeName;
            public string VenueName;
        }

        /// <summary>
        /// Lists every room at the venue with no reservation matching
        /// SdlReservation.AvailabilityString for the given dates. The type name and venue name come
        /// from subqueries tied to each room row.
        /// </summary>
        public static ArrayList getAvailProducts(DateTime startDate, DateTime endDate, int venueID)
        {
            ArrayList rVal = new ArrayList();
            availProd tempVal;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                SqlCommand sqlComms = new SqlCommand("SELECT ProductID, ProductTypeID, ProductName, (SELECT SdRoomTypes.ProductTypeName FROM SdRoomTypes WITH (NOLOCK) WHERE SdRoomTypes.VenueID = " + venueID + " AND SdRoomTypes.ProductTypeID=SdRooms.ProductTypeID),VenueId,(SELECT Name FROM SdVenues V WITH (NOLOCK) WHERE V.VenueId=SdRooms.VenueId) FROM SdRooms WITH (NOLOCK) WHERE VenueID = " + venueID + " AND (ProductID NOT IN (SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " + SdlReservation.AvailabilityString(venueID) + "))", theConn);
                sqlComms.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate.Date;
                sqlComms.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = endDate.Date;
                theConn.Open();
                sRes = sqlComms.ExecuteReader();
                while (sRes.Read())
                {
                    // All six fields are set on every pass before Add, which keeps the reused
                    // struct definitely assigned; Add boxes a copy.
                    tempVal.ProductID = SdlDB.SQLGetId(sRes, 0);
                    tempVal.ProductTypeID = SdlDB.SQLGetId(sRes, 1);
                    tempVal.ProductName = sRes.IsDBNull(2) ? "" : sRes.GetString(2);
                    tempVal.ProductTypeName = sRes.IsDBNull(3) ? "" : sRes.GetString(3);
                    tempVal.VenueId = SdlDB.SQLGetId(sRes, 4);
                    tempVal.VenueName = sRes.IsDBNull(5) ? "" : sRes.GetString(5);
                    rVal.Add(tempVal);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("Could not count products", err);
            }
            return rVal;
        }


        /// <summary>
        /// Check that the roomcode has been set for at least 1 room type for this channel
        /// </summary>
        /// <param name="venueID"></param>
        /// <param name="pChannel"></param>
        /// <returns></returns>
        public static Boolean ValidateRateCodes(int venueID, SdlDB.ChannelID pChannel)
        {
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            int tempVal = 0;
            try
            {
                theConn.Open();
                sqlStr = "SELECT COUNT(ProductTypeID) FROM SdRoomTypes WITH (NOLOCK) WHERE VenueID=" + venueID;



                // For each listed channel, a room type qualifies when any of its three rate code
                // columns is non-null and not ?. Channels without a case add no condition, so the
                // result is true as soon as the venue has any room type.
                switch (pChannel)
                {
                    case SdlDB.ChannelID.Agoda:
                        sqlStr += " AND ((AgodaRate1Code IS NOT NULL AND AgodaRate1Code<>'?') OR"
                            + "(AgodaRate2Code IS NOT NULL AND AgodaRate2Code<>'?') OR"
                            + "(AgodaRate3Code IS NOT NULL AND AgodaRate3Code<>'?'))";
                        break;
                    case SdlDB.ChannelID.BookingCom:
                        sqlStr += " AND ((BookingComRate1Code IS NOT NULL AND BookingComRate1Code<>'?') OR"
                            + "(BookingComRate2Code IS NOT NULL AND BookingComRate2Code<>'?') OR"
                            + "(BookingComRate3Code IS NOT NULL AND BookingComRate3Code<>'?'))";
                        break;
                    case SdlDB.ChannelID.eRes:
                        sqlStr += " AND ((eResRate1Code IS NOT NULL AND eResRate1Code<>'?') OR"
                            + "(eResRate2Code IS NOT NULL AND eResRate2Code<>'?') OR"
                            + "(eResRate3Code IS NOT NULL AND eResRate3Code<>'?'))";
                        break;
                    case SdlDB.ChannelID.Expedia:
                        sqlStr += " AND ((ExpediaRate1Code IS NOT NULL AND ExpediaRate1Code<>'?') OR"
                            + "(ExpediaRate2Code IS NOT NULL AND ExpediaRate2Code<>'?') OR"
                            + "(ExpediaRate3Code IS NOT NULL AND ExpediaRate3Code<>'?'))";
                        break;
                    case SdlDB.ChannelID.In1:
                        sqlStr += " AND ((In1Rate1Code IS NOT NULL AND In1Rate1Code<>'?') OR"
                            + "(In1Rate2Code IS NOT NULL AND In1Rate2Code<>'?') OR"
                            + "(In1Rate3Code IS NOT NULL AND In1Rate3Code<>'?'))";
                        break;
                    case SdlDB.ChannelID.NBridge:
                        sqlStr += " AND ((NBridgeRate1Code IS NOT NULL AND NBridgeRate1Code<>'?') OR"
                            + "(NBridgeRate2Code IS NOT NULL AND NBridgeRate2Code<>'?') OR"
                            + "(NBridgeRate3Code IS NOT NULL AND NBridgeRate3Code<>'?'))";
                        break;
                    case SdlDB.ChannelID.JalvaNix:
                        sqlStr += " AND ((JalvaNixRate1Code IS NOT NULL AND JalvaNixRate1Code<>'?') OR"
                            + "(JalvaNixRate2Code IS NOT NULL AND JalvaNixRate2Code<>'?') OR"
                            + "(JalvaNixRate3Code IS NOT NULL AND JalvaNixRate3Code<>'?'))";
                        break;
                    case SdlDB.ChannelID.Staah:
                        sqlStr += " AND ((StaahRate1Code IS NOT NULL AND StaahRate1Code<>'?') OR"
                            + "(StaahRate2Code IS NOT NULL AND StaahRate2Code<>'?') OR"
                            + "(StaahRate3Code IS NOT NULL AND StaahRate3Code<>'?'))";
                        break;


                }
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    tempVal = sRes.GetInt32(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Rooms table, could not load Room details...", err);
            }
            // True when at least one room type qualifies; an unknown venue gives false.
            return (tempVal > 0);

        }


        /// <summary>
        /// Credentials returned by getVenueCodes; HotelCode is not set by that method.
        /// </summary>
        public struct VenueCodes
        {
            public string HotelCode;
            public string UserName;
            public string Password;
        }



        /// <summary>
        /// Loads the XChange venue codes for a venue
        /// </summary>
        /// <param name="venueID"></param>
        /// <param name="pSyncType"></param>
        /// <returns></returns>
        public static VenueCodes getVenueCodes(int venueID, SdlReservation.SyncType pSyncType)
        {
            VenueCodes rVal = new VenueCodes();
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                sqlStr = "SELECT ";
                // Only the listed sync types add columns. Any other type leaves SELECT FROM, which
                // the server rejects, so the method throws.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.BookingCom:
                        sqlStr += "BookingComUserName, BookingComPassword ";
                        break;
                    case SdlReservation.SyncType.eRes:
                        sqlStr += "eResUserName, eResPassword ";
                        break;
                    case SdlReservation.SyncType.Expedia:
                        sqlStr += "ExpediaUserName, ExpediaPassword ";
                        break;
                    case SdlReservation.SyncType.In1:
                        sqlStr += "In1UserName, In1Password ";
                        break;
                    case SdlReservation.SyncType.Staah:
                        sqlStr += "StaahUserName, StaahPassword ";
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        sqlStr += "TripAdvisorUserName, TripAdvisorPassword ";
                        break;
                }
                sqlStr += "FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    // With no row for the venue, UserName and Password stay null rather than
                    // empty.
                    rVal.UserName = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                    rVal.Password = sRes.IsDBNull(1) ? "" : sRes.GetString(1);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            return rVal;
        }

        /// <summary>
        /// Gets the Legal entity ID pertaining to the venue
        /// </summary>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string getLegalEntityID(int venueID)
        {
            // Returns an empty string for a null column or an unknown venue.
            string rVal = "";
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                sqlStr = "SELECT BookingComLegalEntityID FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            return rVal;
        }

        /// <summary>
        /// Sets the hotelcode for a given venue (as returned by OTA ResRetrieve)
        /// </summary>
        /// <param name="venueID">the venue ID</param>
        /// <param name="pHotelCode">the hotel code to store</param>
        /// <param name="pSyncType">the channel the hotel code belongs to</param>
        /// <returns></returns>
        public static bool SetHotelCode(int venueID, string pHotelCode, SdlReservation.SyncType pSyncType)
        {
            bool rVal = false;
            try
            {
                string sqlStr = "Update SdVenues SET ";
                // Only SyncType.BookingCom has a column; any other type returns false before a
                // connection is opened. The method returns true when the venue row was updated,
                // and a null code is stored as an empty string.
                if (pSyncType == SdlReservation.SyncType.BookingCom)
                {
                    sqlStr += "BookingComHotelCode ";
                }
                else
                    return false;
                sqlStr += "= @HotelCode WHERE VenueID=" + venueID;
                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComms = new SqlCommand(sqlStr, theConn))
                    {
                        sqlComms.Parameters.Add("@HotelCode", SqlDbType.NVarChar).Value = pHotelCode ?? "";
                        theConn.Open();
                        rVal = (sqlComms.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not set HotelCode...", err);
            }

            return rVal;
        }


        /// <summary>
        /// Gets the hotelcode for a given venue
        /// </summary>
        /// <param name="venueID">the venue ID</param>
        /// <param name="pSyncType">the channel the hotel code belongs to</param>
        /// <returns></returns>
        public static string GetHotelCode(int venueID, SdlReservation.SyncType pSyncType)
        {
            string rVal = "";
            try
            {
                string sqlStr = "SELECT ";
                // Types other than BookingCom return an empty string without a query, the same
                // value an unknown venue or a null column gives.
                if (pSyncType == SdlReservation.SyncType.BookingCom)
                {
                    sqlStr += "BookingComHotelCode ";
                }
                else
                    return rVal;
                sqlStr += "FROM SdVenues WHERE VenueID=" + venueID;
                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComms = new SqlCommand(sqlStr, theConn))
                    {
                        theConn.Open();
                        using (SqlDataReader sRes = sqlComms.ExecuteReader())
                        {
                            if (sRes.Read())
                            {
                                rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            return rVal;
        }

        /// <summary>
        /// Gets whether the venue is CAPI authorised with the passed in channel
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static bool GetCAPIAuthorised(int pVenueID, int pChannelID, int pChannelPropertyID)
        {
            bool rVal = false;
            try
            {
                string sqlStr;

                // Channel 84 reads the venue's BookingComCAPIAuthorised bit. Channel 545 returns 1
                // when an AuthToken row for the venue carries the same HotelCode as the given
                // SdChannelProperties row. Every other channel gives false without a query.
                switch (pChannelID)
                {
                    case 84: //T.V.L.
                        sqlStr = "SELECT BookingComCAPIAuthorised FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + pVenueID;
                        break;
                    case 545: //Tourvest
                        sqlStr = "SELECT CASE WHEN ((SELECT A.HotelCode FROM AuthToken A WITH (NOLOCK) WHERE A.VenueID=" + pVenueID + " AND A.HotelCode = (SELECT CP.HotelCode FROM SdChannelProperties CP WITH (NOLOCK) WHERE CP.ChannelPropertyID=" + pChannelPropertyID + ")) IS NOT NULL) THEN (SELECT 1) ELSE (SELECT 0) END";
                        break;

                    default:
                        return false;
                }

                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComms = new SqlCommand(sqlStr, theConn))
                    {
                        theConn.Open();
                        using (SqlDataReader sRes = sqlComms.ExecuteReader())
                        {
                            if (sRes.Read())
                            {
                                // A null value counts as false. Convert.ToBoolean accepts both the
                                // bit column and the 1 or 0 integer from the CASE.
                                rVal = !sRes.IsDBNull(0) && Convert.ToBoolean(sRes[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not get BookingCom CAPI Authorised...", err);
            }

            return rVal;
        }

        /// <summary>
        /// Gets the eRes IP address of a venue from an ID
        /// </summary>
        /// <param name="venueID">the venue ID</param>
        /// <returns>The eRes IP address</returns>
        public static string geteResIPAddress(int venueID)
        {
            // Returns an empty string for a null column or an unknown venue; errors are logged and
            // rethrown.
            string rVal = "";
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                sqlStr = "SELECT eResIPAddress FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            return rVal;

        }

        /// <summary>
        /// Gets the JalvaNix service URL of a venue from an ID
        /// </summary>
        /// <param name="venueID">the venue ID</param>
        /// <returns>The JalvaNix service URL</returns>
        public static string getJalvaNixServiceURL(int venueID)
        {
            // GetServiceURL calls this for the JalvaNix sync type, so that URL is the one service
            // address stored per venue.
            string rVal = "";
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                sqlStr = "SELECT JalvaNixServiceURL FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            return rVal;

        }

        public static string getUserName(int venueID, SdlReservation.SyncType pSyncType)
        {
            string rVal = "";
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                sqlStr = "SELECT ";
                // Picks the username column for the sync type. Types without a case leave no
                // column, so the query fails and the call throws. The result is empty for a null
                // column or an unknown venue.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.Agoda:
                        sqlStr += "AgodaUserName ";
                        break;
                    case SdlReservation.SyncType.BookingCom:
                        sqlStr += "BookingComUserName ";
                        break;
                    case SdlReservation.SyncType.eRes:
                        sqlStr += "eResUserName ";
                        break;
                    case SdlReservation.SyncType.Expedia:
                        sqlStr += "ExpediaUserName ";
                        break;
                    case SdlReservation.SyncType.In1:
                        sqlStr += "In1UserName ";
                        break;
                    case SdlReservation.SyncType.NBridge:
                        sqlStr += "NBridgeUserName ";
                        break;
                    case SdlReservation.SyncType.JalvaNix:
                        sqlStr += "JalvaNixUserName ";
                        break;
                    case SdlReservation.SyncType.Staah:
                        sqlStr += "StaahUserName ";
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        sqlStr += "TripAdvisorUserName ";
                        break;
                }
                sqlStr += "FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            return rVal;

        }

        public static string getPassword(int venueID, SdlReservation.SyncType pSyncType)
        {
            string rVal = "";
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                sqlStr = "SELECT ";
                // Same column choice as getUserName but for passwords, with the same failure for
                // sync types that have no case.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.Agoda:
                        sqlStr += "AgodaPassword ";
                        break;
                    case SdlReservation.SyncType.BookingCom:
                        sqlStr += "BookingComPassword ";
                        break;
                    case SdlReservation.SyncType.eRes:
                        sqlStr += "eResPassword ";
                        break;
                    case SdlReservation.SyncType.Expedia:
                        sqlStr += "ExpediaPassword ";
                        break;
                    case SdlReservation.SyncType.In1:
                        sqlStr += "In1Password ";
                        break;
                    case SdlReservation.SyncType.NBridge:
                        sqlStr += "NBridgePassword ";
                        break;
                    case SdlReservation.SyncType.JalvaNix:
                        sqlStr += "JalvaNixPassword ";
                        break;
                    case SdlReservation.SyncType.Staah:
                        sqlStr += "StaahPassword ";
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        sqlStr += "TripAdvisorPassword ";
                        break;
                }
                sqlStr += "FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }
            return rVal;

        }

        public static string GetTripAdvisorAPIKey(int venueID)
        {
            return "YOUR_TRIPADVISOR_API_KEY";
        }

        /// <summary>
        /// Gets the channel API Key for a given venue
        /// </summary>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string GetChannelAPIKey(int venueID, int pChannelID)
        {
            string rVal = "";
            try
            {
                string sqlStr;

                using (SqlConnection theConn = SdlDB.newConnection())
                {
                    sqlStr = "SELECT ";
                    // Only channel 549 maps to a column (SuAPIKey). For any other channel the text
                    // becomes SELECT  FROM, which fails, so the call throws.
                    switch (pChannelID)
                    {
                        case 549:
                            sqlStr += "SuAPIKey";
                            break;
                    }

                    sqlStr += " FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                    using (SqlCommand sqlComms = new SqlCommand(sqlStr, theConn))
                    {
                        theConn.Open();
                        using (SqlDataReader sRes = sqlComms.ExecuteReader())
                        {
                            if (sRes.Read())
                                rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            return rVal;
        }

        /// <summary>
        /// Gets the Agoda URL
        /// </summary>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string GetAgodaURL(int venueID)
        {
            return "https://supply.agoda.com/api?apiKey=YOUR_AGODA_API_KEY";
        }


        /// <summary>
        /// Gets the service URL for a given venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static string GetServiceURL(int pVenueID, SdlReservation.SyncType pSyncType)
        {
            // Returns a fixed endpoint per sync type. JalvaNix is the one type read per venue from
            // the database; Sabre chooses between two endpoints by one specific venue ID, and
            // Tourvest by an SdlDB machine check. Types returning an empty string have no endpoint
            // here.
            switch (pSyncType)
            {
                case SdlReservation.SyncType.Agoda:
                    return "https://supply.agoda.com/api?apiKey=YOUR_AGODA_API_KEY";
                case SdlReservation.SyncType.BookingCom:
                    return "https://supply-xml.booking.com/hotels/xml/availability";
                case SdlReservation.SyncType.eRes:
                    return "https://test.hti-systems.com/connect/eres/connect/2011b/htngserviceprovider/sync";
                case SdlReservation.SyncType.Expedia:
                    return "https://services.expediapartnercentral.com/eqc/ar";
                case SdlReservation.SyncType.HostelWorld:
                    return "https://property.xsapi.webresint.com/2.0";
                case SdlReservation.SyncType.In1:
                    return "";
                case SdlReservation.SyncType.NBridge:
                    return "";
                case SdlReservation.SyncType.Sabre:
                    if (pVenueID == 17358)
                        return "https://integcert.synxis.com/interface/ota2004a.aspx";
                    else
                        return "https://interface.synxis.com/ota2004a.aspx";
                case SdlReservation.SyncType.JalvaNix:
                    return getJalvaNixServiceURL(pVenueID);
                case SdlReservation.SyncType.Staah:
                    return "";
                case SdlReservation.SyncType.TripAdvisor:
                    return "";
                case SdlReservation.SyncType.Tourvest:
                    if (SdlDB.IsLordaliaPC())
                        return "https://vmpapidev.tourvestdm.com/";
                    else
                        return "https://vmpapi.tourvestdm.com/";
                default:
                    return "";
            }
        }


        /// <summary>
        /// Uses the room code for the NGraph integration to determine the roomcode to use in XChange (this assumes VenueID is set)
        /// </summary>
        /// <param name="pRoomCode">the XChange room code</param>
        /// <param name="pHotelCode">the NGraph hotel code</param>
        /// <returns>the NGraph room type code</returns>
        public static int getNBridgeProductTypeID(string pRoomCode, string pHotelCode, int venueID)
        {
            int rVal = -1;
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                // Matches room code and hotel code under channel 156 at the venue; both codes go
                // through parameters, with null sent as empty.
                sqlStr = "SELECT TOP(1) ProductTypeID FROM SxRoomCodes WITH (NOLOCK) WHERE VenueID = " + venueID + " AND RoomCode = @RoomCode AND HotelCode = @HotelCode AND ChannelID=" + 156;
                theConn.Open();
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sqlComms.Parameters.Add("@RoomCode", SqlDbType.NVarChar).Value = pRoomCode ?? "";
                sqlComms.Parameters.Add("@HotelCode", SqlDbType.NVarChar).Value = pHotelCode ?? "";
                sRes = sqlComms.ExecuteReader();
                while (sRes.Read())
                {
                    // Convert.ToInt32 accepts any numeric column type. The loop runs at most once
                    // because of TOP(1), and -1 remains when nothing matches.
                    rVal = Convert.ToInt32(sRes[0]);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }
            return rVal;

        }

        /// <summary>
        /// Gets the name of a venue from an ID
        /// </summary>
        /// <param name="venueID">the venue ID</param>
        /// <returns>The name</returns>
        public static string getName(int venueID)
        {
            // Returns an empty string for an unknown venue or a null name; errors are logged and
            // rethrown.
            string rVal = "";
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                sqlStr = "SELECT Name FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            return rVal;
        }


        /// <summary>
        /// Gets the email address of a venue from an ID
        /// </summary>
        /// <param name="venueID">the venue ID</param>
        /// <returns>The email address</returns>
        public static string getEmail(int venueID)
        {
            string rVal = "";
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                sqlStr = "SELECT AdminEmail FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + venueID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = sRes.IsDBNull(0) ? "" : sRes.GetString(0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, venueID, SdlDB.LogType.System);
                throw new Exception("SdlVenues : Error in Venue table, could not load Venue details...", err);
            }

            // Every space character is removed, including spaces inside the address; other
            // whitespace such as tabs stays.
            return rVal.Replace(" ", "");
        }


        /// <summary>
        /// Gets the number of percent deposit to take for the venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static float GetDepositPercentage(int pVenueID, int pChannelID, int pAgentID)
        {
            float rVal = 0;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                // Precedence: a positive agent ID wins and uses SdlAgent's percentage. Otherwise,
                // channels that show multiple venues use SdChannels.DepositPerc, and the rest use
                // the venue-channel row. A missing row or a null value gives 0.
                if (pAgentID > 0)
                    rVal = SdlAgent.GetAgentDepositPercentage(pAgentID);
                else if (SdlChannels.ShowMultipleVenues(pChannelID))
                {
                    SqlCommand sqlComms = new SqlCommand("SELECT DepositPerc FROM SdChannels WITH (NOLOCK) WHERE ChannelID=" + pChannelID, theConn);
                    sRes = sqlComms.ExecuteReader();
                    if (sRes.Read())
                    {
                        // GetFloat requires a real column; a SQL float would throw
                        // InvalidCastException.
                        rVal = sRes.IsDBNull(0) ? 0f : sRes.GetFloat(0);
                    }
                    sRes.Close();
                }
                else
                {
                    SqlCommand sqlComms = new SqlCommand("SELECT DepositPerc FROM SdVenueChannels WITH (NOLOCK) WHERE VenueID = " + pVenueID + " AND ChannelID = " + pChannelID, theConn);
                    sRes = sqlComms.ExecuteReader();
                    if (sRes.Read())
                    {
                        rVal = sRes.IsDBNull(0) ? 0f : sRes.GetFloat(0);
                    }
                    sRes.Close();
                }

                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load deposit details...", err);
            }
            return rVal;
        }


        /// <summary>
        /// Loads the currency symbol for a venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static string GetCurrencySymbol(int pVenueID, int pChannelID)
        {
            string rVal = "";
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                // Tries the venue-channel currency number first, turned into a symbol by
                // CurrencyCodes.GetSymbol. It falls back to SdChannels.CurrencySymbol when that
                // gives blank text. GetCurrencyNumber runs on its own connection before this one
                // opens.
                CurrencyCodes.CurrencyCodes currCodes = new CurrencyCodes.CurrencyCodes();
                int tempVal = GetCurrencyNumber(pVenueID, pChannelID);
                if (tempVal > 0)
                    rVal = currCodes.GetSymbol(tempVal);

                theConn.Open();

                if (rVal.Trim() == "")
                {
                    SqlCommand sqlComms = new SqlCommand("SELECT CurrencySymbol FROM SdChannels WITH (NOLOCK) WHERE ChannelID=" + pChannelID, theConn);
                    sRes = sqlComms.ExecuteReader();
                    if (sRes.Read())
                    {
                        rVal = SdlDB.SQLGetString(sRes, 0);
                    }
                    sRes.Close();
                }

                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load currency symbol...", err);
            }
            return rVal;
        }

        public static int GetCurrencyNumber(int pVenueID, int pChannelID)
        {
            // 710 is returned when no venue-channel row exists.
            int rVal = 710;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                theConn.Open();
                SqlCommand sqlComms = new SqlCommand("SELECT CurrencyNumber FROM SdVenueChannels WITH (NOLOCK) WHERE VenueID = " + pVenueID + " AND ChannelID = " + pChannelID, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = SdlDB.SQLGetId(sRes, 0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load currency Number...", err);
            }
            return rVal;
        }
        /// <summary>
        /// Loads the currency code for a given venue (can be USD for Hard-rate venues)
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static string GetCurrencyCode(int pVenueID, int pChannelID)
        {
            try
            {
                CurrencyCodes.CurrencyCodes currCodes = new CurrencyCodes.CurrencyCodes();
                // Non-positive numbers also fall back to 710. The numeric code is then looked up
                // in CurrencyCodes, and its Code is returned.
                int ccNumeric = GetCurrencyNumber(pVenueID, pChannelID);
                if (ccNumeric <= 0)
                    ccNumeric = 710;

                return currCodes.Get(ccNumeric).Code;

            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load currency code...", err);
            }
        }


        /// <summary>
        /// Gets the 'includes breakfast' text for the venue if it has one for the channel
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static string GetIncludedPriceText(int pVenueID, int pChannelID, Boolean pIsPublicRate)
        {
            string rVal = "";
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            try
            {
                // Public rates read IncludedPriceText and other rates read
                // CompanyIncludedPriceText; TOP 1 keeps a single value if several venue-channel
                // rows exist. The result is empty when there is none.
                if (pIsPublicRate)
                    sqlStr = "(SELECT TOP 1 IncludedPriceText FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID=" + pChannelID + " AND VenueID=" + pVenueID + ")";
                else
                    sqlStr = "(SELECT TOP 1 CompanyIncludedPriceText FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID=" + pChannelID + " AND VenueID=" + pVenueID + ")";

                theConn.Open();
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = SdlDB.SQLGetString(sRes, 0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load included price text...", err);
            }

            return rVal;
        }

        /// <summary>
        /// Gets the font for a given venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static string GetWebsiteFont(int pVenueID, int pChannelID)
        {
            Boolean useChannel = true;
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            string rVal = "";
            try
            {
                theConn.Open();

                // UseChannelColors decides whose font is used: null or true, or a channel with no
                // row, keeps the channel. If the channel is chosen but has no row, the second
                // query finds nothing and the result is empty.
                sqlStr = "SELECT UseChannelColors FROM SdChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    useChannel = sRes.IsDBNull(0) || sRes.GetBoolean(0);
                }
                sRes.Close();

                sqlStr = "SELECT Font";

                if (useChannel)
                    sqlStr += " FROM SdChannels WITH (NOLOCK) WHERE ChannelID=" + pChannelID;
                else
                    sqlStr += " FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + pVenueID;


                sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    rVal = SdlDB.SQLGetString(sRes, 0);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load font...", err);
            }

            return rVal;
        }


        /// <summary>
        /// Gets whether extra availability is shown for the venue or channel
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static Boolean ShowExtraAvailability(int pVenueID, int pChannelID)
        {
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            Boolean rVal = false;
            try
            {
                theConn.Open();
                // Returns one row with two scalar subqueries, each null when its row is missing.
                // With both IDs positive the result is channel OR venue, e.g. channel false and
                // venue true give true. With only a channel it is the channel flag; otherwise it
                // is the venue flag.
                SqlCommand sqlComms = new SqlCommand("SELECT (SELECT ShowExtraAvailability FROM SdChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID + "), (SELECT ShowExtraAvailability FROM SdVenues WITH (NOLOCK) WHERE VenueID = " + pVenueID + ")", theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    if (pChannelID > 0 && pVenueID > 0)
                    {
                        rVal = SdlDB.SQLGetBoolean(sRes, 0);
                        if (!rVal)
                            rVal = SdlDB.SQLGetBoolean(sRes, 1);
                    }
                    else if (pChannelID > 0)
                        rVal = SdlDB.SQLGetBoolean(sRes, 0);
                    else
                        rVal = SdlDB.SQLGetBoolean(sRes, 1);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Show Extra Availability...", err);
            }

            return rVal;

        }


        /// <summary>
        /// Gets the initial colours for the website
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static WebsiteColours GetWebsiteColours(int pVenueID, int pChannelID)
        {
            byte tempRVal = 0;
            byte tempGVal = 0;
            byte tempBVal = 0;
            // Starts as true for a positive channel. The UseChannelColors lookup below replaces it
            // when the channel row exists, with null counting as true. With pChannelID 0 or less
            // and no row, the venue's colours are read.
            Boolean useChannel = (pChannelID > 0);

            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();

            WebsiteColours rVal = new WebsiteColours();


            try
            {
                theConn.Open();

                sqlStr = "SELECT UseChannelColors FROM SdChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID;
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                if (sRes.Read())
                {
                    useChannel = sRes.IsDBNull(0) || sRes.GetBoolean(0);
                }
                sRes.Close();

                // The 42 columns form 14 RGB triples, in the order read below. SdChannels and
                // SdVenues must both carry all of them, since the same list is used for either
                // table. GetByte requires tinyint columns.
                sqlStr = "SELECT WebsiteBackgroundColorR,WebsiteBackgroundColorG,WebsiteBackgroundColorB,"
                + "WebsitePanelColorR,WebsitePanelColorG,WebsitePanelColorB,WebsitePanelFontColorR,WebsitePanelFontColorG,WebsitePanelFontColorB,"
                + "WebsiteGridHeaderColorR,WebsiteGridHeaderColorG,WebsiteGridHeaderColorB,WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB,"
                + "WebsiteButtonBackgroundColorR,WebsiteButtonBackgroundColorG,WebsiteButtonBackgroundColorB,"
                + "WebsiteButtonFontColorR,WebsiteButtonFontColorG,WebsiteButtonFontColorB,"
                + "WebsiteButtonHoverBackgroundColorR,WebsiteButtonHoverBackgroundColorG,WebsiteButtonHoverBackgroundColorB,"
                + "WebsiteButtonHoverFontColorR,WebsiteButtonHoverFontColorG,WebsiteButtonHoverFontColorB,"
                + "WebsitePanelBodyColorR,WebsitePanelBodyColorG,WebsitePanelBodyColorB,WebsitePanelBodyFontColorR,WebsitePanelBodyFontColorG,WebsitePanelBodyFontColorB,"
                + "WebsiteCalendarSoldColorR,WebsiteCalendarSoldColorG,WebsiteCalendarSoldColorB,"
                + "WebsiteCalendarCurrentDateColorR,WebsiteCalendarCurrentDateColorG,WebsiteCalendarCurrentDateColorB,"
                + "WebsiteCalendarSpecialsColorR,WebsiteCalendarSpecialsColorG,WebsiteCalendarSpecialsColorB";

                if (useChannel)
                    sqlStr += " FROM SdChannels WITH (NOLOCK) WHERE ChannelID=" + pChannelID;
                else
                    sqlStr += " FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + pVenueID;


                SqlCommand sqlComms2 = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms2.ExecuteReader();


                // If no row is found, every colour stays Color.Empty. Within a triple, any null
                // component swaps in the whole default triple, e.g. R and G set but B null give
                // 234,244,255 for the background.
                if (sRes.Read())
                {

                    // Website Background Color
                    if (sRes.IsDBNull(0) || sRes.IsDBNull(1) || sRes.IsDBNull(2))
                    {
                        tempRVal = 234;
                        tempGVal = 244;
                        tempBVal = 255;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(0);
                        tempGVal = sRes.GetByte(1);
                        tempBVal = sRes.GetByte(2);
                    }
                    rVal.BackgroundColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);


                    // Website Panel Color
                    if (sRes.IsDBNull(3) || sRes.IsDBNull(4) || sRes.IsDBNull(5))
                    {
                        tempRVal = 153;
                        tempGVal = 204;
                        tempBVal = 255;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(3);
                        tempGVal = sRes.GetByte(4);
                        tempBVal = sRes.GetByte(5);
                    }
                    rVal.PanelColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Panel Font Color
                    if (sRes.IsDBNull(6) || sRes.IsDBNull(7) || sRes.IsDBNull(8))
                    {
                        tempRVal = 000;
                        tempGVal = 000;
                        tempBVal = 000;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(6);
                        tempGVal = sRes.GetByte(7);
                        tempBVal = sRes.GetByte(8);
                    }
                    rVal.PanelFontColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Grid Header Color
                    if (sRes.IsDBNull(9) || sRes.IsDBNull(10) || sRes.IsDBNull(11))
                    {
                        tempRVal = 206;
                        tempGVal = 237;
                        tempBVal = 250;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(9);
                        tempGVal = sRes.GetByte(10);
                        tempBVal = sRes.GetByte(11);
                    }
                    rVal.GridHeaderColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Grid Header Font Color
                    if (sRes.IsDBNull(12) || sRes.IsDBNull(13) || sRes.IsDBNull(14))
                    {
                        tempRVal = 000;
                        tempGVal = 000;
                        tempBVal = 000;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(12);
                        tempGVal = sRes.GetByte(13);
                        tempBVal = sRes.GetByte(14);
                    }
                    rVal.GridHeaderFontColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Button Background Color
                    if (sRes.IsDBNull(15) || sRes.IsDBNull(16) || sRes.IsDBNull(17))
                    {
                        tempRVal = 234;
                        tempGVal = 244;
                        tempBVal = 255;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(15);
                        tempGVal = sRes.GetByte(16);
                        tempBVal = sRes.GetByte(17);

                    }
                    rVal.ButtonBackgroundColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Button Font Color
                    if (sRes.IsDBNull(18) || sRes.IsDBNull(19) || sRes.IsDBNull(20))
                    {
                        tempRVal = 000;
                        tempGVal = 000;
                        tempBVal = 000;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(18);
                        tempGVal = sRes.GetByte(19);
                        tempBVal = sRes.GetByte(20);

                    }
                    rVal.ButtonFontColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Button Hover Background Color
                    if (sRes.IsDBNull(21) || sRes.IsDBNull(22) || sRes.IsDBNull(23))
                    {
                        tempRVal = 234;
                        tempGVal = 244;
                        tempBVal = 255;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(21);
                        tempGVal = sRes.GetByte(22);
                        tempBVal = sRes.GetByte(23);
                    }
                    rVal.ButtonHoverBackgroundColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Button Hover Font Color
                    if (sRes.IsDBNull(24) || sRes.IsDBNull(25) || sRes.IsDBNull(26))
                    {
                        tempRVal = 000;
                        tempGVal = 000;
                        tempBVal = 000;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(24);
                        tempGVal = sRes.GetByte(25);
                        tempBVal = sRes.GetByte(26);
                    }
                    rVal.ButtonHoverFontColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Panel Body Color
                    if (sRes.IsDBNull(27) || sRes.IsDBNull(28) || sRes.IsDBNull(29))
                    {
                        tempRVal = 255;
                        tempGVal = 255;
                        tempBVal = 255;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(27);
                        tempGVal = sRes.GetByte(28);
                        tempBVal = sRes.GetByte(29);
                    }
                    rVal.PanelBodyColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Website Panel Body Font Color
                    if (sRes.IsDBNull(30) || sRes.IsDBNull(31) || sRes.IsDBNull(32))
                    {
                        tempRVal = 000;
                        tempGVal = 000;
                        tempBVal = 000;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(30);
                        tempGVal = sRes.GetByte(31);
                        tempBVal = sRes.GetByte(32);
                    }
                    rVal.PanelBodyFontColor = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Booking Engine Calendar Sold Colour
                    if (sRes.IsDBNull(33) || sRes.IsDBNull(34) || sRes.IsDBNull(35))
                    {
                        tempRVal = 000;
                        tempGVal = 000;
                        tempBVal = 000;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(33);
                        tempGVal = sRes.GetByte(34);
                        tempBVal = sRes.GetByte(35);
                    }
                    rVal.CalendarSoldColour = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Booking Engine Calendar Current Date Colour
                    if (sRes.IsDBNull(36) || sRes.IsDBNull(37) || sRes.IsDBNull(38))
                    {
                        tempRVal = 000;
                        tempGVal = 000;
                        tempBVal = 000;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(36);
                        tempGVal = sRes.GetByte(37);
                        tempBVal = sRes.GetByte(38);
                    }
                    rVal.CalendarCurrentDateColour = Color.FromArgb(tempRVal, tempGVal, tempBVal);

                    // Booking Engine Calendar Specials Colour
                    if (sRes.IsDBNull(39) || sRes.IsDBNull(40) || sRes.IsDBNull(41))
                    {
                        tempRVal = 000;
                        tempGVal = 000;
                        tempBVal = 000;
                    }
                    else
                    {
                        tempRVal = sRes.GetByte(39);
                        tempGVal = sRes.GetByte(40);
                        tempBVal = sRes.GetByte(41);
                    }
                    rVal.CalendarSpecialsColour = Color.FromArgb(tempRVal, tempGVal, tempBVal);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load colours...", err);
            }

            return rVal;
        }

        /// <summary>
        /// Get the venues that are using the website (for when no venue is specified)
        /// </summary>
        /// <returns></returns>
        public struct VenueDetails
        {
            /// <summary>
            /// ID and name pair filled by LoadAllNamesAndIDs.
            /// </summary>
            public int VenueID;
            public string Name;
        }

        /// <summary>
        /// Returns the names and IDs of venues linked to the channel, in whatever order the server
        /// returns them, since there is no ORDER BY. The reused struct is copied on each Add.
        /// </summary>
        public static List<VenueDetails> LoadAllNamesAndIDs(int pChannelID)
        {
            string sqlStr;
            SqlDataReader sRes;
            SqlConnection theConn = SdlDB.newConnection();
            List<VenueDetails> rVal = new List<VenueDetails>();

            VenueDetails tempVenue = new VenueDetails();


            try
            {
                sqlStr = "SELECT VenueID, Name FROM SdVenues WITH (NOLOCK) WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + pChannelID + ")";
                theConn.Open();
                SqlCommand sqlComms = new SqlCommand(sqlStr, theConn);
                sRes = sqlComms.ExecuteReader();
                while (sRes.Read())
                {
                    tempVenue.VenueID = SdlDB.SQLGetId(sRes, 0);
                    tempVenue.Name = SdlDB.SQLGetString(sRes, 1);
                    rVal.Add(tempVenue);
                }
                sRes.Close();
                theConn.Close();
            }
            catch (Exception err)
            {
                theConn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlVenue : Error in Venues table, could not load Venues...", err);
            }

            return rVal;
        }


        /// <summary>
        /// One Google Hotel link row: the venue, its channel link, the stored property name and the
        /// activated and linked flags.
        /// </summary>
        public struct GoogleHotelVenue
        {
            public Int32 VenueID;
            public Int32 ChannelID;
            public String PropertyName;
            public Boolean Activated;
            public Boolean Linked;
        }

        /// <summary>
        /// Gets the API details of Google Hotel venues
        /// </summary>
        /// <param name="pMustBeLinked"></param>
        /// <returns></returns>
        public static List<SdlVenues.APIVenue> GetGoogleHotelApiVenues(Boolean pMustBeLinked = false)
        {
            // Calls getAPIVenue once per Google Hotel venue, each on its own connection. A venue
            // removed between the two queries comes back with VenueID -1 and is still added.
            List<APIVenue> rApiVenues = new List<APIVenue>();

            List<GoogleHotelVenue> rVenues = new List<GoogleHotelVenue>();
            rVenues.AddRange(GetGoogleHotelVenues(pMustBeLinked));

            if (rVenues != null)
            {
                for (int i = 0; i < rVenues.Count; i++)
                {
                    APIVenue thisVenue = getAPIVenue(rVenues[i].VenueID);
                    rApiVenues.Add(thisVenue);
                }
            }

            return rApiVenues;
        }

        /// <summary>
        /// Gets the details of GH venues
        /// </summary>
        /// <param name="pMustBeLinked"></param>
        /// <returns></returns>
        public static List<GoogleHotelVenue> GetGoogleHotelVenues(Boolean pMustBeLinked = false)
        {
            string sqlStr = string.Empty;
            List<GoogleHotelVenue> rVal = new List<GoogleHotelVenue>();

            try
            {
                // Limited to links on channel 1 with IntegratorID 2, a non-null property name and
                // the activated flag set; pMustBeLinked also requires the linked flag. The result
                // has one entry per matching SdVenueChannels row.
                sqlStr = "SELECT V.VenueID, VC.ChannelID, V.GoogleHotelPropertyName, V.GoogleHotelActivated, V.GoogleHotelLinked"
                       + " FROM SdVenueChannels VC INNER JOIN SdVenues V on VC.VenueID=V.VenueID"
                       + string.Format(" WHERE VC.ChannelID={0}", 1)
                       + string.Format(" AND VC.IntegratorID={0}", 2)
                       + " AND V.GoogleHotelPropertyName IS NOT NULL" +
                        " AND V.GoogleHotelActivated=" + SdlDB.SQLBoolean(true);
                if (pMustBeLinked)
                {
                    sqlStr += " AND V.GoogleHotelLinked=" + SdlDB.SQLBoolean(true);
                }

                using (SqlConnection sqlCon = SdlDB.newConnection())
                {
                    sqlCon.Open();
                    using (SqlCommand sqlCom = new SqlCommand(sqlStr, sqlCon))
                    {
                        using (SqlDataReader sqlRead = sqlCom.ExecuteReader())
                        {
                            if (sqlRead.HasRows)
                            {
                                while (sqlRead.Read())
                                {
                                    GoogleHotelVenue val = new GoogleHotelVenue();
                                    val.VenueID = SdlDB.SQLGetId(sqlRead, 0);
                                    val.ChannelID = SdlDB.SQLGetId(sqlRead, 1);
                                    val.PropertyName = SdlDB.SQLGetString(sqlRead, 2);
                                    val.Activated = SdlDB.SQLGetBoolean(sqlRead, 3);
                                    val.Linked = SdlDB.SQLGetBoolean(sqlRead, 4);
                                    rVal.Add(val);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("Could not load Google Hotel Venues", err);
            }

            return rVal;
        }
    }
}
