/*
 * Writes one bold header row into mExcelView at row mRow, one column at a time, starting from
 * whatever column mCol holds on entry. Each column is set up with a width, font size 8, an
 * alignment and a number format before its header text is written, and every write advances mCol,
 * so a column's position depends on how many columns were added before it. The mReportName value
 * picks one of four starting layouts. A run of checkbox-driven optional columns is then added for
 * every layout, plus three identity and address columns that only ArrivalsDepartures can add.
 * Finally mRow moves down one row and mCol goes back to 1.
 */
using JalvaVel;
using BelraBex;
using DorraVan;
using System.Windows.Forms;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhHouseList : FormTemplate
    {
        #region Printing Header

        /// <summary>
        /// Builds the header row for the current report. It reads mReportName, the form's
        /// checkboxes, mCanPrintChildrenInfo and the venue text labels, and changes mRow and mCol.
        /// mCol is not reset at the start, so it must already hold the first header column when
        /// this is called. Adding, removing or reordering any block below shifts every later column
        /// one place left or right.
        /// </summary>
        private void printHouseListHeader()
        {
            // Bold is set once for the whole row, using only the row index, before any header cell
            // is written.
            mExcelView.setRowFontBold(mRow);

            // This layout has a fixed set of columns, and none of them depend on the Folio or
            // product checkboxes. The optional columns near the end of the method are still
            // appended after them.
            if (mReportName == ReportName.HouseListCustomTwo)
            {
                // Each block follows the same order: width, font size, alignment and format are
                // set on column mCol, then the header text is written and mCol++ moves to the next
                // column. Formatting a column after the text is written would format the next
                // column instead.
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                // "@" is the Excel text format, so values in this column are kept as typed and are
                // not turned into numbers or dates.
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Product");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Guest");

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                // "0" is the Excel format for whole numbers with no decimal places, used here for
                // the guest count.
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setCellValue(mRow, mCol++, "Adults");

                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                // Arrival and Departure use a day/month/year date format. In this layout each is
                // 10 wide.
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, "Arrival");

                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, "Departure");

                mExcelView.setColWidth(mCol, 5);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setCellValue(mRow, mCol++, "Nights");

                mExcelView.setColWidth(mCol, 30);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Remarks");
                // Wrapping is set by row, not by cell. Adding the Remarks column therefore turns
                // on wrapping for the whole header row, including cells written before and after
                // it.
                mExcelView.setRowWrapText(mRow);

                mExcelView.setColWidth(mCol, 21);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Linen Date Change");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Staff Member");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Housekeeping Checklist");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                // This is the eleventh and last fixed column of this layout. After it mCol points
                // at the first column the shared optional blocks will use.
                mExcelView.setCellValue(mRow, mCol++, "Maintenance");
            }
            // This continues the if chain above, so for HouseListCustomTwo none of the branches
            // below run and only the shared optional columns are added after the eleven written
            // above.
            else if (mReportName == ReportName.GroupArrivalsDepartures)
            {
                // Folio and Product come first when their checkboxes are ticked. When either is
                // unticked, every later column in this layout moves one place to the left.
                if (FolioCheckBox.Checked)
                {
                    mExcelView.setColWidth(mCol, 5);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setCellValue(mRow, mCol++, "Folio");
                }

                // This Product column is 8 wide. The fixed Product columns in the
                // HouseListCustomTwo and ArrivalsDeparturesCustom layouts use 8 and 15.
                if (ProdNameCheckBox.Checked)
                {
                    mExcelView.setColWidth(mCol, 8);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, "Product");
                }

                // Description and Guest are always added in this layout, whatever the checkboxes
                // say.
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Description");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Guest");

                // Group Name is the column that this layout has and the default layout below does
                // not. It uses setColFormatText instead of an explicit format string. If
                // GroupNameCheckBox is also ticked, a second column headed "Group Name" is added
                // later.
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Group Name");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Mobile");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Home Phone");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                // The car registration column uses the "@" text format, while the phone columns
                // around it use setColFormatText.
                mExcelView.setCellValue(mRow, mCol++, "Car Reg1. No.");

                if (mReportName == ReportName.ArrivalsDepartures)
                {
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setCellValue(mRow, mCol++, "Created Date");
                }

                // Arrival and Departure are always present here, and they come after the optional
                // Created Date column.
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, "Arrival");

                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, "Departure");

                // Nights and Adults are centred and use the "0" whole-number format. In the
                // HouseListCustomTwo layout the same headers are left-aligned.
                mExcelView.setColWidth(mCol, 5);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setCellValue(mRow, mCol++, "Nights");

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setCellValue(mRow, mCol++, "Adults");

                // The Children column depends on the mCanPrintChildrenInfo field, not on a
                // checkbox. When it is false, Reason and Visits each move one column to the left.
                if (mCanPrintChildrenInfo)
                {
                    mExcelView.setColWidth(mCol, 8);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setCellValue(mRow, mCol++, "Children");
                }

                // Reason and Visits end this layout. Visits is centred but uses setColFormatText
                // instead of a number format.
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Reason");

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Visits");
            }
            else if (mReportName == ReportName.ArrivalsDeparturesCustom)
            {
                // This layout has twelve fixed columns, all 15 wide and left-aligned, and it
                // starts with the dates instead of Folio or Product. None of its columns depend on
                // the Folio, product or children settings.
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, "Arrival");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, "Departure");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Product");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Guest");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Mobile");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                // Here Adults and Children use the "@" text format, while the other layouts format
                // Adults with "0".
                mExcelView.setCellValue(mRow, mCol++, "Adults");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Children");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Group Name");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                // The header text comes from SdlCache.ActiveVenueReservationText4, not from a
                // literal, so the label depends on what that cache value holds when the header is
                // printed.
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueReservationText4);

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Remarks");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                // The last fixed column takes its label from SdlCache.ActiveVenueReservationText1.
                // The chkUserCat column further down reads its label from
                // mActiveVenue.ReservationText1 instead.
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueReservationText1);
            }
            else
            {
                // The default layout applies to every report name not matched above, including
                // ArrivalsDepartures. Example, starting at mCol = 1: with Folio and Product
                // ticked, ArrivalsDepartures selected and children shown, the columns run Folio 1
                // through Visits 15, leaving mCol at 16. With both unticked, a different report
                // and no children, Visits lands in column 11 and mCol ends at 12.
                if (FolioCheckBox.Checked)
                {
                    mExcelView.setColWidth(mCol, 5);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setCellValue(mRow, mCol++, "Folio");
                }

                if (ProdNameCheckBox.Checked)
                {
                    mExcelView.setColWidth(mCol, 8);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, "Product");
                }

                // Unlike the group layout, no Group Name column follows Guest here, so Mobile
                // comes straight after Guest.
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Description");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Guest");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Mobile");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Home Phone");

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Car Reg1. No.");

                // ArrivalsDepartures matches none of the three named branches, so within this
                // chain this default branch is where its Created Date column can be added, between
                // Car Reg1 and Arrival.
                if (mReportName == ReportName.ArrivalsDepartures)
                {
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setCellValue(mRow, mCol++, "Created Date");
                }

                // The two date columns come after Created Date, so choosing ArrivalsDepartures
                // moves Arrival and every later column one place right.
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, "Arrival");

                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, "Departure");

                // Nights and Adults are centred whole-number columns, the same as in the group
                // layout.
                mExcelView.setColWidth(mCol, 5);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setCellValue(mRow, mCol++, "Nights");

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setCellValue(mRow, mCol++, "Adults");

                // As in the group layout, the Children column is controlled by
                // mCanPrintChildrenInfo. It decides whether Reason lands one column further right.
                if (mCanPrintChildrenInfo)
                {
                    mExcelView.setColWidth(mCol, 8);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setCellValue(mRow, mCol++, "Children");
                }

                // Reason and Visits close the default layout. From here on every layout continues
                // with the same shared optional columns.
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Reason");

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Visits");
            }

            // From here each checkbox adds at most one column, in this fixed order, after whatever
            // the chosen layout wrote. An unticked box adds nothing and leaves mCol unchanged.
            if (ETACheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 5);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "ETA");
            }

            if (ETDCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 5);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "ETD");
            }

            // Rate is a left-aligned text column, while the two accommodation value columns after
            // it use a currency format.
            if (RateCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Rate");
            }

            // Money columns are right-aligned and formatted with the string from
            // mExcelView.getCurrencyFormat(), so the currency symbol and decimals follow whatever
            // that call returns.
            if (AccomValCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 13);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol++, "Accom Value");
            }

            // Total Accom is set up exactly like Accom Value, the same width and currency format,
            // and directly follows it when both are ticked.
            if (TotalAccValCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 13);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol++, "Total Accom");
            }

            if (BookedByCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Booked By");
            }

            if (PayResponsCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Pay Responsibility");
            }

            // This box can add a second "Group Name" column in the group layout, which already has
            // one.
            if (GroupNameCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Group Name");
            }

            // The four user-text headers take their labels from mActiveVenue.ReservationText1 to
            // ReservationText4. Note that UserT1 shows ReservationText2, UserT2 shows
            // ReservationText3 and UserT3 shows ReservationText4.
            if (chkUserCat.Checked)
            {
                mExcelView.setColWidth(mCol, 13);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText1);
            }

            if (UserT1CheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText2);
            }

            if (UserT2CheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText3);
            }

            if (UserT3CheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText4);
            }

            // The telephone extension column uses setColFormatText, like the other phone columns.
            if (TelExtCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Tel. Ext.");
            }

            if (RespEmpCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Resp. Employee");
            }

            // The status column is 11 wide, text-formatted and left-aligned.
            if (chbResStatus.Checked)
            {
                mExcelView.setColWidth(mCol, 11);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Status");
            }

            // At 70 wide, Remarks is the widest column in the header. In HouseListCustomTwo it can
            // appear a second time, after that layout's own fixed Remarks column.
            if (RemarksCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 70);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Remarks");
                // As with the fixed Remarks column, wrapping is turned on for the whole header
                // row, not only for this cell.
                mExcelView.setRowWrapText(mRow);
            }

            // The two balance columns use the same right-aligned currency setup as the
            // accommodation value columns.
            if (GuestBalanceCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 13);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol++, "Guest Balance");
            }

            if (CompanyBalanceCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 13);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol++, "Comp. Balance");
            }

            // The two contact headers take their labels from SdlCache.ActiveVenueContactText1 and
            // ActiveVenueContactText2, so the text varies with the cached venue values.
            if (ContactText1CheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueContactText1);
            }

            if (ContactText2CheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueContactText2);
            }

            // The second car registration column is optional in every layout. The first is always
            // present in the group and default layouts and is missing from the other two.
            if (CarReg2CheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Car Reg2. No.");
            }

            if (NationalityCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Nationality");
            }

            // The email column is 25 wide and uses setColFormatText instead of "@".
            if (EmailCheckBox.Checked)
            {
                mExcelView.setColWidth(mCol, 25);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Email");
            }

            // ID Number, Passport and Residential Address can only be added when the report is
            // ArrivalsDepartures. For any other report these three checkboxes add nothing, even
            // when ticked.
            if (mReportName == ReportName.ArrivalsDepartures)
            {
                if (IDNumberCheckBox.Checked)
                {
                    mExcelView.setColWidth(mCol, 25);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormatText(mCol);
                    mExcelView.setCellValue(mRow, mCol++, "ID Number");
                }

                if (PassportCheckBox.Checked)
                {
                    mExcelView.setColWidth(mCol, 25);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormatText(mCol);
                    mExcelView.setCellValue(mRow, mCol++, "Passport");
                }

                // The address column is 50 wide, set to 8-point text and left-aligned, and it is
                // the last column any layout can add.
                if (AddressCheckBox.Checked)
                {
                    mExcelView.setColWidth(mCol, 50);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColFormatText(mCol);
                    mExcelView.setCellValue(mRow, mCol++, "Residential Address");
                }
            }

            // Moving to the next row puts whatever is written after the header on the row below
            // it.
            mRow++;
            // Resetting the column to 1 lets the next row start at column 1 instead of after the
            // last header column.
            mCol = 1;
        }

        #endregion
    }
}
