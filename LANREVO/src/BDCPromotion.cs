/*
 * Holds one promotion row from the SdlPromotions table and moves it between memory and the
 * database. Load runs a SELECT and reads each row into this instance's own fields. It then adds a
 * shallow MemberwiseClone of the instance per row, so the caller gets one object per row while the
 * calling instance ends up holding the last row read. Save and SaveAll both go through the private
 * save, which inserts when PromotionID is not positive and updates otherwise. List members travel
 * as comma-separated text columns, and Load and save use the same dd:MM:yyyy date format, so
 * excluded and added dates read back as written.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LANREVO
{
    [Serializable]
    public class BDCPromotion
    {
        /// <summary>
        /// Stays -1 until the row is inserted; save treats any value of zero or less as a new
        /// record and replaces it with the id the INSERT returns.
        /// </summary>
        private int mPromotionID;
        private string mBDCPromoNumber;
        private int mVenueID;
        private string mName;
        private string mPromoType;
        private string mChannel;
        private bool mIsNonRefundable;
        private bool mRequireCC;
        private int mMinStayThrough;
        private decimal mDiscount;
        private DateTime mBookableFrom;
        private DateTime mBookableTo;
        /// <summary>
        /// Kept as text; Load replaces an empty value or "-1" with "00", so a loaded promotion
        /// never holds either in BookFromTime or BookToTime.
        /// </summary>
        private string mBookFromTime;
        private string mBookToTime;
        private DateTime mStayFrom;
        private DateTime mStayTo;
        /// <summary>
        /// Each list is joined by save into one comma-separated column and rebuilt by Load;
        /// initiate and Load always allocate fresh lists, so a newly built or loaded object never
        /// has them null.
        /// </summary>
        private List<DateTime> mExcludedDates;
        private List<DateTime> mAddedDates;
        private List<int> mRooms;
        private List<int> mRates;
        /// <summary>
        /// Held as raw strings with no parsing; Load drops repeats and keeps the first occurrence
        /// in column order.
        /// </summary>
        private List<string> mActiveWeekdays;
        private bool mIsActive;
        private string mLastMinuteUnit;
        private int mPromoTypeValue;

        /// <summary>
        /// save normalises values of zero or less to -1 before they are written.
        /// </summary>
        public int ChannelPropertyID { get; set; }

        public int PromotionID
        {
            get { return mPromotionID; }
            set { mPromotionID = value; }
        }
        public string BDCPromoNumber
        {
            get { return mBDCPromoNumber; }
            set { mBDCPromoNumber = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string PromoType
        {
            get { return mPromoType; }
            set { mPromoType = value; }
        }

        public string Channel
        {
            get { return mChannel; }
            set { mChannel = value; }
        }

        public bool IsNonRefundable
        {
            get { return mIsNonRefundable; }
            set { mIsNonRefundable = value; }
        }

        public bool RequireCC
        {
            get { return mRequireCC; }
            set { mRequireCC = value; }
        }

        public int MinStayThrough
        {
            get { return mMinStayThrough; }
            set { mMinStayThrough = value; }
        }

        public decimal Discount
        {
            get { return mDiscount; }
            set { mDiscount = value; }
        }

        public DateTime BookableFrom
        {
            get { return mBookableFrom; }
            set { mBookableFrom = value; }
        }

        public DateTime BookableTo
        {
            get { return mBookableTo; }
            set { mBookableTo = value; }
        }
        public string BookFromTime
        {
            get { return mBookFromTime; }
            set { mBookFromTime = value; }
        }

        public string BookToTime
        {
            get { return mBookToTime; }
            set { mBookToTime = value; }
        }

        public DateTime StayFrom
        {
            get { return mStayFrom; }
            set { mStayFrom = value; }
        }

        public DateTime StayTo
        {
            get { return mStayTo; }
            set { mStayTo = value; }
        }

        public List<DateTime> ExcludedDates
        {
            get { return mExcludedDates; }
            set { mExcludedDates = value; }
        }

        public List<DateTime> AddedDates
        {
            get { return mAddedDates; }
            set { mAddedDates = value; }
        }

        public List<int> Rooms
        {
            get { return mRooms; }
            set { mRooms = value; }
        }

        public List<int> Rates
        {
            get { return mRates; }
            set { mRates = value; }
        }

        public List<string> ActiveWeekdays
        {
            get { return mActiveWeekdays; }
            set { mActiveWeekdays = value; }
        }

        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
          public string LastMinuteUnit
        {
            get { return mLastMinuteUnit; }
            set { mLastMinuteUnit = value; }
        }
        public int PromoTypeValue
        {
            get { return mPromoTypeValue; }
            set { mPromoTypeValue = value; }
        }
        /// <summary>
        /// Reset to false by initiate and for every row Load reads; this class never sets it to
        /// true.
        /// </summary>
        public bool Changed { get; set; }

        /// <summary>
        /// Every new instance starts from the sentinel defaults in initiate, which save relies on:
        /// a PromotionID of -1 means the record has not been inserted yet.
        /// </summary>
        public BDCPromotion()
        {
            initiate();
        }

        /// <summary>
        /// Sets the new-record state: ids at -1, strings empty, dates at DateTime.MinValue, numbers
        /// at zero, empty lists and IsActive true.
        /// </summary>
        private void initiate()
        {
            mPromotionID = -1;
            mBDCPromoNumber = string.Empty;
            mVenueID = -1;
            mName = string.Empty;
            mPromoType = string.Empty;
            mChannel = string.Empty;
            mIsNonRefundable = false;
            mRequireCC = false;
            mMinStayThrough = 0;
            mDiscount = 0;
            mBookableFrom = DateTime.MinValue;
            mBookableTo = DateTime.MinValue;
            mBookFromTime = string.Empty;
            mBookToTime = string.Empty;
            mStayFrom = DateTime.MinValue;
            mStayTo = DateTime.MinValue;
            mExcludedDates = new List<DateTime>();
            mAddedDates = new List<DateTime>();
            mRooms = new List<int>();
            mRates = new List<int>();
            mActiveWeekdays = new List<string>();
            mIsActive = true;
            mLastMinuteUnit = string.Empty;
            mPromoTypeValue = 0;
            Changed = false;
            ChannelPropertyID = -1;
        }

        /// <summary>
        /// This is an instance method that reuses the object's fields as a scratch row. Each record
        /// is read into the fields and then copied with MemberwiseClone. The copy is shallow, but
        /// the lists are reallocated for each row before cloning, so returned records do not share
        /// lists with each other. The last record does share its lists with this instance. pWhere
        /// is appended verbatim after the table hint, so it must carry its own WHERE or ORDER BY
        /// keywords, and the default empty string returns every row. Any failure is logged and
        /// rethrown wrapped, so no partial list is returned.
        /// </summary>
        public List<BDCPromotion> Load(string pWhere = "")
        {
            List<BDCPromotion> lRecords = new List<BDCPromotion>();
            try
            {
                // The column order here fixes the ordinals 0 to 24 read below; adding or moving a
                // column means renumbering every reader call.
                string lCommandText =
                    "SELECT PromotionID,VenueID,Name,PromoType,Channel,IsNonRefundable,RequireCC,MinStayThrough,Discount,BookableFrom,BookableTo,BookFromTime,BookToTime,StayFrom,StayTo,ExcludedDates,AddedDates,IsActive,Rooms,Rates,ActiveWeekdays,BDCPromoNumber,LastMinuteUnit,PromoTypeValue,ChannelPropertyID FROM SdlPromotions WITH (NOLOCK) " + pWhere;

                using (SqlConnection lSQLConnection = SdlDB.newConnection())
                {
                    using (SqlCommand lSQLCommand = new SqlCommand(lCommandText, lSQLConnection))
                    {
                        lSQLConnection.Open();
                        using (SqlDataReader dr = lSQLCommand.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // A fresh weekday list is needed for each row because the previous
                                // clone still references the old one; the other four lists are
                                // reallocated further down for the same reason.
                                mActiveWeekdays = new List<string>();
                                mPromotionID = SdlDB.SQLGetId(dr, 0);
                                mVenueID = SdlDB.SQLGetId(dr, 1);
                                mName = SdlDB.SQLGetString(dr, 2);
                                mPromoType = SdlDB.SQLGetString(dr, 3);
                                mChannel = SdlDB.SQLGetString(dr, 4);
                                // A NULL bit column reads as false rather than throwing.
                                mIsNonRefundable = !dr.IsDBNull(5) && Convert.ToBoolean(dr[5]);
                                mRequireCC = !dr.IsDBNull(6) && Convert.ToBoolean(dr[6]);
                                mMinStayThrough = SdlDB.SQLGetId(dr, 7);
                                mDiscount = SdlDB.SQLGetDecimal(dr, 8);
                                mBookableFrom = SdlDB.SQLGetDateTime(dr[9]);
                                mBookableTo = SdlDB.SQLGetDateTime(dr[10]);
                                // A NULL, empty or "-1" value becomes "00". For example, "-1 "
                                // trims to "-1" and is replaced, while "07" is kept as it is.
                                BookFromTime = SdlDB.SQLGetString(dr, 11);
                                if (string.IsNullOrEmpty(BookFromTime) || BookFromTime.Trim() == "-1")
                                {
                                    BookFromTime = "00";
                                }
                                mBookToTime = SdlDB.SQLGetString(dr, 12);
                                if (string.IsNullOrEmpty(mBookToTime) || mBookToTime.Trim() == "-1")
                                {
                                    mBookToTime = "00";
                                }
                                mStayFrom = SdlDB.SQLGetDateTime(dr[13]);
                                mStayTo = SdlDB.SQLGetDateTime(dr[14]);
                                mExcludedDates = new List<DateTime>();
                                mAddedDates = new List<DateTime>();
                                mRooms = new List<int>();
                                mRates = new List<int>();

                                // The excluded dates column holds day:month:four-digit-year values
                                // separated by commas. Empty pieces from doubled or trailing
                                // commas are skipped. A piece that fails ParseExact is dropped
                                // silently, so one bad entry does not lose the others.
                                string lString = SdlDB.SQLGetString(dr, 15);
                                string[] lList = null;
                                if (!string.IsNullOrEmpty(lString))
                                {
                                    lList = lString.Split(new char[] {','});
                                    if (lList != null && lList.Length > 0)
                                    {
                                        for (int i = 0; i < lList.Length; i++)
                                        {
                                            if (!string.IsNullOrEmpty(lList[i]))
                                            {
                                                try
                                                {
                                                    mExcludedDates.Add(DateTime.ParseExact(lList[i], "dd:MM:yyyy", null));
                                                }
                                                catch
                                                {
                                                        // ignored
                                                }
                                            }
                                        }
                                    }
                                }
                                // Added dates parse the same way; there is no empty-piece check
                                // here, but ParseExact throws on an empty piece and the catch
                                // drops it, which gives the same result.
                                lString = SdlDB.SQLGetString(dr, 16);
                                lList = null;
                                if (!string.IsNullOrEmpty(lString))
                                {
                                    lList = lString.Split(new char[] {','});
                                    if (lList != null && lList.Length > 0)
                                    {
                                        for (int i = 0; i < lList.Length; i++)
                                        {
                                            try
                                            {
                                                mAddedDates.Add(DateTime.ParseExact(lList[i], "dd:MM:yyyy", null));
                                            }
                                            catch
                                            {
                                                    // ignored
                                            }
                                        }
                                    }
                                }
                                // A NULL here reads as false, even though a new instance defaults
                                // IsActive to true.
                                mIsActive = !dr.IsDBNull(17) && Convert.ToBoolean(dr[17]);
                                // Each rooms piece must parse as an int. For example, "3,,x,7"
                                // yields [3, 7]: the empty and non-numeric pieces are skipped,
                                // while order and duplicates are kept.
                                lString = SdlDB.SQLGetString(dr, 18);
                                lList = null;
                                if (!string.IsNullOrEmpty(lString))
                                {
                                    lList = lString.Split(new char[] {','});
                                    if (lList != null && lList.Length > 0)
                                    {
                                        for (int i = 0; i < lList.Length; i++)
                                        {
                                            int lId;
                                            if (!string.IsNullOrEmpty(lList[i]) && int.TryParse(lList[i], out lId))
                                            {
                                                mRooms.Add(lId);
                                            }
                                        }
                                    }
                                }
                                // Rates follow the same rule as rooms, so duplicates survive,
                                // unlike the weekdays below.
                                lString = SdlDB.SQLGetString(dr, 19);
                                lList = null;
                                if (!string.IsNullOrEmpty(lString))
                                {
                                    lList = lString.Split(new char[] {','});
                                    if (lList != null && lList.Length > 0)
                                    {
                                        for (int i = 0; i < lList.Length; i++)
                                        {
                                            int lId;
                                            if (!string.IsNullOrEmpty(lList[i]) && int.TryParse(lList[i], out lId))
                                            {
                                                mRates.Add(lId);
                                            }
                                        }
                                    }
                                }
                                // Weekdays are taken as raw pieces with no trimming or empty
                                // check, and a repeat is skipped. For example, "A,B,A" yields [A,
                                // B], while " A" and "A" count as different entries.
                                lString = SdlDB.SQLGetString(dr, 20);
                                lList = null;
                                if (!string.IsNullOrEmpty(lString))
                                {
                                    lList = lString.Split(new char[] {','});
                                    if (lList != null && lList.Length > 0)
                                    {
                                        for (int i = 0; i < lList.Length; i++)
                                        {
                                            if (!mActiveWeekdays.Contains(lList[i]))
                                            {
                                                mActiveWeekdays.Add(lList[i]);
                                            }
                                        }
                                    }
                                }
                                mBDCPromoNumber = SdlDB.SQLGetString(dr, 21);
                                mLastMinuteUnit = SdlDB.SQLGetString(dr, 22);
                                mPromoTypeValue = SdlDB.SQLGetId(dr, 23);
                                ChannelPropertyID = SdlDB.SQLGetId(dr, 24);
                                // Cleared before cloning so every returned record starts out
                                // unchanged.
                                Changed = false;
                                // MemberwiseClone copies the field values, so scalars and strings
                                // are independent per record, while the list references are the
                                // ones just allocated for this row.
                                lRecords.Add((BDCPromotion)MemberwiseClone());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // mVenueID holds whatever the last row read set, or the instance's own earlier
                // value if no row was read before the failure.
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load promotions", ex);
            }
            return lRecords;
        }

        /// <summary>
        /// Static wrapper over the instance save; it returns the result of that save and lets its
        /// wrapped exceptions propagate.
        /// </summary>
        public static bool Save(BDCPromotion pPromotion)
        {
            return pPromotion.save();
        }

        /// <summary>
        /// Saves the records in list order and stops at the first one whose save returns false, so
        /// later records are not attempted. A null or empty list returns false rather than true,
        /// and an exception from any save propagates at once.
        /// </summary>
        public static bool SaveAll(List<BDCPromotion> pPromotions)
        {
            if (SdlDB.ListIsNullOrEmpty(pPromotions))
            {
                return false;
            }
            foreach (BDCPromotion lRecord in pPromotions)
            {
                if (!lRecord.save())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the column texts from the in-memory lists, then runs either an INSERT that
        /// returns the new key or an UPDATE keyed on PromotionID and VenueID. It returns true only
        /// when the insert yields a positive id or the update touches at least one row. An update
        /// that matches no row therefore returns false without an exception. Database and
        /// conversion errors are logged and rethrown wrapped.
        /// </summary>
        private bool save()
        {
            bool lResult = false;
            // Normalises an unset or zero channel property to -1 before it is bound.
            if (ChannelPropertyID <= 0)
            {
                ChannelPropertyID = -1;
            }
            try
            {
                // Dates are joined in the same dd:MM:yyyy format that Load parses. The comma is
                // added only before the second and later entries, so two dates give "d1,d2" with
                // no trailing comma.
                string lExcluded = string.Empty;
                if (!SdlDB.ListIsNullOrEmpty(ExcludedDates))
                {
                    for (int i = 0; i < ExcludedDates.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(lExcluded))
                        {
                            lExcluded += ",";
                        }
                        lExcluded += ExcludedDates[i].ToString("dd:MM:yyyy");
                    }
                }
                string lAdded = string.Empty;
                if (!SdlDB.ListIsNullOrEmpty(AddedDates))
                {
                    for (int i = 0; i < AddedDates.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(lAdded))
                        {
                            lAdded += ",";
                        }
                        lAdded += AddedDates[i].ToString("dd:MM:yyyy");
                    }
                }
                // Joins with commas and no trailing separator; for example, [3, 7] gives "3,7" and
                // an empty list gives an empty string. mRooms, mRates and mActiveWeekdays must be
                // non-null here, because a null list throws and surfaces as the wrapped save
                // exception.
                string lRooms = string.Join(",", Array.ConvertAll(mRooms.ToArray(), s => s.ToString()));
                string lRates = string.Join(",", Array.ConvertAll(mRates.ToArray(), s => s.ToString()));
                string lWeekdays = string.Join(",", mActiveWeekdays.ToArray());

                string lCommandText = string.Empty;
                // For a new record, the OUTPUT clause returns the identity the database assigned,
                // and ExecuteScalar reads it back below.
                if (mPromotionID <= 0)
                {
                    lCommandText =
                        "INSERT INTO SdlPromotions ( VenueID,Name,PromoType,Channel,IsNonRefundable,RequireCC,MinStayThrough,Discount,BookableFrom,BookableTo,BookFromTime,BookToTime,StayFrom,StayTo,ExcludedDates,AddedDates,IsActive,Rooms,Rates,ActiveWeekdays,BDCPromoNumber,LastMinuteUnit,PromoTypeValue,ChannelPropertyID) OUTPUT inserted.PromotionID VALUES ( @VenueID,@Name,@PromoType,@Channel,@IsNonRefundable,@RequireCC,@MinStayThrough,@Discount,@BookableFrom,@BookableTo,@BookFromTime,@BookToTime,@StayFrom,@StayTo,@ExcludedDates,@AddedDates,@IsActive,@Rooms,@Rates,@ActiveWeekdays,@BDCPromoNumber,@LastMinuteUnit,@PromoTypeValue,@ChannelPropertyID)";
                }
                else
                {
                    // VenueID is part of the match but is never changed, so save cannot move a
                    // record to another venue.
                    lCommandText =
                        "UPDATE SdlPromotions SET  Name=@Name,PromoType=@PromoType,Channel=@Channel,IsNonRefundable=@IsNonRefundable,RequireCC=@RequireCC,MinStayThrough=@MinStayThrough,Discount=@Discount,BookableFrom=@BookableFrom,BookableTo=@BookableTo,BookFromTime=@BookFromTime,BookToTime=@BookToTime,StayFrom=@StayFrom,StayTo=@StayTo,ExcludedDates=@ExcludedDates,AddedDates=@AddedDates,IsActive=@IsActive,Rooms=@Rooms,Rates=@Rates,ActiveWeekdays=@ActiveWeekdays,BDCPromoNumber=@BDCPromoNumber,LastMinuteUnit=@LastMinuteUnit,PromoTypeValue=@PromoTypeValue,ChannelPropertyID=@ChannelPropertyID WHERE PromotionID=@PromotionID AND VenueID=@VenueID";
                }

                using (SqlConnection lSQLConnection = SdlDB.newConnection())
                {
                    using (SqlCommand lSQLCommand = new SqlCommand(lCommandText, lSQLConnection))
                    {
                        // All parameters are bound for both statements; the INSERT text does not
                        // reference @PromotionID.
                        lSQLCommand.Parameters.Add("@PromotionID", System.Data.SqlDbType.Int).Value =
                            SdlDB.SQLSetIdParm(mPromotionID);
                        lSQLCommand.Parameters.Add("@BDCPromoNumber", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(mBDCPromoNumber, true);
                        lSQLCommand.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value =
                            SdlDB.SQLSetIdParm(mVenueID);
                        lSQLCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(mName, true);
                        lSQLCommand.Parameters.Add("@PromoType", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(mPromoType, false);
                        lSQLCommand.Parameters.Add("@Channel", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(mChannel, false);
                        lSQLCommand.Parameters.Add("@IsNonRefundable", System.Data.SqlDbType.Bit).Value =
                            mIsNonRefundable;
                        lSQLCommand.Parameters.Add("@RequireCC", System.Data.SqlDbType.Bit).Value = mRequireCC;
                        lSQLCommand.Parameters.Add("@MinStayThrough", System.Data.SqlDbType.Int).Value =
                            SdlDB.SQLSetIdParm(mMinStayThrough);
                        lSQLCommand.Parameters.Add("@Discount", System.Data.SqlDbType.Decimal).Value = mDiscount;
                        // Only the date part of the bookable and stay bounds is stored, so any
                        // time of day is dropped.
                        lSQLCommand.Parameters.Add("@BookableFrom", System.Data.SqlDbType.DateTime).Value =
                            mBookableFrom.Date;
                        lSQLCommand.Parameters.Add("@BookableTo", System.Data.SqlDbType.DateTime).Value =
                            mBookableTo.Date;
                        lSQLCommand.Parameters.Add("@BookFromTime", System.Data.SqlDbType.VarChar).Value =
                            SdlDB.setStringPar(mBookFromTime, true);
                        lSQLCommand.Parameters.Add("@BookToTime", System.Data.SqlDbType.VarChar).Value =
                            SdlDB.setStringPar(mBookToTime, true);
                        lSQLCommand.Parameters.Add("@StayFrom", System.Data.SqlDbType.DateTime).Value =
                            mStayFrom.Date;
                        lSQLCommand.Parameters.Add("@StayTo", System.Data.SqlDbType.DateTime).Value =
                            StayTo.Date;
                        lSQLCommand.Parameters.Add("@IsActive", System.Data.SqlDbType.Bit).Value = mIsActive;
                        lSQLCommand.Parameters.Add("@ExcludedDates", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(lExcluded, true);
                        lSQLCommand.Parameters.Add("@AddedDates", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(lAdded, true);
                        lSQLCommand.Parameters.Add("@Rooms", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(lRooms, true);
                        lSQLCommand.Parameters.Add("@Rates", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(lRates, true);
                        lSQLCommand.Parameters.Add("@ActiveWeekdays", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(lWeekdays, true);
                        lSQLCommand.Parameters.Add("@LastMinuteUnit", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.setStringPar(mLastMinuteUnit, true);
                        lSQLCommand.Parameters.Add("@PromoTypeValue", System.Data.SqlDbType.NVarChar).Value =
                            SdlDB.SQLSetIdParm(mPromoTypeValue);
                        lSQLCommand.Parameters.Add("@ChannelPropertyID", System.Data.SqlDbType.Int).Value =
                            SdlDB.SQLSetIdParm(ChannelPropertyID);
                        lSQLConnection.Open();
                        // Storing the new key means a later save of the same object runs the
                        // UPDATE branch instead of inserting again.
                        if (mPromotionID <= 0)
                        {
                            mPromotionID = (int)lSQLCommand.ExecuteScalar();
                            lResult = mPromotionID > 0;
                        }
                        else
                        {
                            // This is the count of rows affected; zero means no row matched both
                            // PromotionID and VenueID.
                            lResult = lSQLCommand.ExecuteNonQuery() > 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not save promotion", ex);
            }
            return lResult;
        }
    }
}
