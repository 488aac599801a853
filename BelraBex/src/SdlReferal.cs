/*
 * Keeps referral sources in the SdlReferals table and an in-memory copy of them in
 * SdlCache.Referals. Each SdlReferal saves itself by inserting or updating its row, then reloads
 * the whole cached list. getName searches that cached list to turn an id into a name.
 */
using System.Collections.Generic;
using System.Data;
using System;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class SdlReferal
   	{
	   	/// <summary>
	   	/// -1 marks a referral not yet stored, and Save replaces it with the next sequence value.
	   	/// </summary>
	   	private int mReferalID;
	   	private bool mIsActive;
	   	private string mName;

	   	public int ReferalID { 
			get{ return mReferalID; }
			set{ mReferalID = value; }
		}

	   	public bool IsActive { 
			get{ return mIsActive; }
			set{ mIsActive = value; }
		}

	   	public string Name { 
			get{ return mName; }
			// The name is stored trimmed, so leading and trailing spaces never reach the database;
			// a null value throws.
			set{ mName = value.Trim(); }
		}

        /// <summary>
        /// Only a ReferalID of exactly -1 is inserted, and always as active whatever IsActive
        /// holds. Any other id, including the default 0 of a new object, goes to the UPDATE. Errors
        /// are rethrown with the same message, and on success the cache is reloaded and true is
        /// returned.
        /// </summary>
        public bool Save()
        {
            string sql;
            if (mReferalID == -1)
            {
                mReferalID = SdlSequence.GetNextValue("SdlReferals");
                sql =
                    "INSERT INTO SdlReferals "
                    + "        (ReferalID,IsActive,Name) " +
                    "VALUES (" + SBase.Utils.SQLSetIdStr(mReferalID) + "," +    // ReferalID
                    DatabaseHandler.SQLBoolean(true) + "," +                    // IsActive
                    Tables.SQLString("SdlReferals", "Name", mName, false) + ")";  // Name
            }
            else
            {
                sql =
                    "UPDATE SdlReferals SET " +
                    "IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) + "," +                   // IsActive
                    "Name=" + Tables.SQLString("SdlReferals", "Name", mName, false) +              // Name
                    " WHERE ReferalID = " + mReferalID.ToString();
            }
            try
            {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(sql);
                    DB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            // Reloading after each write keeps SdlCache.Referals in step with the table by
            // re-reading every row.
            SdlReferals.Reload();
            return true;
        }
    }

    /// <summary>
    /// A class to handle SdlReferal objects.
    /// </summary>
    public class SdlReferals
    {
        public SdlReferals()
        {
        }

        /// <summary>
        /// Reads every referral, active or not, ordered by name, and wraps any failure in a new
        /// exception.
        /// </summary>
        public static List<SdlReferal> LoadAll()
        {
            string sql;

            List<SdlReferal> tmpSdlReferal = new List<SdlReferal>();

            try
            {
                sql = "SELECT ReferalID,IsActive,Name FROM SdlReferals ORDER BY Name";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(sql);
                    using (IDataReader SQLdta = DB.ExecuteReader())
                    {
                        while (SQLdta.Read())
                        {
                            SdlReferal pInfo = new SdlReferal();
                            pInfo.ReferalID = DB.SQLGetId(SQLdta, 0);
                            pInfo.IsActive = SQLdta.GetBoolean(1);
                            pInfo.Name = SQLdta.GetString(2);

                            tmpSdlReferal.Add(pInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the Referal Information!", ex);
            }
            return tmpSdlReferal;
        }

        /// <summary>
        /// Does a linear search of the cached list. It returns an empty string when the cache is
        /// null, refID is zero or negative, or no entry matches.
        /// </summary>
        public static string getName(int refID)
        {
            if (SdlCache.Referals != null && refID > 0)
            {
                foreach (SdlReferal r in SdlCache.Referals)
                {
                    if (refID == r.ReferalID)
                    {
                        return r.Name;
                    }
                }
            }
            return "";
        }

        public static void Reload()
        {
            SdlCache.Referals = LoadAll();
        }
    }
}
