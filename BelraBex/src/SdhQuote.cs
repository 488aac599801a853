/*
 * Holds one quote or waitlist entry stored in SdQuotes, with its product lines in SdQuoteProducts,
 * and turns it into reservations. An instance is either set up empty by initialise or filled by
 * load, which reads the quote row and then the two product lists and the transactions. Save writes
 * the quote row and then rewrites every product line through saveProducts. The rate name and
 * custom rate setters keep each other in step and delete stored custom rates as a side effect,
 * while load and initialise write the fields directly and skip those side effects. Static helpers
 * list, delete, deactivate and mark quotes, and ConvertToReservation builds conference and room
 * reservations from a loaded quote, then moves its transactions and notes and marks it converted.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;
using System.Text;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Instances hold one quote's state in private fields; most static members work on the database
    /// by QuoteID alone and need no instance.
    /// </summary>
    public class SdhQuote
    {
        #region Structures

        /// <summary>
        /// Flat pairing of an active, visible accommodation product with its product type's name
        /// and description, built only by GetQuoteAccommodationRooms from the cached product and
        /// type lists.
        /// </summary>
        public class SdhQuoteAccommRoom
        {
            public int ProductID;
            public int ProductTypeID;
            public string ProductName;
            public string ProductDescription;
            public string ProductTypeName;
            public string ProductTypeDescription;
        }

        /// <summary>
        /// One product line of a quote, matching a row of SdQuoteProducts. loadProducts fills it
        /// from that row except ProductTypeID, which it takes from the cached product data;
        /// ReservationRates is loaded only for the accommodation list, and saveProducts writes
        /// CustomRateNameID and TaxID only for that list.
        /// </summary>
        public class SdhQuoteProduct
        {
            public int ProductID;
            public int ProductTypeID;
            /// <summary>
            /// The four head counts are read with GetInt16, so their columns must hold non-null
            /// 16-bit values; ConvertToReservation adds all four to get a conference room's head
            /// count.
            /// </summary>
            public Int16 Adults;
            public Int16 Child1;
            public Int16 Child2;
            public Int16 Child3;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public int RateNameID;
            public int CustomRateNameID;
            /// <summary>
            /// Per-day rates for this line; saveProducts deletes entries dated outside the stay and
            /// re-links the rest to the newly inserted row.
            /// </summary>
            public List<ReservationRates> ReservationRates;
            public int TaxID;
        }
        #endregion

        #region Constructor Destructor
        /// <summary>
        /// A positive ID loads that quote; load returns false without throwing when no row matches,
        /// leaving QuoteID at -1 and the other fields at their type defaults. Zero or a negative ID
        /// sets up a new unsaved quote with defaults for the given application.
        /// </summary>
        public SdhQuote(int pQuoteID, Enums.ShAppTypes pCurrentApp = Enums.ShAppTypes.RES)
        {
            if (pQuoteID > 0)
                load(pQuoteID);
            else
                initialise(pCurrentApp);
        }

        /// <summary>
        /// Leaves every field at its type default (zero IDs, null strings and lists,
        /// DateTime.MinValue) without calling initialise, so callers must set what Save needs
        /// themselves; with QuoteID 0, Save inserts.
        /// </summary>
        public SdhQuote()
        {
        }
        #endregion

        #region Fields

        /// <summary>
        /// At or below zero means the quote is not yet stored: Save inserts in that case and
        /// updates otherwise.
        /// </summary>
        private int mQuoteID;
        private int mContactID;
        private int mBookedByContactID;
        private int mOtherAccID;
        private int mPayByContactID;
        private int mAgentAccountID;
        private int mRateNameID;
        private int mConfRateNameID;
        private int mConfTypeID;
        private int mUserID;
        private bool mIsActive;
        /// <summary>
        /// Waitlist entries share SdQuotes with quotes; LoadQuotesList always filters on this flag.
        /// </summary>
        private bool mIsWaitlist;
        private string mGroupName;
        private string mRemarks;
        private DateTime mDateCreated;
        private DateTime mDateArrival;
        private DateTime mDateDeparture;
        /// <summary>
        /// Product lines that SdhProducts.IsNonAccommodation rejects, each with its reservation
        /// rates; null rather than empty when there are none.
        /// </summary>
        private List<SdhQuoteProduct> mAccProducts;
        /// <summary>
        /// Product lines that SdhProducts.IsNonAccommodation accepts, loaded without rates; null
        /// when there are none.
        /// </summary>
        private List<SdhQuoteProduct> mProducts;
        /// <summary>
        /// Custom rate IDs coexist only with a rate name of 1; the property setters keep each pair
        /// in step.
        /// </summary>
        private int mCustomRateID;
        private int mConfCustomRateID;
        private int mReferralID;
        /// <summary>
        /// The accommodation and conference date-times keep their clock time, unlike DateArrival
        /// and DateDeparture, which Save stores as dates only.
        /// </summary>
        private DateTime mAccomDepartureDateTime;
        private DateTime mAccomArrivalDateTime;
        private bool mAccomIs24Hours;
        private string mAccomRemarks;
        private DateTime mConfArrivalDateTime;
        private DateTime mConfDepartureDateTime;
        /// <summary>
        /// Set together by UpdateConvertedQuoteToReservation, which puts the reservation ID into
        /// FolioNumber.
        /// </summary>
        private bool mIsConverted;
        private int mFolioNumber;
        private int mConvertedByID;
        private DateTime mConvertedDate;
        /// <summary>
        /// Starts at -1 on new quotes and is not read by load; saveProducts reads it when resolving
        /// a line's tax and overwrites it with the value chosen for each accommodation line.
        /// </summary>
        private int mTaxID;

        #endregion

        #region Properties
        public int ReferralID
        {
            get
            {
                return mReferralID;
            }
            set
            {
                mReferralID = value;
            }
        }

        public int ConfCustomRateID
        {
            get
            {
                return mConfCustomRateID;
            }
            set
            {
                // Clearing (zero or less) deletes the stored conference custom rate by the ID
                // still in the field, so the delete must run before the field is overwritten. A
                // positive value forces ConfRateNameID to 1; that setter does not call back here,
                // because it only clears the custom rate for values other than 1.
                if (value <= 0)
                    SdhCustomRate.DeleteQuoteConf(mConfCustomRateID);
                else
                    this.ConfRateNameID = 1;//Cannot have both
                mConfCustomRateID = value;
            }
        }
        public int CustomRateID
        {
            get
            {
                return mCustomRateID;
            }
            set
            {
                // Example: setting 12 calls RateNameID = 1, which stores 1 and stops, then 12 is
                // stored. Setting -1 deletes the quote custom rate currently held by its old ID,
                // then stores -1.
                if (value <= 0)
                    SdhCustomRate.DeleteQuote(mCustomRateID);
                else
                    this.RateNameID = 1;//Cannot have both
                mCustomRateID = value;

            }
        }
        public int ConfTypeID
        {
            get { return mConfTypeID; }
            set { mConfTypeID = value; }
        }
        public int QuoteID
        {
            get { return mQuoteID; }
            set { mQuoteID = value; }
        }
        public int BookedByContactID
        {
            get { return mBookedByContactID; }
            set { mBookedByContactID = value; }
        }
        public int ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }
        public int OtherAccID
        {
            get { return mOtherAccID; }
            set { mOtherAccID = value; }
        }
        public int PayByContactID
        {
            get { return mPayByContactID; }
            set { mPayByContactID = value; }
        }
        public int AgentAccountID
        {
            get { return mAgentAccountID; }
            set { mAgentAccountID = value; }
        }
        public int RateNameID
        {
            get { return mRateNameID; }
            set {
                // Any rate name other than 1 clears the custom rate through the CustomRateID
                // setter, which deletes the stored custom rate record. Example: RateNameID = 4
                // stores 4, then CustomRateID = -1 deletes the old custom rate and stores -1.
                mRateNameID = value;
                if (mRateNameID != 1)
                    this.CustomRateID = -1;
            }
        }
        public int ConfRateNameID
        {
            get { return mConfRateNameID; }
            set {
                // Same rule for the conference pair: a conference rate name other than 1 clears
                // and deletes the conference custom rate.
                mConfRateNameID = value;
                if(mConfRateNameID != 1)
                    this.ConfCustomRateID = -1;
            }
        }
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        public bool IsWaitlist
        {
            get { return mIsWaitlist; }
            set { mIsWaitlist = value; }
        }
        public string GroupName
        {
            get { return mGroupName; }
            set { mGroupName = value; }
        }
        public string Remarks
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }
        public string AccomRemarks
        {
            get { return mAccomRemarks; }
            set { mAccomRemarks = value; }
        }
        public DateTime DateCreated
        {
            get { return mDateCreated; }
            set { mDateCreated = value; }
        }
        public DateTime DateArrival
        {
            get { return mDateArrival; }
            set { mDateArrival = value; }
        }
        public DateTime DateDeparture
        {
            get { return mDateDeparture; }
            set { mDateDeparture = value; }
        }
        public DateTime AccomArrivalDateTime
        {
            get { return mAccomArrivalDateTime; }
            set { mAccomArrivalDateTime = value; }
        }
        public DateTime AccomDepartureDateTime
        {
            get { return mAccomDepartureDateTime; }
            set { mAccomDepartureDateTime = value; }
        }
        public bool AccomIs24Hours
        {
            get { return mAccomIs24Hours; }
            set { mAccomIs24Hours = value; }
        }
        public List<SdhQuoteProduct> AccProducts
        {
            get { return mAccProducts; }
            set { mAccProducts = value; }
        }
        /// <summary>
        /// Filled by load from SdhTransaction.GetQuoteTransactions; Save does not write it, and
        /// ConvertToReservation reads transactions from the database again instead of using this
        /// list.
        /// </summary>
        public List<SdhTransaction> Transactions { get; set; }

        public List<SdhQuoteProduct> Products
        {
            get { return mProducts; }
            set { mProducts = value; }
        }
        public DateTime ConfArrivalDateTime
        {
            get { return mConfArrivalDateTime; }
            set { mConfArrivalDateTime = value; }
        }
        public DateTime ConfDepartureDateTime
        {
            get { return mConfDepartureDateTime; }
            set { mConfDepartureDateTime = value; }
        }
        public bool IsConverted
        {
            get { return mIsConverted; }
            set { mIsConverted = value; }
        }

        public int FolioNumber
        {
            get { return mFolioNumber; }
            set { mFolioNumber = value; }
        }

        public int ConvertedByID
        {
            get { return mConvertedByID; }
            set { mConvertedByID = value; }
        }

        public DateTime ConvertedDate
        {
            get { return mConvertedDate; }
            set { mConvertedDate = value; }
        }

        public int TaxID
        {
            get { return mTaxID; }
            set { mTaxID = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Resets every field to the values of a new, unsaved quote, with ID fields at -1. The
        /// conference rate name is set only for CMS, so under other app types mConfRateNameID keeps
        /// what it held, which is 0 on a fresh instance.
        /// </summary>
        public void initialise(Enums.ShAppTypes pCurrentApp)
        {
            this.mQuoteID = -1;
            this.mContactID = -1;
            this.mBookedByContactID = -1;
            this.mOtherAccID = -1;
            this.mPayByContactID = -1;
            this.mAgentAccountID = -1;
            // SdlCache.ActiveVenue must be loaded before a new quote is set up, since both default
            // rate names come from it.
            this.mRateNameID = SdlCache.ActiveVenue.DefaultReservationRateNameID;
            if (pCurrentApp == Enums.ShAppTypes.CMS)
                this.mConfRateNameID = SdlCache.ActiveVenue.DefaultConferenceRateNameID;
            this.mConfTypeID = -1;
            this.mUserID = -1;
            this.mGroupName = "";
            this.mRemarks = "";
            this.mAccomRemarks = "";
            this.mIsActive = true;
            this.mIsWaitlist = false;
            // Product lists and transactions start null, which saveProducts and
            // ConvertToReservation treat as having no lines.
            this.Transactions = null;
            this.mAccProducts = null;
            this.mProducts = null;

            this.mDateCreated = DateTime.Now;
            this.mDateArrival = DateTime.Now;
            this.mCustomRateID = -1;
            this.mConfCustomRateID = -1;
            this.mReferralID = 0;
            this.mAccomArrivalDateTime = DateTime.Now;
            this.mAccomDepartureDateTime = DateTime.Now;
            this.mConfArrivalDateTime = DateTime.Now;
            this.mConfDepartureDateTime = DateTime.Now;
            this.mIsConverted = false;
            this.mFolioNumber = -1;
            this.mConvertedByID = -1;
            this.mConvertedDate = DateTime.Now;
            this.mAccomIs24Hours = true;
            this.mTaxID =-1;

            // CMS starts with arrival and departure both at now; other apps default to a one-night
            // stay. Example: set up at 15:00 on day 10, a RES quote departs at 15:00 on day 11.
            if (pCurrentApp == Enums.ShAppTypes.CMS)
                mDateDeparture = DateTime.Now;
            else
            {
                mDateDeparture = DateTime.Now.AddDays(1);//Make default the day after now
            }
        }
        /// <summary>
        /// Reads one SdQuotes row into the fields, then loads the two product lists and the
        /// transactions; returns false for a non-positive ID or when no row matches. Fields are
        /// assigned directly, so the rate setters' deletions do not run. Any database error is
        /// rethrown wrapped.
        /// </summary>
        public bool load(int pQuoteID)
        {
            bool result = false;

            if (pQuoteID <= 0)//Must have parameters
                return false;
            // Reset first so that a quote that is not found ends with QuoteID -1; a later Save on
            // this object would then insert rather than update.
            mQuoteID = -1;//To force load
            try
            {
                string query = @"SELECT TOP 1 QuoteID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,DateCreated,BookedByContactID,ConfRateNameID,ConfTypeID,CustomRateID,ConfCustomRateID,ReferralID,AccomArrivalDateTime,AccomDepartureDateTime,AccomIs24Hours,AccomRemarks,ConfArrivalDateTime,ConfDepartureDateTime,IsConverted,FolioNumber,ConvertedByID,ConvertedDate,PayByContactID,AgentAccountID
                                FROM SdQuotes WHERE QuoteID=" + pQuoteID.ToString();

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    using (DbDataReader dr = oDB.ExecuteReader())
                    {
                        // Columns read with GetBoolean or GetDateTime and no IsDBNull check must
                        // be non-null; a null there throws and surfaces as the wrapped load
                        // exception. Text columns fall back to an empty string and are trimmed.
                        if (dr.Read())
                        {
                            result = true;
                            mQuoteID = oDB.SQLGetId(dr, 0);
                            mContactID = oDB.SQLGetId(dr, 1);
                            mOtherAccID = oDB.SQLGetId(dr, 2);
                            mRateNameID = oDB.SQLGetId(dr, 3);
                            mUserID = oDB.SQLGetId(dr, 4);
                            mGroupName = dr.IsDBNull(5) ? "" : dr.GetString(5).Trim();
                            mRemarks = dr.IsDBNull(6) ? "" : dr.GetString(6).Trim();
                            mIsActive = dr.GetBoolean(7);
                            mIsWaitlist = dr.GetBoolean(8);
                            mDateArrival = dr.GetDateTime(9);
                            mDateDeparture = dr.GetDateTime(10);
                            mDateCreated = dr.GetDateTime(11);
                            mBookedByContactID = oDB.SQLGetId(dr, 12);
                            mConfRateNameID = oDB.SQLGetId(dr, 13);
                            mConfTypeID = oDB.SQLGetId(dr, 14);
                            mCustomRateID = oDB.SQLGetId(dr, 15);
                            mConfCustomRateID = oDB.SQLGetId(dr, 16);
                            mReferralID = oDB.SQLGetId(dr, 17);
                            mAccomArrivalDateTime = dr.GetDateTime(18);
                            mAccomDepartureDateTime = dr.GetDateTime(19);
                            mAccomIs24Hours = dr.GetBoolean(20);
                            mAccomRemarks = dr.IsDBNull(21) ? "" : dr.GetString(21).Trim();
                            // Conference times and ConvertedDate fall back to the current time
                            // when null, so two loads of the same row can yield different values.
                            mConfArrivalDateTime = dr.IsDBNull(22) ? DateTime.Now : dr.GetDateTime(22);
                            mConfDepartureDateTime = dr.IsDBNull(23) ? DateTime.Now : dr.GetDateTime(23);
                            mIsConverted = dr.IsDBNull(24) ? false : dr.GetBoolean(24);
                            mFolioNumber = oDB.SQLGetId(dr,25);
                            mConvertedByID = oDB.SQLGetId(dr,26);
                            mConvertedDate = dr.IsDBNull(27) ? DateTime.Now : dr.GetDateTime(27);
                            mPayByContactID = oDB.SQLGetId(dr, 28);
                            mAgentAccountID = oDB.SQLGetId(dr, 29);
                        }
                    }
                }

                // Products and transactions load only after the reader and connection above are
                // disposed, and only when the row was found; both product lists come from the same
                // SdQuoteProducts query, split by loadProducts.
                if (result)
                {
                    this.mAccProducts = loadProducts(true);
                    this.mProducts = loadProducts(false);
                    this.Transactions = SdhTransaction.GetQuoteTransactions(mQuoteID);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the Quote", ex);
            }
            return result;
        }
        /// <summary>
        /// Inserts a new quote when QuoteID is zero or less, otherwise updates the row, then
        /// rewrites all product lines. Returns false without touching the database unless ContactID
        /// or OtherAccID is positive, and also when the statement affects other than one row, in
        /// which case products are not saved. Errors are logged and rethrown wrapped.
        /// </summary>
        public bool Save()
        {
            bool result = false;
            bool isNew = false;
            if (mContactID <= 0 && mOtherAccID <= 0)//Must have parameters
                return false;
            try
            {
                string query;
                if (mQuoteID <= 0)//Inssert
                {
                    isNew = true;
                    // The new ID is drawn from the sequence before the insert and kept in
                    // mQuoteID, so saveProducts and later updates use it.
                    mQuoteID = SdlSequence.GetNextValue("SdQuotes");
                    query = @"INSERT INTO SdQuotes (QuoteID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,BookedByContactID,DateCreated,ConfRateNameID,ConfTypeID,CustomRateID,ConfCustomRateID,ReferralID,AccomArrivalDateTime,AccomDepartureDateTime,AccomIs24Hours,AccomRemarks,ConfArrivalDateTime,ConfDepartureDateTime,IsConverted,FolioNumber,ConvertedByID,ConvertedDate,PayByContactID, AgentAccountID)
                         VALUES (" + Utils.SQLSetIdStr(mQuoteID) + "," + Utils.SQLSetIdStr(mContactID) + "," + Utils.SQLSetIdStr(mOtherAccID) + "," + Utils.SQLSetIdStr(mRateNameID) + "," + Utils.SQLSetIdStr(mUserID) + "," + Tables.SQLString("SdQuotes", "GroupName", mGroupName, true) + ","
                              + Tables.SQLString("SdQuotes", "Remarks", mRemarks, true) + "," + DatabaseHandler.SQLBoolean(mIsActive) + "," + DatabaseHandler.SQLBoolean(mIsWaitlist) + ",@DateArrival,@DateDeparture,@BookedByContactID,@DateCreated,@ConfRateNameID,@ConfTypeID,@CustomRateID,@ConfCustomRateID,@ReferralID,@AccomArrivalDateTime,@AccomDepartureDateTime,@AccomIs24Hours," + Tables.SQLString("SdQuotes", "AccomRemarks", mAccomRemarks, true) + ",@ConfArrivalDateTime,@ConfDepartureDateTime,@IsConverted,@FolioNumber,@ConvertedByID,@ConvertedDate, " + Utils.SQLSetIdStr(mPayByContactID) + "," + Utils.SQLSetIdStr(mAgentAccountID) + ")";

                }
                else
                {
                    // The update leaves DateCreated as it was: it has no @DateCreated placeholder,
                    // and that parameter is only added for inserts.
                    query = @"UPDATE SdQuotes SET ContactID=" + Utils.SQLSetIdStr(mContactID) + ",OtherAccID=" + Utils.SQLSetIdStr(mOtherAccID) + ",RateNameID=" + Utils.SQLSetIdStr(mRateNameID) + ",UserID=" + Utils.SQLSetIdStr(mUserID) + ",GroupName=" + Tables.SQLString("SdQuotes", "GroupName", mGroupName, true) + ","
                              + "Remarks=" + Tables.SQLString("SdQuotes", "Remarks", mRemarks, true) + ",IsActive= " + DatabaseHandler.SQLBoolean(mIsActive) + ",IsWaitlist= " + DatabaseHandler.SQLBoolean(mIsWaitlist) + ",DateArrival=@DateArrival,DateDeparture=@DateDeparture,BookedByContactID=@BookedByContactID,ConfRateNameID=@ConfRateNameID,ConfTypeID=@ConfTypeID,CustomRateID=@CustomRateID,ConfCustomRateID=@ConfCustomRateID,ReferralID=@ReferralID,AccomArrivalDateTime=@AccomArrivalDateTime,AccomDepartureDateTime=@AccomDepartureDateTime,AccomIs24Hours=@AccomIs24Hours,AccomRemarks=" + Tables.SQLString("SdQuotes", "AccomRemarks", mAccomRemarks, true) + ",ConfArrivalDateTime=@ConfArrivalDateTime,ConfDepartureDateTime=@ConfDepartureDateTime,IsConverted= " + DatabaseHandler.SQLBoolean(mIsConverted) + ",FolioNumber=@FolioNumber,ConvertedByID=@ConvertedByID,ConvertedDate=@ConvertedDate, PayByContactID=" + Utils.SQLSetIdStr(mPayByContactID) + ", AgentAccountID=" + Utils.SQLSetIdStr(mAgentAccountID)
                              + " WHERE QuoteID=" + mQuoteID.ToString();
                }

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);

                    // Arrival and departure are stored as dates only; a departure at 15:30 on day
                    // 11 is written as midnight on day 11. The Accom and Conf date-time parameters
                    // below keep their times.
                    oDB.AddParameter("@DateArrival", DbType.DateTime, mDateArrival.Date, ParameterDirection.Input);
                    oDB.AddParameter("@DateDeparture", DbType.DateTime, mDateDeparture.Date, ParameterDirection.Input);
                    oDB.AddParameter("@BookedByContactID", DbType.Int32, mBookedByContactID, ParameterDirection.Input);
                    // DateCreated is stamped with the save time on insert, replacing any value set
                    // on the object.
                    if (isNew)
                    {
                        mDateCreated = DateTime.Now;
                        oDB.AddParameter("@DateCreated", DbType.DateTime, mDateCreated, ParameterDirection.Input);
                    }
                    oDB.AddParameter("@ConfRateNameID", DbType.Int32, Utils.SQLSetIdParm(mConfRateNameID), ParameterDirection.Input);
                    oDB.AddParameter("@ConfTypeID", DbType.Int32, mConfTypeID, ParameterDirection.Input);
                    oDB.AddParameter("@CustomRateID", DbType.Int32, Utils.SQLSetIdParm(mCustomRateID), ParameterDirection.Input);
                    oDB.AddParameter("@ConfCustomRateID", DbType.Int32, Utils.SQLSetIdParm(mConfCustomRateID), ParameterDirection.Input);
                    oDB.AddParameter("@ReferralID", DbType.Int32, Utils.SQLSetIdParm(mReferralID), ParameterDirection.Input);
                    oDB.AddParameter("@ConfArrivalDateTime", DbType.DateTime, mConfArrivalDateTime, ParameterDirection.Input);
                    oDB.AddParameter("@ConfDepartureDateTime", DbType.DateTime, mConfDepartureDateTime, ParameterDirection.Input);
                    // Booleans bound as parameters pass through SQLBoolean and then
                    // Convert.ToInt16, so SQLBoolean's result must convert to a 16-bit integer.
                    oDB.AddParameter("@IsConverted", DbType.Boolean, Convert.ToInt16(DatabaseHandler.SQLBoolean(mIsConverted)), ParameterDirection.Input);
                    oDB.AddParameter("@FolioNumber", DbType.Int32, Utils.SQLSetIdParm(mFolioNumber), ParameterDirection.Input);
                    oDB.AddParameter("@ConvertedByID", DbType.Int32, Utils.SQLSetIdParm(mConvertedByID), ParameterDirection.Input);
                    // An unset ConvertedDate (DateTime.MinValue) lies below the range of the SQL
                    // datetime type, so it is replaced by SqlDateTime.MinValue, the smallest value
                    // that type accepts.
                    oDB.AddParameter("@ConvertedDate", DbType.DateTime, mConvertedDate == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : mConvertedDate, ParameterDirection.Input);
                    oDB.AddParameter("@AccomArrivalDateTime", DbType.DateTime, this.mAccomArrivalDateTime, ParameterDirection.Input);
                    oDB.AddParameter("@AccomDepartureDateTime", DbType.DateTime, this.mAccomDepartureDateTime, ParameterDirection.Input);
                    oDB.AddParameter("@AccomIs24Hours", DbType.Boolean, Convert.ToInt16(DatabaseHandler.SQLBoolean(mAccomIs24Hours)), ParameterDirection.Input); 


                    // Exactly one affected row counts as success.
                    result = (oDB.ExecuteNonQuery() == 1);
                }

                if (result)
                {
                    // Runs only after the quote row exists, because product rows are keyed by this
                    // QuoteID.
                    saveProducts();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Standard);
                throw new Exception("Could not save Quote", ex);
            }
            return result;
        }

        /// <summary>
        /// Builds summary rows for quote lists from SdQuotes plus name lookups in the shared
        /// contact, title and account tables and in SdUsers. The flags pick active unconverted,
        /// inactive, or converted quotes, narrowed by conference type when asked and always by the
        /// waitlist flag. Rows come back in ascending QuoteID order; an empty list means nothing
        /// matched.
        /// </summary>
        public static List<SdhQuotesList> LoadQuotesList(bool IsActive, bool ConfOnly, bool AccomOnly, bool IsWaitlist, bool IsConverted, int pActiveUserID)
        {
            string query;
            List<SdhQuotesList> resultList = new List<SdhQuotesList>();
            SdhQuotesList quote = null;

            // Before listing active unconverted quotes for a known user, that user's old wizard
            // quotes are removed; this call sits outside the try, so its exception reaches the
            // caller as thrown there rather than wrapped as a load failure.
            if (!IsConverted && IsActive && pActiveUserID > 0)
                deleteUnfinishedWizardQuotes(pActiveUserID);
            try
            {
                query = @"SELECT  QuoteID,ContactID,OtherAccID,BookedByContactID,DateArrival,DateDeparture,Remarks,IsActive,UserID,(SELECT ISNULL(T.Name, '') + ' ' + C.LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " C INNER JOIN " + SdlCache.GetSharedTableName("SdlTitles") + @" T ON C.TitleID= T.TitleID WHERE C.ContactID = SdQuotes.ContactID) AS TitleSurname
                        ,(SELECT A.Name  FROM " + SdlCache.GetSharedTableName("SdAccounts") + @" A WHERE A.AccountID = SdQuotes.OtherAccID)
                        ,(SELECT  ISNULL(C.Firstname, '') + ' ' + C.Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + @" C WHERE C.ContactID = SdQuotes.BookedByContactID AND C.AccountID = SdQuotes.OtherAccID)
                        ,(SELECT ISNULL(U.Firstname, '') + ' ' + U.Lastname FROM SdUsers U WHERE U.UserID = SdQuotes.UserID)
                        ,FolioNumber
                        ,IsConverted
                        ,(SELECT ISNULL(U.Firstname, '') + ' ' + U.Lastname FROM SdUsers U WHERE U.UserID = SdQuotes.ConvertedByID)
                        ,ConvertedDate
                         , DateCreated, PayByContactID, AgentAccountID
                    FROM SdQuotes";
                // Filter cases: IsConverted true lists active converted quotes and ignores
                // IsActive; IsConverted false with IsActive true lists active unconverted ones;
                // IsConverted false with IsActive false lists every inactive quote, converted or
                // not.
                if (!IsConverted)
                {
                    if (IsActive)
                        query += " WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND IsConverted=" + DatabaseHandler.SQLBoolean(false);
                    else
                        query += " WHERE IsActive=" + DatabaseHandler.SQLBoolean(false);
                }
                else
                    query += " WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND IsConverted=" + DatabaseHandler.SQLBoolean(true);

                // ConfOnly keeps rows with a positive ConfTypeID and AccomOnly the rest; ConfOnly
                // wins when both are set, and with neither both kinds are listed.
                if (ConfOnly)
                    query += " AND ConfTypeID > 0";
                else if (AccomOnly)
                    query += " AND ConfTypeID <= 0";

                // Each branch above opens a WHERE clause, so these AND clauses always attach to
                // it.
                query += " AND IsWaitlist=" + DatabaseHandler.SQLBoolean(IsWaitlist);
                query += " ORDER BY QuoteID ASC";

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    using (DbDataReader dr = oDB.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // The account name is looked up through GarletorAccount for each row
                            // while the reader is still open, rather than taken from the account
                            // subquery in column 10.
                            string AccountName = GarletorAccount.GetName(oDB.SQLGetId(dr, 2));
                            quote = new SdhQuotesList();
                            quote.QuoteID = oDB.SQLGetId(dr, 0);
                            quote.ContactID = oDB.SQLGetId(dr, 1);
                            quote.OtherAccID = oDB.SQLGetId(dr, 2);
                            quote.AccountName = AccountName;
                            quote.DateArrival = oDB.SQLGetDateTime(dr, 4);
                            quote.DateDeparture = oDB.SQLGetDateTime(dr, 5);
                            quote.Remarks = oDB.SQLGetString(dr, 6);
                            quote.IsActive = oDB.SQLGetBoolean(dr, 7);
                            quote.UserID = oDB.SQLGetId(dr, 8);
                            // Column 9 holds the quote contact's title and surname, column 10 the
                            // account name, column 11 the booked-by contact's full name restricted
                            // to that account, and column 12 the quote user's name.
                            quote.Title = oDB.SQLGetString(dr, 9);
                            quote.AccountContactName = oDB.SQLGetString(dr, 10);
                            quote.ContactName = oDB.SQLGetString(dr, 11);
                            quote.CreatedBy = oDB.SQLGetString(dr, 12);
                            quote.Folio = oDB.SQLGetId(dr, 13);
                            quote.IsConverted = oDB.SQLGetBoolean(dr, 14);
                            quote.ConvertedBy = oDB.SQLGetString(dr, 15);
                            quote.ConvertedDate = oDB.SQLGetDateTime(dr, 16);
                            quote.DateCreated = oDB.SQLGetDateTime(dr, 17);
                            resultList.Add(quote);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Quotes", ex);
            }

            return resultList;
        }

        /// <summary>
        /// Deletes this user's active, unconverted quotes whose ContactID is 1 and that were
        /// created before the start of yesterday. Example: run at any time on day 12, the cutoff is
        /// midnight starting day 11, so a quote created at 23:00 on day 10 is deleted and one from
        /// 08:00 on day 11 stays.
        /// </summary>
        private static void deleteUnfinishedWizardQuotes(int pActiveUserID)
        {
            try
            {
                string query = "DELETE FROM SdQuotes WHERE ContactID = 1 AND IsActive = " + DatabaseHandler.SQLBoolean(true) + " AND IsConverted = " + DatabaseHandler.SQLBoolean(false) + " AND UserID = " + pActiveUserID.ToString() + " AND DateCreated < @DateYesterday";

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    oDB.AddParameter("@DateYesterday", DbType.DateTime, DateTime.Today.AddDays(-1).Date, ParameterDirection.Input);
                    oDB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete unfinished wizard Quotes", ex);
            }
        }

        /// <summary>
        /// Reads every product row of the current quote and keeps either the accommodation side or
        /// the non-accommodation side, as judged by SdhProducts.IsNonAccommodation. Needs mQuoteID
        /// set, so load calls it after filling the fields. Returns null instead of an empty list
        /// when nothing is kept, which callers test for.
        /// </summary>
        private List<SdhQuoteProduct> loadProducts(bool pIsAccommodation)
        {

            string query;
            SdhQuoteProduct product = null;
            List<SdhQuoteProduct> result = new List<SdhQuoteProduct>();

            try
            {
                query = "SELECT QuoteProductID,ProductID,Adults,Child1,Child2,Child3,ArrivalDate,DepartureDate,RateNameID,CustomRateNameID,TaxID FROM SdQuoteProducts WHERE QuoteID="
                            + mQuoteID.ToString();

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    using (DbDataReader dr = oDB.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            product = new SdhQuoteProduct();
                            // The row's own key is needed only to fetch its rates; it is not kept
                            // on the product, because saveProducts deletes and reinserts rows
                            // under new keys.
                            int QuoteProductID = oDB.SQLGetId(dr, 0);
                            product.ProductID = oDB.SQLGetId(dr, 1);
                            product.Adults = dr.GetInt16(2);
                            product.Child1 = dr.GetInt16(3);
                            product.Child2 = dr.GetInt16(4);
                            product.Child3 = dr.GetInt16(5);
                            product.ArrivalDate = oDB.SQLGetDateTime(dr, 6);
                            product.DepartureDate = oDB.SQLGetDateTime(dr, 7);
                            product.RateNameID = oDB.SQLGetId(dr, 8);
                            product.CustomRateNameID = oDB.SQLGetId(dr, 9);
                            product.TaxID = oDB.SQLGetId(dr, 10);
                            product.ProductTypeID = SdlCache.getProductTypeID(product.ProductID);
                            // The accommodation pass keeps rows the IsNonAccommodation check
                            // rejects and the other pass keeps the rest, so each row lands in
                            // exactly one of the two lists.
                            if (pIsAccommodation)
                            {
                                product.ReservationRates = ReservationRates.LoadQuoteRates(QuoteProductID);

                                if (!SdhProducts.IsNonAccommodation(product.ProductID))
                                    result.Add(product);
                            }
                            else//This list does not load ReservationRates
                            {
                                if (SdhProducts.IsNonAccommodation(product.ProductID))
                                    result.Add(product);
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load products", ex);
            }

            if (result.Count > 0)
                return result;
            else
                return null;
        }

        /// <summary>
        /// Reloads the quote from the database and rewrites its product lines, so each
        /// accommodation line picks up the tax IDs currently selected for the quote. Loading first
        /// replaces this instance's fields with the stored quote.
        /// </summary>
        public void SaveQuoteProductsTaxID(int pQuoteID)
        {
            try
            {
                this.load(pQuoteID);
                this.saveProducts();
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Rooms TaxID", ex);
            }
        }

        /// <summary>
        /// Replaces the quote's product rows: deletes all of them, then inserts the accommodation
        /// lines with their tax and rates, then the other lines. Every inserted row gets a fresh
        /// QuoteProductID from the sequence, so row keys change on each save. All statements share
        /// one database handle and run in this order.
        /// </summary>
        private void saveProducts()
        {
            int lQuoteProductID = -1;
            string query;

            int taxID = -1;

            try
            {
                // Tax selections are fetched once per save, keyed by QuoteID, before any row is
                // deleted.
                List<SdhTaxes.QuoteTaxModel> taxIDs = SdhTaxes.GetQuoteTaxIDs(this.mQuoteID);

                query = "DELETE FROM SdQuoteProducts WHERE QuoteID=" + mQuoteID.ToString();

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    oDB.ExecuteNonQuery();

                    if (mAccProducts != null)
                    {
                        SdhQuoteProduct prod;

                        for (int i = 0; i < mAccProducts.Count; i++)
                        {
                            prod = mAccProducts[i];
                            lQuoteProductID = SdlSequence.GetNextValue("SdQuoteProducts");

                            // A tax chosen for this product on the quote takes precedence; the
                            // first entry with a matching ProductID and a TaxID other than -1 is
                            // used.
                            if (taxIDs != null)
                            {
                                foreach (SdhTaxes.QuoteTaxModel taxItem in taxIDs)
                                {
                                    if (prod.ProductID == taxItem.ProductID && taxItem.TaxID != -1)
                                    {
                                        taxID = taxItem.TaxID;
                                        break;
                                    }
                                }
                            }
                            // When no selection matched and the quote-level TaxID is -1, the
                            // product's own TaxID is used: prod.TaxID 7 gives 7, and -1 stays -1.
                            if (taxID == -1 && this.TaxID == -1)
                            {
                                if (prod.TaxID != -1 && this.TaxID == -1)
                                {
                                    taxID = prod.TaxID;
                                }
                                else if (prod.TaxID == -1 && this.TaxID != -1)
                                {
                                    taxID = this.TaxID;
                                }
                                else
                                {
                                    taxID = prod.TaxID;
                                }
                            }
                            // The chosen tax is copied to the quote-level TaxID, which the
                            // condition above reads when the next line is processed.
                            this.TaxID = taxID;

                            query = "INSERT INTO SdQuoteProducts (QuoteProductID,QuoteID,ProductID,Adults,Child1,Child2,Child3,ArrivalDate,DepartureDate,RateNameID,CustomRateNameID,TaxID) VALUES ("
                                    + Utils.SQLSetIdStr(lQuoteProductID) + ","
                                    + Utils.SQLSetIdStr(mQuoteID) + ","
                                    + Utils.SQLSetIdStr(prod.ProductID) + ","
                                    + prod.Adults.ToString() + ","
                                    + prod.Child1.ToString() + ","
                                    + prod.Child2.ToString() + ","
                                    + prod.Child3.ToString() + ","
                                    + "@ArrivalDate,"
                                    + "@DepartureDate,"
                                    + Utils.SQLSetIdStr(prod.RateNameID) + ","
                                    + Utils.SQLSetIdStr(prod.CustomRateNameID) + ","
                                    + Utils.SQLSetIdStr(taxID) + ")";
                            oDB.CreateCommand(query, null);
                            oDB.AddParameter("@ArrivalDate", DbType.DateTime, prod.ArrivalDate, ParameterDirection.Input);
                            oDB.AddParameter("@DepartureDate", DbType.DateTime, prod.DepartureDate, ParameterDirection.Input);
                            // Rates are written only when the row insert reported affected rows,
                            // and only for products SdlCache counts as accommodation that carry a
                            // rate list.
                            if (oDB.ExecuteNonQuery() > 0)//And save it's rates if any
                            {
                                if (SdlCache.IsAccommodation(prod.ProductID) && prod.ReservationRates != null)
                                {
                                    List<ReservationRates> toDeleteRates = new List<ReservationRates>();
                                    // Rates outside the stay are removed. For a multi-day stay the
                                    // departure day is excluded: arrival day 10 and departure day
                                    // 13 keep rates for days 10 to 12 and delete a day-13 rate.
                                    // For a same-day stay that single day is kept.
                                    if (prod.ArrivalDate.Date != prod.DepartureDate.Date)
                                        toDeleteRates = prod.ReservationRates.Where(RR => (RR.Date < prod.ArrivalDate.Date || RR.Date >= prod.DepartureDate.Date)).ToList();
                                    else
                                        toDeleteRates = prod.ReservationRates.Where(RR => (RR.Date < prod.ArrivalDate.Date || RR.Date > prod.DepartureDate.Date)).ToList();

                                    // Deletions are collected into a separate list first, so
                                    // removing from prod.ReservationRates here does not disturb
                                    // the enumeration.
                                    foreach (ReservationRates RR in toDeleteRates)
                                    {
                                        RR.Delete();
                                        prod.ReservationRates.Remove(RR);
                                    }

                                    // Surviving rates are re-linked to the new row key, since the
                                    // old row was deleted above, and set to ReservationID -1
                                    // before each is saved.
                                    for (int j = 0; j < prod.ReservationRates.Count; j++)
                                    {
                                        prod.ReservationRates[j].QuoteProductID = lQuoteProductID;
                                        prod.ReservationRates[j].ReservationID = -1;
                                        prod.ReservationRates[j].Save();
                                    }
                                }
                            }
                        }
                    }

                    // Non-accommodation lines are inserted without CustomRateNameID, TaxID or
                    // rates.
                    if (mProducts != null)
                    {

                        {
                            SdhQuoteProduct prod;
                            for (int i = 0; i < mProducts.Count; i++)
                            {
                                prod = mProducts[i];
                                lQuoteProductID = SdlSequence.GetNextValue("SdQuoteProducts");

                                query = "INSERT INTO SdQuoteProducts (QuoteProductID,QuoteID,ProductID,Adults,Child1,Child2,Child3,ArrivalDate,DepartureDate,RateNameID) VALUES ("
                                        + Utils.SQLSetIdStr(lQuoteProductID) + ","
                                        + Utils.SQLSetIdStr(mQuoteID) + ","
                                        + Utils.SQLSetIdStr(prod.ProductID) + ","
                                        + prod.Adults.ToString() + ","
                                        + prod.Child1.ToString() + ","
                                        + prod.Child2.ToString() + ","
                                        + prod.Child3.ToString() + ","
                                        + "@ArrivalDate,"
                                        + "@DepartureDate,"
                                        + Utils.SQLSetIdStr(prod.RateNameID) + ")";
                                oDB.CreateCommand(query, null);
                                oDB.AddParameter("@ArrivalDate", DbType.DateTime, prod.ArrivalDate, ParameterDirection.Input);
                                oDB.AddParameter("@DepartureDate", DbType.DateTime, prod.DepartureDate, ParameterDirection.Input);
                                oDB.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save products", ex);
            }
        }
        /// <summary>
        /// Deletes each listed transaction in order; an exception from one stops the rest, and the
        /// true result only means the loop finished.
        /// </summary>
        public static bool DeleteTransaction(List<int> IDs)
        {
            foreach (int item in IDs)
            {
                DeleteTransaction(item);
            }
            return true;
        }
        /// <summary>
        /// Ignores non-positive IDs. Removing the transaction also removes any rows whose
        /// LevySource_TransactionID points at it.
        /// </summary>
        public static void DeleteTransaction(int pQuoteTransactionID)
        {
            if (pQuoteTransactionID <= 0)
                return;

            try
            {
                string query = "DELETE FROM SdQuoteTransactions WHERE QuoteTransactionID=" + pQuoteTransactionID.ToString()
                    + " OR LevySource_TransactionID=" + pQuoteTransactionID.ToString();

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    oDB.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete transaction", ex);
            }
        }
        /// <summary>
        /// Repoints every transaction of the quote from the old product to the new one and rewrites
        /// their Comments with the new product's description. Returns true whenever no exception
        /// occurs, even when no row matched.
        /// </summary>
        public static bool ChangeQuoteTransID(int pQuoteID, int pOldProductID, int pNewProductID)
        {
            try
            {
                string query;

                string description = SdhProducts.GetProductDescription(pNewProductID);

                query = "UPDATE SdQuoteTransactions SET ProductID=" + pNewProductID.ToString() + ",Comments=" + Utils.SQLString(description, false) + " WHERE QuoteID=" + pQuoteID.ToString() + " AND ProductID=" + pOldProductID.ToString();

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    oDB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete transaction", ex);
            }
            return true;
        }
        /// <summary>
        /// Sets IsActive to pRegister, so true reactivates and false deactivates; pIsWaitlist only
        /// changes the activity log wording. The log entry is written after the update, and the
        /// result is true whenever nothing throws, including when no row matched.
        /// </summary>
        public static bool DeRegisterQuote(int pQuoteID, int pActiveUserID, bool pIsWaitlist, bool pRegister)
        {
            bool result = false;

            try
            {
                string query = @"UPDATE SdQuotes SET IsActive ="
                                + DatabaseHandler.SQLBoolean(pRegister) + " WHERE QuoteID=" + pQuoteID.ToString();

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    oDB.ExecuteNonQuery();
                }
                result = true;
                SdlActivityLog.AddActivity("User " + (pRegister ? "Reactivated " : "Deactivated ") + (pIsWaitlist ? "waitlist" : "quote") + " # " + pQuoteID.ToString(), Enums.ActivityCategory.Reservation, pQuoteID, pActiveUserID);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not Deregister quote", ex);
            }
            return result;
        }
        /// <summary>
        /// Marks a quote as converted: active, converted, folio set to the reservation ID,
        /// converted-by user and the current time. ConvertToReservation calls it after its
        /// reservations and transactions are saved and notes moved.
        /// </summary>
        public static bool UpdateConvertedQuoteToReservation(int pQuoteID, int pResID, int pUserID)
        {
            bool result = false;
            string query;

            DateTime dateConverted = DateTime.Now;
            try
            {
                query = @"UPDATE SdQuotes SET IsActive= " + DatabaseHandler.SQLBoolean(true) +
                                                    ", IsConverted= " + DatabaseHandler.SQLBoolean(true) +
                                                    ", FolioNumber= " + pResID.ToString() +
                                                    ", ConvertedByID= " + pUserID.ToString() +
                                                    ", ConvertedDate=@ConvertedDate WHERE QuoteID= " + pQuoteID.ToString();


                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    oDB.AddParameter("@ConvertedDate", DbType.DateTime, dateConverted, ParameterDirection.Input);
                    oDB.ExecuteNonQuery();
                }
                result = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete transaction", ex);
            }
            return result;
        }
        /// <summary>
        /// Thin wrapper over Delete that always returns true; failures surface as exceptions.
        /// </summary>
        public static bool Deleted(int pQuoteID)
        {
            Delete(pQuoteID);
            return true;
        }
        /// <summary>
        /// Returns false when the quote does not exist as well as when it is not converted.
        /// </summary>
        public static bool checkIsConverted(int pQuoteID)
        {
            bool result = false;

            try
            {
                string query = "SELECT IsConverted FROM SdQuotes WHERE QuoteID=" + pQuoteID.ToString();

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    using (DbDataReader dr = oDB.ExecuteReader())
                    {
                        if (dr.Read())
                            result = oDB.SQLGetBoolean(dr, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete transaction", ex);
            }
            return result;
        }
        /// <summary>
        /// Removes a quote and what hangs off it: notes, transactions, product lines, the quote
        /// row, then any custom rates it pointed to. Non-positive IDs are ignored. All statements
        /// run on one handle in this order, and a failure stops the remaining steps.
        /// </summary>
        public static void Delete(int pQuoteID)
        {
            bool found = false;
            int customRateID = -1;
            int confCustomRateID = -1;
            if (pQuoteID <= 0)
                return;

            string query;
            try
            {
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    query = "DELETE FROM SdNotes WHERE QuoteID=" + pQuoteID.ToString();
                    oDB.CreateCommand(query, null);
                    oDB.ExecuteNonQuery();

                    query = "DELETE FROM SdQuoteTransactions WHERE QuoteID=" + pQuoteID.ToString();
                    oDB.CreateCommand(query, null);
                    oDB.ExecuteNonQuery();

                    query = "DELETE FROM SdQuoteProducts WHERE QuoteID=" + pQuoteID.ToString();
                    oDB.CreateCommand(query, null);
                    oDB.ExecuteNonQuery();

                    // The custom rate IDs must be read before the quote row is deleted, because
                    // that row is their only reference here.
                    query = "SELECT CustomRateID, ConfCustomRateID FROM SdQuotes WHERE QuoteID=" + pQuoteID.ToString();
                    oDB.CreateCommand(query, null);
                    using (DbDataReader dr = oDB.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            customRateID = oDB.SQLGetId(dr, 0);
                            confCustomRateID = oDB.SQLGetId(dr, 1);
                            found = true;
                        }
                    }
                    query = "DELETE FROM SdQuotes WHERE QuoteID=" + pQuoteID.ToString();
                    oDB.CreateCommand(query, null);
                    oDB.ExecuteNonQuery();

                    if (found)
                    {
                        // Both rate kinds live in SdCustomRates; when both IDs are positive one
                        // statement removes both. Example: 12 and 15 give WHERE CustomRateID = 12
                        // OR CustomRateID = 15.
                        if (customRateID > 0)
                        {
                            query = "DELETE FROM SdCustomRates WHERE CustomRateID = " + customRateID.ToString();
                            if (confCustomRateID > 0)
                            {
                                query += " OR CustomRateID = " + confCustomRateID.ToString();
                            }
                            oDB.CreateCommand(query, null);
                            oDB.ExecuteNonQuery();
                        }
                        else if (confCustomRateID > 0)
                        {
                            query = "DELETE FROM SdCustomRates WHERE CustomRateID = " + confCustomRateID.ToString();
                            oDB.CreateCommand(query, null);
                            oDB.ExecuteNonQuery();
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete quote", ex);
            }
        }

        /// <summary>
        /// Returns the quote contact's first and last name joined by a space and trimmed, so a null
        /// first name yields just the last name; an empty string when the quote or contact is not
        /// found or the name is null.
        /// </summary>
        public static string GetGuestDisplayName(int pQuoteID)
        {
            string result = "";
            try
            {
                string query = "SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = (SELECT ContactID FROM SdQuotes WHERE QuoteID = " + pQuoteID.ToString() + ")";
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);
                    using (DbDataReader dr = oDB.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            result = dr.IsDBNull(0) ? "" : dr.GetString(0).Trim();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the guest details", ex);
            }
            return result;
        }

        /// <summary>
        /// Reads the stay dates of the quote line for an accommodation product. The out values
        /// default to the current time, and the result is false for a non-positive quote ID, a
        /// product that is not accommodation, or no matching row; with several matching rows the
        /// first one read is used.
        /// </summary>
        internal static bool GetQuoteReservationDates(int pQuoteID, int pProductID, out DateTime pDateArrive, out DateTime pDateDepart)
        {
            bool result = false;
            string query = string.Empty;
            pDateArrive = DateTime.Now;
            pDateDepart = DateTime.Now;
            if (pQuoteID <= 0) return false;
            if (!SdhProducts.IsAccommodation(pProductID)) return false;

            try
            {
                query = @"SELECT ArrivalDate, DepartureDate FROM SdQuoteProducts WHERE ProductID=" + Utils.SQLSetIdStr(pProductID) + " AND QuoteID=" + Utils.SQLSetIdStr(pQuoteID);

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(query, null);

                    using (DbDataReader dr = oDB.ExecuteReader())
                    {
                        if (dr.HasRows && dr.Read())
                        {
                            pDateArrive = dr.IsDBNull(0) ? DateTime.Now : dr.GetDateTime(0);
                            pDateDepart = dr.IsDBNull(1) ? DateTime.Now : dr.GetDateTime(1);
                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get the quote product dates", ex);
            }

            return result;
        }

        /// <summary>
        /// Lists active, visible accommodation rooms from the cache whose type's 24-hour flag
        /// equals p24HourRooms, using only active accommodation types. Results follow the cache
        /// order of types, then products within each type.
        /// </summary>
        public static List<SdhQuoteAccommRoom> GetQuoteAccommodationRooms(bool p24HourRooms)
        {
            List<SdhQuoteAccommRoom> lQuoteAccommRooms = new List<SdhQuoteAccommRoom>();

            foreach (SdhProductType pt in SdlCache.ProductTypes)
            {
                if (p24HourRooms)
                {
                    if (!pt.Is24Hours) continue;
                }
                else
                {
                    if (pt.Is24Hours) continue;
                }

                if (!(pt.IsActive && pt.IsAccommodation)) continue;

                foreach (SdhProduct product in SdlCache.Products)
                {
                    if (product.IsActive && !product.IsHidden && product.ProductTypeID == pt.ProductTypeID)
                    {
                        lQuoteAccommRooms.Add(new SdhQuoteAccommRoom()
                        {
                            ProductID = product.ProductID,
                            ProductTypeID = product.ProductTypeID,
                            ProductName = product.Name,
                            ProductDescription = product.Description,
                            ProductTypeName = pt.Name,
                            ProductTypeDescription = pt.Description
                        });
                    }
                }
            }

            return lQuoteAccommRooms;
        }

        /// <summary>
        /// Creates reservations from a loaded quote, reusing one SdhReservation object for every
        /// save: first a conference reservation and its conference rooms, then one reservation per
        /// accommodation line, then the quote's transactions are moved and notes transferred. The
        /// quote is marked converted only when some reservation was saved. pQuote needs its product
        /// lists loaded. Returns the ReservationID the shared object holds after the last save.
        /// </summary>
        public static int ConvertToReservation(SdhQuote pQuote, int pActiveUserID, string pActiveTerminalID, bool pChargeMaster = true)
        {
            SdhReservation lMainReservation = new SdhReservation();
            List<SdhReservation> lReservationRooms = new List<SdhReservation>();
            SdhTransactionGenerate lTransGen = new SdhTransactionGenerate(pActiveTerminalID);
            bool lRoomSaved = false;
            bool lContainsConfRoom = false;
            int iPaxCount = 0;
            int lConfResID = -1;

            // Totals heads across all conference lines to size the conference reservation.
            // Example: one line of 10 adults and one of 12 adults and 2 children give 24.
            if (pQuote.AccProducts != null)
            {
                for (int i = 0; i < pQuote.AccProducts.Count; i++)
                {
                    if (SdlCache.IsConference(pQuote.AccProducts[i].ProductID))
                    {
                        lContainsConfRoom = true;
                        //we need to know how many adults and childs there are per quote
                        iPaxCount = iPaxCount + (pQuote.AccProducts[i].Adults + pQuote.AccProducts[i].Child1 + pQuote.AccProducts[i].Child2 + pQuote.AccProducts[i].Child3);
                    }
                }
            }
            //Group/Conference ContactID handler
            if (pQuote.ContactID <= 0 && pQuote.OtherAccID > 0 && pQuote.AccProducts != null && pQuote.AccProducts.Count > 1)
            {
                //Single contact lets us group reservations under a generic contact
                if (!SdlCache.ActiveVenue.SingleGroupContact)
                {
                    // Without a single group contact, a new contact whose last name is the group
                    // name is saved to own the reservations.
                    SdlContact newConfContact = new SdlContact();
                    newConfContact.Lastname = pQuote.GroupName;
                    newConfContact.Save(pActiveUserID);
                    lMainReservation.ContactID = newConfContact.ContactID;
                    lMainReservation.Contacts.Add(newConfContact);
                }
                else
                {
                    // Under the venue's single group contact setting, contact 1 goes on the
                    // reservation.
                    lMainReservation.ContactID = 1;
                    lMainReservation.Contacts.Add(new SdlContact(1));
                }
            }
            else
            {
                // Used when the quote has its own contact, no account, or at most one product
                // line.
                lMainReservation.ContactID = pQuote.ContactID;
                lMainReservation.Contacts.Add(new SdlContact(pQuote.ContactID));
            }

            lMainReservation.BookedByContactID = pQuote.BookedByContactID;
            lMainReservation.PaymentContactID = pQuote.PayByContactID;
            lMainReservation.AgentAsked = true; //since this obj should ask for an agentID and one can only set an agentID to a quote only if 
            //it was asked in the wizard and there was agent details entered.
            lMainReservation.OtherAccID = pQuote.OtherAccID;
            lMainReservation.AgentID = pQuote.AgentAccountID;
            lMainReservation.UserID = pQuote.UserID;
            lMainReservation.ReferalID = pQuote.ReferralID;
            lMainReservation.Remarks = pQuote.Remarks;
            // These quote-level dates are the conference reservation's dates; accommodation and
            // conference room saves replace them per line.
            lMainReservation.DateArrival = pQuote.DateArrival;
            lMainReservation.DateDeparture = pQuote.DateDeparture;

            //Keep the quote contacts to restore them after the conference save
            int lQuoteBookedByID = lMainReservation.BookedByContactID;
            int lQuoteContactID = lMainReservation.ContactID;
            #region Save Conference Reservation
            if (lContainsConfRoom)
            {
                //First save conference sub reservation
                //Conference should be the guest, and if none exists then it should be the contact.
                if (lMainReservation.BookedByContactID <= 0)
                {
                    // The conference reservation goes under the booker when one exists; otherwise
                    // the booker is set to the contact. Both are restored after this block.
                    lMainReservation.BookedByContactID = lMainReservation.ContactID;
                }
                else
                {
                    lMainReservation.ContactID = lMainReservation.BookedByContactID;
                }
                lMainReservation.GroupName = pQuote.GroupName;
                lMainReservation.RateNameID = pQuote.ConfRateNameID;
                // A rate name above 1 excludes a custom rate, matching the rule the quote setters
                // keep; with 1 or less the quote's conference custom rate is carried over.
                lMainReservation.CustomRateID = lMainReservation.RateNameID > 1 ? -1 : pQuote.ConfCustomRateID;
                lMainReservation.IsConference = true;
                lMainReservation.IsConfRoom = false;
                lMainReservation.ProductID = -1;
                lMainReservation.Adults = (short)iPaxCount;
                // Start and end times are the clock parts of the quote's conference date-times in
                // 24-hour HH:mm form, such as 14:30.
                lMainReservation.StartTime = pQuote.ConfArrivalDateTime.ToString("HH:mm");
                lMainReservation.EndTime = pQuote.ConfDepartureDateTime.ToString("HH:mm");
                lMainReservation.ConfResID = -1;
                lMainReservation.ConferenceTypeID = pQuote.ConfTypeID;
                // The same object is saved repeatedly, so ReservationID is reset before each save.
                lMainReservation.ReservationID = -1;
                if (lMainReservation.Save(pActiveUserID))
                {
                    lRoomSaved = true;
                    // The conference ID that Save leaves in ConfResID is captured and given to
                    // every later conference room and accommodation save.
                    lConfResID = lMainReservation.ConfResID;
                    if (pQuote.AccProducts != null)
                    {
                        foreach (SdhQuoteProduct Qp in pQuote.AccProducts)
                        {
                            if (SdlCache.IsConference(Qp.ProductID))
                            {
                                //Then save conf room as res
                                lMainReservation.IsConference = false;
                                lMainReservation.IsConfRoom = true;
                                lMainReservation.ProductID = Qp.ProductID;
                                // A conference room's head count is the sum of its adults and
                                // children, and its times come from the line's own arrival and
                                // departure.
                                lMainReservation.Adults = (short)(Qp.Adults + Qp.Child1 + Qp.Child2 + Qp.Child3);
                                lMainReservation.DateArrival = Qp.ArrivalDate;
                                lMainReservation.DateDeparture = Qp.DepartureDate;
                                lMainReservation.StartTime = Qp.ArrivalDate.ToString("HH:mm");
                                lMainReservation.EndTime = Qp.DepartureDate.ToString("HH:mm");
                                lMainReservation.RateNameID = Qp.RateNameID;
                                lMainReservation.CustomRateID = lMainReservation.RateNameID > 1 ? -1 : Qp.CustomRateNameID;
                                lMainReservation.ConfResID = lConfResID;
                                lMainReservation.ReservationID = -1;
                                if (lMainReservation.Save(pActiveUserID))
                                {
                                    lReservationRooms.Add(lMainReservation);
                                }
                            }
                        }
                    }

                }
                //The values need to be reset to normal for accom.
                lMainReservation.BookedByContactID = lQuoteBookedByID;
                // Restoring the contact pair keeps the booker swap above from reaching the
                // accommodation reservations.
                lMainReservation.ContactID = lQuoteContactID;
            }

            #endregion
            #region Save accommodation Reservation

            //Now save individual rooms, and the accommodation sub reservation

            int lGenericContactSaveFix = lMainReservation.ContactID;//Make a backup in case previous isconf sets contact to -1
            lMainReservation.GroupName = ""; // If a room has been cancelled from a multiple conf booking we get an error Group name with only 1 Product
            // Accommodation uses the quote's main rate name and custom rate, with the same above-1
            // rule as the conference block.
            lMainReservation.RateNameID = pQuote.RateNameID;
            lMainReservation.CustomRateID = lMainReservation.RateNameID > 1 ? -1 : pQuote.CustomRateID;
            // Marks the first accommodation line; later lines get their own contact, and the first
            // may become the group folio.
            bool isFirstRoom = true;

            if (pQuote.AccProducts != null)
            {
                foreach (SdhQuoteProduct Qp in pQuote.AccProducts)
                {
                    if (SdlCache.IsAccommodation(Qp.ProductID))
                    {
                        #region 24 Hour Room Time Adjustments
                        // With 24-hour rooms and the quote's accommodation arrival and departure
                        // on the same calendar day, the line's departure is pushed one day later;
                        // otherwise the line's dates are used as they are. Example: a line from
                        // day 10 09:00 to day 10 09:00 becomes day 10 09:00 to day 11 09:00.
                        if (pQuote.AccomIs24Hours)
                        {
                            //24 arrival and departure must keep time 
                            if (pQuote.AccomArrivalDateTime.Date != pQuote.AccomDepartureDateTime.Date)
                            {
                                lMainReservation.DateArrival = Qp.ArrivalDate;
                                lMainReservation.DateDeparture = Qp.DepartureDate;
                            }
                            else
                            {
                                lMainReservation.DateArrival = Qp.ArrivalDate;
                                lMainReservation.DateDeparture = Qp.DepartureDate.AddDays(1);
                            }
                        }
                        else
                        {
                            lMainReservation.DateArrival = Qp.ArrivalDate;
                            lMainReservation.DateDeparture = Qp.DepartureDate;
                        }
                        #endregion

                        lMainReservation.IsConference = false;
                        lMainReservation.IsConfRoom = false;
                        // Each line after the first gets a freshly saved contact named after the
                        // group, or contact 1 under the single group contact setting, and the
                        // contact list is cleared.
                        if (!isFirstRoom)
                        {
                            //Only for the further products being saved under a group booking
                            lMainReservation.Contacts = null;//Clear the list
                            if (!SdlCache.ActiveVenue.SingleGroupContact)
                            {
                                SdlContact newConfContact = new SdlContact(-1);
                                newConfContact.Lastname = pQuote.GroupName;
                                newConfContact.Save(pActiveUserID);
                                lMainReservation.ContactID = newConfContact.ContactID;
                            }
                            else
                            {
                                lMainReservation.ContactID = 1;
                            }
                        }

                        lMainReservation.ProductID = Qp.ProductID;
                        lMainReservation.Adults = Qp.Adults;
                        lMainReservation.Child1 = Qp.Child1;
                        lMainReservation.Child2 = Qp.Child2;
                        lMainReservation.Child3 = Qp.Child3;
                        // StartTime and EndTime take the 24-hour clock time of the arrival and
                        // departure chosen above.
                        lMainReservation.StartTime = new DateTime(lMainReservation.DateArrival.Date.Year, lMainReservation.DateArrival.Date.Month, lMainReservation.DateArrival.Date.Day, lMainReservation.DateArrival.Hour, lMainReservation.DateArrival.Minute, lMainReservation.DateArrival.Second).ToString("HH:mm");
                        lMainReservation.EndTime = new DateTime(lMainReservation.DateDeparture.Date.Year, lMainReservation.DateDeparture.Date.Month, lMainReservation.DateDeparture.Date.Day, lMainReservation.DateDeparture.Hour, lMainReservation.DateDeparture.Minute, lMainReservation.DateDeparture.Second).ToString("HH:mm");
                        lMainReservation.ConfResID = lConfResID;
                        lMainReservation.ReservationID = -1;
                        lMainReservation.Remarks = pQuote.AccomRemarks;
                        // The line's per-day rates and the converted flag go with each
                        // accommodation reservation.
                        lMainReservation.ReservationRates = Qp.ReservationRates;
                        lMainReservation.IsConverted = true;

                        if (lMainReservation.Save(pActiveUserID))
                        {
                            lReservationRooms.Add(lMainReservation);

                            // After each successful room save, automated reservation
                            // correspondence runs and the reservation's rate total is recalculated
                            // through SdhTransactionGenerate and stored.
                            AutomateWebCorrespondence.DoAutomatedCorrespondence(
                                Enums.AutomatedCorrespondenceType.Reservations,
                                null,
                                lMainReservation,
                                null,
                                false);
                            //Now recalculate and update reservation totals
                            SdhReservation.ChangeRateTotal(
                                lMainReservation.ReservationID,
                                lTransGen.GetReservationRateAmount(lMainReservation)
                                );

                            // When the quote has several lines, the first saved room becomes the
                            // group folio: it gets the group name, or the quote contact's last
                            // name when the group name is blank, and is saved again with itself as
                            // GroupReservationFolio and the charge-master flag.
                            if (isFirstRoom)
                            {
                                //Only if more than one product is being saved under a group booking
                                if (pQuote.AccProducts.Count > 1)
                                {
                                    lMainReservation.GroupName = pQuote.GroupName.Trim() != "" ? pQuote.GroupName.Trim() : new SdlContact(pQuote.ContactID).Lastname;
                                    lMainReservation.GroupReservationFolio = lMainReservation.ReservationID;
                                    lMainReservation.ChargeMaster = pChargeMaster;
                                    lMainReservation.Save(pActiveUserID);
                                }
                            }

                            lRoomSaved = true;

                            //Save the tax settings for the Reservation
                            if (SdhTaxes.QuoteTaxIDsSelected(pQuote.QuoteID, Qp.ProductID))
                            {
                                // Tax choices made on the quote for this product are copied to the
                                // new reservation.
                                List<int> taxivm = SdhTaxes.GetQuoteTaxIDs(pQuote.QuoteID, Qp.ProductID);
                                SdhTaxes.SaveReservationTaxes(lMainReservation.ReservationID, taxivm);
                            }
                        }
                            isFirstRoom = false;
                    }
                }
            }
            #endregion
            #region Quote transactions

            // Transactions, notes and the converted mark are handled only when some reservation
            // was saved.
            if (lRoomSaved)
            {

                int lTempResID = -1;
                List<SdhTransaction> lQuoteTransactions = SdhTransaction.GetQuoteTransactions(pQuote.QuoteID);

                if (lQuoteTransactions != null)
                {
                    for (int i = 0; i < lQuoteTransactions.Count; i++)
                    {
                        // Existing transactions with ExpenseTypeID 2 are deleted and dropped from
                        // the list; the index steps back so the entry that slides into slot i is
                        // not skipped. The block below may add a new one of the same type.
                        if (lQuoteTransactions[i].ExpenseTypeID == 2)
                        {
                            DeleteTransaction(lQuoteTransactions[i].TransactionID);
                            lQuoteTransactions.Remove(lQuoteTransactions[i]);
                            i--;
                        }
                    }
                }

                // A fresh ExpenseTypeID 2 transaction is built when the quote is stored, has an
                // account and a rate name, and the venue has CommAutomate on. A temporary
                // SdhReservation carries the quote's ID, account, departure and rate name (the
                // conference one when positive) to SdhCommission, which fills the values; only a
                // non-zero amount is inserted against the quote and added to the list.
                if (pQuote.QuoteID > 0 && pQuote.OtherAccID > 0 && pQuote.RateNameID > 0 && SdlCache.ActiveVenue.CommAutomate)
                {
                    SdhTransaction lTrans = new SdhTransaction(Enums.TransactionTypes.Income);
                    lTrans.Initialise(Enums.TransactionTypes.Expense);
                    SdhReservation lRes = new SdhReservation();
                    lRes.ReservationID = pQuote.QuoteID;
                    lRes.OtherAccID = pQuote.OtherAccID;
                    lRes.DateDeparture = pQuote.DateDeparture;
                    if (pQuote.ConfRateNameID > 0)
                        lRes.RateNameID = pQuote.ConfRateNameID;
                    else
                        lRes.RateNameID = pQuote.RateNameID;

                    lTrans.AccountID = lRes.OtherAccID;
                    lTrans.TerminalID = SdhCommission.SetCommissionValues(ref lTrans, lRes, lQuoteTransactions);
                    lTrans.ExpenseTypeID = 2;
                    lTrans.DateEffective = pQuote.DateDeparture;
                    if(lTrans.Amount != 0 && lTrans.InsertQuote( DateTime.Now, pQuote.OtherAccID, pQuote.QuoteID, pActiveUserID))
                        lQuoteTransactions.Add(lTrans);
                }


                if (lQuoteTransactions != null)
                {
                    foreach (SdhTransaction item in lQuoteTransactions)
                    {
                        // Each transaction without a levy is reset to TransactionID -1, tied to
                        // the conference reservation ID, and saved through SaveResTran; levy
                        // transactions are skipped in this loop.
                        if (item.LevyID <= 0)
                        {
                            lTempResID = -1;
                            item.TransactionID = -1;
                            item.ConfResID = lConfResID;

                            //if there is an agent, set the account ID, otherwise set the Contact ID.
                            if (lMainReservation.AgentID > 0)
                                item.AccountID = lMainReservation.AgentID;
                            else
                                item.ContactID = lGenericContactSaveFix;

                            //Decide on the reservation ID
                            if (lConfResID > 0)
                                item.ReservationID = lConfResID;
                            else if (lMainReservation.GroupReservationFolio > 0)
                                item.ReservationID = lMainReservation.GroupReservationFolio;
                            else
                                item.ReservationID = lMainReservation.ReservationID;

                            // The saved room whose product matches the transaction supplies
                            // lTempResID; failing that, a package rate points it at the conference
                            // reservation when charges go there, else at the last saved
                            // reservation.
                            if (lTempResID <= 0)
                            {
                                foreach (SdhReservation resvm in lReservationRooms)
                                {
                                    if (resvm.ProductID == item.ProductID)
                                    {
                                        lTempResID = resvm.ReservationID;
                                        break;
                                    }
                                }

                                //2nd check
                                if (lTempResID <= 0)
                                {
                                    if (item.PackageID > 0 && SdlCache.GetRateIsPackage(item.PackageID))
                                        lTempResID = lMainReservation.ConfResID > 0 && lMainReservation.ChargeConference ? lMainReservation.ConfResID : lMainReservation.ReservationID;
                                }
                            }

                            item.TerminalID = pActiveTerminalID;
                            item.SaveResTran(lTempResID, pActiveUserID);
                        }
                    }
                }

                //transfer notes from quote to reservation
                if (lContainsConfRoom)
                {
                    // Notes follow the conference reservation when the quote had conference
                    // products, otherwise the last saved reservation.
                    GarletorNote.TransferNoteFromQuoteToReservation(pQuote.QuoteID, lMainReservation.ConfResID);
                }
                else//No Conference Transfer notes to mainreservation
                {
                    GarletorNote.TransferNoteFromQuoteToReservation(pQuote.QuoteID, lMainReservation.ReservationID);
                }

                // The folio recorded on the quote is the ReservationID the shared object holds
                // after the last save.
                UpdateConvertedQuoteToReservation(pQuote.QuoteID, lMainReservation.ReservationID, pActiveUserID);

                //Activity Log
                if (pQuote.IsWaitlist)
                {
                    // Only the log wording differs between waitlist and quote; both entries are
                    // filed under the reservation ID.
                    SdlActivityLog.AddActivity("User Converted waitlist  # " + pQuote.QuoteID.ToString() + " to reservation # " + lMainReservation.ReservationID.ToString(), Enums.ActivityCategory.Reservation, lMainReservation.ReservationID, pActiveUserID);
                }
                else
                {
                    SdlActivityLog.AddActivity("User Converted quote # " + pQuote.QuoteID.ToString() + " to reservation # " + lMainReservation.ReservationID.ToString(), Enums.ActivityCategory.Reservation, lMainReservation.ReservationID, pActiveUserID);
                }
            }

            #endregion
            return lMainReservation.ReservationID;
        }

        /// <summary>
        /// Display row for quote lists, filled only by LoadQuotesList. Title holds the contact's
        /// title and surname, AccountContactName the account name, ContactName the booked-by
        /// contact's name, CreatedBy the quote user's name, and Folio the reservation the quote was
        /// converted to.
        /// </summary>
        public class SdhQuotesList
        {
            public int QuoteID;
            public string Title;
            public int OtherAccID;
            public string AccountName;
            public string AccountContactName;
            public string ContactName;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public string CreatedBy;
            public DateTime DateCreated;
            public string Remarks;
            public bool IsActive;
            public int UserID;
            public int ContactID;
            public bool IsConverted;
            public int Folio;
            public string ConvertedBy;
            public DateTime ConvertedDate;
        }
        #endregion
    }
}
