/*
 * Gathers everything one accounting export needs into two outputs: a typed AccountingExportStruct
 * of ledger transactions and supplier invoice summaries, and a JObject holding the raw report rows
 * per section. GetAccountingExportData runs a fixed sequence of report methods on the same class,
 * each filling a fresh list of JObjects for the export ID. Most sections copy those rows into a
 * named array of pAccountingData and also map them field by field into AccountingTransStruct
 * entries, with a default for each missing key. Retained credits feed only the transactions, while
 * suppliers, taxes and debtors feed only the JSON. Supplier invoices are summed per invoice and
 * matched to goods-received details loaded in one batch by order number.
 */
namespace BelraBex
{
  #region Using Directives

  using System;
  using System.Collections.Generic;

  using Newtonsoft.Json.Linq;

  using SBase;

  using static BelraBex.Enums;

  using Utils = SBase.Utils;


  #endregion

  public partial class SdlAccountingExports
  {
    /// <summary>
    /// Returns the typed export and, through pAccountingData, the JSON payload; pBalances is stored
    /// unchanged. Sections run in a fixed order and all append to the same Transactions list, so
    /// transactions come in this order: tax invoices, retained credits, payments, payment
    /// allocations, expense allocations, credit notes.
    /// </summary>
    public static Structs.AccountingExportStruct GetAccountingExportData(int pExportID, Structs.AccountingExportBalances pBalances, out JObject pAccountingData)
    {
      Structs.AccountingExportStruct lExportData = new Structs.AccountingExportStruct();

      // Assigned before the try so the out parameter holds an object even when the first report
      // call throws.
      pAccountingData = new JObject();

      // One catch covers every section. An exception in any section skips all later ones, so
      // pAccountingData lacks their keys and Transactions holds only the rows added before the
      // failure.
      try
      {
        string lErrorNumber;

        List<JObject> lJsonObject = new List<JObject>();

        lExportData.Transactions = new List<Structs.AccountingTransStruct>();
        lExportData.Balances = pBalances;


        #region Tax Invoices

        // Fills lJsonObject with one object per invoice, each read below for header fields and a
        // Lines array; the export ID is passed for both ID arguments.
        TaxInvoices(false, ref lJsonObject, true, pExportID, pExportID, out lErrorNumber, -1);

        // The raw invoice objects go into the payload under TaxInvoices before any mapping, so the
        // JSON mirrors the report rows rather than the flattened transactions.
        JArray lJArray = new JArray();
        foreach (JObject lRObject in lJsonObject)
        {
          lJArray.Add(lRObject);
        }

        pAccountingData["TaxInvoices"] = lJArray;

        foreach (JObject lRObject in lJsonObject)
        {
          // One transaction per invoice line: header values (InvoiceID, DueDate, Debtor) are
          // repeated on every line, so an invoice with three lines yields three transactions
          // sharing one InvoiceID. Every invoice object is expected to carry Lines; without it the
          // enumeration throws and the outer catch ends the export.
          foreach (var lLines in lRObject["Lines"])
          {
            Structs.AccountingTransStruct lTrans = new Structs.AccountingTransStruct();
            // Each field falls back when its key is absent: -1 for IDs, DateTime.MinValue for
            // dates, 0 for amounts and rates, and an empty string for text. A key that is present
            // but not convertible throws instead.
            lTrans.InvoiceID = lRObject["InvoiceID"] != null ? Convert.ToInt32(lRObject["InvoiceID"]) : -1;
            // The invoice's DueDate, not an issue date, becomes InvoiceDate for tax invoice lines.
            lTrans.InvoiceDate = lRObject["DueDate"] != null ? Convert.ToDateTime(lRObject["DueDate"]) : DateTime.MinValue;
            lTrans.CreatedDate = lLines["Created"] != null ? Convert.ToDateTime(lLines["Created"]) : DateTime.MinValue;
            lTrans.BankDate = lLines["BankDate"] != null ? Convert.ToDateTime(lLines["BankDate"]) : DateTime.MinValue;
            lTrans.EffectiveDate = lLines["Effective"] != null ? Convert.ToDateTime(lLines["Effective"]) : DateTime.MinValue;
            // The debtor name becomes the description here, whereas payments put it in
            // CompanyName.
            lTrans.Description = lRObject["Debtor"] != null ? lRObject["Debtor"].ToString() : string.Empty;
            lTrans.GLCode = lLines["Code"] != null ? lLines["Code"].ToString() : string.Empty;
            lTrans.GLDescription = lLines["Description"] != null ? lLines["Description"].ToString() : string.Empty;
            lTrans.TaxAmount = lLines["Tax"] != null ? Convert.ToDecimal(lLines["Tax"]) : 0;
            lTrans.TaxPercentage = lLines["TaxPercentageNonDivided"] != null ? Convert.ToDouble(lLines["TaxPercentageNonDivided"]) : 0;
            lTrans.Amount = lLines["Total"] != null ? Convert.ToDecimal(lLines["Total"]) : 0;
            lTrans.ExpenseTypeID = lLines["ExpenseTypeID"] != null ? Convert.ToInt32(lLines["ExpenseTypeID"]) : -1;
            lTrans.PaymentTypeID = lLines["PaymentTypeID"] != null ? Convert.ToInt32(lLines["PaymentTypeID"]) : -1;
            lTrans.TransactionID = lLines["TransactionID"] != null ? Convert.ToInt32(lLines["TransactionID"]) : -1;
            lTrans.LevyID = lLines["LevyID"] != null ? Convert.ToInt32(lLines["LevyID"]) : -1;
            lTrans.TaxID = lLines["TaxID"] != null ? Convert.ToInt32(lLines["TaxID"]) : -1;
            lTrans.ProductID = lLines["ProductID"] != null ? Convert.ToInt32(lLines["ProductID"]) : -1;
            lTrans.CategoryID = lLines["CategoryID"] != null ? Convert.ToInt32(lLines["CategoryID"]) : -1;
            lTrans.SubCategoryID = lLines["SubCategoryID"] != null ? Convert.ToInt32(lLines["SubCategoryID"]) : -1;
            lTrans.PosRevenueID = lLines["PosRevenueID"] != null ? Convert.ToInt32(lLines["PosRevenueID"]) : -1;
            // Tax invoice lines are the only transactions flagged ExcludeFromOthers
            // unconditionally, and their amounts are not marked for negative adjustment.
            lTrans.AdjustNegativeAmount = false;
            lTrans.ExcludeFromOthers = true;
            lExportData.Transactions.Add(lTrans);
          }
        }
        #endregion

        #region Retained Credits

        // A fresh list per section is needed because the same variable is passed by ref to each
        // report method and then read in full.
        lJsonObject = new List<JObject>();

        // Retained credits are mapped into transactions only; no RetainedCredits array is written
        // to pAccountingData.
        RetainedCredits(false, ref lJsonObject, pExportID, pExportID, out lErrorNumber, -1);
        
        foreach (var lRObject in lJsonObject)
        {
          Structs.AccountingTransStruct lTrans = new Structs.AccountingTransStruct();
          lTrans.InvoiceID = lRObject["InvoiceID"] != null ? Convert.ToInt32(lRObject["InvoiceID"]) : -1;
          lTrans.InvoiceDate = lRObject["DueDate"] != null ? Convert.ToDateTime(lRObject["DueDate"]) : DateTime.MinValue;
          lTrans.EffectiveDate = lRObject["DateEffective"] != null ? Convert.ToDateTime(lRObject["DateEffective"]) : DateTime.MinValue;
          lTrans.CreatedDate = lRObject["DateCreated"] != null ? Convert.ToDateTime(lRObject["DateCreated"]) : DateTime.MinValue;
          lTrans.Description = lRObject["Debtor"] != null ? lRObject["Debtor"].ToString() : string.Empty;
          lTrans.GLCode = lRObject["GLCode"] != null ? lRObject["GLCode"].ToString() : string.Empty;
          lTrans.GLDescription = lRObject["GLDesc"] != null ? lRObject["GLDesc"].ToString() : string.Empty;
          // ReportTax and ReportTotal, rather than Tax and Total, supply the amounts for retained
          // credits.
          lTrans.TaxAmount = lRObject["ReportTax"] != null ? Convert.ToDecimal(lRObject["ReportTax"]) : 0;
          lTrans.TaxPercentage = lRObject["TaxPercentageNonDivided"] != null ? Convert.ToDouble(lRObject["TaxPercentageNonDivided"]) : 0;
          lTrans.Amount = lRObject["ReportTotal"] != null ? Convert.ToDecimal(lRObject["ReportTotal"]) : 0;
          lTrans.ExpenseTypeID = lRObject["ExpenseTypeID"] != null ? Convert.ToInt32(lRObject["ExpenseTypeID"]) : -1;
          // A row counts as a refund only when the expense type is positive, is neither
          // RetainedCredit nor CreditNoteSales, and SdlCache.IsRefund agrees. Because of the &&
          // chain the cache is consulted only after the first three tests pass, so a -1 from a
          // missing key is never looked up.
          lTrans.IsReFund = lTrans.ExpenseTypeID > 0 && lTrans.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.RetainedCredit && lTrans.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.CreditNoteSales && SdlCache.IsRefund(lTrans.ExpenseTypeID);
          lTrans.TransactionID = lRObject["TransactionID"] != null ? Convert.ToInt32(lRObject["TransactionID"]) : -1;
          lTrans.PosRevenueID = lRObject["PosRevenueID"] != null ? Convert.ToInt32(lRObject["PosRevenueID"]) : -1;
          lTrans.AdjustNegativeAmount = false;
          lTrans.ExcludeFromOthers = false;
          lExportData.Transactions.Add(lTrans);
        }
        #endregion

        #region Payments

        // Payments rows get the same treatment as tax invoices for the JSON, but each row is flat,
        // with no Lines array.
        lJsonObject = new List<JObject>();

        Payments(false, ref lJsonObject, pExportID, pExportID, out lErrorNumber, -1);

        lJArray = new JArray();
        foreach (JObject lRObject in lJsonObject)
        {
          lJArray.Add(lRObject);
        }

        pAccountingData["Payments"] = lJArray;

        foreach (var lRObject in lJsonObject)
        {
          // Rows split on type. A positive PaymentTypeID makes a payment transaction, otherwise a
          // positive ExpenseTypeID makes an expense transaction, and a row with neither stays in
          // the Payments JSON but adds no transaction. A missing key counts as 0 here, since
          // Convert.ToInt32 of a null object returns 0.
          if (Convert.ToInt32(lRObject["PaymentTypeID"]) > 0)
          {
            Structs.AccountingTransStruct lTrans = new Structs.AccountingTransStruct();
            lTrans.InvoiceID = lRObject["InvoiceID"] != null ? Convert.ToInt32(lRObject["InvoiceID"]) : -1;
            try
            {
              // IssueDateString is read as slash-separated parts: the first is the day, the second
              // the month and the third the year, and any parts after the third are ignored. A
              // two-digit year such as 99 is taken literally as year 99.
              if (lRObject["IssueDateString"] != null)
              {
                string[] lIssueDatestr = lRObject["IssueDateString"].ToString().Split('/');
                if (lIssueDatestr != null && lIssueDatestr.Length > 2)
                {
                  int lYear = !string.IsNullOrEmpty(lIssueDatestr[2]) ? Convert.ToInt32(lIssueDatestr[2]) : 0;
                  int lMonth = !string.IsNullOrEmpty(lIssueDatestr[1]) ? Convert.ToInt32(lIssueDatestr[1]) : 0;
                  int lDay = !string.IsNullOrEmpty(lIssueDatestr[0]) ? Convert.ToInt32(lIssueDatestr[0]) : 0;
                  // An empty part gives 0 and falls to DateTime.MinValue, as does a string with
                  // fewer than three parts.
                  if (lYear > 0 && lMonth > 0 && lDay > 0)
                  {
                    lTrans.InvoiceDate = new DateTime(lYear, lMonth, lDay);
                  }
                  else
                  {
                    lTrans.InvoiceDate = DateTime.MinValue;
                  }
                }
                else
                {
                  lTrans.InvoiceDate = DateTime.MinValue;
                }
              }
              else
              {
                lTrans.InvoiceDate = DateTime.MinValue;
              }
            }
            catch (Exception ex)
            {
              // Non-numeric parts or an impossible day or month throw. The error is logged, only
              // InvoiceDate falls back to MinValue, and the row is still exported.
              lTrans.InvoiceDate = DateTime.MinValue;
              Utils.WriteLog(ex, Utils.LogType.Error);
            }

            lTrans.EffectiveDate = lRObject["DateEffective"] != null ? Convert.ToDateTime(lRObject["DateEffective"]) : DateTime.MinValue;
            // For payments the row's Date becomes BankDate, the debtor goes to CompanyName and
            // Reference becomes the description.
            lTrans.BankDate = lRObject["Date"] != null ? Convert.ToDateTime(lRObject["Date"]) : DateTime.MinValue;
            lTrans.CreatedDate = lRObject["DateCreated"] != null ? Convert.ToDateTime(lRObject["DateCreated"]) : DateTime.MinValue;
            lTrans.CompanyName = lRObject["Debtor"] != null ? lRObject["Debtor"].ToString() : string.Empty;
            lTrans.Description = lRObject["Reference"] != null ? lRObject["Reference"].ToString() : string.Empty;
            lTrans.GLCode = lRObject["GLCode"] != null ? lRObject["GLCode"].ToString() : string.Empty;
            lTrans.GLDescription = lRObject["GLDesc"] != null ? lRObject["GLDesc"].ToString() : string.Empty;
            lTrans.TaxAmount = lRObject["Tax"] != null ? Convert.ToDecimal(lRObject["Tax"]) : 0;
            lTrans.Amount = lRObject["Total"] != null ? Convert.ToDecimal(lRObject["Total"]) : 0;
            lTrans.PaymentTypeID = lRObject["PaymentTypeID"] != null ? Convert.ToInt32(lRObject["PaymentTypeID"]) : -1;
            // ResID becomes ReservationID; only payment and payment allocation rows set it.
            lTrans.ReservationID = lRObject["ResID"] != null ? Convert.ToInt32(lRObject["ResID"]) : -1;
            lTrans.TransactionID = lRObject["TransactionID"] != null ? Convert.ToInt32(lRObject["TransactionID"]) : -1;
            lTrans.TaxID = lRObject["TaxID"] != null ? Convert.ToInt32(lRObject["TaxID"]) : -1;
            // Payment amounts are flagged for negative adjustment, unlike tax invoice, retained
            // credit and expense allocation amounts.
            lTrans.AdjustNegativeAmount = true;
            lExportData.Transactions.Add(lTrans);
          }
          else if (Convert.ToInt32(lRObject["ExpenseTypeID"]) > 0)
          {
            Structs.AccountingTransStruct lTrans = new Structs.AccountingTransStruct();
            lTrans.InvoiceID = lRObject["InvoiceID"] != null ? Convert.ToInt32(lRObject["InvoiceID"]) : -1;
            try
            {
              if (lRObject["IssueDateString"] != null)
              {
                // The same day/month/year parse as the payment branch, with the same fallbacks to
                // MinValue.
                string[] lIssueDatestr = lRObject["IssueDateString"].ToString().Split('/');
                if (lIssueDatestr != null && lIssueDatestr.Length > 2)
                {
                  int lYear = !string.IsNullOrEmpty(lIssueDatestr[2]) ? Convert.ToInt32(lIssueDatestr[2]) : 0;
                  int lMonth = !string.IsNullOrEmpty(lIssueDatestr[1]) ? Convert.ToInt32(lIssueDatestr[1]) : 0;
                  int lDay = !string.IsNullOrEmpty(lIssueDatestr[0]) ? Convert.ToInt32(lIssueDatestr[0]) : 0;
                  if (lYear > 0 && lMonth > 0 && lDay > 0)
                  {
                    lTrans.InvoiceDate = new DateTime(lYear, lMonth, lDay);
                  }
                  else
                  {
                    lTrans.InvoiceDate = DateTime.MinValue;
                  }
                }
                else
                {
                  lTrans.InvoiceDate = DateTime.MinValue;
                }
              }
              else
              {
                lTrans.InvoiceDate = DateTime.MinValue;
              }
            }
            catch (Exception ex)
            {
              lTrans.InvoiceDate = DateTime.MinValue;
              Utils.WriteLog(ex, Utils.LogType.Error);
            }
            lTrans.EffectiveDate = lRObject["DateEffective"] != null ? Convert.ToDateTime(lRObject["DateEffective"]) : DateTime.MinValue;
            lTrans.CreatedDate = lRObject["DateCreated"] != null ? Convert.ToDateTime(lRObject["DateCreated"]) : DateTime.MinValue;
            // Expense rows put the debtor in Description and do not assign BankDate, CompanyName,
            // ReservationID or PaymentTypeID.
            lTrans.Description = lRObject["Debtor"] != null ? lRObject["Debtor"].ToString() : string.Empty;
            lTrans.GLCode = lRObject["GLCode"] != null ? lRObject["GLCode"].ToString() : string.Empty;
            lTrans.GLDescription = lRObject["GLDesc"] != null ? lRObject["GLDesc"].ToString() : string.Empty;
            lTrans.TaxAmount = lRObject["Tax"] != null ? Convert.ToDecimal(lRObject["Tax"]) : 0;
            lTrans.Amount = lRObject["Total"] != null ? Convert.ToDecimal(lRObject["Total"]) : 0;
            lTrans.ExpenseTypeID = lRObject["ExpenseTypeID"] != null ? Convert.ToInt32(lRObject["ExpenseTypeID"]) : -1;
            lTrans.IsReFund = lTrans.ExpenseTypeID > 0 && lTrans.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.RetainedCredit && lTrans.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.CreditNoteSales && SdlCache.IsRefund(lTrans.ExpenseTypeID);
            lTrans.TransactionID = lRObject["TransactionID"] != null ? Convert.ToInt32(lRObject["TransactionID"]) : -1;
            lTrans.AdjustNegativeAmount = true;
            lTrans.TaxID = lRObject["TaxID"] != null ? Convert.ToInt32(lRObject["TaxID"]) : -1;
            // ExcludeFromOthers mirrors IsReFund, so it can be true here only when the SdlCache
            // refund check passed.
            lTrans.ExcludeFromOthers = lTrans.IsReFund;
            lExportData.Transactions.Add(lTrans);
          }
        }


        #endregion

        #region Payment Allocations

        lJsonObject = new List<JObject>();

        // When the active venue sets PastelExcludePayments, the report is skipped. The list stays
        // empty, so PaymentAllocations is still written to the JSON as an empty array and no
        // allocation transactions are added.
        if (!SdlCache.ActiveVenue.PastelExcludePayments)
        {
          PaymentAllocations(false, ref lJsonObject, pExportID, pExportID, out lErrorNumber, -1);
        }

        lJArray = new JArray();
        foreach (JObject lRObject in lJsonObject)
        {
          lJArray.Add(lRObject);
        }

        pAccountingData["PaymentAllocations"] = lJArray;

        foreach (var lRObject in lJsonObject)
        {
          // Only allocations with a positive PaymentTypeID become transactions; the others appear
          // in the JSON only.
          if (Convert.ToInt32(lRObject["PaymentTypeID"]) > 0)
          {
            Structs.AccountingTransStruct lTrans = new Structs.AccountingTransStruct();
            lTrans.InvoiceID = lRObject["InvoiceID"] != null ? Convert.ToInt32(lRObject["InvoiceID"]) : -1;
            lTrans.EffectiveDate = lRObject["DateEffective"] != null ? Convert.ToDateTime(lRObject["DateEffective"]) : DateTime.MinValue;
            lTrans.BankDate = lRObject["Date"] != null ? Convert.ToDateTime(lRObject["Date"]) : DateTime.MinValue;
            lTrans.CreatedDate = lRObject["DateCreated"] != null ? Convert.ToDateTime(lRObject["DateCreated"]) : DateTime.MinValue;
            lTrans.CompanyName = lRObject["Debtor"] != null ? lRObject["Debtor"].ToString() : string.Empty;
            // Allocations take their description from Comments, and no InvoiceDate is set for
            // them.
            lTrans.Description = lRObject["Comments"] != null ? lRObject["Comments"].ToString() : string.Empty;
            lTrans.GLCode = lRObject["GLCode"] != null ? lRObject["GLCode"].ToString() : string.Empty;
            lTrans.GLDescription = lRObject["GLDesc"] != null ? lRObject["GLDesc"].ToString() : string.Empty;
            lTrans.TaxAmount = lRObject["Tax"] != null ? Convert.ToDecimal(lRObject["Tax"]) : 0;
            lTrans.Amount = lRObject["Total"] != null ? Convert.ToDecimal(lRObject["Total"]) : 0;
            lTrans.PaymentTypeID = lRObject["PaymentTypeID"] != null ? Convert.ToInt32(lRObject["PaymentTypeID"]) : -1;
            lTrans.ReservationID = lRObject["ResID"] != null ? Convert.ToInt32(lRObject["ResID"]) : -1;
            lTrans.TransactionID = lRObject["TransactionID"] != null ? Convert.ToInt32(lRObject["TransactionID"]) : -1;
            lTrans.TaxID = lRObject["TaxID"] != null ? Convert.ToInt32(lRObject["TaxID"]) : -1;
            lTrans.AdjustNegativeAmount = true;
            lExportData.Transactions.Add(lTrans);
          }
        }
        #endregion

        #region Expense Allocations

        lJsonObject = new List<JObject>();

        // Every expense allocation row becomes a transaction, with no type filter.
        ExpenseAllocations(false, ref lJsonObject, pExportID, pExportID, out lErrorNumber, -1);

        lJArray = new JArray();
        foreach (JObject lRObject in lJsonObject)
        {
          lJArray.Add(lRObject);
        }

        pAccountingData["ExpenseAllocations"] = lJArray;
        
        foreach (var lRObject in lJsonObject)
        {
          Structs.AccountingTransStruct lTrans = new Structs.AccountingTransStruct();
          lTrans.EffectiveDate = lRObject["DateEffective"] != null ? Convert.ToDateTime(lRObject["DateEffective"]) : DateTime.MinValue;
          lTrans.InvoiceID = lRObject["InvoiceID"] != null ? Convert.ToInt32(lRObject["InvoiceID"]) : -1;
          // The row's Date serves as both InvoiceDate and CreatedDate.
          lTrans.InvoiceDate = lRObject["Date"] != null ? Convert.ToDateTime(lRObject["Date"]) : DateTime.MinValue;
          lTrans.Description = lRObject["Debtor"] != null ? lRObject["Debtor"].ToString() : string.Empty;
          lTrans.GLCode = lRObject["GLCode"] != null ? lRObject["GLCode"].ToString() : string.Empty;
          lTrans.GLDescription = lRObject["GLDesc"] != null ? lRObject["GLDesc"].ToString() : string.Empty;
          lTrans.TaxAmount = lRObject["Tax"] != null ? Convert.ToDecimal(lRObject["Tax"]) : 0;
          lTrans.TaxPercentage = lRObject["TaxPercentageNonDivided"] != null ? Convert.ToDouble(lRObject["TaxPercentageNonDivided"]) : 0;
          lTrans.Amount = lRObject["Total"] != null ? Convert.ToDecimal(lRObject["Total"]) : 0;
          lTrans.CreatedDate = lRObject["Date"] != null ? Convert.ToDateTime(lRObject["Date"]) : DateTime.MinValue;
          lTrans.ExpenseTypeID = lRObject["ExpenseTypeID"] != null ? Convert.ToInt32(lRObject["ExpenseTypeID"]) : -1;
          lTrans.IsReFund = lTrans.ExpenseTypeID > 0 && lTrans.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.RetainedCredit && lTrans.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.CreditNoteSales && SdlCache.IsRefund(lTrans.ExpenseTypeID);
          lTrans.TransactionID = lRObject["TransactionID"] != null ? Convert.ToInt32(lRObject["TransactionID"]) : -1;
          lTrans.TaxID = lRObject["TaxID"] != null ? Convert.ToInt32(lRObject["TaxID"]) : -1;
          // Expense allocations are not adjusted for negatives and are not excluded from others,
          // even when IsReFund is true.
          lTrans.AdjustNegativeAmount = false;
          lTrans.ExcludeFromOthers = false;
          lExportData.Transactions.Add(lTrans);
        }
        #endregion

        #region Credit Notes

        lJsonObject = new List<JObject>();
        List<JObject> lVoucherLines = new List<JObject>();

        // Fills lJsonObject with one object per credit note, each holding a Lines array that is
        // mapped much like tax invoice lines.
        CreditNotes(false, ref lJsonObject, ref lVoucherLines, true, pExportID, pExportID, out lErrorNumber, -1);

        lJArray = new JArray();
        foreach (JObject lRObject in lJsonObject)
        {
          lJArray.Add(lRObject);
        }

        pAccountingData["CreditNotes"] = lJArray;

        foreach (JObject lRObject in lJsonObject)
        {
          foreach (var lLines in lRObject["Lines"])
          {
            Structs.AccountingTransStruct lTrans = new Structs.AccountingTransStruct();
            lTrans.InvoiceID = lRObject["InvoiceID"] != null ? Convert.ToInt32(lRObject["InvoiceID"]) : -1;
            lTrans.InvoiceDate = lRObject["DueDate"] != null ? Convert.ToDateTime(lRObject["DueDate"]) : DateTime.MinValue;
            lTrans.EffectiveDate = lLines["Effective"] != null ? Convert.ToDateTime(lLines["Effective"]) : DateTime.MinValue;
            lTrans.Description = lRObject["Debtor"] != null ? lRObject["Debtor"].ToString() : string.Empty;
            // The " (Credit Note)" suffix is added only when the line has a code or description,
            // so code 4000 becomes "4000 (Credit Note)", while a missing one stays empty with no
            // suffix.
            lTrans.GLCode = lLines["Code"] != null ? lLines["Code"].ToString() + " (Credit Note)" : string.Empty;
            lTrans.GLDescription = lLines["Description"] != null ? lLines["Description"].ToString() + " (Credit Note)" : string.Empty;
            lTrans.TaxAmount = lLines["Tax"] != null ? Convert.ToDecimal(lLines["Tax"]) : 0;
            lTrans.TaxPercentage = lLines["TaxPercentageNonDivided"] != null ? Convert.ToDouble(lLines["TaxPercentageNonDivided"]) : 0;
            lTrans.Amount = lLines["Total"] != null ? Convert.ToDecimal(lLines["Total"]) : 0;
            lTrans.CreatedDate = lLines["Created"] != null ? Convert.ToDateTime(lLines["Created"]) : DateTime.MinValue;
            // A missing, zero or negative line ExpenseTypeID falls back to 24, which then goes
            // through the same refund test as the other sections.
            lTrans.ExpenseTypeID = lLines["ExpenseTypeID"] != null && Convert.ToInt32(lLines["ExpenseTypeID"]) > 0 ? Convert.ToInt32(lLines["ExpenseTypeID"]) : 24;
            lTrans.IsReFund = lTrans.ExpenseTypeID > 0 && lTrans.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.RetainedCredit && lTrans.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.CreditNoteSales && SdlCache.IsRefund(lTrans.ExpenseTypeID);
            // TransactionID comes from the note header, so every line of one credit note shares
            // it; tax invoice lines take theirs per line.
            lTrans.TransactionID = lRObject["TransactionID"] != null ? Convert.ToInt32(lRObject["TransactionID"]) : -1;
            lTrans.LevyID = lLines["LevyID"] != null ? Convert.ToInt32(lLines["LevyID"]) : -1;
            lTrans.TaxID = lLines["TaxID"] != null ? Convert.ToInt32(lLines["TaxID"]) : -1;
            lTrans.PosRevenueID = lLines["PosRevenueID"] != null ? Convert.ToInt32(lLines["PosRevenueID"]) : -1;
            lTrans.AdjustNegativeAmount = true;
            lTrans.ExcludeFromOthers = false;
            lExportData.Transactions.Add(lTrans);
          }
        }
        #endregion

        #region Supplier Invoices

        lJsonObject = new List<JObject>();

        SupplierInvoices(false, ref lJsonObject, pExportID, pExportID, out lErrorNumber, -1);

        lJArray = new JArray();
        foreach (JObject lRObject in lJsonObject)
        {
          lJArray.Add(lRObject);
        }

        pAccountingData["SupplierInvoices"] = lJArray;


        // Supplier invoices do not become transactions. Each one is reduced to a single
        // AccountingGRVInvoices summary, and its order number is collected for one shared details
        // lookup.
        List<Structs.AccountingGRVInvoices> lAccountingGRVInvoices = new List<Structs.AccountingGRVInvoices>();
        List<string> lOrderNumberList = new List<string>();

        foreach (JObject lRObject in lJsonObject)
        {
          decimal lTotalAmount = 0;
          decimal lTotalAmountExe = 0;
          decimal lTotalTaxAmount = 0;

          foreach (var lLines in lRObject["Lines"])
          {
            // Line totals and taxes are summed per invoice. A missing key adds 0, since
            // Convert.ToDecimal of a null object returns 0.
            lTotalAmount += Convert.ToDecimal(lLines["Total"]);
            lTotalAmountExe += Convert.ToDecimal(lLines["Exclusive"]);
            lTotalTaxAmount += Convert.ToDecimal(lLines["Tax"]);
          }

          Structs.AccountingGRVInvoices lAccGRVInv = new Structs.AccountingGRVInvoices();
          lAccGRVInv.Discount = lRObject["Discount"] != null ? Convert.ToDecimal(lRObject["Discount"]) : 0;
          lAccGRVInv.DeliveryFee = lRObject["DeliveryFee"] != null ? Convert.ToDecimal(lRObject["DeliveryFee"]) : 0;
          lAccGRVInv.DiscountIncTax = lRObject["DiscountIncTax"] != null ? Convert.ToBoolean(lRObject["DiscountIncTax"]) : false;
          lAccGRVInv.DeliveryFeeTax = lRObject["DeliveryFeeTax"] != null ? Convert.ToDecimal(lRObject["DeliveryFeeTax"]) : 0;
          lAccGRVInv.Amount = lTotalAmount;
          lAccGRVInv.TaxAmount = lTotalTaxAmount;
          // The tax rate is derived back from the inclusive total and the tax: Total 115 and Tax
          // 15 give 115/15 − 1 = 6.667, and 100/6.667 = 15 percent, which is tax over the amount
          // excluding tax. With zero tax the rate is 0.
          lAccGRVInv.TaxPerc = lTotalTaxAmount != 0 ? (100 / ((lTotalAmount / lTotalTaxAmount) - 1)) : 0;
          // Reference holds the row's OrderNumber and is the key matched against goods-received
          // details, while the OrderNumber field receives the row's InvoiceNumber.
          lAccGRVInv.Reference = lRObject["OrderNumber"] != null ? lRObject["OrderNumber"].ToString() : string.Empty;
          lAccGRVInv.SupplierName = lRObject["SupplierName"] != null ? lRObject["SupplierName"].ToString() : string.Empty;
          lAccGRVInv.InvoiceDate = lRObject["Date"] != null ? Convert.ToDateTime(lRObject["Date"]) : DateTime.MinValue;
          lAccGRVInv.OrderNumber = lRObject["InvoiceNumber"] != null ? lRObject["InvoiceNumber"].ToString() : string.Empty;
          lAccGRVInv.AccID = lRObject["AccID"] != null ? Convert.ToInt32(lRObject["AccID"]) : -1;
          lAccGRVInv.SupplierID = lRObject["SupplierId"] != null ? Convert.ToInt32(lRObject["SupplierId"]) : -1;

          lOrderNumberList.Add(lAccGRVInv.Reference);
          lAccountingGRVInvoices.Add(lAccGRVInv);
        }

        // GRVInvoices is always a list. It stays empty, and the details load is skipped, when
        // there are no supplier invoices.
        lExportData.GRVInvoices = new List<Structs.AccountingGRVInvoices>(); 
        if(lAccountingGRVInvoices != null && lAccountingGRVInvoices.Count > 0)
        {
          // All order numbers go into one call, and the result is matched back to each invoice by
          // comparing each detail's OrderNumber with the invoice Reference.
          List<Structs.DetailsStruct> lDetailsStructList = GoodsReceived.GoodsReceivedDetails.LoadGoodsReceivedDetails(lOrderNumberList);
          for(int i = 0; i < lAccountingGRVInvoices.Count; i++)
          {
            Structs.AccountingGRVInvoices lTempAccGRVStructs = lAccountingGRVInvoices[i];
            lTempAccGRVStructs.Details = new List<Structs.DetailsStruct>();
            if (lDetailsStructList != null && lDetailsStructList.Count > 0)
            {
              for (int j = 0; j < lDetailsStructList.Count; j++)
              {
                // A detail is attached to every invoice whose Reference equals its OrderNumber, so
                // invoices sharing an order number each receive the same details. An invoice with
                // no match keeps an empty Details list.
                if (lDetailsStructList[j].OrderNumber == lAccountingGRVInvoices[i].Reference)
                {
                  Structs.DetailsStruct lTempDetailsStructsItem = lDetailsStructList[j];
                  // Each matched detail is flagged from SdlCache by its ProductID before being
                  // attached.
                  lTempDetailsStructsItem.IsGeneralExpense = SdlCache.IsGeneralExpense(lTempDetailsStructsItem.ProductID);
                  lTempAccGRVStructs.Details.Add(lTempDetailsStructsItem);
                }
              }
            }
            // The instance whose Details was just built is the one added, so GRVInvoices follows
            // the order of the supplier invoice report.
            lExportData.GRVInvoices.Add(lTempAccGRVStructs);
          }
        }
        #endregion   
        
        #region Suppliers

        lJsonObject = new List<JObject>();

        // Suppliers receives ReportAccountingType.CloseAndPost as its last argument, where the
        // other reports receive -1, and its rows go only to the JSON.
        Suppliers(false, ref lJsonObject, pExportID, pExportID, out lErrorNumber, ReportAccountingType.CloseAndPost);
        
        lJArray = new JArray();
        foreach (JObject lRObject in lJsonObject)
        {
          lJArray.Add(lRObject);
        }

        pAccountingData["Suppliers"] = lJArray;
        #endregion   

        #region Taxes

        lJArray = new JArray();
        // Taxes writes straight into the new JArray and takes no export ID.
        Taxes(ref lJArray, ref lErrorNumber, false);
        pAccountingData["Taxes"] = lJArray;
        #endregion

        #region Debtors

        lJsonObject = new List<JObject>();
        lJArray = new JArray();

        // Debtors takes no trailing argument, and its rows, like the supplier and tax rows, are
        // placed only in the JSON.
        Debtors(false, ref lJsonObject, pExportID, pExportID, out lErrorNumber);

        foreach (JObject lRObject in lJsonObject)
        {
          lJArray.Add(lRObject);
        }

        pAccountingData["Debtors"] = lJArray;
        #endregion

        // These trailer values are the same on every export: SetExportDate false, the export ID
        // and AccountingType 3. They are written only when every section completes.
        pAccountingData["SetExportDate"] = false;
        pAccountingData["ExportID"] = pExportID;
        pAccountingData["AccountingType"] = 3;

      }
      catch (Exception ex)
      {
        // The exception is logged and not rethrown, so callers get a normal return and can detect
        // a failure only from missing JSON keys or a short Transactions list.
        Utils.WriteLog(ex, Utils.LogType.Error);
      }
      // lExportData is returned whether or not a section failed.
      return lExportData;
    }

    
  }
}
