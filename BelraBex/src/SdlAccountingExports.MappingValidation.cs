/*
 * Builds SQL filters and runs checks and totals for one accounting export, where the export is a
 * month end, a day end (sales recon) or a close-and-post batch. getExportIDString returns a WHERE
 * fragment that picks a table's rows for an export. The two Validate methods query
 * SdlPastelMappings to find taxes or revenue centres with no Xero mapping; they return false with
 * a "Continue?" prompt in pResponse when any are found. The Get* total helpers fill JObject lists
 * through TaxInvoices, RetainedCredits, Payments, ExpenseAllocations and CreditNotes, then sum
 * their "Total" or "Lines" values. GetAccountingData is the entry point that loads export data
 * and, when the venue posts summary totals, builds and posts summary lines.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json.Linq;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Returns a SQL condition with a leading space, chosen by export type and source table.
        /// Example: MonthEnd, "SdTransactions", 42 gives " MonthEndID=42". Tables not listed under
        /// MonthEnd or DayEnd, and every type other than the three handled, fall through to the
        /// Pastel_ExportID test at the end.
        /// </summary>
        private static string getExportIDString(int pExportID, int pAccountingType, string pFromTable)
        {
            switch ((Enums.ReportAccountingType)pAccountingType)
            {
                case Enums.ReportAccountingType.MonthEnd:
                    switch (pFromTable)
                    {
                        case "SdTransactions":
                            return " MonthEndID=" + pExportID.ToString();
                        // Invoices carry no export ID here, so they are picked by date. The window
                        // runs from after the previous export's date up to and including this
                        // export's date. '1753-1-1', the lowest SQL Server datetime, stands in
                        // when there is no earlier export, so the first export takes all older
                        // invoices.
                        case "SdInvoices":
                            return " IssueDate>ISNULL((SELECT TOP 1 MonthEndDate FROM SdlMonthEnds WITH (NOLOCK) WHERE MonthEndID<" + pExportID.ToString() + " ORDER BY MonthEndID DESC),'1753-1-1')AND IssueDate<=(SELECT MonthEndDate FROM SdlMonthEnds WITH (NOLOCK) WHERE MonthEndID=" + pExportID.ToString() + ")";
                        // Goods received detail is matched through its header by OrderNumber. A
                        // row is kept when the header was received strictly before this month
                        // end's date and, if an earlier month end exists, after the date of the
                        // latest earlier one. With no earlier month end, the MAX subquery is NULL,
                        // so every older receipt is taken.
                        case "SdlGoodsReceivedDetail":
                            return " ((SELECT H.DateTimeReceived FROM SdlGoodsReceivedHeader H WITH (NOLOCK) WHERE H.OrderNumber=SdlGoodsReceivedDetail.OrderNumber"
                            + " AND H.DateTimeReceived < (SELECT MonthEndDate FROM SdlMonthEnds (NOLOCK) WHERE MonthEndID=" + pExportID.ToString()
                            + ") AND (((SELECT MAX(MonthEndID) FROM SdlMonthEnds M (NOLOCK) WHERE M.MonthEndID < " + pExportID.ToString() + ") IS NULL)"
                            + " OR (H.DateTimeReceived > (SELECT MonthEndDate FROM SdlMonthEnds (NOLOCK) WHERE MonthEndID = ( SELECT MAX(MonthEndID)"
                            + " FROM SdlMonthEnds M (NOLOCK) WHERE M.MonthEndID < " + pExportID.ToString() + "))))) IS NOT NULL)";
                    }
                    // Reached only for a table not listed above, which then gets the
                    // Pastel_ExportID filter at the end.
                    break;
                case Enums.ReportAccountingType.DayEnd:
                    switch (pFromTable)
                    {
                        case "SdTransactions":
                            return " SalesReconID=" + pExportID.ToString();
                        case "SdInvoices":
                            // Same date window as the month-end invoice filter, but bounded by
                            // SdSalesRecon dates and IDs.
                            return " IssueDate>ISNULL((SELECT TOP 1 SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID<" + pExportID.ToString() + " ORDER BY SalesReconID DESC),'1753-1-1') AND IssueDate<=(SELECT SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=" + pExportID.ToString() + ")";
                        // Same receipt-date window as the month-end goods received case, using
                        // sales recon dates instead of month end dates.
                        case "SdlGoodsReceivedDetail":
                            return " ((SELECT H.DateTimeReceived FROM SdlGoodsReceivedHeader H WITH (NOLOCK) WHERE H.OrderNumber=SdlGoodsReceivedDetail.OrderNumber"
                            + " AND H.DateTimeReceived < (SELECT SalesReconDate FROM SdSalesRecon (NOLOCK) WHERE SalesReconID=" + pExportID.ToString()
                            + ") AND (((SELECT MAX(SalesReconID) FROM SdSalesRecon M (NOLOCK) WHERE M.SalesReconID < " + pExportID.ToString() + ") IS NULL)"
                            + " OR (H.DateTimeReceived > (SELECT SalesReconDate FROM SdSalesRecon (NOLOCK) WHERE SalesReconID = ( SELECT MAX(SalesReconID)"
                            + " FROM SdSalesRecon M (NOLOCK) WHERE M.SalesReconID < " + pExportID.ToString() + "))))) IS NOT NULL)";
                    }
                    break;
                // Close-and-post rows carry Pastel_ExportID directly. Goods received detail is the
                // exception: it is matched through its header's Pastel_ExportID.
                case Enums.ReportAccountingType.CloseAndPost:
                    if (pFromTable == "SdlGoodsReceivedDetail")
                    {
                        return " ((SELECT H.DateTimeReceived FROM SdlGoodsReceivedHeader H WITH (NOLOCK) WHERE H.OrderNumber=SdlGoodsReceivedDetail.OrderNumber AND H.Pastel_ExportID=" + pExportID.ToString() + ") IS NOT NULL)";
                    }
                    else
                    {
                        return " Pastel_ExportID=" + pExportID.ToString();
                    }
            }
            // Used for MonthEnd or DayEnd tables not listed above and for any other export type.
            return " Pastel_ExportID=" + pExportID.ToString();
        }

        /// <summary>
        /// Method to retrieve taxes that are not mapped for the export
        /// </summary>
        /// <param name="pResponse">Provides response information</param>
        /// <param name="pExportID">the export id of the export type</param>
        /// <param name="pAccountingSystem">The accounting system; only system 2 is checked</param>
        /// <param name="pReportAccountingType">the export type Eg Day End or Month End</param>
        public static bool ValidateTaxMapping(out string pResponse, int pExportID, int pAccountingSystem, int pReportAccountingType)
        {
            // Returns true only when no unmapped tax was found. It returns false with a message
            // when the user must act or confirm.
            pResponse = "";
            // For any system other than Xero, the method returns false while pResponse stays
            // empty.
            if (pAccountingSystem != (int)Enums.AccountingSystem.Xero)
                return false;

            string zSql;
            string zTable;
            List<string> zlisTaxes = new List<string>();

            try
            {
                // Shared tail for the mapping subqueries: a mapping counts only when both TaxID
                // and InternalCode are set.
                string zWhere = "FROM SdlPastelMappings P WHERE P.TaxID IS NOT NULL AND InternalCode IS NOT NULL";

                // zTable names the SdTransactions column that ties a row to the export; unknown
                // types use Pastel_ExportID.
                switch ((Enums.ReportAccountingType)pReportAccountingType)
                {
                    case Enums.ReportAccountingType.MonthEnd:
                        zTable = "MonthEndID";
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        zTable = "SalesReconID";
                        break;
                    case Enums.ReportAccountingType.CloseAndPost:
                    default:
                        zTable = "Pastel_ExportID";
                        break;
                }

                using (IDatabase zDatabase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    if (pExportID > 0)
                    {
                        // Lists the tax names used on this export's transactions that have no
                        // mapping row. Grouping by Tax1_TaxID yields each tax once. Only
                        // Tax1_TaxID is checked.
                        zSql = "SELECT (SELECT name FROM SdlTaxes WHERE TaxID=SdTransactions.Tax1_TaxID) FROM SdTransactions WHERE "
                                 + zTable + "=" + pExportID.ToString()
                                 + " AND Tax1_TaxID IS NOT NULL GROUP BY Tax1_TaxID HAVING ((SELECT COUNT(*) " + zWhere + " AND P.TaxID=SdTransactions.Tax1_TaxID) <= 0) ORDER BY Tax1_TaxID";
                    }
                    else
                    {
                        // With no positive export ID, every active tax is checked. Column 0 holds
                        // the name when TaxID has no mapping. Column 1 holds the name plus " -
                        // Long Stay" when RuleActive is set and no mapping exists under the
                        // negated ID. Example: tax 5 with RuleActive needs mapping rows for TaxID
                        // 5 and TaxID -5; '' marks a mapped variant.
                        zSql = "SELECT (CASE WHEN (TaxID NOT IN (SELECT P.TaxID " + zWhere + ")) THEN (SELECT Name) ELSE (SELECT '') END),"
                        + "(CASE WHEN ((RuleActive = " + DatabaseHandler.SQLBoolean(true) + ") AND TaxID NOT IN (SELECT (-1 * P.TaxID) " + zWhere + ")) THEN (SELECT Name + ' - Long Stay') ELSE (SELECT '') END)"
                        + " FROM SdlTaxes WITH (NOLOCK)"
                        + " WHERE IsActive = " + DatabaseHandler.SQLBoolean(true) + " AND (TaxID NOT IN (SELECT P.TaxID " + zWhere + ") OR ((RuleActive = " + DatabaseHandler.SQLBoolean(true) + ") AND TaxID NOT IN (SELECT (-1 * P.TaxID) " + zWhere + " AND P.TaxID < 0)))";
                    }

                    zDatabase.CreateCommand(zSql);
                    zDatabase.SetCommandTimeout(0);

                    using (DbDataReader zReader = zDatabase.ExecuteReader())
                    {
                        while (zReader.Read())
                        {
                            string zTax = zDatabase.SQLGetString(zReader, 0);
                            // On the export path, the first non-empty name stops the read and
                            // returns a fixed message without listing names. A null name, from a
                            // TaxID with no SdlTaxes row, is skipped.
                            if (pExportID > 0)
                            {
                                if (string.IsNullOrEmpty(zTax))
                                    continue;

                                pResponse = "You need to first link the Xero tax codes before posting. Once completed please try again";
                                return false;
                            }

                            // The Contains test drops repeated names, so each name shows once in
                            // the prompt.
                            if (!string.IsNullOrEmpty(zTax) && !zlisTaxes.Contains(zTax))
                                zlisTaxes.Add(zTax);

                            zTax = zDatabase.SQLGetString(zReader, 1);
                            if (!string.IsNullOrEmpty(zTax) && !zlisTaxes.Contains(zTax))
                                zlisTaxes.Add(zTax);
                        }
                    }

                    // Found names are listed one per line under a header, ending with "Continue?".
                    // False is returned so the caller gets the prompt instead of a pass.
                    if (zlisTaxes.Count > 0)
                    {
                        pResponse = "The following taxes are not mapped with Xero.\n\nBy continueing these taxes will be created in Xero.\n";
                        foreach (string zTax in zlisTaxes)
                            pResponse += "\n" + zTax;

                        pResponse += "\n\nContinue?";
                        return false;
                    }
                }
            }
            catch (Exception pException)
            {
                // Logs the failure, then rethrows it wrapped as "Could not check export info" with
                // the original as the inner exception.
                SBase.Utils.WriteLog(pException, SBase.Utils.LogType.MethodFailure);
                throw new Exception("Could not check export info", pException);
            }

            return true;
        }

        /// <summary>
        /// Checks that the revenue group of each terminal on this export's transactions has a
        /// mapping with a PosRevenueID and a non-empty InternalGUID. It uses the same return
        /// convention as ValidateTaxMapping: false with empty pResponse for non-Xero systems, false
        /// with a prompt when unmapped centres exist, and true otherwise. There is no branch for a
        /// non-positive export ID.
        /// </summary>
        public static bool ValidateRevCentreMapping(out string pResponse, int pExportID, int pAccountingSystem, int pReportAccountingType)
        {
            pResponse = "";
            if (pAccountingSystem != (int)Enums.AccountingSystem.Xero)
                return false;

            string zSql;
            string zTable;
            List<string> zlisCentres = new List<string>();

            try
            {
                // A mapping whose InternalGUID equals Guid.Empty is not counted, so its centre is
                // reported as unmapped.
                string zWhere = "FROM SdlPastelMappings P WHERE P.PosRevenueID IS NOT NULL AND P.InternalGUID IS NOT NULL AND P.InternalGUID<>'" + Guid.Empty + "'";
                // Resolves a transaction's terminal RevGroup. Normally it matches TerminalID. For
                // 'POSAdmin' transactions it matches POSTerminalIDs instead, and only when that is
                // set. The subquery is used twice: once for the centre name and once for the
                // mapping count.
                string zTerminalRevGroup =
                    "(SELECT RevGroup FROM SdPOSTerminals PTS WHERE ((SdTransactions.TerminalID <> 'POSAdmin')"
                    + " AND (PTS.TerminalNo = SdTransactions.TerminalID)) OR ((SdTransactions.TerminalID = 'POSAdmin')"
                    + " AND (SdTransactions.POSTerminalIDs IS NOT NULL) AND (PTS.TerminalNo = SdTransactions.POSTerminalIDs)))";

                switch ((Enums.ReportAccountingType)pReportAccountingType)
                {
                    case Enums.ReportAccountingType.MonthEnd:
                        zTable = "MonthEndID";
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        zTable = "SalesReconID";
                        break;
                    case Enums.ReportAccountingType.CloseAndPost:
                    default:
                        zTable = "Pastel_ExportID";
                        break;
                }

                using (IDatabase zDatabase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Grouping by the two terminal columns gives one row per terminal combination.
                    // Several terminals can share a revenue group, so names can repeat.
                    zSql = "SELECT (SELECT name FROM SdlPOSRevenueCentres WHERE PosRevenueID=" + zTerminalRevGroup + ") AS RevCentreName"
                            + " FROM SdTransactions WHERE " + zTable + "=" + pExportID.ToString() + " GROUP BY SdTransactions.POSTerminalIDs,SdTransactions.TerminalID"
                            + " HAVING ((SELECT COUNT(*) " + zWhere + " AND P.PosRevenueID=" + zTerminalRevGroup + ") <= 0) ORDER BY RevCentreName";

                    zDatabase.CreateCommand(zSql);
                    zDatabase.SetCommandTimeout(0);

                    using (DbDataReader zReader = zDatabase.ExecuteReader())
                    {
                        while (zReader.Read())
                        {
                            string zCentreName = zDatabase.SQLGetString(zReader, 0);
                            // Null names, where no group or centre row was found, are skipped, and
                            // repeated names are dropped.
                            if (!string.IsNullOrEmpty(zCentreName) && !zlisCentres.Contains(zCentreName))
                                zlisCentres.Add(zCentreName);
                        }
                    }

                    if (zlisCentres.Count > 0)
                    {
                        pResponse = "The following Tracking Categories does not exists in Xero. New categories will automatically be created to enable the posting per revenue centre. Alternatively remove the setting to post by revenue centre.";
                        foreach (string zCentre in zlisCentres)
                            pResponse += "\n" + zCentre;

                        pResponse += "\n\nContinue?";
                        return false;
                    }
                }
            }
            catch (Exception pException)
            {
                SBase.Utils.WriteLog(pException, SBase.Utils.LogType.MethodFailure);
                throw new Exception("Could not check export info", pException);
            }

            return true;
        }

        /// <summary>
        /// Sums the Total of each line
        /// </summary>
        private static decimal getTotal(JToken pLines)
        {
            // Empty input gives 0. Example: lines with Total 10.50 and 4.25 give 14.75.
            decimal zTotal = 0;
            foreach (JToken zItem in pLines)
                zTotal += Convert.ToDecimal(zItem["Total"]);

            return zTotal;
        }

        private static decimal GetCharges(int pExportID)
        {
            decimal zTotal = 0;
            try
            {
                string zTable;
                List<JObject> zlisInvoices = new List<JObject>();

                //		Invoices for the day
                TaxInvoices(false, ref zlisInvoices, false, pExportID, pExportID, out zTable, -1);
                // An invoice's charge is the sum of its line totals, not a header total.
                foreach (JObject zInvoice in zlisInvoices)
                    zTotal += getTotal(zInvoice["Lines"]);

                //		Credits for the day
                RetainedCredits(false, ref zlisInvoices, pExportID, pExportID, out zTable, -1);
                // Adds "ReportTotal" for every object in the list after it has been passed to
                // RetainedCredits.
                foreach (JObject zInvoice in zlisInvoices)
                    zTotal += Convert.ToDecimal(zInvoice["ReportTotal"]);

                return zTotal;
            }
            catch (Exception zEx)
            {
                // Failures are wrapped without logging; the caller decides how to report them.
                throw new Exception("Could not generate totals", zEx);
            }
        }

        private static decimal GetPayments(int pExportID)
        {
            decimal zTotal = 0;
            try
            {
                string zTable;

                List<JObject> zlisPaymentTransactions = new List<JObject>();
                Payments(false, ref zlisPaymentTransactions, pExportID, pExportID, out zTable, -1);
                foreach (JObject zItem in zlisPaymentTransactions)
                {
                    // Counts rows with a payment type. It also counts expense rows whose type is a
                    // refund other than Gift or Wages. The sign is flipped, so a Total of 200 adds
                    // -200.
                    if (((int)zItem["PaymentTypeID"] > 0) || ((int)zItem["ExpenseTypeID"] > 0 && (int)zItem["ExpenseTypeID"] != ((int)Enums.LedgerTypes.Gift) && (int)zItem["ExpenseTypeID"] != ((int)Enums.LedgerTypes.Wages) && SdlCache.IsRefund((int)zItem["ExpenseTypeID"])))
                    {
                        zTotal += Convert.ToDecimal(zItem["Total"]) * -1;
                    }
                }

                return zTotal;
            }
            catch (Exception zEx)
            {
                throw new Exception("Could not generate totals", zEx);
            }
        }

        private static decimal GetOthers(int pExportID)
        {
            decimal zTotal = 0;

            try
            {
                string zTable;
                List<JObject> zlisPayments;

                //	Petty Cash payouts
                zlisPayments = new List<JObject>();
                Payments(false, ref zlisPayments, pExportID, pExportID, out zTable, -1);
                foreach (JObject zItem in zlisPayments)
                {
                    // Takes the expense rows that GetPayments' expense test rejects: Gift, Wages,
                    // or any type that is not a refund. Between the two methods, each such expense
                    // row is counted once.
                    if ((int)zItem["ExpenseTypeID"] > 0)
                    {
                        if ((int)zItem["ExpenseTypeID"] == ((int)Enums.LedgerTypes.Gift) || (int)zItem["ExpenseTypeID"] == ((int)Enums.LedgerTypes.Wages) || !SdlCache.IsRefund((int)zItem["ExpenseTypeID"]))
                        {
                            zTotal += Convert.ToDecimal(zItem["Total"]) * -1;
                        }
                    }
                }

                //	Expense allocations
                zlisPayments = new List<JObject>();
                // Expense allocations are added with their sign unchanged, unlike the payouts
                // above.
                ExpenseAllocations(false, ref zlisPayments, pExportID, pExportID, out zTable, -1);
                foreach (JObject zItem in zlisPayments)
                    zTotal += Convert.ToDecimal(zItem["Total"]);

                //	Credit notes
                List<JObject> zlisCredits = new List<JObject>();
                List<JObject> zlisDiscounts = new List<JObject>();
                CreditNotes(
                    false,
                    ref zlisCredits,
                    ref zlisDiscounts,
                    false,
                    pExportID,
                    pExportID,
                    out zTable,
                    -1);

                // Credit notes are totalled from their lines and negated. The discounts returned
                // in the second list are negated from their "Total".
                foreach (JObject zItem in zlisCredits)
                    zTotal += (getTotal(zItem["Lines"]) * -1);

                foreach (JObject zItem in zlisDiscounts)
                    zTotal += (Convert.ToDecimal(zItem["Total"]) * -1);

                return zTotal;
            }
            catch (Exception zEx)
            {
                throw new Exception("Could not generate totals", zEx);
            }
        }

        /// <summary>
        /// A non-positive export ID returns an empty JObject without touching the database.
        /// </summary>
        public static JObject GetAccountingData(int pAccountingType, int pExportID)
        {
            
            Int32 zExportID = pExportID;

            if (zExportID <= 0)
                return new JObject();

            JObject zReturn = new JObject();

            try
            {
                Structs.AccountingExportStruct zAccounting = new Structs.AccountingExportStruct();

                // Only the Journal type loads export data here, and it also fills zReturn.
                if (pAccountingType == (Int32)Enums.ReportAccountingType.Journal)
                    zAccounting = GetAccountingExportData(zExportID, out zReturn);

                // With summary totals on, month and day ends replace zAccounting with summary
                // data. Other types keep what was loaded above, or a default struct if nothing was
                // loaded.
                if (SdlCache.ActiveVenue.PostSummaryTotals)
                {
                    switch (pAccountingType)
                    {
                        case (Int32)Enums.ReportAccountingType.MonthEnd:
                            zAccounting = SdlMonthEnds.GetAcountingSummaryData(Enums.ReportAccountingType.MonthEnd, zExportID);
                            break;
                        case (Int32)Enums.ReportAccountingType.DayEnd:
                            zAccounting = SdlMonthEnds.GetAcountingSummaryData(Enums.ReportAccountingType.DayEnd, zExportID);
                            break;
                    }

                    Structs.AccountingPostData zData = new Structs.AccountingPostData();
                    zData.ExportID = zExportID;
                    zData.ExportDate = zAccounting.Balances.CloseDate;
                    zData.ReportAccountingType = (Enums.ReportAccountingType)pAccountingType;
                    zData.LineItems = DoSummaryTotals(zAccounting, (Enums.ReportAccountingType)pAccountingType, zExportID);

                    string zMessage;
                    // On a failed post, the log gets the message and the result is replaced by a
                    // JObject holding only "Error".
                    if (!PostToSummary(zData, zAccounting, ref zReturn, out zMessage))
                    {
                        SBase.Utils.WriteLog(zMessage, SBase.Utils.LogType.MethodFailure);
                        zReturn = new JObject();
                        zReturn["Error"] = zMessage;
                        return zReturn;
                    }
                }
                // Set on every path that reaches this point without an exception.
                zReturn["SetExportDate"] = false;
            }
            catch (Exception zEx)
            {
                // Exceptions are logged and swallowed, so the caller gets zReturn as it stood,
                // without "SetExportDate".
                SBase.Utils.WriteLog(zEx);
            }
            return zReturn;
        }
    }
}
