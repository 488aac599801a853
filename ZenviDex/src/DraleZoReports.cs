/*
 * Builds one of two spreadsheet reports for the active venue over a date range picked in a small
 * dialog: sales revenue or booking status. The constructor stores the report kind, titles the
 * dialog and sizes it. A Generate click widens the range to whole days, zeroes the running totals
 * and writes the venue, title and description rows. It then hands off to the sales builder or to
 * one of two booking status builders chosen by venue, and finally sets page orientation and shows
 * the sheet. Every writer shares mRow and mCol as a one-based sheet cursor, so the order of calls
 * decides where each block lands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Newtonsoft.Json;

using DorraVan;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    //--------------------------------------------------------------------
    //
    //--------------------------------------------------------------------
    public class DraleZoReports : FormTemplate
    {
        /// <summary>
        /// Selects the report this dialog builds. It steers the dialog title, the dialog height,
        /// whether the conference checkbox shows, the column styling in setFormatting and the
        /// dispatch in GenerateButton_Click. A new value needs a case in each of those switches, or
        /// it falls to the default branches and produces an empty title and no report body.
        /// </summary>
        public enum ReportName
        {
            SalesRevenue24H,
            BrareZa_Reservations
        }

        /// <summary>
        /// Created anew on every Generate click and written to by every print method. None of those
        /// methods may run before GenerateButton_Click has built it, and each click starts a fresh
        /// workbook rather than appending to the last one.
        /// </summary>
        private ClosedXML mExcelView;

        /// <summary>
        /// Start of the range, set by GenerateButton_Click to midnight of the picked day.
        /// </summary>
        private DateTime mStartDate;
        /// <summary>
        /// End of the range, set by GenerateButton_Click to 23:59:59 of the picked day so that SQL
        /// "&lt;=" comparisons take in the whole final day.
        /// </summary>
        private DateTime mEndDate;
        /// <summary>
        /// Stored by the constructor. The title, control layout, formatting and dispatch all switch
        /// on it.
        /// </summary>
        private ReportName mReportName;

        /// <summary>
        /// One-based sheet cursor shared by every writer. Methods both read and advance it, and
        /// several reset mCol to 1 or 7 before writing, so moving a call or dropping an increment
        /// shifts every block written after it.
        /// </summary>
        int mCol = 1;
        int mRow = 1;

        /// <summary>
        /// Scratch table rebuilt by each report builder. Sales revenue gives it one column per
        /// sheet column. Booking status gives it three columns: reservation type, bed-nights and
        /// product.
        /// </summary>
        DataSet mDataSet;
        /// <summary>
        /// Reusable row buffer whose length matches the scratch table's column count. It is
        /// refilled for every row and copied into the table by Rows.Add.
        /// </summary>
        object[] mDataRow;
        
        /// <summary>
        /// Title text chosen by the parameterless printReportName. It stays empty for an enum value
        /// that has no case there.
        /// </summary>
        private string mReportDisplayName = "";
        /// <summary>
        /// Count of non-accommodation product IDs from the last "ProductID" lookup.
        /// selectDistinctIDs sets it only when its query returns rows, so SalesRevenue24H zeroes it
        /// first and then uses it to size the product array.
        /// </summary>
        int mNonAccomProductArraySize = 0;
        /// <summary>
        /// Loaded once in the constructor from the database server, before the designer code runs.
        /// </summary>
        SdlContact mContact;
        SdlCountries mCountries;

        /// <summary>
        /// Running grand totals for booking status. printBookingStatusReport adds one accommodation
        /// type's figures at a time, and the booking builders read them back for the Grand Totals
        /// row and the per-bed-night averages.
        /// </summary>
        decimal mNettTotal;
        decimal mPreTaxAccTotal;
        decimal mPreTaxCommTotal;
        decimal mAccomTotal;
        decimal mCommTotal;
        /// <summary>
        /// Expense grand total. Only the venue 16633 layout prints it, in the extra expense column.
        /// </summary>
        decimal mExpense;
        /// <summary>
        /// Night, bed-night and pax grand totals, summed the same way. clearGlobalVariables zeroes
        /// them before each run.
        /// </summary>
        int mTotalNights;
        int mTotalBednights;
        int mTotalPax;

        #region "Structs"

        /// <summary>
        /// A plain pair of an integer ID and a description.
        /// </summary>
        public struct IDDescItem
        {
            public int mID;
            public string mDesc; 
        }

        /// <summary>
        /// One reservation as read by printBookingStatusReport. A single instance is reused and
        /// overwritten field by field for every accepted row. Expenses and DateEffective are read
        /// from the query only at venue 16633 and are filled with fixed values elsewhere.
        /// </summary>
        public struct ReservationsStruct
        {
            public int ReservationID;
            public string ProductName;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public int Pax;
            public string GuestName;
            public string BookedBy;
            public decimal Commission;
            public decimal AccAmount;
            public decimal AccTaxAmount;
            public decimal CommAmount;
            public decimal CommTaxAmount;
            public int ProductID;
            public decimal Expenses;
            public DateTime DateEffective;
        }

        #endregion

        #region "Windows Designer Code"

        

        private System.Windows.Forms.GroupBox DateGroupBox;
        private System.Windows.Forms.RadioButton CancelledRadioButton;
        private System.Windows.Forms.RadioButton ArrivalRadioButton;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabl;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        private System.Windows.Forms.Label EndDateLabel;
        private System.Windows.Forms.Label StartDateLabel;
        private System.Windows.Forms.Button GenerateButton;
        /// <summary>
        /// Page orientation picker. Its portrait radio button is read at the end of a Generate
        /// click to choose the sheet orientation.
        /// </summary>
        private FennolioPageOrientation fennolioPageOrientation1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.CheckBox IncConfCheckBox;
        /// <summary>
        /// Designer container. Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Designer layout. Besides placing controls, it wires both date pickers' ValueChanged
        /// handlers and the Generate click. Generate is the AcceptButton, so Enter runs the report.
        /// Close is the CancelButton with DialogResult.Cancel, so Esc or Close dismisses the
        /// dialog. Both pickers show dates in the custom "dd MMMM yyyy" format.
        /// </summary>
        private void InitializeComponent()
        {
            this.DateGroupBox = new System.Windows.Forms.GroupBox();
            this.CancelledRadioButton = new System.Windows.Forms.RadioButton();
            this.ArrivalRadioButton = new System.Windows.Forms.RadioButton();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.fennolioPageOrientation1 = new FennolioPageOrientation();
            this.IncConfCheckBox = new System.Windows.Forms.CheckBox();
            this.DateGroupBox.SuspendLayout();
            this.ReportNameGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // DateGroupBox
            // 
            this.DateGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.DateGroupBox.Controls.Add(this.CancelledRadioButton);
            this.DateGroupBox.Controls.Add(this.ArrivalRadioButton);
            this.DateGroupBox.Location = new System.Drawing.Point(11, 221);
            this.DateGroupBox.Name = "DateGroupBox";
            this.DateGroupBox.Size = new System.Drawing.Size(502, 50);
            this.DateGroupBox.TabIndex = 44;
            this.DateGroupBox.TabStop = false;
            this.DateGroupBox.Text = "Selected By :";
            this.DateGroupBox.Visible = false;
            // 
            // CancelledRadioButton
            // 
            this.CancelledRadioButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CancelledRadioButton.Location = new System.Drawing.Point(145, 20);
            this.CancelledRadioButton.Name = "CancelledRadioButton";
            this.CancelledRadioButton.Size = new System.Drawing.Size(120, 20);
            this.CancelledRadioButton.TabIndex = 3;
            this.CancelledRadioButton.Text = "Cancelled Date";
            // 
            // ArrivalRadioButton
            // 
            this.ArrivalRadioButton.Checked = true;
            this.ArrivalRadioButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ArrivalRadioButton.Location = new System.Drawing.Point(10, 20);
            this.ArrivalRadioButton.Name = "ArrivalRadioButton";
            this.ArrivalRadioButton.Size = new System.Drawing.Size(115, 20);
            this.ArrivalRadioButton.TabIndex = 2;
            this.ArrivalRadioButton.TabStop = true;
            this.ArrivalRadioButton.Text = "Arrival Date";
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(11, 5);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(502, 60);
            this.ReportNameGroupBox.TabIndex = 43;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabl
            // 
            this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabl.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabl.Name = "ReportNameLabl";
            this.ReportNameLabl.Size = new System.Drawing.Size(492, 40);
            this.ReportNameLabl.TabIndex = 21;
            this.ReportNameLabl.Text = "Report Name";
            this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(433, 277);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 6;
            this.CloseButton.Text = "Close";
            // 
            // EndDateTimePicker
            // 
            this.EndDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EndDateTimePicker.Checked = false;
            this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Location = new System.Drawing.Point(344, 105);
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.Size = new System.Drawing.Size(169, 20);
            this.EndDateTimePicker.TabIndex = 1;
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // StartDateTimePicker
            // 
            this.StartDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StartDateTimePicker.Checked = false;
            this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Location = new System.Drawing.Point(344, 80);
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.Size = new System.Drawing.Size(169, 20);
            this.StartDateTimePicker.TabIndex = 0;
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // EndDateLabel
            // 
            this.EndDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EndDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EndDateLabel.Location = new System.Drawing.Point(271, 105);
            this.EndDateLabel.Name = "EndDateLabel";
            this.EndDateLabel.Size = new System.Drawing.Size(70, 20);
            this.EndDateLabel.TabIndex = 40;
            this.EndDateLabel.Text = "End Date :";
            this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StartDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartDateLabel.Location = new System.Drawing.Point(268, 80);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size(70, 20);
            this.StartDateLabel.TabIndex = 39;
            this.StartDateLabel.Text = "Start Date :";
            this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(344, 277);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 5;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // fennolioPageOrientation1
            // 
            this.fennolioPageOrientation1.Location = new System.Drawing.Point(12, 71);
            this.fennolioPageOrientation1.Name = "fennolioPageOrientation1";
            this.fennolioPageOrientation1.Size = new System.Drawing.Size(107, 66);
            this.fennolioPageOrientation1.TabIndex = 4;
            // 
            // IncConfCheckBox
            // 
            this.IncConfCheckBox.Location = new System.Drawing.Point(280, 130);
            this.IncConfCheckBox.Name = "IncConfCheckBox";
            this.IncConfCheckBox.Size = new System.Drawing.Size(170, 24);
            this.IncConfCheckBox.TabIndex = 45;
            this.IncConfCheckBox.Text = "Include Conference bookings";
            this.IncConfCheckBox.UseVisualStyleBackColor = true;
            // 
            // DraleZoReports
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(524, 310);
            this.Controls.Add(this.fennolioPageOrientation1);
            this.Controls.Add(this.DateGroupBox);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.EndDateLabel);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.IncConfCheckBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DraleZoReports";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.DateGroupBox.ResumeLayout(false);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Takes the report kind. The contact and country data load first, then the designer builds
        /// the controls. Only after that are the title and sizes set, because both of those steps
        /// touch controls that exist only once InitializeComponent has run.
        /// </summary>
        public DraleZoReports(ReportName pReportName)
            : base()
        {
            // The contact and countries are loaded before the designer runs.
            mContact = SdlDB.DBServer.LoadContact(-1);
            mCountries = SdlDB.DBServer.LoadCountries();
            
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Must be stored before the two calls below, since both of them switch on it.
            this.mReportName = pReportName;
            // This is the parameterless overload. It fills the dialog label, not the sheet.
            printReportName();
            this.loadControls();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Maps the report enum to the title shown in the dialog. That title is reused for the
        /// sheet heading.
        /// </summary>
        private void printReportName()
        {
            // Reset first, so an unmatched enum value leaves a blank title instead of text from an
            // earlier call.
            this.mReportDisplayName = "";
            switch (mReportName)
            {
                case ReportName.SalesRevenue24H: this.mReportDisplayName = "Sales Revenue - RES"; break;
                case ReportName.BrareZa_Reservations: this.mReportDisplayName = "Booking Status"; break;
            }

            // GenerateButton_Click reads this label back for the sheet title and, at venue 16633,
            // for the workbook name. The label and the sheet heading therefore always carry the
            // same text.
            this.ReportNameLabl.Text = this.mReportDisplayName;
        }

        /// <summary>
        /// Writes the title row and a generation timestamp row, leaving mRow on the next free row.
        /// </summary>
        private void printReportName(string pReportString)
        {
            // The column is reset so the title lands in column 1, whatever column the previous
            // writer left in mCol.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, pReportString);
            mRow++;

            mExcelView.setRowFontBold(mRow);
            // Uses the local clock, formatted day first with a 24-hour time and two spaces between
            // date and time.
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;
            
        }

        /// <summary>
        /// Writes the active venue's name as a bold 10-point line in column 1 of the current row,
        /// then moves mRow down one. GenerateButton_Click calls it first, so it always fills row 1.
        /// </summary>
        private void printEstHeaderInfo()
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow++;
        }

        /// <summary>
        /// Only the sales revenue report offers the conference checkbox. Booking status is taller
        /// to fit its layout.
        /// </summary>
        private void loadControls()
        {
            // These sizes replace the 524 by 310 client size set by the designer. Booking status
            // gets a height of 260 pixels and sales revenue 220.
            this.Width = 400;
            if (mReportName == ReportName.BrareZa_Reservations)
                this.Height = 260;
            else
                this.Height = 220;            

            switch (mReportName)
            {
                case ReportName.SalesRevenue24H:
                    
                    IncConfCheckBox.Visible = true;
                    // At the designer's x of 280, the 170-pixel-wide checkbox would end at 450,
                    // past the 400-pixel width set above. Moving it to x 140 makes it end at 310,
                    // inside the dialog.
                    IncConfCheckBox.Location = new Point(140, 130);
                    break;

                default :
                    // Hidden for booking status. The booking status queries do not read the
                    // checkbox.
                    IncConfCheckBox.Visible = false;
                    break;
            }
        }
        #region "Control events"
        /// <summary>
        /// The picker values carry a time of day, so the comparison does too. An end of 09:00 and a
        /// start of 14:00 on the same day pulls the end to 14:00. Only the date parts are used when
        /// the report runs.
        /// </summary>
        private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // The end date is never allowed before the start date. Either picker moving past the
            // other pulls the end date up to the start date.
            if (this.EndDateTimePicker.Value <= this.StartDateTimePicker.Value)
                this.EndDateTimePicker.Value = this.StartDateTimePicker.Value;
        }

        /// <summary>
        /// The same rule from the other side: moving the end earlier than the start puts it back on
        /// the start value.
        /// </summary>
        private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (this.EndDateTimePicker.Value <= this.StartDateTimePicker.Value)
                this.EndDateTimePicker.Value = this.StartDateTimePicker.Value;
        }
        #endregion

        #region "Get Data"

        /// <summary>
        /// Returns the folio IDs ordered by arrival. The array is empty, never null, when nothing
        /// matches.
        /// </summary>
        private string[] getFoliosFromRes(DateTime pStartDate, DateTime pEndDate, bool pIsActive)
        {
            // Filled in query order, which is ascending arrival date.
            List<string> lFolios = new List<string>();
            string lSql = "";
            // The end date is widened to 23:59:59 of its day, so arrivals at any time on the final
            // day match "<=".
            DateTime lNewEnd = pEndDate.Date;
            lNewEnd = lNewEnd.AddDays(1);
            pEndDate = lNewEnd.AddSeconds(-1);
            
            // Reservations are left-joined to products and product types so the product type
            // filters below can apply. A reservation whose product or type is missing keeps null
            // type columns.
            lSql = "SELECT ";
            lSql += "  SdReservations.ReservationID  ";
            lSql += "From SdReservations (NOLOCK) ";
            lSql += "LEFT OUTER JOIN SdlProducts (NOLOCK) ";
            lSql += "ON SdlProducts.ProductID = SdReservations.ProductID ";
            lSql += "LEFT OUTER JOIN SdlProductTypes (NOLOCK) ";
            lSql += "ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID ";
            lSql += "WHERE  ";
            lSql += "(";
            lSql += "SdReservations.DateArrival >= @DateArrivalStart ";
            lSql += "AND SdReservations.DateArrival <= @DateArrivalEnd "; 
            lSql += ") ";
            // pIsActive goes into the text through SdlDB.SQLBoolean, not as a parameter.
            // SalesRevenue24H passes true.
            lSql += "AND SdReservations.IsActive = " + SdlDB.SQLBoolean(pIsActive) + " ";
            // A reservation qualifies if it is a 24-hour accommodation product with a conference
            // link, if it is a conference product when the checkbox is ticked, or if it is its own
            // conference parent.
            lSql += "AND ((SdlProductTypes.Is24Hours = " + SdlDB.SQLBoolean(true) +
                " AND SdlProductTypes.ProductTypeType = " + Convert.ToInt16(ProductTypeTypes.Accommodation).ToString() + 
                " AND Conf_ReservationID IS NOT NULL)" +
                (IncConfCheckBox.Checked ? " OR SdlProductTypes.ProductTypeType = " + "2" : "") +
                "OR (ReservationID = Conf_ReservationID))" +
                " AND SdReservations.ReservationStatusID <> " + "5" +
                " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() + " ORDER BY SdReservations.DateArrival";

            // Only the arrival bounds travel as parameters. The start is cut to midnight, and with
            // the widened end a one-day range runs from 00:00:00 through 23:59:59 of that day.
            List<DBParam> prms = new List<DBParam>();
            DBParam prm;
            prm = new DBParam();
            prm.Name = "@DateArrivalStart";
            prm.DBType = DbType.DateTime;
            prm.Value = pStartDate.Date;
            prms.Add(prm);

            prm = new DBParam();
            prm.Name = "@DateArrivalEnd";
            prm.DBType = DbType.DateTime;
            prm.Value = pEndDate;
            prms.Add(prm);

            // GetDataSet2 runs the text with the parameter list. A null table is tolerated and
            // leads to an empty result.
            DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSql, prms));
            if (lTable != null)
            {
                if (lTable.Rows.Count > 0)
                {
                    foreach (DataRow lRow in lTable.Rows)
                    {
                        // IDs are kept as strings because the later queries splice them straight
                        // into SQL text.
                        lFolios.Add(Convert.ToString(SdlDB.SQLGetId(lRow[0])));
                    }
                }
            }

            // Returned in ascending arrival order, ready for the per-folio loop in
            // SalesRevenue24H.
            return lFolios.ToArray();
        }

        /// <summary>
        /// Sums non-cancelled transaction amounts for the given reservation IDs, filtered by
        /// pWhere, which must be a complete SQL condition. It returns 0 when the SUM is NULL,
        /// meaning no matching rows.
        /// </summary>
        private decimal getAmount(string pResID, string pWhere)
        {
            // Starts at 0, so a NULL SUM or an empty table returns zero.
            decimal lAmount = 0;
            try
            {
                string lSql = "";
                lSql = "SELECT ";
                lSql += "SUM(Amount) ";
                lSql += "FROM SdTransactions (NOLOCK) ";
                lSql += "WHERE ";
                // pWhere is pasted right after WHERE, so it must be a whole condition such as
                // "ProductID = 7". SalesRevenue24H passes one product ID or one expense type ID
                // this way.
                lSql += pWhere;
                lSql += " AND ";
                // pResID may be one ID or a comma list. SalesRevenue24H passes a single folio, so
                // transactions on other reservations in that folio's group are not counted here.
                lSql += "ReservationID IN (" + pResID + " ) ";
                lSql += "AND Cancel_TransactionID IS NULL ";
                lSql += "AND VenueID=" + SdlCache.ActiveVenueID.ToString();
                // No parameters are passed, because every value is already in the text.
                DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSql));
                // SUM without GROUP BY yields a single row, so the loop assigns at most once.
                foreach (DataRow lRow in lTable.Rows)
                {
                    if (lRow[0] != DBNull.Value)
                        lAmount = (Decimal)lRow[0];
                }
            }
            catch (Exception ex)
            {
                // The new exception copies the message and keeps the original as InnerException.
                throw new Exception(ex.Message, ex);
            }
            return lAmount;

        }

        /// <summary>
        /// Returns the distinct positive IDs of pFieldName found on the folios' transactions. For
        /// "ProductID", accommodation products are dropped and mNonAccomProductArraySize is set to
        /// the kept count. An empty folio list returns an empty array without querying.
        /// </summary>
        private int[] selectDistinctIDs(string pTableName, string pFieldName, string[] pFolios)
        {
            // Built as "id ," pieces. For example, folios 12 and 13 give "12 ,13 ,".
            String lIDList = "";
            List<int> lIDs = new List<int>();
            string lSqlString = "";
            for (int jj = 0; jj < pFolios.Length; jj++)
            {
                lIDList += pFolios[jj] + " ,";  //seperated by ','
            }

            // With no folios the list stays empty and no query runs. The result is an empty array,
            // and mNonAccomProductArraySize keeps whatever value it had.
            if (!String.IsNullOrEmpty(lIDList))
            {
                // This drops the trailing comma left by the loop. "12 ,13 ," becomes "12 ,13 ".
                lIDList = lIDList.Remove(lIDList.Length - 1, 1);
                lSqlString = "";
                // pTableName and pFieldName go into the text as bare identifiers. Both callers
                // pass fixed names.
                lSqlString = "SELECT DISTINCT " + pFieldName;
                lSqlString += " FROM " + pTableName + " (NOLOCK)";
                lSqlString += " WHERE ReservationID IN (" + lIDList + " )";
                lSqlString += " AND Cancel_TransactionID IS NULL ";
                lSqlString += " AND VenueID=" + SdlCache.ActiveVenueID.ToString();
                // Zero, negative and null IDs are filtered out in SQL, so every ID returned is
                // positive.
                lSqlString += " AND " + pFieldName + " > 0 ";
                lSqlString += " AND " + pFieldName + " IS NOT NULL ";
                try
                {
                    DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSqlString));
                    if (lTable != null)
                    {
                        if (lTable.Rows.Count > 0)
                        {
                            foreach (DataRow lRow in lTable.Rows)
                            {
                                // Only the field name "ProductID" triggers the accommodation
                                // check. Expense type IDs all pass through unfiltered.
                                if (pFieldName == "ProductID")
                                {
                                    // SdlCache decides what counts as accommodation. Such product
                                    // IDs are dropped, since the sales report already carries
                                    // accommodation in its own Acc column from the per-folio
                                    // query.
                                    if (!SdlCache.IsAccommodation(SdlDB.SQLGetId(lRow[0])))
                                    {
                                        lIDs.Add(SdlDB.SQLGetId(lRow[0]));
                                    }
                                }
                                else
                                {
                                    lIDs.Add(SdlDB.SQLGetId(lRow[0]));
                                }
                            }

                            // Set only when the query returned rows. If every returned product is
                            // accommodation, the count becomes 0 and no product columns appear.
                            if (pFieldName == "ProductID")
                                mNonAccomProductArraySize = lIDs.Count;
                        }
                    
                    }
                }
                catch (Exception ex)
                {
                    // Same wrapping as in getAmount: the message is copied and the original kept
                    // as InnerException.
                    throw new Exception(ex.Message, ex);
                }
            }
            return lIDs.ToArray();
        }

        /// <summary>
        /// Writes the sales-revenue sheet: a header row, one row per folio, then a totals row.
        /// Product and expense-type columns are dynamic, so the header, data row width and totals
        /// must all use the same ID lists in the same order.
        /// </summary>
        private void SalesRevenue24H()
        {
            #region "Variable declarations"

            string[] lFolios = null;
            // Next free slot in lProductIDs while copying.
            int ncounter = 0;
            int[] lProductIDs = null;
            // Product IDs as returned by selectDistinctIDs, already limited to positive,
            // non-accommodation ones.
            int[] narrDistinctProductIDGroup = null;
            int[] lExpTypeIDs = null;
            // The first 14 columns are descriptive and are excluded from the totals row. Every
            // column after them is summed.
            int lTempArrSize = 14;
            // Counts only the dynamic columns. The 19 fixed columns are added when the row buffer
            // is sized.
            int lTempArrSize2 = 0;
            decimal lCommAmount = 0;
            decimal lAmount = 0;

            decimal lProductTotal = 0;
            decimal lExpenseTotal = 0;

            // Zeroed so that a count left from an earlier lookup cannot size this run's product
            // array.
            mNonAccomProductArraySize = 0;

            #endregion Variable declarations

            //this is for all product type 24 hour reservations
            lFolios = getFoliosFromRes(this.mStartDate, this.mEndDate, true);

            // getFoliosFromRes returns an empty array rather than null. With no folios the header
            // row is still written, the data loop runs zero times, and the totals row shows zeros.
            if (lFolios != null)
            {
                // One distinct-product query covers all folios at once. Its side effect on
                // mNonAccomProductArraySize is what the next test reads.
                narrDistinctProductIDGroup = selectDistinctIDs("SdTransactions", "ProductID", lFolios);
                
                // Product IDs are copied only when at least one non-accommodation product was
                // found. Otherwise lProductIDs stays null and neither product columns nor Total
                // Charges appear.
                if (mNonAccomProductArraySize > 0)
                {
                    // selectDistinctIDs has already dropped non-positive and accommodation IDs and
                    // set the count to its list's length. This loop therefore copies every entry
                    // in the same order.
                    lProductIDs = new int[mNonAccomProductArraySize];
                    for (int j = 0; j < narrDistinctProductIDGroup.Length; j++)
                    {
                        if (narrDistinctProductIDGroup[j] > 0)
                        {
                            lProductIDs[ncounter] = narrDistinctProductIDGroup[j];
                            ncounter++;
                        }
                    }
                }

                // Expense types are not filtered by accommodation. Every positive ExpenseTypeID on
                // the folios' live transactions becomes a column.
                lExpTypeIDs = selectDistinctIDs("SdTransactions", "ExpenseTypeID", lFolios);

                
                // Each dynamic group adds its IDs plus one total column. For example, 3 products
                // and 2 expense types give 3+1+2+1 = 7 extra columns.
                if ((lProductIDs != null) && (lProductIDs.Length != 0))
                    lTempArrSize2 = lTempArrSize2 + lProductIDs.Length + 1;

                if ((lExpTypeIDs != null) && (lExpTypeIDs.Length != 0))
                    lTempArrSize2 = lTempArrSize2 + lExpTypeIDs.Length + 1;
                
                // GenerateButton_Click leaves the cursor on row 6. This step moves it to row 7, so
                // the header sits two blank rows below the description.
                mRow++;

                // mCol is 1 here, since printReportName reset it and the description write did not
                // move it. The 19 fixed headers that follow must keep the order the buffer is
                // filled in and the order setFormatting styles them.
                mExcelView.setCellValue(mRow, mCol++, "Start Date");
                mExcelView.setCellValue(mRow, mCol++, "End Date");

                mExcelView.setCellValue(mRow, mCol++, "Folio");
                mExcelView.setCellValue(mRow, mCol++, "Product");
                mExcelView.setCellValue(mRow, mCol++, "Guest Name");
                mExcelView.setCellValue(mRow, mCol++, "Booked By(BB)");
                mExcelView.setCellValue(mRow, mCol++, "BB Person");
                mExcelView.setCellValue(mRow, mCol++, "BB Tel");
                mExcelView.setCellValue(mRow, mCol++, "BB Email");
                mExcelView.setCellValue(mRow, mCol++, "Rate");
                mExcelView.setCellValue(mRow, mCol++, "Reservation Type");
                mExcelView.setCellValue(mRow, mCol++, "Bus. Source");
                mExcelView.setCellValue(mRow, mCol++, "Res Status");
                mExcelView.setCellValue(mRow, mCol++, "Co-ordinator");
                mExcelView.setCellValue(mRow, mCol++, "Pax");
                mExcelView.setCellValue(mRow, mCol++, "Nights");
                mExcelView.setCellValue(mRow, mCol++, "Rooms");
                mExcelView.setCellValue(mRow, mCol++, "Acc");
                mExcelView.setCellValue(mRow, mCol++, "Levy");


                // Product names come first, then a bold Total Charges column. The data loop writes
                // amounts in the same lProductIDs order.
                if (lProductIDs != null)
                {
                    for (int j = 0; j < lProductIDs.Length; j++)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(lProductIDs[j])); 

                    }

                    mExcelView.setCellValue(mRow, mCol, "Total Charges");
                    mExcelView.setColFontBold(mCol++);
                }

                // Expense type names follow, then a bold Total Expenses column, again in the order
                // the data loop uses.
                if (lExpTypeIDs != null)
                {
                    for (int j = 0; j < lExpTypeIDs.Length; j++)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetExpenseTypeName(lExpTypeIDs[j])); 
                    }
                    mExcelView.setCellValue(mRow, mCol, "Total Expenses");
                    mExcelView.setColFontBold(mCol++);
                }

                // The header row is bold and in an 8-point font.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 8);
                mRow++;
                // Data rows are written back later from the DataTable, starting again at column 1.
                mCol = 1; //set back the index

                // A fresh DataSet is built for each run, so rows from an earlier Generate click
                // never reach this sheet.
                mDataSet = new DataSet();
                mDataSet.Clear();
                mDataSet.Tables.Add("DataTable");
                // There are 19 fixed columns (Start Date through Levy) plus the dynamic ones. The
                // DataTable gets the same count so Rows.Add matches the array length.
                mDataRow = new object[lTempArrSize2 + 19];
                
                // Columns.Add() with no arguments creates string columns. Each stored value is
                // held as text, and ItemArray later hands back strings.
                for (int k = 0; k < mDataRow.Length; k++)
			    {
                    mDataSet.Tables["DataTable"].Columns.Add();
			    }


                //*****Start Reservation Level Report*****
                for (int j = 0; j < lFolios.Length; j++)
                {


                    // The per-folio accumulators restart here, so each row's totals cover only its
                    // own folio.
                    lAmount = 0;
                    lCommAmount = 0;
                    lProductTotal = 0;
                    lExpenseTotal = 0;
                    

                    // One query runs per folio, plus one getAmount call per product and per
                    // expense type. For example, 50 folios with 4 products and 3 expense types run
                    // 50 × (1 + 4 + 3) = 400 queries.
                    string lSql = "";
                    lSql = "SELECT ";
                    lSql += " SdReservations.DateDepart,";
                    lSql += " SdReservations.ReservationID, ";
                    // Name lookups are scalar sub-queries. A missing product, contact, account,
                    // rate, type, referral, status or user gives NULL in that column rather than
                    // dropping the row.
                    lSql += " (SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID) AS ProductName, ";
                    lSql += " (SELECT (";
                    // The contact and account table names come from SdlCache.GetSharedTableName at
                    // each place they appear.
                    lSql += SdlCache.GetSharedTableName("SdContacts");
                    lSql += ".Firstname + ' ' + ";
                    lSql += SdlCache.GetSharedTableName("SdContacts");
                    lSql += ".Lastname) FROM ";
                    lSql +=  SdlCache.GetSharedTableName("SdContacts");
                    lSql += " (NOLOCK) WHERE ";
                    lSql += SdlCache.GetSharedTableName("SdContacts");
                    lSql += ".Contactid=SdReservations.ContactID)";
                    lSql += " AS Guest , ";
                    lSql += " (SELECT ";
                    lSql += SdlCache.GetSharedTableName("SdAccounts"); 
                    lSql += ".Name FROM " +  SdlCache.GetSharedTableName("SdAccounts");
                    lSql += " (NOLOCK) WHERE ";
                    lSql += SdlCache.GetSharedTableName("SdAccounts");
                    lSql += ".AccountID=SdReservations.Other_AccountID)";
                    lSql += " AS BookedBy, ";
                    lSql += " (SELECT SdlRateNames.Name FROM SdlRateNames (NOLOCK) WHERE SdlRateNames.RateNameID = SdReservations.RateNameID ) AS RateName, ";
                    lSql += " (SELECT SdlReservationTypes.Code FROM SdlReservationTypes (NOLOCK) WHERE SdlReservationTypes.ReservationTypeID = SdReservations.ReservationTypeID ) AS ReservationType, ";
                    lSql += " (SELECT SdlReferals.Name FROM SdlReferals (NOLOCK) WHERE SdlReferals.ReferalID = SdReservations.ReferalID ) AS Referal, ";
                    lSql += " (SELECT SdlReservationStatuses.Description FROM SdlReservationStatuses (NOLOCK) WHERE SdlReservationStatuses.ReservationStatusID = SdReservations.ReservationStatusID ) AS ReservationStatus, ";
                    lSql += " (SELECT (SdUsers.Firstname + ' ' + SdUsers.Lastname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdReservations.UserID) AS UserName, ";
                    // Pax is the sum of adults and the three child columns.
                    lSql += " ( SdReservations.Adults + SdReservations.Child1   + SdReservations.Child2   + SdReservations.Child3),";
                    lSql += "SdReservations.DateArrival, "; 
                    // Rooms counts active reservations in this folio's group whose product type is
                    // 24-hour and has type value 0, limited to the active venue.
                    lSql += " ( SELECT COUNT(*) ";
                    lSql += "               FROM SdReservations (NOLOCK) ";
                    lSql += "LEFT OUTER JOIN SdlProducts (NOLOCK) ";
                    lSql += "ON SdlProducts.ProductID = SdReservations.ProductID ";
                    lSql += "LEFT OUTER JOIN SdlProductTypes (NOLOCK) ";
                    lSql += "ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID ";
                    lSql += "WHERE ";
                    // The folio ID is spliced into the SQL as text, as it is in the Rooms,
                    // accommodation and levy sub-queries.
                    lSql += " SdReservations.Group_ReservationID = " + lFolios[j];
                    lSql += " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true);
                    lSql += " AND SdlProductTypes.Is24Hours = " + SdlDB.SQLBoolean(true);
                    lSql += " AND SdlProductTypes.ProductTypeType = " + "0";
                    lSql += " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() + " ";
                    lSql += " ) ";
                    lSql += "AS Rooms ";
                    lSql += ", ";
                    // AccomAmount sums the live transactions, for the active venue, on products
                    // whose type value is 0.
                    lSql += "(SELECT SUM(SdTransactions.Amount) ";
                    lSql += " FROM SdTransactions (NOLOCK) ";
                    lSql += "LEFT OUTER JOIN SdReservations (NOLOCK) ";
                    lSql += "ON SdReservations.ReservationID  = SdTransactions.ReservationID ";
                    lSql += "LEFT OUTER JOIN SdlProducts (NOLOCK) ";
                    lSql += "ON SdTransactions.ProductID      = SdlProducts.ProductID ";
                    lSql += "LEFT OUTER JOIN SdlProductTypes (NOLOCK) ";
                    lSql += "ON SdlProducts.ProductTypeID     = SdlProductTypes.ProductTypeID ";

                    lSql += " WHERE ";
                    lSql += " SdlProductTypes.ProductTypeType=";
                    lSql += "0";
                    lSql += " AND SdTransactions.Cancel_TransactionID IS NULL";
                    lSql += " AND SdTransactions.VenueID = ";
                    lSql += SdlCache.ActiveVenueID.ToString();
                    lSql += " AND SdTransactions.ProductID IS NOT NULL";
                    // Accommodation and levy sums cover every reservation in the folio's group, or
                    // the folio alone when it has no group.
                    lSql += " AND ( (SdReservations.Group_ReservationID = " + lFolios[j] + ") ";
                    lSql += " OR ((SdTransactions.ReservationID  = " + lFolios[j] + ")";
                    lSql += "     AND SdReservations.Group_ReservationID IS NULL)) ";
                    lSql += " ) ";
                    lSql += " AS AccomAmount, ";
                    // LevyAmount sums every live transaction that carries a LevyID, over the same
                    // folio-or-group scope as AccomAmount.
                    lSql += " (SELECT SUM(SdTransactions.Amount) ";
                    lSql += " FROM SdTransactions (NOLOCK) ";
                    lSql += "LEFT OUTER JOIN SdReservations (NOLOCK) ";
                    lSql += "ON SdReservations.ReservationID  = SdTransactions.ReservationID ";

                    lSql += " WHERE ";
                    lSql += " SdTransactions.Cancel_TransactionID IS NULL";
                    lSql += " AND SdTransactions.VenueID = ";
                    lSql += SdlCache.ActiveVenueID.ToString();
                    lSql += " AND SdTransactions.LevyID IS NOT NULL";
                    lSql += " AND ( (SdReservations.Group_ReservationID = " + lFolios[j] + ") ";
                    lSql += " OR ((SdTransactions.ReservationID  = " + lFolios[j] + ")";
                    lSql += "     AND SdReservations.Group_ReservationID IS NULL)) ";
                    lSql += " ) ";
                    lSql += " AS LevyAmount, ";
                    // BB Person is the account contact's full name when Account_ContactID is set.
                    // When that column is null, no branch matches and the result is NULL.
                    lSql += " (SELECT CASE WHEN SdReservations.Account_ContactID IS NOT NULL THEN ";
                    lSql += "(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM ";
                    lSql +=  SdlCache.GetSharedTableName("SdContacts");
                    lSql += " (NOLOCK) WHERE ContactID = SdReservations.Account_ContactID) ";
                    lSql += "WHEN SdReservations.Account_ContactID IS NOT NULL THEN ''";
                    lSql += "	END), ";
                    // BB Tel falls back from the account contact's work number to the booking
                    // account's number, and then to an empty string when neither link exists.
                    lSql += " (SELECT CASE WHEN SdReservations.Account_ContactID IS NOT NULL THEN ";
                    lSql += "(SELECT TelNumberWork FROM ";
                    lSql +=  SdlCache.GetSharedTableName("SdContacts");
                    lSql += " (NOLOCK) WHERE ContactID = SdReservations.Account_ContactID) ";
                    lSql += "WHEN (SdReservations.Account_ContactID IS NULL AND SdReservations.Other_AccountID IS NOT NULL) THEN ";
                    lSql += "(SELECT TelNumberWork FROM ";
                    lSql +=  SdlCache.GetSharedTableName("SdAccounts");
                    lSql += " (NOLOCK) WHERE AccountID = SdReservations.Other_AccountID) ";
                    lSql += "WHEN (SdReservations.Account_ContactID IS NULL AND SdReservations.Other_AccountID IS NULL) THEN '' ";
                    lSql += " END), ";
                    // BB Email uses the same fallback. The contact table's column is EmailAddress
                    // and the account table's is Email.
                    lSql += " (SELECT CASE WHEN SdReservations.Account_ContactID IS NOT NULL THEN ";
                    lSql += "(SELECT EmailAddress FROM ";
                    lSql +=  SdlCache.GetSharedTableName("SdContacts");
                    lSql += " (NOLOCK) WHERE ContactID = SdReservations.Account_ContactID) ";
                    lSql += "WHEN (SdReservations.Account_ContactID IS NULL AND SdReservations.Other_AccountID IS NOT NULL) THEN ";
                    lSql += "(SELECT Email FROM ";
                    lSql +=  SdlCache.GetSharedTableName("SdAccounts");
                    lSql += " (NOLOCK) WHERE AccountID = SdReservations.Other_AccountID) ";
                    lSql += "WHEN (SdReservations.Account_ContactID IS NULL AND SdReservations.Other_AccountID IS NULL) THEN '' ";
                    lSql += "END) ";
                    lSql += " FROM SdReservations (NOLOCK)";
                    // The outer query filters to this one folio, so the loop below normally sees a
                    // single row.
                    lSql += " WHERE SdReservations.ReservationID = " + lFolios[j].ToString();

                    try
                    {
                        // These parameters are added but the statement text does not reference
                        // them.
                        List<DBParam> prms = new List<DBParam>();
                        DBParam prm;
                        prm = new DBParam();
                        prm.Name = "@DateArrival";
                        prm.DBType = DbType.DateTime;
                        prm.Value = mStartDate;
                        prms.Add(prm);
                        prm = new DBParam();
                        prm.Name = "@DateDepart";
                        prm.DBType = DbType.DateTime;
                        prm.Value = mEndDate;
                        prms.Add(prm);
                        DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSql, prms));
                        foreach (DataRow lTransactionRow in lTable.Rows)
                        {
                            // This mCol counts from 0 because it indexes the buffer, not the
                            // sheet. setFormatting resets it to 1 before the sheet is written.
                            mCol = 0;
                            // Result columns are read by position. Column 11 is DateArrival and 0
                            // is DateDepart, so changing the SELECT order breaks the mapping.
                            mDataRow[mCol++] = SdlDB.SQLGetDateTime(lTransactionRow[11]).ToString("dd/MM/yyyy");

                            mDataRow[mCol++] = SdlDB.SQLGetDateTime(lTransactionRow[0]).ToString("dd/MM/yyyy");

                            // The folio column is the ID string from the folio list, not a column
                            // from the query.
                            mDataRow[mCol++] = lFolios[j];
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[2]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[3]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[4]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[15]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[16]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[17]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[5]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[6]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[7]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[8]).Trim();
                            mDataRow[mCol++] = SdlDB.SQLGetString(lTransactionRow[9]).Trim();
                            // Pax is read through SQLGetId.
                            mDataRow[mCol++] = SdlDB.SQLGetId(lTransactionRow[10]);
                            // Nights = departure date - arrival date. For example, the 10th to the
                            // 12th gives 2.
                            mDataRow[mCol++] = (SdlDB.SQLGetDateTime(lTransactionRow[0]).Date - SdlDB.SQLGetDateTime(lTransactionRow[11]).Date).Days;
                            // The Rooms count from the sub-query.
                            mDataRow[mCol++] = SdlDB.SQLGetId(lTransactionRow[12]);

                            // The accommodation and levy values are also kept in locals for the
                            // Total Charges sum below.
                            mDataRow[mCol++] = lAmount = SdlDB.SQLGetDecimal(lTransactionRow[13]);
                            mDataRow[mCol++] = lCommAmount = SdlDB.SQLGetDecimal(lTransactionRow[14]);
                            if (lProductIDs != null)
                            {
                                if (lProductIDs.Length != 0)
                                {
                                    foreach (int lProductID in lProductIDs)
                                    {
                                        // Each product column sums this folio's own transactions
                                        // for that product. Unlike AccomAmount, it does not reach
                                        // other reservations in the group.
                                        mDataRow[mCol] = getAmount(lFolios[j], "ProductID = " + lProductID.ToString());
                                        // For example, product columns of 100, 0 and 250 give
                                        // lProductTotal 350. With Acc 1500 and Levy 30, Total
                                        // Charges becomes 1880.
                                        lProductTotal = lProductTotal + Convert.ToDecimal(mDataRow[mCol++]);

                                    }
                                    // Total charges = accommodation + levy + every product column
                                    // on this row.
                                    mDataRow[mCol++] = lAmount + lCommAmount + lProductTotal;
                                }

                            }
                            if (lExpTypeIDs != null)
                            {
                                if (lExpTypeIDs.Length != 0)
                                {
                                    foreach (int lExpTypeID in lExpTypeIDs)
                                    {
                                        mDataRow[mCol] = getAmount(lFolios[j], "ExpenseTypeID = " + lExpTypeID.ToString());
                                        lExpenseTotal += Convert.ToDecimal(mDataRow[mCol++]);
                                    }
                                    // For example, expense columns of 120 and 80 give Total
                                    // Expenses 200. This column is written only when at least one
                                    // expense type exists.
                                    mDataRow[mCol++] = lExpenseTotal;    
                                }
                            }
                            mDataSet.Tables["DataTable"].NewRow();
                            // The buffer length equals the column count built above. A longer
                            // array would make Rows.Add throw ArgumentException.
                            mDataSet.Tables["DataTable"].Rows.Add(mDataRow);
                            
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        // Any failure stops the whole report. The sheet built so far is not shown,
                        // because the call that shows it is never reached.
                        throw new Exception(ex.Message, ex);
                    }
                

                    
                }

                //*****End of Reservation Level Formatting******

                //*****Start OF Summary Formatting*******

                setFormatting();
                // The totals are indexed by DataTable column, so only columns beyond lTempArrSize
                // accumulate. The grand total row repeats that same boundary.
                decimal[] lTotals = new decimal[mDataSet.Tables["DataTable"].Columns.Count];
                // Rows are written back from the DataTable starting on the row below the header,
                // one sheet row per stored row, with columns numbered from 1.
                for (int j = 0; j < mDataSet.Tables["DataTable"].Rows.Count; j++)
                {
                    for (int l = 1; l <= mDataSet.Tables["DataTable"].Columns.Count; l++)
                    {
                        // Each value is the string held in its DataTable column.
                        mExcelView.setCellValue(mRow, l, mDataSet.Tables["DataTable"].Rows[j].ItemArray[l - 1]);

                        if (l > lTempArrSize)
                        {
                            // Conversion assumes every cell past column 14 is numeric. Nights,
                            // rooms and pax also fall in that range and are summed.
                            if (mDataSet.Tables["DataTable"].Rows[j].ItemArray[l - 1] != null)
                            {
                                // Convert.ToDecimal parses the stored strings under the current
                                // culture, the same culture that turned the numbers into strings.
                                lTotals[l - 1] += Convert.ToDecimal(mDataSet.Tables["DataTable"].Rows[j].ItemArray[l - 1]);
                            }
                        }

                    }
                    mExcelView.setRowFontSize(mRow, 8);
                    mRow++;
                }

                // The totals row sits directly under the last data row and has no label. Columns 1
                // to 14 stay empty.
                for (int j = 1; j <= mDataSet.Tables["DataTable"].Columns.Count; j++)
                {
                    if (j > lTempArrSize)
                    {
                        mExcelView.setCellValue(mRow, j, lTotals[j - 1]);
                    }
                }
                mExcelView.setRowFontSize(mRow, 8);
                mExcelView.setRowFontBold(mRow);

                //*******End OF Summary Formatting*****
            }
        }

        /// <summary>
        /// Booking status for non-16633 venues: one block per accommodation type, grand totals,
        /// averages, then bed-night breakdowns by reservation type for product type 1011, the
        /// remaining accommodation types, and all rooms.
        /// </summary>
        private void getBookingStatusReport()
        {
            #region "Declaration"

            decimal lNettAverage = 0;
            decimal lCommAverage = 0;
            decimal lBeforeTaxAvarage = 0;
            decimal lPreTaxCommAverage = 0;
            decimal lBeforeTaxCommAvarage = 0;

            int lTotal = 0;
            int lGrandTotal = 0;

            // Money totals are zeroed here. The night, bed-night and pax counts were already
            // zeroed by clearGlobalVariables in the Generate handler.
            mNettTotal = mPreTaxAccTotal = mPreTaxCommTotal = mAccomTotal = mExpense = mCommTotal = 0;

            mDataSet = new DataSet();
            mDataSet.Clear();
            mDataSet.Tables.Add("DataTable");
            // Three columns hold reservation type, bed-nights and product for the breakdown
            // tables.
            mDataRow = new object[3]; 

            // Three string columns, so the breakdowns below parse their values back with
            // Convert.ToInt32.
            for (int k = 0; k < mDataRow.Length; k++)
            {
                mDataSet.Tables["DataTable"].Columns.Add();
            }

            #endregion


            //*****Start ALL Reservations Report*****
            printBookingStatusHeaders();

            
            
            // Each accommodation type, in cache order, appends its own block and adds to the grand
            // totals. A type with no rows adds nothing.
            foreach (SdhProductType lProductType in SdlCache.ProductTypes)
            {
                if (lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                {
                    // The filter starts with AND because printBookingStatusReport appends it after
                    // its fixed WHERE conditions.
                    printBookingStatusReport(mStartDate, mEndDate, "AND SdlProducts.ProductTypeID=" + lProductType.ProductTypeID, lProductType.Name);
                }
            }

            // Written wherever the last block left mRow. When no type returned rows, that is
            // directly under the header.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, 1, "Grand Totals");
            // Counts are written as strings formatted "0", and money totals as decimals.
            mExcelView.setCellValue(mRow, 3, mTotalNights.ToString("0"));
            mExcelView.setCellValue(mRow, 4, mTotalPax.ToString("0"));
            mExcelView.setCellValue(mRow, 5, mTotalBednights.ToString("0"));
            mExcelView.setCellValue(mRow, 9, mAccomTotal);
            mExcelView.setCellValue(mRow, 11, mCommTotal);
            mExcelView.setCellValue(mRow, 12, mNettTotal);
            mExcelView.setCellValue(mRow, 15, mPreTaxAccTotal);
            mExcelView.setCellValue(mRow, 16, mPreTaxCommTotal);
            mRow++;

            // The averages divide by bed-nights only when some were counted, and each stays 0 when
            // its total is 0.
            if (mTotalBednights > 0)
            {
                if (mAccomTotal != 0)
                    lNettAverage = mAccomTotal / mTotalBednights;

                if (mCommTotal != 0)
                    lCommAverage = mCommTotal / mTotalBednights;


                if (mNettTotal != 0)
                    lBeforeTaxAvarage = mNettTotal / mTotalBednights;

                if (mPreTaxAccTotal != 0)
                    lPreTaxCommAverage = mPreTaxAccTotal /mTotalBednights;

                if (mPreTaxCommTotal != 0)
                    lBeforeTaxCommAvarage = mPreTaxCommTotal /mTotalBednights;
            }
            
            // Each average sits under the total it came from: accommodation in column 9,
            // commission amount in 11, nett in 12, pre-tax accommodation in 15 and pre-tax
            // commission in 16. For example, 3000 of accommodation over 12 bed-nights gives 250.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, 7, "Average Per Bednight");
            mExcelView.setCellValue(mRow, 9, lNettAverage);
            mExcelView.setCellValue(mRow, 11, lCommAverage);
            mExcelView.setCellValue(mRow, 12, lBeforeTaxAvarage);
            mExcelView.setCellValue(mRow, 15, lPreTaxCommAverage);
            mExcelView.setCellValue(mRow, 16, lBeforeTaxCommAvarage);
            mRow++;

            mRow++;
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Bed Night Averages");

            #region "Daldelix Suites"

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 7, "DALDELIX SUITES");

            lGrandTotal = 0;

            // For each reservation type the loops walk the product types, their products and every
            // stored row. The work grows as types × product types × products × rows.
            foreach (SdlReservationType lResType in SdlCache.ResTypes)
            {
                lTotal = 0;

                foreach (SdhProductType lProductType in SdlCache.ProductTypes)
                {
                    // Only product type 1011 counts here. The next section takes every other
                    // accommodation type, so the two totals add up to ALL ROOMS.
                    if (lProductType.ProductTypeID == 1011 && lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {

                        foreach (SdhProduct lProduct in SdlCache.Products)
                        {
                            if (lProductType.ProductTypeID == lProduct.ProductTypeID)
                            {
                                for (int j = 0; j < mDataSet.Tables["DataTable"].Rows.Count; j++)
                                {
                                    // A stored row counts only when both its reservation type and
                                    // its product match. The values are strings parsed back with
                                    // Convert.ToInt32.
                                    if (lResType.ReservationTypeID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[0]) && lProduct.ProductID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[2]))
                                    {
                                        lTotal += Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[1]);
                                    }
                                }
                            }
                        }
                    }
                }

                mCol = 7;

                // Reservation types with no bed-nights are omitted from the list.
                if (lTotal > 0)
                {
                    mExcelView.setCellValue(mRow, mCol++, lResType.Code);
                    // mRow++ yields its old value as the argument. The count lands beside the type
                    // code, and the cursor then moves to the next row.
                    mExcelView.setCellValue(mRow++, mCol, lTotal.ToString());

                    lGrandTotal += lTotal;
                }


            }
            // The total row always prints, showing 0 when nothing matched.
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total BedNights");
            mExcelView.setCellValue(mRow++, mCol, lGrandTotal.ToString());

            #endregion

            #region "Twin Suites"

            // One blank row is left before each section.
            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 7, "TWIN SUITES");

            lGrandTotal = 0;

            foreach (SdlReservationType lResType in SdlCache.ResTypes)
            {
                lTotal = 0;

                foreach (SdhProductType lProductType in SdlCache.ProductTypes)
                {
                    // Covers every accommodation type except 1011.
                    if (lProductType.ProductTypeID != 1011 && lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {

                        foreach (SdhProduct lProduct in SdlCache.Products)
                        {
                            if (lProductType.ProductTypeID == lProduct.ProductTypeID)
                            {
                                for (int j = 0; j < mDataSet.Tables["DataTable"].Rows.Count; j++)
                                {
                                    if (lResType.ReservationTypeID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[0]) && lProduct.ProductID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[2]))
                                    {
                                        lTotal += Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[1]);
                                    }
                                }
                            }
                        }
                    }
                }

                mCol = 7;

                if (lTotal > 0)
                {
                    mExcelView.setCellValue(mRow, mCol++, lResType.Code);
                    mExcelView.setCellValue(mRow++, mCol, lTotal.ToString());

                    lGrandTotal += lTotal;
                }


            }
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total BedNights");
            mExcelView.setCellValue(mRow++, mCol, lGrandTotal.ToString());

            #endregion

            #region "All Rooms"
            
            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 7, "ALL ROOMS");

            lGrandTotal = 0;

            // Matches on reservation type alone, so every stored row of a listed reservation type
            // counts, whatever its product.
            foreach (SdlReservationType lResType in SdlCache.ResTypes)
            {
                lTotal = 0;

                for (int j = 0; j < mDataSet.Tables["DataTable"].Rows.Count; j++)
                {
                    if (lResType.ReservationTypeID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[0]))
                    {
                        lTotal += Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[1]);
                    }
                }

                mCol = 7;

                if (lTotal > 0)
                {
                    mExcelView.setCellValue(mRow, mCol++, lResType.Code);
                    mExcelView.setCellValue(mRow++, mCol, lTotal.ToString());

                    lGrandTotal += lTotal;
                }


            }
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total BedNights");
            mExcelView.setCellValue(mRow++, mCol, lGrandTotal.ToString());

            #endregion

            // In this builder, column styles are applied after all rows are written.
            setFormatting();

            
        }

        /// <summary>
        /// Booking status for venue 16633. The column layout has the extra effective-date and
        /// expense columns, and the breakdowns cover product types 1000 to 1003.
        /// </summary>
        private void getBookingStatusReportTorvitor()
        {
            #region "Declaration"

            decimal lNettAverage = 0;
            decimal lCommAverage = 0;
            decimal lBeforeTaxAvarage = 0;
            decimal lPreTaxCommAverage = 0;
            decimal lBeforeTaxCommAvarage = 0;


            int lTotal = 0;
            int lGrandTotal = 0;
            // Column shift for the venue 16633 layout. It is 1 for the effective-date column and
            // becomes 2 once past the expense column.
            int lAddCol = 0;

            mNettTotal = mPreTaxAccTotal = mPreTaxCommTotal = mAccomTotal = mExpense = mCommTotal = 0;

            mDataSet = new DataSet();
            mDataSet.Clear();
            mDataSet.Tables.Add("DataTable");
            mDataRow = new object[3];

            for (int k = 0; k < mDataRow.Length; k++)
            {
                mDataSet.Tables["DataTable"].Columns.Add();
            }

            #endregion

            printBookingStatusHeaders();

            foreach (SdhProductType lProductType in SdlCache.ProductTypes)
            {
                if (lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                {
                    printBookingStatusReport(mStartDate, mEndDate, "AND SdlProducts.ProductTypeID=" + lProductType.ProductTypeID, lProductType.Name);
                }
            }

            #region "Averages"

            // Formatting runs before the totals rows here, unlike in getBookingStatusReport.
            setFormatting(); // to print the values in the correct columns

            // GenerateButton_Click calls this method only when the active venue is 16633, so this
            // test takes its first branch there.
            if (SdlCache.ActiveVenueID == 16633)
                lAddCol = 1;
            else
                lAddCol = 0;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, 1, "Grand Totals");
            mExcelView.setCellValue(mRow, 3 + lAddCol, mTotalNights.ToString("0"));
            mExcelView.setCellValue(mRow, 4 + lAddCol, mTotalPax.ToString("0"));
            mExcelView.setCellValue(mRow, 5 + lAddCol, mTotalBednights.ToString("0"));
            mExcelView.setCellValue(mRow, 9 + lAddCol, mAccomTotal);

            // The expense total takes column 12, so every later total column moves one further
            // right.
            if (SdlCache.ActiveVenueID == 16633)
            {
                // The expense total lands in column 12, the EXPENSE column of this layout.
                mExcelView.setCellValue(mRow, 11 + lAddCol, mExpense);
                lAddCol++;
            }

            mExcelView.setCellValue(mRow, 11 + lAddCol, mCommTotal);
            mExcelView.setCellValue(mRow, 12 + lAddCol, mNettTotal);
            mExcelView.setCellValue(mRow, 15 + lAddCol, mPreTaxAccTotal);
            mExcelView.setCellValue(mRow, 16 + lAddCol, mPreTaxCommTotal);
            mRow++;

            if (mTotalBednights > 0)
            {
                if (mAccomTotal != 0)
                    lNettAverage = mAccomTotal / mTotalBednights;

                if (mCommTotal != 0)
                    lCommAverage = mCommTotal / mTotalBednights;


                if (mNettTotal != 0)
                    lBeforeTaxAvarage = mNettTotal / mTotalBednights;

                if (mPreTaxAccTotal != 0)
                    lPreTaxCommAverage = mPreTaxAccTotal / mTotalBednights;

                if (mPreTaxCommTotal != 0)
                    lBeforeTaxCommAvarage = mPreTaxCommTotal / mTotalBednights;
            }

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, 7, "Average Per Bednight");
            // By this point lAddCol has been raised to 2 at venue 16633. The accommodation average
            // therefore uses a fixed column 10, the TOTAL column, rather than 9 + lAddCol, which
            // would land in 11.
            mExcelView.setCellValue(mRow, SdlCache.ActiveVenueID == 16633 ? 10 : 9, lNettAverage);
            mExcelView.setCellValue(mRow, 11 + lAddCol, lCommAverage);
            mExcelView.setCellValue(mRow, 12 + lAddCol, lBeforeTaxAvarage);
            mExcelView.setCellValue(mRow, 15 + lAddCol, lPreTaxCommAverage);
            mExcelView.setCellValue(mRow, 16 + lAddCol, lBeforeTaxCommAvarage);
            mRow++;

            #endregion
            #region "Bednight Averages"

            // Two blank rows are left before the breakdowns.
            mRow++;
            mRow++;
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Bed Night Averages");

            #region "GFR"

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 7, "GFR");

            lGrandTotal = 0;

            // Same nested matching as in getBookingStatusReport, limited to product type 1000.
            foreach (SdlReservationType lResType in SdlCache.ResTypes)
            {
                lTotal = 0;

                foreach (SdhProductType lProductType in SdlCache.ProductTypes)
                {
                    if (lProductType.ProductTypeID == 1000 && lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {

                        foreach (SdhProduct lProduct in SdlCache.Products)
                        {
                            if (lProductType.ProductTypeID == lProduct.ProductTypeID)
                            {
                                for (int j = 0; j < mDataSet.Tables["DataTable"].Rows.Count; j++)
                                {
                                    if (lResType.ReservationTypeID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[0]) && lProduct.ProductID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[2]))
                                    {
                                        lTotal += Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[1]);
                                    }
                                }
                            }
                        }
                    }
                }
                // This marks the cell as text before writing, so the bed-night counts, which are
                // written as strings, stay text. It is applied at the current row and column
                // before mCol resets.
                mExcelView.setCellFormat(mRow, mCol, "@");
                mCol = 7;
                if (lTotal > 0)
                {
                    mExcelView.setCellValue(mRow, mCol++, lResType.Code);
                    mExcelView.setCellValue(mRow++, mCol, lTotal.ToString());
                    // mRow has already moved, so this pre-formats column 8 of the next row as text
                    // before a count is written there.
                    mExcelView.setCellFormat(mRow, mCol, "@");

                    lGrandTotal += lTotal;
                }


            }
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total BedNights");
            mExcelView.setCellValue(mRow++, mCol, lGrandTotal.ToString());
            // The same pre-format, applied to the row after the section total.
            mExcelView.setCellFormat(mRow, mCol, "@");
            #endregion
            #region "Ecca"

            // One blank row is left before each section.
            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 7, "Ecca");

            lGrandTotal = 0;

            foreach (SdlReservationType lResType in SdlCache.ResTypes)
            {
                lTotal = 0;

                foreach (SdhProductType lProductType in SdlCache.ProductTypes)
                {
                    // Only product type 1001 here. Each section in this method covers a single
                    // type ID, so accommodation types outside 1000 to 1003 appear in no breakdown.
                    if (lProductType.ProductTypeID == 1001 && lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {

                        foreach (SdhProduct lProduct in SdlCache.Products)
                        {
                            if (lProductType.ProductTypeID == lProduct.ProductTypeID)
                            {
                                for (int j = 0; j < mDataSet.Tables["DataTable"].Rows.Count; j++)
                                {
                                    if (lResType.ReservationTypeID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[0]) && lProduct.ProductID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[2]))
                                    {
                                        lTotal += Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[1]);
                                    }
                                }
                            }
                        }
                    }
                }

                mExcelView.setCellFormat(mRow, mCol, "@");
                mCol = 7;

                if (lTotal > 0)
                {
                    mExcelView.setCellValue(mRow, mCol++, lResType.Code);
                    mExcelView.setCellValue(mRow++, mCol, lTotal.ToString());
                    mExcelView.setCellFormat(mRow, mCol, "@");

                    lGrandTotal += lTotal;
                }


            }
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total BedNights");
            mExcelView.setCellValue(mRow++, mCol, lGrandTotal.ToString());
            mExcelView.setCellFormat(mRow, mCol, "@");

            #endregion
            #region "Melt"

            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 7, "Melt");

            lGrandTotal = 0;

            foreach (SdlReservationType lResType in SdlCache.ResTypes)
            {
                lTotal = 0;

                foreach (SdhProductType lProductType in SdlCache.ProductTypes)
                {
                    // Only product type 1002.
                    if (lProductType.ProductTypeID == 1002 && lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {

                        foreach (SdhProduct lProduct in SdlCache.Products)
                        {
                            if (lProductType.ProductTypeID == lProduct.ProductTypeID)
                            {
                                for (int j = 0; j < mDataSet.Tables["DataTable"].Rows.Count; j++)
                                {
                                    if (lResType.ReservationTypeID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[0]) && lProduct.ProductID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[2]))
                                    {
                                        lTotal += Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[1]);
                                    }
                                }
                            }
                        }
                    }
                }
                mExcelView.setCellFormat(mRow, mCol, "@");
                mCol = 7;
                if (lTotal > 0)
                {
                    mExcelView.setCellValue(mRow, mCol++, lResType.Code);
                    mExcelView.setCellValue(mRow++, mCol, lTotal.ToString());
                    mExcelView.setCellFormat(mRow, mCol, "@");

                    lGrandTotal += lTotal;
                }


            }
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total BedNights");
            mExcelView.setCellValue(mRow++, mCol, lGrandTotal.ToString());
            mExcelView.setCellFormat(mRow, mCol, "@");

            #endregion
            #region "Uplands"

            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 7, "Uplands");

            lGrandTotal = 0;

            foreach (SdlReservationType lResType in SdlCache.ResTypes)
            {
                lTotal = 0;

                foreach (SdhProductType lProductType in SdlCache.ProductTypes)
                {
                    // Only product type 1003.
                    if (lProductType.ProductTypeID == 1003 && lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {

                        foreach (SdhProduct lProduct in SdlCache.Products)
                        {
                            if (lProductType.ProductTypeID == lProduct.ProductTypeID)
                            {
                                for (int j = 0; j < mDataSet.Tables["DataTable"].Rows.Count; j++)
                                {
                                    if (lResType.ReservationTypeID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[0]) && lProduct.ProductID == Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[2]))
                                    {
                                        lTotal += Convert.ToInt32(mDataSet.Tables["DataTable"].Rows[j].ItemArray[1]);
                                    }
                                }
                            }
                        }
                    }
                }
                mExcelView.setCellFormat(mRow, mCol, "@");
                mCol = 7;
                if (lTotal > 0)
                {
                    mExcelView.setCellValue(mRow, mCol++, lResType.Code);
                    mExcelView.setCellValue(mRow++, mCol, lTotal.ToString());
                    mExcelView.setCellFormat(mRow, mCol, "@");
                    lGrandTotal += lTotal;
                }


            }
            mCol = 7;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total BedNights");
            mExcelView.setCellValue(mRow++, mCol, lGrandTotal.ToString());
            mExcelView.setCellFormat(mRow, mCol, "@");
            #endregion

            #endregion


        }

        /// <summary>
        /// Prints one accommodation type's reservation rows plus a Totals row, and adds to the
        /// class-level grand totals. mRow is advanced past everything written.
        /// </summary>
        private void printBookingStatusReport(DateTime pStartDate, DateTime pEndDate, string pWhereStr, string pTypeName)
        {
            #region "Declarations"

            // One struct is reused for every accepted row.
            ReservationsStruct lRow = new ReservationsStruct();
            int lRN = 0;
            // Nights and bed-nights for the current reservation. They are recomputed for each
            // accepted row.
            int lBN = 0;

            decimal lAmountPerRoom = 0;
            decimal lPreTax = 0;
            decimal lCommPreTax = 0;
            decimal lTempTotal = 0;
            // The last reservation ID taken, starting at 0. It is used to skip adjacent repeats of
            // the same reservation.
            int lSetStart = 0;
            
            // Controls the one-off type heading written before the first row.
            bool lFirstTime = true;
            // Set on the first returned row even if that row is then skipped. A type whose rows
            // are all filtered out still prints its heading and a Totals row of zeros.
            bool lIsBookingResults = false;

            // Per-type totals. They are printed in this type's Totals row and then folded into the
            // grand totals.
            decimal lTEntNett = 0;
            decimal lTEnttPreTax = 0;
            decimal lTEnttCommPreTax = 0;
            decimal lTEntAcc = 0;
            decimal lTEntComm = 0;
            decimal lTEntExpense = 0;

            int lTEntRN = 0;
            int lTEntBN = 0;
            int lTEntPax = 0;

            
            
            #endregion "Declarations"
            

            string lSql = "";
            // The two SQL branches must keep their column order. Indexes 0 to 13 are read the same
            // way for both, and 14 to 17 are read only for venue 16633.
            if (SdlCache.ActiveVenueID == 16633)
            {
                // At venue 16633 the query starts from transactions effective inside the range and
                // joins their reservation. A reservation appears when it has a live transaction
                // dated in the range, not because of its departure date. The amount sub-queries
                // are limited to the same effective-date range.
                lSql = "SELECT " +
                        "SdReservations.ReservationID," +
                        "SdReservations.DateArrival," +
                        "SdReservations.DateDepart," +
                        "SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3," +
                        "(SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID) AS ProductName," +
                        "(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID= SdReservations.ContactID) AS Guest," +
                        "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS BookedBy," +
                        "(SELECT Top 1(Commission) FROM SdlAgentRates (NOLOCK) WHERE SdlAgentRates.AccountID = SdReservations.Other_AccountID AND SdlAgentRates.RateNameID = SdReservations.RateNameID) AS Comm," +
                        "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) " +
                            "INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID " +
                            "INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND SdlProductTypes.ProductTypeType = " +
                            0 + //ProductTypeType.Accommodation
                            " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID>1 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" +
                            SdlCache.ActiveVenueID.ToString() +
                            " AND SdTransactions.DateEffective>=@DateDepartStart AND SdTransactions.DateEffective<=@DateDepartEnd AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS AccAmount," +

                        "(SELECT SUM((SdTransactions.Tax1)) FROM SdTransactions (NOLOCK) " +
                            "INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID " +
                            "INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND SdlProductTypes.ProductTypeType = " +
                            0 + //ProductTypeType.Accommodation
                            " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID>1 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" +
                            SdlCache.ActiveVenueID.ToString() +
                            " AND SdTransactions.DateEffective>=@DateDepartStart AND SdTransactions.DateEffective<=@DateDepartEnd AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS AccAmount," +

                        "(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) " +
                            "WHERE SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ExpenseTypeID = " +
                            2 +
                            " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" +
                            SdlCache.ActiveVenueID.ToString() +
                            " AND SdTransactions.DateEffective>=@DateDepartStart AND SdTransactions.DateEffective<=@DateDepartEnd AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS CommAmount," +

                        "(SELECT SUM((SdTransactions.Tax1)) FROM SdTransactions (NOLOCK) " +
                            "WHERE SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ExpenseTypeID = " +
                            2 +
                            " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" +
                            SdlCache.ActiveVenueID.ToString() +
                            " AND SdTransactions.DateEffective>=@DateDepartStart AND SdTransactions.DateEffective<=@DateDepartEnd AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS CommTaxAmount," +
                        "SdReservations.ReservationTypeID," +
                        "SdReservations.ProductID," +
                        //new expenses
                        "(SELECT SUM(SdTransactions.Amount) " +
                        " FROM SdTransactions AS SdTransactions (NOLOCK) " +
                        "WHERE SdTransactions.VenueID = ";
                // The expense sub-query sums live transactions for the active venue that carry an
                // expense type other than 2.
                lSql += SdlCache.ActiveVenueID.ToString();
                    lSql += " AND SdTransactions.Cancel_TransactionID IS NULL" +
                    " AND SdTransactions.ExpenseTypeID IS NOT NULL" +
                    " AND SdTransactions.ExpenseTypeID <> ";
                    	lSql += "2";
                        // A transaction with a Conf_ReservationID belongs to that reservation;
                        // otherwise it belongs to its own ReservationID. The main join below uses
                        // the same rule.
                        lSql += " AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID))" +
                    " AND SdTransactions.VenueID = "; 
                lSql += SdlCache.ActiveVenueID.ToString();
                
                
                // singleRN clips nights to the range, and singleBN multiplies them by pax. With a
                // range of days 1 to 3: a stay from day 2 to day 5 gives DATEDIFF(day 2, day 3) +
                // 1 = 2; a stay from day 0 to day 2 gives DATEDIFF(day 1, day 2) = 1; a stay from
                // day 0 to day 5 gives DATEDIFF(day 1, day 3) + 1 = 3. A stay wholly inside the
                // range counts arrival to departure.
                lSql += " AND SdTransactions.DateEffective>=@DateDepartStart AND SdTransactions.DateEffective<=@DateDepartEnd AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS expense," +

                        "SdTransactions.DateEffective ," +
                        "CASE WHEN ((@DateDepartStart <= SdReservations.DateArrival) AND (@DateDepartEnd >= SdReservations.DateDepart)) THEN (DATEDIFF(DAY, SdReservations.DateArrival, SdReservations.DateDepart)) ELSE" +
                    " CASE WHEN ((@DateDepartStart > SdReservations.DateArrival) AND (@DateDepartEnd < SdReservations.DateDepart)) THEN (DATEDIFF(DAY, @DateDepartStart, @DateDepartEnd) + 1) ELSE" +
                        " CASE WHEN (@DateDepartStart <= SdReservations.DateArrival) THEN (DATEDIFF(DAY, SdReservations.DateArrival, @DateDepartEnd) + 1) ELSE" +
                            " CASE WHEN (@DateDepartEnd >= SdReservations.DateArrival) THEN (DATEDIFF(DAY, @DateDepartStart, SdReservations.DateDepart)) ELSE" +
                                " (DATEDIFF(DAY, SdReservations.DateArrival, SdReservations.DateDepart)) end end end end AS singleRN," +
                        "CASE WHEN ((@DateDepartStart <= SdReservations.DateArrival) AND (@DateDepartEnd >= SdReservations.DateDepart)) THEN ((SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) * DATEDIFF(DAY, SdReservations.DateArrival, SdReservations.DateDepart)) ELSE" +
                    " CASE WHEN ((@DateDepartStart > SdReservations.DateArrival) AND (@DateDepartEnd < SdReservations.DateDepart)) THEN ((SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) * (DATEDIFF(DAY, @DateDepartStart, @DateDepartEnd) + 1)) ELSE" +
                        " CASE WHEN (@DateDepartStart <= SdReservations.DateArrival) THEN ((SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) * (DATEDIFF(DAY, SdReservations.DateArrival, @DateDepartEnd) + 1)) ELSE" +
                            " CASE WHEN (@DateDepartEnd >= SdReservations.DateArrival) THEN ((SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) * DATEDIFF(DAY, @DateDepartStart, SdReservations.DateDepart)) ELSE" +
                                " ((SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) * DATEDIFF(DAY, SdReservations.DateArrival, SdReservations.DateDepart)) end end end end AS singleBN " +

                        "FROM SdTransactions (NOLOCK) " +
                        "INNER JOIN SdReservations (NOLOCK) ON ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) " +
                        "INNER JOIN SdlProducts (NOLOCK) ON SdlProducts.ProductID = SdReservations.ProductID " +
                        " WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.DateEffective>=@DateDepartStart AND SdTransactions.DateEffective<=@DateDepartEnd" +
                        " AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) +
                        " AND SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString() + " " +
                        pWhereStr +
                        " ORDER BY SdReservations.DateDepart,SdReservations.ReservationID";

            }
            else
            {
                // Other venues select reservations departing inside the range and sum all their
                // transactions, with no date limit on the amounts.
                lSql = "SELECT SdReservations.ReservationID, SdReservations.DateArrival, SdReservations.DateDepart, SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3, " +
                        "(SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID) AS ProductName, " +
                        "(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID= SdReservations.ContactID) AS Guest, " +
                        "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS BookedBy, " +
                        "(SELECT Top 1(Commission) FROM SdlAgentRates (NOLOCK) WHERE SdlAgentRates.AccountID = SdReservations.Other_AccountID AND SdlAgentRates.RateNameID = SdReservations.RateNameID) AS Comm, " +
                        "(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) " +
                            "INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID " +
                            "INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND SdlProductTypes.ProductTypeType = " +
                            0 + //ProductTypeType.Accommodation
                            " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID>1 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" +
                            SdlCache.ActiveVenueID.ToString() +
                            " AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS AccAmount," +

                        "(SELECT SUM((SdTransactions.Tax1)) FROM SdTransactions (NOLOCK) " +
                            "INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID " +
                            "INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND SdlProductTypes.ProductTypeType = " +
                            0 + //ProductTypeType.Accommodation
                            " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID>1 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" +
                            SdlCache.ActiveVenueID.ToString() +
                            " AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS AccAmount," +

                        "(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) " +
                            "WHERE SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ExpenseTypeID = " +
                            2 +
                            " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" +
                            SdlCache.ActiveVenueID.ToString() +
                            " AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS CommAmount," +

                        "(SELECT SUM((SdTransactions.Tax1)) FROM SdTransactions (NOLOCK) " +
                            "WHERE SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ExpenseTypeID = " +
                            2 +
                            " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" +
                            SdlCache.ActiveVenueID.ToString() +
                            " AND SdReservations.ReservationID = SdTransactions.ReservationID)" +
                        "AS CommTaxAmount, SdReservations.ReservationTypeID, SdReservations.ProductID " +


                        "FROM SdReservations (NOLOCK) " +
                        "LEFT OUTER JOIN SdlProducts (NOLOCK) " +
                        "ON SdlProducts.ProductID = SdReservations.ProductID " +
                        " WHERE (SdReservations.DateDepart >= @DateDepartStart AND SdReservations.DateDepart <= @DateDepartEnd )" +
                        " AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) +
                        " AND SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString() + " " +
                        pWhereStr +
                        " ORDER BY SdReservations.DateDepart,SdReservations.ReservationID";
            }
            
            try
            {
            // Both query texts use these two parameter names.
            List<DBParam> prms = new List<DBParam>();
                DBParam prm;
                prm = new DBParam();
                prm.Name = "@DateDepartStart";
                prm.DBType = DbType.DateTime;
                // pEndDate is expected to already sit at 23:59:59 of the last day, which
                // GenerateButton_Click arranges.
                prm.Value = pStartDate;
                prms.Add(prm);
                prm = new DBParam();
                prm.Name = "@DateDepartEnd";
                prm.DBType = DbType.DateTime;
                prm.Value = pEndDate;
                prms.Add(prm);
            DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSql, prms));

            foreach (DataRow lReationReader in lTable.Rows)
                    {
                        // The accommodation type name is written once, bold, above the type's
                        // first row.
                        if (lFirstTime)
                        {
                            mCol = 1;

                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow++, mCol, pTypeName);
                            lFirstTime = false;
                            lIsBookingResults = true;
                        }

                        // Each reservation row starts at column 1.
                        mCol = 1;

                        // This call's result is discarded.
                        SdlDB.SQLGetId(lReationReader[0]);
                        
                        // Rows come back ordered by departure and then reservation, so repeats of
                        // one reservation are adjacent. Comparing against the last ID seen keeps
                        // only the first row per reservation. At venue 16633 the query joins
                        // transactions, which produces one row per transaction, and guests whose
                        // last name is "Out of Service" are also skipped.
                        if (lSetStart != SdlDB.SQLGetId(lReationReader[0]) //to elimate duplication
                            && (SdlCache.ActiveVenueID != 16633 || !(SdlDB.SQLGetString(lReationReader[5]).Trim() == "Out of Service")))
                        {

                            // Remembers this ID so the following rows for the same reservation are
                            // skipped.
                            lSetStart = SdlDB.SQLGetId(lReationReader[0]);

                            lRow.ReservationID = SdlDB.SQLGetId(lReationReader[0]);
                            lRow.DateArrival = SdlDB.SQLGetDateTime(lReationReader[1]);
                            lRow.DateDeparture = SdlDB.SQLGetDateTime(lReationReader[2]);
                            // Convert.ToInt16 throws if the pax sum is DBNull, which happens when
                            // any of the four pax columns is null in SQL.
                            lRow.Pax = Convert.ToInt16(lReationReader[3]);
                            // Product and guest names are trimmed before printing.
                            lRow.ProductName = SdlDB.SQLGetString(lReationReader[4]).Trim();
                            lRow.GuestName = SdlDB.SQLGetString(lReationReader[5]).Trim();
                            // An empty booked-by account name is shown as "Direct".
                            lRow.BookedBy = (SdlDB.SQLGetString(lReationReader[6]) == "") ? "Direct" : SdlDB.SQLGetString(lReationReader[6]).Trim();
                            // The commission is stored as a percentage; the column has a percent
                            // format, so it is kept with its fractional part and divided by 100.
                            lRow.Commission = Convert.ToDecimal(SdlDB.SQLGetDouble(lReationReader[7])) / 100; //check for values 0 > x <1
                            lRow.AccAmount = SdlDB.SQLGetDecimal(lReationReader[8]);
                            lRow.AccTaxAmount = SdlDB.SQLGetDecimal(lReationReader[9]);
                            lRow.CommAmount = SdlDB.SQLGetDecimal(lReationReader[10]);
                            lRow.CommTaxAmount = SdlDB.SQLGetDecimal(lReationReader[11]);
                            // Index 13 is the product ID. Index 12, the reservation type, is read
                            // later for the breakdown table.
                            lRow.ProductID=SdlDB.SQLGetId(lReationReader[13]);

                            if (SdlCache.ActiveVenueID == 16633)
                            {
                                lRow.Expenses = SdlDB.SQLGetDecimal(lReationReader[14]);
                                // The effective date of the transaction row that was kept, which
                                // is the first row for this reservation in the result order.
                                lRow.DateEffective = SdlDB.SQLGetDateTime(lReationReader[15]);
                                // At venue 16633 the nights and bed-nights come from the SQL CASE
                                // clipped to the report range. Negative values are floored to
                                // zero.
                                lRN = SdlDB.SQLGetId(lReationReader[16]) <= 0 ? 0 : SdlDB.SQLGetId(lReationReader[16]);
                                lBN = SdlDB.SQLGetId(lReationReader[17]) <= 0 ? 0 : SdlDB.SQLGetId(lReationReader[17]);
                            }
                            else
                            {
                                lRow.Expenses = 0;
                                // Outside venue 16633, DateEffective is set to today and is not
                                // printed, because the effective-date column exists only in that
                                // layout.
                                lRow.DateEffective = DateTime.Today;
                                // Other venues count the full stay regardless of range. Arrival
                                // 10th to departure 13th gives 3 nights, a same-day visit gives 0,
                                // and bed-nights = nights * pax, e.g. 3 * 2 = 6.
                                lRN = (lRow.DateDeparture.Date - lRow.DateArrival.Date).Days;// includes dayvisits
                                lBN = lRN * lRow.Pax;
                            }

                            // This guards the division. With no accommodation charge or zero
                            // nights the per-room rate shows as 0 instead of throwing
                            // DivideByZeroException.
                            if (lRow.AccAmount > 0 && lRN > 0)
                            {

                                // The rate per night is total accommodation divided by nights,
                                // e.g. 1500 / 3 = 500.
                                lAmountPerRoom = lRow.AccAmount / lRN;
                            }
                            else
                            {
                                lAmountPerRoom = 0;
                            }




                            // Row nett = accommodation + commission amount + expenses. Expenses
                            // are always 0 outside venue 16633.
                            lTempTotal = lRow.AccAmount + lRow.CommAmount + lRow.Expenses;
                            // The pre-tax value subtracts the summed Tax1 column, e.g. 1150 - 150
                            // = 1000.
                            lPreTax = lRow.AccAmount - lRow.AccTaxAmount;
                            // Commission pre-tax, for example 150 - 20 = 130. With accommodation
                            // of 1500, commission 150 and no expenses, the row nett is 1650.
                            lCommPreTax = lRow.CommAmount - lRow.CommTaxAmount;
                            
                            // Only rows that pass the duplicate and name filter reach these sums.
                            lTEntNett += lTempTotal;
                            lTEnttPreTax += lPreTax;
                            
                            lTEnttCommPreTax += lCommPreTax;
                            lTEntAcc += lRow.AccAmount;
                            lTEntComm += lRow.CommAmount;
                            lTEntRN += lRN;
                            lTEntPax += lRow.Pax;


                            lTEntBN += lBN;

                            lTEntExpense += lRow.Expenses;

                            #region "Print Reservations"

                            // The column order must match printBookingStatusHeaders and
                            // setFormatting: dates, counts, product, guest, rate, amounts, agent,
                            // folio and the pre-tax values.
                            mExcelView.setCellValue(mRow, mCol++, lRow.DateArrival.ToString("dd/MM/yyyy"));
                            mExcelView.setCellValue(mRow, mCol++, lRow.DateDeparture.ToString("dd/MM/yyyy"));
                            // Venue 16633 has an extra effective-date column, and a further
                            // expense column after COMM. The header, formatting and totals code
                            // all shift by the same offsets and must stay in step with this.
                            if (SdlCache.ActiveVenueID == 16633)
                            {
                                mExcelView.setCellValue(mRow, mCol++, lRow.DateEffective.ToString("dd/MM/yyyy"));
                            }

                            // Counts are written as strings, into columns that setFormatting marks
                            // as text.
                            mExcelView.setCellValue(mRow, mCol++, lRN.ToString());
                            mExcelView.setCellValue(mRow, mCol++, lRow.Pax.ToString());
                            mExcelView.setCellValue(mRow, mCol++, lBN.ToString());
                            mExcelView.setCellValue(mRow, mCol++, lRow.ProductName);
                            mExcelView.setCellValue(mRow, mCol++, lRow.GuestName);
                            // The per-night rate goes under the RATE heading.
                            mExcelView.setCellValue(mRow, mCol++, lAmountPerRoom);
                            mExcelView.setCellValue(mRow, mCol++, lRow.AccAmount);
                            mExcelView.setCellValue(mRow, mCol++, lRow.Commission);
                            if (SdlCache.ActiveVenueID == 16633)
                            {
                                mExcelView.setCellValue(mRow, mCol++, lRow.Expenses);
                            }
                            mExcelView.setCellValue(mRow, mCol++, lRow.CommAmount);  //comm amount 
                            mExcelView.setCellValue(mRow, mCol++, lTempTotal);

                            mExcelView.setCellValue(mRow, mCol++, lRow.BookedBy);
                            // The folio is written as a whole-number string.
                            mExcelView.setCellValue(mRow, mCol++, lRow.ReservationID.ToString("0"));
                            mExcelView.setCellValue(mRow, mCol++, lPreTax);
                            mExcelView.setCellValue(mRow, mCol++, lCommPreTax);

                            mRow++;

                            // Each printed reservation also goes into the three-column DataTable
                            // as (reservation type ID, bed-nights, product ID). The bed-night
                            // breakdowns read it back by index 0, 1 and 2.
                            mDataRow[0] = SdlDB.SQLGetId(lReationReader[12]);
                            mDataRow[1] = lBN;
                            mDataRow[2] = lRow.ProductID;

                            // NewRow's result is unused. Rows.Add(object[]) copies the array
                            // values, which is why mDataRow can be reused for every row.
                            mDataSet.Tables["DataTable"].NewRow();
                            mDataSet.Tables["DataTable"].Rows.Add(mDataRow);

                            #endregion "Reservations Print"
                        }
                    }
            // Type totals are folded into the grand totals, and a Totals row is printed, only when
            // the type returned at least one row. Empty types leave no header and no totals.
            if (lIsBookingResults)
            {
                // Folds this type's figures into the class-level grand totals that the builder
                // prints after the last type.
                mNettTotal += lTEntNett;
                mPreTaxAccTotal += lTEnttPreTax;
                mPreTaxCommTotal += lTEnttCommPreTax;
                mAccomTotal += lTEntAcc;
                mCommTotal += lTEntComm;
                mTotalNights += lTEntRN;
                mTotalBednights += lTEntBN;
                mTotalPax += lTEntPax;
                mExpense += lTEntExpense;

                // The totals column positions assume the layout without the effective-date column.
                // Venue 16633 shifts them by 1, and by 2 after the extra expense column.
                int lAddCol = 0;

                if (SdlCache.ActiveVenueID == 16633)
                {
                    lAddCol = 1;
                }
                else
                {
                    lAddCol = 0;
                }

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Totals");
                // Without the venue shift the totals go to columns 3 nights, 4 pax, 5 bed-nights,
                // 9 accommodation, 11 commission amount, 12 nett, and 15 and 16 pre-tax. At venue
                // 16633 these become 4, 5, 6 and 10, expense in 12, then 13, 14, 17 and 18.
                mExcelView.setCellValue(mRow, 3 + lAddCol, lTEntRN.ToString("0"));
                mExcelView.setCellValue(mRow, 4 + lAddCol, lTEntPax.ToString("0"));
                mExcelView.setCellValue(mRow, 5 + lAddCol, lTEntBN.ToString("0"));
                mExcelView.setCellValue(mRow, 9 + lAddCol, lTEntAcc);
                if (SdlCache.ActiveVenueID == 16633)
                {
                    mExcelView.setCellValue(mRow, 11 + lAddCol, lTEntExpense);
                    lAddCol++;
                }
                mExcelView.setCellValue(mRow, 11 + lAddCol, lTEntComm);
                mExcelView.setCellValue(mRow, 12 + lAddCol, lTEntNett);
                mExcelView.setCellValue(mRow, 15 + lAddCol, lTEnttPreTax);
                mExcelView.setCellValue(mRow, 16 + lAddCol, lTEnttCommPreTax);

                // Two blank rows separate one accommodation type's block from the next.
                mRow++; //skip row
                mRow++; //skip row
            }
        }
           catch(Exception ex)
        {
            // The exception is rethrown with the original one as InnerException, so the caller
            // still sees the root cause.
            throw new Exception (ex.Message, ex);
        }
    }

        /// <summary>
        /// Called at the start of every Generate click. It also zeroes the product count used by
        /// the sales report.
        /// </summary>
        private void clearGlobalVariables()
        {
            // mExpense is not reset here. The booking status methods zero it themselves.
            mTotalNights = mTotalBednights = mTotalPax = mNonAccomProductArraySize = 0;
            mNettTotal = mPreTaxAccTotal = mPreTaxCommTotal = mAccomTotal = mCommTotal = 0;
        }

        /// <summary>
        /// Writes the booking status header row. It continues from the current mCol, so callers
        /// must leave mCol at 1. The extra columns for venue 16633 keep in line with
        /// printBookingStatusReport.
        /// </summary>
        private void printBookingStatusHeaders()
        {
            
            // Leaves one blank row above the header.
            mRow++;
            mExcelView.setRowFontBold((mRow));
            mExcelView.setCellValue(mRow, mCol++, "ARRIVE");
            mExcelView.setCellValue(mRow, mCol++, "DEPART");
            if (SdlCache.ActiveVenueID == 16633)
            {
                mExcelView.setCellValue(mRow, mCol++, "EFFECTDATE");
            }

            mExcelView.setCellValue(mRow, mCol++, "NGT");
            mExcelView.setCellValue(mRow, mCol++, "PAX");
            mExcelView.setCellValue(mRow, mCol++, "BED");
            mExcelView.setCellValue(mRow, mCol++, "RM");
            mExcelView.setCellValue(mRow, mCol++, "NAME");
            mExcelView.setCellValue(mRow, mCol++, "RATE");
            mExcelView.setCellValue(mRow, mCol++, "TOTAL");
            mExcelView.setCellValue(mRow, mCol++, "COMM");
            if (SdlCache.ActiveVenueID == 16633)
            {
                mExcelView.setCellValue(mRow, mCol++, "EXPENSE");
            }

            mExcelView.setCellValue(mRow, mCol++, "COMM AMOUNT");
            mExcelView.setCellValue(mRow, mCol++, "TOTAL");
            mExcelView.setCellValue(mRow, mCol++, "AGENT");
            mExcelView.setCellValue(mRow, mCol++, "FOLIO");
            mExcelView.setCellValue(mRow, mCol++, "ACC PREVAT");
            mExcelView.setCellValue(mRow, mCol++, "COMM PREVAT");

            // mCol is left past the last header. printBookingStatusReport resets it to 1 before
            // writing rows.
            mRow++;
        }

        #endregion

        #region "Formatting"

        /// <summary>
        /// Column styles are applied from column 1 in the same order the report writes its columns,
        /// so the two must change together.
        /// </summary>
        private void setFormatting()
        {
            // Always restarts at column 1, so callers need not reset the cursor first.
            mCol = 1;

            switch (mReportName)
            {
                case ReportName.SalesRevenue24H:

                    // Sales layout: two date columns, twelve text columns, three whole-number
                    // columns for pax, nights and rooms, then five currency columns. Styling ends
                    // at column 22, so dynamic columns past it keep the sheet default.
                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 9);

                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 9);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 5);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 9);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 20);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    // Pax, nights and rooms.
                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 6);

                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 6);

                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 6);

                    // Acc, Levy and the first three dynamic columns.
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 12);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 12);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 12);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 12);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 12);

                    break;

                case ReportName.BrareZa_Reservations:

                    // Booking layout, matching printBookingStatusHeaders column for column,
                    // including the two extra venue 16633 columns.
                    mExcelView.setColFormat(mCol, "dd/MM/yyy");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 10);

                    mExcelView.setColFormat(mCol, "dd/MM/yyy");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 10);

                    if (SdlCache.ActiveVenueID == 16633)
                    {
                        mExcelView.setColFormat(mCol, "dd/MM/yyy");
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setColWidth(mCol++, 10);
                    }

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 4);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 4);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 4);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 4);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 15);

                    // COMM holds fractions such as 0.1, which this format shows as 10%.
                    mExcelView.setColFormat(mCol, "0%");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 15);

                    if (SdlCache.ActiveVenueID == 16633)
                    {
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        mExcelView.setColWidth(mCol++, 15);
                    }

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 15);

                    // AGENT, then FOLIO, then the two pre-tax currency columns.
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 20);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 6);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 15);
                    
                    break;

                default: //no report type
                    break;
            }
        }

        #endregion
        
        /// <summary>
        /// Builds the chosen report from scratch on each click.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // Returns silently, with no message and no cursor change, when the database is not
            // active.
            if (!SdlDB.Active)
                return;

            Cursor lOrgCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            // Venue 16633 names the workbook after the on-screen label; every other venue uses the
            // enum name, e.g. "SalesRevenue24H".
            mExcelView = new ClosedXML(SdlCache.ActiveVenueID == 16633 ? ReportNameLabl.Text : mReportName.ToString());
            // The cursor goes back to row 1, column 1 for the new sheet.
            mRow = mCol = 1;

            // Only the date part of the start picker is kept, so the range always begins at
            // midnight.
            mStartDate = StartDateTimePicker.Value.Date;
            // The end date is stretched to the last second of the chosen day, so a range of 1 to 3
            // March becomes 01/03 00:00:00 through 03/03 23:59:59 and the SQL "<=" comparisons
            // include the whole final day.
            mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

            // The running grand totals live in fields, so they must be zeroed before each Generate
            // click or a second run would add onto the first.
            clearGlobalVariables();

            // Trace: venue name on row 1, title on row 2, timestamp on row 3, description on row
            // 4. After the blank rows, each builder's header lands on row 7.
            printEstHeaderInfo();
            // The end date shows as the chosen day, because 23:59:59 stays on that day.
            printReportName(ReportNameLabl.Text + " " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));

            // The same description line is written for both reports.
            mExcelView.setCellValue(mRow++, mCol, "This report generates a list of the sales revenue generated for a user defined period.");
            mRow++;
            
            switch (mReportName)
            {
                case ReportName.SalesRevenue24H:

                    SalesRevenue24H();
                    mExcelView.setCellValue(mRow, mCol, "");
                    break;
                case ReportName.BrareZa_Reservations:

                    // Venue 16633 gets its own builder and layout. Every other venue gets the
                    // generic one.
                    if (SdlCache.ActiveVenueID == 16633)
                        getBookingStatusReportTorvitor();
                    else
                        getBookingStatusReport();

                    break;

                
                default:
                    break;
            }

            // A ticked portrait button maps to false and anything else to landscape, so the page
            // orientation flag means "landscape".
            if (fennolioPageOrientation1.radioButtonPortriat.Checked == true)
            {
                mExcelView.setPageOrientation(false);
            }
            else
            {
                mExcelView.setPageOrientation(true);
            }
            

            // The workbook is shown only after all rows and the orientation are set.
            this.mExcelView.showExcel();

            // Restores the cursor saved on entry.
            this.Cursor = lOrgCursor;
        }
    }
}
