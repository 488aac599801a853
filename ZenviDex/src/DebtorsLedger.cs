/*
 * Shows a debtors ledger for one or more day-ends in a Windows Forms list view. Each constructor
 * loads report data for a reconciliation ID and calls printReport. That method sorts the
 * transactions through the static classifiers TransIsDebtor, IsFromGuestLedger,
 * IsFromDepositsLedger and transferredToDebtorsAR into three sections of summary rows with debit
 * and credit totals, followed by the movement and closing balance. Each summary row carries a
 * TagStruct. Double-clicking a row whose text starts with a plus or minus expands or collapses it
 * by rebuilding the rows from the mItems snapshot, and detail rows open a reservation or account
 * through static events. The Print button expands every row, writes the rows out in groups, then
 * collapses them again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using System.Drawing;

namespace ZenviDex {
    using JalvaVel.LordaliaWCF;

    /// <summary>
    /// Summary rows and detail rows share one flat list view. A row's state lives only in its
    /// first-column prefix (plus for collapsed, minus for expanded) and in its TagStruct, so the
    /// expand, collapse and export code reads both instead of keeping a separate tree.
    /// </summary>
    public class DebtorsLedger : FormTemplate {
        #region [---------------------- Members --------------------]
        /// <summary>
        /// Report data for the day-end being shown; printReport and the expand code read its
        /// Transactions, DebtorLedgerOpening, ReconDate and PrevReconDate. The list constructor
        /// overwrites it on each loop pass, so after construction it holds the last day-end loaded.
        /// </summary>
        private AccountingReconStruct mReportData;
        private DateTime mReportStartDate = System.DateTime.Now.AddDays(-1);
        private DateTime mReportEndDate = DateTime.Now;
        private enum Section { TransfToDeb, Sales, Expenses, Payments };
        /// <summary>
        /// Day-end ID that every classifier call is measured against. The value -2 is shown as 0 in
        /// the title label, and the expand/collapse grouping treats -2 like a positive ID.
        /// </summary>
        private int mReconID = -1;
        /// <summary>
        /// Snapshot of the list view rows that the expand/collapse overload of printReport rebuilds
        /// from. It holds the same item objects shown on screen, not copies, so it must be
        /// refreshed from the view before each expand, collapse or export.
        /// </summary>
        private ListViewItem[] mItems;
        /// <summary>
        /// Shared bold font for headings and totals. The export compares row fonts to this field
        /// with ==, which for Font is a reference check, so a row is exported bold only when it was
        /// given this exact instance.
        /// </summary>
        private Font mFontBold = new Font(FontFamily.GenericMonospace, 12, FontStyle.Bold);
        /// <summary>
        /// Lowest day-end ID returned with the report data; the single-ID constructor builds the
        /// report only when this is not greater than the requested ID.
        /// </summary>
        public int MinReconID = -1;
        public delegate void OpenResFunc(int reservationID);
        /// <summary>
        /// Static, so a handler added once receives double-clicks from every open ledger form. It
        /// is raised with the ReservationID of a detail row, and when no handler is attached the
        /// double-click does nothing.
        /// </summary>
        public static event OpenResFunc callerOpenResFunc = null;
        public delegate void OpenDebtorDetailForm(int AccountID);
        /// <summary>
        /// Static like callerOpenResFunc; raised with the AccountID of a detail row that has no
        /// reservation.
        /// </summary>
        public static event OpenDebtorDetailForm openDebtorDetailForm = null;
        #endregion

        public DebtorsLedger(int pReconID) {
            InitializeComponent();
            this.PrintButton.Visible = true;
            this.mReconID = pReconID;
            // This fetch is the only data the report and all later expansions read; nothing
            // reloads it while the form is open.
            this.mReportData = SdlDB.DBServer.GetDebtorLedgerReportData(pReconID);
            this.MinReconID = this.mReportData.MinReconID;           
            // If MinReconID is above pReconID, printReport is not called: the list stays empty and
            // the labels keep their designer text.
            if (MinReconID <= pReconID) {
                decimal pCRTotal, pDRTotal;
                printReport(out pCRTotal, out pDRTotal);
            }
        }

        /// <summary>
        /// Replays several day-ends in the given order, checking that each opening balance equals
        /// the previous day-end's closing. Each printReport call replaces the whole list, so the
        /// form ends up showing the last day-end that had transactions, while the title labels
        /// accumulate the ID and date of every day-end printed.
        /// </summary>
        public DebtorsLedger(List<int> pReconIDs) {
            InitializeComponent();
            decimal openingBalance = 0;
            foreach (int ReconID in pReconIDs) {
                mReportData = SdlDB.DBServer.GetDebtorLedgerReportData(ReconID);
                // Both values are rounded to two places, midpoint away from zero, before
                // comparing, so sub-cent differences are ignored: 270.004 and 270.00 match, while
                // 270.01 and 270.00 do not. On the first pass openingBalance is 0, so any nonzero
                // opening on the first day-end raises the prompt.
                if (Math.Round(openingBalance, 2, MidpointRounding.AwayFromZero) != Math.Round(mReportData.DebtorLedgerOpening, 2, MidpointRounding.AwayFromZero))
                {
                    // Answering Yes leaves the constructor, so the form keeps whatever earlier
                    // passes printed; answering No goes on with this day-end.
                    if (MessageBox.Show("ReconID :" + (ReconID - 1).ToString() +
                        "\nopeningBalance :" + openingBalance.ToString("0.0000") +
                        "\nmReportData.DebtorLedgerOpening :" + mReportData.DebtorLedgerOpening.ToString("0.0000"),
                        "\n\nReturn?",
                        MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    { return; }                   
                }
                // The running balance is reset to the loaded opening. After a mismatch, the next
                // check therefore compares against this day-end's own figures rather than the
                // carried total.
                openingBalance = mReportData.DebtorLedgerOpening;
                // Day-ends without transactions are not printed and add nothing to the running
                // balance. mReconID is set only on this path, so printReport and the classifiers
                // see the ID being printed.
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                    mReconID = ReconID;
                    if (mReportData.MinReconID <= ReconID) {
                        decimal CRTotal, DRTotal;
                        printReport(out CRTotal, out DRTotal);
                        // Debit totals are negative and credit totals positive, so their sum is
                        // the net movement. Example: opening 100.00, CR 250.00 and DR -80.00 give
                        // 270.00, which the next day-end's opening must match.
                        openingBalance += CRTotal + DRTotal;
                    }
                }
            }
        }


        #region [--------  Compare floating point numbers ------]
        // See: https://floating-point-gui.de/errors/comparison/
        private static bool Compare(decimal pVal1, decimal pVal2) {
            // Returns true when the two values differ by at most 0.01 either way, bounds included.
            // Example: 10.005 against 10.00 gives 0.005, so true; 10.02 against 10.00 gives 0.02,
            // so false.
            decimal diff = pVal1 - pVal2;
            if (diff > 0.01M) { return (false); }
            if (diff < -0.01M) { return (false); }
            return (true);
        }
        #endregion

        #region [ Transferred to Debtors ]
        /// <summary>
        /// Check if transaction is transferred to debtors at the current day-end.
        /// </summary>
        /// <param name="pTrans"></param>
        /// <returns></returns>
        private bool transferredToDebtorsAR(AccountingTransStruct pTrans) {
            // Only payments (PaymentTypeID above zero) can count here; printReport sums sales and
            // expenses in their own loops.
            if (pTrans.PaymentTypeID <= 0) return (false);
            /// Ignore transactions meant for Deposits-Ledger
            if (IsFromDepositsLedger(pTrans, this.mReconID, this.mReportData.PrevReconDate, this.mReportData.ReconDate)) { return (false); }
            /// Ignore Deposits
            if (DepositLedger.TransIsDepositApplied(pTrans, this.mReconID, this.mReportData.ReconDate, this.mReportData.PrevReconDate)) { return (false); }
            // A payment that DepositLedger reports as a deposit applied or received is left out of
            // the debtors payments total.
            if (DepositLedger.TransIsDepositReceived(pTrans, this.mReconID, this.mReportData.ReconDate, this.mReportData.PrevReconDate)) { return (false); }
            /// Check if Debtors Tag is set
            if (TransIsDebtor(pTrans, true, this.mReconID)) {
                // Current-day-end mode. Example for mReconID 50: a payment with DebtorsDayEnd 50
                // and ReconID 50 is counted here.
                return (true);
            } else if (pTrans.IsReversal) {
                /// Only check debtors tag if ReconID is this current pTrans.ReconID. The reversal tags are only set for debtors after the user has revered it
                return ((TransIsDebtor(pTrans, false, this.mReconID)));
            }
            // Payments that pass neither test are not counted, such as an untagged non-reversal
            // payment that has a reservation.
            return (false);
        }
        #endregion

        #region [ Print Report ]
        /// 1. Grab report
        /// 2. Count totals
        /// 3. Empty existing list view
        /// 4. Add Total numbers
        /// 5. Prin
        private void printReport(out decimal pCRTotal, out decimal pDRTotal) {

            #region [ 1. Grab Report data -> saved in memory ]
            // Amounts of zero or more go to CR and negative amounts to DR, so DR figures are
            // negative and the movement is DR + CR. Rows have five columns (description, folio,
            // effective date, Dr, Cr), and a value lands in Cr only when one extra empty subitem
            // is added before it.
            pDRTotal = pCRTotal = 0;
            List<ListViewItem> mListItems = new List<ListViewItem>();
            // The labels are appended to, not replaced, so each call on the same form adds another
            // ID and date. An mReconID of -2 is displayed as 0.
            DebtorsLedgerLabel.Text += (mReconID == -2 ? 0 : mReconID).ToString();
            DateLabel.Text += mReportData.ReconDate.ToShortDateString();
            decimal Movement_DR = 0, Movement_CR = 0;
            ListViewItem item;
            TagStruct tagInfo;
            #endregion

            #region [ 3. Add Totals ]
            #region [ Opening Balance ]
            item = new ListViewItem("Opening Balance");
            tagInfo = new TagStruct();
            tagInfo.Description = "Opening Balance";
            item.Tag = tagInfo;
            item.Font = this.mFontBold;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            // A positive opening is pushed one column right into Cr; zero or negative stays in Dr.
            // Example: 150.00 shows under Cr and -40.00 under Dr.
            if (this.mReportData.DebtorLedgerOpening > 0) { item.SubItems.Add(string.Empty); }
            item.SubItems.Add(this.mReportData.DebtorLedgerOpening.ToString("0.00"));
            mListItems.Add(item);
            // Blank rows have no Tag. Double-click ignores them, and the export treats them as
            // group boundaries.
            mListItems.Add(new ListViewItem(string.Empty));
            #endregion

            #region [ Transferred to Debtors [Deposit Ledger] ]
            item = new ListViewItem("Transferred from Deposit Ledger");
            tagInfo = new TagStruct();
            tagInfo.Description = "Transferred from Deposit Ledger";
            item.Tag = tagInfo;
            item.Font = this.mFontBold;
            mListItems.Add(item);
            decimal sectionDR, sectionCR, itemDR, itemCR;
            sectionDR = sectionCR = itemDR = itemCR = 0;
            // Section 1 tags leave ReconID at 0. That places its rows in the non-current group,
            // which expand/collapse uses to tell them apart from same-named rows in section 3.
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    if (mReportData.Transactions[i].PaymentTypeID > 0) {
                        if (this.mReportData.Transactions[i].ReconID < this.mReconID) {
                            // Counts payments posted before this day-end that IsFromDepositsLedger
                            // accepts. Negative amounts become the Deposits Applied debit, and
                            // positive amounts become the adjustments credit.
                            if (IsFromDepositsLedger(mReportData.Transactions[i], this.mReconID, this.mReportData.PrevReconDate, this.mReportData.ReconDate)) {
                                if (mReportData.Transactions[i].Amount >= 0) { itemCR += mReportData.Transactions[i].Amount; }
                                else { itemDR += mReportData.Transactions[i].Amount; }
                            }
                        }
                    }
                }
            }
            // The leading '+ ' marks the row as collapsed and expandable. The expand code matches
            // on the tag's Description, not on the row text.
            item = new ListViewItem("+ Deposits Applied");
            tagInfo = new TagStruct();
            tagInfo.Description = "Deposits Applied";
            tagInfo.IsReversal = true;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(itemDR.ToString("0.00"));
            mListItems.Add(item);
            sectionDR += itemDR;
            // The adjustments row appears only for a nonzero credit, so this section shows one or
            // two detail lines before its Total.
            if (itemCR != 0) {
                item = new ListViewItem("+ Deposits Applied Adjustments");
                tagInfo = new TagStruct();
                tagInfo.Description = "Deposits Applied Adjustments";
                tagInfo.IsReversal = false;
                item.Tag = tagInfo;
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(itemCR.ToString("0.00"));
                mListItems.Add(item);
                sectionCR += itemCR;
            }
            // itemCR and itemDR are cleared before reuse because the section totals already hold
            // them.
            itemCR = itemDR = 0;
            item = new ListViewItem("Total");
            tagInfo = new TagStruct();
            tagInfo.Description = "Total";
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(sectionDR.ToString("0.00"));
            item.SubItems.Add(sectionCR.ToString("0.00"));
            item.Font = this.mFontBold;
            mListItems.Add(item);
            // Section totals roll into the movement figures behind Grand Total, Movement and
            // Closing Balance.
            Movement_DR += sectionDR;
            Movement_CR += sectionCR;
            mListItems.Add(new ListViewItem(string.Empty));
            #endregion

            #region [ Transferred to Debtors [Guest Ledger] ]
            item = new ListViewItem("Transferred from Guest Ledger");
            tagInfo = new TagStruct();
            tagInfo.Description = "Transferred from Guest Ledger";
            item.Tag = tagInfo;
            item.Font = this.mFontBold;
            mListItems.Add(item);
            // Section 2 covers transactions tagged to this day-end but posted at a different one,
            // as TransIsDebtor in previous mode (pFromCurrentDayEnd false) requires.
            sectionDR = sectionCR = itemDR = itemCR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    // Example for mReconID 50: a sale with DebtorsDayEnd 50 and ReconID 48 passes
                    // here. The same sale with ReconID 50 fails here and is counted in section 3
                    // instead.
                    if (transIsSales(mReportData.Transactions[i]) && IsFromGuestLedger(mReportData.Transactions[i], mReconID, this.mReportData.PrevReconDate, this.mReportData.ReconDate)) {
                        if (mReportData.Transactions[i].Amount >= 0) { itemCR += mReportData.Transactions[i].Amount; }
                        else { itemDR += mReportData.Transactions[i].Amount; }
                    }
                }
            }
            item = new ListViewItem("+ Sales");
            tagInfo = new TagStruct();
            tagInfo.Description = "Sales";
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(itemDR.ToString("0.00"));
            item.SubItems.Add(itemCR.ToString("0.00"));
            mListItems.Add(item);
            sectionCR += itemCR;
            sectionDR += itemDR;
            // This loop sums non-refund expenses into sales_CR and sales_DR. Refund expenses are
            // left for the Refunds row further down.
            decimal sales_DR = 0, sales_CR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    if (isExpenses(mReportData.Transactions[i])) {
                        if (!mReportData.Transactions[i].IsReFund && TransIsDebtor(mReportData.Transactions[i], false, this.mReconID)) {
                            if (mReportData.Transactions[i].Amount >= 0) sales_CR += mReportData.Transactions[i].Amount;
                            else sales_DR += mReportData.Transactions[i].Amount;
                        }
                    }
                }
            }
            item = new ListViewItem("+ Expenses");
            tagInfo = new TagStruct();
            tagInfo.Description = "Expenses";
            tagInfo.IsExpense = true;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(sales_DR.ToString("0.00"));
            item.SubItems.Add(sales_CR.ToString("0.00"));
            mListItems.Add(item);
            sectionCR += sales_CR;
            sectionDR += sales_DR;
            itemCR = itemDR = 0;
            // IsFromGuestLedger requires an earlier posting and excludes deposit-ledger transfers,
            // so these payments do not overlap section 1.
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    if (mReportData.Transactions[i].PaymentTypeID > 0 && IsFromGuestLedger(mReportData.Transactions[i], mReconID, this.mReportData.PrevReconDate, this.mReportData.ReconDate)) {
                        if (mReportData.Transactions[i].Amount >= 0) itemCR += mReportData.Transactions[i].Amount;
                        else itemDR += mReportData.Transactions[i].Amount;
                    }
                }
            }
            item = new ListViewItem("+ Payments");
            tagInfo = new TagStruct();
            tagInfo.Description = "Payments";
            tagInfo.IsReversal = true;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(itemDR.ToString("0.00"));
            mListItems.Add(item);
            sectionDR += itemDR;
            // Positive payment amounts get their own Payments Adjustments row, which is added only
            // when nonzero.
            if (itemCR != 0) {
                item = new ListViewItem("+ Payments Adjustments");
                tagInfo = new TagStruct();
                tagInfo.Description = "Payments Adjustments";
                tagInfo.IsReversal = false;
                item.Tag = tagInfo;
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(itemCR.ToString("0.00"));
                mListItems.Add(item);
                sectionCR += itemCR;
            }
            itemCR = itemDR = 0;
            // Refunds of any kind, not only expenses, are summed here if posted at another day-end
            // and tagged to this one. Positive amounts go to Refunds and negative amounts to the
            // optional Refunds Adjustments row.
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    if (mReportData.Transactions[i].IsReFund) {
                        if (mReportData.Transactions[i].ReconID != this.mReconID && TransIsDebtor(mReportData.Transactions[i], false, this.mReconID)) {
                            if (mReportData.Transactions[i].Amount >= 0) itemCR += mReportData.Transactions[i].Amount;
                            else itemDR += mReportData.Transactions[i].Amount;
                        }
                    }
                }
            }
            // The Refunds row is added even at 0.00, while its adjustments row needs a nonzero
            // amount.
            item = new ListViewItem("+ Refunds");
            tagInfo = new TagStruct();
            tagInfo.Description = "Refunds";
            tagInfo.IsExpense = true;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(itemCR.ToString("0.00"));
            mListItems.Add(item);
            sectionCR += itemCR;
            if (itemDR != 0) {
                item = new ListViewItem("+ Refunds Adjustments");
                tagInfo = new TagStruct();
                tagInfo.Description = "Refunds Adjustments";
                tagInfo.IsExpense = true;
                item.Tag = tagInfo;
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(itemDR.ToString("0.00"));
                mListItems.Add(item);
                sectionDR += itemDR;
            }
            item = new ListViewItem("Total");
            tagInfo = new TagStruct();
            tagInfo.Description = "Total";
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(sectionDR.ToString("0.00"));
            item.SubItems.Add(sectionCR.ToString("0.00"));
            item.Font = this.mFontBold;
            mListItems.Add(item);
            Movement_DR += sectionDR;
            Movement_CR += sectionCR;
            mListItems.Add(new ListViewItem(string.Empty));
            #endregion

            #region [ Transferred to Debtors [Expenses, Sales, Payments] ]
            // Section 3 tags set ReconID to mReconID, which puts these rows in the current group
            // for expand/collapse. The sales, expenses and refunds loops use TransIsDebtor with
            // pFromCurrentDayEnd true. This heading row starts with a plus but matches no detail
            // filter, so expanding it only flips its prefix.
            item = new ListViewItem("+ Transferred to Debtors (AR) from current day end");
            tagInfo = new TagStruct();
            tagInfo.Description = "Transferred to Debtors (AR)";
            tagInfo.ReconID = mReconID;
            item.Tag = tagInfo;
            item.Font = this.mFontBold;
            mListItems.Add(item);
            sectionDR = sectionCR = itemDR = itemCR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    // A sale both tagged and posted at this day-end lands here; see the section 2
                    // example for the same sale posted earlier.
                    if (transIsSales(mReportData.Transactions[i]) && TransIsDebtor(mReportData.Transactions[i], true, this.mReconID)) {
                        if (mReportData.Transactions[i].Amount >= 0) { itemCR += mReportData.Transactions[i].Amount; }
                        else { itemDR += mReportData.Transactions[i].Amount; }
                    }
                }
            }
            item = new ListViewItem("+ Sales");
            tagInfo = new TagStruct();
            tagInfo.Description = "Sales";
            tagInfo.ReconID = mReconID;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(itemDR.ToString("0.00"));
            item.SubItems.Add(itemCR.ToString("0.00"));
            mListItems.Add(item);
            sectionCR += itemCR;
            sectionDR += itemDR;
            sales_DR = 0; sales_CR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    // Refund expenses are skipped so they are counted once, in the Refunds loop
                    // that follows.
                    if (isExpenses(mReportData.Transactions[i]) && TransIsDebtor(mReportData.Transactions[i], true, this.mReconID)) {
                        if (mReportData.Transactions[i].IsReFund) continue;
                        if (mReportData.Transactions[i].Amount >= 0) sales_CR += mReportData.Transactions[i].Amount;
                        else sales_DR += mReportData.Transactions[i].Amount;
                    }
                }
            }
            item = new ListViewItem("+ Expenses");
            tagInfo = new TagStruct();
            tagInfo.Description = "Expenses";
            tagInfo.IsExpense = true;
            tagInfo.ReconID = mReconID;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(sales_DR.ToString("0.00"));
            item.SubItems.Add(sales_CR.ToString("0.00"));
            mListItems.Add(item);
            sectionDR += sales_DR;
            sectionCR += sales_CR;
            itemCR = itemDR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    // transferredToDebtorsAR adds the deposit exclusions and the reversal rule on
                    // top of the debtor tag check.
                    if (transferredToDebtorsAR(mReportData.Transactions[i])) {
                        if (mReportData.Transactions[i].Amount >= 0) itemCR += mReportData.Transactions[i].Amount;
                        else itemDR += mReportData.Transactions[i].Amount;
                    }
                }
            }
            item = new ListViewItem("+ Payments");
            tagInfo = new TagStruct();
            tagInfo.Description = "Payments";
            tagInfo.ReconID = mReconID;
            tagInfo.IsReversal = false;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(itemDR.ToString("0.00"));
            mListItems.Add(item);
            sectionDR += itemDR;
            if (itemCR != 0) {
                item = new ListViewItem("+ Payments Adjustments");
                tagInfo = new TagStruct();
                tagInfo.Description = "Payments Adjustments";
                tagInfo.ReconID = mReconID;
                tagInfo.IsReversal = true;
                item.Tag = tagInfo;
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(itemCR.ToString("0.00"));
                mListItems.Add(item);
                sectionCR += itemCR;
            }
            itemCR = itemDR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    // Unlike section 2, refunds here need no ReconID test beyond TransIsDebtor's
                    // current-day-end rule.
                    if (mReportData.Transactions[i].IsReFund && TransIsDebtor(mReportData.Transactions[i], true, this.mReconID)) {
                        if (mReportData.Transactions[i].Amount >= 0) itemCR += mReportData.Transactions[i].Amount;
                        else itemDR += mReportData.Transactions[i].Amount;
                    }
                }
            }
            item = new ListViewItem("+ Refunds");
            tagInfo = new TagStruct();
            tagInfo.Description = "Refunds";
            tagInfo.IsExpense = true;
            tagInfo.IsReversal = false;
            tagInfo.ReconID = mReconID;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(itemCR.ToString("0.00"));
            mListItems.Add(item);
            sectionCR += itemCR;
            if (itemDR != 0) {
                item = new ListViewItem("+ Refunds Adjustments");
                tagInfo = new TagStruct();
                tagInfo.Description = "Refunds Adjustments";
                tagInfo.IsExpense = true;
                tagInfo.IsReversal = true;
                tagInfo.ReconID = mReconID;
                item.Tag = tagInfo;
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(itemDR.ToString("0.00"));
                mListItems.Add(item);
                sectionDR += itemDR;
            }
            item = new ListViewItem("Total");
            tagInfo = new TagStruct();
            tagInfo.Description = "Total";
            tagInfo.ReconID = mReconID;
            item.Tag = tagInfo;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(sectionDR.ToString("0.00"));
            item.SubItems.Add(sectionCR.ToString("0.00"));
            item.Font = this.mFontBold;
            mListItems.Add(item);
            Movement_DR += sectionDR;
            Movement_CR += sectionCR;

            mListItems.Add(new ListViewItem(string.Empty));
            #endregion

            #region [------------ Grand Total ---------------]
            // Rounded once to two places, midpoint away from zero, before Movement and Closing
            // Balance use the values: -12.345 becomes -12.35 and 12.345 becomes 12.35. The out
            // parameters return these rounded figures.
            Movement_DR = Math.Round(Movement_DR, 2, MidpointRounding.AwayFromZero);
            Movement_CR = Math.Round(Movement_CR, 2, MidpointRounding.AwayFromZero);
            // Grand Total, Movement and Closing Balance rows get no Tag. Double-click therefore
            // ignores them, and expand/collapse copies them through unchanged.
            item = new ListViewItem("Grand Total");
            tagInfo = new TagStruct();
            tagInfo.Description = "Grand Total";
            tagInfo.ReconID = mReconID;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(Movement_DR.ToString("0.00"));
            item.SubItems.Add(Movement_CR.ToString("0.00"));
            item.Font = this.mFontBold;
            mListItems.Add(item);
            mListItems.Add(new ListViewItem(string.Empty));
            #endregion

            #region [------------ Movement ---------------]
            item = new ListViewItem("Movement");
            tagInfo = new TagStruct();
            tagInfo.Description = "Movement";
            tagInfo.ReconID = mReconID;
            item.Font = this.mFontBold;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            // Net movement goes to Cr when zero or positive and to Dr when negative. Example: DR
            // -80.00 and CR 250.00 give 170.00 under Cr.
            if ((Movement_DR + Movement_CR) >= 0) item.SubItems.Add(string.Empty);
            item.SubItems.Add((Movement_DR + Movement_CR).ToString("0.00"));
            mListItems.Add(item);
            mListItems.Add(new ListViewItem(string.Empty));
            #endregion

            #region [------------ Closing Balance ---------------]
            item = new ListViewItem("Closing Balance");
            tagInfo = new TagStruct();
            tagInfo.Description = "Closing Balance";
            tagInfo.ReconID = mReconID;
            item.Font = this.mFontBold;
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            // Closing balance is the opening plus net movement, placed by the same sign rule.
            // Example: an opening of 100.00 plus 170.00 shows 270.00 under Cr.
            if ((this.mReportData.DebtorLedgerOpening + Movement_DR + Movement_CR) >= 0) item.SubItems.Add(string.Empty);
            item.SubItems.Add((this.mReportData.DebtorLedgerOpening + Movement_DR + Movement_CR).ToString("0.00"));
            mListItems.Add(item);
            #endregion

            pCRTotal = Movement_CR;
            pDRTotal = Movement_DR;

            // The whole list view is replaced, so any earlier rows, expansions and selection are
            // gone after this call.
            updateListView(mListItems.ToArray());
            #endregion
        }

        /// <summary>
        /// Empty and load new list
        /// </summary>
        /// <param name="pItems"></param>
        private void updateListView(ListViewItem[] pItems) {
            /* Restrict Losed */
            this.DebtorsLedgerListView.BeginUpdate();
            /* Dlete all items */
            this.DebtorsLedgerListView.Items.Clear();
            /* Add list */
            this.DebtorsLedgerListView.Items.AddRange(pItems);
            /* Restrict Released */
            this.DebtorsLedgerListView.EndUpdate();
        } 

        #endregion

        /// <summary>
        /// Check if transaction is from Deposit Ledger.
        /// </summary>
        /// <param name="pTran"></param>
        /// <returns></returns>
        public static bool IsFromDepositsLedger(AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate) {
            // True only for a payment that is tied to a reservation, posted before pReconID,
            // tagged to pReconID and reported as deposit-applied by DepositLedger. Example for
            // pReconID 50: ReconID 48, DebtorsDayEnd 50 and ReservationID 7 pass the first four
            // checks, and the result then rests on TransIsDepositApplied.
            if (pTran.PaymentTypeID <= 0) return false;
            if (pTran.ReservationID <= 0) return false;
            if (pTran.ReconID >= pReconID) return false;
            if (pTran.DebtorsDayEnd != pReconID) return false;
            if (!DepositLedger.TransIsDepositApplied(pTran, pReconID, pReconDate, pPrevReconDate)) {
                return false;
            }
            return (true);
        }

        /// <summary>
        /// Check if transaction is from Guest Ledger. Expenses are considered from guest ledger as there is no separate expense ledger
        /// </summary>
        /// <param name="pTran"></param>
        /// <returns></returns>
        public static bool IsFromGuestLedger(AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate) {
            // Every true result first needs the previous-day-end debtor rule: tagged to pReconID
            // but posted at another day-end.
            if (!TransIsDebtor(pTran, false, pReconID)) return false;
            // Payments must also be posted before pReconID and must not be deposit-ledger
            // transfers, since section 1 reports those.
            if (pTran.PaymentTypeID > 0) {
                if (pTran.ReconID >= pReconID) return false;
                if (!TransIsDebtor(pTran, false, pReconID)) return false;
                if (IsFromDepositsLedger(pTran, pReconID, pPrevReconDate, pReconDate)) { return false; }
                return (true);
            }

            /// Do not ignore expenses as there is no separate dedicated ledger for expenses
            if (isExpenses(pTran) && pTran.IsReFund) { return false; }
            // Sales and non-refund expenses that pass the debtor rule count as guest ledger.
            return (true);
        }

        /// <summary>
        /// Get payment type balance - not used
        /// </summary>
        /// <param name="pPaymentTypeID">Payment type ID</param>
        /// <param name="pCurrentDayEnd">True = All Payments Debited from the current dayend. False = All Payments credited(reversed) from the current dayend.</param>
        /// <returns></returns>
        private void getPaymentTypeBalance(int pPaymentTypeID, bool pCurrentDayEnd, out decimal pAmount, out decimal pRevAmount) {
            // Sums one payment type's amounts tagged to this day-end, split into reversals and the
            // rest. pCurrentDayEnd keeps either only rows posted at this day-end or only rows
            // posted elsewhere. Example for mReconID 50: a 20.00 non-reversal posted and tagged at
            // 50 adds to pAmount when pCurrentDayEnd is true and is skipped when it is false.
            pAmount = pRevAmount = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                for (int i = 0; i < mReportData.Transactions.Count; i++) {
                    if (mReportData.Transactions[i].PaymentTypeID != pPaymentTypeID) continue;
                    if (pCurrentDayEnd && mReportData.Transactions[i].ReconID != this.mReconID) continue;
                    if (!pCurrentDayEnd && mReportData.Transactions[i].ReconID == this.mReconID) continue;
                    if (mReportData.Transactions[i].DebtorsDayEnd == this.mReconID) {
                        if (mReportData.Transactions[i].IsReversal) { pRevAmount += mReportData.Transactions[i].Amount; }
                        else { pAmount += mReportData.Transactions[i].Amount; }
                    }
                }
            }
        }

        /// <summary>
        /// Check if transaction is Expenses
        /// </summary>
        /// <param name="pTran"></param>
        /// <returns></returns>
        private static bool isExpenses(AccountingTransStruct pTran) {
            // Any positive ExpenseTypeID makes a transaction an expense, whether or not it also
            // has a payment type.
            return (pTran.ExpenseTypeID > 0);
        }

        /// <summary>
        /// Check if transaction is Sales
        /// </summary>
        /// <param name="pTran"></param>
        /// <returns></returns>
        private static bool transIsSales(AccountingTransStruct pTran) {
            // A sale is whatever is neither an expense nor a payment, meaning both type IDs are
            // zero or below.
            return (pTran.ExpenseTypeID <= 0 && !(pTran.PaymentTypeID > 0));
        }

        #region [--- Check if Transaction is transferred to AR ---]
        /// <summary>
        /// Check if transaction is Debtor from the current day-end (pReconID)
        /// </summary>
        /// <param name="pTran"></param>
        /// <param name="pFromCurrentDayEnd"></param>
        /// <param name="pReconID"></param>
        /// <returns></returns>
        public static bool TransIsDebtor(AccountingTransStruct pTran, bool pFromCurrentDayEnd, int pReconID) {
            // Tagged to this day-end: current mode needs a posting at this day-end, and previous
            // mode needs a posting elsewhere. For pReconID 50 and DebtorsDayEnd 50, ReconID 50 is
            // true only in current mode, and ReconID 48 is true only in previous mode.
            if (pTran.DebtorsDayEnd == pReconID) {
                if (pFromCurrentDayEnd && pTran.ReconID == pReconID) { return (true); }
                if (!pFromCurrentDayEnd && pTran.ReconID != pReconID) { return (true); }
                return (false);
            }
            // Not tagged to this day-end: only current mode can still return true. This applies to
            // a reversal or a row posted here that was tagged to an earlier day-end or has no
            // reservation. Example for pReconID 50: a reversal with DebtorsDayEnd 45 and
            // ReservationID 12 is true, while DebtorsDayEnd 0 with ReservationID 12 is false.
            if (((pTran.IsReversal == true || pTran.ReconID == pReconID) && pFromCurrentDayEnd)) {
                if ((pTran.DebtorsDayEnd != 0 && pTran.DebtorsDayEnd < pReconID) || pTran.ReservationID <= 0) {
                    return (true);
                }
            }
            // An untagged transaction with no reservation that was posted at this day-end counts
            // as a debtor for the current day-end only.
            if (pFromCurrentDayEnd && pTran.DebtorsDayEnd == 0 && pTran.ReservationID <= 0 && pTran.ReconID == pReconID) { return (true); }
            return (false);
        }

        #endregion

        #region [------------ Tool Strip ------------]
        /// <summary>
        /// Double clicked an list item -> open the Folio
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DebtorsLedgerListView_DoubleClicked(object sender, EventArgs e) {
            // Acts only on a single selected row that has a Tag and non-empty first-column text,
            // which skips blank spacer rows and the untagged totals.
            if (DebtorsLedgerListView.SelectedItems == null || DebtorsLedgerListView.SelectedItems.Count != 1) { return; }
            if (DebtorsLedgerListView.SelectedItems[0].Tag == null) { return; }
            if (String.IsNullOrEmpty(DebtorsLedgerListView.SelectedItems[0].SubItems[0].Text)) { return; }
/// Open Folio
            TagStruct tagStruct = (TagStruct)DebtorsLedgerListView.SelectedItems[0].Tag;
            // Detail rows copy ReservationID and AccountID from their transaction, and a
            // reservation wins over an account. Both branches return even when no handler is
            // subscribed, so such rows are never expanded.
            if (tagStruct.ReservationID > 0) {
                if (callerOpenResFunc != null) {
                    callerOpenResFunc(tagStruct.ReservationID);
                }
                return;
            }
            if (tagStruct.AccountID > 0) {
                if (openDebtorDetailForm != null) {
                    openDebtorDetailForm(tagStruct.AccountID);
                }
                return;
            }
/// Expand /Collapse
            if (DebtorsLedgerListView.SelectedItems[0].SubItems[0].Text.StartsWith("+") || DebtorsLedgerListView.SelectedItems[0].SubItems[0].Text.StartsWith("-")) {
                // The clone keeps the row text from before the toggle, because printReport
                // rewrites the prefix on the very item object held in mItems. Example: '+ Sales'
                // is cloned, the shown row becomes '- Sales', and the clone's text with '+'
                // replaced by '-' finds it again.
                ListViewItem pItem = (ListViewItem)DebtorsLedgerListView.SelectedItems[0].Clone();
                // mItems is refreshed from the view just before rebuilding, because earlier
                // expansions or an export may have changed the rows.
                mItems = new ListViewItem[DebtorsLedgerListView.Items.Count];
                DebtorsLedgerListView.Items.CopyTo(mItems, 0);
                List<ListViewItem> items;
                printReport(pItem, out items);
                ListViewItem foundedItem = null;
                for (int i = 0; i < items.Count; i++) {
                    // Tag holds a boxed TagStruct, and == on object compares references. Only a
                    // rebuilt row carrying the same boxed Tag as the clone can match, and the text
                    // test then accepts either prefix.
                    if (items[i].Tag == pItem.Tag) {
                        if (items[i].SubItems[0].Text == pItem.SubItems[0].Text.Replace("+", "-") || items[i].SubItems[0].Text == pItem.SubItems[0].Text.Replace("-", "+")) {
                            foundedItem = items[i];
                            break;
                        }
                    }
                }
                // After the rows are replaced, the toggled heading is scrolled into view and
                // reselected so the user keeps their place.
                updateListView(items.ToArray());
                if (foundedItem != null) {
                    foundedItem.EnsureVisible();
                    foundedItem.Selected = true;
                    foundedItem.Focused = true;
                }
            }
        }

        /// <summary>
        /// Expand/Collapse.
        /// </summary>
        /// <param name="pItem"></param>
        private void printReport(ListViewItem pItem, out List<ListViewItem> pItems) {
            // Rebuilds the full row list from mItems with one heading toggled. Each row whose tag
            // Description equals the clicked row's and whose ReconID falls in the same group flips
            // its prefix. Expanding appends detail rows right after the heading; collapsing drops
            // rows whose tag Description is the heading's Description followed by ' - '.
            pItems = new List<ListViewItem>();
            ListViewItem currentItem = null;
            TagStruct currentItemTag = (TagStruct)pItem.Tag;
            foreach (ListViewItem item in mItems) {
                if (item.Tag != null) {
                    TagStruct itemTag = (TagStruct)item.Tag;
                    if (itemTag.Description == currentItemTag.Description) {
                        // The group test puts IDs above zero and -2 in one group and everything
                        // else in the other. Example with mReconID 50: a clicked Sales tag with
                        // ReconID 50 matches the section 3 Sales row but not the section 2 one,
                        // whose ReconID is 0.
                        if (((currentItemTag.ReconID > 0 || currentItemTag.ReconID == -2) && (itemTag.ReconID > 0 || itemTag.ReconID == -2)) ||
                            (currentItemTag.ReconID <= 0 && currentItemTag.ReconID != -2 && itemTag.ReconID <= 0 && itemTag.ReconID != -2)) {
                            // A plus prefix means collapsed, so the row flips to minus and gets
                            // detail rows built from the transactions. A row whose Description
                            // matches none of the branches below flips but gets no details.
                            if (item.SubItems[0].Text.StartsWith("+")) {
                                /*- and + */
                                currentItem = item;
                                currentItem.SubItems[0].Text = currentItem.SubItems[0].Text.Replace("+", "-");
                                pItems.Add(currentItem);
                                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0) {
                                    for (int i = 0; i < mReportData.Transactions.Count; i++) {
                                        // Each branch selects transactions for the tag's
                                        // Description, with ReconID == mReconID choosing current
                                        // or previous day-end mode for TransIsDebtor. An empty
                                        // body means the transaction qualifies and falls through
                                        // to row building; otherwise continue skips it.
                                        if (currentItemTag.Description == "Sales" && transIsSales(mReportData.Transactions[i]) && TransIsDebtor(mReportData.Transactions[i], currentItemTag.ReconID == mReconID, mReconID)) { }
                                        else if (currentItemTag.Description == "Expenses" && !mReportData.Transactions[i].IsReFund && isExpenses(mReportData.Transactions[i]) && TransIsDebtor(mReportData.Transactions[i], currentItemTag.ReconID == mReconID, mReconID)) { }
                                        else if (currentItemTag.Description == "Payments" && !mReportData.Transactions[i].IsReversal && !IsFromDepositsLedger(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) && mReportData.Transactions[i].PaymentTypeID > 0 && transferredToDebtorsAR(mReportData.Transactions[i])) { }
                                        else if (currentItemTag.Description == "Payments" && !mReportData.Transactions[i].IsReversal && IsFromGuestLedger(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) && mReportData.Transactions[i].PaymentTypeID > 0) { }
                                        else if (currentItemTag.Description == "Payments Adjustments" && !IsFromDepositsLedger(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) && mReportData.Transactions[i].IsReversal && mReportData.Transactions[i].PaymentTypeID > 0 && transferredToDebtorsAR(mReportData.Transactions[i])) { }
                                        else if (currentItemTag.Description == "Payments Adjustments" && mReportData.Transactions[i].IsReversal && mReportData.Transactions[i].PaymentTypeID > 0 && IsFromGuestLedger(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate)) { }
                                        else if (currentItemTag.Description == "Deposits Applied" && !mReportData.Transactions[i].IsReversal && IsFromDepositsLedger(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) && mReportData.Transactions[i].EffectiveDate <= mReportData.ReconDate) { }
                                        else if (currentItemTag.Description == "Deposits Applied Adjustments" && mReportData.Transactions[i].IsReversal && IsFromDepositsLedger(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) && mReportData.Transactions[i].EffectiveDate <= mReportData.ReconDate) { }
                                        else if (currentItemTag.Description == "Refunds" && mReportData.Transactions[i].IsReFund && TransIsDebtor(mReportData.Transactions[i], currentItemTag.ReconID == mReconID, mReconID) && !mReportData.Transactions[i].IsReversal) { }
                                        else if (currentItemTag.Description == "Refunds Adjustments" && mReportData.Transactions[i].IsReFund && TransIsDebtor(mReportData.Transactions[i], currentItemTag.ReconID == mReconID, mReconID) && mReportData.Transactions[i].IsReversal) { }
                                        else continue;
                                        // Payments face one more filter. When the heading is from
                                        // section 3, or the payment was posted at or after this
                                        // day-end, the heading must be the current one and the
                                        // payment must be posted here or be a reversal. Example
                                        // for mReconID 50: under the section 2 heading, a payment
                                        // posted at 48 skips this block and is listed; under the
                                        // section 3 heading, a non-reversal posted at 48 is
                                        // dropped.
                                        if (mReportData.Transactions[i].PaymentTypeID > 0) {
                                            if (currentItemTag.ReconID > 0 || mReportData.Transactions[i].ReconID >= mReconID) {
                                                if (currentItemTag.ReconID != mReconID) continue;
                                                if (mReportData.Transactions[i].ReconID != mReconID) {
                                                    if (!mReportData.Transactions[i].IsReversal) continue;
                                                }
                                            }
                                            // Detail text starts with two spaces, so these rows
                                            // never match the plus or minus tests and cannot
                                            // themselves be expanded.
                                            ListViewItem newItem = new ListViewItem("  " + mReportData.Transactions[i].Description);
                                            TagStruct paymentTag = new TagStruct();
                                            // The tag Description is the heading's Description, '
                                            // - ' and the TransactionID, which is how the collapse
                                            // path recognises and drops the row. ReconID is copied
                                            // from the heading to keep the row in the same group.
                                            paymentTag.Description = currentItemTag.Description + " - " + mReportData.Transactions[i].TransactionID.ToString();
                                            paymentTag.ReservationID = mReportData.Transactions[i].ReservationID;
                                            paymentTag.AccountID = mReportData.Transactions[i].AccountID;
                                            paymentTag.ReconID = currentItemTag.ReconID;
                                            newItem.Tag = paymentTag;
                                            string folioNumber = string.Empty;
                                            if (mReportData.Transactions[i].ReservationID > 0) folioNumber = mReportData.Transactions[i].ReservationID.ToString();
                                            newItem.SubItems.Add(folioNumber);
                                            newItem.SubItems.Add(mReportData.Transactions[i].EffectiveDate.ToShortDateString());
                                            // Positive amounts shift into Cr; zero and negative
                                            // amounts stay in Dr.
                                            if (mReportData.Transactions[i].Amount > 0) newItem.SubItems.Add(string.Empty);
                                            newItem.SubItems.Add(mReportData.Transactions[i].Amount.ToString("0.00"));
                                            // Colour marks the kind of row: blue for payments,
                                            // orange for expenses and dark green for everything
                                            // else.
                                            newItem.ForeColor = System.Drawing.Color.Blue;
                                            pItems.Add(newItem);
                                        } else if (mReportData.Transactions[i].ExpenseTypeID > 0) {
                                            ListViewItem newItem = new ListViewItem("  " + mReportData.Transactions[i].Description);
                                            TagStruct expenseTag = new TagStruct();
                                            expenseTag.Description = currentItemTag.Description + " - " + mReportData.Transactions[i].TransactionID.ToString();
                                            expenseTag.ReservationID = mReportData.Transactions[i].ReservationID;
                                            expenseTag.AccountID = mReportData.Transactions[i].AccountID;
                                            expenseTag.ReconID = currentItemTag.ReconID;
                                            newItem.Tag = expenseTag;
                                            string folioNumber = string.Empty;
                                            if (mReportData.Transactions[i].ReservationID > 0) folioNumber = mReportData.Transactions[i].ReservationID.ToString();
                                            newItem.SubItems.Add(folioNumber);
                                            newItem.SubItems.Add(mReportData.Transactions[i].EffectiveDate.ToShortDateString());
                                            if (mReportData.Transactions[i].Amount > 0) newItem.SubItems.Add(string.Empty);
                                            newItem.SubItems.Add(mReportData.Transactions[i].Amount.ToString("0.00"));
                                            newItem.ForeColor = System.Drawing.Color.Orange;
                                            pItems.Add(newItem);
                                        } else {
                                            ListViewItem newItem = new ListViewItem("  " + mReportData.Transactions[i].Description);
                                            TagStruct transactionTag = new TagStruct();
                                            transactionTag.Description = currentItemTag.Description + " - " + mReportData.Transactions[i].TransactionID.ToString();
                                            transactionTag.ReservationID = mReportData.Transactions[i].ReservationID;
                                            transactionTag.AccountID = mReportData.Transactions[i].AccountID;
                                            transactionTag.ReconID = currentItemTag.ReconID;
                                            newItem.Tag = transactionTag;
                                            string folioNumber = string.Empty;
                                            if (mReportData.Transactions[i].ReservationID > 0) folioNumber = mReportData.Transactions[i].ReservationID.ToString();
                                            newItem.SubItems.Add(folioNumber);
                                            newItem.SubItems.Add(mReportData.Transactions[i].EffectiveDate.ToShortDateString());
                                            if (mReportData.Transactions[i].Amount > 0) newItem.SubItems.Add(string.Empty);
                                            newItem.SubItems.Add(mReportData.Transactions[i].Amount.ToString("0.00"));
                                            newItem.ForeColor = System.Drawing.Color.DarkGreen;
                                            pItems.Add(newItem);
                                        }
                                    }
                                }
                                continue;
                            } else {
                                /*+ and -*/
                                currentItem = item;
                                // A matching row with a minus or no prefix flips back to plus. Its
                                // detail rows are removed by the check below as the loop reaches
                                // them.
                                if (!String.IsNullOrEmpty(currentItem.SubItems[0].Text)) {
                                    currentItem.SubItems[0].Text = currentItem.SubItems[0].Text.Replace("-", "+");
                                }
                                pItems.Add(currentItem);
                                continue;
                            }
                        }
                    }
                    // Drops detail rows of the heading being toggled, matched by the ' - ' suffix
                    // and the same ReconID group. On an expand pass there are none, because a
                    // collapsed heading has no detail rows after it.
                    if (itemTag.Description.StartsWith(currentItemTag.Description + " - ") && ((currentItemTag.ReconID > 0 || currentItemTag.ReconID == -2) && (itemTag.ReconID > 0 || itemTag.ReconID == -2) ||
                        (currentItemTag.ReconID <= 0 && currentItemTag.ReconID != -2) && (itemTag.ReconID <= 0 && itemTag.ReconID != -2))) {
                        continue;
                    }
                }
                // Every other row, untagged ones included, passes through in its original order.
                pItems.Add(item);
            }
        }

        /// <summary>
        /// Close form
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArgs"></param>
        private void CloseButton_Click(object pSender, EventArgs pEventArgs) {
            Close();
        }

        /// <summary>
        /// Open excel
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArgs"></param>
        private void PrintButton_Click(object pSender, EventArgs pEventArgs) {
            try {
            // Every step, including the view restore, runs inside the try. An exception is written
            // to the log, and the view keeps whatever state it had reached.
            DorraVan.ClosedXML pExcel = new DorraVan.ClosedXML("AR Ledger Report");
            // The snapshot holds the on-screen item objects, so expanding mItems also changes the
            // prefix text shown in the view until expandALL(false) flips it back.
            mItems = new ListViewItem[DebtorsLedgerListView.Items.Count];
            DebtorsLedgerListView.Items.CopyTo(mItems, 0);
            expandALL(true);
            pExcel.setColWidth(1, 40);
            pExcel.setColWidth(2, 30);
            pExcel.setColWidth(3, 10);
            int r = 1;
            // grouping_r_0 is the first sheet row of the pending group, or -1 before the first
            // boundary. Each boundary row groups rows grouping_r_0 to r - 1 and starts a new
            // pending group. Example: after a blank row at r 2 the group starts at 4, '- Deposits
            // Applied' at 4 moves it to 5, and detail rows at 5 and 6 are grouped when the Total
            // at 7 arrives.
            int grouping_r_0 = -1;
            for (int y = 0; y < mItems.Length; y++) {
                // A blank row starts the next group two rows down, skipping the section heading
                // that follows it.
                if (String.IsNullOrEmpty(mItems[y].SubItems[0].Text)) {
                    /// Group the selected rows
                    if (grouping_r_0 > 0) { pExcel.group(grouping_r_0, r - 1); }
                    grouping_r_0 = r + 2;
                    } else if (mItems[y].SubItems[0].Text.ToLower().StartsWith("total")) {
                    /// Group the selected rows
                    if (grouping_r_0 > 0) { pExcel.group(grouping_r_0, r - 1); }
                    // Total rows close the pending group and are set bold. Because this test comes
                    // before the font test, they never get the font size applied.
                    grouping_r_0 = r + 1;
                    pExcel.setRowFontBold(r);
                } else if (mItems[y].Font == mFontBold) {
                    // Other rows using mFontBold get bold plus its point size. This includes Grand
                    // Total, whose lowercase text does not start with 'total'.
                    pExcel.setRowFontBold(r);
                    pExcel.setRowFontSize(r, (int)mFontBold.Size);
                } else if (mItems[y].SubItems[0].Text.StartsWith("-")) {
                    /// Group the selected rows
                    if (grouping_r_0 > 0) { pExcel.group(grouping_r_0, r - 1); }
                    // An expanded heading closes the pending group and opens one at the next row,
                    // so its detail rows become a group.
                    grouping_r_0 = r + 1;
                        pExcel.setRowFontBold(r);
                }
                // Subitems are written by position, index x into column x + 1, so the empty
                // placeholder subitems keep Dr and Cr values in their own columns.
                for (int x = 0; x < mItems[y].SubItems.Count; x++) {
                    pExcel.setCellValue(r, x + 1, mItems[y].SubItems[x].Text);
                }
                r++;
            }
            pExcel.collapseRows();
            pExcel.showExcel();
            // Collapsing mItems and reloading it returns the view to the collapsed layout. Rows
            // the user had expanded before printing also come back collapsed.
            expandALL(false);
            updateListView(mItems);
            } catch (Exception ex) {
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Expand or Collapse All
        /// </summary>
        /// <param name="pExpand">True - Expand All. False - Collapse all</param>
        private void expandALL(bool pExpand) {
            // Each pass toggles the first row carrying the target prefix through printReport,
            // which rebuilds the whole array, then starts over because indices have shifted. The
            // loop ends once no row has the prefix; detail rows begin with spaces, so they never
            // keep it going.
            bool isReloopNeeded = true;
            while (isReloopNeeded) {
                isReloopNeeded = false;
                for (int i = 0; i < mItems.Length; i++) {
                    if ((pExpand && mItems[i].SubItems[0].Text.StartsWith("+")) ||
                        (!pExpand && mItems[i].SubItems[0].Text.StartsWith("-"))) {
                        isReloopNeeded = true;
                        List<ListViewItem> results;
                        printReport(mItems[i], out results);
                        // mItems is replaced by the rebuilt list before the next scan, so each
                        // pass sees the result of the previous toggle.
                        mItems = new ListViewItem[results.Count];
                        results.CopyTo(mItems);
                        results.Clear();
                        break;
                    }
                }
            }
        }
        #endregion

        #region [ Structs ]
        /// <summary>
        /// Boxed into each row's Tag. Description plus the ReconID group identify a summary row and
        /// its detail rows, and ReservationID and AccountID tell double-click what to open.
        /// </summary>
        private struct TagStruct {
            public string Description;
            public int ReconID;
            public int ReservationID;
            public int AccountID;
            public bool IsExpense;
            public bool IsReversal;
        }
        #endregion

        #region [ Designer ]
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView DebtorsLedgerListView;
        private System.Windows.Forms.ColumnHeader Folio;
        private System.Windows.Forms.ColumnHeader Description;
        private System.Windows.Forms.Button PrintButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ColumnHeader AmountDr;
        private System.Windows.Forms.ColumnHeader AmountCr;
        private System.Windows.Forms.ColumnHeader DateEffective;
        private System.Windows.Forms.Label DebtorsLedgerLabel;
        private System.Windows.Forms.Label DateLabel;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column order here fixes the subitem indexes that the report code fills by position:
        /// 0 description, 1 folio, 2 effective date, 3 Dr and 4 Cr. The two labels' starting text
        /// is what printReport appends the ID and date to.
        /// </summary>
        private void InitializeComponent() {
            this.DebtorsLedgerListView = new System.Windows.Forms.ListView();
            this.Description = new System.Windows.Forms.ColumnHeader();
            this.Folio = new System.Windows.Forms.ColumnHeader();
            this.DateEffective = new System.Windows.Forms.ColumnHeader();
            this.AmountDr = new System.Windows.Forms.ColumnHeader();
            this.AmountCr = new System.Windows.Forms.ColumnHeader();
            this.PrintButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.DebtorsLedgerLabel = new System.Windows.Forms.Label();
            this.DateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // DebtorsLedgerListView
            this.DebtorsLedgerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Description,
            this.Folio,
            this.DateEffective,
            this.AmountDr,
            this.AmountCr});
            this.DebtorsLedgerListView.FullRowSelect = true;
            this.DebtorsLedgerListView.GridLines = true;
            this.DebtorsLedgerListView.HideSelection = false;
            this.DebtorsLedgerListView.Location = new System.Drawing.Point(15, 30);
            this.DebtorsLedgerListView.MaximumSize = new System.Drawing.Size(989, 664);
            this.DebtorsLedgerListView.MinimumSize = new System.Drawing.Size(989, 664);
            this.DebtorsLedgerListView.MultiSelect = false;
            this.DebtorsLedgerListView.Name = "DebtorsLedgerListView";
            this.DebtorsLedgerListView.Size = new System.Drawing.Size(989, 664);
            this.DebtorsLedgerListView.TabIndex = 1;
            this.DebtorsLedgerListView.UseCompatibleStateImageBehavior = false;
            this.DebtorsLedgerListView.View = System.Windows.Forms.View.Details;
            this.DebtorsLedgerListView.DoubleClick += new System.EventHandler(this.DebtorsLedgerListView_DoubleClicked);
            // Description
            this.Description.Text = "Description";
            this.Description.Width = 500;
            // Folio
            this.Folio.Text = "Folio";
            this.Folio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Folio.Width = 100;
            // DateEffective
            this.DateEffective.Text = "Effective Date";
            this.DateEffective.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.DateEffective.Width = 120;
            // AmountDr
            this.AmountDr.Text = "Dr";
            this.AmountDr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AmountDr.Width = 120;
            // AmountCr
            this.AmountCr.Text = "Cr";
            this.AmountCr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AmountCr.Width = 120;
            // PrintButton
            this.PrintButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.PrintButton.Location = new System.Drawing.Point(838, 700);
            this.PrintButton.Name = "PrintButton";
            this.PrintButton.Size = new System.Drawing.Size(80, 25);
            this.PrintButton.TabIndex = 2;
            this.PrintButton.Text = "Print";
            this.PrintButton.UseVisualStyleBackColor = true;
            this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
            // CloseButton
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Location = new System.Drawing.Point(924, 700);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // DebtorsLedgerLabel
            this.DebtorsLedgerLabel.AutoSize = true;
            this.DebtorsLedgerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.DebtorsLedgerLabel.Location = new System.Drawing.Point(22, 9);
            this.DebtorsLedgerLabel.Name = "DebtorsLedgerLabel";
            this.DebtorsLedgerLabel.Size = new System.Drawing.Size(178, 18);
            this.DebtorsLedgerLabel.TabIndex = 4;
            this.DebtorsLedgerLabel.Text = "Debtors (AR) Ledger for:  ";
            // DateLabel
            this.DateLabel.AutoSize = true;
            this.DateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.DateLabel.Location = new System.Drawing.Point(322, 9);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(106, 18);
            this.DateLabel.TabIndex = 5;
            this.DateLabel.Text = "Day-end Date: ";
            // DebtorsLedger
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 737);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.DebtorsLedgerLabel);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.PrintButton);
            this.Controls.Add(this.DebtorsLedgerListView);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "DebtorsLedger";
            this.Text = "Debtors (AR) Ledger";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
