/*
 * Reads active POS revenue centres into a list, and checks POS terminal rows for use in
 * transactions and for name or number clashes. LoadPOSRevenues queries the database itself and
 * wraps any failure in a new exception. The two counting methods build WHERE clauses and pass them
 * to Utils.CountRows. CountTerminalsInfoInDB reports a clash through a response whose Result is
 * false, with a message.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    public class SdhPosTerminals
    {
        public static List<Structs.POSItem> LoadPOSRevenues()
        {
            List<Structs.POSItem> vPOSItems = new List<Structs.POSItem>();
            try
            {
                // Only active centres are read, in no set order; an empty table gives an empty
                // list, not null.
                string vSql = "SELECT POSRevenueID, Name " +
                              "FROM SdlPOSRevenueCentres " +
                              "WHERE IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);

                using (IDatabase vDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    vDatabase.CreateCommand(vSql, null);
                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        while (vReader.Read())
                        {
                            Structs.POSItem vNewPOSItem = new Structs.POSItem();
                            int lvValue = vDatabase.SQLGetId(vReader, 0);
                            vNewPOSItem.ID = Convert.ToInt32(lvValue);
                            vNewPOSItem.Name = vDatabase.SQLGetString(vReader, 1);
                            vPOSItems.Add(vNewPOSItem);
                        }
                    }
                }
            }
            catch (Exception vException)
            {
                // The inner message is copied into the outer one, so callers see the cause without
                // reading InnerException.
                throw new Exception("Could not load info: " + vException.Message, vException);
            }

            return vPOSItems;
        }

        /// <summary>
        /// Counts the terminal only when its number appears in transactions, i.e. when it is in
        /// use.
        /// </summary>
        public static int CountTerminalsInDB(int pTerminalID)
        {
            // IN compares whole values, so TerminalNo must equal an entire POSTerminalIDs value in
            // SdTransactions to count.
            return(Utils.CountRows("SdPosTerminals","WHERE POSTerminalID = "+ pTerminalID  + " AND TerminalNo IN (SELECT POSTerminalIDs FROM SdTransactions)"));
        }

        /// <summary>
        /// Name is checked before number, so when both clash only the name message is returned;
        /// Result true means no clash with any other terminal.
        /// </summary>
        public static Structs.ResponseStruct CountTerminalsInfoInDB(int pPosTerminalID, string pTerminalName, string pTerminalNo)
        {
            Structs.ResponseStruct response = new Structs.ResponseStruct();
            // ID stays -1 and CaptionText stays empty on every path; only Result and MessageText
            // change.
            response.ID = -1;
            response.Result = true;
            response.CaptionText = "";
            response.MessageText = "";

            // Rows with the terminal's own ID are left out, so saving a terminal under its current
            // name is not a clash.
            if (Utils.CountRows("SdPosTerminals", "WHERE TerminalName=" + Utils.SQLString(pTerminalName,false) + " " +
                "AND PosTerminalID<>" + Utils.SQLSetIdStr(pPosTerminalID)) != 0)
            {
                response.MessageText = "Terminal name already exists !\nPlease change terminal name first !";
                response.Result = false;
                return response;
            }

            // The number is compared as quoted text, and the terminal's own row is left out as in
            // the name check.
            if (Utils.CountRows("SdPosTerminals", "WHERE TerminalNo = " + Utils.SQLString(pTerminalNo, false) + " AND PosTerminalID <> " + Utils.SQLSetIdStr(pPosTerminalID)) != 0)
            {
                response.MessageText = "Terminal number already exists !\nPlease change terminal number first !";
                response.Result = false;
                return response;
            }

            return response;
        }
    }
}
