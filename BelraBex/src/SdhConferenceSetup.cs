/*
 * Holds one row of SdlConferenceSetups (setup type, quantity, start time text, description and
 * active flag) and loads or saves it with SQL built as text. The parameterless constructor and a
 * non-positive ID both take their defaults from initialise. Save inserts when the row ID is
 * exactly -1, taking a new ID from SdlSequence, and otherwise updates by ID. In both cases it then
 * writes an activity-log entry for the given user.
 */
using System;
using DatabaseHandlers.DatabaseInterface;
using BelraBex;

namespace BelraBex
{
    public class SdhConferenceSetup
    {
        /// <summary>
        /// -1 marks a row that is not yet saved. Save tests for exactly -1, so 0 or any other
        /// negative value takes the update path.
        /// </summary>
        private int mConferenceSetupID = -1;

        private int mConferenceSetupTypeID = -1;

        /// <summary>
        /// QTY goes through the ID helpers SQLSetIdStr and SQLGetId, like the key columns.
        /// </summary>
        private int mQTY = 1;

        private string mStartTime = "10:00";

        private string mDescription = "";

        /// <summary>
        /// initialise does not reset this flag, so it keeps whatever value it already had.
        /// </summary>
        private bool mIsActive = true;

        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }

        public int ConferenceSetupID { get { return mConferenceSetupID; } set { mConferenceSetupID = value; } }

        public int ConferenceSetupTypeID { get { return mConferenceSetupTypeID; } set { mConferenceSetupTypeID = value; } }

        public int QTY { get { return mQTY; } set { mQTY = value; } }

        public string StartTime { get { return mStartTime; } set { mStartTime = value; } }

        public string Description { get { return mDescription; } set { mDescription = value; } }

        public SdhConferenceSetup()
        {
            initialise();
        }

        /// <summary>
        /// If load finds no row, the ID is left at -1 and the other fields keep their initial
        /// values, so a later Save inserts.
        /// </summary>
        public SdhConferenceSetup(int setupID)
        {
            if (setupID > 0)
            {
                load(setupID);
            }
            else
                initialise();
        }

        private void initialise()
        {
            mConferenceSetupID = -1;
            mConferenceSetupTypeID = -1;
            mQTY = 1;
            mStartTime = "10:00";
            mDescription = "";
        }

        /// <summary>
        /// Returns true only when a row with that key exists; the reader ordinals follow the order
        /// of the select list.
        /// </summary>
        public bool load(int pConfSetupID)
        {
            bool res = false;

            if (pConfSetupID <= 0)
                return false;

            // The key is reset first, so a missing row leaves the object flagged as new.
            mConferenceSetupID = -1;

            try
            {
                string ths = "SELECT TOP 1 " +
                    "ConferenceSetupID," +
                    "ConferenceSetupTypeID," +
                    "QTY," +
                    "StartTime," +
                    "Description," +
                    "IsActive " +
                    "FROM SdlConferenceSetups " +
                    "WHERE ConferenceSetupID=" + pConfSetupID.ToString();

                using (IDatabase cnn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(ths);
                    using (System.Data.Common.DbDataReader reader = cnn.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            res = true;
                            mConferenceSetupID = cnn.SQLGetId(reader, 0);
                            mConferenceSetupTypeID = cnn.SQLGetId(reader, 1);
                            mQTY = cnn.SQLGetId(reader, 2);
                            mStartTime = cnn.SQLGetString(reader, 3);
                            mDescription = cnn.SQLGetString(reader, 4);
                            mIsActive = reader.GetBoolean(5);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load ConferenceSetup", ex);
            }

            return res;
        }

        public bool Save(int pActiveUserID)
        {
            bool res = false;
            string ts;
            // Only an ID of exactly -1 counts as new.
            bool isNew = (mConferenceSetupID == -1);
            if (isNew)
            {
                // The new ID is taken from the sequence before the insert runs, and is cleared
                // again if the insert throws.
                mConferenceSetupID = SdlSequence.GetNextValue("SdlConferenceSetups");

                ts = "INSERT INTO SdlConferenceSetups (ConferenceSetupID," +
                    "ConferenceSetupTypeID," +
                    "QTY," +
                    "StartTime," +
                    "Description," +
                    "IsActive) " +
                    "VALUES (" +
                    SBase.Utils.SQLSetIdStr(mConferenceSetupID) + "," +
                    SBase.Utils.SQLSetIdStr(mConferenceSetupTypeID) + "," +
                    SBase.Utils.SQLSetIdStr(mQTY) + "," +
                    Tables.SQLString("SdlConferenceSetups", "StartTime", mStartTime, true) + "," +
                    Tables.SQLString("SdlConferenceSetups", "Description", mDescription, false) + "," +
                    DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive) + ")";
            }
            else
            {
                // The key also appears in the SET list and is rewritten with its own value.
                ts = "UPDATE SdlConferenceSetups SET " +
                    "ConferenceSetupID=" + SBase.Utils.SQLSetIdStr(mConferenceSetupID) + "," +
                    "ConferenceSetupTypeID=" + SBase.Utils.SQLSetIdStr(mConferenceSetupTypeID) + "," +
                    "QTY=" + SBase.Utils.SQLSetIdStr(mQTY) + "," +
                    "StartTime=" + Tables.SQLString("SdlConferenceSetups", "StartTime", mStartTime, true) + "," +
                    "Description=" + Tables.SQLString("SdlConferenceSetups", "Description", mDescription, false) + "," +
                    "IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive) + " " +
                    "WHERE ConferenceSetupID=" + SBase.Utils.SQLSetIdStr(mConferenceSetupID);
            }

            try
            {
                using (IDatabase cnn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(ts);
                    res = (cnn.ExecuteNonQuery() > 0);
                }

                // The log call sits inside the same try, so a logging failure also reaches the
                // catch; res is already true then, so a new ID is kept. The entry is written for
                // updates as well as inserts and whether or not a row was affected.
                SdlActivityLog.AddActivity("User set up new conference: #" + mConferenceSetupID.ToString(),
                    Enums.ActivityCategory.System, -1, pActiveUserID);
            }
            catch (Exception ex)
            {
                // The ID is captured before the reset so that the message names the ID that was
                // tried. The reset happens only for a new row whose insert did not report success.
                int failedID = mConferenceSetupID;
                if (isNew && !res)
                    mConferenceSetupID = -1;
                throw new Exception("Could not save ConferenceSetupID=" + failedID.ToString(), ex);
            }

            return res;
        }
    }
}
