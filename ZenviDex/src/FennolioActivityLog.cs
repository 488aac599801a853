/*
 * Builds an employee activity log as a spreadsheet from a small dialog that takes a date range and
 * a folio number. Clicking Generate parses the folio number, fetches activities through
 * SdlDB.DBServer.GetActivities and passes the list to GenerateReport. GenerateReport creates a
 * fresh ClosedXML sheet and lets generateHeader write the title block and column headings, then
 * writes one section per category. The fields mRow and mCol act as a write cursor shared by both
 * methods, so generateHeader must run first to reset it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using DorraVan;
using System.Collections.Generic;
using static BelraBex.Structs;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    /// <summary>
    /// Dialog form whose controls are built only when the constructor asks for them; GenerateReport
    /// can still be called without them.
    /// </summary>
    public class FennolioActivityLog : FormTemplate
    {
        /// <summary>
        /// One-based column of the next cell to write, advanced with mCol++ after each cell of a
        /// row.
        /// </summary>
        private int mCol = 1;
        /// <summary>
        /// One-based row of the last written line; generateHeader resets it and GenerateReport
        /// keeps advancing it.
        /// </summary>
        private int mRow = 1;
        /// <summary>
        /// Sheet being filled, replaced by a new instance on every GenerateReport call.
        /// </summary>
        private ClosedXML mExcelView;

        private System.ComponentModel.IContainer components;
        private Label labelSearchEnd;
        private Label labelSearchStart;
        private DateTimePicker dateTimePickerSearchEnd;
        private DateTimePicker dateTimePickerSearchStart;
        private Button buttonGenerate;
        private Label labelResID;
        private TextBox textBoxResID;
        private Button CloseButton;
        private GroupBox groupBox1;
        private Label label1;
        /// <summary>
        /// Hidden by InitializeComponent, so the user cannot toggle it from this form.
        /// </summary>
        private CheckBox checkBoxInclDates;

        public FennolioActivityLog(bool pLoadControls)
            : base()
        {
            // With false no controls exist and the click handlers never fire, but GenerateReport
            // still works because it touches only mExcelView and the cursor fields.
            if (pLoadControls == true)
            {
                InitializeComponent();
            }
        }

        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            // An empty box leaves -1. Text that Convert.ToInt32 rejects, such as letters or a
            // value beyond the Int32 range, also ends as -1 through the catch.
            int resID = -1;
            try
            {
                if (!string.IsNullOrEmpty(textBoxResID.Text))
                {
                    resID = Convert.ToInt32(textBoxResID.Text);
                }
            }
            catch
            {
                resID = -1;
            }

            // Only the date parts of the pickers are sent, and the empty string is passed as the
            // fourth argument as it stands.
            GenerateReport(SdlDB.DBServer.GetActivities(dateTimePickerSearchStart.Value.Date, dateTimePickerSearchEnd.Value.Date, resID, "", checkBoxInclDates.Checked));
        }

        public void GenerateReport(List<ActivityDetails> pActivities)
        {
            // A null list writes nothing and leaves the cursor unchanged, whereas an empty list
            // still produces a sheet with the header and empty category sections.
            if (pActivities == null)
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            mExcelView = new ClosedXML("Employee Activity Log");
            // Must come before the loops: it resets mRow to 1 and leaves it on the column-heading
            // row, 7.
            generateHeader();

            // The order of this list, not the ID values, fixes the order of the sections in the
            // sheet, so Contact comes first although its ID is 4.
            List <Category> mList = new List<Category>(){ new Category { ID = 4, Name = "Contact" }
                                                        , new Category { ID = 6, Name = "POS" }
                                                        , new Category { ID = 1, Name = "Reservation" }
                                                        , new Category { ID = 2, Name = "System" }
                                                        , new Category { ID = 3, Name = "Transaction" }
                                                        , new Category { ID = 7, Name = "Conference" }
                                                        , new Category { ID = 8, Name = "Stock" }
                                                        , new Category { ID = 5, Name = "Invoice" }
                                                        , new Category { Name = "Rates", ID = 9}
                                                        , new Category { Name = "Account", ID = 10}
                                                        , new Category { Name = "Reviews", ID = 11}
                                                        };

            // Every activity is scanned once per category, so the work is categories times
            // activities. An activity whose Category matches no ID here, for example 0 or 12, is
            // never written.
            foreach (Category cat in mList)
            {
                // Two increments leave one blank row above each section title. The first title
                // lands on row 9, two below the heading row 7.
                mRow++;
                mRow++;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setColFormat(1, "@");
                mExcelView.setColFontSize(1, 8);
                mExcelView.setColAlignment(1, HorizontalAlignment.Left);

                mExcelView.setCellValue(mRow, 1, cat.Name);

                foreach (ActivityDetails activity in pActivities)
                {
                    if (cat.ID < 0 && activity.Category > 0)
                    {
                        continue;
                    }
                    if (activity.Category != cat.ID)
                    {
                        continue;
                    }

                    // Each matching activity gets its own row under the section title, with
                    // columns reset to 1 so its five cells line up with the headings: Username,
                    // Activity Date, Reference, Category, Description.
                    mRow++;
                    mCol = 1;
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, activity.UserName);

                    mExcelView.setColFormat(mCol, "dd/MM/yyyy HH:mm:ss AM/PM");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    // The date is written as preformatted text, so the cell gets the string form
                    // of ActionDate rather than a date value.
                    mExcelView.setCellValue(mRow, mCol++, activity.ActionDate.ToString("dd/MM/yyyy HH:mm:ss"));

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    // A Tag of zero or less leaves the Reference cell blank rather than showing 0.
                    mExcelView.setCellValue(mRow, mCol++, activity.Tag > 0 ? activity.Tag.ToString() : "");

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);

                    // Translates the numeric category to the same name used in mList, so the
                    // Category column repeats the section title for each row.
                    if (activity.Category == 6)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "POS");
                    }
                    else if (activity.Category == 1)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Reservation");
                    }
                    else if (activity.Category == 2)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "System");
                    }
                    else if (activity.Category == 3)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Transaction");
                    }
                    else if (activity.Category == 4)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Contact");
                    }
                    else if (activity.Category == 7)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Conference");
                    }
                    else if (activity.Category == 8)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Stock");
                    }
                    else if (activity.Category == 5)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Invoice");
                    }
                    else if (activity.Category == 9)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Rates");
                    }
                    else if (activity.Category == 10)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Account");
                    }
                    else if (activity.Category == 11)
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Reviews");
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Unknown");
                    }

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, activity.Description);
                }
            }

            // The sheet is only displayed here. The cursor is reset to the default afterwards,
            // having been set to the wait cursor during the build.
            mExcelView.showExcel();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Writes rows 1 to 5 as a title block, then the headings on row 7. It also sets the width
        /// and font of columns 1 to 5 for the data rows that follow.
        /// </summary>
        private void generateHeader()
        {
            mCol = 1;
            mRow = 1;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 1, SdlCache.ActiveVenueName);

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, 1, "Employee Activity Log generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss tt"));
            // Skips row 3 to leave a gap between the title lines and the description text on row
            // 4.
            mRow++;

            mExcelView.setCellValue(mRow, mCol, "Generates a log of all active employee(s) activities for user specified dates.");
            mRow++;

            mExcelView.setCellValue(mRow++, mCol, "Log is divided into the categories: Reservation, System, Transaction, Conference & Stock.");
            mRow++;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Username");

            // Unlike the other columns, the Activity Date column is not given the "@" text format
            // here; GenerateReport sets its format per row.
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 25);
            mExcelView.setCellValue(mRow, mCol++, "Activity Date");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Reference");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Category");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 60);
            mExcelView.setCellValue(mRow, mCol++, "Description");
        }

        /// <summary>
        /// Pairs a category number from ActivityDetails.Category with the title shown for its
        /// section.
        /// </summary>
        struct Category
        {
            public int ID;
            public string Name;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Disposes the optional designer container before the base form.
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
        /// Lays out the dialog. Tab order runs start date, end date, folio number, then Generate,
        /// and AcceptButton makes Enter trigger Generate.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSearchEnd = new Label();
            this.labelSearchStart = new Label();
            this.dateTimePickerSearchEnd = new DateTimePicker();
            this.dateTimePickerSearchStart = new DateTimePicker();
            this.buttonGenerate = new Button();
            this.labelResID = new Label();
            this.textBoxResID = new TextBox();
            this.CloseButton = new Button();
            this.groupBox1 = new GroupBox();
            this.label1 = new Label();
            this.checkBoxInclDates = new CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // labelSearchEnd
            //
            this.labelSearchEnd.AutoSize = true;
            this.labelSearchEnd.ImeMode = ImeMode.NoControl;
            this.labelSearchEnd.Location = new Point(13, 103);
            this.labelSearchEnd.Name = "labelSearchEnd";
            this.labelSearchEnd.Size = new Size(58, 13);
            this.labelSearchEnd.TabIndex = 8;
            this.labelSearchEnd.Text = "End Date :";
            //
            // labelSearchStart
            //
            this.labelSearchStart.AutoSize = true;
            this.labelSearchStart.ImeMode = ImeMode.NoControl;
            this.labelSearchStart.Location = new Point(10, 77);
            this.labelSearchStart.Name = "labelSearchStart";
            this.labelSearchStart.Size = new Size(61, 13);
            this.labelSearchStart.TabIndex = 7;
            this.labelSearchStart.Text = "Start Date :";
            //
            // dateTimePickerSearchEnd
            //
            this.dateTimePickerSearchEnd.CustomFormat = "dd MMMM yyyy";
            this.dateTimePickerSearchEnd.Format = DateTimePickerFormat.Custom;
            this.dateTimePickerSearchEnd.Location = new Point(77, 97);
            this.dateTimePickerSearchEnd.Name = "dateTimePickerSearchEnd";
            this.dateTimePickerSearchEnd.Size = new Size(130, 20);
            this.dateTimePickerSearchEnd.TabIndex = 1;
            //
            // dateTimePickerSearchStart
            //
            this.dateTimePickerSearchStart.CustomFormat = "dd MMMM yyyy";
            this.dateTimePickerSearchStart.Format = DateTimePickerFormat.Custom;
            this.dateTimePickerSearchStart.Location = new Point(77, 71);
            this.dateTimePickerSearchStart.Name = "dateTimePickerSearchStart";
            this.dateTimePickerSearchStart.Size = new Size(130, 20);
            this.dateTimePickerSearchStart.TabIndex = 0;
            //
            // buttonGenerate
            //
            this.buttonGenerate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonGenerate.Location = new Point(41, 173);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new Size(80, 25);
            this.buttonGenerate.TabIndex = 3;
            this.buttonGenerate.Text = "Generate";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            this.buttonGenerate.Click += new EventHandler(this.buttonGenerate_Click);
            //
            // labelResID
            //
            this.labelResID.AutoSize = true;
            this.labelResID.Location = new Point(19, 126);
            this.labelResID.Name = "labelResID";
            this.labelResID.Size = new Size(52, 13);
            this.labelResID.TabIndex = 9;
            this.labelResID.Text = "Folio No :";
            //
            // textBoxResID
            //
            this.textBoxResID.Location = new Point(77, 123);
            this.textBoxResID.Name = "textBoxResID";
            this.textBoxResID.Size = new Size(130, 20);
            this.textBoxResID.TabIndex = 2;
            //
            // CloseButton
            //
            this.CloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.CloseButton.Location = new Point(127, 173);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(80, 25);
            this.CloseButton.TabIndex = 10;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new Point(12, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(195, 56);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            //
            // label1
            //
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(7, 16);
            this.label1.Name = "label1";
            this.label1.Size = new Size(165, 28);
            this.label1.TabIndex = 0;
            this.label1.Text = "Activity Log";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            //
            // checkBoxInclDates
            //
            this.checkBoxInclDates.AutoSize = true;
            this.checkBoxInclDates.ImeMode = ImeMode.NoControl;
            this.checkBoxInclDates.Location = new Point(77, 149);
            this.checkBoxInclDates.Name = "checkBoxInclDates";
            this.checkBoxInclDates.Size = new Size(90, 17);
            this.checkBoxInclDates.TabIndex = 33;
            this.checkBoxInclDates.Text = "Include dates";
            this.checkBoxInclDates.Visible = false;
            this.checkBoxInclDates.UseVisualStyleBackColor = true;
            //
            // FennolioActivityLog
            //
            this.AcceptButton = this.buttonGenerate;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(219, 209);
            this.Controls.Add(this.checkBoxInclDates);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.textBoxResID);
            this.Controls.Add(this.labelResID);
            this.Controls.Add(this.buttonGenerate);
            this.Controls.Add(this.labelSearchEnd);
            this.Controls.Add(this.labelSearchStart);
            this.Controls.Add(this.dateTimePickerSearchEnd);
            this.Controls.Add(this.dateTimePickerSearchStart);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(225, 238);
            this.MinimizeBox = false;
            this.Name = "FennolioActivityLog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Report";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
