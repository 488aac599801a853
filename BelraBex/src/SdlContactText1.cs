/*
 * Maintains the shared lookup list behind SdlCache.ContactText1s, stored in the table named by
 * SdlCache.GetSharedTableName. SdlContactText1 is one entry: it inserts or updates itself and then
 * reloads the whole cached list. SdlContactText1s loads that list, finds an id by exact name in
 * the database, and finds a name by id in the cached list only. Errors are logged with
 * Utils.WriteLog and rethrown wrapped with the original as inner exception.
 */
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class SdlContactText1
    {
        /// <summary>
        /// -1 marks an unsaved entry and is the exact value Save tests to choose the insert.
        /// </summary>
        int mContacText1ID;
        bool mIsActive;
        string mName;

        public int ContactText1ID { get { return mContacText1ID; } set { mContacText1ID = value; } }
        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }
        public string Name { get { return mName; } set { mName = value; } }

        public SdlContactText1()
        {
            mContacText1ID = -1;
            mIsActive = true;
            mName = "";
        }

        /// <summary>
        /// Returns true on success; failures throw instead. An insert stores IsActive as true
        /// whatever the field holds, while an update writes the current flag. The sequence value is
        /// put in the field before the statement runs and is not reset if it fails, so a later Save
        /// on the same object takes the update path.
        /// </summary>
        public bool Save()
        {
            string sql;

            if (mContacText1ID == -1)
            {
                mContacText1ID = SdlSequence.GetNextValue("SdlContactText1s");
                sql = "INSERT INTO " + SdlCache.GetSharedTableName("SdlContactText1s") + "    (ContactText1ID,IsActive,Name) VALUES (" +
                    Utils.SQLSetIdStr(mContacText1ID) + "," + DatabaseHandler.SQLBoolean(true) + ",@Name)"; 
            }
            else
            {
                sql = "UPDATE " + SdlCache.GetSharedTableName("SdlContactText1s") + " SET  IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) +  ",Name =@Name" +  " WHERE ContactText1ID =" + mContacText1ID.ToString();
            }
            try
            {
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    // Name goes through a parameter on both paths, and a null name is stored as an
                    // empty string.
                    oDB.AddParameter("@Name", DbType.String, mName ?? "", ParameterDirection.Input);
                    oDB.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not save Contact Text1 " + mContacText1ID.ToString(), e);
            }
            // Runs only after the write succeeded, replacing the cached list so
            // GetContactText1Name sees the change.
            SdlCache.ContactText1s = SdlContactText1s.LoadAll();
            return true;
        }
    }

    public class SdlContactText1s
    {
        public SdlContactText1s(){}

        /// <summary>
        /// Returns every entry, active or not, sorted by name, with NULL names as empty strings; an
        /// empty table gives an empty list, not null.
        /// </summary>
        public static List<SdlContactText1> LoadAll()
        {
            string sql;
            List<SdlContactText1> lContactText1s = new List<SdlContactText1>();
            try
            {
                sql = "SELECT ContactText1ID,IsActive,Name FROM " + SdlCache.GetSharedTableName("SdlContactText1s") + " ORDER BY Name";
             
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            SdlContactText1 oRec = new SdlContactText1();
                            oRec.ContactText1ID = oDB.SQLGetId(oReader, 0);
                            oRec.IsActive = oReader.GetBoolean(1);
                            oRec.Name = oReader.IsDBNull(2) ? "" : oReader.GetString(2);
                            lContactText1s.Add(oRec);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not load Contact Text1s", e);
            }
            return lContactText1s;
        }


        /// <summary>
        /// Looks up an exact name match in the database, not the cache. Null or empty input returns
        /// -1 without a query, as does a name with no row; if several rows share the name, the
        /// first row read is used.
        /// </summary>
        public static int GetContactText1ID(string pContactText1)
        {
            string sql;
            int lContactText1ID = -1;

            if (string.IsNullOrEmpty(pContactText1))
            {
                return lContactText1ID ;
            }
            try
            {
                sql = "SELECT ContactText1ID FROM " + SdlCache.GetSharedTableName("SdlContactText1s") + " (NOLOCK) WHERE Name = @Name";

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    oDB.AddParameter("@Name", DbType.String, pContactText1, ParameterDirection.Input);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        if (oReader.Read())
                        {
                            lContactText1ID = oDB.SQLGetId(oReader, 0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not load Contact Text1s", e);
            }
            return lContactText1ID;
        }

        /// <summary>
        /// Does a linear scan of the cached list only. It returns the first match's name, or an
        /// empty string when the cache is null or no entry has the id.
        /// </summary>
        public static string GetContactText1Name(int pID)
        {
            if (SdlCache.ContactText1s != null)
            {
                foreach (SdlContactText1 ct1 in SdlCache.ContactText1s)
                {
                    if (ct1.ContactText1ID == pID)
                    {
                        return ct1.Name ;
                    }
                }
            }
            return "";
        }

    }
}
