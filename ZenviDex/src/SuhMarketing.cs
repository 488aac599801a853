/*
 * Builds a spreadsheet report of reservation revenue, room nights and bed nights for a chosen date
 * range, keyed on one account column of the reservation. The report is either a summary with one
 * row per account plus venue occupancy figures, or a detailed list with one row per reservation.
 * The constructor fixes the report kind and its SQL grouping column. Each Generate click reads the
 * pickers into mStartDate and mEndDate, creates a new spreadsheet and wait dialog, then calls
 * runReport, or printReportHeader followed by detailBookBy. All writer methods share the mRow/mCol
 * cursor and mExcelView, each appending below what the previous step wrote.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;
using SdlDB = JalvaVel.SdlDB;
using static BelraBex.Enums;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Fixed-size dialog that serves one report kind, set at construction. It can generate many
    /// times, and every click starts a new spreadsheet but keeps the same filters and grouping
    /// column.
    /// </summary>
    public class SuhMarketing : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Chooses the title and grouping column in setReportName. Its ToString() text is also
        /// passed to the spreadsheet object created on each click.
        /// </summary>
        public enum ReportName { BookedBy, IntTourOperator }
        /// <summary>
        /// Category passed to printReportHeading and getTranSQL. The calls shown only pass
        /// Reservations. The other two values blank most heading labels and change only the tenth
        /// column's label.
        /// </summary>
        private enum dataType { Reservations, Accounts, CasualSale }
        /// <summary>
        /// Wait dialog created anew on each Generate click and closed through kill() once the
        /// report has been written.
        /// </summary>
        JalvaVel.FennolioWaitDiag mWaitScreen;
        /// <summary>
        /// Spreadsheet being filled. It is replaced on every click, so nothing from an earlier run
        /// carries over.
        /// </summary>
        DorraVan.ClosedXML mExcelView;
        DateTime mStartDate;
        DateTime mEndDate;
        ReportName mReportName;
        /// <summary>
        /// Shared 1-based write cursor. Every writer method advances it so sections stack down the
        /// sheet, and GenerateButton_Click resets both values to 1 before each run.
        /// </summary>
        private int mCol = 1;
        private int mRow = 1;
        /// <summary>
        /// Title used in the label, the wait message and the sheet headings. setReportName empties
        /// it first, so an unmatched report kind leaves it blank.
        /// </summary>
        private string mReportDisplayName = "";
        /// <summary>
        /// Reservation column name pasted verbatim into the SQL as the account key for the name
        /// lookup, grouping, filtering and ordering. It must match a real column of the
        /// reservations table.
        /// </summary>
        private string mFieldName = "";

        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabl;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        private System.Windows.Forms.Label EndDateLabel;
        private System.Windows.Forms.Label StartDateLabel;
        private System.Windows.Forms.Button GenerateButton;
        /// <summary>
        /// Product type picker. Its AccProductTypes collection holds the chosen type IDs, which
        /// drive both the room and bed capacity count and the ProductID filter in
        /// getSelectedParametersString.
        /// </summary>
        private FennolioProductTypeList AccProductTypes;
        /// <summary>
        /// When cleared, getSelectedParametersString adds a filter that drops complimentary
        /// reservations from every query.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxInclCompTypes;
        /// <summary>
        /// Checked selects the per-reservation listing (detailBookBy). Unchecked selects the
        /// per-account summary (runReport).
        /// </summary>
        private System.Windows.Forms.CheckBox DetailedCheckBox;

        /// <summary>
        /// Releases the designer component container only on an explicit dispose, then lets the
        /// base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        // Required designer variable.
        private System.ComponentModel.Container components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. It wires both pickers' ValueChanged handlers and the Generate click,
        /// makes Generate the AcceptButton so Enter runs the report, and gives Close a Cancel
        /// DialogResult so it closes the form when shown modally.
        /// </summary>
        private void InitializeComponent()
        {
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.AccProductTypes = new FennolioProductTypeList();
            this.checkBoxInclCompTypes = new System.Windows.Forms.CheckBox();
            this.DetailedCheckBox = new System.Windows.Forms.CheckBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(12, 4);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(275, 60);
            this.ReportNameGroupBox.TabIndex = 52;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabl
            // 
            this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabl.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabl.Name = "ReportNameLabl";
            this.ReportNameLabl.Size = new System.Drawing.Size(254, 40);
            this.ReportNameLabl.TabIndex = 21;
            this.ReportNameLabl.Text = "Report Name";
            this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(207, 420);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 5;
            this.CloseButton.Text = "Close";
            // 
            // EndDateTimePicker
            // 
            this.EndDateTimePicker.Checked = false;
            this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Location = new System.Drawing.Point(132, 96);
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.Size = new System.Drawing.Size(155, 20);
            this.EndDateTimePicker.TabIndex = 1;
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // StartDateTimePicker
            // 
            this.StartDateTimePicker.Checked = false;
            this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Location = new System.Drawing.Point(132, 70);
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.Size = new System.Drawing.Size(155, 20);
            this.StartDateTimePicker.TabIndex = 0;
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // EndDateLabel
            // 
            this.EndDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EndDateLabel.Location = new System.Drawing.Point(56, 96);
            this.EndDateLabel.Name = "EndDateLabel";
            this.EndDateLabel.Size = new System.Drawing.Size(70, 20);
            this.EndDateLabel.TabIndex = 49;
            this.EndDateLabel.Text = "End Date :";
            this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartDateLabel.Location = new System.Drawing.Point(56, 70);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size(70, 20);
            this.StartDateLabel.TabIndex = 48;
            this.StartDateLabel.Text = "Start Date :";
            this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(123, 420);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 4;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // AccProductTypes
            // 
            this.AccProductTypes.Location = new System.Drawing.Point(12, 169);
            this.AccProductTypes.Name = "AccProductTypes";
            this.AccProductTypes.Size = new System.Drawing.Size(275, 245);
            this.AccProductTypes.TabIndex = 3;
            // 
            // checkBoxInclCompTypes
            // 
            this.checkBoxInclCompTypes.Checked = true;
            this.checkBoxInclCompTypes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxInclCompTypes.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxInclCompTypes.Location = new System.Drawing.Point(113, 120);
            this.checkBoxInclCompTypes.Name = "checkBoxInclCompTypes";
            this.checkBoxInclCompTypes.Size = new System.Drawing.Size(174, 25);
            this.checkBoxInclCompTypes.TabIndex = 2;
            this.checkBoxInclCompTypes.Text = "Include Complimentary Types";
            // 
            // DetailedCheckBox
            // 
            this.DetailedCheckBox.AutoSize = true;
            this.DetailedCheckBox.Location = new System.Drawing.Point(113, 141);
            this.DetailedCheckBox.Name = "DetailedCheckBox";
            this.DetailedCheckBox.Size = new System.Drawing.Size(90, 17);
            this.DetailedCheckBox.TabIndex = 53;
            this.DetailedCheckBox.Text = "Detailed view";
            this.DetailedCheckBox.UseVisualStyleBackColor = true;
            // 
            // SuhMarketing
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(304, 462);
            this.Controls.Add(this.DetailedCheckBox);
            this.Controls.Add(this.AccProductTypes);
            this.Controls.Add(this.checkBoxInclCompTypes);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.EndDateLabel);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.GenerateButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(310, 490);
            this.MinimizeBox = false;
            this.Name = "SuhMarketing";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.ReportNameGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// The order matters here. InitializeComponent must run before setReportName, because that
        /// method writes ReportNameLabl.Text. LoadTypes(false) fills the product type picker that
        /// the report queries read later.
        /// </summary>
        public SuhMarketing(ReportName pReportName)
        {
            mReportName = pReportName;
            InitializeComponent();
            setReportName();
            AccProductTypes.LoadTypes(false);
        }

        /// <summary>
        /// Maps the report kind to its display title and to the reservation column that the queries
        /// group on. For example, BookedBy gives "Booked By" and Other_AccountID. Any other value
        /// leaves the title blank and mFieldName unchanged.
        /// </summary>
        private void setReportName()
        {
            mReportDisplayName = "";
            switch (mReportName)
            {
                case ReportName.BookedBy:
                    mReportDisplayName = "Booked By";
                    mFieldName = "Other_AccountID";
                    break;

                case ReportName.IntTourOperator:
                    mReportDisplayName = "International Tour Operator";
                    mFieldName = "IntTourOperatorID";
                    break;
            }
            ReportNameLabl.Text = mReportDisplayName;
        }

        #region "events"

        /// <summary>
        /// Runs one full report. It returns at once when SdlDB is not active. Otherwise it sets the
        /// period, shows the wait dialog, writes the chosen layout into a new spreadsheet, then
        /// closes the dialog and shows the sheet.
        /// </summary>
        private void GenerateButton_Click(object sender, System.EventArgs e)
        {
            if (!SdlDB.Active) return;

            mStartDate = StartDateTimePicker.Value.Date;
            // Moves the end to the last second of the chosen day. For example, picking 10 March
            // gives 10 March 00:00:00 + 1 day - 1 s = 10 March 23:59:59, so the whole end date is
            // included.
            mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

            this.Cursor = Cursors.WaitCursor;

            // The wait dialog is created before any query runs and is closed only after the chosen
            // report method returns.
            mWaitScreen = new FennolioWaitDiag("Generating " + mReportDisplayName + " Report...", "");
            mExcelView = new ClosedXML(mReportName.ToString());

            // The fields keep the last position from a previous click. Resetting them makes the
            // new sheet start writing at cell (1,1).
            mCol = mRow = 1;
            // The detailed path needs an explicit header, while runReport writes its own title
            // block.
            if (DetailedCheckBox.Checked)
            {
                printReportHeader();
                detailBookBy();
            }
            else runReport();

            // The dialog is closed before the sheet is shown. The cursor is restored only after
            // showExcel returns.
            mWaitScreen.kill();
            mExcelView.showExcel();

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Keeps the end date no earlier than the start date. For example, moving the start to 12
        /// March while the end is 10 March pulls the end up to 12 March.
        /// </summary>
        private void StartDateTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value) EndDateTimePicker.Value = StartDateTimePicker.Value;
        }

        /// <summary>
        /// Same check as the start handler: an end date set before the start snaps back to the
        /// start value.
        /// </summary>
        private void EndDateTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value) EndDateTimePicker.Value = StartDateTimePicker.Value;
        }
        #endregion "events"

        /// <summary>
        /// Writes the summary report in this order: a title block, an explanation, column headings
        /// and formats, venue capacity, the out-of-service counts, one row per account value, a
        /// totals row, and finally the venue occupancy block. Capacity must be computed before the
        /// per-account rows, because each row's % RN and % BN divide by it.
        /// </summary>
        private void runReport()
        {
            // The single* and per-row values hold the current result row. The total* values build
            // the totals row only from rows that get printed, while totRNOcc and totBNOcc count
            // every returned row.
            string sqlString = "", refVal = "";
            decimal accomAmt = 0, totalAccomAmount = 0, nonAccomAmt = 0, totalNonAccomAmount = 0;
            decimal avgRoomRate = 0, avgBedRate = 0, turnOver = 0, totTurnOver = 0, avgSpentRoom = 0, avgSpentBed = 0;
            int singleRN = 0, totalRoomNights = 0, totRNOcc = 0;
            int singleBN = 0, totalBedNights = 0, totBNOcc = 0;
            // The *InConfRBN values receive the out-of-service room and bed nights, which are
            // taken off the available capacity.
            int totalRNAvail = 0, totalBNAvail = 0, roomsInConfRBN = 0, bedsInConfRBN = 0;

            // Number of matching rooms and their summed maximum occupancy, used to compute
            // capacity for the period.
            int roomCount = 0, bedCount = 0;

            // Title block of venue name, period and generation time. The period prints mEndDate by
            // its date only, so it shows the chosen end day.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow += 1;

            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, mReportDisplayName + " Details For Period " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
            mRow += 1;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow += 1;

            // Leaves one blank row between the title block and the explanation.
            mRow += 1;
            //Report explanation
            if (mReportName == ReportName.BookedBy)
            {
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, "How this report works:");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, "This report selects all sales (charges) transactions where the effective date falls within the period selected (both dates inclusive).");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, "No show transactions are included. Conference accommodation charges are included, but all other conference transactions are excluded including conference venue charges.");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, "Abbreviations are calculated as follows: ");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • % RN = is the RN expressed as a % of the maximum number of room nights available in the period selected (excluding out of service rooms)");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • BN = total number of pax per room per night for the period selected ");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • % BN = is the Bed nights expressed as a % of the maximum number of beds (beds = rooms * max pax)  available in that period (excluding out of service rooms)");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • Ave Room Rate = Total Accommodation Value for the period / RN");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • Ave Bed Rate = Total Accommodation Value / BN");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • Turnover = Total Accommodation + Total extra charges for the period selected");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • Ave Spent per Room = Total of all sales (charges) / RN)");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • Ave spent per bed = Total of all sales (charges) / BN)");
                mRow += 1;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setCellValue(mRow, mCol, " • Total available beds = max capacity less out of service and less occupied");
                mRow += 1;
            }
            // This shorter block is written without setting the row font, unlike the Booked By
            // block above.
            if (mReportName == ReportName.IntTourOperator)
            {
                mExcelView.setCellValue(mRow, mCol, "This report selects all sales (charges) transactions where the effective date falls within the user specified period (both dates inclusive).");
                mRow += 1;
                mExcelView.setCellValue(mRow, mCol, "No show transactions are included.");
                mRow += 1;
                mExcelView.setCellValue(mRow, mCol, "Conference accommodation charges are included, but all other conference transactions are excluded including conference venue charges.");
                mRow += 1;
            }
            // Blank row before the headings. The heading order fixes the cell order that each data
            // row and the totals row must follow.
            mRow += 1;

            //column headings
            mCol = 1;
            // The twelve headings. The first shows the report title and heads the account name
            // column.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, mReportDisplayName);
            mExcelView.setCellValue(mRow, mCol++, "Accom Value");
            mExcelView.setCellValue(mRow, mCol++, "Non-Accom Value");
            mExcelView.setCellValue(mRow, mCol++, "RN");
            mExcelView.setCellValue(mRow, mCol++, " % RN");
            mExcelView.setCellValue(mRow, mCol++, "BN");
            mExcelView.setCellValue(mRow, mCol++, " % BN");
            mExcelView.setCellValue(mRow, mCol++, "Ave Room Rate");
            mExcelView.setCellValue(mRow, mCol++, "Ave Bed Rate");
            mExcelView.setCellValue(mRow, mCol++, "TurnOver");
            mExcelView.setCellValue(mRow, mCol++, "Ave Spent-Room");
            mExcelView.setCellValue(mRow, mCol++, "Ave Spent-Bed");
            mRow += 1;

            //column formats
            mCol = 1;
            // Sets the page orientation and formats whole columns once, before any data is
            // written. The order is text, two currency columns, RN "0", % RN "0.0", BN "0", % BN
            // "0.0", then five currency columns.
            mExcelView.setPageOrientation(true);

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol++, 30);

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 15);

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 15);

            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 7);

            mExcelView.setColFormat(mCol, "0.0");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 10);

            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 7);

            mExcelView.setColFormat(mCol, "0.0");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 10);

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 14);

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 13);

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 12);

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 15);

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol++, 14);

            // Any failure inside is rethrown by the catch below with the same message and the
            // original exception as its inner exception.
            try
            {
                //get total pool of rnsnb from products table as well (get all accomadation rooms here)
                foreach (SdhProduct P in SdlCache.Products)
                {
                    // Counts a room only if it is active, belongs to the active venue and is
                    // accommodation. It must also have a product type selected in the picker.
                    if ((P.IsActive) && (P.VenueID == SdlCache.ActiveVenueID) && (SdlCache.IsAccommodation(P.ProductID)))
                    {
                        if (AccProductTypes.AccProductTypes.Contains(P.ProductTypeID))
                        {
                            roomCount += 1;
                            // Looks up the room's product type to add its MaxPax to the bed count.
                            // It stops at the first matching type, and a room whose type is not
                            // cached adds a room but no beds.
                            foreach (SdhProductType pt in SdlCache.ProductTypes)
                            {
                                if (P.ProductTypeID == pt.ProductTypeID)
                                {
                                    bedCount += pt.MaxPax;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Capacity is rooms or beds multiplied by the number of days in the period, both
                // ends included. For example, with 1 to 3 March, 10 rooms and 25 beds, there are
                // (2 + 1) = 3 days, giving 30 room nights and 75 bed nights.
                totalRNAvail = roomCount * ((mEndDate.Date - mStartDate.Date).Days + 1);
                totalBNAvail = bedCount * ((mEndDate.Date - mStartDate.Date).Days + 1);

                //get the out of service room nights and bed nights
                sqlString = "SELECT ISNULL(SUM(singleRN),0) AS totalRNBlocked,ISNULL(SUM(singleBN),0) AS totalBNBlocked FROM SdReservations AS R (NOLOCK) INNER JOIN (SELECT rnR.ReservationID" +
                    ",CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDepart)) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDepart)) " +
                    "ELSE CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDepart)) THEN SUM(DATEDIFF(DAY, @StartDate, @EndDate) + 1) " +
                    "ELSE CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1) " +
                    "ELSE CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, @StartDate, rnR.DateDepart)) ELSE SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDepart)) end end end end AS singleRN" +
                    ",CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDepart)) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDepart)) " +
                    "ELSE CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDepart)) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) " +
                    "ELSE CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1)) " +
                    "ELSE CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, @StartDate, rnR.DateDepart)) " +
                    "ELSE SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDepart)) end end end end AS singleBN" +
                    " FROM SdReservations AS rnR (NOLOCK) INNER JOIN (SELECT P.ProductID, (SELECT PT.MaxPax FROM SdlProductTypes AS PT (NOLOCK) WHERE PT.ProductTypeID=P.ProductTypeID) AS maxPax FROM SdlProducts P (NOLOCK)) P ON rnR.ProductID = P.ProductID" +
                    " GROUP BY rnR.DateArrival, rnR.DateDepart, rnR.ReservationID) rnR ON rnR.ReservationID=R.ReservationID" +
                    " WHERE R.DateArrival <= @EndDate AND R.DateDepart >=@StartDate AND R.ReservationStatusID = " + ((int)ReservationStatuses.NoShow).ToString() +
                    " AND R.IsConfRoom = " + SdlDB.SQLBoolean(false) + " AND R.IsConference = " + SdlDB.SQLBoolean(false) + " AND R.IsActive = " + SdlDB.SQLBoolean(true) +
                    getSelectedParametersString("R");

                // The singleRN and singleBN CASE, used in this query and the next, clips each stay
                // to the period. Inside: depart minus arrival. Covering both ends: period days +
                // 1. Arriving inside: DATEDIFF(arrival, @EndDate) + 1. Otherwise:
                // DATEDIFF(@StartDate, depart). For example, with arrival 2 March, depart 5 March
                // and period 1 to 3 March, the result is 1 + 1 = 2 nights. Bed nights multiply the
                // same figure by Adults + Child1 + Child2 + Child3.
                List<DBParam> DBParams = new List<DBParam>();

                DBParam Param = new DBParam();
                Param.Name = "@StartDate";
                Param.DBType = DbType.DateTime;
                Param.Value = mStartDate.Date;
                DBParams.Add(Param);

                Param = new DBParam();
                Param.Name = "@EndDate";
                Param.DBType = DbType.DateTime;
                Param.Value = mEndDate;
                DBParams.Add(Param);

                // The query above sums those nights over active, non-conference reservations that
                // overlap the period, match the product filter and have the NoShow status value.
                // It returns one aggregate row. ISNULL turns an empty result into 0, so
                // Convert.ToInt32 always gets a number.
                foreach (DataRow Row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sqlString, DBParams)).Rows)
                {
                    roomsInConfRBN = Convert.ToInt32(Row[0]);
                    bedsInConfRBN = Convert.ToInt32(Row[1]);
                }
                // Out-of-service nights are taken off capacity. The reduced figures feed every %
                // RN, % BN and availability value written later.
                totalRNAvail = totalRNAvail - roomsInConfRBN;
                totalBNAvail = totalBNAvail - bedsInConfRBN;

                //get the report figures
                sqlString = "SELECT ISNULL((SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS A (NOLOCK) WHERE A.AccountID = R." + mFieldName + ")," +
                    "'Guest') AS AccName,ISNULL(SUM(singleAccomAmount),0) AS totalAccomAmount,ISNULL(SUM(singleNonAccomAmount),0) AS totalNonAccomAmount,ISNULL(SUM(singleRN),0) AS totalRN,ISNULL(SUM(singleBN),0) AS totalBN" +
                    ",(CASE WHEN (ISNULL(SUM(singleRN),0)=0) THEN 0 ELSE (ISNULL(SUM(singleAccomAmount),0)/SUM(singleRN)) end) AS totalAvgRoomRate" +
                    ",(CASE WHEN (ISNULL(SUM(singleBN),0)=0) THEN 0 ELSE (ISNULL(SUM(singleAccomAmount),0)/SUM(singleBN)) end) AS totalAvgBedRate" +
                    ",(ISNULL(SUM(singleAccomAmount),0) + ISNULL(SUM(singleNonAccomAmount),0)) AS turnOver" +
                    ",(CASE WHEN (ISNULL(SUM(singleRN),0)=0) THEN 0 ELSE ((ISNULL(SUM(singleAccomAmount),0) + ISNULL(SUM(singleNonAccomAmount),0))/SUM(singleRN)) end) AS avgSpentRoom" +
                    ",(CASE WHEN (ISNULL(SUM(singleBN),0)=0) THEN 0 ELSE ((ISNULL(SUM(singleAccomAmount),0) + ISNULL(SUM(singleNonAccomAmount),0))/SUM(singleBN)) end) AS avgSpentBed" +
                    " FROM SdReservations AS R (NOLOCK) INNER JOIN (SELECT rnR.ReservationID" +
                    ",(SELECT SUM(T.Amount) FROM SdTransactions T (NOLOCK)WHERE (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts AS P (NOLOCK) WHERE P.ProductTypeID IN (SELECT pT.ProductTypeID FROM SdlProductTypes AS pT (NOLOCK) WHERE pT.ProductTypeType = " + ProductTypes.Accommodation.ToString() + ")) AND T.Cancel_TransactionID IS NULL AND T.TransferedFrom_ReservationID=rnR.ReservationID) AS singleAccomAmount" +
                    ",(SELECT SUM(T.Amount) FROM SdTransactions T (NOLOCK) WHERE (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts AS P (NOLOCK) WHERE P.ProductTypeID IN (SELECT pT.ProductTypeID FROM SdlProductTypes AS pT (NOLOCK) WHERE pT.ProductTypeType <> " + ProductTypes.Accommodation.ToString() + ")) AND T.Cancel_TransactionID IS NULL AND T.ReservationID=rnR.ReservationID) AS singleNonAccomAmount" +
                    ",CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDepart)) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDepart)) " +
                    "ELSE CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDepart)) THEN SUM(DATEDIFF(DAY, @StartDate, @EndDate) + 1) " +
                    "ELSE CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1) " +
                    "ELSE CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, @StartDate, rnR.DateDepart)) ELSE SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDepart)) end end end end AS singleRN" +
                    ",CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDepart)) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDepart)) " +
                    "ELSE CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDepart)) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) " +
                    "ELSE CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1)) " +
                    "ELSE CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, @StartDate, rnR.DateDepart)) " +
                    "ELSE SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDepart)) end end end end AS singleBN" +
                    ",SUM(rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) AS pax" +
                    " FROM SdReservations AS rnR (NOLOCK)" +
                    " GROUP BY rnR.DateArrival, rnR.DateDepart, rnR.ReservationID) rnR ON rnR.ReservationID=R.ReservationID" +
                    " WHERE R.DateArrival <= @EndDate AND R.DateDepart >=@StartDate AND R.ReservationStatusID <> " + ((int)ReservationStatuses.NoShow).ToString() +
                    " AND R.IsConfRoom = " + SdlDB.SQLBoolean(false) + " AND R.IsConference = " + SdlDB.SQLBoolean(false) + " AND R.IsActive = " + SdlDB.SQLBoolean(true) +
                    " AND R.TempStorage=" + LANREVO.SdlDB.SQLBoolean(false) +
                    " AND R.VenueID=" + SdlCache.ActiveVenueID.ToString() +
                    getSelectedParametersString("R") +
                    " GROUP BY R." + mFieldName;

                // The query above groups reservations by the mFieldName column. It names each
                // group from the shared accounts table and uses 'Guest' when there is no account.
                // Accommodation sums match transactions on TransferedFrom_ReservationID, and other
                // sales match on ReservationID. Both count only uncancelled transactions dated
                // within the period. The averages are worked out in SQL, with zero divisors giving
                // 0. Only the active venue is included, with no-shows, conference, inactive and
                // TempStorage reservations left out.
                DBParams = new List<DBParam>();

                Param = new DBParam();
                Param.Name = "@StartDate";
                Param.DBType = DbType.DateTime;
                Param.Value = mStartDate.Date;
                DBParams.Add(Param);

                Param = new DBParam();
                Param.Name = "@EndDate";
                Param.DBType = DbType.DateTime;
                Param.Value = mEndDate;
                DBParams.Add(Param);

                // Columns are read by position. Index 0 is the name, 1 and 2 are the amounts, 3
                // and 4 are RN and BN, 5 and 6 are the average rates, 7 is turnover, and 8 and 9
                // are average spend. Reordering the SELECT list means changing these indexes.
                foreach (DataRow Row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sqlString, DBParams)).Rows)
                {
                    refVal = SdlDB.SQLGetString(Row[0]);
                    // Occupancy totals are added before the filter below, so hidden rows still
                    // count toward venue occupancy.
                    totRNOcc += singleRN = Convert.ToInt32(Row[3]);
                    totBNOcc += singleBN = Convert.ToInt32(Row[4]);

                    // For the tour operator kind, rows named GUEST in any letter case are left out
                    // of the table and its totals. The Booked By kind prints every row.
                    if (mReportName != ReportName.IntTourOperator || (mReportName == ReportName.IntTourOperator && refVal.ToUpper() != "GUEST"))
                    {
                        totalAccomAmount += accomAmt = SdlDB.SQLGetDecimal(Row[1]);
                        totalNonAccomAmount += nonAccomAmt = SdlDB.SQLGetDecimal(Row[2]);
                        totalRoomNights += singleRN;
                        totalBedNights += singleBN;
                        // These averages come from SQL for this group alone. They are not added
                        // up, and the totals row recomputes them from the summed figures.
                        avgRoomRate = SdlDB.SQLGetDecimal(Row[5]); //avg for that period
                        avgBedRate = SdlDB.SQLGetDecimal(Row[6]); // avg for that period
                        totTurnOver += turnOver = SdlDB.SQLGetDecimal(Row[7]);
                        avgSpentRoom = SdlDB.SQLGetDecimal(Row[8]);
                        avgSpentBed = SdlDB.SQLGetDecimal(Row[9]);
                        //write out the detail
                        mCol = 1;
                        mExcelView.setCellValue(mRow, mCol++, refVal);
                        mExcelView.setCellValue(mRow, mCol++, accomAmt);
                        mExcelView.setCellValue(mRow, mCol++, nonAccomAmt);
                        mExcelView.setCellValue(mRow, mCol++, singleRN);
                        // Share of available room nights, with 0 when capacity is 0. For example,
                        // 15 RN out of 300 available gives 15 / 300 * 100 = 5.0.
                        mExcelView.setCellValue(mRow, mCol++, (totalRNAvail != 0) ? (singleRN / (decimal)totalRNAvail) * 100 : 0);
                        mExcelView.setCellValue(mRow, mCol++, singleBN);
                        mExcelView.setCellValue(mRow, mCol++, (totalBNAvail != 0) ? (singleBN / (decimal)totalBNAvail) * 100 : 0);
                        mExcelView.setCellValue(mRow, mCol++, avgRoomRate);
                        mExcelView.setCellValue(mRow, mCol++, avgBedRate);
                        mExcelView.setCellValue(mRow, mCol++, turnOver);
                        mExcelView.setCellValue(mRow, mCol++, avgSpentRoom);
                        mExcelView.setCellValue(mRow, mCol++, avgSpentBed);
                        mRow++;
                    }
                }
                //print total  
                mCol = 1;
                // The totals row covers only printed rows. Its averages come from the summed
                // amounts rather than from averaging per-row averages. For example, 1000
                // accommodation over 20 RN gives 50.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Totals :");
                mExcelView.setCellValue(mRow, mCol++, totalAccomAmount);
                mExcelView.setCellValue(mRow, mCol++, totalNonAccomAmount);
                mExcelView.setCellValue(mRow, mCol++, totalRoomNights);
                mExcelView.setCellValue(mRow, mCol++, (totalRNAvail != 0) ? (totalRoomNights / (decimal)totalRNAvail) * 100 : 0);
                mExcelView.setCellValue(mRow, mCol++, totalBedNights);
                mExcelView.setCellValue(mRow, mCol++, (totalBNAvail != 0) ? (totalBedNights / (decimal)totalBNAvail) * 100 : 0);
                mExcelView.setCellValue(mRow, mCol++, (totalRoomNights != 0) ? totalAccomAmount / totalRoomNights : 0);
                mExcelView.setCellValue(mRow, mCol++, (totalBedNights != 0) ? totalAccomAmount / totalBedNights : 0);
                mExcelView.setCellValue(mRow, mCol++, totTurnOver);
                mExcelView.setCellValue(mRow, mCol++, (totalRoomNights != 0) ? (totalAccomAmount + totalNonAccomAmount) / totalRoomNights : 0);
                mExcelView.setCellValue(mRow, mCol++, (totalBedNights != 0) ? (totalAccomAmount + totalNonAccomAmount) / totalBedNights : 0);

                // Leaves one blank row after the totals, then writes the venue occupancy block as
                // label and value pairs in columns 1 and 2.
                mRow++;
                mRow++;
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Total Venue Occupancy Details :");
                // Each pair writes the label with mCol++ and the value with mCol--, bringing the
                // cursor back to column 1, while mRow++ moves down a row after each value.
                mExcelView.setCellValue(mRow, mCol++, "Total Room Nights Occupied :");
                mExcelView.setCellFormat(mRow, mCol, "0");
                mExcelView.setCellValue(mRow++, mCol--, totRNOcc);
                mExcelView.setCellValue(mRow, mCol++, "Total Room Nights Out of Service :");
                mExcelView.setCellFormat(mRow, mCol, "0");
                mExcelView.setCellValue(mRow++, mCol--, roomsInConfRBN);
                mExcelView.setCellValue(mRow, mCol++, "Total Room Nights Available :");
                mExcelView.setCellFormat(mRow, mCol, "0");
                // Available nights are capacity (already less out-of-service) minus all occupied
                // nights, including rows hidden from the table.
                mExcelView.setCellValue(mRow++, mCol--, totalRNAvail - totRNOcc);
                mExcelView.setCellValue(mRow, mCol++, "Total Room Occupancy % :");
                mExcelView.setCellFormat(mRow, mCol, "0.0");
                // Occupancy percentage is worked out against the reduced capacity, with 0 when
                // capacity is 0.
                mExcelView.setCellValue(mRow++, mCol--, (totalRNAvail != 0) ? (totRNOcc / (decimal)totalRNAvail) * 100 : 0);
                // Blank row between the room block and the bed block.
                mRow++;
                mExcelView.setCellValue(mRow, mCol++, "Total Beds Occupied :");
                mExcelView.setCellFormat(mRow, mCol, "0");
                mExcelView.setCellValue(mRow++, mCol--, totBNOcc);
                mExcelView.setCellValue(mRow, mCol++, "Totals Beds Out of Service :");
                mExcelView.setCellFormat(mRow, mCol, "0");
                mExcelView.setCellValue(mRow++, mCol--, bedsInConfRBN);
                mExcelView.setCellValue(mRow, mCol++, "Totals Available Beds :");
                mExcelView.setCellFormat(mRow, mCol, "0");
                mExcelView.setCellValue(mRow++, mCol--, totalBNAvail - totBNOcc);
                mExcelView.setCellValue(mRow, mCol++, "Totals Bed Occupancy % :");
                mExcelView.setCellFormat(mRow, mCol, "0.0");
                mExcelView.setCellValue(mRow++, mCol--, (totalBNAvail != 0) ? (totBNOcc / (decimal)totalBNAvail) * 100 : 0);
            }
            catch (Exception ex)
            {
                // Wraps the error so it carries the same message and keeps the original as the
                // inner exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds the SQL tail that limits reservations to the chosen product types and optionally
        /// leaves out complimentary types. pTableAlias is the table alias to prefix each column
        /// with. A blank alias leaves the columns unqualified.
        /// </summary>
        private string getSelectedParametersString(string pTableAlias)
        {
            string sqlString = "";
            // Adds the dot only for a non-blank alias. For example, "R" becomes "R.", which gives
            // "R.ProductID".
            if (!String.IsNullOrEmpty(pTableAlias.Trim())) pTableAlias += ".";

            // Takes every active accommodation or conference product whose type is chosen in the
            // picker and adds an equality test on its ProductID.
            if (AccProductTypes.AccProductTypes.Count > 0)
            {
                foreach (SdhProduct p in SdlCache.Products)
                {
                    if (p.IsActive)
                    {
                        if ((SdlCache.IsAccommodation(p.ProductID)) || (SdlCache.IsConference(p.ProductID)))
                        {
                            if (AccProductTypes.AccProductTypes.Contains(p.ProductTypeID))
                            {
                                sqlString += pTableAlias + "ProductID = " + p.ProductID.ToString() + " OR ";
                            }
                        }
                    }
                }
            }
            // Removes the last 4 characters, which are the trailing " OR ", and brackets the list.
            // For example, "R.ProductID = 12 OR R.ProductID = 15 OR " becomes " AND (R.ProductID =
            // 12 OR R.ProductID = 15)". When nothing matched, the filter becomes ProductID IS NULL
            // instead.
            if (!String.IsNullOrEmpty(sqlString.Trim()))
            {
                sqlString = sqlString.Substring(0, sqlString.Length - 4);
                sqlString = " AND (" + sqlString + ")";
            }
            else sqlString = " AND " + pTableAlias + "ProductID IS NULL";

            // include complimentary types rule applied
            if (!checkBoxInclCompTypes.Checked) sqlString += " AND " + pTableAlias + "ReservationTypeID <>" + ((int)ReservationTypes.Complimentary).ToString();

            // The result always begins with " AND ", so callers append it straight after an
            // existing WHERE condition.
            return sqlString;
        }

        /// <summary>
        /// Returns a transaction filter for the chosen category. The Reservations and Accounts
        /// filters refer to an alias SdTransactions_1, so any query using them must define that
        /// alias. An unmatched category gives an empty string.
        /// </summary>
        private string getTranSQL(dataType pDataType)
        {
            string sqlString = "";
            if (pDataType == dataType.Reservations) sqlString = " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ReservationID=SdTransactions_1.ReservationID";
            else if (pDataType == dataType.CasualSale) sqlString = " AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NULL";
            else if (pDataType == dataType.Accounts) sqlString = " AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NOT NULL AND SdTransactions.AccountID=SdTransactions_1.AccountID";

            return sqlString;
        }

        /// <summary>
        /// Writes the detailed listing, one row per reservation with an account in mFieldName. Rows
        /// are ordered by that column and broken into groups, each with its own heading, and grand
        /// totals follow at the end. It expects printReportHeader to have already written the
        /// header and left mRow below it.
        /// </summary>
        private void detailBookBy()
        {
            // Per-row values are refilled from each result row. The total* values reset at every
            // group, while grandTotal*, totalAccomAmount and totalNonAccomAmount run across the
            // whole report.
            int reservationID = -1, productID = -1;
            string reservationStatus = "", accName = "", accAgentName = "";
            DateTime dateCreated, dateArrival, dateDepart;
            bool endOfSet = false;
            decimal accomAmt = 0, nonAccomAmt = 0, singleRN = 0, singleBN = 0;
            decimal totalAccomAmount = 0, totalNonAccomAmount = 0, totalAccomAmt = 0, totalNonAccomAmt = 0;
            decimal totalRNS = 0, totalBNS = 0, grandTotalRNs = 0, grandTotalBNs = 0, grandTotalPax = 0;
            int pax = 0, totalPax = 0;
            string bookedBy = "", PrevVal = "", sqlString = "";
            try
            {

                sqlString = "SELECT R.ReservationID,R.ProductID,ISNULL((SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS A (NOLOCK) WHERE A.AccountID = R." + mFieldName + ")," +
                    "'Guest') AS AccName,R.Other_AccountID,R.Agent_AccountID,R.DateCreated,R.DateArrival,R.DateDepart" +
                    ",(SELECT TOP 1 ( " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname)" +
                    " FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = R.ContactID)" +
                    ",(SELECT TOP 1 " + SdlCache.GetSharedTableName("SdContacts") + ".TelNumberWork" +
                    " FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = R.ContactID) AND (R.Other_AccountID IS NULL)) OR ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = R.Account_ContactID) AND (R.Other_AccountID IS NOT NULL)))" +
                    ",(SELECT TOP 1 " + SdlCache.GetSharedTableName("SdContacts") + ".TelNumberCell" +
                    " FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = R.ContactID) AND (R.Other_AccountID IS NULL)) OR ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = R.Account_ContactID) AND (R.Other_AccountID IS NOT NULL)))" +
                    ",(SELECT TOP 1 " + SdlCache.GetSharedTableName("SdContacts") + ".EmailAddress" +
                    " FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = R.ContactID) AND (R.Other_AccountID IS NULL)) OR ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = R.Account_ContactID) AND (R.Other_AccountID IS NOT NULL)))" +
                    ",CASE WHEN ((@StartDate <= R.DateArrival) AND (@EndDate >= R.DateDepart)) THEN (DATEDIFF(DAY, R.DateArrival, R.DateDepart)) " +
                    "ELSE CASE WHEN ((@StartDate > R.DateArrival) AND (@EndDate < R.DateDepart)) THEN (DATEDIFF(DAY, @StartDate, @EndDate) + 1) " +
                    "ELSE CASE WHEN (@StartDate <= R.DateArrival) THEN (DATEDIFF(DAY, R.DateArrival, @EndDate) + 1) " +
                    "ELSE CASE WHEN (@EndDate >= R.DateArrival) THEN (DATEDIFF(DAY, @StartDate, R.DateDepart)) ELSE (DATEDIFF(DAY, R.DateArrival, R.DateDepart)) end end end end AS singleRN" +
                    ",CASE WHEN ((@StartDate <= R.DateArrival) AND (@EndDate >= R.DateDepart)) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, R.DateArrival, R.DateDepart)) " +
                    "ELSE CASE WHEN ((@StartDate > R.DateArrival) AND (@EndDate < R.DateDepart)) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) " +
                    "ELSE CASE WHEN (@StartDate <= R.DateArrival) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * (DATEDIFF(DAY, R.DateArrival, @EndDate) + 1)) " +
                    "ELSE CASE WHEN (@EndDate >= R.DateArrival) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, @StartDate, R.DateDepart)) " +
                    "ELSE ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, R.DateArrival, R.DateDepart))  end end end end AS singleBN" +
                    ",(R.Adults + R.Child1 + R.Child2 + R.Child3) AS pax" +
                    ",(SELECT SUM(T.Amount) FROM SdTransactions T (NOLOCK) WHERE (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts AS P (NOLOCK) WHERE P.ProductTypeID IN (SELECT pT.ProductTypeID FROM SdlProductTypes AS pT (NOLOCK) WHERE pT.ProductTypeType = " + ProductTypes.Accommodation.ToString() + ")) AND T.Cancel_TransactionID IS NULL AND T.TransferedFrom_ReservationID=R.ReservationID) AS singleAccomAmount" +
                    ",(SELECT SUM(T.Amount) FROM SdTransactions T (NOLOCK) WHERE (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts AS P (NOLOCK) WHERE P.ProductTypeID IN (SELECT pT.ProductTypeID FROM SdlProductTypes AS pT (NOLOCK) WHERE pT.ProductTypeType <> " + ProductTypes.Accommodation.ToString() + ")) AND T.Cancel_TransactionID IS NULL AND T.ReservationID=R.ReservationID) AS singleNonAccomAmount" +
                    " FROM SdReservations AS R (NOLOCK) " +
                    " WHERE R.DateArrival <= @EndDate AND R.DateDepart >=@StartDate AND R.ReservationStatusID <> " + ((int)ReservationStatuses.NoShow).ToString() +
                    " AND R.IsConfRoom = " + SdlDB.SQLBoolean(false) + " AND R.IsConference = " + SdlDB.SQLBoolean(false) + " AND R.IsActive = " + SdlDB.SQLBoolean(true) +
                    " AND R.TempStorage=" + LANREVO.SdlDB.SQLBoolean(false) +
                    " AND R.VenueID=" + SdlCache.ActiveVenueID.ToString() +
                    " AND R." + mFieldName + " > 0" +
                    getSelectedParametersString("R") +
                    " ORDER BY R." + mFieldName;
                
                // The query above returns one row per reservation. Reservations with a null or
                // non-positive mFieldName are dropped by the "> 0" test. Contact phone and email
                // come from the guest's contact when there is no Other_AccountID, and from the
                // account contact otherwise. Nights use the same clipping CASE as the summary
                // report. Sorting by mFieldName keeps each account's reservations together.
                List<DBParam> DBParams = new List<DBParam>();

                DBParam Param = new DBParam();
                Param.Name = "@StartDate";
                Param.DBType = DbType.DateTime;
                Param.Value = mStartDate.Date;
                DBParams.Add(Param);

                Param = new DBParam();
                Param.Name = "@EndDate";
                Param.DBType = DbType.DateTime;
                Param.Value = mEndDate;
                DBParams.Add(Param);

                // Each row is written at mRow and starts again at column 1. dataCol walks the
                // result columns in SELECT order.
                foreach (DataRow Row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sqlString, DBParams)).Rows)
                {
                    mCol = 1;
                    int dataCol = 0;
                    bookedBy  = Convert.ToString(SdlDB.SQLGetString(Row[2]));
                    // A new group starts whenever the looked-up name changes from the previous
                    // row. Two different accounts with the same name that sort next to each other
                    // therefore fall into one group.
                    if (bookedBy != PrevVal)
                    {
                        mRow += 1;
                        PrevVal = Convert.ToString(SdlDB.SQLGetString(Row[2]));
                        // Leaves a blank row, then writes the group name and a heading row. It
                        // also resets the group totals so they add up only this account's
                        // reservations.
                        printReportHeading(bookedBy , SuhMarketing.dataType.Reservations);
                        endOfSet = true;
                        totalRNS = 0;
                        totalBNS = 0;
                        totalPax = 0;
                        totalAccomAmt = 0;
                        totalNonAccomAmt = 0;
                    }

                    mExcelView.setRowWrapText(mRow);
                    // Result columns 0 and 1 hold the reservation and product IDs. Column 2 holds
                    // the account name from the query and goes into reservationStatus. Columns 3
                    // and 4 are IDs turned into names through GetAccountName, and columns 5 to 7
                    // are the dates.
                    reservationID = SdlDB.SQLGetId(Row[dataCol++]);
                    productID = SdlDB.SQLGetId(Row[dataCol++]);
                    reservationStatus = SdlDB.SQLGetString(Row[dataCol]).Trim();
                    dataCol += 1;
                    accName = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(Row[dataCol++]));
                    accAgentName = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(Row[dataCol++]));
                    dateCreated = SdlDB.SQLGetDateTime(Row[dataCol++]);
                    dateArrival = SdlDB.SQLGetDateTime(Row[dataCol++]);
                    dateDepart = SdlDB.SQLGetDateTime(Row[dataCol++]);
                    // Seventeen cells in heading order: room, room type, the name from column 2,
                    // booked by, payment account, folio, three dates, guest name, work phone, cell
                    // phone, RN, BN, pax, accommodation amount and other amount.
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(productID));
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductTypeNameFromProductID(productID));
                    mExcelView.setCellValue(mRow, mCol++, reservationStatus);
                    // An empty account name is shown as "<Guest>".
                    mExcelView.setCellValue(mRow, mCol++, accName == "" ? "<Guest>" : accName);
                    mExcelView.setCellValue(mRow, mCol++, accAgentName == "" ? "<Guest>" : accAgentName);
                    mExcelView.setCellValue(mRow, mCol++, reservationID);
                    mExcelView.setCellValue(mRow, mCol++, dateCreated.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow, mCol++, dateArrival.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow, mCol++, dateDepart.ToString("dd/MM/yyyy"));
                    // Result columns 8, 9 and 10 are the contact name, work phone and cell phone.
                    // The extra step after them skips column 11, the email address, which has no
                    // sheet column.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(Row[dataCol++]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(Row[dataCol++]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(Row[dataCol++]).ToString());
                    dataCol += 1;
                    // RN, BN and pax are read with Convert.ToInt16, which throws OverflowException
                    // above 32767. A null value (for example, missing guest counts) makes the
                    // conversion throw, and the catch below wraps it.
                    totalRNS += singleRN = Convert.ToInt16(Row[dataCol++]);
                    totalBNS += singleBN = Convert.ToInt16(Row[dataCol++]);// nights per beds
                    totalPax += pax = Convert.ToInt16(Row[dataCol++]);
                    grandTotalRNs += singleRN;
                    grandTotalBNs += singleBN;
                    grandTotalPax += pax;
                    mExcelView.setCellValue(mRow, mCol++, singleRN);
                    mExcelView.setCellValue(mRow, mCol++, singleBN);
                    mExcelView.setCellValue(mRow, mCol++, pax);
                    // Amounts use SQLGetDecimal, because the SUM subqueries come back NULL when a
                    // reservation has no matching transactions in the period.
                    totalAccomAmount += accomAmt = SdlDB.SQLGetDecimal(Row[dataCol++]);
                    totalNonAccomAmount += nonAccomAmt = SdlDB.SQLGetDecimal(Row[dataCol++]);
                    totalAccomAmt += accomAmt;
                    totalNonAccomAmt += nonAccomAmt;
                    mExcelView.setCellValue(mRow, mCol++, accomAmt);
                    mExcelView.setCellValue(mRow, mCol++, nonAccomAmt);
                    mRow += 1;

                    //print totals
                    if (endOfSet)
                    {
                        // Group totals start at column 12, so "Totals : " sits under Contact Cell
                        // and the figures line up under RN, BN, PAX and the two amount columns.
                        // They are written on the row after the last detail row.
                        mCol = 12;
                        mExcelView.setCellValue(mRow, mCol++, "Totals : ");
                        mExcelView.setCellValue(mRow, mCol++, totalRNS);
                        mExcelView.setCellValue(mRow, mCol++, totalBNS);
                        mExcelView.setCellValue(mRow, mCol++, totalPax);
                        mExcelView.setCellValue(mRow, mCol++, totalAccomAmt);
                        mExcelView.setCellValue(mRow, mCol++, totalNonAccomAmt);
                    }
                }

                // Adds two more rows before the bold grand totals, which use the same column
                // layout as the group totals.
                mRow += 1;
                //Print total
                mRow += 1;
                mCol = 12;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Totals :");
                mExcelView.setCellValue(mRow, mCol++, grandTotalRNs);
                mExcelView.setCellValue(mRow, mCol++, grandTotalBNs);
                mExcelView.setCellValue(mRow, mCol++, grandTotalPax);
                mExcelView.setCellValue(mRow, mCol++, totalAccomAmount);
                mExcelView.setCellValue(mRow, mCol++, totalNonAccomAmount);
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and keeps the original exception as the inner
                // one.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Header for the detailed report: the same venue, period and generation lines as
        /// runReport, then a shorter explanation. It leaves mRow two rows below its last line,
        /// ready for detailBookBy.
        /// </summary>
        private void printReportHeader()
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow += 1;

            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, mReportDisplayName + " Details For Period " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
            mRow += 1;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow += 1;

            // Blank row between the title block and the explanation.
            mRow += 1;
            //Report explanation
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, "How this report works:");
            mRow += 1;

            //Report explanation
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, "This report selects all sales (charges) transactions where the effective date falls within the period selected (both dates inclusive).");
            mRow += 1;

            //Report explanation
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, "No show transactions are included. Conference accommodation charges are included, but all other conference transactions are excluded including conference venue charges.");
            mRow += 1;

            //Report explanation
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, "Abbreviations are calculated as follows: ");
            mRow += 1; 
            
            //Report explanation
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, " • BN = total number of pax per room per night for the period selected ");
            mRow += 1;
             // The second step leaves a blank row. detailBookBy then adds another one before the
             // first group heading.
             mRow += 1;
        }
            
            /// <summary>
            /// Writes an optional bold group name row, then one bold, wrapped, 24-high heading row
            /// across 17 columns. While doing so it sets each column's format, font size, alignment
            /// and width. Because the formats apply to whole columns, each group heading re-applies
            /// the same settings. It returns with mRow on the first data row and mCol at 1.
            /// </summary>
            private void printReportHeading(string pGroupName, dataType pDataType)
        {
            // A blank or whitespace-only group name writes no name row, so the heading row takes
            // the current row.
            if (pGroupName.Trim() != "")
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, 1, pGroupName.Trim());
            }

            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowWrapText(mRow);
            mExcelView.setRowHeight(mRow, 24);

            // Columns 1 to 5 are text, 6 (folio) is "0", 7 to 9 are dd/MM/yyyy dates, 10 to 12 are
            // text, 13 to 15 are "0", and 16 and 17 are currency. detailBookBy writes its cells in
            // the same order.
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Room" : ""));

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Room Type " : ""));

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Conf / Group Name" : ""));

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Booked By" : ""));

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Payment Resp." : ""));

            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Folio" : ""));

            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Date Created" : ""));

            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Arrival" : ""));

            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Departure" : ""));

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 20);
            // Only this column has a label for each category, so a non-Reservations heading shows
            // "Account" or "<Cash Sale>" here and blanks in the other category-dependent columns.
            if (pDataType == dataType.Reservations) mExcelView.setCellValue(mRow, mCol++, "Guest");
            else if (pDataType == dataType.Accounts) mExcelView.setCellValue(mRow, mCol++, "Account");
            else if (pDataType == dataType.CasualSale) mExcelView.setCellValue(mRow, mCol++, "<Cash Sale>");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Contact Work" : ""));

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Contact Cell" : ""));

            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);

            mExcelView.setColWidth(mCol, 6);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Room Nights" : ""));

            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 6);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "Bed Nights" : ""));

            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 6);
            mExcelView.setCellValue(mRow, mCol++, (pDataType == dataType.Reservations ? "PAX" : ""));

            // The two amount headings are written whatever the category, and these columns are
            // right-aligned, unlike the left-aligned columns before them.
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Accom Value");

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Non Accom Value");

            // Moves to the row under the heading so the caller's first detail row does not
            // overwrite it.
            mCol = 1;
            mRow += 1;
        }
    }
}
