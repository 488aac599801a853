/*
 * Holds one row of SdConferenceReservations in memory and moves it to and from the database with
 * SQL built as text. A positive ID passed to the constructor fills the fields through load.
 * Otherwise initialise supplies defaults, taking the venue and the default start and end times
 * from SdlCache.ActiveVenue. Save picks INSERT or UPDATE from the sign of the row ID, and a
 * non-positive ID gets a fresh ID from SdlSequence before the insert. Delete is static and needs
 * only an ID, not a loaded instance.
 */
using System;
using System.Data.Common;
using System.Data;
using DatabaseHandlers.DatabaseInterface;
using BelraBex;

namespace BelraBex
{
    public class SdhConferenceReservation
    {
        /// <summary>
        /// Row key. Any value of zero or below makes Save insert a new row, and a positive value
        /// makes it update the row with that key.
        /// </summary>
        private int mConferenceReservationID;
        /// <summary>
        /// Read from and written to the Conf_ReservationID column.
        /// </summary>
        private int mConfResID;
        private int mVenueID;
        /// <summary>
        /// Read from and written to the Other_AccountID column; mAgentID below maps to
        /// Agent_AccountID.
        /// </summary>
        private int mOtherAccID;
        private int mAgentID;
        private int mUserID;
        private int mProductID;
        private int mRateNameID;
        /// <summary>
        /// Save stamps this with the current time on insert, and the update statement never writes
        /// it back.
        /// </summary>
        private DateTime mDateCreated;
        /// <summary>
        /// Save writes only the date part of the arrival and departure values, so any time of day
        /// held here is dropped in the database.
        /// </summary>
        private DateTime mDateArrival;
        private DateTime mDateDeparture;
        private short mAdults;
        private short mChild1;
        private short mChild2;
        private short mChild3;
        private bool mIsActive;
        /// <summary>
        /// Chooses which venue defaults load uses for empty times: the CMS arrive and depart times
        /// when true, the ordinary ones when false.
        /// </summary>
        private bool mIsConfRoom;
        /// <summary>
        /// Start and end times are kept as text, not as DateTime values.
        /// </summary>
        private string mStartTime;
        private string mEndTime;

        public int ConferenceReservationID { get { return mConferenceReservationID; } set { mConferenceReservationID = value; } }

        public int ConfResID { get { return mConfResID; } set { mConfResID = value; } }

        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }

        public int RateNameID { get { return mRateNameID; } set { mRateNameID = value; } }

        public int OtherAccID { get { return mOtherAccID; } set { mOtherAccID = value; } }

        public int AgentID { get { return mAgentID; } set { mAgentID = value; } }

        public int UserID { get { return mUserID; } set { mUserID = value; } }

        public int ProductID { get { return mProductID; } set { mProductID = value; } }

        public DateTime DateCreated { get { return mDateCreated; } set { mDateCreated = value; } }

        public DateTime DateArrival { get { return mDateArrival; } set { mDateArrival = value; } }

        public DateTime DateDeparture { get { return mDateDeparture; } set { mDateDeparture = value; } }

        public short Adults { get { return mAdults; } set { mAdults = value; } }

        public short Child1 { get { return mChild1; } set { mChild1 = value; } }

        public short Child2 { get { return mChild2; } set { mChild2 = value; } }

