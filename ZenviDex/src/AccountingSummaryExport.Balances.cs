/*
 * Computes the totals behind an accounting summary list and handles its interactions. Each balance
 * helper scans mReportData.Transactions or mReportData.GRVInvoices, keeps the rows that match a GL
 * code, a tax percentage and flags taken from a row's TagStruct, and sums their amounts and tax.
 * In any mode other than ReportAccountingType.Period, the transaction helpers count only rows
 * whose ReconID equals mReconID or that are reversals, so mAccountingType, mReconID and
 * mReportData must be set before any of them runs. isSales, isExpense and isDeposit classify
 * single transactions for the summing loops. The double-click handler either expands or collapses
 * rows through printReport or opens a detail view through callbacks, and the buttons export or
 * close the form.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Collections.Generic;

using JalvaVel;
using static BelraBex.Structs;
using static BelraBex.Enums;

using Microsoft.Win32;

#endregion Using Directives

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class AccountingSummaryExport: JalvaVel.FormTemplate
    {
        #region Methods

        /// <summary>
        /// Handles a double-click in one of four ways, tested in order: a row whose first column
        /// starts with "+" or "-" is expanded or collapsed; a supplier GL row opens the GRV invoice
        /// dialog; an invoice row with a GL code in its second column passes its matching
        /// transactions to openInvoicesFunc; and a Blue, DarkGreen or Orange row opens a
        /// reservation or a debtor account.
        /// </summary>
        private void ASEListView_DoubleClick(object sender, System.EventArgs e)
        {
            // Any exception is logged rather than shown. This includes the one that
            // SelectedItems[0] throws when nothing is selected.
            try 
            {
                // A leading "+" or "-" marks a row that can be expanded or collapsed. Only the
                // first character is checked, so any text that starts with either sign takes this
                // branch.
                if (ASEListView.SelectedItems[0].SubItems[0].Text.StartsWith("+") || ASEListView.SelectedItems[0].SubItems[0].Text.StartsWith("-"))
                {
                    // The clicked row is copied before the list is cleared, so its text and Tag
                    // are still available to printReport and to the reselect match below.
                    ListViewItem tempListItem = (ListViewItem)ASEListView.SelectedItems[0].Clone();

                    // The visible rows are saved into mItems, sized to the current item count,
                    // before the list is emptied and rebuilt.
                    mItems = new ListViewItem[ASEListView.Items.Count];
                    ASEListView.Items.CopyTo(mItems, 0);

                    // Suppresses redrawing while the list is cleared and refilled. EndUpdate
                    // further down allows it again, but only on this success path.
                    ASEListView.BeginUpdate();
                    ASEListView.Items.Clear();

                    List<ListViewItem> items;
                    // printReport is given the toggled row and fills a complete new item list,
                    // which replaces the old contents one item at a time below.
                    printReport(tempListItem, out items);

                    ListViewItem moveHere = null;
                    for (int i = 0; i < items.Count; i++)
                    {
                        // Finds the rebuilt row that stands for the clicked one with its sign
                        // flipped. Example: clicking "+ Sales" matches a new row "- Sales" that
                        // has the same Tag. Tag is compared with object ==, which is reference
                        // equality, so a row only matches when it holds the very same Tag object.
                        // Replace swaps every "+" or "-" in the text, not just the first.
                        if (items[i].Tag == tempListItem.Tag && (items[i].SubItems[0].Text == tempListItem.SubItems[0].Text.Replace("+", "-") || items[i].SubItems[0].Text == tempListItem.SubItems[0].Text.Replace("-", "+")))
                        {
                            // If several rows match, the last one wins because the loop does not
                            // stop early.
                            moveHere = items[i];
                        }
                        this.ASEListView.Items.Add(items[i]);
                    }

                    // When no row matched, nothing is selected and the list keeps whatever scroll
                    // position the rebuild left.
                    if (moveHere != null)
                    {
                        moveHere.EnsureVisible();
                        moveHere.Selected = true;
                        moveHere.Focused = true;
                    }

                    ASEListView.EndUpdate();
                    // Returns so that an expand or collapse click never falls through to the
                    // detail-opening branches below.
                    return;
                }

                // Rows without a Tag, such as headings and blank lines, do nothing on
                // double-click.
                if (ASEListView.SelectedItems[0].Tag == null)
                    return;

                // The unboxing cast throws if the Tag holds some other type; the catch below logs
                // that.
                TagStruct tagValue = (TagStruct)ASEListView.SelectedItems[0].Tag;

                if (string.IsNullOrEmpty(tagValue.GLCode))
                    return;

                // Case-insensitive substring test, so any GL code that contains the suppliers GL
                // code text opens the GRV view.
                if (tagValue.GLCode.ToLower().Contains(mSuppliersGLCode.ToLower()))
                {
                    List<AccountingGRVInvoices> invoices = new List<AccountingGRVInvoices>();

                    // An empty SupplierName means a supplier total row, so every GRV invoice is
                    // shown. Otherwise only invoices whose SupplierName matches exactly, including
                    // case, are collected.
                    if (string.IsNullOrEmpty(tagValue.SupplierName))
                        invoices = this.mReportData.GRVInvoices;
                    else 
                    {
                        if (this.mReportData.GRVInvoices != null && this.mReportData.GRVInvoices.Count > 0)
                        {
                            for (int i = 0; i < this.mReportData.GRVInvoices.Count; i++)
                            {
                                if (this.mReportData.GRVInvoices[i].SupplierName == tagValue.SupplierName)
                                {
                                    invoices.Add(this.mReportData.GRVInvoices[i]);
                                }
                            }
                        }
                    }

                    // No dialog opens when the filter found no invoices.
                    if (invoices.Count > 0)
                    {
                        // The third argument is true exactly when all suppliers are being shown,
                        // that is, when no supplier name was on the tag.
                        AccountingSummaryGRV gl = new AccountingSummaryGRV(invoices, this.mReportData.Balances.CloseDate, string.IsNullOrEmpty(tagValue.SupplierName));
                        gl.ShowDialog();
                    }
                }
                else if (tagValue.InvoiceID > 0 && ASEListView.SelectedItems[0].SubItems.Count > 1 && ASEListView.SelectedItems[0].SubItems[1] != null && !string.IsNullOrEmpty(ASEListView.SelectedItems[0].SubItems[1].Text))
                {
                    // Collects the transactions behind an invoice row. The GL code comes from the
                    // row's second column, not from the tag, and the tax percentage must match the
                    // tag's.
                    List<AccountingTransStruct> trans = new List<AccountingTransStruct>();

                    //Add Trans
                    if (this.mReportData.Transactions != null && this.mReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < this.mReportData.Transactions.Count; i++)
                        {
                            // Outside Period mode, only transactions from the current
                            // reconciliation (mReconID) or reversals count. Period mode keeps
                            // every row.
                            if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[i].ReconID != mReconID && !this.mReportData.Transactions[i].IsReversal)
                                continue;

                            //GL & Tax
                            if (this.mReportData.Transactions[i].GLCode != ASEListView.SelectedItems[0].SubItems[1].Text)
                                continue;

                            if (tagValue.TaxPercentage != this.mReportData.Transactions[i].TaxPercentage)
                                continue;

                            // For payment rows, a deposit tag keeps only transactions effective
                            // after the close date, and a non-deposit tag keeps only those on or
                            // before it. This split agrees with isDeposit.
                            if (tagValue.IsPayment)
                            {
                                if (tagValue.IsDeposit && !(mReportData.Balances.CloseDate < this.mReportData.Transactions[i].EffectiveDate))
                                    continue;

                                if (!tagValue.IsDeposit && !(mReportData.Balances.CloseDate >= this.mReportData.Transactions[i].EffectiveDate))
                                    continue;
                            }

                            trans.Add(this.mReportData.Transactions[i]);
                        }
                    }
                    
                    // The callback receives the invoice ID, the filtered transactions and this
                    // form's Name. Nothing happens if no callback has been assigned.
                    if (tagValue.InvoiceID > 0 && openInvoicesFunc != null)
                        openInvoicesFunc(tagValue.InvoiceID, trans, this.Name);
                }
                else if (ASEListView.SelectedItems[0].ForeColor == System.Drawing.Color.Blue || 
                    ASEListView.SelectedItems[0].ForeColor == System.Drawing.Color.DarkGreen || 
                    ASEListView.SelectedItems[0].ForeColor == System.Drawing.Color.Orange) 
                {
                    // A reservation ID takes priority. The debtor form opens only when there is no
                    // usable reservation callback or ID and the tag carries an AccountID greater
                    // than zero.
                    if (callerOpenResFunc != null && tagValue.ReservationID > 0)
                        callerOpenResFunc(tagValue.ReservationID);
                    else if (openDebtorDetailForm != null && tagValue.AccountID > 0)
                        openDebtorDetailForm(tagValue.AccountID);
                }

            }
            catch (Exception ex) 
            {
                // Errors anywhere in the handler, including the casts and the dialog, end up in
                // the log only.
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Builds a line total for one expense type. It sums Amount and TaxAmount of in-scope,
        /// non-refund transactions that match the expense type ID, the line's GL code and its tax
        /// percentage. Amount is reset to zero first, but TaxAmount is not, so the tax sum starts
        /// from whatever value the item already holds.
        /// </summary>
        private AccountingLineItem getExpenseBalances(AccountingLineItem pLineItem, int pExpenseTypeID)
        {
            AccountingLineItem line = pLineItem;
            line.Amount = 0.0m;

            // The write-off and credit-note flags come from the requested expense type, not from
            // the transactions found.
            line.IsWriteOff = (pExpenseTypeID == (int)ExpenseTypeConsts.WriteOff);
            line.IsCreditNote = (pExpenseTypeID == (int)ExpenseTypeConsts.CreditNoteSales);

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        if (mReportData.Transactions[x].ExpenseTypeID != pExpenseTypeID)
                            continue;

                        // Refund transactions are left out here; getRefundBalances is the method
                        // that sums them.
                        if (mReportData.Transactions[x].IsReFund)
                            continue;

                        if (mReportData.Transactions[x].TaxPercentage != pLineItem.TaxPerc)
                            continue;

                        if (pLineItem.GLCode == mReportData.Transactions[x].GLCode)
                        {
                            line.Amount += mReportData.Transactions[x].Amount;
                            line.TaxAmount += mReportData.Transactions[x].TaxAmount;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If anything throws, the exception is logged and the partly summed line is
                // returned.
                SdlDB.WriteLog(ex);
            }

            return line;
        }

        /// <summary>
        /// Builds a line total for a report section. IsExpenseSection limits the rows to those
        /// isExpense accepts, and IsSalesSection to those isSales accepts. A tag with neither flag
        /// lets every in-scope row through, so only GL code and tax percentage decide.
        /// </summary>
        private AccountingLineItem getExpenseBalances(AccountingLineItem pLineItem, TagStruct pTag)
        {
            AccountingLineItem line = pLineItem;
            line.Amount = 0.0m;
            line.TaxAmount = 0.0m;

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++) 
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        // Both section checks can be active at once, in which case a row must pass
                        // both isExpense and isSales.
                        if (!pTag.IsExpenseSection || isExpense(mReportData.Transactions[x]))
                        {
                            if (!pTag.IsSalesSection || isSales(mReportData.Transactions[x]))
                            {
                                if (pLineItem.GLCode == mReportData.Transactions[x].GLCode)
                                {
                                    if (pLineItem.TaxPerc == mReportData.Transactions[x].TaxPercentage)
                                    {
                                        // The classification flags and ExpenseTypeID are
                                        // overwritten by every row that matches GL and tax, so
                                        // they describe the last such row. They are set before the
                                        // ExcludeOthers check, so a row that is then skipped still
                                        // sets them.
                                        line.IsWriteOff = (mReportData.Transactions[x].ExpenseTypeID == (int)ExpenseTypeConsts.WriteOff ? true : false);
                                        line.IsCreditNote = (mReportData.Transactions[x].ExpenseTypeID == (int)ExpenseTypeConsts.CreditNoteSales ? true : false);
                                        line.IsRefund = mReportData.Transactions[x].IsReFund;
                                        line.ExpenseTypeID = mReportData.Transactions[x].ExpenseTypeID;

                                        // In Period mode a row is summed only when its
                                        // ExcludeFromOthers equals the tag's ExcludeOthers. Other
                                        // modes ignore this flag here.
                                        if (this.mAccountingType == ReportAccountingType.Period && pTag.ExcludeOthers != mReportData.Transactions[x].ExcludeFromOthers)
                                            continue;


                                        line.Amount += mReportData.Transactions[x].Amount;
                                        line.TaxAmount += mReportData.Transactions[x].TaxAmount;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }

            return line;
        }

        /// <summary>
        /// Sums only refund transactions for the line's GL code and tax percentage, and marks the
        /// returned line as a refund. As in the expense-type overload, TaxAmount is added to
        /// without being reset.
        /// </summary>
        private AccountingLineItem getRefundBalances(AccountingLineItem pLineItem)
        {
            AccountingLineItem line = pLineItem;
            line.Amount = 0;

            line.IsRefund = true;

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        // Non-refund rows are skipped, which mirrors the refund exclusion in
                        // getExpenseBalances(item, int).
                        if (!mReportData.Transactions[x].IsReFund)
                            continue;

                        if (mReportData.Transactions[x].TaxPercentage != pLineItem.TaxPerc)
                            continue;

                        if (pLineItem.GLCode == mReportData.Transactions[x].GLCode)
                        {
                            line.Amount += mReportData.Transactions[x].Amount;
                            line.TaxAmount += mReportData.Transactions[x].TaxAmount;
                        }
                    }
                }

                
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }

            return line;
        }

        /// <summary>
        /// Returns the TransactionID of every in-scope transaction whose GL code and tax percentage
        /// match the line. No expense-type or refund check is applied here. An empty list means
        /// either no match or an exception, which is logged.
        /// </summary>
        private List<int> getCreditNoteTransactions(AccountingLineItem pLineItem)
        {
            List<int> creditNotes = new List<int>();

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        // GL code is compared exactly, including case and any suffix on the code.
                        if (pLineItem.GLCode != mReportData.Transactions[x].GLCode)
                            continue;

                        if (pLineItem.TaxPerc != mReportData.Transactions[x].TaxPercentage)
                            continue;

                        creditNotes.Add(mReportData.Transactions[x].TransactionID);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }

            return creditNotes;
        }

        /// <summary>
        /// Sums payment amounts for one GL code, split by deposit and by payment direction. Tax is
        /// neither summed nor reset, and tax percentage is not filtered.
        /// </summary>
        private AccountingLineItem getPaymentBalances(AccountingLineItem pLineItem, TagStruct pTag)
        {
            AccountingLineItem line = pLineItem;
            line.Amount = 0.0m;

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        // Precedence makes this compare the tag's IsDeposit with whether the close
                        // date comes before the effective date. Example: a deposit tag keeps a row
                        // effective one day after the close date and skips one effective on the
                        // close date.
                        if (pTag.IsDeposit != mReportData.Balances.CloseDate < mReportData.Transactions[x].EffectiveDate)
                            continue;

                        // Payments made keep only PayOut rows that have no invoice.
                        if (pTag.IsPaymentMade)
                        {
                            if (mReportData.Transactions[x].PaymentTypeID != (int)PaymentTypeConsts.PayOut)
                                continue;

                            if (mReportData.Transactions[x].InvoiceID > 0)
                                continue;
                        }
                        else
                        {
                            // Every other payment view keeps all non-PayOut rows, plus PayOut rows
                            // that are linked to an invoice (InvoiceID greater than zero).
                            if (mReportData.Transactions[x].PaymentTypeID == (int)PaymentTypeConsts.PayOut)
                            {
                                if (mReportData.Transactions[x].InvoiceID <= 0)
                                    continue;
                            }
                        }

                        if (pLineItem.GLCode != mReportData.Transactions[x].GLCode)
                            continue;

                        line.Amount += mReportData.Transactions[x].Amount;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }

            return line;
        }

        /// <summary>
        /// Sums Amount only, without tax, for every in-scope transaction with the given GL code.
        /// With pIsPayment set, rows are further limited to the deposit side named by pIsDeposit.
        /// balance is zero when there is no data or when the first row throws.
        /// </summary>
        private void getBalances(string pSelectedGLCode, out decimal balance, bool pIsPayment = false, bool pIsDeposit = false)
        {
            balance = 0.0m;
            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        // pIsDeposit is only consulted when pIsPayment is true; otherwise both
                        // deposit and non-deposit rows are summed.
                        if (pIsPayment && pIsDeposit != isDeposit(mReportData.Transactions[x]))
                            continue;

                        if (pSelectedGLCode == mReportData.Transactions[x].GLCode)
                        {
                            balance += mReportData.Transactions[x].Amount;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// A transaction counts as a deposit when it takes effect strictly after the close date. A
        /// row exactly at the close date is not a deposit.
        /// </summary>
        private bool isDeposit(AccountingTransStruct pTran)
        {
            return mReportData.Balances.CloseDate < pTran.EffectiveDate;
        }

        /// <summary>
        /// Sums payment amount and tax for one GL code. It filters by tax percentage unless
        /// pAllTaxes is set, and splits rows the same way getPaymentBalances(item, tag) does:
        /// PayOut rows without an invoice when pPaymentsMade is set, and otherwise non-PayOut rows
        /// plus invoiced PayOuts. pInvoiced is not read.
        /// </summary>
        private void getPaymentBalances(string pSelectedGLCode, double pTaxPerc, out decimal balance, out decimal taxBalance, bool pPaymentsMade, bool pAllTaxes, bool pInvoiced)
        {
            balance = 0.0m;
            taxBalance = 0.0m;

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        if (pSelectedGLCode == mReportData.Transactions[x].GLCode)
                        {
                            // With pAllTaxes true, every tax rate for the GL code is summed into
                            // one total.
                            if (!pAllTaxes)
                            {
                                if (pTaxPerc != mReportData.Transactions[x].TaxPercentage)
                                    continue;
                            }

                            // Payments made accept only PayOut rows that have no invoice.
                            if (pPaymentsMade)
                            {
                                if (mReportData.Transactions[x].InvoiceID > 0)
                                    continue;

                                if (mReportData.Transactions[x].PaymentTypeID != (int)PaymentTypeConsts.PayOut)
                                    continue;

                            }
                            else
                            {
                                if (mReportData.Transactions[x].PaymentTypeID == (int)PaymentTypeConsts.PayOut)
                                {
                                    if (mReportData.Transactions[x].InvoiceID <= 0)
                                        continue;
                                }
                            }

                            // Payments made are summed whatever their date. Other payments count
                            // only when their effective date falls on or before the close date.
                            // The comparison uses only the date part of EffectiveDate, so a row
                            // later on the close day still counts when CloseDate has no time part.
                            // getPaymentBalances(item, tag) compares the full value instead.
                            if (pPaymentsMade || !(this.mReportData.Balances.CloseDate < mReportData.Transactions[x].EffectiveDate.Date))
                            {
                                balance += mReportData.Transactions[x].Amount;
                                taxBalance += mReportData.Transactions[x].TaxAmount;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Decides whether a transaction belongs to sales. It rejects rows outside the current
        /// reconciliation (outside Period mode), payments, expense-typed rows and levy rows, so the
        /// sales loops need no scope check of their own.
        /// </summary>
        private bool isSales(AccountingTransStruct pTran)
        {
            if (this.mAccountingType != ReportAccountingType.Period && pTran.ReconID != mReconID && !pTran.IsReversal)
                return false;

            // Any PaymentTypeID above zero marks a payment, which never counts as a sale.
            if (pTran.PaymentTypeID > 0) //if this is a payment
                return false;

            // Period mode also rejects GL codes ending in " (Credit Note)". GLCode is dereferenced
            // here, so a null code throws and the calling loop stops and logs it.
            if (this.mAccountingType == ReportAccountingType.Period)
            {
                if (pTran.ExpenseTypeID > 0 || pTran.GLCode.EndsWith(" (Credit Note)"))
                    return false;
            }

            // Outside Period mode, only the expense-type test applies. Credit-note GL codes can
            // therefore count as sales in that mode.
            if (this.mAccountingType != ReportAccountingType.Period)
            {
                if (pTran.ExpenseTypeID > 0)
                    return false;
            }

            // Levy rows are reported apart from sales.
            if (pTran.LevyID > 0)
                return false;

            return true;
               
        }

        /// <summary>
        /// Decides whether a transaction is an expense. It needs a positive ExpenseTypeID and no
        /// payment type, and it always rejects CreditNoteSales.
        /// </summary>
        private bool isExpense(AccountingTransStruct pTran)
        {
            if (this.mAccountingType != ReportAccountingType.Period && pTran.ReconID != mReconID && !pTran.IsReversal)
                return false;

            // A row with no expense type, or one that is a payment, is never an expense.
            if (pTran.ExpenseTypeID <= 0 || pTran.PaymentTypeID > 0)
                return false;

            if (this.mAccountingType == ReportAccountingType.Period)
            {
                // Period mode is stricter. It rejects credit-note GL codes, rows not flagged
                // ExcludeFromOthers, refunds and CommissionsPaid, so only excluded-from-others
                // expenses remain.
                if (pTran.GLCode.EndsWith(" (Credit Note)") || !pTran.ExcludeFromOthers || pTran.IsReFund || pTran.ExpenseTypeID == (int)ExpenseTypeConsts.CommissionsPaid)
                    return false;
            }

            // CreditNoteSales is rejected in every mode, including Period.
            if (pTran.ExpenseTypeID == (int)ExpenseTypeConsts.CreditNoteSales)
                return false;
            
            return true;
        }

        /// <summary>
        /// Sums amount and tax of the transactions isExpense accepts that match the GL code and tax
        /// percentage exactly. The recon scope check happens inside isExpense.
        /// </summary>
        private void getExpenseBalances(string pSelectedGLCode, double pTaxPerc, out decimal balance, out decimal taxBalance)
        {
            balance = 0.0m;
            taxBalance = 0.0m;

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        // All classification, including recon scope, is delegated to isExpense.
                        if (!isExpense(mReportData.Transactions[x]))
                            continue;

                        if ( pSelectedGLCode == mReportData.Transactions[x].GLCode)
                        {
                            if (pTaxPerc == mReportData.Transactions[x].TaxPercentage)
                            {
                                balance += mReportData.Transactions[x].Amount;
                                taxBalance += mReportData.Transactions[x].TaxAmount;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Sums amount and tax of the sales transactions isSales accepts for one GL code and tax
        /// rate. It keeps either returned rows only (pIsReturns) or non-returned rows only, never
        /// both.
        /// </summary>
        private void getSalesBalances(string pSelectedGLCode, double pTaxPerc, out decimal balance, out decimal taxBalance, bool pIsReturns)
        {
            balance = 0.0m;
            taxBalance = 0.0m;

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (!isSales(mReportData.Transactions[x]))
                            continue;

                        // isDateMinValue on ReturnedDate decides which side a row falls on.
                        // Returns keep rows for which it is false, and normal sales keep rows for
                        // which it is true.
                        if (pIsReturns)
                        {
                            if (isDateMinValue(mReportData.Transactions[x].ReturnedDate))
                                continue;
                        }
                        else
                        {
                            if (!isDateMinValue(mReportData.Transactions[x].ReturnedDate))
                                continue;
                        }


                        if (pSelectedGLCode == mReportData.Transactions[x].GLCode)
                        {
                            if (pTaxPerc == mReportData.Transactions[x].TaxPercentage)
                            {
                                balance += mReportData.Transactions[x].Amount;
                                taxBalance += mReportData.Transactions[x].TaxAmount;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Sums amount and tax for one GL code and tax rate across all in-scope, non-returned
        /// transactions, whatever their sale, expense or payment type.
        /// </summary>
        private void getBalances(string pSelectedGLCode, double pTaxPerc, out decimal balance, out decimal taxBalance, bool pIsExpenseType, bool pExludeOthers)
        {
            balance = 0.0m;
            taxBalance = 0.0m;

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        // Rows for which isDateMinValue(ReturnedDate) is false are left out here;
                        // getSalesBalances with pIsReturns counts them.
                        if (!isDateMinValue(mReportData.Transactions[x].ReturnedDate))
                            continue;

                        if (pSelectedGLCode != mReportData.Transactions[x].GLCode)
                            continue;

                        if (pTaxPerc != mReportData.Transactions[x].TaxPercentage)
                            continue;

                        if (this.mAccountingType == ReportAccountingType.Period)
                        {
                            // Only in Period mode, and only for expense lines, the row's
                            // ExcludeFromOthers must equal pExludeOthers. Every other case ignores
                            // the flag.
                            if (pIsExpenseType && pExludeOthers != mReportData.Transactions[x].ExcludeFromOthers)
                                continue;
                        }
 
                        balance += mReportData.Transactions[x].Amount;
                        taxBalance += mReportData.Transactions[x].TaxAmount;
                                
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Sums amount and tax for one GL code, invoice and tax rate. The tag narrows rows further:
        /// payment tags split by deposit and, in Period mode, by payment direction, and expense
        /// tags by ExcludeOthers. An InvoiceID of zero matches only transactions whose InvoiceID is
        /// also zero.
        /// </summary>
        private void getBalances(string pSelectedGLCode, int pInvoiceID, TagStruct pTag, double pTaxPerc, out decimal balance, out decimal taxBalance)
        {
            balance = 0.0m;
            taxBalance = 0.0m;

            try
            {
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int x = 0; x < mReportData.Transactions.Count; x++)
                    {
                        if (this.mAccountingType != ReportAccountingType.Period && this.mReportData.Transactions[x].ReconID != mReconID && !this.mReportData.Transactions[x].IsReversal)
                            continue;

                        if (pSelectedGLCode != mReportData.Transactions[x].GLCode)
                            continue;

                        if (pInvoiceID != mReportData.Transactions[x].InvoiceID)
                            continue;

                        if (pTaxPerc != mReportData.Transactions[x].TaxPercentage)
                            continue;

                        if (pTag.IsPayment)
                        {
                            // Same deposit rule as elsewhere: the tag's IsDeposit must equal
                            // whether the row takes effect after the close date.
                            if (pTag.IsDeposit != mReportData.Balances.CloseDate < mReportData.Transactions[x].EffectiveDate)
                                continue;

                            // The payment-direction split applies only in Period mode. For
                            // payments made it drops invoiced PayOuts; for others it drops PayOuts
                            // without an invoice.
                            if (this.mAccountingType == ReportAccountingType.Period)
                            {
                                if (pTag.IsPaymentMade)
                                {
                                    if (mReportData.Transactions[x].PaymentTypeID == (int)PaymentTypeConsts.PayOut && mReportData.Transactions[x].InvoiceID > 0)
                                        continue;
                                }
                                else
                                {
                                    if (mReportData.Transactions[x].PaymentTypeID == (int)PaymentTypeConsts.PayOut)
                                    {
                                        if (mReportData.Transactions[x].InvoiceID <= 0)
                                            continue;
                                    }
                                }
                            }

                        }

                        // Unlike getBalances(gl, tax, ..., isExpenseType, excludeOthers), the
                        // ExcludeOthers match here applies in every accounting mode.
                        if (pTag.IsExpense)
                        {
                            if (pTag.ExcludeOthers != mReportData.Transactions[x].ExcludeFromOthers)
                                continue;
                        }

                        balance += mReportData.Transactions[x].Amount;
                        taxBalance += mReportData.Transactions[x].TaxAmount;

                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Sums one component of the GRV invoices, optionally for one supplier: the delivery fee,
        /// the discount, or the invoice amount. pDeliveryFee is checked first, so it wins when both
        /// flags are set.
        /// </summary>
        private void getGRVBalances(string pSupplierName, bool pDeliveryFee, bool pDiscount, out decimal pBalance, out decimal pTaxBalance)
        {
            pBalance = 0.0m;
            pTaxBalance = 0.0m;

            try
            {
                if (this.mReportData.GRVInvoices != null && this.mReportData.GRVInvoices.Count > 0)
                {
                    for (int x = 0; x < this.mReportData.GRVInvoices.Count; x++)
                    {
                        // An empty or null supplier name includes every supplier.
                        if (!string.IsNullOrEmpty(pSupplierName))
                        {
                            if (pSupplierName != this.mReportData.GRVInvoices[x].SupplierName)
                                continue;
                        }

                        if (pDeliveryFee)
                        {
                            pBalance += this.mReportData.GRVInvoices[x].DeliveryFee;
                            pTaxBalance += this.mReportData.GRVInvoices[x].DeliveryFeeTax;
                        }
                        else if (pDiscount)
                        {
                            pBalance += this.mReportData.GRVInvoices[x].Discount;

                            // Discount tax is added only for invoices whose discount includes tax.
                            // It is computed by SdlCache.CalcTax from the discount and the
                            // invoice's tax rate.
                            if (this.mReportData.GRVInvoices[x].DiscountIncTax)
                                pTaxBalance += SdlCache.CalcTax(this.mReportData.GRVInvoices[x].Discount, this.mReportData.GRVInvoices[x].TaxPerc);
                        }
                        else 
                        {
                            pBalance += this.mReportData.GRVInvoices[x].Amount;
                            pTaxBalance += this.mReportData.GRVInvoices[x].TaxAmount;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Sums GRV detail lines, optionally for one supplier, split between general-expense
        /// products and stock. Stock can be totalled either as zero-rated lines without tax
        /// (pExclTax) or as taxed lines with tax included.
        /// </summary>
        private void getGRVBalances(bool pGeneralExpense, bool pExclTax, string pSupplierName, out decimal pBalance, out decimal pTaxBalance)
        {
            decimal unitDiscountedPrice = 0.0m;
            decimal inclusivePrice = 0.0m;

            pBalance = 0.0m;
            pTaxBalance = 0.0m;

            try
            {
                if (this.mReportData.GRVInvoices != null && this.mReportData.GRVInvoices.Count > 0)
                {
                    for (int x = 0; x < this.mReportData.GRVInvoices.Count; x++)
                    {
                        if (!string.IsNullOrEmpty(pSupplierName))
                        {
                            if (pSupplierName != this.mReportData.GRVInvoices[x].SupplierName)
                                continue;
                        }

                        // Details is read without a null check; a null list throws and the catch
                        // logs it with the partial totals left as they are.
                        for (int y = 0; y < this.mReportData.GRVInvoices[x].Details.Count; y++)
                        {
                            // The net line value is UnitPrice times the units kept (received minus
                            // returned), plus Discount as stored. Example: a price of 10, 5
                            // received and 1 returned gives 40; a stored Discount of -4 brings it
                            // to 36.
                            unitDiscountedPrice = this.mReportData.GRVInvoices[x].Details[y].UnitPrice * (this.mReportData.GRVInvoices[x].Details[y].UnitsReceived - this.mReportData.GRVInvoices[x].Details[y].UnitsReturned);
                            unitDiscountedPrice += this.mReportData.GRVInvoices[x].Details[y].Discount;

                            // The inclusive price scales the net value by (100 + TaxPercentage) /
                            // 100. The difference between the two is the line's tax.
                            inclusivePrice = unitDiscountedPrice * (decimal)((100 + this.mReportData.GRVInvoices[x].Details[y].TaxPercentage) / 100);

                            // SdlCache.IsGeneralExpense decides whether a product ID belongs to
                            // the general-expense total or the stock total.
                            bool isGEProduct = SdlCache.IsGeneralExpense(this.mReportData.GRVInvoices[x].Details[y].ProductID);

                            // General-expense lines are summed tax-inclusive at every tax rate,
                            // including zero, and pExclTax has no effect on them.
                            if (pGeneralExpense && isGEProduct)
                            {
                                pBalance += inclusivePrice;
                                pTaxBalance += (inclusivePrice - unitDiscountedPrice);
                            }
                            else if (!pGeneralExpense && !isGEProduct)
                            {
                                // With pExclTax set, only zero-rated stock lines are added, at net
                                // value and with no tax. Without it, only taxed stock lines are
                                // added, tax-inclusive. Each stock line therefore lands in exactly
                                // one of the two views.
                                if (pExclTax)
                                {
                                    if (this.mReportData.GRVInvoices[x].Details[y].TaxPercentage == 0)
                                        pBalance += unitDiscountedPrice;
                                }
                                else
                                {
                                    if (this.mReportData.GRVInvoices[x].Details[y].TaxPercentage != 0)
                                    {
                                        pBalance += inclusivePrice;
                                        pTaxBalance += (inclusivePrice - unitDiscountedPrice);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        #endregion Methods

        #region Event Handlers

        /// <summary>
        /// Closes the form without exporting anything.
        /// </summary>
        private void CloseButton_Click(Object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Both export buttons call DoExport and differ only in the flag passed; this one passes
        /// false. A true result shows the reports path with Custom\Temp\ added, and a false result
        /// shows a generic error.
        /// </summary>
        private void buttonExportSummary_Click(object sender, EventArgs e)
        {
            if (DoExport(false))
                MessageBox.Show("Report successfully exported to : " + SdlDB.DefaultReportsPath + "Custom\\Temp\\", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("Error exporting report", "Accounting Summary Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Passes true to DoExport and reports the outcome with the same messages as the summary
        /// export button.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            if (DoExport(true))
                MessageBox.Show("Report successfully exported to : " + SdlDB.DefaultReportsPath + "Custom\\Temp\\", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("Error exporting report", "Accounting Summary Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion Event Handlers

    }
}
