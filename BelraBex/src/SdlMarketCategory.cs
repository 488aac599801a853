/*
 * Keeps the list of market categories. SdlMarketCategory saves one row and then reloads the whole
 * shared list into SdlCache. SdlMarketCategories reads that list and looks up a category's name by
 * ID from the cache instead of the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;

namespace BelraBex
{
    public class SdlMarketCategory
    {
        private int mMarketCategoryID;
        private bool mIsActive;
        private string mName;

        #region properties

        public int MarketCategoryID
        {
            get
            {
                return mMarketCategoryID;
            }
            set
            {
                mMarketCategoryID = value;
            }
        }
        public bool IsActive
        {
            get
            {
                return mIsActive;
            }
            set
            {
                mIsActive = value;
            }
        }
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                // Trims on assignment; a null value is stored as null.
                mName = value == null ? value : value.Trim();
            }
        }
        #endregion

        /// <summary>
        /// An ID of -1 marks a new row: the next sequence value is assigned and the row is inserted
        /// as active, whatever IsActive holds. Any other ID updates IsActive and Name. Name must
        /// not be null, because it is read with ToString before binding. Errors are rethrown
        /// wrapped; on success the cache is rebuilt and true is returned.
        /// </summary>
        public bool Save()
        {
            string SQL;

            // A newly created object has ID 0, not -1, so callers must set -1 to get an insert
            // instead of an update.
            if (mMarketCategoryID == -1)
            {
                mMarketCategoryID = SdlSequence.GetNextValue("SdlMarketCategories");
                SQL = "INSERT INTO SdlMarketCategories " +
                    "(MarketCategoryID,IsActive,Name) " +
                    "VALUES (" +
                    SBase.Utils.SQLSetIdStr(mMarketCategoryID) +
                    "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                    ",@Name)";
            }
            else
            {
                SQL = "UPDATE SdlMarketCategories SET " +
                        "IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive) +
                        ",Name=@Name" +
                        " WHERE MarketCategoryID = " + mMarketCategoryID.ToString();
            }
            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase DBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DBase.CreateCommand(SQL,null);
                    DBase.AddParameter("@Name", System.Data.DbType.String, mName.ToString().Trim(), System.Data.ParameterDirection.Input);
                    DBase.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message,ex);
            }
            // Reloading after every save keeps SdlCache in step with the table, at the cost of one
            // full read.
            SdlCache.MarketCategories = SdlMarketCategories.LoadAll();
            return true;
        }
    }
    public class SdlMarketCategories
    {
        public SdlMarketCategories()
        {
        }
        /// <summary>
        /// Linear scan of the cache. Returns an empty string when the cache is null, the ID is zero
        /// or less, or no category matches.
        /// </summary>
        public static string GetName(int pMarketCategoryID)
        {
            if (SdlCache.MarketCategories != null && pMarketCategoryID > 0)
            {
                foreach (SdlMarketCategory mc in SdlCache.MarketCategories)
                {
                    if (pMarketCategoryID == mc.MarketCategoryID)
                    {
                        return mc.Name ;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Reads every category ordered by Name and maps a null Name to an empty string. Any
        /// failure is rethrown with a fixed message.
        /// </summary>
        public static List<SdlMarketCategory> LoadAll()
        {
            string SQL;
            List<SdlMarketCategory> RetList = new List<SdlMarketCategory>();
            try
            {
                SQL = "SELECT MarketCategoryID,IsActive,Name" +
                " FROM SdlMarketCategories ORDER BY Name";
                using (DatabaseHandlers.DatabaseInterface.IDatabase DBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DBase.CreateCommand(SQL,null);
                    using (DbDataReader results = DBase.ExecuteReader())
                    {
                        while (results.Read())
                        {
                            SdlMarketCategory cat  = new SdlMarketCategory();
                            cat.MarketCategoryID = DBase.SQLGetId(results,0);
                            cat.IsActive = results.GetBoolean(1);
                            cat.Name = results.IsDBNull(2) ? "" : results.GetString(2);
                            RetList.Add(cat);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the Market Category Information!",ex);
            }
            return RetList;
        }
        /// <summary>
        /// Replaces the cached list with a fresh read. If the read throws, the old list stays in
        /// place.
        /// </summary>
        public static void Reload()
        {
            SdlCache.MarketCategories = LoadAll();
        }
    }
}
