/*
 * Builds and shows a guest ledger report for one or more reconciliations in a list view. A
 * constructor fetches each recon's report data through SdlDB.DBServer. printReport filters that
 * data's transactions and sums them into Opening Balance, section, Total, Movement and Closing
 * Balance rows, then updateListView replaces the list contents. Amounts are split by sign, with
 * non-negative amounts in the Cr column and negative ones in Dr, so Dr totals are negative and
 * Movement is the plain sum of both. Double-clicking a "+" or "-" section row toggles its
 * per-transaction child rows by rebuilding the rows from the mItems snapshot, while
 * double-clicking a child row with a reservation or account raises a static event. Printing
 * expands every section, writes the rows to a spreadsheet with grouped rows, and then collapses
 * the list again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static JalvaVel.SdlDB;
using static BelraBex.Structs;
using System.Drawing;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public class GuestLedger : FormTemplate
    {
        /// <summary>
        /// Raised with a child row's reservation ID when that row is double-clicked; with no
        /// handler attached the double-click does nothing.
        /// </summary>
        public static event OpenResFunc callerOpenResFunc;
        /// <summary>
        /// Raised with a child row's account ID when a double-clicked row has no positive
        /// reservation ID but a positive account ID.
        /// </summary>
        public static event OpenDebtorDetailForm openDebtorDetailForm;
        public delegate void OpenResFunc(int reservationID);
        public delegate void OpenDebtorDetailForm(int AccountID);
        /// <summary>
        /// Report data for the recon being shown. printReport's RemoveAll drops filtered
        /// transactions from its Transactions list itself, so later expansions build child rows
        /// from the already reduced list.
        /// </summary>
        private AccountingReconStruct mReportData;
        private DateTime mReportStartDate;
        private DateTime mReportEndDate;
        /// <summary>
        /// Recon the rows are built for; a value of -2 is shown as 0 in the title label.
        /// </summary>
        private int mReconID;
        /// <summary>
        /// Shared bold font for heading rows; PrintButton_Click recognises those rows by comparing
        /// an item's font with this instance.
        /// </summary>
        private Font mFontBold;
        /// <summary>
        /// Lowest recon ID reported by the server; a requested recon below it is not printed.
        /// </summary>
        public int MinReconID;
        /// <summary>
        /// Snapshot of the list rows that expand, collapse and print rebuild from. It holds the
        /// same ListViewItem objects as the list view, so header text edited in printReport changes
        /// the displayed items too.
        /// </summary>
        private ListViewItem[] mItems;

        /// <summary>
        /// Shows one recon. It fetches that recon's data once and prints only when the server's
        /// MinReconID is not above the requested ID; otherwise the list stays empty and the labels
        /// keep their designer text.
        /// </summary>
        public GuestLedger(int pReconID)
        {
            mReportStartDate = DateTime.Now.AddDays(-1);
            mReportEndDate = DateTime.Now;
            mReconID = -1;
            mFontBold = new Font(FontFamily.GenericMonospace, 12.0f, FontStyle.Bold);
            MinReconID = -1;
            
            InitializeComponent();
            // Forces the form and the list back to their designer minimum sizes before any rows
            // are added.
            Size = MinimumSize;
            int myWidth = GuestLedgerListView.MinimumSize.Width;
            int myHeight = GuestLedgerListView.MinimumSize.Height;
            GuestLedgerListView.Size = new Size(myWidth, myHeight);
            mReconID = pReconID;
            mReportData = SdlDB.DBServer.GetGuestLedgerReportData(pReconID);
            MinReconID = mReportData.MinReconID;
            // Example: pReconID 12 with MinReconID 10 prints the report, while MinReconID 15
            // leaves the form empty.
            if (MinReconID <= pReconID)
            {
                decimal totalDr, totalCr;
                printReport(out totalDr, out totalCr);
            }
        }

        /// <summary>
        /// Shows several recons in sequence and checks that each recon's stored opening balance
        /// equals the closing balance carried from the one before. Each printReport call clears and
        /// refills the list, so the rows left on screen belong to the last recon that had
        /// transactions.
        /// </summary>
        public GuestLedger(List<int> pReconIDs)
        {
            mReportStartDate = DateTime.Now.AddDays(-1);
            mReportEndDate = DateTime.Now;
            mReconID = -1;
            mFontBold = new Font(FontFamily.GenericMonospace, 12.0f, FontStyle.Bold);
            MinReconID = -1;

            InitializeComponent();
            // The carried balance starts at zero, so a first recon whose opening is not 0.00 after
            // rounding brings up the prompt.
            decimal openingBalance = 0;
            foreach (int reconId in pReconIDs)
            {
                mReportData = SdlDB.DBServer.GetGuestLedgerReportData(reconId);
                // Both sides are rounded to two places away from zero before comparing, e.g.
                // 100.005 becomes 100.01 and 100.004 becomes 100.00, so differences below a cent
                // do not prompt.
                if (Math.Round(openingBalance, 2, MidpointRounding.AwayFromZero) != Math.Round(mReportData.InHouseLedgerOpening, 2, MidpointRounding.AwayFromZero))
                {
                    string str = "ReconID :" + (reconId - 1).ToString() + "\nopeningBalance :" + openingBalance.ToString("0.0000") + "\nmReportData.InHouseLedgerOpening :" + mReportData.InHouseLedgerOpening.ToString("0.0000");
                    // Answering Yes ends the constructor and leaves whatever the last printReport
                    // put in the list; No carries on with this recon.
                    if (MessageBox.Show(str,"\n\nReturn?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        return;
                    }
                }
                // This recon's stored opening replaces the carried value, so a mismatch the user
                // lets pass does not carry into later comparisons.
                openingBalance = mReportData.InHouseLedgerOpening;
                // A recon without transactions is not printed and passes its opening unchanged to
                // the next comparison.
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    mReconID = reconId;
                    if (mReportData.MinReconID <= reconId)
                    {
                        decimal totalDr, totalCr;
                        printReport(out totalDr, out totalCr);
                        // Carries the closing balance forward, e.g. opening 150.00 with a Dr total
                        // of -300.00 and a Cr total of 500.00 gives 350.00 for the next recon's
                        // check.
                        openingBalance = openingBalance + totalDr + totalCr;
                    }
                }
            }
        }
        #region Report Methods

        /// <summary>
        /// Builds the summary rows for mReportData and mReconID, shows them, and returns the signed
        /// Dr and Cr totals; the only caller that uses them adds the two together. Each call
        /// appends the recon ID and the date to the label text instead of replacing it.
        /// </summary>
        private void printReport(out decimal pCRTotal, out decimal pDRTotal)
        {
            pDRTotal = pCRTotal = Decimal.Zero;
            
            // Rows are collected here and handed to updateListView at the end, so the list changes
            // in one step.
            List<ListViewItem> outItemList = new List<ListViewItem>();

            #region Labels

            GuestLedgerLabel.Text += mReconID == -2 ? "0" : mReconID.ToString();

            DateLabel.Text += mReportData.ReconDate.ToShortDateString();

            #endregion

            // Drops every transaction for which DebtorsLedger.TransIsDebtor with true or
            // DebtorsLedger.IsFromDepositsLedger holds, unless TransIsDebtor with false also
            // holds. The removal acts on mReportData.Transactions itself, so every section below
            // and every later expansion sees the reduced list.
            mReportData.Transactions.RemoveAll(T => (DebtorsLedger.TransIsDebtor(T, true, mReconID) || DebtorsLedger.IsFromDepositsLedger(T, mReconID, mReportData.PrevReconDate, mReportData.ReconDate)) && !DebtorsLedger.TransIsDebtor(T, false, mReconID));

            // totalExpenses gathers the negative Dr amounts of every section and totalSales the
            // non-negative Cr amounts.
            decimal totalExpenses = 0;
            decimal totalSales = 0;

            #region Opening Balance 

            ListViewItem OpeningBalanceItem = new ListViewItem("Opening Balance");
            TagStruct tagOpBal = new TagStruct();
            tagOpBal.Description = "Opening Balance";
            OpeningBalanceItem.Tag = tagOpBal;
            OpeningBalanceItem.Font = mFontBold;
            OpeningBalanceItem.SubItems.Add(string.Empty);
            OpeningBalanceItem.SubItems.Add(string.Empty);
            // Each row has Description, Folio and Effective Date cells, then Dr, then Cr. The
            // extra empty cell moves a positive opening into Cr, e.g. 150.00 shows under Cr, while
            // -20.00 and zero show under Dr.
            if (mReportData.InHouseLedgerOpening > Decimal.Zero)
            {
                OpeningBalanceItem.SubItems.Add(string.Empty);
            }
            OpeningBalanceItem.SubItems.Add(mReportData.InHouseLedgerOpening.ToString("0.00"));
            outItemList.Add(OpeningBalanceItem);
            // Empty rows have no tag and empty text, and both the double-click handler and the
            // print grouping treat them as separators.
            outItemList.Add(new ListViewItem(string.Empty));
            #endregion

            #region Transfered to Debtors (AR)

            decimal transfToDebtors = 0;
            decimal transfToDebtorsCR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                //get all debtors items that are IN HOUSE and are not payments transfer.
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                {
                    // The sign decides the column: non-negative amounts count as Cr and negative
                    // ones as Dr.
                    if (TransTransfToDebtorsAR(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate))
                    {
                        if (mReportData.Transactions[i].Amount >= 0)
                            transfToDebtorsCR += mReportData.Transactions[i].Amount;
                        else
                            transfToDebtors += mReportData.Transactions[i].Amount;
                    }
                }
            }

            // Header rows start with "+" so a double-click can expand them.
            // printReport(ListViewItem, ...) uses the tag Description as the key to find this row
            // and pick its child transactions.
            ListViewItem TransfertToDebtors = new ListViewItem("+ Transfered to Debtors (AR)");
            TagStruct tagtransfToDebtor = new TagStruct();
            tagtransfToDebtor.Description = "Transfered to Debtors (AR)";
            TransfertToDebtors.Tag = tagtransfToDebtor;
            TransfertToDebtors.SubItems.Add(string.Empty);
            TransfertToDebtors.SubItems.Add(string.Empty);
            TransfertToDebtors.SubItems.Add(transfToDebtors.ToString("0.00"));
            TransfertToDebtors.SubItems.Add(transfToDebtorsCR.ToString("0.00"));
            outItemList.Add(TransfertToDebtors);
            totalExpenses += transfToDebtors;
            totalSales += transfToDebtorsCR;

            outItemList.Add(new ListViewItem(string.Empty));
            #endregion

            #region Sales

            decimal drSales = 0;
            decimal crSales = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                //get all sales items that are IN HOUSE and are not payments.
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                {
                    // A sale has neither an expense type nor a payment type, and only transactions
                    // that pass TransIsInHouse are counted.
                    if (TransIsSales(mReportData.Transactions[i]) && TransIsInHouse(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate))
                    {
                        if (mReportData.Transactions[i].Amount >= 0)
                            crSales += mReportData.Transactions[i].Amount;
                        else
                            drSales += mReportData.Transactions[i].Amount;
                    }
                }
            }

            ListViewItem salesItem = new ListViewItem("+ Sales");
            TagStruct tagSalesItem = new TagStruct();
            tagSalesItem.Description = "Sales";
            salesItem.Tag = tagSalesItem;
            salesItem.SubItems.Add(string.Empty);
            salesItem.SubItems.Add(string.Empty);
            salesItem.SubItems.Add(drSales.ToString("0.00"));
            salesItem.SubItems.Add(crSales.ToString("0.00"));
            outItemList.Add(salesItem);
            totalExpenses += drSales;
            totalSales += crSales;
            #endregion

            #region Expenses

            decimal expCR = 0;
            decimal expDR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                //get all expenses items that are IN HOUSE and are not payments.
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                {
                    // Refunds are excluded here and summed in their own section below, so an
                    // expense that is also a refund is counted only once.
                    if (IsExpenses(mReportData.Transactions[i]) && !TransIsRefund(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate))
                    {
                        if (TransIsInHouse(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate))
                        {
                            if (mReportData.Transactions[i].Amount >= 0)
                            {
                                expCR += mReportData.Transactions[i].Amount;
                            }
                            else
                            {
                                expDR += mReportData.Transactions[i].Amount;
                            }
                        }
                    }
                }
            }

            ListViewItem expItem = new ListViewItem("+ Expenses");
            TagStruct tagExp = new TagStruct();
            tagExp.Description = "Expenses";
            tagExp.IsExpense = true;
            expItem.Tag = tagExp;
            expItem.SubItems.Add(string.Empty);
            expItem.SubItems.Add(string.Empty);
            expItem.SubItems.Add(expDR.ToString("0.00"));
            // The Cr cell is added only when it is non-zero, so a zero Cr leaves that column blank
            // instead of showing 0.00.
            if (expCR != Decimal.Zero)
            {
                expItem.SubItems.Add(expCR.ToString("0.00"));
            }
            outItemList.Add(expItem);
            totalExpenses += expDR;
            totalSales += expCR;

            #endregion            

            #region Deposits Applied
            
            decimal depCR = 0;
            decimal depDR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                //get all transactions that are IN HOUSE and is not a payment. and is not a debtors item. 
                //if its a reversal get it within the considered effective date, vice versa.
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                {
                    // Counted only when DepositLedger.TransIsDepositApplied holds and the
                    // transaction is neither from the deposits ledger nor a transfer to debtors,
                    // which keeps it out of the transfer section above.
                    if (DepositLedger.TransIsDepositApplied(mReportData.Transactions[i], mReconID, mReportData.ReconDate, mReportData.PrevReconDate) && !DebtorsLedger.IsFromDepositsLedger(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) && !TransTransfToDebtorsAR(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate))
                    {
                        // Reversals are left out of this total.
                        if (!mReportData.Transactions[i].IsReversal)
                        {
                            if (mReportData.Transactions[i].Amount >= 0)
                                depCR += mReportData.Transactions[i].Amount;
                            else
                                depDR += mReportData.Transactions[i].Amount;
                        }
                    }
                }
            }
            ListViewItem depForItem = new ListViewItem("+ Deposits Applied");
            TagStruct tagDepFor = new TagStruct();
            tagDepFor.Description = "Deposits Applied";
            // IsDeposit and isPayment send an expansion of this row to the deposit test in the
            // child filter instead of CheckPayment.
            tagDepFor.IsDeposit = true;
            tagDepFor.isPayment = true;
            tagDepFor.IsReversal = false;
            depForItem.Tag = tagDepFor;
            depForItem.SubItems.Add(string.Empty);
            depForItem.SubItems.Add(string.Empty);
            depForItem.SubItems.Add(depDR.ToString("0.00"));
            if (depCR != Decimal.Zero)
            {
                depForItem.SubItems.Add(depCR.ToString("0.00"));
            }
            outItemList.Add(depForItem);
            totalSales += depCR;
            totalExpenses += depDR;
            #endregion

            #region Payments 

            // The Payments heading is added only when at least one non-zero transaction passes
            // CheckPayment.
            if (dayEndContainsPayments())
            {
                outItemList.Add(new ListViewItem(string.Empty));                
                ListViewItem paymentListItem = new ListViewItem("Payments");
                TagStruct tagPaymentListItem = new TagStruct();
                tagPaymentListItem.Description = "Payments";
                paymentListItem.Tag = tagPaymentListItem;
                paymentListItem.Font = mFontBold;
                outItemList.Add(paymentListItem);
                // Payment types already summarised; each type gets its rows once, at the position
                // of its first qualifying transaction.
                List<int> PaymentTypeIDList = new List<int>();
                #region Payments - Paymed Items
                decimal payCR = 0;
                decimal payDR = 0;
                if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < mReportData.Transactions.Count; i++)
                    {
                        if (CheckPayment(mReportData.Transactions[i], false, mReconID, mReportData.ReconDate, mReportData.PrevReconDate))
                        {
                            if (!PaymentTypeIDList.Contains(mReportData.Transactions[i].PaymentTypeID))
                            {
                                PaymentTypeIDList.Add(mReportData.Transactions[i].PaymentTypeID);
                                // getPaymentTypeBalance sums every transaction of this type by its
                                // own date and recon rules, not only the transaction that
                                // triggered the call.
                                getPaymentTypeBalance(mReportData.Transactions[i].PaymentTypeID, out payCR, out payDR);
                                // A non-negative total appears as an Adjustments row in Cr, tagged
                                // IsReversal true. That flag is what tells it apart from the plain
                                // payment row, which has the same Description.
                                if (payCR != decimal.Zero)
                                {
                                    ListViewItem paymentTypeItem = new ListViewItem("+ " + mReportData.Transactions[i].PaymentTypeDescription + " Adjustments");
                                    TagStruct tagPaymentTypeItem = new TagStruct();
                                    tagPaymentTypeItem.Description = mReportData.Transactions[i].PaymentTypeDescription;
                                    tagPaymentTypeItem.PaymentTypeID = mReportData.Transactions[i].PaymentTypeID;
                                    tagPaymentTypeItem.IsReversal = true;
                                    tagPaymentTypeItem.isPayment = true;
                                    tagPaymentTypeItem.IsDeposit = false;
                                    paymentTypeItem.Tag = tagPaymentTypeItem;
                                    paymentTypeItem.SubItems.Add(string.Empty);
                                    paymentTypeItem.SubItems.Add(string.Empty);
                                    paymentTypeItem.SubItems.Add(string.Empty);
                                    paymentTypeItem.SubItems.Add(payCR.ToString("0.00"));
                                    outItemList.Add(paymentTypeItem);
                                    totalSales += payCR;
                                }
                                // A negative total appears as the plain payment row in Dr.
                                // Example: a type with +40.00 and -250.00 gives an Adjustments row
                                // of 40.00 and a payment row of -250.00.
                                if (payDR != decimal.Zero)
                                {
                                    ListViewItem paymentTypeItem = new ListViewItem("+ " + mReportData.Transactions[i].PaymentTypeDescription);
                                    TagStruct tagPaymentTypeItem = new TagStruct();
                                    tagPaymentTypeItem.Description = mReportData.Transactions[i].PaymentTypeDescription;
                                    tagPaymentTypeItem.PaymentTypeID = mReportData.Transactions[i].PaymentTypeID;
                                    tagPaymentTypeItem.IsReversal = false;
                                    tagPaymentTypeItem.isPayment = true;
                                    tagPaymentTypeItem.IsDeposit = false;
                                    paymentTypeItem.Tag = tagPaymentTypeItem;
                                    paymentTypeItem.SubItems.Add(string.Empty);
                                    paymentTypeItem.SubItems.Add(string.Empty);
                                    paymentTypeItem.SubItems.Add(payDR.ToString("0.00"));
                                    outItemList.Add(paymentTypeItem);
                                    totalExpenses += payDR;
                                }
                            }
                        }
                    }
                }
                #endregion Payments - Paymed Items
            }
            #region Refunds 

            decimal refundCR = 0;
            decimal refundDR = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                //get all transactions that are IN HOUSE or not, and is considered as refund. 
                //if its a reversal get it within the considered effective date, vice versa.
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                {
                    // Refunds are split by the reversal flag, not by sign: reversals go to
                    // refundDR and the rest go to refundCR.
                    if (TransIsRefund(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate))
                    {
                        if (mReportData.Transactions[i].IsReversal)
                        {
                            refundDR += mReportData.Transactions[i].Amount;
                        }
                        else
                        {
                            refundCR += mReportData.Transactions[i].Amount;
                        }
                    }
                }
            }
            // Both refund rows put their amount in the Cr column and add it to totalSales.
            if (refundCR != decimal.Zero)
            {
                ListViewItem refundItem = new ListViewItem("+ Refunds");
                TagStruct tagRefundItem = new TagStruct();
                tagRefundItem.Description = "Refunds";
                tagRefundItem.IsExpense = true;
                tagRefundItem.IsReversal = false;
                refundItem.Tag = tagRefundItem;
                refundItem.SubItems.Add(string.Empty);
                refundItem.SubItems.Add(string.Empty);
                refundItem.SubItems.Add(string.Empty);
                refundItem.SubItems.Add(refundCR.ToString("0.00"));
                outItemList.Add(refundItem);
                totalSales += refundCR;
            }
            if (refundDR != decimal.Zero)
            {
                ListViewItem refundItem = new ListViewItem("+ Refunds Adjustments");
                TagStruct tagRefundItem = new TagStruct();
                tagRefundItem.Description = "Refunds Adjustments";
                tagRefundItem.IsExpense = true;
                tagRefundItem.IsReversal = true;
                refundItem.Tag = tagRefundItem;
                refundItem.SubItems.Add(string.Empty);
                refundItem.SubItems.Add(string.Empty);
                refundItem.SubItems.Add(string.Empty);
                refundItem.SubItems.Add(refundDR.ToString("0.00"));
                outItemList.Add(refundItem);
                totalSales += refundDR;
            }
            #endregion Refunds

            #endregion
            
            #region Total 
            
            outItemList.Add(new ListViewItem(string.Empty));
            // Total shows the summed Dr and Cr amounts of all the sections above.
            ListViewItem totalItem = new ListViewItem("Total");
            TagStruct tagTotalItem = new TagStruct();
            tagTotalItem.Description = "Total";
            totalItem.Tag = tagTotalItem;
            totalItem.SubItems.Add(string.Empty);
            totalItem.SubItems.Add(string.Empty);
            totalItem.SubItems.Add(totalExpenses.ToString("0.00"));
            totalItem.SubItems.Add(totalSales.ToString("0.00"));
            outItemList.Add(totalItem);
            
            outItemList.Add(new ListViewItem(string.Empty));
            ListViewItem MovementItem = new ListViewItem("Movement");
            TagStruct tagMovementItem = new TagStruct();
            tagMovementItem.Description = "Movement";
            MovementItem.Tag = tagMovementItem;
            MovementItem.Font = mFontBold;
            MovementItem.SubItems.Add(string.Empty);
            MovementItem.SubItems.Add(string.Empty);
            // Movement is the signed sum of both totals, e.g. Dr -300.00 plus Cr 500.00 gives
            // 200.00 under Cr; a negative sum goes under Dr.
            if ((totalExpenses + totalSales) >= Decimal.Zero)
            {
                MovementItem.SubItems.Add(string.Empty);
            }
            MovementItem.SubItems.Add((totalExpenses + totalSales).ToString("0.00"));
            outItemList.Add(MovementItem);

            
            outItemList.Add(new ListViewItem(string.Empty));
            ListViewItem ClosingBalanceItem = new ListViewItem("Closing Balance");
            TagStruct tagClosingBalanceItem = new TagStruct();
            tagClosingBalanceItem.Description = "Closing Balance";
            ClosingBalanceItem.Tag = tagClosingBalanceItem;
            ClosingBalanceItem.Font = mFontBold;
            ClosingBalanceItem.SubItems.Add(string.Empty);
            ClosingBalanceItem.SubItems.Add(string.Empty);
            // Closing Balance is the opening plus the movement, e.g. 150.00 + 200.00 = 350.00, and
            // it is placed by sign in the same way.
            if ((mReportData.InHouseLedgerOpening + (totalExpenses + totalSales)) >= Decimal.Zero)
            {
                ClosingBalanceItem.SubItems.Add(string.Empty);
            }
            ClosingBalanceItem.SubItems.Add((mReportData.InHouseLedgerOpening + (totalExpenses + totalSales)).ToString("0.00"));
            outItemList.Add(ClosingBalanceItem);


            #endregion

            updateListView(outItemList.ToArray());
            pDRTotal = totalExpenses;
            pCRTotal = totalSales;
        }

        /// <summary>
        /// Replaces all list rows inside one BeginUpdate/EndUpdate pair, so the control repaints
        /// once.
        /// </summary>
        private void updateListView(ListViewItem[] pItems)
        {
            #region Add items to listview
            GuestLedgerListView.BeginUpdate();
            GuestLedgerListView.Items.Clear();
            GuestLedgerListView.Items.AddRange(pItems);
            GuestLedgerListView.EndUpdate();
            #endregion
        }

        /// <summary>
        /// Decides whether a transaction counts as a payment for recon pReconID. It needs a
        /// positive payment type and a DebtorsDayEnd that differs from the recon. In deposit mode
        /// it must come from an earlier recon, be effective on or before pReconDate, and be either
        /// effective after pPrevReconDate or a reversal. Otherwise a reversal must be effective on
        /// or before pPrevReconDate and not deposit-applied, and a normal payment must be posted in
        /// this recon and be effective on or before pReconDate.
        /// </summary>
        public static bool CheckPayment(AccountingTransStruct pTran, bool pIsDeposit, int pReconID, DateTime pReconDate, DateTime pPrevReconDate)
        {
            if (pTran.PaymentTypeID <= 0) return false;

            if (pTran.DebtorsDayEnd == pReconID)
                return false;

            if (pIsDeposit)
            {
                // Example: for recon 10, a payment from recon 8 that is effective between the two
                // recon dates passes deposit mode, while one from recon 10 fails here.
                if (pTran.ReconID >= pReconID)
                    return false;

                if (pTran.EffectiveDate > pReconDate)
                    return false;

                if (pTran.EffectiveDate <= pPrevReconDate && !pTran.IsReversal)
                    return false;
            }
            else
            {
                if (pTran.IsReversal)
                {
                    if (pTran.EffectiveDate > pPrevReconDate)
                        return false;
                    if (DepositLedger.TransIsDepositApplied(pTran, pReconID, pReconDate, pPrevReconDate))
                        return false;
                }
                else
                {
                    // Example: pReconID 10, ReconID 10, not a reversal, effective on the recon
                    // date and DebtorsDayEnd 0 returns true.
                    if (pTran.ReconID != pReconID)
                        return false;

                    if (pTran.EffectiveDate > pReconDate)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports whether any non-zero transaction passes CheckPayment, using deposit mode for
        /// transactions from an earlier recon, and stops at the first match.
        /// </summary>
        private bool dayEndContainsPayments()
        {
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                {
                    if (mReportData.Transactions[i].Amount == decimal.Zero)
                        continue;
                    if (CheckPayment(mReportData.Transactions[i], (mReportData.Transactions[i].ReconID < mReconID), mReconID, mReportData.ReconDate, mReportData.PrevReconDate))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sums all transactions of one payment type into Cr (non-negative) and Dr (negative).
        /// Reversals must be effective on or before the previous recon date and not
        /// deposit-applied. Other transactions must come from this recon or a later one and be
        /// effective on or before the recon date. Any transaction whose DebtorsDayEnd equals the
        /// current recon is skipped.
        /// </summary>
        private void getPaymentTypeBalance(int pPaymentTypeID, out decimal pCrAmount, out decimal pDrAmount)
        {
            pCrAmount = 0;
            pDrAmount = 0;
            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
            {
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                {
                    if (mReportData.Transactions[i].PaymentTypeID == pPaymentTypeID)
                    {
                        if (mReportData.Transactions[i].IsReversal)
                        {
                            if (mReportData.Transactions[i].EffectiveDate > mReportData.PrevReconDate)
                                continue;
                            if (DepositLedger.TransIsDepositApplied(mReportData.Transactions[i], mReportData.ReconID, mReportData.ReconDate, mReportData.PrevReconDate))
                                continue;
                        }
                        else
                        {
                            if (mReportData.Transactions[i].ReconID < mReconID)
                                continue;

                            if (mReportData.Transactions[i].EffectiveDate > mReportData.ReconDate)
                                continue;
                        }

                        if (mReportData.Transactions[i].DebtorsDayEnd != mReconID)
                        {
                            if (mReportData.Transactions[i].Amount >= 0)
                            {
                                pCrAmount += mReportData.Transactions[i].Amount;
                            }
                            else
                            {
                                pDrAmount += mReportData.Transactions[i].Amount;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any positive ExpenseTypeID marks an expense; zero or a negative value does not.
        /// </summary>
        public static bool IsExpenses(AccountingTransStruct pTran)
        {
            return pTran.ExpenseTypeID > 0;
        }

        /// <summary>
        /// A transfer to debtors passes DebtorsLedger.TransIsDebtor with false and is not from the
        /// deposits ledger. TransIsInHouse rejects these transactions, so they are counted only in
        /// the transfer section.
        /// </summary>
        public static bool TransTransfToDebtorsAR(AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate)
        {
            return DebtorsLedger.TransIsDebtor(pTran, false, pReconID) && !DebtorsLedger.IsFromDepositsLedger(pTran, pReconID, pPrevReconDate, pReconDate);
        }

        /// <summary>
        /// Example: ExpenseTypeID 0 with PaymentTypeID 0 is a sale, while PaymentTypeID 3 or
        /// ExpenseTypeID 2 is not.
        /// </summary>
        public static bool TransIsSales(AccountingTransStruct pTran)
        {
            return pTran.ExpenseTypeID <= 0 && !(pTran.PaymentTypeID > 0);
        }

        /// <summary>
        /// A refund must carry the IsReFund flag, be in-house for this recon, have a DebtorsDayEnd
        /// other than the recon, and fail DebtorsLedger.TransIsDebtor with true.
        /// </summary>
        public static bool TransIsRefund(AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate)
        {
            return pTran.IsReFund && TransIsInHouse(pTran, pReconID, pPrevReconDate, pReconDate) && pTran.DebtorsDayEnd != pReconID && !DebtorsLedger.TransIsDebtor(pTran, true, pReconID);
        }

        public static bool TransIsInHouse(AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate)
        {
            //Make sure a debtors transaction is not picked up twice.
            if (TransTransfToDebtorsAR(pTran, pReconID, pPrevReconDate, pReconDate))
                return false;

            //Dont want to pick up city ledger transactions - comp. etc. which are not in hosue
            if (pTran.ReservationID <= 0)
                return false;

            //reconid is used to see whether transaction was prodcued on a paticular recon. getting it from min recon to current recon will pickup multiple transactions.
            //debtordayend is used to see when what recon transaction was paid. it might not be paid on the same recon, and will start off as 
            //a unpaid item, but will become a paid item on the current recon.
            if (pTran.DebtorsDayEnd == 0 || pTran.DebtorsDayEnd > pReconID)
            {
                // Example: pReconID 5 with ReconID 5 and DebtorsDayEnd 0 or 7 returns true;
                // DebtorsDayEnd 3 falls through to the reversal test.
                if (pTran.ReconID == pReconID)
                    return true;
            }

            //reversals has no debtordayend and is just within the ledger after the fagt, doesnt have to be IN HOUSE
            if (pTran.IsReversal && !DebtorsLedger.TransIsDebtor(pTran, true, pReconID))
                return true;
            //e.g if a transaction on a room bill was entered on the 2nd recon and was paid on the 5th recon
            //it wont be picked up on recon 2 as debtordayend is after that revcon, and wont be picked up on recon 5 
            //cause reconid is before.

            //debtordayend will solve issue.  so long as debtordayend is before the current recon, and reconid is current recon 
            //it will be correct. 
            //(e.g : pTran.DebtorsDayEnd == 0; selects all items which are not debtors yet. 
            //when selecting recon 2, these are the items which amount to the outstanding 
            //debtor balance as at recon 2, and gets mix with items in recon 5 which didnt 
            //have a debtordayend before this issue was solved.)

            return false;
        }

        /// <summary>
        /// Handles double-clicks. Separators and rows without tags do nothing, child rows raise the
        /// reservation or account event, and "+" or "-" header rows toggle their children.
        /// </summary>
        private void GuestLedgerListView_DoubleClicked(object sender, System.EventArgs e)
        {
            if (GuestLedgerListView.SelectedItems == null || GuestLedgerListView.SelectedItems.Count != 1)
                return;
            if (GuestLedgerListView.SelectedItems[0].Tag == null)
                return;

            //line is empty
            if (string.IsNullOrEmpty(GuestLedgerListView.SelectedItems[0].SubItems[0].Text))
                return;


            TagStruct tag = (TagStruct)GuestLedgerListView.SelectedItems[0].Tag;
            // Child rows carry their transaction's reservation and account IDs. Header rows leave
            // both at zero and fall through to the toggle branch.
            if (tag.ReservationID > 0)
            {
                if (callerOpenResFunc != null)
                    callerOpenResFunc(tag.ReservationID);
                return;
            }
            else if (tag.AccountID > 0)
            {
                if (openDebtorDetailForm != null)
                    openDebtorDetailForm(tag.AccountID);
                return;
            }
            // line has [+] or [-]
            else if (GuestLedgerListView.SelectedItems[0].SubItems[0].Text.StartsWith("+") || GuestLedgerListView.SelectedItems[0].SubItems[0].Text.StartsWith("-"))
            {
                // The clone keeps the original "+" or "-" text, because printReport edits the
                // header text on the shared item itself.
                ListViewItem selectedClone = (ListViewItem)GuestLedgerListView.SelectedItems[0].Clone();
                // Snapshot of the current rows, which printReport(ListViewItem, ...) rebuilds
                // from.
                mItems = new ListViewItem[GuestLedgerListView.Items.Count];
                GuestLedgerListView.Items.CopyTo(mItems, 0);
                List<ListViewItem> outItem;
                printReport(selectedClone, out outItem);
                ListViewItem newItem = null;
                for (int i = 0; i < outItem.Count; i++)
                {
                    // Finds the toggled header among the rebuilt rows by the same Tag object and
                    // by its text with the sign swapped, e.g. "+ Sales" is looked for as "-
                    // Sales".
                    if (outItem[i].Tag == selectedClone.Tag)
                    {
                        if (outItem[i].SubItems[0].Text == selectedClone.SubItems[0].Text.Replace("+", "-") || outItem[i].SubItems[0].Text == selectedClone.SubItems[0].Text.Replace("-", "+"))
                        {
                            newItem = outItem[i];
                            break;
                        }
                    }
                }
                // After the list is replaced, the header is reselected and scrolled into view, so
                // the user stays on the row they clicked.
                updateListView(outItem.ToArray());
                if (newItem != null)
                {
                    newItem.EnsureVisible();
                    newItem.Selected = true;
                    newItem.Focused = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the row list from mItems with one header toggled. The header is found by its
        /// tag Description and IsReversal. A "+" header becomes "-" and is followed by one child
        /// row per matching transaction, while a "-" header becomes "+" and its children are
        /// dropped. Children are recognised by a Description that starts with the header's
        /// Description plus " - ". Every other row, including untagged separators, is copied
        /// through in order.
        /// </summary>
        private void printReport(ListViewItem pItem, out List<ListViewItem> pItems)
        {
            pItems = new List<ListViewItem>();
            ListViewItem outItem = null;
            TagStruct tagItem = (TagStruct)pItem.Tag;

            foreach (ListViewItem item in mItems)
            {
                if (item.Tag != null)
                {
                    TagStruct tag = (TagStruct)item.Tag;
                    // IsReversal is part of the key because a payment type's Adjustments row and
                    // its plain row have the same Description.
                    if (tag.Description == tagItem.Description && tag.IsReversal == tagItem.IsReversal)
                    {
                        if (item.SubItems[0].Text.StartsWith("+")) // does its children
                        {
                            outItem = item;
                            // Editing Text here changes the item in mItems itself, which is also
                            // the item shown in the list view.
                            outItem.SubItems[0].Text = outItem.SubItems[0].Text.Replace("+", "-");
                            pItems.Add(outItem);

                            if (mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                            {
                                for (int i = 0; i < mReportData.Transactions.Count; i++)
                                {
                                    // Each filter below skips transactions that do not belong to
                                    // the expanded header. Most filters are keyed by the header's
                                    // tag Description; payment and deposit rows are keyed by their
                                    // flags instead.
                                    if (tagItem.Description == "Transfered to Debtors (AR)" && !TransTransfToDebtorsAR(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate))
                                        continue;

                                    if (tagItem.Description == "Sales" && (!TransIsSales(mReportData.Transactions[i]) || !TransIsInHouse(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate)))
                                        continue;

                                    if (tagItem.Description == "Expenses" && (!IsExpenses(mReportData.Transactions[i]) || TransIsRefund(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) || !TransIsInHouse(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate)))
                                        continue;

                                    // Non-deposit payment headers keep transactions that pass
                                    // CheckPayment in non-deposit mode. The deposits header keeps
                                    // deposit-applied transactions that are neither from the
                                    // deposits ledger nor transfers to debtors.
                                    if (tagItem.isPayment && ((!tagItem.IsDeposit && !CheckPayment(mReportData.Transactions[i], tagItem.IsDeposit, mReconID, mReportData.ReconDate, mReportData.PrevReconDate)) || (tagItem.IsDeposit && (!DepositLedger.TransIsDepositApplied(mReportData.Transactions[i], mReconID, mReportData.ReconDate, mReportData.PrevReconDate) || DebtorsLedger.IsFromDepositsLedger(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) || TransTransfToDebtorsAR(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate)))))
                                        continue;

                                    if (tagItem.Description == "Refunds" && (!TransIsRefund(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) || mReportData.Transactions[i].IsReversal))
                                        continue;
                                    if (tagItem.Description == "Refunds Adjustments" && (!TransIsRefund(mReportData.Transactions[i], mReconID, mReportData.PrevReconDate, mReportData.ReconDate) || !mReportData.Transactions[i].IsReversal))
                                        continue;

                                    // Colour marks the kind of transaction: blue for payment
                                    // types, orange for expense types and dark green for the rest.
                                    // A payment header with a PaymentTypeID keeps only its own
                                    // type.
                                    if (mReportData.Transactions[i].PaymentTypeID > 0)
                                    {
                                        if (tagItem.PaymentTypeID > 0)
                                            if (tagItem.PaymentTypeID != mReportData.Transactions[i].PaymentTypeID)
                                                continue;
                                        ListViewItem childItem = new ListViewItem("  " + mReportData.Transactions[i].Description);
                                        TagStruct childTag = new TagStruct();
                                        // The " - " plus TransactionID suffix is what lets a later
                                        // collapse find and drop this child row.
                                        childTag.Description = tagItem.Description + " - " + mReportData.Transactions[i].TransactionID;
                                        childTag.ReservationID = mReportData.Transactions[i].ReservationID;
                                        childTag.AccountID = mReportData.Transactions[i].AccountID;
                                        childItem.Tag = childTag;

                                        string resid = string.Empty;
                                        if (mReportData.Transactions[i].ReservationID > 0)
                                            resid = mReportData.Transactions[i].ReservationID.ToString();
                                        childItem.SubItems.Add(resid);
                                        childItem.SubItems.Add(mReportData.Transactions[i].EffectiveDate.ToShortDateString());

                                        // A positive amount gets an empty Dr cell so it lands in
                                        // Cr; zero and negative amounts show in Dr.
                                        if (mReportData.Transactions[i].Amount > decimal.Zero)
                                            childItem.SubItems.Add(string.Empty);
                                        childItem.SubItems.Add(mReportData.Transactions[i].Amount.ToString("0.00"));

                                        childItem.ForeColor = Color.Blue;
                                        pItems.Add(childItem);
                                    }
                                    else if (mReportData.Transactions[i].ExpenseTypeID > 0)
                                    {
                                        ListViewItem childItem = new ListViewItem("  " + mReportData.Transactions[i].Description);
                                        TagStruct childTag = new TagStruct();
                                        childTag.Description = tagItem.Description + " - " + mReportData.Transactions[i].TransactionID;
                                        childTag.ReservationID = mReportData.Transactions[i].ReservationID;
                                        childTag.AccountID = mReportData.Transactions[i].AccountID;
                                        childItem.Tag = childTag;

                                        string resid = string.Empty;
                                        if (mReportData.Transactions[i].ReservationID > 0)
                                            resid = mReportData.Transactions[i].ReservationID.ToString();
                                        childItem.SubItems.Add(resid);
                                        childItem.SubItems.Add(mReportData.Transactions[i].EffectiveDate.ToShortDateString());

                                        if (mReportData.Transactions[i].Amount > decimal.Zero)
                                            childItem.SubItems.Add(string.Empty);
                                        childItem.SubItems.Add(mReportData.Transactions[i].Amount.ToString("0.00"));

                                        childItem.ForeColor = Color.Orange;
                                        pItems.Add(childItem);
                                    }
                                    else
                                    {
                                        ListViewItem childItem = new ListViewItem("  " + mReportData.Transactions[i].Description);
                                        TagStruct childTag = new TagStruct();
                                        childTag.Description = tagItem.Description + " - " + mReportData.Transactions[i].TransactionID;
                                        childTag.ReservationID = mReportData.Transactions[i].ReservationID;
                                        childTag.AccountID = mReportData.Transactions[i].AccountID;
                                        childItem.Tag = childTag;

                                        string resid = string.Empty;
                                        if (mReportData.Transactions[i].ReservationID > 0)
                                            resid = mReportData.Transactions[i].ReservationID.ToString();
                                        childItem.SubItems.Add(resid);
                                        childItem.SubItems.Add(mReportData.Transactions[i].EffectiveDate.ToShortDateString());

                                        if (mReportData.Transactions[i].Amount > decimal.Zero)
                                            childItem.SubItems.Add(string.Empty);
                                        childItem.SubItems.Add(mReportData.Transactions[i].Amount.ToString("0.00"));

                                        childItem.ForeColor = Color.DarkGreen;
                                        pItems.Add(childItem);
                                    }
                                }
                            }
                        }
                        else // undoes its children
                        {
                            outItem = item;
                            if (!string.IsNullOrEmpty(outItem.SubItems[0].Text))
                            {
                                outItem.SubItems[0].Text = outItem.SubItems[0].Text.Replace("-", "+");
                            }
                            pItems.Add(outItem);
                        }
                    }
                    else if (!tag.Description.StartsWith(tagItem.Description + " - "))
                    {
                        pItems.Add(item);
                    }
                }
                else
                {
                    pItems.Add(item);
                }
            }
        }

        #endregion

        #region Setup & Closing Methods

        /// <summary>
        /// Row tag. Description and IsReversal identify header rows, PaymentTypeID narrows payment
        /// children, ReservationID and AccountID drive the double-click events, and IsDeposit with
        /// isPayment choose the child filter. Being a struct, it is boxed when stored in Tag, and
        /// each cast yields a copy, so changing a cast tag does not change the row.
        /// </summary>
        private struct TagStruct
		{
			public string Description;
			public int ReservationID;
			public int AccountID;
			public int PaymentTypeID;
			public bool IsExpense;
			public bool IsReversal;
			public bool IsDeposit;
			public bool isPayment;
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			Close();
		}

        /// <summary>
        /// Exports the report to a spreadsheet with every section expanded. It snapshots the rows
        /// into mItems, expands them all and writes one sheet row per list row, with heading and
        /// total rows in bold and child rows grouped. It then collapses the groups and shows the
        /// sheet, before collapsing mItems and putting it back in the list.
        /// </summary>
        private void PrintButton_Click(object sender, EventArgs e)
        {
            try
            {
                DorraVan.ClosedXML closedXML = new DorraVan.ClosedXML("Guest Ledger Report");

                mItems = new ListViewItem[GuestLedgerListView.Items.Count];
                GuestLedgerListView.Items.CopyTo(mItems, 0);
                expandALL(true);
                closedXML.setColWidth(1, 40);
                closedXML.setColWidth(2, 30);
                closedXML.setColWidth(3, 10);
                // x is the 1-based sheet row, and groupSt is the first row of the group being
                // collected, -1 until one is started.
                int x = 1;
                int groupSt = -1;
                for (int i = 0; i < mItems.Length; i++)
                {
                    if (string.IsNullOrEmpty(mItems[i].SubItems[0].Text.ToString()))
                    {
                        if (groupSt > 0)
                        {
                            closedXML.group(groupSt, x - 1);
                        }
                        // After a blank row, the next group starts two rows below the blank.
                        groupSt = x + 2;
                    }
                    else if (mItems[i].SubItems[0].Text.ToLower().StartsWith("total"))
                    {
                        if (groupSt > 0)
                        {
                            closedXML.group(groupSt, x - 1);
                        }
                        groupSt = x + 1;
                        closedXML.setRowFontBold(x);
                    }
                    else if (mItems[i].Font == mFontBold)
                    {
                        // Rows using the shared bold font get bold text at that font's size, 12.
                        closedXML.setRowFontBold(x);
                        closedXML.setRowFontSize(x, (int)mFontBold.Size);
                    }
                    else if (mItems[i].SubItems[0].Text.ToLower().StartsWith("-"))
                    {
                        // An expanded header closes the previous group and opens a new one at the
                        // next row, e.g. a header at row 5 with children on rows 6 to 8 and
                        // another header at row 9 calls group(6, 8).
                        if (groupSt > 0)
                        {
                            closedXML.group(groupSt, x - 1);
                        }
                        groupSt = x + 1;
                        closedXML.setRowFontBold(x);
                    }
                    // Cells follow the subitems, so Dr lands in sheet column 4 and Cr in column 5.
                    for (int y = 0; y < mItems[i].SubItems.Count; y++)
                    {
                        closedXML.setCellValue(x, y + 1, mItems[i].SubItems[y].Text);
                    }
                    x++;
                }
                closedXML.collapseRows();
                closedXML.showExcel();
                // Collapses every expanded header before restoring, so the list ends with every
                // section collapsed, including sections the user had opened before printing.
                expandALL(false);
                updateListView(mItems);
            }
            catch (Exception ex)
            {
                // Failures are logged through SdlDB.WriteLog and not shown to the user.
                SdlDB.WriteLog(ex, SdlDB.LogType.LOGERROR);
            }
        }

        /// <summary>
        /// Repeatedly toggles the first header that has the wanted sign ("+" to expand, "-" to
        /// collapse) until a full scan finds none. The scan restarts after each toggle, because
        /// printReport returns a new row array with shifted positions, which replaces mItems.
        /// </summary>
        private void expandALL(bool pExpand)
        {
            bool doneNoItem = true;
            while (doneNoItem)
            {
                doneNoItem = false;
                for (int i = 0; i < mItems.Length; i++)
                {
                    // && binds tighter than ||, so this reads as (pExpand and "+") or (not pExpand
                    // and "-").
                    if (pExpand && mItems[i].SubItems[0].Text.StartsWith("+") || (!pExpand && mItems[i].SubItems[0].Text.StartsWith("-")))
                    {
                        doneNoItem = true;
                        List<ListViewItem> itmlst;
                        printReport(mItems[i], out itmlst);
                        mItems = new ListViewItem[itmlst.Count];
                        itmlst.CopyTo(mItems);
                        itmlst.Clear();
                        break;
                    }
                }
            }
        }
        
        #endregion

        #region Vitals Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are disposed only on an explicit dispose; the base Dispose runs
            // in both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.GuestLedgerListView = new System.Windows.Forms.ListView();
            this.Description = new System.Windows.Forms.ColumnHeader();
            this.Folio = new System.Windows.Forms.ColumnHeader();
            this.DateEffective = new System.Windows.Forms.ColumnHeader();
            this.AmountDr = new System.Windows.Forms.ColumnHeader();
            this.AmountCr = new System.Windows.Forms.ColumnHeader();
            this.PrintButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.GuestLedgerLabel = new System.Windows.Forms.Label();
            this.DateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // GuestLedgerListView
            // 
            this.GuestLedgerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Description,
            this.Folio,
            this.DateEffective,
            this.AmountDr,
            this.AmountCr});
            this.GuestLedgerListView.FullRowSelect = true;
            this.GuestLedgerListView.GridLines = true;
            this.GuestLedgerListView.HideSelection = false;
            this.GuestLedgerListView.Location = new System.Drawing.Point(15, 30);
            this.GuestLedgerListView.MinimumSize = new System.Drawing.Size(989, 664);
            this.GuestLedgerListView.MultiSelect = false;
            this.GuestLedgerListView.Name = "GuestLedgerListView";
            this.GuestLedgerListView.Size = new System.Drawing.Size(989, 664);
            this.GuestLedgerListView.TabIndex = 1;
            this.GuestLedgerListView.UseCompatibleStateImageBehavior = false;
            this.GuestLedgerListView.View = System.Windows.Forms.View.Details;
            this.GuestLedgerListView.DoubleClick += new System.EventHandler(this.GuestLedgerListView_DoubleClicked);
            // 
            // Description
            // 
            this.Description.Text = "Description";
            this.Description.Width = 500;
            // 
            // Folio
            // 
            this.Folio.Text = "Folio";
            this.Folio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Folio.Width = 100;
            // 
            // DateEffective
            // 
            this.DateEffective.Text = "Effective Date";
            this.DateEffective.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.DateEffective.Width = 120;
            // 
            // AmountDr
            // 
            this.AmountDr.Text = "Dr";
            this.AmountDr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AmountDr.Width = 120;
            // 
            // AmountCr
            // 
            this.AmountCr.Text = "Cr";
            this.AmountCr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AmountCr.Width = 120;
            // 
            // PrintButton
            // 
            this.PrintButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.PrintButton.Location = new System.Drawing.Point(838, 700);
            this.PrintButton.Name = "PrintButton";
            this.PrintButton.Size = new System.Drawing.Size(80, 25);
            this.PrintButton.TabIndex = 2;
            this.PrintButton.Text = "Print";
            this.PrintButton.UseVisualStyleBackColor = true;
            this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Location = new System.Drawing.Point(924, 700);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // GuestLedgerLabel
            // 
            this.GuestLedgerLabel.AutoSize = true;
            this.GuestLedgerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.GuestLedgerLabel.Location = new System.Drawing.Point(27, 8);
            this.GuestLedgerLabel.Name = "GuestLedgerLabel";
            this.GuestLedgerLabel.Size = new System.Drawing.Size(131, 18);
            this.GuestLedgerLabel.TabIndex = 4;
            this.GuestLedgerLabel.Text = "Guest Ledger for:  ";
            // 
            // DateLabel
            // 
            this.DateLabel.AutoSize = true;
            this.DateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.DateLabel.Location = new System.Drawing.Point(327, 8);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(106, 18);
            this.DateLabel.TabIndex = 5;
            this.DateLabel.Text = "Day-end Date: ";
            // 
            // GuestLedger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 737);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.GuestLedgerLabel);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.PrintButton);
            this.Controls.Add(this.GuestLedgerListView);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "GuestLedger";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Guest Ledger";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// The columns are, in order, Description, Folio, Effective Date, Dr and Cr. Every row
        /// builder adds subitems in this order, which is why empty cells are added to push amounts
        /// into Dr or Cr.
        /// </summary>
        private System.Windows.Forms.ListView GuestLedgerListView;
        private System.Windows.Forms.ColumnHeader Folio;
        private System.Windows.Forms.ColumnHeader Description;
        private System.Windows.Forms.Button PrintButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ColumnHeader AmountDr;
        private System.Windows.Forms.ColumnHeader AmountCr;
        private System.Windows.Forms.ColumnHeader DateEffective;
        private System.Windows.Forms.Label GuestLedgerLabel;
        private System.Windows.Forms.Label DateLabel;
        #endregion
    }
}
