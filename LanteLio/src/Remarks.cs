/*
 * Maps rows of the Remarks table to Remarks objects through OleDb, relying on DBCommands for
 * connections, value formatting, row counts and error logging. Constructing with a positive client
 * ID calls Load, which fills one object from that client's rows, while GetRemarks returns an array
 * of a client's remarks, newest first. Save inserts or updates the client's active remark
 * depending on whether one exists, SaveAll inserts a batch over one connection, and Delete removes
 * a row by its ID. Each database method opens its own connection, closes it on success or failure,
 * logs any error through DBCommands.WriteLog and rethrows it wrapped in a new Exception.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LanteLio
{
    /// <summary>
    /// One remark row; the properties mirror the columns selected by getSQLStr, with
    /// RemarksDateTime standing for the DateTime column and Remark for the Remarks column.
    /// </summary>
    [Serializable]
    public class Remarks
    {
        private int mRemarksID;
        private int mClientID;
        private DateTime mDateTime;
        private int mUserID;
        private string mRemarks;
        private Boolean mIsActive;
        private string mDeletedBy;

        #region Parameters

        public int RemarksID
        {
            get { return mRemarksID; }
            set { mRemarksID = value; }
        }
        public int ClientID
        {
            get { return mClientID; }
            set { mClientID = value; }
        }
        public DateTime RemarksDateTime
        {
            get { return mDateTime; }
            set { mDateTime = value; }
        }
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        public string Remark
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        public string DeletedBy
        {
            get { return mDeletedBy; }
            set { mDeletedBy = value; }
        }

        #endregion __________________________________________________________________ Parameters

        #region Construction and Setup

        public Remarks()
        {
            initialise();
        }
        /// <summary>
        /// A positive ID loads from the database, so any load failure surfaces here as an
        /// exception; zero or a negative ID gives the defaults from initialise.
        /// </summary>
        public Remarks(int clientID)
        {
            if (clientID > 0) Load(clientID);
            else initialise();
        }
        /// <summary>
        /// Defaults leave ClientID at 0, which makes Save return false until a positive client ID
        /// is set; the timestamp starts at the current time.
        /// </summary>
        public void initialise()
        {
            mRemarksID = 0;
            mClientID = 0;
            mRemarksID = 0;
            mDateTime = DateTime.Now;
            mUserID = 0;
            mRemarks = "";
            mIsActive = false;
            mDeletedBy = "";
			}
        /// <summary>
        /// The column order here fixes the ordinals 0 to 6 read in GetRemarks and Load, so any
        /// reordering must be matched there.
        /// </summary>
        private static string getSQLStr()
        {
            return "SELECT RemarksID,ClientID,DateTime,UserID,Remarks,IsActive,DeletedBy FROM Remarks";
        }

        #endregion ____________________________________________________ Construction and Setup

        #region Load, Save, Delete

        /// <summary>
        /// Returns the client's remarks ordered by DateTime descending; an error is logged with -1
        /// as the client ID and rethrown.
        /// </summary>
        public static Remarks[] GetRemarks(int ClientID)
        {
            int cnt = 0;
            OleDbDataReader D;
            Remarks[] nRemarks = null;

            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                string mySQLStr;
                mySQLStr = getSQLStr() + " WHERE ClientID=" + ClientID.ToString() + " ORDER BY DateTime DESC";
                // The array length comes from DBCommands.countDistinctRows, not from this query,
                // so slots after the last row read stay null; for example, a length of 5 with 2
                // matching rows leaves elements 2 to 4 null, and callers must allow for that.
                nRemarks = new Remarks[DBCommands.countDistinctRows("Remarks","RemarksID","")];
 
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(mySQLStr, conn);

                D = cmd.ExecuteReader();
                while (D.Read())
                {
                    // Rows beyond the array length are read but dropped, so the array never
                    // overflows.
                    if (cnt < nRemarks.Length)
                    {
                        nRemarks[cnt] = new Remarks();
                        nRemarks[cnt].RemarksID = DBCommands.SQLGetId(D, 0);
                        nRemarks[cnt].ClientID = DBCommands.SQLGetId(D, 1);
                        nRemarks[cnt].RemarksDateTime = D.GetDateTime(2);
                        nRemarks[cnt].UserID = DBCommands.SQLGetId(D, 3);
                        nRemarks[cnt].Remark = DBCommands.SQLGetString(D, 4);
                        nRemarks[cnt].IsActive = D.GetBoolean(5);
                        nRemarks[cnt].DeletedBy = DBCommands.SQLGetString(D, 6);
                        cnt++;
                    }
                }
                D.Close();
                conn.Close();
            }
            catch (Exception E)
            {
                conn.Close();
                DBCommands.WriteLog(E, -1);
                throw new Exception("Could not load Remarks", E);
            }
            return nRemarks;
        }
        /// <summary>
        /// Fills this object from the client's rows and returns true if at least one row was read;
        /// each row overwrites every field, so the object ends up holding the last row returned,
        /// and with no ORDER BY the database decides which row that is.
        /// </summary>
        public bool Load(int clientID)
        {
            bool update = false;
            OleDbDataReader D;
            OleDbConnection conn = DBCommands.newConnection();
            // A non-positive ID returns false before any connection is opened.
            if (clientID <= 0) return false;

            try
            {
                // Set to -1 so that, when no row matches, the object is left with a non-positive
                // client ID and a later Save returns false without writing.
                mClientID = -1;
                string mySQLStr;
                mySQLStr = getSQLStr() + " WHERE ClientID=" + clientID.ToString();

                conn.Open();
                OleDbCommand cmd = new OleDbCommand(mySQLStr, conn);
                D = cmd.ExecuteReader();
                while (D.Read())
                {
                    update = true;
                    mRemarksID = DBCommands.SQLGetId(D, 0);
                    mClientID = DBCommands.SQLGetId(D, 1);
                    mDateTime = D.GetDateTime(2);
                    mUserID = DBCommands.SQLGetId(D, 3);
                    mRemarks = DBCommands.SQLGetString(D, 4);
                    mIsActive = D.GetBoolean(5);
                    mDeletedBy = DBCommands.SQLGetString(D, 6);
                }
                D.Close();
                conn.Close();
            }
            catch (Exception E)
            {
                conn.Close();
                DBCommands.WriteLog(E, mClientID);
                throw new Exception("Could not load Client", E);
            }
            return update;
        }
        /// <summary>
        /// Returns false at once when no positive client ID is set.
        /// </summary>
        public bool Save()
        {
            bool ok = false;
            string mySQLStr;
            OleDbConnection conn = DBCommands.newConnection();
            if (mClientID <= 0) return false;

            try
            {
                // Zero active remarks for the client leads to an INSERT; otherwise every active
                // row of that client is updated with this object's values.
                if (DBCommands.countRows("Remarks", "WHERE ClientID=" + mClientID.ToString() + " AND IsActive="+DBCommands.SQLSetBoolean(true)) == 0)
                {
                    mySQLStr = "INSERT INTO Remarks ( ClientID,DateTime,UserID,Remarks,IsActive,DeletedBy) VALUES (";
                    mySQLStr += DBCommands.SQLSetId(mClientID) + ",";
                    // OleDb binds parameters by position, so the single parameter added below
                    // fills this placeholder in either branch.
                    mySQLStr += "?,";
                    mySQLStr += DBCommands.SQLSetId(mUserID) + ",";
                    mySQLStr += DBCommands.SQLSetString(mRemarks, true) + ",";
                    mySQLStr += DBCommands.SQLSetBoolean(mIsActive) + ",";
                    mySQLStr += DBCommands.SQLSetString(mDeletedBy, true);
                    mySQLStr += ")";
                }
                else
                {
                    mySQLStr = "UPDATE Remarks SET ";
                    mySQLStr += "ClientID=" + DBCommands.SQLSetId(mClientID) + ",";
                    mySQLStr += "DateTime=?," ;
                    mySQLStr += "UserID=" + DBCommands.SQLSetId(mUserID) + ",";
                    mySQLStr += "Remarks=" + DBCommands.SQLSetString(mRemarks, true) + ",";
                    mySQLStr += "IsActive=" + DBCommands.SQLSetBoolean(mIsActive) + ",";
                    mySQLStr += "DeletedBy=" + DBCommands.SQLSetString(mDeletedBy, true);
                    mySQLStr += " WHERE ClientID=" + mClientID.ToString() + " AND IsActive=" + DBCommands.SQLSetBoolean(true);
                }
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(mySQLStr, conn);
                // The stored date is always the time of saving; the value held in RemarksDateTime
                // is never written.
                cmd.Parameters.Add("DateTime", OleDbType.Date).Value = DateTime.Now;
                // True only when exactly one row is affected; an UPDATE that matches two active
                // rows changes both and still returns false.
                ok = cmd.ExecuteNonQuery() == 1;
                conn.Close();
            }
            catch (Exception E)
            {
                conn.Close();
                DBCommands.WriteLog(E, mClientID);
                throw new Exception("Could not save Remarks", E);
            }
            return ok;
        }
        /// <summary>
        /// Inserts every remark in the list as a new row, using each remark's own ClientID;
        /// pClientID serves only for the guard and the log entry. A null or empty list returns
        /// false.
        /// </summary>
        public static bool SaveAll(int pClientID, List<Remarks> pRemarks)
        {
            bool ok = false;
            string mySQLStr;
            OleDbConnection conn = DBCommands.newConnection();
            if (pClientID <= 0) return false;

            try
            {
                if (pRemarks != null)
                {
                    conn.Open();
                    foreach (Remarks R in pRemarks)
                    {
                        mySQLStr = "INSERT INTO Remarks ( ClientID,DateTime,UserID,Remarks,IsActive,DeletedBy) VALUES (";
                        mySQLStr += DBCommands.SQLSetId(R.ClientID) + ",";
                        mySQLStr += "?,";
                        mySQLStr += DBCommands.SQLSetId(R.UserID) + ",";
                        mySQLStr += DBCommands.SQLSetString(R.Remark, true) + ",";
                        mySQLStr += DBCommands.SQLSetBoolean(R.IsActive) + ",";
                        mySQLStr += DBCommands.SQLSetString(R.DeletedBy, true);
                        mySQLStr += ")";
                        // Each insert runs on its own with no transaction, so rows inserted before
                        // a failure stay in the table.
                        OleDbCommand cmd = new OleDbCommand(mySQLStr, conn);
                        // As in Save, each row is stamped with the current time rather than with
                        // R.RemarksDateTime.
                        cmd.Parameters.Add("DateTime", OleDbType.Date).Value = DateTime.Now;
                        // Overwritten on every pass, so the return value reports only the last
                        // insert.
                        ok = cmd.ExecuteNonQuery() == 1;
                    }
                }
                conn.Close();
            }
            catch (Exception E)
            {
                conn.Close();
                DBCommands.WriteLog(E, pClientID);
                throw new Exception("Could not save Remarks", E);
            }
            return ok;
        }

        /// <summary>
        /// Deletes by primary key and returns true only when exactly one row was removed; a
        /// non-positive ID returns false without querying.
        /// </summary>
        public static bool Delete(int pRemarksID)
        {
            bool ok = false;
            OleDbConnection conn = DBCommands.newConnection();
            if (pRemarksID <= 0) return false;

            try
            {
                conn.Open();

                string mySQLStr = "DELETE FROM Remarks WHERE RemarksID = " + pRemarksID.ToString();
                OleDbCommand cmd = new OleDbCommand(mySQLStr, conn);
                ok = cmd.ExecuteNonQuery() == 1;

                conn.Close();
            }
            catch (Exception E)
            {
                conn.Close();
                DBCommands.WriteLog(E, -1);
                throw new Exception("Could not delete Remarks", E);
            }
            return ok;
        }

        #endregion ________________________________________________________________ Load, Save, Delete

        /// <summary>
        /// Serializable value that carries only a client identifier.
        /// </summary>
        [Serializable]
        public struct ClientStruct
        {
            // Identifiers
            public int ClientID;
        };

    }
}
