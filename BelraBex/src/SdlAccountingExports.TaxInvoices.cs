/*
 * Builds the tax-invoice payloads for a Pastel/Sage accounting export and, when asked, posts each
 * one to the accounting web service. TaxInvoices runs up to two SQL queries through a single
 * database handler. The first runs only when the export range starts at 1 and turns invoices
 * stamped with export 1 into single "Opening Balance" lines. The second joins invoices to their
 * linked transactions and GL codes and groups the ordered rows into one JObject per invoice. The
 * finished objects go back through pObjList. When posting, each object is sent, and the returned
 * ID is written back as a mapping link before the next one is sent.
 */
namespace BelraBex
{
    using BaseClasses;
    using DatabaseHandlers;
    using DatabaseHandlers.DatabaseInterface;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using NReco.ImageGenerator;
    using LanteLio;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.IO.Compression;
    using System.Linq;
    using System.Management;
    using System.Net.Security;
    using System.Web;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using TCPClient;
    using LANREVO;
    using Utils = SBase.Utils;
    using static BelraBex.Enums;
    /// <summary>
    /// SDL Accounting exports handler
    /// </summary>
    public partial class SdlAccountingExports
    {

        /// <summary>
        /// Fills pObjList with one JObject per invoice and returns true when building, and any
        /// posting, succeeded. pIsDetailedReport selects one row per transaction instead of rows
        /// grouped by GL account, and this shifts the reader ordinals used below. pAccountID
        /// restricts both queries to one account only when it is greater than zero.
        /// </summary>
        public static bool TaxInvoices(bool pDoPost, ref List<JObject> pObjList,
            bool pIsDetailedReport, int pStartExportID, int pExportID,
            out string pMessage, int pAccountID = -1)
        {
            // Sets the shared static post flag before any helper runs, so helpers called later in
            // this method see the current mode.
            mIsPost = pDoPost;
            pMessage = "";
            JObject lInvHdrObj = new JObject();
            JObject lMainObj = new JObject();
            // The caller's list is replaced, not appended to, so anything it held before the call
            // is dropped.
            pObjList = new List<JObject>();
            JArray lInvLinesArray = new JArray();
            string lSQL = "";
            List<InvDetail> lLst = new List<InvDetail>();

            //Invices
            var lAccntTableName = SdlCache.GetSharedTableName("SdAccounts");
            var lContactsTableName = SdlCache.GetSharedTableName("SdContacts");
            try
            {
                // Tax-only mode means a Pastel venue that does not post summary totals. In the
                // second query it decides whether allocated advance-type expense transactions can
                // be included when effective on or before the export's closing date.
                var lIsTaxOnly = SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.AccountingSystem_Pastel &&
                !SdlCache.ActiveVenue.PostSummaryTotals;
                String lMappingQuery;
                // Both queries share this one handler. The using block closes before any web
                // posting starts, so no connection is held open during the HTTP calls.
                using (var lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // An export range starting at 1 also brings in invoices stamped with export ID
                    // 1, which are sent as opening balances rather than itemised.
                    if (pStartExportID == 1)
                    {
                        // Subquery text that picks the POS revenue ID of the first non-cancelled
                        // transaction on invoice I. It is spliced into the SQL three times: for
                        // the revenue-centre mapping ID, the revenue ID itself and its GL account
                        // (ordinals 15, 16 and 17).
                        var lPosRevCondition =
                            "(SELECT TOP 1 " + GetPosRevIDString("T") +
                            " FROM SdTransactions T WITH (NOLOCK) WHERE T.TransactionID IN (SELECt X.TransactionID FROM SxInvoiceTransaction X WITH (NOLOCK) WHERE X.IsCancelled=" +
                            DatabaseHandler.SQLBoolean(false) +
                            " AND X.InvoiceID=I.InvoiceID))";
                        // Zero export
                        lSQL = "SELECT I.InvoiceID,I.DateCreated,I.IssueDate,I.Comments," +
                            "isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID = I.AccountID" +
                            "), (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID = I.ReservationID and SdlPastelMappings.contactid = I.contactid))," +
                            "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = I.InvoiceID)," +
                            "I.ReservationID," +
                            "ISNULL((SELECT Name FROM " + lAccntTableName +
                                " WHERE " + lAccntTableName + ".AccountID = I.AccountID),(SELECT(ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '')) FROM " + lContactsTableName + " WHERE " + lContactsTableName + ".ContactID = I.ContactID))," +
                                "I.ContactID,I.AccountID,I.Pastel_ExportID,(SELECT AccountNumber FROM " + lAccntTableName + " WHERE " + lAccntTableName + ".AccountID=I.AccountID)," +
                            "(SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                            " AND SxInvoiceTransaction.InvoiceID=I.InvoiceID AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                            " OR (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date AND SxInvoiceTransaction.TransactionID in (select TransactionID from SdTransactions where ((ExpenseTypeID is not null and DateEffective<=@Date) or (PaymentTypeID is not null and BankDate<=@Date))))))," + "isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID = I.AccountID), (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID = I.ReservationID and SdlPastelMappings.contactid = I.contactid))," + "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = I.InvoiceID)" + ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PosRevenueID IS NOT NULL AND SdlPastelMappings.PosRevenueID = " + lPosRevCondition + ")" + "," + lPosRevCondition + ",(SELECT TOP 1 G2.GLAccount FROM SdlGLCodes G2 WHERE G2.PosRevenueID = " + lPosRevCondition + ") FROM SdInvoices I WHERE " + getIDString("I", pStartExportID, pExportID) + exludeUploaded("InvoiceID", "I.InvoiceID") + ((pAccountID > 0) ? (" AND I.AccountID=" + pAccountID.ToString()) : "") + " AND I.Pastel_ExportID = 1";
                        // The opening-balance amount (ordinal 12) sums the invoice's non-cancelled
                        // links that are unallocated, plus allocated links created on or before
                        // @Date whose expense is effective, or whose payment is banked, by @Date.
                        lDb.CreateCommand(lSQL);
                        // A timeout of zero removes the command time limit, since these correlated
                        // subqueries can run long on large invoice tables.
                        lDb.SetCommandTimeout(0);
                        // @Date is the closed accounting date for Pastel, so allocated amounts
                        // dated after it stay out of the opening balance.
                        lDb.AddParameter("@Date", DbType.DateTime, GetClosedAccountingDate((int)Enums.AccountingPackage.AccountingPackage_Pastel, 3), ParameterDirection.Input);

                        using (DbDataReader lReader = lDb.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                // Ordinals follow the SELECT list above: 0 InvoiceID, 2 IssueDate,
                                // 3 Comments, 4 customer mapping ID, 5 invoice mapping ID, 6
                                // ReservationID, 7 debtor name, 8 ContactID, 9 AccountID, 10
                                // export ID, 11 account number, 12 balance, 13 customer guid, 14
                                // invoice guid.
                                var lInvID = lDb.SQLGetId(lReader, 0);
                                lMainObj = new JObject();
                                lMainObj["InvoiceID"] = lInvID.ToString();
                                lMainObj["DueDate"] = lDb.SQLGetDateTime(lReader, 2);
                                // Date and DueDate both take the issue date.
                                lMainObj["Date"] = lMainObj["DueDate"];
                                // The reference is the invoice number and its comments, for
                                // example "1042 / deposit", passed through trimName before use.
                                lMainObj["Reference"] = trimName(lMainObj["InvoiceID"] + " / " + lDb.SQLGetString(lReader, 3));
                                int lCustomerId = lDb.SQLGetId(lReader, 4);
                                Guid lCustomerGuid = lDb.SQLGetGuid(lReader, 13);
                                string lGuestName = lDb.SQLGetString(lReader, 7);
                                // Under PostSummary, any invoice with a contact is posted against
                                // the venue's guest control debtor instead of its own mapped
                                // customer.
                                if (SdlCache.ActiveVenue.PostSummary && (lDb.SQLGetId(lReader, 8) > 0))
                                {
                                    lCustomerId = SdlCache.ActiveVenue.PastelGuestControlID;
                                    lCustomerGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
                                }
                                // Fallbacks run after the control-account swap. A missing ID or
                                // guid becomes the venue's cash-sale customer, and an empty name
                                // becomes "Cash Sales", so every payload names some debtor.
                                if (lCustomerId <= 0)
                                {
                                    lCustomerId = SdlCache.ActiveVenue.PastelCashSaleID;
                                }
                                if (SdlCache.GuidIsNullOrEmpty(lCustomerGuid))
                                {
                                    lCustomerGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;
                                }
                                if (string.IsNullOrEmpty(lGuestName))
                                {
                                    lGuestName = "Cash Sales";
                                }
                                lMainObj["CustomerId"] = lCustomerId;
                                lMainObj["CustomerGuid"] = lCustomerGuid;
                                int lID = lDb.SQLGetId(lReader, 5);
                                // A missing invoice mapping gives ID 0, which the service receives
                                // for an invoice it has not seen before.
                                lMainObj["ID"] = lID > 0 ? lID : 0;
                                lMainObj["InternalGuid"] = lDb.SQLGetGuid(lReader, 14);
                                lMainObj["ResID"] = lDb.SQLGetId(lReader, 6).ToString();
                                lMainObj["Debtor"] = lGuestName;
                                lMainObj["AccID"] = lDb.SQLGetId(lReader, 9).ToString();
                                lMainObj["Pastel_ExportID"] = lDb.SQLGetId(lReader, 10).ToString();
                                lMainObj["AccountNumber"] = lDb.SQLGetString(lReader, 11);
                                lMainObj["Inclusive"] = true;
                                // The string values stored in the JObject are cast back to int
                                // here, which relies on the JToken string-to-int conversion
                                // succeeding.
                                InvDetail lItem = new InvDetail();
                                lItem.InvoiceID = (int)lMainObj["InvoiceID"];
                                lItem.Pastel_ExportID = (int)lMainObj["Pastel_ExportID"];
                                lLst.Add(lItem);
                                lMainObj["Lines"] = new JArray();
                                // Each opening-balance invoice carries exactly one line, built
                                // from fresh objects per row so no earlier invoice's line is
                                // reused.
                                lInvLinesArray = new JArray();
                                lInvHdrObj = new JObject();
                                // add opening balace line - one for the whole invoice
                                lInvHdrObj["LineType"] = 1;
                                lInvHdrObj["Description"] = "Opening Balance";
                                lInvHdrObj["Quantity"] = 1;
                                lInvHdrObj["TaxTypeId"] = 0;
                                lInvHdrObj["TaxTypeCode"] = "NONE";
                                lInvHdrObj["SelectionId"] = SdlCache.ActiveVenue.PastelCreateItemID;
                                lInvHdrObj["SelectionGuid"] = SdlCache.ActiveVenue.PastelCreateItemGuid;
                                // Inclusive, exclusive and total all carry the same balance and
                                // tax is zero, so the line is untaxed, for example 500.00 in every
                                // amount field.
                                lInvHdrObj["Total"] = lDb.SQLGetDecimal(lReader, 12);
                                lInvHdrObj["UnitPriceInclusive"] = lInvHdrObj["Total"];
                                lInvHdrObj["UnitPriceExclusive"] = lInvHdrObj["Total"];
                                lInvHdrObj["Exclusive"] = lInvHdrObj["UnitPriceExclusive"];
                                lInvHdrObj["Tax"] = 0;
                                lInvHdrObj["TaxPercentageNonDivided"] = 0;
                                lInvHdrObj["TaxPercentage"] = 0;
                                lInvHdrObj["IsCharge"] = true;
                                lInvHdrObj["Code"] = "Undefined";
                                lInvHdrObj["pIsAccom"] = false;
                                lInvHdrObj["TaxID"] = -1;
                                // Revenue-centre analysis fields are added only when the venue
                                // maps revenue centres and the invoice's first transaction has a
                                // POS revenue ID.
                                int lRevCentreID = lDb.SQLGetId(lReader, 16);
                                if (lRevCentreID > 0 && SdlCache.ActiveVenue.MapRevCentres)
                                {
                                    lInvHdrObj["AnalysisCategoryId1"] = lDb.SQLGetId(lReader, 15).ToString();
                                    lInvHdrObj["PosRevenueID"] = lRevCentreID.ToString();
                                    lInvHdrObj["RevCentre"] = lDb.SQLGetString(lReader, 17);
                                }
                                lInvLinesArray.Add(lInvHdrObj);
                                lMainObj["Lines"] = lInvLinesArray;
                                // Opening-balance invoices are added to the list before any
                                // itemised invoice from the second query.
                                pObjList.Add(lMainObj);
                            }
                        }
                    }
                    // The itemised query starts with the same twelve header columns (ordinals 0 to
                    // 11) as the opening-balance query. Ordinal 12 is the GL description, 13 the
                    // quantity (summed when grouping) and 14 the tax type.
                    lSQL = "SELECT I.InvoiceID,I.DateCreated,I.IssueDate,I.Comments," +
                           "isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID = I.AccountID" + "), (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID = I.ReservationID and SdlPastelMappings.contactid = I.contactid))," + "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = I.InvoiceID)," + "I.ReservationID," + "ISNULL((SELECT Name FROM " + lAccntTableName + " WHERE " + lAccntTableName + ".AccountID = I.AccountID),(SELECT(ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '')) FROM " + lContactsTableName + " WHERE " + lContactsTableName + ".ContactID = I.ContactID)),I.ContactID,I.AccountID,I.Pastel_ExportID,(SELECT AccountNumber FROM " + lAccntTableName + " WHERE " + lAccntTableName + ".AccountID=I.AccountID),G.GLAccountDescription," + (pIsDetailedReport ? "T.Quantity" : "SUM(T.Quantity)") + ",T.TaxTypeID";
                    lMappingQuery = "";
                    // Ordinal 15 is the item mapping ID. Detailed rows match a mapping on the GL
                    // row's own expense type, product or levy. Summary rows match any expense
                    // type, product or levy that shares the GL account. Closed mappings (CloseID
                    // set) are excluded either way.
                    if (pIsDetailedReport)
                    {
                        lMappingQuery = lMappingQuery +
                                    " OR (SdlPastelMappings.ProductID=G.ProductID)";
                        lSQL = lSQL +
                            ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE ((SdlPastelMappings.ExpenseTypeID=G.ExpenseTypeID)" +
                            lMappingQuery + " OR (SdlPastelMappings.LevyID=G.LevyID)) AND SdlPastelMappings.CloseID IS NULL";
                        lSQL = lSQL + ")";
                    }
                    else
                    {
                        lMappingQuery = lMappingQuery + " OR (SdlPastelMappings.ProductID IN (SELECT G2.ProductID FROM SdlGLCodes G2 WITH (NOLOCK) WHERE G2.ProductID IS NOT NULL AND G.GLAccount=G2.GLAccount))";
                        lSQL = lSQL +
                            ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE ((SdlPastelMappings.ExpenseTypeID IN (SELECT G2.ExpenseTypeID FROM SdlGLCodes G2 WITH (NOLOCK) WHERE G2.ExpenseTypeID IS NOT NULL AND G.GLAccount=G2.GLAccount))" +
                             lMappingQuery + " OR (SdlPastelMappings.LevyID IN (SELECT G2.LevyID FROM SdlGLCodes G2 WITH (NOLOCK) WHERE G2.LevyID IS NOT NULL AND G.GLAccount=G2.GLAccount))" +
                             ") AND SdlPastelMappings.CloseID IS NULL";
                        // Under MapBySubCategory, the TOP 1 mapping is taken in category then
                        // subcategory order, which makes the choice repeatable when several match.
                        if (SdlCache.ActiveVenue.MapBySubCategory)
                        {
                            lSQL = lSQL + " ORDER BY SdlPastelMappings.CategoryID,SdlPastelMappings.SubCategoryID";
                        }
                        lSQL = lSQL + ")";
                    }
                    // Ordinals 16 to 20 are unit inclusive, line total, unit exclusive, exclusive
                    // total and tax. With PostSummary in a summary run, the unit price is the
                    // grouped average: amount 300 over quantity 3 gives 100, and with tax 39 the
                    // exclusive unit price is (300-39)/3 = 87.
                    if (!pIsDetailedReport && SdlCache.ActiveVenue.PostSummary)
                    {
                        lSQL = lSQL + ",(sum(T.Amount)/sum(T.Quantity))," +
                           "sum(T.Amount)," +
                           "((sum(T.Amount)-sum(Tax1))/sum(T.Quantity))," +
                           "(sum(T.Amount)-sum(T.Tax1))," +
                           "sum(T.Tax1)";
                    }
                    else
                        lSQL = lSQL + ",T.UnitPrice,"
                    + (pIsDetailedReport ? "(T.UnitPrice*T.Quantity)," : "sum(T.UnitPrice*T.Quantity),")
                    + "(T.UnitPrice-T.Tax1),"
                    + (pIsDetailedReport ? "((T.UnitPrice*T.Quantity)-T.Tax1),T.Tax1" : "(sum(T.UnitPrice*T.Quantity)-sum(T.Tax1)),sum(T.Tax1)");
                    // Ordinals 21 to 23 split the link amount X.Amount into amount, exclusive part
                    // and tax part using the inclusive formula tax = amount*p/(100+p). For 115 at
                    // 15 percent that gives tax 15 and exclusive 100. Summary runs sum the amounts
                    // first.
                    if (!pIsDetailedReport)
                    {
                        lSQL = lSQL + ",sum(X.Amount)" +
                               ",(sum(X.Amount)-(sum(X.Amount)*(cast(T.Tax1Perc as decimal(12,2))/(100+cast(T.Tax1Perc as decimal(12,2)))))),(sum(X.Amount)*(cast(T.Tax1Perc as decimal(12,2))/(100+cast(T.Tax1Perc as decimal(12,2)))))";
                    }
                    else
                    {
                        lSQL = lSQL + ",X.Amount" +
                                       ",(X.Amount-(X.Amount*(cast(T.Tax1Perc as decimal(12,2))/(100+cast(T.Tax1Perc as decimal(12,2)))))),(X.Amount*(cast(T.Tax1Perc as decimal(12,2))/(100+cast(T.Tax1Perc as decimal(12,2)))))";
                    }
                    // Ordinal 24 is the tax percentage and 25 the GL account code. Ordinal 26 is a
                    // true/false flag read into pIsAccom.
                    lSQL = lSQL + ",T.Tax1Perc,G.GLAccount" +
                           ",ISNULL(CASE WHEN ((ISNULL((SELECT TOP 1 SdlGLCodes.ProductID FROM SdlGLCodes WHERE SdlGLCodes.GLAccount = G.GLAccount), -1) IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID NOT IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType = " + ((Int16)ProductType.ProductType_CBook) + ")))" +
                           " OR (ISNULL((SELECT TOP 1 SdlGLCodes.SubCategoryID FROM SdlGLCodes WHERE SdlGLCodes.GLAccount = G.GLAccount), -1) IN (SELECT SdlProducts.SubCategoryID FROM SdlProducts WHERE SdlProducts.ProductTypeID NOT IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType = " + ((Int16)ProductType.ProductType_CBook) + ")))" +
                           " OR (ISNULL((SELECT TOP 1 SdlGLCodes.CategoryID FROM SdlGLCodes WHERE SdlGLCodes.GLAccount = G.GLAccount), -1) NOT IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType = " + ((Int16)ProductType.ProductType_CBook) + "))" +
                           ") THEN " + DatabaseHandler.SQLBoolean(true) + " ELSE " + DatabaseHandler.SQLBoolean(false) + " END, " + DatabaseHandler.SQLBoolean(false) + ")";
                    // Ordinal 28, X.IsAllocated, is what the reader loop treats as a refund line.
                    lSQL = lSQL + ",T.Tax1_TaxID,X.IsAllocated";
                    // Detailed runs insert fourteen transaction columns at ordinals 29 to 42.
                    // Every later column therefore sits thirteen ordinals higher than in a summary
                    // run, which is why the reads below pick between two ordinals.
                    if (pIsDetailedReport)
                    {
                        lSQL = lSQL + ",X.DateCreated,T.DateCreated,T.DateEffective,T.Comments,T.ProductID" +
                               ",ISNULL((SELECT " + lAccntTableName + ".Name FROM " + lAccntTableName + " WHERE " + lAccntTableName + ".AccountID = T.AccountID), (SELECT ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '') FROM " + lContactsTableName + " WHERE " + lContactsTableName + ".ContactID = T.ContactID))" +
                               ",T.ExpenseTypeID,T.PaymentTypeID,T.TransactionID,T.BankDate,T.LevyID,T.MainCategoryID,T.MainSubCategoryID";
                    }
                    // Trailing columns, in order: GL mapping guid, tax code by tax ID, customer
                    // mapping guid, ReturnedDate, POS revenue mapping ID, POS revenue ID and its
                    // GL account.
                    lSQL = lSQL + ",(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.GLAccount=G.GLAccount AND SdlPastelMappings.CloseID IS NULL)" +
                           ",(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=T.Tax1_TaxID),isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID = I.AccountID), (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID = I.ReservationID and SdlPastelMappings.contactid = I.contactid))" +
                           ",T.ReturnedDate,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PosRevenueID IS NOT NULL AND SdlPastelMappings.PosRevenueID = " + GetPosRevIDString("T") + ")" +
                           ",(SELECT " + GetPosRevIDString("T") + ")" +
                           ",(SELECT TOP 1 G2.GLAccount FROM SdlGLCodes G2 WHERE G2.PosRevenueID = " + GetPosRevIDString("T") + ")";
                    // The GL join is a LEFT join, so transactions without a GL code still appear,
                    // with empty description and code that become "Undefined" below. Only invoices
                    // exported after export 1 are taken. Included are product or levy
                    // transactions, plus non-refund expense types other than the excluded
                    // transfer, advance, cash/bank, discount and claim types. Unallocated expenses
                    // qualify freely; allocated ones qualify only for the invoice's own export.
                    // Cancelling transactions and cancelled links are dropped.
                    lSQL = lSQL + " FROM SdInvoices I INNER JOIN SxInvoiceTransaction X ON X.InvoiceID=I.InvoiceID INNER JOIN SdTransactions T ON T.TransactionID=X.TransactionID LEFT OUTER JOIN SdlGLCodes G ON (" + "" + "(T.ProductID IS NOT NULL AND T.ProductID=G.ProductID) OR (T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID=G.ExpenseTypeID)) OR ((T.LevyID IS NOT NULL) AND (T.LevyID=G.LevyID)) WHERE " + getIDString("I", pStartExportID, pExportID) + exludeUploaded("InvoiceID", "I.InvoiceID") + ((pAccountID > 0) ? (" AND I.AccountID=" + pAccountID.ToString()) : "") + " AND I.Pastel_ExportID>1 AND ((T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL) OR " + "((T.ExpenseTypeID IS NOT NULL) AND T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + ") AND T.ExpenseTypeID<>" +
                                                            ((Int16) CyvaVelExpenseTypes.XType_CInTransfer) + " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_CAdvance)   + " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_Cash2Bank) + " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_Bank2Cash) + " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_Discount) + " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_SDClaim) +
                                                              " AND X.IsAllocated = " + DatabaseHandler.SQLBoolean(false) + ")" + " OR " +
                                                              "((T.ExpenseTypeID IS NOT NULL) AND T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + ") AND T.ExpenseTypeID<>" +
                                                            ((Int16) CyvaVelExpenseTypes.XType_CInTransfer) + (!lIsTaxOnly ? " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_CAdvance) :
                                                            " AND ((T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_CAdvance) + ") OR ((T.ExpenseTypeID=" + ((Int16) CyvaVelExpenseTypes.XType_CAdvance) + ") AND (T.DateEffective<=(SELECT E.DateClosed FROM SdlAccountingExports E WITH (NOLOCK) WHERE E.AccountingExportID=I.Pastel_ExportID))))") +
                                                            " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_Cash2Bank) + " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_Bank2Cash) + " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_Discount) + " AND T.ExpenseTypeID<>" + ((Int16) CyvaVelExpenseTypes.XType_SDClaim) +
                                                            " AND X.IsAllocated = " + DatabaseHandler.SQLBoolean(true) +
                                                            " AND X.Pastel_ExportID = I.Pastel_ExportID" +
                                                            ")) AND T.Cancel_TransactionID IS NULL AND X.IsCancelled = " + DatabaseHandler.SQLBoolean(false);

                    //solely for rev summaries run by GL codes
                    //have to add GROUP BY for proper functionality
                    if (!pIsDetailedReport)
                    {
                        // Every non-aggregated column selected above must appear in GROUP BY. It
                        // includes X.Amount and the terminal columns, so links with different
                        // amounts or terminals stay on separate rows within the same GL account.
                        lSQL = lSQL + " GROUP BY I.InvoiceID,I.DateCreated,I.IssueDate,I.Comments,I.AccountID,I.ReservationID,I.ContactID,I.Pastel_ExportID,G.GLAccount,G.GLAccountDescription,T.Tax1_TaxID";
                        // Without PostSummary the unit price and tax stay per row, so they must be
                        // grouped on too.
                        if (!SdlCache.ActiveVenue.PostSummary)
                            lSQL = lSQL + ",T.UnitPrice,T.Tax1";
                        lSQL = lSQL + ",T.Tax1Perc,T.TaxTypeID,X.Amount,X.IsAllocated,T.ReturnedDate,T.POSTerminalIDs,T.TerminalID";
                    }
                    // Ordering by invoice is required: the reader loop starts a new invoice object
                    // whenever the ID changes, so unordered rows would split one invoice into
                    // several payloads.
                    lSQL = lSQL + " ORDER BY I.InvoiceID";
                    // Holds the invoice currently being assembled. It starts at -1 so the first
                    // row always opens a new object.
                    int lInvoiceID = -1;
                    lDb.CreateCommand(lSQL);
                    lDb.SetCommandTimeout(0);
                    using (DbDataReader lReader = lDb.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            var lInvID = lDb.SQLGetId(lReader, 0);
                            // On a new invoice ID the previous invoice is finished and added to
                            // the list, then the header is rebuilt from this row with the same
                            // customer fallbacks as the opening-balance path.
                            if (lInvoiceID != lInvID)
                            {
                                if (lInvoiceID > 0)
                                {
                                    lMainObj["Lines"] = lInvLinesArray;
                                    pObjList.Add(lMainObj);
                                }
                                lInvoiceID = lInvID;
                                lInvLinesArray = new JArray();
                                lMainObj = new JObject();
                                lMainObj["InvoiceID"] = lInvID.ToString();
                                lMainObj["DueDate"] = lDb.SQLGetDateTime(lReader, 2);
                                lMainObj["Date"] = lMainObj["DueDate"];
                                lMainObj["Reference"] = trimName(lMainObj["InvoiceID"] + " / " + lDb.SQLGetString(lReader, 3));
                                int lCustomerId = lDb.SQLGetId(lReader, 4);
                                // The customer guid ordinal moves with the report mode because of
                                // the extra detailed columns.
                                Guid lCustomerGuid = lDb.SQLGetGuid(lReader, pIsDetailedReport ? 42 : 31);
                                string lGuestName = lDb.SQLGetString(lReader, 7);
                                if (SdlCache.ActiveVenue.PostSummary && (lDb.SQLGetId(lReader, 8) > 0))
                                {
                                    lCustomerId = SdlCache.ActiveVenue.PastelGuestControlID;
                                    lCustomerGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
                                }
                                if (lCustomerId <= 0)
                                {
                                    lCustomerId = SdlCache.ActiveVenue.PastelCashSaleID;
                                }
                                if (SdlCache.GuidIsNullOrEmpty(lCustomerGuid))
                                {
                                    lCustomerGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;
                                }
                                if (string.IsNullOrEmpty(lGuestName))
                                {
                                    lGuestName = "Cash Sales";
                                }
                                lMainObj["CustomerId"] = lCustomerId;
                                lMainObj["CustomerGuid"] = lCustomerGuid;
                                int lID = lDb.SQLGetId(lReader, 5);
                                lMainObj["ID"] = lID > 0 ? lID : 0;
                                lMainObj["ResID"] = lDb.SQLGetId(lReader, 6).ToString();
                                lMainObj["Debtor"] = lGuestName;
                                lMainObj["ContactID"] = lDb.SQLGetId(lReader, 8).ToString();
                                lMainObj["AccID"] = lDb.SQLGetId(lReader, 9).ToString();
                                lMainObj["Pastel_ExportID"] = lDb.SQLGetId(lReader, 10).ToString();
                                lMainObj["AccountNumber"] = lDb.SQLGetString(lReader, 11);
                                lMainObj["Inclusive"] = true;
                                InvDetail lItem = new InvDetail();
                                lItem.InvoiceID = (int)lMainObj["InvoiceID"];
                                lItem.Pastel_ExportID = (int)lMainObj["Pastel_ExportID"];
                                lLst.Add(lItem);
                                lMainObj["Lines"] = new JArray();
                            }
                            // Allocated links are sent as refund-style lines: quantity 1 and
                            // amounts taken from the link split (ordinals 21 to 23) rather than
                            // from the transaction's own price columns.
                            bool lIsRefund = lReader.GetBoolean(28);
                            lInvHdrObj = new JObject();
                            lInvHdrObj["LineType"] = 1;
                            lInvHdrObj["Description"] = lDb.SQLGetString(lReader, 12);
                            if (string.IsNullOrEmpty(lInvHdrObj["Description"].ToString()))
                            {
                                lInvHdrObj["Description"] = "Undefined";
                            }
                            // Detailed quantity is read as a 16-bit value and is 0 when null.
                            // Summary quantity goes through SQLGetId, because the grouped quantity
                            // is a sum.
                            if (lIsRefund)
                                lInvHdrObj["Quantity"] = 1;
                            else if (pIsDetailedReport)
                                lInvHdrObj["Quantity"] = lReader.IsDBNull(13) ? 0 : lReader.GetInt16(13);
                            else
                                lInvHdrObj["Quantity"] = lDb.SQLGetId(lReader, 13);
                            int lTaxTypeID = lDb.SQLGetId(lReader, 14);
                            lInvHdrObj["SelectionId"] = lDb.SQLGetId(lReader, 15);
                            // SelectionGuid is the GL account's mapping guid, read at 29 in
                            // summary runs or 42 in detailed runs.
                            lInvHdrObj["SelectionGuid"] = lDb.SQLGetGuid(lReader, pIsDetailedReport ? 42 : 29);
                            if (lIsRefund)
                            {
                                lInvHdrObj["UnitPriceInclusive"] = lDb.SQLGetDecimal(lReader, 21);
                                lInvHdrObj["Total"] = lInvHdrObj["UnitPriceInclusive"];
                                lInvHdrObj["UnitPriceExclusive"] = lDb.SQLGetDecimal(lReader, 22);
                                lInvHdrObj["Exclusive"] = lInvHdrObj["UnitPriceExclusive"];
                                lInvHdrObj["Tax"] = lDb.SQLGetDecimal(lReader, 23);
                            }
                            else
                            {
                                lInvHdrObj["UnitPriceInclusive"] = lDb.SQLGetDecimal(lReader, 16);
                                lInvHdrObj["Total"] = lDb.SQLGetDecimal(lReader, 17);
                                lInvHdrObj["UnitPriceExclusive"] = lDb.SQLGetDecimal(lReader, 18);
                                lInvHdrObj["Exclusive"] = lDb.SQLGetDecimal(lReader, 19);
                                lInvHdrObj["Tax"] = lDb.SQLGetDecimal(lReader, 20);
                            }
                            // The stored rate is kept as given and as a fraction, for example 15
                            // becomes 0.15. A null rate gives 0 for both.
                            lInvHdrObj["TaxPercentageNonDivided"] = Convert.ToDouble(lReader.IsDBNull(24) ? 0 : lReader.GetDouble(24));
                            lInvHdrObj["TaxPercentage"] =
                                Convert.ToDouble(lInvHdrObj["TaxPercentageNonDivided"]) / 100;
                            // getTaxTypeID receives both the transaction's tax type and its rate,
                            // so the payload's tax type can depend on either.
                            lInvHdrObj["TaxTypeId"] = getTaxTypeID(lTaxTypeID, Convert.ToDouble(lInvHdrObj["TaxPercentageNonDivided"]));
                            lInvHdrObj["TaxTypeCode"] =
                                lDb.SQLGetString(lReader, pIsDetailedReport ? 43 : 30);
                            lInvHdrObj["Code"] = lDb.SQLGetString(lReader, 25);
                            lInvHdrObj["IsCharge"] = true;
                            // The CASE column is read as an integer, so any non-zero value becomes
                            // true.
                            lInvHdrObj["pIsAccom"] = Convert.ToBoolean(lDb.SQLGetId(lReader, 26));
                            lInvHdrObj["TaxID"] = lDb.SQLGetId(lReader, 27);
                            // An empty GL account code is sent as "Undefined" rather than blank.
                            if (string.IsNullOrEmpty(lInvHdrObj["Code"].ToString()))
                            {
                                lInvHdrObj["Code"] = "Undefined";
                            }
                            // Only detailed runs carry per-transaction fields. Created takes the
                            // link's creation date for allocated lines and the transaction's
                            // creation date otherwise.
                            if (pIsDetailedReport)
                            {
                                if (lIsRefund)
                                {
                                    lInvHdrObj["Created"] = lDb.SQLGetDateTime(lReader, 29);
                                }
                                else
                                {
                                    lInvHdrObj["Created"] = lDb.SQLGetDateTime(lReader, 30);
                                }
                                lInvHdrObj["Effective"] = lDb.SQLGetDateTime(lReader, 31);
                                lInvHdrObj["Comments"] = lDb.SQLGetString(lReader, 32);
                                lInvHdrObj["ProductID"] = lDb.SQLGetId(lReader, 33);
                                lInvHdrObj["AllocatedTo"] = lDb.SQLGetString(lReader, 34);
                                lInvHdrObj["ExpenseTypeID"] = lDb.SQLGetId(lReader, 35).ToString();
                                lInvHdrObj["PaymentTypeID"] = lDb.SQLGetId(lReader, 36).ToString();
                                lInvHdrObj["TransactionID"] = lDb.SQLGetId(lReader, 37).ToString();
                                lInvHdrObj["BankDate"] = lDb.SQLGetDateTime(lReader, 38);
                                lInvHdrObj["LevyID"] = lDb.SQLGetId(lReader, 39).ToString();
                                lInvHdrObj["CategoryID"] = lDb.SQLGetId(lReader, 40).ToString();
                                lInvHdrObj["SubCategoryID"] = lDb.SQLGetId(lReader, 41).ToString();
                            }
                            // ReturnedDate and the revenue-centre fields are read on both paths,
                            // at their mode-specific ordinals.
                            lInvHdrObj["ReturnedDate"] = lDb.SQLGetDateTime(lReader, !pIsDetailedReport ? 32 : 45);
                            int lRevCentreID = lDb.SQLGetId(lReader, !pIsDetailedReport ? 34 : 47);
                            if (lRevCentreID > 0 && SdlCache.ActiveVenue.MapRevCentres)
                            {
                                lInvHdrObj["AnalysisCategoryId1"] = lDb.SQLGetId(lReader, !pIsDetailedReport ? 33 : 46).ToString();
                                lInvHdrObj["PosRevenueID"] = lRevCentreID.ToString();
                                lInvHdrObj["RevCentre"] = lDb.SQLGetString(lReader, !pIsDetailedReport ? 35 : 48);
                            }
                            lInvLinesArray.Add(lInvHdrObj);
                        };
                        // The last invoice has no following ID change to finish it, so it is added
                        // here once the reader is exhausted. An empty result adds nothing.
                        if (lInvoiceID > 0)
                        {
                            lMainObj["Lines"] = lInvLinesArray; ;
                            pObjList.Add(lMainObj);
                        }
                    }
                } // using
                // Posting happens only when requested and when the venue's accounting system is
                // not the test system. Otherwise the built list is returned unsent.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem !=
                    (int)Enums.AccountingSystem.AccountingSystem_Test) //if we poster TestResult i do not send document
                {
                    foreach (var lObj in pObjList)
                    {
                        // Invoices with no lines are never sent.
                        if (((JArray)lObj["Lines"]).Count > 0)
                        {
                            string lResponse = "";

                            // Each invoice is sent one at a time after passing through
                            // fixSageQTYBug. On the first failure the service's response becomes
                            // the message and the method stops. Invoices already sent and linked
                            // stay that way.
                            if (!getWebResponse("TaxInvoice/Save", fixSageQTYBug(lObj),
                                ref lResponse, pExportID, false))
                            {
                                pMessage = lResponse;
                                return false;
                            }
                            // The service reply must be JSON with a numeric ID, and that ID is
                            // stored as the invoice's Pastel_InternalID through a link record.
                            JObject lObject = JObject.Parse(lResponse);
                            var lLinkStruct = initStruct();
                            lLinkStruct.UpdateFieldName = "Pastel_InternalID";
                            lLinkStruct.Pastel_InternalID = (int)lObject["ID"];
                            lLinkStruct.InvoiceID = (int)lObj["InvoiceID"];
                            // A failed link stops the run with a fixed message. The invoice was
                            // already accepted by the service at this point.
                            if (!addLink(lLinkStruct))
                            {
                                pMessage = "Could not map object";
                                return false;
                            }
                        }
                    }
                }
                // True means every built invoice was built and, when posting, sent and linked.
                return true;
            }
            catch (Exception x)
            {
                // Any exception, including a malformed reply or a bad cast, is logged and returns
                // false. pMessage stays empty, and pObjList keeps whatever was built before the
                // failure.
                SBase.Utils.WriteLog(x);
                return false;
            }
        }
    }
}
