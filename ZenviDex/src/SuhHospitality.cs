/*
 * Turns two picked dates into a spreadsheet of bookings. The Generate click fixes the period in
 * mStartDate and mEndDate and opens a wait screen and a new ClosedXML view. It then calls
 * runReport, which writes the title, headings and column formats, runs one parameterised query for
 * reservations overlapping the period, and lists them under each day. mRow and mCol are a shared
 * write cursor that every cell write moves, so the dates must be set and the cursor reset before
 * runReport runs. The two picker handlers keep the end date after the start date.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Dialog that builds a day-by-day spreadsheet of active, non-no-show reservations overlapping
    /// the chosen period, with one block of rows per calendar day.
    /// </summary>
    public class SuhHospitality : JalvaVel.FormTemplate
    {
        private System.ComponentModel.Container components;
        /// <summary>
        /// Column half of the write cursor, 1-based; runReport sets it back to 1 or 3 before each
        /// block, so its value between blocks carries no meaning.
        /// </summary>
        private int mCol = 1;
        /// <summary>
        /// Row half of the write cursor, 1-based; every block in runReport advances it, so rows
        /// follow one another in write order and none is written twice.
        /// </summary>
        private int mRow = 1;
        /// <summary>
        /// Built anew on each Generate click before runReport, which assumes it is already set.
        /// </summary>
        private ClosedXML mExcelView;
        /// <summary>
        /// Shown for the length of runReport and closed with kill once it returns.
        /// </summary>
        private FennolioWaitDiag mWaitScreen;
        /// <summary>
        /// Midnight of the first day; set in GenerateButton_Click and read by runReport for the
        /// query parameter and the day loop.
        /// </summary>
        private DateTime mStartDate;
        /// <summary>
        /// Last second of the final day, so mEndDate minus mStartDate spans whole days less one
        /// second.
        /// </summary>
        private DateTime mEndDate;
        private DateTimePicker startDateTimePicker;
        private Label ReportNameLabl;
        private Label StartDateLabel;
        private Label EndDateLabel;
        private DateTimePicker endDateTimePicker;
        private Button GenerateButton;
        private Button CloseButton;
        private GroupBox groupBox1;

        public SuhHospitality()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
                components.Dispose();
            base.Dispose( disposing );
        }

        /// <summary>
        /// Steps run in a fixed order: dates, wait screen and view, cursor reset, report, then
        /// display; runReport depends on every step before it.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // Without an active database connection the click does nothing.
            if( !SdlDB.Active ) return;

            // The time of day held by the picker is dropped, so the period starts at midnight.
            mStartDate = startDateTimePicker.Value.Date;
            // The end is pushed to the last second of the chosen day, so bookings on that day
            // still match; an end of 05/03 becomes 05/03 23:59:59.
            mEndDate = endDateTimePicker.Value.Date.AddDays( 1 ).AddSeconds( -1 );
            
            Cursor = Cursors.WaitCursor;
            mWaitScreen = new FennolioWaitDiag( "Generating Hospitality Report...", "" );
            mExcelView = new ClosedXML( "Hospitality Report" );

            // The fields live on between clicks, so the sheet position is reset for each new
            // report.
            mCol = mRow = 1;

            // Called directly on the click, so the wait cursor and wait screen stay up until every
            // row has been written.
            runReport();

            // The wait screen is closed before the spreadsheet is shown.
            mWaitScreen.kill();
            mExcelView.showExcel();
            
            Cursor = Cursors.Default;
        }

        private void StartDateTimePicker_ValueChanged( object sender, EventArgs e )
        {
            // Keeps the end at least a day after the start. Setting the end fires its own handler,
            // but its condition is then false, so the two handlers do not loop.
            if( endDateTimePicker.Value <= startDateTimePicker.Value ) endDateTimePicker.Value = startDateTimePicker.Value.AddDays( 1 );
        }

        private void EndDateTimePicker_ValueChanged( object sender, EventArgs e )
        {
            // Mirrors the start handler: moving the end onto or before the start pulls the start
            // back one day.
            if( endDateTimePicker.Value <= startDateTimePicker.Value ) startDateTimePicker.Value = endDateTimePicker.Value.AddDays( -1 );
        }

        /// <summary>
        /// Writes the whole sheet top to bottom from the current mRow. Starting from row 1, the
        /// venue name lands in row 1, the title in 2 and the generated time in 3. The three notes
        /// go in rows 5 to 7, the headings in 9, and the first day row in 11, since rows 4, 8 and
        /// 10 are skipped.
        /// </summary>
        void runReport()
        {
            // Setup Title
            mCol = 1;
            // Row styles are set before the value is written; the cell write does not move mRow,
            // so both target the same row.
            mExcelView.setRowFontBold( mRow );
            mExcelView.setRowFontSize( mRow, 10 );

            mExcelView.setCellValue( mRow, mCol, SdlCache.ActiveVenueName );
            mRow++;

            mCol = 1;
            mExcelView.setRowFontBold( mRow );
            // The title uses the pickers' dates rather than the extended end, so it shows the
            // dates as the user picked them.
            mExcelView.setCellValue( mRow, mCol, "Hospitality Report Details For Period " + startDateTimePicker.Value.Date.ToString( "dd/MM/yyyy" ) + " to " + endDateTimePicker.Value.Date.ToString( "dd/MM/yyyy" ) );
            mRow++;
            mExcelView.setRowFontBold( mRow );
            // Uses the local clock at run time, so two runs of the same period differ in this row.
            mExcelView.setCellValue( mRow, mCol, "Generated on " + DateTime.Now.ToString( "dd/MM/yyyy  HH:mm:ss" ) );
            mRow++;
            mRow++;

            mCol = 1;
            mExcelView.setRowFontBold( mRow );
            mExcelView.setRowFontSize( mRow, 10 );

            mExcelView.setCellValue( mRow, mCol, "This report selects all conference venue and room reservations where the arrival or departure date falls between the user selected period." );
            mRow++;

            mExcelView.setRowFontSize( mRow, 10 );
            mExcelView.setCellValue( mRow, mCol, "Both dates are inclusive" );
            mRow++;

            mExcelView.setRowFontSize( mRow, 10 );
            mExcelView.setCellValue( mRow, mCol, "This report gives you an overview of all your incoming guests as well as the details of the bookings." );
            mRow++;
            mRow++;

            // Headings
            mCol = 1;
            mExcelView.setRowFontBold( mRow );
            // Post-increment puts the ten headings in columns 1 to 10, the same columns the format
            // block and the data rows use.
            mExcelView.setCellValue( mRow, mCol++, "Day" );
            mExcelView.setCellValue( mRow, mCol++, "Date" );
            mExcelView.setCellValue( mRow, mCol++, "Conference Venue | Room Number" );
            mExcelView.setCellValue( mRow, mCol++, "CMS = Conference Type | RES = Room Name" );
            mExcelView.setCellValue( mRow, mCol++, "Booking Name " );
            mExcelView.setCellValue( mRow, mCol++, "PAX" );
            mExcelView.setCellValue( mRow, mCol++, "ETA" );
            mExcelView.setCellValue( mRow, mCol++, "Employee" );
            mExcelView.setCellValue( mRow, mCol++, "Remarks" );
            mExcelView.setCellValue( mRow, mCol++, "Booked By  / Guest Name & Telephone Number" );

            // A blank row is left between the headings and the first day.
            mRow++;
            mRow++;
            // Reset so the format pass below walks columns 1 to 10 again.
            mCol = 1;

            // Column Widths
            mExcelView.setPageOrientation( true );

            // These settings go column by column in the same order as the headings, so adding or
            // moving a heading means moving its format block too.
            mExcelView.setColFormat( mCol, "dddd" );
            // Columns 1 and 2 are the only bold columns, so the day rows stand out from the
            // booking rows beneath them.
            mExcelView.setColFontBold( mCol ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 15 );

            mExcelView.setColFormat( mCol, "dd/MM/yyyy" );
            mExcelView.setColFontBold( mCol ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 15 );

            // Columns 3, 4 and 5 get the "@" text format, so product and booking names are kept as
            // text.
            mExcelView.setColFormat( mCol, "@" ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 33 );

            mExcelView.setColFormat( mCol, "@" ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 40 );

            mExcelView.setColFormat( mCol, "@" ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 20 );

            // Column 6, PAX, takes the "0" whole-number format for the Int16 written in the day
            // loop.
            mExcelView.setColFormat( mCol, "0" ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 5 );

            // Column 7, ETA, is shown as hours and minutes.
            mExcelView.setColFormat( mCol, "H:mm" ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 10 );
            
            mExcelView.setColFormat( mCol, "@" ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 10 );

            mExcelView.setColFormat( mCol, "@" ); mExcelView.setColFontSize( mCol, 10 );
            // Remarks get the widest column, 60.
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 60 );

            mExcelView.setColFormat( mCol, "@" ); mExcelView.setColFontSize( mCol, 10 );
            mExcelView.setColAlignment( mCol, HorizontalAlignment.Left ); mExcelView.setColWidth( mCol++, 50 );

            // Get Data
            string sql = @"Select DateArrival " +
                ", DateDepart " +
                ", (select Name from SdlProducts (NOLOCK) where ProductID = SdReservations.ProductID) " +
                ", case when IsConfRoom = " + SdlDB.SQLBoolean( true ) +
                    " then " +
                        "(select C1.Name from SdlConferenceTypes C1 (NOLOCK) where C1.ConferenceTypeID = " +
                        "(select R1.ConferenceTypeID from SdReservations R1 (NOLOCK) where R1.ReservationID = SdReservations.Conf_ReservationID)) " +
                    "else " +
                        "(select Name from SdlProductTypes (NOLOCK) where ProductTypeID = " +
                        "(select ProductTypeID from SdlProducts (NOLOCK) where ProductID = SdReservations.ProductID)) end " +
                ", case when IsConfRoom = " + SdlDB.SQLBoolean( true ) + " then GroupName else " +
                "(select IsNull(LastName, '') from " +
                SdlCache.GetSharedTableName( "SdContacts" ) + " (NOLOCK) where ContactID = SdReservations.ContactID) end " +
                ", (Adults + Child1 + Child2 + Child3), case when IsConfRoom = " + SdlDB.SQLBoolean( true ) + 
                " then StartTime else ETA end,case when IsConfroom = " + SdlDB.SQLBoolean( true ) + 
                " then (select Username from SdUsers (NOLOCK) where UserID in (select Responsible_UserID from SdReservations S1 (NOLOCK) where S1.ReservationID = SdReservations.Conf_ReservationID)) else " +
                "(select Username from SdUsers (NOLOCK) where UserID in (select Responsible_UserID from SdReservations S1 (NOLOCK) where S1.ReservationID = SdReservations.ReservationID)) end, " +
                "case when IsConfRoom = " + SdlDB.SQLBoolean( true ) + 
                " then (select D1.Remarks from SdReservations D1 (NOLOCK) where D1.Conf_ReservationID = SdReservations.Conf_ReservationID AND D1.IsConference = " + SdlDB.SQLBoolean( true ) + ") else" +
                "(ISNULL(Remarks,'')) end," +
                "case when Other_AccountID > 0 then " +
                "(select IsNull(Name + ' ', '' ) + IsNull(TelNumberWork + ' ', '') from " +
                    SdlCache.GetSharedTableName( "SdAccounts" ) + " (NOLOCK) where AccountID = Other_AccountID) else " +
                "(select IsNull(FirstName + ' ', '') + IsNull(LastName + ' ', '') + IsNull(TelNumberCell, '') from " +
                    SdlCache.GetSharedTableName( "SdContacts" ) + " (NOLOCK) where ContactID = SdReservations.ContactID) end from SdReservations (NOLOCK) where IsConference = " + SdlDB.SQLBoolean( false ) + " And IsActive = " + SdlDB.SQLBoolean( true ) +
                " And NoShow = " + SdlDB.SQLBoolean( false ) + " And DateDepart >= @StartDate And DateArrival <= @EndDate";

            // The query compares DateDepart with the start at midnight and DateArrival with the
            // end at 23:59:59, so any booking overlapping the period is fetched, not only those
            // arriving in it.
            List<DBParam> paramList = new List<DBParam>();
            // The names must match @StartDate and @EndDate at the end of the query text; only the
            // dates are passed as parameters, while the boolean values are put into the text by
            // SQLBoolean.
            DBParam p = new DBParam();
            p.Name = "@StartDate";
            p.DBType = System.Data.DbType.DateTime;
            p.Value = mStartDate.Date;
            paramList.Add( p );
            p = new DBParam();
            p.Name = "@EndDate";
            p.DBType = System.Data.DbType.DateTime;
            // The 23:59:59 end lets bookings arriving later on the last day still meet DateArrival
            // <= @EndDate.
            p.Value = mEndDate;
            paramList.Add( p );

            // The query runs once; the day loop below rescans the same rows for every day, so the
            // work grows with days times rows.
            System.Data.DataTable dt = SdlDB.GetDataSetTable( SdlDB.DBServer.GetDataSet2( sql, paramList ) );
            
            // The extended end adds 23:59:59, which .Days drops, so +1 counts both ends; 01/03 to
            // 03/03 23:59:59 gives Days = 2, so 3 days.
            var mNumberOfDays = (mEndDate - mStartDate).Days + 1;

            // Each day gets its own day row even when no booking matches it, followed by one row
            // per matching booking.
            for( int i = 0; i < mNumberOfDays; i++ )
            {
                // The same date goes into both columns; column 1 was given the "dddd" format and
                // column 2 "dd/MM/yyyy".
                mExcelView.setCellValue( mRow, 1, mStartDate.AddDays( i ).ToString());
                mExcelView.setCellValue( mRow, 2, mStartDate.AddDays( i ).ToString());

                // The day row keeps only columns 1 and 2; booking rows start on the next row.
                mRow++;

                // Run down result set
                foreach( System.Data.DataRow dr in dt.Rows )
                {
                    // Columns 0 and 1 of each row are DateArrival and DateDepart, in the order of
                    // the select list.
                    DateTime ArrivalDate = SdlDB.SQLGetDateTime( dr[0] );
                    DateTime DepDate = SdlDB.SQLGetDateTime( dr[1] );
                    bool add = false;

                    
                    // Each day is compared at its midnight, so a booking is listed under every day
                    // from its arrival through its departure, and a multi-night stay repeats on
                    // each day.
                    if(DepDate >= mStartDate.AddDays(i) && ArrivalDate <= mStartDate.AddDays( i ))
                    {
                        // Traced with midnight dates, a stay from 02/03 to 04/03 matches on 02/03,
                        // 03/03 and 04/03, so it fills one row in each of those three day blocks.
                        add = true;
                    }

                    if( add )
                    {                        
                        // Booking details start at column 3; columns 1 and 2 hold only the day row
                        // written above.
                        mCol = 3;
                        // Columns 2 to 9 follow the select list: product name, conference or
                        // product type, group or contact last name, guest count, start time or
                        // ETA, responsible user, remarks, and the account or contact name with
                        // phone. Each case takes its first branch when IsConfRoom is true.
                        mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[2] ) );
                        mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[3] ) );
                        mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[4] ) );
                        // Adults plus the three child counts, converted to a 16-bit integer for
                        // the "0" formatted column.
                        mExcelView.setCellValue( mRow, mCol++, Convert.ToInt16( dr[5] ) );
                        mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[6] ) );
                        mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[7] ) );
                        mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[8] ) );
                        mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[9] ) );
                        // Advanced only after a written row, so matching bookings sit directly
                        // under their day row with no gaps.
                        mRow++;
                    }
                }               
            }
         }

        private void CloseButton_Click( object sender, EventArgs e )
        {
            Close();
        }

        private void SuhHospitality_Load( object sender, EventArgs e )
        {
            // Defaults to a one-day range of today to tomorrow. The end is set after the start so
            // the start handler's adjustment is overwritten.
            startDateTimePicker.Value = DateTime.Now.Date;
            endDateTimePicker.Value = startDateTimePicker.Value.AddDays( 1 );
        }

        /// <summary>
        /// Lays out the controls and attaches the click, value-changed and load handlers; because
        /// the picker handlers are attached here, they also fire for the assignments made in the
        /// Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.startDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.endDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // startDateTimePicker
            // 
            this.startDateTimePicker.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.startDateTimePicker.Checked = false;
            this.startDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.startDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startDateTimePicker.Location = new System.Drawing.Point( 102, 63 );
            this.startDateTimePicker.Name = "startDateTimePicker";
            this.startDateTimePicker.Size = new System.Drawing.Size( 175, 20 );
            this.startDateTimePicker.TabIndex = 1;
            this.startDateTimePicker.ValueChanged += new System.EventHandler( this.StartDateTimePicker_ValueChanged );
            // 
            // ReportNameLabl
            // 
            this.ReportNameLabl.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.ReportNameLabl.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold );
            this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabl.Location = new System.Drawing.Point( 15, 16 );
            this.ReportNameLabl.Name = "ReportNameLabl";
            this.ReportNameLabl.Size = new System.Drawing.Size( 230, 29 );
            this.ReportNameLabl.TabIndex = 22;
            this.ReportNameLabl.Text = "Hospitality Report";
            this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ReportNameLabl.UseCompatibleTextRendering = true;
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.StartDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartDateLabel.Location = new System.Drawing.Point( 26, 63 );
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size( 70, 20 );
            this.StartDateLabel.TabIndex = 23;
            this.StartDateLabel.Text = "Start Date :";
            this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EndDateLabel
            // 
            this.EndDateLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.EndDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EndDateLabel.Location = new System.Drawing.Point( 26, 93 );
            this.EndDateLabel.Name = "EndDateLabel";
            this.EndDateLabel.Size = new System.Drawing.Size( 70, 20 );
            this.EndDateLabel.TabIndex = 24;
            this.EndDateLabel.Text = "End Date :";
            this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // endDateTimePicker
            // 
            this.endDateTimePicker.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.endDateTimePicker.Checked = false;
            this.endDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.endDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.endDateTimePicker.Location = new System.Drawing.Point( 102, 93 );
            this.endDateTimePicker.Name = "endDateTimePicker";
            this.endDateTimePicker.Size = new System.Drawing.Size( 175, 20 );
            this.endDateTimePicker.TabIndex = 25;
            this.endDateTimePicker.ValueChanged += new System.EventHandler( this.EndDateTimePicker_ValueChanged );
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point( 111, 135 );
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size( 80, 25 );
            this.GenerateButton.TabIndex = 26;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler( this.GenerateButton_Click );
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point( 197, 135 );
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size( 80, 25 );
            this.CloseButton.TabIndex = 27;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler( this.CloseButton_Click );
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.groupBox1.Controls.Add( this.ReportNameLabl );
            this.groupBox1.Location = new System.Drawing.Point( 12, 9 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size( 265, 48 );
            this.groupBox1.TabIndex = 28;
            this.groupBox1.TabStop = false;
            // 
            // SuhHospitality
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 289, 172 );
            this.Controls.Add( this.CloseButton );
            this.Controls.Add( this.GenerateButton );
            this.Controls.Add( this.endDateTimePicker );
            this.Controls.Add( this.EndDateLabel );
            this.Controls.Add( this.StartDateLabel );
            this.Controls.Add( this.startDateTimePicker );
            this.Controls.Add( this.groupBox1 );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size( 295, 200 );
            this.MinimizeBox = false;
            this.Name = "SuhHospitality";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.Load += new System.EventHandler( this.SuhHospitality_Load );
            this.groupBox1.ResumeLayout( false );
            this.ResumeLayout( false );
        }
    }
}
