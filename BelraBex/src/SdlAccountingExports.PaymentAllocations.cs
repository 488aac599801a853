/*
 * Builds payment-allocation records for an accounting export as JObject lists by reading SQL
 * Server data through the shared IDatabase handler. PaymentAllocations reads invoice-payment links
 * for an export range and can post each record to the "Allocation/Save" endpoint, storing the
 * returned ID through addLink. PaymentAllocationsNew only runs for Xero venues. For each
 * outstanding deposit entry it builds a temporary-table batch that gathers unallocated payment and
 * deposit totals per GL account from earlier periods, then spreads the entry's outstanding deposit
 * across those rows. Both methods log exceptions, return false on them and report mapping problems
 * through pMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;

using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using Newtonsoft.Json.Linq;
using SBase;
using LANREVO;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        #region PaymentAllocations

        /// <summary>
        /// Fills pObjList with one object per payment row on SxInvoiceTransaction in the export
        /// range and, when pDoPost is set and the venue is not on Xero, posts each object. Returns
        /// false if a mapping cannot be saved or any exception occurs, and true otherwise.
        /// </summary>
        public static bool PaymentAllocations(bool pDoPost, ref List<JObject> pObjList, int pStartExportID, int pExportID, out string pMessage, int pAccountID = -1)
        {
            pMessage = "";
            // Stores the post flag in the shared static mIsPost before any query runs, so other
            // members of this partial class see the current mode.
            mIsPost = pDoPost;

            JObject theObj = new JObject();
            // The caller's list is replaced at once, so after an exception it holds only the rows
            // read before the failure.
            pObjList = new List<JObject>();

            string theSql = "";

            try
            {
                using (IDatabase theDB = DatabaseHandler.GetDatabaseHandler())
                {
                    // Column order matters because the reader below uses ordinals: 0-2 link row,
                    // 3-5 Pastel_InternalID mappings by TransactionID, InvoiceID and
                    // Link_TransactionID, 6-10 fields from SdTransactions, 11 debtor name, 12-15
                    // InternalGuid lookups. Only payment rows are taken, and only when the
                    // transaction and the invoice already carry a positive Pastel_ExportID and the
                    // invoice has a mapping row.
                    theSql = "SELECT TransactionID,InvoiceID,Amount,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SxInvoiceTransaction.TransactionID),(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID=SxInvoiceTransaction.invoiceid),(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Link_TransactionID=SxInvoiceTransaction.TransactionID),(SELECT DateCreated FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(SELECT DateEffective FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(SELECT Comments FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(SELECT ReservationID FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(SELECT Quantity FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=(SELECT AccountID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID)),(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=(SELECT ContactID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID))),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID IN (SELECT GC.PaymentTypeID FROM SdlGLCodes GC WITH (NOLOCK) WHERE GC.PaymentTypeID IS NOT NULL AND GC.GLAccount = (SELECT GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=(SELECT PaymentTypeID FROM SdTransactions (NOLOCK) WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID))) AND SdlPastelMappings.CloseID IS NULL),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID=SxInvoiceTransaction.invoiceid),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.Link_TransactionID=SxInvoiceTransaction.TransactionID),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SxInvoiceTransaction.TransactionID) FROM SxInvoiceTransaction WHERE " + getIDString(pStartExportID, pExportID) + " AND IsPayment=" + DatabaseHandler.SQLBoolean(true) + " AND SxInvoiceTransaction.TransactionID IN (SELECT SdTransactions.TransactionID FROM SdTransactions WHERE SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.Pastel_ExportID>0) AND SxInvoiceTransaction.InvoiceID IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID>0) AND SxInvoiceTransaction.InvoiceID IN (SELECT SdlPastelMappings.InvoiceID FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID=SxInvoiceTransaction.InvoiceID)";
                    // Appends the clause built by exludeUploaded for Link_TransactionID against
                    // the row's TransactionID. It must come after the main WHERE text, because it
                    // is added by plain concatenation.
                    theSql += exludeUploaded("Link_TransactionID","SxInvoiceTransaction.TransactionID");

                    theDB.CreateCommand(theSql);
                    // A timeout of zero is passed so the long chain of correlated subqueries is
                    // not cut off by the handler's default timeout.
                    theDB.SetCommandTimeout(0);
                    using (DbDataReader theData = theDB.ExecuteReader())
                    {
                        while (theData.Read())
                        {
                            theObj = new JObject();
                            theObj["TransactionID"] = theDB.SQLGetId(theData, 0);
                            theObj["InvoiceID"] = theDB.SQLGetId(theData, 1);
                            // Payments are stored with the opposite sign to the exported total, so
                            // an Amount of -250.00 becomes a Total of 250.00.
                            theObj["Total"] = theDB.SQLGetDecimal(theData, 2) * -1;
                            theObj["SourceDocumentId"] = theDB.SQLGetId(theData, 3);
                            theObj["AllocatedToDocumentId"] = theDB.SQLGetId(theData, 4);
                            // Discount is always sent as zero for allocations built here.
                            theObj["Discount"] = 0;
                            theObj["DateCreated"] = theDB.SQLGetDateTime(theData, 6);
                            theObj["DateEffective"] = theDB.SQLGetDateTime(theData, 7);
                            theObj["Comments"] = theDB.SQLGetString(theData, 8);
                            // ResID is sent as the text of the reservation id rather than as a
                            // number.
                            theObj["ResID"] = theDB.SQLGetId(theData, 9).ToString();
                            // Unlike the other columns, Quantity is read straight from the reader
                            // without a handler helper, so the column must be a non-null smallint.
                            // A null value throws here, and the outer catch then returns false.
                            theObj["Quantity"] = theData.GetInt16(10);
                            // Debtor is the account name when the transaction has an account,
                            // otherwise the contact's first and last name joined by a space.
                            theObj["Debtor"] = theDB.SQLGetString(theData, 11);
                            // BankAccountGuid is the first open mapping (CloseID null) whose
                            // payment type shares a GL account with this transaction's payment
                            // type.
                            theObj["BankAccountGuid"] = theDB.SQLGetGuid(theData, 12);
                            theObj["InvoiceGuid"] = theDB.SQLGetGuid(theData, 13);
                            theObj["InternalGuid"] = theDB.SQLGetGuid(theData, 14);
                            theObj["SourceDocumentGuid"] = theDB.SQLGetGuid(theData, 15);
                            // Column 5 is the Pastel_InternalID of the mapping whose
                            // Link_TransactionID is this transaction. Values of zero or below are
                            // sent as 0.
                            int theCompanyID = theDB.SQLGetId(theData, 5);
                            theObj["ID"] = theCompanyID > 0 ? theCompanyID : 0;
                            pObjList.Add(theObj);
                        }
                    }
                }

                // Posting is skipped for Xero venues; those allocations are built by
                // PaymentAllocationsNew instead.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
                {
                    foreach (JObject theOrderObj in pObjList)
                    {
                        string theResponse = "";
                        // When getWebResponse returns false, that object is skipped without an
                        // error and the loop moves on to the next one.
                        if (getWebResponse("Allocation/Save", theOrderObj, ref theResponse, pExportID, false))
                        {
                            // The response must be JSON with an integer "ID". Otherwise the cast
                            // throws and the catch below returns false, leaving earlier links
                            // already saved.
                            theObj = JObject.Parse(theResponse);
                            AddLinkStruct theAddStruct = initStruct();
                            theAddStruct.UpdateFieldName = "Pastel_InternalID";
                            theAddStruct.Pastel_InternalID = (int)theObj["ID"];
                            theAddStruct.Link_TransactionID = (int)theOrderObj["TransactionID"];
                            // The first mapping that cannot be saved stops the loop. Objects after
                            // it are not posted, and the message tells the caller why.
                            if (addLink(theAddStruct) == false)
                            {
                                pMessage = "Could not map object";
                                return false;
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Any failure in the query, reading or posting is logged at debug level and
                // reported only as a false return, with pMessage left empty.
                Utils.WriteLog(ex, Utils.LogType.Debug);
                return false;
            }
            return true;
        }

        #endregion

        #region PaymentAllocations2

        /// <summary>
        /// For Xero venues, turns each outstanding deposit entry in pDepStillToAllocate into
        /// allocation objects for the export pExportID. pReportAccountingType chooses which period
        /// table defines the period dates. Each entry needs "ExportID" and "DepStillToAllocate"
        /// values.
        /// </summary>
        public static bool PaymentAllocationsNew(ref List<JObject> pObjList, List<JObject> pDepStillToAllocate, Enums.ReportAccountingType pReportAccountingType, int pExportID, out string pMessage, int pAccountID = -1)
        {
            pMessage = "";

            // Non-Xero venues return true at once. pObjList is then left exactly as the caller
            // passed it, not cleared.
            if (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
            {
                return true;
            }

            // With no outstanding deposits there is nothing to spread, so the method succeeds
            // without touching pObjList.
            if (SdlDB.ListIsNullOrEmpty(pDepStillToAllocate))
            {
                return true;
            }

            JObject theObj = new JObject();
            pObjList = new List<JObject>();

            string theSql = "";

            try
            {
                using (IDatabase theDB = DatabaseHandler.GetDatabaseHandler())
                {
                    string theTableName = string.Empty;
                    string theDateField = string.Empty;
                    string theMappingIDField = string.Empty;
                    string theDateIDField = string.Empty;

                    // Picks the period table, its closing-date column, the SdTransactions column
                    // linking a transaction to a period, and the period key column. Any other
                    // accounting type leaves all four names empty, so the SQL text below would be
                    // incomplete.
                    switch (pReportAccountingType)
                    {
                        case Enums.ReportAccountingType.MonthEnd:
                            theTableName = "SdlMonthEnds";
                            theDateField = "MonthEndDate";
                            theMappingIDField = "MonthEndID";
                            theDateIDField = "MonthEndID";
                            break;
                        case Enums.ReportAccountingType.DayEnd:
                            theTableName = "SdSalesRecon";
                            theDateField = "SalesReconDate";
                            theMappingIDField = "SalesReconID";
                            theDateIDField = "SalesReconID";
                            break;
                        case Enums.ReportAccountingType.CloseAndPost:
                            theTableName = "SdlAccountingExports";
                            theDateField = "DateClosed";
                            theMappingIDField = "Pastel_ExportID";
                            theDateIDField = "AccountingExportID";
                            break;
                    }

                    // Entries are handled one at a time, each with its own query and its own
                    // running totals. Objects from every entry are appended to the same list.
                    foreach (JObject theDep in pDepStillToAllocate)
                    {
                        if (theDep["ExportID"] != null)
                        {
                            int theOldExportID = Convert.ToInt32(theDep["ExportID"]);

                            // Entries from later periods than the current export are ignored.
                            // Entries with no ExportID or no DepStillToAllocate are skipped as
                            // well.
                            if (theOldExportID <= pExportID)
                            {
                                if (theDep["DepStillToAllocate"] != null)
                                {
                                    decimal theTotalDepositReceivedForDepDate = Convert.ToDecimal(theDep["DepStillToAllocate"]);
                                    // A negative outstanding deposit is skipped. Zero is let
                                    // through, but for an earlier period it yields no rows,
                                    // because of the break in the read loop.
                                    if (theTotalDepositReceivedForDepDate >= 0)
                                    {
                                        theSql = "";

                                        #region Current Deposits

                                        // Sums amounts in the outer row's period that were dated
                                        // after that period's close, which makes them deposits.
                                        // Only amounts falling between the entry's previous period
                                        // date and its own date count, on the same GL account as
                                        // the outer row, and only those linked to a reservation or
                                        // an account.
                                        string theCurrentDepositClause = "SELECT SUM(T2.Amount) FROM SdTransactions T2 WITH (NOLOCK) WHERE " +
                                            "T2." + theMappingIDField + @"=E." + theDateIDField + " AND (T2.DateEffective > E." + theDateField + ") AND " +
                                            "T2.DateEffective > (SELECT TOP 1(E2." + theDateField + ") FROM " + theTableName +
                                            " E2 where E2." + theDateIDField + "<" + theOldExportID + " ORDER BY E2." + theDateField + " DESC) AND " +
                                            "T2.DateEffective <= (SELECT E2." + theDateField + " FROM " + theTableName + " E2 where E2." + theDateIDField + "=" + theOldExportID + ") " +
                                            "AND ((SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=T2.PaymentTypeID)" +
                                            "=" + @"(SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID)) " +
                                            " AND (T2.ReservationID IS NOT NULL OR T2.AccountID IS NOT NULL)";

                                        #endregion

                                        #region Previous Deposits

                                        // Like the current-deposit sum, but taken over
                                        // transactions mapped to periods before the entry's
                                        // period. Each must be dated after its own period's close
                                        // and inside the same date window and GL account.
                                        string thePreviousDepositClause = "SELECT SUM(T2.Amount) FROM SdTransactions T2 WITH (NOLOCK) WHERE " +
                                            "T2." + theMappingIDField + "<" + theOldExportID + " AND (T2.DateEffective > " +
                                            "(SELECT E2." + theDateField + " FROM " + theTableName + " E2 where E2." + theDateIDField + "=T2." + theMappingIDField + 
                                            ")) AND T2.DateEffective > (SELECT TOP 1(E2." + theDateField + ") FROM " + theTableName +
                                            " E2 where E2." + theDateIDField + "<" + theOldExportID + " ORDER BY E2." + theDateField + " DESC) AND " +
                                            "T2.DateEffective <= (SELECT E2." + theDateField + " FROM " + theTableName + " E2 where E2." + theDateIDField + "=" + theOldExportID + ") " +
                                            "AND ((SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=T2.PaymentTypeID)" +
                                            "=" + @"(SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID)) " +
                                            " AND (T2.ReservationID IS NOT NULL OR T2.AccountID IS NOT NULL)";

                                        #endregion

                                        #region Current Payments and Payouts

                                        // Sums amounts in the outer row's period dated on or
                                        // before its close, on the outer row's GL account. These
                                        // are ordinary payments and payouts, not deposits.
                                        string theCurrentPaymentsOtherClause = "SELECT SUM(T2.Amount) FROM SdTransactions T2 WITH (NOLOCK) WHERE " +
                                            "T2." + theMappingIDField + @"=E." + theDateIDField + " AND (T2.DateEffective <= E." + theDateField + ") " +
                                            " AND ((SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=T2.PaymentTypeID)" +
                                            "=" + @"(SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID))";

                                        #endregion

                                        // One batch creates #TempPayAllocate, fills it, selects
                                        // from it and drops it, so everything must run on a single
                                        // command. It fills one row per transaction from periods
                                        // before the entry's period, where the matching closed
                                        // mapping for its GL account and deposit flag is marked as
                                        // not yet allocated. The deposit flag is 1 when the
                                        // transaction is dated after its period's close. The
                                        // payout label is used for the fixed payment type id when
                                        // no uncancelled invoice link exists.
                                        theSql = "CREATE TABLE #TempPayAllocate(InvoiceGuid uniqueidentifier,ExportID INT,PayType NVARCHAR(50), " +
                                            "GLAccount NVARCHAR(250), IsDeposit BIT, InternalGuid uniqueidentifier, Amount DECIMAL(18, 2), AllDepAmount DECIMAL(18, 2)); " +
                                            "INSERT INTO #TempPayAllocate " +
                                            "SELECT (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.Post_InvoiceID=SdTransactions." + theMappingIDField + "),SdTransactions." + theMappingIDField + ",(CASE WHEN (DateEffective > E." + theDateField + ") THEN (SELECT ' (Deposit)') ELSE CASE WHEN (SdTransactions.PaymentTypeID = " + 20
                                            + " AND ((SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WITH (NOLOCK) WHERE IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID) IS NULL)) THEN (SELECT ' (PayOut)') ELSE (SELECT '') END END),(SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID),(CASE WHEN (DateEffective > E." + theDateField + ") THEN (SELECT 1) ELSE (SELECT 0) END),(SELECT M2.InternalGuid FROM SdlPastelMappings M2 WHERE M2.GLAccount=(SELECT SdlGLCodes.GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID) AND M2.CloseID IS NOT NULL AND M2.CloseID = SdTransactions." + theMappingIDField + " AND M2.IsDeposit=(CASE WHEN (DateEffective > E." + theDateField + ") THEN (SELECT 1) ELSE (SELECT 0) END)),(CASE WHEN (DateEffective > E." + theDateField + ") THEN (" + theCurrentDepositClause + ") ELSE (" + theCurrentPaymentsOtherClause + ") END),"
                                            + "(SELECT ISNULL((" + thePreviousDepositClause + "),-" + theTotalDepositReceivedForDepDate.ToString("0.00", CultureInfo.InvariantCulture) + ") + " + theTotalDepositReceivedForDepDate.ToString("0.00", CultureInfo.InvariantCulture) + ") "
                                            + "FROM SdTransactions INNER JOIN " + theTableName + " E ON E." + theDateIDField + "=SdTransactions." + theMappingIDField + " " +
                                            "WHERE SdTransactions." + theMappingIDField + " > 0 AND SdTransactions." + theMappingIDField + " < " + theOldExportID + " AND SdTransactions.PaymentTypeID IS NOT NULL AND " +
                                            @"((SELECT M1.IsAllocated FROM SdlPastelMappings M1 WHERE M1.GLAccount = (SELECT SdlGLCodes.GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID) AND M1.CloseID IS NOT NULL AND M1.CloseID = SdTransactions." +
                                            theMappingIDField + " AND M1.IsDeposit=(CASE WHEN (DateEffective > E." + theDateField + ") THEN (SELECT 1) ELSE (SELECT 0) END)) = " + DatabaseHandler.SQLBoolean(false) + ") " +
                                            "AND DateEffective <= (SELECT E2." + theDateField + " FROM " + theTableName +
                                            " E2 where E2." + theDateIDField + "=" + theOldExportID + ")";

                                        // For an earlier period's entry, only deposit rows (dated
                                        // after their period's close) are kept. For the current
                                        // export, payments and payouts are kept too.
                                        if (theOldExportID != pExportID)
                                        {
                                            theSql += " AND (DateEffective > E." + theDateField + ")";
                                        }

                                        // Rows with a zero amount are dropped, and identical rows
                                        // are merged by grouping on every column. Deposits come
                                        // first, then the rows are ordered by period id, and the
                                        // read loop relies on that order. The reference text is GL
                                        // account, label, " - " and the period id.
                                        theSql += "; " +
                                            "SELECT InvoiceGuid,ExportID,ISNULL(GLAccount,'') + PayType + ' - ' + cast(ExportID as nvarchar(5)),IsDeposit,InternalGuid,Amount,AllDepAmount FROM #TempPayAllocate WHERE Amount <> 0.00 " +
                                            "GROUP BY ExportID,PayType,IsDeposit,InvoiceGuid,GLAccount,InternalGuid,Amount,AllDepAmount ORDER BY IsDeposit DESC,ExportID; " +
                                            "DROP TABLE #TempPayAllocate;";

                                        Utils.WriteLog(theSql, Utils.LogType.CreditCall);
                                        theDB.CreateCommand(theSql);
                                        theDB.SetCommandTimeout(0);
                                        // theAlreadyPaidDep and theFirstDepositRow are declared
                                        // inside the entry loop, so each entry starts with no
                                        // deduction.
                                        decimal theAlreadyPaidDep = 0;
                                        bool theFirstDepositRow = false;
                                        using (DbDataReader theData = theDB.ExecuteReader())
                                        {
                                            while (theData.Read())
                                            {
                                                // For an earlier period, reading stops once the
                                                // outstanding deposit is used up. The current export
                                                // is never cut short this way.
                                                if (theOldExportID < pExportID && theTotalDepositReceivedForDepDate <= 0)
                                                {
                                                    break;
                                                }
                                                // Amounts are read with the sign flipped, so a
                                                // stored -30.00 counts as 30.00 received.
                                                decimal theDepositReceivedForDepDate = (-1 * theDB.SQLGetDecimal(theData, 5));

                                                if (theOldExportID < pExportID)
                                                {
                                                    if (!theFirstDepositRow)
                                                    {
                                                        // The deduction is taken once, from the first row
                                                        // read, as the negated AllDepAmount. Later rows do
                                                        // not change it.
                                                        theAlreadyPaidDep = (-1 * theDB.SQLGetDecimal(theData, 6));
                                                        theFirstDepositRow = true;
                                                    }
                                                    // Rows smaller than the remaining deduction are used
                                                    // up by it and produce no object. For example, a
                                                    // deduction of 50 against a row of 30 leaves a
                                                    // deduction of 20 and skips the row.
                                                    if (theDepositReceivedForDepDate < theAlreadyPaidDep)
                                                    {
                                                        theAlreadyPaidDep = (theAlreadyPaidDep - theDepositReceivedForDepDate);
                                                        continue;
                                                    }
                                                    else
                                                    {
                                                        // A row at least as large as the deduction is
                                                        // reduced by it and capped at the outstanding
                                                        // deposit. For example, with a deduction of 20 and
                                                        // 100 outstanding, rows of 30, 50 and 40 allocate
                                                        // 10, 50 and 40, bringing the outstanding amount to
                                                        // 90, 40 and then 0.
                                                        theDepositReceivedForDepDate = (theDepositReceivedForDepDate - theAlreadyPaidDep);
                                                        theAlreadyPaidDep = 0;
                                                        if (theDepositReceivedForDepDate > theTotalDepositReceivedForDepDate)
                                                        {
                                                            theDepositReceivedForDepDate = theTotalDepositReceivedForDepDate;
                                                        }
                                                            
                                                        theTotalDepositReceivedForDepDate = (theTotalDepositReceivedForDepDate - theDepositReceivedForDepDate);
                                                    }

                                                }

                                                // InvoiceID carries the entry's period id and
                                                // ExportID the current export. Total keeps the raw
                                                // stored sign, while Amount holds the allocated
                                                // portion. For the current export, Amount is the
                                                // full negated row amount with no deduction.
                                                theObj = new JObject();
                                                theObj["InvoiceGuid"] = Guid.Empty;
                                                theObj["InvoiceID"] = theOldExportID;
                                                theObj["ExportID"] = pExportID;
                                                theObj["Post_InvoiceID"] = theDB.SQLGetId(theData, 1);
                                                theObj["XeroReference"] = theDB.SQLGetString(theData, 2);
                                                theObj["Total"] = theDB.SQLGetDecimal(theData, 5);
                                                theObj["IsDeposit"] = theDB.SQLGetBoolean(theData, 3);
                                                theObj["InternalGuid"] = theDB.SQLGetGuid(theData, 4);
                                                theObj["Amount"] = (theDepositReceivedForDepDate);
                                                theObj["IsAllocated"] = false;
                                                pObjList.Add(theObj);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Debug);
                return false;
            }
            return true;
        }

        #endregion

    }
}
