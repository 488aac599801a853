/*
 * Writes the reversals section of a spreadsheet-style day-end report, handles the day-end list and
 * its buttons, exports a chosen day end to Pastel, and generates accommodation charges for open
 * reservations. getReversals shares the form's mRow and mCol cursors with the other report writers
 * and adds its figures to the form-wide totals, so its output lands wherever the previous section
 * stopped. PastelButton_Click loads mExport, and getReversals passes that same field to
 * GetReversalsSQL when building its query. The handlers that act on a day end read its integer ID
 * from the Tag of the single selected list item.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

using DorraVan;

#endregion

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhDayEndAnalysis : FormTemplate
    {
        #region Events

        #region private void getReversals(bool pSummarised, ReversalTypes pReversalTypes)

        /// <summary>
        /// Writes one reversals block at mRow, either one row per product, levy or expense group
        /// (pSummarised) or one row per reversed transaction, then a bold total row, and leaves
        /// mRow on that total row. All amounts come out negated, so a reversal of a positive charge
        /// shows as a negative figure.
        /// </summary>
        private void getReversals(Boolean pSummarised, ReversalTypes pReversalTypes)
        {
            // Only the summarised branch adds to this, so the detailed branch contributes 0 to
            // mTotalQty.
            Int32
                vQty = 0;

            // Block subtotals, starting at zero on every call and added to the form totals at the
            // end.
            Decimal
                vExcl = 0,
                vTax = 0,
                vT = 0;

            try
            {
                if (pSummarised)
                {
                    // Two increments leave one empty row between the previous section and this
                    // block's title.
                    mRow = mRow + 1;
                    mRow = mRow + 1;

                    // Each aggregate is multiplied by -1, so a group with Amount 115 and Tax1 15
                    // shows excl -100, tax -15 and total -115. A NULL quantity sum becomes 0
                    // through ISNULL.
                    String
                        vSql = "SELECT " +
                               " (SELECT (SdlProducts.Name + ' ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product," +
                               "(SELECT SdlLevies.Name FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL) AS Levy," +
                               "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID AND SdTransactions.ExpenseTypeID IS NOT NULL) AS Expense," +
                               "ISNULL(SUM(SdTransactions.Quantity), 0)," +
                               "(SUM(SdTransactions.Amount - SdTransactions.Tax1) * -1)," +
                               "(SUM(SdTransactions.Tax1) * -1)," +
                               "(SUM(SdTransactions.Amount) * -1)" +
                               " FROM SdTransactions" +
                               SdlDB.DBServer.GetReversalsSQL(mExport);

                    // The filters start with " AND", so the fragment returned by GetReversalsSQL
                    // must end inside a WHERE clause. For any type other than these three, no
                    // filter and no title are added.
                    if (pReversalTypes == ReversalTypes.ChargesOnly)
                    {
                        vSql = vSql + " AND SdTransactions.ProductID IS NOT NULL";
                        mExcelView.setCellValue(mRow, 1, "Reversals - Sales (Charges)");
                    }
                    else if (pReversalTypes == ReversalTypes.LevyOnly)
                    {
                        vSql = vSql + " AND SdTransactions.LevyID IS NOT NULL";
                        mExcelView.setCellValue(mRow, 1, "Reversals - Levies");
                    }
                    else if (pReversalTypes == ReversalTypes.ExpenseOnly)
                    {
                        vSql = vSql + " AND SdTransactions.ExpenseTypeID IS NOT NULL";
                        mExcelView.setCellValue(mRow, 1, "Reversals - Cost of Sales (Expenses)");
                    }


                    // Grouping on all three IDs lets the name subqueries in the SELECT refer to
                    // SdTransactions columns. The ORDER BY keeps rows for the same item together
                    // in ID order.
                    vSql = vSql + " GROUP BY" +
                           " SdTransactions.ProductID," +
                           "SdTransactions.LevyID," +
                           "SdTransactions.ExpenseTypeID" +
                           " ORDER BY" +
                           " SdTransactions.ProductID," +
                           "SdTransactions.LevyID," +
                           "SdTransactions.ExpenseTypeID";

                    // The bold style is applied to the title row, which mRow still points at here.
                    mExcelView.setRowFontBold(mRow);

                    foreach (DataRow vRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSql)).Rows)
                    {
                        mRow = mRow + 1;

                        mCol = 1;
                        // Only the name column that matches the filter is written. For any other
                        // type mCol stays 1 and the quantity lands in the first column.
                        if (pReversalTypes == ReversalTypes.ChargesOnly)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[0]).Trim());
                        else if (pReversalTypes == ReversalTypes.LevyOnly)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[1]).Trim());
                        else if (pReversalTypes == ReversalTypes.ExpenseOnly)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[2]).Trim());

                        // Columns 2 to 5 hold quantity, excl, tax and total, matching the total
                        // row written below.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(vRow[3]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(vRow[4]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(vRow[5]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(vRow[6]));

                        // The values are read a second time from the same row so the subtotals
                        // equal exactly what was written to the cells.
                        vQty = vQty + SdlDB.SQLGetId(vRow[3]);
                        vExcl = vExcl + SdlDB.SQLGetDecimal(vRow[4]);
                        vTax = vTax + SdlDB.SQLGetDecimal(vRow[5]);
                        vT = vT + SdlDB.SQLGetDecimal(vRow[6]);
                    }

                    // The total row goes one row below the last data row, or directly below the
                    // title when the query returns nothing.
                    mRow = mRow + 1;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total Corrections/Reversals");
                    mExcelView.setCellValue(mRow, 2, vQty);
                    mExcelView.setCellValue(mRow, 3, vExcl);
                    mExcelView.setCellValue(mRow, 4, vTax);
                    mExcelView.setCellValue(mRow, 5, vT);

                    // The form-level totals accumulate across every section written into the same
                    // report.
                    mTotalQty = mTotalQty + vQty;
                    mTotalExcl = mTotalExcl + vExcl;
                    mTotalTax = mTotalTax + vTax;
                    mTotal = mTotal + vT;
                }
                else
                {
                    // Result columns by index are 0 ID, 1 created, 2 effective, 3 to 6 product,
                    // levy, payment and expense names, 7 comments, 8 reservation, 9 guest, 10
                    // group, 11 account, 12 tax, 13 total, 14 user, 15 editor, 16 reason, 17
                    // cancelled transaction, 18 its recon ID, 19 DateChanged, 20 excl. The amounts
                    // are negated as in the summary.
                    String
                        vSql = "SELECT " +
                               " SdTransactions.TransactionID" +
                               ",SdTransactions.DateCreated" +
                               ",SdTransactions.DateEffective" +
                               ",(SELECT (SdlProducts.Name + ' ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product" +
                               ",(SELECT SdlLevies.Name FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL) AS Levy" +
                               ",(SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID AND SdTransactions.PaymentTypeID IS NOT NULL) AS Payment" +
                               ",(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID AND SdTransactions.ExpenseTypeID IS NOT NULL) AS Expense" +
                               ",SdTransactions.Comments" +
                               ",SdTransactions.ReservationID" +
                               ",(SELECT (C.Lastname + ' ' + C.Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " C INNER JOIN SdReservations ON C.ContactID = SdReservations.ContactID WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Guest" +
                               ",(SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp" +
                               ",(SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE A.AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account" +
                               ",(SdTransactions.Tax1 * -1)" +
                               ",(SdTransactions.Amount * -1)" +
                               ",(SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName" +
                               ",(SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser" +
                               ",SdTransactions.ChangeReason" +
                               ",SdTransactions.Cancel_TransactionID" +
                               ",(SELECT R.SalesReconID FROM SdTransactions R WHERE R.TransactionID = SdTransactions.Cancel_TransactionID)" +
                               ",DateChanged" +
                               ",((SdTransactions.Amount - SdTransactions.Tax1) * -1) " +
                               "FROM SdTransactions" +
                               SdlDB.DBServer.GetReversalsSQL(mExport);

                    // These are the same filters as the summarised branch, but no title is written
                    // here. The title is chosen below from the type instead.
                    if (pReversalTypes == ReversalTypes.ChargesOnly)
                        vSql = vSql + " AND SdTransactions.ProductID IS NOT NULL";
                    else if (pReversalTypes == ReversalTypes.LevyOnly)
                        vSql = vSql + " AND SdTransactions.LevyID IS NOT NULL";
                    else if (pReversalTypes == ReversalTypes.ExpenseOnly)
                        vSql = vSql + " AND SdTransactions.ExpenseTypeID IS NOT NULL";


                    // Rows are ordered by item IDs, not by date, so reversals of the same product
                    // or levy appear together.
                    vSql = vSql + " ORDER BY" +
                           " SdTransactions.ProductID," +
                           "SdTransactions.LevyID," +
                           "SdTransactions.PaymentTypeID," +
                           "SdTransactions.ExpenseTypeID";

                    // @DateChanged does not appear in the text built here, so it can only be used
                    // by the GetReversalsSQL fragment. mReconDate must be set before this runs.
                    var
                        vParams = new List<DBParam>
                        {
                            new DBParam
                            {
                                Name = "@DateChanged",
                                DBType = DbType.DateTime,
                                Value = mReconDate
                            }
                        };

                    DataTable
                        vRevTrants = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSql, vParams));

                    mRow = mRow + 1;
                    mExcelView.setRowFontBold(mRow);

                    // Only ReversalTypes.All gets the long title. The post-increment moves mRow
                    // past the title before the header is written.
                    if (pReversalTypes == ReversalTypes.All)
                        mExcelView.setCellValue(mRow++, 1, "Corrections/Reversals for transactions recorded on previous day-end - (will be exported to accounting system)");
                    else
                        mExcelView.setCellValue(mRow++, 1, "Reversals");

                    // The column header for the detail rows is written at the current mRow. Each
                    // detail row then increments mRow before writing.
                    createHeader(false, true);

                    foreach (DataRow vRow in vRevTrants.Rows)
                    {
                        mRow = mRow + 1;

                        mCol = 1;
                        // Written cells run ID, created, effective, product name, comments,
                        // reservation, guest, group and account, which puts excl in column 10, tax
                        // in 11 and total in 12.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(vRow[0]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(vRow[1]).ToString());
                        mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
                        // The effective date is written as a dd/MM/yyyy string, and the cell
                        // format uses the same pattern.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(vRow[2]).ToString("dd/MM/yyyy"));

                        // SQLGetString gives "" for a null name, so each name column always
                        // takes one cell, which keeps the amount columns aligned under the header.
                        if (SdlDB.SQLGetString(vRow[3]) != null)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[3]).Trim());

                        if (SdlDB.SQLGetString(vRow[7]) != null)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[7]).Trim());

                        if (SdlDB.SQLGetString(vRow[8]) != null)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[8]).Trim());

                        if (SdlDB.SQLGetString(vRow[9]) != null)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[9]).Trim());

                        if (SdlDB.SQLGetString(vRow[10]) != null)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[10]).Trim());

                        if (SdlDB.SQLGetString(vRow[11]) != null)
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[11]).Trim());

                        // Excl comes from index 20, tax from 12 and total from 13, so the order
                        // differs from the query's order.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(vRow[20]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(vRow[12]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(vRow[13]));

                        // Creator, editor and change reason follow the amounts.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[14]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[15]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[16]).Trim());

                        // An ID of -1 is treated as no value and shown as an empty cell rather
                        // than "-1".
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(vRow[17]) != -1 ? SdlDB.SQLGetId(vRow[17]).ToString() : "");

                        // A row that points at a cancelled transaction is painted red as a whole.
                        if (SdlDB.SQLGetId(vRow[17]) > 0)
                            mExcelView.setRowFontColor(mRow, Color.Red);

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(vRow[18]) != -1 ? SdlDB.SQLGetId(vRow[18]).ToString() : "");
                        // A DateChanged equal to SqlDateTime.MinValue is treated as no value and
                        // left blank.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(vRow[19]) != SqlDateTime.MinValue ? SdlDB.SQLGetDateTime(vRow[19]).ToString() : "");

                        vExcl = vExcl + SdlDB.SQLGetDecimal(vRow[20]);
                        vTax = vTax + SdlDB.SQLGetDecimal(vRow[12]);
                        vT = vT + SdlDB.SQLGetDecimal(vRow[13]);
                    }

                    // The label goes in column 9, the account column, so the three totals fall in
                    // columns 10 to 12 under excl, tax and total.
                    mRow = mRow + 1;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 9, "Total Corrections/Reversals");
                    mExcelView.setCellValue(mRow, 10, vExcl);
                    mExcelView.setCellValue(mRow, 11, vTax);
                    mExcelView.setCellValue(mRow, 12, vT);

                    // vQty is still 0 here, so only the monetary totals change in this branch.
                    mTotalQty = mTotalQty + vQty;
                    mTotalExcl = mTotalExcl + vExcl;
                    mTotalTax = mTotalTax + vTax;
                    mTotal = mTotal + vT;
                }
            }
            catch (Exception e)
            {
                // Any failure while querying or writing is rethrown with this message and the
                // original as inner exception.
                throw new Exception("Could not get transactions", e);
            }
        }

        #endregion

        /// <summary>
        /// Every day-end action button is enabled only when exactly one day end is selected. Zero
        /// or several selections disable them all.
        /// </summary>
        private void DayEndsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            int vSelected = DayEndsListView.SelectedItems.Count;

            DepLedgerButton.Enabled = vSelected == 1;
            DebLedgerButton.Enabled = vSelected == 1;
            GuestLedgerButton.Enabled = vSelected == 1;
            PostingButton.Enabled = vSelected == 1;
            PastelButton.Enabled = vSelected == 1;
            ReportButton.Enabled = vSelected == 1;
            OpeningBalanceButton.Enabled = vSelected == 1;
            // The chained assignment gives both buttons the same enabled state.
            btnManagementSum.Enabled = ButtonTrialBalance.Enabled = vSelected == 1;
        }

        private void DayEndsListView_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicks are ignored while the database is not active.
            if (!SdlDB.Active)
                return;

            if (DayEndsListView.SelectedItems.Count == 1)
            {
                // The Tag must hold a boxed int, otherwise the cast throws.
                doDayEnd((int)DayEndsListView.SelectedItems[0].Tag);
            }
        }

        #region private void PastelButton_Click(object sender, EventArgs e)

        /// <summary>
        /// Exports the selected day end to Pastel. For Pastel without summary posting it first
        /// checks for blank and duplicate account numbers, then builds mExport and writes the
        /// export, reporting either the error or the export folder.
        /// </summary>
        private void PastelButton_Click(object sender, EventArgs e)
        {
            if (DayEndsListView.SelectedItems.Count == 1)
            {
                int vDayEndID = (int)DayEndsListView.SelectedItems[0].Tag;
                // Day ends with an ID of 0 or less are not exported.
                if (vDayEndID > 0)
                {
                    String
                        vMessageWarn = "",
                        vMessageError = "";

                    bool
                        vCancel = false,
                        vSend = false;

                    // Account codes are checked only for Pastel without summary
                    // posting. Other setups export without these checks.
                    if (mActiveVenue.AccountingSystem == (int)AccountingSystem.Pastel && !mActiveVenue.PostSummary)
                    {
                        // Checks for blank accounting code and duplicates
                        List<string>
                            vBlankAccounts = SdlDB.DBServer.GetInValidPastelAccounts(vDayEndID, true);

                        // Blank account numbers block the export entirely. The user sees at most
                        // 20 names, so for 25 blanks the list stops after the 20th with " . . . ".
                        if (vBlankAccounts != null && vBlankAccounts.Count > 0)
                        {
                            vMessageWarn = "Please fill in the Account No. for following accounts:\n";
                            for (int i = 0; i < vBlankAccounts.Count; i++)
                            {
                                vMessageWarn = vMessageWarn + "\n" + vBlankAccounts[i];
                                // The check runs after appending, so index 19 is the 20th name.
                                // The ellipsis is added even when exactly 20 names exist.
                                if (i == 19)
                                {
                                    vMessageWarn += " . . . ";
                                    break;
                                }
                            }
                            MessageBox.Show(vMessageWarn, SdlResources.getValue("strAccounts"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                            return;
                        }

                        List<string>
                            vDuplicateAccNumbers = SdlDB.DBServer.GetDuplicateAccNumbers();

                        // Duplicate numbers only warn, and the export goes on if the user answers
                        // Yes.
                        if (vDuplicateAccNumbers != null && vDuplicateAccNumbers.Count > 0)
                        {
                            vMessageWarn = "The following accounts have duplicate account numbers:\n";
                            for (int i = 0; i < vDuplicateAccNumbers.Count; i++)
                            {
                                vMessageWarn = vMessageWarn + "\n" + vDuplicateAccNumbers[i];
                                if (i == 19)
                                {
                                    vMessageWarn += " . . . ";
                                    break;
                                }
                            }
                            vMessageWarn += "\nWould you like to continue?";
                            if (MessageBox.Show(vMessageWarn, SdlResources.getValue("strAccounts"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                                return;
                        }
                    }

                    // mExport is a form field, so the export loaded here is also what getReversals
                    // later passes to GetReversalsSQL.
                    mExport = SdlDB.DBServer.LoadPastelExport(vDayEndID, getDayEndDate(vDayEndID), true);

                    // When some GL codes are empty the user is asked whether to continue, and
                    // vCancel holds true for a Yes answer. A No leaves vSend false, so nothing is
                    // exported and no message follows.
                    if (SdlDB.DBServer.EmptyGLCodesExist())
                    {
                        vCancel = MessageBox.Show(SdlResources.getValue("strErrGLCodeNotSetup") + "\n\n" + SdlResources.getValue("strErrTransExcl") + "\n\n" + SdlResources.getValue("strWishToCont"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                        if (vCancel)
                        {
                            SdlDB.DBServer.ExportPastel(mExport, false, false, ref vMessageError, vCancel);
                            vSend = true;
                        }
                    }
                    else
                    {
                        // With all GL codes set up, the export runs without asking.
                        SdlDB.DBServer.ExportPastel(mExport, false, false, ref vMessageError, true);
                        vSend = true;
                    }

                    if (vSend)
                    {
                        // vMessageError is filled by ExportPastel through ref. An empty value
                        // means success.
                        if (vMessageError != String.Empty)
                        {
                            // The error text is first tried as a resource key. If no resource text
                            // comes back, the raw text is shown instead.
                            string vMessage = SdlResources.getValue(vMessageError);

                            MessageBox.Show(string.IsNullOrEmpty(vMessage) ? vMessageError : vMessage, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            // On success the message names the Export subfolder of the venue's
                            // export path.
                            MessageBox.Show(string.Format(SdlResources.getValue("strExPastel"), mActiveVenue.ExportPath + @"\Export"),
                                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
        }

        #endregion

        #region private void SuhDayEndAnalysis_Load(object sender, EventArgs e)

        /// <summary>
        /// Checks access first, then regenerates the sales, expense and payment data before the
        /// day-end list is loaded from it, and finally records whether stock control may run.
        /// </summary>
        private void SuhDayEndAnalysis_Load(object sender, EventArgs e)
        {
            // Calling Close does not leave this handler, so the steps below still run after a
            // failed access check.
            if (!SdlCache.ActiveUserMayExecute((int)AccessFunctions.DayEndDialog, this))
                this.Close();

            try
            {
                RegenSalesExpensesPayments();

                loadDayEnds(mRecordsFromSearchValue);

                // stockControlActive is set last, after the list is loaded.
                stockControlActive = SdlDB.DBServer.MayExecuteApp((int)AccessFunctions.StockControl);
            }
            catch (Exception e1)
            {
                // Any failure while loading is rethrown with the inner exception kept.
                throw new Exception("Could not generate transactions", e1);
            }
        }

        #endregion

        #region private void GenTransButton_Click(object sender, EventArgs e)

        /// <summary>
        /// After confirmation, posts accommodation charges for every qualifying reservation up to
        /// today, then prints a report. The dialog defaults to No, so pressing Enter cancels.
        /// </summary>
        private void GenTransButton_Click(Object sender, EventArgs e)
        {
            if (MessageBox.Show(this,
                    "This action will generate all accommodation transactions for all reservations where the arrival date is equal or smaller than " +
                    DateTime.Today.ToLongDateString() + "\n\nContinue ?",
                    "Generate accommodation transactions for " + DateTime.Today.ToLongDateString(),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    this.Enabled = false;

                    // A reservation qualifies when it has more nights than charged product
                    // transactions. For example, arrival on the 1st and departure on the 4th is 3
                    // nights, so with 2 non-zero, uncancelled product charges it is selected, and
                    // with 3 it is not. Column 14 is the agent account of the group reservation,
                    // and column 15 is the reservation's own.
                    String
                        vSql = "SELECT" +

                               " ProductID,RateNameID,Adults,Child1,Child2,Child3,Conf_ReservationID,CustomRateID,DateArrival,DateDepart,IsConfRoom,ReservationID,Group_ReservationID,ChargeMaster,(SELECT G.Agent_AccountID FROM SdReservations G WHERE G.ReservationID=SdReservations.Group_ReservationID),Agent_AccountID,TempStorage" +

                               " FROM SdReservations" +

                               " WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +

                               " AND SdReservations.DateArrival<=@DateArrival" +

                               // Departed, no-show and cancelled reservations must not run occupancy charges
                               " AND SdReservations.ReservationStatusID<>" + ((int)ReservationStatus.DepartOrNoShow).ToString() +
                               " AND SdReservations.ReservationStatusID<>" + ((int)ReservationStatus.Cancelled).ToString() +

                               // Only run charges where accommodation has not yet been charged up to the current date
                               " AND (DATEDIFF(dd, SdReservations.DateArrival, SdReservations.DateDepart)" +
                               " > (SELECT COUNT(*) FROM SdTransactions INNER JOIN SdlProducts" +
                               " ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes" +
                               " ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdlProductTypes.ProductTypeType=" + ((int)ProductTypeTypes.Product).ToString() +
                               " AND SdTransactions.Amount<>0" +
                               " AND SdTransactions.Cancel_TransactionID IS NULL" +
                               " AND SdTransactions.TransferedFrom_ReservationID=SdReservations.ReservationID))";

                    // This holds the group reservation ID from column 12, not an account ID.
                    int
                        vAccountID;

                    List<ChargeInfo>
                        vInfo = new List<ChargeInfo>();

                    ChargeInfo
                        vCharge;

                    // One generator object is passed by ref to every ChargeReservation call below,
                    // so all charges in this run share it.
                    SdhTransactionGenerate
                        vTransGenerate = SdlDB.DBServer.LoadTransactionGenerate1(true);

                    var
                        vParams = new List<DBParam>
                        {
                            new DBParam
                            {
                                Name = "@DateArrival",
                                DBType = DbType.DateTime,
                                Value = DateTime.Today.Date
                            }
                        };


                    foreach (DataRow vRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSql, vParams)).Rows)
                    {
                        vCharge = new ChargeInfo();

                        vCharge.ProductID = SdlDB.SQLGetId(vRow[0]);
                        vCharge.RateNameID = SdlDB.SQLGetId(vRow[1]);
                        // These columns must not be NULL, because the Convert calls throw on
                        // DBNull and the error is then rethrown below.
                        vCharge.Adults = Convert.ToInt16(vRow[2]);
                        vCharge.Child1 = Convert.ToInt16(vRow[3]);
                        vCharge.Child2 = Convert.ToInt16(vRow[4]);
                        vCharge.Child3 = Convert.ToInt16(vRow[5]);
                        vCharge.ConfResID = SdlDB.SQLGetId(vRow[6]);
                        vCharge.CustomRateID = SdlDB.SQLGetId(vRow[7]);
                        vCharge.DateArrival = SdlDB.SQLGetDateTime(vRow[8]);
                        vCharge.DateDeparture = SdlDB.SQLGetDateTime(vRow[9]);
                        vCharge.IsConfRoom = Convert.ToBoolean(vRow[10]);
                        vCharge.Original_ReservationID = SdlDB.SQLGetId(vRow[11]);

                        vAccountID = SdlDB.SQLGetId(vRow[12]);

                        // Only a group member whose ChargeMaster flag is set is charged to the
                        // group reservation and the group's agent account. All others are charged
                        // to themselves and their own agent account.
                        if (vAccountID > 0 && Convert.ToBoolean(vRow[13]))
                        {
                            vCharge.ChargeTo_ReservationID = vAccountID;
                            vCharge.ChargeTo_AccountID = SdlDB.SQLGetId(vRow[14]);
                        }
                        else
                        {
                            vCharge.ChargeTo_ReservationID = vCharge.Original_ReservationID;
                            vCharge.ChargeTo_AccountID = SdlDB.SQLGetId(vRow[15]);
                        }

                        vCharge.DoSave = true;
                        vCharge.IsQuote = false;
                        vCharge.IsTempStorage = Convert.ToBoolean(vRow[16]);

                        // A missing rate name, 0 or less, falls back to the venue's default
                        // reservation rate.
                        if (vCharge.RateNameID <= 0)
                            vCharge.RateNameID = mActiveVenue.DefaultReservationRateNameID;

                        vInfo.Add(vCharge);
                    }

                    // The start time is taken after all rows are read and just before charging
                    // begins, then handed to printReport.
                    DateTime vTimeStart = DateTime.Now;

                    // Charges are posted one reservation at a time in query order, only after
                    // every row has been turned into a ChargeInfo.
                    foreach (ChargeInfo vChargeInfo in vInfo)
                    {
                        SdlDB.DBServer.ChargeReservation(ref vTransGenerate, vChargeInfo, SdlCache.ActiveUserID);
                    }

                    printReport(vTimeStart);

                    // The form is re-enabled and the cursor reset here, after the report has been
                    // printed.
                    this.Enabled = true;
                    this.Cursor = Cursors.Default;
                }
                catch (Exception e1)
                {
                    // A failure in the query, the conversion or any charge is rethrown with the
                    // original as inner exception.
                    throw new Exception("Could not generate transactions", e1);
                }
            }
        }

        #endregion

        #endregion
    }
}
