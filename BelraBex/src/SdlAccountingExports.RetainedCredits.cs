/*
 * Builds accounting journal entries for retained-commission transactions, whose expense type is
 * RetainedComm, and can optionally post them. The first overload reads one database row per
 * transaction. The second works from line items already grouped by GL code together with a mapping
 * list. Both overloads refill pObjList with one JObject per source. A positive amount becomes an
 * Effect 1 debit, and any other amount becomes an Effect 2 credit. The deposit account comes from
 * the active venue, chosen by accounting system. When posting, each object is sent to
 * JournalEntry/Save, and the returned ID is linked back to its transaction IDs with addLink.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Linq;
using System.Web;
using SBase;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        #region Methods

        #region Retained Credits

        /// <summary>
        /// Exports retained credits transaction by transaction, within the export range
        /// pStartExportID..pExportID, optionally limited to one account when pAccountID is
        /// positive. It returns true only if no error message was set and no exception was thrown.
        /// </summary>
        public static bool RetainedCredits(bool pDoPost, ref List<JObject> pObjList, int pStartExportID, int pExportID, out string pMessage, int pAccountID = -1)
        {
            // mIsPost is a static field, so this value outlives the call and is shared by every
            // caller of the class; it is set before any query or post happens.
            mIsPost = pDoPost;

            // pMessage is an out parameter, so it must be assigned before any return path,
            // including the catch block.
            pMessage = string.Empty;
            JObject lJobject = new JObject();
            // pObjList is replaced rather than appended to, so whatever list the caller passed in
            // is discarded.
            pObjList = new List<JObject>();
            string lSql = "";

            try
            {
                // The reader below fetches columns by position, so any change to this column order
                // must be matched there. Column 6 takes the mapping ID for the row's account, or
                // else for its reservation and contact pair; column 21 does the same for the GUID.
                // Column 12 is the account name, or else the contact's first and last name.
                lSql = "SELECT TransactionID,Comments,Amount,DateEffective,SdTransactions.ExpenseTypeID,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID=SdTransactions.ExpenseTypeID AND SdlPastelMappings.CloseID IS NULL),isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)),(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),DateCreated,DateEffective,ReservationID,Quantity,ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdTransactions.ContactID)),SdTransactions.contactid,SdTransactions.AccountID,(SELECT AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),GLAccount,GLAccountDescription,(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID=SdTransactions.ExpenseTypeID AND SdlPastelMappings.CloseID IS NULL),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = (SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + ")),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)),Tax1,Tax1Perc,Tax1_TaxID,TaxTypeID,(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=SdTransactions.Tax1_TaxID),(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + ") " +
                    "FROM SdTransactions LEFT OUTER JOIN SdlGLCodes ON SdTransactions.ExpenseTypeID=SdlGLCodes.ExpenseTypeID " +
                    "WHERE SdTransactions.ExpenseTypeID = " + (int)SdlConstants.AccountTypes.RetainedComm + " AND " + getIDString(pStartExportID, pExportID) + (pAccountID > 0 ? " AND SdTransactions.AccountID=" + pAccountID.ToString() : "");
                // exludeUploaded's text is concatenated after the account filter, so it continues
                // the same WHERE clause.
                lSql += exludeUploaded("TransactionID", "SdTransactions.TransactionID");

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSql);
                    lDB.SetCommandTimeout(0);
                    using (System.Data.Common.DbDataReader lDataReader = lDB.ExecuteReader())
                    {
                        while (lDataReader.Read())
                        {
                            lJobject = new JObject();

                            lJobject["TransactionID"] = lDB.SQLGetId(lDataReader, 0);
                            lJobject["Reference"] = lDB.SQLGetString(lDataReader, 1);
                            // Tax is read from column 22 (Tax1) before the amount, because both
                            // values are needed to derive Exclusive.
                            decimal lSalesTax = lDB.SQLGetDecimal(lDataReader, 22);
                            decimal lTotalAmount = lDB.SQLGetDecimal(lDataReader, 2);
                            lJobject["ReportTotal"] = lTotalAmount;
                            lJobject["ReportTax"] = lSalesTax;

                            // The sign of Amount picks the entry side, and credits are stored as
                            // positive magnitudes. For example, Amount 115 with Tax 15 gives
                            // Effect 1, Debit 115 and Exclusive 100. Amount -115 with Tax -15
                            // gives Effect 2, Credit 115, Tax 15 and Exclusive 100. A zero amount
                            // falls into the credit branch with Credit 0.
                            if (lTotalAmount > 0)
                            {
                                lJobject["Effect"] = 1;
                                lJobject["Debit"] = lTotalAmount;
                                lJobject["Tax"] = lSalesTax;
                                lJobject["Exclusive"] = (lTotalAmount - lSalesTax);
                                lJobject["Total"] = lJobject["Debit"];
                            }
                            else
                            {
                                lJobject["Effect"] = 2;
                                lJobject["Credit"] = lTotalAmount * -1;
                                lJobject["Tax"] = lSalesTax * -1;
                                lJobject["Exclusive"] = (lTotalAmount - lSalesTax) * -1;
                                lJobject["Total"] = lJobject["Credit"];
                            }


                            // For Pastel the venue's retained-credit deposit code and ID are used;
                            // every other accounting system gets the general deposit code and ID.
                            // Account and Debtor always carry the same code.
                            if (SdlCache.ActiveVenue.AccountingSystem == (int)SdlConstants.AccountingSystems.Pastel)
                            {
                                lJobject["Account"] = SdlCache.ActiveVenue.PastelRCDepositCode;
                                lJobject["Debtor"] = SdlCache.ActiveVenue.PastelRCDepositCode;
                                lJobject["AccountId"] = SdlCache.ActiveVenue.PastelRCDepositID;
                            }
                            else
                            {
                                lJobject["Account"] = SdlCache.ActiveVenue.PastelDepositCode;
                                lJobject["Debtor"] = SdlCache.ActiveVenue.PastelDepositCode;
                                lJobject["AccountId"] = SdlCache.ActiveVenue.PastelDepositID;
                            }

                            lJobject["ReportDebtor"] = lDB.SQLGetString(lDataReader, 12);
                            lJobject["Date"] = lDB.SQLGetDateTime(lDataReader, 3);
                            int lETypeID = lDB.SQLGetId(lDataReader, 4);


                            lJobject["PaymentTypeID"] = -1;
                            lJobject["ExpenseTypeID"] = lETypeID;
                            lJobject["Discount"] = 0;
                            lJobject["Reconciled"] = false;
                            lJobject["ContraAccountId"] = lDB.SQLGetId(lDataReader, 5);
                            lJobject["DateCreated"] = lDB.SQLGetDateTime(lDataReader, 8);
                            lJobject["DateEffective"] = lDB.SQLGetDateTime(lDataReader, 9);
                            // ResID, ContactID and AccID are stored as strings. Description and
                            // Comments below convert ResID back to int to test whether a
                            // reservation exists.
                            lJobject["ResID"] = lDB.SQLGetId(lDataReader, 10).ToString();
                            // Quantity is read with GetInt16 directly rather than through a
                            // helper, so the column must be a non-null smallint or the read throws
                            // and the whole export returns false.
                            lJobject["Qty"] = lDataReader.GetInt16(11);
                            lJobject["ContactID"] = lDB.SQLGetId(lDataReader, 13).ToString();
                            lJobject["AccID"] = lDB.SQLGetId(lDataReader, 14).ToString();
                            lJobject["AccountNumber"] = lDB.SQLGetString(lDataReader, 15);
                            lJobject["GLCode"] = lDB.SQLGetString(lDataReader, 16);
                            // Empty GL codes and descriptions become "Undefined", so the outgoing
                            // object never carries a blank value for these fields.
                            if (string.IsNullOrEmpty(lJobject["GLCode"].ToString()))
                            {
                                lJobject["GLCode"] = "Undefined";
                            }
                            lJobject["GLDesc"] = lDB.SQLGetString(lDataReader, 17);
                            if (string.IsNullOrEmpty(lJobject["GLDesc"].ToString()))
                            {
                                lJobject["GLDesc"] = "Undefined";
                            }

                            // For ResID "1234", Description becomes "1234" and Comments becomes
                            // "1234 - " followed by the deposit code. For ResID "0", Description
                            // is empty and Comments is only the deposit code.
                            lJobject["Description"] = (int)lJobject["ResID"] > 0 ? lJobject["ResID"] : "";
                            lJobject["Comments"] = ((int)lJobject["ResID"] > 0 ? lJobject["ResID"].ToString() + " - " : "") + lJobject["Debtor"]?.ToString();

                            // The customer starts as the mapping found by account, or else by
                            // reservation and contact. Under PostSummary, any row with a contact
                            // is redirected to the venue's guest control account. If no positive
                            // ID remains, the cash-sale customer is used.
                            int lInternalCustID = lDB.SQLGetId(lDataReader, 6);
                            Guid lInternalCustGuid = lDB.SQLGetGuid(lDataReader, 21);
                            if (SdlCache.ActiveVenue.PostSummary && lDB.SQLGetId(lDataReader, 13) > 0)
                            {
                                lInternalCustID = SdlCache.ActiveVenue.PastelGuestControlID;
                                lInternalCustGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
                            }
                            if (lInternalCustID <= 0)
                            {
                                lInternalCustID = SdlCache.ActiveVenue.PastelCashSaleID;
                            }
                            if (SdlCache.GuidIsNullOrEmpty(lInternalCustGuid))
                            {
                                lInternalCustGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;
                            }
                            lJobject["CustomerId"] = lInternalCustID;

                            // Column 7 is the mapping already recorded for this transaction. A
                            // non-positive value is normalised to 0.
                            int lSageID = lDB.SQLGetId(lDataReader, 7);
                            lJobject["ID"] = lSageID > 0 ? lSageID : 0;
                            lJobject["InvoiceGuid"] = lDB.SQLGetGuid(lDataReader, 19);
                            lJobject["InternalGuid"] = lDB.SQLGetGuid(lDataReader, 20);
                            lJobject["TaxID"] = lDB.SQLGetId(lDataReader, 24);

                            lJobject["TaxPercentageNonDivided"] = 0;
                            lJobject["TaxPercentage"] = 0;
                            lJobject["TaxTypeId"] = SdlCache.ActiveVenue.PastelZeroTaxItemID;
                            lJobject["TaxTypeCode"] = SdlCache.ActiveVenue.ZeroRatedTaxCode;
                            // Tax fields default to the zero-rated item and code and are
                            // overwritten only when Tax1 is non-zero. For example, Tax1Perc 15
                            // gives TaxPercentageNonDivided 15 and TaxPercentage 0.15. The tax
                            // type is resolved from column 25 (TaxTypeID) together with that
                            // percentage.
                            if (lSalesTax != 0)
                            {
                                int lTaxID = lDB.SQLGetId(lDataReader, 25);

                                lJobject["TaxPercentageNonDivided"] = Convert.ToDouble(lDataReader.IsDBNull(23) ? 0 : lDataReader.GetDouble(23));
                                lJobject["TaxPercentage"] = Convert.ToDouble(lJobject["TaxPercentageNonDivided"]) / 100;
                                lJobject["TaxTypeId"] = getTaxTypeID(lTaxID, Convert.ToDouble(lJobject["TaxPercentageNonDivided"]));
                                lJobject["TaxTypeCode"] = lDB.SQLGetString(lDataReader, 26);
                            }

                            // Column 27 is the first non-cancelled invoice linked to the
                            // transaction.
                            lJobject["InvoiceID"] = lDB.SQLGetId(lDataReader, 27);

                            pObjList.Add(lJobject);
                        }
                    }
                }

                // Under Dynamics the objects are built and returned but never sent, even when
                // pDoPost is true.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)SdlConstants.AccountingSystems.Dynamics)
                {
                    foreach (JObject lObj in pObjList)
                    {
                        string lResponse = "";
                        // Posting stops at the first failed save, and the response text becomes
                        // pMessage. Entries saved earlier in the loop keep their links.
                        if (!getWebResponse("JournalEntry/Save", lObj, ref lResponse, pExportID))
                        {
                            pMessage = lResponse;
                            return false;
                        }

                        // The response must be JSON with an integer ID. That ID is stored as
                        // Pastel_InternalID against this single transaction.
                        lJobject = JObject.Parse(lResponse);

                        AddLinkStruct lStruct = initStruct();
                        lStruct.UpdateFieldName = "Pastel_InternalID";
                        lStruct.Pastel_InternalID = (int)lJobject["ID"];
                        lStruct.TransactionID = (int)lObj["TransactionID"];
                        if (!addLink(lStruct))
                        {
                            pMessage = "Could not map object";
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged but pMessage stays empty. Callers must therefore rely on
                // the return value, not the message, to detect this failure.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                return false;
            }
            return string.IsNullOrEmpty(pMessage);
        }

        /// <summary>
        /// Exports retained credits from grouped line items. Each line item whose GL code is mapped
        /// to the RetainedComm expense type and which is a deposit payment but not a payment
        /// becomes one entry.
        /// </summary>
        public static bool RetainedCredits(Structs.AccountingPostData pData, List<PastelMapping> pMappings, ref List<JObject> pObjList, out string pMessage, bool pDoPost)
        {
            int lETypeID = -1;
            pMessage = "";
            JObject lObj = new JObject();
            pObjList = new List<JObject>();
            try
            {
                // Only a mapping with ExpenseTypeID equal to RetainedComm and a matching GL
                // account qualifies a line. The IsDepositPayment and !IsPayment checks are
                // evaluated inside the same predicate.
                List<Structs.AccountingLineItem> lRetainedCredit = pData.LineItems.Where(L => pMappings.Any(M => M.GLAccount == L.GLCode && M.ExpenseTypeID > 0 && M.ExpenseTypeID == (int)SdlConstants.AccountTypes.RetainedComm && L.IsDepositPayment && !L.IsPayment)).ToList();
                for (int i = 0; i < lRetainedCredit.Count; i++)
                {
                    // All mappings sharing the line's GL account are gathered regardless of
                    // expense type. The first one, in pMappings order, supplies ExpenseTypeID and
                    // ContraAccountId.
                    List<PastelMapping> lMappings = pMappings.Where(M => M.GLAccount == lRetainedCredit[i].GLCode.ToString()).ToList();
                    if (lMappings != null && lMappings.Count > 0)
                    {
                        lETypeID = lMappings[0].ExpenseTypeID;

                        lObj = new JObject();

                        // The transaction ID collection is serialised to a string. The posting
                        // loop parses it back to link every transaction that was grouped into this
                        // line.
                        lObj["TransactionIDs"] = ConvertJsonToString(lRetainedCredit[i].TransIds);
                        lObj["Reference"] = lRetainedCredit[i].GLDescription;
                        // Same sign rule as the per-transaction overload: a positive Amount is a
                        // debit, and anything else is a credit stored as a positive value.
                        if (lRetainedCredit[i].Amount > 0)
                        {
                            lObj["Effect"] = 1;
                            lObj["Debit"] = lRetainedCredit[i].Amount;
                            lObj["Tax"] = lRetainedCredit[i].TaxAmount;
                            lObj["Exclusive"] = (lRetainedCredit[i].Amount - lRetainedCredit[i].TaxAmount);
                            lObj["Total"] = lObj["Debit"];
                        }
                        else
                        {
                            lObj["Effect"] = 2;
                            lObj["Credit"] = lRetainedCredit[i].Amount * -1;
                            lObj["Tax"] = lRetainedCredit[i].TaxAmount * -1;
                            lObj["Exclusive"] = (lRetainedCredit[i].Amount - lRetainedCredit[i].TaxAmount) * -1;
                            lObj["Total"] = lObj["Credit"];
                        }

                        // A line with no effective date, meaning DateTime.MinValue, is dated with
                        // the export date instead.
                        lObj["Date"] = !isDateMinValue(lRetainedCredit[i].EffectiveDate) ? lRetainedCredit[i].EffectiveDate : pData.ExportDate;
                        lObj["PaymentTypeID"] = -1;
                        lObj["ExpenseTypeID"] = lETypeID;
                        lObj["Discount"] = 0;
                        lObj["Reconciled"] = false;
                        lObj["ContraAccountId"] = lMappings[0].Pastel_InternalID;


                        // The account chosen depends on the accounting system, but AccountGuid and
                        // DepositAccount always take the venue's general deposit values.
                        if (SdlCache.ActiveVenue.AccountingSystem == (int)SdlConstants.AccountingSystems.Pastel)
                        {
                            lObj["Account"] = SdlCache.ActiveVenue.PastelRCDepositCode;
                            lObj["Debtor"] = SdlCache.ActiveVenue.PastelRCDepositCode;
                            lObj["AccountId"] = SdlCache.ActiveVenue.PastelRCDepositID;
                        }
                        else
                        {
                            lObj["Account"] = SdlCache.ActiveVenue.PastelDepositCode;
                            lObj["Debtor"] = SdlCache.ActiveVenue.PastelDepositCode;
                            lObj["AccountId"] = SdlCache.ActiveVenue.PastelDepositID;
                        }
                        lObj["AccountGuid"] = SdlCache.ActiveVenue.PastelDepositGuid;
                        lObj["GLCode"] = lRetainedCredit[i].GLCode;
                        if (string.IsNullOrEmpty(lObj["GLCode"].ToString()))
                        {
                            lObj["GLCode"] = "Undefined";
                        }
                        lObj["GLDesc"] = lRetainedCredit[i].GLDescription;
                        if (string.IsNullOrEmpty(lObj["GLDesc"].ToString()))
                        {
                            lObj["GLDesc"] = "Undefined";
                        }
                        lObj["Description"] = lRetainedCredit[i].GLCode;
                        // The existing accounting ID is looked up from the grouped transaction IDs
                        // for this export.
                        lObj["ID"] = getSageID(lRetainedCredit[i].TransIds, "TransactionID", pData.ExportID);
                        lObj["InternalGuid"] = Guid.Empty;
                        lObj["TaxID"] = lRetainedCredit[i].TaxID;

                        lObj["TaxPercentageNonDivided"] = 0;
                        lObj["TaxPercentage"] = 0;
                        lObj["TaxTypeId"] = SdlCache.ActiveVenue.PastelZeroTaxItemID;
                        lObj["TaxTypeCode"] = SdlCache.ActiveVenue.ZeroRatedTaxCode;
                        lObj["DepositAccount"] = SdlCache.ActiveVenue.PastelDepositCode;
                        // As in the per-transaction overload, tax defaults to zero-rated unless
                        // the line carries tax. For example, TaxPerc 15 gives TaxPercentage 0.15.
                        if (lRetainedCredit[i].TaxAmount != 0)
                        {
                            lObj["TaxPercentageNonDivided"] = lRetainedCredit[i].TaxPerc;
                            lObj["TaxPercentage"] = Convert.ToDouble(lObj["TaxPercentageNonDivided"]) / 100;
                            lObj["TaxTypeId"] = getTaxTypeID(lRetainedCredit[i].TaxTypeID, Convert.ToDouble(lObj["TaxPercentageNonDivided"]));
                            lObj["TaxTypeCode"] = lRetainedCredit[i].TaxTypeCode;
                        }

                        pObjList.Add(lObj);
                    }
                }

                // Unlike the per-transaction overload, this one posts for every accounting system,
                // including Dynamics, whenever pDoPost is true.
                if (pDoPost)
                {
                    foreach (JObject lObject in pObjList)
                    {
                        string lResponse = "";

                        if (!getWebResponse("JournalEntry/Save", lObject, ref lResponse, pData.ExportID))
                        {
                            pMessage = lResponse;
                            return false;
                        }

                        // lObj is reused here to hold the parsed save response, whose ID is linked
                        // to each grouped transaction.
                        lObj = JObject.Parse(lResponse);

                        // Entries without stored transaction IDs are still saved, but nothing is
                        // linked for them.
                        if (!lObject["TransactionIDs"].IsNullOrEmpty() && !string.IsNullOrEmpty(lObject["TransactionIDs"].ToString()))
                        {
                            JArray lIDs = (JArray)ConvertStringToJson(lObject["TransactionIDs"].ToString());
                            if (!lIDs.IsNullOrEmpty())
                            {
                                bool lMapped = true;
                                // Every ID is attempted even after one link fails, and each link
                                // records this export as its CloseID. A single failure then ends
                                // the whole method with false.
                                for (int h = 0; h < lIDs.Count; h++)
                                {
                                    AddLinkStruct lStruct = initStruct();
                                    lStruct.UpdateFieldName = "Pastel_InternalID";
                                    lStruct.Pastel_InternalID = (int)lObj["ID"];
                                    lStruct.TransactionID = (int)lIDs[h];
                                    lStruct.CloseID = pData.ExportID;
                                    if (!addLink(lStruct))
                                    {
                                        lMapped = false;
                                    }
                                }
                                if (!lMapped)
                                {
                                    pMessage = "Could not map object";
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the first overload, the exception text is returned in pMessage as well as
                // being logged.
                pMessage = ex.Message;
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                return false;
            }
            // Reaching here means every entry was saved and linked, or that posting was not
            // requested.
            return true;
        }
        #endregion

        #endregion
    }
}
