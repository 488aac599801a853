/*
 * Builds an income-comparison sheet through mExcelView, with a statistics block in rows 8 to 27
 * and the charge, levy, expense, refund and payment sections below it from row 29 or 30. In the
 * two monthly report variants it loops once per month of the picked range, moving the shared
 * mSelectedStartMonth and mSelectedEndMonth fields forward and writing one value column per month
 * from column 2, followed by a Total column. Labels, currency formats and the Total-column SUM
 * formulas for the income sections are written on the last pass. In every other report it writes
 * three value columns headed Period, Last Month and Last Year, taken from the three out values of
 * each getIncomeComparison call, and links the derived rows with cell formulas. The ratio rows in
 * both layouts reference statistics rows 10, 11 and 15 by fixed number, so those rows must keep
 * their positions.
 */
using System;

using System.Windows.Forms;

using JalvaVel;
using DorraVan;
using LanteLio;

using SharedUtils;


namespace ZenviDex
{
    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Builds the whole report for the current mReportName by moving the shared mRow and mCol
        /// cursors over the sheet. pIsByProduct is only passed through to the helper calls that
        /// fill the charge sections, and nothing else here reads it.
        /// </summary>
        private void IncomeComparison(bool pIsByProduct)
        {
            // Column numbers handed to setFormats. They are the same three value columns, 2 to 4,
            // that the non-monthly layout fills and the final column deletion trims.
            int[] lStatFromFormats = new int[] {2, 3, 4};

            int lCol;
            // Sheet rows of the three income total rows. The Total income formula and the ratio
            // cells reference them, and each stays 0 until its total row has been written.
            int lRowRoomIncome = 0;
            int lRowConfIncome = 0;
            int lRowExtraIncome = 0;

            int lRowExpense = 0;
            // Row of the Total income line. The ratio rows for all income divide the cell in this
            // row by a statistics row.
            int lRowIncome = 0;
            // In the monthly branch these hold the current month's amounts that feed the Total
            // income and GP cells. The non-monthly branch reuses the first three as the period,
            // last-month and last-year outputs of each helper call.
            decimal lRoomIncome = 0;
            decimal lConfIncome = 0;
            decimal lExtraIncome = 0;
            decimal lIncome = 0;
            decimal lExpense = 0;
            decimal lLastMonthRevPARIncome = 0;
            int lNrDays;
            int lColMonthlyColumn;

            // Inclusive day count of the report range. For a start on the first day of a 31-day
            // month and an end on its last day, both at midnight, TotalDays is 30 and the count is
            // 31. The cast drops any fractional day.
            lNrDays = (int)(mEndDate - mStartDate).TotalDays + 1;
            // An end date before the start date, or a range that truncates to a non-positive
            // count, falls back to one day. This keeps the room and bed products below from
            // becoming zero or negative.
            if (lNrDays <= 0)
            {
                lNrDays = 1;
            }

            // Column 1 holds the row labels, so it gets the text format and left alignment. The
            // value columns are right aligned.
            mExcelView.setColFormat(1, "@");
            mExcelView.setColAlignment(1, HorizontalAlignment.Left);

            mExcelView.setColAlignment(2, HorizontalAlignment.Right);
            mExcelView.setColAlignment(3, HorizontalAlignment.Right);
            mExcelView.setColAlignment(4, HorizontalAlignment.Right);

            // The label column is wide enough for the longest captions. Each value column gets 20,
            // and the monthly loop gives the same width to every month column it adds.
            mExcelView.setColWidth(1, 65);
            mExcelView.setColWidth(2, 20);
            mExcelView.setColWidth(3, 20);
            mExcelView.setColWidth(4, 20);

            // The income sections start at row 29, below the statistics block in rows 8 to 27.
            // That block is written afterwards by moving mRow back to 8, and the monthly branch
            // resets the start to 30 inside its loop.
            mRow = 29;

            setFormats(lStatFromFormats);

            // The monthly layout applies only to these two report names. Every other report name
            // takes the three-column Period, Last Month and Last Year layout further down.
            if(mReportName == ReportName.IncomeComparisonByProdMonthly ||
               mReportName == ReportName.IncomeComparisonByProdTypeMonthly)
            {
                int i;
                int lMonthCounter;
                int lMaxMonth;
                decimal lTempVal;
                int lRowPlusToTotal;

                lMonthCounter = 0;

                // Both pickers are snapped to the first day of their month. The month loop and the
                // column count therefore work in whole calendar months, whatever days the user
                // picked.
                StartDateTimePicker.Value = new DateTime(StartDateTimePicker.Value.Year,
                                StartDateTimePicker.Value.Month, 1);
                EndDateTimePicker.Value = new DateTime(EndDateTimePicker.Value.Year,
                                EndDateTimePicker.Value.Month, 1);

                // mStartMonth is the first month shown. Header labels are built as mStartMonth
                // plus i months, so month column i is labelled with the month i months later.
                mStartMonth = StartDateTimePicker.Value;

                // The end picker is already on day 1, so this goes to the first of the next month
                // and steps back two days. From the first of May that gives 30 May. The result
                // always stays inside the end month, because no month has two days or fewer, and
                // only its Month is read below.
                mEndMonth = EndDateTimePicker.Value.AddMonths(1).AddDays(-EndDateTimePicker.Value.Day - 1);

                // Across a year boundary the month gap counts full years as 12 months. From
                // November to February of the next year it is (1 * 12 + 2) - 11 = 3. Within one
                // year it is the plain difference, so March to May gives 2.
                if (StartDateTimePicker.Value.Year != EndDateTimePicker.Value.Year)
                {
                    lMonthCounter = (((EndDateTimePicker.Value.Year - StartDateTimePicker.Value.Year) * 12) + EndDateTimePicker.Value.Month) -
                                        StartDateTimePicker.Value.Month;
                }
                else
                {
                    lMonthCounter = mEndMonth.Month - mStartMonth.Month;
                }

                mCol = 2;

                // The gap becomes an inclusive month count, so November to February gives 4
                // columns and March to May gives 3. An end month before the start month leaves the
                // count at zero or below, and then the loop body does not run.
                lMonthCounter++;

                mMonths = lMonthCounter;

                // Column of the Total figures, directly after the last month column. With 3 months
                // the months fill columns 2 to 4 and the totals go in column 5. Every SUM below
                // adds columns 2 to lMaxMonth - 1.
                lMaxMonth = lMonthCounter + 2;

                // The range-wide day count is not used in this branch. Each pass recomputes it
                // from the month window before the statistics calls.
                lNrDays = 0;

                // Saved column of the month being written. The statistics rows restore mCol from
                // it, and it is advanced together with mCol at the end of each pass.
                lColMonthlyColumn = mCol;

                lTempVal = 0;

                // Each pass writes one month column from top to bottom. It covers the income
                // sections from row 30 down, then the statistics rows 8 to 27, and then moves one
                // column to the right.
                for (i = 0; i < lMonthCounter; i++)
                {
                    mExcelView.setColWidth(mCol, 20);

                    // The month window lives in fields, not arguments, and it is set here before
                    // any helper call of this pass. The first pass starts at mStartMonth with its
                    // time stripped, and each later pass adds one month to the previous start.
                    if (i > 0)
                    {
                        mSelectedStartMonth = mSelectedStartMonth.AddMonths(1);
                        mSelectedEndMonth = mSelectedStartMonth.AddMonths(1).AddSeconds(1);
                    }
                    else
                    {
                        mSelectedStartMonth = mStartMonth.Date;
                        // The window ends one month plus one second after its start. For February
                        // in a non-leap year the span is just over 28 days.
                        mSelectedEndMonth = mSelectedStartMonth.AddMonths(1).AddSeconds(1);
                    }

                    // The day count truncates the extra second, so February in a non-leap year
                    // gives 28 and a 31-day month gives 31. This count scales the room and bed
                    // capacity and is passed to the statistics helpers for this month.
                    lNrDays = (int)(mSelectedEndMonth - mSelectedStartMonth).TotalDays;
                    if (lNrDays <= 0)
                    {
                        lNrDays = 1;
                    }

                    // mIsLastCol is set before the helper calls of this pass and is true only
                    // while the final month column is being written.
                    if (i == lMonthCounter - 1)
                    {
                        mIsLastCol = true;
                    }
                    else
                    {
                        mIsLastCol = false;
                    }

                    // Every pass restarts the income sections at row 30, so each month's figures
                    // line up in the same rows of its own column. Rewriting the label text in
                    // column 1 each time leaves it unchanged.
                    mRow = 30;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, 1, "Charges (Sales) - (Selected by effective date)");

                    // The total row is written one below wherever mRow stands after this call. The
                    // returned amount is the room income for the current month window.
                    getIncomeComparisonMonthly("ProductID", "DateEffective", true, pIsByProduct, false, out lTempVal, true, false);

                    // Before the last month only the bare value is written. Both paths advance
                    // mRow by the same two rows, so the row positions of later sections do not
                    // depend on which path ran.
                    if (i != lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        lRoomIncome = lTempVal;
                        lLastMonthRevPARIncome = lTempVal;

                        mRow++;
                    }
                    else if (i == lMonthCounter - 1)
                    {
                        // On the last month the row also gets its label, bold font, currency
                        // format and the Total-column formula. All earlier month cells are filled
                        // by then, so the SUM covers every month.
                        mRow++;
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        lRoomIncome = lTempVal;
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);

                        mExcelView.setCellValue(mRow, 1, "Total Room income");
                        mExcelView.setRowFontBold(mRow);

                        // Puts the sum of columns 2 to lMaxMonth - 1 of this row into column
                        // lMaxMonth. With 3 months, columns 2 to 4 are summed into column 5.
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                        // The room income row is recorded only here, on the last pass, and stays 0
                        // before it. For that reason the ratio rows 19, 20, 22 and 24 cannot
                        // reference it in earlier months and embed the amount instead.
                        lRowRoomIncome = mRow;
                        mRow++;
                    }

                    // The conference section uses the same helper as the room section and differs
                    // only in its boolean arguments. Its total lands one row below wherever mRow
                    // stands after the call.
                    getIncomeComparisonMonthly("ProductID", "DateEffective", false, pIsByProduct, false, out lTempVal, false, false);

                    if (i != lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        lConfIncome = lTempVal;

                        // Unlike the room row, the conference row is recorded on every pass.
                        lRowConfIncome = mRow;
                        mRow++;
                    }
                    else if (i == lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol, lTempVal);
                        lConfIncome = lTempVal;

                        mExcelView.setCellValue(mRow, 1, "Total Conference income");

                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")"); 
                        
