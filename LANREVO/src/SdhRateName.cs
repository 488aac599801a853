/*
 * Holds one rate name row for a venue and writes it to the SdRateNames table. Callers fill the
 * properties and then call save. Save inserts when the RateNameID is unset or no row exists for
 * that venue and RateNameID; otherwise it updates the existing row. An insert reads the generated
 * Row_RateNameID back into the object. Database access, value formatting and logging all go
 * through SdlDB.
 */
using System;
using System.Data.SqlClient;

namespace LANREVO
{
    [Serializable()]
    public class SdhRateName
    {
        /// <summary>
        /// Database-generated row key. Save fills it from the OUTPUT clause of an insert but never
        /// uses it to find a row; rows are matched by VenueID and RateNameID.
        /// </summary>
        private int mRow_RateNameID;
        /// <summary>
        /// Per-venue identifier. A value of zero or below makes save allocate a new one.
        /// </summary>
        private int mRateNameID;
        private int mVenueID;

        private bool mIsActive;
        private bool mIsPackage;
        private bool mIsInternet;
        private bool mHasChanged;
        private bool mIsMonthRate;

        private DateTime mLastDate;
        private string mName;
        private string mDescription;
        private Guid mWebGUID;
        private bool mConfOnlyRate;
        private int mChannelID;
        private bool mIsPackageInclusive;

        #region Properties
        public int Row_RateNameID
        {
            get { return mRow_RateNameID; }
            set { mRow_RateNameID = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        public bool ConfOnlyRate
        {
            get { return mConfOnlyRate; }
            set { mConfOnlyRate = value; }
        }

        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public bool IsPackage
        {
            get { return mIsPackage; }
            set { mIsPackage = value; }
        }

        public bool IsInternet
        {
            get { return mIsInternet; }
            set { mIsInternet = value; }
        }

        public bool HasChanged
        {
            get { return mHasChanged; }
            set { mHasChanged = value; }
        }

        public bool IsMonthRate
        {
            get { return mIsMonthRate; }
            set { mIsMonthRate = value; }
        }

        public DateTime LastDate
        {
            get { return mLastDate; }
            set { mLastDate = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public Guid WebGUID
        {
            get { return mWebGUID; }
            set { mWebGUID = value; }
        }

        public bool IsPackageInclusive
        {
            get { return mIsPackageInclusive; }
            set { mIsPackageInclusive = value; }
        }
#endregion Properties

        /// <summary>
        /// Returns the name as the text form of the object. This is null until Name is set.
        /// </summary>
        public override string ToString()
        {
            return mName;
        }

        /// <summary>
        /// Returns true when a row was written. It returns false without touching the database only
        /// when VenueID and ChannelID are both zero or less. So a venue of 5 with channel 0, or
        /// venue 0 with channel 3, passes this check. Database errors are logged and then rethrown,
        /// wrapped with the RateNameID in the message.
        /// </summary>
        public bool save()
        {
            bool ok = false;
            string sql;
            SqlCommand cmd;
            SqlConnection connection = SdlDB.newConnection();
            bool insert = false;

            if (mVenueID <= 0 && mChannelID <= 0)
            {
                SdlDB.WriteLog("VenueID OR ChannelID invalid. | VenueID: " + mVenueID.ToString() + " | ChannelID: " + mChannelID.ToString(), mVenueID, SdlDB.LogType.System, false);
                return false;
            }

            // An insert is chosen when RateNameID is zero or below, or when no row exists for this
            // venue and RateNameID. For example, RateNameID 12 with no matching row is inserted
            // under 12 rather than renumbered.
            if (mRateNameID <= 0 || SdlDB.countRows("SdRateNames", "WHERE VenueID=" + mVenueID.ToString() + " AND RateNameID=" + mRateNameID.ToString(), connection) == 0)
            {
                // New rows are always stored as active, overriding any IsActive value the caller
                // set.
                mIsActive = true;

                // Only a missing id is allocated, from SdlDB.getNextValue for this venue; a
                // positive id is kept as given.
                if (mRateNameID <= 0)
                    mRateNameID = SdlDB.getNextValue(connection, "RateNameID", "SdRateNames", mVenueID);

                insert = true;
                // OUTPUT returns the new Row_RateNameID as a single value, which is why the insert
                // runs through ExecuteScalar below.
                sql = "INSERT INTO SdRateNames (RateNameID,VenueID,IsActive,Name,Description,IsPackage,IsInternet,HasChanged,WebGUIDno,IsMonthRate,ConfOnlyRate,ChannelID,IsPackageInclusive) OUTPUT inserted.Row_RateNameID VALUES (" + mRateNameID.ToString() + "," + mVenueID.ToString() + "," + SdlDB.SQLBoolean(mIsActive) + "," + SdlDB.setString(mName, false) + "," + SdlDB.setString(mDescription, true) + "," + SdlDB.SQLBoolean(mIsPackage) + "," + SdlDB.SQLBoolean(mIsInternet) + "," + SdlDB.SQLBoolean(mHasChanged) + ",'" + mWebGUID.ToString() + "'," + SdlDB.SQLBoolean(mIsMonthRate) + "," + SdlDB.SQLBoolean(mConfOnlyRate) + "," + mChannelID.ToString() + "," + SdlDB.SQLBoolean(mIsPackageInclusive)  + ")";
            }
            else
            {
                // The update matches on VenueID and RateNameID and leaves those two and ChannelID
                // unchanged. A changed ChannelID on an existing rate is therefore not written.
                sql = "UPDATE SdRateNames SET "
                      + " IsActive=" + SdlDB.SQLBoolean(mIsActive)
                      + ",Name=" + SdlDB.setString(mName, false)
                      + ",Description=" + SdlDB.setString(mDescription, true)
                      + ",IsPackage=" + SdlDB.SQLBoolean(mIsPackage)
                      + ",IsInternet=" + SdlDB.SQLBoolean(mIsInternet)
                      + ",HasChanged=" + SdlDB.SQLBoolean(mHasChanged)
                      + ",WebGUIDno='" + mWebGUID.ToString() + "'"
                      + ",IsMonthRate=" + SdlDB.SQLBoolean(mIsMonthRate)
                      + ",ConfOnlyRate=" + SdlDB.SQLBoolean(mConfOnlyRate)
                      + ",IsPackageInclusive=" + SdlDB.SQLBoolean(mIsPackageInclusive)
                      + " WHERE VenueID=" + mVenueID.ToString()
                      + " AND RateNameID=" + mRateNameID.ToString();
            }

            try
            {
                connection.Open();

                cmd = new SqlCommand(sql, connection);

                // An insert succeeds when the returned row id is positive. An update succeeds when
                // at least one row is affected, so an update that matches nothing returns false
                // rather than throwing.
                if (insert)
                {
                    mRow_RateNameID = (int)cmd.ExecuteScalar();
                    ok = mRow_RateNameID > 0;
                }
                else
                    ok = cmd.ExecuteNonQuery() > 0;

                connection.Close();
            }
            catch (Exception ex)
            {
                // The connection is closed before logging, and the exception is always rethrown
                // after the log entry is written.
                connection.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving RateNameID" + mRateNameID.ToString(), ex);
            }

            return ok;
        }
    }
}
