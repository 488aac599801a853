using System;
using System.Data;
using System.Collections;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// RefreshInfo is based on private Hashtable containing a list of table names and the following data as stored in the 'SsRefreshes' table:
    ///     1. refreshID: to identify the record.
    ///     2. refreshStamp: as last read by this object.
    ///
    /// This class should be used to determine if there is a need to reload a specific table into memeory.
    ///
    /// Note       : The table name is always the key.
    /// System refresh database name: SsRefreshes
    /// </summary>
    public class SdlRefresh
    {
        /// <summary>
        /// Table name mapped to its refresh id and the LastUpdate stamp last seen by this instance.
        /// </summary>
        private Hashtable mRefreshList = new Hashtable();

        public SdlRefresh()
        {
            loadRefreshList();
        }

        /// <summary>
        /// Read all the refresh information from the 'SsRefreshes' table.
        /// </summary>
        private bool loadRefreshList()
        {
            string lTableName;
            Structs.SdlOneRefresh lRefreshInfo;
            bool res = false;

            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand("SELECT RefreshID, [Name], LastUpdate FROM SsRefreshes");
                using (IDataReader SQLdta = DB.ExecuteReader())
                {
                    while (SQLdta.Read())
                    {
                        lRefreshInfo = new Structs.SdlOneRefresh();
                        lRefreshInfo.refreshID = SQLdta.GetInt32(0);
                        lTableName = SQLdta.GetString(1);
                        lRefreshInfo.refreshStamp = SQLdta.GetDateTime(2);
                        // Hashtable.Add throws on a repeated name, so names in SsRefreshes must be
                        // unique.
                        mRefreshList.Add(lTableName, lRefreshInfo);
                        res = true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// If the last date when the database was compared is less than the current refreshStamp in the database the refreshStamp will
        /// be updated and return true. If not, false will be returned.
        /// </summary>
        /// <param name="pRefreshName">The refresh name to identify in the hastable.</param>
        public bool MustRefresh(string pRefreshName)
        {
            Structs.SdlOneRefresh lRefreshInfo;
            DateTime dbLastUpdate;

            bool res = false;

            // An unknown name gives null here, and the unboxing cast throws.
            lRefreshInfo = (Structs.SdlOneRefresh)mRefreshList[pRefreshName];

            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand("SELECT LastUpdate FROM SsRefreshes WHERE RefreshID = @RefreshID");
                DB.AddParameter("@RefreshID", DbType.Int32, lRefreshInfo.refreshID, ParameterDirection.Input);

                using (IDataReader SQLdta = DB.ExecuteReader())
                {
                    if (SQLdta.Read())
                    {
                        dbLastUpdate = SQLdta.GetDateTime(0);
                        // Only a strictly newer stamp counts. The stored stamp moves forward, so
                        // the same change reports true only once per instance.
                        if (dbLastUpdate > lRefreshInfo.refreshStamp)
                        {
                            res = true;
                            lRefreshInfo.refreshStamp = dbLastUpdate;
                            // The entry holds a boxed copy, so the changed value must be stored
                            // back for the new stamp to be kept.
                            mRefreshList[pRefreshName] = lRefreshInfo;
                            System.Diagnostics.Trace.WriteLine("Must update " + pRefreshName);
                        }
                        else
                            System.Diagnostics.Trace.WriteLine("Must NOT update " + pRefreshName);
                    }
                }
            }
            return res;
        }
    }
}
