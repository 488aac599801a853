/*
 * Lets the user write off balances on an invoice, grouped by tax percentage, through a Windows
 * Forms grid. The constructor reads the invoice's earlier non-cancelled write-offs from the
 * database. It then builds a grid with one summary row per tax percentage, each followed by that
 * percentage's transactions. Each time the current grid cell changes, updateDataGridCells
 * recomputes each summary row's available amount from the entered write-offs and the earlier ones.
 * On OK the entries are validated, and one write-off transaction per tax percentage is saved,
 * allocated to the invoice and logged as an activity. The entry cells are then reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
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
    public class FennolioWriteOffTransactions : FormTemplate
    {
        #region Write Off

        /// <summary>
        /// Value type used for two kinds of totals: earlier write-offs (Amount summed, keyed by
        /// TaxPerc) and pending ones from validation (WriteOffAmount entered, Amount of the
        /// transactions, TaxPerc). Because it is a struct, an entry in a List must be copied out,
        /// changed and stored back, as the merge loops do.
        /// </summary>
        private struct WriteOff {
            public decimal Amount;
            public decimal WriteOffAmount;
            public double TaxPerc;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Set to OK only after a successful save through OKButton and to Cancel by the Close
        /// button; otherwise it keeps its default.
        /// </summary>
        public DialogResult Result;

        private SdhInvoice mInvoice;
        private DataTable mCodesDataTable = new DataTable();
        private DataView mCodesDataView;
        private DataGridTableStyle mCodesTableStyle = new DataGridTableStyle();
        private List<double> mTaxPercentages = new List<double>();
        /// <summary>
        /// Stays null when the invoice is unsaved or has no earlier write-offs; otherwise it holds
        /// one entry per tax percentage with amounts summed, so a lookup by TaxPerc finds at most
        /// one match.
        /// </summary>
        private List<WriteOff> mPrevWriteOffs;
        /// <summary>
        /// Field initializer, so the tax list is loaded before the constructor body runs;
        /// loadTransactions matches percentages against each entry's mPercentage and
        /// mRulePercentage to name the summary rows.
        /// </summary>
        private List<TaxInfo> mTaxes = SdlDB.DBServer.LoadAllTaxes();
        /// <summary>
        /// These column indices are assigned in createCodesGridColumns as each column is added, so
        /// the order there fixes their values (available 4, write-off 5, amount 2, percentage 6);
        /// all row reads and writes go through them.
        /// </summary>
        private int mAvalWriteOffColumn;
        private int mWriteOffColumn;
        private int mAmountColumn;
        private int mPercColumn;
        /// <summary>
        /// Set while OK_Clicked rewrites the write-off cells, so CurrentCellChanged does not start
        /// a recalculation partway through the reset.
        /// </summary>
        private bool mIgnoreEvents;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Write Off

        public Button OKButton;
        public Button CancelResButton;
        private DataGrid CodesDataGrid;
        private TextBox AvailWriteOffTextBox;
        private Label AvailWriteoffLabel;

        public FennolioWriteOffTransactions(SdhInvoice pInvoice, List<double> pTaxPercentages)
        {
            InitializeComponent();

            mTaxPercentages = pTaxPercentages;
            mInvoice = pInvoice;
            // Must run before loadTransactions, which adds these earlier write-offs into each
            // summary row's available amount.
            getPrevWriteOffAmount();

            createCodesGridColumns();

            // Recalculation is tied to moving between cells, so an edited write-off changes the
            // totals only once the user leaves that cell, or when OK_Clicked calls
            // updateDataGridCells itself.
            CodesDataGrid.CurrentCellChanged += CodesDataGrid_CurrentCellChanged;

            loadTransactions();
        }

        private void createCodesGridColumns()
        {
            // Guard so a second call adds no duplicate columns and no second table style.
            if (mCodesDataTable.Columns.Count > 0) { return; }

            mCodesTableStyle.MappingName = CodesDataGrid.DataMember;
            CodesDataGrid.TableStyles.Add(mCodesTableStyle);

            // Every row has seven cells in this order. Column 0 holds the transaction ID on detail
            // rows, -1 on a tax-group summary row and -2 on the blank separator row; the rest of
            // the code tells row kinds apart by this value. Amounts are kept as strings formatted
            // "0.00" and parsed back with Convert.ToDecimal.
            mCodesDataTable.Columns.Add(new DataColumn("Transaction ID", typeof(int)));
            mCodesDataTable.Columns.Add(new DataColumn("Transaction Description", typeof(string)));
            mCodesDataTable.Columns.Add(new DataColumn("Amount", typeof(string)));
            mAmountColumn = mCodesDataTable.Columns.Count - 1;
            mCodesDataTable.Columns.Add(new DataColumn("Tax", typeof(string)));
            mCodesDataTable.Columns.Add(new DataColumn("Available amount", typeof(string)));
            mAvalWriteOffColumn = mCodesDataTable.Columns.Count - 1;
            mCodesDataTable.Columns.Add(new DataColumn("Write off amount", typeof(string)));
            mWriteOffColumn = mCodesDataTable.Columns.Count - 1;
            mCodesDataTable.Columns.Add(new DataColumn("TaxPercentage", typeof(string)));
            mPercColumn = mCodesDataTable.Columns.Count - 1;

            CodesDataGrid.DataSource = mCodesDataTable;

            // Width 0 hides the ID and tax percentage columns while keeping them in the table for
            // the code to read.
            CodesDataGrid.TableStyles[0].GridColumnStyles[0].Width = 0; //transactionID
            CodesDataGrid.TableStyles[0].GridColumnStyles[1].Width = 190; //trans description
            CodesDataGrid.TableStyles[0].GridColumnStyles[2].Width = 60; //amount
            CodesDataGrid.TableStyles[0].GridColumnStyles[3].Width = 60; //tax
            CodesDataGrid.TableStyles[0].GridColumnStyles[4].Width = 105; //avail write off
            CodesDataGrid.TableStyles[0].GridColumnStyles[5].Width = 100; //write off
            CodesDataGrid.TableStyles[0].GridColumnStyles[6].Width = 0; //tax percentage
            CodesDataGrid.TableStyles[0].GridColumnStyles[0].ReadOnly = true; //transID
            CodesDataGrid.TableStyles[0].GridColumnStyles[1].ReadOnly = true; //trans description
            CodesDataGrid.TableStyles[0].GridColumnStyles[2].ReadOnly = true; //amount
            CodesDataGrid.TableStyles[0].GridColumnStyles[3].ReadOnly = true; //tax
            CodesDataGrid.TableStyles[0].GridColumnStyles[4].ReadOnly = true; //avail write off
            // Only the write-off column can be edited. It is editable on summary rows too, where
            // an entry overrides the per-transaction entries of that tax group (see
            // updateDataGridCells).
            CodesDataGrid.TableStyles[0].GridColumnStyles[5].ReadOnly = false; //write off
            CodesDataGrid.TableStyles[0].GridColumnStyles[6].ReadOnly = true; //tax percen

            // The grid is later bound to this view, which blocks adding and deleting rows from the
            // grid.
            mCodesDataView = new DataView(mCodesDataTable);
            mCodesDataView.AllowDelete = false;
            mCodesDataView.AllowNew = false;
        }

        private void loadTransactions()
        {
            decimal lTotAmount;

            // The grid is unbound while the table is cleared and refilled, and rebound at the end.
            CodesDataGrid.DataSource = null;
            mCodesDataTable.Rows.Clear();

            // Highest percentage first, so groups appear in descending tax order.
            mTaxPercentages = mTaxPercentages.OrderByDescending(x => x).ToList();
            lTotAmount = 0;
            for (int i = 0; i < mTaxPercentages.Count; i++)
            {
                // A separator row (ID -2, all other cells empty) goes before every group except
                // the first. Its empty percentage cell makes updateDataGridCells skip it, and its
                // empty available cell makes validation pass over it.
                if (mCodesDataTable.Rows.Count > 0) { mCodesDataTable.Rows.Add(new object[] { -2, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty }); }
                string lTaxName = string.Empty;
                // A nonzero percentage takes the name of the first tax whose standard or long-stay
                // percentage equals it exactly; if none does, for example 7.5 is shown as "7.50 %
                // Tax".
                if (mTaxPercentages[i] != 0)
                {
                    for (int j = 0; j < mTaxes.Count; j++)
                    {
                        if (mTaxes[j].mPercentage == mTaxPercentages[i]) { lTaxName = mTaxes[j].mName; break; }
                        if (mTaxes[j].mRulePercentage == mTaxPercentages[i]) { lTaxName = mTaxes[j].mName + " - long stay"; break; }
                    }
                    if (string.IsNullOrEmpty(lTaxName)) { lTaxName = mTaxPercentages[i].ToString("0.00") + " % Tax"; }
                }
                else
                {
                    lTaxName = "Zero Tax";
                }

                decimal lPrevWriteOff, lAmount, lTaxAmount;

                lPrevWriteOff = 0;

                // mPrevWriteOffs has at most one entry per percentage, so this picks that group's
                // earlier write-off total, or leaves 0.
                if (mPrevWriteOffs != null && mPrevWriteOffs.Count > 0)
                {
                    for (int j = 0; j < mPrevWriteOffs.Count; j++)
                    {
                        if (mTaxPercentages[i] == mPrevWriteOffs[j].TaxPerc)
                        {
                            lPrevWriteOff = mPrevWriteOffs[j].Amount;
                        }
                    }
                }

                lAmount = lTaxAmount = 0;
                getAmounts(mTaxPercentages[i], out lAmount, out lTaxAmount);
                // The summary row's available amount is the group total plus earlier write-offs.
                // Example: transactions of 100 and 50 at 20% with an earlier write-off of -30 give
                // Amount 150.00 and Available 120.00; the same sum feeds the text box total.
                lTotAmount += lAmount + lPrevWriteOff;
                mCodesDataTable.Rows.Add(new object[] { -1, lTaxName, lAmount.ToString("0.00"), lTaxAmount.ToString("0.00"), (lAmount + lPrevWriteOff).ToString("0.00"), string.Empty, mTaxPercentages[i].ToString("0.00")  });
                // Detail rows for this percentage follow their summary row, each starting with a
                // write-off of 0.00 and no available amount. The transaction's own Tax1Perc is
                // stored so later scans can match it to its group.
                for (int j = 0; j < mInvoice.Transactions.Count; j++)
                {
                    if (mInvoice.Transactions[j].Tax1Perc == mTaxPercentages[i])
                    {
                        mCodesDataTable.Rows.Add(new object[] { mInvoice.Transactions[j].TransactionID, mInvoice.Transactions[j].Comments, mInvoice.Transactions[j].Amount.ToString("0.00"), mInvoice.Transactions[j].Tax1.ToString("0.00"), string.Empty, "0.00", mInvoice.Transactions[j].Tax1Perc.ToString("0.00") });
                    }
                }
            }

            AvailWriteOffTextBox.Text = lTotAmount.ToString("0.00");
            CodesDataGrid.DataSource = mCodesDataTable;

            // Binding through mCodesDataView applies its no-add and no-delete settings to the
            // grid.
            CodesDataGrid.SetDataBinding(mCodesDataView, "");
            mCodesDataView.RowFilter = mCodesDataView.RowFilter;
        }

        /// <summary>
        /// Sums Amount and Tax1 of every invoice transaction whose Tax1Perc exactly equals
        /// pTaxPerc; both outputs are 0 when none match.
        /// </summary>
        private void getAmounts(double pTaxPerc, out decimal pAmount, out decimal pTaxAmount)
        {
            pAmount = 0;
            pTaxAmount = 0;
            for (int j = 0; j < mInvoice.Transactions.Count; j++)
            {
                if (mInvoice.Transactions[j].Tax1Perc == pTaxPerc)
                {
                    pAmount = pAmount + mInvoice.Transactions[j].Amount;
                    pTaxAmount = pTaxAmount + mInvoice.Transactions[j].Tax1;
                }
            }
        }

        private void CodesDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (!mIgnoreEvents)
            {
                updateDataGridCells();
            }
        }

        /// <summary>
        /// Recomputes the available amount on every summary row from the current write-off cells
        /// and puts the grand total in the text box. A write-off is kept with the opposite sign to
        /// its amount, so an entry with the same sign is negated in place; for example, 40 typed
        /// against an amount of 150 becomes -40.
        /// </summary>
        private void updateDataGridCells()
        {
            decimal lTotAmount = 0;
            object[] lRow = null;

            decimal lTaxAmount, lWAmount, lTotWriteOff;
            for (int i = 0; i < mCodesDataTable.Rows.Count; i++)
            {
                // Only summary rows (ID -1 with a tax percentage) are processed here. Each one
                // drives the scan of its own detail rows, matched by equal percentage and a
                // positive ID.
                if (Convert.ToInt32(mCodesDataTable.Rows[i].ItemArray[0]) == -1 && mCodesDataTable.Rows[i].ItemArray[mPercColumn] != null && !string.IsNullOrEmpty(mCodesDataTable.Rows[i].ItemArray[mPercColumn].ToString()))
                {
                    lTotWriteOff = 0;
                    lWAmount = Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mAmountColumn]);
                    double lTaxPerc = Convert.ToDouble(mCodesDataTable.Rows[i].ItemArray[mPercColumn]);
                    // A value in the summary row's write-off cell takes precedence over detail
                    // entries. It becomes the group's write-off, and every detail row of that
                    // percentage is reset to 0.00.
                    if (mCodesDataTable.Rows[i].ItemArray[mWriteOffColumn] != null && !string.IsNullOrEmpty(mCodesDataTable.Rows[i].ItemArray[mWriteOffColumn].ToString()))
                    {
                        lTaxAmount = Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mWriteOffColumn]);
                        // Zero on either side is left unchanged; only matching signs are flipped.
                        if ((lWAmount < 0 && lTaxAmount < 0) || (lWAmount > 0 && lTaxAmount > 0))
                        {
                            lRow = mCodesDataTable.Rows[i].ItemArray;
                            lTaxAmount = lTaxAmount * -1;
                            lRow[mWriteOffColumn] = lTaxAmount;
                            mCodesDataTable.Rows[i].ItemArray = lRow;
                        }
                        lTotWriteOff = lTaxAmount;
                        for (int j = 0; j < mCodesDataTable.Rows.Count; j++)
                        {
                            if (mCodesDataTable.Rows[j].ItemArray[mWriteOffColumn] != null && !string.IsNullOrEmpty(mCodesDataTable.Rows[j].ItemArray[mWriteOffColumn].ToString()) &&
                                mCodesDataTable.Rows[j].ItemArray[mPercColumn] != null && !string.IsNullOrEmpty(mCodesDataTable.Rows[j].ItemArray[mPercColumn].ToString()) &&
                                lTaxPerc == Convert.ToDouble(mCodesDataTable.Rows[j].ItemArray[mPercColumn]) && Convert.ToInt32(mCodesDataTable.Rows[j].ItemArray[0]) > 0)
                            {
                                lRow = mCodesDataTable.Rows[j].ItemArray;
                                lRow[mWriteOffColumn] = "0.00";
                                mCodesDataTable.Rows[j].ItemArray = lRow;
                            }
                        }
                    }
                    else
                    {
                        // With no group-level entry, the group's write-off is the sum of its
                        // detail entries, each sign-corrected against its own transaction amount.
                        for (int j = 0; j < mCodesDataTable.Rows.Count; j++)
                        {
                            if (mCodesDataTable.Rows[j].ItemArray[mWriteOffColumn] != null && !string.IsNullOrEmpty(mCodesDataTable.Rows[j].ItemArray[mWriteOffColumn].ToString()) &&
                                mCodesDataTable.Rows[j].ItemArray[mPercColumn] != null && !string.IsNullOrEmpty(mCodesDataTable.Rows[j].ItemArray[mPercColumn].ToString()) &&
                                lTaxPerc == Convert.ToDouble(mCodesDataTable.Rows[j].ItemArray[mPercColumn]) && Convert.ToInt32(mCodesDataTable.Rows[j].ItemArray[0]) > 0)
                            {
                                lTaxAmount = Convert.ToDecimal(mCodesDataTable.Rows[j].ItemArray[mWriteOffColumn]);
                                lWAmount = Convert.ToDecimal(mCodesDataTable.Rows[j].ItemArray[mAmountColumn]);
                                if ((lWAmount < 0 && lTaxAmount < 0) || (lWAmount > 0 && lTaxAmount > 0))
                                {
                                    lRow = mCodesDataTable.Rows[j].ItemArray;
                                    lTaxAmount = lTaxAmount * -1;
                                    lRow[mWriteOffColumn] = lTaxAmount;
                                    mCodesDataTable.Rows[j].ItemArray = lRow;
                                }
                                lTotWriteOff += lTaxAmount;
                            }
                        }
                    }

                    // Earlier write-offs for the same percentage also count against the available
                    // amount.
                    if (mPrevWriteOffs != null && mPrevWriteOffs.Count > 0)
                    {
                        for (int j = 0; j < mPrevWriteOffs.Count; j++)
                        {
                            if (mPrevWriteOffs[j].TaxPerc == lTaxPerc)
                            {
                                lTotWriteOff += mPrevWriteOffs[j].Amount;
                            }
                        }
                    }

                    lRow = mCodesDataTable.Rows[i].ItemArray;
                    lWAmount = Convert.ToDecimal(lRow[mAmountColumn]);

                    // Example: amount 150, group write-off -40 and earlier write-off -30 give 150
                    // - 40 - 30 = 80.00 available. A result on the other side of zero from the
                    // amount means more was written off than the group holds, which validation
                    // rejects.
                    lRow[mAvalWriteOffColumn] = (lTotWriteOff + lWAmount).ToString("0.00");
                    mCodesDataTable.Rows[i].ItemArray = lRow;

                    // Re-reading the cell parses back the string just written, so the total adds
                    // the two-decimal values shown in the grid.
                    lTotAmount += Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mAvalWriteOffColumn]);
                }
            }

            AvailWriteOffTextBox.Text = lTotAmount.ToString("0.00");
        }

        /// <summary>
        /// Collects non-cancelled transactions that point back to this invoice through
        /// WriteOff_InvoiceID, and sums their amounts per tax percentage.
        /// </summary>
        private void getPrevWriteOffAmount()
        {
            // An invoice with ID 0 or less has no stored write-offs to read, so mPrevWriteOffs
            // stays null.
            if (mInvoice.InvoiceID <= 0) { return; }
            string lSql = "SELECT Amount,Tax1Perc FROM SdTransactions WHERE WriteOff_InvoiceID=" + mInvoice.InvoiceID.ToString() + " AND Cancel_TransactionID IS NULL";
            DataTable lDt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSql));
            if (lDt != null && lDt.Rows != null && lDt.Rows.Count > 0)
            {
                mPrevWriteOffs = new List<WriteOff>();
                for (int i = 0; i < lDt.Rows.Count; i++)
                {
                    // Database nulls count as 0 for both the amount and the percentage.
                    decimal lAmount = Convert.ToDecimal(lDt.Rows[i].ItemArray[0] != DBNull.Value ? lDt.Rows[i].ItemArray[0] : 0);
                    double lTaxPerc = Convert.ToDouble(lDt.Rows[i].ItemArray[1] != DBNull.Value ? lDt.Rows[i].ItemArray[1] : 0);

                    bool lFound = false;
                    if (mPrevWriteOffs != null && mPrevWriteOffs.Count > 0)
                    {
                        for (int j = 0; j < mPrevWriteOffs.Count; j++)
                        {
                            // Rows sharing a percentage are merged; for example, amounts of -20
                            // and -10 at 20% become one entry of -30.
                            if (mPrevWriteOffs[j].TaxPerc == lTaxPerc)
                            {
                                lFound = true;
                                WriteOff lWOff = mPrevWriteOffs[j];
                                lWOff.Amount += lAmount;
                                mPrevWriteOffs[j] = lWOff;
                            }
                        }
                    }
                    if (lFound == false)
                    {
                        WriteOff lWOff = new WriteOff();
                        lWOff.Amount = lAmount;
                        lWOff.TaxPerc = lTaxPerc;
                        mPrevWriteOffs.Add(lWOff);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same save as OK but keeps the form open.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            OK_Clicked();
        }

        /// <summary>
        /// The form closes only when the save succeeded. On a validation or save error it stays
        /// open with the entries intact.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            if (OK_Clicked() == true)
            {
                Result = DialogResult.OK;
                Close();
            }
        }

        private void CancelResButton_Click(object sender, EventArgs e)
        {
            Result = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Returns true when nothing failed. A validation failure, a save or allocation error, or
        /// any exception gives false, and exceptions are logged rather than shown.
        /// </summary>
        private bool OK_Clicked()
        {
            bool lError = false;
            try
            {

                // Recalculate first so sign corrections and available amounts reflect the last
                // edit, even if the user has not left that cell.
                updateDataGridCells();

                List<WriteOff> lWriteOffs;
                if (validateWriteOffAmounts(out lWriteOffs) == false)
                {
                    MessageBox.Show(this, "Please enter valid amounts.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                if (mTaxPercentages.Count > 1 && lWriteOffs != null && lWriteOffs.Count > 0)
                {
                    // One transaction is posted per tax percentage, totalling every pending
                    // write-off that carries it.
                    for (int j = 0; j < mTaxPercentages.Count; j++)
                    {
                        decimal lTotalWriteOff = 0;
                        decimal lTotalTax = 0;
                        for (int i = 0; i < lWriteOffs.Count; i++)
                        {
                            if (lWriteOffs[i].TaxPerc == mTaxPercentages[j])
                            {
                                lTotalWriteOff += lWriteOffs[i].WriteOffAmount;
                                // The tax is taken out of the write-off as a gross amount, W × p /
                                // (100 + p). Example: -120 at 20% gives -120 × 20 / 120 = -20.
                                lTotalTax += (lWriteOffs[i].WriteOffAmount * (decimal)lWriteOffs[i].TaxPerc) / (decimal)(lWriteOffs[i].TaxPerc + 100);
                            }
                        }
                        // A percentage with nothing to write off produces no transaction.
                        if (lTotalWriteOff == 0) { continue; }
                        SdhTransaction lTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.txMisc);
                        lTrans.VenueID = mInvoice.VenueID;
                        lTrans.ExpenseTypeID = (int)ExpenseTypeConsts.WriteOff;
                        lTrans.Comments = "Write Off" + " (" + mInvoice.InvoiceID.ToString() + ")";
                        lTrans.Amount = lTotalWriteOff;
                        lTrans.Tax1Perc = mTaxPercentages[j];
                        lTrans.Tax1 = lTotalTax;
                        lTrans.Tax1ID = SdlCache.GetTaxID(mTaxPercentages[j]);
                        lTrans.UserID = SdlCache.ActiveUserID;

                        // With no account, -1 is stored and the invoice's contact is attached
                        // instead.
                        lTrans.AccountID = (mInvoice.AccountID > 0 ? mInvoice.AccountID : -1);
                        lTrans.ConfResID = mInvoice.ConfResID;
                        lTrans.ReservationID = mInvoice.ReservationID;
                        lTrans.TerminalID = SdlCache.ActiveTerminal.TerminalNo;
                        if (lTrans.AccountID <= 0) { lTrans.ContactID = mInvoice.ContactID; }
                        // getPrevWriteOffAmount reads transactions back through this link as
                        // earlier write-offs for the invoice.
                        lTrans.WriteOff_InvoiceID = mInvoice.InvoiceID;

                        lTrans.DateEffective = lTrans.DateCreated = DateTime.Now;

                        // A failed save stops the loop at once, so later percentages are not
                        // posted.
                        if (SdlDB.DBServer.SaveReservationTransaction(ref lTrans, SdlCache.ActiveUserID) == false)
                        {
                            MessageBox.Show(this, "An error occurred while processing the Write Off !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            lError = true;
                            break;
                        }

                        // Allocates the full transaction amount to the invoice. If this fails, the
                        // activity below is still logged before the loop stops.
                        if (SdlDB.DBServer.SavePaymentAllocation(lTrans.TransactionID, mInvoice.InvoiceID, lTrans.Amount, DateTime.Now) == false)
                        {
                            MessageBox.Show(this, SdlResources.getValue("strNotAllPay"), SdlResources.getValue("strErr"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            lError = true;
                        }

                        SdlDB.DBServer.AddActivity("User generated Write Off", ActivityCategory.Accounts, mInvoice.InvoiceID, SdlCache.ActiveUserID);

                        if (lError == true) { break; }
                    }


                    // On success the entries are cleared: summary and separator rows get an empty
                    // write-off cell and detail rows get 0.00, the same state loadTransactions
                    // creates. Events are held off during the rewrite, then the totals are
                    // recomputed once.
                    if (lError == false)
                    {
                        mIgnoreEvents = true;
                        for (int i = 0; i < mCodesDataTable.Rows.Count; i++)
                        {
                            object[] lRow = mCodesDataTable.Rows[i].ItemArray;
                            if (Convert.ToInt32(mCodesDataTable.Rows[i].ItemArray[0]) <= 0)
                            {
                                lRow[mWriteOffColumn] = string.Empty;
                            }
                            else
                            {
                                lRow[mWriteOffColumn] = "0.00";
                            }
                            mCodesDataTable.Rows[i].ItemArray = lRow;
                        }
                        mIgnoreEvents = false;
                        updateDataGridCells();

                        MessageBox.Show(this, "The Write Off was successfully processed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

            }
            catch (Exception exc)
            {
                SdlDB.WriteLog(exc, SdlDB.LogType.SemperError);
                return false;
            }
            return lError == false ? true : false;
        }

        /// <summary>
        /// Checks the grid and gathers the pending write-offs. A summary row adds its own write-off
        /// cell as a separate entry, while detail rows with a nonzero write-off are merged per tax
        /// percentage. Returns false on an empty table, on the first row that breaks a rule (marked
        /// with a RowError), or when the text box total is negative.
        /// </summary>
        private bool validateWriteOffAmounts(out List<WriteOff> pWriteOffs)
        {
            pWriteOffs = new List<WriteOff>();
            bool lOk = false;
            decimal lAvalWriteOff = 0;
            decimal lAmount = 0;
            decimal lWriteOffAmount = 0;

            if (mCodesDataTable != null && mCodesDataTable.Rows.Count > 0)
            {
                lOk = true;
                for (int i = 0; i < mCodesDataTable.Rows.Count; i++)
                {
                    DataRow lRow = mCodesDataTable.Rows[i];
                    // IDs of 0 or less cover summary rows (-1) and separator rows (-2); separators
                    // have an empty available cell and are passed over.
                    if (Convert.ToInt32(mCodesDataTable.Rows[i].ItemArray[0]) <= 0)
                    {
                        if (mCodesDataTable.Rows[i].ItemArray[mAvalWriteOffColumn] != null && !string.IsNullOrEmpty(mCodesDataTable.Rows[i].ItemArray[mAvalWriteOffColumn].ToString()))
                        {
                            lAvalWriteOff = Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mAvalWriteOffColumn]);
                            lAmount = Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mAmountColumn]);
                            // The available amount is turned to the amount's sign, so a negative
                            // value means too much was written off in either direction. Example:
                            // amount 150 with available -10 fails, while amount -50 with available
                            // -20 becomes 20 and passes.
                            if (lAmount < 0) { lAvalWriteOff = lAvalWriteOff * -1; }
                            if (lAvalWriteOff < 0)
                            {
                                lOk = false;
                                lRow.RowError = "Write off amount greater than amount available to write off";
                                break;
                            }
                            // Summary-row entries are added without merging; OK_Clicked sums all
                            // entries of a percentage anyway.
                            if (mCodesDataTable.Rows[i].ItemArray[mWriteOffColumn] != null && !string.IsNullOrEmpty(mCodesDataTable.Rows[i].ItemArray[mWriteOffColumn].ToString()))
                            {
                                lWriteOffAmount = Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mWriteOffColumn]);
                                WriteOff lWOff;
                                lWOff.WriteOffAmount = lWriteOffAmount;
                                lWOff.Amount = Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mAmountColumn]);
                                lWOff.TaxPerc = Convert.ToDouble(mCodesDataTable.Rows[i].ItemArray[mPercColumn]);
                                pWriteOffs.Add(lWOff);
                            }
                        }
                    }
                    else
                    {
                        // Detail write-off cells are parsed directly. Text that is not a number
                        // throws here or in updateDataGridCells, and OK_Clicked catches it and
                        // returns false.
                        lWriteOffAmount = Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mWriteOffColumn]);
                        if (lWriteOffAmount == 0) { continue; }
                        lAmount = Convert.ToDecimal(mCodesDataTable.Rows[i].ItemArray[mAmountColumn]);
                        // && binds tighter than ||, so this reads (amount < 0 and write-off <
                        // amount) or (amount > 0 and write-off > amount): a write-off may not go
                        // past the transaction amount on its side of zero. Example: amount 100
                        // with write-off 120 fails.
                        if (lAmount < 0 && lWriteOffAmount < lAmount || lAmount > 0 && lWriteOffAmount > lAmount)
                        {
                            lOk = false;
                            lRow.RowError = "Write off amount greater than transaction amount";
                            break;
                        }
                        double lTaxPerc = Convert.ToDouble(mCodesDataTable.Rows[i].ItemArray[mPercColumn]);
                        bool lAlreadyExists = false;
                        if (pWriteOffs != null && pWriteOffs.Count > 0)
                        {
                            for (int j = 0; j < pWriteOffs.Count; j++)
                            {
                                // Entries with the same percentage are merged, summing both the
                                // amount and the write-off.
                                if (pWriteOffs[j].TaxPerc == lTaxPerc)
                                {
                                    WriteOff lWOff = pWriteOffs[j];
                                    lWOff.Amount += lAmount;
                                    lWOff.WriteOffAmount += lWriteOffAmount;
                                    pWriteOffs[j] = lWOff;
                                    lAlreadyExists = true;
                                    break;
                                }
                            }
                        }
                        if (lAlreadyExists == false)
                        {
                            WriteOff lWOff;
                            lWOff.WriteOffAmount = lWriteOffAmount;
                            lWOff.Amount = lAmount;
                            lWOff.TaxPerc = lTaxPerc;
                            pWriteOffs.Add(lWOff);
                        }
                    }
                }

                // Final check on the grand total that updateDataGridCells put in the text box. If
                // the box is empty or not a number, the earlier result stands.
                if (lOk == true && pWriteOffs != null && pWriteOffs.Count > 0)
                {
                    decimal lTot = -1;
                    if (!string.IsNullOrEmpty(AvailWriteOffTextBox.Text) && decimal.TryParse(AvailWriteOffTextBox.Text, out lTot))
                    {
                        lOk = lTot >= 0 ? true : false;
                    }
                }
            }

            return lOk;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components only when disposing from code, then lets the
            // base form release the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelResButton = new System.Windows.Forms.Button();
            this.CodesDataGrid = new System.Windows.Forms.DataGrid();
            this.AvailWriteOffTextBox = new System.Windows.Forms.TextBox();
            this.AvailWriteoffLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.CodesDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.OKButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.OKButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OKButton.Location = new System.Drawing.Point(389, 363);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(95, 25);
            this.OKButton.TabIndex = 68;
            this.OKButton.Text = "Save && Close";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancelResButton
            // 
            this.CancelResButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelResButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelResButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.CancelResButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.CancelResButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CancelResButton.Location = new System.Drawing.Point(490, 363);
            this.CancelResButton.Name = "CancelResButton";
            this.CancelResButton.Size = new System.Drawing.Size(85, 25);
            this.CancelResButton.TabIndex = 70;
            this.CancelResButton.Text = "Close";
            this.CancelResButton.Click += new System.EventHandler(this.CancelResButton_Click);
            // 
            // CodesDataGrid
            // 
            this.CodesDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CodesDataGrid.CaptionVisible = false;
            this.CodesDataGrid.DataMember = "";
            this.CodesDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.CodesDataGrid.Location = new System.Drawing.Point(12, 12);
            this.CodesDataGrid.Name = "CodesDataGrid";
            this.CodesDataGrid.Size = new System.Drawing.Size(563, 345);
            this.CodesDataGrid.TabIndex = 71;
            // 
            // AvailWriteOffTextBox
            // 
            this.AvailWriteOffTextBox.Location = new System.Drawing.Point(96, 358);
            this.AvailWriteOffTextBox.Name = "AvailWriteOffTextBox";
            this.AvailWriteOffTextBox.Size = new System.Drawing.Size(71, 20);
            this.AvailWriteOffTextBox.TabIndex = 72;
            // 
            // AvailWriteoffLabel
            // 
            this.AvailWriteoffLabel.AutoSize = true;
            this.AvailWriteoffLabel.Location = new System.Drawing.Point(12, 361);
            this.AvailWriteoffLabel.Name = "AvailWriteoffLabel";
            this.AvailWriteoffLabel.Size = new System.Drawing.Size(78, 13);
            this.AvailWriteoffLabel.TabIndex = 73;
            this.AvailWriteoffLabel.Text = "Avail Balance :";
            // 
            // FennolioWriteOffTransactions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(587, 400);
            this.Controls.Add(this.AvailWriteoffLabel);
            this.Controls.Add(this.AvailWriteOffTextBox);
            this.Controls.Add(this.CodesDataGrid);
            this.Controls.Add(this.CancelResButton);
            this.Controls.Add(this.OKButton);
            this.Name = "FennolioWriteOffTransactions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Write Off";
            ((System.ComponentModel.ISupportInitialize)(this.CodesDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
