/*
 * Prepares data for accounting exports: it rolls balances from one export to the next, gives each
 * tax line a tax type, stamps tax types onto SdTransactions rows, invoices cancellation fees that
 * have no invoice yet, and gathers mapping lists into one JSON object. The accounting system of
 * SdlCache.ActiveVenue decides which branch runs in most methods. The tax list from Taxes feeds
 * both SetTaxTypeID and UpdateMapping. Long-stay tax IDs are stored negated, both in
 * SetTaxTypeID's Sage branch and in the long-stay SQL update. UpdateBalances reads the previous
 * export's CloseBalance, so exports must be balanced in ascending ID order.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SBase;
using static BelraBex.Structs;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Returns true only when exactly one SdlAccountingExports row was updated. Any exception
        /// is logged and gives false.
        /// </summary>
        public static bool UpdateBalances(int pExportID)
        {
            bool lCompleted = false;

            try
            {
                // The three totals are simply added later, so any amount that should lower the
                // balance must already be negative when these getters return it.
                decimal lCharges = GetCharges(pExportID);
                decimal lPayments = GetPayments(pExportID);
                decimal lOthers = GetOthers(pExportID);

                string lSql = "DECLARE @Open AS MONEY;";

                // The opening balance is the CloseBalance of the export with ID pExportID - 1, so
                // IDs are taken to be consecutive. If that row is missing or its CloseBalance is
                // NULL, @Open is NULL, and in SQL NULL plus a number is NULL.
                if (pExportID > 1)
                {
                    lSql += " SET @Open = (SELECT A.CloseBalance FROM SdlAccountingExports A (nolock) WHERE A.AccountingExportID = " + (pExportID - 1).ToString() + ");";
                }
                else
                {
                    lSql += " SET @Open = NULL;";
                }

                lSql += " UPDATE SdlAccountingExports SET";
                // Export 1 gets only CloseBalance, equal to the plain sum. Sales, Payments,
                // Expenses and OpenBalance are left untouched for that export.
                if (pExportID == 1)
                {//never carry balances forward on the first export
                    lSql += " CloseBalance=(" + (lCharges + lPayments + lOthers).ToString(CultureInfo.InvariantCulture) + ")";
                }
                else
                {
                    // Example: previous close 1000, charges 500, payments -300, others -50 gives
                    // OpenBalance 1000 and CloseBalance 1000 + 150 = 1150. InvariantCulture keeps
                    // the decimal point a dot in the SQL text whatever the machine's locale.
                    lSql += " Sales=" + lCharges.ToString(CultureInfo.InvariantCulture) + ",Payments=" + lPayments.ToString(CultureInfo.InvariantCulture) + ",Expenses=" + lOthers.ToString(CultureInfo.InvariantCulture) + ",OpenBalance=@Open,CloseBalance=(@Open+" + (lCharges + lPayments + lOthers).ToString(CultureInfo.InvariantCulture) + ")";
                }
                lSql += " WHERE AccountingExportID=" + pExportID.ToString();

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(lSql, null);
                    DB.SetCommandTimeout(0);
                    lCompleted = (DB.ExecuteNonQuery() == 1);
                }
            }
            catch (Exception Ex)
            {
                lCompleted = false;
                Utils.WriteLog(Ex, Utils.LogType.Error);
            }

            return lCompleted;
        }

        /// <summary>
        /// Assigns TaxTypeID, TaxTypeCode and possibly a new TaxID to every line item by matching
        /// it against the mapping list in pObjList. When pUpdateTaxes is set, the list is reloaded
        /// through Taxes first, with pDoPost passed through. If that fails, the method returns
        /// false before any item is touched.
        /// </summary>
        public static bool SetTaxTypeID(ref AccountingPostData pData, bool pUpdateTaxes, ref JArray pObjList, ref string pMessage, bool pDoPost = true)
        {
            if (pUpdateTaxes && !Taxes(ref pObjList, ref pMessage, pDoPost))
            {
                return false;
            }

            List<AccountingLineItem> cItems = new List<AccountingLineItem>();
            foreach (AccountingLineItem lItem in pData.LineItems)
            {
                AccountingLineItem lNewItem = lItem;
                bool lFound = false;

                // Sage matches on tax ID and percentage. Every other system matches on percentage
                // alone.
                if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Sage)
                {
                    // Items with no positive tax ID are marked as untaxed and skip the mapping
                    // search.
                    if (lItem.TaxID <= 0)
                    {
                        lNewItem.TaxTypeID = 0;
                        lNewItem.TaxTypeCode = "NONE";
                        lFound = true;
                    }
                    else
                    {
                        foreach (JToken lItemTax in pObjList)
                        {
                            int lTaxID = Convert.ToInt32(lItemTax["TaxID"]);
                            // Mapping percentages are fractions and item percentages are whole
                            // numbers: Percentage 0.25 becomes 25.
                            double lPerc = Convert.ToDouble(lItemTax["Percentage"]) * 100;

                            // A mapping whose percentage equals the cached tax's rule percentage
                            // is treated as the long-stay variant, and its tax ID is negated.
                            // Example: TaxID 5 with a rule percentage of 25 becomes -5.
                            if (lTaxID > 0 && SdlCache.GetTaxInfo(lTaxID).mRulePercentage == lPerc)
                            {
                                lTaxID *= -1;
                            }

                            // The ID test accepts either sign, so item TaxID 5 at 25 percent
                            // matches the negated -5 entry, and the item's TaxID is then replaced
                            // by -5. The first matching entry wins.
                            if ((lTaxID == lItem.TaxID || lTaxID * -1 == lItem.TaxID) && lPerc == lItem.TaxPerc)
                            {
                                lNewItem.TaxID = lTaxID;
                                lNewItem.TaxTypeID = Convert.ToInt32(lItemTax["ID"]);
                                lNewItem.TaxTypeCode = lItemTax["InternalCode"].ToString();

                                lFound = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (JToken lItemTax in pObjList)
                    {
                        // The first entry with an equal percentage is used, even when several
                        // taxes share that rate.
                        if (Convert.ToDouble(lItemTax["Percentage"]) * 100 == lItem.TaxPerc)
                        {
                            lNewItem.TaxTypeID = Convert.ToInt32(lItemTax["ID"]);
                            lNewItem.TaxTypeCode = lItemTax["InternalCode"].ToString();
                            lNewItem.TaxID = Convert.ToInt32(lItemTax["TaxID"]);

                            if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.QuickBooks)
                            {
                                // QuickBooks identifies the tax type by its name rather than its
                                // internal code.
                                lNewItem.TaxTypeCode = lItemTax["Name"].ToString();
                            }
                            lFound = true;
                            break;
                        }
                    }
                }

                // With no match, falls back to lookups keyed by the item's own TaxID and keeps
                // that TaxID unchanged.
                if (!lFound)
                {
                    lNewItem.TaxTypeID = getSageTaxID(lItem.TaxID);
                    lNewItem.TaxTypeCode = getInternalCode(lItem.TaxID, "TaxID");
                    lNewItem.TaxID = lItem.TaxID;

                    if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.QuickBooks)
                    {
                        var lTaxInfo = SdlCache.GetTaxInfo(lItem.TaxID);
                        if (!String.IsNullOrEmpty(lTaxInfo.mName))
                        {
                            // QuickBooks code is the tax name followed by the rate. A tax named X
                            // at 15 gives "X - 15".
                            lNewItem.TaxTypeCode = lTaxInfo.mName + " - " + lItem.TaxPerc;
                        }
                    }

                    // A zero-rated item whose fallback lookup returned no code still gets "NONE".
                    if (String.IsNullOrEmpty(lNewItem.TaxTypeCode) && lItem.TaxPerc == 0)
                    {
                        lNewItem.TaxTypeCode = "NONE";
                    }
                }
                // Every input item adds exactly one output item, whether matched or not, so the
                // list keeps its order and size.
                cItems.Add(lNewItem);
            }

            int lBefore = pData.LineItems.Count;
            pData.LineItems = cItems;
            return (lBefore == pData.LineItems.Count);
        }

        /// <summary>
        /// Sets TaxTypeID on every SdTransactions row of one export through a fixed series of
        /// UPDATE statements, all run on the caller's DB and transaction. Exceptions are not caught
        /// here; they reach the caller, who owns pTrans. Each mapped statement takes the first
        /// SdlPastelMappings.Pastel_InternalID matching the row's tax ID. It falls back to the
        /// venue's zero-tax item when no mapping exists. When a row meets more than one filter, the
        /// later statement's value is the one left.
        /// </summary>
        private static bool setTaxTypeID(int pExportID, IDatabase DB, DbTransaction pTrans, bool pUpdateTaxes, ref string pMessage)
        {
            string lSql;

            JArray lTaxes = new JArray();
            if (pUpdateTaxes)
            {
                // When pUpdateTaxes is set, the tax list is refreshed (posting only for Pastel),
                // and a failure returns false before any row changes.
                if (!Taxes(ref lTaxes, ref pMessage, SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Pastel)) return false;
            }

            //Accommodation
            lSql = "UPDATE SdTransactions SET TaxTypeID=" + SdlCache.ActiveVenue.PastelAccommodationTaxItemID.ToString()
                 + " WHERE Pastel_ExportID=" + pExportID.ToString()
                 + " AND IsLongStay=" + DatabaseHandler.SQLBoolean(false)
                 + " AND ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID IN "
                 + "(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.IsAccommodation).ToString() + "))";
            // Non-long-stay accommodation always gets the single accommodation tax item, whatever
            // its tax rate.
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Food + Beverage
            lSql = "UPDATE SdTransactions SET TaxTypeID=isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID= "
                 + "(select SxProductTypeTax.taxid from SxProductTypeTax where SxProductTypeTax.producttypeid=(select sdlproducts.producttypeid from sdlproducts where sdlproducts.productid=sdtransactions.productid))),"
                 + SdlCache.ActiveVenue.PastelZeroTaxItemID.ToString() + ") WHERE Pastel_ExportID=" + pExportID.ToString()
                 + " AND IsLongStay=" + DatabaseHandler.SQLBoolean(false)
                 + " AND ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID IN "
                 + "(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.NonAccommodation).ToString() + "))";
            // The product's tax comes from its product type through SxProductTypeTax. A type with
            // no tax row gives a NULL lookup, so it falls to the zero-tax item.
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Long Stay: uses inverted tax IDs
            lSql = "UPDATE SdTransactions SET TaxTypeID=isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID= "
                 + "(select (SxProductTypeTax.taxid * -1) from SxProductTypeTax where SxProductTypeTax.producttypeid=(select sdlproducts.producttypeid from sdlproducts where sdlproducts.productid=sdtransactions.productid))),"
                 + SdlCache.ActiveVenue.PastelZeroTaxItemID.ToString() + ") WHERE Pastel_ExportID=" + pExportID.ToString()
                 + " AND IsLongStay=" + DatabaseHandler.SQLBoolean(true)
                 + " AND ProductID IS NOT NULL";
            // Long-stay rows are matched on the negated tax ID, the same inversion SetTaxTypeID
            // applies for Sage. No product-type filter applies here, so any long-stay product row
            // is covered.
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Other products - only when non zero rated tax is defined
            lSql = "UPDATE SdTransactions SET TaxTypeID=isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID= "
                 + "(select SxProductTypeTax.taxid from SxProductTypeTax where SxProductTypeTax.producttypeid=(select sdlproducts.producttypeid from sdlproducts where sdlproducts.productid=sdtransactions.productid))),"
                 + SdlCache.ActiveVenue.PastelZeroTaxItemID.ToString() + ") WHERE Pastel_ExportID=" + pExportID.ToString()
                 + " AND IsLongStay=" + DatabaseHandler.SQLBoolean(false)
                 + " AND (Tax1Perc != 0) AND ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID IN "
                 + "(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.IsNone).ToString() + "))";
            // The IsNone product types are split by Tax1Perc. Nonzero rates use the mapping, and
            // zero rates go straight to the zero-tax item in the next statement.
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Other products - tax is not defined or zero rated tax
            lSql = "UPDATE SdTransactions SET TaxTypeID=" + SdlCache.ActiveVenue.PastelZeroTaxItemID.ToString() + " WHERE Pastel_ExportID=" + pExportID.ToString()
                 + " AND IsLongStay=" + DatabaseHandler.SQLBoolean(false)
                 + " AND (Tax1Perc = 0) AND ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID IN "
                 + "(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.IsNone).ToString() + "))";
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Levies - only when non zero rated tax is defined
            lSql = "UPDATE SdTransactions SET TaxTypeID=isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID= "
                 + "(select SxLevyTax.taxid from SxLevyTax where SxLevyTax.LevyID=sdtransactions.LevyID))," + SdlCache.ActiveVenue.PastelZeroTaxItemID.ToString() + ") WHERE Pastel_ExportID=" + pExportID.ToString()
                 + " AND (Tax1Perc != 0) AND LevyID IS NOT NULL";
            // Levy rows use the same nonzero and zero split, with the tax taken from SxLevyTax by
            // LevyID.
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Levies - tax is not defined or zero rated tax
            lSql = "UPDATE SdTransactions SET TaxTypeID=" + SdlCache.ActiveVenue.PastelZeroTaxItemID.ToString() + " WHERE Pastel_ExportID=" + pExportID.ToString()
                 + " AND (Tax1Perc = 0) AND LevyID IS NOT NULL";
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Payments
            lSql = "UPDATE SdTransactions SET TaxTypeID=0 WHERE Pastel_ExportID=" + pExportID.ToString() + " AND PaymentTypeID IS NOT NULL";
            // Payment rows carry no tax type, so they are set to 0.
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Expenses - only when non zero rated tax is defined
            lSql = "UPDATE SdTransactions SET TaxTypeID=isnull((SELECT TOP 1 " +
                "SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID= " +
                "(select sdlexpensetypes.taxid from sdlexpensetypes where sdlexpensetypes.ExpenseTypeID=SdTransactions.ExpenseTypeID))," +
                SdlCache.ActiveVenue.PastelZeroTaxItemID.ToString() + ")" +
                "WHERE Pastel_ExportID=" + pExportID.ToString() +
                " AND (Tax1Perc != 0) AND ExpenseTypeID IS NOT NULL";
            // Expense rows take their tax from the expense type. Zero-rated ones get the zero-tax
            // item below.
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            //Expenses - tax is not defined or zero rated tax
            lSql = "UPDATE SdTransactions SET TaxTypeID=" + SdlCache.ActiveVenue.PastelZeroTaxItemID.ToString() + " WHERE Pastel_ExportID=" + pExportID.ToString()
                  + " AND (Tax1Perc = 0) AND ExpenseTypeID IS NOT NULL";
            DB.CreateCommand(lSql, pTrans);
            DB.SetCommandTimeout(0);
            DB.ExecuteNonQuery();

            return true;
        }

        /// <summary>
        /// Creates one invoice per run of consecutive fee transactions that share reservation,
        /// account and contact. The rows come from the UnInvoicedCanFees procedure. Grouping only
        /// looks at neighbouring rows, so the procedure's ordering decides how transactions are
        /// split. An exception is logged and gives false. The results of SaveInvoice are not
        /// checked.
        /// </summary>
        private static bool invoiceAllCancellationFees(int pUserID)
        {
            int lTrans;
            int lResID;
            int lAccID;
            int lContID;
            int lCurResID = 0;
            int lCurAccountID = 0;
            int lCurContactID = 0;
            // Overwritten by the first row's timestamp before any save, so the current time is
            // never used as an invoice date.
            DateTime lNow = DateTime.Now;
            string lMessage;
            SdhInvoice lInvoice = new SdhInvoice();

            try
            {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand("UnInvoicedCanFees", null);
                    DB.SetCommandTimeout(0);
                    DB.SetCommandType(System.Data.CommandType.StoredProcedure);

                    using (DbDataReader lDR = DB.ExecuteReader())
                    {
                        while (lDR.Read())
                        {
                            lTrans = DB.SQLGetId(lDR, 0);
                            lResID = DB.SQLGetId(lDR, 1);
                            lAccID = DB.SQLGetId(lDR, 2);
                            lContID = DB.SQLGetId(lDR, 3);
                            DateTime lStamp = DB.SQLGetDateTime(lDR, 4);

                            // Skipped on the first row, when no group is open yet.
                            if (lCurResID > 0)
                            {
                                if (lCurResID != lResID || lCurAccountID != lAccID || lCurContactID != lContID)
                                {
                                    // The null check on Transactions decides whether the open
                                    // invoice has anything to save.
                                    if (lInvoice.Transactions != null)
                                    {
                                        lInvoice.ReservationID = lCurResID;
                                        lInvoice.AccountID = lCurAccountID;
                                        lInvoice.ContactID = lCurContactID;

                                        lInvoice.Comments = "Folio " + lInvoice.ReservationID.ToString();
                                        lInvoice.SaveInvoice(pUserID, lNow, out lMessage);
                                        lInvoice = new SdhInvoice();
                                    }
                                }
                            }

                            lCurResID = lResID;
                            lCurAccountID = lAccID;
                            lCurContactID = lContID;
                            // The timestamp is updated after the save check. Each saved invoice is
                            // therefore dated with the stamp of the last transaction in its own
                            // group.
                            lNow = lStamp;

                            lInvoice.AddTransaction(lTrans);
                        }

                        // Saves the final group, which no key change closes.
                        if (lInvoice.Transactions != null)
                        {
                            lInvoice.ReservationID = lCurResID;
                            lInvoice.AccountID = lCurAccountID;
                            lInvoice.ContactID = lCurContactID;

                            lInvoice.Comments = "Folio " + lInvoice.ReservationID.ToString();
                            lInvoice.SaveInvoice(pUserID, lNow, out lMessage);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Utils.WriteLog(Ex, Utils.LogType.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes compact JSON and leaves out null-valued members.
        /// </summary>
        public static string ConvertJsonToString(object pValue)
        {
            JsonSerializerSettings lJSONSettings = new JsonSerializerSettings();
            lJSONSettings.Formatting = Newtonsoft.Json.Formatting.None;
            lJSONSettings.NullValueHandling = NullValueHandling.Ignore;
            lJSONSettings.MissingMemberHandling = MissingMemberHandling.Ignore;

            return JsonConvert.SerializeObject(pValue, lJSONSettings);
        }

        /// <summary>
        /// With no target type given, Newtonsoft returns a JToken such as a JObject or JArray.
        /// </summary>
        public static object ConvertStringToJson(string pValue)
        {
            JsonSerializerSettings lJSONSettings = new JsonSerializerSettings();
            lJSONSettings.Formatting = Newtonsoft.Json.Formatting.None;
            lJSONSettings.NullValueHandling = NullValueHandling.Ignore;
            lJSONSettings.MissingMemberHandling = MissingMemberHandling.Ignore;

            return JsonConvert.DeserializeObject(pValue, lJSONSettings);
        }

        /// <summary>
        /// String form of UpdateMapping. On success the gathered JObject is serialized. On failure
        /// accMappingData stays an empty string.
        /// </summary>
        public static bool UpdateMapping(int pUserID, ref string accMappingData, out string pMessage)
        {
            JObject lMappingData = new JObject();
            accMappingData = String.Empty;

            if (UpdateMapping(pUserID, ref lMappingData, out pMessage))
            {
                accMappingData = ConvertJsonToString(lMappingData);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gathers the mapping lists for Pastel or Sage into accMappingData, each under its own
        /// key. Other systems return true with an empty object. A failed section sets Done to false
        /// but does not stop the sections after it. If an exception occurs, it is logged and
        /// whatever was stored before it stays in the object.
        /// </summary>
        public static bool UpdateMapping(int pUserID, ref JObject accMappingData, out string pMessage)
        {
            pMessage = String.Empty;
            bool Done = true;
            accMappingData = new JObject();

            try
            {
                var lVenueFromDB = SdlCache.ActiveVenueFromDB;
                if (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Pastel && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Sage)
                {
                    return true;
                }

                JArray lObjList = new JArray();

                if (!Taxes(ref lObjList, ref pMessage, true))
                {
                    Done = false;
                }
                accMappingData["Taxes"] = lObjList;

                // The flag false asks for sales products. The Purchases section below passes true.
                if (!Products(ref lObjList, ref pMessage, false))
                {
                    Done = false;
                }
                accMappingData["Products"] = lObjList;

                // Payment types are gathered only when the venue does not exclude payments.
                if (!SdlCache.ActiveVenue.PastelExcludePayments)
                {
                    if (!PaymentTypes(ref lObjList, ref pMessage))
                    {
                        Done = false;
                    }
                    accMappingData["PaymentTypes"] = lObjList;
                }

                if (!ExpenseTypes(ref lObjList, ref pMessage))
                {
                    Done = false;
                }
                accMappingData["ExpenseTypes"] = lObjList;

                // Purchase products are skipped when the venue excludes suppliers' GRVs.
                if (!SdlCache.ActiveVenue.PastelExludeSuppliersGRVs)
                {
                    if (!Products(ref lObjList, ref pMessage, true))
                    {
                        Done = false;
                    }
                    accMappingData["Purchases"] = lObjList;
                }

                if (SdlCache.ActiveVenue.MapRevCentres)
                {
                    // Analysis categories are gathered only when revenue centres are mapped, and
                    // they are posted only for Pastel. The analysis type description and ID are
                    // stored with them.
                    if (!AnalysisCategories(ref lObjList, ref pMessage, SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Pastel))
                    {
                        Done = false;
                    }

                    accMappingData["AnalysisCategories"] = lObjList;
                    accMappingData["AnalysisType"] = SdlCache.ActiveVenue.AccAnalysisTypeDescription;
                    accMappingData["AnalysisTypeID"] = SdlCache.ActiveVenue.AccountingAnalysisTypeID;
                }
            }
            catch (Exception Ex)
            {
                Utils.WriteLog(Ex, Utils.LogType.Error);
                Done = false;
            }

            return Done;
        }
    }
}
