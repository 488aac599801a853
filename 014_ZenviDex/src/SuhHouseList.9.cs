namespace ZenviDex
{
    using JalvaVel;
    using DorraVan;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using ContentAlignment = System.Drawing.ContentAlignment;

    public partial class SuhHouseList : FormTemplate
    {
        // Methods
        private void HouseListCustomHeader(bool bottomCustom)
        {
            // Nothing happens for any other report name, in either the header or the footer call.
            if (this.mReportName == ReportName.HouseListCustomOne)
            {
                // When bottomCustom is false, the top-of-report sheets and header rows are built
                // and the method returns early from every branch. When it is true, only the notes
                // footer below the data is written.
                if (!bottomCustom)
                {
                    // The generic Meals and HK Daily sheets are built only for venues other than
                    // the two with a dedicated managers' sheet. Those two venues get a single
                    // sheet of their own instead, which changes the sheet numbering used by
                    // setActiveSheet later.
                    if ((this.mActiveVenue.VenueID != 0x438a) && (this.mActiveVenue.VenueID != 0x3e13))
                    {
                        base.mExcelView.addSheet("Meals");
                        base.mExcelView.addSheet("HK Daily");
                        base.mExcelView.FitToPagesWide();
                        base.mExcelView.SetMargins(1.0, 0.0, 0.0, 0.0);
                        base.mExcelView.setPageOrientation(true);
                        this.mRow = 1;
                        this.mCol = 1;
                        // The two bordered blocks cover rows 1 to 11. That is the date row, the
                        // heading row, six labelled duty rows (rows 3 to 8) and three blank rows
                        // (rows 9 to 11) added further down. Column 3 is left outside both blocks
                        // as a gap.
                        base.mExcelView.setBordersThin(1, 1, 11, 2, Color.Black);
                        base.mExcelView.setBordersThin(1, 4, 11, 7, Color.Black);
                        base.mExcelView.setRowFontBold(this.mRow);
                        base.mExcelView.setRowHeight(this.mRow, 30);
                        base.mExcelView.setRowFontSize(this.mRow, 20);
                        // The date is written as a formatted string into a cell that has already
                        // been given a date format. The format is applied first so that Excel's
                        // own conversion of the string is displayed in the same pattern.
                        base.mExcelView.setCellFormat(this.mRow, this.mCol, "dd MMMM yyyy");
                        base.mExcelView.mergeAndCenter(1, 1, 1, 2);
                        base.mExcelView.setCellValue(this.mRow++, this.mCol, this.mStartDate.ToString("dd MMMM yyyy"));
                        base.mExcelView.setRowFontBold(this.mRow);
                        base.mExcelView.setRowHeight(this.mRow, 0x12);
                        base.mExcelView.setRowFontSize(this.mRow, 10);
                        base.mExcelView.setColWidth(this.mCol, 20);
                        base.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        base.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        base.mExcelView.setCellValue(this.mRow, this.mCol++, "PRE-BREAKFAST");
                        base.mExcelView.setColWidth(this.mCol, 0x17);
                        base.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        base.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        base.mExcelView.setCellValue(this.mRow, this.mCol++, "BREAKFAST");
                        // Column 3 gets no heading; it is a narrow spacer that separates the meal
                        // columns from the housekeeping columns.
                        base.mExcelView.setColWidth(this.mCol++, 5);
                        base.mExcelView.setColWidth(this.mCol, 0x17);
                        base.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        base.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        base.mExcelView.setCellValue(this.mRow, this.mCol++, "HK");
                        base.mExcelView.setColWidth(this.mCol, 60);
                        base.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        base.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        base.mExcelView.setCellValue(this.mRow, this.mCol++, "ROOMS");
                        base.mExcelView.setColWidth(this.mCol, 30);
                        base.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        base.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        base.mExcelView.setCellValue(this.mRow, this.mCol++, "EXTRA DUTIES");
                        base.mExcelView.setColWidth(this.mCol, 0x17);
                        base.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        base.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        base.mExcelView.setCellValue(this.mRow++, this.mCol++, "LATE SHIFT");
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        base.mExcelView.setRowHeight(this.mRow, 0x44);
                        // Duty labels go in column 2 (BREAKFAST), not column 1. mRow advances
                        // after each one so that every role gets its own tall 68-point row.
                        base.mExcelView.setCellValue(this.mRow++, 2, "CHEF");
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        base.mExcelView.setRowHeight(this.mRow, 0x44);
                        base.mExcelView.setCellValue(this.mRow++, 2, "WAITER 1");
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        base.mExcelView.setRowHeight(this.mRow, 0x44);
                        base.mExcelView.setCellValue(this.mRow++, 2, "WAITER 2");
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        base.mExcelView.setRowHeight(this.mRow, 0x44);
                        base.mExcelView.setCellValue(this.mRow++, 2, "SCULLERY");
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        base.mExcelView.setRowHeight(this.mRow, 0x44);
                        base.mExcelView.setCellValue(this.mRow++, 2, "RUNNER");
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        base.mExcelView.setRowHeight(this.mRow, 0x44);
                        base.mExcelView.setCellValue(this.mRow++, 2, "POOL");
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        // These three rows have no label and are given the same height as the duty
                        // rows, as blank lines for extra entries. They end the bordered block at
                        // row 11.
                        base.mExcelView.setRowHeight(this.mRow++, 0x44);
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        base.mExcelView.setRowHeight(this.mRow++, 0x44);
                        base.mExcelView.setRowFontSize(this.mRow, 12);
                        base.mExcelView.setRowHeight(this.mRow++, 0x44);
                        // After the headings loop mCol is 8, so this sets the width of the first
                        // column to the right of LATE SHIFT.
                        base.mExcelView.setColWidth(this.mCol, 0x15);
                    }
                    if (this.mActiveVenue.VenueID == 0x3e13)
                    {
                        base.mExcelView.addSheet("Duty Managers Daily");
                        base.mExcelView.FitToPagesWide();
                        base.mExcelView.SetMargins(0.19, 0.15, 0.3, 0.4);
                        // This sheet removes page breaks after fitting to one page wide, so that
                        // the 46 fixed rows are not split by breaks chosen from the default
                        // layout.
                        base.mExcelView.RemovePageBreaks();
                        base.mExcelView.setColWidth(1, 11.0);
                        base.mExcelView.setColWidth(2, 11.0);
                        base.mExcelView.setColWidth(3, 16.0);
                        base.mExcelView.setColWidth(4, 11.0);
                        base.mExcelView.setColWidth(5, 11.67);
                        base.mExcelView.setColWidth(6, 11.0);
                        base.mExcelView.setColWidth(7, 9.67);
                        base.mExcelView.setColWidth(8, 12.17);
                        base.mExcelView.setColWidth(9, 8.5);
                        base.mExcelView.setColWidth(10, 9.5);
                        base.mExcelView.setColWidth(11, 18.17);
                        // Row heights are fixed for every row up to 46, which is the last row the
                        // layout uses. Row 9 is kept short (10.5) as a gap between the duty block
                        // and the room table.
                        base.mExcelView.setRowHeight(1, 15.75);
                        base.mExcelView.setRowHeight(2, 18.0);
                        base.mExcelView.setRowHeight(3, 18.75);
                        base.mExcelView.setRowHeight(4, 18.75);
                        base.mExcelView.setRowHeight(5, 18.75);
                        base.mExcelView.setRowHeight(6, 18.75);
                        base.mExcelView.setRowHeight(7, 18.75);
                        base.mExcelView.setRowHeight(8, 18.75);
                        base.mExcelView.setRowHeight(9, 10.5);
                        base.mExcelView.setRowHeight(10, 18.75);
                        base.mExcelView.setRowHeight(11, 19.0);
                        base.mExcelView.setRowHeight(12, 19.0);
                        base.mExcelView.setRowHeight(13, 19.0);
                        base.mExcelView.setRowHeight(14, 19.0);
                        base.mExcelView.setRowHeight(15, 19.0);
                        base.mExcelView.setRowHeight(0x10, 19.0);
                        base.mExcelView.setRowHeight(0x11, 19.0);
                        base.mExcelView.setRowHeight(0x12, 19.0);
                        base.mExcelView.setRowHeight(0x13, 19.0);
                        base.mExcelView.setRowHeight(20, 19.0);
                        base.mExcelView.setRowHeight(0x15, 19.0);
                        base.mExcelView.setRowHeight(0x16, 19.0);
                        base.mExcelView.setRowHeight(0x17, 19.0);
                        base.mExcelView.setRowHeight(0x18, 19.0);
                        base.mExcelView.setRowHeight(0x19, 19.0);
                        base.mExcelView.setRowHeight(0x1a, 19.0);
                        base.mExcelView.setRowHeight(0x1b, 19.0);
                        base.mExcelView.setRowHeight(0x1c, 19.0);
                        base.mExcelView.setRowHeight(0x1d, 19.0);
                        base.mExcelView.setRowHeight(30, 19.0);
                        base.mExcelView.setRowHeight(0x1f, 19.0);
                        base.mExcelView.setRowHeight(0x20, 19.0);
                        base.mExcelView.setRowHeight(0x21, 19.0);
                        base.mExcelView.setRowHeight(0x22, 19.0);
                        base.mExcelView.setRowHeight(0x23, 19.0);
                        base.mExcelView.setRowHeight(0x24, 19.0);
                        base.mExcelView.setRowHeight(0x25, 19.0);
                        base.mExcelView.setRowHeight(0x26, 19.0);
                        base.mExcelView.setRowHeight(0x27, 19.0);
                        base.mExcelView.setRowHeight(40, 19.0);
                        base.mExcelView.setRowHeight(0x29, 19.0);
                        base.mExcelView.setRowHeight(0x2a, 19.0);
                        base.mExcelView.setRowHeight(0x2b, 19.0);
                        base.mExcelView.setRowHeight(0x2c, 19.0);
                        base.mExcelView.setRowHeight(0x2d, 19.0);
                        base.mExcelView.setRowHeight(0x2e, 18.5);
                        // Row 1 gets only an outline, while rows 2 to 8 get full grids. Column 7
                        // is left out of the Cook-to-Scullery grid in row 8 so that the laundry
                        // area stays open.
                        base.mExcelView.setBorderOutsideThin(1, 1, 1, 11, Color.Black);
                        base.mExcelView.setBordersThin(2, 1, 2, 11, Color.Black);
                        base.mExcelView.setBordersThin(3, 1, 3, 3, Color.Black);
                        base.mExcelView.setBorderOutsideThin(3, 5, 3, 7, Color.Black);
                        base.mExcelView.setBorderOutsideThin(3, 8, 3, 10, Color.Black);
                        base.mExcelView.setBordersThin(4, 1, 7, 10, Color.Black);
                        base.mExcelView.setBordersThin(8, 1, 8, 4, Color.Black);
                        base.mExcelView.setBordersThin(10, 1, 0x2e, 6, Color.Black);
                        base.mExcelView.setBordersThin(10, 8, 0x2e, 11, Color.Black);
                        base.mExcelView.mergeAndCenter(1, 9, 1, 11);
                        base.mExcelView.mergeAndCenter(2, 2, 2, 3);
                        base.mExcelView.mergeAndCenter(2, 5, 2, 6);
                        base.mExcelView.mergeAndCenter(2, 8, 2, 9);
                        base.mExcelView.mergeAndCenter(3, 2, 3, 3);
                        base.mExcelView.mergeAndCenter(4, 2, 4, 3);
                        base.mExcelView.mergeAndCenter(5, 2, 5, 3);
                        base.mExcelView.mergeAndCenter(6, 2, 6, 3);
                        base.mExcelView.mergeAndCenter(7, 2, 7, 3);
                        base.mExcelView.mergeAndCenter(8, 2, 8, 3);
                        // The laundry person and load cells are merged two rows deep or two
                        // columns wide to give space for a handwritten name or count.
                        base.mExcelView.mergeAndCenter(4, 6, 5, 7);
                        base.mExcelView.mergeAndCenter(6, 6, 6, 7);
                        base.mExcelView.mergeAndCenter(7, 6, 7, 7);
                        base.mExcelView.mergeAndCenter(4, 5, 5, 5);
                        // Rows 10, 27 and 40 are section titles (common areas, maintenance, bar
                        // set-up) merged across the whole right-hand table, columns 8 to 11.
                        base.mExcelView.mergeAndCenter(10, 8, 10, 11);
                        base.mExcelView.mergeAndCenter(0x1b, 8, 0x1b, 11);
                        base.mExcelView.mergeAndCenter(40, 8, 40, 11);
                        // In the common-area, maintenance and bar tables, the staff-member column
                        // spans columns 9 to 10 on every row. That is why the values on these rows
                        // are written to column 9 and the completion mark to column 11.
                        for (int i = 11; i <= 0x1a; i++)
                        {
                            base.mExcelView.mergeAndCenter(i, 9, i, 10);
                        }
                        // The split around row 27 only mirrors the section boundaries. Row 27 is
                        // both a maintenance title row and the start of a new 9-to-10 merge, so it
                        // is merged twice.
                        for (int j = 0x1b; j <= 0x27; j++)
                        {
                            base.mExcelView.mergeAndCenter(j, 9, j, 10);
                        }
                        for (int k = 0x29; k <= 0x2e; k++)
                        {
                            base.mExcelView.mergeAndCenter(k, 9, k, 10);
                        }
                        // Each room occupies two rows: the odd row holds the room label and times,
                        // and the even row below it is merged across columns 2 to 6 as a single
                        // free-text line. The rows run from 12 to 46, matching rooms on rows 11 to
                        // 45.
                        for (int m = 12; m <= 0x2e; m += 2)
                        {
                            base.mExcelView.mergeAndCenter(m, 2, m, 6);
                        }
                        base.mExcelView.setRowFontBold(1);
                        for (int n = 4; n <= 8; n++)
                        {
                            base.mExcelView.setCellFontBold(n, 4);
                        }
                        // Bold is applied only on the odd room rows (11 to 45), where the start
                        // and completion times are entered.
                        for (int num5 = 11; num5 <= 0x2d; num5 += 2)
                        {
                            base.mExcelView.setCellFontBold(num5, 4);
                        }
                        for (int num6 = 11; num6 <= 0x2d; num6 += 2)
                        {
                            base.mExcelView.setCellFontBold(num6, 5);
                        }
                        for (int num7 = 5; num7 <= 8; num7++)
                        {
                            base.mExcelView.setCellFontBold(num7, 10);
                        }
                        for (int num8 = 12; num8 <= 0x1a; num8++)
                        {
                            base.mExcelView.setCellFontBold(num8, 11);
                        }
                        for (int num9 = 0x1d; num9 <= 0x27; num9++)
                        {
                            base.mExcelView.setCellFontBold(num9, 11);
                        }
                        base.mExcelView.setCellFontSize(1, 1, 12);
                        base.mExcelView.setCellFontSize(1, 8, 12);
                        base.mExcelView.setCellFontSize(1, 9, 10);
                        base.mExcelView.setCellValue(1, 1, "GHA: MANAGERS DAILY SHEET");
                        base.mExcelView.setCellValue(1, 8, "DATE :");
                        base.mExcelView.setCellFormat(1, 9, "dddd, d MMMM, yyyy");
                        // The managers' sheet is dated the day after mStartDate, which matches the
                        // breakfast date in the house-list header below and not the start date
                        // itself.
                        base.mExcelView.setCellValue(1, 9, this.mStartDate.AddDays(1.0).ToString("dddd, d MMMM, yyyy"));
                        base.mExcelView.setCellValue(2, 1, "7am - 10am");
                        base.mExcelView.setCellValue(2, 4, "10am to 5pm");
                        base.mExcelView.setCellValue(2, 7, "5pm to 8pm");
                        base.mExcelView.setCellValue(2, 10, "8pm to 7am");
                        base.mExcelView.setCellValue(3, 1, "BREAKFAST");
                        base.mExcelView.setCellValue(3, 2, "Staff Member");
                        base.mExcelView.setCellValue(3, 4, "Complete");
                        base.mExcelView.setCellValue(3, 5, "LAUNDRY");
                        base.mExcelView.setCellValue(3, 8, "SHOPPING");
                        base.mExcelView.setCellValue(4, 1, "Cook");
                        base.mExcelView.setCellValue(4, 4, ":");
                        base.mExcelView.setCellValue(4, 5, "Person");
                        base.mExcelView.setCellValue(4, 8, "Shop");
                        base.mExcelView.setCellValue(4, 9, "Person");
                        base.mExcelView.setCellValue(4, 10, "Complete");
                        base.mExcelView.setCellValue(5, 1, "Server 1");
                        base.mExcelView.setCellValue(5, 4, ":");
                        base.mExcelView.setCellValue(5, 8, "Woolies");
                        base.mExcelView.setCellValue(5, 10, ":");
                        base.mExcelView.setCellValue(6, 1, "Server 2");
                        base.mExcelView.setCellValue(6, 4, ":");
                        base.mExcelView.setCellValue(6, 5, "Load");
                        base.mExcelView.setCellValue(6, 8, "P n P");
                        base.mExcelView.setCellValue(6, 10, ":");
                        base.mExcelView.setCellValue(7, 5, "Backup Person");
                        base.mExcelView.setCellValue(8, 1, "Scullery");
                        base.mExcelView.setCellValue(8, 4, ":");
                        base.mExcelView.setCellValue(10, 1, "Room");
                        base.mExcelView.setCellValue(10, 2, "Status");
                        base.mExcelView.setCellValue(10, 3, "Staff Member");
                        base.mExcelView.setCellValue(10, 4, "Start");
                        base.mExcelView.setCellValue(10, 5, "Complete");
                        base.mExcelView.setCellValue(10, 6, "C/L/M/I");
                        base.mExcelView.setCellValue(10, 8, "COMMON AREAS");
                        // The leading apostrophe makes Excel store the label as literal text, so
                        // entries such as room codes are never reinterpreted as numbers or other
                        // types.
                        base.mExcelView.setCellValue(11, 1, "'R01");
                        // The status cell holds the three status letters spaced out, so a manager
                        // can circle one by hand.
                        base.mExcelView.setCellValue(11, 2, "CO   M    E");
                        // A lone colon is left in each time cell as a prompt for an hours:minutes
                        // entry.
                        base.mExcelView.setCellValue(11, 4, ":");
                        base.mExcelView.setCellValue(11, 5, ":");
                        base.mExcelView.setCellValue(11, 8, "Area");
                        base.mExcelView.setCellValue(11, 9, "Staff Member");
                        base.mExcelView.setCellValue(11, 11, "Complete");
                        base.mExcelView.setCellValue(12, 8, "Reception");
                        base.mExcelView.setCellValue(12, 11, ":");
                        base.mExcelView.setCellValue(13, 1, "'R02");
                        base.mExcelView.setCellValue(13, 2, "CO   M    E");
                        base.mExcelView.setCellValue(13, 4, ":");
                        base.mExcelView.setCellValue(13, 5, ":");
                        base.mExcelView.setCellValue(13, 8, "Lounge/Bar");
                        base.mExcelView.setCellValue(13, 11, ":");
                        base.mExcelView.setCellValue(14, 8, "Deck");
                        base.mExcelView.setCellValue(14, 11, ":");
                        base.mExcelView.setCellValue(15, 1, "'R06");
                        base.mExcelView.setCellValue(15, 2, "CO   M    E");
                        base.mExcelView.setCellValue(15, 4, ":");
                        base.mExcelView.setCellValue(15, 5, ":");
                        base.mExcelView.setCellValue(15, 8, "Tea Station");
                        base.mExcelView.setCellValue(15, 11, ":");
                        base.mExcelView.setCellValue(0x10, 8, "Stairs to Pool");
                        base.mExcelView.setCellValue(0x10, 11, ":");
                        base.mExcelView.setCellValue(0x11, 1, "'R07");
                        base.mExcelView.setCellValue(0x11, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x11, 4, ":");
                        base.mExcelView.setCellValue(0x11, 5, ":");
                        base.mExcelView.setCellValue(0x11, 8, "Pool Area");
                        base.mExcelView.setCellValue(0x11, 11, ":");
                        base.mExcelView.setCellValue(0x12, 8, "Crystal");
                        base.mExcelView.setCellValue(0x12, 11, ":");
                        base.mExcelView.setCellValue(0x13, 1, "'R18");
                        base.mExcelView.setCellValue(0x13, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x13, 4, ":");
                        base.mExcelView.setCellValue(0x13, 5, ":");
                        base.mExcelView.setCellValue(0x13, 8, "Louise");
                        base.mExcelView.setCellValue(0x13, 11, ":");
                        base.mExcelView.setCellValue(20, 8, "Guest Loo");
                        base.mExcelView.setCellValue(20, 11, ":");
                        base.mExcelView.setCellValue(0x15, 1, "'R05");
                        base.mExcelView.setCellValue(0x15, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x15, 4, ":");
                        base.mExcelView.setCellValue(0x15, 5, ":");
                        base.mExcelView.setCellValue(0x15, 8, "Murray");
                        base.mExcelView.setCellValue(0x15, 11, ":");
                        base.mExcelView.setCellValue(0x16, 8, "John's Stoep");
                        base.mExcelView.setCellValue(0x16, 11, ":");
                        base.mExcelView.setCellValue(0x17, 1, "'R08");
                        base.mExcelView.setCellValue(0x17, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x17, 4, ":");
                        base.mExcelView.setCellValue(0x17, 5, ":");
                        base.mExcelView.setCellValue(0x17, 8, "Stairs to R16");
                        base.mExcelView.setCellValue(0x17, 11, ":");
                        base.mExcelView.setCellValue(0x18, 8, "Staff Room");
                        base.mExcelView.setCellValue(0x18, 11, ":");
                        base.mExcelView.setCellValue(0x19, 1, "'R09");
                        base.mExcelView.setCellValue(0x19, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x19, 4, ":");
                        base.mExcelView.setCellValue(0x19, 5, ":");
                        base.mExcelView.setCellValue(0x19, 8, "Staff Loo");
                        base.mExcelView.setCellValue(0x19, 11, ":");
                        base.mExcelView.setCellValue(0x1a, 8, "Under Deck");
                        base.mExcelView.setCellValue(0x1a, 11, ":");
                        base.mExcelView.setCellValue(0x1b, 1, "'R11");
                        base.mExcelView.setCellValue(0x1b, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x1b, 4, ":");
                        base.mExcelView.setCellValue(0x1b, 5, ":");
                        base.mExcelView.setCellValue(0x1b, 8, "MAINTENANCE");
                        base.mExcelView.setCellValue(0x1b, 11, ":");
                        base.mExcelView.setCellValue(0x1c, 8, "Area");
                        base.mExcelView.setCellValue(0x1c, 9, "Staff Member");
                        base.mExcelView.setCellValue(0x1c, 11, "Complete");
                        base.mExcelView.setCellValue(0x1d, 1, "'R10");
                        base.mExcelView.setCellValue(0x1d, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x1d, 4, ":");
                        base.mExcelView.setCellValue(0x1d, 5, ":");
                        base.mExcelView.setCellValue(0x1d, 8, "Pool");
                        base.mExcelView.setCellValue(0x1d, 11, ":");
                        base.mExcelView.setCellValue(30, 8, "Pool Area");
                        base.mExcelView.setCellValue(30, 11, ":");
                        base.mExcelView.setCellValue(0x1f, 1, "'R12");
                        base.mExcelView.setCellValue(0x1f, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x1f, 4, ":");
                        base.mExcelView.setCellValue(0x1f, 5, ":");
                        base.mExcelView.setCellValue(0x1f, 8, "to Rm17");
                        base.mExcelView.setCellValue(0x1f, 11, ":");
                        base.mExcelView.setCellValue(0x20, 8, "to Rm10 Stoep");
                        base.mExcelView.setCellValue(0x20, 11, ":");
                        base.mExcelView.setCellValue(0x21, 1, "'R17");
                        base.mExcelView.setCellValue(0x21, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x21, 4, ":");
                        base.mExcelView.setCellValue(0x21, 5, ":");
                        base.mExcelView.setCellValue(0x21, 8, "Blackheath Rd");
                        base.mExcelView.setCellValue(0x21, 11, ":");
                        base.mExcelView.setCellValue(0x22, 8, "Mutley Rd");
                        base.mExcelView.setCellValue(0x22, 11, ":");
                        base.mExcelView.setCellValue(0x23, 1, "'R03");
                        base.mExcelView.setCellValue(0x23, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x23, 4, ":");
                        base.mExcelView.setCellValue(0x23, 5, ":");
                        base.mExcelView.setCellValue(0x23, 8, "Cosmetics");
                        base.mExcelView.setCellValue(0x23, 11, ":");
                        base.mExcelView.setCellValue(0x24, 8, "Tvs's");
                        base.mExcelView.setCellValue(0x24, 11, ":");
                        base.mExcelView.setCellValue(0x25, 1, "'R04");
                        base.mExcelView.setCellValue(0x25, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x25, 4, ":");
                        base.mExcelView.setCellValue(0x25, 5, ":");
                        base.mExcelView.setCellValue(0x25, 8, "Lights");
                        base.mExcelView.setCellValue(0x25, 11, ":");
                        base.mExcelView.setCellValue(0x26, 8, "Plumbing");
                        base.mExcelView.setCellValue(0x26, 11, ":");
                        base.mExcelView.setCellValue(0x27, 1, "'R14");
                        base.mExcelView.setCellValue(0x27, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x27, 4, ":");
                        base.mExcelView.setCellValue(0x27, 5, ":");
                        base.mExcelView.setCellValue(0x27, 8, "Mobile Phones");
                        base.mExcelView.setCellValue(0x27, 11, ":");
                        base.mExcelView.setCellValue(40, 8, "BAR SET UP");
                        base.mExcelView.setCellValue(0x29, 1, "'R15");
                        base.mExcelView.setCellValue(0x29, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x29, 4, ":");
                        base.mExcelView.setCellValue(0x29, 5, ":");
                        base.mExcelView.setCellValue(0x29, 8, "Items");
                        base.mExcelView.setCellValue(0x29, 9, "Staff Member");
                        base.mExcelView.setCellValue(0x29, 11, "Complete");
                        base.mExcelView.setCellValue(0x2a, 8, "Stocked");
                        base.mExcelView.setCellValue(0x2b, 1, "'R16");
                        base.mExcelView.setCellValue(0x2b, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x2b, 4, ":");
                        base.mExcelView.setCellValue(0x2b, 5, ":");
                        base.mExcelView.setCellValue(0x2b, 8, "Glasses");
                        base.mExcelView.setCellValue(0x2c, 8, "Ice");
                        base.mExcelView.setCellValue(0x2d, 1, "'R13");
                        base.mExcelView.setCellValue(0x2d, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x2d, 4, ":");
                        base.mExcelView.setCellValue(0x2d, 5, ":");
                        base.mExcelView.setCellValue(0x2d, 8, "Tot Tray");
                        base.mExcelView.setCellValue(0x2e, 8, "Lemon");
                        for (int num10 = 1; num10 <= 8; num10++)
                        {
                            // The grey fill marks heading cells. The same RGB 217 shade is used
                            // throughout, so any new heading should reuse it to match.
                            base.mExcelView.setCellColor(1, num10, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num11 = 1; num11 <= 10; num11 += 3)
                        {
                            base.mExcelView.setCellColor(2, num11, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num12 = 1; num12 <= 10; num12++)
                        {
                            base.mExcelView.setCellColor(3, num12, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num13 = 8; num13 <= 10; num13++)
                        {
                            base.mExcelView.setCellColor(4, num13, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num14 = 1; num14 <= 6; num14++)
                        {
                            base.mExcelView.setCellColor(10, num14, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // Each right-hand section has a title row and a column-caption row (10/11,
                        // 27/28, 40/41), and both are shaded across columns 8 to 11.
                        for (int num15 = 8; num15 <= 11; num15++)
                        {
                            base.mExcelView.setCellColor(10, num15, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(11, num15, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(0x1b, num15, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(0x1c, num15, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(40, num15, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(0x29, num15, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num16 = 12; num16 <= 0x1a; num16++)
                        {
                            base.mExcelView.setCellColor(num16, 8, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // Only the odd rows, which hold the room labels, are shaded in column 1.
                        // The even free-text rows stay unshaded.
                        for (int num17 = 11; num17 <= 0x2d; num17 += 2)
                        {
                            base.mExcelView.setCellColor(num17, 1, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // Centring is applied to the whole sheet first, and a handful of title
                        // cells are then set back to left alignment. Reversing the order would let
                        // the blanket call overwrite those exceptions.
                        base.mExcelView.setAllContentAlignment(ContentAlignment.MiddleCenter);
                        base.mExcelView.setCellContentAlignment(1, 1, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(1, 8, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(2, 4, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(2, 7, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(3, 5, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(3, 8, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(10, 8, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(0x1b, 8, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(40, 8, ContentAlignment.MiddleLeft);
                        // Wrapping is enabled on the date cell because the long weekday-and-month
                        // format may not fit within column 9.
                        base.mExcelView.setCellWrapText(1, 9);
                    }
                    else if (this.mActiveVenue.VenueID == 0x438a)
                    {
                        // Unlike the other managers' sheet, this one does not call FitToPagesWide
                        // or RemovePageBreaks, so printing follows the sheet's default paging.
                        base.mExcelView.addSheet("GHB Managers Daily");
                        base.mExcelView.SetMargins(0.19, 0.15, 0.3, 0.4);
                        base.mExcelView.setColWidth(1, 8.67);
                        base.mExcelView.setColWidth(2, 11.83);
                        base.mExcelView.setColWidth(3, 11.83);
                        base.mExcelView.setColWidth(4, 11.83);
                        base.mExcelView.setColWidth(5, 11.83);
                        base.mExcelView.setColWidth(6, 11.83);
                        base.mExcelView.setColWidth(7, 9.33);
                        // Columns 8 and 10 are made very narrow (0.91 and 1.5) to act as gutters,
                        // which splits the right-hand table into column 9 and columns 10 to 12.
                        base.mExcelView.setColWidth(8, 0.91);
                        base.mExcelView.setColWidth(9, 18.17);
                        base.mExcelView.setColWidth(10, 1.5);
                        base.mExcelView.setColWidth(11, 19.67);
                        base.mExcelView.setColWidth(12, 9.67);
                        base.mExcelView.setRowHeight(1, 15.75);
                        base.mExcelView.setRowHeight(2, 18.0);
                        base.mExcelView.setRowHeight(3, 11.25);
                        base.mExcelView.setRowHeight(4, 18.75);
                        base.mExcelView.setRowHeight(5, 18.75);
                        base.mExcelView.setRowHeight(6, 18.75);
                        base.mExcelView.setRowHeight(7, 18.75);
                        base.mExcelView.setRowHeight(8, 10.5);
                        base.mExcelView.setRowHeight(9, 11.25);
                        base.mExcelView.setRowHeight(10, 23.0);
                        base.mExcelView.setRowHeight(11, 23.0);
                        base.mExcelView.setRowHeight(12, 23.0);
                        base.mExcelView.setRowHeight(13, 23.0);
                        base.mExcelView.setRowHeight(14, 23.0);
                        base.mExcelView.setRowHeight(15, 23.0);
                        base.mExcelView.setRowHeight(0x10, 23.0);
                        base.mExcelView.setRowHeight(0x11, 23.0);
                        base.mExcelView.setRowHeight(0x12, 23.0);
                        base.mExcelView.setRowHeight(0x13, 23.0);
                        base.mExcelView.setRowHeight(20, 23.0);
                        base.mExcelView.setRowHeight(0x15, 23.0);
                        base.mExcelView.setRowHeight(0x16, 23.0);
                        base.mExcelView.setRowHeight(0x17, 23.0);
                        base.mExcelView.setRowHeight(0x18, 23.0);
                        base.mExcelView.setRowHeight(0x19, 23.0);
                        base.mExcelView.setRowHeight(0x1a, 23.0);
                        base.mExcelView.setRowHeight(0x1b, 23.0);
                        base.mExcelView.setRowHeight(0x1c, 22.5);
                        base.mExcelView.setRowHeight(0x1d, 9.0);
                        base.mExcelView.setRowHeight(30, 9.75);
                        base.mExcelView.setRowHeight(0x1f, 9.75);
                        base.mExcelView.setRowHeight(0x20, 17.25);
                        base.mExcelView.setRowHeight(0x21, 17.25);
                        base.mExcelView.setRowHeight(0x22, 17.25);
                        base.mExcelView.setRowHeight(0x23, 16.5);
                        base.mExcelView.setRowHeight(0x24, 16.5);
                        base.mExcelView.setRowHeight(0x25, 8.25);
                        base.mExcelView.setRowHeight(0x26, 16.5);
                        base.mExcelView.setRowHeight(0x27, 16.5);
                        base.mExcelView.setRowHeight(40, 36.0);
                        base.mExcelView.setRowHeight(0x29, 11.25);
                        base.mExcelView.setRowHeight(0x2a, 11.25);
                        base.mExcelView.setRowHeight(0x2b, 11.25);
                        base.mExcelView.setRowHeight(0x2c, 11.25);
                        base.mExcelView.setRowHeight(0x2d, 11.25);
                        base.mExcelView.setRowHeight(0x2e, 11.25);
                        // The outer frame spans rows 1 to 40 and columns 1 to 12. The inner
                        // outlines and grids that follow are drawn on top of it for each block.
                        base.mExcelView.setBorderOutsideThin(1, 1, 40, 12, Color.Black);
                        base.mExcelView.setBorderOutsideThin(9, 1, 0x1c, 7, Color.Black);
                        base.mExcelView.setBorderOutsideThin(1, 1, 1, 12, Color.Black);
                        base.mExcelView.setBorderOutsideThin(2, 2, 2, 3, Color.Black);
                        base.mExcelView.setBorderOutsideThin(4, 2, 4, 3, Color.Black);
                        base.mExcelView.setBorderOutsideThin(5, 2, 5, 3, Color.Black);
                        base.mExcelView.setBorderOutsideThin(6, 2, 6, 3, Color.Black);
                        base.mExcelView.setBorderOutsideThin(7, 2, 7, 3, Color.Black);
                        base.mExcelView.setBordersThin(2, 1, 7, 1, Color.Black);
                        base.mExcelView.setBordersThin(2, 4, 2, 12, Color.Black);
                        base.mExcelView.setBordersThin(3, 4, 7, 7, Color.Black);
                        base.mExcelView.setBorderOutsideThin(9, 1, 9, 7, Color.Black);
                        base.mExcelView.setBorderOutsideThin(9, 9, 9, 12, Color.Black);
                        base.mExcelView.setBordersThin(10, 1, 10, 7, Color.Black);
                        // Room rows are gridded only on the odd rows from 11 to 27. The even row
                        // below each one gets no inner borders, which leaves it as an open note
                        // line inside the room block's outline.
                        for (int num18 = 11; num18 <= 0x1b; num18 += 2)
                        {
                            base.mExcelView.setBordersThin(num18, 1, num18, 7, Color.Black);
                        }
                        base.mExcelView.setBordersThin(10, 9, 0x1c, 12, Color.Black);
                        base.mExcelView.setBorderOutsideThin(30, 1, 30, 3, Color.Black);
                        base.mExcelView.setBorderOutsideThin(0x26, 1, 0x26, 3, Color.Black);
                        base.mExcelView.setBorderOutsideThin(30, 5, 30, 12, Color.Black);
                        base.mExcelView.setBorderOutsideThin(0x1f, 5, 40, 12, Color.Black);
                        base.mExcelView.setBorderOutsideThin(0x27, 1, 0x27, 2, Color.Black);
                        base.mExcelView.setBorderOutsideThin(40, 1, 40, 2, Color.Black);
                        base.mExcelView.setBordersThin(0x27, 3, 40, 3, Color.Black);
                        base.mExcelView.setBordersThin(0x1f, 1, 0x24, 3, Color.Black);
                        base.mExcelView.mergeAndCenter(1, 7, 1, 12);
                        base.mExcelView.mergeAndCenter(2, 2, 2, 3);
                        base.mExcelView.mergeAndCenter(2, 5, 2, 7);
                        base.mExcelView.mergeAndCenter(2, 8, 2, 9);
                        base.mExcelView.mergeAndCenter(2, 10, 2, 12);
                        base.mExcelView.mergeAndCenter(3, 2, 3, 3);
                        base.mExcelView.mergeAndCenter(3, 5, 3, 7);
                        base.mExcelView.mergeAndCenter(4, 5, 6, 5);
                        base.mExcelView.mergeAndCenter(4, 6, 6, 7);
                        base.mExcelView.mergeAndCenter(7, 6, 7, 7);
                        base.mExcelView.mergeAndCenter(10, 6, 10, 7);
                        for (int num19 = 11; num19 <= 0x1b; num19 += 2)
                        {
                            base.mExcelView.mergeAndCenter(num19, 6, num19, 7);
                        }
                        // Columns 10 and 11 are merged on every common-area row from 10 to 28, so
                        // the housekeeper's name sits in column 10 and the completion mark in
                        // column 12.
                        for (int num20 = 10; num20 <= 0x1c; num20++)
                        {
                            base.mExcelView.mergeAndCenter(num20, 10, num20, 11);
                        }
                        // The Complete column of the bar table is merged down rows 32 to 36 into a
                        // single completion cell, with its colon prompt written in the top cell.
                        base.mExcelView.mergeAndCenter(0x20, 3, 0x24, 3);
                        base.mExcelView.mergeAndCenter(0x27, 1, 0x27, 2);
                        base.mExcelView.mergeAndCenter(40, 1, 40, 2);
                        base.mExcelView.setRowFontBold(1);
                        for (int num21 = 4; num21 <= 7; num21++)
                        {
                            base.mExcelView.setCellFontBold(num21, 4);
                        }
                        for (int num22 = 11; num22 <= 0x1b; num22 += 2)
                        {
                            base.mExcelView.setCellFontBold(num22, 4);
                            base.mExcelView.setCellFontBold(num22, 5);
                        }
                        for (int num23 = 11; num23 <= 0x1c; num23++)
                        {
                            base.mExcelView.setCellFontBold(num23, 12);
                        }
                        base.mExcelView.setCellFontBold(0x20, 3);
                        base.mExcelView.setCellFontBold(40, 3);
                        base.mExcelView.setCellFontSize(1, 1, 12);
                        base.mExcelView.setCellFontSize(1, 6, 12);
                        base.mExcelView.setCellFontSize(1, 7, 10);
                        base.mExcelView.setCellValue(1, 1, "GHB : MANAGERS DAILY SHEET");
                        base.mExcelView.setCellValue(1, 6, "DATE :");
                        base.mExcelView.setCellFormat(1, 7, "dddd, d MMMM, yyyy");
                        base.mExcelView.setCellValue(1, 7, this.mStartDate.AddDays(1.0).ToString("dddd, d MMMM, yyyy"));
                        base.mExcelView.setCellValue(2, 1, "7am - 7pm");
                        base.mExcelView.setCellValue(2, 4, "10am - 8pm");
                        base.mExcelView.setCellValue(2, 8, "7pm to 7am");
                        base.mExcelView.setCellValue(3, 1, "B/Fast:");
                        base.mExcelView.setCellValue(3, 2, "HOUSE KEEPER:");
                        base.mExcelView.setCellValue(3, 4, "Complete");
                        base.mExcelView.setCellValue(3, 5, "LAUNDRY");
                        base.mExcelView.setCellValue(4, 1, "Cook");
                        base.mExcelView.setCellValue(4, 4, ":");
                        base.mExcelView.setCellValue(4, 5, "Person:");
                        base.mExcelView.setCellValue(5, 1, "Server 1");
                        base.mExcelView.setCellValue(5, 4, ":");
                        base.mExcelView.setCellValue(6, 1, "Server 2");
                        base.mExcelView.setCellValue(6, 4, ":");
                        base.mExcelView.setCellValue(7, 1, "Scullery");
                        base.mExcelView.setCellValue(7, 4, ":");
                        base.mExcelView.setCellValue(7, 5, "Load:");
                        base.mExcelView.setCellValue(9, 1, "ROOMS");
                        base.mExcelView.setCellValue(9, 9, "COMMON AREAS");
                        base.mExcelView.setCellValue(10, 1, "Room");
                        base.mExcelView.setCellValue(10, 2, "Status");
                        base.mExcelView.setCellValue(10, 3, "H/K's");
                        base.mExcelView.setCellValue(10, 4, "Start");
                        base.mExcelView.setCellValue(10, 5, "Complete");
                        base.mExcelView.setCellValue(10, 6, "C/T/L/P/M/I");
                        base.mExcelView.setCellValue(10, 9, "Area");
                        base.mExcelView.setCellValue(10, 10, "H/K's");
                        base.mExcelView.setCellValue(10, 12, "Complete");
                        // The leading apostrophe forces the room label to be kept as text exactly
                        // as written.
                        base.mExcelView.setCellValue(11, 1, "'Isabella");
                        base.mExcelView.setCellValue(11, 2, "CO   M    E");
                        base.mExcelView.setCellValue(11, 4, ":");
                        base.mExcelView.setCellValue(11, 5, ":");
                        base.mExcelView.setCellValue(11, 9, "Downstairs");
                        base.mExcelView.setCellValue(11, 12, ":");
                        base.mExcelView.setCellValue(12, 9, "3 x Tea Stations");
                        base.mExcelView.setCellValue(12, 12, ":");
                        base.mExcelView.setCellValue(13, 1, "'Emily");
                        base.mExcelView.setCellValue(13, 2, "CO   M    E");
                        base.mExcelView.setCellValue(13, 4, ":");
                        base.mExcelView.setCellValue(13, 5, ":");
                        base.mExcelView.setCellValue(13, 9, "Mountain Terrace");
                        base.mExcelView.setCellValue(13, 12, ":");
                        base.mExcelView.setCellValue(14, 9, "Staircase");
                        base.mExcelView.setCellValue(14, 12, ":");
                        base.mExcelView.setCellValue(15, 1, "'Caroline");
                        base.mExcelView.setCellValue(15, 2, "CO   M    E");
                        base.mExcelView.setCellValue(15, 4, ":");
                        base.mExcelView.setCellValue(15, 5, ":");
                        base.mExcelView.setCellValue(15, 9, "Windows");
                        base.mExcelView.setCellValue(15, 12, ":");
                        base.mExcelView.setCellValue(0x10, 9, "Pool Decking");
                        base.mExcelView.setCellValue(0x10, 12, ":");
                        base.mExcelView.setCellValue(0x11, 1, "'Sue");
                        base.mExcelView.setCellValue(0x11, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x11, 4, ":");
                        base.mExcelView.setCellValue(0x11, 5, ":");
                        base.mExcelView.setCellValue(0x11, 9, "Pool");
                        base.mExcelView.setCellValue(0x11, 12, ":");
                        base.mExcelView.setCellValue(0x12, 9, "Staff / Guest Loo");
                        base.mExcelView.setCellValue(0x12, 12, ":");
                        base.mExcelView.setCellValue(0x13, 1, "'Ash");
                        base.mExcelView.setCellValue(0x13, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x13, 4, ":");
                        base.mExcelView.setCellValue(0x13, 5, ":");
                        base.mExcelView.setCellValue(0x13, 9, "Kitchen");
                        base.mExcelView.setCellValue(0x13, 12, ":");
                        base.mExcelView.setCellValue(20, 9, "Bin Store ");
                        base.mExcelView.setCellValue(20, 12, ":");
                        base.mExcelView.setCellValue(0x15, 1, "'Joy");
                        base.mExcelView.setCellValue(0x15, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x15, 4, ":");
                        base.mExcelView.setCellValue(0x15, 5, ":");
                        base.mExcelView.setCellValue(0x15, 9, "Parking Lot");
                        base.mExcelView.setCellValue(0x15, 12, ":");
                        base.mExcelView.setCellValue(0x16, 12, ":");
                        base.mExcelView.setCellValue(0x16, 9, "Garden Areas");
                        base.mExcelView.setCellValue(0x17, 1, "'Dulcie");
                        base.mExcelView.setCellValue(0x17, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x17, 4, ":");
                        base.mExcelView.setCellValue(0x17, 5, ":");
                        base.mExcelView.setCellValue(0x17, 12, ":");
                        base.mExcelView.setCellValue(0x18, 12, ":");
                        base.mExcelView.setCellValue(0x19, 1, "'Liese");
                        base.mExcelView.setCellValue(0x19, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x19, 4, ":");
                        base.mExcelView.setCellValue(0x19, 5, ":");
                        base.mExcelView.setCellValue(0x19, 12, ":");
                        base.mExcelView.setCellValue(0x1a, 12, ":");
                        base.mExcelView.setCellValue(0x1b, 1, "'POD");
                        base.mExcelView.setCellValue(0x1b, 2, "CO   M    E");
                        base.mExcelView.setCellValue(0x1b, 4, ":");
                        base.mExcelView.setCellValue(0x1b, 5, ":");
                        base.mExcelView.setCellValue(0x1b, 12, ":");
                        base.mExcelView.setCellValue(0x1c, 12, ":");
                        base.mExcelView.setCellValue(30, 1, "BAR SET UP");
                        base.mExcelView.setCellValue(30, 5, "MAINTENANCE");
                        base.mExcelView.setCellValue(0x1f, 1, "Items");
                        base.mExcelView.setCellValue(0x1f, 2, "Person");
                        base.mExcelView.setCellValue(0x1f, 3, "Complete");
                        base.mExcelView.setCellValue(0x20, 1, "Stocked");
                        base.mExcelView.setCellValue(0x20, 3, ":");
                        base.mExcelView.setCellValue(0x21, 1, "Glasses");
                        base.mExcelView.setCellValue(0x22, 1, "Ice");
                        base.mExcelView.setCellValue(0x23, 1, "Tot Tray");
                        base.mExcelView.setCellValue(0x24, 1, "Lemon");
                        base.mExcelView.setCellValue(0x26, 1, "SHOPPING");
                        base.mExcelView.setCellValue(0x27, 1, "Person");
                        base.mExcelView.setCellValue(0x27, 3, "Complete");
                        base.mExcelView.setCellValue(40, 3, ":");
                        // White fill is placed over the gutter and blank areas so that no
                        // gridlines print there and the separate blocks stand apart on the page.
                        for (int num24 = 3; num24 <= 8; num24++)
                        {
                            for (int num25 = 8; num25 <= 12; num25++)
                            {
                                base.mExcelView.setCellColor(num24, num25, Color.White);
                            }
                        }
                        for (int num26 = 1; num26 <= 7; num26++)
                        {
                            base.mExcelView.setCellColor(8, num26, Color.White);
                        }
                        // Column 4 from rows 30 to 40 is filled white as a gap between the bar and
                        // shopping tables on the left and the maintenance block on the right.
                        for (int num27 = 30; num27 <= 40; num27++)
                        {
                            base.mExcelView.setCellColor(num27, 4, Color.White);
                        }
                        for (int num28 = 0x1f; num28 <= 40; num28++)
                        {
                            for (int num29 = 5; num29 <= 12; num29++)
                            {
                                base.mExcelView.setCellColor(num28, num29, Color.White);
                            }
                        }
                        for (int num30 = 1; num30 <= 6; num30++)
                        {
                            base.mExcelView.setCellColor(1, num30, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        base.mExcelView.setCellColor(2, 1, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        base.mExcelView.setCellColor(2, 4, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        base.mExcelView.setCellColor(2, 8, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        for (int num31 = 1; num31 <= 7; num31++)
                        {
                            base.mExcelView.setCellColor(3, num31, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(9, num31, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(10, num31, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num32 = 9; num32 <= 12; num32++)
                        {
                            base.mExcelView.setCellColor(9, num32, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(10, num32, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num33 = 11; num33 <= 0x1c; num33++)
                        {
                            base.mExcelView.setCellColor(num33, 9, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // The room labels on odd rows 11 to 27 are shaded, and the even note rows
                        // are not.
                        for (int num34 = 11; num34 <= 0x1b; num34 += 2)
                        {
                            base.mExcelView.setCellColor(num34, 1, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num35 = 1; num35 <= 3; num35++)
                        {
                            base.mExcelView.setCellColor(30, num35, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(0x1f, num35, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(0x26, num35, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            base.mExcelView.setCellColor(0x27, num35, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num36 = 0x20; num36 <= 0x24; num36++)
                        {
                            base.mExcelView.setCellColor(num36, 1, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int num37 = 5; num37 <= 12; num37++)
                        {
                            base.mExcelView.setCellColor(30, num37, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // The sheet-wide centring must come before the per-cell left alignments,
                        // or it would undo them.
                        base.mExcelView.setAllContentAlignment(ContentAlignment.MiddleCenter);
                        base.mExcelView.setCellContentAlignment(1, 1, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(1, 6, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(1, 7, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(9, 1, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(9, 9, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(30, 1, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(30, 5, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(0x26, 1, ContentAlignment.MiddleLeft);
                        base.mExcelView.setCellContentAlignment(0x27, 1, ContentAlignment.MiddleLeft);
                        // Wrapping is set on column 7 here because this sheet's date sits in
                        // column 7, not column 9.
                        base.mExcelView.setCellWrapText(1, 7);
                    }
                    if (this.mActiveVenue.VenueID == 0x438a)
                    {
                        // This venue adds only one extra sheet, so the house list is treated as
                        // sheet 1 rather than 2 as in the generic case.
                        base.mExcelView.setActiveSheet(1);
                        // The adult meal count is reset each time the header is built. Values left
                        // from an earlier call would otherwise carry into this day's count.
                        this.mealAdults = 0;
                        base.mExcelView.FitToPagesWide();
                        base.mExcelView.SetMargins(1.0, 0.0, 0.0, 0.0);
                        base.mExcelView.setPageOrientation(true);
                        this.mRow = 1;
                        this.mCol = 1;
                        base.mExcelView.setRowFontBold(this.mRow);
                        base.mExcelView.setRowHeight(this.mRow, 0x10);
                        base.mExcelView.setRowFontSize(this.mRow, 14);
                        // The border width follows mStayColumns.Count, so it spans however many
                        // stay columns the list has. The other venue branch uses a fixed 13
                        // columns, and the generic branch uses 16.
                        base.mExcelView.setBorderOutsideThin(this.mRow, 1, this.mRow, this.mStayColumns.Count, Color.Black);
                        base.mExcelView.setCellValue(this.mRow, 1, "BREAKFAST: ");
                        base.mExcelView.mergeAndCenter(this.mRow, 1, this.mRow, 2);
                        base.mExcelView.setCellValue(this.mRow, 4, this.mActiveVenue.Name);
                        base.mExcelView.setCellValue(this.mRow, 7, "STAY:");
                        base.mExcelView.setCellFormat(this.mRow, 8, "dd MMMM yyyy");
                        base.mExcelView.setCellAlignment(this.mRow, 8, HorizontalAlignment.Center);
                        // Breakfast (the stay date) is the start date plus one day, and dinner is
                        // the start date itself. The breakfast column is again the day after the
                        // dinner column.
                        base.mExcelView.setCellValue(this.mRow, 8, this.mStartDate.AddDays(1.0).ToString("dd MMMM yyyy"));
                        base.mExcelView.setCellValue(this.mRow, 9, "DINNER: ");
                        base.mExcelView.mergeAndCenter(this.mRow, 9, this.mRow, 10);
                        base.mExcelView.setCellFormat(this.mRow, 11, "dd MMMM yyyy");
                        base.mExcelView.setCellValue(this.mRow, 11, this.mStartDate.AddDays(0.0).ToString("dd MMMM yyyy"));
                        base.mExcelView.mergeAndCenter(this.mRow, 11, this.mRow, 13);
                        this.mRow++;
                        this.mRow++;
                        this.mRow++;
                        base.mExcelView.setRowHeight(this.mRow, 11.25);
                        base.mExcelView.setRowFontSize(this.mRow, 8);
                        // mRow was advanced to 4 only so that row 4 could be given its small
                        // height and font. It is then reset to 2, so the caller's rows start
                        // directly under the header.
                        this.mRow = 2;
                        return;
                    }
                    if (this.mActiveVenue.VenueID == 0x3e13)
                    {
                        base.mExcelView.setActiveSheet(1);
                        this.mealAdults = 0;
                        base.mExcelView.FitToPagesWide();
                        // This venue uses a wider first margin (2.0) than the other branches
                        // (1.0).
                        base.mExcelView.SetMargins(2.0, 0.0, 0.0, 0.0);
                        base.mExcelView.setPageOrientation(true);
                        this.mRow = 1;
                        this.mCol = 1;
                        base.mExcelView.setRowFontBold(this.mRow);
                        base.mExcelView.setRowHeight(this.mRow, 0x10);
                        base.mExcelView.setRowFontSize(this.mRow, 14);
                        // The border is fixed at 13 columns, which matches the dinner date merged
                        // across columns 11 to 13.
                        base.mExcelView.setBorderOutsideThin(this.mRow, 1, this.mRow, 13, Color.Black);
                        base.mExcelView.setCellValue(this.mRow, 1, "BREAKFAST: ");
                        base.mExcelView.mergeAndCenter(this.mRow, 1, this.mRow, 2);
                        base.mExcelView.setCellValue(this.mRow, 4, this.mActiveVenue.Name);
                        base.mExcelView.setCellValue(this.mRow, 7, "STAY:");
                        base.mExcelView.setCellFormat(this.mRow, 8, "dd MMMM yyyy");
                        base.mExcelView.setCellAlignment(this.mRow, 8, HorizontalAlignment.Center);
                        base.mExcelView.setCellValue(this.mRow, 8, this.mStartDate.AddDays(1.0).ToString("dd MMMM yyyy"));
                        base.mExcelView.setCellValue(this.mRow, 9, "DINNER: ");
                        base.mExcelView.mergeAndCenter(this.mRow, 9, this.mRow, 10);
                        base.mExcelView.setCellFormat(this.mRow, 11, "dd MMMM yyyy");
                        base.mExcelView.setCellValue(this.mRow, 11, this.mStartDate.ToString("dd MMMM yyyy"));
                        base.mExcelView.mergeAndCenter(this.mRow, 11, this.mRow, 13);
                        this.mRow++;
                        base.mExcelView.setRowHeight(this.mRow, 11.25);
                        base.mExcelView.setRowFontSize(this.mRow, 8);
                        // Row 2 holds the dinner-booking captions under the dinner header, in
                        // columns 9 to 13.
                        base.mExcelView.setCellValue(this.mRow, 9, "Restaurant: ");
                        base.mExcelView.setCellValue(this.mRow, 10, "Pax: ");
                        base.mExcelView.setCellValue(this.mRow, 11, "Times: ");
                        base.mExcelView.setCellValue(this.mRow, 12, "Taxi: ");
                        base.mExcelView.setCellValue(this.mRow, 13, "Time in: ");
                        // This venue's header uses only rows 1 and 2, and mRow is set back to 1
                        // before returning. Any change here must stay in step with where the
                        // caller expects its first data row to land.
                        this.mRow = 1;
                        return;
                    }
                    // Index 2 is used here, while the two dedicated venues use index 1. Which
                    // sheet this is depends on how addSheet orders the sheets it adds above, so
                    // adding or removing an addSheet call changes which sheet gets the house-list
                    // header.
                    base.mExcelView.setActiveSheet(2);
                    this.mealAdults = 0;
                    base.mExcelView.FitToPagesWide();
                    base.mExcelView.SetMargins(1.0, 0.0, 0.0, 0.0);
                    base.mExcelView.setPageOrientation(true);
                    this.mRow = 1;
                    this.mCol = 1;
                    // printEstHeaderInfo is called after mRow is set to 1, so whatever it writes
                    // is positioned relative to that row before the breakfast header uses the same
                    // mRow.
                    this.printEstHeaderInfo();
                    base.mExcelView.setRowFontBold(this.mRow);
                    base.mExcelView.setRowFontSize(this.mRow, 16);
                    base.mExcelView.setBorderOutsideThin(this.mRow, 1, this.mRow, 16, Color.Black);
                    base.mExcelView.setCellValue(this.mRow, 1, "BREAKFAST: ");
                    base.mExcelView.mergeAndCenter(this.mRow, 1, this.mRow, 2);
                    base.mExcelView.setCellFormat(this.mRow, 10, "dd MMMM yyyy");
                    base.mExcelView.setCellValue(this.mRow, 10, this.mStartDate.ToString("dd MMMM yyyy"));
                    base.mExcelView.mergeAndCenter(this.mRow, 10, this.mRow, 11);
                    base.mExcelView.setCellValue(this.mRow, 12, "DINNER: ");
                    base.mExcelView.mergeAndCenter(this.mRow, 12, this.mRow, 13);
                    base.mExcelView.setCellFormat(this.mRow, 14, "dd MMMM yyyy");
                    // On the generic sheet the breakfast date is the start date and the dinner
                    // date is the day before. On the two dedicated venues both dates are shifted
                    // forward one day. In every case breakfast is one day after dinner, so with a
                    // start date of 10 March, breakfast is 10 March and dinner is 9 March.
                    base.mExcelView.setCellValue(this.mRow, 14, this.mStartDate.AddDays(-1.0).ToString("dd MMMM yyyy"));
                    base.mExcelView.mergeAndCenter(this.mRow, 14, this.mRow, 16);
                    this.mRow++;
                    this.mRow++;
                    this.mRow++;
                    // Columns 12 to 16 are sized and given an 8-point font as whole columns. The
                    // dinner-booking entries the caller writes later in these columns therefore
                    // inherit the small font.
                    base.mExcelView.setColWidth(12, 30);
                    base.mExcelView.setColFontSize(12, 8);
                    base.mExcelView.setCellValue(this.mRow, 12, "Restaurant: ");
                    base.mExcelView.setColWidth(13, 10);
                    base.mExcelView.setColFontSize(13, 8);
                    base.mExcelView.setCellValue(this.mRow, 13, "Pax: ");
                    base.mExcelView.setColWidth(14, 10);
                    base.mExcelView.setColFontSize(14, 8);
                    base.mExcelView.setCellValue(this.mRow, 14, "Times: ");
                    base.mExcelView.setColWidth(15, 15);
                    base.mExcelView.setColFontSize(15, 8);
                    base.mExcelView.setCellValue(this.mRow, 15, "Taxi: ");
                    base.mExcelView.setColWidth(16, 10);
                    base.mExcelView.setColFontSize(16, 8);
                    base.mExcelView.setCellValue(this.mRow, 16, "Time in: ");
                    // The caller continues writing from row 3, not from the row 4 that was just
                    // formatted. The header occupies row 1, and row 4 already carries the
                    // restaurant labels and the column widths for columns 12 to 16.
                    this.mRow = 3;
                    return;
                }
                // The footer borders run from row 6 to two rows above the current mRow, which is
                // left by the caller after the last data row. The test skips them when that span
                // would be empty or inverted. For example, mRow = 7 gives an end row of 5, which
                // is below the start row of 6, so no borders are drawn.
                if (this.mRow - 2 >= 6)
                {
                    base.mExcelView.setBordersThin(6, 1, this.mRow - 2, 16, Color.Black);
                }
                // The notes row is placed two rows below mRow, which leaves one blank row between
                // the last bordered data row and the footer.
                base.mExcelView.setRowFontBold(this.mRow + 2);
                // Column 12 is widened again here, so the footer's Restaurant cell has room even
                // if the column was resized after the header was built.
                base.mExcelView.setColWidth(12, 30);
                base.mExcelView.setCellValue(this.mRow + 2, 11, "Notes: ");
                base.mExcelView.setCellValue(this.mRow + 2, 12, "Restaurant: ");
                base.mExcelView.setCellValue(this.mRow + 2, 13, "Pax: ");
                base.mExcelView.setCellValue(this.mRow + 2, 14, "Times: ");
                base.mExcelView.setCellValue(this.mRow + 2, 15, "Taxi: ");
                base.mExcelView.setCellValue(this.mRow + 2, 16, "Time in: ");
            }
        }
    }
}
