/*
 * Loads contact types from the shared contact type table and finds them by id in the cached list
 * SdlCache.LuContactTypes. LoadAll reads every row into a new SdlContactType and returns a new
 * list. GetContactType only searches the cache and never queries, so it returns null while that
 * cache is null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;

namespace BelraBex
{
    public class SdlContactTypes
    {
        public SdlContactTypes()
        {
        }

        /// <summary>
        /// Linear search that returns the first cached entry with a matching id; a null cache, a
        /// negative id or no match yields null, while id 0 is searched like any other.
        /// </summary>
        public static SdlContactType GetContactType(int contTypeID)
        {
            if (SdlCache.LuContactTypes != null)
            {
                if (contTypeID >= 0)
                {
                    foreach (SdlContactType ct in SdlCache.LuContactTypes)
                    {
                        if (contTypeID == ct.ContactTypeID)
                        {
                            return ct;
                        }
                    }
                }
            }

            return null;
        }

        public static List<SdlContactType> LoadAll()
        {
            string SQLstr;
            List<SdlContactType> contType = new List<SdlContactType>();

            try
            {
                // The table name comes from SdlCache.GetSharedTableName rather than being written
                // into the text.
                SQLstr = "SELECT ContactTypeID, Name, DataFlag, DisplayFlag FROM " + SdlCache.GetSharedTableName("SdlContactTypes");

                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(SQLstr);
                    using (DbDataReader rdr = mDatabase1.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            SdlContactType c = new SdlContactType();
                            c.ContactTypeID = rdr.GetInt32(0);
                            // Columns 0 to 2 are read without null checks, so a null id, name or
                            // data flag makes the reader throw and fails the whole load; only
                            // DisplayFlag falls back to 0 on null.
                            c.ContactTypeName = rdr.GetString(1);
                            c.DataFlag = rdr.GetInt32(2);
                            c.DisplayFlag = rdr.IsDBNull(3) ? 0 : rdr.GetInt32(3);

                            contType.Add(c);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is logged before the wrapped one is thrown to the caller.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SQL);
                throw new Exception("Could not load all the Contact Types", ex);
            }

            return contType;
        }

    }
}
