/*
 * Keeps one user's report favorites, each a named heading with a list of report IDs, both in
 * memory and in the SdlReportFavorites table, where the IDs are stored as one comma-separated
 * string. loadAll reads the user's rows into mReportFavorites. SaveAll replaces all of the user's
 * rows by deleting them and inserting the in-memory list under new IDs from SdlSequence. AddHeader
 * and RenameHeader change the list and then save it in full, while RemoveHeader deletes a single
 * row by ID and reloads. Since every save renumbers the entries, IDs held from before a save no
 * longer match rows afterwards.
 */
using System;
using System.Collections.Generic;
using DatabaseHandlers.DatabaseInterface;
using System.Data.Common;

namespace BelraBex
{
    public class SdlReportFavorites
    {
        /// <summary>
        /// Null until loaded, and also null after loadAll finds no rows for the user, so readers
        /// must check for null.
        /// </summary>
        private List<Structs.ReportStruct> mReportFavorites = null;
        public List<Structs.ReportStruct> ReportFavorites 
        { 
            get 
            {
                return this.mReportFavorites;
            }
            set
            {
                this.mReportFavorites = value;
            }
        }
        /// <summary>
        /// User whose rows SaveAll deletes and inserts; each method that saves first overwrites it
        /// with its pUserID argument.
        /// </summary>
        private int mUserID = -1;
        /// <summary>
        /// Loads the user's favorites straight away; the field starts null, so loadAll runs and any
        /// exception it throws leaves the constructor.
        /// </summary>
        public SdlReportFavorites(int pUserID)
        {
            mUserID = pUserID;
            if (this.mReportFavorites == null)
            {
                this.loadAll(this.mUserID);
            }
        }

