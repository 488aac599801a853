/*
 * Gathers credit-note transactions, turns each into a JSON header with lines built from three
 * queries, and can post each one to the accounting web service. A header query finds credit-note
 * transactions and the invoice each one credits. For every header, three line queries run in turn
 * against the same connection: product and levy charges, unallocated expense-type charges, and
 * allocated expense-type amounts. The results fill pObjList in the same order as the collected
 * invoice IDs. When posting is asked for and the venue is not on Sage300, each header with lines
 * is sent, and the returned ID is linked back to the credit-note transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBase;
using System.Data;
using System.Data.Common;
using NightsbridgePosApi;
using System.Web.Services;
using System.Windows.Forms;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Zapper.QRCode;
using Newtonsoft.Json;
using System.IO.Compression;
using NReco.ImageGenerator;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using Microsoft.Win32;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {

        /// <summary>
        /// exports credit notes from Sihot to sage
        /// </summary>
        /// <param name="pDoPost">post or test only</param>
        /// <param name="pObjList">return - invoices list</param>
        /// <param name="pPayObjList">return  list of payments</param>
        public static bool CreditNotes(bool pDoPost, ref List<JObject> pObjList, ref List<JObject> pPayObjList, bool pIsDetailedReport, int pStartExportID, int pExportID, out string pMessage, int pAccountID = -1)
        {
            // Stores the post flag in a static field shared across the partial class, so other
            // helpers called later in this run see the same mode.
            mIsPost = pDoPost;
            // The out message and both ref lists are reset first, so callers never see data left
            // over from an earlier call. On failure the lists may still hold the headers and lines
            // built so far.
            pMessage = "";
            JObject O = new JObject();
            pObjList = new List<JObject>();
            pPayObjList = new List<JObject>();
            string SQLTransactions = "", SQLLines = "";
            List<int> InvoicesInList = new List<int>();
            try
            {
                // Links each credit-note transaction to the invoice it credits through
                // CreditNote_InvoiceID. The column order is relied on by the index reads below: 0
                // invoice, 1 transaction, 2 date, 3 comments, 4 customer mapping ID, 5 transaction
                // mapping ID, 6 reservation, 7 debtor name, 8 contact, 9 account, 10 account
                // number, 11 customer mapping GUID, 12 transaction mapping GUID. The customer
                // mapping first tries the invoice's account and falls back to a
                // reservation-plus-contact mapping. The debtor name first tries the account name
                // and falls back to the contact's first and last name.
                SQLTransactions = "SELECT SdInvoices.InvoiceID," +
                    "TransactionID," +
                    "SdTransactions.DateCreated," +
                    "SdInvoices.Comments," +
                    "isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdInvoices.AccountID), (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdInvoices.ReservationID and SdlPastelMappings.contactid=SdInvoices.contactid))," +
                    "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID)," +
                    "SdTransactions.ReservationID," +
                    "ISNULL((SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE " + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID=SdInvoices.AccountID)," +
                    "(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE " + GarletorCache.GetSharedTableName("SdContacts") + ".ContactID=SdInvoices.ContactID))," +
                    "SdInvoices.ContactID," +
                    "SdInvoices.AccountID," +
                    "(SELECT AccountNumber FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE " + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID=SdInvoices.AccountID)," +
                    "isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdInvoices.AccountID), (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdInvoices.ReservationID and SdlPastelMappings.contactid=SdInvoices.contactid))," +
                    "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID)" +
                    " FROM SdTransactions INNER JOIN SdInvoices ON SdTransactions.CreditNote_InvoiceID=SdInvoices.InvoiceID" +
                    " WHERE SdTransactions.ExpenseTypeID=" + ((int)STransTypes.CreditNote).ToString() +
                    (pAccountID > 0 ? " AND SdInvoices.AccountID=" + pAccountID.ToString() : "") +
                    " AND " + getIDString("SdTransactions", pStartExportID, pExportID);
                // Appends the filter from exludeUploaded, keyed on the credit-note TransactionID,
                // to the header query.
                SQLTransactions += exludeUploaded("TransactionID", "SdTransactions.TransactionID");

                // One database handle serves the header query and every line query. Each reader is
                // disposed before the next command is created on the same handle.
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQLTransactions, null);
                    DB.SetCommandTimeout(0);
                    using (DbDataReader DBR = DB.ExecuteReader())
                    {
                        // Each header row creates one JObject and also adds one invoice ID to
                        // InvoicesInList. Because both are added in the same order, index i in
                        // InvoicesInList always matches pObjList[i] in the loop below.
                        while (DBR.Read())
                        {
                            O = new JObject();
                            O["InvoiceID"] = DB.SQLGetId(DBR, 0).ToString();
                            O["TransactionID"] = DB.SQLGetId(DBR, 1);
                            O["Date"] = DB.SQLGetDateTime(DBR, 2);
                            // Credit notes carry no separate due date, so the due date is set to
                            // the transaction date.
                            O["DueDate"] = O["Date"];
                            // The reference combines the invoice ID and the invoice comments,
                            // passed through trimName.
                            O["Reference"] = trimName(O["InvoiceID"]?.ToString() + " / " + DB.SQLGetString(DBR, 3));
                            // Column 4 is the customer mapping ID, and column 11 is its GUID. Both
                            // can be replaced by the venue defaults below.
                            int AccountId = DB.SQLGetId(DBR, 4);
                            Guid AccountGuid = DB.SQLGetGuid(DBR, 11);
                            // In summary posting, any credit note that has a contact (column 8
                            // above zero) goes to the venue's guest control customer and debtor
                            // control GUID instead of its own mapping.
                            if (GarletorCache.ActiveVenue.PostSummary && DB.SQLGetId(DBR, 8) > 0)
                            {
                                AccountId = GarletorCache.ActiveVenue.PastelGuestControlID;
                                AccountGuid = GarletorCache.ActiveVenue.PastelDebtorControlGuid;
                            }
                            // A missing ID (zero or less) or a missing GUID falls back to the
                            // venue's cash-sale customer. Each is checked separately, so a mapping
                            // can end up with its own ID but the cash-sale GUID, or the reverse.
                            if (AccountId <= 0) AccountId = GarletorCache.ActiveVenue.PastelCashSaleID;
                            if (GarletorCache.GuidIsNullOrEmpty(AccountGuid)) AccountGuid = GarletorCache.ActiveVenue.PastelCashSaleGuid;

                            O["CustomerId"] = AccountId;
                            O["CustomerGuid"] = AccountGuid;

                            int resID = DB.SQLGetId(DBR, 5);
                            // Column 5 is the mapping already held for this transaction. Anything
                            // that is not positive becomes 0.
                            O["ID"] = resID > 0 ? resID : 0;

                            O["ResID"] = DB.SQLGetId(DBR, 6).ToString();
                            O["Debtor"] = DB.SQLGetString(DBR, 7);
                            O["ContactID"] = DB.SQLGetId(DBR, 8).ToString();
                            O["AccID"] = DB.SQLGetId(DBR, 9).ToString();
                            O["AccountNumber"] = DB.SQLGetString(DBR, 10);
                            // Uses the transaction-level mapping GUID (column 12), not the
                            // customer GUID from column 11.
                            O["InternalGuid"] = DB.SQLGetGuid(DBR, 12);
                            // Marks the header as tax-inclusive, which matches the inclusive unit
                            // prices that every line query produces.
                            O["Inclusive"] = true;
                            // The invoice ID was stored as a string above, and here it is cast
                            // back to int for the line queries.
                            InvoicesInList.Add((int)O["InvoiceID"]);
                            // Starts with an empty Lines array. The array is replaced after the
                            // three line queries for this index have run.
                            O["Lines"] = new JArray();
                            pObjList.Add(O);
                        }
                    }

                    //Lines
                    int iIndex;
                    // Runs the three line queries once per collected header, in list order.
                    for (iIndex = 0; iIndex < InvoicesInList.Count; iIndex++)
                    {

                        // Collects lines from all three queries for this invoice, in this order:
                        // product and levy lines, then unallocated expense lines, then allocated
                        // expense lines.
                        JArray jsonLines = new JArray();

                        // A detailed report returns one row per transaction with its own quantity.
                        // A summary report sums quantities over the GROUP BY added further down.
                        SQLLines = "SELECT GLAccountDescription," + (pIsDetailedReport ? "Quantity" : "SUM(Quantity)") + ",TaxTypeID";

                        if (pIsDetailedReport)
                        {
                            // Detailed mode maps a line by the exact product or levy of its GL
                            // code row. The open-mapping condition (CloseID IS NULL) applies to
                            // both branches.
                            SQLLines += ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE (";
                            SQLLines += "(SdlPastelMappings.ProductID = SdlGLCodes.ProductID) OR (SdlPastelMappings.LevyID = SdlGLCodes.LevyID)) AND SdlPastelMappings.CloseID IS NULL";

                            SQLLines += ")";
                        }
                        else
                        {
                            // Summary mode accepts a mapping for any product or levy that shares
                            // the same GL account. This fits because rows are grouped by GL
                            // account.
                            SQLLines += ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE (";
                            SQLLines += "(SdlPastelMappings.ProductID IN (SELECT G2.ProductID FROM SdlGLCodes G2 WITH (NOLOCK) WHERE G2.GLAccount = SdlGLCodes.GLAccount)) OR (SdlPastelMappings.LevyID IN (SELECT G2.LevyID FROM SdlGLCodes G2 WITH (NOLOCK) WHERE G2.GLAccount = SdlGLCodes.GLAccount))) AND SdlPastelMappings.CloseID IS NULL";

                            SQLLines += ")";
                        }
                        // In summary posting, prices come from the summed Amount. For example,
                        // Amount totals of 230 over quantity 2 with Tax1 of 30 give a unit price
                        // of 115, an exclusive unit price of (230-30)/2=100, an exclusive total of
                        // 200, and tax of 30.
                        if (!pIsDetailedReport && GarletorCache.ActiveVenue.PostSummary)
                            SQLLines += ",(sum(Amount)/sum(Quantity)),sum(Amount),((sum(Amount)-sum(Tax1))/sum(Quantity)),(sum(Amount)-sum(Tax1)),sum(Tax1)";
                        else
                            SQLLines += ",UnitPrice," +
                                (pIsDetailedReport ? "(UnitPrice*Quantity)" : "sum(UnitPrice*Quantity)") +
                            ",(UnitPrice-Tax1)," +
                                (pIsDetailedReport ? "((UnitPrice*Quantity)-Tax1),Tax1" : "(sum(UnitPrice*Quantity)-sum(Tax1)),sum(Tax1)");

                        // Column 11 is 1 when the first product on the same GL account belongs to
                        // a product type flagged as accommodation, and 0 otherwise. The -1 default
                        // covers GL accounts that have no product. The last three columns hold the
                        // revenue-centre mapping, the revenue-centre ID and the GL account for
                        // that revenue centre. In detailed mode they shift from 13–15 to 22–24
                        // because nine detail columns come before them.
                        SQLLines += ",Tax1Perc," +
                            "GLAccount," +
                            "ISNULL(CASE WHEN ISNULL((SELECT TOP 1 G.ProductID FROM SdlGLCodes G WHERE G.GLAccount=SdlGLCodes.GLAccount), -1) IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.IsAccommodation).ToString() + ")) THEN 1 ELSE 0 END, 0)," +
                            "Tax1_TaxID" +
                            (pIsDetailedReport ? ",DateCreated" +
                            ",DateEffective" +
                            ",Comments" +
                            ",SdTransactions.ProductID" +
                            ",ISNULL((SELECT " + GarletorCache.GetSharedTableName("SdAccounts") + ".Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE " + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID), (SELECT ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '') FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE " + GarletorCache.GetSharedTableName("SdContacts") + ".ContactID = SdTransactions.ContactID))" +
                            ",SdTransactions.ExpenseTypeID" +
                            ",SdTransactions.LevyID" +
                            ",SdTransactions.MainCategoryID" +
                            ",SdTransactions.MainSubCategoryID" : "") + 
                            ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PosRevenueID = " + GetPosRevIDString("SdTransactions") + ")" +
                            ",(SELECT " + GetPosRevIDString("SdTransactions") + ")" +
                            ",(SELECT TOP 1 G2.GLAccount FROM SdlGLCodes G2 WHERE G2.PosRevenueID = " + GetPosRevIDString("SdTransactions") + ")" +
                            " FROM SdTransactions LEFT OUTER JOIN SdlGLCodes ON " +
                            " (((SdTransactions.ProductID IS NOT NULL) AND (SdTransactions.ProductID=SdlGLCodes.ProductID)) OR (SdTransactions.LevyID=SdlGLCodes.LevyID))" +
                            " WHERE (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL)" +
                            " AND SdTransactions.Cancel_TransactionID IS NULL " +
                            " AND SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.InvoiceID=" + InvoicesInList[iIndex].ToString() +
                            " AND SxInvoiceTransaction.IsCancelled = " + DatabaseHandler.SQLBoolean(false) +
                            ")";

                        // Rows are always grouped by GL account, description and tax ID. Without
                        // summary posting, UnitPrice and Tax1 also split the groups, so each
                        // distinct price gets its own line. Terminal columns split the groups
                        // further, so each line keeps a single revenue centre.
                        if (!pIsDetailedReport)
                        {
                            SQLLines += " GROUP BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription,Tax1_TaxID";
                            if (!GarletorCache.ActiveVenue.PostSummary)
                                SQLLines += ",SdTransactions.UnitPrice,SdTransactions.Tax1";
                            SQLLines += ",SdTransactions.Tax1Perc,SdTransactions.TaxTypeID,SdTransactions.POSTerminalIDs,SdTransactions.TerminalID";
                        }

                        // Runs the product and levy line query. Every value in it is built into
                        // the SQL text, so no parameters are passed.
                        DB.CreateCommand(SQLLines, null);
                        DB.SetCommandTimeout(0);
                        using (DbDataReader DBR = DB.ExecuteReader())
                        {
                            while (DBR.Read())
                            {
                                O = new JObject();
                                O["LineType"] = 1;
                                O["Description"] = DB.SQLGetString(DBR, 0);
                                if (string.IsNullOrEmpty(O["Description"].ToString()))
                                    O["Description"] = "Undefined";
                                // Detailed quantity is read directly as a 16-bit integer, so this
                                // path depends on the Quantity column having that type. Summed
                                // quantities are read through SQLGetId instead.
                                if (pIsDetailedReport == true)
                                    O["Quantity"] = (!DBR.IsDBNull(1) ? DBR.GetInt16(1) : 0);
                                else
                                    O["Quantity"] = DB.SQLGetId(DBR, 1);

                                // The raw tax type is kept only to work out TaxTypeId below,
                                // together with the tax percentage.
                                int taxType = DB.SQLGetId(DBR, 2);
                                O["SelectionId"] = DB.SQLGetId(DBR, 3); 
                                O["UnitPriceInclusive"] = DB.SQLGetDecimal(DBR, 4);
                                O["Total"] = DB.SQLGetDecimal(DBR, 5);
                                O["UnitPriceExclusive"] = DB.SQLGetDecimal(DBR, 6);
                                O["Exclusive"] = DB.SQLGetDecimal(DBR, 7);
                                O["Tax"] = DB.SQLGetDecimal(DBR, 8);
                                // The tax percentage is stored in two forms. For example, 15 stays
                                // 15 in TaxPercentageNonDivided and becomes 0.15 in TaxPercentage.
                                // A null percentage becomes 0.
                                O["TaxPercentageNonDivided"] = Convert.ToDouble(DBR.IsDBNull(9) ? 0 : DBR.GetDouble(9));
                                O["TaxPercentage"] = Convert.ToDouble(O["TaxPercentageNonDivided"]) / 100;
                                O["TaxTypeId"] = getTaxTypeID(taxType, Convert.ToDouble(O["TaxPercentageNonDivided"]));
                                // Code is the GL account. Like Description, an empty value is
                                // replaced with "Undefined".
                                O["Code"] = DB.SQLGetString(DBR, 10);
                                O["IsCharge"] = true;
                                O["pIsAccom"] = Convert.ToBoolean(DB.SQLGetId(DBR, 11));
                                O["TaxID"] = DB.SQLGetId(DBR, 12);
                                if (string.IsNullOrEmpty(O["Code"].ToString()))
                                    O["Code"] = "Undefined";
                                if (pIsDetailedReport == true)
                                {
                                    // Detail columns 13–21 exist only in the detailed query, so
                                    // they are read only in detailed mode.
                                    O["Created"] = DB.SQLGetDateTime(DBR, 13);
                                    O["Effective"] = DB.SQLGetDateTime(DBR, 14);
                                    O["Comments"] = DB.SQLGetString(DBR, 15);
                                    O["ProductID"] = DB.SQLGetId(DBR, 16);
                                    O["Debtor"] = DB.SQLGetString(DBR, 17);
                                    O["ExpenseTypeID"] = DB.SQLGetId(DBR, 18);
                                    O["LevyID"] = DB.SQLGetId(DBR, 19);
                                    O["CategoryID"] = DB.SQLGetId(DBR, 20);
                                    O["SubCategoryID"] = DB.SQLGetId(DBR, 21);
                                }

                                // The revenue-centre ID sits at column 23 in detailed mode and
                                // column 14 otherwise, following the shift described for the query
                                // above.
                                int posRevenueId = DB.SQLGetId(DBR, pIsDetailedReport ? 23 : 14);
                                // Revenue-centre fields are added only when the venue maps revenue
                                // centres and the line has a positive revenue-centre ID. Otherwise
                                // the line carries no analysis category.
                                if (posRevenueId > 0 && GarletorCache.ActiveVenue.MapRevCentres)
                                {
                                    O["AnalysisCategoryId1"] = (DB.SQLGetId(DBR, !pIsDetailedReport ? 13 : 22)).ToString();
                                    O["PosRevenueID"] = posRevenueId.ToString();
                                    O["RevCentre"] = DB.SQLGetString(DBR, pIsDetailedReport ? 24 : 15);
                                }

                                jsonLines.Add(O);
                            }
                        }

                        // Collects expense-type charges on this invoice whose link is not
                        // allocated. Excluded are refund-shown types, credit notes, both account
                        // transfer types, credit-card transfers and VAT. The mapping comes from
                        // any expense type that shares the line's GL account.
                        SQLLines = "SELECT GLAccountDescription," +
                            (pIsDetailedReport ? "Quantity" : "SUM(Quantity)") + ",TaxTypeID,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID IN (SELECT G.ExpenseTypeID FROM SdlGLCodes G WITH (NOLOCK) WHERE G.ExpenseTypeID IS NOT NULL AND G.GLAccount=SdlGLCodes.GLAccount) AND SdlPastelMappings.CloseID IS NULL)";

                        if (!pIsDetailedReport && GarletorCache.ActiveVenue.PostSummary)
                            SQLLines += ",(sum(Amount)/sum(Quantity)),sum(Amount),((sum(Amount)-sum(Tax1))/sum(Quantity)),(sum(Amount)-sum(Tax1)),sum(Tax1)";
                        else
                            SQLLines += ",UnitPrice," +
                                (pIsDetailedReport ? "(UnitPrice*Quantity)" : "sum(UnitPrice*Quantity)") +
                            ",(UnitPrice-Tax1)," +
                                (pIsDetailedReport ? "((UnitPrice*Quantity)-Tax1),Tax1" : "(sum(UnitPrice*Quantity)-sum(Tax1)),sum(Tax1)");

                        // This query has no accommodation column and no revenue-centre columns. As
                        // a result, the tax ID sits at column 11 and the detail columns start at
                        // 12.
                        SQLLines += ",Tax1Perc," +
                            "GLAccount" +
                            ",Tax1_TaxID" +
                            (pIsDetailedReport ? ",DateCreated" +
                            ",DateEffective" +
                            ",Comments" +
                            ",SdTransactions.ProductID" +
                            ",ISNULL((SELECT " + GarletorCache.GetSharedTableName("SdAccounts") + ".Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE " + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID), (SELECT ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '') FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE " + GarletorCache.GetSharedTableName("SdContacts") + ".ContactID = SdTransactions.ContactID))" +
                            ",SdTransactions.ExpenseTypeID" : "") +
                            " FROM SdTransactions LEFT OUTER JOIN SdlGLCodes ON " +
                            "SdTransactions.ExpenseTypeID=SdlGLCodes.ExpenseTypeID" +
                            " WHERE (SdTransactions.ExpenseTypeID IS NOT NULL)" +
                            " AND SdTransactions.Cancel_TransactionID IS NULL " +
                            " AND SdTransactions.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + ") AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.CreditNote).ToString() + " AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.Account_Transfer_Out).ToString() + " AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.Account_Transfer_In).ToString() + " AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.CreditCard_Transfer).ToString() + " AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.Vat).ToString() +
                            " AND SdTransactions.TransactionID IN (" +
                            "SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.InvoiceID=" + InvoicesInList[iIndex].ToString() +
                            " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) +
                            " AND SxInvoiceTransaction.IsCancelled = " + DatabaseHandler.SQLBoolean(false) +
                            ")";

                        // Grouping matches the product query, except that there are no terminal
                        // columns, because these lines carry no revenue centre.
                        if (!pIsDetailedReport)
                        {
                            SQLLines += " GROUP BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription,Tax1_TaxID";
                            if (!GarletorCache.ActiveVenue.PostSummary)
                                SQLLines += ",SdTransactions.UnitPrice,SdTransactions.Tax1";
                            SQLLines += ",SdTransactions.Tax1Perc,SdTransactions.TaxTypeID";
                        }

                        // Runs the unallocated expense query on the same handle, after the
                        // previous reader has been disposed.
                        DB.CreateCommand(SQLLines, null);
                        DB.SetCommandTimeout(0);
                        using (DbDataReader DBR = DB.ExecuteReader())
                        {
                            while (DBR.Read())
                            {
                                O = new JObject();
                                O["LineType"] = 1;
                                O["Description"] = DB.SQLGetString(DBR, 0);
                                if (string.IsNullOrEmpty(O["Description"].ToString()))
                                    O["Description"] = "Undefined";
                                if (pIsDetailedReport == true)
                                    O["Quantity"] = (!DBR.IsDBNull(1) ? DBR.GetInt16(1) : 0);
                                else
                                    O["Quantity"] = DB.SQLGetId(DBR, 1);
                                int taxType = DB.SQLGetId(DBR, 2);
                                O["SelectionId"] = DB.SQLGetId(DBR, 3);
                                O["UnitPriceInclusive"] = DB.SQLGetDecimal(DBR, 4);
                                O["Total"] = DB.SQLGetDecimal(DBR, 5);
                                O["UnitPriceExclusive"] = DB.SQLGetDecimal(DBR, 6);
                                O["Exclusive"] = DB.SQLGetDecimal(DBR, 7);
                                O["Tax"] = DB.SQLGetDecimal(DBR, 8);
                                O["TaxPercentageNonDivided"] = Convert.ToDouble(DBR.IsDBNull(9) ? 0 : DBR.GetDouble(9));
                                O["TaxPercentage"] = Convert.ToDouble(O["TaxPercentageNonDivided"]) / 100;
                                O["TaxTypeId"] = getTaxTypeID(taxType, Convert.ToDouble(O["TaxPercentageNonDivided"]));
                                O["Code"] = DB.SQLGetString(DBR, 10);
                                O["IsCharge"] = true;
                                // Expense lines are never treated as accommodation.
                                O["pIsAccom"] = false;
                                O["TaxID"] = DB.SQLGetId(DBR, 11);
                                if (string.IsNullOrEmpty(O["Code"].ToString()))
                                    O["Code"] = "Undefined";
                                if (pIsDetailedReport == true)
                                {
                                    O["Created"] = DB.SQLGetDateTime(DBR, 12);
                                    O["Effective"] = DB.SQLGetDateTime(DBR, 13);
                                    O["Comments"] = DB.SQLGetString(DBR, 14);
                                    O["ProductID"] = DB.SQLGetId(DBR, 15);
                                    // In these lines the account or contact name is stored as
                                    // AllocatedTo, while the product query stores the same kind of
                                    // name as Debtor.
                                    O["AllocatedTo"] = DB.SQLGetString(DBR, 16);
                                    O["ExpenseTypeID"] = DB.SQLGetId(DBR, 17);
                                }
                                jsonLines.Add(O);
                            }
                        }

                        // Collects allocated expense links, using the amount stored on the link
                        // rather than the transaction's own price. Tax is taken out of the
                        // inclusive amount as Amount × perc / (100 + perc). For example, 115 at
                        // 15% gives tax 15 and an exclusive amount of 100. The invoice ID appears
                        // both as the @InvoiceID parameter in the join and as literal text in the
                        // subquery.
                        SQLLines = "SELECT GLAccountDescription,TaxTypeID,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID IN (SELECT GC.ExpenseTypeID FROM SdlGLCodes GC WITH (NOLOCK) WHERE GC.ExpenseTypeID IS NOT NULL AND GC.GLAccount = (SELECT GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.ExpenseTypeID=SdTransactions.ExpenseTypeID)) AND SdlPastelMappings.CloseID IS NULL)" +
                            ",SxInvoiceTransaction.Amount,(SxInvoiceTransaction.Amount-(SxInvoiceTransaction.Amount*(cast(Tax1Perc as decimal(12,2))/(100+cast(Tax1Perc as decimal(12,2)))))),(SxInvoiceTransaction.Amount*(cast(Tax1Perc as decimal(12,2))/(100+cast(Tax1Perc as decimal(12,2)))))" +
                            ",Tax1Perc," +
                            "GLAccount" +
                            ",Tax1_TaxID" +
                            ",SxInvoiceTransaction.DateCreated" +
                            ",DateEffective" +
                            ",Comments" +
                            ",SdTransactions.ProductID" +
                            ",ISNULL((SELECT " + GarletorCache.GetSharedTableName("SdAccounts") + ".Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE " + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID), (SELECT ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '') FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE " + GarletorCache.GetSharedTableName("SdContacts") + ".ContactID = SdTransactions.ContactID))" +
                            ",SdTransactions.ExpenseTypeID" +
                            " FROM SxInvoiceTransaction INNER JOIN SdTransactions ON " +
                            "SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID" +
                            " AND SxInvoiceTransaction.InvoiceID=@InvoiceID" +
                            " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) +
                            " AND SxInvoiceTransaction.IsCancelled = " + DatabaseHandler.SQLBoolean(false) +
                            " LEFT OUTER JOIN SdlGLCodes ON " +
                            "SdTransactions.ExpenseTypeID=SdlGLCodes.ExpenseTypeID" +
                            " WHERE (SdTransactions.ExpenseTypeID IS NOT NULL)" +
                            " AND SdTransactions.Cancel_TransactionID IS NULL " +
                            " AND SdTransactions.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + ") AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.CreditNote).ToString() + " AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.Account_Transfer_Out).ToString() + " AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.Account_Transfer_In).ToString() + " AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.CreditCard_Transfer).ToString() + " AND SdTransactions.ExpenseTypeID<>" + ((int)STransTypes.Vat).ToString() +
                            " AND SdTransactions.TransactionID IN (" +
                            "SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.InvoiceID=" + InvoicesInList[iIndex].ToString() +
                            " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) +
                            "  AND SxInvoiceTransaction.IsCancelled = " + DatabaseHandler.SQLBoolean(false) +
                            ")";

                        DB.CreateCommand(SQLLines, null);
                        // Binds the invoice ID used in the join condition. The subquery uses the
                        // same value written into the SQL text.
                        DB.AddParameter("@InvoiceID", DbType.Int32, InvoicesInList[iIndex]);
                        DB.SetCommandTimeout(0);
                        using (DbDataReader DBR = DB.ExecuteReader())
                        {
                            while (DBR.Read())
                            {
                                O = new JObject();
                                O["LineType"] = 1;
                                O["Description"] = DB.SQLGetString(DBR, 0);
                                if (string.IsNullOrEmpty(O["Description"].ToString()))
                                    O["Description"] = "Undefined";
                                // Each allocated row becomes one line with quantity 1. This is why
                                // Total equals the inclusive unit price and Exclusive equals the
                                // exclusive unit price.
                                O["Quantity"] = 1;
                                int taxType = DB.SQLGetId(DBR, 1);
                                O["SelectionId"] = DB.SQLGetId(DBR, 2);
                                O["UnitPriceInclusive"] = DB.SQLGetDecimal(DBR, 3);
                                O["Total"] = O["UnitPriceInclusive"];
                                O["UnitPriceExclusive"] = DB.SQLGetDecimal(DBR, 4);
                                O["Exclusive"] = O["UnitPriceExclusive"];
                                O["Tax"] = DB.SQLGetDecimal(DBR, 5);
                                O["TaxPercentageNonDivided"] = Convert.ToDouble(DBR.IsDBNull(6) ? 0 : DBR.GetDouble(6));
                                O["TaxPercentage"] = Convert.ToDouble(O["TaxPercentageNonDivided"]) / 100;
                                O["TaxTypeId"] = getTaxTypeID(taxType, Convert.ToDouble(O["TaxPercentageNonDivided"]));
                                O["Code"] = DB.SQLGetString(DBR, 7);
                                O["IsCharge"] = true;
                                O["pIsAccom"] = false;
                                O["TaxID"] = DB.SQLGetId(DBR, 8);
                                if (string.IsNullOrEmpty(O["Code"].ToString()))
                                    O["Code"] = "Undefined";
                                // Detail columns start at 9 here because this query has no
                                // quantity column and no summed price columns.
                                if (pIsDetailedReport == true)
                                {
                                    O["Created"] = DB.SQLGetDateTime(DBR, 9);
                                    O["Effective"] = DB.SQLGetDateTime(DBR, 10);
                                    O["Comments"] = DB.SQLGetString(DBR, 11);
                                    O["ProductID"] = DB.SQLGetId(DBR, 12);
                                    O["AllocatedTo"] = DB.SQLGetString(DBR, 13);
                                    O["ExpenseTypeID"] = DB.SQLGetId(DBR, 14);
                                }
                                jsonLines.Add(O);
                            }
                        }
                        // Replaces the header's empty Lines array with the collected lines. The
                        // shared index keeps each header and its invoice's lines together.
                        pObjList[iIndex]["Lines"] = jsonLines;
                    }
                }

                // Posting runs only after every header has its lines. Sage300 venues only build
                // the lists and never post.
                if (pDoPost && GarletorCache.ActiveVenue.AccountingSystem != Enums.AccountingSystems.Sage300)
                {
                    foreach (JObject JO in pObjList)
                    {
                        // Headers whose three line queries returned nothing are not sent.
                        if (((JArray)JO["Lines"]).Count > 0)
                        {
                            string reply = "";
                            // Each header passes through fixSageQTYBug and is sent to
                            // CustomerReturn/Save. On failure the reply text becomes the message,
                            // and the method stops at that header.
                            if (getWebResponse("CustomerReturn/Save", fixSageQTYBug(JO), ref reply, pExportID, false))
                            {
                                O = JObject.Parse(reply);

                                SdlAccountingExports.AddLinkStruct temp = initStruct();
                                temp.UpdateFieldName = "Pastel_InternalID";
                                // The reply must contain an integer ID. That ID is linked as
                                // Pastel_InternalID to the credit-note transaction, not to the
                                // invoice.
                                temp.Pastel_InternalID = (int)O["ID"];
                                temp.TransactionID = ((int)JO["TransactionID"]);

                                // A failed link stops the run at once. Headers posted and linked
                                // before this one stay posted.
                                if (!addLink(temp))
                                {
                                    pMessage = "Could not map object";
                                    return false;
                                }
                            }
                            else
                            {
                                pMessage = reply;
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a reply that cannot be parsed or has no ID, is logged
                // and reported through pMessage with a false result.
                pMessage = ex.Message;
                Utils.WriteLog(ex, Utils.LogType.SilentUser);
                return false;
            }

            // Success means every header with lines was either built (test mode) or posted and
            // linked (post mode).
            return true;
        }
    }
}
