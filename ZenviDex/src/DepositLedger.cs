/*
 * Builds a Windows Forms deposit ledger report for a day-end recon. It loads report data from
 * SdlDB.DBServer, sums the transactions that TransIsDepositReceived and TransIsDepositApplied
 * accept, and lists the opening balance, both deposit totals, movement and closing balance.
 * Double-clicking a row whose text starts with "+" expands it into blue per-transaction rows, and
 * double-clicking a "-" row collapses it again. Both go through printReport(pItem, out), which
 * rebuilds the rows from the mItems snapshot, so mItems must be refreshed first. Double-clicking a
 * detail row raises a static event to open its reservation or account, and Print expands every
 * group, writes a spreadsheet, then collapses and restores the view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using System.Linq;
using System.Collections.Generic;
using static BelraBex.Structs;


namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;

    /// <summary>
    /// Form whose ListViewItem Tags each hold a TagStruct, except the blank spacer rows, whose Tag
    /// stays null.
    /// </summary>
    public class DepositLedger : JalvaVel.FormTemplate
    {
        #region --- Constructor ---
        /// <summary>
        /// Single-recon report: loads the data for pReconID and draws it only when pReconID is not
        /// below the MinReconID that the data reports; otherwise the list stays empty.
        /// </summary>
        public DepositLedger(int pReconID)
        {
            InitializeComponent();

            this.Size = this.MinimumSize;
            DepositLedgerListView.Size = DepositLedgerListView.MinimumSize;
            // Columns 2 to 5 share what is left of the minimum list width after Folio and
            // Description: (989 - 80 - 440) / 4 - 1 = 117 - 1 = 116 pixels each, using integer
            // division.
            DepositLedgerListView.Columns[5].Width =
                DepositLedgerListView.Columns[4].Width =
                DepositLedgerListView.Columns[3].Width =
                DepositLedgerListView.Columns[2].Width = (DepositLedgerListView.MinimumSize.Width - Folio.Width - Description.Width) / 4 - 1;

            mReconID = pReconID;
            // mReportData must be set before printReport runs, because printReport reads its
            // opening balance, transactions and dates.
            mReportData = SdlDB.DBServer.GetDepositLedgerReportData(pReconID);
            MinReconID = mReportData.MinReconID;
            if (MinReconID <= pReconID)
                printReport();
        }


        /// <summary>
        /// Multi-recon walk: fetches each recon in list order and checks that its stored opening
        /// balance equals the running balance carried from the one before. It adds no rows, so the
        /// list view stays empty.
        /// </summary>
        public DepositLedger(System.Collections.Generic.List<int> pReconIDs)
        {
            mReconID = -1;
            // mFontBold is set again here, before InitializeComponent, replacing the font from the
            // field initializer.
            mFontBold = new Font(FontFamily.GenericMonospace, 12, FontStyle.Bold);

            InitializeComponent();

            decimal lOpeningBalance = 0M;
            foreach (int i in pReconIDs)
            {
                mReportData = SdlDB.DBServer.GetDepositLedgerReportData(i);
                // Both sides are rounded to cents with midpoints going away from zero. So 100.004
                // and 100.00 match, while 100.005 becomes 100.01 and does not.
                if (Math.Round(lOpeningBalance, 2, MidpointRounding.AwayFromZero) != Math.Round(mReportData.DepositLedgerOpening, 2, MidpointRounding.AwayFromZero))
                {
                    // The message shows i - 1 and both balances to four places. Answering Yes
                    // leaves the constructor at once, with mReportData holding recon i; No carries
                    // on past the mismatch.
                    if (System.Windows.Forms.DialogResult.Yes ==
                    MessageBox.Show("ReconID :" + (i - 1) +
                    "\nopeningBalance :" + lOpeningBalance.ToString("0.0000") +
                    "\nmReportData.DepositLedgerOpening :" + mReportData.DepositLedgerOpening.ToString("0.0000"),
                    "\n\nReturn?", System.Windows.Forms.MessageBoxButtons.YesNo))
                        return;
                }
                // The running balance restarts from the stored opening, so a mismatch reported
                // above does not spread to later recons.
                lOpeningBalance = mReportData.DepositLedgerOpening;
                // A recon with no transactions leaves the balance unchanged and does not update
                // mReconID.
                if (mReportData.Transactions != null && 0 < mReportData.Transactions.Count)
                {
                    // mReconID must equal i here, because both classifiers compare each
                    // transaction's ReconID against it.
                    mReconID = i;
                    for (int inx = 0; inx < mReportData.Transactions.Count; inx++)
                        if (0 < mReportData.Transactions[inx].PaymentTypeID)
                        {
                            // Amounts are added with their stored signs. TransIsDepositReceived
                            // needs ReconID equal to i and TransIsDepositApplied needs it
                            // different, so a transaction counts at most once.
                            if (DepositLedger.TransIsDepositReceived(mReportData.Transactions[inx], mReconID, mReportData.ReconDate, mReportData.PrevReconDate))
                                lOpeningBalance += mReportData.Transactions[inx].Amount;
                            if (DepositLedger.TransIsDepositApplied(mReportData.Transactions[inx], mReconID, mReportData.ReconDate, mReportData.PrevReconDate))
                                lOpeningBalance += mReportData.Transactions[inx].Amount;
                        }
                }
            }
        }
        #endregion

        #region --- Methods ---

        /// <summary>
        /// Returns true when the two values differ by at most 0.01 either way, inclusive: 5.00 and
        /// 5.01 compare equal, but 5.00 and 5.02 do not.
        /// </summary>
        private static bool Compare(decimal pVal1, decimal pVal2)
        {
            if (0.01m < pVal1 - pVal2)
                return false;
            if (-0.01m > pVal1 - pVal2)
                return false;

            return true;
        }

        /// <summary>
        /// Held in each ListViewItem.Tag. Description names the summary group and is the key
        /// printReport(pItem, out) matches on; detail rows use "group - TransactionID" so a
        /// collapse can find and drop them. The two flags pick which classifier lists the details,
        /// and a positive ReservationID or AccountID makes a row open a form on double-click.
        /// </summary>
        private struct TagStruct
        {
            public bool DepositsApplied;
            public bool DepositsReceived;
            public string Description;
            public int ReservationID;
            public int AccountID;
        }
        /// <summary>
        /// Builds the summary rows. After the Description text, three empty sub-items fill Folio
        /// and both date columns, so the next value added lands in Dr; one more empty sub-item
        /// pushes it into Cr. Only the two deposit rows start with "+", which marks them as
        /// expandable.
        /// </summary>
        private void printReport()
        {
            System.Collections.Generic.List<System.Windows.Forms.ListViewItem> lItems = new System.Collections.Generic.List<System.Windows.Forms.ListViewItem>();
            // The header label is appended to, not replaced, so this overload runs once per form;
            // an mReconID of -2 is shown as 0.
            DepLedgerLabel.Text += (mReconID == -2 ? 0 : mReconID).ToString();
            DateLabel.Text += mReportData.ReconDate.ToShortDateString();
            System.Windows.Forms.ListViewItem lListItem = new System.Windows.Forms.ListViewItem("Opening Balance");
            TagStruct lItemTag = new TagStruct() { Description = "Opening Balance" };
            lListItem.Tag = lItemTag;
            lListItem.Font = mFontBold;
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            // A positive opening goes to Cr and a zero or negative one to Dr. The Movement and
            // Closing rows below send zero to Cr instead, because they test with <=.
            if (0.00m < mReportData.DepositLedgerOpening)
                lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(mReportData.DepositLedgerOpening.ToString("0.00"));
            lItems.Add(lListItem);

            lItems.Add(new System.Windows.Forms.ListViewItem(string.Empty));

            // Only transactions with a positive PaymentTypeID are summed, and a null or empty list
            // leaves the total at 0.
            decimal lDepositReceived = 0;
            if (mReportData.Transactions != null && 0 < mReportData.Transactions.Count)
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                    if (0 < mReportData.Transactions[i].PaymentTypeID)
                        if (DepositLedger.TransIsDepositReceived(mReportData.Transactions[i], mReconID, mReportData.ReconDate, mReportData.PrevReconDate))
                            lDepositReceived += mReportData.Transactions[i].Amount;
            lListItem = new System.Windows.Forms.ListViewItem("+ Deposits Received");
            lItemTag = new TagStruct() { Description = "Deposits Received", DepositsReceived = true };
            lListItem.Tag = lItemTag;
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            // Deposits Received always shows in Dr, whatever its sign.
            lListItem.SubItems.Add(lDepositReceived.ToString("0.00"));
            lItems.Add(lListItem);

            decimal lDepositApplied = 0;
            if (mReportData.Transactions != null && 0 < mReportData.Transactions.Count)
                for (int i = 0; i < mReportData.Transactions.Count; i++)
                    if (0 < mReportData.Transactions[i].PaymentTypeID)
                        if (DepositLedger.TransIsDepositApplied(mReportData.Transactions[i], mReconID, mReportData.ReconDate, mReportData.PrevReconDate))
                            lDepositApplied += mReportData.Transactions[i].Amount;
            lListItem = new System.Windows.Forms.ListViewItem("+ Deposits Applied");
            lItemTag = new TagStruct() { Description = "Deposits Applied", DepositsApplied = true };
            lListItem.Tag = lItemTag;
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            // Deposits Applied always shows in Cr.
            lListItem.SubItems.Add(lDepositApplied.ToString("0.00"));
            lItems.Add(lListItem);

            lItems.Add(new System.Windows.Forms.ListViewItem(string.Empty));

            lListItem = new System.Windows.Forms.ListViewItem("Movement");
            lItemTag = new TagStruct() { Description = "Movement" };
            lListItem.Tag = lItemTag;
            lListItem.Font = mFontBold;
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            // Movement is received plus applied. With 300.00 received and -120.00 applied it is
            // 180.00 and sits in Cr; a total of -50.00 would sit in Dr.
            if (0 <= lDepositReceived + lDepositApplied)
                lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add((lDepositReceived + lDepositApplied).ToString("0.00"));
            lItems.Add(lListItem);

            lItems.Add(new System.Windows.Forms.ListViewItem(string.Empty));

            lListItem = new System.Windows.Forms.ListViewItem("Closing Balance");
            lItemTag = new TagStruct() { Description = "Closing Balance" };
            lListItem.Tag = lItemTag;
            lListItem.Font = mFontBold;
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add(string.Empty);
            // The closing balance is opening plus movement, for example 1000.00 + 180.00 =
            // 1180.00, placed in Cr because it is not negative.
            if (0 <= mReportData.DepositLedgerOpening + lDepositReceived + lDepositApplied)
                lListItem.SubItems.Add(string.Empty);
            lListItem.SubItems.Add((mReportData.DepositLedgerOpening + lDepositReceived + lDepositApplied).ToString("0.00"));

            lItems.Add(lListItem);
            updateListView(lItems.ToArray());
        }

        /// <summary>
        /// Replaces every row in one batch; BeginUpdate and EndUpdate keep the control from
        /// redrawing while the items change.
        /// </summary>
        private void updateListView(System.Windows.Forms.ListViewItem[] pItems)
        {
            DepositLedgerListView.BeginUpdate();
            DepositLedgerListView.Items.Clear();
            DepositLedgerListView.Items.AddRange(pItems);
            DepositLedgerListView.EndUpdate();
        }

        /// <summary>
        /// A deposit received is a method-of-payment transaction captured in this recon against a
        /// reservation, with an effective date after the recon date, that
        /// DebtorsLedger.IsFromDepositsLedger does not flag. Each test returns false on the first
        /// failure. The dates go to IsFromDepositsLedger as previous date first, then current.
        /// </summary>
        public static bool TransIsDepositReceived(AccountingTransStruct pTran, int pReconID, DateTime pReconDate, DateTime pPrevReconDate)
        {
            if (pTran.PaymentTypeID <= 0)                                                // Does not come from any of the MOPs
                return false;
            if (pTran.ReconID != pReconID)                                    // Not assigned to THIS Recon
                return false;
            if (DebtorsLedger.IsFromDepositsLedger(pTran, pReconID, pPrevReconDate, pReconDate))  // Check if it was not an Applied deposit that was moved here
                return false;

            //~ Detailed Checks
            if (pTran.ReservationID <= 0)
                return false;
            // An effective date equal to the recon date does not count; it must be strictly later.
            if (pTran.EffectiveDate <= pReconDate)
                return false;
            return true;
        }

        /// <summary>
        /// A deposit applied is a method-of-payment transaction for a reservation, captured in an
        /// earlier recon, whose effective date is after the previous recon date and on or before
        /// this one. A transaction whose ReconID equals pReconID is never applied, so it cannot
        /// also count as received.
        /// </summary>
        public static bool TransIsDepositApplied(AccountingTransStruct pTran, int pReconID, DateTime pReconDate, DateTime pPrevReconDate)
        {
            if (pTran.PaymentTypeID <= 0)                                // Does not come from any of the MOPs
                return false;
            if (pTran.ReservationID <= 0)                                // Is a Group Deposit
                return false;
            if (pTran.ReconID == pReconID)                    // From THIS Recon
                return false;
            if (pReconDate < pTran.EffectiveDate)             // Applied in advance
                return pTran.IsReversal && (pReconID <= pTran.DebtorsDayEnd || pTran.DebtorsDayEnd == 0); // Returning from the future
            if (pTran.EffectiveDate <= pPrevReconDate)            // Captured in a previous period
                return false;
            // Only a ReconID lower than pReconID reaches true, since an equal one was already
            // rejected above.
            if (pReconID <= pTran.ReconID)                    // From the future
                return false;

            return true;
        }
        #endregion

        #region --- Events ---
        public delegate void OpenResFunc(int reservationID);
        /// <summary>
        /// Both events are static, so one attached handler receives double-clicks from every
        /// DepositLedger form.
        /// </summary>
        public static event OpenResFunc callerOpenResFunc;

        public delegate void OpenDebtorDetailForm(int AccountID);
        public static event OpenDebtorDetailForm openDebtorDetailForm;


        /// <summary>
        /// Ignores anything but a single selected row with a Tag and non-empty text, which rules
        /// out the spacer rows. A detail row opens its reservation first, or its account when it
        /// has no reservation; a row starting with "+" or "-" toggles its group instead.
        /// </summary>
        private void DepositLedgerListView_DoubleClicked(object sender, EventArgs e)
        {
            if (null == DepositLedgerListView.SelectedItems ||
                1 != DepositLedgerListView.SelectedItems.Count)
                return;
            if (null == DepositLedgerListView.SelectedItems[0].Tag)
                return;
            if (String.IsNullOrEmpty(DepositLedgerListView.SelectedItems[0].SubItems[0].Text))
                return;

            TagStruct lItemTag = (TagStruct)DepositLedgerListView.SelectedItems[0].Tag;

            if (0 < lItemTag.ReservationID)
            {
                if (callerOpenResFunc != null)
                    callerOpenResFunc(lItemTag.ReservationID);
                // Returns even when nobody subscribes, so a row with a reservation never also
                // raises the account event.
                return;
            }
            if (0 < lItemTag.AccountID)
            {
                if (openDebtorDetailForm != null)
                    openDebtorDetailForm(lItemTag.AccountID);
                return;
            }

            if (DepositLedgerListView.SelectedItems[0].SubItems[0].Text.StartsWith("+") ||
                DepositLedgerListView.SelectedItems[0].SubItems[0].Text.StartsWith("-"))
            {
                // The selected row is cloned before printReport rewrites its text. mItems must
                // hold the current rows, because printReport(pItem, out) rebuilds from it.
                System.Windows.Forms.ListViewItem lCurrentItem = (System.Windows.Forms.ListViewItem)DepositLedgerListView.SelectedItems[0].Clone();
                mItems = new System.Windows.Forms.ListViewItem[DepositLedgerListView.Items.Count];
                DepositLedgerListView.Items.CopyTo(mItems, 0);

                System.Collections.Generic.List<System.Windows.Forms.ListViewItem> lNewList;
                printReport(lCurrentItem, out lNewList);
                System.Windows.Forms.ListViewItem lSelItem = null;
                // The toggled header is found again by its Tag and by its text with the sign
                // flipped, since printReport swapped "+" and "-": "+ Deposits Received" becomes "-
                // Deposits Received".
                for (int i = 0; i < lNewList.Count; i++)
                    if (lNewList[i].Tag == lCurrentItem.Tag)
                        if (lNewList[i].SubItems[0].Text == lCurrentItem.SubItems[0].Text.Replace("+", "-") || lNewList[i].SubItems[0].Text == lCurrentItem.SubItems[0].Text.Replace("-", "+"))
                        {
                            lSelItem = lNewList[i];
                            break;
                        }
                updateListView(lNewList.ToArray());
                // Scrolls to the toggled header and reselects it so the user keeps their place.
                if (lSelItem != null)
                {
                    lSelItem.EnsureVisible();
                    lSelItem.Selected = lSelItem.Focused = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the row list from mItems, toggling the group whose TagStruct.Description equals
        /// pItem's. Rows with a null Tag and rows of other groups are copied through unchanged. The
        /// header objects are reused and their text is edited in place, so mItems and the new list
        /// share them.
        /// </summary>
        private void printReport(System.Windows.Forms.ListViewItem pItem, out System.Collections.Generic.List<System.Windows.Forms.ListViewItem> pItems)
        {
            pItems = new System.Collections.Generic.List<System.Windows.Forms.ListViewItem>();
            System.Windows.Forms.ListViewItem lListItem = null;

            TagStruct lItemTag = (TagStruct)pItem.Tag;
            foreach (System.Windows.Forms.ListViewItem i in mItems)
            {
                if (null != i.Tag)
                {
                    TagStruct lTag = (TagStruct)i.Tag;
                    if (lTag.Description == lItemTag.Description)
                    {
                        // Expanding: the header's "+" becomes "-", and one blue row follows for
                        // each transaction the group's classifier accepts. There is no separate
                        // PaymentTypeID test here, but both classifiers reject a non-positive
                        // PaymentTypeID themselves.
                        if (i.SubItems[0].Text.StartsWith("+"))
                        {
                            lListItem = i;
                            lListItem.SubItems[0].Text = lListItem.SubItems[0].Text.Replace("+", "-");
                            pItems.Add(lListItem);
                            if (mReportData.Transactions != null && 0 < mReportData.Transactions.Count)
                                for (int j = 0; j < mReportData.Transactions.Count; j++)
                                    if ((lItemTag.DepositsReceived && DepositLedger.TransIsDepositReceived(mReportData.Transactions[j], mReconID, mReportData.ReconDate, mReportData.PrevReconDate)) ||
                                        (lItemTag.DepositsApplied && DepositLedger.TransIsDepositApplied(mReportData.Transactions[j], mReconID, mReportData.ReconDate, mReportData.PrevReconDate)))
                                    {
                                        lListItem = new System.Windows.Forms.ListViewItem("  " + mReportData.Transactions[j].Description);
                                        // The detail Description is the group name plus " - " and
                                        // the TransactionID, such as "Deposits Received - 42"; the
                                        // collapse branch uses this to drop the row.
                                        TagStruct lItemTag2 = new TagStruct() { Description = lItemTag.Description + " - " + mReportData.Transactions[j].TransactionID.ToString(), DepositsApplied = lItemTag.DepositsApplied, DepositsReceived = lItemTag.DepositsReceived };
                                        lItemTag2.ReservationID = mReportData.Transactions[j].ReservationID;
                                        lItemTag2.AccountID = mReportData.Transactions[j].AccountID;
                                        lListItem.Tag = lItemTag2;
                                        string Folio = string.Empty;
                                        // Folio stays blank when the transaction has no positive
                                        // ReservationID.
                                        if (0 < mReportData.Transactions[j].ReservationID)
                                            Folio = mReportData.Transactions[j].ReservationID.ToString();
                                        lListItem.SubItems.Add(Folio);
                                        lListItem.SubItems.Add(mReportData.Transactions[j].CreatedDate.ToShortDateString());
                                        lListItem.SubItems.Add(mReportData.Transactions[j].EffectiveDate.ToShortDateString());
                                        // The extra empty sub-item moves applied amounts into Cr,
                                        // matching the summary row; received amounts stay in Dr.
                                        if (lItemTag.DepositsApplied)
                                            lListItem.SubItems.Add(string.Empty);
                                        lListItem.SubItems.Add(mReportData.Transactions[j].Amount.ToString("0.00"));
                                        lListItem.ForeColor = System.Drawing.Color.Blue;
                                        pItems.Add(lListItem);
                                    }
                        }
                        else
                        {
                            // Collapsing, or any other row of this group: a "-" becomes "+". Its
                            // detail rows are not copied, because their Description starts with
                            // the group name and " - ".
                            lListItem = i;
                            if (!String.IsNullOrEmpty(lListItem.SubItems[0].Text))
                                lListItem.SubItems[0].Text = lListItem.SubItems[0].Text.Replace("-", "+");
                            pItems.Add(lListItem);
                        }
                    }
                    else
                        if (!lTag.Description.StartsWith(lItemTag.Description + " - "))
                        pItems.Add(i);
                }
                else
                    pItems.Add(i);
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Exports through DorraVan.ClosedXML. It snapshots the rows, expands every group, and
        /// writes one spreadsheet row per list row, putting sub-item j in column j + 1. It then
        /// collapses the rows and puts them back; any exception is passed to SdlDB.WriteLog.
        /// </summary>
        private void PrintButton_Click(object sender, EventArgs e)
        {
            try
            {
                DorraVan.ClosedXML lClosedXMLObj = new DorraVan.ClosedXML("Deposit Ledger Report");

                mItems = new System.Windows.Forms.ListViewItem[DepositLedgerListView.Items.Count];
                DepositLedgerListView.Items.CopyTo(mItems, 0);

                expandALL(true);

                lClosedXMLObj.setColWidth(1, 40);
                lClosedXMLObj.setColWidth(2, 30);
                lClosedXMLObj.setColWidth(3, 10);

                // lGroupStart stays -1 until a spacer, total or "-" row sets it, so no group is
                // made before the first of them.
                int lRow = 1, lGroupStart = -1;
                for (int i = 0; i < mItems.Length; i++)
                {
                    // A spacer row closes any open group at the row above and sets the next group
                    // to start two rows below it.
                    if (String.IsNullOrEmpty(mItems[i].SubItems[0].Text))
                    {
                        if (0 < lGroupStart)
                            lClosedXMLObj.group(lGroupStart, lRow - 1);
                        lGroupStart = lRow + 2;
                    }
                    else if (mItems[i].SubItems[0].Text.ToLower().StartsWith("total"))
                    {
                        if (0 < lGroupStart)
                            lClosedXMLObj.group(lGroupStart, lRow - 1);
                        lGroupStart = lRow + 1;
                        lClosedXMLObj.setRowFontBold(lRow);
                    }
                    else if (mItems[i].Font == mFontBold)
                    {
                        lClosedXMLObj.setRowFontBold(lRow);
                        lClosedXMLObj.setRowFontSize(lRow, (int)mFontBold.Size);
                    }
                    else if (mItems[i].SubItems[0].Text.StartsWith("-"))
                    {
                        if (0 < lGroupStart)
                            lClosedXMLObj.group(lGroupStart, lRow - 1);
                        lGroupStart = lRow + 1;

                        lClosedXMLObj.setRowFontBold(lRow);
                    }
                    for (int j = 0; j < mItems[i].SubItems.Count; j++)
                        lClosedXMLObj.setCellValue(lRow, j + 1, mItems[i].SubItems[j].Text);
                    lRow++;
                }

                // collapseRows runs after every group is made; after that the view is collapsed
                // and rebuilt from mItems.
                lClosedXMLObj.collapseRows();
                lClosedXMLObj.showExcel();

                expandALL(false);
                updateListView(mItems);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Scans mItems from the top, toggles the first header starting with "+" when expanding or
        /// "-" when collapsing, and starts over, because each toggle replaces mItems with a new
        /// array. It stops when a full scan finds none. The &amp;&amp; binds before ||, so each
        /// side pairs one mode with its sign.
        /// </summary>
        private void expandALL(bool pExpand)
        {
            bool lDone = false;

            while (!lDone)
            {
                lDone = true;

                for (int i = 0; i < mItems.Length; i++)
                {
                    if (pExpand && mItems[i].SubItems[0].Text.StartsWith("+") || !pExpand && mItems[i].SubItems[0].Text.StartsWith("-"))
                    {
                        lDone = false;
                        System.Collections.Generic.List<System.Windows.Forms.ListViewItem> lList;
                        printReport(mItems[i], out lList);
                        mItems = new System.Windows.Forms.ListViewItem[lList.Count];
                        lList.CopyTo(mItems);
                        lList.Clear();
                        break;
                    }
                }
            }
        }
        #endregion

        #region --- Designer ---

        /// <summary>
        /// Disposes the designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: six detail columns, a fixed 1024x768 form size, and the handlers
        /// for double-click, Print and Close.
        /// </summary>
        private void InitializeComponent()
        {
            this.DepositLedgerListView = new System.Windows.Forms.ListView();
            this.Description = new System.Windows.Forms.ColumnHeader();
            this.Folio = new System.Windows.Forms.ColumnHeader();
            this.CaptureDate = new System.Windows.Forms.ColumnHeader();
            this.DateEffective = new System.Windows.Forms.ColumnHeader();
            this.AmountDr = new System.Windows.Forms.ColumnHeader();
            this.AmountCr = new System.Windows.Forms.ColumnHeader();
            this.PrintButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.DepLedgerLabel = new System.Windows.Forms.Label();
            this.DateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // DepositLedgerListView
            // 
            this.DepositLedgerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Description,
            this.Folio,
            this.CaptureDate,
            this.DateEffective,
            this.AmountDr,
            this.AmountCr});
            this.DepositLedgerListView.FullRowSelect = true;
            this.DepositLedgerListView.GridLines = true;
            this.DepositLedgerListView.HideSelection = false;
            this.DepositLedgerListView.Location = new System.Drawing.Point(15, 30);
            this.DepositLedgerListView.MinimumSize = new System.Drawing.Size(989, 664);
            this.DepositLedgerListView.MultiSelect = false;
            this.DepositLedgerListView.Name = "DepositLedgerListView";
            this.DepositLedgerListView.Size = new System.Drawing.Size(989, 664);
            this.DepositLedgerListView.TabIndex = 1;
            this.DepositLedgerListView.UseCompatibleStateImageBehavior = false;
            this.DepositLedgerListView.View = System.Windows.Forms.View.Details;
            this.DepositLedgerListView.DoubleClick += new System.EventHandler(this.DepositLedgerListView_DoubleClicked);
            // 
            // Description
            // 
            this.Description.Text = "Description";
            this.Description.Width = 440;
            // 
            // Folio
            // 
            this.Folio.Text = "Folio";
            this.Folio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Folio.Width = 80;
            // 
            // CaptureDate
            // 
            this.CaptureDate.Text = "Capture Date";
            this.CaptureDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.CaptureDate.Width = 120;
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
            this.PrintButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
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
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Location = new System.Drawing.Point(924, 700);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // DepLedgerLabel
            // 
            this.DepLedgerLabel.AutoSize = true;
            this.DepLedgerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.DepLedgerLabel.Location = new System.Drawing.Point(22, 8);
            this.DepLedgerLabel.Name = "DepLedgerLabel";
            this.DepLedgerLabel.Size = new System.Drawing.Size(142, 18);
            this.DepLedgerLabel.TabIndex = 4;
            this.DepLedgerLabel.Text = "Deposit Ledger for:  ";
            // 
            // DateLabel
            // 
            this.DateLabel.AutoSize = true;
            this.DateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.DateLabel.Location = new System.Drawing.Point(322, 8);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(106, 18);
            this.DateLabel.TabIndex = 5;
            this.DateLabel.Text = "Day-end Date: ";
            // 
            // DepositLedger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 737);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.DepLedgerLabel);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.PrintButton);
            this.Controls.Add(this.DepositLedgerListView);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "DepositLedger";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Deposit Ledger";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        /// <summary>
        /// Report data for the last recon fetched; the list constructor leaves it holding the final
        /// recon it reached.
        /// </summary>
        BelraBex.Structs.AccountingReconStruct mReportData;
        /// <summary>
        /// Row snapshot shared by the double-click toggle, printReport(pItem, out), Print and
        /// expandALL; it must be refreshed from the list view before any toggle.
        /// </summary>
        System.Windows.Forms.ListViewItem[] mItems;
        DateTime mReportStartDate = DateTime.Now.AddDays(-1);
        DateTime mReportEndDate = DateTime.Now;
        /// <summary>
        /// Recon the classifiers test against and the header shows; it stays -1 until a constructor
        /// sets it.
        /// </summary>
        int mReconID = -1;
        /// <summary>
        /// Lowest recon the loaded data reports. The single-recon constructor draws nothing when
        /// the requested ID is below it, and callers can read it afterwards.
        /// </summary>
        public int MinReconID = -1;

        #region --- Designer ---
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView DepositLedgerListView;
        private System.Windows.Forms.ColumnHeader Folio;
        private System.Windows.Forms.ColumnHeader Description;
        private System.Windows.Forms.Button PrintButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ColumnHeader AmountDr;
        private System.Windows.Forms.ColumnHeader AmountCr;
        private System.Windows.Forms.ColumnHeader DateEffective;
        private System.Windows.Forms.Label DepLedgerLabel;
        private System.Windows.Forms.Label DateLabel;
        private System.Windows.Forms.ColumnHeader CaptureDate;

        /// <summary>
        /// Bold font given to the summary rows; PrintButton_Click also uses it to pick them out.
        /// </summary>
        private Font mFontBold = new Font(FontFamily.GenericMonospace, 12, FontStyle.Bold);

        #endregion
    }
}
