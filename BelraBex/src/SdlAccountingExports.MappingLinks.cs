/*
 * Keeps the links between this program's records and items in an external accounting system as
 * rows of SdlPastelMappings, and writes related venue and export settings. SaveAnalysisMappings
 * turns each revenue-centre mapping into an AddLinkStruct started from initStruct's defaults.
 * addLink then uses whichever identifier is set to decide whether a matching row already exists
 * and whether older rows for the same revenue centre or tax ID must be deleted first, and it
 * inserts through doInsertPastelMappings and getInsertMappingSTR. The remove helpers delete by one
 * key and report whether anything was deleted, and addLink stops on that result. Other methods
 * update the active venue's settings, stamp an export's posting date, look up the supplier tax
 * link, build a filter that skips already linked rows and pick Sage credentials, sharing
 * SdlCache.ActiveVenue and the class's mIsPost, mRePost and credential fields.
 */
using System;
using System.Web.Services;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using SBase;
using Base;
using LANREVO;
using DatabaseHandlers.DatabaseInterface;
using System.Management;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Writes every accounting-link setting cached on SdlCache.ActiveVenue back to that venue's
        /// SdVenues row, keyed by VenueID; with no active venue it does nothing at all. Numeric IDs
        /// go through Utils.SQLSetIdStr, text codes through Utils.SQLString, and the Guid settings
        /// are written as quoted Guid.ToString() text.
        /// </summary>
        private static void saveVenueDetail()
        {
            if (SdlCache.ActiveVenue != null)
            {
                string vSQL = "";

                try
                {
                    // Columns and ActiveVenue properties pair up by name; a new setting needs one
                    // more assignment here, with the comma before each following column and the
                    // space before WHERE kept intact.
                    vSQL = "UPDATE SdVenues SET " +
                            "PastelCashSaleID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelCashSaleID) + "," +
                            "PastelCreateItemID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelCreateItemID) + "," +
                            "PastelSupplierItemID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelSupplierItemID) + "," +
                            "PastelCustomerCatCash=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelCustomerCatCash) + "," +
                            "PastelCustomerCatGuest=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelCustomerCatGuest) + "," +
                            "PastelCustomerCatCompany=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelCustomerCatCompany) + "," +
                            "PastelGuestControlID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelGuestControlID) + "," +
                            "PastelZeroTaxItemID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelZeroTaxItemID) + "," +
                            "PastelAccommodationTaxItemID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelAccommodationTaxItemID) + "," +
                            "PastelPayoutSuppAccountID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelPayoutSuppAccountID) + "," +
                            "PastelSupDiscID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelSupDiscID) + "," +
                            "PastelDeliveryID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelDeliveryID) + "," +
                            "PastelDepositID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelDepositID) + "," +
                            "PastelCatDeposit=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelCatDeposit) + "," +
                            "PastelRCDepositID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.PastelRCDepositID) + "," +
                            "PastelCashSaleGuid='" + SdlCache.ActiveVenue.PastelCashSaleGuid.ToString() + "'," +
                            "PastelCreateItemGuid='" + SdlCache.ActiveVenue.PastelCreateItemGuid.ToString() + "'," +
                            "PastelSupplierItemGuid='" + SdlCache.ActiveVenue.PastelSupplierItemGuid.ToString() + "'," +
                            "PastelDebtorControlGuid='" + SdlCache.ActiveVenue.PastelDebtorControlGuid.ToString() + "'," +
                            "PastelAccommodationTaxItemCode=" + Utils.SQLString(SdlCache.ActiveVenue.PastelAccommodationTaxItemCode) + "," +
                            "PastelSupDiscGuid='" + SdlCache.ActiveVenue.PastelSupDiscGuid.ToString() + "'," +
                            "PastelDeliveryGuid='" + SdlCache.ActiveVenue.PastelDeliveryGuid.ToString() + "'," +
                            "PastelDepositGuid='" + SdlCache.ActiveVenue.PastelDepositGuid.ToString() + "'," +
                            "AccountingAnalysisTypeID=" + Utils.SQLString(SdlCache.ActiveVenue.AccountingAnalysisTypeID) + "," +
                            "PastelPurchasesTaxItemCode=" + Utils.SQLString(SdlCache.ActiveVenue.PastelPurchasesTaxItemCode) + " " +
                            "WHERE VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();

                    using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        vDatabase.CreateCommand(vSQL);
                        vDatabase.SetCommandTimeout(0);
                        vDatabase.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and then rethrown wrapped, so unlike the link helpers
                    // further down, the caller must handle the exception.
                    Utils.WriteLog(ex, Utils.LogType.Error);
                    throw new Exception("Could not update venue info", ex);
                }
            }
        }

        /// <summary>
        /// Stamps the current local time as DateExported on the record an export came from.
        /// pExportID is read as an AccountingExportID, SalesReconID or MonthEndID depending on
        /// pAccountingType, so the same number names a different row for each type. Errors are
        /// logged and rethrown wrapped.
        /// </summary>
        public static void SavePostingDate(int pExportID, Enums.ReportAccountingType pAccountingType)
        {
            string vSQL = "";

            try
            {
                switch (pAccountingType)
                {
                    case Enums.ReportAccountingType.CloseAndPost:
                        vSQL = "UPDATE SdlAccountingExports SET DateExported=@DatePosted WHERE AccountingExportID=" + pExportID.ToString();
                        break;
                    case Enums.ReportAccountingType.DayEnd:
                        vSQL = "UPDATE SdSalesRecon SET DateExported=@DatePosted WHERE SalesReconID=" + pExportID.ToString();
                        break;
                    case Enums.ReportAccountingType.MonthEnd:
                        vSQL = "UPDATE SdlMonthEnds SET DateExported=@DatePosted WHERE MonthEndID=" + pExportID.ToString();
                        break;
                }

                using (IDatabase vSLDatabase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    vSLDatabase.CreateCommand(vSQL);
                    vSLDatabase.SetCommandTimeout(0);
                    // The date travels as a typed parameter rather than as concatenated text, so
                    // no date-to-string formatting enters the SQL.
                    vSLDatabase.AddParameter("@DatePosted", DbType.DateTime, DateTime.Now);
                    vSLDatabase.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not update export info", ex);
            }
        }

        /// <summary>
        /// Saves the revenue-centre to GL mappings: the whole list goes to
        /// GarletorGLCode.SaveRevenueCentreCodes first, then each entry becomes one link row.
        /// Returns true for a null or empty list. A failing entry sets the result to false but the
        /// loop goes on, so pMessage only says that at least one entry failed, not which.
        /// </summary>
        public static bool SaveAnalysisMappings(List<Structs.AnalysisCategory> pMappings, int pAccountingSystem, out string pMessage)
        {
            bool vSuccess = true;
            pMessage = string.Empty;

            if (!pMappings.ListIsNullOrEmpty())
            {
                GarletorGLCode.SaveRevenueCentreCodes(pMappings);

                for (int i = 0; i < pMappings.Count; i++)
                {
                    // A fresh struct per entry stops identifiers from the previous entry carrying
                    // over into the next one.
                    AddLinkStruct vLinkStruct = initStruct();

                    // A GUID identifier takes precedence over a numeric ID. Guid.Parse throws on a
                    // malformed string and nothing here catches it, so the exception reaches the
                    // caller after earlier entries have already been saved.
                    if (!string.IsNullOrEmpty(pMappings[i].InternalGUID))
                    {
                        vLinkStruct.InternalGuid = Guid.Parse(pMappings[i].InternalGUID);
                        vLinkStruct.UpdateFieldName = "InternalGuid";
                    }
                    else if (pMappings[i].ID > 0)
                    {
                        // Example: empty InternalGUID, ID 12, PosRevenueID 5 gives
                        // Pastel_InternalID 12; addLink then takes its PosRevenueID branch,
                        // returns true if a row with Pastel_InternalID 12 and PosRevenueID 5
                        // exists, and otherwise deletes any rows for centre 5 before inserting the
                        // new one.
                        vLinkStruct.Pastel_InternalID = pMappings[i].ID;
                        vLinkStruct.UpdateFieldName = "Pastel_InternalID";
                    }
                    else
                    {
                        // An entry with neither identifier means the centre is now unmapped: its
                        // existing rows are deleted and nothing is inserted. The count check comes
                        // first because the delete helper reports false when it removes nothing;
                        // its result is not used here.
                        if (Utils.CountRows("SdlPastelMappings", " WHERE PosRevenueID=" + pMappings[i].PosRevenueID.ToString()) > 0)
                        {
                            removeRevCentreLink(pMappings[i].PosRevenueID);
                        }

                        continue;
                    }

                    vLinkStruct.PosRevenueID = pMappings[i].PosRevenueID;
                    // Description is stored as GLAccount; in both paths addLink takes for these
                    // entries it is written to the row but not compared in the duplicate check.
                    vLinkStruct.GLAccount = pMappings[i].Description;

                    if (!addLink(vLinkStruct))
                    {
                        pMessage = "Could not map AnalysisCategory object";
                        vSuccess = false;
                    }
                }
            }

            return vSuccess;
        }
        
        /// <summary>
        /// Returns the Pastel_InternalID linked to the active venue's PastelSupplierTaxID. It
        /// returns 0 when no row exists, the value is NULL or not an int, or the query throws,
        /// including when ActiveVenue is null; errors are logged, not rethrown.
        /// </summary>
        public static int getSupplierTaxTypeID()
        {
            int vID = 0;

            try
            {
                string vSQL = "SELECT TOP 1 SdlPastelMappings.Pastel_InternalID " +
                                "FROM SdlPastelMappings " +
                                "WHERE SdlPastelMappings.taxID=" + SdlCache.ActiveVenue.PastelSupplierTaxID.ToString();

                object vResult;

                using (IDatabase vDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    vDB.CreateCommand(vSQL);
                    vResult = vDB.ExecuteScalar();

                    // The exact type test means a value read back as another numeric type, such as
                    // long or decimal, also yields 0.
                    if (vResult != null && vResult != DBNull.Value && vResult.GetType() == typeof(int))
                        vID = (int)vResult;
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
            }

            return vID;
        }

        /// <summary>
        /// Builds an extra WHERE condition for export queries. When posting, it keeps only rows for
        /// which no SdlPastelMappings row has pFieldName equal to pCompareField; otherwise it
        /// returns an empty string and adds no filter. pCompareField is inserted as raw SQL, so it
        /// is normally a column expression of the outer query. Example: "TaxID" with an outer
        /// column gives " AND (SELECT TOP 1 ... WHERE SdlPastelMappings.TaxID=&lt;column&gt;) IS
        /// NULL".
        /// </summary>
        private static string exludeUploaded(string pFieldName, string pCompareField)
        {
            if (!mIsPost)
                return "";

            // mRePost overrides mIsPost, so a repost includes rows that already have links.
            if (mRePost)
                return "";

            return " AND (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID " +
                        "FROM SdlPastelMappings " +
                        "WHERE SdlPastelMappings." + pFieldName + "=" + pCompareField + ") IS NULL";
        }

        /// <summary>
        /// Returns a link description with every identifier unset: -1 for numeric IDs, empty
        /// strings for text, Guid.Empty for the GUID and false for both flags. addLink and
        /// getInsertMappingSTR test against exactly these values (!= -1, &gt; 0, &gt;= 0, != ""),
        /// so any new field needs its default here too.
        /// </summary>
        private static AddLinkStruct initStruct()
        {
            AddLinkStruct vLinkStruct = new AddLinkStruct();
            vLinkStruct.IsTax = false;
            vLinkStruct.UpdateFieldName = "";
            // This starts at -1 rather than 0 because addLink and getInsertMappingSTR treat any
            // value of 0 or above as a real numeric identifier.
            vLinkStruct.Pastel_InternalID = -1;
            vLinkStruct.TaxID = -1;
            vLinkStruct.InvoiceID = -1;
            vLinkStruct.AccountID = -1;
            vLinkStruct.ContactID = -1;
            vLinkStruct.ReservationID = -1;
            vLinkStruct.TransactionID = -1;
            vLinkStruct.GLAccount = "";
            vLinkStruct.OrderNumber = "";
            vLinkStruct.Link_TransactionID = -1;
            vLinkStruct.InternalGuid = Guid.Empty;
            vLinkStruct.Post_InvoiceID = -1;
            vLinkStruct.InternalCode = "";
            vLinkStruct.CloseID = -1;
            vLinkStruct.IsDeposit = false;
            vLinkStruct.ExpenseTypeID = -1;
            vLinkStruct.LevyID = -1;
            vLinkStruct.PaymentTypeID = -1;
            vLinkStruct.ProductID = -1;
            vLinkStruct.Purchase_ProductID = -1;
            vLinkStruct.Purchase_CategoryID = -1;
            vLinkStruct.Purchase_SubCategoryID = -1;
            vLinkStruct.CategoryID = -1;
            vLinkStruct.SubCategoryID = -1;
            vLinkStruct.PosRevenueID = -1;

            return vLinkStruct;
        }

        /// <summary>
        /// Stores one link row unless an equivalent row already exists. The external identifier
        /// decides the path, in this order: Pastel_InternalID &gt;= 0, then a non-empty
        /// InternalGuid, then a non-empty InternalCode; with none of them it returns false.
        /// UpdateFieldName must name the column holding that identifier, because it is spliced into
        /// the filters and the insert. Returns true when a match exists or the insert affects a
        /// row, and false on any failure, which is logged, not thrown.
        /// </summary>
        private static bool addLink(AddLinkStruct pAddLinkStruct)
        {
            bool vSuccess = false;

            try
            {
                if (pAddLinkStruct.Pastel_InternalID >= 0)
                {
                    // In the numeric path only the first set key in this else-if order is checked,
                    // so a struct with both TaxID and InvoiceID set is matched on TaxID alone. If
                    // no key is set, no duplicate check runs and a row is inserted.
                    if (pAddLinkStruct.TaxID != -1)
                    {
                        if (Utils.CountRows("SdlPastelMappings",
                                                " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND TaxID = " + pAddLinkStruct.TaxID.ToString()) > 0)
                            return true;
                    }
                    else if (pAddLinkStruct.InvoiceID != -1)
                    {
                        if (Utils.CountRows("SdlPastelMappings",
                                                " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND InvoiceID = " + pAddLinkStruct.InvoiceID.ToString()) > 0)
                            return true;
                    }
                    else if (pAddLinkStruct.AccountID != -1)
                    {
                        if (Utils.CountRows("SdlPastelMappings",
                                                " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND AccountID = " + pAddLinkStruct.AccountID.ToString()) > 0)
                            return true;
                    }
                    else if (pAddLinkStruct.ReservationID != -1 && pAddLinkStruct.ContactID != -1)
                    {
                        // Reservation links need both IDs; with only one of them set, the chain
                        // falls through to the later branches.
                        if (Utils.CountRows("SdlPastelMappings",
                                                " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND ReservationID = " + pAddLinkStruct.ReservationID.ToString() +
                                                " AND ContactID = " + pAddLinkStruct.ContactID.ToString()) > 0)
                            return true;
                    }
                    else if (pAddLinkStruct.TransactionID != -1)
                    {
                        string vWhere = " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND TransactionID = " + pAddLinkStruct.TransactionID.ToString();

                        // CloseID narrows the match only when positive, so when the struct has
                        // none, a row for the same transaction with any CloseID counts as a
                        // duplicate.
                        if (pAddLinkStruct.CloseID > 0)
                            vWhere += " AND CloseID = " + pAddLinkStruct.CloseID.ToString();

                        if (Utils.CountRows("SdlPastelMappings", vWhere) > 0)
                            return true;
                    }
                    else if (pAddLinkStruct.PosRevenueID != -1)
                    {
                        string vWhere = " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND PosRevenueID = " + pAddLinkStruct.PosRevenueID.ToString();

                        if (Utils.CountRows("SdlPastelMappings", vWhere) > 0)
                            return true;

                        // Any other row for this revenue centre is deleted first, so a centre
                        // keeps one link: remapping centre 5 from ID 12 to ID 14 removes the ID 12
                        // row before the insert. The count check matters because
                        // removeRevCentreLink reports false when it deletes nothing, which would
                        // stop the insert.
                        if (Utils.CountRows("SdlPastelMappings", " WHERE PosRevenueID=" + pAddLinkStruct.PosRevenueID.ToString()) > 0)
                        {
                            if (!removeRevCentreLink(pAddLinkStruct.PosRevenueID))
                                return false;
                        }
                    }
                    else if (pAddLinkStruct.GLAccount != "")
                    {
                        string vWhere = " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                             " AND GLAccount = " + Utils.SQLString(pAddLinkStruct.GLAccount);

                        // Without a revenue centre, the match is limited to rows whose
                        // PosRevenueID is NULL, so a general GL link is not mistaken for a
                        // centre-specific row with the same account.
                        if (pAddLinkStruct.PosRevenueID > 0)
                            vWhere += " AND PosRevenueID=" + pAddLinkStruct.PosRevenueID.ToString();
                        else
                            vWhere += " AND PosRevenueID IS NULL";

                        // The remaining IDs narrow the match only when positive; an unset ID adds
                        // no condition, so a stored row that also carries that ID still counts as
                        // a duplicate.
                        if (pAddLinkStruct.CategoryID > 0)
                            vWhere += " AND CategoryID=" + pAddLinkStruct.CategoryID.ToString();
                        if (pAddLinkStruct.SubCategoryID > 0)
                            vWhere += " AND SubCategoryID=" + pAddLinkStruct.SubCategoryID.ToString();
                        if (pAddLinkStruct.ProductID > 0)
                            vWhere += " AND ProductID=" + pAddLinkStruct.ProductID.ToString();
                        if (pAddLinkStruct.Purchase_ProductID > 0)
                            vWhere += " AND Purchase_ProductID=" + pAddLinkStruct.Purchase_ProductID.ToString();
                        if (pAddLinkStruct.Purchase_CategoryID > 0)
                            vWhere += " AND Purchase_CategoryID=" + pAddLinkStruct.Purchase_CategoryID.ToString();
                        if (pAddLinkStruct.Purchase_SubCategoryID > 0)
                            vWhere += " AND Purchase_SubCategoryID=" + pAddLinkStruct.Purchase_SubCategoryID.ToString();
                        if (pAddLinkStruct.LevyID > 0)
                            vWhere += " AND LevyID=" + pAddLinkStruct.LevyID.ToString();
                        if (pAddLinkStruct.PaymentTypeID > 0)
                            vWhere += " AND PaymentTypeID=" + pAddLinkStruct.PaymentTypeID.ToString();
                        if (pAddLinkStruct.ExpenseTypeID > 0)
                            vWhere += " AND ExpenseTypeID=" + pAddLinkStruct.ExpenseTypeID.ToString();

                        if (Utils.CountRows("SdlPastelMappings", vWhere) > 0)
                            return true;
                    }
                    else if (pAddLinkStruct.OrderNumber != "")
                    {
                        if (Utils.CountRows("SdlPastelMappings",
                                                " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND OrderNumber = " + Utils.SQLString(pAddLinkStruct.OrderNumber)) > 0)
                            return true;
                    }
                    else if (pAddLinkStruct.Link_TransactionID != -1)
                    {
                        if (Utils.CountRows("SdlPastelMappings",
                                                " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND Link_TransactionID = " + pAddLinkStruct.Link_TransactionID.ToString()) > 0)
                            return true;
                    }
                    else if (pAddLinkStruct.Post_InvoiceID != -1)
                        if (Utils.CountRows("SdlPastelMappings",
                                                " WHERE " + pAddLinkStruct.UpdateFieldName + " = " + pAddLinkStruct.Pastel_InternalID.ToString() +
                                                " AND Post_InvoiceID = " + pAddLinkStruct.Post_InvoiceID.ToString()) > 0)
                            return true;
                }
                else if (!SdlCache.GuidIsNullOrEmpty(pAddLinkStruct.InternalGuid))
                {
                    // The GUID is quoted into the filter; the conditions that follow mirror the
                    // GLAccount branch above but never compare GLAccount.
                    string vWhere = " WHERE " + pAddLinkStruct.UpdateFieldName + " = '" + pAddLinkStruct.InternalGuid.ToString() + "'";

                    if (pAddLinkStruct.PosRevenueID > 0)
                        vWhere += " AND PosRevenueID=" + pAddLinkStruct.PosRevenueID.ToString();
                    else
                        vWhere += " AND PosRevenueID IS NULL";

                    if (pAddLinkStruct.CategoryID > 0)
                        vWhere += " AND CategoryID=" + pAddLinkStruct.CategoryID.ToString();
                    if (pAddLinkStruct.SubCategoryID > 0)
                        vWhere += " AND SubCategoryID=" + pAddLinkStruct.SubCategoryID.ToString();
                    if (pAddLinkStruct.ProductID > 0)
                        vWhere += " AND ProductID=" + pAddLinkStruct.ProductID.ToString();
                    if (pAddLinkStruct.Purchase_ProductID > 0)
                        vWhere += " AND Purchase_ProductID=" + pAddLinkStruct.Purchase_ProductID.ToString();
                    if (pAddLinkStruct.Purchase_CategoryID > 0)
                        vWhere += " AND Purchase_CategoryID=" + pAddLinkStruct.Purchase_CategoryID.ToString();
                    if (pAddLinkStruct.Purchase_SubCategoryID > 0)
                        vWhere += " AND Purchase_SubCategoryID=" + pAddLinkStruct.Purchase_SubCategoryID.ToString();
                    if (pAddLinkStruct.LevyID > 0)
                        vWhere += " AND LevyID=" + pAddLinkStruct.LevyID.ToString();
                    if (pAddLinkStruct.PaymentTypeID > 0)
                        vWhere += " AND PaymentTypeID=" + pAddLinkStruct.PaymentTypeID.ToString();
                    if (pAddLinkStruct.ExpenseTypeID > 0)
                        vWhere += " AND ExpenseTypeID=" + pAddLinkStruct.ExpenseTypeID.ToString();

                    // Because the optional IDs take part in the match, one GUID can hold separate
                    // rows for different products or categories of the same centre.
                    if (Utils.CountRows("SdlPastelMappings", vWhere) > 0)
                        return true;

                    // A revenue centre's own (analysis) mapping replaces the one stored for it, as
                    // in the numeric-ID path. Product and expense type links that only carry the
                    // revenue centre leave the centre's other rows alone.
                    if (pAddLinkStruct.PosRevenueID > 0 && pAddLinkStruct.ProductID <= 0 && pAddLinkStruct.CategoryID <= 0 &&
                        pAddLinkStruct.SubCategoryID <= 0 && pAddLinkStruct.LevyID <= 0 && pAddLinkStruct.ExpenseTypeID <= 0 &&
                        Utils.CountRows("SdlPastelMappings", " WHERE PosRevenueID=" + pAddLinkStruct.PosRevenueID.ToString()) > 0)
                    {
                        if (!removeRevCentreLink(pAddLinkStruct.PosRevenueID))
                            return false;
                    }
                }
                else if (!string.IsNullOrEmpty(pAddLinkStruct.InternalCode))
                {
                    // For tax codes, a row with the same TaxID and code means there is nothing to
                    // do; otherwise all rows for that TaxID are replaced, so each tax ID keeps a
                    // single code.
                    if (Utils.CountRows("SdlPastelMappings",
                                            " WHERE TAXID=" + pAddLinkStruct.TaxID.ToString() +
                                            " AND " + pAddLinkStruct.UpdateFieldName + " = " + Utils.SQLString(pAddLinkStruct.InternalCode)) > 0)
                        return true;

                    // As with revenue centres, the count comes first because removeTaxLink returns
                    // false when it deletes nothing, and that result aborts the insert.
                    if (Utils.CountRows("SdlPastelMappings",
                                                " WHERE TAXID=" + pAddLinkStruct.TaxID.ToString()) > 0)
                    {
                        if (!removeTaxLink(pAddLinkStruct.TaxID))
                            return false;
                    }

                }
                else 
                {
                    // With no usable identifier nothing is inserted and the caller sees a failure.
                    return false;
                }

                using (IDatabase vDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lock (vDB)
                    {
                        // Reached only after the duplicate checks found no match and any replaced
                        // rows were deleted on their own connections.
                        vSuccess = doInsertPastelMappings(pAddLinkStruct, vDB);
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                return false;
            }

            return vSuccess;
        }

        /// <summary>
        /// Runs the insert built by getInsertMappingSTR on the given handler; IsDeposit comes from
        /// the struct and every new row starts with IsAllocated false. Returns true when at least
        /// one row was affected.
        /// </summary>
        private static bool doInsertPastelMappings(AddLinkStruct pAddLinkStruct, IDatabase DB)
        {
            string vSQL = getInsertMappingSTR(pAddLinkStruct);

            DB.CreateCommand(vSQL);

            DB.AddParameter("@IsDeposit", DbType.Boolean, pAddLinkStruct.IsDeposit);
            DB.AddParameter("@IsAllocated", DbType.Boolean, false);
            DB.SetCommandTimeout(0);
            return DB.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// Same insert as the overload above, except that the command is created with the caller's
        /// transaction pTrans, so its outcome follows whatever the caller does with that
        /// transaction.
        /// </summary>
        private static bool doInsertPastelMappings(AddLinkStruct pAddLinkStruct, IDatabase DB, DbTransaction pTrans)
        {
            string vSQL = getInsertMappingSTR(pAddLinkStruct);

            DB.CreateCommand(vSQL, pTrans);

            DB.AddParameter("@IsDeposit", DbType.Boolean, pAddLinkStruct.IsDeposit);
            DB.AddParameter("@IsAllocated", DbType.Boolean, false);
            DB.SetCommandTimeout(0);
            return DB.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// Builds one SQL batch that picks the next MappingID and inserts the row. The identifier
        /// value follows the same precedence as addLink and goes into the column named by
        /// UpdateFieldName; all other keys are written through Utils.SQLSetIdStr or
        /// Utils.SQLString.
        /// </summary>
        private static string getInsertMappingSTR(AddLinkStruct pAddLinkStruct)
        {
            string vUpdateID = string.Empty;
            
            if (pAddLinkStruct.Pastel_InternalID >= 0)
            {
                vUpdateID = Utils.SQLSetIdStr(pAddLinkStruct.Pastel_InternalID);
            }
            else if (!SdlCache.GuidIsNullOrEmpty(pAddLinkStruct.InternalGuid))
            {
                vUpdateID = "'" + pAddLinkStruct.InternalGuid.ToString() + "'";
            }
            else if (!string.IsNullOrEmpty(pAddLinkStruct.InternalCode))
            {
                vUpdateID = Utils.SQLString(pAddLinkStruct.InternalCode);
            }

            // MappingID is the current maximum plus one, computed in the same batch: a highest
            // MappingID of 41 gives 42, and on an empty table ISNULL turns the missing maximum
            // into 0, giving 1. The column list and the VALUES list are positional and both hold
            // 25 entries, so a new column must go at the same position in both. With IsTax set,
            // TaxID is written as its raw number, so -1 is stored as -1; otherwise it goes through
            // Utils.SQLSetIdStr like the other IDs.
            return "DECLARE @MappingID AS INT; " +
                        "SET @MappingID = (ISNULL((SELECT MAX(MappingID) FROM SdlPastelMappings),0) + 1); " +

                        "INSERT INTO SdlPastelMappings (MappingID," + pAddLinkStruct.UpdateFieldName + "," +
                                                "TaxID," +
                                                "InvoiceID," +
                                                "AccountID," +
                                                "ContactID," +
                                                "ReservationID," +
                                                "TransactionID," +
                                                "GLAccount," +
                                                "OrderNumber," +
                                                "Link_TransactionID," +
                                                "Post_InvoiceID," +
                                                "CloseID," +
                                                "IsDeposit," +
                                                "IsAllocated," +
                                                "ProductID," +
                                                "Purchase_ProductID," +
                                                "LevyID," +
                                                "ExpenseTypeID," +
                                                "PaymentTypeID," +
                                                "PosRevenueID," +
                                                "CategoryID," +
                                                "SubCategoryID," +
                                                "Purchase_CategoryID," +
                                                "Purchase_SubCategoryID) " +
                                    "VALUES (@MappingID," + vUpdateID + "," +
                                        (pAddLinkStruct.IsTax ? pAddLinkStruct.TaxID.ToString() : Utils.SQLSetIdStr(pAddLinkStruct.TaxID)) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.InvoiceID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.AccountID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.ContactID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.ReservationID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.TransactionID) + "," +
                                        Utils.SQLString(pAddLinkStruct.GLAccount) + "," +
                                        Utils.SQLString(pAddLinkStruct.OrderNumber) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.Link_TransactionID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.Post_InvoiceID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.CloseID) + "," +
                                        "@IsDeposit," +
                                        "@IsAllocated," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.ProductID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.Purchase_ProductID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.LevyID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.ExpenseTypeID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.PaymentTypeID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.PosRevenueID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.CategoryID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.SubCategoryID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.Purchase_CategoryID) + "," +
                                        Utils.SQLSetIdStr(pAddLinkStruct.Purchase_SubCategoryID) + ");";
        }

        /// <summary>
        /// Deletes every link row for one numeric Pastel_InternalID. Like the other remove helpers,
        /// it returns true only when at least one row was deleted, and false when none matched or
        /// the delete threw, which is logged.
        /// </summary>
        private static bool removeLink(int pPastel_InternalID)
        {
            bool vSuccess = false;
            string vSQL = "";

            try
            {
                using (IDatabase vDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    vSQL = "DELETE FROM SdlPastelMappings WHERE Pastel_InternalID = " + pPastel_InternalID.ToString();

                    vDB.CreateCommand(vSQL);
                    vDB.SetCommandTimeout(0);

                    vSuccess = vDB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                return false;
            }

            return vSuccess;
        }

        /// <summary>
        /// Deletes all rows for a tax ID so addLink can store a replacement code; it returns false
        /// when nothing matched.
        /// </summary>
        private static bool removeTaxLink(int pTaxID)
        {
            bool vSuccess = false;
            string vSQL = "";

            try
            {
                using (IDatabase vDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    vSQL = "DELETE FROM SdlPastelMappings WHERE TaxID = " + pTaxID.ToString();

                    vDB.CreateCommand(vSQL);
                    vDB.SetCommandTimeout(0);

                    vSuccess = vDB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                return false;
            }

            return vSuccess;
        }

        /// <summary>
        /// Deletes all rows for a revenue centre, whatever their identifier, product or category.
        /// It serves both to replace a centre's mapping in addLink and to clear it in
        /// SaveAnalysisMappings.
        /// </summary>
        private static bool removeRevCentreLink(int pPosRevenueID)
        {
            bool vSuccess = false;
            string vSQL = "";

            try
            {
                using (IDatabase vDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    vSQL = "DELETE FROM SdlPastelMappings WHERE PosRevenueID = " + pPosRevenueID.ToString();

                    vDB.CreateCommand(vSQL);
                    vDB.SetCommandTimeout(0);

                    vSuccess = vDB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                return false;
            }

            return vSuccess;
        }

        /// <summary>
        /// Returns empty strings for any accounting system other than SageOneAccounting. For that
        /// system the class fields mSageLiveUserName and mSagePassword apply, unless the active
        /// venue has its own SageUserName; in that case the venue's password is used with it, even
        /// when that password is empty.
        /// </summary>
        private static void getCredentials(out string pUserName, out string pPassword)
        {
            pUserName = "";
            pPassword = "";

            if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SageOneAccounting)
            {
                pUserName = mSageLiveUserName;
                pPassword = mSagePassword;

                if (!string.IsNullOrEmpty(SdlCache.ActiveVenue.SageUserName))
                {
                    pUserName = SdlCache.ActiveVenue.SageUserName;
                    pPassword = SdlCache.ActiveVenue.SagePassword;
                }
            }
        }
    }
}
