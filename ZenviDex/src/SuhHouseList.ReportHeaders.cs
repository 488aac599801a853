/*
 * Sets up a report options form and writes the header rows of spreadsheet reports, with the report
 * kind held in mReportName deciding what is shown. The parameterless printReportName puts a title
 * on a form label, and loadControls sizes the form and shows or hides option controls for that
 * kind. The other methods write to mExcelView through the shared cursor fields mRow and mCol,
 * moving mCol one step per column and mRow one step per written line. Each column header method
 * ends by moving to the next row and setting mCol back to 1, so the data rows written after it
 * begin in the first column. Header methods set width, font size, format and alignment on whole
 * columns, so data written later under a header takes that formatting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DorraVan;
using JalvaVel;
using static BelraBex.Structs;
using Newtonsoft.Json;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhHouseList : FormTemplate
    {
        /// <summary>
        /// Turns mReportName into the label title, with several kinds sharing one title: HouseList,
        /// HouseListCustomOne and HouseListCustomTwo all show "Rooming List". A kind not matched by
        /// any case leaves report_string empty.
        /// </summary>
        private void printReportName()
        {
            string report_string = "";
            switch (mReportName)
            {
                case ReportName.GroupList:
                    report_string = "Group List";
                    break;
                case ReportName.HouseList:
                case ReportName.HouseListCustomOne:
                case ReportName.HouseListCustomTwo:
                    report_string = "Rooming List";
                    break;
                case ReportName.ArrivalsDepartures:
                    report_string = "Arrivals and Departures";
                    break;
                case ReportName.GroupArrivalsDepartures:
                    report_string = "Group Arrivals and Departures";
                    break;
                case ReportName.HousekeepingDetailed:
                case ReportName.HousekeepingDetailedRemarks:
                case ReportName.HousekeepingCustom:
                    report_string = "Detailed Housekeeping List";
                    break;
                case ReportName.HousekeepingSummarised:
                    report_string = "Summarised Housekeeping List";
                    break;
                case ReportName.HouseListSummarised:
                    report_string = "Rooming List Summarised";
                    break;
                case ReportName.ArrivalsDeparturesCustom:
                    report_string = "Arrivals and Departures (Custom)";
                    break;
            }
            // The label is assigned even when no case matched, which blanks any earlier title.
            ReportNameLabl.Text = report_string;
        }
        /// <summary>
        /// Sizes the form and toggles controls for the current report kind. Only controls named in
        /// the matching case change, and every other control keeps whatever visibility it already
        /// had.
        /// </summary>
        private void loadControls()
        {
            
            // These defaults stay in place for any kind without a case. They also fill in
            // whichever dimension a case leaves unset.
            this.Height = 469;
            this.Width = 545;
            
            switch (mReportName)
            {
                case ReportName.GroupList:
                    this.Height = 400;
                    this.Width = 600;
                    // GroupList hides both date labels, both date pickers and the house list group
                    // box, so no date range is shown for it.
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = HouseListGroupBox.Visible = false;
                    break;
                case ReportName.HousekeepingDetailed:
                case ReportName.HousekeepingSummarised:
                case ReportName.HousekeepingDetailedRemarks:
                case ReportName.HousekeepingCustom:
                    this.Height = 280;
                    this.Width = 450;
                    HouseListGroupBox.Visible = true;
                    // The group box is moved to a fixed spot at (10, 95) for the four housekeeping
                    // kinds, while the end date controls and column group box are hidden.
                    HouseListGroupBox.Location = new System.Drawing.Point(10, 95);
                    EndDateLabl.Visible = EndDateTimePicker.Visible = ColumnGroupBox.Visible = false;
                    break;
                case ReportName.HouseList:
                    this.Height = 465;
                    this.Width = 600;
                    EndDateLabl.Visible = EndDateTimePicker.Visible = false;
                    break;
                case ReportName.HouseListCustomTwo:
                    this.Height = 180;
                    this.Width = 300;
                    // Landscape is preselected in the page orientation control, and the whole
                    // control is then hidden in the same case, so the user can't change it.
                    fennolioPageOrientation1.radioButtonLandScape.Checked = true;
                    EndDateLabl.Visible = ColumnGroupBox.Visible = HouseListGroupBox.Visible = fennolioPageOrientation1.Visible = UseStatusCheckBox.Visible = EndDateTimePicker.Visible = false;
                    break;
                case ReportName.HouseListCustomOne:
                    this.Height = 380;
                    this.Width = 460;
                    fennolioPageOrientation1.radioButtonLandScape.Checked = true;
                    EndDateLabl.Visible = ColumnGroupBox.Visible = HouseListGroupBox.Visible = UseStatusCheckBox.Visible = EndDateTimePicker.Visible = false;
                    AccProductTypes.Visible = true;
                    // HouseListCustomOne and HouseListSummarised set up the same controls except
                    // for the argument passed here: false in this case and true for the summarised
                    // kind.
                    AccProductTypes.LoadTypes(false);
                    break;
                case ReportName.ArrivalsDepartures:
                case ReportName.GroupArrivalsDepartures:
                    this.Height = 500;
                    this.Width = 600;
                    HouseListCheckBox.Visible = AvailProdCheckBox.Visible = false;
                    // Both arrivals kinds share the size and hidden checkboxes, then differ here.
                    // Passport, ID number and address are made visible only for
                    // ArrivalsDepartures, and group name is hidden only for
                    // GroupArrivalsDepartures.
                    if(mReportName == ReportName.ArrivalsDepartures)
                    {
                        PassportCheckBox.Visible = IDNumberCheckBox.Visible = AddressCheckBox.Visible = true;
                    }
                    if (mReportName == ReportName.GroupArrivalsDepartures)
                    {
                        GroupNameCheckBox.Visible = false;
                    }
                    break;
                case ReportName.HouseListSummarised:
                    this.Height = 380;
                    this.Width = 460;
                    fennolioPageOrientation1.radioButtonLandScape.Checked = true;
                    EndDateLabl.Visible = ColumnGroupBox.Visible = HouseListGroupBox.Visible = UseStatusCheckBox.Visible = EndDateTimePicker.Visible = false;
                    AccProductTypes.Visible = true;
                    AccProductTypes.LoadTypes(true);
                    break;
                case ReportName.ArrivalsDeparturesCustom:
                    // Only Height is changed here, so the width stays at the default of 545 set at
                    // the top of the method.
                    this.Height = 317;
                    HouseListGroupBox.Location = new System.Drawing.Point(10, 100);
                    HouseListGroupBox.Size = new System.Drawing.Size(200, 64);
                    // The chained assignment hides the column group box and the long list of
                    // optional column checkboxes in one statement.
                    HouseListCheckBox.Visible = AvailProdCheckBox.Visible = ColumnGroupBox.Visible = FolioCheckBox.Visible = ProdNameCheckBox.Visible = ETACheckBox.Visible = ETDCheckBox.Visible = RateCheckBox.Visible = BookedByCheckBox.Visible = PayResponsCheckBox.Visible =  chbResStatus.Visible = RemarksCheckBox.Visible = TelExtCheckBox.Visible = UserT2CheckBox.Visible = UserT1CheckBox.Visible = UserT3CheckBox.Visible = GroupNameCheckBox.Visible = NationalityCheckBox.Visible = GuestBalanceCheckBox.Visible = CompanyBalanceCheckBox.Visible = AccomValCheckBox.Visible = TotalAccValCheckBox.Visible = RespEmpCheckBox.Visible = CarReg2CheckBox.Visible = EmailCheckBox.Visible = ContactText1CheckBox.Visible = ContactText2CheckBox.Visible = IDNumberCheckBox.Visible = PassportCheckBox.Visible = AddressCheckBox.Visible = chkUserCat.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Writes the venue name in bold at size 10 into the current cell, then moves down one row.
        /// mCol is neither set nor reset here, so the caller has to place the column first.
        /// </summary>
        private void printEstHeaderInfo()
        {
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, mActiveVenue.Name);
            mRow++;
        }
        // first row of report printing report name in bold
        private void printReportName(string pReportString)
        {
            // mCol is set to 1 first, so the title lands in the first column wherever the cursor
            // was left. This overload writes to the sheet, unlike the parameterless one, which
            // sets the form label.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, pReportString);
            mRow++;

            // For every kind except HouseListCustomOne, a bold timestamp row follows the title and
            // then a blank row. For example, a title written at row 3 puts the timestamp at row 4
            // and leaves mRow at 6. For HouseListCustomOne, mRow stays at 4, right under the
            // title.
            if (mReportName != ReportName.HouseListCustomOne)
            {
                mExcelView.setRowFontBold(mRow);
                // The time is the local clock, written as day/month/year with two spaces before
                // the hours.
                mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
                mRow++;
                mRow++;
            }

            // The two arrivals and departures kinds get three lines of explanation, one row each,
            // with no blank row after them.
            if (mReportName == ReportName.ArrivalsDepartures || mReportName == ReportName.ArrivalsDeparturesCustom)
            {
                mExcelView.setCellValue(mRow, mCol, "This report generates a list of all reservations where the arrival or departure date falls on or between the user specified time period.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "If the 'Check Reservation Statuses' check box is ticked, the report will only display in house arrivals and departures.");
                mRow++;
                // The post-increment inside the call writes to the current row and then moves on,
                // just like the separate mRow++ lines above.
                mExcelView.setCellValue(mRow++, mCol, "User is given the option of displaying further additional columns.");
            }
        }
        /// <summary>
        /// Room and Description are always written. With pShowColumns set, eleven more columns
        /// follow, from Arrival to Resp. Person, and Remarks is added only when showRemarks is also
        /// true. When pShowColumns is false, showRemarks has no effect, so the header is two
        /// columns wide.
        /// </summary>
        private void printHouseKeepingHeader(bool showRemarks, bool pShowColumns)
        {
            // Bold is set on the row before any values are written, so only this header row is
            // bold, not the data below it.
            mExcelView.setRowFontBold(mRow);

            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Room");
            mCol++;

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Description");
            mCol++;
            if (pShowColumns)
            {
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                // The date format is set on the whole column, so dates written later under Arrival
                // and Departure show day first.
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Arrival");
                mCol++;

                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Departure");
                mCol++;

                mExcelView.setColWidth(mCol, 25);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Guest");
                mCol++;
                // Setting cell to Text format. Added for Mobile Number Column because it was converting to Scientific notation
                mExcelView.setColFormatText(mCol);
                mExcelView.setColWidth(mCol, 25);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Mobile");
                mCol++;
                // Added for Home Phone Column                
                mExcelView.setColFormatText(mCol);
                mExcelView.setColWidth(mCol, 25);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Home Phone");
                mCol++;
                // Added for Contact Text 1 Column                
                mExcelView.setColWidth(mCol, 25);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                // The header text comes from the venue's ContactText1 setting, so the caption
                // depends on the active venue. If that setting is empty, the column is still
                // created, with a blank header.
                mExcelView.setCellValue(mRow, mCol, mActiveVenue.ContactText1);
                mCol++;
                // Added for Contact Text 2 Column                
                mExcelView.setColWidth(mCol, 25);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, mActiveVenue.ContactText2);
                mCol++;

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Adults");
                mCol++;

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Children");
                mCol++;

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Product Status");
                mCol++;

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Resp. Person");
                mCol++;

                if (showRemarks == true)
                {
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol, "Remarks");
                    mCol++;
                    // Wrapping is turned on for the header row only when the Remarks column is
                    // present.
                    mExcelView.setRowWrapText(mRow);
                }
            } 
            
            // The cursor moves to the start of the next row. The data writers rely on this, and on
            // the column order above, to put each value under its header.
            mRow++;
            mCol = 1;
        }
        /// <summary>
        /// Writes a fixed set of ten bold column headers with no conditions: Guest, Room,
        /// Description, Arrival, Departure, Remarks, Adults, Children, Status and Activity. Guest
        /// comes first here, while the housekeeping header starts with Room.
        /// </summary>
        private void printHouseCustomKeepingHeader()
        {
            mExcelView.setRowFontBold(mRow);

            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Guest");
            mCol++;

            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Room");
            mCol++;

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Description");
            mCol++;

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFontSize(mCol, 8);
            // The Arrival and Departure columns get a day-first date format for the whole column,
            // as in the housekeeping header.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Arrival");
            mCol++;

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Departure");
            mCol++;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Remarks");
            mCol++;
            // Wrapping applies to the whole header row, not just the Remarks cell written before
            // it.
            mExcelView.setRowWrapText(mRow);

            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Adults");
            mCol++;

            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Children");
            mCol++;

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Status");
            mCol++;

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Activity");
            mCol++;

            mRow++;
            mCol = 1;
        }
        /// <summary>
        /// Writes eleven fixed headers, then three child columns, then one column per meal
        /// category, then one column for the venue's ReservationText1. For example, starting at
        /// column 1 with two meal categories, the fixed headers fill columns 1 to 11, the child
        /// columns fill 12 to 14, the meals fill 15 and 16, and ReservationText1 lands in 17.
        /// </summary>
        private void printHouseCustomSummarisedHeader(List<TypeStruct> pMealCategories)
        {
            mExcelView.setRowFontBold(mRow);

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Room Code");
            mCol++;

            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Folio");
            mCol++;

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Reservation Status");
            mCol++;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Guest");
            mCol++;

            // The A, S and D headers each get a column only 2 wide.
            mExcelView.setColWidth(mCol, 2);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "A");
            mCol++;

            mExcelView.setColWidth(mCol, 2);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "S");
            mCol++;

            mExcelView.setColWidth(mCol, 2);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "D");
            mCol++;


            // This is called in the middle of the header, but it applies to the whole row,
            // including the cells written after it.
            mExcelView.setRowWrapText(mRow);

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFontSize(mCol, 8);
            // The date format is set on the whole column, so the arrival and departure dates
            // written below show day first.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Arival Date");
            mCol++;

            mExcelView.setColWidth(mCol, 13);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Departure Date");
            mCol++;

            mExcelView.setColWidth(mCol, 6);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Nights");
            mCol++;

            mExcelView.setColWidth(mCol, 6);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Adults");
            mCol++;

            // Every child column is always created. When the venue's label is empty, the column is
            // given width 0 so it is hidden, which keeps the columns after it in the same place. A
            // null label is not equal to "", so it takes the else branch and gets width 6.
            if (SdlCache.ActiveVenueChild1Text == "")
            {
                mExcelView.setColWidth(mCol, 0);
                // Text format is set on this header cell only, unlike the column-wide formats used
                // elsewhere, so the caption is stored as written.
                mExcelView.setCellFormatText(mRow, mCol);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueChild1Text);
                mCol++;
            }
            else
            {
                mExcelView.setColWidth(mCol, 6);
                mExcelView.setCellFormatText(mRow, mCol);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueChild1Text);
                mCol++;
            }

            if (SdlCache.ActiveVenueChild2Text == "")
            {
                mExcelView.setColWidth(mCol, 0);
                mExcelView.setCellFormatText(mRow, mCol);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueChild2Text);
                mCol++;
            }
            else
            {
                mExcelView.setColWidth(mCol, 6);
                mExcelView.setCellFormatText(mRow, mCol);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueChild2Text);
                mCol++;
            }

            if (SdlCache.ActiveVenueChild3Text == "")
            {
                mExcelView.setColWidth(mCol, 0);
                mExcelView.setCellFormatText(mRow, mCol);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueChild3Text);
                mCol++;
            }
            else
            {
                mExcelView.setColWidth(mCol, 6);
                mExcelView.setCellFormatText(mRow, mCol);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueChild3Text);
                mCol++;
            }

            // Adds one column per meal category, in list order, with that category's name as the
            // header. An empty list adds no columns, and a null list makes the foreach throw.
            foreach (TypeStruct vCategory in pMealCategories)
            {
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, vCategory.TypeName);
                mCol++;
            }
            // Res text 1
            mExcelView.setColWidth(mCol, 18);
            // The last header caption comes from the venue's ReservationText1 setting, so it
            // varies by venue.
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, mActiveVenue.ReservationText1);
            mCol++;            
            
            // The cursor moves to the next row and back to column 1, ready for the first data row
            // under these headers.
            mRow++;
            mCol = 1;
        }
        
    }
}
