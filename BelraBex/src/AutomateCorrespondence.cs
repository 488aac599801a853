/*
 * Stores and reads the automated-correspondence rule list in the SdlAutomateEntries table, and
 * answers two yes/no questions from it. SaveAutomateEntries replaces the whole table with the
 * given list. LoadAutomateEntries reads every row back into AutomateEntry values, and both query
 * methods call it and inspect the result. Entry 0 is treated apart: AutomateCorrespondences and
 * the pCheckStatus branch look only at it, while the other branch scans from index 1. Each method
 * opens its own database handler and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using SBase;
using static BelraBex.Structs;

namespace BelraBex
{
    public class AutomateCorrespondence
    {
        #region Public Methods
        /// <summary>
        /// Returns false without touching the table when the list is null or empty. Otherwise it
        /// rewrites the table, inserting one row per entry in list order, and returns true. Any
        /// failure is rethrown wrapped, with the original as the inner exception.
        /// </summary>
        public static bool SaveAutomateEntries(List<AutomateEntry> pAutomateEntries)
        {
            string lSQL;
            
            try
            {
                if (pAutomateEntries != null && pAutomateEntries.Count > 0)
                {
                    using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        // Deleting every row first makes the save a full replacement, so rows not
                        // in the list are removed.
                        lDb.CreateCommand("DELETE FROM SdlAutomateEntries", null);
                        lDb.ExecuteNonQuery();
                        
                        foreach (AutomateEntry lAutomateEntry in pAutomateEntries)
                        {
                            // The key comes from SdlSequence for this table rather than from the
                            // entry, so every save assigns fresh IDs. Text goes through
                            // Utils.SQLString, booleans through SQLBoolean, and the two integers
                            // are written as decimal text.
                            lSQL = string.Concat("INSERT INTO SdlAutomateEntries ( AutomateEntryID,Active,SendDOC,SendSMS,DOCName,SMSText,RuleValue,DOCID) VALUES (",
                                                 SdlSequence.GetNextValue("SdlAutomateEntries").ToString(), ",",
                                                 DatabaseHandler.SQLBoolean(lAutomateEntry.Active), ",",
                                                 DatabaseHandler.SQLBoolean(lAutomateEntry.SendDOC), ",",
                                                 DatabaseHandler.SQLBoolean(lAutomateEntry.SendSMS), ",",
                                                 Utils.SQLString(lAutomateEntry.DOCName, true), ",",
                                                 Utils.SQLString(lAutomateEntry.SMSText, true), ",",
                                                 lAutomateEntry.RuleValue.ToString(), ",",
                                                 lAutomateEntry.DOCID.ToString() + ")");
                            lDb.CreateCommand(lSQL, null);
                            lDb.ExecuteNonQuery();
                        }
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save settings", ex);
            }
        }
        /// <summary>
        /// Columns are read by ordinal, so the SELECT list order must match indexes 0 to 6 below.
        /// AutomateEntryID is not read back. An empty table yields an empty list.
        /// </summary>
        static public List<AutomateEntry> LoadAutomateEntries()
        {
            string lSQL;
            AutomateEntry lAutomateEntry;
            List<AutomateEntry> lAutomateEntries = new List<AutomateEntry>();

            try
            {
                lSQL = "SELECT Active,SendDOC,SendSMS,DOCName,SMSText,RuleValue,DOCID FROM SdlAutomateEntries";
                using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDb.CreateCommand(lSQL, null);
                    using (DbDataReader lReader = lDb.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lAutomateEntry = new AutomateEntry();
                            lAutomateEntry.Active = lReader.GetBoolean(0);
                            lAutomateEntry.SendDOC = lReader.GetBoolean(1);
                            lAutomateEntry.SendSMS = lReader.GetBoolean(2);
                            // Text is trimmed, so padding stored in the column is not returned.
                            lAutomateEntry.DOCName = lDb.SQLGetString(lReader, 3).Trim();
                            lAutomateEntry.SMSText = lDb.SQLGetString(lReader, 4).Trim();
                            lAutomateEntry.RuleValue = lReader.GetInt32(5);
                            lAutomateEntry.DOCID = lReader.GetInt32(6);
                            lAutomateEntries.Add(lAutomateEntry);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load values", ex);
            }

            return lAutomateEntries;
        }

        /// <summary>
        /// With pCheckStatus true, returns only entry 0's Active flag. Otherwise it returns true if
        /// any entry from index 1 on is active, ignoring entry 0. Example: flags [true, false] give
        /// true for pCheckStatus true and false otherwise. No entries gives false.
        /// </summary>
        public static bool AutomateCorrespondenceActive(bool pCheckStatus)
        {
            List<AutomateEntry> lAutomateEntries = new List<AutomateEntry>();

            lAutomateEntries = LoadAutomateEntries();
            if (lAutomateEntries != null && lAutomateEntries.Count > 0)
            {
                if (pCheckStatus)
                {
                    return lAutomateEntries[0].Active;
                }
                else
                {
                    for (int lIndex = 1; lIndex < lAutomateEntries.Count; lIndex++)
                    {
                        if (lAutomateEntries[lIndex].Active == true)
                            return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True only when entries exist and entry 0 has SendSMS set. Later entries are never
        /// consulted.
        /// </summary>
        public static bool AutomateCorrespondences()
        {
            List<AutomateEntry> lAutomateEntries = new List<AutomateEntry>();

            lAutomateEntries = LoadAutomateEntries();
            if (lAutomateEntries != null && lAutomateEntries.Count > 0 && lAutomateEntries[0].SendSMS == true)
                return true;
            else 
                return false;
        }
        #endregion
    }
}
