/*
 * Maps rows of SdChannelProperties, one per venue and channel, to ChannelProperty objects and
 * writes them back, along with the rate rows and other rows tied to each property. The static Load
 * and LoadAll methods only build a WHERE clause and hand it to the private load. load runs one
 * SELECT, refills its own instance for every row, stores a shallow copy per row, and then attaches
 * each copy's Rates through LoadChannelPropertyRates. Save picks INSERT or UPDATE from
 * ChannelPropertyID and writes any new key back, so a later Save on the same object updates that
 * row. The other statics read or change single columns, link rates to a property, look up IDs, and
 * RemoveChannelProperty deletes a property and its dependent rows in one transaction. Connections,
 * most value conversion and error logging go through SdlDB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;

namespace LANREVO
{
    /// <summary>
    /// Marks the type for runtime serialization, so every property value, including the
    /// FacilitiesProvided and Rates lists, is part of a serialized instance.
    /// </summary>
    [Serializable]
    public class ChannelProperty
    {
        /// <summary>
        /// Key of the SdChannelProperties row. Zero or negative means the object has not been
        /// stored yet, which makes Save insert and then set this value from the generated key.
        /// </summary>
        public int ChannelPropertyID { get; set; }
        public int VenueID { get; set; }
        public int ChannelID { get; set; }
        /// <summary>
        /// After a load this is never below zero, because load stores any negative value it reads
        /// as 0.
        /// </summary>
        public int SecurityDepositCollectNumDays { get; set; }
        public int PostalCountryID { get; set; }
        public int PhysicalCountryID { get; set; }
        public int Rooms { get; set; }
        public int StarGrading { get; set; }
        public string TaxRegNo { get; set; }
        /// <summary>
        /// The hotel code is matched by the three-argument Load and by GetChannelPropertyID.
        /// RemoveChannelProperty also uses it to decide whether the venue's AuthToken rows for this
        /// code are deleted.
        /// </summary>
        public string HotelCode { get; set; }
        /// <summary>
        /// Save refuses to write while this is null or empty, and ConvertVenueToChannelProp falls
        /// back to the venue Name when the copied value is empty.
        /// </summary>
        public string PropertyName { get; set; }
        public string PetsPolicy { get; set; }
        public string ChildPolicy { get; set; }
        public string ChildPolicy2 { get; set; }
        public string SecurityDepositReturnWhen { get; set; }
        public string SecurityDepositReturnMethod { get; set; }
        public string SecurityDepositCollectWhen { get; set; }
        public string SecurityDepositCollectMethod { get; set; }
        public string AirportName { get; set; }
        public string DistFromAirport { get; set; }
        public string AirportCode { get; set; }
        public string JourneyTime { get; set; }
        public string TransportType { get; set; }
        public string PostalAddress { get; set; }
        public string PostalProv { get; set; }
        public string PostalCode { get; set; }
        public string PostalCity { get; set; }
        public string PhysicalAddress { get; set; }
        public string PhysicalProv { get; set; }
        public string PhysicalCode { get; set; }
        public string PhysicalCity { get; set; }
        public string AdminFirstname { get; set; }
        public string AdminLastname { get; set; }
        public string AdminEmail { get; set; }
        public string AdminTell { get; set; }
        public string AdminCell { get; set; }
        public string VenueType { get; set; }
        public string LanguagesSpoken { get; set; }
        public string WebDescriptionShort { get; set; }
        public string EventsActivities { get; set; }
        public string Attractions { get; set; }
        public string TimeArrive { get; set; }
        public string TimeArriveTo { get; set; }
        public string CancelPolicy { get; set; }
        public string WelcomeMessage { get; set; }
        public string AllowedCategory { get; set; }
        public string TimeDepart { get; set; }
        public string Directions { get; set; }
        /// <summary>
        /// Stored as one comma-separated column: Save joins the entries with commas and load splits
        /// on commas, so ["Pool","Bar"] is written as "Pool,Bar" and read back as the same two
        /// entries. An entry that itself contains a comma comes back as two entries.
        /// </summary>
        public List<string> FacilitiesProvided { get; set; }
        public bool HasRestaurant { get; set; }
        public bool GuestIdentification { get; set; }
        public bool InformArrivalTime { get; set; }
        public bool Renovation { get; set; }
        public bool PayBeforeStay { get; set; }
        public bool SecurityDeposit { get; set; }
        public bool TattooRestriction { get; set; }
        public bool TransportArranged { get; set; }
        /// <summary>
        /// load reads this from BookingComCAPIAuthorised of the owning SdVenues row, while Save
        /// writes it to the CAPIAuthorised column of SdChannelProperties. ConvertVenueToChannelProp
        /// copies the venue's BookingComCAPIAuthorised into it.
        /// </summary>
        public bool CAPIAuthorised { get; set; }
        /// <summary>
        /// The renovation dates are read through SdlDB.SQLGetDateTime and written through
        /// SdlDB.SQLSetDateTimeParm, so the way an unset DateTime is stored is decided by those
        /// helpers.
        /// </summary>
        public DateTime RenovationTo { get; set; }
        public DateTime RenovationFrom { get; set; }
        /// <summary>
        /// The coordinates are sent to the database as SqlDbType.Float and read back through
        /// SdlDB.SQLGetDouble.
        /// </summary>
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public decimal SecurityDepositAmount { get; set; }
        public decimal TransportPrice { get; set; }
        public decimal BreakfastPrice { get; set; }
        /// <summary>
        /// load fills this for each returned property with one extra query per property. Save never
        /// writes it; rate rows are changed through SxChannelRates statements such as
        /// UpdateRatesChannelPropertyID.
        /// </summary>
        public List<ChannelPropertyRates> Rates {get; set;}
        /// <summary>
        /// Loads all a venues Properties per channel
        /// </summary>
        /// <param name="pVenueID">Venue ID</param>
        /// <param name="pChannelID">Channel ID</param>
        /// <returns>List Channel Properties</returns>
        public static List<ChannelProperty> LoadAll(int pVenueID, int pChannelID)
        {
            // load is an instance method, so a throwaway instance is created to run it. That
            // instance is overwritten row by row, and the returned list holds copies, not the
            // instance itself.
            ChannelProperty chanProp = new ChannelProperty();
            // The numbers are concatenated as ints. A pChannelID of zero or less drops the channel
            // filter and returns every channel of the venue: LoadAll(5, 0) gives " WHERE
            // VenueID=5", and LoadAll(5, 3) adds " AND ChannelID=3". Errors inside load are
            // logged, so a failure shows up as an empty or partial list rather than an exception.
            string txtWhere = " WHERE VenueID=" + pVenueID.ToString();
            if (pChannelID > 0)
                txtWhere += " AND ChannelID=" + pChannelID.ToString();
            return chanProp.load(txtWhere);
        }

        /// <summary>
        /// Load a Channel Property for the pChannelPropertyID.
        /// </summary>
        /// <param name="pChannelPropertyID">the Property ID to load all details for</param>
        /// <returns>Return ChannelProperty object</returns>
        public static ChannelProperty Load(int pChannelPropertyID)
        {
            // A non-positive ID skips the database and returns a blank object whose
            // ChannelPropertyID is 0. The same blank object comes back when no row matches, so
            // callers test ChannelPropertyID rather than null.
            if (pChannelPropertyID <= 0)
                return new ChannelProperty();

            ChannelProperty chanpProp = new ChannelProperty();
            string txtWhere = " WHERE ChannelPropertyID=" + pChannelPropertyID.ToString();
            List<ChannelProperty> lstChanProp = chanpProp.load(txtWhere);
            // Only the first entry is used. A blank object is returned when the list is empty,
            // including when load swallowed an error.
            if (!SdlDB.ListIsNullOrEmpty<ChannelProperty>(lstChanProp))
                return lstChanProp[0];
            return new ChannelProperty();
        }

        /// <summary>
        /// Load a Channelproperty for the pVenueID, pChannelID and pHotelcode if provided. Check s the Hotel code if provided.
        /// </summary>
        /// <param name="pVenueID">the Venue ID</param>
        /// <param name="pChannelID">the Channel ID</param>
        /// <param name="pHotelCode"></param>
        /// <returns></returns>
        public static ChannelProperty Load(int pVenueID, int pChannelID, string pHotelCode)
        {
            // Without a hotel code, the filter is only venue and channel, and the first row read
            // is returned. The query has no ORDER BY, so when the pair has several properties, the
            // query does not fix which one comes first.
            ChannelProperty chanpProp = new ChannelProperty();
            string txtWhere = " WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
            if (!string.IsNullOrEmpty(pHotelCode))
                txtWhere += " AND HotelCode = '" + pHotelCode.Replace("'", "''") + "'";
            List<ChannelProperty> lstChanProp = chanpProp.load(txtWhere);
            if (!SdlDB.ListIsNullOrEmpty<ChannelProperty>(lstChanProp))
                return lstChanProp[0];
            // No matching row, or an error logged inside load, gives a blank object with
            // ChannelPropertyID 0.
            return new ChannelProperty();
        }

        /// <summary>
        /// pWhere is appended right after the FROM clause, so it must start with " WHERE" or be
        /// empty, which loads every row. The method returns a list that may be empty; on any
        /// exception it logs and returns whatever rows were collected before the failure.
        /// </summary>
        private List<ChannelProperty> load(string pWhere)
        {
            List<ChannelProperty> lstChannelPropertys = new List<ChannelProperty>();
            try
            {
                StringBuilder txtSQL = new StringBuilder();
                // The column order of this SELECT fixes the reader indexes used below, 0 through
                // 64. Adding, removing or moving a column means renumbering every later index in
                // the reading loop.
                txtSQL.Append("SELECT ");
                txtSQL.Append(" ChannelPropertyID");
                txtSQL.Append(",VenueID");
                txtSQL.Append(",ChannelID");
                txtSQL.Append(",SecurityDepositCollectNumDays");
                txtSQL.Append(",PostalCountryID");
                txtSQL.Append(",PhysicalCountryID");
                txtSQL.Append(",Rooms");
                txtSQL.Append(",StarGrading");
                txtSQL.Append(",HotelCode");
                txtSQL.Append(",PropertyName");
                txtSQL.Append(",PetsPolicy");
                txtSQL.Append(",ChildPolicy");
                txtSQL.Append(",ChildPolicy2");
                txtSQL.Append(",SecurityDepositReturnWhen");
                txtSQL.Append(",SecurityDepositReturnMethod");
                txtSQL.Append(",SecurityDepositCollectWhen");
                txtSQL.Append(",SecurityDepositCollectMethod");
                txtSQL.Append(",AirportName");
                txtSQL.Append(",DistFromAirport");
                txtSQL.Append(",AirportCode");
                txtSQL.Append(",JourneyTime");
                txtSQL.Append(",TransportType");
                txtSQL.Append(",PostalAddress");
                txtSQL.Append(",PostalProv");
                txtSQL.Append(",PostalCode");
                txtSQL.Append(",PostalCity");
                txtSQL.Append(",PhysicalAddress");
                txtSQL.Append(",PhysicalProv");
                txtSQL.Append(",PhysicalCode");
                txtSQL.Append(",PhysicalCity");
                txtSQL.Append(",AdminFirstname");
                txtSQL.Append(",AdminLastname");
                txtSQL.Append(",AdminEmail");
                txtSQL.Append(",AdminTell");
                txtSQL.Append(",AdminCell");
                txtSQL.Append(",VenueType");
                txtSQL.Append(",LanguagesSpoken");
                txtSQL.Append(",WebDescriptionShort");
                txtSQL.Append(",EventsActivities");
                txtSQL.Append(",Attractions");
                txtSQL.Append(",TimeArrive");
                txtSQL.Append(",TimeDepart");
                txtSQL.Append(",Directions");
                txtSQL.Append(",FacilitiesProvided");
                txtSQL.Append(",HasRestaurant");
                txtSQL.Append(",GuestIdentification");
                txtSQL.Append(",InformArrivalTime");
                txtSQL.Append(",Renovation");
                txtSQL.Append(",PayBeforeStay");
                txtSQL.Append(",SecurityDeposit");
                txtSQL.Append(",TattooRestriction");
                txtSQL.Append(",TransportArranged");
                // Index 52 is a correlated subquery that takes BookingComCAPIAuthorised from the
                // SdVenues row with the same VenueID. When no venue row matches, the subquery
                // yields NULL.
                txtSQL.Append(",(SELECT BookingComCAPIAuthorised FROM SdVenues WITH (NOLOCK) WHERE SdVenues.VenueID = SdChannelProperties.VenueID)");
                txtSQL.Append(",RenovationFrom");
                txtSQL.Append(",RenovationTo");
                txtSQL.Append(",Longitude");
                txtSQL.Append(",Latitude");
                txtSQL.Append(",SecurityDepositAmount");
                txtSQL.Append(",TransportPrice");
                txtSQL.Append(",BreakfastPrice");
                txtSQL.Append(",TaxRegNo");

                // These four columns come after TaxRegNo and are read as indexes 61 to 64.
                txtSQL.Append(",TimeArriveTo");
                txtSQL.Append(",CancelPolicy");
                txtSQL.Append(",WelcomeMessage");
                txtSQL.Append(",AllowedCategory");

                // NOLOCK lets the read go ahead without waiting on writers' locks, at the cost
                // that rows not yet committed, or later rolled back, can be returned.
                txtSQL.Append(" FROM SdChannelProperties WITH (NOLOCK)");
                if (!string.IsNullOrEmpty(pWhere))
                    txtSQL.Append(" " + pWhere);

                // Connection, command and reader sit in using blocks, so each is closed even when
                // an exception leaves the reading loop.
                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();
                    using (SqlCommand myCommand = new SqlCommand(txtSQL.ToString(), myConnection))
                    {
                        using (SqlDataReader myReader = myCommand.ExecuteReader())
                        {
                            while (myReader.Read())
                            {
                                // Every row overwrites the properties of this same instance, which
                                // ends up holding the last row's values. The per-row copies are
                                // taken at the bottom of the loop.
                                ChannelPropertyID = SdlDB.SQLGetId(myReader, 0);
                                VenueID = SdlDB.SQLGetId(myReader, 1);
                                ChannelID = SdlDB.SQLGetId(myReader, 2);
                                SecurityDepositCollectNumDays = SdlDB.SQLGetId(myReader, 3);
                                // Negative day counts read from the database are normalised to 0.
                                if (SecurityDepositCollectNumDays < 0)
                                    SecurityDepositCollectNumDays = 0;
                                PostalCountryID = SdlDB.SQLGetId(myReader, 4);
                                PhysicalCountryID = SdlDB.SQLGetId(myReader, 5);
                                Rooms = SdlDB.SQLGetId(myReader, 6);
                                StarGrading = SdlDB.SQLGetId(myReader, 7);
                                HotelCode = SdlDB.SQLGetString(myReader, 8);
                                PropertyName = SdlDB.SQLGetString(myReader, 9);
                                PetsPolicy = SdlDB.SQLGetString(myReader, 10);
                                ChildPolicy = SdlDB.SQLGetString(myReader, 11);
                                ChildPolicy2 = SdlDB.SQLGetString(myReader, 12);
                                SecurityDepositReturnWhen = SdlDB.SQLGetString(myReader, 13);
                                SecurityDepositReturnMethod = SdlDB.SQLGetString(myReader, 14);
                                SecurityDepositCollectWhen = SdlDB.SQLGetString(myReader, 15);
                                SecurityDepositCollectMethod = SdlDB.SQLGetString(myReader, 16);
                                AirportName = SdlDB.SQLGetString(myReader, 17);
                                DistFromAirport = SdlDB.SQLGetString(myReader, 18);
                                AirportCode = SdlDB.SQLGetString(myReader, 19);
                                JourneyTime = SdlDB.SQLGetString(myReader, 20);
                                TransportType = SdlDB.SQLGetString(myReader, 21);
                                PostalAddress = SdlDB.SQLGetString(myReader, 22);
                                PostalProv = SdlDB.SQLGetString(myReader, 23);
                                PostalCode = SdlDB.SQLGetString(myReader, 24);
                                PostalCity = SdlDB.SQLGetString(myReader, 25);
                                PhysicalAddress = SdlDB.SQLGetString(myReader, 26);
                                PhysicalProv = SdlDB.SQLGetString(myReader, 27);
                                PhysicalCode = SdlDB.SQLGetString(myReader, 28);
                                PhysicalCity = SdlDB.SQLGetString(myReader, 29);
                                AdminFirstname = SdlDB.SQLGetString(myReader, 30);
                                AdminLastname = SdlDB.SQLGetString(myReader, 31);
                                AdminEmail = SdlDB.SQLGetString(myReader, 32);
                                AdminTell = SdlDB.SQLGetString(myReader, 33);
                                AdminCell = SdlDB.SQLGetString(myReader, 34);
                                VenueType = SdlDB.SQLGetString(myReader, 35);
                                LanguagesSpoken = SdlDB.SQLGetString(myReader, 36);
                                WebDescriptionShort = SdlDB.SQLGetString(myReader, 37);
                                EventsActivities = SdlDB.SQLGetString(myReader, 38);
                                Attractions = SdlDB.SQLGetString(myReader, 39);
                                TimeArrive = SdlDB.SQLGetString(myReader, 40);
                                TimeDepart = SdlDB.SQLGetString(myReader, 41);
                                Directions = SdlDB.SQLGetString(myReader, 42);
                                //FacilitiesProvided
                                string txtFac = SdlDB.SQLGetString(myReader, 43);
                                // A new list is made for every row because MemberwiseClone copies
                                // only the list reference; reusing one list would make every copy
                                // share the same facilities. "Pool,Bar" becomes ["Pool","Bar"],
                                // and an empty column text becomes a list with a single empty
                                // entry.
                                FacilitiesProvided = new List<string>();
                                FacilitiesProvided.AddRange(txtFac.Split(new char[] { ',' }));

                                HasRestaurant = SdlDB.SQLGetBoolean(myReader, 44);
                                GuestIdentification = SdlDB.SQLGetBoolean(myReader, 45);
                                InformArrivalTime = SdlDB.SQLGetBoolean(myReader, 46);
                                Renovation = SdlDB.SQLGetBoolean(myReader, 47);
                                PayBeforeStay = SdlDB.SQLGetBoolean(myReader, 48);
                                SecurityDeposit = SdlDB.SQLGetBoolean(myReader, 49);
                                TattooRestriction = SdlDB.SQLGetBoolean(myReader, 50);
                                TransportArranged = SdlDB.SQLGetBoolean(myReader, 51);
                                CAPIAuthorised = SdlDB.SQLGetBoolean(myReader, 52);
                                // The date and double helpers take the raw column object from the
                                // reader's indexer, unlike the other SdlDB readers, which take the
                                // reader and an index.
                                RenovationFrom = SdlDB.SQLGetDateTime(myReader[53]);
                                RenovationTo = SdlDB.SQLGetDateTime(myReader[54]);
                                Longitude = SdlDB.SQLGetDouble(myReader[55]);
                                Latitude = SdlDB.SQLGetDouble(myReader[56]);
                                SecurityDepositAmount = SdlDB.SQLGetDecimal(myReader, 57);
                                TransportPrice = SdlDB.SQLGetDecimal(myReader, 58);
                                BreakfastPrice = SdlDB.SQLGetDecimal(myReader, 59);
                                TaxRegNo = SdlDB.SQLGetString(myReader, 60);

                                TimeArriveTo = SdlDB.SQLGetString(myReader, 61);
                                CancelPolicy = SdlDB.SQLGetString(myReader, 62);
                                WelcomeMessage = SdlDB.SQLGetString(myReader, 63);
                                AllowedCategory = SdlDB.SQLGetString(myReader, 64);

                                // MemberwiseClone makes a shallow copy, freezing this row's values
                                // in a new object before the next row overwrites the instance.
                                // Rates is not assigned yet at this point; it is set on each copy
                                // in the pass below.
                                lstChannelPropertys.Add((ChannelProperty)this.MemberwiseClone());
                            }
                        }
                    }
                }
                // Rates are loaded in a second pass, after the reader and connection are disposed,
                // with a separate query and connection for each property. LoadChannelPropertyRates
                // rethrows its errors, so a failure lands in the catch below, and that property
                // and any later ones keep no Rates.
                if (!SdlDB.ListIsNullOrEmpty<ChannelProperty>(lstChannelPropertys))
                {
                    foreach (ChannelProperty chanProp in lstChannelPropertys)
                    {
                        chanProp.Rates = ChannelProperty.LoadChannelPropertyRates(chanProp.ChannelPropertyID);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with -1 as the venue and not rethrown, so callers cannot
                // tell a failed load from a search with no matches.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return lstChannelPropertys;
        }

        /// <summary>
        /// Retrieves the Rates for the mapping screen.
        /// </summary>
        /// <param name="pChannelPropertyID"></param>
        /// <returns></returns>
        public static List<ChannelPropertyRates> LoadChannelPropertyRates(int pChannelPropertyID)
        {
            // The list is created before the guard so that a non-positive ID, or a property with
            // no rates, returns an empty list rather than null.
            List<ChannelPropertyRates> lstChanPropertyRates = new List<ChannelPropertyRates>();
            ChannelPropertyRates channelPropertyRate = null;

            try
            {
                if (pChannelPropertyID <= 0)
                    return lstChanPropertyRates;

                StringBuilder txtSQL = new StringBuilder();
                txtSQL.Append("SELECT");
                txtSQL.Append(" SxChannelRates.VenueID");
                txtSQL.Append(",SxChannelRates.ChannelID");
                txtSQL.Append(",SxChannelRates.RateName");
                txtSQL.Append(",SxChannelRates.RateNameID");
                txtSQL.Append(",SxChannelRates.ChannelPropertyID");
                txtSQL.Append(",SxRateCodes.RateCode");
                txtSQL.Append(",SxRateCodes.ProductTypeID");
                txtSQL.Append(" FROM SxChannelRates WITH (NOLOCK) ");
                // LEFT OUTER JOIN keeps rates that have no SxRateCodes row. For those rates,
                // RateCode and ProductTypeID come from NULL columns through SQLGetString and
                // SQLGetId. The join matches on venue, channel, property and RateNameID, so a rate
                // with two matching rate-code rows is returned twice.
                txtSQL.Append(" LEFT OUTER JOIN SxRateCodes WITH (NOLOCK) ON SxRateCodes.VenueID=SxChannelRates.VenueID AND SxRateCodes.ChannelID=SxChannelRates.ChannelID AND SxRateCodes.ChannelPropertyID=SxChannelRates.ChannelPropertyID AND SxRateCodes.RateNameID=SxChannelRates.RateNameID");
                // The property ID is written into the text as an int. The venue and channel are
                // not filtered, since the property ID alone selects the rates.
                txtSQL.Append(" WHERE SxChannelRates.ChannelPropertyID = " + pChannelPropertyID.ToString());

                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();
                    using (SqlCommand myCommand = new SqlCommand(txtSQL.ToString(), myConnection))
                    {
                        using (SqlDataReader myReader = myCommand.ExecuteReader())
                        {
                            while (myReader.Read())
                            {
                                // A fresh object is created per row and filled field by field,
                                // unlike load, which reuses one instance and clones it.
                                channelPropertyRate = new ChannelPropertyRates();
                                channelPropertyRate.VenueID = SdlDB.SQLGetId(myReader, 0);
                                channelPropertyRate.ChannelID = SdlDB.SQLGetId(myReader, 1);
                                channelPropertyRate.RateName = SdlDB.SQLGetString(myReader, 2);
                                channelPropertyRate.RateNameID = SdlDB.SQLGetId(myReader, 3);
                                channelPropertyRate.ChannelPropertyID = SdlDB.SQLGetId(myReader, 4);
                                channelPropertyRate.RateCode = SdlDB.SQLGetString(myReader, 5);
                                channelPropertyRate.ProductTypeID = SdlDB.SQLGetId(myReader, 6);
                                lstChanPropertyRates.Add(channelPropertyRate);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // Unlike load, this method logs and then rethrows wrapped in a new Exception.
                // Direct callers see the failure, and inside load it ends that load's rate pass.
                throw new Exception("Error loading VenueChannels Rates : \n", ex);
            }
            return lstChanPropertyRates;
        }

        /// <summary>
        /// Assigns the ChannelPropertyID to the venue's channel rates that do not have a property yet.
        /// </summary>
        /// <param name="pChannelPropertyID"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static bool UpdateRatesChannelPropertyID(int pChannelPropertyID, int pVenueID, int pChannelID)
        {
            bool flgOK = false;
            try
            {
                // If any ID is zero or negative, the method returns false without touching the
                // database.
                if (pChannelPropertyID <= 0 || pVenueID <= 0 || pChannelID <= 0)
                    return flgOK;

                StringBuilder txtSQL = new StringBuilder();
                txtSQL.Append("UPDATE SxChannelRates SET");
                txtSQL.Append(" ChannelPropertyID=" + pChannelPropertyID.ToString());
                txtSQL.Append(" WHERE SxChannelRates.VenueID = " + pVenueID.ToString());
                txtSQL.Append(" AND SxChannelRates.ChannelID = " + pChannelID.ToString());
                // Only rates whose ChannelPropertyID is NULL are claimed, so rates already linked
                // to any property keep their link. Calling the method twice in a row makes the
                // second call return false, because no unlinked rows are left.
                txtSQL.Append(" AND SxChannelRates.ChannelPropertyID IS NULL");

                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();
                    using (SqlCommand myCommand = new SqlCommand(txtSQL.ToString(), myConnection))
                    {
                        // Returns true only when at least one row changed. For example, three
                        // unlinked rates for the venue and channel give 3 affected rows and true;
                        // none gives false.
                        flgOK = myCommand.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // Database errors are logged and rethrown wrapped, so a false return means only
                // "nothing to update" or "bad arguments".
                throw new Exception("Error updating Channel property Rates : \n", ex);
            }
            return flgOK;
        }

        /// <summary>
        /// Copies a venue's descriptive, address, policy, transport and price values onto an
        /// existing ChannelProperty in memory, without touching the database. ChannelPropertyID,
        /// ChannelID, HotelCode, Rates, CancelPolicy, WelcomeMessage and AllowedCategory are not
        /// assigned and keep their current values. The target therefore keeps its identity, and a
        /// following Save inserts or updates according to its own ChannelPropertyID.
        /// </summary>
        public static void ConvertVenueToChannelProp(SdlVenue pVenue, ref ChannelProperty pChannelProperty)
        {
            // Facilities are copied into a new list, so later changes to either list do not show
            // in the other. The foreach needs pVenue.FacilitiesProvided to be non-null.
            List<string> lstProps = new List<string>();
            foreach (string sPro in pVenue.FacilitiesProvided)
            {
                lstProps.Add(sPro);
            }
            pChannelProperty.AdminCell = pVenue.AdminCell;
            pChannelProperty.AdminEmail = pVenue.AdminEmail;
            pChannelProperty.AdminFirstname = pVenue.AdminFirstname;
            pChannelProperty.AdminLastname = pVenue.AdminLastname;
            pChannelProperty.AdminTell = pVenue.AdminTell;
            // VenueID is copied, but ChannelID is left as it was, so the caller must set it before
            // Save will accept the object.
            pChannelProperty.VenueID = pVenue.VenueID;
            pChannelProperty.AirportCode = pVenue.AirportCode;
            pChannelProperty.AirportName = pVenue.AirportName;
            pChannelProperty.Attractions = pVenue.Attractions;
            pChannelProperty.BreakfastPrice = pVenue.BreakfastPrice;
            // CAPIAuthorised takes the venue's BookingComCAPIAuthorised, the same venue column
            // that load reads back through its subquery.
            pChannelProperty.CAPIAuthorised = pVenue.BookingComCAPIAuthorised;
            pChannelProperty.ChildPolicy = pVenue.ChildPolicy;
            pChannelProperty.ChildPolicy2 = pVenue.ChildPolicy2;
            pChannelProperty.Directions = pVenue.Directions;
            pChannelProperty.DistFromAirport = pVenue.DistFromAirport;
            pChannelProperty.EventsActivities = pVenue.EventsAcivities;
            pChannelProperty.FacilitiesProvided = lstProps;
            pChannelProperty.GuestIdentification = pVenue.GuestIdentification;
            pChannelProperty.HasRestaurant = pVenue.HasRestaurant;
            pChannelProperty.InformArrivalTime = pVenue.InformArrivalTime;
            pChannelProperty.JourneyTime = pVenue.JourneyTime;
            pChannelProperty.LanguagesSpoken = pVenue.LanguagesSpoken;
            pChannelProperty.Latitude = pVenue.Latitude;
            pChannelProperty.Longitude = pVenue.Longitude;
            pChannelProperty.PayBeforeStay = pVenue.PayBeforeStay;
            pChannelProperty.PetsPolicy = pVenue.PetsPolicy;
            pChannelProperty.PhysicalAddress = pVenue.PhysicalAddress;
            pChannelProperty.PhysicalCity = pVenue.PhysicalCity;
            pChannelProperty.PhysicalCode = pVenue.PhysicalCode;
            pChannelProperty.PhysicalCountryID = pVenue.PhysicalCountryID;
            pChannelProperty.PhysicalProv = pVenue.PhysicalProv;
            pChannelProperty.PostalAddress = pVenue.PostalAddress;
            pChannelProperty.PostalCity = pVenue.PostalCity;
            pChannelProperty.PostalCode = pVenue.PostalCode;
            pChannelProperty.PostalCountryID = pVenue.PostalCountryID;
            pChannelProperty.PostalProv = pVenue.PostalProv;
            // PropertyName takes the venue's BookingComVenueName; the fallback to the plain venue
            // name follows the last copy.
            pChannelProperty.PropertyName = pVenue.BookingComVenueName;
            pChannelProperty.Renovation = pVenue.Renovation;
            pChannelProperty.RenovationFrom = pVenue.RenovationFrom;
            pChannelProperty.RenovationTo = pVenue.RenovationTo;
            pChannelProperty.Rooms = pVenue.Rooms;
            pChannelProperty.SecurityDeposit = pVenue.SecurityDeposit;
            pChannelProperty.SecurityDepositAmount = pVenue.SecurityDepositAmount;
            pChannelProperty.SecurityDepositCollectMethod = pVenue.SecurityDepositCollectMethod;
            pChannelProperty.SecurityDepositCollectNumDays = pVenue.SecurityDepositCollectNumDays;
            pChannelProperty.SecurityDepositCollectWhen = pVenue.SecurityDepositCollectWhen;
            pChannelProperty.SecurityDepositReturnMethod = pVenue.SecurityDepositReturnMethod;
            pChannelProperty.SecurityDepositReturnWhen = pVenue.SecurityDepositReturnWhen;
            pChannelProperty.StarGrading = pVenue.StarGrading;
            pChannelProperty.TattooRestriction = pVenue.TattooRestriction;
            pChannelProperty.TimeArrive = pVenue.TimeArrive;
            pChannelProperty.TimeArriveTo = pVenue.TimeArrive;
            pChannelProperty.TimeDepart = pVenue.TimeDepart;
            pChannelProperty.TransportArranged = pVenue.TransportArranged;
            pChannelProperty.TransportPrice = pVenue.TransportPrice;
            pChannelProperty.TransportType = pVenue.TransportType;
            pChannelProperty.VenueType = pVenue.VenueType;
            pChannelProperty.WebDescriptionShort = pVenue.WebDescriptionShort;
            // TaxRegNo takes the venue's VATRegNo. After the copying, an empty PropertyName falls
            // back to the venue Name, so Save's non-empty PropertyName rule is met whenever the
            // venue has a name.
            pChannelProperty.TaxRegNo = pVenue.VATRegNo;
            //check defaults
            if (string.IsNullOrEmpty(pChannelProperty.PropertyName))
                pChannelProperty.PropertyName = pVenue.Name;
        }

        /// <summary>
        /// Get Tax and VATRegNo for this property
        /// </summary>
        /// <param name="pChannelPropertyID"></param>
        /// <param name="pTaxPerc"></param>
        /// <param name="pTexRegNo"></param>
        public static void GetChannelPropertyTaxDetails(int pChannelPropertyID, out float pTaxPerc, out string pTexRegNo)
        {
            // The out values are set before the try, so they hold 0 and an empty string on the
            // early return for a non-positive ID and when no row matches.
            pTaxPerc = 0;
            pTexRegNo = string.Empty;
            try
            {
                if (pChannelPropertyID <= 0)
                    return;

                StringBuilder txtSQL = new StringBuilder();
                txtSQL.Append("SELECT");
                // The CASE returns the venue's TaxPercentage only when UseTax equals the value
                // SdlDB.SQLBoolean(true) renders, and 0 otherwise. With UseTax set and a
                // percentage of 15, the result is 15; with UseTax off, it is 0. A missing venue
                // row makes the subquery NULL, which is read as 0 below.
                txtSQL.Append(" (SELECT (CASE WHEN (UseTax = " + SdlDB.SQLBoolean(true) + ") THEN (SELECT TaxPercentage) ELSE (SELECT 0) END) FROM SdVenues WITH (NOLOCK) WHERE SdVenues.VenueID=SdChannelProperties.VenueID)");
                txtSQL.Append(",TaxRegNo");
                txtSQL.Append(" FROM SdChannelProperties WITH (NOLOCK)");
                // The ID is concatenated as an int. TaxRegNo comes from the channel property
                // itself, not from the venue.
                txtSQL.Append(" WHERE ChannelPropertyID=" + pChannelPropertyID.ToString());

                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();
                    using (SqlCommand myCommand = new SqlCommand(txtSQL.ToString(), myConnection))
                    {
                        using (SqlDataReader myReader = myCommand.ExecuteReader())
                        {
                            if (myReader.Read())
                            {
                                // GetFloat reads the first column as a single-precision value, and
                                // NULL becomes 0. Only the first row is read, and
                                // ChannelPropertyID selects at most that row for the caller.
                                pTaxPerc = myReader.IsDBNull(0) ? 0 : myReader.GetFloat(0);
                                pTexRegNo = SdlDB.SQLGetString(myReader, 1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // Errors are logged and rethrown wrapped, so callers see database failures instead
                // of the zero defaults.
                throw new Exception("Error updating Channel property Rates : \n", ex);
            }
        }

        /// <summary>
        /// Writes this object as one SdChannelProperties row. It returns false without touching the
        /// database when PropertyName is empty or VenueID or ChannelID is not positive. Otherwise
        /// it inserts when ChannelPropertyID is zero or less, and updates the row with that ID in
        /// every other case. Exceptions are logged and rethrown.
        /// </summary>
        public bool Save()
        {
            bool flgOK = false;
            if (string.IsNullOrEmpty(PropertyName) || VenueID <= 0 || ChannelID <= 0)
                return false;
            try
            {
                StringBuilder txtSQL = new StringBuilder();
                // flgAdd decides both the SQL text built below and which execute call runs the
                // command.
                bool flgAdd = (ChannelPropertyID <= 0);
                if (flgAdd)
                {
                    txtSQL.Append(" INSERT INTO SdChannelProperties (");
                    txtSQL.Append(" VenueID");
                    txtSQL.Append(",ChannelID");
                    txtSQL.Append(",SecurityDepositCollectNumDays");
                    txtSQL.Append(",PostalCountryID");
                    txtSQL.Append(",PhysicalCountryID");
                    txtSQL.Append(",Rooms");
                    txtSQL.Append(",StarGrading");
                    txtSQL.Append(",HotelCode");
                    txtSQL.Append(",PropertyName");
                    txtSQL.Append(",PetsPolicy");
                    txtSQL.Append(",ChildPolicy");
                    txtSQL.Append(",ChildPolicy2");
                    txtSQL.Append(",SecurityDepositReturnWhen");
                    txtSQL.Append(",SecurityDepositReturnMethod");
                    txtSQL.Append(",SecurityDepositCollectWhen");
                    txtSQL.Append(",SecurityDepositCollectMethod");
                    txtSQL.Append(",AirportName");
                    txtSQL.Append(",DistFromAirport");
                    txtSQL.Append(",AirportCode");
                    txtSQL.Append(",JourneyTime");
                    txtSQL.Append(",TransportType");
                    txtSQL.Append(",PostalAddress");
                    txtSQL.Append(",PostalProv");
                    txtSQL.Append(",PostalCode");
                    txtSQL.Append(",PostalCity");
                    txtSQL.Append(",PhysicalAddress");
                    txtSQL.Append(",PhysicalProv");
                    txtSQL.Append(",PhysicalCode");
                    txtSQL.Append(",PhysicalCity");
                    txtSQL.Append(",AdminFirstname");
                    txtSQL.Append(",AdminLastname");
                    txtSQL.Append(",AdminEmail");
                    txtSQL.Append(",AdminTell");
                    txtSQL.Append(",AdminCell");
                    txtSQL.Append(",VenueType");
                    txtSQL.Append(",LanguagesSpoken");
                    txtSQL.Append(",WebDescriptionShort");
                    txtSQL.Append(",EventsActivities");
                    txtSQL.Append(",Attractions");
                    txtSQL.Append(",TimeArrive");
                    txtSQL.Append(",TimeDepart");
                    txtSQL.Append(",Directions");
                    txtSQL.Append(",FacilitiesProvided");
                    txtSQL.Append(",HasRestaurant");
                    txtSQL.Append(",GuestIdentification");
                    txtSQL.Append(",InformArrivalTime");
                    txtSQL.Append(",Renovation");
                    txtSQL.Append(",PayBeforeStay");
                    txtSQL.Append(",SecurityDeposit");
                    txtSQL.Append(",TattooRestriction");
                    txtSQL.Append(",TransportArranged");
                    txtSQL.Append(",CAPIAuthorised");
                    txtSQL.Append(",RenovationFrom");
                    txtSQL.Append(",RenovationTo");
                    txtSQL.Append(",Longitude");
                    txtSQL.Append(",Latitude");
                    txtSQL.Append(",SecurityDepositAmount");
                    txtSQL.Append(",TransportPrice");
                    txtSQL.Append(",BreakfastPrice");
                    txtSQL.Append(",TaxRegNo");

                    txtSQL.Append(",TimeArriveTo");
                    txtSQL.Append(",CancelPolicy");
                    txtSQL.Append(",WelcomeMessage");
                    txtSQL.Append(",AllowedCategory");

                    // OUTPUT inserted.ChannelPropertyID returns the generated key as a one-row
                    // result, which ExecuteScalar reads below, so no separate identity query is
                    // needed.
                    txtSQL.Append(" ) OUTPUT inserted.ChannelPropertyID VALUES ( ");
                    txtSQL.Append(" @VenueID");
                    txtSQL.Append(",@ChannelID");
                    txtSQL.Append(",@SecurityDepositCollectNumDays");
                    txtSQL.Append(",@PostalCountryID");
                    txtSQL.Append(",@PhysicalCountryID");
                    txtSQL.Append(",@Rooms");
                    txtSQL.Append(",@StarGrading");
                    txtSQL.Append(",@HotelCode");
                    txtSQL.Append(",@PropertyName");
                    txtSQL.Append(",@PetsPolicy");
                    txtSQL.Append(",@ChildPolicy");
                    txtSQL.Append(",@ChildPolicy2");
                    txtSQL.Append(",@SecurityDepositReturnWhen");
                    txtSQL.Append(",@SecurityDepositReturnMethod");
                    txtSQL.Append(",@SecurityDepositCollectWhen");
                    txtSQL.Append(",@SecurityDepositCollectMethod");
                    txtSQL.Append(",@AirportName");
                    txtSQL.Append(",@DistFromAirport");
                    txtSQL.Append(",@AirportCode");
                    txtSQL.Append(",@JourneyTime");
                    txtSQL.Append(",@TransportType");
                    txtSQL.Append(",@PostalAddress");
                    txtSQL.Append(",@PostalProv");
                    txtSQL.Append(",@PostalCode");
                    txtSQL.Append(",@PostalCity");
                    txtSQL.Append(",@PhysicalAddress");
                    txtSQL.Append(",@PhysicalProv");
                    txtSQL.Append(",@PhysicalCode");
                    txtSQL.Append(",@PhysicalCity");
                    txtSQL.Append(",@AdminFirstname");
                    txtSQL.Append(",@AdminLastname");
                    txtSQL.Append(",@AdminEmail");
                    txtSQL.Append(",@AdminTell");
                    txtSQL.Append(",@AdminCell");
                    txtSQL.Append(",@VenueType");
                    txtSQL.Append(",@LanguagesSpoken");
                    txtSQL.Append(",@WebDescriptionShort");
                    txtSQL.Append(",@EventsActivities");
                    txtSQL.Append(",@Attractions");
                    txtSQL.Append(",@TimeArrive");
                    txtSQL.Append(",@TimeDepart");
                    txtSQL.Append(",@Directions");
                    txtSQL.Append(",@FacilitiesProvided");
                    txtSQL.Append(",@HasRestaurant");
                    txtSQL.Append(",@GuestIdentification");
                    txtSQL.Append(",@InformArrivalTime");
                    txtSQL.Append(",@Renovation");
                    txtSQL.Append(",@PayBeforeStay");
                    txtSQL.Append(",@SecurityDeposit");
                    txtSQL.Append(",@TattooRestriction");
                    txtSQL.Append(",@TransportArranged");
                    txtSQL.Append(",@CAPIAuthorised");
                    txtSQL.Append(",@RenovationFrom");
                    txtSQL.Append(",@RenovationTo");
                    txtSQL.Append(",@Longitude");
                    txtSQL.Append(",@Latitude");
                    txtSQL.Append(",@SecurityDepositAmount");
                    txtSQL.Append(",@TransportPrice");
                    txtSQL.Append(",@BreakfastPrice");
                    txtSQL.Append(",@TaxRegNo");

                    txtSQL.Append(",@TimeArriveTo");
                    txtSQL.Append(",@CancelPolicy");
                    txtSQL.Append(",@WelcomeMessage");
                    txtSQL.Append(",@AllowedCategory");

                    txtSQL.Append(" )");
                }
                else
                {
                    // The UPDATE rewrites every column, including VenueID and ChannelID, so
                    // whatever this object holds replaces the stored values. Loading, changing a
                    // field and saving is the intended round trip.
                    txtSQL.Append(" UPDATE SdChannelProperties SET ");
                    txtSQL.Append(" VenueID=@VenueID");
                    txtSQL.Append(",ChannelID=@ChannelID");
                    txtSQL.Append(",SecurityDepositCollectNumDays=@SecurityDepositCollectNumDays");
                    txtSQL.Append(",PostalCountryID=@PostalCountryID");
                    txtSQL.Append(",PhysicalCountryID=@PhysicalCountryID");
                    txtSQL.Append(",Rooms=@Rooms");
                    txtSQL.Append(",StarGrading=@StarGrading");
                    txtSQL.Append(",HotelCode=@HotelCode");
                    txtSQL.Append(",PropertyName=@PropertyName");
                    txtSQL.Append(",PetsPolicy=@PetsPolicy");
                    txtSQL.Append(",ChildPolicy=@ChildPolicy");
                    txtSQL.Append(",ChildPolicy2=@ChildPolicy2");
                    txtSQL.Append(",SecurityDepositReturnWhen=@SecurityDepositReturnWhen");
                    txtSQL.Append(",SecurityDepositReturnMethod=@SecurityDepositReturnMethod");
                    txtSQL.Append(",SecurityDepositCollectWhen=@SecurityDepositCollectWhen");
                    txtSQL.Append(",SecurityDepositCollectMethod=@SecurityDepositCollectMethod");
                    txtSQL.Append(",AirportName=@AirportName");
                    txtSQL.Append(",DistFromAirport=@DistFromAirport");
                    txtSQL.Append(",AirportCode=@AirportCode");
                    txtSQL.Append(",JourneyTime=@JourneyTime");
                    txtSQL.Append(",TransportType=@TransportType");
                    txtSQL.Append(",PostalAddress=@PostalAddress");
                    txtSQL.Append(",PostalProv=@PostalProv");
                    txtSQL.Append(",PostalCode=@PostalCode");
                    txtSQL.Append(",PostalCity=@PostalCity");
                    txtSQL.Append(",PhysicalAddress=@PhysicalAddress");
                    txtSQL.Append(",PhysicalProv=@PhysicalProv");
                    txtSQL.Append(",PhysicalCode=@PhysicalCode");
                    txtSQL.Append(",PhysicalCity=@PhysicalCity");
                    txtSQL.Append(",AdminFirstname=@AdminFirstname");
                    txtSQL.Append(",AdminLastname=@AdminLastname");
                    txtSQL.Append(",AdminEmail=@AdminEmail");
                    txtSQL.Append(",AdminTell=@AdminTell");
                    txtSQL.Append(",AdminCell=@AdminCell");
                    txtSQL.Append(",VenueType=@VenueType");
                    txtSQL.Append(",LanguagesSpoken=@LanguagesSpoken");
                    txtSQL.Append(",WebDescriptionShort=@WebDescriptionShort");
                    txtSQL.Append(",EventsActivities=@EventsActivities");
                    txtSQL.Append(",Attractions=@Attractions");
                    txtSQL.Append(",TimeArrive=@TimeArrive");
                    txtSQL.Append(",TimeDepart=@TimeDepart");
                    txtSQL.Append(",Directions=@Directions");
                    txtSQL.Append(",FacilitiesProvided=@FacilitiesProvided");
                    txtSQL.Append(",HasRestaurant=@HasRestaurant");
                    txtSQL.Append(",GuestIdentification=@GuestIdentification");
                    txtSQL.Append(",InformArrivalTime=@InformArrivalTime");
                    txtSQL.Append(",Renovation=@Renovation");
                    txtSQL.Append(",PayBeforeStay=@PayBeforeStay");
                    txtSQL.Append(",SecurityDeposit=@SecurityDeposit");
                    txtSQL.Append(",TattooRestriction=@TattooRestriction");
                    txtSQL.Append(",TransportArranged=@TransportArranged");
                    txtSQL.Append(",CAPIAuthorised=@CAPIAuthorised");
                    txtSQL.Append(",RenovationFrom=@RenovationFrom");
                    txtSQL.Append(",RenovationTo=@RenovationTo");
                    txtSQL.Append(",Longitude=@Longitude");
                    txtSQL.Append(",Latitude=@Latitude");
                    txtSQL.Append(",SecurityDepositAmount=@SecurityDepositAmount");
                    txtSQL.Append(",TransportPrice=@TransportPrice");
                    txtSQL.Append(",BreakfastPrice=@BreakfastPrice");
                    txtSQL.Append(",TaxRegNo=@TaxRegNo");

                    txtSQL.Append(",TimeArriveTo=@TimeArriveTo");
                    txtSQL.Append(",CancelPolicy=@CancelPolicy");
                    txtSQL.Append(",WelcomeMessage=@WelcomeMessage");
                    txtSQL.Append(",AllowedCategory=@AllowedCategory");

                    // The row is chosen by @ChannelPropertyID. An ID with no matching row updates
                    // nothing, and Save then returns false.
                    txtSQL.Append(" WHERE ChannelPropertyID=@ChannelPropertyID");
                }
                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    using (SqlCommand myCommand = new SqlCommand(txtSQL.ToString(), myConnection))
                    {
                        // Parameters are bound by name, so the order in which they are added does
                        // not need to follow the column order in the SQL text. Integer values pass
                        // through SdlDB.SQLSetIdParm.
                        myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelPropertyID);
                        myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);
                        myCommand.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelID);
                        myCommand.Parameters.Add("@SecurityDepositCollectNumDays", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(SecurityDepositCollectNumDays);
                        myCommand.Parameters.Add("@PostalCountryID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(PostalCountryID);
                        myCommand.Parameters.Add("@PhysicalCountryID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(PhysicalCountryID);
                        myCommand.Parameters.Add("@Rooms", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Rooms);
                        myCommand.Parameters.Add("@StarGrading", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(StarGrading);
                        // Every string value goes through SdlDB.setStringPar with true as its
                        // second argument before binding.
                        myCommand.Parameters.Add("@HotelCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(HotelCode, true);
                        myCommand.Parameters.Add("@PropertyName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PropertyName, true);
                        myCommand.Parameters.Add("@PetsPolicy", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PetsPolicy, true);
                        myCommand.Parameters.Add("@ChildPolicy", SqlDbType.NVarChar).Value = SdlDB.setStringPar(ChildPolicy, true);
                        myCommand.Parameters.Add("@ChildPolicy2", SqlDbType.NVarChar).Value = SdlDB.setStringPar(ChildPolicy2, true);
                        myCommand.Parameters.Add("@SecurityDepositReturnWhen", SqlDbType.NVarChar).Value = SdlDB.setStringPar(SecurityDepositReturnWhen, true);
                        myCommand.Parameters.Add("@SecurityDepositReturnMethod", SqlDbType.NVarChar).Value = SdlDB.setStringPar(SecurityDepositReturnMethod, true);
                        myCommand.Parameters.Add("@SecurityDepositCollectWhen", SqlDbType.NVarChar).Value = SdlDB.setStringPar(SecurityDepositCollectWhen, true);
                        myCommand.Parameters.Add("@SecurityDepositCollectMethod", SqlDbType.NVarChar).Value = SdlDB.setStringPar(SecurityDepositCollectMethod, true);
                        myCommand.Parameters.Add("@AirportName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AirportName, true);
                        myCommand.Parameters.Add("@DistFromAirport", SqlDbType.NVarChar).Value = SdlDB.setStringPar(DistFromAirport, true);
                        myCommand.Parameters.Add("@AirportCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AirportCode, true);
                        myCommand.Parameters.Add("@JourneyTime", SqlDbType.NVarChar).Value = SdlDB.setStringPar(JourneyTime, true);
                        myCommand.Parameters.Add("@TransportType", SqlDbType.NVarChar).Value = SdlDB.setStringPar(TransportType, true);
                        myCommand.Parameters.Add("@PostalAddress", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PostalAddress, true);
                        myCommand.Parameters.Add("@PostalProv", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PostalProv, true);
                        myCommand.Parameters.Add("@PostalCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PostalCode, true);
                        myCommand.Parameters.Add("@PostalCity", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PostalCity, true);
                        myCommand.Parameters.Add("@PhysicalAddress", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PhysicalAddress, true);
                        myCommand.Parameters.Add("@PhysicalProv", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PhysicalProv, true);
                        myCommand.Parameters.Add("@PhysicalCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PhysicalCode, true);
                        myCommand.Parameters.Add("@PhysicalCity", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PhysicalCity, true);
                        myCommand.Parameters.Add("@AdminFirstname", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AdminFirstname, true);
                        myCommand.Parameters.Add("@AdminLastname", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AdminLastname, true);
                        myCommand.Parameters.Add("@AdminEmail", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AdminEmail, true);
                        myCommand.Parameters.Add("@AdminTell", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AdminTell, true);
                        myCommand.Parameters.Add("@AdminCell", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AdminCell, true);
                        myCommand.Parameters.Add("@VenueType", SqlDbType.NVarChar).Value = SdlDB.setStringPar(VenueType, true);
                        myCommand.Parameters.Add("@LanguagesSpoken", SqlDbType.NVarChar).Value = SdlDB.setStringPar(LanguagesSpoken, true);
                        myCommand.Parameters.Add("@WebDescriptionShort", SqlDbType.NVarChar).Value = SdlDB.setStringPar(WebDescriptionShort, true);
                        myCommand.Parameters.Add("@EventsActivities", SqlDbType.NVarChar).Value = SdlDB.setStringPar(EventsActivities, true);
                        myCommand.Parameters.Add("@Attractions", SqlDbType.NVarChar).Value = SdlDB.setStringPar(Attractions, true);
                        myCommand.Parameters.Add("@TimeArrive", SqlDbType.NVarChar).Value = SdlDB.setStringPar(TimeArrive, true);
                        myCommand.Parameters.Add("@TimeArriveTo", SqlDbType.NVarChar).Value = SdlDB.setStringPar(TimeArriveTo, true);
                        myCommand.Parameters.Add("@TimeDepart", SqlDbType.NVarChar).Value = SdlDB.setStringPar(TimeDepart, true);
                        myCommand.Parameters.Add("@Directions", SqlDbType.NVarChar).Value = SdlDB.setStringPar(Directions, true);
                        myCommand.Parameters.Add("@TaxRegNo", SqlDbType.NVarChar).Value = SdlDB.setStringPar(TaxRegNo, true);

                        // The facilities are joined with a trailing comma, and the last character
                        // is then cut: ["Pool","Bar"] gives "Pool,Bar," and then "Pool,Bar". An
                        // empty list leaves "", and the Length check skips the cut. The foreach
                        // needs FacilitiesProvided to be non-null.
                        string textFac = "";
                        foreach (string sPro in FacilitiesProvided)
                        {
                            textFac += sPro + ",";
                        }
                        if (textFac.Length >= 1)
                            textFac = textFac.Substring(0, textFac.Length - 1);

                        myCommand.Parameters.Add("@FacilitiesProvided", SqlDbType.NVarChar).Value = SdlDB.setStringPar(textFac, true);
                        // Booleans are bound directly as Bit values, without an SdlDB helper.
                        myCommand.Parameters.Add("@HasRestaurant", SqlDbType.Bit).Value = HasRestaurant;
                        myCommand.Parameters.Add("@GuestIdentification", SqlDbType.Bit).Value = GuestIdentification;
                        myCommand.Parameters.Add("@InformArrivalTime", SqlDbType.Bit).Value = InformArrivalTime;
                        myCommand.Parameters.Add("@Renovation", SqlDbType.Bit).Value = Renovation;
                        myCommand.Parameters.Add("@PayBeforeStay", SqlDbType.Bit).Value = PayBeforeStay;
                        myCommand.Parameters.Add("@SecurityDeposit", SqlDbType.Bit).Value = SecurityDeposit;
                        myCommand.Parameters.Add("@TattooRestriction", SqlDbType.Bit).Value = TattooRestriction;
                        myCommand.Parameters.Add("@TransportArranged", SqlDbType.Bit).Value = TransportArranged;
                        myCommand.Parameters.Add("@CAPIAuthorised", SqlDbType.Bit).Value = CAPIAuthorised;
                        // Dates go through SdlDB.SQLSetDateTimeParm, the counterpart of the
                        // SQLGetDateTime call used in load.
                        myCommand.Parameters.Add("@RenovationFrom", SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(RenovationFrom);
                        myCommand.Parameters.Add("@RenovationTo", SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(RenovationTo);
                        myCommand.Parameters.Add("@Longitude", SqlDbType.Float).Value = Longitude;
                        myCommand.Parameters.Add("@Latitude", SqlDbType.Float).Value = Latitude;
                        // The three amounts are bound directly as Decimal parameters.
                        myCommand.Parameters.Add("@SecurityDepositAmount", SqlDbType.Decimal).Value = SecurityDepositAmount;
                        myCommand.Parameters.Add("@TransportPrice", SqlDbType.Decimal).Value = TransportPrice;
                        myCommand.Parameters.Add("@BreakfastPrice", SqlDbType.Decimal).Value = BreakfastPrice;
                        myCommand.Parameters.Add("@CancelPolicy", SqlDbType.NVarChar).Value = SdlDB.setStringPar(CancelPolicy, true);
                        myCommand.Parameters.Add("@WelcomeMessage", SqlDbType.NVarChar).Value = SdlDB.setStringPar(WelcomeMessage, true);
                        myCommand.Parameters.Add("@AllowedCategory", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AllowedCategory, true);
                        // The connection is opened only after the whole command and all its
                        // parameters are built.
                        myConnection.Open();
                        if (flgAdd)
                        {
                            // ExecuteScalar returns the OUTPUT key, which is cast to int and
                            // stored on this object. A second Save on the same object therefore
                            // takes the UPDATE branch for the new row.
                            ChannelPropertyID = (int)myCommand.ExecuteScalar();
                            flgOK = ChannelPropertyID > 0;
                        }
                        else
                        {
                            // For an update, success means at least one row was affected.
                            flgOK = (myCommand.ExecuteNonQuery() > 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // Unlike load, Save logs the error and then rethrows it, so callers must handle
                // database failures themselves.
                throw ex;
            }
            return flgOK;
        }

        /// <summary>
        /// Gets the hotel code from the channelproperty
        /// </summary>
        /// <param name="pChannelPropertyID">the channel property id</param>
        /// <returns>hotelcode</returns>
        public static string GetChannelPropHotelCode(int pChannelPropertyID)
        {
            string hotelcode = string.Empty;
            try
            {
                // A non-positive ID returns an empty string without a query; an ID with no row
                // also returns empty.
                if (pChannelPropertyID <= 0)
                    return hotelcode;

                StringBuilder txtSQL = new StringBuilder();
                // A single column is read by primary filter on the property ID, which is
                // concatenated as an int.
                txtSQL.Append("SELECT HotelCode FROM SdChannelProperties WITH (NOLOCK) WHERE ChannelPropertyID=" + pChannelPropertyID.ToString());

                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();
                    using (SqlCommand myCommand = new SqlCommand(txtSQL.ToString(), myConnection))
                    {
                        using (SqlDataReader myReader = myCommand.ExecuteReader())
                        {
                            //If at least one record has been found
                            if (myReader.Read())
                            {
                                hotelcode = SdlDB.SQLGetString(myReader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // Errors are logged and then rethrown wrapped, so an empty result never stands for
                // a failed query.
                throw new Exception("SdlRoom : Error in Rooms table, could not load Room details...", ex);
            }
            return hotelcode;
        }

        /// <summary>
        /// Deletes a channel property and the rows tied to it with thirteen DELETE statements in
        /// one transaction, so either all of them take effect or none do. Every statement filters
        /// by both pVenueID and pChannelPropertyID, so a venue that does not own the property
        /// deletes nothing. Failures are logged and reported as false, never thrown.
        /// </summary>
        public static bool RemoveChannelProperty(int pChannelPropertyID, int pVenueID)
        {
            bool flgOK = false;
            try
            {
                // The transaction variable is declared outside the inner try so that its catch can
                // tell whether a transaction was started.
                SqlTransaction myTransAction = null;
                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    try
                    {
                        myConnection.Open();
                        // Each following command is given this transaction. SqlClient requires
                        // that for any command on a connection with a pending local transaction;
                        // otherwise execution throws.
                        myTransAction = myConnection.BeginTransaction();

                        //SxChannelRoomTypes
                        //SxChannelRooms
                        //SxRoomCodes
                        StringBuilder txtDelSQL = new StringBuilder();
                        // first remove unused Auth tokens
                        txtDelSQL.Append("DELETE FROM AuthToken WHERE VenueID=@VenueID AND AuthToken.HotelCode =");
                        // The AuthToken delete runs first because its subquery reads this
                        // property's HotelCode from SdChannelProperties, which is deleted last.
                        // Run after that delete, the subquery would find no code and remove no
                        // tokens.
                        txtDelSQL.Append(" (SELECT C.HotelCode FROM SdChannelProperties C WITH (NOLOCK) WHERE C.ChannelPropertyID=@ChannelPropertyID)");
                        // A token is removed only when its hotel code appears on exactly one
                        // SdChannelProperties row, the one being removed. If two properties share
                        // code X, the count is 2 and the token stays; if only this property uses
                        // X, the count is 1 and the venue's token for X is deleted.
                        txtDelSQL.Append(" AND ((SELECT COUNT(C.HotelCode) FROM SdChannelProperties C WITH (NOLOCK) WHERE C.HotelCode=AuthToken.HotelCode) = 1)");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }                        
                        // Setting Length to 0 clears the builder so the same StringBuilder can
                        // hold the next statement.
                        txtDelSQL.Length = 0;
                        // The dependent tables are cleared before the parent row, so no row is
                        // left pointing at a property ID that no longer exists.
                        txtDelSQL.Append("DELETE FROM SxChannelRoomTypes WHERE SxChannelRoomTypes.VenueID=@VenueID");
                        txtDelSQL.Append(" AND SxChannelRoomTypes.ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SxChannelRooms WHERE SxChannelRooms.VenueID=@VenueID");
                        txtDelSQL.Append(" AND SxChannelRooms.ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SxRoomCodes WHERE SxRoomCodes.VenueID=@VenueID");
                        txtDelSQL.Append(" AND SxRoomCodes.ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SdlRoomTypeSetups WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SdlPromotions WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SdlFeePolicies WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SxRateCodes WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        // Rate codes are deleted before the channel rates they are joined to in
                        // LoadChannelPropertyRates.
                        txtDelSQL.Append("DELETE FROM SxChannelRates WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SdlRestaurants WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SdlAttractions WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        txtDelSQL.Append("DELETE FROM SdGalleryImages WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }
                        txtDelSQL.Length = 0;
                        // The parent SdChannelProperties row is deleted last, after every table
                        // that references its ID.
                        txtDelSQL.Append("DELETE FROM SdChannelProperties WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtDelSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            myCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            myCommand.Transaction = myTransAction;
                            myCommand.ExecuteNonQuery();
                        }

                        // Commit happens only after all thirteen statements have run. flgOK
                        // becomes true on commit even if some or all of the statements matched no
                        // rows.
                        myTransAction.Commit();
                        flgOK = true;
                    }
                    catch (Exception ex)
                    {
                        // The transaction is null when Open or BeginTransaction failed, and then
                        // there is nothing to roll back. Otherwise every delete done so far is
                        // undone, the error is logged with the venue ID, and the method returns
                        // false.
                        if (myTransAction != null)
                            myTransAction.Rollback();
                        SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch logs errors raised outside the inner try, such as those from
                // SdlDB.newConnection, from Rollback itself, or from disposing the connection.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return flgOK;
        }

        /// <summary>
        /// Update the Hotelcode for the ChannelProperty that has been removed and is for the Hotel code
        /// </summary>
        /// <param name="pChannelPropertyID">the property to update</param>
        /// <param name="pVenueID">the venue</param>
        /// <param name="pHotelcode">the new hotelcode</param>
        /// <returns></returns>
        public static bool UpdatePropertyHotelcode(int pChannelPropertyID, int pVenueID, string pHotelcode)
        {
            // Returns false without a query for a non-positive ID or an empty code. pVenueID is
            // only passed to the log.
            if (pChannelPropertyID <= 0 || string.IsNullOrEmpty(pHotelcode))
                return false;

            bool flgOK = false;
            try
            {
                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    try
                    {
                        myConnection.Open();
                        StringBuilder txtSQL = new StringBuilder();
                        txtSQL.Append("UPDATE SdChannelProperties SET Hotelcode = @Hotelcode WHERE ChannelPropertyID=@ChannelPropertyID");
                        using (SqlCommand myCommand = new SqlCommand(txtSQL.ToString(), myConnection))
                        {
                            myCommand.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            // The new code is bound as an NVarChar parameter as given, without
                            // going through setStringPar.
                            myCommand.Parameters.Add("@Hotelcode", SqlDbType.NVarChar).Value = pHotelcode;
                            // The affected-row count is not checked, so flgOK becomes true
                            // whenever the statement runs, even if no row has that ID.
                            myCommand.ExecuteNonQuery();
                        }
                        flgOK = true;
                    }
                    catch (Exception ex)
                    {
                        // Database errors are logged with the venue ID and give false, never an
                        // exception.
                        SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return flgOK;
        }

        /// <summary>
        /// Get the ChannelPropertyID for this channel and Venue and Hotelcode and / or productTypeID
        /// </summary>
        /// <param name="pChannelID">Channel</param>
        /// <param name="pVenueID">The venue</param>
        /// <param name="pHotelCode">the Hotelcode</param>
        /// <param name="pProductTypeID">the product, if > 0 will search SxChannelRoomTypes </param>
        /// <returns></returns>
        public static int GetChannelPropertyID(int pChannelID, int pVenueID, string pHotelCode, int pProductTypeID)
        {
            // -1 is the result for bad arguments, for no match and for a logged error alike.
            int ChannelPropertyID = -1;
            if (pChannelID <= 0 || pVenueID <= 0)
                return ChannelPropertyID;
            // At least one search key, a positive product type or a non-empty hotel code, is
            // required; with neither, the method returns -1 without a query.
            if (pProductTypeID <= 0 && string.IsNullOrEmpty(pHotelCode))
                return ChannelPropertyID;

            try
            {
                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();
                    StringBuilder txtSQL = new StringBuilder();
                    bool flgHotelCode = false;
                    // Two lookup modes: without a product type, the property is found in
                    // SdChannelProperties by venue, channel and hotel code; with one, it is taken
                    // from SxChannelRoomTypes and the hotel code is not used.
                    if (pProductTypeID <= 0)
                    {
                        txtSQL.Append(string.Format("SELECT ChannelPropertyID FROM SdChannelProperties WITH (NOLOCK) WHERE VenueID={0}",pVenueID));
                        txtSQL.Append(string.Format(" AND ChannelID={0}", pChannelID));
                        // In this branch the earlier guard already ensures a non-empty hotel code,
                        // so the condition always holds here and the HotelCode filter is always
                        // added.
                        if (!string.IsNullOrEmpty(pHotelCode))
                        {
                            // The hotel code is bound as a parameter, while the numeric IDs are
                            // formatted into the text as ints.
                            txtSQL.Append(" AND HotelCode=@HotelCode");
                            flgHotelCode = true;
                        }
                    }
                    else
                    {
                        // The room-type branch returns the ChannelPropertyID of the first room
                        // type matching venue, channel and product type; pHotelCode is ignored.
                        txtSQL.Append(string.Format("SELECT ChannelPropertyID FROM SxChannelRoomTypes WITH (NOLOCK) WHERE VenueID={0}",pVenueID));
                        txtSQL.Append(string.Format(" AND ChannelID={0}", pChannelID));
                        txtSQL.Append(string.Format(" AND ProductTypeID={0}", pProductTypeID));
                    }

                    using (SqlCommand myCommand = new SqlCommand(txtSQL.ToString(), myConnection))
                    {
                        if (flgHotelCode)
                            myCommand.Parameters.Add("@HotelCode", SqlDbType.NVarChar).Value = pHotelCode;
                        using (SqlDataReader myReader = myCommand.ExecuteReader())
                        {
                            //If at least one record has been found
                            if (myReader.Read())
                            {
                                // Only the first row is read, and with no ORDER BY the query does
                                // not fix which row that is when several match.
                                ChannelPropertyID = SdlDB.SQLGetId(myReader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the venue ID and not rethrown, so the caller receives -1.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return ChannelPropertyID;
        }
    }
}
