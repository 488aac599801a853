/*
 * Builds the revenue-versus-budget dialog and writes its report to a new workbook. Choosing a
 * day-end copies its close date into the date picker. Generating then fetches budgets from the
 * CalcBudgets procedure, and through getGlActuals the actual revenue over three windows ending at
 * that close date, each keyed by trimmed GL code. Those dictionaries are joined row by row over
 * getAllGLCodes, and the mRow and mCol fields carry the write position between steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SuhRevenueVSBudget
    {
        /// <summary>
        /// The form's controls. The constructor moves and hides them for the two layouts (by period,
        /// by day-end); the day-end group lies over the date picker's row.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ReportNameLabl = new Label();
            this.groupBoxDayEndRange = new GroupBox();
            this.label4 = new Label();
            this.comboBoxFromDayEnd = new ComboBox();
            this.label1 = new Label();
            this.StartDatelabl = new Label();
            this.StartDateTimePicker = new DateTimePicker();
            this.label2 = new Label();
            this.RevCentreComboBox = new ComboBox();
            this.delegateperpackagecheckbox = new CheckBox();
            this.GenerateButton = new Button();
            this.CloseButton = new Button();
            this.groupBoxDayEndRange.SuspendLayout();
            this.SuspendLayout();

            this.ReportNameLabl.AutoSize = true;
            this.ReportNameLabl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.ReportNameLabl.Location = new Point(27, 9);
            this.ReportNameLabl.Name = "ReportNameLabl";

            this.label4.Location = new Point(6, 25);
            this.label4.Size = new Size(60, 20);
            this.label4.Text = "Day End :";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            this.comboBoxFromDayEnd.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFromDayEnd.Location = new Point(72, 25);
            this.comboBoxFromDayEnd.Name = "comboBoxFromDayEnd";
            this.comboBoxFromDayEnd.Size = new Size(210, 21);
            this.comboBoxFromDayEnd.SelectedIndexChanged += new EventHandler(this.comboBoxFromDayEnd_SelectedIndexChanged);
            this.label1.Location = new Point(6, 46);
            this.label1.Size = new Size(280, 18);
            this.label1.Text = "Closed day-ends, newest first";
            this.groupBoxDayEndRange.Controls.Add(this.label4);
            this.groupBoxDayEndRange.Controls.Add(this.comboBoxFromDayEnd);
            this.groupBoxDayEndRange.Controls.Add(this.label1);
            this.groupBoxDayEndRange.Location = new Point(18, 48);
            this.groupBoxDayEndRange.Name = "groupBoxDayEndRange";
            this.groupBoxDayEndRange.Size = new Size(295, 68);
            this.groupBoxDayEndRange.Text = "Day End";

            this.StartDatelabl.Location = new Point(4, 57);
            this.StartDatelabl.Size = new Size(84, 20);
            this.StartDatelabl.Text = "Date :";
            this.StartDatelabl.TextAlign = ContentAlignment.MiddleLeft;
            this.StartDateTimePicker.Location = new Point(91, 54);
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.Size = new Size(156, 20);

            this.label2.Location = new Point(4, 86);
            this.label2.Size = new Size(84, 20);
            this.label2.Text = "Revenue Centre :";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            this.RevCentreComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.RevCentreComboBox.Location = new Point(91, 83);
            this.RevCentreComboBox.Name = "RevCentreComboBox";
            this.RevCentreComboBox.Size = new Size(156, 21);
            this.RevCentreComboBox.SelectedIndexChanged += new EventHandler(this.RevCentreComboBox_SelectedIndexChanged);

            this.delegateperpackagecheckbox.Location = new Point(18, 120);
            this.delegateperpackagecheckbox.Size = new Size(200, 20);
            this.delegateperpackagecheckbox.Text = "Delegate per package";
            this.delegateperpackagecheckbox.Visible = false;

            this.GenerateButton.Location = new Point(155, 143);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new Size(75, 23);
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new EventHandler(this.GenerateButton_Click);
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Location = new Point(236, 143);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(75, 23);
            this.CloseButton.Text = "Close";

            this.AcceptButton = this.GenerateButton;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(333, 180);
            this.Controls.Add(this.groupBoxDayEndRange);
            this.Controls.Add(this.ReportNameLabl);
            this.Controls.Add(this.StartDatelabl);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.RevCentreComboBox);
            this.Controls.Add(this.delegateperpackagecheckbox);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhRevenueVSBudget";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Revenue vs Budget";
            this.groupBoxDayEndRange.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The day-end chosen in the list is the one the report runs for: its close date goes into
        /// the (hidden) date picker, which getSelectedDayEnd and getPreviousDayEnd read.
        /// </summary>
        private void comboBoxFromDayEnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen, and mDayEnds may not be loaded yet. The
            // list is indexed by the combo's position, so both must hold the day-ends in the same
            // order.
            if (mDayEnds != null && comboBoxFromDayEnd.SelectedIndex >= 0 && comboBoxFromDayEnd.SelectedIndex < mDayEnds.Count)
            {
                StartDateTimePicker.Value = mDayEnds[comboBoxFromDayEnd.SelectedIndex].CloseDate;
            }
        }

        /// <summary>
        /// Writes the daily revenue against budget for one day-end: per GL code of the storable
        /// products, the actual revenue of the day (since the previous day-end), of the month to
        /// date and of the year to date, beside the month and month-to-date budgets that CalcBudgets
        /// gives for the day-end's date over all revenue centres. A total row ends the sheet.
        /// </summary>
        private void printRevenueVSBudget(int pReconID)
        {
            // With no active database the report does nothing; a non-positive ID means no day-end
            // was chosen.
            if (!SdlDB.Active) { return; }
            if (pReconID <= 0)
            {
                MessageBox.Show("Please select a day end.", "Revenue vs Budget", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The caller's cursor is restored on both exits: before rethrowing in the catch, and
            // after the workbook is shown.
            Cursor crsCur = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                DayEndDetails lSelected = getSelectedDayEnd();
                // Resetting the shared position fields and creating a new workbook starts each run
                // on an empty sheet at cell 1,1.
                mCol = mRow = 1;
                mExcelView = new ClosedXML(ReportNameLabl.Text);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, SdlCache.ActiveVenueName);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, ReportNameLabl.Text + "  -  Day End " + pReconID.ToString() + " (" + lSelected.CloseDate.ToString("dd/MM/yyyy HH:mm:ss") + ")");
                mExcelView.setCellValue(mRow++, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "This report produces an income analysis by GL code for the day-end as well as month-to-date and year-to-date and compares it to the budgeted income for the month.");
                mRow++;

                // Budgets by GL code, read by position as printRevenueCentreReport reads them:
                // 2 GL number, 6 month budget, 7 month-to-date budget.
                Dictionary<string, decimal[]> lBudgets = new Dictionary<string, decimal[]>();
                List<DBParam> lParams = new List<DBParam>();
                lParams.Add(new DBParam() { Name = "@RevID", DBType = DbType.Int32, Value = 0 });
                // Only the date part is passed, so a close at 14/03 23:10 asks for budgets to
                // 14/03 00:00.
                lParams.Add(new DBParam() { Name = "@ReportEnd", DBType = DbType.DateTime, Value = lSelected.CloseDate.Date });
                foreach (DataRow r in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSetStoredProcedure2("CalcBudgets", lParams)).Rows)
                {
                    string lGL = SdlDB.SQLGetString(r[2]).Trim();
                    // Rows that share a GL code are summed: slot 0 holds the month budget and slot
                    // 1 the month-to-date budget.
                    if (!lBudgets.ContainsKey(lGL)) { lBudgets[lGL] = new decimal[2]; }
                    lBudgets[lGL][0] += SdlDB.SQLGetDecimal(r[6]);
                    lBudgets[lGL][1] += SdlDB.SQLGetDecimal(r[7]);
                }

                // Each call runs its own query and differs only in the start of its window; all
                // three end at the selected day-end's close date.
                Dictionary<string, decimal> lDay = getGlActuals(TimeFrameEnum.Day);
                Dictionary<string, decimal> lMonth = getGlActuals(TimeFrameEnum.Month);
                Dictionary<string, decimal> lYear = getGlActuals(TimeFrameEnum.Year);

                mExcelView.setRowFontBold(mRow);
                string[] lHeadings = { "GL Code", "Description", "Day Actual", "Month to Date Actual", "Month Budget", "Month to Date Budget", "Month to Date Variance", "Year to Date Actual" };
                // Columns 1 to 8 get width 20. From column 3 on they hold amounts, so they also
                // get the 0.00 format and right alignment.
                for (mCol = 1; mCol <= lHeadings.Length; mCol++)
                {
                    mExcelView.setColWidth(mCol, 20);
                    if (mCol > 2)
                    {
                        mExcelView.setColFormat(mCol, "0.00");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    }
                    mExcelView.setCellValue(mRow, mCol, lHeadings[mCol - 1]);
                }
                mRow++;

                // Six totals, one for each entry of lValues, in the same order as columns 3 to 8.
                decimal[] lTotals = new decimal[6];
                foreach (GlCodes lCode in getAllGLCodes())
                {
                    // A null code becomes an empty key and is printed as Unspecified. Only codes
                    // returned by getAllGLCodes get a row, so budgets or actuals under any other
                    // code are left out of both the rows and the totals.
                    string lGL = (lCode.GlCode ?? "").Trim();
                    decimal[] lBudget = lBudgets.ContainsKey(lGL) ? lBudgets[lGL] : new decimal[2];
                    decimal[] lValues = {
                        lDay.ContainsKey(lGL) ? lDay[lGL] : 0,
                        lMonth.ContainsKey(lGL) ? lMonth[lGL] : 0,
                        lBudget[0],
                        lBudget[1],
                        0,
                        lYear.ContainsKey(lGL) ? lYear[lGL] : 0 };
                    // Variance is the month-to-date budget minus the month-to-date actual: a
                    // budget of 1000 against 800 taken gives 200.
                    lValues[4] = lValues[3] - lValues[1];
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol++, lGL == "" ? "Unspecified" : lGL);
                    mExcelView.setCellValue(mRow, mCol++, lCode.GLAccountDescription);
                    for (int i = 0; i < lValues.Length; i++)
                    {
                        mExcelView.setCellValue(mRow, mCol++, lValues[i]);
                        lTotals[i] += lValues[i];
                    }
                    mRow++;
                }

                // After a blank row the label goes in column 2, so the six totals line up under
                // columns 3 to 8.
                mRow++;
                mCol = 2;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Total");
                foreach (decimal lTotal in lTotals)
                {
                    mExcelView.setCellValue(mRow, mCol++, lTotal);
                }
            }
            catch (Exception Ex)
            {
                // The wrapped exception carries the original as its inner exception, and no
                // workbook is shown.
                this.Cursor = crsCur;
                throw new Exception("Could not run report", Ex);
            }

            mExcelView.showExcel();
            this.Cursor = crsCur;
        }

        /// <summary>
        /// The revenue by GL code of the storable products over the time frame's window (the same
        /// window and products as getGlCodes).
        /// </summary>
        private Dictionary<string, decimal> getGlActuals(TimeFrameEnum pTimeFrame)
        {
            DayEndDetails mSelectedDayEnd = getSelectedDayEnd();
            DayEndDetails mPreviousDayEnd = getPreviousDayEnd(pTimeFrame);
            // When the selected day-end's ID is 1 or less, the window start is replaced by one day
            // before its close date, for every time frame. For example, a close at 01/03 18:00
            // starts the window at 28/02 18:00.
            if (mSelectedDayEnd.ReconID <= 1)
            {
                mPreviousDayEnd.CloseDate = mSelectedDayEnd.CloseDate.AddDays(-1);
            }

            // Sums transaction amounts per GL account for products whose product type has the
            // Inventory ProductTypeType. It matches GL rows only for the active venue and filters
            // on DateEffective between the two close dates, with both ends inclusive.
            string SQL = "SELECT G.GLAccount, SUM(T.Amount) FROM SdTransactions AS T "
                + " LEFT JOIN SdlGLCodes AS G ON G.ProductID=T.ProductID "
                + " WHERE T.ProductID IS NOT NULL "
                + " AND T.ProductID IN (SELECT ProductID FROM SDlProducts (NOLOCK) WHERE ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WHERE PT.ProductTypeType=@ProductTypeType)) "
                + " AND DateEffective >= @PreviousDayEndDate "
                + " AND DateEffective <= @SelectedDayEndDate "
                + " AND G.VenueID=@VenueID AND G.GLAccount IS NOT NULL "
                + " GROUP BY G.GLAccount";
            List<DBParam> mParams = new List<DBParam>();
            mParams.Add(new DBParam() { Name = "@ProductTypeType", DBType = DbType.Int32, Value = (int)ProductTypeTypes.Inventory });
            mParams.Add(new DBParam() { Name = "@PreviousDayEndDate", DBType = DbType.DateTime, Value = mPreviousDayEnd.CloseDate });
            mParams.Add(new DBParam() { Name = "@SelectedDayEndDate", DBType = DbType.DateTime, Value = mSelectedDayEnd.CloseDate });
            mParams.Add(new DBParam() { Name = "@VenueID", DBType = DbType.Int32, Value = SdlCache.ActiveVenueID });

            Dictionary<string, decimal> lActuals = new Dictionary<string, decimal>();
            foreach (DataRow DR in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(SQL, mParams)).Rows)
            {
                string lGL = SdlDB.SQLGetString(DR[0]).Trim();
                // Adding to an existing entry matters because trimming can merge accounts that
                // differ only in surrounding spaces into one key.
                lActuals[lGL] = (lActuals.ContainsKey(lGL) ? lActuals[lGL] : 0) + SdlDB.SQLGetDecimal(DR[1]);
            }
            return lActuals;
        }
    }
}
