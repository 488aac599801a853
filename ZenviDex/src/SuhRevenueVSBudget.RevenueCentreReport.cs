/*
 * Builds an Excel income report for one revenue centre and one picked date, comparing each
 * centre's actuals with budget figures and adding subtotals and a grand total. It also holds
 * helpers that find the day-end records bracketing the picked date and query the GL accounts used
 * by inventory transactions in day, month or year windows. The picked date comes from
 * StartDateTimePicker and the day ends from the form's mDayEnds list. The report writer moves the
 * shared mRow and mCol fields through the mExcelView sheet. The generate button sends control
 * either here or to the revenue-versus-budget report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DorraVan;
using JalvaVel;
using static BelraBex.Structs;
using SharedUtils;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    public partial class SuhRevenueVSBudget : FormTemplate
    {
        /// <summary>
        /// Returns the day end whose close falls on the picked calendar date, comparing dates only,
        /// so any time of day on that date matches. An empty or null mDayEnds list yields a fresh
        /// DayEndDetails instead of a lookup.
        /// </summary>
        private DayEndDetails getSelectedDayEnd()
        {
            if (SdlCache.ListIsNullOrEmpty(mDayEnds))
            {
                return new DayEndDetails();
            }
            // Enumerable.First throws InvalidOperationException when no loaded day end closed on
            // the picked date.
            return mDayEnds.First(A => A.CloseDate.Date == StartDateTimePicker.Value.Date);
        }

        /// <summary>
        /// Finds the day end that opens the reporting window ending at the selected day end. The
        /// candidates are scanned from the highest ReconID down, and the first one that closed
        /// earlier and lies in the requested scope is taken.
        /// </summary>
        private DayEndDetails getPreviousDayEnd(TimeFrameEnum pTimeFrame)
        {
            if (SdlCache.ListIsNullOrEmpty(mDayEnds))
            {
                return new DayEndDetails();
            }

            DayEndDetails mPreviousDayEnd = new DayEndDetails();
            DayEndDetails SelectedDayEnd = mDayEnds.First(A => A.CloseDate.Date == StartDateTimePicker.Value.Date);
            
            switch (pTimeFrame)
            {
                case TimeFrameEnum.Day:
                    // For example, with ReconIDs 10, 11 and 12 closing on 31 Jan, 1 Feb and 2 Feb,
                    // and 12 selected, the Day case returns 11, the most recent earlier close.
                    mPreviousDayEnd = mDayEnds.OrderByDescending(D => D.ReconID).FirstOrDefault(A => A.CloseDate < SelectedDayEnd.CloseDate);
                    break;
                case TimeFrameEnum.Month:
                    // Only the month number is compared, so a candidate from the same month of
                    // another year also passes if it closed earlier.
                    mPreviousDayEnd = mDayEnds.OrderByDescending(D => D.ReconID).FirstOrDefault(A => A.CloseDate.Month == SelectedDayEnd.CloseDate.Month && A.CloseDate < SelectedDayEnd.CloseDate);
                    break;
                case TimeFrameEnum.Year:
                    mPreviousDayEnd = mDayEnds.OrderByDescending(D => D.ReconID).FirstOrDefault(A => A.CloseDate.Year == SelectedDayEnd.CloseDate.Year && A.CloseDate < SelectedDayEnd.CloseDate);
                    break;
            }

            // When the scoped search yields a ReconID of zero or less, the earliest earlier day
            // end by ReconID is used instead. In the example above, selecting 11 with the Month
            // scope finds nothing earlier in February and falls back to 10.
            if (mPreviousDayEnd.ReconID <= 0)
            {
                mPreviousDayEnd = mDayEnds.OrderBy(D => D.ReconID).FirstOrDefault(A => A.CloseDate < SelectedDayEnd.CloseDate);
            }

            return mPreviousDayEnd;
        }

        /// <summary>
        /// Merges the GL accounts for the day, month and year windows into one list with each
        /// GlCode once. Day codes come first, then any new month codes, then any new year codes,
        /// each list in its query order.
        /// </summary>
        private List<GlCodes> getAllGLCodes()
        {
            List<GlCodes> mAllGlCodes = new List<GlCodes>();

            try
            {
                // getGlCodes groups by both account and description, so one code can appear twice
                // with different descriptions. Keeping the first of each GlCode group leaves one
                // entry per code.
                mAllGlCodes = getGlCodes(TimeFrameEnum.Day)
                .GroupBy(x => x.GlCode).Select(x => x.First()).ToList();

                List<GlCodes> mMonthCodes = getGlCodes(TimeFrameEnum.Month);
                if (mMonthCodes.Count > 0)
                {
                    foreach (GlCodes M in mMonthCodes)
                    {
                        // FindIndex returns -1 when the code is absent. For example, day {4000,
                        // 4100} merged with month {4100, 4200} gives {4000, 4100, 4200}.
                        if (mAllGlCodes.FindIndex(G => G.GlCode == M.GlCode) <= -1)
                        {
                            mAllGlCodes.Add(M);
                        }
                    }
                }

                List<GlCodes> mYearCodes = getGlCodes(TimeFrameEnum.Year);
                if (mYearCodes.Count > 0)
                {
                    foreach (GlCodes Y in mYearCodes)
                    {
                        if (mAllGlCodes.FindIndex(G => G.GlCode == Y.GlCode) <= -1)
                        {
                            mAllGlCodes.Add(Y);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any failure in the three queries or the merge reaches the caller wrapped with
                // this message, and the original is kept as the inner exception.
                throw new Exception("All GlCodes Error", Ex);
            }

            return mAllGlCodes;
        }

        /// <summary>
        /// Lists the distinct GL account and description pairs for inventory-type products
        /// transacted between the previous day end's close and the selected day end's close, for
        /// the active venue. The window start depends on the time frame passed to
        /// getPreviousDayEnd.
        /// </summary>
        private List<GlCodes> getGlCodes(TimeFrameEnum pTimeFrame)
        {
            string SQL = "", ExtraSQL = "";

            DayEndDetails mSelectedDayEnd = getSelectedDayEnd();
            DayEndDetails mPreviousDayEnd = getPreviousDayEnd(pTimeFrame);

            // When the selected day end has a ReconID of 1 or less, the window start becomes
            // exactly one day before the selected close, whatever getPreviousDayEnd returned.
            if (mSelectedDayEnd.ReconID <= 1)
            {
                mPreviousDayEnd.CloseDate = mSelectedDayEnd.CloseDate.AddDays(-1);
            }

            GlCodes mGlCode = new GlCodes();
            List<GlCodes> mGLCodes = new List<GlCodes>();

            try
            {
                // This subquery is appended after the venue filter, so it narrows the outer WHERE
                // clause to products that also appear in SdlGLCodes with a non-null GL account.
                ExtraSQL = " AND T.ProductID IN  (SELECT G.ProductID FROM SdlGLCodes WITH (NOLOCK) WHERE G.GLAccount IS NOT NULL ) ";

                // The dates and venue are bound as parameters. Only the inventory product-type
                // number is joined into the text, taken from the enum as an integer. GROUP BY
                // collapses repeated transactions into one row per account and description, sorted
                // by account.
                SQL = "SELECT G.GLAccount, G.GLAccountDescription FROM SdTransactions AS T "
                    + " LEFT JOIN SdlGLCodes AS G ON G.ProductID=T.ProductID "
                    + " WHERE T.ProductID IS NOT NULL "
                    + " AND T.ProductID IN (SELECT ProductID FROM SDlProducts (NOLOCK) WHERE ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WHERE PT.ProductTypeType=" + ((int)ProductTypeTypes.Inventory).ToString() + ")) "
                    + " AND DateEffective >= @PreviousDayEndDate "
                    + " AND DateEffective <= @SelectedDayEndDate "
                    + " AND G.VenueID=@VenueID" + ExtraSQL
                    + " GROUP BY G.GLAccount, G.GLAccountDescription "
                    + " ORDER BY G.GLAccount ASC";

                List<DBParam> mParams = new List<DBParam>();

                DBParam Dbp = new DBParam();

                Dbp.Name = "@SelectedDayEndDate";
                Dbp.DBType = System.Data.DbType.DateTime;
                Dbp.Value = mSelectedDayEnd.CloseDate;
                mParams.Add(Dbp);

                Dbp = new DBParam();
                Dbp.Name = "@PreviousDayEndDate";
                Dbp.DBType = System.Data.DbType.DateTime;
                Dbp.Value = mPreviousDayEnd.CloseDate;
                mParams.Add(Dbp);

                Dbp = new DBParam();
                Dbp.Name = "@VenueID";
                Dbp.DBType = System.Data.DbType.Int32;
                Dbp.Value = SdlCache.ActiveVenueID;
                mParams.Add(Dbp);

                // Only the first two result columns are read, as the account code and its
                // description, in query order.
                DataSet mDS2 = SdlDB.DBServer.GetDataSet2(SQL, mParams);

                foreach (DataRow DR in SdlDB.GetDataSetTable(mDS2).Rows)
                {
                    mGlCode = new GlCodes();

                    mGlCode.GlCode = SdlDB.SQLGetString(DR[0]);
                    mGlCode.GLAccountDescription = SdlDB.SQLGetString(DR[1]);

                    mGLCodes.Add(mGlCode);
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("GlCodes Error", Ex);
            }

            return mGLCodes;
        }

        /// <summary>
        /// Writes the revenue-centre report into a new ClosedXML sheet and shows it. The sheet has
        /// a title block, a seven-column header and one detail row per stored-procedure row with a
        /// non-zero month value or budget. A subtotal block follows each change of revenue-centre
        /// name, and a grand total closes the sheet.
        /// </summary>
        private void printRevenueCentreReport()
        {
            // With no active database connection nothing is built and the cursor is left
            // unchanged.
            if (!SdlDB.Active) { return; }

            Cursor crsCur = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            // mRow and mCol are form fields used as a 1-based write cursor. They are reset here so
            // the title always starts in cell (1,1).
            mCol = mRow = 1;
            string mCurHdr = "";

            mExcelView = new ClosedXML(ReportNameLabl.Text);
            mStart = StartDateTimePicker.Value.Date;

            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow++;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, (ReportNameLabl.Text + "  -  " + mStart.Date.ToString("dd/MM/yyyy")));
            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
            mRow++;
            mRow++;
            // The post-increment writes each description line on the current row, then moves to
            // the next one.
            mExcelView.setCellValue(mRow++, mCol, "This report produces an income analysis by revenue centre for a specific day as well as month-to date and year-to-date and compares it to the budgeted income for the month and year.");
            mExcelView.setCellValue(mRow++, mCol, "The budget figures are taken from the budget data captured.");

            mRow++;
            mCol = 1;
            // The header row names columns 1 to 7. Columns 5 to 7 get right alignment and a 0.00
            // number format for the whole column.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, "Revenue Centre Name");
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "GL Code");
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Description");
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "TerminalID");

            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setCellValue(mRow, mCol++, "Day");
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setCellValue(mRow, mCol++, "Month Budget");
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setCellValue(mRow, mCol++, "Month to Date Actual");
            
            mRow++;
            mCol = 1;

            // The selected combo item's ID is sent as @RevID, so the report covers only that
            // entry.
            SdlPosTerminals.POSItem mSelectedRevCentre = (SdlPosTerminals.POSItem)RevCentreComboBox.SelectedItem;
            try
            {
                List<DBParam> mParams = new List<DBParam>();

                DBParam Dbp = new DBParam();

                Dbp.Name = "@RevID";
                Dbp.DBType = System.Data.DbType.Int32;
                Dbp.Value = mSelectedRevCentre.ID;
                mParams.Add(Dbp);

                Dbp = new DBParam();
                Dbp.Name = "@ReportEnd";
                Dbp.DBType = System.Data.DbType.DateTime;
                Dbp.Value = mStart.Date;
                mParams.Add(Dbp);

                // CalcBudgets receives the revenue-centre ID and the picked date as @ReportEnd.
                // Its first table is read by column position below.
                DataSet mDS = SdlDB.DBServer.GetDataSetStoredProcedure2("CalcBudgets", mParams);
                DataTable dt = SdlDB.GetDataSetTable(mDS);

                // The mTot values hold the running totals of the current revenue-centre group, and
                // the mGTot values collect the finished groups for the grand total.
                decimal mTotValM = 0, mTotBudgM = 0, mTotBudgMTD = 0, mTotValMTD = 0, mTotBudgY = 0, mTotValY = 0;
                decimal mGTotValM = 0, mGTotBudgM = 0, mGTotBudgMTD = 0, mGTotValMTD = 0, mGTotBudgY = 0, mGTotValY = 0;
                string mPrevName = "";
                // These indices are sheet columns. Idx1 is the name column, Idx3 and Idx3x are
                // column 4 for the Total labels, and Idx4 is column 5 (Day). Idx5 is column 6,
                // which holds the lower labels, and the Idx6 to Idx8 values all land in column 7.
                int Idx1 = 1;
                int Idx3 = 4;
                int Idx4 = 5;
                int Idx5 = 6;
                int Idx6 = 7;
                int Idx7 = 7;
                int Idx8 = 7;

                int Idx3x = 4;
                int Idx4x = 5;
                int Idx5x = 6;
                int Idx6x = 7;
                int Idx7x = 7;
                int Idx8x = 7;
                int Idx9x = 7;

                // MoreThanOneResult stays false until the first row has been seen, so no subtotal
                // is written ahead of the first group. GroupStart1 marks the first sheet row of
                // the current outline group.
                bool MoreThanOneResult = false;

                int GroupStart1 = mRow;

                int GroupCounter = 0;
                foreach (DataRow r in dt.Rows)
                {
                    mCol = 1;
                    // A blank name becomes "< None >", so every name differs from the initial
                    // empty mPrevName and the first row always opens a group.
                    string thisRevName = SdlDB.SQLGetString(r[0]) == "" ? "< None >" : SdlDB.SQLGetString(r[0]).Trim();
                    if (thisRevName != mPrevName)
                    {
                        GroupCounter++;
                        // This block runs before mCurHdr is updated from the new row, so the
                        // subtotal is labelled with the name of the group that has just ended.
                        if (MoreThanOneResult)
                        {
                            mExcelView.group(GroupStart1, (mRow - 1));
                            GroupStart1 = mRow;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellAlignment(mRow, Idx1, HorizontalAlignment.Left);
                            mExcelView.setCellValue(mRow, Idx1, mCurHdr);
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellAlignment(mRow, Idx3, HorizontalAlignment.Left);
                            mExcelView.setCellValue(mRow, Idx3, "Total");

                            mExcelView.setCellFormat(mRow, Idx4, "0.00");
                            mExcelView.setCellAlignment(mRow, Idx4, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, Idx4, mTotValM);
                            mExcelView.setCellFormat(mRow, Idx5, "0.00");
                            mExcelView.setCellAlignment(mRow, Idx5, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, Idx5, mTotBudgM);
                            mExcelView.setCellFormat(mRow, Idx7, "0.00");
                            mExcelView.setCellAlignment(mRow, Idx7, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, Idx7, mTotValMTD);
                            // If the total row is R, the Month to Date Budget is written on R+2,
                            // the Year Budget on R+3 and the Year Variance on R+4. The next
                            // group's details start on R+7.
                            mRow++; mCol = 1; 
                            mRow++; 
                            mExcelView.setCellValue(mRow, Idx5, "Month to Date Budget"); 
                            mExcelView.setCellFormat(mRow, Idx6, "0.00");
                            mExcelView.setCellAlignment(mRow, Idx6, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, Idx6, mTotBudgMTD);
                            mExcelView.setRowFontBold(mRow); 
                            mCol = 1;
                            mRow++; 
                            mExcelView.setCellValue(mRow, Idx5, "Year Budget"); 
                            mExcelView.setCellFormat(mRow, Idx8, "0.00");
                            mExcelView.setCellAlignment(mRow, Idx8, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, Idx8, mTotBudgY);
                            mExcelView.setRowFontBold(mRow);
                            mCol = 1;
                            mRow++; 
                            mExcelView.setCellValue(mRow, Idx5, "Year Variance");
                            mExcelView.setCellFormat(mRow, Idx7x, "0.00");
                            mExcelView.setCellAlignment(mRow, Idx7x, HorizontalAlignment.Right);
                            // mTotBudgY holds the sum of column 9 of the kept rows. For example,
                            // with 1200.00 there and 300.00 month-to-date actual, the variance
                            // shown is 900.00.
                            mExcelView.setCellValue(mRow, Idx7x, (mTotBudgY - mTotValMTD));
                            mExcelView.setRowFontBold(mRow); 
                            mRow++; 
                            mRow++;

                            // The finished group rolls into the grand totals, and the group totals
                            // are zeroed so the next centre starts from nothing.
                            mGTotValM += mTotValM;
                            mGTotBudgM += mTotBudgM;
                            mGTotBudgMTD += mTotBudgMTD;
                            mGTotValMTD += mTotValMTD;
                            mGTotBudgY += mTotBudgY;
                            mGTotValY += mTotValY;

                            mTotValM = 0; mTotBudgM = 0; mTotBudgMTD = 0; mTotValMTD = 0; mTotBudgY = 0; mTotValY = 0;

                            mRow++;
                            // GroupCounter already counts the new group, so from the second name
                            // change onward the first branch sets the outline range.
                            if (GroupCounter > 1)
                            {
                                mExcelView.group((GroupStart1 + 2), (mRow - 6));
                                GroupStart1 = mRow;
                            }
                            else
                            {
                                mExcelView.group(GroupStart1, (mRow - 1));
                                GroupStart1 = mRow;
                            }
                        }
                        else
                        {
                            MoreThanOneResult = true;
                        }

                        mPrevName = thisRevName;
                    }

                    // Result columns are read by position: 0 is the centre name, 1 to 3 are the
                    // label, GL number and description, and 5 to 9 are the amounts. Column 4 is
                    // not read.
                    mCurHdr = SdlDB.SQLGetString(r[0]);
                    string RevCentre = SdlDB.SQLGetString(r[1]);
                    string GLNumber = SdlDB.SQLGetString(r[2]);
                    string GLDesc = SdlDB.SQLGetString(r[3]);
                    decimal ValueM = SdlDB.SQLGetDecimal(r[5]);
                    decimal BudgM = SdlDB.SQLGetDecimal(r[6]);
                    decimal BudgMTD = SdlDB.SQLGetDecimal(r[7]);
                    decimal ValueMTD = SdlDB.SQLGetDecimal(r[8]);
                    decimal ValueY = SdlDB.SQLGetDecimal(r[9]);
                    // VarY is column 9 minus the month-to-date actual. It is summed into mTotValY
                    // and then only carried into mGTotValY.
                    decimal VarY = ValueY - ValueMTD;

                    // Rows whose month value and month budget sum to zero are left out of both the
                    // sheet and every total. For example, 50.00 with -50.00 is skipped, as is 0
                    // with 0.
                    if (ValueM + BudgM != 0)
                    {
                        mExcelView.setCellValue(mRow, mCol++, thisRevName);
                        mExcelView.setCellValue(mRow, mCol++, RevCentre == "" ? "Unspecified" : RevCentre.Trim());
                        mExcelView.setCellValue(mRow, mCol++, GLNumber == "" ? "Unspecified" : GLNumber.Trim());
                        mExcelView.setCellValue(mRow, mCol++, GLDesc);
                        mExcelView.setCellValue(mRow, mCol++, ValueM.ToString("0.00"));
                        mExcelView.setCellValue(mRow, mCol++, BudgM.ToString("0.00"));
                        mExcelView.setCellValue(mRow, mCol++, ValueMTD.ToString("0.00"));
                        mTotValM += ValueM;
                        mTotBudgM += BudgM;
                        mTotBudgMTD += BudgMTD;
                        mTotValMTD += ValueMTD;
                        mTotBudgY += ValueY;
                        mTotValY += VarY;

                        ValueM = 0;
                        BudgM = 0;
                        ValueMTD = 0;
                        VarY = 0;
                        
                        mRow++;
                    }
                }

                // After the loop the last group still needs its outline and subtotal block. An
                // empty result skips this, so that sheet has no totals.
                if (dt.Rows.Count > 0)
                {
                    mExcelView.group(GroupStart1, mRow - 1);
                    GroupStart1 = mRow;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, Idx1, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, Idx1, mCurHdr);
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, Idx3, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, Idx3, "Total");

                    mExcelView.setCellFormat(mRow, Idx4, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx4, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx4, mTotValM);
                    mExcelView.setCellFormat(mRow, Idx5, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx4, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx5, mTotBudgM);
                    mExcelView.setCellFormat(mRow, Idx7, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx4, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx7, mTotValMTD);
                    mRow++; mCol = 1;

                    mRow++;
                    mExcelView.setCellValue(mRow, Idx5, "Month to Date Budget");
                    mExcelView.setCellFormat(mRow, Idx6, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx4, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx6, mTotBudgMTD);
                    mExcelView.setRowFontBold(mRow);
                    mCol = 1;
                    mRow++;
                    mExcelView.setCellValue(mRow, Idx5, "Year Budget");
                    mExcelView.setCellFormat(mRow, Idx8, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx4, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx8, mTotBudgY);
                    mExcelView.setRowFontBold(mRow);
                    mCol = 1;
                    mRow++;
                    mExcelView.setCellValue(mRow, Idx5, "Year Variance");
                    mExcelView.setCellFormat(mRow, Idx7x, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx7x, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx7x, (mTotBudgY - mTotValMTD));
                    mExcelView.setRowFontBold(mRow);
                    mRow++;
                    mGTotValM += mTotValM;
                    mGTotBudgM += mTotBudgM;
                    mGTotBudgMTD += mTotBudgMTD;
                    mGTotValMTD += mTotValMTD;
                    mGTotBudgY += mTotBudgY;
                    mGTotValY += mTotValY;

                    mTotValM = 0;
                    mTotBudgM = 0;
                    mTotBudgMTD = 0;
                    mTotValMTD = 0;
                    mTotBudgY = 0;
                    mTotValY = 0;

                    // The grand total row sits two rows below the last subtotal's variance row. It
                    // uses the same column layout, with Idx4x as column 5, Idx5x as column 6 and
                    // Idx7 as column 7.
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, Idx3x, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, Idx3x, "Grand Total");
                    mExcelView.setCellFormat(mRow, Idx4x, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx4x, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx4x, mGTotValM);
                    mExcelView.setCellFormat(mRow, Idx5x, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx5x, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx5x, mGTotBudgM);
                    mExcelView.setCellFormat(mRow, Idx7, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx7, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx7, mGTotValMTD);
                    mRow++;
                    mCol = 1;

                    mRow++;
                    mExcelView.setCellValue(mRow, Idx5, "Month to Date Budget");
                    mExcelView.setCellFormat(mRow, Idx6x, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx4, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx6x, mGTotBudgMTD);
                    mExcelView.setRowFontBold(mRow);
                    mCol = 1;
                    mRow++;
                    mExcelView.setCellValue(mRow, Idx5, "Year Budget");
                    mExcelView.setCellFormat(mRow, Idx8x, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx4, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, Idx8x, mGTotBudgY);
                    mExcelView.setRowFontBold(mRow);
                    mCol = 1;
                    mRow++;
                    mExcelView.setCellValue(mRow, Idx5, "Year Variance");
                    mExcelView.setCellFormat(mRow, Idx7x, "0.00");
                    mExcelView.setCellAlignment(mRow, Idx9x, HorizontalAlignment.Right);
                    // The grand variance is the summed column-9 totals minus the summed
                    // month-to-date actuals of all kept rows.
                    mExcelView.setCellValue(mRow, Idx9x, (mGTotBudgY - mGTotValMTD));
                    mExcelView.setRowFontBold(mRow);
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not run report", Ex);
            }

            // The outline groups are collapsed before the sheet is shown, and the cursor saved at
            // the start is then put back.
            mExcelView.collapseRows();
            mExcelView.showExcel();
            this.Cursor = crsCur;
        }

        /// <summary>
        /// A visible start-date picker selects this revenue-centre report. Otherwise the
        /// revenue-versus-budget report runs for the ReconID of the day end closing on the picked
        /// date.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            if (StartDateTimePicker.Visible)
            {
                printRevenueCentreReport();
            }
            else
            {
                printRevenueVSBudget(getSelectedDayEnd().ReconID);
            }
        }

        private void RevCentreComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Releases the designer's component container when disposing explicitly, then lets the
        /// base form finish its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