        public short Child3 { get { return mChild3; } set { mChild3 = value; } }

        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }

        public bool IsConfRoom { get { return mIsConfRoom; } set { mIsConfRoom = value; } }

        /// <summary>
        /// Trims on read and on write. The setter ignores null, so the previous value stays.
        /// </summary>
        public string StartTime { get { return mStartTime.Trim(); } set { if (value != null) mStartTime = value.Trim(); } }

        public string EndTime { get { return mEndTime.Trim(); } set { mEndTime = value.Trim(); } }


        /// <summary>
        /// A positive ID loads that row, and zero or a negative ID fills defaults. If load finds no
        /// row, its false result is dropped here and the object keeps a row ID of -1 with type
        /// defaults elsewhere, so a later Save inserts.
        /// </summary>
        public SdhConferenceReservation(int pConfResID)
        {
            if (pConfResID > 0)
                load(pConfResID);
            else
                initialise();
        }

        /// <summary>
        /// Leaves every field at its type default (zero IDs and counts, null times), so a caller
        /// that wants venue defaults must call initialise. A zero row ID still makes Save insert.
        /// </summary>
        public SdhConferenceReservation()
        {
        }

        /// <summary>
        /// Resets every field and needs SdlCache.ActiveVenue to be set, because the venue ID and
        /// the CMS arrive and depart times come from it. All three dates become the current moment,
        /// both flags become true and all head counts become zero.
        /// </summary>
        public void initialise()
        {
            // -1 marks each link as unset, and Save treats the non-positive row ID as a new row.
            mConferenceReservationID = mConfResID = mOtherAccID = mAgentID = mProductID = mRateNameID = -1;
            mVenueID = SdlCache.ActiveVenue.VenueID;
            mUserID = -1;
            mDateCreated = mDateArrival = mDateDeparture = DateTime.Now;
            mAdults = mChild1 = mChild2 = mChild3 = 0;
            mIsActive = mIsConfRoom = true;
            mStartTime = SdlCache.ActiveVenue.CMSTimeArrive;
            mEndTime = SdlCache.ActiveVenue.CMSTimeDepart;
        }

        /// <summary>
        /// Reads one row by key into this object and returns true when it is found. Zero or a
        /// negative key returns false before any query runs.
        /// </summary>
        public bool load(int pConfResID)
        {
            bool res = false;

            if (pConfResID <= 0)
                return false;

            // The key is cleared first, so a missing row leaves the object flagged as new instead
            // of keeping an earlier key.
            mConferenceReservationID = -1;


            try
            {
                // The order of the select list fixes the ordinal each reader call below uses; for
                // example, index 13 is StartTime. Adding or moving a column means shifting every
                // index after it.
                string ths = "SELECT TOP 1 " +
                    "ConferenceReservationID," +
                    "VenueID," +
                    "Conf_ReservationID," +
                    "Other_AccountID," +
                    "Agent_AccountID," +
                    "UserID," +
                    "ProductID," +
                    "RateNameID," +
                    "IsActive," +
                    "IsConfRoom," +
                    "DateCreated," +
                    "DateArrival," +
                    "DateDepart," +
                    "StartTime," +
                    "EndTime," +
                    "Adults," +
                    "Child1," +
                    "Child2," +
                    "Child3 " +
                    "FROM SdConferenceReservations WHERE ConferenceReservationID=" + pConfResID.ToString();

                using (IDatabase cnn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(ths);
                    using (DbDataReader reader = cnn.ExecuteReader())
                    {
                        // Only the first row is read.
                        if (reader.Read())
                        {
                            res = true;
                            // Key columns go through SQLGetId. Flags, dates and counts use the
                            // plain reader getters, which throw on a database null.
                            mConferenceReservationID = cnn.SQLGetId(reader, 0);
                            mVenueID = cnn.SQLGetId(reader, 1);
                            mConfResID = cnn.SQLGetId(reader, 2);
                            mOtherAccID = cnn.SQLGetId(reader, 3);
                            mAgentID = cnn.SQLGetId(reader, 4);
                            mUserID = cnn.SQLGetId(reader, 5);
                            mProductID = cnn.SQLGetId(reader, 6);
                            mRateNameID = cnn.SQLGetId(reader, 7);
                            mIsActive = reader.GetBoolean(8);
                            mIsConfRoom = reader.GetBoolean(9);
                            mDateCreated = reader.GetDateTime(10);
                            mDateArrival = reader.GetDateTime(11);
                            mDateDeparture = reader.GetDateTime(12);
                            mStartTime = cnn.SQLGetString(reader, 13);
                            mEndTime = cnn.SQLGetString(reader, 14);
                            mAdults = reader.GetInt16(15);
                            mChild1 = reader.GetInt16(16);
                            mChild2 = reader.GetInt16(17);
                            mChild3 = reader.GetInt16(18);
                        }
                    }
                }
                // When no row is found, the time fallbacks below are skipped and false is
                // returned.
                if (!res)
                    return res;
                // Empty stored times are replaced with the venue's defaults. These writes go
                // through the properties, so the stored values are trimmed.
                if (mIsConfRoom)
                {
                    if (StartTime == "" || StartTime == null)
                    {
                        StartTime = SdlCache.ActiveVenue.CMSTimeArrive;
                    }
                    if (EndTime == "" || StartTime == null)
                    {
                        EndTime = SdlCache.ActiveVenue.CMSTimeDepart;
                    }
                }
                else
                {
                    if (StartTime == "" || StartTime == null)
                    {
                        StartTime = SdlCache.ActiveVenue.TimeArrive;
                    }
                    if (EndTime == "" || StartTime == null)
                    {
                        EndTime = SdlCache.ActiveVenue.TimeDepart;
                    }
                }
            }
            catch (Exception ex)
            {
                // Rewraps any failure with the same message and keeps the original as the inner
                // exception.
                throw new Exception(ex.Message, ex);
            }

            return res;
        }
        /// <summary>
        /// Writes the object as one row and returns true when the statement affected at least one
        /// row. Dates are sent as parameters, and all other values are spliced into the SQL text.
        /// </summary>
        public bool Save()
        {
            bool res = false;
            bool addNewRes = false;
            try
            {
                string ts;

                // For example, an initialised object has ID -1, so it takes the insert path and
                // its ID becomes the next value of the SdConferenceReservations sequence.
                if (mConferenceReservationID <= 0)
                {
                    addNewRes = true;

                    // The ID is assigned before the insert runs, and is cleared again if the
                    // insert throws.
                    mConferenceReservationID = SdlSequence.GetNextValue("SdConferenceReservations");

                    // The column list and the VALUES list must stay in the same order. The three
                    // dates are placeholders that the parameters below fill.
                    ts = "INSERT INTO SdConferenceReservations (ConferenceReservationID," +
                        "VenueID," +
                        "Conf_ReservationID," +
                        "Other_AccountID," +
                        "Agent_AccountID," +
                        "UserID," +
                        "ProductID," +
                        "RateNameID," +
                        "IsActive," +
                        "IsConfRoom," +
                        "DateCreated," +
                        "DateArrival," +
                        "DateDepart," +
                        "StartTime," +
                        "EndTime," +
                        "Adults," +
                        "Child1," +
                        "Child2," +
                        "Child3) " +
                        "VALUES (" +
                        SBase.Utils.SQLSetIdStr(mConferenceReservationID) + "," +
                        SBase.Utils.SQLSetIdStr(mVenueID) + "," +
                        SBase.Utils.SQLSetIdStr(mConfResID) + "," +
                        SBase.Utils.SQLSetIdStr(mOtherAccID) + "," +
                        SBase.Utils.SQLSetIdStr(mAgentID) + "," +
                        SBase.Utils.SQLSetIdStr(mUserID) + "," +
                        SBase.Utils.SQLSetIdStr(mProductID) + "," +
                        SBase.Utils.SQLSetIdStr(mRateNameID) + "," +
                        DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive) + "," +
                        DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsConfRoom) + "," +
                        "@DateCreated,@DateArrival,@DateDepart," +
                        Tables.SQLString("SdConferenceReservations", "StartTime", mStartTime, true) + "," +
                        Tables.SQLString("SdConferenceReservations", "EndTime", mEndTime, true) + "," +
                        mAdults.ToString() + "," +
                        mChild1.ToString() + "," +
                        mChild2.ToString() + "," +
                        mChild3.ToString() + ")";
                }
                else
                {
                    // DateCreated is not in the SET list, so an update keeps the stored creation
                    // date.
                    ts = "UPDATE SdConferenceReservations SET " +
                        "VenueID=" + SBase.Utils.SQLSetIdStr(mVenueID) + "," +
                        "Conf_ReservationID=" + SBase.Utils.SQLSetIdStr(mConfResID) + "," +
                        "Other_AccountID=" + SBase.Utils.SQLSetIdStr(mOtherAccID) + "," +
                        "Agent_AccountID=" + SBase.Utils.SQLSetIdStr(mAgentID) + "," +
                        "UserID=" + SBase.Utils.SQLSetIdStr(mUserID) + "," +
                        "ProductID=" + SBase.Utils.SQLSetIdStr(mProductID) + "," +
                        "RateNameID=" + SBase.Utils.SQLSetIdStr(mRateNameID) + "," +
                        "IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive) + "," +
                        "IsConfRoom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsConfRoom) + "," +
                        "DateArrival=@DateArrival,DateDepart=@DateDepart," +
                        "StartTime=" + Tables.SQLString("SdConferenceReservations", "StartTime", mStartTime, true) + "," +
                        "EndTime=" + Tables.SQLString("SdConferenceReservations", "EndTime", mEndTime, true) + "," +
                        "Adults=" + mAdults.ToString() + "," +
                        "Child1=" + mChild1.ToString() + "," +
                        "Child2=" + mChild2.ToString() + "," +
                        "Child3=" + mChild3.ToString() + " " +
                        "WHERE ConferenceReservationID=" + mConferenceReservationID.ToString();
                }

                using (IDatabase cnn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(ts);
                    // Only the insert text contains @DateCreated, so that parameter is added only
                    // for a new row, with the time stamped just before execution.
                    if (addNewRes)
                    {
                        mDateCreated = DateTime.Now;
                        cnn.AddParameter("@DateCreated", DbType.DateTime, mDateCreated, ParameterDirection.Input);
                    }
                    // Only the date is sent. For example, an arrival held as 14:30 on a given day
                    // is stored as midnight of that day.
                    cnn.AddParameter("@DateArrival", DbType.DateTime, mDateArrival.Date, ParameterDirection.Input);
                    cnn.AddParameter("@DateDepart", DbType.DateTime, mDateDeparture.Date, ParameterDirection.Input);
                    res = (cnn.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                // Resetting the ID lets a repeated Save take the insert path again with a new
                // sequence value. mDateCreated keeps the time stamped for the failed attempt.
                if (addNewRes && !res)
                    mConferenceReservationID = -1;
                throw new Exception("Could not save conference reservation", ex);
            }

            return res;
        }

        /// <summary>
        /// Removes a row by key without loading it. A non-positive ID does nothing and returns
        /// false. Database errors here pass through unwrapped, unlike in load and Save.
        /// </summary>
        public static bool Delete(int pConfResID)
        {
            bool res = false;

            if (pConfResID > 0)
            {
                string ts = "DELETE FROM SdConferenceReservations WHERE ConferenceReservationID=" + pConfResID.ToString();

                using (IDatabase cnn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(ts);
                    res = (cnn.ExecuteNonQuery() > 0);
                }
            }

            return res;
        }
    }
}
