/*
 * Backs the day-end analysis form with button handlers and a routine that recomputes stored recon
 * totals. The handlers page the day-end list, switch its column sets, and open ledger,
 * trial-balance, accounting-summary and department reports. They share two pieces of state:
 * mRecordsFromSearchValue and DayEndsListView. mRecordsFromSearchValue is the offset passed to
 * loadDayEnds for both paging and refreshes. Each item of DayEndsListView holds its recon ID in
 * Tag, and the handlers cast that Tag straight to int. Single-day-end reports act only when
 * exactly one item is selected, while the department report takes a from/to range of the items on
 * the current page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using System.Data;

namespace ZenviDex
{
    public partial class SuhDayEndAnalysis : FormTemplate
    {
        /// <summary>
        /// Backfills TotalSales, TotalExpenses, TotalPayments and DayEndTotal for each SdSalesRecon
        /// row where any of the first three is NULL, one recon at a time in ID order. All four
        /// columns are written with non-NULL values, so a recon handled once is not selected again
        /// on a later run.
        /// </summary>
        private void RegenSalesExpensesPayments()
        {
            decimal totalSales = 0;
            decimal totalExpenses = 0;
            decimal totalPayments = 0;
            decimal totalDayEndTotal = 0;

            string updt = "";

            string ssql = "SELECT SalesReconID FROM SdSalesRecon WHERE TotalExpenses IS NULL OR TotalSales IS NULL Or TotalPayments IS NULL ORDER BY SalesReconID";
            DataTable dt1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(ssql));
            if (dt1.Rows.Count > 0)
            {
                string ssql2 = "";
                string thisReconID;
                foreach (DataRow dtrow in dt1.Rows)
                {
                    thisReconID = dtrow[0].ToString();
                    // Totals are reset per recon; without this, each recon would also carry the
                    // sums of every recon before it.
                    totalSales = 0;
                    totalExpenses = 0;
                    totalPayments = 0;
                    totalDayEndTotal = 0;
                    // Transactions booked to this recon count positive, while those reaching it
                    // only through Reversed_SalesReconID are negated. Example for recon 5: a 100
                    // sale with SalesReconID 5 gives 100, and a 40 sale with SalesReconID 3 and
                    // Reversed_SalesReconID 5 gives -40; with the same grouping keys they sum to
                    // 60. The temp table is filled, grouped and dropped in one batch, and the
                    // columns are read by position below (0 Amount, 4 LevyID, 5 PaymentTypeID, 6
                    // ExpenseTypeID, 7 ProductTypeID, 8 InvoiceID).
                    ssql2 = "SELECT (CASE WHEN (transactions.SalesReconID = " + dtrow[0].ToString() + ") THEN Amount ELSE (-1 * Amount) END) as Amount, " +
                                "(CASE WHEN (transactions.SalesReconID = " + dtrow[0].ToString() + ") THEN Tax1 ELSE (-1 * Tax1) END) as Tax1, Quantity, LevyID, PaymentTypeID, ExpenseTypeID, (SELECT products.ProductTypeID FROM SdlProducts products WHERE products.ProductID = transactions.ProductID) as ProductTypeID, (SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WHERE X.TransactionID = transactions.TransactionID) as InvoiceID INTO #TempInfo FROM SdTransactions transactions WHERE transactions.SalesReconID = " + dtrow[0].ToString() + " OR transactions.Reversed_SalesReconID = " + dtrow[0].ToString() +
                                " SELECT SUM(Amount) as Amount, SUM(Tax1) as Tax1, (SUM(Amount) - SUM(Tax1)) as ExclTax, SUM(Quantity) as Quantity, LevyID, PaymentTypeID, ExpenseTypeID, ProductTypeID, InvoiceID FROM #TempInfo GROUP BY PaymentTypeID,ExpenseTypeID,ProductTypeID,LevyID, InvoiceID DROP TABLE #TempInfo";

                    DataTable dt2 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(ssql2));
                    decimal dTotal;
                    dTotal = 0;
                    int linkID;
                    foreach (DataRow dtrow2 in dt2.Rows)
                    {
                        // dTotal is the signed group sum and is added unchanged to every bucket
                        // the row matches.
                        dTotal = (decimal)dtrow2[0];

                        // A SQLGetId result above zero is taken as the row belonging to that
                        // category.
                        if (SdlDB.SQLGetId(dtrow2[4]) > 0 )
                        {
                            totalSales += dTotal;
                            totalDayEndTotal += dTotal;
                        }

                        // A row with both a levy and a product type is added to TotalSales once,
                        // and every match also adds to
                        // DayEndTotal.
                        else if (SdlDB.SQLGetId(dtrow2[7]) > 0)
                        {
                            totalSales += dTotal;
                            totalDayEndTotal += dTotal;
                        }

                        // The expense and payment tests run independently of the sales branch, so
                        // one grouped row can land in several totals. For example, a row of 50
                        // with a levy and an expense type adds 50 to TotalSales, 50 to
                        // TotalExpenses and 100 to DayEndTotal.
                        if (SdlDB.SQLGetId(dtrow2[6]) > 0)
                        {
                            totalExpenses += dTotal;
                            totalDayEndTotal += dTotal;
                        }

                        linkID = SdlDB.SQLGetId(dtrow2[5]);

                        if (linkID > 0)
                        {
                            // Payment type 20 is counted only for rows linked to an invoice, while
                            // every other payment type counts whatever its InvoiceID. Because
                            // InvoiceID is a grouping key, invoiced and uninvoiced type-20 amounts
                            // arrive as separate rows.
                            if (linkID != 20
                                || SdlDB.SQLGetId(dtrow2[8]) > 0)
                            {
                                totalPayments += dTotal;
                                totalDayEndTotal += dTotal;
                            }
                        }

                    }

                    // The four updates are sent as one batch. InvariantCulture keeps the decimal
                    // separator a period, so a culture that writes 12,50 cannot break the SQL
                    // text.
                    updt = "UPDATE SdSalesRecon SET TotalSales = " + totalSales.ToString(CultureInfo.InvariantCulture) + " WHERE SalesReconID = " + thisReconID;
                    updt += " UPDATE SdSalesRecon SET TotalExpenses = " + totalExpenses.ToString(CultureInfo.InvariantCulture) + " WHERE SalesReconID = " + thisReconID;
                    updt += " UPDATE SdSalesRecon SET TotalPayments = " + totalPayments.ToString(CultureInfo.InvariantCulture) + " WHERE SalesReconID = " + thisReconID;
                    updt += " UPDATE SdSalesRecon SET DayEndTotal = " + totalDayEndTotal.ToString(CultureInfo.InvariantCulture) + " WHERE SalesReconID = " + thisReconID;
                    SdlDB.DBServer.SetDataSet1(updt);

                }
            }
        }
        private void buttonDisplayAll_Click(object sender, EventArgs e)
        {
            // Resets the offset to -1; the previous/next logic below lifts any value under 1
            // before stepping.
            mRecordsFromSearchValue = -1;
            loadDayEnds(mRecordsFromSearchValue);
        }

        private void buttonDisplayPrevious_Click(object sender, EventArgs e)
        {
            loadFromSearchValue(false);
        }

        private void buttonDisplayNext_Click(object sender, EventArgs e)
        {
            loadFromSearchValue(true);
        }

        /// <summary>
        /// Steps the offset in blocks of 30, with 1 as the floor. Next moves toward 1: 45 becomes
        /// 15, and anything under 30 (including -1) becomes 1. Previous moves away from it: -1 or 0
        /// is first raised to 1 and so becomes 31, and 31 becomes 61. The result stays in
        /// mRecordsFromSearchValue so later refreshes reload the same page.
        /// </summary>
        private void loadFromSearchValue(bool pNext)
        {
            if (pNext)
            {
                if (mRecordsFromSearchValue < 30)
                {
                    mRecordsFromSearchValue = 1;
                }
                else
                {
                    mRecordsFromSearchValue -= 30;
                }
            }
            else
            {
                if (mRecordsFromSearchValue < 1)
                {
                    mRecordsFromSearchValue = 1;
                }
                mRecordsFromSearchValue += 30;
            }
            loadDayEnds(mRecordsFromSearchValue);
        }

        private void ButtonManageByDept_Click(object sender, EventArgs e)
        {
            // Does nothing on an empty list. Each item's Tag is cast to int to become the
            // selectable recon ID, and its Text, or an empty string, becomes the label.
            if (DayEndsListView.Items != null && DayEndsListView.Items.Count > 0)
            {
                // Offers the day ends of the page shown, as the month end form does.
                List<SdlCache.ComboStruct> vRange = DayEndsListView.Items.Cast<ListViewItem>().Select(I => new SdlCache.ComboStruct { mDesc = I.Text ?? "", mID = (int)I.Tag }).ToList();

                ComboRangeSelector vFromDESelectionForm = new ComboRangeSelector("Manage by Department Day End", vRange);
                vFromDESelectionForm.ShowDialog();

                // Both ends must be chosen; an ID of -1 on either end cancels the report.
                if (vFromDESelectionForm.FromItem.mID != -1 && vFromDESelectionForm.ToItem.mID != -1)
                    ManageByDept(vFromDESelectionForm.FromItem.mID, vFromDESelectionForm.ToItem.mID, true);
            }
        }

        private void ButtonTrialBalance_Click(object sender, EventArgs e)
        {
            // Any count other than one disables the button and returns, so the Tag cast below
            // always has exactly one item to read.
            if (DayEndsListView.SelectedItems.Count != 1)
            {
                ButtonTrialBalance.Enabled = false;
                return;
            }

            TrialBalance vTrialBalance = new TrialBalance((int)DayEndsListView.SelectedItems[0].Tag, BelraBex.Enums.ReportAccountingType.DayEnd);
            // When there is no data, the form is closed after the message without ever being
            // shown.
            if (vTrialBalance.DoDisplay)
                vTrialBalance.ShowDialog(this);
            else
            {
                MessageBox.Show("No data to display", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                vTrialBalance.Close();
            }
        }

        private void CheckBoxViewByTrialBalance_CheckedChanged(object sender, EventArgs e)
        {
            // A width of zero hides a column: the day-end balance columns (2-7) or the trial-balance
            // columns (12-16) are shown, never both.
            int vBalanceWidth = CheckBoxViewByTrialBalance.Checked ? 0 : 80;
            int vTrialBalanceWidth = CheckBoxViewByTrialBalance.Checked ? 80 : 0;
            // The list view needs at least 17 columns or these indexes throw; columns 0-1 and 8-11
            // keep their width in both views.
            for (int i = 2; i <= 7; i++)
                DayEndsListView.Columns[i].Width = vBalanceWidth;
            for (int i = 12; i <= 16; i++)
                DayEndsListView.Columns[i].Width = vTrialBalanceWidth;
        }

        private void DisplayButton_Click(object sender, EventArgs e)
        {
            // With no single selection, the handler disables PostingButton and returns without
            // opening anything.
            if (DayEndsListView.SelectedItems.Count != 1)
            {
                PostingButton.Enabled = false;
                return;
            }

            // Declared outside the try so the catch can close it if a later step throws.
            FennolioWaitDiag vDiag = null;
            try
            {
                vDiag = new FennolioWaitDiag("Generating Report . . .", "Accounting Summary Export");
                bool vEmptyGLCode = SdlDB.DBServer.EmptyGLCodesExist();
                bool vForceDisplay = false;

                // If any GL code is empty, the user must confirm before the report is built;
                // answering No skips straight to closing the wait dialog.
                if (vEmptyGLCode)
                {
                    vForceDisplay = MessageBox.Show(SdlResources.getValue("strErrGLCodeNotSetup") + "\n\n" + SdlResources.getValue("strErrTransExcl") + "\n\n" + SdlResources.getValue("strWishToCont"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }

                if (!vEmptyGLCode || vForceDisplay)
                {
                    AccountingSummaryExport vAccSummaryForm = new AccountingSummaryExport((int)DayEndsListView.SelectedItems[0].Tag, BelraBex.Enums.ReportAccountingType.DayEnd);
                    // The wait dialog is closed once the export form is constructed and before any
                    // modal window or message opens.
                    vDiag.kill();

                    if (vAccSummaryForm.DoDisplay)
                    {
                        vAccSummaryForm.ShowDialog(this);
                        // After the export closes, the list is reloaded at the same offset. With
                        // no data, it is reloaded only when DoRefreshList asks for it.
                        loadDayEnds(mRecordsFromSearchValue);
                    }
                    else
                    {
                        MessageBox.Show("No data to display", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        if (vAccSummaryForm.DoRefreshList)
                            loadDayEnds(mRecordsFromSearchValue);
                        vAccSummaryForm.Close();
                    }
                }
                else
                {
                    vDiag.kill();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown. The wait dialog is closed only if it was created
                // and is still enabled.
                if (vDiag != null && vDiag.Enabled)
                    vDiag.kill();

                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }
        }

        private void DepLedgerButton_Click(object sender, EventArgs e)
        {
            // Like the two ledger handlers below, opens its modal ledger for the one selected
            // recon and silently does nothing otherwise.
            if (DayEndsListView.SelectedItems.Count == 1)
                new DepositLedger((int)DayEndsListView.SelectedItems[0].Tag).ShowDialog(this);
        }

        private void GuestLedgerBalance_Click(object sender, EventArgs e)
        {
            if (DayEndsListView.SelectedItems.Count == 1)
                new GuestLedger((int)DayEndsListView.SelectedItems[0].Tag).ShowDialog(this);
        }

        private void DebLedgerBalance_Click(object sender, EventArgs e)
        {
            if (DayEndsListView.SelectedItems.Count == 1)
                new DebtorsLedger((int)DayEndsListView.SelectedItems[0].Tag).ShowDialog(this);
        }

        /// <summary>
        /// Asks for confirmation, then fetches the department report for the recon range as bytes
        /// and passes them to the spreadsheet helper to save and open. The finally block closes the
        /// wait dialog even when generation throws, and the exception still reaches the caller. A
        /// null result produces no file and no message.
        /// </summary>
        private void ManageByDept(int pFromReconID, int pToReconID, bool pIsDayEnd)
        {
            if (MessageBox.Show("This report might take a while to generate.\n" +
                "Would you like to continue anyway?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            FennolioWaitDiag waitdiag = new FennolioWaitDiag("Generating . . .", "Manage by Department Day End");
            try
            {
                byte[] _reportbytes = SdlDB.DBServer.GetManageByDepartmentReportDayEnd(pFromReconID, pToReconID, pIsDayEnd);
                waitdiag.changeLabel("Saving . . .");
                if (_reportbytes != null)
                {
                    DorraVan.ClosedXML.SaveAndOpenReportFromBytes(_reportbytes, "Manage by Department Day End");
                }
            }
            finally
            {
                waitdiag.kill();
            }
        }
        /// <summary>
        /// Follows the same flow as the recon-range overload but selects by date range, passing
        /// pPayByEff through to the server call. Because it is static, it can be called without a
        /// form instance.
        /// </summary>
        public static void ManageByDept(DateTime pStart, DateTime pEnd, bool pPayByEff)
        {
            if (MessageBox.Show("This report might take a while to generate.\n" +
                "Would you like to continue anyway?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            FennolioWaitDiag waitdiag = new FennolioWaitDiag("Generating . . .", "Manage by Department Day End");
            try
            {
                byte[] _reportbytes = SdlDB.DBServer.GenerateManageByDepartmentReport(pStart, pEnd, pPayByEff);
                waitdiag.changeLabel("Saving . . .");
                if (_reportbytes != null)
                {
                    DorraVan.ClosedXML.SaveAndOpenReportFromBytes(_reportbytes, "Manage by Department Day End");
                }
            }
            finally
            {
                waitdiag.kill();
            }
        }
    }
}
