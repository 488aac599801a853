/*
 * Reads and writes levy definitions and the link tables that tie levies to rate names and to
 * taxes. LoadAll returns every levy row. Save inserts or updates one levy and then refreshes
 * SdlCache.Levies through LoadAll, and both the name, description and amount-type lookups and
 * GetLevies read that cache. PutLevies and PutTaxes replace all of a parent's links: they delete
 * every row for the parent, then insert one row per item with a fresh sequence ID. Database errors
 * are rethrown wrapped, naming the ID involved where there is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;

namespace BelraBex
{
    public class SdhLevies
    {
        public SdhLevies()
        {
        }
        #region Static Methods
        ///-----------------------------------------------
        /// <summary>	Load all levies.</summary>
        /// <param name="pCheckTransExist">	True to check trans exist.</param>
        /// <returns>	null if it fails, else.</returns>
        public static List<LevyInfo> LoadAll(bool pCheckTransExist = false)
        {
            byte amountType;
            string qrystr;
            List<LevyInfo> newlevyInfos = new List<LevyInfo>();
            try
            {
                // Both branches produce a ninth column holding the text TRUE or FALSE, so the
                // reader can always parse column 8 the same way. The EXISTS subquery runs once per
                // levy row, so the checking form costs more.
                qrystr = "SELECT  LevyID,VenueID,Name,Description,Amount,AmountType,AccomOnly,IsActive" + (pCheckTransExist ?
                            ",CASE WHEN EXISTS (SELECT 1 FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.LevyID=SdlLevies.LevyID) THEN 'TRUE' ELSE 'FALSE' END AS TransExist" :
                            ",(SELECT 'FALSE')") + " FROM SdlLevies ORDER BY LevyID";
                using (IDatabase iDbase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    iDbase.CreateCommand(qrystr, null);
                    iDbase.SetCommandTimeout(0);
                    using (System.Data.Common.DbDataReader cursor = iDbase.ExecuteReader())
                    {
                        while (cursor.Read())
                        {
                            LevyInfo newLevy = new LevyInfo();
                            newLevy.mLevyID = cursor.GetInt32(0);
                            newLevy.mVenueID = cursor.GetInt32(1);
                            newLevy.mName = cursor.GetString(2).Trim();
                            // A null description becomes an empty string; name and the other
                            // columns are read as non-null.
                            newLevy.mDescription = cursor.IsDBNull(3) ? "" : cursor.GetString(3).Trim();
                            newLevy.mAmount = cursor.GetDouble(4);
                            // AmountType is stored as a byte and cast straight to the enum, so
                            // stored values must match the enum's numbering.
                            amountType = cursor.GetByte(5);
                            newLevy.mAmountType = (Enums.LevyAmountTypes)amountType;
                            newLevy.mAccomOnly = cursor.GetBoolean(6);
                            newLevy.mIsActive = cursor.GetBoolean(7);
                            // Convert.ToBoolean parses the TRUE/FALSE text, ignoring case.
                            newLevy.mTransExist = Convert.ToBoolean(cursor.GetString(8).Trim());
                            newlevyInfos.Add(newLevy);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load all the Levies", ex);
            }
            return newlevyInfos;
        }

        ///-----------------------------------------------
        /// <summary>	Saves a levy to the database, inserting it when it is new.</summary>
        /// <param name="pLevyInfo">	Information describing the level.</param>
        /// <returns>	true if it succeeds, false if it fails.</returns>
        public static bool Save(ref LevyInfo pLevyInfo)
        {
            bool retval = false;
            string qrystr;
            // A non-positive ID marks a new levy. It is given the active venue, is forced active
            // and takes the next SdlLevies sequence value, so values the caller set for these are
            // overwritten.
            if (pLevyInfo.mLevyID <= 0)
            {
                pLevyInfo.mVenueID = SdlCache.ActiveVenue.VenueID;
                pLevyInfo.mIsActive = true;
                pLevyInfo.mLevyID = SdlSequence.GetNextValue("SdlLevies");
                qrystr = "INSERT INTO SdlLevies (LevyID,VenueID,Name,Description,Amount,AmountType,AccomOnly,IsActive) " +
                            "VALUES (" +
                            SBase.Utils.SQLSetIdStr(pLevyInfo.mLevyID) + "," +
                            SBase.Utils.SQLSetIdStr(pLevyInfo.mVenueID) + "," +
                            SBase.Utils.SQLString(pLevyInfo.mName) + "," +
                            SBase.Utils.SQLString(pLevyInfo.mDescription, true) + "," +
                            pLevyInfo.mAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
                            ((int)pLevyInfo.mAmountType).ToString() + "," +
                            DatabaseHandlers.DatabaseHandler.SQLBoolean(pLevyInfo.mAccomOnly) + "," +
                            DatabaseHandlers.DatabaseHandler.SQLBoolean(pLevyInfo.mIsActive) + ")";
            }
            else
            {
                // An update writes every column from pLevyInfo, including venue and active flag,
                // as given by the caller.
                qrystr = "UPDATE SdlLevies " +
                            "SET " +
                            " VenueID=" + SBase.Utils.SQLSetIdStr(pLevyInfo.mVenueID) + "," +
                            " Name=" + SBase.Utils.SQLString(pLevyInfo.mName) + "," +
                            " Description=" + SBase.Utils.SQLString(pLevyInfo.mDescription, true) + "," +
                            " Amount=" + pLevyInfo.mAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
                            " AmountType=" + ((int)pLevyInfo.mAmountType).ToString() + "," +
                            " AccomOnly=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pLevyInfo.mAccomOnly) + "," +
                            " IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pLevyInfo.mIsActive) +
                            " WHERE LevyID=" + pLevyInfo.mLevyID.ToString();
            }
            try
            {
                using (IDatabase iDbase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    iDbase.CreateCommand(qrystr, null);
                    // True when at least one row changed; an update whose LevyID is not in the
                    // table returns false without an exception.
                    retval = iDbase.ExecuteNonQuery() > 0 ? true : false;
                }
                // The cache is reloaded after every successful write so the cache-based lookups
                // see the change. A failure here is reported as a failure to save.
                SdlCache.Levies = SdhLevies.LoadAll(false);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save LevyID=" + pLevyInfo.mLevyID.ToString(), ex);
            }
            return retval;
        }

        ///-----------------------------------------------
        /// <summary>	Gets the levies used for rate name level.</summary>
        /// <param name="pRateNameID">	Identifier for the rate.</param>
        /// <returns>	null if it fails, else.</returns>
        public static List<RateLevyInfo> GetLevies(int pRateNameID)
        {
            List<RateLevyInfo> levyInfos = null;
            if (pRateNameID <= 0) return null;

            try
            {
                levyInfos = new List<RateLevyInfo>();
                LevyInfo newLevy;
                RateLevyInfo newRateLevy;
                string qrystr = "SELECT LevyID, LevyRateType FROM SxRateNameLevy WHERE RateNameID=" +
                                    pRateNameID.ToString() + " AND LevyID in (SELECT LevyID FROM SdlLevies WHERE IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")";
                using (IDatabase iDbase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    iDbase.CreateCommand(qrystr, null);
                    using (System.Data.Common.DbDataReader cursor = iDbase.ExecuteReader())
                    {
                        while (cursor.Read())
                        {
                            // First pass: only the levy ID and rate type come from the link table;
                            // the rest of each LevyInfo is filled from the cache below.
                            newLevy = new LevyInfo();
                            newLevy.mLevyID = cursor.GetInt32(0);

                            newRateLevy = new Structs.RateLevyInfo();
                            newRateLevy.mLevyInfo = newLevy;
                            newRateLevy.mLevyRateType = cursor.GetInt32(1);
                            levyInfos.Add(newRateLevy);
                        }
                    }
                    // When SdlCache.Levies is null this step is skipped and the entries keep only
                    // their IDs, with no taxes attached.
                    if (levyInfos != null && SdlCache.Levies != null)
                    {
                        for (int i = 0; i < levyInfos.Count; i++)
                        {
                            Structs.RateLevyInfo newL = levyInfos[i];
                            // Only a cached entry with a positive ID replaces the bare entry;
                            // otherwise the entry keeps just the ID read from the link table.
                            var newLevyX = SdlCache.Levies.FirstOrDefault(l => l.mLevyID == levyInfos[i].mLevyInfo.mLevyID);
                            if (newLevyX.mLevyID > 0)
                                newL.mLevyInfo = newLevyX;
                            // Taxes are fetched for each levy, using the ID even when the cache
                            // had no match.
                            newL.mTaxes = SdhTaxes.GetLevyTaxInfos(newL.mLevyInfo.mLevyID);
                            // newL is a copy taken out of the list, so it is written back to keep
                            // the changes.
                            levyInfos[i] = newL;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting the Levies used by RateNameID=" + pRateNameID.ToString(), ex);
            }

            // An empty result is turned into null here, matching the early return for a bad rate
            // ID.
            if (levyInfos.Count > 0)
                return levyInfos;
            else
                return null;
        }


        ///-----------------------------------------------
        /// <summary>	Releates a list of levies to a rate name. Current satus are deleted.</summary>
        /// <param name="pRateNameID">	Identifier for the rate.</param>
        /// <param name="pLevyInfos"> 	Information describing the levy infoes.</param>
        /// <returns>	true if it succeeds, false if it fails.</returns>
        public static bool PutLevies(int pRateNameID, List<RateLevyInfo> pLevyInfos)
        {
            int newLinkId;
            bool retVal = true;
            // A non-positive rate ID returns false without touching the database.
            if (pRateNameID <= 0) return false;

            try
            {
                // All existing links for the rate are deleted first; a null list therefore just
                // clears them, and duplicates in the list are inserted as separate rows.
                string qrystr = "DELETE FROM SxRateNameLevy WHERE RateNameID=" + pRateNameID.ToString();
                using (IDatabase iDbase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    iDbase.CreateCommand(qrystr, null);
                    iDbase.ExecuteNonQuery();
                    if (pLevyInfos != null)
                    {
                        for (int i = 0; i < pLevyInfos.Count; i++)
                        {
                            //get an id for each row
                            newLinkId = SdlSequence.GetNextValue("SxRateNameLevy");

                            // Each row gets its own new link ID from the sequence and its own
                            // command with fresh parameters.
                            qrystr = "INSERT INTO SxRateNameLevy (LinkID, RateNameID, LevyID, LevyRateType) VALUES (@LinkID,@RateNameID,@LevyID,@LevyRateType)";
                            iDbase.CreateCommand(qrystr, null);

                            iDbase.AddParameter("@LinkID", System.Data.DbType.Int32, newLinkId, System.Data.ParameterDirection.Input);
                            iDbase.AddParameter("@RateNameID", System.Data.DbType.Int32, pRateNameID, System.Data.ParameterDirection.Input);
                            iDbase.AddParameter("@LevyID", System.Data.DbType.Int32, pLevyInfos[i].mLevyInfo.mLevyID, System.Data.ParameterDirection.Input);
                            iDbase.AddParameter("@LevyRateType", System.Data.DbType.Int32, pLevyInfos[i].mLevyRateType, System.Data.ParameterDirection.Input);
                            // A row that inserts nothing makes the result false, but the loop goes
                            // on with the remaining rows.
                            if (iDbase.ExecuteNonQuery() < 1) retVal = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error updating Levies for RateName=" + pRateNameID.ToString(), ex);
            }
            return retVal;
        }

        ///-----------------------------------------------
        /// <summary>	Updates the SxLevyTax. Deleted old status. </summary>
        /// <param name="pLevyID"> 	Identifier for the level.</param>
        /// <param name="pTaxIDs"> 	List of identifiers for the taxes.</param>
        /// <returns>	true if it succeeds, false if it fails.</returns>
        public static bool PutTaxes(int pLevyID, List<int> pTaxIDs)
        {
            int newLinkId;
            bool retVal = true;
            // Same replace-all pattern as PutLevies: a non-positive levy ID returns false, a null
            // list only deletes, and each tax gets a new link row.
            if (pLevyID <= 0) return false;

            try
            {
                string qrystr = "DELETE FROM SxLevyTax WHERE LevyID=" + pLevyID.ToString();
                using (IDatabase iDbase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    iDbase.CreateCommand(qrystr, null);
                    iDbase.ExecuteNonQuery();
                    if (pTaxIDs != null)
                    {
                        for (int i = 0; i < pTaxIDs.Count; i++)
                        {
                            //get an id for each row
                            newLinkId = SdlSequence.GetNextValue("SxLevyTax");
                            // No column list is given, so the values must follow the table's
                            // column order: link ID, levy ID, tax ID.
                            qrystr = "INSERT INTO SxLevyTax VALUES (@LinkID,@LevyID,@TaxID)";
                            iDbase.CreateCommand(qrystr, null);
                        
                            iDbase.AddParameter("@LinkID", System.Data.DbType.Int32, newLinkId, System.Data.ParameterDirection.Input);
                            iDbase.AddParameter("@LevyID", System.Data.DbType.Int32, pLevyID, System.Data.ParameterDirection.Input);
                            iDbase.AddParameter("@TaxID", System.Data.DbType.Int32, pTaxIDs[i], System.Data.ParameterDirection.Input);
                            if (iDbase.ExecuteNonQuery() < 1) retVal = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error updating Taxes for Levy=" + pLevyID.ToString(), ex);
            }
            return retVal;
        }

        ///-----------------------------------------------
        /// <summary>	Gets the levy description. </summary>
        /// <param name="pLevyID">	Identifier for the level.</param>
        /// <returns>	The levy description.</returns>
        public static string GetLevyDescription(int pLevyID)
        {
            // Each lookup below scans the cached levy list in order and returns the first match. A
            // null cache, a non-positive ID or an unknown ID all give the default.
            if (SdlCache.Levies != null && pLevyID > 0)
            {
                foreach (Structs.LevyInfo L in SdlCache.Levies)
                {
                    if (pLevyID == L.mLevyID) return L.mDescription;
                }
            }
            return "";
        }

        ///-----------------------------------------------
        /// <summary>	Gets a name of the levy. </summary>
        /// <param name="pLevyID">	Identifier for the level.</param>
        /// <returns>	The levy name.</returns>
        public static string GetLevyName(int pLevyID)
        {
            if (SdlCache.Levies != null && pLevyID > 0)
            {
                foreach (Structs.LevyInfo L in SdlCache.Levies)
                {
                    if (pLevyID == L.mLevyID) return L.mName;
                }
            }
            return "";
        }

        ///-----------------------------------------------
        /// <summary>	Gets the levy amount type. </summary>
        /// <param name="pLevyID">	Identifier for the level.</param>
        /// <returns>	The levy amount type.</returns>
        public static Enums.LevyAmountTypes GetLevyAmountType(int pLevyID)
        {
            if (SdlCache.Levies != null && pLevyID > 0)
            {
                foreach (Structs.LevyInfo L in SdlCache.Levies)
                {
                    if (pLevyID == L.mLevyID) return L.mAmountType;
                }
            }
            // An unknown levy reports Percentage, so a caller cannot tell a missing levy from a
            // percentage one.
            return Enums.LevyAmountTypes.Percentage;
        }


        #endregion

    }
}
