/*
 * Lets a user match unallocated payments and expenses against open invoices, for either one
 * reservation or one account, and saves each match through the database server. In reservation
 * mode (ReservationID above zero) the rows come from mGuestPaymentsAndInvoices, which
 * getUnallocatedPayments refills on every call. Otherwise they come from mDebtor, loaded by
 * account ID. Clicking an unallocated row calls doAllocation, which puts the row's absolute
 * remainder and transaction ID into PayBalanceTextBox. Clicking invoices then proposes an amount,
 * and AllocateButton_Click saves allocations, updates reservation balances and rebuilds both
 * lists. loadInvoices must run after getUnallocatedPayments, because in reservation mode it reads
 * the data that method loads, and the list-cell text passed between handlers is parsed back with
 * Convert.ToDecimal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhPayAllocate : FormTemplate
    {
        #region Private mtd
        /// <summary>
        /// Rebuilds UnallocListView with each payment or expense that still has an unallocated
        /// remainder, where the remainder is its amount minus the sum of PaymentAllocations with
        /// the same transaction ID. Each row holds the date, description and remainder as text, and
        /// the transaction ID in Tag. UnallocListView_Click reads these back by column position, so
        /// the column order must stay fixed and the AmountFormat text must stay parseable by
        /// Convert.ToDecimal.
        /// </summary>
        private void getUnallocatedPayments()
        {
            var upItems = new List<ListViewItem>();
            // In reservation mode the data is fetched fresh for the reservation, contact and
            // account on every call, so a refresh after an allocation picks up the new allocations
            // without touching mDebtor.
            if (mTag.ReservationID > 0)
            {
                var total = 0M;
                // A new struct is passed by ref to the server call, which fills or replaces it;
                // loadInvoices later reads the same field.
                mGuestPaymentsAndInvoices = new ReservationAllocateDetails();
                SdlDB.DBServer.LoadGuestDebtorDetailsForReservation(mTag.ReservationID, mTag.ContactID,
                                                                                          mTag.AccountID,
                                                                                          ref mGuestPaymentsAndInvoices);
                if (mGuestPaymentsAndInvoices.DebtorPayments != null)
                {
                    for (var i = 0; i < mGuestPaymentsAndInvoices.DebtorPayments.Count; i++)
                    {
                        // Reset per row so that one payment's allocations are not carried into the
                        // next payment.
                        total = 0;
                        // Payments flagged mCreditNotePaid are left out of the list.
                        if (!mGuestPaymentsAndInvoices.DebtorPayments[i].mCreditNotePaid)
                        {
                            if (mGuestPaymentsAndInvoices.PaymentAllocations != null)
                            {
                                // Sums every allocation against this payment's transaction ID; if
                                // none match, the sum is 0.
                                total += mGuestPaymentsAndInvoices.PaymentAllocations.Where(
                                    t => t.mTransactionID == mGuestPaymentsAndInvoices.DebtorPayments[i].mTransactionID).Sum(t => t.mAmount);
                            }

                            // A payment is listed only while its remainder is below zero. For
                            // example, amount -200 with -50 allocated leaves -150 and is shown,
                            // while -200 with -200 allocated leaves 0 and is hidden.
                            if ((mGuestPaymentsAndInvoices.DebtorPayments[i].mAmount - total) < 0)
                            {
                                // The second argument is the image index, set to the position in
                                // the source list.
                                var lvItem = new ListViewItem(mGuestPaymentsAndInvoices.DebtorPayments[i].mDate.ToShortDateString(), i);
                                lvItem.SubItems.Add(mGuestPaymentsAndInvoices.DebtorPayments[i].mDescription);
                                lvItem.SubItems.Add((mGuestPaymentsAndInvoices.DebtorPayments[i].mAmount - total).ToString(SdlCache.UserSettings().AmountFormat));
                                // Tag carries the transaction ID that doAllocation later stores in
                                // PayBalanceTextBox.Tag.
                                lvItem.Tag = mGuestPaymentsAndInvoices.DebtorPayments[i].mTransactionID;
                                upItems.Add(lvItem);
                            }
                        }
                    }
                }

                // Expenses are handled in a separate loop because their visibility rule depends on
                // the sign of the original amount.
                if (mGuestPaymentsAndInvoices.DebtorExpenses != null)
                {
                    for (var i = 0; i < mGuestPaymentsAndInvoices.DebtorExpenses.Count; i++)
                    {
                        total = 0;
                        if (!mGuestPaymentsAndInvoices.DebtorExpenses[i].mCreditNotePaid)
                        {
                            // Expenses of type 24 are skipped entirely.
                            if (mGuestPaymentsAndInvoices.DebtorExpenses[i].mExpenseTypeID != 24)
                            {
                                if (mGuestPaymentsAndInvoices.PaymentAllocations != null)
                                {
                                    total += mGuestPaymentsAndInvoices.PaymentAllocations.Where(
                                        t => t.mTransactionID == mGuestPaymentsAndInvoices.DebtorExpenses[i].mTransactionID).Sum(t => t.mAmount);
                                }

                                var showMe = false;

                                // The remainder must keep the sign of the original amount. Amount
                                // 100 with 40 allocated leaves 60 and is shown, while -80 with -80
                                // allocated leaves 0 and is hidden. An amount of exactly zero goes
                                // to the else branch and shows only if its allocations sum above
                                // zero.
                                if (mGuestPaymentsAndInvoices.DebtorExpenses[i].mAmount > 0)
                                {
                                    if (mGuestPaymentsAndInvoices.DebtorExpenses[i].mAmount - total > 0)
                                    {
                                        showMe = true;
                                    }
                                }
                                else
                                {
                                    if (mGuestPaymentsAndInvoices.DebtorExpenses[i].mAmount - total < 0)
                                    {
                                        showMe = true;
                                    }
                                }

                                if (showMe)
                                {
                                    var lvItem = new ListViewItem(mGuestPaymentsAndInvoices.DebtorExpenses[i].mDate.ToShortDateString(),
                                        i);
                                    lvItem.SubItems.Add(mGuestPaymentsAndInvoices.DebtorExpenses[i].mDescription);
                                    lvItem.SubItems.Add((mGuestPaymentsAndInvoices.DebtorExpenses[i].mAmount - total).ToString(SdlCache.UserSettings().AmountFormat));
                                    lvItem.Tag = mGuestPaymentsAndInvoices.DebtorExpenses[i].mTransactionID;
                                    upItems.Add(lvItem);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Account mode works from mDebtor, which initialise loads and the allocation
                // handlers reload after saving. It applies the same rules as reservation mode,
                // plus a date filter.
                var total = 0.0M;
                if (mDebtor.DebtorPayments != null)
                {
                    for (var i = 0; i < mDebtor.DebtorPayments.Count; i++)
                    {
                        // Rows dated after the current moment are left out of the list.
                        if (mDebtor.DebtorPayments[i].mDate <= DateTime.Now)
                        {
                            // set total to zero else it copy the previous record
                            total = 0;
                            if (!mDebtor.DebtorPayments[i].mCreditNotePaid)
                            {
                                if (mDebtor.PaymentAllocations != null)
                                {
                                    total += mDebtor.PaymentAllocations.Where(
                                        t => t.mTransactionID == mDebtor.DebtorPayments[i].mTransactionID).Sum(t => t.mAmount);
                                }

                                if ((mDebtor.DebtorPayments[i].mAmount - total) < 0)
                                {
                                    var lvItem = new ListViewItem(mDebtor.DebtorPayments[i].mDate.ToShortDateString(), i);
                                    lvItem.SubItems.Add(mDebtor.DebtorPayments[i].mDescription);
                                    lvItem.SubItems.Add((mDebtor.DebtorPayments[i].mAmount - total).ToString(SdlCache.UserSettings().AmountFormat));
                                    lvItem.Tag = mDebtor.DebtorPayments[i].mTransactionID;
                                    upItems.Add(lvItem);
                                }
                            }
                        }
                    }
                }

                if (mDebtor.DebtorExpenses != null)
                {
                    for (var i = 0; i < mDebtor.DebtorExpenses.Count; i++)
                    {
                        if (mDebtor.DebtorExpenses[i].mDate <= DateTime.Now)
                        {
                            // set total to zero else it copy the previous record
                            total = 0;
                            if (!mDebtor.DebtorExpenses[i].mCreditNotePaid)
                            {
                                if (mDebtor.DebtorExpenses[i].mExpenseTypeID != 24)
                                {
                                    if (mDebtor.PaymentAllocations != null)
                                    {
                                        total += mDebtor.PaymentAllocations.Where(
                                            t => t.mTransactionID == mDebtor.DebtorExpenses[i].mTransactionID).Sum(t => t.mAmount);
                                    }
                                    var showMe = false;

                                    if (mDebtor.DebtorExpenses[i].mAmount > 0)
                                    {
                                        if ((mDebtor.DebtorExpenses[i].mAmount - total) > 0)
                                            showMe = true;
                                    }
                                    else
                                    {
                                        if ((mDebtor.DebtorExpenses[i].mAmount - total) < 0)
                                            showMe = true;
                                    }

                                    if (showMe)
                                    {
                                        var lvItem = new ListViewItem(mDebtor.DebtorExpenses[i].mDate.ToShortDateString(),
                                            i);
                                        lvItem.SubItems.Add(mDebtor.DebtorExpenses[i].mDescription);
                                        lvItem.SubItems.Add(
                                            (mDebtor.DebtorExpenses[i].mAmount - total).ToString(SdlCache.UserSettings().AmountFormat));
                                        lvItem.Tag = mDebtor.DebtorExpenses[i].mTransactionID;
                                        upItems.Add(lvItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // BeginUpdate and EndUpdate suppress repainting while the list is cleared and refilled
            // in one AddRange.
            UnallocListView.BeginUpdate();
            UnallocListView.Items.Clear();
            UnallocListView.Items.AddRange(upItems.ToArray());
            UnallocListView.EndUpdate();
        }

        /// <summary>
        /// Closes the form with nothing pending, since AllocateButton_Click has already saved each
        /// allocation.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)

        {
            Close();
        }

        /// <summary>
        /// Loads the chosen unallocated row into the allocation panel. The amount is stored as its
        /// absolute value, so -150 becomes 150.00, and the transaction ID goes into
        /// PayBalanceTextBox.Tag, which AllocateButton_Click requires. A transactionID of zero or
        /// less changes nothing.
        /// </summary>
        private void doAllocation(int transactionID, DateTime createdDate, string comments, decimal amount)
        {
            if (transactionID > 0)
            {
                if (amount < 0)
                {
                    amount = amount * -1;
                }
                PayDescriptionLabel.Text = createdDate.ToShortDateString() + " - " + comments;

                PayBalanceTextBox.Text = amount.ToString("0.00");
                PayBalanceTextBox.Tag = transactionID;

                // The panel opens, but the amount box and Allocate button stay disabled until
                // InvListView_Click has checked an invoice selection.
                AllocateGroupBox.Enabled = true;
                AllocateAmountTextBox.Enabled = false;
                AllocateButton.Enabled = false;
            }

        }

        /// <summary>
        /// Rebuilds InvListView with invoices whose balance is non-zero and whose
        /// mCreditNoteTransID is zero or less. The columns are invoice number, date, description,
        /// charges, expenses, total, amount paid and balance. Both click handlers read the balance
        /// at SubItems[7] and the invoice ID in Tag.
        /// </summary>
        private void loadInvoices()
        {
            var invItems = new List<ListViewItem>();

            // In reservation mode this reads mGuestPaymentsAndInvoices as loaded by the last
            // getUnallocatedPayments call, so that method must run first.
            if (mTag.ReservationID > 0)
            {
                if (mGuestPaymentsAndInvoices.DebtorInvoices != null)
                {
                    for (var i = 0; i < mGuestPaymentsAndInvoices.DebtorInvoices.Count; i++)
                    {
                        if (!SdlCache.IsZero(mGuestPaymentsAndInvoices.DebtorInvoices[i].balance))
                        {
                            if (mGuestPaymentsAndInvoices.DebtorInvoices[i].mCreditNoteTransID <= 0)
                            {
                                decimal total = 0;
                                if (mGuestPaymentsAndInvoices.PaymentAllocations != null)
                                {
                                    // Here only allocations of type TransTypeInvoice against this
                                    // invoice count toward the paid column.
                                    total += mGuestPaymentsAndInvoices.PaymentAllocations.Where(
                                        t =>
                                        t.mInvoiceID == mGuestPaymentsAndInvoices.DebtorInvoices[i].mInvoiceID &&
                                        t.mType == TransType.TransTypeInvoice).Sum(t => t.mAmount);
                                }

                                var lvItem =
                                    new ListViewItem(
                                        mGuestPaymentsAndInvoices.DebtorInvoices[i].mInvoiceID.ToString(),
                                        i);

                                lvItem.SubItems.Add(mGuestPaymentsAndInvoices.DebtorInvoices[i].mDate.ToShortDateString());
                                lvItem.SubItems.Add(mGuestPaymentsAndInvoices.DebtorInvoices[i].mDescription);
                                lvItem.SubItems.Add(
                                    mGuestPaymentsAndInvoices.DebtorInvoices[i].mCharges.ToString("0.00"));
                                lvItem.SubItems.Add(
                                    mGuestPaymentsAndInvoices.DebtorInvoices[i].mExpenses.ToString("0.00"));
                                lvItem.SubItems.Add(
                                    mGuestPaymentsAndInvoices.DebtorInvoices[i].mTotal.ToString("0.00"));
                                // The paid column is summed locally, while the balance column is
                                // taken as stored on the invoice record.
                                lvItem.SubItems.Add(total.ToString("0.00"));
                                lvItem.SubItems.Add(
                                    mGuestPaymentsAndInvoices.DebtorInvoices[i].balance.ToString("0.00"));
                                lvItem.Tag = mGuestPaymentsAndInvoices.DebtorInvoices[i].mInvoiceID;
                                invItems.Add(lvItem);
                            }
                        }
                    }
                }
            }
            else
            {
                if (mDebtor.DebtorInvoices != null)
                {
                    for (var i = 0; i < mDebtor.DebtorInvoices.Count; i++)
                    {
                        if (!SdlCache.IsZero(mDebtor.DebtorInvoices[i].balance))
                        {
                            if (mDebtor.DebtorInvoices[i].mCreditNoteTransID <= 0)
                            {
                                decimal total = 0;
                                if (mDebtor.PaymentAllocations != null)
                                {
                                    // In account mode every allocation with a matching invoice ID
                                    // counts toward the paid column, whatever its type.
                                    for (var x = 0; x < mDebtor.PaymentAllocations.Count; x++)
                                    {
                                        if (mDebtor.PaymentAllocations[x].mInvoiceID == mDebtor.DebtorInvoices[i].mInvoiceID)
                                        {
                                            total += mDebtor.PaymentAllocations[x].mAmount;
                                        }
                                    }
                                }

                                var lvItem = new ListViewItem(mDebtor.DebtorInvoices[i].mInvoiceID.ToString(), i);
                                lvItem.SubItems.Add(mDebtor.DebtorInvoices[i].mDate.ToShortDateString());
                                lvItem.SubItems.Add(mDebtor.DebtorInvoices[i].mDescription);
                                lvItem.SubItems.Add(mDebtor.DebtorInvoices[i].mCharges.ToString("0.00"));
                                lvItem.SubItems.Add(mDebtor.DebtorInvoices[i].mExpenses.ToString("0.00"));
                                lvItem.SubItems.Add(mDebtor.DebtorInvoices[i].mTotal.ToString("0.00"));

                                lvItem.SubItems.Add(total.ToString("0.00"));
                                lvItem.SubItems.Add(mDebtor.DebtorInvoices[i].balance.ToString("0.00"));

                                lvItem.Tag = mDebtor.DebtorInvoices[i].mInvoiceID;
                                invItems.Add(lvItem);
                            }
                        }
                    }
                }
            }
            
            InvListView.BeginUpdate();
            InvListView.Items.Clear();
            InvListView.Items.AddRange(invItems.ToArray());
            InvListView.EndUpdate();
        }
        #endregion

        #region Event handlers

        #region Validations

        #endregion

        #region Control Class
        /// <summary>
        /// Runs only when a row is selected and its Tag holds a positive transaction ID. The date,
        /// description and remainder are parsed back from the row's text and passed to
        /// doAllocation.
        /// </summary>
        private void UnallocListView_Click(object sender, EventArgs e)
        {
            if (UnallocListView.SelectedItems.Count > 0 && UnallocListView.FocusedItem.Tag != null && (int)UnallocListView.FocusedItem.Tag > 0)
            {
                doAllocation((int)UnallocListView.FocusedItem.Tag,
                    Convert.ToDateTime(UnallocListView.FocusedItem.SubItems[0].Text),
                    UnallocListView.FocusedItem.SubItems[1].Text,
                    Convert.ToDecimal(UnallocListView.FocusedItem.SubItems[2].Text));
            }
        }

        /// <summary>
        /// Proposes an amount for the selected invoices and enables the controls to allocate it. It
        /// needs a focused unallocated row, whose remainder sign decides which invoices are
        /// allowed. Selected invoice balances are summed, then that sum and the payment balance are
        /// both made positive. The proposal is the sum when it fits the payment, the payment
        /// balance for a single larger invoice, and zero with a message when several invoices
        /// exceed the payment.
        /// </summary>
        private void InvListView_Click(object sender, EventArgs e)
        {
            if (InvListView.SelectedItems.Count > 0 && UnallocListView.FocusedItem != null)
            {
                var amount = 0M;
                var selectAmount = 0M;
                var resultAmount = 0M;

                // PayBalanceTextBox already holds an absolute value from doAllocation; a blank box
                // leaves amount at zero.
                if (PayBalanceTextBox.Text != "" && PayBalanceTextBox.Text.Trim().Length > 0)
                    amount = Convert.ToDecimal(PayBalanceTextBox.Text);

                foreach (ListViewItem item in InvListView.SelectedItems)
                {
                    // Blank balance cells are ignored rather than parsed.
                    if (item.SubItems[7].Text != "" && item.SubItems[7].Text.Trim().Length > 0)
                    {
                        // Stop users from allocating credit to invoices with negative balance
                        if (UnallocListView.FocusedItem != null && (Convert.ToDecimal(UnallocListView.FocusedItem.SubItems[2].Text) > 0 && Convert.ToDecimal(item.SubItems[7].Text) > 0))
                        {
                            // Rejects a positive remainder against a positive balance. Zeroing
                            // selectAmount before breaking makes the result zero, which disables
                            // Allocate below.
                            selectAmount = 0;
                            MessageBox.Show(this, "Cannot allocate positive value to positive balanced invoice", SdlResources.getValue("strAllocate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }

                        // Stop users from allocating debit to invoices with positive balance
                        if (UnallocListView.FocusedItem != null && (Convert.ToDecimal(UnallocListView.FocusedItem.SubItems[2].Text) < 0 && Convert.ToDecimal(item.SubItems[7].Text) < 0))
                        {
                            // The mirror case: a negative remainder cannot go against a negative
                            // balance. Only invoices of the opposite sign, or zero, reach the sum.
                            selectAmount = 0;
                            MessageBox.Show(this, "Cannot allocate negative value to negative balanced invoice", SdlResources.getValue("strAllocate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }

                        // Accepted balances all share one sign, so they cannot cancel each other
                        // out before the sum is made positive.
                        selectAmount += Convert.ToDecimal(item.SubItems[7].Text);
                    }
                }

                // Convert to +ve
                if (amount < 0)
                {
                    amount *= -1;
                }
                // Convert to +ve
                if (selectAmount < 0)
                {
                    selectAmount *= -1;
                }
                // Worked cases with a payment balance of 150, using balance magnitudes after the
                // sign change: one invoice of 200 gives 200 and proposes 150. Invoices of 80 and
                // 50 give 130, which fits, so 130 is proposed. Invoices of 100 and 80 give 180,
                // which does not fit, so 0 is proposed with a message.
                if (amount >= selectAmount)
                {
                    resultAmount = selectAmount;
                }
                else
                {
                    if (InvListView.SelectedItems.Count > 1)
                    {
                        resultAmount = 0;
                        MessageBox.Show(this, SdlResources.getValue("strNotAllMore"), SdlResources.getValue("strAllocate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        resultAmount = amount;
                    }
                }

                if (selectAmount == 0 || resultAmount == 0)
                {
                    // With nothing to allocate, the amount box and the button are both disabled.
                    AllocateAmountTextBox.Enabled = AllocateButton.Enabled = false;
                }
                else
                {
                    // The amount can be edited only for a single invoice. With several invoices,
                    // each one receives its full balance in AllocateButton_Click, so the box only
                    // displays the total.
                    AllocateAmountTextBox.Enabled = InvListView.SelectedItems.Count == 1;
                    AllocateButton.Enabled = true;
                }

                // The proposal is written even when it is zero, and AllocateButton_Click later
                // reads it as the amount.
                AllocateAmountTextBox.Text = resultAmount.ToString("0.00");
            }
        }

        /// <summary>
        /// Saves allocations from the payment in PayBalanceTextBox.Tag to the selected invoices.
        /// With several invoices, each gets its full absolute balance, and the amount box is
        /// compared with the payment balance only afterwards. With one invoice, the typed amount is
        /// first checked against both the payment balance and the invoice balance. After saving,
        /// reservation balances are recalculated, an activity is logged, mDebtor is reloaded and
        /// both lists are rebuilt.
        /// </summary>
        private void AllocateButton_Click(object sender, EventArgs e)
        {
            // Only doAllocation sets this Tag, so nothing is saved until an unallocated row has
            // been chosen.
            if (PayBalanceTextBox.Tag != null)
            {
                if (InvListView.SelectedItems.Count > 1)
                {
                    // The wait cursor covers the loop of server calls and is reset at the end of
                    // this branch.
                    Cursor = Cursors.WaitCursor;

                    var Amount = 0M;
                    var Balance = 0M;
                    var selectValue = 0M;

                    if (AllocateAmountTextBox.Text != "" && AllocateAmountTextBox.Text.Trim().Length > 0)
                        Amount = Convert.ToDecimal(AllocateAmountTextBox.Text);

                    if (PayBalanceTextBox.Text != "" && PayBalanceTextBox.Text.Trim().Length > 0)
                        Balance = Convert.ToDecimal(PayBalanceTextBox.Text);

                    var t = false;
                    foreach (ListViewItem item in InvListView.SelectedItems)
                    {
                        if (item.SubItems[7].Text != "" && item.SubItems[7].Text.Trim().Length > 0)
                        {
                            selectValue = Convert.ToDecimal(item.SubItems[7].Text);
                        }

                        // convert both to +ve for processing
                        if (selectValue < 0)
                        {
                            // Both values are made positive here; the sign is then taken from the
                            // payment's own transaction below.
                            selectValue *= -1;
                        }
                        if (Balance < 0)
                        {
                            Balance *= -1;
                        }

                        var payAmount = 0M;
                        // selectValue is non-negative here, so payAmount becomes -selectValue when
                        // the server reports the transaction as negative, and +selectValue
                        // otherwise. For example, a balance of -80 on a negative transaction is
                        // saved as -80.
                        if (SdlDB.DBServer.IsNegativeAmount((int)PayBalanceTextBox.Tag))
                        {
                            payAmount = selectValue < 0 ? selectValue : selectValue * -1;
                        }
                        else
                        {
                            payAmount = selectValue < 0 ? selectValue * -1 : selectValue;
                        }

                        // Only a successful save updates balances, logs activity and sets t. A
                        // failed save for one invoice is passed over without a message and the
                        // loop continues.
                        if (SdlDB.DBServer.SavePaymentAllocation((int)PayBalanceTextBox.Tag, (int)item.Tag, payAmount, dateTimePickerCreated.Value))
                        {
                            updateResBalance((int)item.Tag);
                            SdlDB.DBServer.AddActivity("User allocated payment(s)", ActivityCategory.ActivityAccounts, (int)item.Tag, SdlCache.ActiveUserID);

                            t = true;
                        }
                    }

                    // re-load the debtor payment information
                    if (t)
                    {
                        // mDebtor is reloaded by account ID only if at least one save succeeded.
                        var maxDate = (DateTime)System.Data.SqlTypes.SqlDateTime.MaxValue;
                        mDebtor = SdlDB.DBServer.LoadAllDebtors(mTag.AccountID, maxDate);
                    }
                    
                    // When the amount equals the whole payment balance, the panel is closed and a
                    // new unallocated row must be picked. Otherwise the panel stays open with both
                    // boxes reset to 0.00. Either way, both lists are rebuilt from fresh data.
                    if (Amount == Balance)
                    {
                        AllocateGroupBox.Enabled = false;
                        UnallocatedGroupBox.Enabled = true;

                        getUnallocatedPayments();
                        loadInvoices();
                    }
                    else
                    {
                        UnallocatedGroupBox.Enabled = true;
                        PayBalanceTextBox.Text = AllocateAmountTextBox.Text = "0.00";

                        getUnallocatedPayments();
                        loadInvoices();
                    }

                    Cursor = Cursors.Default;
                }
                else
                {
                    if (InvListView.SelectedItems.Count == 1)
                    {
                        var amount = 0M;
                        var balance = 0M;
                        var selectAmount = 0M;

                        if (AllocateAmountTextBox.Text != "" && AllocateAmountTextBox.Text.Trim().Length > 0)
                            amount = Convert.ToDecimal(AllocateAmountTextBox.Text);

                        if (PayBalanceTextBox.Text != "" && PayBalanceTextBox.Text.Trim().Length > 0)
                            balance = Convert.ToDecimal(PayBalanceTextBox.Text);

                        // The balance is read from the focused item, which is taken to be the
                        // single selected invoice.
                        if (InvListView.FocusedItem.SubItems[7].Text != "" && InvListView.FocusedItem.SubItems[7].Text.Trim().Length > 0)
                            selectAmount = Convert.ToDecimal(InvListView.FocusedItem.SubItems[7].Text);

                        if (amount < 0)
                        {
                            amount *= -1;
                        }
                        if (balance < 0)
                        {
                            balance *= -1;
                        }

                        // Rejects an amount above the payment balance or above the invoice's
                        // absolute balance, for example 160 against a payment of 150 or against an
                        // invoice of -120. An invoice balance of zero skips this check. The early
                        // return also skips the final disable, so Allocate stays usable once the
                        // user changes the amount.
                        if (amount > balance || amount > Math.Abs(selectAmount))
                        {
                            if (!SdlCache.IsZero(selectAmount))
                            {
                                MessageBox.Show(this, "You cannot allocate an amount that is more than the balance of the invoice(s) selected", SdlResources.getValue("strAllocate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                AllocateAmountTextBox.Focus();
                                return;
                            }
                        }

                        if (InvListView.FocusedItem.Tag != null)
                        {
                            //  find the transactionID of the receipt and invoice that is to be allocated to each other
                            var payAmount = 0M;
                            // amount is non-negative after the sign change, so the saved value is
                            // -amount for a negative transaction and amount otherwise.
                            if (SdlDB.DBServer.IsNegativeAmount((int) PayBalanceTextBox.Tag))
                            {
                                payAmount = amount < 0 ? amount : amount*-1 ;
                            }
                            else
                            {
                                payAmount = amount < 0 ? amount*-1 : amount;
                            }

                            // If the save fails, the method shows a message and returns before
                            // balances, activity or lists are touched.
                            if (!SdlDB.DBServer.SavePaymentAllocation((int) PayBalanceTextBox.Tag, (int) InvListView.FocusedItem.Tag, payAmount, dateTimePickerCreated.Value))
                            {
                                MessageBox.Show(this, SdlResources.getValue("strNotAllPay"), SdlResources.getValue("strErr"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            // Balances are recalculated for the reservation linked to this invoice
                            // before the activity entry is written.
                            updateResBalance((int)InvListView.FocusedItem.Tag);

                            SdlDB.DBServer.AddActivity("User allocated payment(s)", ActivityCategory.ActivityAccounts, (int)InvListView.FocusedItem.Tag, SdlCache.ActiveUserID);
                            
                            //re-load the debtors payment information
                            var maxDate = (DateTime) System.Data.SqlTypes.SqlDateTime.MaxValue;
                            // mDebtor is reloaded every time here; in reservation mode the refresh
                            // below reloads its own data as well.
                            mDebtor = SdlDB.DBServer.LoadAllDebtors(mTag.AccountID, maxDate);

                            // Equal amounts mean the payment is used up, for example allocating
                            // 150 of 150. A partial allocation such as 100 of 150 leaves the panel
                            // enabled, with both boxes set to 0.00.
                            if (amount == balance)
                            {
                                AllocateGroupBox.Enabled = false;
                                UnallocatedGroupBox.Enabled = true;

                                getUnallocatedPayments();
                                loadInvoices();
                            }
                            else
                            {
                                UnallocatedGroupBox.Enabled = true;
                                PayBalanceTextBox.Text = AllocateAmountTextBox.Text = "0.00";

                                getUnallocatedPayments();
                                loadInvoices();
                            }
                        }
                    }
                }
            }

            // Reached on every path that does not return early, including when Tag is null or no
            // invoice is selected. The next allocation therefore needs another invoice click to
            // enable the button again.
            AllocateButton.Enabled = false;
        }

        /// <summary>
        /// Recalculates balances for one reservation. In reservation mode this is the form's own
        /// reservation and pInvoiceID is not used; otherwise it is the reservation the server links
        /// to the invoice.
        /// </summary>
        private void updateResBalance(int pInvoiceID)
        {
            if (mTag.ReservationID > 0)
            {
                SdlDB.DBServer.UpdateBalances(mTag.ReservationID);
            }
            else
            {
                var resID = SdlDB.DBServer.GetInvoiceReservationID(pInvoiceID);
                SdlDB.DBServer.UpdateBalances(resID);
            }
        }


        #endregion

        /// <summary>
        /// The body is empty, but the designer subscribes this handler to
        /// InvListView.SelectedIndexChanged, so deleting it also means removing that subscription.
        /// The invoice selection logic is in InvListView_Click.
        /// </summary>
        private void InvListView_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #endregion
    }
}