        public SdlReportFavorites()
        {
        }
        /// <summary>
        /// Clears the list, counts the user's rows and, only if there are any, reads
        /// ReportFavoriteID, Name and Reports for each one. It returns true when at least one entry
        /// was read. The count caps the read loop, so rows added between the count and the SELECT
        /// are not read. A NULL name becomes "Unknown", and a NULL or blank Reports value leaves
        /// mReports null. Otherwise the text is split on commas and each part converted, so
        /// "4,17,9" gives [4, 17, 9]. A part that is not an integer, such as the empty one in
        /// "4,,9", makes Convert.ToInt32 throw, surfacing as "Could not load Reports".
        /// </summary>
        public bool loadAll(int pUserID)
        {
            int count = 0;
            this.mReportFavorites = null;
            try
            {
                IDatabase DB;
                DB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler("");
                using (DB)
                {
                    // CountRows runs as its own query, separate from the SELECT below on DB.
                    int numRows = SBase.Utils.CountRows("SdlReportFavorites", "WHERE UserID=" + pUserID.ToString());
                    if (numRows > 0)
                    {
                        this.mReportFavorites = new List<Structs.ReportStruct>();
                        string SQL = "SELECT ReportFavoriteID,Name,Reports FROM SdlReportFavorites WHERE UserID=" + pUserID.ToString();
                        DB.CreateCommand(SQL);
                        DbDataReader rdr = DB.ExecuteReader();
                        using (rdr)
                        {
                            count = 0;
                            while (rdr.Read())
                            {
                                if (count >= numRows)
                                    break;
                                Structs.ReportStruct rf = new Structs.ReportStruct();
                                rf.mReportFavoriteID = DB.SQLGetId(rdr, 0);
                                if (rdr.IsDBNull(1))
                                    rf.mName = "Unknown";
                                else
                                    rf.mName = rdr.GetString(1);
                                rf.mReports = null;
                                if (!rdr.IsDBNull(2))
                                {
                                    String reports = rdr.GetString(2);
                                    if (reports.Trim().Length > 0)
                                    {
                                        char[] delim = new char[1];
                                        delim[0] = ',';
                                        string[] strReports = reports.Split(delim);
                                        if (strReports != null)
                                        {
                                            rf.mReports = new List<int>();
                                            for (int i = 0; i < strReports.Length; i++)
                                                rf.mReports.Add(Convert.ToInt32(strReports[i]));
                                        }
                                    }
                                }
                                this.mReportFavorites.Add(rf);
                                count++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load Reports", e);
            }
            return (count > 0);
        }
        /// <summary>
        /// Rewrites all of the user's rows from the in-memory list. It deletes every row with a
        /// non-null ID for pUserID, then inserts each entry under a new ID from the
        /// SdlReportFavorites sequence and stores that ID back into the list. It returns false only
        /// when the list is null, and true otherwise unless something throws; an empty list deletes
        /// the user's rows and inserts nothing. Errors are rethrown wrapped.
        /// </summary>
        public bool SaveAll(int pUserID)
        {
            int count;
            if (this.mReportFavorites == null)
                return false;
            if (this.mReportFavorites.Count < 0)
                return false;
            this.mUserID = pUserID;
            try
            {
                IDatabase DB;
                string SQL;
                DB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler("");
                using (DB)
                {
                    if (this.mReportFavorites.Count >= 0)
                    {
                        SQL = "DELETE FROM SdlReportFavorites WHERE ReportFavoriteID IS NOT NULL" + " AND UserID=" + this.mUserID.ToString();
                        DB.CreateCommand(SQL);
                        DB.ExecuteNonQuery();
                    }
                    for (int i = 0; i < this.mReportFavorites.Count; i++)
                    {
                        Structs.ReportStruct rf = this.mReportFavorites[i];
                        // Every save draws new IDs, so entry IDs change each time; two entries
                        // saved as 5 and 6 come back with the next two sequence values.
                        rf.mReportFavoriteID = SdlSequence.GetNextValue("SdlReportFavorites");
                        this.mReportFavorites[i] = rf;

                        SQL = "INSERT INTO SdlReportFavorites (ReportFavoriteID,Name,UserID,Reports) VALUES ("
                            + SBase.Utils.SQLSetIdStr(this.mReportFavorites[i].mReportFavoriteID)
                            + "," + Tables.SQLString("SdlReportFavorites", "Name", this.mReportFavorites[i].mName, false)
                            + "," + SBase.Utils.SQLSetIdStr(this.mUserID);
                        // Reports become a quoted list built by appending each ID plus a comma and
                        // then dropping the final character: [4, 17] gives '4,17', and a null or
                        // empty list gives '', which loadAll reads back as null.
                        SQL += ",'";
                        if (this.mReportFavorites[i].mReports != null && this.mReportFavorites[i].mReports.Count > 0)
                        {
                            for (count = 0; count < this.mReportFavorites[i].mReports.Count; count++)
                            {
                                SQL += this.mReportFavorites[i].mReports[count].ToString() + ",";
                            }
                            SQL = SQL.Substring(0, SQL.Length - 1);
                        }

                        SQL += "')";
                        DB.CreateCommand(SQL);
                        DB.ExecuteNonQuery();
                    }                    
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not save the Rate", e);
            }
            return true;
        }

        /// <summary>
        /// Appends an entry with ID -1, no reports and the name "Heading N", where N is the entry
        /// count after adding; with two existing entries the new one is "Heading 3". The whole list
        /// is then saved, which gives the new entry a real sequence ID in place of -1. Returns
        /// SaveAll's result.
        /// </summary>
        public bool AddHeader(int pUserID)
        {
            this.mUserID = pUserID;
            Structs.ReportStruct tmpStruct = new Structs.ReportStruct();
            if (this.mReportFavorites == null ||
                this.mReportFavorites.Count <= 0)
            {
                this.mReportFavorites = new List<Structs.ReportStruct>();
                tmpStruct.mReportFavoriteID = -1;
                tmpStruct.mName = "Heading 1";
                tmpStruct.mReports = null;
                this.mReportFavorites.Add(tmpStruct);
            }
            else
            {
                // The entries are copied into a new List, so code still holding the previous List
                // object does not see the added heading.
                List<Structs.ReportStruct> tmpList = new List<Structs.ReportStruct>();
                for (int i = 0; i < this.mReportFavorites.Count; i++)
                {
                    tmpList.Add(this.mReportFavorites[i]);
                }
                tmpStruct.mReportFavoriteID = -1;
                tmpStruct.mName = "Heading " + (this.mReportFavorites.Count + 1).ToString();
                tmpStruct.mReports = null;
                tmpList.Add(tmpStruct);
                this.mReportFavorites = tmpList;
            }
            return this.SaveAll(this.mUserID);
        }

        /// <summary>
        /// Deletes one row by ID without a user filter, then reloads pUserID's list and returns
        /// whether it is non-empty, so removing the last heading returns false even though the
        /// delete ran. IDs of zero or below, including the -1 of an unsaved heading, return false
        /// without touching the database.
        /// </summary>
        public bool RemoveHeader(int pReportFavoriteID, int pUserID)
        {
            if (pReportFavoriteID <= 0)
                return false;
            try
            {
                IDatabase DB;
                string SQL;
                DB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler("");
                using (DB)
                {
                    SQL = "DELETE FROM SdlReportFavorites WHERE ReportFavoriteID=" + pReportFavoriteID.ToString();
                    DB.CreateCommand(SQL);
                    DB.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not delete the report", e);
            }
            return this.loadAll(pUserID);
        }
        /// <summary>
        /// Renames the first entry with the given ID and saves the whole list, but only when the
        /// name actually changes. An unknown ID, an unchanged name or an empty list does nothing. A
        /// save renumbers every entry, so the ID passed in is stale afterwards.
        /// </summary>
        public void RenameHeader(int pReportFavoriteID, string pName, int pUserID)
        {
            if (this.mReportFavorites == null ||
                this.mReportFavorites.Count <= 0)
                return;
            
            for (int i = 0; i < this.mReportFavorites.Count; i++)
            {
                if (this.mReportFavorites[i].mReportFavoriteID == pReportFavoriteID)
                {
                    if (this.mReportFavorites[i].mName != pName)
                    {
                        this.mUserID = pUserID;
                        Structs.ReportStruct rf = this.mReportFavorites[i];
                        rf.mName = pName;
                        this.mReportFavorites[i] = rf;
                        this.SaveAll(this.mUserID);
                    }
                    break;
                }
            }
        }
    }
}
