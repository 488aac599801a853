/*
 * Reads and adds the issue reason texts stored in SdlIssueReasons. LoadAll returns the active
 * reasons in ReasonID order. SaveNewReason inserts a new active reason under an id taken from
 * SdlSequence, unless a row with the same text already exists. Database failures in either method
 * are rethrown wrapped with a message.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace BelraBex
{
    public class IssueReasons
    {
        public static List<string> LoadAll()
        {
            List<string> issueReasons = new List<string>();
            try
            {
                string sql = "SELECT Reason FROM SdlIssueReasons WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " ORDER BY ReasonID";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            issueReasons.Add(db.SQLGetString(reader, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load all the IssueReasons", ex);
            }
            return issueReasons;
        }

        public static bool SaveNewReason(string pReason)
        {
            bool isSaved = false;
            string sql = "";
            // The duplicate check compares the exact reason text across all rows, active or not.
            // So a reason that exists only as inactive is not inserted again, and false is
            // returned.
            if (Utils.CountRows("SdlIssueReasons", "WHERE Reason=" + Utils.SQLString(pReason, false)) > 0)
            {
                // For an existing reason nothing is run.
                return isSaved;
            }
            else
            {
                int iActiveFinanceUserID = SdlSequence.GetNextValue("SdlIssueReasons");
                sql = "INSERT INTO SdlIssueReasons (ReasonID,Reason,IsActive) " +
                    "VALUES (" + Utils.SQLSetIdStr(iActiveFinanceUserID) + "," + Utils.SQLString(pReason, false) + "," +
                    DatabaseHandler.SQLBoolean(true) + ")";
            }
            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql);
                    db.ExecuteNonQuery();
                }
                // True is returned only once the insert has executed; a failed insert throws
                // rather than returning false.
                isSaved = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save Issue Reason", ex);
            }
            return isSaved;
        }
    }
}
