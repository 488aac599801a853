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
                        this.mExcelView.addSheet("Meals");
                        this.mExcelView.addSheet("HK Daily");
                        this.mExcelView.FitToPagesWide();
                        this.mExcelView.SetMargins(1.0, 0.0, 0.0, 0.0);
                        this.mExcelView.setPageOrientation(true);
                        this.mRow = 1;
                        this.mCol = 1;
                        // The two bordered blocks cover rows 1 to 11. That is the date row, the
                        // heading row, six labelled duty rows (rows 3 to 8) and three blank rows
                        // (rows 9 to 11) added further down. Column 3 is left outside both blocks
                        // as a gap.
                        this.mExcelView.setBordersThin(1, 1, 11, 2, Color.Black);
                        this.mExcelView.setBordersThin(1, 4, 11, 7, Color.Black);
                        this.mExcelView.setRowFontBold(this.mRow);
                        this.mExcelView.setRowHeight(this.mRow, 30);
                        this.mExcelView.setRowFontSize(this.mRow, 20);
                        // The date is written as a formatted string into a cell that has already
                        // been given a date format. The format is applied first so that Excel's
                        // own conversion of the string is displayed in the same pattern.
                        this.mExcelView.setCellFormat(this.mRow, this.mCol, "dd MMMM yyyy");
                        this.mExcelView.mergeAndCenter(1, 1, 1, 2);
                        this.mExcelView.setCellValue(this.mRow++, this.mCol, this.mStartDate.ToString("dd MMMM yyyy"));
                        this.mExcelView.setRowFontBold(this.mRow);
                        this.mExcelView.setRowHeight(this.mRow, 0x12);
                        this.mExcelView.setRowFontSize(this.mRow, 10);
                        this.mExcelView.setColWidth(this.mCol, 20);
                        this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        this.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, "PRE-BREAKFAST");
                        this.mExcelView.setColWidth(this.mCol, 0x17);
                        this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        this.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, "BREAKFAST");
                        // Column 3 gets no heading; it is a narrow spacer that separates the meal
                        // columns from the housekeeping columns.
                        this.mExcelView.setColWidth(this.mCol++, 5);
                        this.mExcelView.setColWidth(this.mCol, 0x17);
                        this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        this.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, "HK");
                        this.mExcelView.setColWidth(this.mCol, 60);
                        this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        this.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, "ROOMS");
                        this.mExcelView.setColWidth(this.mCol, 30);
                        this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        this.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, "EXTRA DUTIES");
                        this.mExcelView.setColWidth(this.mCol, 0x17);
                        this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        this.mExcelView.setColAlignmentVertical(this.mCol, VerticalAlignment.Center);
                        this.mExcelView.setCellValue(this.mRow++, this.mCol++, "LATE SHIFT");
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        this.mExcelView.setRowHeight(this.mRow, 0x44);
                        // Duty labels go in column 2 (BREAKFAST), not column 1. mRow advances
                        // after each one so that every role gets its own tall 68-point row.
                        this.mExcelView.setCellValue(this.mRow++, 2, "CHEF");
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        this.mExcelView.setRowHeight(this.mRow, 0x44);
                        this.mExcelView.setCellValue(this.mRow++, 2, "WAITER 1");
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        this.mExcelView.setRowHeight(this.mRow, 0x44);
                        this.mExcelView.setCellValue(this.mRow++, 2, "WAITER 2");
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        this.mExcelView.setRowHeight(this.mRow, 0x44);
                        this.mExcelView.setCellValue(this.mRow++, 2, "SCULLERY");
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        this.mExcelView.setRowHeight(this.mRow, 0x44);
                        this.mExcelView.setCellValue(this.mRow++, 2, "RUNNER");
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        this.mExcelView.setRowHeight(this.mRow, 0x44);
                        this.mExcelView.setCellValue(this.mRow++, 2, "POOL");
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        // These three rows have no label and are given the same height as the duty
                        // rows, as blank lines for extra entries. They end the bordered block at
                        // row 11.
                        this.mExcelView.setRowHeight(this.mRow++, 0x44);
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        this.mExcelView.setRowHeight(this.mRow++, 0x44);
                        this.mExcelView.setRowFontSize(this.mRow, 12);
                        this.mExcelView.setRowHeight(this.mRow++, 0x44);
                        // After the headings loop mCol is 8, so this sets the width of the first
                        // column to the right of LATE SHIFT.
                        this.mExcelView.setColWidth(this.mCol, 0x15);
                    }
                    if (this.mActiveVenue.VenueID == 0x3e13)
                    {
                        this.mExcelView.addSheet("Duty Managers Daily");
                        this.mExcelView.FitToPagesWide();
                        this.mExcelView.SetMargins(0.19, 0.15, 0.3, 0.4);
                        // This sheet removes page breaks after fitting to one page wide, so that
                        // the 46 fixed rows are not split by breaks chosen from the default
                        // layout.
                        this.mExcelView.RemovePageBreaks();
                        this.mExcelView.setColWidth(1, 11.0);
                        this.mExcelView.setColWidth(2, 11.0);
                        this.mExcelView.setColWidth(3, 16.0);
                        this.mExcelView.setColWidth(4, 11.0);
                        this.mExcelView.setColWidth(5, 11.67);
                        this.mExcelView.setColWidth(6, 11.0);
                        this.mExcelView.setColWidth(7, 9.67);
                        this.mExcelView.setColWidth(8, 12.17);
                        this.mExcelView.setColWidth(9, 8.5);
                        this.mExcelView.setColWidth(10, 9.5);
                        this.mExcelView.setColWidth(11, 18.17);
                        // Row heights are fixed for every row up to 46, which is the last row the
                        // layout uses. Row 9 is kept short (10.5) as a gap between the duty block
                        // and the room table.
                        this.mExcelView.setRowHeight(1, 15.75);
                        this.mExcelView.setRowHeight(2, 18.0);
                        this.mExcelView.setRowHeight(3, 18.75);
                        this.mExcelView.setRowHeight(4, 18.75);
                        this.mExcelView.setRowHeight(5, 18.75);
                        this.mExcelView.setRowHeight(6, 18.75);
                        this.mExcelView.setRowHeight(7, 18.75);
                        this.mExcelView.setRowHeight(8, 18.75);
                        this.mExcelView.setRowHeight(9, 10.5);
                        this.mExcelView.setRowHeight(10, 18.75);
                        this.mExcelView.setRowHeight(11, 19.0);
                        this.mExcelView.setRowHeight(12, 19.0);
                        this.mExcelView.setRowHeight(13, 19.0);
                        this.mExcelView.setRowHeight(14, 19.0);
                        this.mExcelView.setRowHeight(15, 19.0);
                        this.mExcelView.setRowHeight(0x10, 19.0);
                        this.mExcelView.setRowHeight(0x11, 19.0);
                        this.mExcelView.setRowHeight(0x12, 19.0);
                        this.mExcelView.setRowHeight(0x13, 19.0);
                        this.mExcelView.setRowHeight(20, 19.0);
                        this.mExcelView.setRowHeight(0x15, 19.0);
                        this.mExcelView.setRowHeight(0x16, 19.0);
                        this.mExcelView.setRowHeight(0x17, 19.0);
                        this.mExcelView.setRowHeight(0x18, 19.0);
                        this.mExcelView.setRowHeight(0x19, 19.0);
                        this.mExcelView.setRowHeight(0x1a, 19.0);
                        this.mExcelView.setRowHeight(0x1b, 19.0);
                        this.mExcelView.setRowHeight(0x1c, 19.0);
                        this.mExcelView.setRowHeight(0x1d, 19.0);
                        this.mExcelView.setRowHeight(30, 19.0);
                        this.mExcelView.setRowHeight(0x1f, 19.0);
                        this.mExcelView.setRowHeight(0x20, 19.0);
                        this.mExcelView.setRowHeight(0x21, 19.0);
                        this.mExcelView.setRowHeight(0x22, 19.0);
                        this.mExcelView.setRowHeight(0x23, 19.0);
                        this.mExcelView.setRowHeight(0x24, 19.0);
                        this.mExcelView.setRowHeight(0x25, 19.0);
                        this.mExcelView.setRowHeight(0x26, 19.0);
                        this.mExcelView.setRowHeight(0x27, 19.0);
                        this.mExcelView.setRowHeight(40, 19.0);
                        this.mExcelView.setRowHeight(0x29, 19.0);
                        this.mExcelView.setRowHeight(0x2a, 19.0);
                        this.mExcelView.setRowHeight(0x2b, 19.0);
                        this.mExcelView.setRowHeight(0x2c, 19.0);
                        this.mExcelView.setRowHeight(0x2d, 19.0);
                        this.mExcelView.setRowHeight(0x2e, 18.5);
                        // Row 1 gets only an outline, while rows 2 to 8 get full grids. Column 7
                        // is left out of the Cook-to-Scullery grid in row 8 so that the laundry
                        // area stays open.
                        this.mExcelView.setBorderOutsideThin(1, 1, 1, 11, Color.Black);
                        this.mExcelView.setBordersThin(2, 1, 2, 11, Color.Black);
                        this.mExcelView.setBordersThin(3, 1, 3, 3, Color.Black);
                        this.mExcelView.setBorderOutsideThin(3, 5, 3, 7, Color.Black);
                        this.mExcelView.setBorderOutsideThin(3, 8, 3, 10, Color.Black);
                        this.mExcelView.setBordersThin(4, 1, 7, 10, Color.Black);
                        this.mExcelView.setBordersThin(8, 1, 8, 4, Color.Black);
                        this.mExcelView.setBordersThin(10, 1, 0x2e, 6, Color.Black);
                        this.mExcelView.setBordersThin(10, 8, 0x2e, 11, Color.Black);
                        this.mExcelView.mergeAndCenter(1, 9, 1, 11);
                        this.mExcelView.mergeAndCenter(2, 2, 2, 3);
                        this.mExcelView.mergeAndCenter(2, 5, 2, 6);
                        this.mExcelView.mergeAndCenter(2, 8, 2, 9);
                        this.mExcelView.mergeAndCenter(3, 2, 3, 3);
                        this.mExcelView.mergeAndCenter(4, 2, 4, 3);
                        this.mExcelView.mergeAndCenter(5, 2, 5, 3);
                        this.mExcelView.mergeAndCenter(6, 2, 6, 3);
                        this.mExcelView.mergeAndCenter(7, 2, 7, 3);
                        this.mExcelView.mergeAndCenter(8, 2, 8, 3);
                        // The laundry person and load cells are merged two rows deep or two
                        // columns wide to give space for a handwritten name or count.
                        this.mExcelView.mergeAndCenter(4, 6, 5, 7);
                        this.mExcelView.mergeAndCenter(6, 6, 6, 7);
                        this.mExcelView.mergeAndCenter(7, 6, 7, 7);
                        this.mExcelView.mergeAndCenter(4, 5, 5, 5);
                        // Rows 10, 27 and 40 are section titles (common areas, maintenance, bar
                        // set-up) merged across the whole right-hand table, columns 8 to 11.
                        this.mExcelView.mergeAndCenter(10, 8, 10, 11);
                        this.mExcelView.mergeAndCenter(0x1b, 8, 0x1b, 11);
                        this.mExcelView.mergeAndCenter(40, 8, 40, 11);
                        // In the common-area, maintenance and bar tables, the staff-member column
                        // spans columns 9 to 10 on every row. That is why the values on these rows
                        // are written to column 9 and the completion mark to column 11.
                        for (int row = 11; row <= 0x1a; row++)
                        {
                            this.mExcelView.mergeAndCenter(row, 9, row, 10);
                        }
                        // The split around row 27 only mirrors the section boundaries. Row 27 is
                        // both a maintenance title row and the start of a new 9-to-10 merge, so it
                        // is merged twice.
                        for (int row = 0x1b; row <= 0x27; row++)
                        {
                            this.mExcelView.mergeAndCenter(row, 9, row, 10);
                        }
                        for (int row = 0x29; row <= 0x2e; row++)
                        {
                            this.mExcelView.mergeAndCenter(row, 9, row, 10);
                        }
                        // Each room occupies two rows: the odd row holds the room label and times,
                        // and the even row below it is merged across columns 2 to 6 as a single
                        // free-text line. The rows run from 12 to 46, matching rooms on rows 11 to
                        // 45.
                        for (int row = 12; row <= 0x2e; row += 2)
                        {
                            this.mExcelView.mergeAndCenter(row, 2, row, 6);
                        }
                        this.mExcelView.setRowFontBold(1);
                        for (int row = 4; row <= 8; row++)
                        {
                            this.mExcelView.setCellFontBold(row, 4);
                        }
                        // Bold is applied only on the odd room rows (11 to 45), where the start
                        // and completion times are entered.
                        for (int row = 11; row <= 0x2d; row += 2)
                        {
                            this.mExcelView.setCellFontBold(row, 4);
                        }
                        for (int row = 11; row <= 0x2d; row += 2)
                        {
                            this.mExcelView.setCellFontBold(row, 5);
                        }
                        for (int row = 5; row <= 8; row++)
                        {
                            this.mExcelView.setCellFontBold(row, 10);
                        }
                        for (int row = 12; row <= 0x1a; row++)
                        {
                            this.mExcelView.setCellFontBold(row, 11);
                        }
                        for (int row = 0x1d; row <= 0x27; row++)
                        {
                            this.mExcelView.setCellFontBold(row, 11);
                        }
                        this.mExcelView.setCellFontSize(1, 1, 12);
                        this.mExcelView.setCellFontSize(1, 8, 12);
                        this.mExcelView.setCellFontSize(1, 9, 10);
                        this.mExcelView.setCellValue(1, 1, "GHA: MANAGERS DAILY SHEET");
                        this.mExcelView.setCellValue(1, 8, "DATE :");
                        this.mExcelView.setCellFormat(1, 9, "dddd, d MMMM, yyyy");
                        // The managers' sheet is dated the day after mStartDate, which matches the
                        // breakfast date in the house-list header below and not the start date
                        // itself.
                        this.mExcelView.setCellValue(1, 9, this.mStartDate.AddDays(1.0).ToString("dddd, d MMMM, yyyy"));
                        this.mExcelView.setCellValue(2, 1, "7am - 10am");
                        this.mExcelView.setCellValue(2, 4, "10am to 5pm");
                        this.mExcelView.setCellValue(2, 7, "5pm to 8pm");
                        this.mExcelView.setCellValue(2, 10, "8pm to 7am");
                        this.mExcelView.setCellValue(3, 1, "BREAKFAST");
                        this.mExcelView.setCellValue(3, 2, "Staff Member");
                        this.mExcelView.setCellValue(3, 4, "Complete");
                        this.mExcelView.setCellValue(3, 5, "LAUNDRY");
                        this.mExcelView.setCellValue(3, 8, "SHOPPING");
                        this.mExcelView.setCellValue(4, 1, "Cook");
                        this.mExcelView.setCellValue(4, 4, ":");
                        this.mExcelView.setCellValue(4, 5, "Person");
                        this.mExcelView.setCellValue(4, 8, "Shop");
                        this.mExcelView.setCellValue(4, 9, "Person");
                        this.mExcelView.setCellValue(4, 10, "Complete");
                        this.mExcelView.setCellValue(5, 1, "Server 1");
                        this.mExcelView.setCellValue(5, 4, ":");
                        this.mExcelView.setCellValue(5, 8, "Woolies");
                        this.mExcelView.setCellValue(5, 10, ":");
                        this.mExcelView.setCellValue(6, 1, "Server 2");
                        this.mExcelView.setCellValue(6, 4, ":");
                        this.mExcelView.setCellValue(6, 5, "Load");
                        this.mExcelView.setCellValue(6, 8, "P n P");
                        this.mExcelView.setCellValue(6, 10, ":");
                        this.mExcelView.setCellValue(7, 5, "Backup Person");
                        this.mExcelView.setCellValue(8, 1, "Scullery");
                        this.mExcelView.setCellValue(8, 4, ":");
                        this.mExcelView.setCellValue(10, 1, "Room");
                        this.mExcelView.setCellValue(10, 2, "Status");
                        this.mExcelView.setCellValue(10, 3, "Staff Member");
                        this.mExcelView.setCellValue(10, 4, "Start");
                        this.mExcelView.setCellValue(10, 5, "Complete");
                        this.mExcelView.setCellValue(10, 6, "C/L/M/I");
                        this.mExcelView.setCellValue(10, 8, "COMMON AREAS");
                        // The leading apostrophe makes Excel store the label as literal text, so
                        // entries such as room codes are never reinterpreted as numbers or other
                        // types.
                        this.mExcelView.setCellValue(11, 1, "'R01");
                        // The status cell holds the three status letters spaced out, so a manager
                        // can circle one by hand.
                        this.mExcelView.setCellValue(11, 2, "CO   M    E");
                        // A lone colon is left in each time cell as a prompt for an hours:minutes
                        // entry.
                        this.mExcelView.setCellValue(11, 4, ":");
                        this.mExcelView.setCellValue(11, 5, ":");
                        this.mExcelView.setCellValue(11, 8, "Area");
                        this.mExcelView.setCellValue(11, 9, "Staff Member");
                        this.mExcelView.setCellValue(11, 11, "Complete");
                        this.mExcelView.setCellValue(12, 8, "Reception");
                        this.mExcelView.setCellValue(12, 11, ":");
                        this.mExcelView.setCellValue(13, 1, "'R02");
                        this.mExcelView.setCellValue(13, 2, "CO   M    E");
                        this.mExcelView.setCellValue(13, 4, ":");
                        this.mExcelView.setCellValue(13, 5, ":");
                        this.mExcelView.setCellValue(13, 8, "Lounge/Bar");
                        this.mExcelView.setCellValue(13, 11, ":");
                        this.mExcelView.setCellValue(14, 8, "Deck");
                        this.mExcelView.setCellValue(14, 11, ":");
                        this.mExcelView.setCellValue(15, 1, "'R06");
                        this.mExcelView.setCellValue(15, 2, "CO   M    E");
                        this.mExcelView.setCellValue(15, 4, ":");
                        this.mExcelView.setCellValue(15, 5, ":");
                        this.mExcelView.setCellValue(15, 8, "Tea Station");
                        this.mExcelView.setCellValue(15, 11, ":");
                        this.mExcelView.setCellValue(0x10, 8, "Stairs to Pool");
                        this.mExcelView.setCellValue(0x10, 11, ":");
                        this.mExcelView.setCellValue(0x11, 1, "'R07");
                        this.mExcelView.setCellValue(0x11, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x11, 4, ":");
                        this.mExcelView.setCellValue(0x11, 5, ":");
                        this.mExcelView.setCellValue(0x11, 8, "Pool Area");
                        this.mExcelView.setCellValue(0x11, 11, ":");
                        this.mExcelView.setCellValue(0x12, 8, "Crystal");
                        this.mExcelView.setCellValue(0x12, 11, ":");
                        this.mExcelView.setCellValue(0x13, 1, "'R18");
                        this.mExcelView.setCellValue(0x13, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x13, 4, ":");
                        this.mExcelView.setCellValue(0x13, 5, ":");
                        this.mExcelView.setCellValue(0x13, 8, "Louise");
                        this.mExcelView.setCellValue(0x13, 11, ":");
                        this.mExcelView.setCellValue(20, 8, "Guest Loo");
                        this.mExcelView.setCellValue(20, 11, ":");
                        this.mExcelView.setCellValue(0x15, 1, "'R05");
                        this.mExcelView.setCellValue(0x15, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x15, 4, ":");
                        this.mExcelView.setCellValue(0x15, 5, ":");
                        this.mExcelView.setCellValue(0x15, 8, "Murray");
                        this.mExcelView.setCellValue(0x15, 11, ":");
                        this.mExcelView.setCellValue(0x16, 8, "John's Stoep");
                        this.mExcelView.setCellValue(0x16, 11, ":");
                        this.mExcelView.setCellValue(0x17, 1, "'R08");
                        this.mExcelView.setCellValue(0x17, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x17, 4, ":");
                        this.mExcelView.setCellValue(0x17, 5, ":");
                        this.mExcelView.setCellValue(0x17, 8, "Stairs to R16");
                        this.mExcelView.setCellValue(0x17, 11, ":");
                        this.mExcelView.setCellValue(0x18, 8, "Staff Room");
                        this.mExcelView.setCellValue(0x18, 11, ":");
                        this.mExcelView.setCellValue(0x19, 1, "'R09");
                        this.mExcelView.setCellValue(0x19, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x19, 4, ":");
                        this.mExcelView.setCellValue(0x19, 5, ":");
                        this.mExcelView.setCellValue(0x19, 8, "Staff Loo");
                        this.mExcelView.setCellValue(0x19, 11, ":");
                        this.mExcelView.setCellValue(0x1a, 8, "Under Deck");
                        this.mExcelView.setCellValue(0x1a, 11, ":");
                        this.mExcelView.setCellValue(0x1b, 1, "'R11");
                        this.mExcelView.setCellValue(0x1b, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x1b, 4, ":");
                        this.mExcelView.setCellValue(0x1b, 5, ":");
                        this.mExcelView.setCellValue(0x1b, 8, "MAINTENANCE");
                        this.mExcelView.setCellValue(0x1b, 11, ":");
                        this.mExcelView.setCellValue(0x1c, 8, "Area");
                        this.mExcelView.setCellValue(0x1c, 9, "Staff Member");
                        this.mExcelView.setCellValue(0x1c, 11, "Complete");
                        this.mExcelView.setCellValue(0x1d, 1, "'R10");
                        this.mExcelView.setCellValue(0x1d, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x1d, 4, ":");
                        this.mExcelView.setCellValue(0x1d, 5, ":");
                        this.mExcelView.setCellValue(0x1d, 8, "Pool");
                        this.mExcelView.setCellValue(0x1d, 11, ":");
                        this.mExcelView.setCellValue(30, 8, "Pool Area");
                        this.mExcelView.setCellValue(30, 11, ":");
                        this.mExcelView.setCellValue(0x1f, 1, "'R12");
                        this.mExcelView.setCellValue(0x1f, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x1f, 4, ":");
                        this.mExcelView.setCellValue(0x1f, 5, ":");
                        this.mExcelView.setCellValue(0x1f, 8, "to Rm17");
                        this.mExcelView.setCellValue(0x1f, 11, ":");
                        this.mExcelView.setCellValue(0x20, 8, "to Rm10 Stoep");
                        this.mExcelView.setCellValue(0x20, 11, ":");
                        this.mExcelView.setCellValue(0x21, 1, "'R17");
                        this.mExcelView.setCellValue(0x21, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x21, 4, ":");
                        this.mExcelView.setCellValue(0x21, 5, ":");
                        this.mExcelView.setCellValue(0x21, 8, "Blackheath Rd");
                        this.mExcelView.setCellValue(0x21, 11, ":");
                        this.mExcelView.setCellValue(0x22, 8, "Mutley Rd");
                        this.mExcelView.setCellValue(0x22, 11, ":");
                        this.mExcelView.setCellValue(0x23, 1, "'R03");
                        this.mExcelView.setCellValue(0x23, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x23, 4, ":");
                        this.mExcelView.setCellValue(0x23, 5, ":");
                        this.mExcelView.setCellValue(0x23, 8, "Cosmetics");
                        this.mExcelView.setCellValue(0x23, 11, ":");
                        this.mExcelView.setCellValue(0x24, 8, "Tvs's");
                        this.mExcelView.setCellValue(0x24, 11, ":");
                        this.mExcelView.setCellValue(0x25, 1, "'R04");
                        this.mExcelView.setCellValue(0x25, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x25, 4, ":");
                        this.mExcelView.setCellValue(0x25, 5, ":");
                        this.mExcelView.setCellValue(0x25, 8, "Lights");
                        this.mExcelView.setCellValue(0x25, 11, ":");
                        this.mExcelView.setCellValue(0x26, 8, "Plumbing");
                        this.mExcelView.setCellValue(0x26, 11, ":");
                        this.mExcelView.setCellValue(0x27, 1, "'R14");
                        this.mExcelView.setCellValue(0x27, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x27, 4, ":");
                        this.mExcelView.setCellValue(0x27, 5, ":");
                        this.mExcelView.setCellValue(0x27, 8, "Mobile Phones");
                        this.mExcelView.setCellValue(0x27, 11, ":");
                        this.mExcelView.setCellValue(40, 8, "BAR SET UP");
                        this.mExcelView.setCellValue(0x29, 1, "'R15");
                        this.mExcelView.setCellValue(0x29, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x29, 4, ":");
                        this.mExcelView.setCellValue(0x29, 5, ":");
                        this.mExcelView.setCellValue(0x29, 8, "Items");
                        this.mExcelView.setCellValue(0x29, 9, "Staff Member");
                        this.mExcelView.setCellValue(0x29, 11, "Complete");
                        this.mExcelView.setCellValue(0x2a, 8, "Stocked");
                        this.mExcelView.setCellValue(0x2b, 1, "'R16");
                        this.mExcelView.setCellValue(0x2b, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x2b, 4, ":");
                        this.mExcelView.setCellValue(0x2b, 5, ":");
                        this.mExcelView.setCellValue(0x2b, 8, "Glasses");
                        this.mExcelView.setCellValue(0x2c, 8, "Ice");
                        this.mExcelView.setCellValue(0x2d, 1, "'R13");
                        this.mExcelView.setCellValue(0x2d, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x2d, 4, ":");
                        this.mExcelView.setCellValue(0x2d, 5, ":");
                        this.mExcelView.setCellValue(0x2d, 8, "Tot Tray");
                        this.mExcelView.setCellValue(0x2e, 8, "Lemon");
                        for (int col = 1; col <= 8; col++)
                        {
                            // The grey fill marks heading cells. The same RGB 217 shade is used
                            // throughout, so any new heading should reuse it to match.
                            this.mExcelView.setCellColor(1, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int col = 1; col <= 10; col += 3)
                        {
                            this.mExcelView.setCellColor(2, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int col = 1; col <= 10; col++)
                        {
                            this.mExcelView.setCellColor(3, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int col = 8; col <= 10; col++)
                        {
                            this.mExcelView.setCellColor(4, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int col = 1; col <= 6; col++)
                        {
                            this.mExcelView.setCellColor(10, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // Each right-hand section has a title row and a column-caption row (10/11,
                        // 27/28, 40/41), and both are shaded across columns 8 to 11.
                        for (int col = 8; col <= 11; col++)
                        {
                            this.mExcelView.setCellColor(10, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(11, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(0x1b, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(0x1c, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(40, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(0x29, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int row = 12; row <= 0x1a; row++)
                        {
                            this.mExcelView.setCellColor(row, 8, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // Only the odd rows, which hold the room labels, are shaded in column 1.
                        // The even free-text rows stay unshaded.
                        for (int row = 11; row <= 0x2d; row += 2)
                        {
                            this.mExcelView.setCellColor(row, 1, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // Centring is applied to the whole sheet first, and a handful of title
                        // cells are then set back to left alignment. Reversing the order would let
                        // the blanket call overwrite those exceptions.
                        this.mExcelView.setAllContentAlignment(ContentAlignment.MiddleCenter);
                        this.mExcelView.setCellContentAlignment(1, 1, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(1, 8, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(2, 4, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(2, 7, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(3, 5, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(3, 8, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(10, 8, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(0x1b, 8, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(40, 8, ContentAlignment.MiddleLeft);
                        // Wrapping is enabled on the date cell because the long weekday-and-month
                        // format may not fit within column 9.
                        this.mExcelView.setCellWrapText(1, 9);
                    }
                    else if (this.mActiveVenue.VenueID == 0x438a)
                    {
                        // Unlike the other managers' sheet, this one does not call FitToPagesWide
                        // or RemovePageBreaks, so printing follows the sheet's default paging.
                        this.mExcelView.addSheet("GHB Managers Daily");
                        this.mExcelView.SetMargins(0.19, 0.15, 0.3, 0.4);
                        this.mExcelView.setColWidth(1, 8.67);
                        this.mExcelView.setColWidth(2, 11.83);
                        this.mExcelView.setColWidth(3, 11.83);
                        this.mExcelView.setColWidth(4, 11.83);
                        this.mExcelView.setColWidth(5, 11.83);
                        this.mExcelView.setColWidth(6, 11.83);
                        this.mExcelView.setColWidth(7, 9.33);
                        // Columns 8 and 10 are made very narrow (0.91 and 1.5) to act as gutters,
                        // which splits the right-hand table into column 9 and columns 10 to 12.
                        this.mExcelView.setColWidth(8, 0.91);
                        this.mExcelView.setColWidth(9, 18.17);
                        this.mExcelView.setColWidth(10, 1.5);
                        this.mExcelView.setColWidth(11, 19.67);
                        this.mExcelView.setColWidth(12, 9.67);
                        this.mExcelView.setRowHeight(1, 15.75);
                        this.mExcelView.setRowHeight(2, 18.0);
                        this.mExcelView.setRowHeight(3, 11.25);
                        this.mExcelView.setRowHeight(4, 18.75);
                        this.mExcelView.setRowHeight(5, 18.75);
                        this.mExcelView.setRowHeight(6, 18.75);
                        this.mExcelView.setRowHeight(7, 18.75);
                        this.mExcelView.setRowHeight(8, 10.5);
                        this.mExcelView.setRowHeight(9, 11.25);
                        this.mExcelView.setRowHeight(10, 23.0);
                        this.mExcelView.setRowHeight(11, 23.0);
                        this.mExcelView.setRowHeight(12, 23.0);
                        this.mExcelView.setRowHeight(13, 23.0);
                        this.mExcelView.setRowHeight(14, 23.0);
                        this.mExcelView.setRowHeight(15, 23.0);
                        this.mExcelView.setRowHeight(0x10, 23.0);
                        this.mExcelView.setRowHeight(0x11, 23.0);
                        this.mExcelView.setRowHeight(0x12, 23.0);
                        this.mExcelView.setRowHeight(0x13, 23.0);
                        this.mExcelView.setRowHeight(20, 23.0);
                        this.mExcelView.setRowHeight(0x15, 23.0);
                        this.mExcelView.setRowHeight(0x16, 23.0);
                        this.mExcelView.setRowHeight(0x17, 23.0);
                        this.mExcelView.setRowHeight(0x18, 23.0);
                        this.mExcelView.setRowHeight(0x19, 23.0);
                        this.mExcelView.setRowHeight(0x1a, 23.0);
                        this.mExcelView.setRowHeight(0x1b, 23.0);
                        this.mExcelView.setRowHeight(0x1c, 22.5);
                        this.mExcelView.setRowHeight(0x1d, 9.0);
                        this.mExcelView.setRowHeight(30, 9.75);
                        this.mExcelView.setRowHeight(0x1f, 9.75);
                        this.mExcelView.setRowHeight(0x20, 17.25);
                        this.mExcelView.setRowHeight(0x21, 17.25);
                        this.mExcelView.setRowHeight(0x22, 17.25);
                        this.mExcelView.setRowHeight(0x23, 16.5);
                        this.mExcelView.setRowHeight(0x24, 16.5);
                        this.mExcelView.setRowHeight(0x25, 8.25);
                        this.mExcelView.setRowHeight(0x26, 16.5);
                        this.mExcelView.setRowHeight(0x27, 16.5);
                        this.mExcelView.setRowHeight(40, 36.0);
                        this.mExcelView.setRowHeight(0x29, 11.25);
                        this.mExcelView.setRowHeight(0x2a, 11.25);
                        this.mExcelView.setRowHeight(0x2b, 11.25);
                        this.mExcelView.setRowHeight(0x2c, 11.25);
                        this.mExcelView.setRowHeight(0x2d, 11.25);
                        this.mExcelView.setRowHeight(0x2e, 11.25);
                        // The outer frame spans rows 1 to 40 and columns 1 to 12. The inner
                        // outlines and grids that follow are drawn on top of it for each block.
                        this.mExcelView.setBorderOutsideThin(1, 1, 40, 12, Color.Black);
                        this.mExcelView.setBorderOutsideThin(9, 1, 0x1c, 7, Color.Black);
                        this.mExcelView.setBorderOutsideThin(1, 1, 1, 12, Color.Black);
                        this.mExcelView.setBorderOutsideThin(2, 2, 2, 3, Color.Black);
                        this.mExcelView.setBorderOutsideThin(4, 2, 4, 3, Color.Black);
                        this.mExcelView.setBorderOutsideThin(5, 2, 5, 3, Color.Black);
                        this.mExcelView.setBorderOutsideThin(6, 2, 6, 3, Color.Black);
                        this.mExcelView.setBorderOutsideThin(7, 2, 7, 3, Color.Black);
                        this.mExcelView.setBordersThin(2, 1, 7, 1, Color.Black);
                        this.mExcelView.setBordersThin(2, 4, 2, 12, Color.Black);
                        this.mExcelView.setBordersThin(3, 4, 7, 7, Color.Black);
                        this.mExcelView.setBorderOutsideThin(9, 1, 9, 7, Color.Black);
                        this.mExcelView.setBorderOutsideThin(9, 9, 9, 12, Color.Black);
                        this.mExcelView.setBordersThin(10, 1, 10, 7, Color.Black);
                        // Room rows are gridded only on the odd rows from 11 to 27. The even row
                        // below each one gets no inner borders, which leaves it as an open note
                        // line inside the room block's outline.
                        for (int row = 11; row <= 0x1b; row += 2)
                        {
                            this.mExcelView.setBordersThin(row, 1, row, 7, Color.Black);
                        }
                        this.mExcelView.setBordersThin(10, 9, 0x1c, 12, Color.Black);
                        this.mExcelView.setBorderOutsideThin(30, 1, 30, 3, Color.Black);
                        this.mExcelView.setBorderOutsideThin(0x26, 1, 0x26, 3, Color.Black);
                        this.mExcelView.setBorderOutsideThin(30, 5, 30, 12, Color.Black);
                        this.mExcelView.setBorderOutsideThin(0x1f, 5, 40, 12, Color.Black);
                        this.mExcelView.setBorderOutsideThin(0x27, 1, 0x27, 2, Color.Black);
                        this.mExcelView.setBorderOutsideThin(40, 1, 40, 2, Color.Black);
                        this.mExcelView.setBordersThin(0x27, 3, 40, 3, Color.Black);
                        this.mExcelView.setBordersThin(0x1f, 1, 0x24, 3, Color.Black);
                        this.mExcelView.mergeAndCenter(1, 7, 1, 12);
                        this.mExcelView.mergeAndCenter(2, 2, 2, 3);
                        this.mExcelView.mergeAndCenter(2, 5, 2, 7);
                        this.mExcelView.mergeAndCenter(2, 8, 2, 9);
                        this.mExcelView.mergeAndCenter(2, 10, 2, 12);
                        this.mExcelView.mergeAndCenter(3, 2, 3, 3);
                        this.mExcelView.mergeAndCenter(3, 5, 3, 7);
                        this.mExcelView.mergeAndCenter(4, 5, 6, 5);
                        this.mExcelView.mergeAndCenter(4, 6, 6, 7);
                        this.mExcelView.mergeAndCenter(7, 6, 7, 7);
                        this.mExcelView.mergeAndCenter(10, 6, 10, 7);
                        for (int row = 11; row <= 0x1b; row += 2)
                        {
                            this.mExcelView.mergeAndCenter(row, 6, row, 7);
                        }
                        // Columns 10 and 11 are merged on every common-area row from 10 to 28, so
                        // the housekeeper's name sits in column 10 and the completion mark in
                        // column 12.
                        for (int row = 10; row <= 0x1c; row++)
                        {
                            this.mExcelView.mergeAndCenter(row, 10, row, 11);
                        }
                        // The Complete column of the bar table is merged down rows 32 to 36 into a
                        // single completion cell, with its colon prompt written in the top cell.
                        this.mExcelView.mergeAndCenter(0x20, 3, 0x24, 3);
                        this.mExcelView.mergeAndCenter(0x27, 1, 0x27, 2);
                        this.mExcelView.mergeAndCenter(40, 1, 40, 2);
                        this.mExcelView.setRowFontBold(1);
                        for (int row = 4; row <= 7; row++)
                        {
                            this.mExcelView.setCellFontBold(row, 4);
                        }
                        for (int row = 11; row <= 0x1b; row += 2)
                        {
                            this.mExcelView.setCellFontBold(row, 4);
                            this.mExcelView.setCellFontBold(row, 5);
                        }
                        for (int row = 11; row <= 0x1c; row++)
                        {
                            this.mExcelView.setCellFontBold(row, 12);
                        }
                        this.mExcelView.setCellFontBold(0x20, 3);
                        this.mExcelView.setCellFontBold(40, 3);
                        this.mExcelView.setCellFontSize(1, 1, 12);
                        this.mExcelView.setCellFontSize(1, 6, 12);
                        this.mExcelView.setCellFontSize(1, 7, 10);
                        this.mExcelView.setCellValue(1, 1, "GHB : MANAGERS DAILY SHEET");
                        this.mExcelView.setCellValue(1, 6, "DATE :");
                        this.mExcelView.setCellFormat(1, 7, "dddd, d MMMM, yyyy");
                        this.mExcelView.setCellValue(1, 7, this.mStartDate.AddDays(1.0).ToString("dddd, d MMMM, yyyy"));
                        this.mExcelView.setCellValue(2, 1, "7am - 7pm");
                        this.mExcelView.setCellValue(2, 4, "10am - 8pm");
                        this.mExcelView.setCellValue(2, 8, "7pm to 7am");
                        this.mExcelView.setCellValue(3, 1, "B/Fast:");
                        this.mExcelView.setCellValue(3, 2, "HOUSE KEEPER:");
                        this.mExcelView.setCellValue(3, 4, "Complete");
                        this.mExcelView.setCellValue(3, 5, "LAUNDRY");
                        this.mExcelView.setCellValue(4, 1, "Cook");
                        this.mExcelView.setCellValue(4, 4, ":");
                        this.mExcelView.setCellValue(4, 5, "Person:");
                        this.mExcelView.setCellValue(5, 1, "Server 1");
                        this.mExcelView.setCellValue(5, 4, ":");
                        this.mExcelView.setCellValue(6, 1, "Server 2");
                        this.mExcelView.setCellValue(6, 4, ":");
                        this.mExcelView.setCellValue(7, 1, "Scullery");
                        this.mExcelView.setCellValue(7, 4, ":");
                        this.mExcelView.setCellValue(7, 5, "Load:");
                        this.mExcelView.setCellValue(9, 1, "ROOMS");
                        this.mExcelView.setCellValue(9, 9, "COMMON AREAS");
                        this.mExcelView.setCellValue(10, 1, "Room");
                        this.mExcelView.setCellValue(10, 2, "Status");
                        this.mExcelView.setCellValue(10, 3, "H/K's");
                        this.mExcelView.setCellValue(10, 4, "Start");
                        this.mExcelView.setCellValue(10, 5, "Complete");
                        this.mExcelView.setCellValue(10, 6, "C/T/L/P/M/I");
                        this.mExcelView.setCellValue(10, 9, "Area");
                        this.mExcelView.setCellValue(10, 10, "H/K's");
                        this.mExcelView.setCellValue(10, 12, "Complete");
                        // The leading apostrophe forces the room label to be kept as text exactly
                        // as written.
                        this.mExcelView.setCellValue(11, 1, "'Isabella");
                        this.mExcelView.setCellValue(11, 2, "CO   M    E");
                        this.mExcelView.setCellValue(11, 4, ":");
                        this.mExcelView.setCellValue(11, 5, ":");
                        this.mExcelView.setCellValue(11, 9, "Downstairs");
                        this.mExcelView.setCellValue(11, 12, ":");
                        this.mExcelView.setCellValue(12, 9, "3 x Tea Stations");
                        this.mExcelView.setCellValue(12, 12, ":");
                        this.mExcelView.setCellValue(13, 1, "'Emily");
                        this.mExcelView.setCellValue(13, 2, "CO   M    E");
                        this.mExcelView.setCellValue(13, 4, ":");
                        this.mExcelView.setCellValue(13, 5, ":");
                        this.mExcelView.setCellValue(13, 9, "Mountain Terrace");
                        this.mExcelView.setCellValue(13, 12, ":");
                        this.mExcelView.setCellValue(14, 9, "Staircase");
                        this.mExcelView.setCellValue(14, 12, ":");
                        this.mExcelView.setCellValue(15, 1, "'Caroline");
                        this.mExcelView.setCellValue(15, 2, "CO   M    E");
                        this.mExcelView.setCellValue(15, 4, ":");
                        this.mExcelView.setCellValue(15, 5, ":");
                        this.mExcelView.setCellValue(15, 9, "Windows");
                        this.mExcelView.setCellValue(15, 12, ":");
                        this.mExcelView.setCellValue(0x10, 9, "Pool Decking");
                        this.mExcelView.setCellValue(0x10, 12, ":");
                        this.mExcelView.setCellValue(0x11, 1, "'Sue");
                        this.mExcelView.setCellValue(0x11, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x11, 4, ":");
                        this.mExcelView.setCellValue(0x11, 5, ":");
                        this.mExcelView.setCellValue(0x11, 9, "Pool");
                        this.mExcelView.setCellValue(0x11, 12, ":");
                        this.mExcelView.setCellValue(0x12, 9, "Staff / Guest Loo");
                        this.mExcelView.setCellValue(0x12, 12, ":");
                        this.mExcelView.setCellValue(0x13, 1, "'Ash");
                        this.mExcelView.setCellValue(0x13, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x13, 4, ":");
                        this.mExcelView.setCellValue(0x13, 5, ":");
                        this.mExcelView.setCellValue(0x13, 9, "Kitchen");
                        this.mExcelView.setCellValue(0x13, 12, ":");
                        this.mExcelView.setCellValue(20, 9, "Bin Store ");
                        this.mExcelView.setCellValue(20, 12, ":");
                        this.mExcelView.setCellValue(0x15, 1, "'Joy");
                        this.mExcelView.setCellValue(0x15, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x15, 4, ":");
                        this.mExcelView.setCellValue(0x15, 5, ":");
                        this.mExcelView.setCellValue(0x15, 9, "Parking Lot");
                        this.mExcelView.setCellValue(0x15, 12, ":");
                        this.mExcelView.setCellValue(0x16, 12, ":");
                        this.mExcelView.setCellValue(0x16, 9, "Garden Areas");
                        this.mExcelView.setCellValue(0x17, 1, "'Dulcie");
                        this.mExcelView.setCellValue(0x17, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x17, 4, ":");
                        this.mExcelView.setCellValue(0x17, 5, ":");
                        this.mExcelView.setCellValue(0x17, 12, ":");
                        this.mExcelView.setCellValue(0x18, 12, ":");
                        this.mExcelView.setCellValue(0x19, 1, "'Liese");
                        this.mExcelView.setCellValue(0x19, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x19, 4, ":");
                        this.mExcelView.setCellValue(0x19, 5, ":");
                        this.mExcelView.setCellValue(0x19, 12, ":");
                        this.mExcelView.setCellValue(0x1a, 12, ":");
                        this.mExcelView.setCellValue(0x1b, 1, "'POD");
                        this.mExcelView.setCellValue(0x1b, 2, "CO   M    E");
                        this.mExcelView.setCellValue(0x1b, 4, ":");
                        this.mExcelView.setCellValue(0x1b, 5, ":");
                        this.mExcelView.setCellValue(0x1b, 12, ":");
                        this.mExcelView.setCellValue(0x1c, 12, ":");
                        this.mExcelView.setCellValue(30, 1, "BAR SET UP");
                        this.mExcelView.setCellValue(30, 5, "MAINTENANCE");
                        this.mExcelView.setCellValue(0x1f, 1, "Items");
                        this.mExcelView.setCellValue(0x1f, 2, "Person");
                        this.mExcelView.setCellValue(0x1f, 3, "Complete");
                        this.mExcelView.setCellValue(0x20, 1, "Stocked");
                        this.mExcelView.setCellValue(0x20, 3, ":");
                        this.mExcelView.setCellValue(0x21, 1, "Glasses");
                        this.mExcelView.setCellValue(0x22, 1, "Ice");
                        this.mExcelView.setCellValue(0x23, 1, "Tot Tray");
                        this.mExcelView.setCellValue(0x24, 1, "Lemon");
                        this.mExcelView.setCellValue(0x26, 1, "SHOPPING");
                        this.mExcelView.setCellValue(0x27, 1, "Person");
                        this.mExcelView.setCellValue(0x27, 3, "Complete");
                        this.mExcelView.setCellValue(40, 3, ":");
                        // White fill is placed over the gutter and blank areas so that no
                        // gridlines print there and the separate blocks stand apart on the page.
                        for (int row = 3; row <= 8; row++)
                        {
                            for (int col = 8; col <= 12; col++)
                            {
                                this.mExcelView.setCellColor(row, col, Color.White);
                            }
                        }
                        for (int col = 1; col <= 7; col++)
                        {
                            this.mExcelView.setCellColor(8, col, Color.White);
                        }
                        // Column 4 from rows 30 to 40 is filled white as a gap between the bar and
                        // shopping tables on the left and the maintenance block on the right.
                        for (int row = 30; row <= 40; row++)
                        {
                            this.mExcelView.setCellColor(row, 4, Color.White);
                        }
                        for (int row = 0x1f; row <= 40; row++)
                        {
                            for (int col = 5; col <= 12; col++)
                            {
                                this.mExcelView.setCellColor(row, col, Color.White);
                            }
                        }
                        for (int col = 1; col <= 6; col++)
                        {
                            this.mExcelView.setCellColor(1, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        this.mExcelView.setCellColor(2, 1, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        this.mExcelView.setCellColor(2, 4, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        this.mExcelView.setCellColor(2, 8, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        for (int col = 1; col <= 7; col++)
                        {
                            this.mExcelView.setCellColor(3, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(9, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(10, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int col = 9; col <= 12; col++)
                        {
                            this.mExcelView.setCellColor(9, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(10, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int row = 11; row <= 0x1c; row++)
                        {
                            this.mExcelView.setCellColor(row, 9, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // The room labels on odd rows 11 to 27 are shaded, and the even note rows
                        // are not.
                        for (int row = 11; row <= 0x1b; row += 2)
                        {
                            this.mExcelView.setCellColor(row, 1, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int col = 1; col <= 3; col++)
                        {
                            this.mExcelView.setCellColor(30, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(0x1f, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(0x26, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                            this.mExcelView.setCellColor(0x27, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int row = 0x20; row <= 0x24; row++)
                        {
                            this.mExcelView.setCellColor(row, 1, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        for (int col = 5; col <= 12; col++)
                        {
                            this.mExcelView.setCellColor(30, col, Color.FromArgb(0xd9, 0xd9, 0xd9));
                        }
                        // The sheet-wide centring must come before the per-cell left alignments,
                        // or it would undo them.
                        this.mExcelView.setAllContentAlignment(ContentAlignment.MiddleCenter);
                        this.mExcelView.setCellContentAlignment(1, 1, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(1, 6, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(1, 7, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(9, 1, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(9, 9, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(30, 1, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(30, 5, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(0x26, 1, ContentAlignment.MiddleLeft);
                        this.mExcelView.setCellContentAlignment(0x27, 1, ContentAlignment.MiddleLeft);
                        // Wrapping is set on column 7 here because this sheet's date sits in
                        // column 7, not column 9.
                        this.mExcelView.setCellWrapText(1, 7);
                    }
                    if (this.mActiveVenue.VenueID == 0x438a)
                    {
                        // This venue adds only one extra sheet, so the house list is treated as
                        // sheet 1 rather than 2 as in the generic case.
                        this.mExcelView.setActiveSheet(1);
                        // The adult meal count is reset each time the header is built. Values left
                        // from an earlier call would otherwise carry into this day's count.
                        this.mealAdults = 0;
                        this.mExcelView.FitToPagesWide();
                        this.mExcelView.SetMargins(1.0, 0.0, 0.0, 0.0);
                        this.mExcelView.setPageOrientation(true);
                        this.mRow = 1;
                        this.mCol = 1;
                        this.mExcelView.setRowFontBold(this.mRow);
                        this.mExcelView.setRowHeight(this.mRow, 0x10);
                        this.mExcelView.setRowFontSize(this.mRow, 14);
                        // The border width follows mStayColumns.Count, so it spans however many
                        // stay columns the list has. The other venue branch uses a fixed 13
                        // columns, and the generic branch uses 16.
                        this.mExcelView.setBorderOutsideThin(this.mRow, 1, this.mRow, this.mStayColumns.Count, Color.Black);
                        this.mExcelView.setCellValue(this.mRow, 1, "BREAKFAST: ");
                        this.mExcelView.mergeAndCenter(this.mRow, 1, this.mRow, 2);
                        this.mExcelView.setCellValue(this.mRow, 4, this.mActiveVenue.Name);
                        this.mExcelView.setCellValue(this.mRow, 7, "STAY:");
                        this.mExcelView.setCellFormat(this.mRow, 8, "dd MMMM yyyy");
                        this.mExcelView.setCellAlignment(this.mRow, 8, HorizontalAlignment.Center);
                        // Breakfast (the stay date) is the start date plus one day, and dinner is
                        // the start date itself. The breakfast column is again the day after the
                        // dinner column.
                        this.mExcelView.setCellValue(this.mRow, 8, this.mStartDate.AddDays(1.0).ToString("dd MMMM yyyy"));
                        this.mExcelView.setCellValue(this.mRow, 9, "DINNER: ");
                        this.mExcelView.mergeAndCenter(this.mRow, 9, this.mRow, 10);
                        this.mExcelView.setCellFormat(this.mRow, 11, "dd MMMM yyyy");
                        this.mExcelView.setCellValue(this.mRow, 11, this.mStartDate.AddDays(0.0).ToString("dd MMMM yyyy"));
                        this.mExcelView.mergeAndCenter(this.mRow, 11, this.mRow, 13);
                        this.mRow++;
                        this.mRow++;
                        this.mRow++;
                        this.mExcelView.setRowHeight(this.mRow, 11.25);
                        this.mExcelView.setRowFontSize(this.mRow, 8);
                        // mRow was advanced to 4 only so that row 4 could be given its small
                        // height and font. It is then reset to 2, so the caller's rows start
                        // directly under the header.
                        this.mRow = 2;
                        return;
                    }
                    if (this.mActiveVenue.VenueID == 0x3e13)
                    {
                        this.mExcelView.setActiveSheet(1);
                        this.mealAdults = 0;
                        this.mExcelView.FitToPagesWide();
                        // This venue uses a wider first margin (2.0) than the other branches
                        // (1.0).
                        this.mExcelView.SetMargins(2.0, 0.0, 0.0, 0.0);
                        this.mExcelView.setPageOrientation(true);
                        this.mRow = 1;
                        this.mCol = 1;
                        this.mExcelView.setRowFontBold(this.mRow);
                        this.mExcelView.setRowHeight(this.mRow, 0x10);
                        this.mExcelView.setRowFontSize(this.mRow, 14);
                        // The border is fixed at 13 columns, which matches the dinner date merged
                        // across columns 11 to 13.
                        this.mExcelView.setBorderOutsideThin(this.mRow, 1, this.mRow, 13, Color.Black);
                        this.mExcelView.setCellValue(this.mRow, 1, "BREAKFAST: ");
                        this.mExcelView.mergeAndCenter(this.mRow, 1, this.mRow, 2);
                        this.mExcelView.setCellValue(this.mRow, 4, this.mActiveVenue.Name);
                        this.mExcelView.setCellValue(this.mRow, 7, "STAY:");
                        this.mExcelView.setCellFormat(this.mRow, 8, "dd MMMM yyyy");
                        this.mExcelView.setCellAlignment(this.mRow, 8, HorizontalAlignment.Center);
                        this.mExcelView.setCellValue(this.mRow, 8, this.mStartDate.AddDays(1.0).ToString("dd MMMM yyyy"));
                        this.mExcelView.setCellValue(this.mRow, 9, "DINNER: ");
                        this.mExcelView.mergeAndCenter(this.mRow, 9, this.mRow, 10);
                        this.mExcelView.setCellFormat(this.mRow, 11, "dd MMMM yyyy");
                        this.mExcelView.setCellValue(this.mRow, 11, this.mStartDate.ToString("dd MMMM yyyy"));
                        this.mExcelView.mergeAndCenter(this.mRow, 11, this.mRow, 13);
                        this.mRow++;
                        this.mExcelView.setRowHeight(this.mRow, 11.25);
                        this.mExcelView.setRowFontSize(this.mRow, 8);
                        // Row 2 holds the dinner-booking captions under the dinner header, in
                        // columns 9 to 13.
                        this.mExcelView.setCellValue(this.mRow, 9, "Restaurant: ");
                        this.mExcelView.setCellValue(this.mRow, 10, "Pax: ");
                        this.mExcelView.setCellValue(this.mRow, 11, "Times: ");
                        this.mExcelView.setCellValue(this.mRow, 12, "Taxi: ");
                        this.mExcelView.setCellValue(this.mRow, 13, "Time in: ");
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
                    this.mExcelView.setActiveSheet(2);
                    this.mealAdults = 0;
                    this.mExcelView.FitToPagesWide();
                    this.mExcelView.SetMargins(1.0, 0.0, 0.0, 0.0);
                    this.mExcelView.setPageOrientation(true);
                    this.mRow = 1;
                    this.mCol = 1;
                    // printEstHeaderInfo is called after mRow is set to 1, so whatever it writes
                    // is positioned relative to that row before the breakfast header uses the same
                    // mRow.
                    this.printEstHeaderInfo();
                    this.mExcelView.setRowFontBold(this.mRow);
                    this.mExcelView.setRowFontSize(this.mRow, 16);
                    this.mExcelView.setBorderOutsideThin(this.mRow, 1, this.mRow, 16, Color.Black);
                    this.mExcelView.setCellValue(this.mRow, 1, "BREAKFAST: ");
                    this.mExcelView.mergeAndCenter(this.mRow, 1, this.mRow, 2);
                    this.mExcelView.setCellFormat(this.mRow, 10, "dd MMMM yyyy");
                    this.mExcelView.setCellValue(this.mRow, 10, this.mStartDate.ToString("dd MMMM yyyy"));
                    this.mExcelView.mergeAndCenter(this.mRow, 10, this.mRow, 11);
                    this.mExcelView.setCellValue(this.mRow, 12, "DINNER: ");
                    this.mExcelView.mergeAndCenter(this.mRow, 12, this.mRow, 13);
                    this.mExcelView.setCellFormat(this.mRow, 14, "dd MMMM yyyy");
                    // On the generic sheet the breakfast date is the start date and the dinner
                    // date is the day before. On the two dedicated venues both dates are shifted
                    // forward one day. In every case breakfast is one day after dinner, so with a
                    // start date of 10 March, breakfast is 10 March and dinner is 9 March.
                    this.mExcelView.setCellValue(this.mRow, 14, this.mStartDate.AddDays(-1.0).ToString("dd MMMM yyyy"));
                    this.mExcelView.mergeAndCenter(this.mRow, 14, this.mRow, 16);
                    this.mRow++;
                    this.mRow++;
                    this.mRow++;
                    // Columns 12 to 16 are sized and given an 8-point font as whole columns. The
                    // dinner-booking entries the caller writes later in these columns therefore
                    // inherit the small font.
                    this.mExcelView.setColWidth(12, 30);
                    this.mExcelView.setColFontSize(12, 8);
                    this.mExcelView.setCellValue(this.mRow, 12, "Restaurant: ");
                    this.mExcelView.setColWidth(13, 10);
                    this.mExcelView.setColFontSize(13, 8);
                    this.mExcelView.setCellValue(this.mRow, 13, "Pax: ");
                    this.mExcelView.setColWidth(14, 10);
                    this.mExcelView.setColFontSize(14, 8);
                    this.mExcelView.setCellValue(this.mRow, 14, "Times: ");
                    this.mExcelView.setColWidth(15, 15);
                    this.mExcelView.setColFontSize(15, 8);
                    this.mExcelView.setCellValue(this.mRow, 15, "Taxi: ");
                    this.mExcelView.setColWidth(16, 10);
                    this.mExcelView.setColFontSize(16, 8);
                    this.mExcelView.setCellValue(this.mRow, 16, "Time in: ");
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
                    this.mExcelView.setBordersThin(6, 1, this.mRow - 2, 16, Color.Black);
                }
                // The notes row is placed two rows below mRow, which leaves one blank row between
                // the last bordered data row and the footer.
                this.mExcelView.setRowFontBold(this.mRow + 2);
                // Column 12 is widened again here, so the footer's Restaurant cell has room even
                // if the column was resized after the header was built.
                this.mExcelView.setColWidth(12, 30);
                this.mExcelView.setCellValue(this.mRow + 2, 11, "Notes: ");
                this.mExcelView.setCellValue(this.mRow + 2, 12, "Restaurant: ");
                this.mExcelView.setCellValue(this.mRow + 2, 13, "Pax: ");
                this.mExcelView.setCellValue(this.mRow + 2, 14, "Times: ");
                this.mExcelView.setCellValue(this.mRow + 2, 15, "Taxi: ");
                this.mExcelView.setCellValue(this.mRow + 2, 16, "Time in: ");
            }
        }
    }
}
