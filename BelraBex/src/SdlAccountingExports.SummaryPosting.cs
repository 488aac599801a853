/*
 * Builds the summary payload that posts a close-and-post, day-end or month-end export to an
 * external accounting system. The string-returning PostToSummary loads the report data for the
 * export type, turns it into summary line items, then calls the JObject overload. That overload
 * fills named sections (Taxes, Debtors, TaxInvoices and, on a first posting, RetainedCredits,
 * Payments, Suppliers, SupplierInvoices, CreditNotes) in a fixed order and stops at the first
 * helper that fails. GetMapping supplies the GL-account mappings that TaxInvoicesNew uses to check
 * and resolve each line before it posts the invoice and records the returned ID. The static
 * mIsPost and mRePost flags are shared state: they are set during a posting and cleared when it
 * throws.
 */
using Base;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json.Linq;
using SBase;
using LanteLio;
using LANREVO;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO.Compression;
using System.Linq;
using System.Web;
using TCPClient;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Returns each GL code row paired with its accounting-system mapping, then one trailing
        /// "Undefined" entry built from the active venue's create-item ID and GUID. On an
        /// exception, pMessage gets the message and the method returns the rows read so far.
        /// PostToSummary treats an empty list as a failure.
        /// </summary>
        public static List<PastelMapping> GetMapping(out string pMessage)
        {
            List<PastelMapping> aReturnValue = new List<PastelMapping>();
            pMessage = string.Empty;
            try
            {
                string sql = "";
                // For AccountingSystem values 3 and 4 the GL codes are read without the mapping
                // table. Column 0 (Pastel_InternalID) and column 6 (InternalGuid) are selected as
                // NULL, and every GL code row is returned.
                if (SdlCache.ActiveVenue.AccountingSystem == 3 || SdlCache.ActiveVenue.AccountingSystem == 4)
                {
                    sql = @"SELECT NULL, SdlGLCodes.GLAccount, SdlGLCodes.PaymentTypeID,"
                                + @" SdlGLCodes.ExpenseTypeID, SdlGLCodes.ProductID, SdlGLCodes.LevyID,"
                                + @" NULL, SdlGLCodes.Purchase_ProductID, PosRevenueID, SdlGLCodes.GLAccountDescription,"
                                + @" SdlGLCodes.CategoryID, SdlGLCodes.SubCategoryID, SdlGLCodes.Purchase_CategoryID, "
                                + @" SdlGLCodes.Purchase_SubCategoryID FROM SdlGLCodes";
                }
                else
                {
                    // Joins each open mapping (CloseID IS NULL) to every GL code row that shares
                    // any one of its non-null keys. Because the conditions are ORed, one GL code
                    // can appear once per matching mapping, and one mapping can match several GL
                    // codes.
                    sql = @"SELECT SdlPastelMappings.Pastel_InternalID, SdlGLCodes.GLAccount, "
                                + @" SdlGLCodes.PaymentTypeID, SdlGLCodes.ExpenseTypeID, SdlGLCodes.ProductID, "
                                + @" SdlGLCodes.LevyID, SdlPastelMappings.InternalGuid,"
                                + @" SdlGLCodes.Purchase_ProductID, SdlGLCodes.PosRevenueID, SdlGLCodes.GLAccountDescription,"
                                + @" SdlGLCodes.CategoryID, SdlGLCodes.SubCategoryID, SdlGLCodes.Purchase_CategoryID,"
                                + @" SdlGLCodes.Purchase_SubCategoryID "
                                + @" FROM SdlPastelMappings "
                                + @" INNER JOIN SdlGLCodes ON "
                                + @"  (SdlPastelMappings.PaymentTypeID IS NOT NULL AND SdlGLCodes.PaymentTypeID=SdlPastelMappings.PaymentTypeID)"
                                + @"  OR(SdlPastelMappings.ExpenseTypeID IS NOT NULL AND SdlGLCodes.ExpenseTypeID=SdlPastelMappings.ExpenseTypeID)"
                                + @"  OR(SdlPastelMappings.LevyID IS NOT NULL AND SdlGLCodes.LevyID=SdlPastelMappings.LevyID)"
                                + @"  OR(SdlPastelMappings.SubCategoryID IS NOT NULL AND SdlPastelMappings.SubCategoryID=SdlGLCodes.SubCategoryID)"
                                + @"  OR(SdlPastelMappings.CategoryID IS NOT NULL AND SdlPastelMappings.CategoryID=SdlGLCodes.CategoryID)"
                                + @"  OR(SdlPastelMappings.ProductID IS NOT NULL AND SdlPastelMappings.ProductID=SdlGLCodes.ProductID)"
                                + @"  OR(SdlPastelMappings.Purchase_ProductID IS NOT NULL AND SdlGLCodes.Purchase_ProductID=SdlPastelMappings.Purchase_ProductID)"
                                + @"  OR(SdlPastelMappings.Purchase_SubCategoryID IS NOT NULL AND SdlPastelMappings.Purchase_SubCategoryID=SdlGLCodes.Purchase_SubCategoryID)"
                                + @"  OR(SdlPastelMappings.Purchase_CategoryID IS NOT NULL AND SdlPastelMappings.Purchase_CategoryID=SdlGLCodes.Purchase_CategoryID)"
                                + @"  OR(SdlPastelMappings.PosRevenueID IS NOT NULL AND SdlGLCodes.PosRevenueID=SdlPastelMappings.PosRevenueID)"
                                + @" WHERE SdlPastelMappings.CloseID IS NULL";
                }


                PastelMapping oRecord = new PastelMapping();
                // The using blocks dispose the handler and the reader, also when a read throws
                // into the catch below.
                using (IDatabase oDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDb.CreateCommand(sql, null);
                    oDb.SetCommandTimeout(0);
                    using (DbDataReader reader = oDb.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            oRecord = new PastelMapping();
                            // Ordinals 0 to 13 follow the SELECT column order, which both queries
                            // keep the same.
                            oRecord.Pastel_InternalID = oDb.SQLGetId(reader, 0);
                            oRecord.GLAccount = oDb.SQLGetString(reader, 1);
                            oRecord.PaymentTypeID = oDb.SQLGetId(reader, 2);
                            oRecord.ExpenseTypeID = oDb.SQLGetId(reader, 3);
                            oRecord.ProductID = oDb.SQLGetId(reader, 4);
                            oRecord.LevyID = oDb.SQLGetId(reader, 5);
                            oRecord.InternalGuid = oDb.SQLGetGuid(reader, 6);
                            oRecord.Purchase_ProductID = oDb.SQLGetId(reader, 7);
                            oRecord.PosRevenueID = oDb.SQLGetId(reader, 8);
                            oRecord.GLAccountDescription = oDb.SQLGetString(reader, 9);
                            oRecord.CategoryID = oDb.SQLGetId(reader, 10);
                            oRecord.SubCategoryID = oDb.SQLGetId(reader, 11);
                            oRecord.Purchase_CategoryID = oDb.SQLGetId(reader, 12);
                            oRecord.Purchase_SubCategoryID = oDb.SQLGetId(reader, 13);
                            aReturnValue.Add(oRecord);
                        }
                    }

                    //Add Undefined item
                    oRecord = new PastelMapping() { Pastel_InternalID = SdlCache.ActiveVenue.PastelCreateItemID, GLAccount = "Undefined", InternalGuid = SdlCache.ActiveVenue.PastelCreateItemGuid };
                    // This entry is appended after the query rows, so a first match by GLAccount
                    // finds a queried mapping before this fallback. A line item whose GLCode is
                    // exactly "Undefined" matches this entry.
                    aReturnValue.Add(oRecord);
                }
            }
            catch (Exception ex)
            {
                pMessage = ex.Message;
                Utils.WriteLog(ex, Utils.LogType.SDLException);
            }
            return aReturnValue;
        }

        /// <summary>
        /// Entry point for posting by export ID. It loads the report data for the export type,
        /// builds summary line items with DoSummaryTotals, and posts them through the JObject
        /// overload. On success pAccData receives the built JSON as text; on failure pAccData keeps
        /// the value passed in and pMessage carries the reason.
        /// </summary>
        public static bool PostToSummary(Structs.AccountingPostData pData, ref string pAccData, out string pMessage)
        {
            JObject accData = new JObject();
            Structs.AccountingExportStruct reportData = new Structs.AccountingExportStruct();
            // An export type not listed here leaves reportData as a default struct. Only
            // CloseAndPost fills accData at this point.
            switch (pData.ReportAccountingType)
            {
                case ReportAccountingType.MonthEnd:
                    reportData = SdlMonthEnds.GetAcountingSummaryData(ReportAccountingType.MonthEnd, pData.ExportID);
                    break;
                case ReportAccountingType.DayEnd:
                    reportData = SdlMonthEnds.GetAcountingSummaryData(ReportAccountingType.DayEnd, pData.ExportID);
                    break;
                case ReportAccountingType.CloseAndPost:
                    reportData = SdlAccountingExports.GetAccountingExportData(pData.ExportID, out accData);
                    break;
            }
            // This fresh copy keeps only the ID, date and type. Any LineItems already on pData are
            // ignored and replaced by the totals computed next.
            Structs.AccountingPostData postDataNew = new Structs.AccountingPostData()
            {
                ExportID = pData.ExportID,
                ExportDate = pData.ExportDate,
                ReportAccountingType = pData.ReportAccountingType,
            };
            postDataNew.LineItems = SdlAccountingExports.DoSummaryTotals(reportData, pData.ReportAccountingType, pData.ExportID);
            // When the overload gets past its ExportID check and succeeds, it replaces accData
            // with the object it builds. With an ExportID of zero or less it returns true and
            // leaves accData as it is, so pAccData then holds what GetAccountingExportData
            // produced, or an empty object for the other export types.
            bool success = SdlAccountingExports.PostToSummary(postDataNew, reportData, ref accData, out pMessage);
            if (success)
            {
                pAccData = ConvertJsonToString(accData);
                return success;
            }
            return success;
        }

        /// <summary>
        /// Builds the payload one section at a time, and each helper runs only if the one before it
        /// succeeded. An ExportID of zero or less returns true at once and changes nothing. Any
        /// false return leaves pAccData unchanged, with pMessage set by the step that failed.
        /// </summary>
        public static bool PostToSummary(Structs.AccountingPostData pData, Structs.AccountingExportStruct pReportData, ref JObject pAccData, out string pMessage)
        {
            pMessage = string.Empty;
            if (pData.ExportID <= 0)
                return true;
            JArray section = new JArray();
            JObject accData = new JObject();
            bool success = true;
            try
            {
                SdlVenueInfo sysInfo = SdlCache.ActiveVenueFromDB;
                // Tax types are saved first, in a separate try, so a failure here returns before
                // mIsPost is set to true. The section this call fills becomes the first Taxes
                // entry.
                if (!SetTaxTypeID(ref pData, true, ref section, ref pMessage, true))
                    throw new Exception("Could not save taxes" + (!string.IsNullOrEmpty(pMessage) ? ("\n" + pMessage) : ""));
                accData["Taxes"] = section;
            }
            catch (Exception ex)
            {
                pMessage = ex.Message;
                // Both shared flags are cleared, so a failed run leaves neither flag set for later
                // code.
                mIsPost = mRePost = false;
                Utils.WriteLog(ex, Utils.LogType.SDLException);
                return false;
            }
            try
            {
                pMessage = "";
                mIsPost = true;

                // An export counts as a repost when its row in that export type's table already
                // has a DateExported. For example, month end 12 whose SdlMonthEnds row has a
                // DateExported gives mRePost true. CheckIsRepost does the same check but does not
                // store the result in the shared flag.
                switch (pData.ReportAccountingType)
                {
                    case ReportAccountingType.CloseAndPost:
                        mRePost = Utils.CountRows("SdlAccountingExports", "WHERE DateExported IS NOT NULL AND AccountingExportID=" + pData.ExportID.ToString()) > 0;
                        break;
                    case ReportAccountingType.MonthEnd:
                        mRePost = Utils.CountRows("SdlMonthEnds", "WHERE DateExported IS NOT NULL AND MonthEndID=" + pData.ExportID.ToString()) > 0;
                        break;
                    case ReportAccountingType.DayEnd:
                        mRePost = Utils.CountRows("SdSalesRecon", "WHERE DateExported IS NOT NULL AND SalesReconID=" + pData.ExportID.ToString()) > 0;
                        break;
                }

                List<JObject> debtors = new List<JObject>();
                // Debtors are sent whether or not this is a repost.
                if (!Debtors(pData.ExportID, ref debtors, out pMessage))
                    return false;

                section = new JArray();
                foreach (var debtor in debtors)
                    section.Add(debtor);
                accData["Debtors"] = section;

                // GetMapping appends its Undefined entry whenever its query completes, so an empty
                // list here means loading threw. The default text covers a failure that left no
                // message.
                List<PastelMapping> mapping = GetMapping(out pMessage);
                if (mapping == null || mapping.Count <= 0)
                {
                    if (string.IsNullOrEmpty(pMessage))
                        pMessage = "Error loading mapping codes";
                    return false;
                }

                JObject taxObj = new JObject();
                // TaxInvoicesNew builds the invoice and, with its default pDoPost, also posts it.
                // So the invoice is already saved by this point unless no lines qualified or the
                // system is the one that method excludes from posting.
                if (!TaxInvoicesNew(pData, mapping, ref taxObj, out pMessage))
                    return false;

                section = new JArray();
                section.Add(taxObj);
                accData["TaxInvoices"] = section;

                // IsRepost carries mRePost, the repost state found above.
                accData["IsRepost"] = mRePost;
                accData["MapRevCentres"] = SdlCache.ActiveVenue.MapRevCentres;

                // The remaining sections are built only on a first posting. A repost sends
                // debtors, taxes and the tax invoice, plus the flags above.
                if (!mRePost)
                {
                    debtors = new List<JObject>();
                    if (!RetainedCredits(pData, mapping, ref debtors, out pMessage, (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero) ? false : true))
                        return false;

                    section = new JArray();
                    foreach (var debtor in debtors)
                        section.Add(debtor);
                    accData["RetainedCredits"] = section;

                    // When the venue excludes payments, the Payments key is left out entirely
                    // rather than sent empty. TaxInvoicesNew likewise skips the mapping check for
                    // payment lines in that case.
                    if (!SdlCache.ActiveVenue.PastelExcludePayments)
                    {
                        debtors = new List<JObject>();
                        if (!PaymentsNew(pData, mapping, ref debtors, out pMessage, true))
                            return false;

                        section = new JArray();
                        foreach (var debtor in debtors)
                            section.Add(debtor);
                        accData["Payments"] = section;
                    }

                    // Supplier sections are built for any day end or month end, but for a
                    // close-and-post only when ExportID is above 1. For example, close-and-post 1
                    // skips them and close-and-post 2 includes them.
                    if (pData.ExportID > 1 || pData.ReportAccountingType != ReportAccountingType.CloseAndPost)
                    {
                        debtors = new List<JObject>();
                        if (!Suppliers(true, ref debtors, pData.ExportID, pData.ExportID, out pMessage, pData.ReportAccountingType))
                            return false;

                        section = new JArray();
                        foreach (var debtor in debtors)
                            section.Add(debtor);
                        accData["Suppliers"] = section;

                        debtors = new List<JObject>();
                        if (!SupplierInvoicesNew(pData, mapping, pReportData, ref debtors, out pMessage, true))
                            return false;

                        section = new JArray();
                        foreach (var debtor in debtors)
                            section.Add(debtor);
                        accData["SupplierInvoices"] = section;

                        debtors = new List<JObject>();
                        if (!CreditNotesNew(pData, mapping, ref debtors, out pMessage, true))
                            return false;

                        section = new JArray();
                        foreach (var debtor in debtors)
                            section.Add(debtor);
                        accData["CreditNotes"] = section;
                    }
                    // Most systems record the posting date here. The other branch instead rebuilds
                    // Taxes through Taxes(), replacing the section that SetTaxTypeID filled at the
                    // start.
                    if (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
                    {
                        SavePostingDate(pData.ExportID, pData.ReportAccountingType);
                    }
                    else
                    {
                        section = new JArray();
                        Taxes(ref section, ref pMessage, true);
                        accData["Taxes"] = section;
                    }
                }
            }
            catch (Exception ex)
            {
                pMessage = ex.Message;
                mIsPost = mRePost = false;
                Utils.WriteLog(ex, Utils.LogType.SDLException);
                return false;
            }

            // Reached only when every step succeeded. The locally built object replaces the
            // caller's and gains the export ID, the accounting type and SetExportDate set to
            // false.
            pAccData = accData;
            pAccData["SetExportDate"] = false;
            pAccData["ExportID"] = pData.ExportID;
            pAccData["AccountingType"] = (int)pData.ReportAccountingType;
            return success;
        }

        /// <summary>
        /// Same lookup as the switch in PostToSummary, but it does not touch mRePost. An export
        /// type not listed returns false.
        /// </summary>
        public static bool CheckIsRepost(ReportAccountingType pReportAccountingType, int pExportID)
        {
            switch (pReportAccountingType)
            {
                case ReportAccountingType.CloseAndPost:
                    return Utils.CountRows("SdlAccountingExports", "WHERE DateExported IS NOT NULL AND AccountingExportID=" + pExportID.ToString()) > 0;
                case ReportAccountingType.MonthEnd:
                    return Utils.CountRows("SdlMonthEnds", "WHERE DateExported IS NOT NULL AND MonthEndID=" + pExportID.ToString()) > 0;
                case ReportAccountingType.DayEnd:
                    return Utils.CountRows("SdSalesRecon", "WHERE DateExported IS NOT NULL AND SalesReconID=" + pExportID.ToString()) > 0;
                default:
                    return false;
            }
        }

        #region Summary Exports

        /// <summary>
        /// Checks every line against the mappings and builds one tax invoice from the charge lines.
        /// When pDoPost is set, it posts the invoice to TaxInvoice/Save and links the returned ID
        /// to this export. It returns true with only header fields in pObjClass when no line
        /// qualifies. It returns false, with pMessage set, for an unmapped GL code, a failed
        /// request or a failed link.
        /// </summary>
        public static bool TaxInvoicesNew(Structs.AccountingPostData pData, List<PastelMapping> pMappings, ref JObject pObjClass, out string pMessage, bool pDoPost = true)
        {
            pMessage = string.Empty;
            try
            {
                // Looked up before pObjClass is rebuilt, and written into the object only once
                // there are lines to post.
                int id = getSageID(pData.ExportID.ToString(), "Post_InvoiceID");

                pObjClass = new JObject();
                pObjClass["InvoiceID"] = pData.ExportID;
                pObjClass["InternalGuid"] = getInternalGuid(pData.ExportID.ToString(), "Post_InvoiceID");
                pObjClass["DueDate"] = pData.ExportDate;
                pObjClass["Date"] = pObjClass["DueDate"];
                pObjClass["Reference"] = "Post " + pData.ExportID.ToString();
                pObjClass["CustomerId"] = SdlCache.ActiveVenue.PastelGuestControlID;
                pObjClass["CustomerGuid"] = SdlCache.ActiveVenue.PastelDebtorControlGuid;
                pObjClass["Debtor"] = SdlCache.ActiveVenue.PastelDebtorControlAccount;
                
                // First pass: every line except credit notes, and except payments when payments
                // are excluded, needs a mapping whose GLAccount equals its GLCode, or equals it
                // with " (Credit Note)" appended. For example, mapping "4000" accepts both "4000"
                // and "4000 (Credit Note)". The first unmapped code stops the whole export.
                foreach (var lineItem in pData.LineItems)
                {
                    if (lineItem.IsCreditNote)
                        continue;
                    if (lineItem.IsPayment && SdlCache.ActiveVenue.PastelExcludePayments)
                        continue;
                    bool exist = false;
                    foreach (var oMapping in pMappings)
                    {
                        if (oMapping.GLAccount == lineItem.GLCode
                            || oMapping.GLAccount + " (Credit Note)" == lineItem.GLCode)
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (!exist)
                    {
                        pMessage = "Could not post data, GlAccount (" + lineItem.GLCode + ") not mapped to accounting system";
                        return false;
                    }
                }
                JArray lines = new JArray();
                decimal total = 0;
                decimal totalTax = 0;
                // Retained-credit expense lines are kept only for the two systems tested on this
                // line.
                bool includeRetainedCredits = SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SageOneAccounting || SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero;

                // Second pass picks the invoice lines. Payments and credit notes are dropped. A
                // line stays only if some mapping with its GL code has no payment type, and either
                // has no expense type or has an expense type that passes every test below.
                List<Structs.AccountingLineItem> lineItems = pData.LineItems.Where(delegate(Structs.AccountingLineItem L)
                {
                    return !L.IsPayment && !L.IsCreditNote
                    && pMappings.Any(delegate(PastelMapping M)
                    {
                        if (M.GLAccount == L.GLCode && M.PaymentTypeID <= 0)
                        {
                            if (M.ExpenseTypeID > 0)
                            {
                                // Deposit, main cleaning, blanket cleaning, room damage and
                                // compensation expenses never become invoice lines. Retained
                                // credits do only when includeRetainedCredits is true and the line
                                // is not a deposit payment. Any other refund type is dropped.
                                return (M.ExpenseTypeID != (int)SdlExpenses.ExpenseTypes.Deposit && M.ExpenseTypeID != (int)SdlExpenses.ExpenseTypes.MainCleaning && M.ExpenseTypeID != (int)SdlExpenses.ExpenseTypes.BlanketCleaning
                                    && M.ExpenseTypeID != (int)SdlExpenses.ExpenseTypes.RoomDamage && M.ExpenseTypeID != (int)SdlExpenses.ExpenseTypes.Compensation) 
                                    && ((M.ExpenseTypeID != (int)SdlExpenses.ExpenseTypes.RetainedCredit) 
                                        || includeRetainedCredits && !L.IsDepositPayment)
                                    && (!SdlCache.IsRefund(M.ExpenseTypeID) || M.ExpenseTypeID == (int)SdlExpenses.ExpenseTypes.RetainedCredit);
                            }
                            return true;
                        }
                        return false;
                    });
                }).ToList();
                List<SdlLookupElement> revCentresToMap = SdlCache.LuLookupPOSRevenueIDs.list;
                for (int i = 0; i < lineItems.Count; i++)
                {
                    // Revenue-centre mappings (PosRevenueID > 0) are left out, so the line's own
                    // account supplies the selection ID and GUID, taken from the first match.
                    List<PastelMapping> mappings = pMappings.Where(M => M.GLAccount == lineItems[i].GLCode.ToString()
                                                                    && (M.PosRevenueID <= 0)).ToList();
                    if (SdlDB.ListIsNullOrEmpty(mappings))
                    {
                        pMessage = "Could not post data, GlAccount (" + lineItems[i].GLCode + ") not mapped to accounting system";
                        return false;
                    }

                    JObject lineItem = new JObject();
                    lineItem["LineType"] = (int)SdlAccountingExports.eItemType.Account;
                    lineItem["Description"] = lineItems[i].GLDescription;
                    if (string.IsNullOrEmpty((string)lineItem["Description"]))
                        lineItem["Description"] = "Undefined";
                    lineItem["Quantity"] = 1;
                    lineItem["SelectionId"] = mappings[0].Pastel_InternalID;
                    lineItem["SelectionGuid"] = mappings[0].InternalGuid;
                    // Amounts round to two places with midpoints away from zero: 10.125 becomes
                    // 10.13 and -10.125 becomes -10.13. Total sums these rounded values, not the
                    // raw amounts.
                    decimal value = Math.Round(lineItems[i].Amount, 2, MidpointRounding.AwayFromZero);
                    total += value;
                    lineItem["UnitPriceInclusive"] = value;
                    lineItem["Total"] = lineItem["UnitPriceInclusive"];
                    lineItem["UnitPriceExclusive"] = Math.Round(lineItems[i].AmountExl, 2, MidpointRounding.AwayFromZero);
                    lineItem["Exclusive"] = lineItem["UnitPriceExclusive"];

                    lineItem["Tax"] = Math.Round(lineItems[i].TaxAmount, 2, MidpointRounding.AwayFromZero);
                    // TaxPercentageNonDivided keeps the percent as given and TaxPercentage holds
                    // the fraction, so 15 gives 15.0 and 0.15. The undivided value is what
                    // getTaxTypeID receives.
                    lineItem["TaxPercentageNonDivided"] = Convert.ToDouble(lineItems[i].TaxPerc);
                    lineItem["TaxPercentage"] = lineItems[i].TaxPerc / 100;
                    lineItem["TaxTypeId"] = getTaxTypeID(lineItems[i].TaxTypeID, Convert.ToDouble(lineItem["TaxPercentageNonDivided"]));
                    lineItem["TaxTypeCode"] = lineItems[i].TaxTypeCode;
                    // How a zero-tax line is detected depends on the accounting system. For the
                    // first system tested, it is a TaxTypeCode of "NONE". For the second branch,
                    // it is a TaxAmount of exactly 0. For all others, it is a resolved TaxTypeId
                    // equal to the venue's PastelZeroTaxItemID.
                    bool zeroTax = false;
                    if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero)
                        zeroTax = lineItems[i].TaxTypeCode == "NONE";
                    else if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero
                        || SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.MyOB)
                        zeroTax = lineItems[i].TaxAmount == 0;
                    else
                        zeroTax = (int)lineItem["TaxTypeId"] == SdlCache.ActiveVenue.PastelZeroTaxItemID;
                    // A zero-tax line is sent as fully exclusive: the exclusive amount is set to
                    // the inclusive one and the tax fields are zeroed. For example, inclusive
                    // 115.00 with a computed exclusive 100.00 goes out as 115.00 exclusive with 0
                    // tax. The system tested next gets an empty code instead of "NONE".
                    if (zeroTax)
                    {
                        lineItem["UnitPriceExclusive"] = lineItem["UnitPriceInclusive"];
                        lineItem["Exclusive"] = lineItem["UnitPriceExclusive"];
                        lineItem["Tax"] = 0m;
                        lineItem["TaxPercentageNonDivided"] = 0d;
                        lineItem["TaxPercentage"] = 0d;
                        lineItem["TaxTypeCode"] = "NONE";
                        if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.MyOB)
                            lineItem["TaxTypeCode"] = "";
                    }
                    // Added after the zero-tax override, so TotalTax matches the tax actually sent
                    // on the lines.
                    totalTax += Convert.ToDecimal(lineItem["Tax"]);

                    // === Post Tax Types Fields ===
                    lineItem["ExpenseTypeID"] = mappings[0].ExpenseTypeID;
                    lineItem["PaymentTypeID"] = mappings[0].PaymentTypeID;
                    lineItem["Code"] = lineItems[i].GLCode;
                    // Unlike the mapping list above, this first match by GL code may be a
                    // revenue-centre mapping.
                    PastelMapping mapping = pMappings.FirstOrDefault(M => M.GLAccount == lineItems[i].GLCode);
                    bool isAccom = false;
                    // Accommodation status comes from the product if one is set, otherwise the
                    // category, otherwise the subcategory. With none of them set, pIsAccom stays
                    // false.
                    if (mapping.ProductID > 0)
                        isAccom = !SdlCache.IsNonAccommodation(mapping.ProductID);
                    else if (mapping.CategoryID > 0)
                        isAccom = !SdlCache.IsTypeNonAccommodation(mapping.CategoryID);
                    else if (mapping.SubCategoryID > 0)
                        isAccom = !SdlCache.IsSubCategoryNonAccommodation(mapping.SubCategoryID);
                    lineItem["pIsAccom"] = isAccom;

                    lineItem["IsCharge"] = true;
                    lineItem["TaxID"] = lineItems[i].TaxID;

                    if (string.IsNullOrEmpty((string)lineItem["Code"]))
                        lineItem["Code"] = "Undefined";
                    // Only a line whose code was empty, and so is now "Undefined", with the
                    // description "Opening Balance" is relabelled "Open Bal" and flagged as an
                    // opening balance item.
                    if (lineItems[i].GLDescription == "Opening Balance" && (string)lineItem["Code"] == "Undefined")
                    {
                        lineItem["Code"] = "Open Bal";
                        lineItem["OpeningBalanceItem"] = true;
                    }
                    
                    // Revenue-centre fields are added only for lines with a POS revenue ID. A
                    // mapping for that revenue ID supplies the analysis category ID, tracking GUID
                    // and name. Without such a mapping, zero and Guid.Empty are sent, and the name
                    // comes from the POS revenue lookup list.
                    if (lineItems[i].PosRevenueID > 0)
                    {
                        PastelMapping revMapping = pMappings.Find(M => M.PosRevenueID == lineItems[i].PosRevenueID);
                        if (revMapping.PosRevenueID > 0)
                        {
                            // A non-positive internal ID is sent as 0, and an empty GUID as
                            // Guid.Empty.
                            lineItem["AnalysisCategoryId1"] = revMapping.Pastel_InternalID <= 0 ? 0 : revMapping.Pastel_InternalID;
                            lineItem["TrackingOptionID"] = SdlCache.GuidIsNullOrEmpty(revMapping.InternalGuid) ? Guid.Empty : revMapping.InternalGuid;
                            lineItem["PosRevenueID"] = revMapping.PosRevenueID <= 0 ? -1 : revMapping.PosRevenueID;
                            lineItem["RevCentre"] = revMapping.PosRevenueID <= 0 ? string.Empty : revMapping.GLAccount;
                        }
                        else
                        {
                            SdlLookupElement revCentre = revCentresToMap.Find(P => P.ID == lineItems[i].PosRevenueID);
                            lineItem["AnalysisCategoryId1"] = 0;
                            lineItem["TrackingOptionID"] = Guid.Empty;
                            lineItem["PosRevenueID"] = lineItems[i].PosRevenueID;
                            lineItem["RevCentre"] = revCentre.name;
                        }
                        lineItem["AccountingAnalysisTypeID"] = SdlCache.ActiveVenue.AccountingAnalysisTypeID;
                        lineItem["AccAnalysisTypeDescription"] = SdlCache.ActiveVenue.AccAnalysisTypeDescription;
                    }
                    // =============================

                    lines.Add(lineItem);
                }
                // With no qualifying lines nothing is posted and the method still succeeds. The
                // ID, Lines, Total and TotalTax keys are then absent from pObjClass.
                if (lines.Count <= 0)
                    return true;

                pObjClass["ID"] = id;

                pObjClass["Lines"] = lines;
                pObjClass["Total"] = total;
                pObjClass["TotalTax"] = totalTax;
                string res = "";
                // With pDoPost false, or for the system excluded on this line, the object is only
                // built. Otherwise the invoice is posted under its InvoiceID, and the parsed
                // response replaces pObjClass entirely.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Navision)
                {
                    // On failure the response text res becomes pMessage; on success it is parsed
                    // as the new invoice object.
                    if (!getWebResponse("TaxInvoice/Save", fixSageQTYBug(pObjClass), ref res, (int)pObjClass["InvoiceID"], false))
                    {
                        pMessage = res;
                        return false;
                    }
                    pObjClass = JObject.Parse(res);

                    // The ID returned by the service is linked to this export through
                    // Post_InvoiceID. That is the key passed to getSageID and getInternalGuid at
                    // the start, so a later posting of the same export looks up the same key.
                    AddLinkStruct addLinkStruct = initStruct();
                    addLinkStruct.UpdateFieldName = "Pastel_InternalID";
                    addLinkStruct.Pastel_InternalID = (int)pObjClass["ID"];
                    addLinkStruct.Post_InvoiceID = pData.ExportID;
                    if (!addLink(addLinkStruct))
                    {
                        pMessage = "Could not map object";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed JSON parse of the response, ends as false with
                // the exception's message in pMessage.
                pMessage = ex.Message;
                Utils.WriteLog(ex, Utils.LogType.SDLException);
                return false;
            }
            return true;
        }
        #endregion
    }
}
