/*
 * Builds the drill-down rows that sit under one trial balance line for a reconciliation, and holds
 * filters over the same accounting transactions. The public sub-item method loads the accounting
 * summary for the recon and accounting type and takes the parent row's tag as its search criteria.
 * It then walks either the transactions posted to that GL code or, for the suppliers GL code, the
 * GRV invoices grouped by supplier name. Each row it produces carries a fresh tag holding the keys
 * of its source, so a later drill-down can locate it again. The private filters repeat the
 * recon-or-reversal, GL code and tax-rate tests for products, levies, expenses and payments, and
 * the final overload forwards to the deposits summary and drops its VAT total.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class DayEndAnalysisClass
    {
        /// <summary>
        /// Returns the child rows for pItem, using pItem's tag (GL code, tax rate, payment,
        /// deposit, expense and exclude flags) as the match criteria. The report data is fetched on
        /// every call and nothing is cached here. The result is an empty list, never null, when no
        /// transaction or supplier matches. The rows come back in the order of
        /// reportdata.Transactions or reportdata.GRVInvoices, with no sorting.
        /// </summary>
        public static List<TrailBalanceRow> TrailBalancePrintReportSubItems(TrailBalanceRow pItem, int pReconID, Enums.ReportAccountingType AccountingType)
        {
            // Shared across loop iterations, so every branch that uses it resets it to empty
            // before setting a reservation ID. Otherwise the previous transaction's folio would
            // leak into the next row.
            string strFolio = string.Empty;
            List<TrailBalanceRow> subItems = new List<TrailBalanceRow>();
            // Loaded lazily, at most once per call, and only when a deposit payment row is built.
            // Rows for other transaction kinds never touch the venue cache.
            SdlVenueInfo ActiveVenue = null;
            try
            {
                // Every later step reads this single snapshot: Transactions for GL rows,
                // GRVInvoices for supplier rows, and Balances for the close date and the default
                // debtor label.
                Structs.AccountingExportStruct reportdata = SdlMonthEnds.GetAcountingSummaryData(AccountingType, pReconID);
                // pItem.Tag must hold a TagStruct. Any other type makes the cast throw, and the
                // exception reaches the caller through the outer catch.
                TagStruct SearchTag = (TagStruct)pItem.Tag;
                TagStruct CalcTag = new TagStruct();
                // Invoice IDs already turned into a summary row during this call, so each invoice
                // contributes at most one row however many of its transactions match.
                List<int> includedInvoices = new List<int>();
                // Stays 0 when the parent has no tax percentage or its text cannot be converted.
                // That 0 then goes into the invoice balance lookup and into the tags of invoice
                // rows.
                double calcTax = 0;
                try
                {
                    if (pItem.TaxPercentage != null && !string.IsNullOrEmpty(pItem.TaxPercentage))
                        calcTax = Convert.ToDouble(pItem.TaxPercentage);
                }
                catch
                {
                }
                TagStruct ThisTag = (TagStruct)pItem.Tag;
                if (ThisTag.GLCode == SearchTag.GLCode && SearchTag.TaxPercentage == ThisTag.TaxPercentage && (!SearchTag.IsPayment || (ThisTag.IsPayment && SearchTag.IsDeposit == ThisTag.IsDeposit)))
                {
                    {
                        if ((AccountingType == Enums.ReportAccountingType.CloseAndPost && (SearchTag.ExcludeOthers && ThisTag.ExcludeOthers || !SearchTag.ExcludeOthers && !ThisTag.ExcludeOthers)) || AccountingType != Enums.ReportAccountingType.CloseAndPost)
                        {
                            if (SearchTag.IsExpense == ThisTag.IsExpense)
                            {
                                // The suppliers GL code takes the GRV branch below, which groups
                                // by supplier name. Every other GL code is resolved from
                                // individual accounting transactions.
                                if (SearchTag.GLCode != mSuppliersGLCode)
                                {
                                    // Rebuilt for each call. It collects invoice IDs as the loop
                                    // meets them and is checked before an invoice row is built.
                                    List<int> levyInvoicesAdded = new List<int>();
                                    if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
                                    {
                                        foreach (AccountingTransStruct transactionStruct in reportdata.Transactions)
                                        {
                                            // Runs before the recon and GL code tests. In
                                            // CloseAndPost mode it therefore records the invoice
                                            // of every transaction seen so far, including the
                                            // current one, whichever recon it belongs to.
                                            if (AccountingType == Enums.ReportAccountingType.CloseAndPost && (transactionStruct.InvoiceID > 0 && !levyInvoicesAdded.Contains(transactionStruct.InvoiceID)))
                                                levyInvoicesAdded.Add(transactionStruct.InvoiceID);
                                            // Reversals pass whatever their ReconID is. Ordinary
                                            // transactions must belong to the requested recon.
                                            if ((transactionStruct.ReconID == pReconID || transactionStruct.IsReversal))
                                            {
                                                if (transactionStruct.GLCode == SearchTag.GLCode)
                                                {
                                                    // In CloseAndPost mode, transactions tied to an
                                                    // invoice are rolled up into one row per invoice.
                                                    // Invoiced transactions in other modes, and all
                                                    // non-invoiced ones, fall to the per-transaction
                                                    // branch below.
                                                    if (transactionStruct.InvoiceID > 0 && AccountingType == Enums.ReportAccountingType.CloseAndPost)
                                                    {
                                                        if (levyInvoicesAdded != null && levyInvoicesAdded.Count > 0)
                                                        {
                                                            // A parent that is not a payment accepts any
                                                            // invoice. A payment parent accepts it only when
                                                            // this transaction's deposit status at the close
                                                            // date equals the parent's deposit flag.
                                                            if (levyInvoicesAdded.Contains(transactionStruct.InvoiceID) && (!SearchTag.IsPayment || SearchTag.IsDeposit == isDeposit(transactionStruct, reportdata.Balances.CloseDate)))
                                                            {
                                                                // The first qualifying transaction of an invoice
                                                                // triggers the balance lookup for the whole invoice.
                                                                // Later transactions with the same ID are skipped,
                                                                // so the invoice total is not repeated.
                                                                if (!includedInvoices.Contains(transactionStruct.InvoiceID))
                                                                {
                                                                    includedInvoices.Add(transactionStruct.InvoiceID);
                                                                    decimal inclTax = 0;
                                                                    decimal excl_tax = 0;
                                                                    // The lookup works from the whole report data for
                                                                    // this GL code and invoice, not from this one
                                                                    // transaction. It returns the inclusive total in
                                                                    // inclTax, and excl_tax is the figure the row shows
                                                                    // as tax.
                                                                    getBalances(transactionStruct.GLCode, transactionStruct.InvoiceID, SearchTag.IsPayment, SearchTag.IsDeposit, calcTax, out inclTax, out excl_tax, SearchTag.IsExpense, SearchTag.ExcludeOthers, reportdata);
                                                                    // Invoices whose inclusive total nets to zero
                                                                    // produce no row.
                                                                    if (inclTax != 0)
                                                                    {
                                                                        // Both figures are flipped together, so the split
                                                                        // stays consistent. For example, 115 and 15 become
                                                                        // -115 and -15.
                                                                        if (AccountingType == Enums.ReportAccountingType.CloseAndPost && transactionStruct.AdjustNegativeAmount)
                                                                        {
                                                                            inclTax *= -1;
                                                                            excl_tax *= -1;
                                                                        }
                                                                        TrailBalanceRow new_row = new TrailBalanceRow();
                                                                        // The label is the invoice ID, then " - ", then the
                                                                        // invoice date as a short date string in the current
                                                                        // culture.
                                                                        new_row.Debtor = transactionStruct.InvoiceID + " - " + transactionStruct.InvoiceDate.ToShortDateString();
                                                                        CalcTag = new TagStruct();
                                                                        CalcTag.GLCode = SearchTag.GLCode;
                                                                        CalcTag.InvoiceID = transactionStruct.InvoiceID;
                                                                        // The payment flag comes from the first transaction
                                                                        // of the invoice that reached this point. The
                                                                        // deposit flag is copied from the parent rather than
                                                                        // computed from the transaction.
                                                                        if (transactionStruct.PaymentTypeID > 0)
                                                                        {
                                                                            CalcTag.IsPayment = true;
                                                                            CalcTag.IsDeposit = SearchTag.IsDeposit;
                                                                        }
                                                                        CalcTag.ExcludeOthers = SearchTag.ExcludeOthers;
                                                                        CalcTag.IsExpense = SearchTag.IsExpense;
                                                                        CalcTag.TaxPercentage = calcTax;
                                                                        new_row.Tag = CalcTag;
                                                                        new_row.GLCode = transactionStruct.GLCode.ToString();
                                                                        new_row.GLDescription = transactionStruct.GLDescription.ToString();
                                                                        new_row.Folio = string.Empty;
                                                                        new_row.EffectiveDate = string.Empty;
                                                                        new_row.BankDate = string.Empty;
                                                                        new_row.CaptureDate = string.Empty;
                                                                        // excl_tax is used as the tax figure. With inclTax
                                                                        // 115 and excl_tax 15, ExclTax shows 100, Tax shows
                                                                        // 15 and InclTax shows 115.
                                                                        new_row.ExclTax = formatStringForDayEnd(inclTax - excl_tax);
                                                                        new_row.Tax = formatStringForDayEnd(excl_tax);
                                                                        new_row.InclTax = formatStringForDayEnd(inclTax);
                                                                        new_row.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(calcTax));
                                                                        // The column is chosen by the sign of this single
                                                                        // transaction's Amount, not by the invoice total. A
                                                                        // positive Amount puts inclTax in CR; zero or
                                                                        // negative puts it in DR and leaves TrailBalanceCR
                                                                        // unassigned.
                                                                        if (transactionStruct.Amount > 0)
                                                                        {
                                                                            new_row.TrailBalanceDR = string.Empty;
                                                                            new_row.TrailBalanceCR = formatStringForDayEnd(inclTax);
                                                                        }
                                                                        else
                                                                            new_row.TrailBalanceDR = formatStringForDayEnd(inclTax);
                                                                        // Payment type is tested before expense type, so a
                                                                        // transaction carrying both IDs is classed as a
                                                                        // payment.
                                                                        if (transactionStruct.PaymentTypeID > 0)
                                                                            new_row.TransTypeID = tranType.payments;
                                                                        else if (transactionStruct.ExpenseTypeID > 0)
                                                                            new_row.TransTypeID = tranType.expenses;
                                                                        else
                                                                            new_row.TransTypeID = tranType.charges;
                                                                        // The drop-down fields mirror the row's own label
                                                                        // and GL code, so selecting the row identifies this
                                                                        // invoice under this GL code.
                                                                        new_row.SubRowDropDownName = new_row.Debtor;
                                                                        new_row.SubRowDropDownGLCode = new_row.GLCode;
                                                                        subItems.Add(new_row);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The checks run in order: payment type first, then
                                                        // expense type, then everything else as a charge. A
                                                        // transaction appears in at most one of these
                                                        // shapes, and only if the parent tag matches that
                                                        // kind.
                                                        if (transactionStruct.PaymentTypeID > 0)
                                                        {
                                                            // Payment rows appear only under a payment parent,
                                                            // and only when the transaction's deposit status at
                                                            // the close date matches the parent's deposit flag.
                                                            if (SearchTag.IsPayment && SearchTag.IsDeposit == (isDeposit(transactionStruct, reportdata.Balances.CloseDate)))
                                                            {
                                                                decimal amount = transactionStruct.Amount;
                                                                // Only the displayed amount is flipped. The DR/CR
                                                                // choice further down still tests the original
                                                                // Amount, so an Amount of -50 flagged for adjustment
                                                                // shows 50 in the DR column.
                                                                if (AccountingType == Enums.ReportAccountingType.CloseAndPost && transactionStruct.AdjustNegativeAmount)
                                                                    amount = amount * -1;
                                                                strFolio = string.Empty;
                                                                if (transactionStruct.ReservationID > 0)
                                                                    strFolio = transactionStruct.ReservationID + "";
                                                                // The default label is the debtor from the balances.
                                                                // For deposit parents, a non-empty deposit code on
                                                                // the active venue replaces it; if there is no venue
                                                                // or no code, the default stays.
                                                                var debtor = reportdata.Balances.Debtor;
                                                                if (SearchTag.IsDeposit)
                                                                {
                                                                    if (ActiveVenue == null)
                                                                        ActiveVenue = GarletorCache.ActiveVenue;
                                                                    if (ActiveVenue != null && !string.IsNullOrEmpty(ActiveVenue.PastelDepositCode))
                                                                        debtor = ActiveVenue.PastelDepositCode;
                                                                }
                                                                TrailBalanceRow new_row = new TrailBalanceRow();
                                                                new_row.Debtor = debtor;
                                                                CalcTag = new TagStruct();
                                                                CalcTag.GLCode = SearchTag.GLCode;
                                                                CalcTag.TransactionID = transactionStruct.TransactionID;
                                                                CalcTag.ReservationID = transactionStruct.ReservationID;
                                                                CalcTag.AccountID = transactionStruct.AccountID;
                                                                CalcTag.IsPayment = true;
                                                                // Recomputed rather than copied from the parent. The
                                                                // filter above makes it equal to
                                                                // SearchTag.IsDeposit, so a drill-down from this row
                                                                // uses the same deposit status.
                                                                CalcTag.IsDeposit = isDeposit(transactionStruct, reportdata.Balances.CloseDate);
                                                                new_row.Tag = CalcTag;
                                                                new_row.GLCode = transactionStruct.GLCode;
                                                                new_row.GLDescription = transactionStruct.Description;
                                                                new_row.Folio = strFolio;
                                                                new_row.EffectiveDate = transactionStruct.EffectiveDate.ToShortDateString();
                                                                new_row.BankDate = transactionStruct.BankDate.ToShortDateString();
                                                                new_row.CaptureDate = transactionStruct.CreatedDate.ToShortDateString();
                                                                // Payment rows carry no tax split. Only the DR or CR
                                                                // column holds an amount.
                                                                new_row.ExclTax = string.Empty;
                                                                new_row.Tax = string.Empty;
                                                                new_row.InclTax = string.Empty;
                                                                new_row.TaxPercentage = string.Empty;
                                                                // A positive original Amount goes to CR, otherwise
                                                                // to DR. In the DR case TrailBalanceCR is never
                                                                // assigned.
                                                                if (transactionStruct.Amount > 0)
                                                                {
                                                                    new_row.TrailBalanceDR = string.Empty;
                                                                    new_row.TrailBalanceCR = formatStringForDayEnd(amount);
                                                                }
                                                                else
                                                                    new_row.TrailBalanceDR = formatStringForDayEnd(amount);
                                                                new_row.TransTypeID = tranType.payments;
                                                                new_row.SubRowDropDownName = new_row.Debtor;
                                                                new_row.SubRowDropDownGLCode = new_row.GLCode;
                                                                subItems.Add(new_row);
                                                            }
                                                        }
                                                        else if (transactionStruct.ExpenseTypeID > 0)
                                                        {
                                                            // Expense transactions appear only under expense
                                                            // parents. Under any other parent they produce
                                                            // nothing, and they do not fall through to the
                                                            // charge branch either.
                                                            if (SearchTag.IsExpense)
                                                            {
                                                                // The folio is set once here and shared by both
                                                                // expense row shapes below.
                                                                strFolio = string.Empty;
                                                                if (transactionStruct.ReservationID > 0)
                                                                    strFolio = transactionStruct.ReservationID + "";
                                                                // Two shapes follow. When the parent has no tax
                                                                // percentage text, every expense transaction on the
                                                                // GL code is listed with only an inclusive amount.
                                                                // Otherwise only transactions whose tax rate equals
                                                                // the parent's tag rate are listed, with the full
                                                                // split.
                                                                if (pItem.TaxPercentage == null || string.IsNullOrEmpty(pItem.TaxPercentage))
                                                                {
                                                                    decimal amount = transactionStruct.Amount;
                                                                    if (AccountingType == Enums.ReportAccountingType.CloseAndPost && transactionStruct.AdjustNegativeAmount)
                                                                        amount *= -1;
                                                                    TrailBalanceRow new_row = new TrailBalanceRow();
                                                                    new_row.Debtor = reportdata.Balances.Debtor;
                                                                    CalcTag = new TagStruct();
                                                                    CalcTag.GLCode = SearchTag.GLCode;
                                                                    CalcTag.TransactionID = transactionStruct.TransactionID;
                                                                    CalcTag.ReservationID = transactionStruct.ReservationID;
                                                                    CalcTag.AccountID = transactionStruct.AccountID;
                                                                    CalcTag.ExcludeOthers = SearchTag.ExcludeOthers;
                                                                    CalcTag.IsExpense = SearchTag.IsExpense;
                                                                    // The tag takes the transaction's own tax rate, not
                                                                    // the parent's, so a drill-down from this row keys
                                                                    // on the stored rate.
                                                                    CalcTag.TaxPercentage = transactionStruct.TaxPercentage;
                                                                    new_row.Tag = CalcTag;
                                                                    new_row.GLCode = transactionStruct.GLCode;
                                                                    new_row.GLDescription = transactionStruct.Description;
                                                                    new_row.Folio = strFolio;
                                                                    new_row.EffectiveDate = transactionStruct.EffectiveDate.ToShortDateString();
                                                                    new_row.BankDate = string.Empty;
                                                                    new_row.CaptureDate = transactionStruct.CreatedDate.ToShortDateString();
                                                                    new_row.ExclTax = string.Empty;
                                                                    new_row.Tax = string.Empty;
                                                                    // Only the inclusive column and the DR/CR columns
                                                                    // are filled. No tax breakdown is derived in this
                                                                    // shape.
                                                                    new_row.InclTax = formatStringForDayEnd(amount);
                                                                    new_row.TaxPercentage = string.Empty;
                                                                    if (transactionStruct.Amount > 0)
                                                                    {
                                                                        new_row.TrailBalanceDR = string.Empty;
                                                                        new_row.TrailBalanceCR = formatStringForDayEnd(amount);
                                                                    }
                                                                    else
                                                                        new_row.TrailBalanceDR = formatStringForDayEnd(amount);
                                                                    new_row.TransTypeID = tranType.expenses;
                                                                    // No drop-down name or GL code is set for this
                                                                    // shape, so those fields keep whatever
                                                                    // TrailBalanceRow defaults to.
                                                                    subItems.Add(new_row);
                                                                }
                                                                else if (transactionStruct.TaxPercentage == SearchTag.TaxPercentage)
                                                                {
                                                                    // Reached only when the tax rates are exactly equal
                                                                    // as doubles. A stored 15.0 matches 15.0, but
                                                                    // 15.000001 does not.
                                                                    decimal amount = transactionStruct.Amount;
                                                                    decimal taxamount = transactionStruct.TaxAmount;
                                                                    if (AccountingType == Enums.ReportAccountingType.CloseAndPost && transactionStruct.AdjustNegativeAmount)
                                                                    {
                                                                        amount *= -1;
                                                                        taxamount *= -1;
                                                                    }
                                                                    TrailBalanceRow new_row = new TrailBalanceRow();
                                                                    new_row.Debtor = reportdata.Balances.Debtor;
                                                                    CalcTag = new TagStruct();
                                                                    CalcTag.GLCode = SearchTag.GLCode;
                                                                    CalcTag.TransactionID = transactionStruct.TransactionID;
                                                                    CalcTag.ReservationID = transactionStruct.ReservationID;
                                                                    CalcTag.AccountID = transactionStruct.AccountID;
                                                                    CalcTag.TaxPercentage = transactionStruct.TaxPercentage;
                                                                    new_row.Tag = CalcTag;
                                                                    new_row.GLCode = transactionStruct.GLCode;
                                                                    new_row.GLDescription = transactionStruct.Description;
                                                                    new_row.Folio = strFolio;
                                                                    new_row.EffectiveDate = transactionStruct.EffectiveDate.ToShortDateString();
                                                                    new_row.BankDate = string.Empty;
                                                                    new_row.CaptureDate = transactionStruct.CreatedDate.ToShortDateString();
                                                                    // The exclusive figure is derived from the possibly
                                                                    // flipped values. With amount 230 and taxamount 30,
                                                                    // ExclTax shows 200, Tax shows 30 and InclTax shows
                                                                    // 230.
                                                                    new_row.ExclTax = formatStringForDayEnd(amount - taxamount);
                                                                    new_row.Tax = formatStringForDayEnd(taxamount);
                                                                    new_row.InclTax = formatStringForDayEnd(amount);
                                                                    new_row.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(transactionStruct.TaxPercentage));
                                                                    if (transactionStruct.Amount > 0)
                                                                    {
                                                                        new_row.TrailBalanceDR = string.Empty;
                                                                        new_row.TrailBalanceCR = formatStringForDayEnd(amount);
                                                                    }
                                                                    else
                                                                        new_row.TrailBalanceDR = formatStringForDayEnd(amount);
                                                                    new_row.TransTypeID = tranType.expenses;
                                                                    new_row.SubRowDropDownName = new_row.Debtor;
                                                                    new_row.SubRowDropDownGLCode = new_row.GLCode;
                                                                    subItems.Add(new_row);
                                                                }
                                                            }
                                                        }
                                                        else if (!SearchTag.IsExpense && transactionStruct.TaxPercentage == SearchTag.TaxPercentage)
                                                        {
                                                            // This branch covers transactions that are neither
                                                            // payments nor expenses, and only when the parent is
                                                            // not an expense line and the two tax rates are
                                                            // equal. Stored amounts are used without any
                                                            // CloseAndPost sign adjustment.
                                                            strFolio = string.Empty;
                                                            if (transactionStruct.ReservationID > 0)
                                                                strFolio = transactionStruct.ReservationID + "";
                                                            TrailBalanceRow new_row = new TrailBalanceRow();
                                                            new_row.Debtor = reportdata.Balances.Debtor;
                                                            CalcTag = new TagStruct();
                                                            CalcTag.GLCode = SearchTag.GLCode;
                                                            CalcTag.TransactionID = transactionStruct.TransactionID;
                                                            CalcTag.ReservationID = transactionStruct.ReservationID;
                                                            CalcTag.AccountID = transactionStruct.AccountID;
                                                            CalcTag.TaxPercentage = transactionStruct.TaxPercentage;
                                                            new_row.Tag = CalcTag;
                                                            new_row.GLCode = transactionStruct.GLCode;
                                                            new_row.GLDescription = transactionStruct.Description;
                                                            new_row.Folio = strFolio;
                                                            new_row.EffectiveDate = transactionStruct.EffectiveDate.ToShortDateString();
                                                            new_row.BankDate = string.Empty;
                                                            new_row.CaptureDate = transactionStruct.CreatedDate.ToShortDateString();
                                                            // The split comes straight from the stored Amount
                                                            // and TaxAmount. For example, 115 and 15 give 100,
                                                            // 15 and 115.
                                                            new_row.ExclTax = formatStringForDayEnd(transactionStruct.Amount - transactionStruct.TaxAmount);
                                                            new_row.Tax = formatStringForDayEnd(transactionStruct.TaxAmount);
                                                            new_row.InclTax = formatStringForDayEnd(transactionStruct.Amount);
                                                            new_row.TaxPercentage = formatStringForDayEnd(Convert.ToDecimal(transactionStruct.TaxPercentage));
                                                            if (transactionStruct.Amount > 0)
                                                            {
                                                                new_row.TrailBalanceDR = string.Empty;
                                                                new_row.TrailBalanceCR = formatStringForDayEnd(transactionStruct.Amount);
                                                            }
                                                            else
                                                                new_row.TrailBalanceDR = formatStringForDayEnd(transactionStruct.Amount);
                                                            new_row.TransTypeID = tranType.charges;
                                                            new_row.SubRowDropDownName = new_row.Debtor;
                                                            new_row.SubRowDropDownGLCode = new_row.GLCode;
                                                            subItems.Add(new_row);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Supplier rows are built per distinct supplier name from the
                                    // GRV invoices rather than per transaction. The balance helper
                                    // totals all of a supplier's invoices.
                                    List<string> suppliersAdded = new List<string>();
                                    if (reportdata.GRVInvoices != null && reportdata.GRVInvoices.Count > 0)
                                    {
                                        for (int i = 0; i < reportdata.GRVInvoices.Count; i++)
                                        {
                                            // List.Contains compares strings ordinally and
                                            // case-sensitively, so names that differ only in case
                                            // get separate rows.
                                            if (!suppliersAdded.Contains(reportdata.GRVInvoices[i].SupplierName))
                                            {
                                                suppliersAdded.Add(reportdata.GRVInvoices[i].SupplierName);
                                                decimal inclTax = 0;
                                                decimal excl_tax = 0;
                                                // The parent label picks the balance variant, and
                                                // the tests run in order so the first matching text
                                                // wins. pItem.Debtor must be non-null here. A label
                                                // matching none of the four texts leaves inclTax at
                                                // 0, so no supplier row is added. For the
                                                // cost-of-sales label, the second flag is set when
                                                // the label contains "EXCL" in any case.
                                                if (pItem.Debtor.Contains("General Expenses"))
                                                    getGRVBalances(true, false, reportdata.GRVInvoices[i].SupplierName, out inclTax, out excl_tax, reportdata);
                                                else if (pItem.Debtor.Contains("C.O.S."))
                                                    getGRVBalances(false, pItem.Debtor.ToUpper().Contains("EXCL"), reportdata.GRVInvoices[i].SupplierName, out inclTax, out excl_tax, reportdata);
                                                else if (pItem.Debtor.Contains("Delivery Fee"))
                                                    getGRVBalances(true, false, reportdata.GRVInvoices[i].SupplierName, reportdata, out inclTax, out excl_tax);
                                                else if (pItem.Debtor.Contains("Discount"))
                                                    getGRVBalances(false, true, reportdata.GRVInvoices[i].SupplierName, reportdata, out inclTax, out excl_tax);
                                                // Suppliers whose chosen balance nets to zero are
                                                // omitted.
                                                if (inclTax != 0)
                                                {
                                                    TrailBalanceRow new_row = new TrailBalanceRow();
                                                    new_row.Debtor = string.Empty;
                                                    CalcTag = new TagStruct();
                                                    // The tag keeps the suppliers GL code, the supplier
                                                    // name and the parent label, which together let a
                                                    // further drill-down repeat the same balance variant
                                                    // for this supplier.
                                                    CalcTag.GLCode = mSuppliersGLCode;
                                                    CalcTag.SupplierName = reportdata.GRVInvoices[i].SupplierName;
                                                    CalcTag.Parent = pItem.Debtor;
                                                    new_row.Tag = CalcTag;
                                                    new_row.GLCode = string.Empty;
                                                    new_row.GLDescription = reportdata.GRVInvoices[i].SupplierName;
                                                    new_row.Folio = string.Empty;
                                                    new_row.EffectiveDate = string.Empty;
                                                    new_row.BankDate = string.Empty;
                                                    new_row.CaptureDate = string.Empty;
                                                    new_row.ExclTax = string.Empty;
                                                    // Only the Tax column and one DR/CR column are
                                                    // filled, and the Tax column shows the excl_tax
                                                    // figure from the GRV balance lookup.
                                                    new_row.Tax = formatStringForDayEnd(excl_tax);
                                                    new_row.InclTax = string.Empty;
                                                    new_row.TaxPercentage = string.Empty;
                                                    // Unlike transaction rows, the side is chosen by the
                                                    // sign of the computed inclusive balance. Positive
                                                    // goes to CR, while zero or negative goes to DR and
                                                    // leaves CR unassigned.
                                                    if (inclTax > 0)
                                                    {
                                                        new_row.TrailBalanceDR = string.Empty;
                                                        new_row.TrailBalanceCR = formatStringForDayEnd(inclTax);
                                                    }
                                                    else
                                                        new_row.TrailBalanceDR = formatStringForDayEnd(inclTax);
                                                    // The drop-down name is the parent's label rather
                                                    // than the supplier's, and the drop-down GL code is
                                                    // the empty string set above.
                                                    new_row.SubRowDropDownName = pItem.Debtor;
                                                    new_row.SubRowDropDownGLCode = new_row.GLCode;
                                                    subItems.Add(new_row);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception exc)
            {
                // Any failure while loading data or building rows reaches the caller. No partially
                // built list is returned.
                throw exc;
            }
            // Holds the rows in the order they were produced. The list is empty when the parent
            // matched nothing.
            return subItems;
        }

        /// <summary>
        /// Returns the product transactions for this recon, plus reversals from any recon, on the
        /// given GL code whose tax rate equals pTax exactly. Returns null when there are no
        /// transactions at all, and an empty list when some exist but none match, so callers must
        /// handle both.
        /// </summary>
        private static List<AccountingTransStruct> getProductTransactions(string pSelectedGLCode, double pTax, Structs.AccountingExportStruct reportdata, int pReconID)
        {
            if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
            {
                List<AccountingTransStruct> Products = reportdata.Transactions.Where(T => (T.ReconID == pReconID || T.IsReversal) && (T.ProductID > 0 && pSelectedGLCode == T.GLCode) && pTax == T.TaxPercentage).ToList();
                return Products;

            }
            return null;
        }

        /// <summary>
        /// Same filter as the product variant, but it selects transactions with a positive levy ID.
        /// It likewise returns null for missing or empty transaction data, and a possibly empty
        /// list otherwise.
        /// </summary>
        private static List<AccountingTransStruct> getLevyTransactions(string pSelectedGLCode, double pTax, Structs.AccountingExportStruct reportdata, int pReconID)
        {
            if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
            {
                List<AccountingTransStruct> Products = reportdata.Transactions.Where(T => (T.ReconID == pReconID || T.IsReversal) && (T.LevyID > 0 && pSelectedGLCode == T.GLCode) && pTax == T.TaxPercentage).ToList();
                return Products;
            }
            return null;
        }

        /// <summary>
        /// Selects expense transactions on the GL code at the exact tax rate, excluding expense
        /// type 24. It returns null when there is no transaction data, and a possibly empty list
        /// otherwise.
        /// </summary>
        private static List<AccountingTransStruct> getExpenseTransactions(string pSelectedGLCode, double pTax, Structs.AccountingExportStruct reportdata, int pReconID)
        {
            if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
            {
                List<AccountingTransStruct> Products = reportdata.Transactions.Where(T => (T.ReconID == pReconID || T.IsReversal) && ((T.ExpenseTypeID > 0 && T.ExpenseTypeID != 24) && pSelectedGLCode == T.GLCode) && pTax == T.TaxPercentage).ToList();
                return Products;
            }
            return null;
        }

        /// <summary>
        /// Selects payment transactions whose deposit status at the balances' close date equals
        /// pIsDeposits and whose tax rate equals pTax.Value. The key of pTax is not used. It
        /// returns null when there is no transaction data.
        /// </summary>
        private static List<AccountingTransStruct> getPaymentTransactions(string pSelectedGLCode, bool pIsDeposits, KeyValuePair<int, double> pTax, Structs.AccountingExportStruct reportdata, int pReconID)
        {
            if (reportdata.Transactions != null && reportdata.Transactions.Count > 0)
            {
                List<AccountingTransStruct> Transactions = reportdata.Transactions.Where(T => (T.ReconID == pReconID || T.IsReversal) && (T.PaymentTypeID > 0 && pSelectedGLCode == T.GLCode) && (pIsDeposits == isDeposit(T, reportdata.Balances.CloseDate) && pTax.Value == T.TaxPercentage)).ToList();
                return Transactions;
            }
            return null;
        }

        /// <summary>
        /// Convenience overload for callers that need only the rows. It passes a local for the VAT
        /// total through to the five-argument overload and discards it afterwards.
        /// </summary>
        public static List<AccountingSummaryDepositsModel> AccountingSummaryDeposits(Structs.AccountingExportStruct ReportData, AccountingSummaryDepositsReportType pReportType, Enums.ReportAccountingType pAccountingType, int pReconID)
        {
            decimal totalVAT = 0;
            return AccountingSummaryDeposits(ReportData, pReportType, pAccountingType, pReconID, out totalVAT);
        }
    }

}
