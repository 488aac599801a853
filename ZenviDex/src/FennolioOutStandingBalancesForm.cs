/*
 * Builds and shows a spreadsheet report, either of reservations with outstanding balances or of
 * group reservations over a date range, in one of three layouts picked by the report type passed
 * to the constructor. The constructor hides or moves controls to suit that type and fills the
 * reservation-status filter. The Generate button then calls the matching builder, which creates a
 * new ClosedXML sheet in mExcelView and writes it row by row, tracking its position in the shared
 * mRow and mCol fields. When the builder returns, the click handler applies the orientation picked
 * in the page-orientation control and opens the sheet. Two builders run SQL assembled here through
 * SdlDB; the specified-period report asks SdlDB.DBServer.GetOutstandingBalanceReportData for its
 * rows.
 */
namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Collections.Generic;
    using JalvaVel;
    using System.Windows.Forms;
    using System.ComponentModel;
    using DorraVan;
    using Newtonsoft.Json;
    using static BelraBex.Structs;
    using static BelraBex.Enums;

    public partial class FennolioOutStandingBalancesForm : FormTemplate
    {
        /// <summary>
        /// Sheet under construction. Each Generate method replaces it with a new instance, and
        /// buttonGenerate_Click reads it afterwards to set orientation and display it, so a builder
        /// must assign it before that handler continues.
        /// </summary>
        private ClosedXML mExcelView;
        /// <summary>
        /// Current 1-based row cursor shared by the builders. Each builder resets it at the start,
        /// and header, detail and totals rows are placed by moving it forward.
        /// </summary>
        private int mRow;
        /// <summary>
        /// Current 1-based column cursor. The all-balances report advances it with mCol++ so
        /// headers and values land in consecutive columns; the other reports mostly pass column
        /// numbers directly.
        /// </summary>
        private int mCol;

        /// <summary>
        /// Chosen once in the constructor; it decides the control layout, whether the status filter
        /// is filled, and which builder runs on Generate.
        /// </summary>
        private ReportType mReportType;
        /// <summary>
        /// InitializeComponent must run first, because the switch below changes the visibility,
        /// size and position of controls it creates. Any report type outside the three cases keeps
        /// the designer layout and an unfilled status combo.
        /// </summary>
        public FennolioOutStandingBalancesForm(ReportType pReportType)
        {
            InitializeComponent();

            mReportType = pReportType;
            switch (mReportType)
            {
                case ReportType.AllBalances:
                    // The all-balances report has no date range, so both pickers and their labels
                    // are hidden, and the lower controls are moved up by hand below to close the
                    // gap.
                    this.labelStartDate.Visible = this.labelEndDate.Visible = this.dateTimePickerStartDate.Visible = this.dateTimePickerEndDate.Visible = false;
                    this.labelHeader.Text = "All Reservations with outstanding balances";

                    // Landscape is preselected for this report because its sheet has fifteen
                    // columns; the user can still switch to portrait before generating.
                    this.fennolioPageOrientation1.radioButtonLandScape.Checked = true;

                    // These sizes and positions replace the designer values, so the orientation
                    // control, the status group and the buttons sit directly under the header once
                    // the date rows are hidden.
                    this.Height = 290;
                    this.Width = 303;
                    this.fennolioPageOrientation1.Location = new Point(10, 83);
                    this.buttonGenerate.Location = new System.Drawing.Point(107, 222);
                    this.buttonClose.Location = new System.Drawing.Point(198, 222);
                    this.groupBoxStatus.Location = new Point(10, 145);
                    // Only the two balance reports call this; the forecasting report hides the
                    // status group and never reads the combo.
                    packReservationStatuses();
                    break;
                case ReportType.BalancesForSpecifiedPeriod:
                    this.labelHeader.Text = "Reservations with outstanding balances for a specified period";
                    this.Width = 290;
                    this.Height = 367;
                    this.buttonGenerate.Location = new System.Drawing.Point(5, 294);
                    this.buttonClose.Location = new System.Drawing.Point(175, 294);
                    this.groupBoxStatus.Location = new Point(10, 215);
                    packReservationStatuses();
                    break;
                case ReportType.ForecastingGroupReport:
                    this.labelHeader.Text = "Forecasting Groups Report";
                    this.Width = 250;
                    this.Height = 280;
                    this.buttonClose.Location = new System.Drawing.Point(135, 210);
                    this.buttonGenerate.Location = new System.Drawing.Point(10, 210);
                    // The forecasting query below has no status condition, so the filter group is
                    // hidden rather than filled.
                    this.groupBoxStatus.Visible = false;
                    break;

                default: break;
            }

        }

        /// <summary>
        /// Fills the status combo with an "&lt; ALL &gt;" entry (ID -1, selected first) followed by
        /// each active reservation status except ID 5. Both balance builders read the selected
        /// ComboStruct's mID, and -1 means no status condition. Nothing is added unless
        /// SdlCache.Products is non-null, which leaves the combo empty and SelectedItem null; both
        /// readers handle that by treating it as "all".
        /// </summary>
        private void packReservationStatuses()
        {
            if (SdlCache.Products != null)
            {
                List<SdlCache.ComboStruct> comboItems = new List<SdlCache.ComboStruct>();
                SdlCache.ComboStruct cs = new SdlCache.ComboStruct();

                // BeginUpdate/EndUpdate stop the combo repainting for each Add; the two calls must
                // stay paired, so no early exit belongs between them.
                comboBoxReservationStatus.BeginUpdate();
                comboBoxReservationStatus.Items.Clear();
                // The ID -1 entry is added and selected before the loop, so the default selection
                // is "all statuses" and later additions do not change it.
                cs = new SdlCache.ComboStruct();
                cs.mDesc = "< ALL >";
                cs.mID = -1;
                comboBoxReservationStatus.Items.Add(cs);
                comboBoxReservationStatus.SelectedItem = cs;

                // Statuses are added in the order SdlCache.ReservationStatuses yields them;
                // inactive ones are skipped, so a status that is turned off cannot be picked as a
                // filter.
                foreach (BelraBex.SdlReservationStatus a in SdlCache.ReservationStatuses)
                {
                    if (a.IsActive && a.ReservationStatusID != 5 /*noshow*/)
                    {
                        // A new ComboStruct is created for each item instead of changing cs in
                        // place, so each combo entry keeps its own description and ID.
                        cs = new SdlCache.ComboStruct();
                        cs.mDesc = a.Description;
                        cs.mID = a.ReservationStatusID;
                        comboBoxReservationStatus.Items.Add(cs);
                    }
                }
                comboBoxReservationStatus.EndUpdate();
            }
        }

        /// <summary>
        /// Closes the form without generating anything.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs the builder for mReportType, then sets orientation and shows the sheet. The order
        /// matters: setPageOrientation and showExcel both dereference mExcelView, which exists only
        /// after a builder has run. If the database is not active, the method returns before any
        /// dialog or cursor change.
        /// </summary>
        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            if (!SdlDB.Active)
                return;

            // The wait dialog is opened before the long-running query and closed with kill() after
            // the builder, just before the sheet is shown.
            FennolioWaitDiag aWait = new FennolioWaitDiag("Generating Report...", "Semper");

            Cursor.Current = Cursors.WaitCursor;
            // Each case calls exactly one builder, and each builder overwrites mExcelView and
            // resets mRow/mCol, so nothing carries over from a previous click.
            switch (mReportType)
            {
                case ReportType.AllBalances:
                    GenerateAllOutstandingBalanceReport();
                    break;
                case ReportType.BalancesForSpecifiedPeriod:
                    GenerateOutstandingBalanceReport();
                    break;
                case ReportType.ForecastingGroupReport:
                    GenerateForeCastingGroupsReport();
                    break;

            }

            // setPageOrientation takes true for landscape: the portrait radio button maps to
            // false, any other state maps to true.
            if (fennolioPageOrientation1.radioButtonPortriat.Checked)
            {
                mExcelView.setPageOrientation(false);
            }else
            {
                mExcelView.setPageOrientation(true);
            }
            // The wait dialog is closed and the cursor restored before showExcel, so neither stays
            // in place while the spreadsheet is open.
            aWait.kill();
            Cursor.Current = Cursors.Default;
            mExcelView.showExcel();
        }

        /// <summary>
        /// Lists group reservations whose stay overlaps the picked dates, one block per group. Each
        /// block has a "Group name" line, a column header row, one row per reservation and a
        /// "Totals:" row. A red "Overall Totals:" row follows two rows after the last block. Any
        /// exception is rethrown wrapped as "Could not Generate Report".
        /// </summary>
        private void GenerateForeCastingGroupsReport()
        {
            // fGroupStruct is filled with placeholder values once, then overwritten field by field
            // for each data row and added to the list, which the second loop turns into sheet
            // rows.
            List<ForecastingGroupStruct> lstForecastingGroupStruct = new List<ForecastingGroupStruct>();
            ForecastingGroupStruct fGroupStruct = new ForecastingGroupStruct();

            fGroupStruct.Adults = 0;
            fGroupStruct.BalanceCompany = 0.00M;
            fGroupStruct.BalanceGuest = 0.00M;
            fGroupStruct.BookedBy = "";
            fGroupStruct.children = 0;
            fGroupStruct.DateArrival = DateTime.Now;
            fGroupStruct.DateDeparture = DateTime.Now;
            fGroupStruct.Folio = -1;
            fGroupStruct.GroupID = -1;
            fGroupStruct.GroupName = "";
            fGroupStruct.Paymentresposibility = "";
            fGroupStruct.Remarks = "";
            fGroupStruct.TotOutstanding = 0.00M;

            try
            {
                // Group totals are cleared whenever a new group begins; overall totals add up
                // every row in the report and are written once at the end.
                decimal groupTotBalGuest = 0, groupTotBalCompany = 0, groupTotBalTotal = 0;
                int groupTotAdult = 0, groupTotChild = 0;
                decimal overAllTotBalGuest = 0, overAllTotBalCompany = 0, overAllTotBalTotal = 0;
                int overAllTotAdult = 0,overAllChild=0;
                // labelHeader.Text (set in the constructor) is passed to the ClosedXML constructor
                // and also written on row 2, so the two always match.
                mExcelView = new ClosedXML(labelHeader.Text);
                // Rows 1 to 4 hold venue name, report title, generation time and the date range;
                // the time uses "dd/MM/yyyy  HH:mm:ss" with two spaces between date and time.
                mRow = mCol = 1;
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);

                mRow += 1;
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, labelHeader.Text);

                mRow += 1;
                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

                mRow += 1;
                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Forecasting Groups from " + (this.dateTimePickerStartDate.Value).Date.ToString("dd/MM/yyyy") + " to " + (this.dateTimePickerEndDate.Value).Date.ToString("dd/MM/yyyy"));

                // Trace: after the date-range line on row 4 this gives 5, the branch below moves
                // to 6, writes the description there, then steps to 7 and to 8.
                mRow += 1;

                // The condition is true whenever this method is reached from buttonGenerate_Click,
                // because it is only called in the ForecastingGroupReport case there.
                if (mReportType == ReportType.ForecastingGroupReport)
                {
                    mRow += 1;
                    this.mExcelView.setCellValue(this.mRow++, this.mCol, "This report displays all group reservations where the arrival and departure date of the reservation fall on or within the dates selected and is grouped per group reservation. ");
                    mRow += 1;
                }
                // Column formats are set once for the whole sheet: column 1 as text, 6 and 7 as
                // dates, 11 to 13 in the currency format ClosedXML supplies, matching the detail
                // layout written below.
                mExcelView.setColFormat(1, "@");
                mExcelView.setColFormat(6, "dd/MM/yyyy");
                mExcelView.setColFormat(7, "dd/MM/yyyy");
                mExcelView.setColFormat(11, mExcelView.getCurrencyFormat());
                mExcelView.setColFormat(12, mExcelView.getCurrencyFormat());
                mExcelView.setColFormat(13, mExcelView.getCurrencyFormat());

                // The row cursor is forced to 7 regardless of the header block, leaving row 7
                // blank; the first group's name line goes on row 8 because the group branch adds
                // one before writing.
                mRow = 6;
                mRow += 1;
                // Sets font size 8 on column indexes 0 to 9; the widths and headers for columns 1
                // to 13 are set later, in the group branch.
                for (int i = 0; i < 10; i++)
                {
                    mExcelView.setColFontSize(i, 8);
                }

                // Selects group reservations (Group_ReservationID > 0) that are active and overlap
                // the range: @DateArrival is bound to the end date and @DateDepart to the start
                // date. Example: for 10–12 March, a stay of 8–11 March passes since 8 ≤ 12 and 11
                // ≥ 10. ORDER BY Group_ReservationID keeps each group's rows together, which the
                // grouping loop relies on.
                var dbTable = "";
                dbTable = "SELECT ReservationID,Group_ReservationID,GroupName," +
                                                     "(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE (AccountID = SdReservations.Other_AccountID)) AS BookedBy," +
                                                     "(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS SdAccounts_1 (NOLOCK) WHERE (AccountID = SdReservations.Agent_AccountID)) AS PaymentResponsibility," +
                                                     "DateArrival,DateDepart,Adults,Child1 + Child2 + Child3 AS Children,Remarks,BalanceGuest,BalanceCompany,BalanceGuest + BalanceCompany " +
                                                     "FROM SdReservations (NOLOCK) WHERE (Group_ReservationID > 0) AND (DateArrival <= @DateArrival) AND (DateDepart >= @DateDepart) AND IsActive = " + SdlDB.SQLBoolean(true) + " ORDER BY Group_ReservationID";

                // The dates go in as DateTime parameters instead of being concatenated into the
                // SQL, while the shared table names and the boolean literal are concatenated from
                // SdlCache and SdlDB.
                List<BelraBex.Structs.DBParam> lstDataParams = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam dataParams = new BelraBex.Structs.DBParam();
                dataParams.Name = "@DateArrival";
                dataParams.DBType = System.Data.DbType.DateTime;
                // The full picker value, time of day included, is sent, while the sheet heading
                // shows only the date part; both parameters take the picker's current time.
                dataParams.Value = this.dateTimePickerEndDate.Value;
                lstDataParams.Add(dataParams);
                dataParams = new BelraBex.Structs.DBParam();
                dataParams.Name = "@DateDepart";
                dataParams.DBType = System.Data.DbType.DateTime;
                dataParams.Value = this.dateTimePickerStartDate.Value;
                lstDataParams.Add(dataParams);

                // Result columns are read by position, so dr[0]..dr[12] must stay in the SELECT
                // order: ReservationID, group ID, group name, booked-by, payment responsibility,
                // arrival, departure, adults, children, remarks, guest balance, company balance,
                // and their sum.
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(dbTable, lstDataParams));
                foreach (DataRow dr in dt.Rows)
                {
                    fGroupStruct.Folio = Convert.ToInt32(dr[0]);
                    fGroupStruct.GroupID = Convert.ToInt32(dr[1]);
                    // Empty text from the database gets a readable placeholder: "Not specified"
                    // for group names, "<Guest>" for booked-by and payment responsibility.
                    fGroupStruct.GroupName = SdlDB.SQLGetString(dr[2]) == "" ? "Not specified" : SdlDB.SQLGetString(dr[2]);
                    fGroupStruct.BookedBy = SdlDB.SQLGetString(dr[3]) == "" ? "<Guest>" : SdlDB.SQLGetString(dr[3]);
                    fGroupStruct.Paymentresposibility = SdlDB.SQLGetString(dr[4]) == "" ? "<Guest>" : SdlDB.SQLGetString(dr[4]);
                    fGroupStruct.DateArrival = SdlDB.SQLGetDateTime(dr[5]);
                    fGroupStruct.DateDeparture = SdlDB.SQLGetDateTime(dr[6]);
                    fGroupStruct.Adults = Convert.ToInt16(dr[7]);
                    fGroupStruct.children = Convert.ToInt16(dr[8]);
                    fGroupStruct.Remarks = SdlDB.SQLGetString(dr[9]);
                    // Any zero balance is replaced by the literal 0.00M; nonzero values pass
                    // through as read.
                    fGroupStruct.BalanceGuest = SdlDB.SQLGetDecimal(dr[10]) == 0 ? 0.00M : SdlDB.SQLGetDecimal(dr[10]);
                    fGroupStruct.BalanceCompany = SdlDB.SQLGetDecimal(dr[11]) == 0 ? 0.00M : SdlDB.SQLGetDecimal(dr[11]);
                    fGroupStruct.TotOutstanding = SdlDB.SQLGetDecimal(dr[12]) == 0 ? 0.00M : SdlDB.SQLGetDecimal(dr[12]);

                    lstForecastingGroupStruct.Add(fGroupStruct);
                }
                // Holds the group IDs that already have a header. Because rows arrive sorted by
                // group, a new ID means the previous group has ended.
                List<int> lstGroupIds = new List<int>();
                foreach (ForecastingGroupStruct forecasting in lstForecastingGroupStruct)
                {
                    // On the first row of each group: close the previous group with its totals row
                    // (skipped for the very first group), reset the group totals, then write the
                    // group's name line and column header row.
                    if (!lstGroupIds.Contains(forecasting.GroupID))
                    {
                        // Example: two rows of group 7 with guest balances 100 and 50 leave
                        // groupTotBalGuest at 150; the first row of group 9 writes 150 in column
                        // 11 of the totals row, then resets it to 0.
                        if (lstGroupIds.Count > 0)
                        {
                            // add total lines
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, 1, "Totals:");
                            mExcelView.setCellValue(mRow, 8, groupTotAdult);
                            mExcelView.setCellValue(mRow, 9, groupTotChild);
                            mExcelView.setCellValue(mRow, 11, groupTotBalGuest);
                            mExcelView.setCellValue(mRow, 12, groupTotBalCompany);
                            mExcelView.setCellValue(mRow, 13, groupTotBalTotal);
                            mRow += 1;
                        }

                        // The ID is recorded before the header is written, so later rows of this
                        // group skip the whole branch.
                        lstGroupIds.Add(forecasting.GroupID);
                        // reset totals
                        groupTotBalCompany = 0;
                        groupTotBalGuest = 0;
                        groupTotBalTotal = 0;
                        groupTotAdult = 0;
                        groupTotChild = 0;

                        // A blank row separates the previous block's totals from this group's name
                        // line; the column header row follows on the next row.
                        mRow += 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setRowFontSize(mRow, 10);
                        mExcelView.setCellValue(mRow, 1, "Group name: " + forecasting.GroupName);
                        mRow += 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, 1, "Folio");
                        // Widths and alignments are set again for every group; they apply to whole
                        // columns, so the last setting wins and each group sets the same values.
                        mExcelView.setColWidth(1, 9);
                        mExcelView.setColAlignment(2, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 2, "GroupID");
                        mExcelView.setColWidth(2, 8);
                        mExcelView.setCellValue(mRow, 3, "GroupName");
                        mExcelView.setColWidth(3, 20);
                        mExcelView.setCellValue(mRow, 4, "Booked By");
                        mExcelView.setColWidth(4, 20);
                        mExcelView.setCellValue(mRow, 5, "Payment Responsibility");
                        mExcelView.setColWidth(5, 16);
                        mExcelView.setColAlignment(6, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 6, "Date Arrival");
                        mExcelView.setColWidth(6, 16);
                        mExcelView.setColAlignment(7, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 7, "Date Departure");
                        mExcelView.setColWidth(7, 16);
                        mExcelView.setColAlignment(8, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 8, "Adults");
                        mExcelView.setColWidth(8, 6);
                        mExcelView.setColAlignment(9, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 9, "Children");
                        mExcelView.setColWidth(9, 6);
                        mExcelView.setCellValue(mRow, 10, "Remarks");
                        mExcelView.setColWidth(10, 16);
                        mExcelView.setCellValue(mRow, 11, "Balance Guest");
                        mExcelView.setColWidth(11, 16);
                        mExcelView.setCellValue(mRow, 12, "Balance Company");
                        mExcelView.setColWidth(12, 16);
                        mExcelView.setCellValue(mRow, 13, "Total");
                        mExcelView.setColWidth(13, 16);
                        mRow += 1;
                    }

                    // Each detail row fills columns 1 to 13 in the same order as the header row
                    // above, then adds its balances and guest counts to both the group and overall
                    // totals.
                    mExcelView.setCellValue(mRow, 1, forecasting.Folio);
                    mExcelView.setCellValue(mRow, 2, forecasting.GroupID);
                    mExcelView.setCellValue(mRow, 3, forecasting.GroupName);
                    mExcelView.setCellValue(mRow, 4, forecasting.BookedBy);
                    mExcelView.setCellValue(mRow, 5, forecasting.Paymentresposibility);
                    // Dates are written as DateTime.ToString() text, so the output depends on the
                    // current culture and includes the time of day.
                    mExcelView.setCellValue(mRow, 6, forecasting.DateArrival.ToString());
                    mExcelView.setCellValue(mRow, 7, forecasting.DateDeparture.ToString());
                    mExcelView.setCellValue(mRow, 8, forecasting.Adults);
                    mExcelView.setCellValue(mRow, 9, forecasting.children);
                    mExcelView.setCellValue(mRow, 10, forecasting.Remarks);
                    mExcelView.setCellValue(mRow, 11, forecasting.BalanceGuest);
                    mExcelView.setCellValue(mRow, 12, forecasting.BalanceCompany);
                    mExcelView.setCellValue(mRow, 13, forecasting.TotOutstanding);
                    // totals
                    groupTotBalGuest += forecasting.BalanceGuest;
                    groupTotBalCompany += forecasting.BalanceCompany;
                    groupTotBalTotal += forecasting.TotOutstanding;
                    groupTotAdult += forecasting.Adults;
                    groupTotChild += forecasting.children;
                    // over all total 
                    overAllTotBalGuest += forecasting.BalanceGuest;
                    overAllTotBalCompany += forecasting.BalanceCompany;
                    overAllTotBalTotal += forecasting.TotOutstanding;
                    overAllTotAdult += forecasting.Adults;
                    overAllChild += forecasting.children;
                    mRow++;
                }
                // add total lines
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Totals:");
                mExcelView.setCellValue(mRow, 8, groupTotAdult);
                mExcelView.setCellValue(mRow, 9, groupTotChild);
                mExcelView.setCellValue(mRow, 11, groupTotBalGuest);
                mExcelView.setCellValue(mRow, 12, groupTotBalCompany);
                mExcelView.setCellValue(mRow, 13, groupTotBalTotal);
                // Leaves one blank row between the last group's totals and the overall totals.
                mRow += 2;

                // Overall totals reuse the group totals' columns (8, 9, 11, 12, 13), in bold red
                // to set them apart.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontColor(mRow, System.Drawing.Color.Red);
                
                mExcelView.setCellValue(mRow, 1, "Overall Totals:");
                mExcelView.setCellValue(mRow, 8, overAllTotAdult);
                mExcelView.setCellValue(mRow, 9, overAllChild);
                mExcelView.setCellValue(mRow, 11, overAllTotBalGuest);
                mExcelView.setCellValue(mRow, 12, overAllTotBalCompany);
                mExcelView.setCellValue(mRow, 13, overAllTotBalTotal);
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception; buttonGenerate_Click has
                // no handler for it.
                throw new Exception("Could not Generate Report", e);
            }
        }


        /// <summary>
        /// Lists reservations in the chosen period whose guest and company balances add up to a
        /// nonzero amount. The rows come from GetOutstandingBalanceReportData, filtered by the
        /// selected status. Columns 1 to 9, then a blank row and a totals row for columns 7 to 9.
        /// </summary>
        private void GenerateOutstandingBalanceReport()
        {
            // Totals are added up in C# here instead of being written as sheet formulas, so they
            // cover only the rows the nonzero test below lets through.
            decimal compBal = 0, guestBal = 0, totBal = 0; ;
            // Rows 1 to 4 carry the same header block as the forecasting report, with a
            // period-specific description on row 4.
            mExcelView = new ClosedXML(labelHeader.Text);
            mRow = mCol = 1;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);

            mRow += 1;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, labelHeader.Text);

            mRow += 1;
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

            mRow += 1;
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Reservations with outstanding balances from " + (this.dateTimePickerStartDate.Value).Date.ToString("dd/MM/yyyy") + " to " + (this.dateTimePickerEndDate.Value).Date.ToString("dd/MM/yyyy"));

            // Trace: the date-range line sits on row 4, so this gives 5; the branch below then
            // writes on rows 6 and 7.
            mRow += 1;

            // The test compares the header text set in the constructor for
            // BalancesForSpecifiedPeriod, so editing that string there without editing it here
            // drops the two explanatory lines.
            if (labelHeader.Text == "Reservations with outstanding balances for a specified period")
            {
                mRow += 1;
                mExcelView.setCellValue(mRow, mCol, "This report creates a list of all reservations that fall between a user specified time period that have outstanding balances due.");
                mRow += 1;
                mExcelView.setCellValue(mRow++, mCol, "The report includes No Show bookings with outstanding balances.");
                mRow += 1;
            }

            // The row cursor is forced to 9 whatever the branch did, so column headers always go
            // on row 9 and data starts on row 10.
            mRow = 9;
            for (int i = 0; i < 10; i++)
            {
                mExcelView.setColFontSize(i, 8);
            }
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, 1, "Folio");
            mExcelView.setColWidth(1, 9);
            mExcelView.setCellValue(mRow, 2, "Product");
            mExcelView.setColWidth(2, 13);
            mExcelView.setCellValue(mRow, 3, "Arrival Date");
            mExcelView.setColWidth(3, 20);
            mExcelView.setCellValue(mRow, 4, "Departure Date");
            mExcelView.setColWidth(4, 20);
            mExcelView.setCellValue(mRow, 5, "Guest");
            mExcelView.setColWidth(5, 16);
            mExcelView.setCellValue(mRow, 6, "BookedBy");
            mExcelView.setColWidth(6, 16);
            mExcelView.setCellValue(mRow, 7, "Guest Balance");
            mExcelView.setColWidth(7, 16);
            mExcelView.setCellValue(mRow, 8, "Company Balance");
            mExcelView.setColWidth(8, 16);
            mExcelView.setCellValue(mRow, 9, "Total");
            mExcelView.setColWidth(9, 16);
            // Column formats are set after the header row is written: text for folio, dates for
            // columns 3 and 4, currency for the three balance columns.
            mExcelView.setColFormat(1, "@");
            mExcelView.setColFormat(3, "dd/MM/yyyy");
            mExcelView.setColFormat(4, "dd/MM/yyyy");
            mExcelView.setColFormat(7, mExcelView.getCurrencyFormat());
            mExcelView.setColFormat(8, mExcelView.getCurrencyFormat());
            mExcelView.setColFormat(9, mExcelView.getCurrencyFormat());
            mRow++;


            // -1 stands for "all statuses": it is the "< ALL >" entry's ID and also the value used
            // when nothing is selected.
            int reservationStatusID = -1;
            if (comboBoxReservationStatus.SelectedItem != null)
            {
                reservationStatusID = ((SdlCache.ComboStruct)comboBoxReservationStatus.SelectedItem).mID;
            }

            // Both picker values are passed as DateTime values; what counts as falling in the
            // period is decided by GetOutstandingBalanceReportData.
            List<OutstandingBalanceReportData> lstData = SdlDB.DBServer.GetOutstandingBalanceReportData(dateTimePickerStartDate.Value, dateTimePickerEndDate.Value, reservationStatusID);
            if (!SdlCache.ListIsNullOrEmpty<OutstandingBalanceReportData>(lstData))
            {
                foreach (OutstandingBalanceReportData data in lstData)
                {
                    // Guest and company balances are added to get the reservation total; rows
                    // where SdlCache.IsZero reports that total as zero are left out and do not add
                    // to the totals.
                    decimal totBalance = data.BalanceCompany + data.BalanceGuest;
                    if (!SdlCache.IsZero(totBalance))
                    {
                        mExcelView.setCellValue(mRow, 1, data.ReservationID);
                        mExcelView.setCellValue(mRow, 2, data.ProductName == "" ? "Not Specified" : data.ProductName);
                        mExcelView.setCellValue(mRow, 3, data.DateArrival.ToString());
                        mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 4, data.DateDepart.ToString());
                        mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 5, data.GuestName == "" ? "None" : data.GuestName);
                        mExcelView.setCellValue(mRow, 6, data.Company == "" ? "<Guest>" : data.Company);
                        // Empty product, guest and company strings become "Not Specified", "None"
                        // and "<Guest>"; any zero balance is written as the literal 0M.
                        mExcelView.setCellValue(mRow, 7, data.BalanceGuest == 0 ? 0M : data.BalanceGuest);
                        mExcelView.setCellAlignment(mRow, 7, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 8, data.BalanceCompany == 0 ? 0M : data.BalanceCompany);
                        mExcelView.setCellAlignment(mRow, 8, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, 9, totBalance == 0 ? 0M : totBalance);
                        mExcelView.setCellAlignment(mRow, 9, HorizontalAlignment.Left);
                        // compBal adds up BalanceGuest and is written under column 7 ("Guest
                        // Balance"); guestBal adds up BalanceCompany and is written under column 8
                        // ("Company Balance"), so each total sits under its matching column.
                        compBal += data.BalanceGuest == 0 ? 0.00M : data.BalanceGuest;
                        guestBal += data.BalanceCompany == 0 ? 0.00M : data.BalanceCompany;
                        totBal += totBalance;

                        mRow++;
                    }
                }
            }
            // Leaves one blank row between the last data row and the totals row.
            mRow++;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, 1, "Totals:");
            mExcelView.setCellValue(mRow, 7, compBal);
            mExcelView.setCellAlignment(mRow, 7, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, 8, guestBal);
            mExcelView.setCellAlignment(mRow, 8, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, 9, totBal);
            mExcelView.setCellAlignment(mRow, 9, HorizontalAlignment.Left);

        }
        /// <summary>
        /// Lists all active, non-conference reservations with a nonzero balance, optionally
        /// filtered by status, with no date condition. Each row has 15 columns, from folio and
        /// invoice through sales, expenses, gross profit, payments, balance and remarks. Sums for
        /// all values are computed in SQL; row and total formulas are written into the sheet.
        /// </summary>
        private void GenerateAllOutstandingBalanceReport()
        {
            // Trace of rows: venue on 1, title on 2, generation time on 3 (the cursor then moves
            // on to 4), report name on 5, description on 7, column headers on 9.
            mExcelView = new ClosedXML(labelHeader.Text);
            mRow = mCol = 1;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);

            mRow += 1;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, labelHeader.Text);

            mRow += 1;
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // The post-increment leaves the cursor at 4 after this line, so the += 1 below puts
            // the report name on row 5, not 4.
            mExcelView.setCellValue(mRow++, mCol, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

            mRow += 1;
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "All Reservations with outstanding balances");

            mRow += 1;
            // The condition is true whenever this method runs from buttonGenerate_Click, where it
            // is only called for AllBalances. Row 7 is first set to "" and then given the
            // description.
            if (mReportType == ReportType.AllBalances)
            {
                mRow += 1;
                mExcelView.setCellValue(mRow, mCol, "");
                mExcelView.setCellValue(mRow++, mCol, "All active reservations between selected dates (not cancelled reservations).");
            }
            mRow += 1;

            // The header row wraps text and is 24 high so the long headings, such as the
            // gross-profit ones, fit in the narrow columns.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowWrapText(mRow);
            mExcelView.setRowHeight(mRow, 24);

            // Each setColWidth(mCol++, …) both sizes the current column and moves to the next, and
            // each format call comes before the heading of the column it belongs to. Result: 1
            // Folio, 2 Invoice (text), 3–4 dates, 5 Company, 6 Guest, 7 Adults, 8 Children, 9–14
            // currency, 15 Remarks.
            mExcelView.setCellValue(mRow, mCol, "Folio");
            mExcelView.setColWidth(mCol++, 10);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol, "Invoice");
            mExcelView.setColWidth(mCol++, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol, "Arrival Date");
            mExcelView.setColWidth(mCol++, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol, "Departure Date");
            mExcelView.setColWidth(mCol++, 10);
            
            mExcelView.setCellValue(mRow, mCol, "Company");
            mExcelView.setColWidth(mCol++, 15);
            mExcelView.setCellValue(mRow, mCol, "Guest");
            mExcelView.setColWidth(mCol++, 15);

            // Adults and Children get the whole-number format "0" and left alignment; the row loop
            // writes them as text or "".
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Adults");

            mExcelView.setColWidth(mCol++, 8);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Children");
            mExcelView.setColWidth(mCol++, 8);

            // Columns 9 to 14 are right-aligned currency; these six are the ones summed in the
            // totals row.
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol, "Sales (charges)");

            mExcelView.setColWidth(mCol++, 15);

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol, "Expenses ");

            mExcelView.setColWidth(mCol++, 15);

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol, "Gross Profit (excluding Tax)");
            mExcelView.setColWidth(mCol++, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol, "Gross Profit (Including  Tax)");
            mExcelView.setColWidth(mCol++, 15);

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol, "Payments Received");
            mExcelView.setColWidth(mCol++, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol, "Balance");
            mExcelView.setColWidth(mCol++, 15);
            
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol, "Remarks");
            mExcelView.setColWidth(mCol++, 30);

            // Positional result columns: 0 reservation, 1 first non-cancelled, non-proforma
            // invoice, 2–3 dates, 4 agent account name, 5 contact full name, 6 adults, 7 children,
            // 8 product sales, 9 expenses, 10–11 the same two minus Tax1, then 12 payments
            // received, 13 balance, 14 remarks (added below). A transaction or invoice belongs to
            // the reservation through Conf_ReservationID when that is set, otherwise through
            // ReservationID.
            string dbTable = "SELECT ReservationID," +
            "(SELECT TOP 1 InvoiceID FROM SdInvoices (NOLOCK) WHERE IsCancelled="+ SdlDB.SQLBoolean(false)+" AND IsProforma="+SdlDB.SQLBoolean(false)+" AND ((Conf_ReservationID IS NULL AND ReservationID=SdReservations.ReservationID) OR (Conf_ReservationID IS NOT NULL AND Conf_ReservationID=SdReservations.ReservationID)))," +
            "DateArrival,DateDepart," +
            "(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE (AccountID = SdReservations.Agent_AccountID))," +
            "(SELECT TOP (1) Firstname + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE (ContactID = SdReservations.ContactID))," +
            "Adults," +
            "(Child1 + Child2 + Child3)" +
            ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK)  WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND (SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID OR SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID))" +
            ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK)  WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND (SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID OR SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID))" +
            ",(SELECT SUM(SdTransactions.Amount)-SUM(SdTransactions.Tax1)  FROM SdTransactions AS SdTransactions (NOLOCK)  WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND (SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID OR SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID))" +
            ",(SELECT SUM(SdTransactions.Amount)-SUM(SdTransactions.Tax1)  FROM SdTransactions AS SdTransactions (NOLOCK)  WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND (SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID OR SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID))";

            // Subquery adding allocated, non-cancelled payment lines on non-cancelled invoices
            // raised against an account for this reservation, where the underlying transaction is
            // uncancelled, has no ReservationID, and is a payment or expense. ISNULL turns "no
            // rows" into 0 so the addition it feeds does not become NULL.
            string statment2 = "SELECT ISNULL(SUM(SxInvoiceTransaction.Amount), 0) " +
            "FROM SxInvoiceTransaction (NOLOCK)  " +
            "INNER JOIN SdInvoices (NOLOCK) ON SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID " +
            "INNER JOIN SdTransactions (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID " +
            "WHERE (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) "+
            "AND (SdInvoices.ReservationID = SdReservations.ReservationID) AND (SdInvoices.IsCancelled="+ SdlDB.SQLBoolean(false)+") AND (SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") " +
            "AND (SxInvoiceTransaction.IsPayment=" + SdlDB.SQLBoolean(true) + ") AND (SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(true) + ") " +
            "AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.ReservationID IS NULL) AND ((SdTransactions.PaymentTypeID IS NOT NULL) OR (SdTransactions.ExpenseTypeID IS NOT NULL))";

            // Payments received = payment-type transactions of the active venue linked to the
            // reservation, plus the invoice-allocated payments above. Both parts are wrapped in
            // ISNULL(…, 0), so a reservation with only one kind of payment still gets a number.
            string paymentReceived = "((SELECT ISNULL(SUM(SdTransactions.Amount), 0) FROM SdTransactions AS SdTransactions (NOLOCK)  WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() +
                                    " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND (SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID " +
                                        "OR SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID))" +
                                    " + (" + statment2 + "))";
            dbTable += "," + paymentReceived;

            // Balance = every uncancelled non-payment transaction linked to the reservation, with
            // no VenueID condition, plus payments received. The same expression is used both as
            // result column 13 and in the WHERE clause.
            string balance = "((SELECT ISNULL(SUM(SdTransactions.Amount), 0) FROM SdTransactions (NOLOCK)  WHERE ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID))  AND SdTransactions.PaymentTypeID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL) + " + paymentReceived + ")";
            dbTable += "," + balance;
            dbTable += ",Remarks";
            // Repeating the balance expression in WHERE limits the rows to reservations whose
            // balance is not exactly zero; conference-room and inactive reservations are left out.
            dbTable += " FROM SdReservations (NOLOCK) WHERE IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND IsActive=" + SdlDB.SQLBoolean(true) + " AND (" + balance + " <> 0)";
            // Only a specific status is appended as a condition; the "< ALL >" entry (ID -1) and a
            // null selection add nothing. The ID is an int, written into the SQL with ToString.
            if (comboBoxReservationStatus.SelectedItem != null)
            {
                SdlCache.ComboStruct cs = (SdlCache.ComboStruct)this.comboBoxReservationStatus.SelectedItem;
                if (cs.mID != -1)
                {
                    dbTable += " AND ReservationStatusID=" + cs.mID.ToString();
                }
            }

            // reference holds each row's invoice ID; a value not above zero is shown as "n/a".
            int reference = -1;
            // First data row number (header row + 1, i.e. 10), used as the start of each totals
            // formula range despite its name.
            int firstCol = mRow + 1;
            decimal guestBal = 0, compBal = 0;
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(dbTable));
            // Rows are written in the order the database returns them; there is no ORDER BY.
            foreach(DataRow dr in dt.Rows)
            {
                decimal totBalance = SdlDB.SQLGetDecimal(dr[13]);
                if (!SdlCache.IsZero(totBalance))
                {
                    // The cursor moves before each write, so data starts at firstCol and mRow ends
                    // on the last data row written.
                    mRow++;
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol++, System.Convert.ToInt32(dr[0]));
                    // SQLGetId reads the invoice subquery result; a reservation without a matching
                    // invoice shows "n/a".
                    reference = SdlDB.SQLGetId(dr[1]);
                    mExcelView.setCellValue(mRow, mCol++, reference > 0 ? reference.ToString() : "n/a");
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[2]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[3]));

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4])==""?"<Guest>":SdlDB.SQLGetString(dr[4]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[5]));
                    // When SQLGetId returns -1, the cell is left empty; otherwise the count is
                    // converted with ToInt16 and written as text.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[6]) == -1 ? "" : System.Convert.ToInt16(dr[6]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[7]) == -1 ? "" : System.Convert.ToInt16(dr[7]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[8]) == 0 ? 0M : SdlDB.SQLGetDecimal(dr[8]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[9]) == 0 ? 0M : SdlDB.SQLGetDecimal(dr[9]));
                    guestBal = SdlDB.SQLGetDecimal(dr[10]);
                    compBal = SdlDB.SQLGetDecimal(dr[11]);
                    // Column 11 is gross profit excluding tax: guestBal holds dr[10] (sales minus
                    // Tax1) and compBal holds dr[11] (expenses minus Tax1), despite their names.
                    mExcelView.setCellValue(mRow, mCol++, guestBal + compBal);
                    // C# evaluates arguments left to right: mCol++ passes 12 and leaves mCol at
                    // 13, so mCol - 4 and mCol - 3 are 9 and 10. Column 12 therefore gets a
                    // formula summing Sales and Expenses on the same row.
                    mExcelView.setCellSumFormula(mRow, mCol++, mRow, mCol - 4, mRow, mCol - 3, 0);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[12]));
                    mExcelView.setCellValue(mRow, mCol++, totBalance);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[14]));
                }
            }
            // The totals row comes straight after the last data row, with no blank row between.
            mRow++;
            mExcelView.setRowFontBold(mRow);
            // Each totals cell sums its column from firstCol to the last data row. With no data
            // rows the totals land on row 10 and each range runs from row 10 to row 9.
            mExcelView.setCellSumFormula(mRow, 9, firstCol, 9, mRow-1,9, 0);
            mExcelView.setCellSumFormula(mRow, 10, firstCol, 10, mRow - 1, 10, 0);
            mExcelView.setCellSumFormula(mRow, 11, firstCol, 11, mRow - 1, 11, 0);
            mExcelView.setCellSumFormula(mRow, 12, firstCol, 12, mRow - 1, 12, 0);
            mExcelView.setCellSumFormula(mRow, 13, firstCol, 13, mRow - 1, 13, 0);
            mExcelView.setCellSumFormula(mRow, 14, firstCol, 14, mRow - 1, 14, 0);
 
        }
    }
}
