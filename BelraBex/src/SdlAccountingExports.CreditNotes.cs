#define SDL

namespace BelraBex
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.ComponentModel;
    using System.Web.Services.Protocols;

    using SBase;
    using Base;
    using BaseClasses;

    using DatabaseHandlers;
    using DatabaseHandlers.DatabaseInterface;


    using Newtonsoft.Json.Linq;

    using static BelraBex.Structs;


    using Newtonsoft.Json;

    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Checks if an Id has been specifically defined to work with or try and fetch the default InternalID
        /// </summary>
        /// <param name="pSupplierID">supplier id to check for custom match</param>
        /// <param name="pAccountID">if a match could not be found, use this accountID to fetch the record in our internal DB</param>
        /// <returns>Int ID that will link to Pastel</returns>
        private static int getSupplierInternalID(int pSupplierID, int pAccountID)
        {
            if (pSupplierID > 0)
            {
                return pSupplierID;
            }

            return getInternalID("AccountID", pAccountID.ToString(), true);
        }

        /// <summary>
        /// Fetch the internal id value we linked to an entity from our Pastel DB
        /// </summary>
        /// <param name="pField">The field name</param>
        /// <param name="pValue">the id value</param>
        /// <param name="pIsSupplier">is this a supplier</param>
        /// <returns>The Id of the database row linked in our Pastel mappings</returns>
        private static int getInternalID(string pField, string pValue, bool pIsSupplier = false)
        {
            int id = -1;
            if (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.SageOneAccounting)
            {
                return id;
            }

            try
            {
                string field = pIsSupplier ? "Pastel_Supplier_InternalID" : "Pastel_InternalID";
                string stQry = "SELECT TOP 1 SdlPastelMappings." + field + " FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings." + pField + "=" + pValue + " AND " + field + " IS NOT NULL";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(stQry, null);
                    using (var dr = db.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            id = db.SQLGetId(dr, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.SdlErrors);
            }

            return id;
        }

        /// <summary>
        /// Fetch the internal guid value we linked to an entity from our Pastel DB
        /// </summary>
        /// <param name="pField">The field name</param>
        /// <param name="pValue">the id value</param>
        /// <param name="pIsSupplier">is this a supplier</param>
        /// <returns>The Guid Key of the database row linked in our Pastel mappings</returns>
        private static Guid getInternalGUID(string pField, string pValue, bool pIsSupplier = false)
        {
            var id = Guid.Empty;
            if (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
            {
                return id;
            }

            try
            {
                string field = pIsSupplier ? "Pastel_Supplier_InternalGUID" : "InternalGuid";
                string stQry = "SELECT TOP 1 SdlPastelMappings." + field + " FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings." + pField + "='" + (pValue ?? string.Empty).Replace("'", "''") + "'";
                if (pIsSupplier)
                {
                    stQry += " AND Pastel_Supplier_InternalGUID IS NOT NULL";
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(stQry, null);
                    using (var dr = db.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            id = db.SQLGetGuid(dr, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.SdlErrors);
            }

            return id;
        }

        /// <summary>
        /// Fetch the internal guid value we linked to an accounting entity from our Pastel DB
        /// </summary>
        /// <param name="pGLCode"> gl code number linked in our records </param>
        /// <param name="pPaymentTypeID"> the payment type id (for normal mapping) </param>
        /// <param name="pExportID"> the import id </param>
        /// <param name="pIsDeposit"> determine if the gl mapping is linked to a booking deposit </param>
        /// <param name="pIsPaymentType"> determine if the gl mapping in Pastel is linked to a payment type or GL else assume the Gl Account is for a manually added ledger </param>
        /// <returns>The Guid Key of the database row linked in our Pastel mappings</returns>
        private static Guid getInternalGUID(string pGLCode, int pPaymentTypeID, int pExportID, bool pIsDeposit, bool pIsPaymentType)
        {
            var id = Guid.Empty;
            try
            {
                string glCode = (pGLCode ?? string.Empty).Replace("'", "''");
                string stQry = "SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.CloseID = " + pExportID.ToString();
                stQry += " AND (";
                if (pIsPaymentType)
                {
                    stQry += "(SdlPastelMappings.PaymentTypeID IS NOT NULL AND SdlPastelMappings.PaymentTypeID=" + pPaymentTypeID.ToString() + ")";
                    stQry += " OR (SdlPastelMappings.PaymentTypeID IS NULL AND SdlPastelMappings.GLAccount='" + glCode + "')";
                }
                else
                {
                    stQry += "(SdlPastelMappings.ExpenseTypeID IS NOT NULL AND SdlPastelMappings.ExpenseTypeID=" + pPaymentTypeID.ToString() + ")";
                    stQry += " OR (SdlPastelMappings.ExpenseTypeID IS NULL AND SdlPastelMappings.GLAccount='" + glCode + "')";
                }

                stQry += ") AND IsDeposit=" + DatabaseHandler.SQLBoolean(pIsDeposit);


                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(stQry, null);
                    using (var dr = db.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            id = db.SQLGetGuid(dr, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.SdlErrors);
            }

            return id;
        }



        /// <summary>
        /// Try and get the tax invoice reference number from our mappings on the venue system
        /// </summary>
        /// <param name="pInvoiceID">SMS invoice id</param>
        /// <param name="pAccountingSystem">The type of accounting system for our venue</param>
        /// <returns>The Invoice Reference Integer ID | Guid Converted to String depending on the type of accounting system we're using</returns>
        public static string TaxInvoiceNumber(int pInvoiceID, int pAccountingSystem)
        {
            string invRef = string.Empty;
            try
            {
                string stQry = "";

                switch (pAccountingSystem)
                {
                    case (int)Enums.AccountingSystem.SageOneAccounting:
                        stQry = "SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.InvoiceID = " + pInvoiceID.ToString();
                        break;
                    case (int)Enums.AccountingSystem.Xero:
                        stQry = "SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.Post_InvoiceID = " + pInvoiceID.ToString();
                        break;
                    default:
                        return string.Empty;
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(stQry, null);
                    using (var dr = db.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            switch (pAccountingSystem)
                            {
                                case (int)Enums.AccountingSystem.SageOneAccounting:
                                    {
                                        int iD = db.SQLGetId(dr, 0);
                                        invRef = (iD > 0) ? iD.ToString() : string.Empty;
                                    }
                                    break;
                                case (int)Enums.AccountingSystem.Xero:
                                    {
                                        Guid iG = db.SQLGetGuid(dr, 0);
                                        invRef = !SdlCache.GuidIsNullOrEmpty(iG) ? iG.ToString() : string.Empty;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.SdlErrors);
            }

            return invRef;
        }

        #region credit notes

        /// <summary>
        /// Create the credit note JSON object for exporting to pastel
        /// </summary>
        /// <param name="pData">The accommodation data for the export</param>
        /// <param name="pMappings">The account mappings to use</param>
        /// <param name="pObjList">The JSON object</param>
        /// <param name="pMessage">Any error message that gets returned</param>
        /// <param name="pDoPost">POST the exported JSON obj to pastel</param>
        /// <returns>True/False depending on the exit state of the function.</returns>
        public static bool CreditNotesNew(AccountingPostData pData, List<PastelMapping> pMappings, ref List<JObject> pObjList, out string pMessage, bool pDoPost = true)
        {
            pMessage = "";
            JObject invObj = new JObject();
            JObject creditNoteObj = new JObject();
            pObjList = new List<JObject>();
            try
            {
                var creditNoteLines = pData.LineItems.Where(x => x.TransIds != null && x.TransIds.Count > 0).ToList(); // credit note transactions
                var creditNotes = new List<AccountingLineItem>();

                if (creditNoteLines.Count > 0)
                {
                    // Create List of transactions relating to the credit note
                    var trans = new List<AccountingTransStruct>();
                    var taxes = new List<AccountingLineItem>(); // credit note taxes
                    trans = GetCreditNoteTransactions(creditNoteLines);
                    if (trans.Count > 0)
                    {
                        for (int i = 0; i < trans.Count; i++)
                        {
                            if (!taxes.Any(x => (x.TaxID == trans[i].TaxID) && (x.TaxPerc == trans[i].TaxPercentage)))
                            {
                                taxes.Add(new AccountingLineItem
                                {
                                    TaxPerc = trans[i].TaxPercentage,
                                    TaxTypeID = getTaxTypeID(getSageTaxID(trans[i].TaxID), trans[i].TaxPercentage),
                                    TaxID = trans[i].TaxID
                                });
                            }
                        }
#if SDL
                        if (!taxes.Any(x => x.TaxPerc == 0D))
                        {
                            taxes.Add(new AccountingLineItem
                            {
                                TaxPerc = 0D,
                                TaxTypeID = SdlCache.ActiveVenue.PastelZeroTaxItemID,
                                TaxID = -1
                            });
                        }
#endif

                        var usedTaxes = new List<KeyValuePair<int, double>>();
                        var glMappings = new List<PastelMapping>();
#if SDL

                        // setups pastel revenue lines
                        var pastelRevCentres = !SdlCache.ActiveVenue.MapRevCentres ? new List<SdlLookupElement>()
                        {
                            new SdlLookupElement() { ID = -1 }
                        } : SdlCache.LuLookupPOSRevenueIDs.list;

                        // For each of the Tax Ids
                        for (int c = 0; c < taxes.Count; c++)
                        {
                            if (!usedTaxes.Any(x => x.Key == taxes[c].TaxID && x.Value == taxes[c].TaxPerc))
                            {
                                var accomUsedGLs = new List<string>();
                                // Loop through the transaction list
                                for (int i = 0; i < trans.Count; i++)
                                {
                                    // If the tax id and tax percentage of the transaction match the TaxID and tax percentage group we are currently aggregating, let's see if we can find a mapping for it
                                    if (((trans[i].TaxPercentage == taxes[c].TaxPerc) && (trans[i].TaxID == taxes[c].TaxID)))
                                    {
                                        if (trans[i].ProductID > 0)
                                        {
                                            glMappings = pMappings.Where(x => x.ProductID == trans[i].ProductID).ToList();
                                            if (SdlCache.ListIsNullOrEmpty(glMappings))
                                            {
                                                continue;
                                            }
                                            else if (accomUsedGLs.Contains(glMappings[0].GLAccount))
                                            {
                                                continue;
                                            }
                                        }
                                        else if (trans[i].LevyID > 0)
                                        {
                                            glMappings = pMappings.Where(x => x.LevyID == trans[i].LevyID).ToList();
                                            if (SdlCache.ListIsNullOrEmpty(glMappings))
                                            {
                                                continue;
                                            }
                                            else if (accomUsedGLs.Contains(glMappings[0].GLAccount))
                                            {
                                                continue;
                                            }
                                        }
                                        else if (trans[i].ExpenseTypeID > 0)
                                        {
                                            glMappings = pMappings.Where(x => x.ExpenseTypeID > 0 && x.ExpenseTypeID == trans[i].ExpenseTypeID).ToList();
                                            if (SdlCache.ListIsNullOrEmpty(glMappings))
                                            {
                                                continue;
                                            }
                                            else if (accomUsedGLs.Contains(glMappings[0].GLAccount))
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                        accomUsedGLs.Add(glMappings[0].GLAccount);

                                        List<AccountingTransStruct> accomTrans = trans.Where(x => x.TaxPercentage == taxes[c].TaxPerc && x.TaxID == taxes[c].TaxID && ((x.ProductID > 0 && x.ProductID == glMappings[0].ProductID) || (x.ExpenseTypeID > 0 && x.ExpenseTypeID == glMappings[0].ExpenseTypeID) || (x.LevyID > 0 && x.LevyID == glMappings[0].LevyID))).ToList();

                                        if (!SdlCache.ListIsNullOrEmpty(accomTrans))
                                        {
                                            foreach (var revCentre in pastelRevCentres)
                                            {
                                                if (revCentre.ID <= 0 || accomTrans.Any(x => x.PosRevenueID == revCentre.ID))
                                                {
                                                    var acc = new AccountingLineItem();

                                                    acc.Amount = 0;
                                                    acc.TaxAmount = 0;

                                                    acc.TaxID = taxes[c].TaxID;
                                                    acc.TaxTypeID = taxes[c].TaxTypeID;
                                                    acc.GLCode = glMappings[0].GLAccount;
                                                    acc.GLDescription = glMappings[0].GLAccountDescription;
                                                    acc.Pastel_InternalID = glMappings[0].Pastel_InternalID;
                                                    acc.TaxPerc = trans[i].TaxPercentage;
                                                    acc.ExpenseTypeID = glMappings[0].ExpenseTypeID;

                                                    acc.PosRevenueID = revCentre.ID;

                                                    for (int t = 0; t < accomTrans.Count; t++)
                                                    {
                                                        if (revCentre.ID <= 0 || (accomTrans[t].PosRevenueID == revCentre.ID))
                                                        {
                                                            acc.TaxAmount += accomTrans[t].TaxAmount;
                                                            acc.Amount += accomTrans[t].Amount;
                                                        }
                                                    }
                                                    acc.AmountExl = acc.Amount - acc.TaxAmount;

                                                    creditNotes.Add(acc);
                                                }
                                            }
                                        }
                                    }
                                }
                                usedTaxes.Add(new KeyValuePair<int, double>(taxes[c].TaxID, taxes[c].TaxPerc));
                            }
                        }
#endif
                    }
                    else
                    {
                        return true; // no credit note transactions which are allowed to go through, else something went very wrong...
                    }

                    JArray lines = new JArray();
                    // add all the used Tax Headers to the object
                    creditNoteObj = new JObject();
                    creditNoteObj["Date"] = pData.ExportDate;
                    creditNoteObj["DueDate"] = creditNoteObj["Date"];
                    creditNoteObj["Reference"] = trimName(pData.ExportID.ToString());
                    creditNoteObj["CustomerId"] = SdlCache.ActiveVenue.PastelGuestControlID;
                    creditNoteObj["Debtor"] = SdlCache.ActiveVenue.PastelDebtorControlAccount;
                    creditNoteObj["CustomerGuid"] = SdlCache.ActiveVenue.PastelDebtorControlGuid;
                    creditNoteObj["ID"] = 0;
                    creditNoteObj["Inclusive"] = true;
                    creditNoteObj["Lines"] = new JArray();
                    var revIDs = SdlCache.LuLookupPOSRevenueIDs.list;
                    for (int i = 0; i < creditNotes.Count; i++)
                    {
                        invObj = new JObject();
                        invObj["LineType"] = 1;
                        invObj["Description"] = creditNotes[i].GLDescription;
                        if (String.IsNullOrEmpty(invObj["Description"].ToString()))
                        {
                            invObj["Description"] = "Undefined";
                        }
                        invObj["Quantity"] = 1;

                        var taxSelect = creditNotes[i].TaxTypeID;
                        invObj["SelectionId"] = creditNotes[i].Pastel_InternalID;
                        invObj["SelectionGuid"] = creditNotes[i].InternalGuid;
                        invObj["UnitPriceInclusive"] = creditNotes[i].Amount;
                        invObj["Total"] = invObj["UnitPriceInclusive"];
                        invObj["UnitPriceExclusive"] = creditNotes[i].AmountExl;
                        invObj["Exclusive"] = invObj["UnitPriceExclusive"];
                        invObj["Tax"] = creditNotes[i].TaxAmount;
                        invObj["TaxPercentageNonDivided"] = (Convert.ToDouble(creditNotes[i].TaxPerc) * 100D);
                        invObj["TaxPercentage"] = (Convert.ToDouble(invObj["TaxPercentageNonDivided"]) / 100D);
                        invObj["TaxTypeId"] = getTaxTypeID(taxSelect, Convert.ToDouble(invObj["TaxPercentageNonDivided"]));
                        invObj["TaxTypeCode"] = creditNotes[i].TaxTypeCode;
                        invObj["Code"] = creditNotes[i].GLCode;
                        invObj["ExpenseTypeID"] = creditNotes[i].ExpenseTypeID;


                        var map = pMappings.FirstOrDefault(x => (creditNotes[i].ProductID == x.ProductID || (creditNotes[i].ProductID <= 0 && creditNotes[i].ExpenseTypeID <= 0 && creditNotes[i].LevyID <= 0))
                                                                    && (creditNotes[i].ExpenseTypeID == x.ExpenseTypeID || (creditNotes[i].ProductID <= 0 && creditNotes[i].ExpenseTypeID <= 0 && creditNotes[i].LevyID <= 0))
                                                                    && (creditNotes[i].LevyID == x.LevyID || (creditNotes[i].ProductID <= 0 && creditNotes[i].ExpenseTypeID <= 0 && creditNotes[i].LevyID <= 0)));
                        bool pIsAccom = false;
                        if (map.ProductID > 0)
                        {
                            pIsAccom = !SdlCache.IsNonAccommodation(map.ProductID);
                        }
                        else if (map.CategoryID > 0)
                        {
                            pIsAccom = !SdlCache.IsTypeNonAccommodation(map.CategoryID);
                        }
                        else if (map.SubCategoryID > 0)
                        {
                            pIsAccom = !SdlCache.IsSubCategoryNonAccommodation(map.SubCategoryID);
                        }

                        invObj["pIsAccom"] = pIsAccom;


                        bool pIsCharge = true;
                        invObj["IsCharge"] = pIsCharge;
                        invObj["TaxID"] = creditNotes[i].TaxID;

                        bool noTax =
                            SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero
                            ? (creditNotes[i].TaxTypeCode == "NONE")
                            : (SdlCache.ActiveVenue.AccountingSystem == 4 || SdlCache.ActiveVenue.AccountingSystem == 3)
                                ? creditNotes[i].TaxAmount == 0 :
                                (int)invObj["TaxTypeId"] == SdlCache.ActiveVenue.PastelZeroTaxItemID;


                        if (noTax)
                        {
                            invObj["UnitPriceExclusive"] = invObj["UnitPriceInclusive"];
                            invObj["Exclusive"] = invObj["UnitPriceExclusive"];
                            invObj["Tax"] = 0M;
                            invObj["TaxPercentageNonDivided"] = 0D;
                            invObj["TaxPercentage"] = 0D;
                            invObj["TaxTypeCode"] = "NONE";
                        }
                        if (String.IsNullOrEmpty(invObj["Code"].ToString()))
                        {
                            invObj["Code"] = "Undefined";
                        }
                        if (creditNotes[i].PosRevenueID > 0)
                        {
                            var rPCen = pMappings.Find(x => x.PosRevenueID == creditNotes[i].PosRevenueID);
                            if (rPCen.PosRevenueID > 0)
                            {
                                invObj["AnalysisCategoryId1"] = rPCen.Pastel_InternalID <= 0 ? 0 : rPCen.Pastel_InternalID;
                                invObj["PosRevenueID"] = rPCen.PosRevenueID <= 0 ? -1 : rPCen.PosRevenueID;
                                invObj["RevCentre"] = rPCen.PosRevenueID <= 0 ? string.Empty : rPCen.GLAccount;
                                invObj["TrackingOptionID"] = SdlCache.GuidIsNullOrEmpty(rPCen.InternalGuid) ? Guid.Empty : rPCen.InternalGuid;
                            }
                            else
                            {
                                var rev = revIDs.Find(x => x.ID == creditNotes[i].PosRevenueID);
                                invObj["AnalysisCategoryId1"] = 0;
                                invObj["TrackingOptionID"] = Guid.Empty;
                                invObj["PosRevenueID"] = creditNotes[i].PosRevenueID;
                                invObj["RevCentre"] = rev.name;
                            }
                            invObj["AccountingAnalysisTypeID"] = SdlCache.ActiveVenue.AccountingAnalysisTypeID;
                            invObj["AccAnalysisTypeDescription"] = SdlCache.ActiveVenue.AccAnalysisTypeDescription;
                        }
                        lines.Add(invObj);
                    }
                    creditNoteObj["Lines"] = lines;
                    pObjList.Add(creditNoteObj);
                    if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
                    {
                        foreach (var invoice2Post in pObjList)
                        {
                            if (((JArray)invoice2Post["Lines"]).Count > 0)
                            {
                                string webResponse = "";

                                if (!getWebResponse("CustomerReturn/Save", fixSageQTYBug(invoice2Post), ref webResponse, pData.ExportID, false))
                                {
                                    pMessage = webResponse;
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                pMessage = ex.Message;
                Utils.WriteLog(ex, Utils.LogType.SdlErrors);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the individual rows that exist in transactions linked to the credit note.
        /// Ensures that we translate them correctly before exporting
        /// </summary>
        /// <param name="creditNoteLines">the credit note lines that contain the transaction ids</param>
        /// <returns>List of Transaction structures</returns>
        public static List<AccountingTransStruct> GetCreditNoteTransactions(List<AccountingLineItem> creditNoteLines)
        {
            if (SdlCache.ListIsNullOrEmpty(creditNoteLines))
            {
                return new List<AccountingTransStruct>();
            }

            var trans = new List<AccountingTransStruct>();
            List<Int32> usedIds = new List<int>();
            string stQry, sqlCnd = string.Empty, expCnd;
            var db = DatabaseHandler.GetDatabaseHandler("");

            try
            {
                for (int c = 0; c < creditNoteLines.Count; c++)
                {
                    if (!SdlCache.ListIsNullOrEmpty(creditNoteLines[c].TransIds))
                    {
                        var strTransId = string.Empty;
                        for (int i = 0; i < creditNoteLines[c].TransIds.Count; i++)
                        {
                            if (!usedIds.Contains(creditNoteLines[c].TransIds[i]))
                            {
                                usedIds.Add(creditNoteLines[c].TransIds[i]);

                                strTransId = creditNoteLines[c].TransIds[i].ToString();
                                expCnd = "";
                                sqlCnd = "(";
                                sqlCnd += "((T.ProductID IS NOT NULL) AND (T.ProductID=G.ProductID)) OR ((T.ExpenseTypeID IS NOT NULL) AND (T.ExpenseTypeID=G.ExpenseTypeID)) OR ((T.LevyID IS NOT NULL) AND (T.LevyID=G.LevyID)))";

                                stQry = "SELECT T.TransactionID,T.Tax1_TaxID,T.Tax1Perc,T.Tax1,T.Amount,T.ProductID,T.LevyID,T.ExpenseTypeID";
                                stQry += ",(SELECT G.GLAccount FROM SdlGLCodes G WITH (NOLOCK) WHERE " + sqlCnd + ")";
                                stQry += ",(SELECT G.GLAccountDescription FROM SdlGLCodes G WITH (NOLOCK) WHERE " + sqlCnd + ")";
                                stQry += ",T.DateEffective,T.DateCreated,(SELECT " + GetPosRevIDString("T") + "),T.MainCategoryID,T.MainSubCategoryID";

                                stQry += " FROM SdTransactions T WITH (NOLOCK) WHERE T.Cancel_TransactionID IS NULL AND T.TransactionID NOT IN ( " + strTransId + ") AND (" + expCnd;

                                stQry += " (T.ProductID IS NOT NULL) OR (T.LevyID IS NOT NULL) OR ";
                                stQry += "((T.ExpenseTypeID IS NOT NULL) AND T.ExpenseTypeID<>" + 24.ToString() + " AND T.ExpenseTypeID<>" + 17.ToString() + " AND T.ExpenseTypeID<>" + 18.ToString() + " AND T.ExpenseTypeID<>" + 19.ToString() + " AND T.ExpenseTypeID<>" + 6.ToString() + " AND T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + ")))"; //end bracket to enclose main statement and OR types
                                stQry += " AND T.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WITH (NOLOCK) WHERE SxInvoiceTransaction.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND ((SxInvoiceTransaction.IsAllocated = " + DatabaseHandler.SQLBoolean(false) + ") OR ((SxInvoiceTransaction.IsAllocated = " + DatabaseHandler.SQLBoolean(true) + ") AND (SxInvoiceTransaction.DateCreated <= (SELECT TOP 1 X2.DateCreated FROM SxInvoiceTransaction X2 WITH (NOLOCK) WHERE X2.TransactionID IN (" + strTransId + "))))) AND SxInvoiceTransaction.InvoiceID IN (SELECT T2.CreditNote_InvoiceID FROM SdTransactions T2 WITH (NOLOCK) WHERE T2.CreditNote_InvoiceID IS NOT NULL AND T2.TransactionID IN ( " + strTransId + " ) AND T2.Cancel_TransactionID IS NULL))";

                                db.CreateCommand(stQry, null);
                                using (var dr = db.ExecuteReader())
                                {
                                    while (dr.Read())
                                    {
                                        var tr = new AccountingTransStruct
                                        {
                                            TransactionID = db.SQLGetId(dr, 0),
                                            TaxID = db.SQLGetId(dr, 1),
                                            TaxPercentage = Convert.ToDouble(dr.IsDBNull(2) ? 0 : dr.GetDouble(2)),
                                            TaxAmount = db.SQLGetDecimal(dr, 3),
                                            Amount = db.SQLGetDecimal(dr, 4),
                                            ProductID = db.SQLGetId(dr, 5),
                                            LevyID = db.SQLGetId(dr, 6),
                                            ExpenseTypeID = db.SQLGetId(dr, 7),
                                            GLCode = db.SQLGetString(dr, 8),
                                            GLDescription = db.SQLGetString(dr, 9),
                                            CreditNoteID = creditNoteLines[c].TransIds[i],
                                            EffectiveDate = db.SQLGetDateTime(dr, 10),
                                            CreatedDate = db.SQLGetDateTime(dr, 11),
                                            PosRevenueID = db.SQLGetId(dr, 12),
                                            CategoryID = db.SQLGetId(dr, 13),
                                            SubCategoryID = db.SQLGetId(dr, 14)
                                        };
                                        if (tr.PosRevenueID <= 0)
                                        {
                                            tr.PosRevenueID = -1;
                                        }

                                        trans.Add(tr);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }

            return trans;
        }
        #endregion
    }
}
