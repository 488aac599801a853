/*
 * Expands and collapses grouped ledger lines in the accounting summary list by rebuilding the
 * whole row list on every toggle. expandALL keeps picking the first parent row marked "+" or "-"
 * and passes it to printReport. printReport walks mItems and uses expandLineItem to find the rows
 * in the clicked line's group. It returns a new list in which the parent's marker is flipped and
 * its detail rows are either generated from mReportData or dropped. Detail rows are recognised
 * later by their indented or empty caption, their tag fields and their fore colour. printReport
 * reads mItems, mReportData, mAccountingType, mReconID, mInvoices and mTaxPercIndex, and caches
 * mActiveVenue; expandALL writes each result back into mItems before the next toggle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class AccountingSummaryExport : FormTemplate
    {
        /// <summary>
        /// Treats both the SQL minimum date and DateTime.MinValue as "no date". Either can come
        /// back for an unset ReturnedDate.
        /// </summary>
        private bool isDateMinValue(DateTime pDate)
        {
            // SqlDateTime.MinValue.Value is the earliest value of the SQL datetime type, which is
            // later than DateTime.MinValue. So a date read back empty from such a column and a
            // date never set in code both count as no date. Any other date, however early, is
            // treated as real.
            return pDate == System.Data.SqlTypes.SqlDateTime.MinValue.Value || pDate == DateTime.MinValue;
        }

        private void ASEListView_Clicked(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Toggles one parent at a time and then rescans from the start. printReport replaces
        /// mItems, so the loop cannot keep iterating the old array. It ends when a full pass finds
        /// no row with the wanted prefix. Each pass costs a full rebuild, so expanding n parents
        /// takes n rebuilds.
        /// </summary>
        private void expandALL(bool pExpand)
        {
            // lExec starts true so that the first scan always runs. Each pass clears it and sets
            // it again only when a parent was toggled, so the loop stops after the first pass that
            // changes nothing.
            bool lExec = true;
            while (lExec)
            {
                lExec = false;
                List<ListViewItem> lItems;
                // Scanning from index 0 toggles the topmost matching parent first. Parents already
                // toggled carry the opposite marker, so later passes skip them. Example: rows A(+)
                // and B(+). Pass one expands A, giving A(-), then A's detail rows, then B(+). Pass
                // two finds B at its new, higher index. Pass three finds no "+" and ends the loop,
                // after three scans and two rebuilds.
                for (int i = 0; i < mItems.Length; i++)
                {
                    // Only the first column carries the marker. Every generated detail row starts
                    // with two spaces or has an empty caption, so none of them ever matches here.
                    // Collapsing all looks for "-" rows, and expanding all looks for "+" rows.
                    if ((pExpand && mItems[i].SubItems[0].Text.StartsWith("+")) ||
                       (!pExpand && mItems[i].SubItems[0].Text.StartsWith("-")))
                    {
                        lExec = true;
                        // Rows the toggle adds or removes change the indexes, so the break below
                        // is needed before mItems is read again.
                        printReport(mItems[i], out lItems);
                        // The returned list is copied into a new array of exactly its length. That
                        // array becomes the row list that the next scan and the next printReport
                        // call read.
                        mItems = new ListViewItem[lItems.Count];
                        lItems.CopyTo(mItems);
                        // Clearing lItems after the copy leaves mItems alone, because the array
                        // already holds its own references to the same items.
                        lItems.Clear();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole visible row list with pItem toggled and returns it in pItems. A "+"
        /// parent is cloned with "-" and followed by its detail rows. A "-" parent is copied with
        /// "+" and its detail rows are left out. Any exception is logged, and pItems keeps whatever
        /// was added before the failure.
        /// </summary>
        private void printReport(ListViewItem pItem, out List<ListViewItem> pItems)
        {
            // lReservationID is shared by every transaction row built in this call and is reset
            // before each row that uses it.
            string lReservationID = string.Empty;
            // pItems is created before the try, so the caller receives a non-null list even when
            // the very first statement inside the try throws.
            pItems = new List<ListViewItem>();

            try
            {
                // lTag holds the clicked row's GL code and its payment, deposit, section and
                // exclusion flags. Every candidate row in mItems is compared against it.
                TagStruct lTag = (TagStruct)pItem.Tag;
                // Each generated row gets a fresh TagStruct in lItemTag, so fields set for one
                // detail row never carry over into the next.
                TagStruct lItemTag = new TagStruct();
                // lInvoiceIDs lives for a single printReport call. It only stops duplicates within
                // this one expansion, not across different lines or later toggles.
                List<int> lInvoiceIDs = new List<int>();

                // lTaxPercentage comes from the clicked row's text, not from its tag. It is passed
                // to getBalances and written onto invoice rows, while the transaction filters
                // further down compare against lTag.TaxPercentage instead.
                double lTaxPercentage = 0.00;

                try
                {
                    // The tax-percentage column may be missing or empty on total lines. In that
                    // case lTaxPercentage stays 0.00. The empty catch also leaves it at 0.00 when
                    // the text does not parse.
                    if (pItem.SubItems.Count > mTaxPercIndex && pItem.SubItems[mTaxPercIndex] != null && !string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text))
                    {
                        lTaxPercentage = Convert.ToDouble(pItem.SubItems[mTaxPercIndex].Text);
                    }
                }
                catch { }

                // lItem holds the clone of whichever group row is being kept or flipped before it
                // goes into pItems.
                ListViewItem lItem = null;
                // Rows are visited in their current order, and each is added at most once. The
                // rebuilt list therefore keeps the old order, with generated detail rows inserted
                // directly after the expanded parent.
                foreach (ListViewItem listViewItem in mItems)
                {
                    // A row whose Tag is null is neither examined nor added, so it is not part of
                    // the rebuilt list.
                    if (listViewItem.Tag != null)
                    {
                        TagStruct tag = (TagStruct)listViewItem.Tag;
                        // expandLineItem receives the candidate's tag as its third argument and
                        // the clicked row's tag as its fourth. A true result puts the row in the
                        // clicked line's group, where it is expanded, flipped or dropped; a false
                        // result sends it to the keep-or-remove checks in the else branch.
                        if (expandLineItem(pItem, listViewItem, tag, lTag))
                        {
                            // Only a collapsed row ("+") with the same GL caption in column 1 is
                            // the one being expanded. Its detail rows are generated from
                            // mReportData rather than copied from mItems.
                            if (listViewItem.SubItems[0].Text.StartsWith("+") && listViewItem.SubItems[1].Text == pItem.SubItems[1].Text)
                            {
                                // The clone stands in for the parent in the new list. Turning "+"
                                // into "-" marks it as expanded, so a later expand-all pass skips
                                // it and a collapse-all pass picks it up.
                                lItem = (ListViewItem)listViewItem.Clone();
                                lItem.SubItems[0].Text = lItem.SubItems[0].Text.Replace("+", "-");
                                // The parent is added before its detail rows, so they follow it
                                // directly in the rebuilt list.
                                pItems.Add(lItem);

                                // Supplier lines are built from GRV invoices grouped by supplier.
                                // Every other GL line is built from the transaction list.
                                if (lTag.GLCode != mSuppliersGLCode)
                                {
                                    // With no transactions, only the flipped parent is added, and
                                    // the line shows as expanded with nothing under it.
                                    if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                                    {
                                        // The full transaction list is scanned for every
                                        // expansion, so the work grows with the transaction count
                                        // times the number of lines expanded.
                                        for (int i2 = 0; i2 < mReportData.Transactions.Count; i2++)
                                        {
                                            // In non-closing reports, only transactions of the
                                            // current reconciliation appear, plus reversals from
                                            // any reconciliation. Closing reports take every
                                            // transaction.
                                            if (mAccountingType != ReportAccountingType.Close)
                                            {
                                                // Example: with mReconID 7, a transaction from
                                                // reconciliation 5 is shown in a non-closing report
                                                // only when it is a reversal.
                                                if (mReportData.Transactions[i2].ReconID != mReconID)
                                                {
                                                    if (!mReportData.Transactions[i2].IsReversal)
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }

                                            // A transaction belongs to the line only when the GL
                                            // code and the sales, expense and payment kind all
                                            // agree with the line's tag.
                                            if (mReportData.Transactions[i2].GLCode == lTag.GLCode &&
                                                lTag.IsSalesSection == (isSales(mReportData.Transactions[i2])) &&
                                                lTag.IsExpenseSection == (isExpense(mReportData.Transactions[i2])) &&
                                                lTag.IsPayment == (mReportData.Transactions[i2].PaymentTypeID > 0))
                                            {
                                                // In closing reports, invoiced transactions are
                                                // shown once per invoice with totals from
                                                // getBalances, not as single transactions.
                                                if (mReportData.Transactions[i2].InvoiceID > 0 && mAccountingType == ReportAccountingType.Close)
                                                {
                                                    // Payment-made lines never list invoices here. With
                                                    // mInvoices null or empty, no invoice rows appear.
                                                    if (!lTag.IsPaymentMade && mInvoices != null && mInvoices.Count > 0)
                                                    {
                                                        // An invoiced transaction in a closing report whose
                                                        // invoice is not in mInvoices adds nothing. It also
                                                        // never reaches the single-transaction listing,
                                                        // because that is the else of the invoice test.
                                                        if (mInvoices.Contains(mReportData.Transactions[i2].InvoiceID))
                                                        {
                                                            // Non-payment lines take any listed invoice. Payment
                                                            // lines take it only when the deposit flag matches.
                                                            if (!lTag.IsPayment || lTag.IsDeposit == (isDeposit(mReportData.Transactions[i2])))
                                                            {
                                                                // lInvoiceIDs is what stops several transactions of
                                                                // the same invoice from producing duplicate rows.
                                                                if (!lInvoiceIDs.Contains(mReportData.Transactions[i2].InvoiceID))
                                                                {
                                                                    // The ID is recorded before the balance is checked,
                                                                    // so an invoice with a zero balance is also skipped
                                                                    // for the rest of this call.
                                                                    lInvoiceIDs.Add(mReportData.Transactions[i2].InvoiceID);
                                                                    // Both start at zero and are overwritten by
                                                                    // getBalances through its out parameters.
                                                                    decimal lInvoiceAmount = decimal.Zero;
                                                                    decimal lTaxAmount = decimal.Zero;

                                                                    // The row's figures come from getBalances, keyed by
                                                                    // GL code, invoice ID, the parent tag and
                                                                    // lTaxPercentage, and not from this transaction's
                                                                    // own Amount or TaxAmount.
                                                                    getBalances(mReportData.Transactions[i2].GLCode, mReportData.Transactions[i2].InvoiceID, lTag, lTaxPercentage, out lInvoiceAmount, out lTaxAmount);

                                                                    // Invoices whose balance is zero are left out of the
                                                                    // list.
                                                                    if (lInvoiceAmount != decimal.Zero)
                                                                    {
                                                                        if (mAccountingType == ReportAccountingType.Close)
                                                                        {
                                                                            // In closing periods, AdjustNegativeAmount flips the
                                                                            // sign of both the gross amount and the tax, so net
                                                                            // = gross - tax keeps the same sign. For example,
                                                                            // 115.00 with 15.00 tax becomes -115.00 and -15.00,
                                                                            // and net shows -100.00.
                                                                            if (mReportData.Transactions[i2].AdjustNegativeAmount)
                                                                            {
                                                                                lInvoiceAmount = lInvoiceAmount * -1;
                                                                                lTaxAmount = lTaxAmount * -1;
                                                                            }
                                                                        }

                                                                        // The caption is two spaces, the invoice ID, " - "
                                                                        // and the invoice date in the current culture's
                                                                        // short format, for example "  1042 - " followed by
                                                                        // the date. The leading spaces indent the row and
                                                                        // keep it from starting with "+" or "-".
                                                                        ListViewItem lItem2 = new ListViewItem("  " + mReportData.Transactions[i2].InvoiceID.ToString() + " - " + mReportData.Transactions[i2].InvoiceDate.ToShortDateString());
                                                                        lItemTag = new TagStruct();
                                                                        lItemTag.GLCode = lTag.GLCode;
                                                                        lItemTag.InvoiceID = mReportData.Transactions[i2].InvoiceID;
                                                                        // Payment flags are copied only for payment
                                                                        // transactions. For the rest, IsPayment, IsDeposit,
                                                                        // IsPaymentMade and IsInvoiced keep their default
                                                                        // values, and those defaults are what expandLineItem
                                                                        // and the collapse checks compare.
                                                                        if (mReportData.Transactions[i2].PaymentTypeID > 0)
                                                                        {
                                                                            lItemTag.IsPayment = true;
                                                                            lItemTag.IsDeposit = lTag.IsDeposit;
                                                                            lItemTag.IsPaymentMade = lTag.IsPaymentMade;
                                                                            lItemTag.IsInvoiced = lTag.IsInvoiced;
                                                                        }
                                                                        // These fields are copied for every transaction
                                                                        // kind. Section flags are never set on generated
                                                                        // rows, so when the parent has any section flag set
                                                                        // these rows fail expandLineItem and are removed by
                                                                        // the column 1 match in the else branch instead.
                                                                        lItemTag.ExcludeOthers = lTag.ExcludeOthers;
                                                                        lItemTag.IsExpense = lTag.IsExpense;
                                                                        // The parent's parsed percentage is stored here, not
                                                                        // the transaction's, so the tag and the percentage
                                                                        // text at index 10 agree with the parent.
                                                                        lItemTag.TaxPercentage = lTaxPercentage;
                                                                        lItem2.Tag = lItemTag;
                                                                        lItem2.Font = mFont;

                                                                        // Column 1 holds the GL code, which the collapse
                                                                        // branch compares with the parent's column 1.
                                                                        // Columns 2 to 6 hold the GL description and four
                                                                        // empty cells where transaction rows put the
                                                                        // reservation and dates.
                                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].GLCode.ToString());
                                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].GLDescription.ToString());
                                                                        lItem2.SubItems.Add(string.Empty);
                                                                        lItem2.SubItems.Add(string.Empty);
                                                                        lItem2.SubItems.Add(string.Empty);
                                                                        lItem2.SubItems.Add(string.Empty);

                                                                        // The columns after the six text columns are net,
                                                                        // tax, gross and tax percentage. The row matching in
                                                                        // this class relies on the tax percentage sitting at
                                                                        // mTaxPercIndex.
                                                                        lItem2.SubItems.Add((lInvoiceAmount - lTaxAmount).ToString("0.00"));
                                                                        // Example: getBalances returns 230.00 and 30.00. The
                                                                        // row then shows net 200.00, tax 30.00 and gross
                                                                        // 230.00 at indexes 7 to 9, with the parent's
                                                                        // percentage text, such as "15.00", at index 10.
                                                                        lItem2.SubItems.Add(lTaxAmount.ToString("0.00"));
                                                                        lItem2.SubItems.Add(lInvoiceAmount.ToString("0.00"));
                                                                        lItem2.SubItems.Add(lTaxPercentage.ToString("0.00"));

                                                                        // The colour marks the kind of row: blue for
                                                                        // payments, orange for expenses and dark green for
                                                                        // the rest. It is also how later toggles recognise
                                                                        // detail rows, so the colours must stay distinct
                                                                        // from the parent rows.
                                                                        if (mReportData.Transactions[i2].PaymentTypeID > 0)
                                                                        {
                                                                            lItem2.ForeColor = Color.Blue;
                                                                        }
                                                                        else if (mReportData.Transactions[i2].ExpenseTypeID > 0)
                                                                        {
                                                                            lItem2.ForeColor = Color.Orange;
                                                                        }
                                                                        else
                                                                        {
                                                                            lItem2.ForeColor = Color.DarkGreen;
                                                                        }

                                                                        pItems.Add(lItem2);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                else
                                                {
                                                    // Transactions without an invoice, or any
                                                    // transaction outside closing reports, are listed
                                                    // one by one, split by payment, expense and other.
                                                    if (mReportData.Transactions[i2].PaymentTypeID > 0)
                                                    {
                                                        if (lTag.IsPayment)
                                                        {
                                                            // Deposit lines take only payments effective after
                                                            // the close date. The next check gives non-deposit
                                                            // lines only payments on or before it, so every
                                                            // payment falls under exactly one of the two.
                                                            if (!lTag.IsDeposit || lTag.IsDeposit && mReportData.Balances.CloseDate < mReportData.Transactions[i2].EffectiveDate.Date)
                                                            {
                                                                // Example: with CloseDate on day D, a payment
                                                                // effective at 23:00 on D has date D and goes to the
                                                                // non-deposit line, while one effective on D plus
                                                                // one goes to the deposit line.
                                                                if (lTag.IsDeposit || !lTag.IsDeposit && mReportData.Balances.CloseDate >= mReportData.Transactions[i2].EffectiveDate.Date)
                                                                {
                                                                    // Payment-made lines take only uninvoiced payments
                                                                    // of type 20. Other payment lines skip exactly
                                                                    // those, so the two sets never overlap.
                                                                    if (lTag.IsPaymentMade)
                                                                    {
                                                                        if (mReportData.Transactions[i2].InvoiceID > 0)
                                                                        {
                                                                            continue;
                                                                        }
                                                                        if (mReportData.Transactions[i2].PaymentTypeID != (int)PaymentTypeConsts.PayOut)
                                                                        {
                                                                            continue;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // A PayOut payment that is tied to an invoice is
                                                                        // still listed under other payment lines, because
                                                                        // only uninvoiced PayOut payments belong to the
                                                                        // payment-made line.
                                                                        if (mReportData.Transactions[i2].PaymentTypeID == (int)PaymentTypeConsts.PayOut && mReportData.Transactions[i2].InvoiceID <= 0)
                                                                        {
                                                                            continue;
                                                                        }
                                                                    }
                                                                    // Payments show only the gross amount, in the last
                                                                    // column, with the net, tax and tax-percentage
                                                                    // columns left empty.
                                                                    decimal lAmount = mReportData.Transactions[i2].Amount;

                                                                    // As with invoice rows, the sign is flipped only in
                                                                    // closing reports. Other reports show the stored
                                                                    // amount as it is.
                                                                    if (mAccountingType == ReportAccountingType.Close)
                                                                    {
                                                                        if (mReportData.Transactions[i2].AdjustNegativeAmount)
                                                                        {
                                                                            lAmount = lAmount * -1;
                                                                        }
                                                                    }

                                                                    // The reservation is reset for every row so a value
                                                                    // from an earlier transaction cannot carry over. A
                                                                    // ReservationID of zero or less leaves the cell
                                                                    // empty.
                                                                    lReservationID = string.Empty;
                                                                    if (mReportData.Transactions[i2].ReservationID > 0)
                                                                    {
                                                                        lReservationID = mReportData.Transactions[i2].ReservationID.ToString();
                                                                    }

                                                                    // Every payment row is captioned with the same
                                                                    // report-level debtor, except deposit rows, which
                                                                    // may switch to the venue's deposit code.
                                                                    string lDebtor = mReportData.Balances.Debtor;
                                                                    if (lTag.IsDeposit)
                                                                    {
                                                                        // The venue is fetched once and cached in
                                                                        // mActiveVenue for later rows. Its deposit code
                                                                        // replaces the debtor only when it is non-empty.
                                                                        if (mActiveVenue == null)
                                                                        {
                                                                            // If the lookup returns null, mActiveVenue stays
                                                                            // null and the next deposit row asks the server
                                                                            // again. Once it is set, this method reuses it for
                                                                            // later rows and later calls and never clears it.
                                                                            mActiveVenue = SdlDB.DBServer.GetActiveVenue();
                                                                        }

                                                                        if (mActiveVenue != null && !string.IsNullOrEmpty(mActiveVenue.PastelDepositCode))
                                                                        {
                                                                            lDebtor = mActiveVenue.PastelDepositCode;
                                                                        }
                                                                    }

                                                                    // As with invoice rows, the two leading spaces keep
                                                                    // the caption from starting with "+" or "-", so
                                                                    // expandALL never treats this row as a parent.
                                                                    ListViewItem lItem2 = new ListViewItem("  " + lDebtor);
                                                                    lItemTag = new TagStruct();
                                                                    lItemTag.GLCode = lTag.GLCode;
                                                                    // Unlike invoice rows, transaction rows carry the
                                                                    // transaction, reservation and account IDs in their
                                                                    // tag.
                                                                    lItemTag.TransactionID = mReportData.Transactions[i2].TransactionID;
                                                                    lItemTag.ReservationID = mReportData.Transactions[i2].ReservationID;
                                                                    lItemTag.AccountID = mReportData.Transactions[i2].AccountID;
                                                                    lItemTag.IsPayment = true;
                                                                    // This compares the date part of EffectiveDate,
                                                                    // as the filter above does. A payment later on the
                                                                    // close date itself is therefore not tagged as a
                                                                    // deposit here.
                                                                    lItemTag.IsDeposit = mReportData.Balances.CloseDate < mReportData.Transactions[i2].EffectiveDate.Date;
                                                                    lItemTag.IsPaymentMade = lTag.IsPaymentMade;
                                                                    lItemTag.IsInvoiced = lTag.IsInvoiced;
                                                                    lItem2.Tag = lItemTag;
                                                                    lItem2.Font = mFont;

                                                                    // Columns 1 to 6 hold the GL code, description,
                                                                    // reservation, effective date, bank date and created
                                                                    // date.
                                                                    lItem2.SubItems.Add(mReportData.Transactions[i2].GLCode);
                                                                    lItem2.SubItems.Add(mReportData.Transactions[i2].Description);
                                                                    lItem2.SubItems.Add(lReservationID);
                                                                    lItem2.SubItems.Add(mReportData.Transactions[i2].EffectiveDate.ToShortDateString());
                                                                    lItem2.SubItems.Add(mReportData.Transactions[i2].BankDate.ToShortDateString());
                                                                    lItem2.SubItems.Add(mReportData.Transactions[i2].CreatedDate.ToShortDateString());

                                                                    // The four empty cells fill indexes 7 to 10, so the
                                                                    // amount lands at index 11, one past the
                                                                    // tax-percentage index used by other detail rows.
                                                                    // Index 10 exists with empty text, and the tax
                                                                    // checks in expandLineItem and the collapse branch
                                                                    // treat it as an empty value.
                                                                    lItem2.SubItems.Add(string.Empty);
                                                                    lItem2.SubItems.Add(string.Empty);
                                                                    lItem2.SubItems.Add(string.Empty);
                                                                    lItem2.SubItems.Add(string.Empty);
                                                                    lItem2.SubItems.Add(lAmount.ToString("0.00"));

                                                                    lItem2.ForeColor = Color.Blue;
                                                                    pItems.Add(lItem2);

                                                                }
                                                            }
                                                        }
                                                    }

                                                    else if (mReportData.Transactions[i2].ExpenseTypeID > 0)
                                                    {
                                                        // In closing reports, an expense is listed only
                                                        // under the line whose ExcludeOthers matches the
                                                        // transaction's ExcludeFromOthers.
                                                        if (mAccountingType == ReportAccountingType.Close)
                                                        {
                                                            if (lTag.ExcludeOthers != mReportData.Transactions[i2].ExcludeFromOthers)
                                                            {
                                                                continue;
                                                            }
                                                        }

                                                        lReservationID = string.Empty;
                                                        if (mReportData.Transactions[i2].ReservationID > 0)
                                                        {
                                                            lReservationID = mReportData.Transactions[i2].ReservationID.ToString();
                                                        }

                                                        // When the parent line has no tax percentage,
                                                        // expenses are listed with the gross amount only.
                                                        // Otherwise only expenses at the parent's tax
                                                        // percentage are listed, with net and tax split.
                                                        if (pItem.SubItems.Count <= mTaxPercIndex || pItem.SubItems[mTaxPercIndex] == null || string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text))
                                                        {
                                                            // When the parent has no percentage, the full Amount
                                                            // is shown as gross and TaxAmount is not read at
                                                            // all.
                                                            decimal lExpenseAmount = mReportData.Transactions[i2].Amount;

                                                            if (mAccountingType == ReportAccountingType.Close)
                                                            {
                                                                if (mReportData.Transactions[i2].AdjustNegativeAmount)
                                                                {
                                                                    lExpenseAmount = lExpenseAmount * -1;
                                                                }
                                                            }

                                                            // Expense rows are always captioned with the report
                                                            // debtor, with no deposit-code substitution.
                                                            ListViewItem lItem2 = new ListViewItem("  " + mReportData.Balances.Debtor);
                                                            lItemTag = new TagStruct();
                                                            lItemTag.GLCode = lTag.GLCode;
                                                            lItemTag.TransactionID = mReportData.Transactions[i2].TransactionID;
                                                            lItemTag.ReservationID = mReportData.Transactions[i2].ReservationID;
                                                            lItemTag.AccountID = mReportData.Transactions[i2].AccountID;
                                                            lItemTag.ExcludeOthers = lTag.ExcludeOthers;
                                                            lItemTag.IsExpense = lTag.IsExpense;
                                                            // The tag keeps the transaction's own percentage
                                                            // even though this row shows no percentage column.
                                                            lItemTag.TaxPercentage = mReportData.Transactions[i2].TaxPercentage;
                                                            lItem2.Tag = lItemTag;
                                                            lItem2.Font = mFont;

                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].GLCode);
                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].Description);
                                                            lItem2.SubItems.Add(lReservationID);
                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].EffectiveDate.ToShortDateString());
                                                            // The bank-date cell stays empty for expenses.
                                                            lItem2.SubItems.Add(string.Empty);
                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].CreatedDate.ToShortDateString());

                                                            // Two empty cells at indexes 7 and 8 put the amount
                                                            // at index 9, the gross column. Counting the
                                                            // caption, the row ends with ten subitems, so it has
                                                            // no column at index 10.
                                                            lItem2.SubItems.Add(string.Empty);
                                                            lItem2.SubItems.Add(string.Empty);
                                                            lItem2.SubItems.Add(lExpenseAmount.ToString("0.00"));

                                                            lItem2.ForeColor = Color.Orange;
                                                            pItems.Add(lItem2);
                                                        }

                                                        else if (mReportData.Transactions[i2].TaxPercentage == lTag.TaxPercentage)
                                                        {
                                                            // This branch needs the transaction's percentage to
                                                            // equal the tag's exactly under ==. An expense at
                                                            // any other rate adds nothing under this parent.
                                                            decimal lExpenseAmount = mReportData.Transactions[i2].Amount;
                                                            decimal lTaxAmount = mReportData.Transactions[i2].TaxAmount;

                                                            // Example in a closing report with
                                                            // AdjustNegativeAmount set: Amount 57.50 and
                                                            // TaxAmount 7.50 become -57.50 and -7.50, and the
                                                            // row shows -50.00, -7.50 and -57.50.
                                                            if (mAccountingType == ReportAccountingType.Close)
                                                            {
                                                                if (mReportData.Transactions[i2].AdjustNegativeAmount)
                                                                {
                                                                    lExpenseAmount = lExpenseAmount * -1;
                                                                    lTaxAmount = lTaxAmount * -1;
                                                                }
                                                            }

                                                            ListViewItem lItem2 = new ListViewItem("  " + mReportData.Balances.Debtor);
                                                            lItemTag = new TagStruct();
                                                            lItemTag.GLCode = lTag.GLCode;
                                                            lItemTag.TransactionID = mReportData.Transactions[i2].TransactionID;
                                                            lItemTag.ReservationID = mReportData.Transactions[i2].ReservationID;
                                                            lItemTag.AccountID = mReportData.Transactions[i2].AccountID;
                                                            lItemTag.TaxPercentage = mReportData.Transactions[i2].TaxPercentage;
                                                            lItem2.Tag = lItemTag;
                                                            lItem2.Font = mFont;

                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].GLCode);
                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].Description);
                                                            lItem2.SubItems.Add(lReservationID);
                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].EffectiveDate.ToShortDateString());
                                                            lItem2.SubItems.Add(string.Empty);
                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].CreatedDate.ToShortDateString());

                                                            lItem2.SubItems.Add((lExpenseAmount - lTaxAmount).ToString("0.00"));
                                                            lItem2.SubItems.Add(lTaxAmount.ToString("0.00"));
                                                            lItem2.SubItems.Add(lExpenseAmount.ToString("0.00"));
                                                            lItem2.SubItems.Add(mReportData.Transactions[i2].TaxPercentage.ToString("0.00"));

                                                            lItem2.ForeColor = Color.Orange;
                                                            pItems.Add(lItem2);
                                                        }
                                                    }

                                                    else if (mReportData.Transactions[i2].TaxPercentage == lTag.TaxPercentage)
                                                    {
                                                        // Levy transactions skip the sales and returns
                                                        // filtering. A transaction counts as returned only
                                                        // when it has both a real ReturnedDate and
                                                        // IsReturned. Returned transactions are kept out of
                                                        // the sales section, and transactions with neither a
                                                        // date nor the flag are kept out of the returns
                                                        // section.
                                                        if (mReportData.Transactions[i2].LevyID <= 0)
                                                        {
                                                            // Tracing the two checks: a real date with
                                                            // IsReturned true is kept only out of sales lines; a
                                                            // min date with IsReturned false is kept only out of
                                                            // returns lines. A real date with IsReturned false,
                                                            // or a min date with IsReturned true, passes both
                                                            // checks, so it is listed under sales and returns
                                                            // lines alike.
                                                            if (!isDateMinValue(mReportData.Transactions[i2].ReturnedDate))
                                                            {
                                                                if (mReportData.Transactions[i2].IsReturned)
                                                                {
                                                                    if (lTag.IsSalesSection)
                                                                    {
                                                                        continue;
                                                                    }
                                                                }
                                                            }

                                                            if (isDateMinValue(mReportData.Transactions[i2].ReturnedDate))
                                                            {
                                                                if (!mReportData.Transactions[i2].IsReturned)
                                                                {
                                                                    if (lTag.IsReturnsSection)
                                                                    {
                                                                        continue;
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        lReservationID = string.Empty;
                                                        if (mReportData.Transactions[i2].ReservationID > 0)
                                                        {
                                                            lReservationID = mReportData.Transactions[i2].ReservationID.ToString();
                                                        }

                                                        ListViewItem lItem2 = new ListViewItem("  " + mReportData.Balances.Debtor);
                                                        lItemTag = new TagStruct();
                                                        lItemTag.GLCode = lTag.GLCode;
                                                        lItemTag.TransactionID = mReportData.Transactions[i2].TransactionID;
                                                        lItemTag.ReservationID = mReportData.Transactions[i2].ReservationID;
                                                        lItemTag.AccountID = mReportData.Transactions[i2].AccountID;
                                                        lItemTag.TaxPercentage = mReportData.Transactions[i2].TaxPercentage;
                                                        lItem2.Tag = lItemTag;
                                                        lItem2.Font = mFont;

                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].GLCode);
                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].Description);
                                                        lItem2.SubItems.Add(lReservationID);
                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].EffectiveDate.ToShortDateString());
                                                        lItem2.SubItems.Add(string.Empty);
                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].CreatedDate.ToShortDateString());

                                                        // Sales rows show net, tax and gross exactly as
                                                        // stored. Unlike payments and expenses, no closing
                                                        // sign adjustment is applied here.
                                                        lItem2.SubItems.Add((mReportData.Transactions[i2].Amount - mReportData.Transactions[i2].TaxAmount).ToString("0.00"));
                                                        // Example: Amount 115.00 and TaxAmount 15.00 at 15
                                                        // percent give net 100.00, tax 15.00, gross 115.00
                                                        // and "15.00". A negative stored amount stays
                                                        // negative even in a closing report.
                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].TaxAmount.ToString("0.00"));
                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].Amount.ToString("0.00"));
                                                        lItem2.SubItems.Add(mReportData.Transactions[i2].TaxPercentage.ToString("0.00"));

                                                        lItem2.ForeColor = Color.DarkGreen;
                                                        pItems.Add(lItem2);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For supplier lines, the caption must match exactly, because
                                    // every supplier line shares the same GL code.
                                    if (listViewItem.SubItems[0].Text == pItem.SubItems[0].Text)
                                    {
                                        // lValue is local to this expansion, so each supplier name
                                        // appears once under each supplier caption that is
                                        // expanded.
                                        List<string> lValue = new List<string>();

                                        // With no GRV invoices, only the flipped supplier caption
                                        // is added.
                                        if (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0)
                                        {
                                            for (int i2 = 0; i2 < mReportData.GRVInvoices.Count; i2++)
                                            {
                                                // lValue keeps one row per supplier name, however
                                                // many GRV invoices that supplier has.
                                                if (!lValue.Contains(mReportData.GRVInvoices[i2].SupplierName))
                                                {
                                                    // The name is recorded before the amount check, so a
                                                    // supplier whose amount comes back zero is not tried
                                                    // again for a later invoice in the list.
                                                    lValue.Add(mReportData.GRVInvoices[i2].SupplierName);
                                                    decimal lAmount = decimal.Zero;
                                                    decimal lCostAmount = decimal.Zero;

                                                    // The caption picks which GRV totals getGRVBalances
                                                    // returns. A caption containing "EXCL" selects the
                                                    // exclusive C.O.S. figure. Captions matching none of
                                                    // these leave both amounts at zero, and no rows are
                                                    // added.
                                                    if (pItem.SubItems[0].Text.Contains("General Expenses"))
                                                    {
                                                        // "General Expenses" is tested first, so a caption
                                                        // containing both that text and "C.O.S." takes this
                                                        // path. The caption tests are case-sensitive; only
                                                        // the EXCL test upper-cases the caption, so "Excl"
                                                        // and "excl" also select the exclusive figure.
                                                        getGRVBalances(true, false, mReportData.GRVInvoices[i2].SupplierName, out lAmount, out lCostAmount);
                                                    }
                                                    else if (pItem.SubItems[0].Text.Contains("C.O.S."))
                                                    {
                                                        getGRVBalances(false, pItem.SubItems[0].Text.ToUpper().Contains("EXCL"), mReportData.GRVInvoices[i2].SupplierName, out lAmount, out lCostAmount);
                                                    }
                                                    else if (pItem.SubItems[0].Text.Contains("Delivery Fee"))
                                                    {
                                                        // Delivery fee and discount captions use the
                                                        // getGRVBalances overload that takes the supplier
                                                        // name first, with one flag set for each.
                                                        getGRVBalances(mReportData.GRVInvoices[i2].SupplierName, true, false, out lAmount, out lCostAmount);
                                                    }
                                                    else if (pItem.SubItems[0].Text.Contains("Discount"))
                                                    {
                                                        getGRVBalances(mReportData.GRVInvoices[i2].SupplierName, false, true, out lAmount, out lCostAmount);
                                                    }

                                                    // Only the amount decides here. A supplier with a
                                                    // zero amount but a non-zero cost gets no row.
                                                    if (lAmount != decimal.Zero)
                                                    {
                                                        // The supplier row's caption is empty. expandALL
                                                        // never picks it up, and the null-or-empty test in
                                                        // the flip branch leaves it unchanged.
                                                        ListViewItem lItem1 = new ListViewItem(string.Empty);

                                                        // lTag is reassigned here for the supplier row.
                                                        // Parent records the expanded caption, which lets a
                                                        // later collapse drop these rows.
                                                        lTag = new TagStruct();
                                                        lTag.GLCode = mSuppliersGLCode;
                                                        lTag.SupplierName = mReportData.GRVInvoices[i2].SupplierName;
                                                        lTag.Parent = pItem.SubItems[0].Text;

                                                        lItem1.Tag = lTag;
                                                        lItem1.Font = mFont;

                                                        // Column 1 stays empty and the supplier name goes in
                                                        // column 2.
                                                        lItem1.SubItems.Add(string.Empty);
                                                        lItem1.SubItems.Add(mReportData.GRVInvoices[i2].SupplierName);
                                                        lItem1.SubItems.Add(string.Empty);
                                                        lItem1.SubItems.Add(string.Empty);
                                                        lItem1.SubItems.Add(string.Empty);
                                                        lItem1.SubItems.Add(string.Empty);
                                                        lItem1.SubItems.Add(string.Empty);

                                                        // Cost goes in the net column and the amount in the
                                                        // gross column, leaving tax and tax percentage
                                                        // empty.
                                                        lItem1.SubItems.Add(lCostAmount.ToString("0.00"));
                                                        lItem1.SubItems.Add(string.Empty);
                                                        lItem1.SubItems.Add(string.Empty);
                                                        lItem1.SubItems.Add(lAmount.ToString("0.00"));

                                                        // These rows keep the default fore colour. The
                                                        // colour tests therefore pass over them, and only
                                                        // the tag's Parent ties them to this caption.
                                                        pItems.Add(lItem1);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            else if (listViewItem.ForeColor != Color.DarkGreen &&
                                     listViewItem.ForeColor != Color.Blue &&
                                     listViewItem.ForeColor != Color.Orange &&
                                    (tag.GLCode != mSuppliersGLCode || (tag.Parent != pItem.SubItems[0].Text.Replace("-", "+") && tag.Parent != pItem.SubItems[0].Text.Replace("+", "-"))))
                            {
                                // This keeps any row in the group that is neither a coloured
                                // transaction detail row nor one of this caption's supplier rows.
                                // Coloured detail rows in the group match neither branch and are
                                // dropped, which is how a collapse removes them.
                                lItem = (ListViewItem)listViewItem.Clone();

                                // Turning "-" into "+" marks the row as collapsed. On a collapse
                                // this is the clicked parent itself; on an expand it is any other
                                // expanded row of the same group, whose coloured detail rows are
                                // dropped in the same pass.
                                if (!string.IsNullOrEmpty(lItem.SubItems[0].Text) && lItem.SubItems[0].Text.StartsWith("-"))
                                {
                                    lItem.SubItems[0].Text = lItem.SubItems[0].Text.Replace("-", "+");
                                }

                                pItems.Add(lItem);
                            }
                        }
                        else
                        {
                            // This branch handles rows that do not pass expandLineItem. Detail
                            // rows with the same GL caption are removed only when they are
                            // compatible on tax percentage and flags. Each flag mismatch instead
                            // keeps the row, because it belongs to a sibling line.
                            if (listViewItem.SubItems.Count > 1 && listViewItem.SubItems[1] != null && pItem.SubItems[1] != null && listViewItem.SubItems[1].Text == pItem.SubItems[1].Text)
                            {
                                // Only coloured transaction detail rows can be removed here. Other
                                // rows with the same column 1 text fall through to the supplier
                                // check at the end of the loop body.
                                if (listViewItem.ForeColor == Color.DarkGreen || listViewItem.ForeColor == Color.Blue || listViewItem.ForeColor == Color.Orange)
                                {
                                    // These cases repeat expandLineItem's compatible cases and add
                                    // one more: an empty value on this row against a parent's
                                    // "0.00". The third case reads index 10 directly, which is
                                    // where the invoice, taxed-expense and sales rows put the
                                    // percentage.
                                    if ((pItem.SubItems.Count <= mTaxPercIndex && listViewItem.SubItems.Count <= mTaxPercIndex) ||
                                        (pItem.SubItems.Count <= mTaxPercIndex && listViewItem.SubItems.Count > mTaxPercIndex && listViewItem.SubItems[mTaxPercIndex].Text == "0.00") ||
                                        (pItem.SubItems.Count > mTaxPercIndex && listViewItem.SubItems.Count > mTaxPercIndex && pItem.SubItems[mTaxPercIndex].Text == listViewItem.SubItems[10].Text) ||
                                        (pItem.SubItems.Count > mTaxPercIndex && listViewItem.SubItems.Count > mTaxPercIndex && string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text) && listViewItem.SubItems[mTaxPercIndex].Text == "0.00") ||
                                        (pItem.SubItems.Count > mTaxPercIndex && listViewItem.SubItems.Count > mTaxPercIndex && string.IsNullOrEmpty(listViewItem.SubItems[mTaxPercIndex].Text) && pItem.SubItems[mTaxPercIndex].Text == "0.00") ||
                                        (pItem.SubItems.Count > mTaxPercIndex && listViewItem.SubItems.Count <= mTaxPercIndex && string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text)))
                                    {
                                        // Example: collapsing a non-deposit payment line leaves a
                                        // blue row tagged IsDeposit in place, because the deposit
                                        // flags differ and the row is added before continue.
                                        if (lTag.IsPayment && tag.IsPayment)
                                        {
                                            if (lTag.IsDeposit != tag.IsDeposit)
                                            {
                                                pItems.Add(listViewItem);
                                                continue;
                                            }
                                        }
                                        // ExcludeOthers is compared only in closing reports, as in
                                        // expandLineItem. Outside them, only the payment-made and
                                        // invoiced flags are checked.
                                        if (mAccountingType == ReportAccountingType.Close)
                                        {
                                            if (lTag.ExcludeOthers != tag.ExcludeOthers)
                                            {
                                                pItems.Add(listViewItem);
                                                continue;
                                            }
                                            else
                                            {
                                                if (lTag.IsPaymentMade != tag.IsPaymentMade)
                                                {
                                                    pItems.Add(listViewItem);
                                                    continue;
                                                }
                                                else
                                                {
                                                    // IsInvoiced is compared only when the clicked line
                                                    // is a payment-made line, so rows of invoiced and
                                                    // uninvoiced payment-made lines stay apart.
                                                    if (lTag.IsPaymentMade && lTag.IsInvoiced != tag.IsInvoiced)
                                                    {
                                                        pItems.Add(listViewItem);
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (lTag.IsPaymentMade != tag.IsPaymentMade)
                                            {
                                                pItems.Add(listViewItem);
                                                continue;
                                            }
                                            else
                                            {
                                                // Same invoiced test as in the closing branch,
                                                // applied to non-closing reports.
                                                if (lTag.IsPaymentMade && lTag.IsInvoiced != tag.IsInvoiced)
                                                {
                                                    pItems.Add(listViewItem);
                                                    continue;
                                                }
                                            }
                                        }
                                        // Reaching this point means the tax and every flag agree.
                                        // The row belongs to the clicked line and is left out of
                                        // pItems.
                                        continue;
                                    }

                                    // A coloured row with the same column 1 text but an
                                    // incompatible percentage, such as "15.00" against a parent's
                                    // "0.00", belongs to another rate's line and is kept
                                    // unchanged.
                                    pItems.Add(listViewItem);
                                    continue;
                                }
                            }

                            // Rows from another GL line are kept. Supplier child rows whose Parent
                            // is this caption, in either sign, are dropped by the collapse.
                            if (tag.GLCode != mSuppliersGLCode || (tag.Parent != pItem.SubItems[0].Text.Replace("-", "+") && tag.Parent != pItem.SubItems[0].Text.Replace("+", "-")))
                            {
                                // Most rows outside the clicked group reach this line and are
                                // copied unchanged. A supplier row is kept unless its Parent
                                // equals the clicked caption with its marker written either way.
                                // For example, a row whose Parent is "+ C.O.S." is dropped when "-
                                // C.O.S." is collapsed.
                                pItems.Add(listViewItem);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so expandALL goes on with whatever
                // pItems holds at that point.
                SdlDB.WriteLog(e, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Decides whether pListViewItem belongs to the same ledger line as the clicked pItem, and
        /// so should be expanded or collapsed with it. Every check has to pass. The GL code must
        /// match, the tax-percentage column must be compatible, and the payment, deposit,
        /// close-period, payment-made, invoiced and section flags must agree.
        /// </summary>
        private bool expandLineItem(ListViewItem pItem, ListViewItem pListViewItem, TagStruct itemTag, TagStruct tag)
        {
            // Here tag is the clicked row's tag and itemTag is the candidate's, as printReport
            // passes them. Rows with different GL codes never group, whatever their other flags.
            if (itemTag.GLCode != tag.GLCode)
            {
                return false;
            }

            // Returns false only when at least one row has a tax-percentage column and none of the
            // listed compatible cases holds. The compatible cases are equal text in both rows, a
            // missing parent column against "0.00", an empty parent value against "0.00", and an
            // empty parent value when the other row has no column. When neither row has the
            // column, the check passes.
            if ((pItem.SubItems.Count > mTaxPercIndex || pListViewItem.SubItems.Count > mTaxPercIndex) &&
                (!(pItem.SubItems.Count <= mTaxPercIndex && pListViewItem.SubItems.Count > mTaxPercIndex && pListViewItem.SubItems[mTaxPercIndex].Text == "0.00")) &&
                (!(pItem.SubItems.Count > mTaxPercIndex && pListViewItem.SubItems.Count > mTaxPercIndex && pItem.SubItems[mTaxPercIndex].Text == pListViewItem.SubItems[mTaxPercIndex].Text)) &&
                (!(pItem.SubItems.Count > mTaxPercIndex && pListViewItem.SubItems.Count > mTaxPercIndex && string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text) && pListViewItem.SubItems[mTaxPercIndex].Text == "0.00")) &&
                (!(pItem.SubItems.Count > mTaxPercIndex && pListViewItem.SubItems.Count <= mTaxPercIndex && string.IsNullOrEmpty(pItem.SubItems[mTaxPercIndex].Text))))
            {
                // Example: parent "15.00" with candidate "15.00" passes; parent "15.00" with
                // candidate "0.00" fails; parent "" with candidate "0.00" passes. A candidate with
                // empty text against a parent "0.00" fails here. The comparison is on text, so
                // both sides must have been formatted the same way.
                return false;
            }

            // Payment lines are kept apart by deposit status. A deposit line and a non-deposit
            // line with the same GL code are different totals.
            if (tag.IsPayment && tag.IsDeposit != itemTag.IsDeposit)
            {
                // Only the clicked tag's IsPayment is tested. When the clicked line is not a
                // payment line, deposit flags are not compared at all.
                return false;
            }

            // All supplier lines share mSuppliersGLCode, so the first-column caption is what tells
            // them apart.
            if (tag.GLCode == mSuppliersGLCode && pItem.SubItems[0].Text != pListViewItem.SubItems[0].Text)
            {
                // Supplier detail rows have an empty caption, so under a supplier line they fail
                // here whenever the clicked caption is not empty. printReport then handles them
                // through its Parent test.
                return false;
            }

            // The ExcludeOthers split applies only to closing reports, matching the filter in
            // printReport.
            if (mAccountingType == ReportAccountingType.Close)
            {
                if (tag.ExcludeOthers != itemTag.ExcludeOthers)
                {
                    // In non-closing reports, a line and its rows can differ in ExcludeOthers and
                    // still group.
                    return false;
                }
            }

            if (tag.IsPaymentMade != itemTag.IsPaymentMade)
            {
                // A payment-made row and any other row never group, whatever the report type.
                return false;
            }
            // The invoiced flag separates lines only inside the payment-made group.
            if(tag.IsPaymentMade)
            {
                if (tag.IsInvoiced != itemTag.IsInvoiced)
                {
                    return false;
                }
            }

            if (tag.IsSalesSection != itemTag.IsSalesSection)
            {
                // Section flags must match exactly. Generated invoice and transaction rows leave
                // them unset, so they group only with a parent that has none set either.
                return false;
            }

            if (tag.IsReturnsSection != itemTag.IsReturnsSection)
            {
                return false;
            }

            if (tag.IsExpenseSection != itemTag.IsExpenseSection)
            {
                return false;
            }

            // Reaching the end means every check agreed, and the candidate is in the clicked
            // line's group.
            return true;
        }
    }
}
