/*
 * Gathers allocated, uncancelled invoice-to-transaction allocations whose expense transaction and
 * invoice were both already exported, and turns each into a JSON object for the accounting system.
 * One large SQL statement is composed from the export range, an optional account filter and an
 * appended exclusion clause. It runs with the accounting close date as its upper date bound, and
 * each row is mapped by column position into a JObject. When posting is requested, every object is
 * sent to the CustomerAdjustment endpoint in turn, and the returned ID is saved as a link to the
 * source transaction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using SBase;


namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Returns true when all rows are read and, if posting, all posts and links succeed.
        /// pObjList is always replaced with a new list, so the caller's old list is dropped.
        /// pMessage is filled only on a post or link failure; an exception returns false with it
        /// left empty. Only a pAccountID above zero adds the account filter, so the default -1
        /// exports every account.
        /// </summary>
        public static bool ExpenseAllocations(bool pDoPost, ref List<JObject> pObjList, int pStartExportID, int pExportID, out string pMessage, int pAccountID = -1)
        {
            // Stores the posting flag in the class-level field for the rest of this call.
            mIsPost = pDoPost;
            pMessage = "";

            JObject lObj = new JObject();
            pObjList = new List<JObject>();

            string lSQL = "";

            try
            {
                // The SELECT yields 25 columns, 0 to 24, and the reader below relies on their
                // exact order. Column 4 prefers the mapping for the invoice's account, else the
                // one for its reservation and contact. Column 16 is this allocation's share of the
                // transaction's Tax1: allocating 50 of a 200 transaction carrying 30 tax gives
                // 50/200*30 = 7.5. The WHERE keeps only transactions with an export ID above zero
                // that are not cancelled, not refund-type and outside the listed expense types.
                // Their invoice must also have been exported under a lower export ID than this
                // allocation row.
                lSQL = "SELECT TransactionID,InvoiceID,DateCreated,Amount,isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=(SELECT SdInvoices.AccountID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID)), (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=(SELECT SdInvoices.ReservationID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID) and SdlPastelMappings.ContactID=(SELECT SdInvoices.ContactID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID))),(SELECT SdInvoices.ContactID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID),(SELECT TaxTypeID FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID IN (SELECT GC.ExpenseTypeID FROM SdlGLCodes GC WITH (NOLOCK) WHERE GC.ExpenseTypeID IS NOT NULL AND GC.GLAccount = (SELECT SdlGLCodes.GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.ExpenseTypeID=(SELECT SdTransactions.ExpenseTypeID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID))) AND SdlPastelMappings.CloseID IS NULL),(SELECT SdInvoices.ReservationID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID),ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=(SELECT SdInvoices.AccountID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID))," +
                        "(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=(SELECT SdInvoices.ContactID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID)))," +
                        "(SELECT SdInvoices.AccountID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID),(SELECT SdlGLCodes.GLAccount FROM SdlGLCodes WHERE SdlGLCodes.ExpenseTypeID=(SELECT SdTransactions.ExpenseTypeID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID)),(SELECT SdlGLCodes.GLAccountDescription FROM SdlGLCodes WHERE SdlGLCodes.ExpenseTypeID=(SELECT SdTransactions.ExpenseTypeID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID))," +
                        "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Link_TransactionID=SxInvoiceTransaction.TransactionID),(SELECT AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=(SELECT SdInvoices.AccountID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID))" +
                        ",(SELECT Tax1_TaxID FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(CAST(Amount AS DECIMAL(18,4))/(SELECT (CAST(Amount AS DECIMAL(18,4))) FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID)*(SELECT (CAST(Tax1 AS DECIMAL(18,4))) FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID))" +
                        ",(SELECT Tax1Perc FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(SELECT ExpenseTypeID FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(SELECT DateEffective FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID IN (SELECT GC.ExpenseTypeID FROM SdlGLCodes GC WITH (NOLOCK) WHERE GC.ExpenseTypeID IS NOT NULL AND GC.GLAccount = (SELECT GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.ExpenseTypeID=(SELECT SdTransactions.ExpenseTypeID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID))) AND SdlPastelMappings.CloseID IS NULL),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.Post_InvoiceID=(SELECT Pastel_ExportID FROM SdInvoices where SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID)),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.Link_TransactionID=SxInvoiceTransaction.TransactionID),(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=(SELECT TaxID FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID)),(SELECT SdInvoices.ContactID FROM SdInvoices WHERE SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID)" +
                        " FROM SxInvoiceTransaction WHERE " + getIDString(pStartExportID, pExportID) +
                        (pAccountID > 0 ? " AND SxInvoiceTransaction.InvoiceID IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.AccountID=" + pAccountID.ToString() + ")" : "") +
                        " AND IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND DateCreated<=@Date AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SxInvoiceTransaction.TransactionID IN (SELECT SdTransactions.TransactionID FROM SdTransactions WHERE (SdTransactions.Pastel_ExportID > 0) AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.Cancel_transactionID IS NULL AND SdTransactions.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + ") AND SdTransactions.ExpenseTypeID<>24 AND SdTransactions.ExpenseTypeID<>17" +
                        " AND SdTransactions.ExpenseTypeID<>18 AND SdTransactions.ExpenseTypeID<>19 AND SdTransactions.ExpenseTypeID<>6) AND SxInvoiceTransaction.InvoiceID IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID > 0 AND SdInvoices.Pastel_ExportID < SxInvoiceTransaction.Pastel_ExportID)";

                // Appends a further condition keyed on the mapping column Link_TransactionID and
                // this row's transaction ID. It must come after the main WHERE so it joins that
                // filter.
                lSQL += exludeUploaded("Link_TransactionID", "SxInvoiceTransaction.TransactionID");
                // Computed before the query because it serves both as the @Date bound on
                // DateCreated and as the CloseDate copied into every object.
                DateTime lAccountingClosedDate = GetClosedAccountingDate(pExportID, Utils.CloseType.Expense);

                using (IDatabase dbI = DatabaseHandler.GetDatabaseHandler())
                {
                    dbI.CreateCommand(lSQL);
                    dbI.SetCommandTimeout(0);
                    dbI.AddParameter("@Date", DbType.DateTime, lAccountingClosedDate, ParameterDirection.Input);

                    using (System.Data.Common.DbDataReader lResult = dbI.ExecuteReader())
                    {
                        while (lResult.Read())
                        {
                            // A fresh object per row is needed because each one is kept in the
                            // list; reusing one would make every entry the same object.
                            lObj = new JObject();
                            lObj["TransactionID"] = dbI.SQLGetId(lResult, 0);
                            lObj["InvoiceID"] = dbI.SQLGetId(lResult, 1);
                            lObj["Date"] = dbI.SQLGetDateTime(lResult, 2);
                            lObj["Total"] = dbI.SQLGetDecimal(lResult, 3);

                            // Customer resolution: start with the mapped ID from column 4. If the
                            // venue posts summaries and the invoice has a contact, use the guest
                            // control ID instead. If the result is still zero or less, use the
                            // cash-sale ID. For example, a mapping of 0 and contact 12 gives the
                            // guest control ID when PostSummary is on, and the cash-sale ID when
                            // it is off.
                            int lCustomerId = dbI.SQLGetId(lResult, 4);
                            if (SdlCache.ActiveVenue.PostSummary && dbI.SQLGetId(lResult, 5) > 0)
                            {
                                lCustomerId = SdlCache.ActiveVenue.PastelGuestControlID;
                            }
                            if (lCustomerId <= 0)
                            {
                                lCustomerId = SdlCache.ActiveVenue.PastelCashSaleID;
                            }

                            lObj["CustomerId"] = lCustomerId;

                            // Kept local because it is only used, together with the tax
                            // percentage, to derive TaxTypeId below.
                            int lTaxType = dbI.SQLGetId(lResult, 6);

                            lObj["ContraAccountId"] = dbI.SQLGetId(lResult, 7);
                            lObj["ResID"] = dbI.SQLGetId(lResult, 8).ToString();
                            // Reference repeats the reservation ID string, and Debtor repeats the
                            // account name or, failing that, the contact's first and last name.
                            lObj["Reference"] = lObj["ResID"];
                            lObj["Description"] = dbI.SQLGetString(lResult, 9);
                            lObj["Debtor"] = lObj["Description"];
                            lObj["AccID"] = dbI.SQLGetId(lResult, 10).ToString();
                            lObj["GLCode"] = dbI.SQLGetString(lResult, 11);
                            lObj["GLDesc"] = dbI.SQLGetString(lResult, 12);
                            // An expense type with no GL code row gives an empty code, which is
                            // replaced by the literal "Undefined"; the description is handled the
                            // same way.
                            if (string.IsNullOrEmpty(lObj["GLCode"].ToString()))
                            {
                                lObj["GLCode"] = "Undefined";
                            }
                            if (string.IsNullOrEmpty(lObj["GLDesc"].ToString()))
                            {
                                lObj["GLDesc"] = "Undefined";
                            }

                            int lFindId = dbI.SQLGetId(lResult, 13);

                            // An existing mapping for this transaction, found through
                            // Link_TransactionID, is carried as ID; any value of zero or less
                            // becomes 0.
                            lObj["ID"] = lFindId > 0 ? lFindId : 0;
                            lObj["AccountNumber"] = dbI.SQLGetString(lResult, 14);
                            lObj["TaxID"] = dbI.SQLGetId(lResult, 15);
                            lObj["Tax"] = dbI.SQLGetDecimal(lResult, 16); //Tax1 amount
                            // Tax1Perc is read directly as a double, with NULL treated as 0; a
                            // stored 15 gives TaxPercentage 0.15.
                            lObj["TaxPercentageNonDivided"] = Convert.ToDouble(lResult.IsDBNull(17) ? 0 : lResult.GetDouble(17));
                            lObj["TaxPercentage"] = Convert.ToDouble(lObj["TaxPercentageNonDivided"]) / 100; //Tax1Perc
                            // getTaxTypeID receives the undivided percentage, so 15 rather than
                            // 0.15.
                            lObj["TaxTypeId"] = getTaxTypeID(lTaxType, Convert.ToDouble(lObj["TaxPercentageNonDivided"])); // Tax on customer
                            lObj["ExpenseTypeID"] = dbI.SQLGetId(lResult, 18).ToString();
                            lObj["DateEffective"] = dbI.SQLGetDateTime(lResult, 19);
                            lObj["AccountGuid"] = dbI.SQLGetGuid(lResult, 20);
                            lObj["InvoiceGuid"] = dbI.SQLGetGuid(lResult, 21);
                            lObj["InternalGuid"] = dbI.SQLGetGuid(lResult, 22);
                            lObj["TaxTypeCode"] = dbI.SQLGetString(lResult, 23);
                            lObj["ContactID"] = dbI.SQLGetId(lResult, 24).ToString();

                            lObj["CloseDate"] = lAccountingClosedDate;

                            pObjList.Add(lObj);
                        }
                    }
                }
                // Without posting, or for the Xero accounting system, the method only returns the
                // list. Otherwise posting stops at the first failure. Objects posted and linked
                // before that failure stay posted, because nothing is rolled back.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
                {
                    foreach (JObject lPostObj in pObjList)
                    {
                        string lPostResult = "";
                        // On failure the response text becomes the caller's message.
                        if (!getWebResponse("CustomerAdjustment/Save", lPostObj, ref lPostResult, pExportID, false))
                        {
                            pMessage = lPostResult;

                            return false;
                        }
                        // The response must carry an integer-convertible "ID"; if it does not, the
                        // cast throws, the catch below logs it, and false is returned with no
                        // message.
                        lObj = JObject.Parse(lPostResult);
                        // The new link ties the returned accounting ID to this transaction through
                        // Link_TransactionID. That is the column the query's ID and InternalGuid
                        // lookups, and the appended exclusion clause, are keyed on.
                        AddLinkStruct lSaveStruct = initStruct();
                        lSaveStruct.UpdateFieldName = "Pastel_InternalID";
                        lSaveStruct.Pastel_InternalID = (int)lObj["ID"];
                        lSaveStruct.Link_TransactionID = (int)lPostObj["TransactionID"];//Keep track of the transaction we are linking to

                        if (!addLink(lSaveStruct))
                        {
                            pMessage = "Could not map object";

                            return false;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // Any failure, including SQL errors, parse errors and casts on the response, is
                // logged here. The caller then sees only false, plus whatever rows were already
                // added to pObjList.
                Utils.WriteLog(x, Utils.LogType.Exception);
                return false;
            }

            return true;
        }
    }
}
