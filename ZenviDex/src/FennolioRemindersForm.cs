/*
 * Builds a spreadsheet report of contacts whose birthdays or anniversaries fall within a
 * day-and-month range chosen on the form. buttonGenerate_Click creates a new ClosedXML workbook,
 * writes the title and note rows, then, for each ticked checkbox, writes a section header row and
 * calls loadBirthdays or loadAnniversaries. Those loaders query SdContacts with @Start and @End
 * parameters and append one row per contact through the shared mRow cursor. They must run after
 * their header row is written, because they only count on from where mRow stands and need
 * mExcelView to exist. The two ValueChanged handlers keep both pickers in the current year and the
 * end no earlier than the start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using BelraBex;
using DorraVan;


namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// Summary description for FennolioRemindersForm.
    /// </summary>
    public class FennolioRemindersForm : FormTemplate
    {
        /// <summary>
        /// Cursor into the sheet, shared by buttonGenerate_Click and both loaders. Each loader
        /// advances mRow once per data row.
        /// </summary>
        private ClosedXML mExcelView;
        /// <summary>
        /// 1-based sheet row. Apart from the blank-row steps, it holds the row last written, so
        /// each section and each loader increments it before writing.
        /// </summary>
        private int mRow;
        /// <summary>
        /// 1-based column used only while writing the header rows; the loaders write fixed columns
        /// 1 to 4 and ignore it.
        /// </summary>
        private int mCol;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dateTimePickerStartDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerEndDate;
        private System.Windows.Forms.CheckBox checkBoxBirthDays;
        private System.Windows.Forms.CheckBox checkBoxAnniversaries;
        private System.Windows.Forms.Button buttonGenerate;
        private System.Windows.Forms.Button buttonClose;
        /// <summary>
        /// Its portrait radio button is read at the end of buttonGenerate_Click to set the page
        /// orientation.
        /// </summary>
        private FennolioPageOrientation fennolioPageOrientation1;
        private System.Windows.Forms.GroupBox groupBoxReportName;
        private System.Windows.Forms.Label label3;

        /// <summary>
        /// The pickers keep their default value, today's date, so start and end begin on the same
        /// day.
        /// </summary>
        public FennolioRemindersForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting these fires the ValueChanged handlers, which pin both dates to the current year
        /// and keep the end date no earlier than the start. Setting the start first can move the
        /// end date before it is set.
        /// </summary>
        public FennolioRemindersForm(DateTime pStartDate, DateTime pEndDate)
        {
            // This must come first. It creates the pickers and attaches the ValueChanged handlers,
            // so the assignments below pass through the year and order checks.
            InitializeComponent();

            // For example, with a start later than today, the start handler first drags the
            // default end forward to that start. The next line then sets the real end, and the end
            // handler pulls it back to the start if pEndDate is earlier.
            dateTimePickerStartDate.Value = pStartDate;
            dateTimePickerEndDate.Value = pEndDate;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Appends one row per matching contact below the header row already written. Does nothing
        /// when the database is inactive.
        /// </summary>
        private void loadBirthdays()
        {
            // The return comes before the try, so an inactive database leaves a section header
            // with no rows and raises no error.
            if (!SdlDB.Active) return;

            try
            {
                string tSQL;
                // Whole years between the birth year and the current year. tThisYearSQL moves the
                // birthdate to the same day and month in the current year, so only day and month
                // are compared with the range. A 29 February date becomes 28 February in a
                // non-leap year.
                string tYearsSQL = "DATEPART(Year, GETDATE()) - DATEPART(Year, Birthdate)";
                // For a birthdate 44 years before the current year, tYearsSQL gives 44, and
                // DATEADD moves the date forward 44 years onto the same day and month this year.
                string tThisYearSQL = "DATEADD(Year, " + tYearsSQL + ", Birthdate)";
                // tNextYearSQL is the same day and month in the next year, for a range over New Year.
                string tNextYearSQL = "DATEADD(Year, (" + tYearsSQL + ") + 1, Birthdate)";

                // The "> 1" test leaves out contacts born in the current or previous year. The
                // anniversary query has no such test.
                tSQL = "SELECT Firstname,Lastname,Birthdate,EmailAddress FROM " + SdlCache.GetSharedTableName("SdContacts") +
                    " WHERE Birthdate IS NOT NULL " +
                    "AND (" + tYearsSQL + " > 1) " +
                    "AND (CONVERT(DATE, " + tThisYearSQL + ") BETWEEN CONVERT(DATE, @Start) AND CONVERT(DATE, @End) " +
                    "OR CONVERT(DATE, " + tNextYearSQL + ") BETWEEN CONVERT(DATE, @Start) AND CONVERT(DATE, @End)) " +
                    "AND IsActive =" + SdlDB.SQLBoolean(true) +
                    " AND ContactID<>1" +
                    " ORDER BY YEAR(Birthdate) ASC";

                List<DBParam> tDBParams;
                DBParam tDBParam;

                tDBParams = new List<DBParam>();

                tDBParam = new DBParam();
                tDBParam.Name = "@Start";
                tDBParam.DBType = System.Data.DbType.DateTime;
                // Date drops the time of day the picker carries, so a range from a day to itself
                // still matches that day.
                tDBParam.Value = dateTimePickerStartDate.Value.Date;
                tDBParams.Add(tDBParam);

                tDBParam = new DBParam();
                tDBParam.Name = "@End";
                tDBParam.DBType = System.Data.DbType.DateTime;
                tDBParam.Value = dateTimePickerEndDate.Value.Date;
                tDBParams.Add(tDBParam);

                // The dates reach the server only as parameters. The table name and the boolean
                // literal are the only values joined into the SQL text.
                DataTable tTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(tSQL, tDBParams));

                mExcelView.setColFormat(2, "dd/MM/yyyy");

                foreach (DataRow tRow in tTable.Rows)
                {
                    // On entry, mRow is the header row, so the first contact lands directly
                    // beneath it.
                    mRow++;
                    // Column 1 holds first and last name joined by a space, under the "First Name"
                    // heading.
                    mExcelView.setCellValue(mRow, 1, SdlDB.SQLGetString(tRow[0]) + " " + SdlDB.SQLGetString(tRow[1]));
                    // The default ToString follows the current culture and includes the time of
                    // day, unlike the fixed dd/MM/yyyy text the anniversary loader writes.
                    mExcelView.setCellValue(mRow, 2, SdlDB.SQLGetDateTime(tRow[2]).ToString());
                    // Age reached in the current year, not age today. A contact born 40 years back
                    // shows 40 even if the birthday in range has not yet come.
                    mExcelView.setCellValue(mRow, 3, DateTime.Now.Year - SdlDB.SQLGetDateTime(tRow[2]).Year);
                    mExcelView.setCellValue(mRow, 4, SdlDB.SQLGetString(tRow[3]));

                }

            }
            catch (Exception ex)
            {
                // Wraps any failure with a report-specific message and keeps the original as the
                // inner exception.
                throw new Exception("Could not load the Birthdays", ex);
            }
        }

        /// <summary>
        /// Fills the anniversary section the same way loadBirthdays fills its own, reading
        /// AnniversaryDate. It matches only the date moved into the current year and applies no
        /// minimum-years filter.
        /// </summary>
        private void loadAnniversaries()
        {
            if (!SdlDB.Active) return;

            try
            {
                string tSQL;
                string tYearsSQL = "DATEPART(Year, GETDATE()) - DATEPART(Year, AnniversaryDate)";
                // Only this current-year form of the anniversary is compared with the range.
                string tThisYearSQL = "DATEADD(Year, " + tYearsSQL + ", AnniversaryDate)";

                // Rows are sorted by the original year, oldest first, so within a section they are
                // not in day order across the range.
                tSQL = "SELECT Firstname,Lastname,AnniversaryDate,EmailAddress FROM " + SdlCache.GetSharedTableName("SdContacts") +
                    " WHERE AnniversaryDate IS NOT NULL " +
                    "AND CONVERT(DATE, " + tThisYearSQL + ") BETWEEN CONVERT(DATE, @Start) AND CONVERT(DATE, @End) " +
                    "AND IsActive =" + SdlDB.SQLBoolean(true) +
                    " AND ContactID<>1" +
                    " ORDER BY YEAR(AnniversaryDate) ASC";

                List<DBParam> tDBParams;
                DBParam tDBParam;

                tDBParams = new List<DBParam>();

                tDBParam = new DBParam();
                tDBParam.Name = "@Start";
                tDBParam.DBType = System.Data.DbType.DateTime;
                tDBParam.Value = dateTimePickerStartDate.Value.Date;
                tDBParams.Add(tDBParam);

                tDBParam = new DBParam();
                tDBParam.Name = "@End";
                tDBParam.DBType = System.Data.DbType.DateTime;
                tDBParam.Value = dateTimePickerEndDate.Value.Date;
                tDBParams.Add(tDBParam);

                DataTable tTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(tSQL, tDBParams));

                foreach (DataRow tRow in tTable.Rows)
                {
                    mRow++;
                    mExcelView.setCellValue(mRow, 1, SdlDB.SQLGetString(tRow[0]) + " " + SdlDB.SQLGetString(tRow[1]));
                    // A fixed dd/MM/yyyy string, so the cell text does not depend on the machine's
                    // culture.
                    mExcelView.setCellValue(mRow, 2, SdlDB.SQLGetDateTime(tRow[2]).ToString("dd/MM/yyyy"));
                    // Years completed on this year's anniversary, counted the same way as the
                    // birthday age.
                    mExcelView.setCellValue(mRow, 3, DateTime.Now.Year - SdlDB.SQLGetDateTime(tRow[2]).Year);
                    mExcelView.setCellValue(mRow, 4, SdlDB.SQLGetString(tRow[3]));
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the Anniversaries", ex);
            }
        }

        /// <summary>
        /// Builds a new workbook on each click. Rows 1 to 3 hold the title, the timestamp and the
        /// range. Rows 5 to 7 hold the notes. The first section header sits on row 10.
        /// </summary>
        private void buttonGenerate_Click(object sender, EventArgs e)
        {

            // Each click starts a fresh workbook and resets the cursor, so a second click builds a
            // new report instead of appending to the previous one.
            mExcelView = new ClosedXML("Birthdays & Anniversaries Report");
            mRow = 1;
            mCol = 1;


            // Row styling is applied before the cell is filled. Each of the first three rows
            // repeats the same pattern.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            // Alignment is set on all of column 1, so repeating it for each heading row changes
            // nothing after the first call.
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Birthdays & Anniversaries Report");

            mRow++;
            mExcelView.setRowFontSize(mRow, 8);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));

            mRow++;
            mExcelView.setRowFontSize(mRow, 8);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Birthdays & Anniversaries Report from " + dateTimePickerStartDate.Value.Date.ToString("dd/MM/yyyy") + " to " + dateTimePickerEndDate.Value.Date.ToString("dd/MM/yyyy"));

            mRow++;
            mRow++;

            mExcelView.setCellValue(mRow, mCol, "This report generates a list of guests Birthdays & Anniversaries that fall between a user specified time period.");
            mRow++;
            mExcelView.setCellValue(mRow, mCol, "Only those Birthdays & Anniversaries that have been entered into the system will appear on the list.");
            mRow++;
            // Post-increment writes row 7, then moves mRow to 8.
            mExcelView.setCellValue(mRow++, mCol, "The option is given for the report to only show Birthdays, only show Anniversaries or to show both.");

            // Leaves row 8 blank. mRow is now 9, and each section's own increment puts its header
            // on row 10.
            mRow++;
            // With neither box ticked, the report holds only the title, timestamp, range and note
            // rows.
            if (checkBoxBirthDays.Checked)
            {
                mRow++;
                mCol = 1;
                // The header row is bolded as a whole, which covers all four heading cells written
                // below.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                // Column widths and formats apply to the whole sheet column. The anniversary
                // section later widens column 2 from 10 to 17, and that width also applies to the
                // birthday rows.
                mExcelView.setColWidth(1, 14);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);

                mExcelView.setCellValue(mRow, mCol, "First Name");
                mCol++;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setColWidth(2, 10);
                mExcelView.setColFormat(2, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Birth date");
                mCol++;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Age");
                mCol++;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setColWidth(4, 20);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Email Address");
                mCol++;

                // mRow still points at this header row, so the loader's first increment starts
                // data on the next row.
                loadBirthdays();
                // Leaves two blank rows. With data ending on row R, the anniversary header lands
                // on R + 3, or on row 10 when birthdays are not selected.
                mRow++;
                mRow++;
            }

            //anniversaries
            if (checkBoxAnniversaries.Checked)
            {
                // Moves onto the header row. This is the third row after the last birthday row, or
                // row 10 when there is no birthday section.
                mRow++;
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setColWidth(1, 14);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);

                mExcelView.setCellValue(mRow, mCol, "First Name");
                mCol++;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setColWidth(2, 17);
                mExcelView.setColFormat(2, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Anniversary Date");
                mCol++;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Years");
                mCol++;

                mExcelView.setRowFontSize(mRow, 10);
                mExcelView.setColWidth(4, 20);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol, "Email Address");
                mCol++;

                // No rows are written after this, so mRow ends on the last anniversary row.
                loadAnniversaries();
            }
            // Passes false when portrait is chosen and true otherwise.
            if (fennolioPageOrientation1.radioButtonPortriat.Checked)
            {
                mExcelView.setPageOrientation(false);
            }
            else
            {
                mExcelView.setPageOrientation(true);
            }
            // Called last, after all rows and the page orientation are set, so the sheet that is
            // shown is complete.
            mExcelView.showExcel();
        }

        /// <summary>
        /// The pickers show only day and month, so the year is forced to the current year to match
        /// the queries. Assigning Value inside the handler raises it again, and the second pass
        /// changes nothing. The end date is then kept no earlier than the start.
        /// </summary>
        private void dateTimePickerEndDate_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerEndDate.Value.Year != DateTime.Now.Year)
            {
                // The rebuilt value keeps only year, month and day, so any time of day the picker
                // held is dropped.
                dateTimePickerEndDate.Value = new DateTime(DateTime.Now.Year, dateTimePickerEndDate.Value.Month, dateTimePickerEndDate.Value.Day);
            }

            // This compares full DateTime values, time of day included, while the queries compare
            // only dates.
            if (dateTimePickerStartDate.Value > dateTimePickerEndDate.Value)
            {
                // The end is moved rather than the start, so the user's latest start choice
                // stands.
                dateTimePickerEndDate.Value = dateTimePickerStartDate.Value;
            }

        }

        /// <summary>
        /// The year is pinned the same way. A start moved past the end drags the end forward to
        /// equal it.
        /// </summary>
        private void dateTimePickerStartDate_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerStartDate.Value.Year != DateTime.Now.Year)
            {
                // Assigning Value raises this handler again. On that pass the year already
                // matches, so only the order check runs.
                dateTimePickerStartDate.Value = new DateTime(DateTime.Now.Year, dateTimePickerStartDate.Value.Month, dateTimePickerStartDate.Value.Day);
            }

            // For example, moving the start to a day after the current end sets the end to that
            // same day, which gives a one-day range.
            if (dateTimePickerEndDate.Value < dateTimePickerStartDate.Value)
            {
                dateTimePickerEndDate.Value = dateTimePickerStartDate.Value;
            }

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Gives both pickers a day-and-month custom format and subscribes the ValueChanged
        /// handlers. Those subscriptions are what make the constructor's assignments run the year
        /// and order checks.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dateTimePickerStartDate = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerEndDate = new System.Windows.Forms.DateTimePicker();
            this.checkBoxBirthDays = new System.Windows.Forms.CheckBox();
            this.checkBoxAnniversaries = new System.Windows.Forms.CheckBox();
            this.buttonGenerate = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.fennolioPageOrientation1 = new ZenviDex.FennolioPageOrientation();
            this.groupBoxReportName = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBoxReportName.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(83, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Start Date:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(83, 104);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "End Date:";
            // 
            // dateTimePickerStartDate
            // 
            this.dateTimePickerStartDate.CustomFormat = "dd   MMMM ";
            this.dateTimePickerStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerStartDate.Location = new System.Drawing.Point(147, 68);
            this.dateTimePickerStartDate.Name = "dateTimePickerStartDate";
            this.dateTimePickerStartDate.Size = new System.Drawing.Size(120, 20);
            this.dateTimePickerStartDate.TabIndex = 0;
            this.dateTimePickerStartDate.ValueChanged += new System.EventHandler(this.dateTimePickerStartDate_ValueChanged);
            // 
            // dateTimePickerEndDate
            // 
            this.dateTimePickerEndDate.CustomFormat = "dd   MMMM ";
            this.dateTimePickerEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerEndDate.Location = new System.Drawing.Point(147, 97);
            this.dateTimePickerEndDate.Name = "dateTimePickerEndDate";
            this.dateTimePickerEndDate.Size = new System.Drawing.Size(120, 20);
            this.dateTimePickerEndDate.TabIndex = 1;
            this.dateTimePickerEndDate.ValueChanged += new System.EventHandler(this.dateTimePickerEndDate_ValueChanged);
            // 
            // checkBoxBirthDays
            // 
            this.checkBoxBirthDays.AutoSize = true;
            this.checkBoxBirthDays.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxBirthDays.Location = new System.Drawing.Point(79, 145);
            this.checkBoxBirthDays.Name = "checkBoxBirthDays";
            this.checkBoxBirthDays.Size = new System.Drawing.Size(72, 17);
            this.checkBoxBirthDays.TabIndex = 2;
            this.checkBoxBirthDays.Text = "Birth Day:";
            this.checkBoxBirthDays.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnniversaries
            // 
            this.checkBoxAnniversaries.AutoSize = true;
            this.checkBoxAnniversaries.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxAnniversaries.Location = new System.Drawing.Point(67, 168);
            this.checkBoxAnniversaries.Name = "checkBoxAnniversaries";
            this.checkBoxAnniversaries.Size = new System.Drawing.Size(84, 17);
            this.checkBoxAnniversaries.TabIndex = 3;
            this.checkBoxAnniversaries.Text = "Anniversary:";
            this.checkBoxAnniversaries.UseVisualStyleBackColor = true;
            // 
            // buttonGenerate
            // 
            this.buttonGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonGenerate.Location = new System.Drawing.Point(111, 207);
            this.buttonGenerate.MaximumSize = new System.Drawing.Size(75, 23);
            this.buttonGenerate.MinimumSize = new System.Drawing.Size(75, 23);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new System.Drawing.Size(75, 23);
            this.buttonGenerate.TabIndex = 5;
            this.buttonGenerate.Text = "Generate";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(192, 207);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 6;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // fennolioPageOrientation1
            // 
            this.fennolioPageOrientation1.Location = new System.Drawing.Point(157, 135);
            this.fennolioPageOrientation1.Name = "fennolioPageOrientation1";
            this.fennolioPageOrientation1.Size = new System.Drawing.Size(110, 66);
            this.fennolioPageOrientation1.TabIndex = 4;
            // 
            // groupBoxReportName
            // 
            this.groupBoxReportName.Controls.Add(this.label3);
            this.groupBoxReportName.Location = new System.Drawing.Point(13, 2);
            this.groupBoxReportName.Name = "groupBoxReportName";
            this.groupBoxReportName.Size = new System.Drawing.Size(269, 56);
            this.groupBoxReportName.TabIndex = 7;
            this.groupBoxReportName.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(33, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(206, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Birthdays and Anniversaries Report";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FennolioRemindersForm
            // 
            this.AcceptButton = this.buttonGenerate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(294, 257);
            this.Controls.Add(this.groupBoxReportName);
            this.Controls.Add(this.fennolioPageOrientation1);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonGenerate);
            this.Controls.Add(this.checkBoxAnniversaries);
            this.Controls.Add(this.checkBoxBirthDays);
            this.Controls.Add(this.dateTimePickerEndDate);
            this.Controls.Add(this.dateTimePickerStartDate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 285);
            this.MinimizeBox = false;
            this.Name = "FennolioRemindersForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.groupBoxReportName.ResumeLayout(false);
            this.groupBoxReportName.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
