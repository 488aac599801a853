/*
 * Maintains the second shared contact-text lookup, stored in the table named by
 * SdlCache.GetSharedTableName and cached in SdlCache.ContactText2s. An SdlContactText2 saves
 * itself by insert or update and then reloads the full cached list. SdlContactText2s loads that
 * list, maps an id to its name using only the cache, and maps a name to its id with a database
 * query. Failures are written to Utils.WriteLog and then rethrown inside a new Exception.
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
    public class SdlContactText2
    {
        /// <summary>
        /// -1 means the entry has never been saved; Save inserts only when the id equals -1
        /// exactly.
        /// </summary>
        int mContacText2ID;
        bool mIsActive;
        string mName;

        public int ContactText2ID { get { return mContacText2ID; } set { mContacText2ID = value; } }
        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }
        public string Name { get { return mName; } set { mName = value; } }

        public SdlContactText2()
        {
            mContacText2ID = -1;
            mIsActive = true;
            mName = "";
        }

        /// <summary>
        /// Returns true after a successful write; errors throw rather than return false. New rows
        /// are always written as active, whatever IsActive holds, while updates write the current
        /// flag. The id drawn from SdlSequence stays in the field even if the insert fails, so
        /// saving the same object again runs the update branch.
        /// </summary>
        public bool Save()
        {
            string sql;

            if (mContacText2ID == -1)
            {
                mContacText2ID = SdlSequence.GetNextValue("SdlContactText2s");
                sql = "INSERT INTO " + SdlCache.GetSharedTableName("SdlContactText2s") + "    (ContactText2ID,IsActive,Name) VALUES (" +
                    Utils.SQLSetIdStr(mContacText2ID) + "," + DatabaseHandler.SQLBoolean(true) + ",@Name)";
            }
            else
            {
                sql = "UPDATE " + SdlCache.GetSharedTableName("SdlContactText2s") + " SET  IsActive= " + DatabaseHandler.SQLBoolean(mIsActive) + ",Name= @Name" +  " WHERE ContactText2ID =" + mContacText2ID.ToString();
            }
            try
            {
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    // The @Name parameter is bound on both the insert and update paths; null is
                    // stored as an empty string.
                    oDB.AddParameter("@Name", DbType.String, mName ?? "", ParameterDirection.Input);
                    oDB.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not save Contact Text2 " + mContacText2ID.ToString(), e);
            }
            // Reached only after a successful write, so the cache is refreshed only after a change
            // has been saved.
            SdlCache.ContactText2s = SdlContactText2s.LoadAll();
            return true;
        }
    }

    public class SdlContactText2s
    {
        public SdlContactText2s(){}

        /// <summary>
        /// Loads all entries regardless of IsActive, ordered by name, turning NULL names into empty
        /// strings; with no rows the list is empty.
        /// </summary>
        public static List<SdlContactText2> LoadAll()
        {
            string sql;
            List<SdlContactText2> lContactText2s = new List<SdlContactText2>();
            try
            {
                sql = "SELECT ContactText2ID,IsActive,Name FROM " + SdlCache.GetSharedTableName("SdlContactText2s") + " ORDER BY Name";
             
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            SdlContactText2 oRec = new SdlContactText2();
                            oRec.ContactText2ID = oDB.SQLGetId(oReader, 0);
                            oRec.IsActive = oReader.GetBoolean(1);
                            oRec.Name = oReader.IsDBNull(2) ? "" : oReader.GetString(2);
                            lContactText2s.Add(oRec);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not load Contact Text2s", e);
            }
            return lContactText2s;
        }

        /// <summary>
        /// Searches only the in-memory cache and returns the first name whose id matches. A null
        /// cache or an unknown id gives an empty string, and the database is never queried.
        /// </summary>
        public static string GetContactText2Name(int pID)
        {
            if (SdlCache.ContactText2s != null)
            {
                foreach (SdlContactText2 ctt2 in SdlCache.ContactText2s)
                {
                    if (ctt2.ContactText2ID == pID)
                    {
                        return ctt2.Name;
                    }
                }
            }
            return "";
        }


        /// <summary>
        /// Null or empty names short-circuit to -1 without opening a connection. Otherwise it
        /// queries the table for an exact name match, takes the id from the first row read, and
        /// keeps -1 when nothing matches.
        /// </summary>
        public static int GetContactText2ID(string pContactText2)
        {
            string sql;
            int lContactText2ID = -1;

            if (string.IsNullOrEmpty(pContactText2))
            {
                return lContactText2ID;
            }
            try
            {
                sql = "SELECT ContactText2ID FROM " + SdlCache.GetSharedTableName("SdlContactText2s") + " (NOLOCK) WHERE Name = @Name";

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    oDB.AddParameter("@Name", DbType.String, pContactText2, ParameterDirection.Input);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        if (oReader.Read())
                        {
                            lContactText2ID = oDB.SQLGetId(oReader, 0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not load Contact Text1s", e);
            }
            return lContactText2ID;
        }
       
    }
}
