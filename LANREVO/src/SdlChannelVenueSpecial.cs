/*
 * Stores specials that apply either to a whole channel or to a venue, and moves them between
 * instances and the SdChannelVenueSpecials table. A row belongs to a channel when its VenueID is
 * NULL and to a venue when its ChannelID is NULL. The date-range readers try the channel first and
 * fall back to the venue only when the channel has no overlapping rows, while loadAll prefers the
 * venue. Each reader counts matching rows with SdlDB.countRows on one shared connection before
 * opening it for the SELECT. SaveAll replaces a channel's or venue's rows inside one transaction
 * and renders each description through getDescription before inserting it, which also rewrites the
 * Description of the instance passed in.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using LanteLio;

namespace LANREVO
{
    /// <summary>
    ///Represents a ChannelVenueSpecial and handles all database functionality aswell as instances for this class
    /// </summary>
    [Serializable]
    public class SdlChannelVenueSpecial
    {
        #region 'Attributes'
        /// <summary>
        /// -1 marks the ID as not set. SaveAll never writes this column, so only the readers fill
        /// it, through SdlDB.SQLGetId.
        /// </summary>
        private int mChannelVenueSpecialID = -1;
        /// <summary>
        /// Filled from the ChannelID column. A row whose VenueID is NULL belongs to this channel,
        /// and SaveAll writes the value through SdlDB.SQLSetIdParm.
        /// </summary>
        private int mChannelID = -1;
        private int mSpecialID = -1;
        private int mVenueID = -1;
        /// <summary>
        /// Value1 to Value5 are typed object because the readers take whatever the column holds via
        /// GetValue and SaveAll writes them as SqlDbType.Variant. A NULL column becomes an empty
        /// string, which getDescription treats as no value, leaving the matching placeholder in
        /// place.
        /// </summary>
        private object mValue1 = "";
        private object mValue2 = "";
        private object mValue3 = "";
        private object mValue4 = "";
        private object mValue5 = "";
        private int mProductID = -1;
        /// <summary>
        /// Stored in the RoomTypeIDs column as a comma-joined list: for example, 3 and 7 are saved
        /// as "3,7" and parsed back into [3, 7]. An empty list is saved as an empty string.
        /// </summary>
        private List<int> mRoomTypeIDs = new List<int>();
        private string mVoucher = "";
        private string mDescription = "";
        /// <summary>
        /// By default the range spans from today's midnight to tomorrow's midnight, as both the
        /// field initialisers and initNew set it.
        /// </summary>
        private DateTime mStartDate = DateTime.Today;
        private DateTime mEndDate = DateTime.Today.AddDays(1);
        /// <summary>
        /// During SaveAll this is passed with VenueID to SdhRateNames.GetRateName, and the result
        /// fills the {Rate} placeholder of the description.
        /// </summary>
        private int mRateNameID = -1;
        #endregion

        #region 'Public Properties'

        public int ChannelVenueSpecialID
        {
            get { return mChannelVenueSpecialID; }
            set { mChannelVenueSpecialID = value; }
        }
        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }
        public int SpecialID
        {
            get { return mSpecialID; }
            set { mSpecialID = value; }
        }
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        public object Value1
        {
            get { return mValue1; }
            set { mValue1 = value; }
        }
        public object Value2
        {
            get { return mValue2; }
            set { mValue2 = value; }
        }
        public object Value3
        {
            get { return mValue3; }
            set { mValue3 = value; }
        }
        public object Value4
        {
            get { return mValue4; }
            set { mValue4 = value; }
        }
        public object Value5
        {
            get { return mValue5; }
            set { mValue5 = value; }
        }
        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }
        public List<int> RoomTypeIDs
        {
            get { return mRoomTypeIDs; }
            set { mRoomTypeIDs = value; }
        }
        public string Voucher
        {
            get { return mVoucher; }
            set { mVoucher = value; }
        }
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        public DateTime StartDate
        {
            get { return mStartDate; }
            set { mStartDate = value; }
        }
        public DateTime EndDate
        {
            get { return mEndDate; }
            set { mEndDate = value; }
        }
        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }
        /// <summary>
        /// An auto-property whose default would be 0; initNew sets it to -1 so it matches the other
        /// unset IDs.
        /// </summary>
        public int PMSProductID { get; set; }
        #endregion

        #region 'Methods'

        /// <summary>
        /// Calls initNew, which repeats the field initialisers and is the only place PMSProductID
        /// gets its -1 default.
        /// </summary>
        public SdlChannelVenueSpecial()
        {
            initNew();
        }

        private void initNew()
        {
            mChannelVenueSpecialID = -1;
            mChannelID = -1;
            mSpecialID = -1;
            mVenueID = -1;
            mValue1 = "";
            mValue2 = "";
            mValue3 = "";
            mValue4 = "";
            mValue5 = "";
            mProductID = -1;
            mRoomTypeIDs = new List<int>();
            mVoucher = "";
            mDescription = "";
            mStartDate = DateTime.Today;
            mEndDate = DateTime.Today.AddDays(1);
            mRateNameID = -1;
            PMSProductID = -1;
        }

        /// <summary>
        /// Returns the non-empty voucher codes of every special that overlaps pStartDate to
        /// pEndDate, using the channel's own specials when any overlap and otherwise the venue's.
        /// The test StartDate&lt;=end AND EndDate&gt;=start means a range of days 10 to 12 matches
        /// a special from day 11 to day 20 (11&lt;=12, 20&gt;=10) but not one ending on day 9.
        /// Returns null when neither ID is positive and an empty list when no rows match; a
        /// database error is logged against pVenueID and rethrown wrapped.
        /// </summary>
        public static List<string> GetVoucherCodes(int pChannelID, int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            if (pChannelID <= 0 && pVenueID <= 0)
            {
                return null;
            }
            // _IsChannel starts true and only flips when the venue fallback runs, so the SELECT
            // below targets the same owner the count found rows for.
            bool _IsChannel = true;
            int _Count = 0;
            string _SQLQuery;
            SqlDataReader _Cursor;
            SqlConnection ConnectionObject = SdlDB.newConnection();
            List<string> _Return = new List<string>();

            try
            {
                if (pChannelID > 0)
                {
                    // The end date comes before the start date here, matching the SELECT below,
                    // where @Date1 is bound to the end and @Date2 to the start.
                    _Count = SdlDB.countRows("SdChannelVenueSpecials", pEndDate, pStartDate, "WHERE StartDate<=@Date1 AND EndDate>=@Date2 AND VenueID IS NULL AND ChannelID=" + pChannelID.ToString(), "@Date1", "@Date2", ConnectionObject);
                }
                // The venue is only tried when the channel lookup was skipped or found nothing, so
                // a positive channel with overlapping rows makes pVenueID irrelevant. If the
                // channel found nothing and pVenueID is not positive, _Count stays 0 and an empty
                // list is returned.
                if (_Count <= 0 && pVenueID > 0)
                {
                    _IsChannel = false;
                    _Count = SdlDB.countRows("SdChannelVenueSpecials", pEndDate, pStartDate, "WHERE StartDate<=@Date1 AND EndDate>=@Date2 AND ChannelID IS NULL AND VenueID=" + pVenueID.ToString(), "@Date1", "@Date2", ConnectionObject);
                }


                // ConnectionObject is opened below only after the counts are done and only when
                // some row matched.
                if (_Count > 0)
                {
                    _SQLQuery = "SELECT Voucher FROM SdChannelVenueSpecials WHERE StartDate<=@Date1 AND EndDate>=@Date2";
                    if (_IsChannel)
                    {
                        _SQLQuery += " AND VenueID IS NULL AND ChannelID=" + pChannelID.ToString();
                    }
                    else
                    {
                        _SQLQuery += " AND ChannelID IS NULL AND VenueID=" + pVenueID.ToString();
                    }

                    ConnectionObject.Open();
                    SqlCommand _Command = new SqlCommand(_SQLQuery, ConnectionObject);
                    // .Date drops the time of day, so each bound is the midnight that starts the
                    // given day.
                    _Command.Parameters.Add("@Date1", SqlDbType.DateTime).Value = pEndDate.Date;
                    _Command.Parameters.Add("@Date2", SqlDbType.DateTime).Value = pStartDate.Date;

                    _Cursor = _Command.ExecuteReader();

                    while (_Cursor.Read())
                    {
                        // NULL vouchers become empty and, like empty strings, are skipped.
                        // Duplicate codes from different rows are all kept.
                        string _Code = ((_Cursor.IsDBNull(0)) ? "" : _Cursor.GetString(0));

                        if (!String.IsNullOrEmpty(_Code))
                        {
                            _Return.Add(_Code);
                        }
                    }

                    _Cursor.Close();
                    ConnectionObject.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is logged with pVenueID even when the lookup was by channel.
                ConnectionObject.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Special", ex);
            }

            return _Return;
        }

        /// <summary>
        /// Finds one special covering the single day pDate, channel first and then venue, using the
        /// same overlap test as GetVoucherCodes with a one-day range. Returns null only when
        /// neither ID is positive. When nothing matches, it returns a fresh default instance whose
        /// ChannelVenueSpecialID is -1, so callers must check that ID rather than null. With
        /// several matching rows only the first row the reader yields is used, and the query sets
        /// no order.
        /// </summary>
        public static SdlChannelVenueSpecial Search(int pChannelID, int pVenueID, DateTime pDate)
        {
            if (pChannelID <= 0 && pVenueID <= 0)
            {
                return null;
            }
            bool _IsChannel = true;
            int _Count = 0;
            string _SQLQuery;
            SqlDataReader _Cursor;
            SqlConnection ConnectionObject = SdlDB.newConnection();
            // Created before the query so the no-match path returns this default instance.
            SdlChannelVenueSpecial _Return = new SdlChannelVenueSpecial();

            try
            {
                if (pChannelID > 0)
                {
                    // pDate is passed for both bounds, so the count tests StartDate<=pDate AND
                    // EndDate>=pDate, the same single-day test the SELECT applies with @Date.
                    _Count = SdlDB.countRows("SdChannelVenueSpecials", pDate, pDate, "WHERE StartDate<=@Date1 AND EndDate>=@Date2 AND VenueID IS NULL AND ChannelID=" + pChannelID.ToString(), "@Date1", "@Date2", ConnectionObject);
                }
                if (_Count <= 0 && pVenueID > 0)
                {
                    _IsChannel = false;
                    _Count = SdlDB.countRows("SdChannelVenueSpecials", pDate, pDate, "WHERE StartDate<=@Date1 AND EndDate>=@Date2 AND ChannelID IS NULL AND VenueID=" + pVenueID.ToString(), "@Date1", "@Date2", ConnectionObject);
                }


                if (_Count > 0)
                {
                    _SQLQuery = "SELECT ChannelVenueSpecialID,ChannelID,SpecialID,VenueID,Value1,Value2,Value3,Value4,Value5,ProductID,RoomTypeIDs,Description,StartDate,EndDate,Voucher,RateNameID,PMSProductID FROM SdChannelVenueSpecials WHERE StartDate<=@Date AND EndDate>=@Date";
                    if (_IsChannel)
                    {
                        _SQLQuery += " AND VenueID IS NULL AND ChannelID=" + pChannelID.ToString();
                    }
                    else
                    {
                        _SQLQuery += " AND ChannelID IS NULL AND VenueID=" + pVenueID.ToString();
                    }

                    ConnectionObject.Open();
                    SqlCommand _Command = new SqlCommand(_SQLQuery, ConnectionObject);
                    _Command.Parameters.Add("@Date", SqlDbType.DateTime).Value = pDate.Date;

                    _Cursor = _Command.ExecuteReader();

                    // An if rather than a while: at most one row is mapped.
                    if (_Cursor.Read())
                    {
                        _Return.ChannelVenueSpecialID = SdlDB.SQLGetId(_Cursor, 0);
                        _Return.ChannelID = SdlDB.SQLGetId(_Cursor, 1);
                        _Return.SpecialID = SdlDB.SQLGetId(_Cursor, 2);
                        _Return.VenueID = SdlDB.SQLGetId(_Cursor, 3);
                        // GetValue keeps the column's own type, so a value may come back as a
                        // number or a string. NULL becomes an empty string, matching the defaults.
                        _Return.Value1 = ((_Cursor.IsDBNull(4)) ? "" : _Cursor.GetValue(4));
                        _Return.Value2 = ((_Cursor.IsDBNull(5)) ? "" : _Cursor.GetValue(5));
                        _Return.Value3 = ((_Cursor.IsDBNull(6)) ? "" : _Cursor.GetValue(6));
                        _Return.Value4 = ((_Cursor.IsDBNull(7)) ? "" : _Cursor.GetValue(7));
                        _Return.Value5 = ((_Cursor.IsDBNull(8)) ? "" : _Cursor.GetValue(8));
                        _Return.ProductID = SdlDB.SQLGetId(_Cursor, 9);

                        string _RoomTypeIDs = SdlDB.SQLGetString(_Cursor, 10);
                        if (!String.IsNullOrEmpty(_RoomTypeIDs))
                        {
                            // The column holds comma-separated integers, such as "3,7" giving [3,
                            // 7]. Any part int.Parse rejects, such as the empty part after a
                            // trailing comma, throws and surfaces as the wrapped "Could not load
                            // Special" exception.
                            List<int> IDs = new List<int>(Array.ConvertAll(_RoomTypeIDs.Split(','), (s) => int.Parse(s)));
                            _Return.RoomTypeIDs = IDs;
                        }
                        else
                        {
                            _Return.RoomTypeIDs = new List<int>();
                        }
                        _Return.Description = SdlDB.SQLGetString(_Cursor, 11);
                        // StartDate and EndDate are read without a NULL check, so a NULL in either
                        // column throws and is wrapped like other read errors.
                        _Return.StartDate = _Cursor.GetDateTime(12);
                        _Return.EndDate = _Cursor.GetDateTime(13);
                        _Return.Voucher = ((_Cursor.IsDBNull(14)) ? "" : _Cursor.GetString(14));
                        _Return.RateNameID = SdlDB.SQLGetId(_Cursor, 15);
                        _Return.PMSProductID = SdlDB.SQLGetId(_Cursor, 16);
                    }

                    _Cursor.Close();
                    ConnectionObject.Close();
                }
            }
            catch (Exception ex)
            {
                ConnectionObject.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Special", ex);
            }

            return _Return;
        }//end search

        /// <summary>
        /// Uses the same channel-then-venue selection and overlap test as GetVoucherCodes, but maps
        /// every matching row into a full instance. Returns null when neither ID is positive and an
        /// empty list when none match, with rows in whatever order the database returns them.
        /// </summary>
        public static List<SdlChannelVenueSpecial> GetListOfSpecials(int pChannelID, int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            if (pChannelID <= 0 && pVenueID <= 0)
            {
                return null;
            }
            bool _IsChannel = true;
            int _Count = 0;
            string _SQLQuery;
            SqlDataReader _Cursor;
            SqlConnection ConnectionObject = SdlDB.newConnection();
            List<SdlChannelVenueSpecial> _Return = new List<SdlChannelVenueSpecial>();

            try
            {
                if (pChannelID > 0)
                {
                    _Count = SdlDB.countRows("SdChannelVenueSpecials", pEndDate, pStartDate, "WHERE StartDate<=@Date1 AND EndDate>=@Date2 AND VenueID IS NULL AND ChannelID=" + pChannelID.ToString(), "@Date1", "@Date2", ConnectionObject);
                }
                if (_Count <= 0 && pVenueID > 0)
                {
                    _IsChannel = false;
                    _Count = SdlDB.countRows("SdChannelVenueSpecials", pEndDate, pStartDate, "WHERE StartDate<=@Date1 AND EndDate>=@Date2 AND ChannelID IS NULL AND VenueID=" + pVenueID.ToString(), "@Date1", "@Date2", ConnectionObject);
                }


                if (_Count > 0)
                {
                    _SQLQuery = "SELECT ChannelVenueSpecialID,ChannelID,SpecialID,VenueID,Value1,Value2,Value3,Value4,Value5,ProductID,RoomTypeIDs,Description,StartDate,EndDate,Voucher,RateNameID,PMSProductID FROM SdChannelVenueSpecials WHERE StartDate<=@Date1 AND EndDate>=@Date2";
                    if (_IsChannel)
                    {
                        _SQLQuery += " AND VenueID IS NULL AND ChannelID=" + pChannelID.ToString();
                    }
                    else
                    {
                        _SQLQuery += " AND ChannelID IS NULL AND VenueID=" + pVenueID.ToString();
                    }

                    ConnectionObject.Open();
                    SqlCommand _Command = new SqlCommand(_SQLQuery, ConnectionObject);
                    _Command.Parameters.Add("@Date1", SqlDbType.DateTime).Value = pEndDate.Date;
                    _Command.Parameters.Add("@Date2", SqlDbType.DateTime).Value = pStartDate.Date;

                    _Cursor = _Command.ExecuteReader();

                    while (_Cursor.Read())
                    {
                        // A fresh instance per row, so entries never share a RoomTypeIDs list.
                        SdlChannelVenueSpecial _PotentialReturn = new SdlChannelVenueSpecial();

                        _PotentialReturn.ChannelVenueSpecialID = SdlDB.SQLGetId(_Cursor, 0);
                        _PotentialReturn.ChannelID = SdlDB.SQLGetId(_Cursor, 1);
                        _PotentialReturn.SpecialID = SdlDB.SQLGetId(_Cursor, 2);
                        _PotentialReturn.VenueID = SdlDB.SQLGetId(_Cursor, 3);
                        _PotentialReturn.Value1 = ((_Cursor.IsDBNull(4)) ? "" : _Cursor.GetValue(4));
                        _PotentialReturn.Value2 = ((_Cursor.IsDBNull(5)) ? "" : _Cursor.GetValue(5));
                        _PotentialReturn.Value3 = ((_Cursor.IsDBNull(6)) ? "" : _Cursor.GetValue(6));
                        _PotentialReturn.Value4 = ((_Cursor.IsDBNull(7)) ? "" : _Cursor.GetValue(7));
                        _PotentialReturn.Value5 = ((_Cursor.IsDBNull(8)) ? "" : _Cursor.GetValue(8));
                        _PotentialReturn.ProductID = SdlDB.SQLGetId(_Cursor, 9);

                        // Parsed the same way as in Search; an empty column gives an empty list.
                        string _RoomTypeIDs = SdlDB.SQLGetString(_Cursor, 10);
                        if (!String.IsNullOrEmpty(_RoomTypeIDs))
                        {
                            List<int> IDs = new List<int>(Array.ConvertAll(_RoomTypeIDs.Split(','), (s) => int.Parse(s)));
                            _PotentialReturn.RoomTypeIDs = IDs;
                        }
                        else
                        {
                            _PotentialReturn.RoomTypeIDs = new List<int>();
                        }

                        _PotentialReturn.Description = SdlDB.SQLGetString(_Cursor, 11);
                        _PotentialReturn.StartDate = _Cursor.GetDateTime(12);
                        _PotentialReturn.EndDate = _Cursor.GetDateTime(13);
                        _PotentialReturn.Voucher = ((_Cursor.IsDBNull(14)) ? "" : _Cursor.GetString(14));
                        _PotentialReturn.RateNameID = SdlDB.SQLGetId(_Cursor, 15);
                        _PotentialReturn.PMSProductID = SdlDB.SQLGetId(_Cursor, 16);

                        _Return.Add(_PotentialReturn);
                    }

                    _Cursor.Close();
                    ConnectionObject.Close();
                }
            }
            catch (Exception ex)
            {
                ConnectionObject.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Special", ex);
            }

            return _Return;
        }

        /// <summary>
        /// Loads every special owned by the venue, meaning rows whose ChannelID is NULL, regardless
        /// of dates.
        /// </summary>
        public static SdlChannelVenueSpecial[] LoadVenueSpecials(int pVenueID)
        {
            return loadAll(-1, pVenueID);
        }
        /// <summary>
        /// Loads every special owned by the channel, meaning rows whose VenueID is NULL, regardless
        /// of dates.
        /// </summary>
        public static SdlChannelVenueSpecial[] LoadChannelSpecials(int pChannelID)
        {
            return loadAll(pChannelID, -1);
        }

        /// <summary>
        /// Counts the owner's rows, sizes the array to that count, then fills it from a SELECT with
        /// no date filter. Returns null, never an empty array, when neither ID is positive or the
        /// owner has no rows. When both IDs are positive the venue wins, unlike the date-range
        /// readers, which try the channel first.
        /// </summary>
        private static SdlChannelVenueSpecial[] loadAll(int pChannelID, int pVenueID)
        {
            if (pChannelID <= 0 && pVenueID <= 0)
            {
                return null;
            }
            #region 'Local Attributes'
            int _LoopCount = 0;
            int _RowCount = 0;
            SdlChannelVenueSpecial[] _Return = null;
            SqlDataReader _Cursor;
            SqlConnection ConnectionObject = SdlDB.newConnection();
            #endregion

            try
            {
                //Get Row Count
                if (pVenueID > 0)
                {
                    _RowCount = SdlDB.countRows("SdChannelVenueSpecials", "WHERE ChannelID IS NULL AND VenueID=" + pVenueID.ToString(), ConnectionObject);

                }
                else if (pChannelID > 0)
                {
                    _RowCount = SdlDB.countRows("SdChannelVenueSpecials", "WHERE VenueID IS NULL AND ChannelID=" + pChannelID.ToString(), ConnectionObject);
                }

                if (_RowCount > 0)
                {
                    // The array is fixed at the counted size. If fewer rows are read than were
                    // counted, the remaining slots stay null.
                    _Return = new SdlChannelVenueSpecial[_RowCount];

                    string _SQLQuery = "SELECT ChannelVenueSpecialID,ChannelID,SpecialID,VenueID,Value1,Value2,Value3,Value4,Value5,ProductID,RoomTypeIDs,Description,StartDate,EndDate,Voucher,RateNameID,PMSProductID FROM SdChannelVenueSpecials";
                    if (pVenueID > 0)
                    {
                        _SQLQuery += " WHERE ChannelID IS NULL AND VenueID=" + pVenueID.ToString();
                    }
                    else if (pChannelID > 0)
                    {
                        _SQLQuery += " WHERE VenueID IS NULL AND ChannelID=" + pChannelID.ToString();
                    }
                    ConnectionObject.Open();
                    SqlCommand _Command = new SqlCommand(_SQLQuery, ConnectionObject);

                    _Cursor = _Command.ExecuteReader();
                    _LoopCount = 0;

                    while (_Cursor.Read())
                    {
                        // Stops at the counted size so the fixed array is not indexed past its end
                        // when the SELECT yields more rows than were counted.
                        if (_LoopCount >= _RowCount) { break; }
                        else
                        {
                            _Return[_LoopCount] = new SdlChannelVenueSpecial();
                            _Return[_LoopCount].ChannelVenueSpecialID = SdlDB.SQLGetId(_Cursor, 0);
                            _Return[_LoopCount].ChannelID = SdlDB.SQLGetId(_Cursor, 1);
                            _Return[_LoopCount].SpecialID = SdlDB.SQLGetId(_Cursor, 2);
                            _Return[_LoopCount].VenueID = SdlDB.SQLGetId(_Cursor, 3);
                            _Return[_LoopCount].Value1 = ((_Cursor.IsDBNull(4)) ? "" : _Cursor.GetValue(4));
                            _Return[_LoopCount].Value2 = ((_Cursor.IsDBNull(5)) ? "" : _Cursor.GetValue(5));
                            _Return[_LoopCount].Value3 = ((_Cursor.IsDBNull(6)) ? "" : _Cursor.GetValue(6));
                            _Return[_LoopCount].Value4 = ((_Cursor.IsDBNull(7)) ? "" : _Cursor.GetValue(7));
                            _Return[_LoopCount].Value5 = ((_Cursor.IsDBNull(8)) ? "" : _Cursor.GetValue(8));
                            _Return[_LoopCount].ProductID = SdlDB.SQLGetId(_Cursor, 9);

                            string _RoomTypeIDs = SdlDB.SQLGetString(_Cursor, 10);
                            if (!String.IsNullOrEmpty(_RoomTypeIDs))
                            {
                                List<int> IDs = new List<int>(Array.ConvertAll(_RoomTypeIDs.Split(','), (s) => int.Parse(s)));
                                _Return[_LoopCount].RoomTypeIDs = IDs;
                            }
                            else
                            {
                                _Return[_LoopCount].RoomTypeIDs = new List<int>();
                            }
                            _Return[_LoopCount].Description = SdlDB.SQLGetString(_Cursor, 11);
                            _Return[_LoopCount].StartDate = _Cursor.GetDateTime(12);
                            _Return[_LoopCount].EndDate = _Cursor.GetDateTime(13);
                            _Return[_LoopCount].Voucher = ((_Cursor.IsDBNull(14)) ? "" : _Cursor.GetString(14));
                            _Return[_LoopCount].RateNameID = SdlDB.SQLGetId(_Cursor, 15);
                            _Return[_LoopCount].PMSProductID = SdlDB.SQLGetId(_Cursor, 16);


                            _LoopCount += 1;
                        }
                    }
                    _Cursor.Close();
                    ConnectionObject.Close();
                }

                //return array
            }
            catch (Exception ex)
            {
                ConnectionObject.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception(("Could not load Specials"), ex);
            }

            return _Return;
        }//end loadAll

        /// <summary>
        /// Replaces the stored specials of one owner. It deletes every row with the given ChannelID
        /// (or VenueID, when pChannelID is not positive), then inserts each item of
        /// pChannelVenueSpecials, all in one transaction, so a failure also rolls back the delete.
        /// A null array just clears the owner's rows. The channel argument wins when both are
        /// positive, and the delete matches the ID column alone, without the IS NULL test the
        /// loaders apply to the other column.
        /// </summary>
        public static void SaveAll(int pChannelID, int pVenueID, SdlChannelVenueSpecial[] pChannelVenueSpecials)
        {
            #region 'Local Attributes'
            String _SQLQuery = "";
            SqlConnection ConnectionObject = SdlDB.newConnection();
            SqlTransaction Transaction = null;
            #endregion

            try
            {
                ConnectionObject.Open();
                // Every command below is bound to this transaction. Committing only after the last
                // insert keeps the old rows if any insert fails.
                Transaction = ConnectionObject.BeginTransaction();

                //delete the existing specials of the channel or venue first
                if (pChannelID > 0)
                {
                    _SQLQuery = "DELETE FROM SdChannelVenueSpecials WHERE ChannelID=" + pChannelID.ToString();
                }
                else if (pVenueID > 0)
                {
                    _SQLQuery = "DELETE FROM SdChannelVenueSpecials WHERE VenueID=" + pVenueID.ToString();
                }
                SqlCommand Command = new SqlCommand(_SQLQuery, ConnectionObject, Transaction);
                Command.ExecuteNonQuery();

                if (pChannelVenueSpecials != null)
                {
                    for (int i = 0; i < pChannelVenueSpecials.Length; i++)
                    {
                        // ChannelVenueSpecialID is not in the column list, so the stored ID never
                        // comes from the item.
                        _SQLQuery = "INSERT INTO SdChannelVenueSpecials (ChannelID,SpecialID,VenueID,Value1,Value2,Value3,Value4,Value5,ProductID,RoomTypeIDs,Description,StartDate,EndDate,Voucher,RateNameID,PMSProductID) VALUES (@ChannelID,@SpecialID,@VenueID,@Value1,@Value2,@Value3,@Value4,@Value5,@ProductID,@RoomTypeIDs,@Description,@StartDate,@EndDate,@Voucher,@RateNameID,@PMSProductID)";
                        Command = new SqlCommand(_SQLQuery, ConnectionObject, Transaction);
                        // The owner columns come from each item, not from pChannelID or pVenueID.
                        // LoadChannelSpecials or LoadVenueSpecials find an item again only if its
                        // own IDs put it on the owner's side, with the other column stored as
                        // NULL.
                        Command.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelVenueSpecials[i].ChannelID);
                        Command.Parameters.Add("@SpecialID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelVenueSpecials[i].SpecialID);
                        Command.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelVenueSpecials[i].VenueID);
                        Command.Parameters.Add("@Value1", SqlDbType.Variant).Value = pChannelVenueSpecials[i].Value1;
                        Command.Parameters.Add("@Value2", SqlDbType.Variant).Value = pChannelVenueSpecials[i].Value2;
                        Command.Parameters.Add("@Value3", SqlDbType.Variant).Value = pChannelVenueSpecials[i].Value3;
                        Command.Parameters.Add("@Value4", SqlDbType.Variant).Value = pChannelVenueSpecials[i].Value4;
                        Command.Parameters.Add("@Value5", SqlDbType.Variant).Value = pChannelVenueSpecials[i].Value5;
                        Command.Parameters.Add("@ProductID", SqlDbType.Int).Value = pChannelVenueSpecials[i].ProductID;

                        // Converts the room type IDs to strings so they can be comma-joined: for
                        // example, [3, 7] becomes "3,7", the format the readers split on.
                        string[] RoomTypeIDs = Array.ConvertAll<int, string>(pChannelVenueSpecials[i].RoomTypeIDs.ToArray(), (s => s.ToString()));

                        Command.Parameters.Add("@RoomTypeIDs", SqlDbType.VarChar).Value = String.Join(",", RoomTypeIDs);
                        // The stored description is the one rendered by getDescription, which also
                        // overwrites this item's Description. The placeholders it replaced are
                        // gone afterwards, so saving the same instance again keeps the first
                        // rendering.
                        Command.Parameters.Add("@Description", SqlDbType.VarChar).Value = SdlDB.setStringPar(getDescription(pChannelVenueSpecials[i], SdhRateNames.GetRateName(pChannelVenueSpecials[i].VenueID, pChannelVenueSpecials[i].RateNameID)), false);
                        Command.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pChannelVenueSpecials[i].StartDate;
                        Command.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pChannelVenueSpecials[i].EndDate;
                        Command.Parameters.Add("@Voucher", SqlDbType.VarChar).Value = SdlDB.setStringPar(pChannelVenueSpecials[i].Voucher, true);
                        Command.Parameters.Add("@RateNameID", SqlDbType.VarChar).Value = SdlDB.SQLSetIdParm(pChannelVenueSpecials[i].RateNameID);
                        Command.Parameters.Add("@PMSProductID", SqlDbType.Int).Value = pChannelVenueSpecials[i].PMSProductID;

                        Command.ExecuteNonQuery();

                    }//next
                }


                Transaction.Commit();
                ConnectionObject.Close();
            }
            catch (Exception ex)
            {
                // Transaction is null when Open or BeginTransaction failed, leaving nothing to
                // roll back.
                if (Transaction != null)
                {
                    Transaction.Rollback();
                }
                ConnectionObject.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception(("Could not save specials"), ex);

            }
        }//end sub saveAll

        /// <summary>
        /// Renders pSpecial.Description by replacing placeholders: {ReplacementValue1} and
        /// {ReplacementValue2} take Value1 and Value2, {ReplacementValue3} takes the
        /// SpecialReplacementText4Type name from Value4, and {ReplacementValue4} takes "Hour(s)" or
        /// "Day(s)" from Value5, plus {Rate}, {StartDate}, {EndDate} and {Voucher}. For example,
        /// "Save {ReplacementValue1}% for {ReplacementValue2} {ReplacementValue4}" with Value1 10,
        /// Value2 3 and Value5 1 becomes "Save 10% for 3 Day(s)". The result is both written back
        /// into pSpecial.Description and returned.
        /// </summary>
        private static string getDescription(SdlChannelVenueSpecial pSpecial, object pRateVal)
        {
            // An empty Value4 defaults to Last (0). Otherwise Value4 is converted to an int, so a
            // non-numeric string throws, and the enum name, Last or First, becomes the text; a
            // number outside the enum prints as the number itself.
            SdlSpecial.SpecialReplacementText4Type _Value3Type = (SdlSpecial.SpecialReplacementText4Type)((string.IsNullOrEmpty(pSpecial.Value4.ToString())) ? (int)SdlSpecial.SpecialReplacementText4Type.Last : Convert.ToInt32(pSpecial.Value4));
            // Only a Value5 equal to Hours (0) yields "Hour(s)"; 1 or any other number gives
            // "Day(s)". An empty Value5 is tested first, so Convert.ToInt32 never sees an empty
            // string.
            string _Value4Text = ((!string.IsNullOrEmpty(pSpecial.Value5.ToString()) && Convert.ToInt32(pSpecial.Value5) == (int)SdlSpecial.SpecialReplacementText5Type.Hours) ? "Hour(s)" : "Day(s)");
            // Mapping each empty value to its own placeholder turns the Replace below into a no-op
            // for it, so the slot stays in the text.
            object _Value1 = ((string.IsNullOrEmpty(pSpecial.Value1.ToString())) ? "{ReplacementValue1}" : pSpecial.Value1),
                _Value2 = ((string.IsNullOrEmpty(pSpecial.Value2.ToString())) ? "{ReplacementValue2}" : pSpecial.Value2),
                _Value3 = ((string.IsNullOrEmpty(pSpecial.Value4.ToString())) ? "{ReplacementValue3}" : _Value3Type.ToString()),
                _Value4 = ((string.IsNullOrEmpty(pSpecial.Value5.ToString())) ? "{ReplacementValue4}" : _Value4Text);

            // {Rate} and {Voucher} are wrapped in single quotes, so a null rate yields ''. Dates
            // use the "dd MMMM yyyy" pattern, whose month name follows the current culture.
            pSpecial.Description = pSpecial.Description.Replace("{ReplacementValue1}", _Value1.ToString())
                .Replace("{ReplacementValue2}", _Value2.ToString())
                .Replace("{ReplacementValue3}", _Value3.ToString())
                .Replace("{ReplacementValue4}", _Value4.ToString())
                .Replace("{Rate}", "'" + ((pRateVal != null) ? pRateVal.ToString() : null) + "'")
                .Replace("{StartDate}", pSpecial.StartDate.ToString("dd MMMM yyyy"))
                .Replace("{EndDate}", pSpecial.EndDate.ToString("dd MMMM yyyy"))
                .Replace("{Voucher}", "'" + pSpecial.Voucher + "'");

            if (pSpecial.SpecialID == 20) //Addon
            {
                // The product name and the room types returned by SdlRoomType.GetProductTypes for
                // this venue and channel feed the {Product} and {RoomType} placeholders.
                string _ProductName = SdlProduct.GetAddOnProductName(pSpecial.ProductID, pSpecial.VenueID);
                List<string> _RoomTypeName = new List<string>();
                List<SdlRoomType.RoomType> _RoomTypes = SdlRoomType.GetProductTypes(pSpecial.VenueID, pSpecial.ChannelID);

                if (pSpecial.RoomTypeIDs.Count > 0)
                {
                    foreach (int ID in pSpecial.RoomTypeIDs)
                    {
                        // IDs with no matching room type are skipped. If none match, the list
                        // stays empty and {RoomType} becomes an empty string.
                        int _RoomTypeIndex = _RoomTypes.FindIndex(RT => RT.RoomTypeID == ID);
                        if (_RoomTypeIndex >= 0)
                        {
                            _RoomTypeName.Add(_RoomTypes[_RoomTypeIndex].Name);
                        }
                    }
                }
                else
                {
                    // An empty RoomTypeIDs list is shown as "< All >".
                    _RoomTypeName.Add("< All >");
                }

                // Sorted so the names appear in alphabetical order regardless of ID order: for
                // example, Suite and Double give "Double,Suite".
                _RoomTypeName.Sort();

                // Names are joined with a comma and no space; the single-name branch gives the
                // same text the join would.
                pSpecial.Description = pSpecial.Description.Replace("{RoomType}", ((_RoomTypeName.Count == 1) ? _RoomTypeName[0] : String.Join(",", _RoomTypeName.ToArray()))).Replace("{Product}", _ProductName);
            }

            return pSpecial.Description;
        }//end sub
        #endregion
    }//end class def
}//end namespace def
