/*
 * Builds a three-sheet workbook that analyses reservations for the active venue over a chosen date
 * range. Each sheet groups the data differently: by booked-by account, by business source and by
 * nationality. Bed nights are compared with the same period two years and one year earlier. For
 * each grouping, getData runs one SQL query and maps its rows into ReportDetails,
 * printReportHeader resets the shared row and column cursor and writes the headings, and
 * generateReport writes the detail rows and calls printTotals for group and grand totals. The
 * first grouping of a run fixes the grand net total that all sheets divide by, so the sheets must
 * be built in this order.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;

using JalvaVel;
using DorraVan;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuReservationsAnalysis : FormTemplate
    {
        /// <summary>
        /// Workbook the report is written into. A new one, whose first sheet is named "Booked By",
        /// is created on every Generate, so sheets from an earlier run are never reused.
        /// </summary>
        private ClosedXML mExcelView;
        /// <summary>
        /// mRow and mCol are a write cursor shared by printReportHeader, generateReport and
        /// printTotals. Each cell write uses them and most advance mCol, so the order of calls
        /// decides where cells land. printReportHeader sets mRow back to 1 for each sheet.
        /// mGrandTotalBedNights adds up the bed nights of the first grouping.
        /// </summary>
        private int mCol = 1, mRow = 1, mGrandTotalBedNights = 0;
        /// <summary>
        /// Net amount of all rows of the first grouping, used as the divisor of every "% of Nett"
        /// formula on all three sheets. Example: a row with 250 net against a total of 1000 shows
        /// 25.00%.
        /// </summary>
        private decimal mGrandTotalNetAmount = 0;
        /// <summary>
        /// While true, the next generateReport call adds up the grand totals and then clears this
        /// flag. Each Generate sets it back to true, so later sheets of the same run reuse the same
        /// totals.
        /// </summary>
        private bool mDoGrandTotals = true;

        /// <summary>
        /// Sets up the controls, defaults the range to today through tomorrow, and asks the
        /// product-type list to load its types. The ticked types later drive addSelectedParameters.
        /// </summary>
        public SuReservationsAnalysis()
        {
            InitializeComponent();

            //Set initial dates for report :
            dateTimePickerStartYear.Value = DateTime.Now;
            // Tomorrow as the default end gives a two-day range, because the report counts both
            // dates inclusively: daysBetween = 1 + 1 = 2.
            dateTimePickerEndYear.Value = DateTime.Now.AddDays(1);

            AccProductTypes.LoadTypes(false);
        }

        /// <summary>
        /// Builds the whole workbook. It asks for confirmation, resets the run state, writes the
        /// Booked By, Business Source and Nationality sheets in that order, then opens the result.
        /// Nothing happens unless the database connection is active.
        /// </summary>
        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            // Only execute when we are logged in.
            if (!SdlDB.Active)
                return;

            // The wait cursor is set before the confirmation prompt, so both the cancel path and
            // the normal end must put it back to Default.
            this.Cursor = Cursors.WaitCursor;
            if (MessageBox.Show(this, SdlResources.getValue("strRepTimeOut"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
            {
                this.Cursor = Cursors.Default;
                return;
            }

            // Reset before the first sheet. Without this, a second Generate would add to the
            // previous run's totals. mDoGrandTotals must be true so that the Booked By rows fill
            // the totals again.
            mGrandTotalBedNights = 0;
            mGrandTotalNetAmount = 0;
            mDoGrandTotals = true;
            // The constructor argument names the first sheet, which is why only the later two
            // sheets are added through addSheet.
            mExcelView = new ClosedXML("Booked By");

            //Booked By
            generateReport(getData(SuReservationAnalysisReportType.ReportByBookedBy), SuReservationAnalysisReportType.ReportByBookedBy);
            // Collapses the grouped rows of the sheet just written before the next sheet starts.
            // The same step follows each sheet.
            mExcelView.collapseRows();

            //Business Source 
            mExcelView.addSheet("BusinessSource");
            // Sheets are addressed by 1-based position: 1 is Booked By, 2 is Business Source and 3
            // is Nationality. The new sheet must be activated first because the write calls in
            // printReportHeader and generateReport take no sheet argument.
            mExcelView.setActiveSheet(2);
            generateReport(getData(SuReservationAnalysisReportType.ReportByBusinessSource), SuReservationAnalysisReportType.ReportByBusinessSource);
            mExcelView.collapseRows();

            //Nationality
            mExcelView.addSheet("Nationality");
            mExcelView.setActiveSheet(3);
            generateReport(getData(SuReservationAnalysisReportType.ReportByNationality), SuReservationAnalysisReportType.ReportByNationality);
            mExcelView.collapseRows();

            // Switches back to the first sheet so the workbook opens on Booked By.
            mExcelView.setActiveSheet(1);
            mExcelView.showExcel();

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Writes one sheet: the header, then each data row, a subtotal row whenever the
        /// description changes, and a Grand Total row at the end. Rows must arrive sorted by
        /// description, as the ORDER BY in getData delivers them; otherwise one group would be
        /// split into several subtotals. A null or empty list leaves only the header.
        /// </summary>
        private void generateReport(List<ReportDetails> repInfo, SuReservationAnalysisReportType pType)
        {
            //Format header row 1
            if (pType == SuReservationAnalysisReportType.ReportByBookedBy)
                printReportHeader("Booked By");
            else if (pType == SuReservationAnalysisReportType.ReportByBusinessSource)
                printReportHeader("Business Source");
            else if (pType == SuReservationAnalysisReportType.ReportByNationality)
                printReportHeader("Nationality");

            //Print rows
            if (repInfo != null)
            {
                if (repInfo.Count > 0)
                {
                    // The header leaves mRow on the lower heading row, so mRow + 1 is the first
                    // detail row. The grand total sums from here, which is row 11 with the present
                    // header.
                    int grandRow = mRow + 1;
                    bool doStartRow = true;
                    // r is the start row of the current group's SUBTOTAL range, and printTotals
                    // moves it to each subtotal row it writes. Starting the next range on that
                    // subtotal row does no harm, because Excel's SUBTOTAL skips cells that hold
                    // SUBTOTAL results themselves.
                    int r = 1;
                    int accomProductCount = 0;
                    int totalAccomBeds = 0;
                    // Inclusive day count. Example: 1 March to 3 March gives 2 + 1 = 3 days.
                    int daysBetween = (dateTimePickerEndYear.Value.Date - dateTimePickerStartYear.Value.Date).Days + 1;
                    // Bed capacity of the venue. For each active, visible product of an active
                    // accommodation type, that type's MaxPax is added once. If either cache list
                    // is null, the capacity stays 0.
                    if (SdlCache.ProductTypes != null && SdlCache.Products != null)
                    {
                        foreach (SdhProductType pt in SdlCache.ProductTypes)
                        {
                            if (!pt.IsActive || !pt.IsAccommodation)
                                continue;

                            foreach (SdhProduct p in SdlCache.Products)
                            {
                                if (!p.IsActive || p.IsHidden || p.ProductTypeID != pt.ProductTypeID)
                                    continue;

                                ++accomProductCount;
                                totalAccomBeds += pt.MaxPax;
                            }
                        }
                    }
                    // Capacity over the whole range. Example: 10 rooms with MaxPax 2 over 3 days
                    // gives 20 × 3 = 60 bed nights, the divisor of the "% of BN" column.
                    totalAccomBeds = totalAccomBeds * daysBetween;
                    accomProductCount = accomProductCount * daysBetween;

                    // Holds the previous row so that a change of description can be detected. On
                    // the first row it is not read, because doStartRow sends that row down the
                    // other branch.
                    ReportDetails by = default(ReportDetails);


                    //Grand total totals
                    if (mDoGrandTotals)
                    {
                        // Runs only on the first grouping of a run, so the total comes from that
                        // grouping's rows.
                        foreach (ReportDetails r2 in repInfo)
                        {
                            mGrandTotalBedNights += r2.BedNights;
                            mGrandTotalNetAmount += r2.NetAmount;
                        }
                        mDoGrandTotals = false;
                    }


                    foreach (ReportDetails r2 in repInfo)
                    {
                        if (doStartRow == false)
                        {
                            // A new description closes the previous group. Its subtotal row is
                            // written from the last row of that group, and r moves to that
                            // subtotal row.
                            if (r2.Description != by.Description)
                                printTotals(ref r, by, false);
                        }
                        else
                        {
                            doStartRow = false;
                            // The first group's range begins at the first detail row.
                            r = mRow + 1;
                        }

                        mRow++;
                        mCol = 1;

                        // Columns 1 to 3 follow the headings: description, room nights and bed
                        // nights.
                        mExcelView.setCellValue(mRow, mCol++, r2.Description);
                        mExcelView.setCellValue(mRow, mCol++, r2.RoomNights.ToString());
                        mExcelView.setCellValue(mRow, mCol++, r2.BedNights.ToString());
                        mExcelView.setColFormat(mCol, "0.00%");
                        // % of BN is the row's bed nights over the range capacity. The divisor
                        // becomes 1 when capacity is 0 or less, so the formula never divides by
                        // zero. Example: 6 bed nights against 60 gives 10.00%.
                        mExcelView.setCellFormula1(mRow, mCol, "=" + r2.BedNights.ToString() + "/" + (totalAccomBeds <= 0 ? "1" : totalAccomBeds.ToString()));
                        mCol++;
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setCellValue(mRow, mCol++, r2.NetAmount);
                        mExcelView.setColFormat(mCol, "0.00%");
                        // % of Nett divides this row's net amount cell in column 5 by the grand
                        // net total of the first grouping, or by 1 when that total is not
                        // positive.
                        mExcelView.setCellFormula1(mRow, mCol, "=" + mExcelView.getCellName(mRow, mCol - 1) + "/" + (mGrandTotalNetAmount <= 0 ? "1" : mGrandTotalNetAmount.ToString()));
                        // These six steps move from column 6 to column 12. Columns 7 to 11, which
                        // hold previous-year bed nights and fluctuations, stay empty on detail
                        // rows; only total rows fill them.
                        mCol++;
                        mCol++;
                        mCol++;
                        mCol++;
                        mCol++;
                        mCol++;

                        // Folio and Product go in columns 12 and 13, matching the last two
                        // headings.
                        mExcelView.setCellValue(mRow, mCol++, r2.ReservationID);
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(r2.ProductID));


                        by = r2;
                    }


                    //Last total line
                    printTotals(ref r, by, false);

                    //Grand total line
                    printTotals(ref grandRow, by, true);



                }
            }
        }

        /// <summary>
        /// Writes one bold total row directly under the rows it sums. Columns 2 to 6 get
        /// SUBTOTAL(9, …) from startRow down to the row above. Summing the per-row percentages in
        /// columns 4 and 6 gives the group's share, because every row uses the same divisor.
        /// Example: 10% + 5% = 15% of capacity.
        /// </summary>
        private void printTotals(ref int startRow, ReportDetails R, bool pIsGrandTotal)
        {
            int accomProductCount = 0;
            int totalAccomBeds = 0;
            int daysBetween = (dateTimePickerEndYear.Value.Date - dateTimePickerStartYear.Value.Date).Days + 1;
            if (SdlCache.ProductTypes != null && SdlCache.Products != null)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (!pt.IsActive || !pt.IsAccommodation)
                        continue;

                    foreach (SdhProduct p in SdlCache.Products)
                    {
                        if (!p.IsActive || p.IsHidden || p.ProductTypeID != pt.ProductTypeID)
                            continue;

                        ++accomProductCount;
                        totalAccomBeds += pt.MaxPax;
                    }
                }
            }
            totalAccomBeds = totalAccomBeds * daysBetween;
            accomProductCount = accomProductCount * daysBetween;


            string av = "";

            // Moves to a fresh row, so the total sits right under the last row of its range.
            mRow++;
            mCol = 1;

            //Set these bold
            mExcelView.setRowFontBold(mRow);

            if (pIsGrandTotal)
                mExcelView.setCellValue(mRow, mCol++, "Grand Total");
            else
                mExcelView.setCellValue(mRow, mCol++, R.Description);

            // Both branches write the same five SUBTOTAL formulas for columns 2 to 6. Only the
            // group branch then moves startRow on.
            if (pIsGrandTotal)
            {
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
            }
            else
            {
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;

                // startRow is passed by ref, so this updates r in generateReport. The next group's
                // range starts at this subtotal row, and SUBTOTAL ignores it. The grand total's
                // startRow is left at the first detail row.
                startRow = mRow;
            }
            
            if (!pIsGrandTotal)
            {
                // Columns 7 and 8 get the bed nights from two years back and one year back, taken
                // from R, the last row of the group. The SQL computes these figures per group key
                // rather than per reservation, so rows with the same key carry the same values.
                mExcelView.setCellValue(mRow, mCol++, R.PreviousYearsBedNights[0].BedNights);
                mExcelView.setCellValue(mRow, mCol++, R.PreviousYearsBedNights[1].BedNights);

                mExcelView.setColFormat(mCol, "0.00%");
                av = mExcelView.getCellName(mRow, mCol - 2);
                // Column 9 is the change from two years back (column 7) to one year back (column
                // 8), as a share of column 7. When column 7 is 0 or less, column 8 becomes the
                // divisor, or 1 if both are. Example: 100 then 120 gives 20.00%; 0 then 50 gives
                // 100.00%.
                mExcelView.setCellFormulaR1C1(mRow, mCol, "=(+" + mExcelView.getCellName(mRow, mCol - 1) + "-" + av + ")/IF(" + av + "<=0,IF(" + mExcelView.getCellName(mRow, mCol - 1) + "<=0,1," + mExcelView.getCellName(mRow, mCol - 1) + ")," + av + ")");
                mCol++;

                mExcelView.setColFormat(mCol, "0.00%");
                av = mExcelView.getCellName(mRow, mCol - 2);
                // Column 10 is the change from one year back (column 8) to the current bed nights
                // in column 3 (mCol - 7), with the same fallback divisor. Example: 120 then 150
                // gives 25.00%.
                mExcelView.setCellFormulaR1C1(mRow, mCol, "=(+" + mExcelView.getCellName(mRow, mCol - 7) + "-" + av + ")/IF(" + av + "<=0,IF(" + mExcelView.getCellName(mRow, mCol - 7) + "<=0,1," + mExcelView.getCellName(mRow, mCol - 7) + ")," + av + ")");
                mCol++;

                mExcelView.setColFormat(mCol, "0.00%");
                // Column 11 adds the two fluctuations, for example 20% + 25% = 45%, under the
                // heading that runs from two years back to the start year.
                mExcelView.setCellFormulaR1C1(mRow, mCol, "=" + mExcelView.getCellName(mRow, mCol - 2) + "+" + mExcelView.getCellName(mRow, mCol - 1));
                mCol++;
            }
            else
            {
                // On the grand total row, columns 7 and 8 are SUBTOTALs over the whole sheet.
                // Detail rows are empty there and group rows hold plain values rather than
                // SUBTOTAL formulas, so these formulas add up the group figures.
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                mExcelView.setCellFormula1(mRow, mCol, "=SUBTOTAL(9," + mExcelView.getCellName(startRow, mCol) + ": " + mExcelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;

                mExcelView.setColFormat(mCol, "0.00%");
                av = mExcelView.getCellName(mRow, mCol - 2);
                // The grand total repeats the three fluctuation formulas, applied to its own
                // summed cells.
                mExcelView.setCellFormulaR1C1(mRow, mCol, "=(+" + mExcelView.getCellName(mRow, mCol - 1) + "-" + av + ")/IF(" + av + "<=0,IF(" + mExcelView.getCellName(mRow, mCol - 1) + "<=0,1," + mExcelView.getCellName(mRow, mCol - 1) + ")," + av + ")");
                mCol++;

                mExcelView.setColFormat(mCol, "0.00%");
                av = mExcelView.getCellName(mRow, mCol - 2);
                mExcelView.setCellFormulaR1C1(mRow, mCol, "=(+" + mExcelView.getCellName(mRow, mCol - 7) + "-" + av + ")/IF(" + av + "<=0,IF(" + mExcelView.getCellName(mRow, mCol - 7) + "<=0,1," + mExcelView.getCellName(mRow, mCol - 7) + ")," + av + ")");
                mCol++;

                mExcelView.setColFormat(mCol, "0.00%");
                mExcelView.setCellFormulaR1C1(mRow, mCol, "=" + mExcelView.getCellName(mRow, mCol - 2) + "+" + mExcelView.getCellName(mRow, mCol - 1));
                mCol++;
            }
        }

        /// <summary>
        /// Starts a sheet. It resets the cursor to row 1, column 1, writes title lines, then two
        /// heading rows and the column formats. It leaves mRow on row 10, the lower heading row,
        /// which generateReport relies on as the row before the first detail row.
        /// </summary>
        private void printReportHeader(string pTypeName)
        {
            int col2 = 0;
            DateTime startDate = dateTimePickerStartYear.Value.Date;
            DateTime endDate = dateTimePickerEndYear.Value.Date;
            // Takes the start date's day two years back, clamped to that month's length. Example:
            // 29 February 2024 becomes 28 February 2022, because February 2022 has 28 days.
            // Without clamping, the DateTime constructor would throw.
            int yearBackDay = Math.Min(startDate.Day, DateTime.DaysInMonth(startDate.Year - 2, startDate.Month));
            DateTime yearBack = new DateTime(startDate.Year - 2, startDate.Month, yearBackDay);

            mCol = 1;
            mRow = 1;
    
            //Set up summary sheet :
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName); mRow++;

            mExcelView.setRowFontBold(mRow);
            // Stamped with the local time at which the sheet is written.
            mExcelView.setCellValue(mRow, mCol, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss")); mRow++;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName); mRow++;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Reservation Analysis Report from " + startDate.ToString("dd MMMM yyyy") + " to " + endDate.ToString("dd MMMM yyyy") + " compared to same period in "
                                        + (startDate.Year - 2) + " and " + (startDate.Year - 1) + " grouped by " + pTypeName); mRow++;
            mRow++;

            // Rows 6 and 7 hold fixed description text, and row 8 is left blank.
            mExcelView.setCellValue(mRow, mCol, "This report produces a summary of reservation statistics for a user specified time period and compares the statistics to 2 previous years."); mRow++;
            mExcelView.setCellValue(mRow, mCol, "Analysis is grouped by Booked By and shows number of bed nights, bed nights %, nett amount and fluctuation per booked by."); mRow++;

            //Print headings
            mRow++;
            // Rows 9 and 10 are the heading rows. Row 9 only carries the labels "BN" and
            // "Fluctuation" above their column pairs.
            mExcelView.setRowFontBold(mRow); mRow++;
            mExcelView.setRowFontBold(mRow);

            // Format, font size, alignment and width are set here once for each whole column, so
            // detail and total rows inherit them. Most columns use the text format "@".
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, pTypeName);

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Room Nights");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Bed Nights");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "% of BN");

            // Nett Amount is the one column with the currency format and right alignment.
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, "Nett Amount");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "% of Nett");

            // Steps up to row 9 to place "BN" over the two previous-year columns, then returns to
            // row 10.
            mRow--;
            mExcelView.setCellValue(mRow, mCol, "BN");
            mRow++;
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            // Columns 7 and 8 are headed with the two comparison years, for example 2022 and 2023
            // for a start date in 2024.
            mExcelView.setCellValue(mRow, mCol++, yearBack.Year.ToString());

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, (yearBack.Year + 1).ToString());

            mRow--;
            mExcelView.setCellValue(mRow, mCol, "Fluctuation");
            mRow++;

            mExcelView.setColFormatText(mCol);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            col2 = yearBack.Year;
            // Builds a label such as "2022/23". The second year's digits are cut using the first
            // year's length, so four-digit years leave two digits.
            mExcelView.setCellValue(mRow, mCol++, col2.ToString() + "/" + ((col2 + 1).ToString()).Substring(col2.ToString().Length - 2));

            mExcelView.setColFormatText(mCol);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            col2 = yearBack.Year + 1;
            mExcelView.setCellValue(mRow, mCol++, col2.ToString() + "/" + ((col2 + 1).ToString()).Substring(col2.ToString().Length - 2));

            mExcelView.setColFormatText(mCol);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            // The column 11 heading spans from two years back to the start year, for example
            // "2022-2024".
            mExcelView.setCellValue(mRow, mCol++, yearBack.Year + "-" + startDate.Year);

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Folio");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Product");

            // Merges the two row-9 labels across their column pairs. The fixed numbers match row 9
            // and columns 7 to 10 as laid out above, so moving the heading rows or columns means
            // changing them too.
            mExcelView.mergeAndCenter(9, 9, 9, 10);
            mExcelView.mergeAndCenter(9, 7, 9, 8);
        }

        /// <summary>
        /// Builds one SQL query for the chosen grouping, runs it with date parameters and maps each
        /// result row into ReportDetails. Columns are read by position 0 to 9, so the SELECT order
        /// must stay as it is: id, product, group name, bed nights, accommodation, conference and
        /// commission amounts, year-1 and year-2 bed nights, and room nights. Returns null for an
        /// unknown type.
        /// </summary>
        private List<ReportDetails> getData(SuReservationAnalysisReportType pType)
        {
            int numMonth = 0;
            int day = 0;

            var ret = new List<ReportDetails>();
            ReportDetails rd;
            PreviousBedNightDetails pbd;

            DateTime startDate = dateTimePickerStartYear.Value.Date;
            DateTime endDate = dateTimePickerEndYear.Value.Date;

            //Compare periods back 2 years
            numMonth = DateTime.DaysInMonth(startDate.Year - 2, startDate.Month);
            // Shifts the range two years back with each day clamped to its month's length, so 29
            // February never produces an invalid date.
            day = numMonth < startDate.Day ? numMonth : startDate.Day;
            DateTime compareYear1Start = new DateTime(startDate.Year - 2, startDate.Month, day);
            numMonth = DateTime.DaysInMonth(endDate.Year - 2, endDate.Month);
            day = numMonth < endDate.Day ? numMonth : endDate.Day;
            DateTime compareYear1End = new DateTime(endDate.Year - 2, endDate.Month, day);

            // These three tables are named through SdlCache.GetSharedTableName; the other tables
            // in the query are named directly.
            string countriesTable = SdlCache.GetSharedTableName("SlCountries");
            string contactsTable = SdlCache.GetSharedTableName("SdContacts");
            string accountsTable = SdlCache.GetSharedTableName("SdAccounts");

            // Correlated subqueries that turn the outer reservation y into its group name. They
            // serve both as the selected description column and inside the previous-year filters
            // below.
            string nationalitySql = "(SELECT " + countriesTable + ".Name FROM " + countriesTable + " (NOLOCK) WHERE " + countriesTable + ".CountryID = (SELECT TOP 1 " + contactsTable + ".CountryID FROM " + contactsTable + " (NOLOCK) WHERE " + contactsTable + ".ContactID = y.ContactID and " + contactsTable + ".ContactID IS NOT NULL))";
            string businessSourceSql = "(SELECT SdlReferals.Name FROM SdlReferals (NOLOCK) WHERE SdlReferals.ReferalID = y.ReferalID AND y.ReferalID IS NOT NULL)";
            string bookedBySql = "(SELECT " + accountsTable + ".Name FROM " + accountsTable + " (NOLOCK) WHERE " + accountsTable + ".AccountID = y.Other_AccountID)";

            var sql = @"SELECT y.ReservationID,y.ProductID";

            if (pType == SuReservationAnalysisReportType.ReportByNationality)
                sql += "," + nationalitySql + " AS Nationality";
            else if (pType == SuReservationAnalysisReportType.ReportByBusinessSource)
                sql += "," + businessSourceSql + " AS BusinessSource";
            else if (pType == SuReservationAnalysisReportType.ReportByBookedBy)
                sql += "," + bookedBySql + " AS BookedBy";
            else
                return null;

            // Bed nights inside the inclusive range: the number of people times the nights that
            // overlap it. A stay fully inside counts all its nights. A range inside the stay
            // counts the range days. A stay arriving inside but leaving after the end counts
            // arrival to end, plus 1. A stay arriving before the start counts start to departure.
            // Example: for 1–10 March, two adults staying 8–14 March fall in the third case: (10 −
            // 8 + 1) × 2 = 6.
            sql += ",CASE WHEN ((@startDate <= y.DateArrival) AND (@endDate >= y.DateDepart)) THEN SUM((y.Adults + y.Child1 + y.Child2 + y.Child3) * DATEDIFF(DAY, y.DateArrival, y.DateDepart)) ELSE CASE WHEN ((@startDate > y.DateArrival) AND (@endDate < y.DateDepart)) THEN SUM((y.Adults + y.Child1 + y.Child2 + y.Child3) * (DATEDIFF(DAY, @startDate, @endDate) + 1)) ELSE CASE WHEN (@startDate <= y.DateArrival) THEN SUM((y.Adults + y.Child1 + y.Child2 + y.Child3) * (DATEDIFF(DAY, y.DateArrival, @endDate) + 1)) ELSE CASE WHEN (@endDate >= y.DateArrival) THEN SUM((y.Adults + y.Child1 + y.Child2 + y.Child3) * DATEDIFF(DAY, @startDate, y.DateDepart)) ELSE SUM((y.Adults + y.Child1 + y.Child2 + y.Child3) * DATEDIFF(DAY, y.DateArrival, y.DateDepart)) end end end end AS BedNights";

            //Calculate accom, conf and comm nett amounts                        
            sql += ",(SELECT SUM(transAmount) FROM (SELECT CASE WHEN((SdTrans.DateEffective >= @startDate) AND (SdTrans.DateEffective <= @endDate)) " + 
                        "\r\n\t\tTHEN SdTrans.Amount\tELSE 0 end AS transAmount FROM SdTransactions AS SdTrans " + 
                        "\r\n\t\tWHERE SdTrans.Cancel_TransactionID IS NULL AND ProductID IS NOT NULL AND ProductID IN(SELECT ProductID FROM SdlProducts (NOLOCK) WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE ProductTypeType = " + (int)ProductTypeTypes.IsAccommodation + ")) AND SdTrans.ReservationID = y.ReservationID) AS innerTrans) AS Accom";

            // Conf repeats the Accom sum for conference-type products. It adds the amounts of this
            // reservation's non-cancelled transactions dated inside the range, and transactions on
            // other dates add 0.
            sql += ",(SELECT SUM(transAmount) FROM (SELECT CASE WHEN((SdTrans.DateEffective >= @startDate) AND (SdTrans.DateEffective <= @endDate)) " + 
                        "\r\n\t\tTHEN SdTrans.Amount\tELSE 0 end AS transAmount FROM SdTransactions AS SdTrans " + 
                        "\r\n\t\tWHERE SdTrans.Cancel_TransactionID IS NULL AND ProductID IS NOT NULL AND ProductID IN(SELECT ProductID FROM SdlProducts (NOLOCK) WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE ProductTypeType = " + (int)ProductTypeTypes.IsConference + ")) AND SdTrans.ReservationID = y.ReservationID) AS innerTrans) AS Conf";

            // Comm sums this reservation's non-cancelled commission-type transactions inside the
            // range, whatever their product.
            sql += ",(SELECT SUM(transAmount) FROM (SELECT CASE WHEN((SdTrans.DateEffective >= @startDate) AND (SdTrans.DateEffective <= @endDate)) " +
                        "\r\n\t\t\t\t\tTHEN SdTrans.Amount\tELSE 0 end AS transAmount FROM SdTransactions AS SdTrans (NOLOCK) WHERE SdTrans.Cancel_TransactionID IS NULL AND SdTrans.ExpenseTypeID=" + (int)ExpenseTypeConsts.Commissions + " AND SdTrans.ReservationID = y.ReservationID) AS innerTrans) AS Comm";


            //Bednights for comparison
            //Year 1
            sql += ",(SELECT SUM(BedNights1) AS TotalBedNights1 FROM " +
                        "\r\n\t\t\t\t\t  (SELECT CASE WHEN ((@compareYear1Start <= Year1Res.DateArrival) AND (@compareYear1End >= Year1Res.DateDepart))" +
                        "\r\n\t\t\t\t\t THEN (SUM((Year1Res.Adults + Year1Res.Child1 + Year1Res.Child2 + Year1Res.Child3) * DATEDIFF(DAY, Year1Res.DateArrival, Year1Res.DateDepart)))" +
                        "\r\n\t\t\t\t\t ELSE CASE WHEN ((@compareYear1Start > Year1Res.DateArrival) AND (@compareYear1End < Year1Res.DateDepart))" +
                        "\r\n\t\t\t\t\t THEN (SUM((Year1Res.Adults + Year1Res.Child1 + Year1Res.Child2 + Year1Res.Child3) * (DATEDIFF(DAY, @compareYear1Start, @compareYear1End) + 1)))" +
                        "\r\n\t\t\t\t\t ELSE CASE WHEN (@compareYear1Start <= Year1Res.DateArrival)" +
                        "\r\n\t\t\t\t\t THEN (SUM((Year1Res.Adults + Year1Res.Child1 + Year1Res.Child2 + Year1Res.Child3) * (DATEDIFF(DAY, Year1Res.DateArrival, @compareYear1End) + 1)))" +
                        "\r\n\t\t\t\t\t ELSE CASE WHEN (@compareYear1End >= Year1Res.DateArrival)" +
                        "\r\n\t\t\t\t\t THEN (SUM((Year1Res.Adults + Year1Res.Child1 + Year1Res.Child2 + Year1Res.Child3) * DATEDIFF(DAY, @compareYear1Start, Year1Res.DateDepart)))" +
                        "\r\n\t\t\t\t\t ELSE (SUM((Year1Res.Adults + Year1Res.Child1 + Year1Res.Child2 + Year1Res.Child3) * DATEDIFF(DAY, Year1Res.DateArrival, Year1Res.DateDepart)))" +
                        "\r\n\t\t\t\t\t end end end end AS BedNights1" +
                        "\r\n\t\t\t\t\tFROM SdReservations AS Year1Res (NOLOCK)" +
                        "\r\n\t\t\t\t\tWHERE ((Year1Res.DateDepart > @compareYear1Start) AND (Year1Res.DateArrival <= @compareYear1End))" +
                        "\r\n\t\t\t\t\tAND (Year1Res.IsConference = 0)" +
                        "\r\n\t\t\t\t\tAND (Year1Res.IsActive = 1) " +
                        "\r\n\t\t\t\t\tAND (Year1Res.ReservationStatusID <> " + (int)ReservationStatus.Cancelled + ") AND (Year1Res.IsConfRoom = 0)";

            // The previous-year subqueries count only comparison-period reservations that share
            // the outer row's group: the same country name, the same referral name, or the same
            // booked-by account.
            if (pType == SuReservationAnalysisReportType.ReportByNationality)
                sql += " AND (SELECT " + countriesTable + ".Name FROM " + countriesTable + " (NOLOCK) WHERE " + countriesTable + ".CountryID = (SELECT TOP 1 " + contactsTable + ".CountryID FROM " + contactsTable + " (NOLOCK) WHERE " + contactsTable + ".ContactID = Year1Res.ContactID and " + contactsTable + ".ContactID IS NOT NULL)) = " + nationalitySql;
            else if (pType == SuReservationAnalysisReportType.ReportByBusinessSource)
                sql += " AND (SELECT SdlReferals.Name FROM SdlReferals (NOLOCK) WHERE SdlReferals.ReferalID = Year1Res.ReferalID AND Year1Res.ReferalID IS NOT NULL) = " + businessSourceSql;
            else if (pType == SuReservationAnalysisReportType.ReportByBookedBy)
            {
                // ISNULL with -1 lets reservations without an account match each other, so the
                // Guest group also gets previous-year figures.
                sql += "AND (ISNULL(y.Other_AccountID, -1) = ISNULL(Year1Res.Other_AccountID, -1))";
            }

            // The product and complimentary filters also apply to the comparison period. Bed
            // nights are worked out per reservation before they are summed.
            sql += addSelectedParameters("Year1Res") +
                    " GROUP BY Year1Res.ReservationID,Year1Res.DateArrival, Year1Res.DateDepart) AS Sub1) AS Year1";

            //Year 2
            sql += ",(SELECT SUM(BedNights2) AS TotalBedNights2 FROM " +
                            "\r\n\t\t\t\t\t\t\t(SELECT CASE WHEN ((@compareYear2Start <= Year2Res.DateArrival) AND (@compareYear2End >= Year2Res.DateDepart))" +
                            "\r\n\t\t\t\t\t\t\t THEN (SUM((Year2Res.Adults + Year2Res.Child1 + Year2Res.Child2 + Year2Res.Child3) * DATEDIFF(DAY, Year2Res.DateArrival, Year2Res.DateDepart)))" +
                            "\r\n\t\t\t\t\t\t\t ELSE CASE WHEN ((@compareYear2Start > Year2Res.DateArrival) AND (@compareYear2End < Year2Res.DateDepart))" +
                            "\r\n\t\t\t\t\t\t\t THEN (SUM((Year2Res.Adults + Year2Res.Child1 + Year2Res.Child2 + Year2Res.Child3) * (DATEDIFF(DAY, @compareYear2Start, @compareYear2End) + 1)))" +
                            "\r\n\t\t\t\t\t\t\t ELSE CASE WHEN (@compareYear2Start <= Year2Res.DateArrival)" +
                            "\r\n\t\t\t\t\t\t\t THEN (SUM((Year2Res.Adults + Year2Res.Child1 + Year2Res.Child2 + Year2Res.Child3) * (DATEDIFF(DAY, Year2Res.DateArrival, @compareYear2End) + 1)))" +
                            "\r\n\t\t\t\t\t\t\t ELSE CASE WHEN (@compareYear2End >= Year2Res.DateArrival)" +
                            "\r\n\t\t\t\t\t\t\t THEN (SUM((Year2Res.Adults + Year2Res.Child1 + Year2Res.Child2 + Year2Res.Child3) * DATEDIFF(DAY, @compareYear2Start, Year2Res.DateDepart)))" +
                            "\r\n\t\t\t\t\t\t\t ELSE (SUM((Year2Res.Adults + Year2Res.Child1 + Year2Res.Child2 + Year2Res.Child3) * DATEDIFF(DAY, Year2Res.DateArrival, Year2Res.DateDepart)))" +
                            "\r\n\t\t\t\t\t\t\t end end end end AS BedNights2" +
                            "\r\n\t\t\t\t\t\t\tFROM SdReservations AS Year2Res (NOLOCK)" +
                            "\r\n\t\t\t\t\t\t\tWHERE ((Year2Res.DateDepart > @compareYear2Start) AND (Year2Res.DateArrival <= @compareYear2End))" +
                            "\r\n\t\t\t\t\t\t\tAND (Year2Res.IsConference = 0)" +
                            "\r\n\t\t\t\t\t\t\tAND (Year2Res.IsActive = 1) " +
                            "\r\n\t\t\t\t\t\tAND (Year2Res.ReservationStatusID <> " + (int)ReservationStatus.Cancelled + ") AND (Year2Res.IsConfRoom = 0)";

            // Same group matching as for Year 1, checked against Year2Res and the year-2 dates.
            if (pType == SuReservationAnalysisReportType.ReportByNationality)
                sql += " AND (SELECT " + countriesTable + ".Name FROM " + countriesTable + " (NOLOCK) WHERE " + countriesTable + ".CountryID = (SELECT TOP 1 " + contactsTable + ".CountryID FROM " + contactsTable + " (NOLOCK) WHERE " + contactsTable + ".ContactID = Year2Res.ContactID and " + contactsTable + ".ContactID IS NOT NULL)) = " + nationalitySql;
            else if (pType == SuReservationAnalysisReportType.ReportByBusinessSource)
                sql += " AND (SELECT SdlReferals.Name FROM SdlReferals (NOLOCK) WHERE SdlReferals.ReferalID = Year2Res.ReferalID AND Year2Res.ReferalID IS NOT NULL) = " + businessSourceSql;
            else if (pType == SuReservationAnalysisReportType.ReportByBookedBy)
            {
                sql += "AND (ISNULL(y.Other_AccountID, -1) = ISNULL(Year2Res.Other_AccountID, -1))";
            }

            sql += addSelectedParameters("Year2Res") +
                        " GROUP BY Year2Res.ReservationID,Year2Res.DateArrival, Year2Res.DateDepart) AS Sub1) AS Year2";
            
            //Room nights within the selected period
            sql += ",CASE WHEN ((@startDate <= y.DateArrival) AND (@endDate >= y.DateDepart)) THEN DATEDIFF(DAY, y.DateArrival, y.DateDepart) ELSE CASE WHEN ((@startDate > y.DateArrival) AND (@endDate < y.DateDepart)) THEN (DATEDIFF(DAY, @startDate, @endDate) + 1) ELSE CASE WHEN (@startDate <= y.DateArrival) THEN (DATEDIFF(DAY, y.DateArrival, @endDate) + 1) ELSE CASE WHEN (@endDate >= y.DateArrival) THEN DATEDIFF(DAY, @startDate, y.DateDepart) ELSE DATEDIFF(DAY, y.DateArrival, y.DateDepart) end end end end AS RoomNights";

            // The main filter keeps stays that overlap the range, departing after the start and
            // arriving on or before the end. They must also be active, in the active venue and not
            // cancelled. No-shows, temp-storage rows, conferences, conference rooms and children
            // of a conference reservation are all excluded.
            sql += " FROM SdReservations AS y (NOLOCK) WHERE " +
            "\r\n\t\t\t\t\t\t((y.DateDepart > @startDate) AND (y.DateArrival <= @endDate)) AND y.IsActive=" + LANREVO.SdlDB.SQLBoolean(true) +
                                    " AND y.IsConference=" + SdlDB.SQLBoolean(false) + " AND y.IsConfRoom=" + SdlDB.SQLBoolean(false) +
                                    " AND y.Conf_ReservationID IS NULL AND y.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) +
                                    " AND y.TempStorage=" + LANREVO.SdlDB.SQLBoolean(false) +
                                    " AND y.VenueID=" + SdlCache.ActiveVenueID.ToString() +
                                    " AND y.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() +
                                    addSelectedParameters("y");


            // The outer query groups by the columns that the correlated subqueries read from y.
            // The ORDER BY on the group name is what lets generateReport detect where one group
            // ends.
            sql += " GROUP BY y.ReservationID, y.ProductID, y.DateArrival, y.DateDepart,";
            if (pType == SuReservationAnalysisReportType.ReportByNationality)
                sql += " y.ContactID" + (checkBoxInclCompTypes.Checked ? "" : ", y.ReservationTypeID") + " ORDER BY Nationality";
            else if (pType == SuReservationAnalysisReportType.ReportByBusinessSource)
                sql += " y.ReferalID" + (checkBoxInclCompTypes.Checked ? "" : ", y.ReservationTypeID") + " ORDER BY BusinessSource";
            else if (pType == SuReservationAnalysisReportType.ReportByBookedBy)
                sql += " y.Other_AccountID" + (checkBoxInclCompTypes.Checked ? "" : ", y.ReservationTypeID") + " ORDER BY BookedBy";

            // Flattens the query onto one line by turning line breaks and tabs into spaces.
            sql = sql.Replace("\n", " ");
            sql = sql.Replace("\t", " ");
            sql = sql.Replace("\r", " ");

            try
            {
                var parameters = new List<DBParam>();
                parameters.Add(new DBParam { Name = "@startDate", DBType = DbType.DateTime, Value = startDate });
                parameters.Add(new DBParam { Name = "@endDate", DBType = DbType.DateTime, Value = endDate });
                // Comparison dates passed as parameters. Year 2 is year 1 plus one year, clamped
                // again, so a start of 29 February 2024 gives 28 February 2022 and 28 February
                // 2023.
                numMonth = DateTime.DaysInMonth(compareYear1Start.Year, compareYear1Start.Month);
                day = numMonth < compareYear1Start.Day ? numMonth : compareYear1Start.Day;
                parameters.Add(new DBParam { Name = "@compareYear1Start", DBType = DbType.DateTime, Value = new DateTime(compareYear1Start.Year, compareYear1Start.Month, day) });
                numMonth = DateTime.DaysInMonth(compareYear1End.Year, compareYear1End.Month);
                day = numMonth < compareYear1End.Day ? numMonth : compareYear1End.Day;
                parameters.Add(new DBParam { Name = "@compareYear1End", DBType = DbType.DateTime, Value = new DateTime(compareYear1End.Year, compareYear1End.Month, day) });
                numMonth = DateTime.DaysInMonth(compareYear1Start.Year + 1, compareYear1Start.Month);
                day = numMonth < compareYear1Start.Day ? numMonth : compareYear1Start.Day;
                parameters.Add(new DBParam { Name = "@compareYear2Start", DBType = DbType.DateTime, Value = new DateTime(compareYear1Start.Year + 1, compareYear1Start.Month, day) });
                numMonth = DateTime.DaysInMonth(compareYear1End.Year + 1, compareYear1End.Month);
                day = numMonth < compareYear1End.Day ? numMonth : compareYear1End.Day;
                parameters.Add(new DBParam { Name = "@compareYear2End", DBType = DbType.DateTime, Value = new DateTime(compareYear1End.Year + 1, compareYear1End.Month, day) });

                var dr = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));
                foreach (DataRow drow in dr.Rows)
                {
                    rd = default(ReportDetails);
                    rd.ReservationID = SdlDB.SQLGetId(drow[0]);
                    rd.ProductID = SdlDB.SQLGetId(drow[1]);
                    rd.Description = SdlDB.SQLGetString(drow[2]);
                    // A blank or whitespace-only booked-by name becomes "Guest".
                    if (pType == SuReservationAnalysisReportType.ReportByBookedBy && rd.Description.Trim() == "")
                        rd.Description = "Guest";
                    // A -1 from SdlDB.SQLGetId is read as 0 bed nights. The previous-year and
                    // room-night columns follow the same rule.
                    rd.BedNights = SdlDB.SQLGetId(drow[3]) == -1 ? 0 : Convert.ToInt32(drow[3]);
                    decimal a = SdlDB.SQLGetDecimal(drow[4]), b = SdlDB.SQLGetDecimal(drow[5]), c = SdlDB.SQLGetDecimal(drow[6]);
                    // NetAmount is the sum of the accommodation, conference and commission amounts
                    // inside the range.
                    rd.NetAmount = a + b + c;

                    // Index 0 holds the year two back and index 1 the year one back. printTotals
                    // reads them in that order.
                    rd.PreviousYearsBedNights = new List<PreviousBedNightDetails>();
                    pbd = default(PreviousBedNightDetails);
                    pbd.Year = compareYear1Start.Year;
                    pbd.BedNights = SdlDB.SQLGetId(drow[7]) == -1 ? 0  : Convert.ToInt32(drow[7]);
                    rd.PreviousYearsBedNights.Add(pbd);
                    pbd = default(PreviousBedNightDetails);
                    pbd.Year = compareYear1Start.Year + 1;
                    pbd.BedNights = SdlDB.SQLGetId(drow[8]) == -1 ? 0 : Convert.ToInt32(drow[8]);
                    rd.PreviousYearsBedNights.Add(pbd);

                    rd.RoomNights = SdlDB.SQLGetId(drow[9]) == -1 ? 0 : Convert.ToInt32(drow[9]);                    
                    ret.Add(rd);
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and keeps the original as the inner exception.
                throw new Exception(ex.Message, ex);
            }

            return ret;
        }

        /// <summary>
        /// Both pickers share this handler. It keeps the end date from falling before the start
        /// date.
        /// </summary>
        private void dateTimePickerStartYear_ValueChanged(object sender, EventArgs e)
        {
            // Example: with the end on 5 May, picking 9 May as start moves the end to 9 May, which
            // gives a one-day range.
            if (dateTimePickerStartYear.Value > dateTimePickerEndYear.Value)
                dateTimePickerEndYear.Value = dateTimePickerStartYear.Value;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns the WHERE fragment shared by the main query and both previous-year subqueries,
        /// written against the given table alias.
        /// </summary>
        private string addSelectedParameters(string pTableAlias)
        {

            string av = "";
            // Only active accommodation or conference products whose type is ticked in the list
            // are added. Example: products 11 and 12 of a ticked type give " AND (y.ProductID = 11
            // OR y.ProductID = 12)".
            if (AccProductTypes.AccProductTypes.Count > 0)
            {
                //Add specifically which products are required
                foreach (var prod in SdlCache.Products)
                {
                    if (prod.IsActive)
                    {
                        if (SdlCache.IsAccommodation(prod.ProductID)
                         || SdlCache.IsConference(prod.ProductID))
                        {
                            if (AccProductTypes.AccProductTypes.Contains(prod.ProductTypeID))
                            {
                                av = av + pTableAlias + ".ProductID = " + prod.ProductID + " OR ";
                            }
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(av.Trim()))
            {
                // Removes the trailing " OR " (four characters) left by the loop.
                av = av.Substring(0, av.Length - 4);
                av = " AND (" + av + ")";
            }
            else
            {
                // With nothing ticked, or no product matching, the filter becomes ProductID IS
                // NULL, so only reservations without a product remain.
                av = " AND " + pTableAlias + ".ProductID IS NULL";
            }

            //Add comp types in if checkbox turned on
            if (!checkBoxInclCompTypes.Checked)
            {
                // When the box is unchecked, complimentary reservation types are excluded.
                av = av + " AND " + pTableAlias + ".ReservationTypeID <>" + ((int)ReservationType.Complimentary).ToString();
            }

            return av;
        }

        /// <summary>
        /// Bound to the form's Load event in the designer; it has an empty body.
        /// </summary>
        private void SuReservationsAnalysis_Load(object sender, EventArgs e)
        {

        }
    }
}
