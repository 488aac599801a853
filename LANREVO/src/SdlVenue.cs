/*
 * Holds one CRS venue's settings and offers static helpers that read single facts about a venue
 * from SdVenues and SdReservations. The instance method load fills a venue from
 * SdlVenues.loadVenue by copying every instance field, so the values of all auto-properties carry
 * over. The three nested structs are smaller serializable views that store images as byte arrays,
 * which ConvertBitmap can produce from the venue's Bitmap properties. loadMinimumData works on the
 * caller's connection, opening it if needed and closing it afterwards, while
 * CountReservationStatusOnProduct, GetLevyRateType and GetVenueName each open and dispose their
 * own connection from SdlDB.newConnection. A missing row gives a default, not an error: an empty
 * struct, a rate type of 1, or an empty name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace LANREVO
{
    /// <summary>
    /// One venue (property) of the CRS: a row of SdVenues as SdlVenues.loadAll reads it. Travels to the
    /// PMS by BinaryFormatter, so it stays [Serializable].
    /// </summary>
    [Serializable]
    public class SdlVenue
    {
        /// <summary>
        /// How a levy percentage is applied (SdVenues.Levy1RateType / Levy2RateType; an empty column is 1).
        /// </summary>
        public enum LevyRateType
        {
            /// <summary>
            /// Value 1 is also what GetLevyRateType returns when the column is NULL or no venue row
            /// matches, so unset venues behave as this kind.
            /// </summary>
            ValueUnitOffering = 1,
            FlatPercUnitOffering = 2,
            FlatPercSubTotal = 3
        }

        /// <summary>
        /// A venue's public details for a channel's web pages (images as bytes).
        /// </summary>
        [Serializable]
        public struct VenueInfo
        {
            /// <summary>
            /// The fields are plain public fields, not properties, so a copy of this struct is a
            /// copy of all its values, but the List and byte array fields still refer to the same
            /// objects as the original.
            /// </summary>
            public int VenueID;
            public int Rooms;
            public string Name;
            public string Website;
            public string PostalAddress;
            public string PostalProv;
            public string PostalCode;
            public string PostalCity;
            public int PostalCountryID;
            public string PhysicalAddress;
            public string PhysicalProv;
            public string PhysicalCode;
            public string PhysicalCity;
            public int PhysicalCountryID;
            public string AdminLastname;
            public string AdminFirstname;
            public string AdminCell;
            public string AdminTell;
            public string AdminFax;
            public string AdminEmail;
            public string TechicalLastname;
            public string TechicalFirstname;
            public string TechicalCell;
            public string TechicalTell;
            public string TechicalFax;
            public string TechicalEmail;
            public int MaxGuests;
            /// <summary>
            /// Unlike the ArrayList properties of SdlVenue, these lists are typed as strings and
            /// start out null in a default struct, so callers must assign them before adding to
            /// them.
            /// </summary>
            public List<string> Location;
            public string VenueType;
            public decimal SinglesFrom;
            public decimal SharingFrom;
            public decimal DormsFrom;
            public string ChildPolicy;
            public int StarGrading;
            public string WebDescriptionShort;
            public string TermsAndConditions;
            public string Attractions;
            public string EventsActivities;
            public List<string> FacilitiesProvided;
            public string LanguagesSpoken;
            public string TimeArrive;
            public string TimeDepart;
            public double Latitude;
            public double Longitude;
            public string Directions;
            public string WebCancellationPolicy;
            public string DistFromAirport;
            public string AirportName;
            public List<string> ExtWebsites;
            /// <summary>
            /// Images are held as encoded bytes here rather than as Bitmap objects; ConvertBitmap
            /// gives PNG bytes for a Bitmap and null when there is no image, so a null array here
            /// means no image.
            /// </summary>
            public byte[] LogoImage;
            public byte[] MainImage;
            public byte[] SmallImage;
            public byte[] RoomsImage;
            public byte[] FacilitiesImage;
            public float DepositPercentage;
            /// <summary>
            /// Color is a struct, so an unset colour field holds Color.Empty rather than null.
            /// </summary>
            public Color WebsiteBackgroundColor;
            public Color WebsitePanelColor;
            public Color WebsitePanelFontColor;
            public Color WebsiteGridHeaderColor;
            public Color WebsiteGridHeaderFontColor;
            /// <summary>
            /// These flags are kept apart from the colour values, so a reader must check the flag
            /// rather than compare a colour with Color.Empty to tell whether it was set.
            /// </summary>
            public bool WebsiteBackgroundColorLoaded;
            public bool WebsiteVenueNameColorLoaded;
            public bool WebsitePanelColorLoaded;
            public bool WebsitePanelFontColorLoaded;
            public bool WebsiteGridHeaderColorLoaded;
            public bool WebsiteGridHeaderFontColorLoaded;
        }

        /// <summary>
        /// The short venue details of a channel's venue search.
        /// </summary>
        [Serializable]
        public struct VenueInfoFiltered
        {
            /// <summary>
            /// A trimmed copy of the VenueInfo fields used for search results, with no postal,
            /// contact, policy or colour fields, so it stays small when many venues are returned.
            /// </summary>
            public int VenueID;
            public int Rooms;
            public string Name;
            public string Website;
            public string PhysicalAddress;
            public string PhysicalProv;
            public string PhysicalCode;
            public string PhysicalCity;
            public int PhysicalCountryID;
            public int MaxGuests;
            public List<string> Location;
            public string VenueType;
            public decimal SinglesFrom;
            public decimal DormsFrom;
            public decimal SharingFrom;
            public int StarGrading;
            public string WebDescriptionShort;
            public string Directions;
            /// <summary>
            /// Like VenueInfo, images here are encoded bytes, and null means no image.
            /// </summary>
            public byte[] LogoImage;
            public byte[] MainImage;
            public byte[] SmallImage;
            public byte[] RoomsImage;
            public byte[] FacilitiesImage;
        }

        /// <summary>
        /// The few venue details the web booking engine shows beside its rooms.
        /// </summary>
        [Serializable]
        public struct MinimumVenueDetails
        {
            /// <summary>
            /// loadMinimumData fills every field of this struct from one SdVenues row; when the row
            /// is missing all fields keep their defaults, so VenueID stays 0 and the strings stay
            /// null.
            /// </summary>
            public int VenueID;
            public string Name;
            public string Website;
            public string AdminEmail;
            public string AdminTell;
            public string AdminCell;
            public string PhysicalAddress;
            public string PhysicalCity;
            /// <summary>
            /// These two times are never null after loadMinimumData reads a row, because a NULL
            /// column is replaced by 14:00 or 10:00.
            /// </summary>
            public string TimeArrive;
            public string TimeDepart;
            public string WebCancellationPolicy;
            /// <summary>
            /// Read from the CurrencySymbol column of SdVenues.
            /// </summary>
            public string CurrencySymbol;
        }

        /// <summary>
        /// Each list starts empty, so a new venue never has a null list, but load replaces these
        /// references with the loaded venue's lists and does not copy them.
        /// </summary>
        public ArrayList Location { get; set; } = new ArrayList();
        public ArrayList FacilitiesProvided { get; set; } = new ArrayList();
        public ArrayList ExtWebsites { get; set; } = new ArrayList();
        /// <summary>
        /// Stays 0 on a new venue and after load finds no row.
        /// </summary>
        public int VenueID { get; set; }
        public int Rooms { get; set; }
        public string Name { get; set; }
        public string Groupname1 { get; set; }
        public string Groupname2 { get; set; }
        public string Groupname3 { get; set; }
        public string Website { get; set; }
        public string PostalAddress { get; set; }
        public string PostalProv { get; set; }
        public string PostalCode { get; set; }
        public string PostalCity { get; set; }
        public int PostalCountryID { get; set; }
        public string PhysicalAddress { get; set; }
        public string PhysicalProv { get; set; }
        public string PhysicalCode { get; set; }
        public string PhysicalCity { get; set; }
        public int PhysicalCountryID { get; set; }
        public string AdminLastname { get; set; }
        public string AdminFirstname { get; set; }
        public string AdminCell { get; set; }
        public string AdminTell { get; set; }
        public string AdminFax { get; set; }
        public string AdminEmail { get; set; }
        public string TechicalLastname { get; set; }
        public string TechicalFirstname { get; set; }
        public string TechicalCell { get; set; }
        public string TechicalTell { get; set; }
        public string TechicalFax { get; set; }
        public string TechicalEmail { get; set; }
        public float CommPerc { get; set; }
        public decimal CommAmount { get; set; }
        public decimal CommMontlyAmount { get; set; }
        public int CommCurrency { get; set; }
        public int CommAuthorised { get; set; }
        public string eResUserName { get; set; }
        public string eResPassword { get; set; }
        public string eResIPAddress { get; set; }
        public int eResPort { get; set; }
        public string In1UserName { get; set; }
        public string In1Password { get; set; }
        public int MaxGuests { get; set; }
        public string VenueType { get; set; }
        public decimal SinglesFrom { get; set; }
        public decimal DormsFrom { get; set; }
        public decimal SharingFrom { get; set; }
        public string ChildPolicy { get; set; }
        public int StarGrading { get; set; }
        public string WebDescriptionShort { get; set; }
        public string TermsAndConditions { get; set; }
        public string Attractions { get; set; }
        public string EventsAcivities { get; set; }
        public string LanguagesSpoken { get; set; }
        public string TimeArrive { get; set; }
        public string TimeDepart { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Directions { get; set; }
        public string WebCancellationPolicy { get; set; }
        public string DistFromAirport { get; set; }
        public string AirportName { get; set; }
        /// <summary>
        /// Bitmap objects are not copied by load: after it runs, this venue and the one loaded by
        /// SdlVenues.loadVenue refer to the same images.
        /// </summary>
        public Bitmap LogoImage { get; set; }
        public Bitmap MainImage { get; set; }
        public Bitmap SmallImage { get; set; }
        public Bitmap RoomsImage { get; set; }
        public Bitmap FacilitiesImage { get; set; }
        /// <summary>
        /// As in VenueInfo, each colour is paired with a Loaded flag, because an unset Color is
        /// just Color.Empty.
        /// </summary>
        public bool WebsiteBackgroundColorLoaded { get; set; }
        public Color WebsiteBackgroundColor { get; set; }
        public bool WebsiteVenueNameColorLoaded { get; set; }
        public bool WebsitePanelColorLoaded { get; set; }
        public Color WebsitePanelColor { get; set; }
        public bool WebsitePanelFontColorLoaded { get; set; }
        public Color WebsitePanelFontColor { get; set; }
        public bool WebsiteGridHeaderColorLoaded { get; set; }
        public Color WebsiteGridHeaderColor { get; set; }
        public bool WebsiteGridHeaderFontColorLoaded { get; set; }
        public Color WebsiteGridHeaderFontColor { get; set; }
        public string StaahUserName { get; set; }
        public string StaahPassword { get; set; }
        public string Child1Text { get; set; }
        public string Child2Text { get; set; }
        public string Child3Text { get; set; }
        public string JalvaNixUserName { get; set; }
        public string JalvaNixPassword { get; set; }
        public string JalvaNixServiceURL { get; set; }
        public bool UseTax { get; set; }
        public float TaxPercentage { get; set; }
        public string ContactText1Label { get; set; }
        public string ContactText2Label { get; set; }
        public bool ShowExtraAvailability { get; set; }
        public Color WebsiteButtonBackgroundColor { get; set; }
        public Color WebsiteButtonFontColor { get; set; }
        public Color WebsiteButtonHoverBackgroundColor { get; set; }
        public Color WebsiteButtonHoverFontColor { get; set; }
        public int IntegratorID { get; set; }
        public string CRSLITECurrencySymbol { get; set; }
        public string DefaultCountry { get; set; }
        public float ConfirmationDepositPercentage { get; set; }
        public string Levy1Name { get; set; }
        public string Levy2Name { get; set; }
        public float Levy1Percentage { get; set; }
        public float Levy2Percentage { get; set; }
        public bool Levy1AccomOnly { get; set; }
        public bool Levy2AccomOnly { get; set; }
        /// <summary>
        /// Holds a LevyRateType value as an int, so any integer the column holds is kept here even
        /// if it names no member of the enum.
        /// </summary>
        public int Levy1RateType { get; set; }
        public int Levy2RateType { get; set; }
        public string TaxName { get; set; }
        public bool AllowInvoiceCancel { get; set; }
        public bool InvoiceSummaryDisplayed { get; set; }
        public string CompanyRegNo { get; set; }
        public string VATRegNo { get; set; }
        public bool ApplyLevy1OnPackageExtras { get; set; }
        public bool ApplyLevy2OnPackageExtras { get; set; }
        public string InvoiceHeader { get; set; }
        public string ProFormaHeader { get; set; }
        public string LevyHeading { get; set; }
        public string InvoiceMessage { get; set; }
        public string ProFormaMessage { get; set; }
        public string BankName { get; set; }
        public string BankBranchName { get; set; }
        public string BankBranchCode { get; set; }
        public string BankAccountHolder { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankSwiftCode { get; set; }
        public bool InvoiceBanking { get; set; }
        public bool ProFormaBanking { get; set; }
        public bool InvoiceCancel { get; set; }
        public bool ProFormaCancel { get; set; }
        public int DefaultRateNameID { get; set; }
        public string BookingComPassword { get; set; }
        public string BookingComUserName { get; set; }
        public int DepositDueDays { get; set; }
        public bool DepositDueFromDateCreated { get; set; }
        public bool EnforceCC { get; set; }
        public string ReservationText1 { get; set; }
        public string ReservationText2 { get; set; }
        public string ReservationText3 { get; set; }
        public string ReservationText4 { get; set; }
        public string SurveyEmailAddress { get; set; }
        public bool GuestRevuActive { get; set; }
        public bool SurveyManualControlActive { get; set; }
        public bool MajesticActive { get; set; }
        public bool RevinateActive { get; set; }
        public string RevinateUsername { get; set; }
        public string RevinatePassword { get; set; }
        public bool eGuestSurvActive { get; set; }
        public int eGuestSurvUserID { get; set; }
        public string eGuestSurvPassword { get; set; }
        public int eGuestSurvEstID { get; set; }
        public bool EverlyticActive { get; set; }
        public string EverlyticUserName { get; set; }
        public string EverlyticAPIKey { get; set; }
        public int PayNowID { get; set; }
        public string ExpediaPassword { get; set; }
        public string ExpediaUserName { get; set; }
        public string TripAdvisorAPIKey { get; set; }
        public string AgodaAPIKey { get; set; }
        public string ProvisionalStatusFontColour { get; set; }
        public string ProvisionalStatusFillColour { get; set; }
        public string ConfirmedStatusFontColour { get; set; }
        public string ConfirmedStatusFillColour { get; set; }
        public string InHouseStatusFontColour { get; set; }
        public string InHouseStatusFillColour { get; set; }
        public string CheckedOutStatusFontColour { get; set; }
        public string CheckedOutStatusFillColour { get; set; }
        public string ActiveOutStatusFontColour { get; set; }
        public string ActiveOutStatusFillColour { get; set; }
        public string Font { get; set; }
        public bool EnforceBusinessSource { get; set; }
        public bool EnforceModeOfTravel { get; set; }
        public bool ShowNumAvailRooms { get; set; }
        public bool WebsitePanelBodyColorLoaded { get; set; }
        public Color WebsitePanelBodyColor { get; set; }
        public bool WebsitePanelBodyFontColorLoaded { get; set; }
        public Color WebsitePanelBodyFontColor { get; set; }
        public bool WebsiteCalendarSoldColorLoaded { get; set; }
        public Color WebsiteCalendarSoldColor { get; set; }
        public bool WebsiteCalendarCurrentDateColorLoaded { get; set; }
        public Color WebsiteCalendarCurrentDateColor { get; set; }
        public bool WebsiteCalendarSpecialsColorLoaded { get; set; }
        public Color WebsiteCalendarSpecialsColor { get; set; }
        public bool SendGuestConfirmationSMS { get; set; }
        public bool SendVenueConfirmationSMS { get; set; }
        public bool GuestOnlineAccount { get; set; }
        public string eResServiceURL { get; set; }
        public string BookingComLegalEntityID { get; set; }
        public string WebCancellationPolicy2 { get; set; }
        public string PetsPolicy { get; set; }
        public string ChildPolicy2 { get; set; }
        public bool GuestIdentification { get; set; }
        public bool InformArrivalTime { get; set; }
        public bool Renovation { get; set; }
        public bool PayBeforeStay { get; set; }
        public bool SecurityDeposit { get; set; }
        public decimal SecurityDepositAmount { get; set; }
        public string AirportCode { get; set; }
        public decimal TransportPrice { get; set; }
        public string JourneyTime { get; set; }
        public bool TransportArranged { get; set; }
        public string TransportType { get; set; }
        public bool TattooRestriction { get; set; }
        /// <summary>
        /// Unset dates stay at DateTime.MinValue, since DateTime cannot be null.
        /// </summary>
        public DateTime RenovationFrom { get; set; }
        public DateTime RenovationTo { get; set; }
        public bool HasRestaurant { get; set; }
        public decimal BreakfastPrice { get; set; }
        public bool BookingSuiteAuthorised { get; set; }
        public bool EnforceMobileNo { get; set; }
        public bool EnforceTelNo { get; set; }
        public bool EnforceAddress { get; set; }
        public bool EnforceNationality { get; set; }
        public bool ShowBusinessSource { get; set; }
        public bool ShowModeOfTravel { get; set; }
        public bool ShowMobileNo { get; set; }
        public bool ShowTelNo { get; set; }
        public bool ShowAddress { get; set; }
        public bool ShowNationality { get; set; }
        public bool BookingComCAPIAuthorised { get; set; }
        public string ExpediaHotelCollect { get; set; }
        public string BookingComVenueName { get; set; }
        public string SecurityDepositCollectMethod { get; set; }
        public string SecurityDepositCollectWhen { get; set; }
        public int SecurityDepositCollectNumDays { get; set; }
        public string SecurityDepositReturnMethod { get; set; }
        public string SecurityDepositReturnWhen { get; set; }
        public bool EnforceIDPassport { get; set; }
        public bool ShowIDPassport { get; set; }
        public long PayGateCompanyID { get; set; }
        public string PayGatePassword { get; set; }
        public bool SaveCancelAsNoShow { get; set; }
        public bool ShowAvailability { get; set; }
        public bool AllowPayLater { get; set; }
        public string GoogleMapsPin { get; set; }
        public bool SetIntCatTaxed { get; set; }
        public string GoogleHotelPropertyName { get; set; }
        public bool GoogleHotelActivated { get; set; }
        public bool GoogleHotelLinked { get; set; }
        public bool DisplayUnitsLeft { get; set; }
        public string AfterHoursCell { get; set; }
        public string SMSConfNumbers { get; set; }

        /// <summary>
        /// Fills this venue with the SdVenues row of pVenueID, as SdlVenues.loadAll reads it; the venue
        /// stays empty when there is no such row. pConnection is closed when done.
        /// </summary>
        public void load(int pVenueID, SqlConnection pConnection)
        {
            // The whole row is read by SdlVenues.loadVenue, so this method and loadAll fill the
            // same fields the same way.
            SdlVenue loaded = SdlVenues.loadVenue(pVenueID, pConnection);
            // A null result leaves every property at its current value, so a venue that was
            // already filled keeps its old data rather than being cleared.
            if (loaded == null)
                return;
            // Each auto-property keeps its value in a private instance field, so copying every
            // public and non-public instance field copies every property. The copy is shallow, and
            // references such as lists and Bitmaps end up shared with the loaded venue.
            foreach (FieldInfo field in typeof(SdlVenue).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                field.SetValue(this, field.GetValue(loaded));
        }

        public static MinimumVenueDetails loadMinimumData(int pVenueID, SqlConnection pConnection)
        {
            // The struct is created before the query so that a missing row still returns a value:
            // VenueID 0 and null strings.
            MinimumVenueDetails details = new MinimumVenueDetails();
            try
            {
                // A connection the caller already opened is reused as it is; it is closed at the
                // end either way, so the caller cannot count on it staying open.
                if (pConnection.State != ConnectionState.Open)
                    pConnection.Open();
                // Columns are read by position, so the order in this SELECT must match the indexes
                // 0 to 11 used below.
                SqlCommand command = new SqlCommand("SELECT VenueID,Name,Website,AdminEmail,AdminTell,AdminCell,PhysicalAddress,PhysicalCity,TimeArrive,TimeDepart,WebCancellationPolicy,CurrencySymbol FROM SdVenues WITH (NOLOCK) WHERE VenueID = @VenueID", pConnection);
                command.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Only the first row is read; VenueID selects at most one venue.
                    if (reader.Read())
                    {
                        // SQLGetId and SQLGetString are the SdlDB helpers that turn the reader's
                        // column into an id or a string.
                        details.VenueID = SdlDB.SQLGetId(reader, 0);
                        details.Name = SdlDB.SQLGetString(reader, 1);
                        details.Website = SdlDB.SQLGetString(reader, 2);
                        details.AdminEmail = SdlDB.SQLGetString(reader, 3);
                        details.AdminTell = SdlDB.SQLGetString(reader, 4);
                        details.AdminCell = SdlDB.SQLGetString(reader, 5);
                        details.PhysicalAddress = SdlDB.SQLGetString(reader, 6);
                        details.PhysicalCity = SdlDB.SQLGetString(reader, 7);
                        // NULL times fall back to 14:00 for arrival and 10:00 for departure; a
                        // non-NULL value is turned into a string as stored, with no format check.
                        details.TimeArrive = reader.IsDBNull(8) ? "14:00" : Convert.ToString(reader[8]);
                        details.TimeDepart = reader.IsDBNull(9) ? "10:00" : Convert.ToString(reader[9]);
                        details.WebCancellationPolicy = SdlDB.SQLGetString(reader, 10);
                        details.CurrencySymbol = SdlDB.SQLGetString(reader, 11);
                    }
                }
                // The reader is disposed by the using block before the connection is closed.
                pConnection.Close();
            }
            catch (Exception err)
            {
                // Closing here, before logging and rethrowing, means a failed query does not leave
                // the connection open.
                pConnection.Close();
                // Logged under LogType.System with the venue id, so the log entry can be traced to
                // the venue.
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                // The original exception is kept as InnerException, and the caller gets an
                // exception rather than an empty struct.
                throw new Exception("SdlVenue : could not load the venue details...", err);
            }
            // Reached only on success, with either the filled struct or the empty default when no
            // row matched.
            return details;
        }

        /// <summary>
        /// Number of other reservations of the venue on the room pProductID with status pStatusID.
        /// </summary>
        public static int CountReservationStatusOnProduct(int pProductID, int pStatusID, int pReservationID, int pVenueID)
        {
            // Uses a connection of its own, so it can be called without an open connection and
            // leaves none behind.
            using (SqlConnection connection = SdlDB.newConnection())
            {
                connection.Open();
                // Only active reservations count, and the reservation given in pReservationID is
                // left out. For example, three active reservations of the venue on the room with
                // the status, one of them being pReservationID, give 2.
                SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM SdReservations WITH (NOLOCK) WHERE VenueID = @VenueID AND ProductID = @ProductID AND ReservationStatusID = @ReservationStatusID AND ReservationID <> @ReservationID AND IsActive = " + SdlDB.SQLBoolean(true), connection);
                command.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                command.Parameters.Add("@ProductID", SqlDbType.Int).Value = pProductID;
                command.Parameters.Add("@ReservationStatusID", SqlDbType.Int).Value = pStatusID;
                // Passing an id that matches no reservation, such as 0, counts all matching
                // reservations.
                command.Parameters.Add("@ReservationID", SqlDbType.Int).Value = pReservationID;
                // COUNT(*) always returns one row, so ExecuteScalar never gives null here and the
                // conversion cannot fail on a missing value.
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// The venue's Levy1RateType (or Levy2RateType); 1 when empty or the venue is unknown.
        /// </summary>
        public static int GetLevyRateType(int pVenueID, bool pLevy1RateType = true)
        {
            // Opens and disposes its own connection for this single value.
            using (SqlConnection connection = SdlDB.newConnection())
            {
                connection.Open();
                // The column name is one of two fixed names chosen by the flag, never text from
                // the caller.
                SqlCommand command = new SqlCommand("SELECT " + (pLevy1RateType ? "Levy1RateType" : "Levy2RateType") + " FROM SdVenues WITH (NOLOCK) WHERE VenueID = @VenueID", connection);
                command.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                object value = command.ExecuteScalar();
                // ExecuteScalar gives null when no venue row matches and DBNull when the column is
                // empty; both become 1. A stored Levy2RateType of 3 with pLevy1RateType false
                // returns 3.
                return (value == null || value == DBNull.Value) ? (int)LevyRateType.ValueUnitOffering : Convert.ToInt32(value);
            }
        }

        public static string GetVenueName(int pVenueID)
        {
            // Opens and disposes its own connection for this single value.
            using (SqlConnection connection = SdlDB.newConnection())
            {
                connection.Open();
                SqlCommand command = new SqlCommand("SELECT Name FROM SdVenues WITH (NOLOCK) WHERE VenueID = @VenueID", connection);
                command.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                object value = command.ExecuteScalar();
                // An unknown venue or a NULL name gives an empty string, never null, and
                // surrounding spaces are trimmed, so a stored name with trailing spaces comes back
                // without them.
                return (value == null || value == DBNull.Value) ? "" : Convert.ToString(value).Trim();
            }
        }

        /// <summary>
        /// The image as PNG bytes; null for no image.
        /// </summary>
        public static byte[] ConvertBitmap(Bitmap pImage)
        {
            // A null image gives null bytes rather than an exception, matching the null image
            // fields of the structs.
            if (pImage == null)
                return null;
            using (MemoryStream stream = new MemoryStream())
            {
                // The image is always encoded as PNG, whatever format it was loaded from.
                pImage.Save(stream, ImageFormat.Png);
                // ToArray copies the written bytes out of the stream, so the returned array stays
                // valid after the stream is disposed.
                return stream.ToArray();
            }
        }
    }
}