                        lRowConfIncome = mRow;
                        mRow++;
                    }

                    // The extra-income section, again the same helper with different boolean
                    // arguments. Neither path adds a trailing increment here, because the two
                    // increments after the branch supply the gap.
                    getIncomeComparisonMonthly("ProductID", "DateEffective", false, pIsByProduct, false, out lTempVal, true, true);
                    
                    if (i != lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        lExtraIncome = lTempVal;

                        lRowExtraIncome = mRow;
                    }
                    else if (i == lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, 1, "Total Extra income");
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                        
                        lExtraIncome = lTempVal;
                        lRowExtraIncome = mRow;
                    }

                    // Leaves one blank row after the extra-income total and moves to the Total
                    // income row.
                    mRow++;
                    mRow++;

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, 1, "Total income");

                    mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                    // The monthly Total income cell is a number added up in C# from this month's
                    // three section amounts. The non-monthly branch builds the same row as a cell
                    // formula.
                    mExcelView.setCellValue(mRow, mCol, lRoomIncome + lConfIncome + lExtraIncome);
                    lIncome = (lRoomIncome + lConfIncome + lExtraIncome);

                    // This formula is rewritten into the same Total cell on every pass. The copy
                    // from the last pass stays, and it covers all month columns.
                    mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                        mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                    
                    // Recorded on every pass, so the all-income ratio rows 21, 23 and 25 can
                    // reference this row in every month without the last-month split.
                    lRowIncome = mRow;

                    mRow++;
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, 1, "Levies - (Selected by effective date)");

                    // Levies use the shorter helper overload with a key column, a date column and
                    // a final flag, here false.
                    getIncomeComparisonMonthly("LevyID", "DateEffective", out lTempVal, false);

                    if (i != lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, lTempVal);
                        lRowPlusToTotal = mRow;
                    }
                    else if (i == lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, 1, "Total levies");
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                        
                        lRowPlusToTotal = mRow;
                    }

                    mRow++;
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, 1, "Expenses");

                    // Expenses come from the same overload as levies, keyed on ExpenseTypeID with
                    // the flag false. The refund section below reuses this key with the flag true.
                    getIncomeComparisonMonthly("ExpenseTypeID", "DateEffective", out lTempVal, false);

                    if (i != lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        lRowExpense = mRow;
                    }
                    else if (i == lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, 1, "Total expenses");
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                        
                        lRowExpense = mRow;
                    }

                    // The expense amount is taken from the value just returned, whichever path
                    // ran, for the GP row that follows directly.
                    lExpense = lTempVal;
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, 1, "GP (Total income less total expenses)");

                    mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                    // GP adds the expense amount to total income rather than subtracting it. The
                    // 'less' in the label therefore depends on the sign the expense figure
                    // carries, and changing the operator would alter every GP cell.
                    mExcelView.setCellValue(mRow, mCol, (lIncome + lExpense));

                    mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                        mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                    
                    mRow++;
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, 1, "Refunds");

                    // Same key and date column as the expense section, with the final flag set to
                    // true.
                    getIncomeComparisonMonthly("ExpenseTypeID", "DateEffective", out lTempVal, true);

                    if (i != lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, lTempVal);
                    }
                    else if (i == lMonthCounter - 1)
                    {
                        mRow++;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, 1, "Total refunds");
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol, lTempVal);

                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                    }

                    mRow++;
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Payments (Income) recorded - (Selected by capture date)");

                    // The payment sections select by capture date here and by bank date below.
                    // They write their label, format and Total formula on every pass instead of
                    // only on the last one.
                    getIncomeComparisonMonthly("PaymentTypeID", "DateCreated", out lTempVal, false);

                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total payments recorded");
                    mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol, lTempVal);

                    mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                        mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                    mRow++;
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Payments - by bank date - (Selected by bank date)");

                    getIncomeComparisonMonthly("PaymentTypeID", "BankDate", out lTempVal, false);

                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total payments as they appear in your bank account");
                    mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol, lTempVal);

                    mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                        mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                    // Marks the end of this month's income sections. The statistics for the same
                    // month are gathered next and written into rows 8 to 27 above.
                    mRow++;

                    //Statistics

                    int lNrRoomsFromTotal;
                    int lNrBedsFromTotal;
                    int lNrRooms;
                    int lNrBeds;
                    int lResRooms;
                    int lResBeds;
                    int lResMinBeds;
                    int lResBlockedBeds;
                    int lResMaxBeds;
                    int lNrBedsAvailableResAdded;
                    int lNrBedsAvailable;

                    // The room, bed and available-bed figures for the current month are computed
                    // here; the helpers below supply the reservation counts and the availability
                    // value.
                    lNrBedsAvailableResAdded = 0;
                    lNrRooms = 0;
                    lNrBeds = 0;


                    // The room and bed totals come from getTotalRooms. The reserved and available
                    // figures come from the monthly helpers, which receive this month's day count.
                    getTotalRooms(out lNrRoomsFromTotal, out lNrBedsFromTotal);
                    getReservedMonthlyStatistics(lNrDays, out lResRooms, out lResBeds, out lResMinBeds, out lResBlockedBeds, out lResMaxBeds);

                    getAvailMonthlyStatistics(lNrDays, out lNrBedsAvailable);

                    // Capacity is scaled to room-nights: 20 rooms in a 31-day month give 620. Row
                    // 10 shows this value, and the Revpar rows divide by that cell.
                    lNrRooms = lNrRoomsFromTotal * lNrDays;

                    lNrBeds = lNrBedsFromTotal * lNrDays;

                    // Available beds are bed-nights minus reserved and blocked beds. For example,
                    // 30 beds over 31 days give 930, and with 600 reserved and 30 blocked the
                    // result is 300.
                    lNrBedsAvailableResAdded = lNrBeds - lResBeds - lResBlockedBeds;

                    // Moves the cursor back to the statistics block above the income sections. Row
                    // 8 holds the Statistics caption and the month headers.
                    mRow = 8;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setRowFormat(mRow, "MMM yyyy");
                    mExcelView.setCellValue(mRow, 1, "Statistics");

                    // mRow was just set to 8, so this block runs on every pass. The header is the
                    // month i months after mStartMonth: with a March start, i = 2 gives May.
                    if (mRow == 8)
                    {
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setRowFormat(mRow, "MMM yyyy");

                        printIncomeComparisonByMonthsHeaders(mStartMonth.AddMonths(i).ToString("MMM yyyy"));
                    }

                    // mCol is restored to this month's column from the saved local before the
                    // statistics rows. The rows therefore do not rely on where mCol stood after
                    // the calls above.
                    mCol = lColMonthlyColumn;
                    mRow++;

                    // The statistics rows form a chain in which each block writes one row and
                    // increments mRow to the number the next block tests. Rows 12 and 17 skip a
                    // row, leaving rows 13 and 18 empty. Inserting or removing a row breaks the
                    // chain and the fixed references to rows 10, 11 and 15.
                    if (mRow == 9)
                    {
                        mExcelView.setRowFormat(mRow, mExcelView.mTextFormat);

                        mExcelView.setCellValue(mRow, 1, "Number of days");
                        // Days of the month i months after mStartDate's month, written as text, so
                        // a February in a non-leap year shows 28.
                        mExcelView.setCellValue(mRow, mCol, DateTime.DaysInMonth(mStartDate.AddMonths(i).Year, mStartDate.AddMonths(i).Month).ToString());
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);

                        mRow++;
                    }

                    if (mRow == 10)
                    {
                        mCol = lColMonthlyColumn;

                        mExcelView.setRowFormat(mRow, mExcelView.mTextFormat);
                        mExcelView.setCellValue(mRow, 1, "Total rooms");
                        // Row 10, the room-night capacity. It is the denominator of both Revpar
                        // rows.
                        mExcelView.setCellValue(mRow, mCol, lNrRooms.ToString());
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);

                        mRow++;
                    }

                    if (mRow == 11)
                    {
                        mCol = lColMonthlyColumn;
                        mExcelView.setCellValue(mRow, 1, "Number of room reservations");
                        mExcelView.setRowFormat(mRow, mExcelView.mTextFormat);

                        // Row 11, the reserved room count from getReservedMonthlyStatistics. It is
                        // the denominator of the average room rate and Revpor rows.
                        mExcelView.setCellValue(mRow, mCol, lResRooms.ToString());
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);

                        mRow++;
                    }

                    if (mRow == 12)
                    {
                        mCol = lColMonthlyColumn;
                        mExcelView.setCellValue(mRow, 1, "Number of available rooms");
                        mExcelView.setRowFormat(mRow, mExcelView.mTextFormat);

                        // Row 12 shows the value returned by getAvailMonthlyStatistics for this
                        // month.
                        mExcelView.setCellValue(mRow, mCol, lNrBedsAvailable.ToString());
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mRow++;

                        // The second increment leaves row 13 empty, which is why the next block
                        // tests for 14.
                        mRow++;
                    }

                    if (mRow == 14)
                    {
                        mCol = lColMonthlyColumn;
                        mExcelView.setCellValue(mRow, 1, "Total beds");
                        mExcelView.setRowFormat(mRow, mExcelView.mTextFormat);

                        // Row 14, the bed-night capacity, which is also the denominator of the bed
                        // occupancy below.
                        mExcelView.setCellValue(mRow, mCol, lNrBeds.ToString());
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mRow++;
                    }

                    if (mRow == 15)
                    {
                        mCol = lColMonthlyColumn;
                        mExcelView.setCellValue(mRow, 1, "Number of guest");
                        mExcelView.setRowFormat(mRow, mExcelView.mTextFormat);

                        // Row 15, the reserved bed count. The income-per-guest rows divide by this
                        // cell.
                        mExcelView.setCellValue(mRow, mCol, lResBeds.ToString());
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mRow++;
                    }

                    if (mRow == 16)
                    {
                        mCol = lColMonthlyColumn;
                        mExcelView.setCellValue(mRow, 1, "Number of available beds in existing reservations");
                        mExcelView.setRowFormat(mRow, mExcelView.mTextFormat);

                        // Spare places inside existing reservations, worked out as the
                        // reservations' maximum beds minus their reserved beds.
                        mExcelView.setCellValue(mRow, mCol, (lResMaxBeds - lResBeds).ToString());
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mRow++;
                    }

                    if (mRow == 17)
                    {
                        mCol = lColMonthlyColumn;
                        mExcelView.setCellValue(mRow, 1, "Number of available beds");
                        mExcelView.setRowFormat(mRow, mExcelView.mTextFormat);

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        // Bed-nights left after reserved and blocked beds, as worked out above.
                        mExcelView.setCellValue(mRow, mCol, lNrBedsAvailableResAdded.ToString());
                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                        mRow++;

                        // Leaves row 18 empty before the money ratios start at row 19.
                        mRow++;
                    }

                    if (mRow == 19)
                    {
                        // Before the last month the room income row is not yet recorded, so the
                        // divide helper gets this month's amount as a number string. On the last
                        // pass it gets the cell of the room income row.
                        if (i != lMonthCounter - 1)
                        {
                            mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, 1, "Average room rate");
                            // The numerator is this month's room income and the denominator is the
                            // reservation cell in row 11 of the same column.
                            mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideStringMonth(lRoomIncome.ToString(), mExcelView.getCellName(11, mCol)));

                            mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                                mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                            mRow++;
                        }
                        else
                        {
                            mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, 1, "Average room rate");
                            // On the last pass both operands are cell names: the room income total
                            // row and row 11 of this column.
                            mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, mCol), mExcelView.getCellName(11, mCol)));

                            // On the last month, the Total cell for the average room rate divides
                            // the sum by the number of months, because adding rates across months
                            // would not give a rate. The other rate rows do the same.
                            mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                                mExcelView.getCellName(mRow, lMaxMonth - 1) + ")/" + lMonthCounter.ToString());
                            
                            mRow++;
                        }
                    }

                    // Revpar for rooms only uses the same split as row 19, but divides by the
                    // room-night capacity in row 10.
                    if (mRow == 20)
                    {
                        if (i != lMonthCounter - 1)
                        {
                            mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, 1, "Revpar (Income per available room) - rooms only");
                            mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideStringMonth(lRoomIncome.ToString(), mExcelView.getCellName(10, mCol)));

                            mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" +
                                mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");

                            mRow++;
                        }
                        else
                        {
                            mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, 1, "Revpar (Income per available room) - rooms only");
                            mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, mCol), mExcelView.getCellName(10, mCol)));

                            mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" +
                                mExcelView.getCellName(mRow, lMaxMonth - 1) + ")/" + lMonthCounter.ToString());

                            mRow++;
                        }
                    }

                    // Total income's row is known on every pass, so this row always references it
                    // and needs no last-month split. Its Total is averaged over the months on
                    // every pass.
                    if (mRow == 21)
                    {
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, 1, "Revpar (Income per available room) - all income");
                        mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, mCol), mExcelView.getCellName(10, mCol)));

                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" +
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")/" + lMonthCounter.ToString());

                        mRow++;
                    }

                    // Revpor for rooms only divides the same room income by the same row 11 as the
                    // average room rate, so the two rows hold equal values.
                    if (mRow == 22)
                    {
                        if (i != lMonthCounter - 1)
                        {
                            mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, 1, "Revpor (Revenue per occupied room) - rooms only");
                            mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideStringMonth(lRoomIncome.ToString(), mExcelView.getCellName(11, mCol)));

                            mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                                mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                            
                            mRow++;
                        }
                        else
                        {
                            mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, 1, "Revpor (Revenue per occupied room) - rooms only");
                            mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, mCol), mExcelView.getCellName(11, mCol)));

                            mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                                mExcelView.getCellName(mRow, lMaxMonth - 1) + ")/" + lMonthCounter.ToString());
                            
                            mRow++;
                        }
                    }

                    // All-income Revpor references the Total income row on every pass and divides
                    // by row 11.
                    if (mRow == 23)
                    {
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, 1, "Revpor (Revenue per occupied room) - all income");
                        mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, mCol), mExcelView.getCellName(11, mCol)));

                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")/" + lMonthCounter.ToString());
                        
                        mRow++;
                    }

                    // Income per guest for rooms only divides room income by the reserved beds in
                    // row 15, with the same last-month split as the other room-only rows.
                    if (mRow == 24)
                    {
                        if (i != lMonthCounter - 1)
                        {
                            mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, 1, "Income per guest - rooms only");
                            mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideStringMonth(lRoomIncome.ToString(), mExcelView.getCellName(15, mCol)));

                            mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                                mExcelView.getCellName(mRow, lMaxMonth - 1) + ")");
                            
                            mRow++;
                        }
                        else
                        {
                            mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, 1, "Income per guest - rooms only");
                            mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, mCol), mExcelView.getCellName(15, mCol)));

                            mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                                mExcelView.getCellName(mRow, lMaxMonth - 1) + ")/" + lMonthCounter.ToString());
                            
                            mRow++;
                        }
                    }

                    // All-income income per guest references the Total income row and divides by
                    // row 15.
                    if (mRow == 25)
                    {
                        mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, 1, "Income per guest - All income");
                        mExcelView.setCellValue(mRow, mCol, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, mCol), mExcelView.getCellName(15, mCol)));

                        mExcelView.setCellSumFormula1(mRow, lMaxMonth, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + 
                            mExcelView.getCellName(mRow, lMaxMonth - 1) + ")/" + lMonthCounter.ToString());
                        
                        mRow++;
                    }

                    // The monthly occupancy is written as an already formatted string: 465
                    // reserved room-nights out of 620 give "75.00%". Zero or negative capacity
                    // gives "0.00%" instead of dividing. This row gets no Total formula.
                    if (mRow == 26)
                    {
                        mExcelView.setRowFormatText(mRow);

                        mExcelView.setCellValue(mRow, 1, "Room Occupancy %");
                        mExcelView.setCellFormat(mRow, mCol, "0.00%");

                        mExcelView.setCellValue(mRow, mCol, lNrRooms <= 0 ? (0.0M).ToString("0.00%") : ((decimal)(lResRooms) / lNrRooms).ToString("0.00%"));

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mRow++;
                    }

                    // Bed occupancy divides reserved beds by the bed-night capacity. It uses the
                    // same zero guard and string format as room occupancy, and also has no Total
                    // formula.
                    if (mRow == 27)
                    {
                        mExcelView.setRowFormatText(mRow);

                        mExcelView.setCellValue(mRow, 1, "Bed Occupancy %");
                        mExcelView.setCellFormat(mRow, mCol, "0.00%");

                        mExcelView.setCellValue(mRow, mCol, lNrBeds <= 0 ? (0.0M).ToString("0.00%") : ((decimal)(lResBeds) / lNrBeds).ToString("0.00%"));

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mRow++;
                    }

                    // Moves to the next month column and saves it, so the next pass writes one
                    // column to the right.
                    mCol++;
                    lColMonthlyColumn = mCol;

                    // After the loop mRow is 8 again and mCol equals lMaxMonth. The Total header
                    // therefore lands in row 8 above the Total column.
                    mRow = 8;

                }

                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setCellValue(mRow, mCol, "Total");
                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);

            }
            else
            {
                // mRow is still 29 here, so the income sections of the three-column layout start
                // there.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Charges (Sales) - (Selected by effective date)");

                // Each helper in this branch returns three amounts. They are written to columns 2,
                // 3 and 4, under the Period, Last Month and Last Year headers, whatever their
                // names.
                getIncomeComparison("ProductID", "DateEffective", true, pIsByProduct, false, out lRoomIncome, out lConfIncome, out lExtraIncome, true, false);

                // A first output of -1 means no total row is written for the section. In that case
                // the row variable still has to point somewhere for the Total income formula.
                if (lRoomIncome != -1)
                {
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total Room income");
                    mExcelView.setCellValue(mRow, 2, lRoomIncome);
                    mExcelView.setCellValue(mRow, 3, lConfIncome);
                    mExcelView.setCellValue(mRow, 4, lExtraIncome);

                    lRowRoomIncome = mRow;
                    mRow++;
                }
                else
                {
                    // When the room section has no total, its row is taken as the current row
                    // without moving mRow.
                    lRowRoomIncome = mRow;
                }

                getIncomeComparison("ProductID", "DateEffective", false, pIsByProduct, false, out lRoomIncome, out lConfIncome, out lExtraIncome, false, false);

                if (lRoomIncome != -1)
                {
                    mRow++;
                    mExcelView.setRowFontBold(mRow);

                    mExcelView.setCellValue(mRow, 1, "Total Conference income");
                    mExcelView.setCellValue(mRow, 2, lRoomIncome);
                    mExcelView.setCellValue(mRow, 3, lConfIncome);
                    mExcelView.setCellValue(mRow, 4, lExtraIncome);

                    lRowConfIncome = mRow;
                    mRow++;
                }
                else
                {
                    // This sequence leaves mRow one higher than before and stores that row.
                    // Starting at 40, mRow goes to 41, lRowConfIncome gets 41, mRow goes to 42 and
                    // back to 41. The path with a total moves two rows instead.
                    mRow++;
                    lRowConfIncome = mRow++;
                    mRow--;
                }

                getIncomeComparison("ProductID", "DateEffective", false, pIsByProduct, false, out lRoomIncome, out lConfIncome, out lExtraIncome, true, true);

                if (lRoomIncome != -1)
                {
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total Extra income");
                    mExcelView.setCellValue(mRow, 2, lRoomIncome);
                    mExcelView.setCellValue(mRow, 3, lConfIncome);
                    mExcelView.setCellValue(mRow, 4, lExtraIncome);

                    lRowExtraIncome = mRow;
                    mRow++;
                }
                else
                {
                    // Without an extra-income total, mRow moves by one and that row is recorded
                    // for the formula.
                    mRow++;
                    lRowExtraIncome = mRow;
                }

                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Total income");

                // Total income is a cell formula per column adding the three section rows recorded
                // above. The cells follow if those rows are edited, and a section without a total
                // adds whatever its recorded row holds.
                mExcelView.setCellFormula(mRow, 2, lRowRoomIncome, 2, "+", lRowConfIncome, 2, "+", lRowExtraIncome, 2);
                mExcelView.setCellFormula(mRow, 3, lRowRoomIncome, 3, "+", lRowConfIncome, 3, "+", lRowExtraIncome, 3);
                mExcelView.setCellFormula(mRow, 4, lRowRoomIncome, 4, "+", lRowConfIncome, 4, "+", lRowExtraIncome, 4);

                lRowIncome = mRow;

                mRow++;
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Levies - (Selected by effective date)");

                // Levies, expenses, refunds and both payment sections write their three outputs
                // without the -1 check used for the charge sections.
                getIncomeComparison("LevyID", "DateEffective", out lRoomIncome, out lConfIncome, out lExtraIncome, false);

                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Total levies");
                mExcelView.setCellValue(mRow, 2, lRoomIncome);
                mExcelView.setCellValue(mRow, 3, lConfIncome);
                mExcelView.setCellValue(mRow, 4, lExtraIncome);

                int lRowPlusToTotal = mRow;
                mRow++;
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Expenses");

                getIncomeComparison("ExpenseTypeID", "DateEffective", out lRoomIncome, out lConfIncome, out lExtraIncome, false);

                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Total expenses");
                mExcelView.setCellValue(mRow, 2, lRoomIncome);
                mExcelView.setCellValue(mRow, 3, lConfIncome);
                mExcelView.setCellValue(mRow, 4, lExtraIncome);
                lRowExpense = mRow;

                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "GP (Total income less total expenses)");

                // GP adds the income cell and the expense cell of each column. As in the monthly
                // branch, the subtraction in the label rests on the sign of the expense figures.
                mExcelView.setCellFormula1(mRow, 2, "=(" + mExcelView.getCellName(lRowIncome, 2) + "+" + mExcelView.getCellName(lRowExpense, 2) + ")");
                mExcelView.setCellFormula1(mRow, 3, "=(" + mExcelView.getCellName(lRowIncome, 3) + "+" + mExcelView.getCellName(lRowExpense, 3) + ")");
                mExcelView.setCellFormula1(mRow, 4, "=(" + mExcelView.getCellName(lRowIncome, 4) + "+" + mExcelView.getCellName(lRowExpense, 4) + ")");
                mRow++;
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Refunds");
                // Refunds use the expense key with the final flag set to true.
                getIncomeComparison("ExpenseTypeID", "DateEffective", out lRoomIncome, out lConfIncome, out lExtraIncome, true);
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Total refunds");
                mExcelView.setCellValue(mRow, 2, lRoomIncome);
                mExcelView.setCellValue(mRow, 3, lConfIncome);
                mExcelView.setCellValue(mRow, 4, lExtraIncome);
                mRow++;
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Payments (Income) recorded - (Selected by capture date)");

                // Payments are selected by capture date here and by bank date below, each giving
                // one total row.
                getIncomeComparison("PaymentTypeID", "DateCreated", out lRoomIncome, out lConfIncome, out lExtraIncome, false);

                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Total payments recorded");
                mExcelView.setCellValue(mRow, 2, lRoomIncome);
                mExcelView.setCellValue(mRow, 3, lConfIncome);
                mExcelView.setCellValue(mRow, 4, lExtraIncome);

                mRow++;
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Payments - by bank date - (Selected by bank date)");

                getIncomeComparison("PaymentTypeID", "BankDate", out lRoomIncome, out lConfIncome, out lExtraIncome, false);

                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Total payments as they appear in your bank account");
                mExcelView.setCellValue(mRow, 2, lRoomIncome);
                mExcelView.setCellValue(mRow, 3, lConfIncome);
                mExcelView.setCellValue(mRow, 4, lExtraIncome);

                // Index 0, 1 and 2 of every statistics array stand for Period, Last Month and Last
                // Year, matching columns 2, 3 and 4.
                int[] lNrRooms = new int[3];
                int[] lNrBeds = new int[3];
                int[] lTotalBeds = new int[3];
                int[] lResRooms;
                int[] lResBeds;
                int[] lResMinBeds;
                int[] lResBlockedBeds;
                int[] lResMaxBeds;
                int[] lBedsAvailable;

                int lNrRoomsFromTotal;
                int lNrBedsFromTotal;

                int lNumDaysCurrent;
                int lNumDaysLastMonth;
                int lNumDaysLastYear;

                getTotalRooms(out lNrRoomsFromTotal, out lNrBedsFromTotal);
                // The reserved and available arrays come from these helpers and are read at
                // indexes 0 to 2. Any array shorter than three elements throws in the loop or the
                // rows below.
                getReservedStatistics(lNrDays, out lResRooms, out lResBeds, out lResMinBeds, out lResBlockedBeds, out lResMaxBeds);
                getAvailStatistics(lNrDays, out lBedsAvailable);

                lNumDaysCurrent = lNrDays;
                // Days of the month before the start month: with a March start this is February's
                // length.
                lNumDaysLastMonth = DateTime.DaysInMonth(mStartDate.AddMonths(-1).Year, mStartDate.AddMonths(-1).Month);
                // Days of the start month one year earlier. A February start in a leap year gives
                // 28 here.
                lNumDaysLastYear = DateTime.DaysInMonth(mStartDate.AddYears(-1).Year, mStartDate.Month);

                // Scales the room and bed capacity by each column's own day count. Available beds
                // are bed-nights minus that column's reserved and blocked beds.
                for (int i = 0; i < 3; i++)
                {
                    switch (i)
                    {
                        case 0:
                            lNrRooms[i] = lNrRoomsFromTotal * lNrDays;
                            lTotalBeds[i] = lNrBedsFromTotal * lNrDays;
                            lNrBeds[i] = lTotalBeds[i] - lResBeds[i] - lResBlockedBeds[i]; 
                            break;
                        case 1:
                            lNrRooms[i] = lNrRoomsFromTotal * lNumDaysLastMonth;
                            lTotalBeds[i] = lNrBedsFromTotal * lNumDaysLastMonth;
                            lNrBeds[i] = lTotalBeds[i] - lResBeds[i] - lResBlockedBeds[i]; 
                            break;
                        case 2:
                            lNrRooms[i] = lNrRoomsFromTotal * lNumDaysLastYear;
                            lTotalBeds[i] = lNrBedsFromTotal * lNumDaysLastYear;
                            lNrBeds[i] = lTotalBeds[i] - lResBeds[i] - lResBlockedBeds[i]; 
                            break;
                    }
                }

                // The three-column statistics follow the same row layout as the monthly block. Row
                // 8 holds the headers, with rooms in row 10, reservations in row 11 and guests in
                // row 15, and the ratio rows reference those numbers.
                mRow = 8;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Statistics");
                mExcelView.setCellValue(mRow, 2, "Period");
                mExcelView.setCellValue(mRow, 3, "Last Month");
                mExcelView.setCellValue(mRow, 4, "Last Year");
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                mRow++;
                mExcelView.setCellValue(mRow, 1, "Number of days");
                mExcelView.setCellValue(mRow, 2, lNumDaysCurrent.ToString());
                mExcelView.setCellValue(mRow, 3, lNumDaysLastMonth.ToString());
                mExcelView.setCellValue(mRow, 4, lNumDaysLastYear.ToString());
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                mRow++;
                mExcelView.setCellValue(mRow, 1, "Total rooms");
                mExcelView.setCellValue(mRow, 2, lNrRooms[0].ToString());
                mExcelView.setCellValue(mRow, 3, lNrRooms[1].ToString());
                mExcelView.setCellValue(mRow, 4, lNrRooms[2].ToString());
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                mRow++;
                mExcelView.setCellValue(mRow, 1, "Number of room reservations");
                mExcelView.setCellValue(mRow, 2, lResRooms[0].ToString());
                mExcelView.setCellValue(mRow, 3, lResRooms[1].ToString());
                mExcelView.setCellValue(mRow, 4, lResRooms[2].ToString());
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                mRow++;
                mExcelView.setCellValue(mRow, 1, "Number of available rooms");
                mExcelView.setCellValue(mRow, 2, lBedsAvailable[0].ToString());
                mExcelView.setCellValue(mRow, 3, lBedsAvailable[1].ToString());
                mExcelView.setCellValue(mRow, 4, lBedsAvailable[2].ToString());
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                // Leaves row 13 empty, so Total beds lands in row 14 as in the monthly layout.
                mRow++;
                mRow++;
                mExcelView.setCellValue(mRow, 1, "Total beds");
                mExcelView.setCellValue(mRow, 2, lTotalBeds[0].ToString());
                mExcelView.setCellValue(mRow, 3, lTotalBeds[1].ToString());
                mExcelView.setCellValue(mRow, 4, lTotalBeds[2].ToString());
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                // Row 15, the reserved bed count. The income-per-guest rows below divide by this
                // cell.
                mRow++;
                mExcelView.setCellValue(mRow, 1, "Number of guest");
                mExcelView.setCellValue(mRow, 2, lResBeds[0].ToString());
                mExcelView.setCellValue(mRow, 3, lResBeds[1].ToString());
                mExcelView.setCellValue(mRow, 4, lResBeds[2].ToString());
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                mRow++;
                mExcelView.setCellValue(mRow, 1, "Number of available beds in existing reservations");
                mExcelView.setCellValue(mRow, 2, (lResMaxBeds[0] - lResBeds[0]).ToString());
                mExcelView.setCellValue(mRow, 3, (lResMaxBeds[1] - lResBeds[1]).ToString());
                mExcelView.setCellValue(mRow, 4, (lResMaxBeds[2] - lResBeds[2]).ToString());
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                mRow++;
                mExcelView.setCellValue(mRow, 1, "Number of available beds");
                mExcelView.setCellValue(mRow, 2, lNrBeds[0].ToString());
                mExcelView.setCellValue(mRow, 3, lNrBeds[1].ToString());
                mExcelView.setCellValue(mRow, 4, lNrBeds[2].ToString());
                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                // Leaves row 18 empty, so the money ratios start at row 19.
                mRow++;
                mRow++;
                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, 1, "Average room rate");
                // Each column divides its room income cell by its reservation cell in row 11.
                // lRowRoomIncome is always set in this branch, so every column can use cell
                // references.
                mExcelView.setCellValue(mRow, 2, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 2), mExcelView.getCellName(11, 2)));
                mExcelView.setCellValue(mRow, 3, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 3), mExcelView.getCellName(11, 3)));
                mExcelView.setCellValue(mRow, 4, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 4), mExcelView.getCellName(11, 4)));

                mRow++;
                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, 1, "Revpar (Income per available room) - rooms only");
                // Revpar divides by the room-night capacity in row 10 of the same column.
                mExcelView.setCellValue(mRow, 2, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 2), mExcelView.getCellName(10, 2)));
                mExcelView.setCellValue(mRow, 3, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 3), mExcelView.getCellName(10, 3)));
                mExcelView.setCellValue(mRow, 4, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 4), mExcelView.getCellName(10, 4)));

                mRow++;
                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, 1, "Revpar (Income per available room) - all income");
                // The all-income variant takes its numerator from the Total income formula row.
                mExcelView.setCellValue(mRow, 2, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 2), mExcelView.getCellName(10, 2)));
                mExcelView.setCellValue(mRow, 3, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 3), mExcelView.getCellName(10, 3)));
                mExcelView.setCellValue(mRow, 4, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 4), mExcelView.getCellName(10, 4)));

                mRow++;
                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, 1, "Revpor (Revenue per occupied room) - rooms only");
                // Same numerator and denominator as the average room rate row.
                mExcelView.setCellValue(mRow, 2, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 2), mExcelView.getCellName(11, 2)));
                mExcelView.setCellValue(mRow, 3, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 3), mExcelView.getCellName(11, 3)));
                mExcelView.setCellValue(mRow, 4, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 4), mExcelView.getCellName(11, 4)));

                mRow++;
                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, 1, "Revpor (Revenue per occupied room) - all income");
                mExcelView.setCellValue(mRow, 2, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 2), mExcelView.getCellName(11, 2)));
                mExcelView.setCellValue(mRow, 3, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 3), mExcelView.getCellName(11, 3)));
                mExcelView.setCellValue(mRow, 4, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 4), mExcelView.getCellName(11, 4)));

                mRow++;
                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, 1, "Income per guest - rooms only");
                // Income per guest divides by the reserved bed count in row 15.
                mExcelView.setCellValue(mRow, 2, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 2), mExcelView.getCellName(15, 2)));
                mExcelView.setCellValue(mRow, 3, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 3), mExcelView.getCellName(15, 3)));
                mExcelView.setCellValue(mRow, 4, mExcelView.getDivideString(mExcelView.getCellName(lRowRoomIncome, 4), mExcelView.getCellName(15, 4)));

                mRow++;
                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, 1, "Income per guest - All income");
                mExcelView.setCellValue(mRow, 2, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 2), mExcelView.getCellName(15, 2)));
                mExcelView.setCellValue(mRow, 3, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 3), mExcelView.getCellName(15, 3)));
                mExcelView.setCellValue(mRow, 4, mExcelView.getDivideString(mExcelView.getCellName(lRowIncome, 4), mExcelView.getCellName(15, 4)));

                mRow++;
                mExcelView.setRowFormatText(mRow);
                mExcelView.setCellValue(mRow, 1, "Room Occupancy %");
                mExcelView.setCellFormat(mRow, 2, "0.00%");

                // Here occupancy is stored as a decimal fraction under a "0.00%" cell format, not
                // as a preformatted string. Zero or negative capacity gives 0 instead of dividing.
                mExcelView.setCellValue(mRow, 2, lNrRooms[0] <= 0 ? (0.0M) : ((decimal)(lResRooms[0]) / lNrRooms[0]));

                mExcelView.setCellFormat(mRow, 3, "0.00%");
                mExcelView.setCellValue(mRow, 3, lNrRooms[1] <= 0 ? (0.0M) : ((decimal)(lResRooms[1]) / lNrRooms[1]));

                mExcelView.setCellFormat(mRow, 4, "0.00%");
                mExcelView.setCellValue(mRow, 4, lNrRooms[2] <= 0 ? (0.0M) : ((decimal)(lResRooms[2]) / lNrRooms[2]));

                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);

                mRow++;
                mExcelView.setRowFormatText(mRow);
                mExcelView.setCellValue(mRow, 1, "Bed Occupancy %");
                mExcelView.setCellFormat(mRow, 2, "0.00%");

                // Bed occupancy divides reserved beds by total bed-nights, not by the
                // available-bed figure in row 17.
                mExcelView.setCellValue(mRow, 2, lTotalBeds[0] <= 0 ? (0.0M) : ((decimal)(lResBeds[0]) / lTotalBeds[0]));

                mExcelView.setCellFormat(mRow, 3, "0.00%");
                mExcelView.setCellValue(mRow, 3, lTotalBeds[1] <= 0 ? (0.0M) : ((decimal)(lResBeds[1]) / lTotalBeds[1]));

                mExcelView.setCellFormat(mRow, 4, "0.00%");
                mExcelView.setCellValue(mRow, 4, lTotalBeds[2] <= 0 ? (0.0M) : ((decimal)(lResBeds[2]) / lTotalBeds[2]));

                mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);
            }

            // The single-period product reports keep only the Period column. Last Month and Last
            // Year are removed after everything has been written.
            if(mReportName == ReportName.IncomeComparisonByProd || 
               mReportName == ReportName.IncomeComparisonByProdType)
            {
                // Column 4 is deleted before column 3, so the second call still points at the
                // original Last Month column. In the reverse order, the old column 4 would shift
                // into position 3 and be deleted instead.
                mExcelView.DeleteCol(4);
                mExcelView.DeleteCol(3);
            }
        }
    }
}
