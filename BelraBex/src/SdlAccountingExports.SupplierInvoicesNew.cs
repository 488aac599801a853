/*
 * Builds supplier-invoice JSON from GRV report data, optionally saves it through a web endpoint
 * and records the returned IDs, and also resets export bookkeeping in the database.
 * SupplierInvoicesNew first counts goods-received detail rows in the export's period; when posting
 * and any exist, it maps products through Products before building anything. It then builds one
 * invoice per GRV, with a line per detail plus optional delivery and discount lines, and when
 * posting saves each invoice and links the returned ID through addLink. The getSageID overloads
 * read Pastel_InternalID values from SdlPastelMappings, and every method takes its settings from
 * SdlCache.ActiveVenue. ClearMBO wipes all mappings and export markers, while ClearLastExport
 * undoes only the newest export row inside a transaction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using SBase;
using LANREVO;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data;
using System.Data.Common;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        #region GetIDs

        /// <summary>
        /// Returns the first Pastel_InternalID in SdlPastelMappings whose pFieldName column matches
        /// any ID in pTransactions for close pCloseID. It returns 0 for the four listed accounting
        /// systems, for an empty list, when no row matches, or after a logged query error.
        /// pFieldName is pasted into the SQL as a column name, so it must name a real column of
        /// that table.
        /// </summary>
        private static int getSageID(List<int> pTransactions, string pFieldName, int pCloseID)
        {
            int id = 0;
            // For these four accounting-system values no lookup is done and 0 is returned without
            // opening a database handler.
            if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Simply ||
                SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SimplySell ||
                SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.QuickBooks ||
                SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.None)
                return id;

            try
            {
                string transactions = string.Empty;
                // Builds the IN list, so [5, 9, 12] becomes "5 , 9 , 12". The separator is added
                // only once something is already in the string, so the list never starts with a
                // comma.
                for (int i = 0; i < pTransactions.Count; i++)
                {
                    if(!string.IsNullOrEmpty(transactions))
                        transactions += " , ";
                    transactions += pTransactions[i];
                }
                // An empty list gives an empty string, and returning here avoids building the
                // query with "IN ()", which is not valid SQL.
                if (string.IsNullOrEmpty(transactions))
                    return id;

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    string sql = "SELECT TOP 1 SdlPastelMappings.Pastel_InternalID " +
                        "FROM SdlPastelMappings " +
                        "WHERE SdlPastelMappings." + pFieldName + " IN (" + transactions + ")" +
                        " AND CloseID=" + pCloseID;
                    db.CreateCommand(sql);
                    using (var reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                            id = db.SQLGetId(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex);
            }
            // Negative values read from the row are turned into 0, so callers get 0 for "not
            // found" in every case.
            return id > 0 ? id : 0;
        }

        /// <summary>
        /// Single-value lookup with no CloseID filter. Null is treated as an empty string, and
        /// single quotes are doubled so the value stays one SQL literal, for example O'Brien
        /// becomes 'O''Brien'. It returns 0 for the excluded accounting systems, when nothing
        /// matches, or after a logged error.
        /// </summary>
        private static int getSageID(string pValue, string pFieldName)
        {
            // The -1 start is a "nothing read" marker that the final line turns into 0.
            int id = -1;
            if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Simply ||
                SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SimplySell ||
                SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.QuickBooks ||
                SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.None)
                return id;

            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    string sql = "SELECT TOP 1 SdlPastelMappings.Pastel_InternalID " +
                        "FROM SdlPastelMappings " +
                        "WHERE SdlPastelMappings." + pFieldName + " = '" + (pValue ?? "").Replace("'", "''") + "'";
                        
                    db.CreateCommand(sql);
                    using (var reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                            id = db.SQLGetId(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex);
            }
            // Both the -1 marker and any negative value read become 0, while a stored 0 stays 0,
            // so the result means the same as in the list overload.
            return id >= 0 ? id : 0;
        }

        #endregion

        

        #region GRV


        /// <summary>
        /// Builds supplier invoices from pReportData.GRVInvoices into a new pObjList. When pDoPost
        /// is false, it neither maps products nor saves, and only fills the list. It returns false
        /// with pMessage set on the first failure; invoices saved before that failure stay saved
        /// and linked. When the venue excludes supplier GRVs it returns true at once and leaves the
        /// caller's pObjList as it was.
        /// </summary>
        public static bool SupplierInvoicesNew(Structs.AccountingPostData pData, List<SdlAccountingExports.PastelMapping> pMappings,
            Structs.AccountingExportStruct pReportData, ref List<JObject> pObjList, out string pMessage, Boolean pDoPost = true)
        {
            pMessage = "";
            // This return comes before pObjList is reassigned, so the caller's list is kept and no
            // invoices are built.
            if (SdlCache.ActiveVenue.PastelExludeSuppliersGRVs)
                return true;

            JObject line = new JObject();
            JObject invoice = new JObject();

            pObjList = new List<JObject>();

            try
            {
                // addJoin joins a GL code only when its Purchase_ProductID is set and equals the
                // detail's ProductID; addWhere feeds the GL-account subquery below.
                string addJoin = "", addWhere = "";
                addJoin += "((SdlGLCodes.Purchase_ProductID IS NOT NULL) AND (SdlGLCodes.Purchase_ProductID = SdlGoodsReceivedDetail.ProductID))";
                addWhere += "((SdlGLCodes.Purchase_ProductID IS NULL) AND (SdlPastelMappings.Purchase_ProductID = SdlGLCodes.Purchase_ProductID))";

                // The fragment starts with a join, so it only reads as SQL after the
                // SdlGoodsReceivedDetail table passed to Utils.CountRows. It keeps rows with a
                // supplier other than the venue's own AccountID, a GL account outside the subquery
                // result, and a header order number.
                string sql = " LEFT OUTER JOIN SdlGLCodes ON " + addJoin + " INNER JOIN SdlGoodsReceivedHeader ON SdlGoodsReceivedHeader.OrderNumber = SdlGoodsReceivedDetail.OrderNumber " +
                    "WHERE SupplierID IS NOT NULL AND SupplierID <> " + SdlCache.ActiveVenue.AccountID + 
                    " AND SdlGLCodes.GLAccount NOT IN (SELECT TOP 1 GLAccount FROM SdlPastelMappings WITH (NOLOCK) WHERE (" + addWhere +
                    ") AND CloseID IS NOT NULL ORDER BY SdlPastelMappings.CategoryID,SdlPastelMappings.SubCategoryID) AND SdlGoodsReceivedHeader.OrderNumber IS NOT NULL";

                // Adds the period filter for the export type; any other ReportAccountingType adds
                // no date or export filter.
                switch (pData.ReportAccountingType)
                {
                    case Enums.ReportAccountingType.CloseAndPost:
                        // CloseAndPost counts only headers already stamped with this export's ID.
                        sql += " AND SdlGoodsReceivedHeader.Pastel_ExportID = " + pData.ExportID;
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        // DayEnd keeps receipts after the date of the previous sales recon (the
                        // highest SalesReconID below ExportID), or from any time if there is none,
                        // up to and including this recon's date. For example, with ExportID 7,
                        // recon 6 dated D6 and recon 7 dated D7, the rows kept satisfy D6 <
                        // DateTimeReceived <= D7.
                        sql += " AND (((SELECT TOP 1 SalesReconDate FROM SdSalesRecon WHERE SalesReconID < " + pData.ExportID + " ORDER BY SalesReconID DESC) IS NULL) OR " +
                            "(SdlGoodsReceivedHeader.DateTimeReceived > (SELECT TOP 1 SalesReconDate FROM SdSalesRecon WHERE SalesReconID < " + pData.ExportID + " ORDER BY SalesReconID DESC)))";
                        sql += " AND SdlGoodsReceivedHeader.DateTimeReceived <= (SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID = " + pData.ExportID +  ")";           
                        break;
                    case Enums.ReportAccountingType.MonthEnd:
                        // MonthEnd uses the same window rule, built from SdlMonthEnds rows keyed
                        // by MonthEndID.
                        sql += " AND (((SELECT TOP 1 MonthEndDate FROM SdlMonthEnds WHERE MonthEndID < " + pData.ExportID + " ORDER BY MonthEndID DESC) IS NULL) OR " +
                            "(SdlGoodsReceivedHeader.DateTimeReceived > (SELECT TOP 1 MonthEndDate FROM SdlMonthEnds WHERE MonthEndID < " + pData.ExportID + " ORDER BY MonthEndID DESC)))";
                        sql += " AND SdlGoodsReceivedHeader.DateTimeReceived <= (SELECT MonthEndDate FROM SdlMonthEnds WHERE MonthEndID = " + pData.ExportID + ")";           
                        break;
                }

                if (pDoPost)
                {
                    // Products runs only when at least one detail row falls in the period. If it
                    // fails without setting pMessage, the default text is used, and the method
                    // stops before any invoice is built.
                    if (Utils.CountRows("SdlGoodsReceivedDetail", sql) > 0)
                    {
                        JArray jArrayProd = new JArray();
                        //First map all mising products
                        if (!Products(ref jArrayProd, ref pMessage, true))
                        {
                            if (string.IsNullOrEmpty(pMessage))
                                pMessage = "Could not map GRV products";
                            return false;
                        }
                    }
                }

                // A GRV whose Details is null or empty is skipped completely, even if it has a
                // delivery fee or discount.
                for (int i = 0; i < pReportData.GRVInvoices.Count; i++)
                {
                    if (!SdlDB.ListIsNullOrEmpty(pReportData.GRVInvoices[i].Details))
                    {
                        invoice = new JObject();
                        // OrderNumber and Reference both carry the GRV's Reference, InvoiceNumber
                        // carries its OrderNumber, and DueDate copies the invoice date.
                        invoice["OrderNumber"] = pReportData.GRVInvoices[i].Reference;
                        invoice["Date"] = pReportData.GRVInvoices[i].InvoiceDate;
                        invoice["DueDate"] = invoice["Date"];
                        invoice["Reference"] = invoice["OrderNumber"];
                        invoice["InvoiceNumber"] = pReportData.GRVInvoices[i].OrderNumber;
                        invoice["SupplierId"] = getSupplierInternalID(pReportData.GRVInvoices[i].SupplierID, pReportData.GRVInvoices[i].AccID);

                        invoice["SupplierGuid"] = getInternalGUID("AccountID", Convert.ToString(pReportData.GRVInvoices[i].AccID), true);

                        invoice["SupplierName"] = pReportData.GRVInvoices[i].SupplierName;
                        invoice["AccountNumber"] = pReportData.GRVInvoices[i].SupplierCode;
                        // When a supplier code is present, it replaces the supplier name in
                        // SupplierName.
                        if (!string.IsNullOrEmpty(invoice["AccountNumber"].ToString()))
                            invoice["SupplierName"] = invoice["AccountNumber"];
                        invoice["DeliveryFee"] = pReportData.GRVInvoices[i].DeliveryFee;
                        invoice["Discount"] = pReportData.GRVInvoices[i].Discount;

                        // ID is the internal ID already mapped to this Reference in the
                        // OrderNumber column, or 0 when there is none.
                        int transid = getSageID(pReportData.GRVInvoices[i].Reference, "OrderNumber");
                        invoice["ID"] = transid > 0 ? transid : 0;
                        invoice["InternalGuid"] = getInternalGuid(pReportData.GRVInvoices[i].Reference, "OrderNumber");
                        invoice["Inclusive"] = true;
                        JArray lines = new JArray();

                        for (int j = 0; j < pReportData.GRVInvoices[i].Details.Count; j++)
                        {
                            // A detail matches a mapping by Purchase_ProductID. Details with
                            // ProductID 0 or below never match, and when several mappings match,
                            // only the first is used.
                            var pmap = pMappings.Where(M => {
                                if (pReportData.GRVInvoices[i].Details[j].ProductID > 0 && M.Purchase_ProductID == pReportData.GRVInvoices[i].Details[j].ProductID)
                                    return true;
                                return false;
                            }).ToList();
                            // One unmapped detail fails the whole call. Posting only happens after
                            // the loop, so nothing has been saved at this point.
                            if (SdlDB.ListIsNullOrEmpty(pmap))
                            {
                                pMessage = "Could not post data, GlAccount not mapped to accounting system";
                                return false;
                            }

                            // Excl is UnitPrice × (UnitsReceived − UnitsReturned) plus the
                            // detail's Discount, as given. For example, 10.00 × (5 − 1) + 0 =
                            // 40.00. Inc scales Excl by (100 + TaxPercentage) / 100.
                            decimal Excl = pReportData.GRVInvoices[i].Details[j].UnitPrice * (pReportData.GRVInvoices[i].Details[j].UnitsReceived - pReportData.GRVInvoices[i].Details[j].UnitsReturned) +
                                pReportData.GRVInvoices[i].Details[j].Discount;
                            decimal Inc = (Excl * System.Convert.ToDecimal((100 + pReportData.GRVInvoices[i].Details[j].TaxPercentage) / 100));
                            // Both amounts are rounded to 2 places away from zero before Tax is
                            // taken as their difference, so Tax is exactly Inc − Excl on the
                            // rounded values.
                            Inc = System.Math.Round(Inc, 2, MidpointRounding.AwayFromZero);
                            Excl = System.Math.Round(Excl, 2, MidpointRounding.AwayFromZero);

                            //Add line 
                            line = new JObject();
                            line["LineType"] = 1;
                            line["Description"] = pmap[0].GLAccountDescription;
                            // With Quantity 1 and the unit prices equal to the totals, each detail
                            // posts as a single line for its whole amount.
                            line["Quantity"] = 1;
                            line["SelectionId"] = pmap[0].Pastel_InternalID;
                            line["SelectionGuid"] = pmap[0].InternalGuid;
                            line["GLAccount"] = pmap[0].GLAccount;
                            line["Total"] = Inc;
                            line["UnitPriceInclusive"] = line["Total"];
                            line["Exclusive"] = Excl;
                            line["UnitPriceExclusive"] = line["Exclusive"];
                            line["Tax"] = Inc - Excl;

                            // Defaults to the zero-tax type with TaxID -1; these values are
                            // replaced only when the computed tax is above zero, so zero or
                            // negative tax keeps "NONE".
                            line["TaxPercentageNonDivided"] = 0;
                            line["TaxPercentage"] = 0;
                            line["TaxTypeId"] = SdlCache.ActiveVenue.PastelZeroTaxItemID;
                            line["TaxTypeCode"] = "NONE";
                            line["TaxID"] = -1;

                            if ((decimal)line["Tax"] > 0)
                            {
                                line["TaxPercentageNonDivided"] = pReportData.GRVInvoices[i].Details[j].TaxPercentage;
                                // TaxPercentageNonDivided keeps the rate as stored, while
                                // TaxPercentage holds it divided by 100.
                                line["TaxPercentage"] = pReportData.GRVInvoices[i].Details[j].TaxPercentage / 100;
                                line["TaxID"] = SdlCache.ActiveVenue.PastelSupplierTaxID;
                                line["TaxTypeId"] = getTaxTypeID(getSupplierTaxTypeID(), Convert.ToDouble(line["TaxPercentageNonDivided"]));
                                line["TaxTypeCode"] = SdlCache.ActiveVenue.PastelPurchasesTaxItemCode;
                            }

                            lines.Add(line);
                        }


                        // The delivery fee is treated as tax-inclusive, so Exclusive is the fee
                        // minus DeliveryFeeTax, both rounded. For example, a fee of 115.00 with
                        // tax of 15.00 gives Exclusive 100.00.
                        decimal DeliveryFee = System.Math.Round(pReportData.GRVInvoices[i].DeliveryFee, 2, MidpointRounding.AwayFromZero);
                        if (DeliveryFee != 0)
                        {
                            decimal tax = System.Math.Round(pReportData.GRVInvoices[i].DeliveryFeeTax, 2, MidpointRounding.AwayFromZero);

                            //Add line 
                            line = new JObject();
                            line["LineType"] = 1;
                            line["Description"] = SdlCache.ActiveVenue.PastelDeliveryDescription;
                            line["Quantity"] = 1;
                            line["SelectionId"] = SdlCache.ActiveVenue.PastelDeliveryID;
                            line["SelectionGuid"] = SdlCache.ActiveVenue.PastelDeliveryGuid;
                            line["GLAccount"] = SdlCache.ActiveVenue.PastelDeliveryCode;
                            line["Total"] = DeliveryFee;
                            line["UnitPriceInclusive"] = line["Total"];
                            line["Exclusive"] = DeliveryFee - tax;
                            line["UnitPriceExclusive"] = line["Exclusive"];
                            line["Tax"] = tax;

                            line["TaxPercentageNonDivided"] = 0;
                            line["TaxPercentage"] = 0;
                            line["TaxTypeId"] = SdlCache.ActiveVenue.PastelZeroTaxItemID;
                            line["TaxTypeCode"] = "NONE";
                            line["TaxID"] = -1;
                            if ((decimal)line["Tax"] > 0)
                            {
                                // The rate for this line is derived from the rounded tax and fee
                                // through calcTaxPercentage, not read from a stored rate.
                                double perc = SdhTransaction.calcTaxPercentage(tax, DeliveryFee);
                                line["TaxPercentageNonDivided"] = perc;
                                line["TaxPercentage"] = perc / 100;
                                line["TaxID"] = SdlCache.ActiveVenue.PastelSupplierTaxID;
                                line["TaxTypeId"] = getTaxTypeID(getSupplierTaxTypeID(), Convert.ToDouble(line["TaxPercentageNonDivided"]));
                                line["TaxTypeCode"] = SdlCache.ActiveVenue.PastelPurchasesTaxItemCode;
                            }

                            lines.Add(line);
                        }

                        // The discount keeps its sign and is posted as the line Total. When
                        // DiscountIncTax is set, the exclusive part is Discount minus
                        // CalcTax(Discount, TaxPerc); otherwise it equals Discount and the tax is
                        // 0.
                        decimal Discount = System.Math.Round(pReportData.GRVInvoices[i].Discount, 2, MidpointRounding.AwayFromZero);
                        if (Discount != 0)
                        {
                            decimal perc = pReportData.GRVInvoices[i].TaxPerc;
                            decimal tot = Discount;
                            decimal exc = pReportData.GRVInvoices[i].DiscountIncTax ? Discount - SdlCache.CalcTax(Discount, perc) : Discount;
                            decimal taxD = tot - exc;

                            //Add line 
                            line = new JObject();
                            line["LineType"] = 1;
                            line["Description"] = SdlCache.ActiveVenue.PastelSupDiscDescription;
                            line["Quantity"] = 1;
                            line["SelectionId"] = SdlCache.ActiveVenue.PastelSupDiscID;
                            line["SelectionGuid"] = SdlCache.ActiveVenue.PastelSupDiscGuid;
                            line["GLAccount"] = SdlCache.ActiveVenue.PastelSupDiscCode;
                            line["Total"] = tot;
                            line["UnitPriceInclusive"] = line["Total"];

                            line["Exclusive"] = exc;
                            line["UnitPriceExclusive"] = line["Exclusive"];
                            line["Tax"] = taxD;
                            line["TaxID"] = -1;
                            line["TaxPercentageNonDivided"] = 0;
                            line["TaxPercentage"] = 0;

                            line["TaxTypeId"] = SdlCache.ActiveVenue.PastelZeroTaxItemID;
                            line["TaxTypeCode"] = "NONE";
                            // This check uses != 0 where the other lines use > 0, so a negative
                            // discount tax still gets the supplier tax settings.
                            if ((decimal)line["Tax"] != 0)
                            {
                                line["TaxPercentageNonDivided"] = perc;
                                line["TaxPercentage"] = perc / 100;
                                line["TaxID"] = SdlCache.ActiveVenue.PastelSupplierTaxID;
                                line["TaxTypeId"] = getTaxTypeID(getSupplierTaxTypeID(), Convert.ToDouble(line["TaxPercentageNonDivided"]));
                                line["TaxTypeCode"] = SdlCache.ActiveVenue.PastelPurchasesTaxItemCode;
                            }


                            lines.Add(line);
                        }
                        invoice["Lines"] = lines;


                        pObjList.Add(invoice);
                    }
                }
                // Saving is skipped for the Simply accounting system even when pDoPost is true,
                // but the built invoices are still returned in pObjList.
                if (pDoPost && (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Simply))
                {
                    foreach (var invoiceData in pObjList)
                    {
                        string result = "";
                        // Each invoice is saved in turn. A failed save stops the loop with the
                        // response text in pMessage, and invoices saved before it are not undone.
                        if (!getWebResponse("SupplierInvoice/Save", fixSageQTYBug(invoiceData), ref result, pData.ExportID, false))
                        {
                            pMessage = result;
                            return false;
                        }

                        // The response is parsed as JSON, and its ID is linked to the invoice's
                        // OrderNumber, which holds the GRV Reference. That is the same value
                        // looked up in the OrderNumber column when ID is filled on a later build.
                        invoice = JObject.Parse(result);

                        SdlAccountingExports.AddLinkStruct theStruct = initStruct();
                        theStruct.UpdateFieldName = "Pastel_InternalID";
                        // If the response has no ID that converts to int, this line throws, and
                        // the catch below returns false with the exception message.
                        theStruct.Pastel_InternalID = (int)invoice["ID"];
                        theStruct.OrderNumber = invoiceData["OrderNumber"].ToString();
                        if (!addLink(theStruct))
                        {
                            pMessage = "Could not map object";
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from a query, the JSON parse or a cast, ends the call
                // with false and the exception's message.
                pMessage = ex.Message;
                Utils.WriteLog(ex);

                return false;
            }

            return true;
        }
        #endregion

        #region Bank

        /// <summary>
        /// Returns a new, empty list on every call.
        /// </summary>
        public static List<Structs.BankTransaction> GetBankTransactions()
        {
            List<Structs.BankTransaction> lstBankTrans = new List<Structs.BankTransaction>();

            return lstBankTrans;
        }
        #endregion

        #region Clear Mappings
        /// <summary>
        /// Clears every accounting setting on all venues. It also removes export stamps from
        /// transactions, invoice transactions, GRV headers and invoices, and deletes all rows from
        /// SdlPastelMappings and SdlAccountingExports. Exported dates and DepStillToAllocate are
        /// cleared on month ends and sales recons.
        /// </summary>
        public static void ClearMBO()
        {
            string sql = "";
            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    sql = "UPDATE SdVenues SET PastelCompanyID = NULL,PastelCreateItemID = NULL,PastelCashSaleID = NULL,PastelSupplierItemID = NULL,PastelCustomerCatCash = NULL,PastelCustomerCatGuest = NULL,PastelCustomerCatCompany = NULL,PastelGuestControlID = NULL,PastelZeroTaxItemID = NULL,PastelAccommodationTaxItemID = NULL,PastelCashSaleGuid= NULL,PastelCreateItemGuid= NULL,PastelSupplierItemGuid= NULL,PastelDebtorControlGuid= NULL,PastelAccommodationTaxItemCode= NULL,PastelPayoutSuppAccountID= NULL,PastelSupDiscID= NULL,PastelDeliveryID= NULL,PastelSupDiscGuid= NULL,PastelDeliveryGuid= NULL,PastelDepositID= NULL,PastelDepositGuid= NULL,PastelRCDepositID= NULL,PastelCatDeposit= NULL,AccountingAnalysisTypeID= NULL,PastelPurchasesTaxItemCode= NULL";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();

                    sql = "UPDATE SdTransactions SET TaxTypeID = NULL, Pastel_ExportID = NULL";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();

                    sql = "UPDATE SxInvoiceTransaction SET Pastel_ExportID = NULL";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();

                    sql = "UPDATE SdlGoodsReceivedHeader SET Pastel_ExportID = NULL";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();

                    sql = "UPDATE SdInvoices SET Pastel_ExportID = NULL";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();

                    sql = "DELETE FROM SdlPastelMappings";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();

                    sql = "DELETE FROM SdlAccountingExports";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();

                    sql = "UPDATE SdlMonthEnds SET DateExported = NULL, DepStillToAllocate = null";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();

                    sql = "UPDATE SdSalesRecon SET DateExported = NULL, DepStillToAllocate = null";
                    db.CreateCommand(sql);
                    db.SetCommandTimeout(0);
                    db.ExecuteNonQuery();
                }
                // Drops the cached venues so that later reads do not use the Pastel settings that
                // were just set to NULL.
                SdlCache.Venues = null;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex);
                // Unlike the export methods, failures here are logged and thrown again as a
                // wrapped exception rather than returned as a status.
                throw new Exception("Could not update export info", ex);
            }
        }

        /// <summary>
        /// Finds the highest AccountingExportID and undoes that export in one transaction: it
        /// clears the export stamps that carry this ID and deletes its export row. It returns the
        /// ID that was read, or -1 when no row was read, even if the changes were rolled back.
        /// </summary>
        public static int ClearLastExport()
        {
            int closeID = -1;
            string sql = "";
            DbTransaction dbParentTransaction = null;
            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    
                    dbParentTransaction = db.BeginTransaction();
                    //Get last close
                    sql = "SELECT MAX(AccountingExportID) FROM SdlAccountingExports";
                    db.CreateCommand(sql, dbParentTransaction);
                    using (var reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                            closeID = db.SQLGetId(reader);
                    }

                    // When no export ID above zero was read, no statement is run.
                    if (closeID > 0)
                    {
                        // When the newest export is ID 1, every stamp and every export row is
                        // cleared without filtering by ID.
                        if (closeID == 1)
                        {
                            //Delete all links
                            sql = "UPDATE SdTransactions SET TaxTypeID = NULL, Pastel_ExportID = NULL;";
                            sql += "UPDATE SxInvoiceTransaction SET Pastel_ExportID = NULL;";
                            sql += "UPDATE SdlGoodsReceivedHeader SET Pastel_ExportID = NULL;";
                            sql += "UPDATE SdInvoices SET Pastel_ExportID = NULL;";
                            sql += "DELETE FROM SdlAccountingExports;";
                            db.CreateCommand(sql, dbParentTransaction);
                            db.SetCommandTimeout(0);
                            // The batch is committed only when it reports affected rows and a
                            // transaction exists; otherwise it is rolled back.
                            if (db.ExecuteNonQuery() > 0 && dbParentTransaction != null)
                            {
                                Utils.WriteLog("Close=" + closeID + " Commit", Utils.LogType.Debug);
                                dbParentTransaction.Commit();
                            }
                            else
                            {
                                Utils.WriteLog("Close=" + closeID + " Rollback", Utils.LogType.Debug);
                                dbParentTransaction.Rollback();
                            }
                        }
                        else
                        {
                            // For later exports, only rows stamped with this export's ID are
                            // cleared, and only its own export row is deleted.
                            sql = "UPDATE SdTransactions SET TaxTypeID = NULL, Pastel_ExportID = NULL WHERE Pastel_ExportID=" + closeID + ";";
                            sql += "UPDATE SxInvoiceTransaction SET Pastel_ExportID = NULL WHERE Pastel_ExportID=" + closeID + ";";
                            sql += "UPDATE SdlGoodsReceivedHeader SET Pastel_ExportID = NULL WHERE Pastel_ExportID=" + closeID + ";";
                            sql += "UPDATE SdInvoices SET Pastel_ExportID = NULL WHERE Pastel_ExportID=" + closeID + ";";
                            sql += "DELETE FROM SdlAccountingExports WHERE AccountingExportID=" + closeID + ";";
                            db.CreateCommand(sql, dbParentTransaction);
                            db.SetCommandTimeout(0);
                            if (db.ExecuteNonQuery() > 0 && dbParentTransaction != null)
                            {
                                Utils.WriteLog("Close=" + closeID + " Commit", Utils.LogType.Debug);
                                dbParentTransaction.Commit();
                            }
                            else
                            {
                                Utils.WriteLog("Close=" + closeID + " Rollback", Utils.LogType.Debug);
                                dbParentTransaction.Rollback();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex);
                // Errors are logged and thrown again wrapped, so callers must catch them; closeID
                // is returned only on success.
                throw new Exception("Could not remove last export", ex);
            }
            return closeID;
        }

        #endregion
    }
}
