/*
 * Builds one of several task or campaign reports as rows and columns in mExcelView and then shows
 * it. The constructor fixes the report kind and sets up the label and the controls that kind
 * needs. GenerateButton_Click creates the sheet, works out the date window, sets column formats,
 * writes the title rows and calls printReport, which hands off to the query-and-write methods.
 * Every writer shares mRow and mCol as a cursor into the sheet. Each one must leave mRow on the
 * next free row, so the call order decides the layout. The date pickers and the user combo supply
 * mStartDate, mEndDate and mUserComboBoxID, which the queries use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	/// <summary>
	/// Dialog whose behaviour is fixed by one ReportName given at construction. The title label,
	/// the visible controls, the column formats, the SQL filters and the written columns all switch
	/// on that value.
	/// </summary>
	public class SuhCRM : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Each value selects a display name in getReportName, the controls in loadControls, the
		/// column layout in setFormatting and the query path in printReport. Contacts has no case
		/// in any of these switches, so it only produces the venue and title rows.
		/// </summary>
		public enum ReportName
		{
			TasksAll,
			TasksPending,
			TasksCompleted,
			TasksOutstanding,
			TasksCancelled,
			CampaignList,
			CampaignDetailedList,
			Contacts
		}

		/// <summary>
		/// Item stored in UsersComboBox; the combo shows its ToString text. mID is a user ID, or -1
		/// for the "&lt; ALL &gt;" entry.
		/// </summary>
		public struct myComboBoxItem
		{
			public int mID;
			public string mDesc;

			/// <summary>
			/// Trims the description for display; mDesc must be set before the item is shown,
			/// because Trim on a null string throws.
			/// </summary>
			public override string ToString()
			{
				return mDesc.Trim();
			}
		}

		/// <summary>
		/// Set once in the constructor and never changed, so a form instance always produces the
		/// same kind of report.
		/// </summary>
		private SuhCRM.ReportName mReportName;
		/// <summary>
		/// Column of the sheet cursor, 1-based; every writer resets it to its own starting column
		/// before writing.
		/// </summary>
		private int mCol = 1;
		/// <summary>
		/// Row of the sheet cursor, 1-based; it is reset to 1 on each Generate and only moves
		/// forward as rows are written.
		/// </summary>
		private int mRow = 1;
		/// <summary>
		/// Created fresh on every Generate click; it is null until the first click, so the print
		/// methods may run only from that handler.
		/// </summary>
		private ClosedXML mExcelView;
		private string mReportDisplayName = "";
		/// <summary>
		/// Midnight at the start of the chosen start day; set in GenerateButton_Click.
		/// </summary>
		private DateTime mStartDate;
		/// <summary>
		/// Last second of the chosen end day, so queries comparing with &lt;= include the whole
		/// day.
		/// </summary>
		private DateTime mEndDate;
		/// <summary>
		/// User chosen in the combo; -1 (the "&lt; ALL &gt;" item and the initial value) means a
		/// separate section for every active user.
		/// </summary>
		private int mUserComboBoxID = -1;

		private GroupBox ReportNameGroupBox;
		private Label ReportNameLabl;
		private Button CloseButton;
		private System.Windows.Forms.DateTimePicker EndDateTimePicker;
		private System.Windows.Forms.DateTimePicker StartDateTimePicker;
		private Label EndDateLabel;
		private Label StartDateLabel;
		private Button GenerateButton;
		private Label UserLabl;
		private ComboBox UsersComboBox;
		private GroupBox UserGroupBox;
		private System.ComponentModel.Container components;

		/// <summary>
		/// InitializeComponent must run first because getReportName and loadControls write to the
		/// controls it creates. loadControls runs after getReportName and resets every date control
		/// to visible before hiding what its report does not use.
		/// </summary>
		public SuhCRM(SuhCRM.ReportName pReportName)
		{
			this.mReportName = pReportName;
			InitializeComponent();
			this.getReportName();
			this.loadControls();
		}

		/// <summary>
		/// Disposes the designer component container when disposing explicitly, then lets the base
		/// form release the rest.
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
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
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
			this.UserLabl = new System.Windows.Forms.Label();
			this.UsersComboBox = new System.Windows.Forms.ComboBox();
			this.UserGroupBox = new System.Windows.Forms.GroupBox();
			this.ReportNameGroupBox.SuspendLayout();
			this.UserGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// ReportNameGroupBox
			// 
			this.ReportNameGroupBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
			this.ReportNameGroupBox.Location = new System.Drawing.Point(8, 4);
			this.ReportNameGroupBox.Name = "ReportNameGroupBox";
			this.ReportNameGroupBox.Size = new System.Drawing.Size(280, 60);
			this.ReportNameGroupBox.TabIndex = 42;
			this.ReportNameGroupBox.TabStop = false;
			// 
			// ReportNameLabl
			// 
			this.ReportNameLabl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ReportNameLabl.Location = new System.Drawing.Point(5, 15);
			this.ReportNameLabl.Name = "ReportNameLabl";
			this.ReportNameLabl.Size = new System.Drawing.Size(270, 40);
			this.ReportNameLabl.TabIndex = 21;
			this.ReportNameLabl.Text = "Report Name";
			this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Right);
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CloseButton.Location = new System.Drawing.Point(210, 210);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 4;
			this.CloseButton.Text = "Close";
			// 
			// EndDateTimePicker
			// 
			this.EndDateTimePicker.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.EndDateTimePicker.Checked = false;
			this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.EndDateTimePicker.Location = new System.Drawing.Point(135, 104);
			this.EndDateTimePicker.Name = "EndDateTimePicker";
			this.EndDateTimePicker.Size = new System.Drawing.Size(155, 20);
			this.EndDateTimePicker.TabIndex = 1;
			this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
			// 
			// StartDateTimePicker
			// 
			this.StartDateTimePicker.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.StartDateTimePicker.Checked = false;
			this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.StartDateTimePicker.Location = new System.Drawing.Point(135, 79);
			this.StartDateTimePicker.Name = "StartDateTimePicker";
			this.StartDateTimePicker.Size = new System.Drawing.Size(155, 20);
			this.StartDateTimePicker.TabIndex = 0;
			this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
			// 
			// EndDateLabel
			// 
			this.EndDateLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.EndDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.EndDateLabel.Location = new System.Drawing.Point(60, 105);
			this.EndDateLabel.Name = "EndDateLabel";
			this.EndDateLabel.Size = new System.Drawing.Size(70, 20);
			this.EndDateLabel.TabIndex = 39;
			this.EndDateLabel.Text = "End Date :";
			this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// StartDateLabel
			// 
			this.StartDateLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.StartDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.StartDateLabel.Location = new System.Drawing.Point(60, 79);
			this.StartDateLabel.Name = "StartDateLabel";
			this.StartDateLabel.Size = new System.Drawing.Size(70, 20);
			this.StartDateLabel.TabIndex = 38;
			this.StartDateLabel.Text = "Start Date :";
			this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// GenerateButton
			// 
			this.GenerateButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Right);
			this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.GenerateButton.Location = new System.Drawing.Point(120, 210);
			this.GenerateButton.Name = "GenerateButton";
			this.GenerateButton.Size = new System.Drawing.Size(80, 25);
			this.GenerateButton.TabIndex = 3;
			this.GenerateButton.Text = "Generate";
			this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
			// 
			// UserLabl
			// 
			this.UserLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.UserLabl.Location = new System.Drawing.Point(10, 20);
			this.UserLabl.Name = "UserLabl";
			this.UserLabl.Size = new System.Drawing.Size(55, 20);
			this.UserLabl.TabIndex = 43;
			this.UserLabl.Text = "User :";
			this.UserLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UsersComboBox
			// 
			this.UsersComboBox.Location = new System.Drawing.Point(75, 20);
			this.UsersComboBox.Name = "UsersComboBox";
			this.UsersComboBox.Size = new System.Drawing.Size(190, 21);
			this.UsersComboBox.TabIndex = 2;
			this.UsersComboBox.SelectedIndexChanged += new System.EventHandler(this.UserComboBox_SelectedIndexChanged);
			// 
			// UserGroupBox
			// 
			this.UserGroupBox.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.UserGroupBox.Controls.Add(this.UserLabl);
			this.UserGroupBox.Controls.Add(this.UsersComboBox);
			this.UserGroupBox.Location = new System.Drawing.Point(10, 140);
			this.UserGroupBox.Name = "UserGroupBox";
			this.UserGroupBox.Size = new System.Drawing.Size(280, 55);
			this.UserGroupBox.TabIndex = 45;
			this.UserGroupBox.TabStop = false;
			// 
			// SuhCRM
			// 
			this.AcceptButton = this.GenerateButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(299, 240);
			this.ControlBox = false;
			this.Controls.Add(this.UserGroupBox);
			this.Controls.Add(this.ReportNameGroupBox);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.EndDateTimePicker);
			this.Controls.Add(this.StartDateTimePicker);
			this.Controls.Add(this.EndDateLabel);
			this.Controls.Add(this.StartDateLabel);
			this.Controls.Add(this.GenerateButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MinimumSize = new System.Drawing.Size(295, 258);
			this.Name = "SuhCRM";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Reports";
			this.ReportNameGroupBox.ResumeLayout(false);
			this.UserGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Maps mReportName to the text shown in the title label; an unmapped value leaves the
		/// label empty.
		/// </summary>
		private void getReportName()
		{
			mReportDisplayName = "";
			switch (this.mReportName)
			{
				case SuhCRM.ReportName.Contacts:
					this.mReportDisplayName = "Contacts";
					break;
				case SuhCRM.ReportName.TasksAll:
					this.mReportDisplayName = "All Tasks";
					break;
				case SuhCRM.ReportName.TasksPending:
					this.mReportDisplayName = "Pending Tasks";
					break;
				case SuhCRM.ReportName.TasksCompleted:
					this.mReportDisplayName = "CompletedTasks";
					break;
				case SuhCRM.ReportName.TasksCancelled:
					this.mReportDisplayName = "Cancelled Tasks";
					break;
				case SuhCRM.ReportName.TasksOutstanding:
					this.mReportDisplayName = "Outstanding Tasks";
					// This hide is undone by the reset at the top of loadControls, which then
					// hides the same two controls again for this report.
					this.EndDateLabel.Visible = this.EndDateTimePicker.Visible = false;
					break;
				case SuhCRM.ReportName.CampaignList:
					this.mReportDisplayName = "Campaign Income";
					break;
				case SuhCRM.ReportName.CampaignDetailedList:
					this.mReportDisplayName = "Detailed Campaign Income";
					break;
				default:
					break;
			}

			this.ReportNameLabl.Text = this.mReportDisplayName;
		}

		/// <summary>
		/// Sets which inputs are visible for the report kind and fills the user combo only for task
		/// reports. For Contacts nothing is filled, so mUserComboBoxID stays -1.
		/// </summary>
		private void loadControls()
		{
			// Starts from all four date controls visible so each case only needs to hide what it
			// does not use.
			StartDateLabel.Visible = EndDateLabel.Visible = StartDateTimePicker.Visible =  EndDateTimePicker.Visible = true;

			switch(this.mReportName)
			{
				case SuhCRM.ReportName.TasksAll:
				case SuhCRM.ReportName.TasksPending:
				case SuhCRM.ReportName.TasksCompleted:
				case SuhCRM.ReportName.TasksCancelled:
					this.loadUserComboBox();
					break;
				case SuhCRM.ReportName.TasksOutstanding:
					// Outstanding tasks use the end of today as the upper bound in printReport, so
					// the end date input is hidden.
					this.EndDateLabel.Visible = this.EndDateTimePicker.Visible = false;
					this.loadUserComboBox();
					break;
				case SuhCRM.ReportName.CampaignList:
				case SuhCRM.ReportName.CampaignDetailedList:
					// Campaign queries take no user filter, so the user group is hidden and
					// mUserComboBoxID stays at -1.
					this.UserGroupBox.Visible = false;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sets the per-column number format, font size 8, alignment and width for the report's
		/// layout, before any cell is written. Each block configures column mCol and then
		/// post-increments it in the width call, so the blocks must stay in the same order as the
		/// headers in printTaskHeader or printCampaignHeader. mCol is left one past the last
		/// column; every later writer resets it.
		/// </summary>
		private void setFormatting()
		{
			switch (this.mReportName)
			{
				// Eleven columns, matching the non-pending task header: name, type, status, due
				// date, due time, completed date, completed time, group flag, campaign, contact
				// and comment. "@" marks a column as text.
				case SuhCRM.ReportName.TasksAll:
				case SuhCRM.ReportName.TasksCompleted:
				case SuhCRM.ReportName.TasksOutstanding:
				case SuhCRM.ReportName.TasksCancelled:
					this.mCol = 1; //Task Name (SdTasks.Name)
					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 15);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					// Due date column; the date format "dd MM yy" differs from the "dd MMMM yy"
					// used for the completed date two columns later.
					this.mExcelView.setColFormat(this.mCol, "dd MM yy");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "dd MMMM yy"); 
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 6);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 15);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 15);
					break;
				// Nine columns, because pending tasks have no completed date and time; this
				// matches the shorter header and row written when mReportName is TasksPending.
				case SuhCRM.ReportName.TasksPending:
					this.mCol = 1; //Task Name (SdTasks.Name)
					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 15);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					// Unlike the other blocks, the date format here goes to one cell (row mRow,
					// still 1 at this point) through setCellFormat; font, alignment and width are
					// still applied to the whole column.
					this.mExcelView.setCellFormat(this.mRow, this.mCol, "dd MMMM yy"); 
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 6);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 15);


					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 11);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 15);
					break;
				// Seven columns, matching printCampaignHeader. The detailed report also writes its
				// reservation rows into columns 2 to 7 of this same layout.
				case SuhCRM.ReportName.CampaignList:
				case SuhCRM.ReportName.CampaignDetailedList:
					this.mCol = 1; //Campaign Name
					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 15);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 25);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 10);

					// Start date column; no alignment call is made for it, so it keeps whatever
					// alignment the sheet gives by default.
					this.mExcelView.setColFormat(this.mCol, "dd MMMM yy"); 
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColWidth(this.mCol++, 10);

					this.mExcelView.setColFormat(this.mCol, "dd MMMM yy"); 
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 10);

					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
					this.mExcelView.setColWidth(this.mCol++, 10);

					// Amount column, right-aligned so the totals line up.
					this.mExcelView.setColFormat(this.mCol, "@");
					this.mExcelView.setColFontSize(this.mCol, 8);
					this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
					this.mExcelView.setColWidth(this.mCol++, 10);
					break;
				default:
					break;
			}//end - switch-case
		}

		/// <summary>
		/// Refills the combo with "&lt; ALL &gt;" at index 0 followed by each active cached user in
		/// cache order. Inserting at a running index i appends in that order. BeginUpdate and
		/// EndUpdate hold back repainting while items are added.
		/// </summary>
		private void loadUserComboBox()
		{
			int i;
			// A struct, so each Insert stores a boxed copy; reusing this one variable for every
			// user does not change items already added.
			myComboBoxItem lstControlItem;
			lstControlItem = new myComboBoxItem();

			this.UsersComboBox.BeginUpdate();

			this.UsersComboBox.Items.Clear();

			lstControlItem.mID = -1;
			lstControlItem.mDesc = "< ALL >";
			this.UsersComboBox.Items.Insert(0, lstControlItem);

			i = 1;
			foreach(SdlUser v in SdlCache.Users)
			{
				if(v.IsActive)
				{
					lstControlItem.mID = v.UserID;
					lstControlItem.mDesc = SdlCache.DisplayName(v.UserID);
					this.UsersComboBox.Items.Insert(i++, lstControlItem);
				}
			}

			this.UsersComboBox.EndUpdate();
			// Selecting index 0 raises SelectedIndexChanged, which sets mUserComboBoxID to -1, so
			// the form starts with all users.
			this.UsersComboBox.SelectedIndex = 0;
		}





		/// <summary>
		/// Writes the active venue name in bold, size 10, at the current row (row 1 on Generate),
		/// then moves to the next row.
		/// </summary>
		private void printEstHeaderInfo()
		{
			this.mCol = 1;

			this.mExcelView.setRowFontBold(this.mRow);
			this.mExcelView.setRowFontSize(this.mRow, 10);
			this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.ActiveVenueName);
			this.mRow++;
		}

		/// <summary>
		/// Writes two bold rows: the report title and a "Generated on" line stamped with the
		/// current local time. The next writer then starts on the row below them.
		/// </summary>
		private void printReportName(string pReportString)
		{
			this.mCol = 1;

			this.mExcelView.setRowFontBold(this.mRow);
			this.mExcelView.setCellValue(this.mRow, this.mCol, pReportString);
			this.mRow++;

			this.mExcelView.setRowFontBold(this.mRow);
			this.mExcelView.setCellValue(this.mRow, this.mCol, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
			this.mRow++;
		}

		/// <summary>
		/// Writes the bold task column labels on the current row, then moves down one row with mCol
		/// back at 1. The labels must match, in order, both the setFormatting columns and the cells
		/// getTasks writes. Pending reports skip the two completed columns, giving 9 labels instead
		/// of 11.
		/// </summary>
		private void printTaskHeader()
		{
			this.mCol = 1;

			this.mExcelView.setRowFontBold(this.mRow);
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Task Name");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Task Type");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Task Status");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Due Date");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Time");

			if(this.mReportName != SuhCRM.ReportName.TasksPending)
			{
				this.mExcelView.setCellValue(this.mRow, this.mCol++, "Completed Date");
				this.mExcelView.setCellValue(this.mRow, this.mCol++, "Time");
			}

			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Group Task");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Campaign Name");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Contact");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Comment");

			this.mCol = 1;
			this.mRow++;

		}

		/// <summary>
		/// Writes the seven bold campaign labels in the same order as the values getCampaignInfo
		/// writes, then moves down one row.
		/// </summary>
		private void printCampaignHeader()
		{
			this.mCol = 1;

			this.mExcelView.setRowFontBold(this.mRow);
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Name");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Description");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Status");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Start Date");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "End Date");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Bookings");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount");

			this.mCol = 1;
			this.mRow++;
		}

		/// <summary>
		/// Writes the reservation labels one column to the right, in columns 2 to 7, so they sit
		/// beside the campaign layout. This matches getCampaignResInfo, which starts each row at
		/// column 2.
		/// </summary>
		private void printCampaignResHeader()
		{
			this.mCol = 1;

			this.mExcelView.setRowFontBold(this.mRow);
			// Leaves column 1 empty so the reservation block appears indented under its campaign
			// row.
			this.mCol++;
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Contact");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Folio");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Arrival");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Departure");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Pax");
			this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount");

			this.mCol = 1;
			this.mRow++;
		}

		/// <summary>
		/// Runs the queries for the form's report kind and writes their sections below the title
		/// rows. The switch reads the field this.mReportName.
		/// </summary>
		private void printReport(SuhCRM.ReportName mReportName)
		{
			string sWhereStr = "";
			string sOrderStr = "";
			int[] mCampaignIdList = null;

			switch (this.mReportName)
			{
				case SuhCRM.ReportName.TasksAll:

					// Loops over the cached users and skips inactive ones. With "< ALL >" chosen,
					// getTasks runs once per active user, and each user with matching tasks gets a
					// section. With a specific user chosen, the first active user's pass filters
					// on the chosen ID and then returns, so exactly one query runs. Example: 3
					// active users and "< ALL >" give 3 queries and up to 3 sections.
					foreach (SdlUser v in JalvaVel.SdlCache.Users)
					{

						if(v.IsActive)
						{
							if (this.mUserComboBoxID > 0)
							{
								// sWhereStr is assigned, not appended, on each pass, so one user's
								// filter never carries into the next query.
								sWhereStr = "SdTasks.UserID = " + this.mUserComboBoxID.ToString() + " AND " ;
							}
							else
							{
								sWhereStr = "SdTasks.UserID = " + v.UserID.ToString() + " AND ";
							}

							// @Date1 and @Date2 are bound to the date arguments inside getTasks.
							// This report filters only on due date, with no status condition.
							sWhereStr += " SdTasks.DueDate >= @Date1 AND SdTasks.DueDate <= @Date2 ";
							// Groups the rows by status and then type, so mixed-status tasks in
							// the window come out clustered.
							sOrderStr = " ORDER BY SdTasks.TaskStatus, SdTasks.TaskType, SdTasks.DueDate, SdTasks.CompletedDate ";

							this.getTasks(this.mReportName, this.mStartDate, this.mEndDate, sWhereStr, sOrderStr);

							if(this.mUserComboBoxID>0)
							{
								// A specific user needs only one query, so the loop stops here
								// instead of repeating the same filter for every active user.
								return;
							}

						}//end - if(v.IsActive)
					}//end-foreach

					break;
				case SuhCRM.ReportName.TasksPending:

					foreach(SdlUser v in JalvaVel.SdlCache.Users)
					{

						if(v.IsActive)
						{
							if (this.mUserComboBoxID > 0)
							{
								sWhereStr = "SdTasks.UserID = " + this.mUserComboBoxID.ToString() + " AND " ;
							}
							else
							{
								sWhereStr = "SdTasks.UserID = " + v.UserID.ToString() + " AND ";
							}

							sWhereStr = sWhereStr + " SdTasks.DueDate >= @Date1 AND "
								+ "SdTasks.DueDate <= @Date2 AND " + "SdTasks.TaskStatusID = " + ((int) TaskStatusesConsts.Pending).ToString();
							sOrderStr = " ORDER BY SdTasks.DueDate, SdTasks.CompletedDate ";

							getTasks(this.mReportName, this.mStartDate, this.mEndDate, sWhereStr, sOrderStr);

							if(this.mUserComboBoxID>0)
							{
									return;
							}

						}//end - if(v.IsActive)
					}//end-foreach

					break;
				case SuhCRM.ReportName.TasksCompleted:

					foreach(SdlUser v in JalvaVel.SdlCache.Users)
					{

						if(v.IsActive)
						{
							if (this.mUserComboBoxID > 0)
							{
								sWhereStr = "SdTasks.UserID = " + this.mUserComboBoxID.ToString() + " AND ";
							}
							else
							{
								sWhereStr = "SdTasks.UserID = " + v.UserID.ToString() + " AND ";
							}

							// Completed tasks are selected by completion date within the window,
							// not by due date.
							sWhereStr = sWhereStr + " SdTasks.CompletedDate >= @Date1 AND "
								+ "SdTasks.CompletedDate <= @Date2 AND " + "SdTasks.TaskStatusID = " + ((int) TaskStatusesConsts.Completed).ToString();
							sOrderStr = " ORDER BY SdTasks.DueDate, SdTasks.CompletedDate ";

							getTasks(this.mReportName, this.mStartDate, this.mEndDate, sWhereStr, sOrderStr);

							if(this.mUserComboBoxID>0)
							{
								return;
							}

						}//end - if(v.IsActive)
					}//end-foreach

					break;
				case SuhCRM.ReportName.TasksCancelled:

					foreach(SdlUser v in JalvaVel.SdlCache.Users)
					{

						if(v.IsActive)
						{
							if (this.mUserComboBoxID > 0)
							{
								sWhereStr = "SdTasks.UserID = " + this.mUserComboBoxID.ToString() + " AND ";
							}
							else
							{
								sWhereStr = "SdTasks.UserID = " + v.UserID.ToString() + " AND ";
							}

							sWhereStr = sWhereStr + " SdTasks.DueDate >= @Date1 AND "
								+ "SdTasks.DueDate <= @Date2 AND " + "SdTasks.TaskStatusID = " + ((int) TaskStatusesConsts.Cancelled).ToString();
							sOrderStr = " ORDER BY SdTasks.DueDate, SdTasks.CompletedDate ";

							getTasks(this.mReportName, this.mStartDate, this.mEndDate, sWhereStr, sOrderStr);


							if(this.mUserComboBoxID>0)
							{
								return;
							}
						}//end - if(v.IsActive)
					}//end-foreach

					break;
				case SuhCRM.ReportName.TasksOutstanding:

					foreach(SdlUser v in JalvaVel.SdlCache.Users)
					{

						if(v.IsActive)
						{
							if (this.mUserComboBoxID > 0)
							{
								sWhereStr = "SdTasks.UserID = " + this.mUserComboBoxID.ToString() + " AND ";
							}
							else
							{
								sWhereStr = "SdTasks.UserID = " + v.UserID.ToString() + " AND ";
							}


							sWhereStr = sWhereStr + " SdTasks.DueDate >= @Date1 AND "
								+ "SdTasks.DueDate <= @Date2 AND " + "SdTasks.TaskStatusID = " + ((int) TaskStatusesConsts.Pending).ToString();
							sOrderStr = " ORDER BY SdTasks.DueDate, SdTasks.CompletedDate ";
							// The upper bound is the last second of today instead of mEndDate,
							// because the end date input is hidden for this report.
							getTasks(this.mReportName, this.mStartDate, DateTime.Today.AddDays(1).AddSeconds(-1), sWhereStr, sOrderStr);

							if(this.mUserComboBoxID>0)
							{
									return;
							}

						}//end - if(v.IsActive)
					}//end-foreach

					break;
				case SuhCRM.ReportName.CampaignList:

					// Returns null when no campaign matches, in which case nothing follows the
					// title rows.
					mCampaignIdList = this.getDistinctIDs(this.mStartDate, this.mEndDate);

					if (mCampaignIdList != null)
					{
						for (int i = 0; i < mCampaignIdList.Length; i++)
						{
							// Leaves a blank row before each campaign block.
							this.mRow++;
							this.printCampaignHeader();
							this.getCampaignInfo(mCampaignIdList[i]);
						}
					}

					break;
				case SuhCRM.ReportName.CampaignDetailedList:

					mCampaignIdList = this.getDistinctIDs(this.mStartDate, this.mEndDate);

					if (mCampaignIdList != null)
					{
						for (int i = 0; i < mCampaignIdList.Length; i++)
						{
							this.mRow++;
							this.printCampaignHeader();
							this.getCampaignInfo(mCampaignIdList[i]);

							// The reservation header always follows the campaign row, even when
							// the campaign has no reservations.
							this.printCampaignResHeader();
							if(!getCampaignResInfo(mCampaignIdList[i]))
							{
								// With no reservation rows the message lands on the row just below
								// the reservation header. mRow is not advanced here, so the next
								// campaign's leading mRow++ moves past it and no blank row appears
								// between them.
								mCol = 2;
								mExcelView.setCellValue(this.mRow, this.mCol, "No Details to Display");
							}
						}
					}
					
					break;
				default:
					break;

			}//end-switch
		}

		/// <summary>
		/// Runs one task query with the given WHERE and ORDER BY fragments and writes the rows at
		/// the cursor. pWhereStr must be a complete condition, since it follows WHERE directly. The
		/// result columns are, in order: user name, task name, type, status, due date, completed
		/// date, parent task ID, campaign name, contact name and comment. The write loop reads
		/// these by index 0 to 9, so reordering the SELECT shifts every cell.
		/// </summary>
		private void getTasks(SuhCRM.ReportName mReportName, DateTime pDate1, DateTime pDate2, string pWhereStr, string pOrderByStr)
		{
			string sSqlString1;

			DataTable lstDataTable;
			bool lstIndicator = false;
			this.mCol = 1;

			try
			{
				// The contacts table name comes from SdlCache.GetSharedTableName, while the other
				// tables are named directly. The user's name is looked up through
				// SdUsers.ContactID.
				sSqlString1 = "SELECT "
					+ "(SELECT (C.Lastname + ' ' + C.Firstname) FROM "  + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE C.ContactID=(SELECT TOP 1 SdUsers.ContactID FROM SdUsers (NOLOCK) WHERE SdTasks.UserID = SdUsers.UserID)) AS UserName,  "
					+ "SdTasks.Name,  "
					+ "(SELECT SlTaskTypes.Name FROM SlTaskTypes (NOLOCK)  "
					+ "WHERE SdTasks.TaskTypeID = SlTaskTypes.TaskTypeID) AS TaskType,  "
					+ "(SELECT SlTaskStatuses.Name FROM SlTaskStatuses (NOLOCK) WHERE SlTaskStatuses.TaskStatusID = SdTasks.TaskStatusID) AS TaskStatus,  "
					+ "SdTasks.DueDate,  "
					+ "SdTasks.CompletedDate,  "
					+ "SdTasks.ParentTaskID,  "
					+ "(SELECT SdCampaigns.Name FROM SdCampaigns (NOLOCK)  "
					+ "WHERE SdCampaigns.CampaignID = SdTasks.CampaignID) AS CampaignName,  "
					+ "(SELECT (C.Lastname + ' ' + C.Firstname) FROM "  + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE C.ContactID = SdTasks.ContactID) ,  "
					+ "SdTasks.Comment  "
					+ "FROM SdTasks (NOLOCK)  "
					+ "WHERE " + pWhereStr
					+ pOrderByStr;

				DBParam lstDBParam;
				List<DBParam> lstDBParameters;
				// Binds the two date placeholders used by every WHERE fragment from printReport.
				// @Date1 is the lower and @Date2 the upper bound, both inclusive.
				lstDBParameters = new List<DBParam>(2);
				lstDBParam = new DBParam();
				lstDBParam.Name = "@Date1";
				lstDBParam.DBType = DbType.DateTime;
				lstDBParam.Value = pDate1;
				lstDBParameters.Add(lstDBParam); 
				lstDBParam = new DBParam();
				lstDBParam.Name = "@Date2";
				lstDBParam.DBType = DbType.DateTime;
				lstDBParam.Value = pDate2;
				lstDBParameters.Add(lstDBParam); 

				lstDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sSqlString1, lstDBParameters));

				foreach(DataRow v in lstDataTable.Rows)
				{

					// On the first row only, writes a blank row, the bold user name from column 0
					// and the task header. A user with no matching tasks therefore adds nothing to
					// the sheet.
					if(!lstIndicator)
					{
						mCol = 1;

						this.mRow++;
						this.mExcelView.setRowFontBold(this.mRow);
						this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[0]).Trim());

						this.mRow++;
						this.printTaskHeader();

						lstIndicator = true;
					}

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[1]).Trim());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[2]).Trim());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[3]).Trim());
					this.mCol++;

					// The due date is split into two text cells, date then time, using the current
					// culture's short formats; these fill the Due Date and Time columns.
					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(v[4]).ToShortDateString());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(v[4]).ToShortTimeString());
					this.mCol++;

					// Skipped for pending reports so the cells stay aligned with the 9-column
					// header.
					if(this.mReportName != SuhCRM.ReportName.TasksPending)
					{
						this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(v[5]).ToShortDateString());
						this.mCol++;

						this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(v[5]).ToShortTimeString());
						this.mCol++;
					}

					// A positive parent task ID marks the task as part of a group; otherwise the
					// cell says "No".
					if(SdlDB.SQLGetId(v[6])>0)
					{
						this.mExcelView.setCellValue(this.mRow, this.mCol, "Yes");
					}
					else
					{
						this.mExcelView.setCellValue(this.mRow, this.mCol, "No");
					}
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[7]).Trim());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[8]).Trim());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[9]).Trim());
					this.mCol++;

					// Moves to the next row and back to column 1, so each task takes exactly one
					// row.
					this.mRow++;
					mCol = 1;
				}//end - Loop
			}

				catch(Exception lstException)
			{
				// Rewraps any failure as a plain Exception with the same message and the original
				// as its inner exception. Rows already written stay in the sheet.
				throw new Exception(lstException.Message, lstException);
			}
		}

		/// <summary>
		/// Returns the IDs of campaigns whose task due dates overlap the window, ordered by
		/// campaign name, or null when there are none. A campaign qualifies when its latest due
		/// date is on or after the start day and its earliest is on or before pDate2. Example:
		/// tasks due on days 5 to 20 and a window of days 10 to 12 give 20 &gt;= 10 and 5 &lt;= 12,
		/// so the campaign is included. Campaigns with no tasks have NULL MAX and MIN and never
		/// match. A count query runs first to size the array.
		/// </summary>
		private int[] getDistinctIDs(DateTime pDate1, DateTime pDate2)
		{
			int lstIndicator2 = 0;
			int lstIndicator1 = 0;
			int[] lstCampaignIdList = null;

			string sSqlString1;
			sSqlString1 = "SELECT COUNT( DISTINCT SdCampaigns.CampaignID )  "
				+ "FROM SdCampaigns (NOLOCK)  "
				+ "WHERE  "
				+ "(SELECT MAX (SdTasks.DueDate) FROM SdTasks (NOLOCK) WHERE SdTasks.CampaignID = SdCampaigns.CampaignID) >= @DateArrival AND "
				+ "(SELECT MIN (SdTasks.DueDate) FROM SdTasks (NOLOCK) WHERE SdTasks.CampaignID = SdCampaigns.CampaignID) <= @DateDepart ";

			try
			{
				DBParam lstDBParam;
				List<DBParam> lstDBParameters;
				lstDBParameters = new List<DBParam>(2);
				lstDBParam = new DBParam();
				lstDBParam.Name = "@DateArrival";
				lstDBParam.DBType = DbType.DateTime;
				lstDBParam.Value = pDate1.Date;
				lstDBParameters.Add(lstDBParam); 
				lstDBParam = new DBParam();
				lstDBParam.Name = "@DateDepart";
				lstDBParam.DBType = DbType.DateTime;
				lstDBParam.Value = pDate2;
				lstDBParameters.Add(lstDBParam); 

				foreach (System.Data.DataRow lstDataRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sSqlString1, lstDBParameters)).Rows)
				{
					// The count is taken only when the value arrives as an Int32; otherwise
					// lstIndicator1 stays 0 and the method returns null.
					if (lstDataRow[0].GetType() == System.Type.GetType("System.Int32"))
					{
						lstIndicator1 = System.Convert.ToInt32(lstDataRow[0]);
					}
				}
			}
			catch (System.Exception lstException)
			{
				throw new System.Exception(lstException.Message, lstException);
			}

			// A zero count returns null rather than an empty array, which printReport checks
			// before looping.
			if (lstIndicator1 > 0)
			{
				sSqlString1 = "SELECT DISTINCT "
					+ " SdCampaigns.CampaignID, "
					+ " SdCampaigns.Name "
					+ " FROM SdCampaigns (NOLOCK) "
					+ " WHERE "
					+ "(SELECT MAX (SdTasks.DueDate) FROM SdTasks (NOLOCK) WHERE SdTasks.CampaignID = SdCampaigns.CampaignID) >= @DateArrival AND "
					+ "(SELECT MIN (SdTasks.DueDate) FROM SdTasks (NOLOCK) WHERE SdTasks.CampaignID = SdCampaigns.CampaignID) <= @DateDepart "
					+ " ORDER BY SdCampaigns.Name ";

				try
				{
					DBParam lstDBParam;
					List<DBParam> lstDBParameters;
					lstDBParameters = new List<DBParam>(2);
					lstDBParam = new DBParam();
					lstDBParam.Name = "@DateArrival";
					lstDBParam.DBType = DbType.DateTime;
					lstDBParam.Value = pDate1.Date;
					lstDBParameters.Add(lstDBParam); 
					lstDBParam = new DBParam();
					lstDBParam.Name = "@DateDepart";
					lstDBParam.DBType = DbType.DateTime;
					lstDBParam.Value = pDate2;
					lstDBParameters.Add(lstDBParam); 

					DataTable lstDataTable = (SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sSqlString1, lstDBParameters)));
					// The array length comes from the first query, and each row of the second
					// fills the next slot. Both queries use the same filter, so normally every
					// slot is filled. Fewer rows leave trailing zeros; more rows throw when
					// writing past the end, and the catch below rethrows that.
					lstCampaignIdList = new int[lstIndicator1];

					foreach (DataRow lstDataRow in lstDataTable.Rows)
					{
						lstCampaignIdList[lstIndicator2] = SdlDB.SQLGetId(lstDataRow[0]);
						lstIndicator2++;
					}
				}
				catch (Exception lstException)
				{
					throw new Exception(lstException.Message, lstException);
				}
			}

			return lstCampaignIdList;
		}

		/// <summary>
		/// Writes one summary row for the campaign, if the ID matches, at the current row and moves
		/// down. The row holds name, description, status, first and last task due dates, the count
		/// of active reservations sharing the campaign's ReferalID, and the summed transaction
		/// amount. The amount only counts uncancelled transactions on active reservations at the
		/// active venue whose product type is the IsCategory type.
		/// </summary>
		private void getCampaignInfo(int pCampaignID)
		{
			this.mCol = 1;
			try
			{
				string sSqlString1;

				sSqlString1 = "SELECT  "
					+ " SdCampaigns.Name,  "
					+ " SdCampaigns.Description,  "
					+ " (SELECT SlCampaignStatuses.Name FROM SlCampaignStatuses (NOLOCK) "
					+ " WHERE SlCampaignStatuses.CampaignStatusID = SdCampaigns.CampaignStatusID) AS CampaignStatus, "
					+ " (SELECT MIN (SdTasks.DueDate) FROM SdTasks (NOLOCK)  "
					+ " WHERE SdTasks.CampaignID = SdCampaigns.CampaignID) AS StartDate , "
					+ " (SELECT MAX (SdTasks.DueDate) FROM SdTasks (NOLOCK)  "
					+ " WHERE SdTasks.CampaignID = SdCampaigns.CampaignID) AS EndDate, "
					+ " (SELECT COUNT (*)  "
					+ " FROM SdReservations (NOLOCK)  "
					+ " WHERE  "
					+ " SdReservations.ReferalID = SdCampaigns.ReferalID AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) + " ) AS ResCount, "
					+ "(SELECT SUM(SdTransactions.Amount)  "
					+ "FROM SdTransactions (NOLOCK)  "
					+ "INNER JOIN SdReservations (NOLOCK) ON SdTransactions.ProductID  = SdReservations.ProductID  "
					+ "INNER JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID  = SdlProducts.ProductID "
					+ "INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID (NOLOCK) "
					+ "WHERE  "
					+ "SdlProductTypes.ProductTypeType=" + ((int) ProductTypeTypes.IsCategory).ToString() + " AND "
					+ "SdCampaigns.ReferalID      = SdReservations.ReferalID  AND "
					+ "SdReservations.IsActive    = " + SdlDB.SQLBoolean(true) + " AND "
					+ "SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND "
					+ "SdTransactions.ReservationID    = SdReservations.ReservationID  AND "
					+ "SdTransactions.Cancel_TransactionID IS NULL AND "
					+ "SdTransactions.ProductID IS NOT NULL AND "
					+ "SdTransactions.ReservationID IS NOT NULL  AND "
					+ "SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " ) AS Balance "
					+ "FROM SdCampaigns (NOLOCK)  "
					+ "WHERE  "
					+ "SdCampaigns.CampaignID = " + pCampaignID.ToString();


				foreach (DataRow v in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sSqlString1)).Rows)
				{

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[0]).Trim());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[1]).Trim());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[2]).Trim());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(v[3]).ToShortDateString());
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(v[4]).ToShortDateString());
					this.mCol++;

					// When SQLGetId gives -1 the cell gets 0; otherwise it gets the raw
					// reservation count.
					this.mExcelView.setCellValue(this.mRow, this.mCol, (SdlDB.SQLGetId(v[5]) == -1) ? 0 : Convert.ToInt32(v[5]));
					this.mCol++;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDecimal(v[6]));
					this.mCol++;

					this.mRow++;
					this.mCol = 1;	

				}//end - Loop


			}
			catch (Exception lstException)
			{
				throw new Exception(lstException.Message, lstException);
			}
		}

		/// <summary>
		/// Writes one row per active reservation at the active venue linked to the campaign through
		/// a shared ReferalID. Rows are ordered by arrival, departure and contact name, and fill
		/// columns 2 to 7 from the current row. Returns true if at least one row was written, so
		/// printReport can write its "No Details to Display" message otherwise.
		/// </summary>
		private bool getCampaignResInfo(int pCampaignID)
		{
			bool lstIndicator = false;
			this.mCol = 1;

			try
			{
				string sSqlString1;

				// The guest count is Adults + Child1 + Child2 + Child3, and the balance uses the
				// same transaction filters as the campaign total, limited to this reservation.
				sSqlString1 = "SELECT  "
					+ " (SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID) AS Contact, "
					+ " SdReservations.ReservationID AS ResID, "
					+ " SdReservations.DateArrival, "
					+ " SdReservations.DateDepart, "
					+ " (SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3),  "
					+ "(SELECT SUM(SdTransactions.Amount)  "
					+ "FROM SdTransactions (NOLOCK)  "
					+ "INNER JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID  = SdlProducts.ProductID "
					+ "INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID (NOLOCK) "
					+ "WHERE  "
					+ "SdlProductTypes.ProductTypeType=" + ((int) ProductTypeTypes.IsCategory).ToString() + " AND "
					+ "SdReservations.IsActive    = " + SdlDB.SQLBoolean(true) + " AND "
					+ "SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND "
					+ "SdTransactions.ReservationID = SdReservations.ReservationID  AND "
					+ "SdTransactions.Cancel_TransactionID IS NULL AND "
					+ "SdTransactions.ProductID IS NOT NULL AND "
					+ "SdTransactions.ReservationID IS NOT NULL  AND "
					+ "SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " ) AS Balance "
					+ "FROM SdReservations (NOLOCK) "
					+ "INNER JOIN SdCampaigns  (NOLOCK) ON  SdCampaigns.ReferalID = SdReservations.ReferalID (NOLOCK) "
					+ "WHERE "
					+ "SdReservations.IsActive    = " + SdlDB.SQLBoolean(true) + " AND "
					+ "SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND "
					+ "SdCampaigns.CampaignID = " + pCampaignID.ToString() + " "
					+ "ORDER BY SdReservations.DateArrival, SdReservations.DateDepart, Contact ";

				foreach (DataRow v in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sSqlString1)).Rows)
				{
					lstIndicator = true;
					// Column 1 is left empty on every reservation row so the block lines up under
					// the indented header.
					this.mCol = 2;

					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(v[0]).Trim());
					this.mCol++;
					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetId(v[1]));
					this.mCol++;
					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(v[2]).ToShortDateString());
					this.mCol++;
					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(v[3]).ToShortDateString());
					this.mCol++;
					// A negative guest total is written as the text "0" instead of the number.
					if (Convert.ToInt16(v[4]) > -1)
					{
						this.mExcelView.setCellValue(this.mRow, this.mCol, Convert.ToInt16(v[4]));
					}
					else
					{
						this.mExcelView.setCellValue(this.mRow, this.mCol, "0");
					}
					this.mCol++;
					this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDecimal(v[5]));
					this.mCol++;

					this.mRow++;
					this.mCol = 2;	

				}//end - Loop

			}
			catch (Exception lstException)
			{
				throw new Exception(lstException.Message, lstException);
			}

			return lstIndicator;
		}

		/// <summary>
		/// Builds the whole report in a fresh sheet and shows it; nothing happens when SdlDB is not
		/// active. Order matters: the cursor and dates are set first, then column formats, then the
		/// venue row (row 1), the two title rows (rows 2 and 3) and finally the report body from
		/// row 4.
		/// </summary>
		private void GenerateButton_Click(object sender, System.EventArgs e)
		{
			Cursor lstCursor;

			if(!SdlDB.Active)
				return;

			lstCursor = this.Cursor;

			this.Cursor = Cursors.WaitCursor;

			// The sheet is named after the enum value, for example "TasksAll", not the display
			// name.
			mExcelView = new ClosedXML(mReportName.ToString());

			this.mCol = this.mRow = 1;

            // Drops the time-of-day the picker may carry, so the window starts at midnight of the
            // start day.
            this.mStartDate = this.StartDateTimePicker.Value.Date;
            // Example: an end date of day D gives D 23:59:59, so tasks due at any time on day D
            // pass the <= @Date2 test.
            this.mEndDate = this.EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

			this.setFormatting();
			printEstHeaderInfo();

				switch (this.mReportName)
				{
					case SuhCRM.ReportName.TasksAll:

						printReportName("All Due Tasks for the period " + this.mStartDate.Date.ToShortDateString() + " to " + this.mEndDate.Date.ToShortDateString());
						printReport(this.mReportName);
						break;
					case SuhCRM.ReportName.TasksPending:

						printReportName("Pending Tasks for the period " + this.mStartDate.Date.ToShortDateString() + " to " + this.mEndDate.Date.ToShortDateString());
						printReport(this.mReportName);
						break;
					case SuhCRM.ReportName.TasksCompleted:

						printReportName("CompletedTasks for the period " + this.mStartDate.Date.ToShortDateString() + " to " + this.mEndDate.Date.ToShortDateString());
						printReport(this.mReportName);
						break;
					case SuhCRM.ReportName.TasksOutstanding:

						printReportName("Outstanding Tasks for the period " + this.mStartDate.Date.ToShortDateString() + " to " + this.mEndDate.Date.ToShortDateString());
						printReport(this.mReportName);
						break;
					case SuhCRM.ReportName.TasksCancelled:

						printReportName("Cancelled Tasks for the period " + this.mStartDate.Date.ToShortDateString() + " to " + this.mEndDate.Date.ToShortDateString());
						printReport(this.mReportName);
						break;
					case SuhCRM.ReportName.CampaignList:

						printReportName("Campaign Income for the period " + this.mStartDate.Date.ToShortDateString() + " to " + this.mEndDate.Date.ToShortDateString());
						printReport(this.mReportName);
						break;
					case SuhCRM.ReportName.CampaignDetailedList:

						printReportName("Detailed Campaign Income for the period " + this.mStartDate.Date.ToShortDateString() + " to " + this.mEndDate.Date.ToShortDateString());
						printReport(this.mReportName);
						break;
					default:
						break;
				}

				// Called only after all rows are written, so the shown sheet holds the finished
				// report.
				this.mExcelView.showExcel();

			// Restores the cursor saved before the wait cursor was set.
			this.Cursor = lstCursor;
		}

		/// <summary>
		/// When the start moves to or past the end, the end is pulled up to equal the start, so the
		/// range never runs backwards.
		/// </summary>
		private void StartDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.EndDateTimePicker.Value <= this.StartDateTimePicker.Value)
			{
				// This assignment raises the end picker's handler. Its test then finds the end
				// equal to the start and sets the same value again.
				this.EndDateTimePicker.Value = this.StartDateTimePicker.Value;
			}
		}

		/// <summary>
		/// An end earlier than the start snaps back to the start, and an end equal to the start is
		/// reassigned its own value. The comparison includes time-of-day, but GenerateButton_Click
		/// uses only the date part.
		/// </summary>
		private void EndDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.EndDateTimePicker.Value <= this.StartDateTimePicker.Value)
			{
				this.EndDateTimePicker.Value = this.StartDateTimePicker.Value;
			}
		}

		/// <summary>
		/// Copies the chosen item's ID into mUserComboBoxID, or -1 for "&lt; ALL &gt;". With no
		/// selection the last value is kept.
		/// </summary>
		private void UserComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SuhCRM.myComboBoxItem lstControlItem;

			if(this.UsersComboBox.SelectedItem != null)
			{
				// Items are stored boxed, so the cast unboxes a copy of the struct that was
				// inserted in loadUserComboBox.
				lstControlItem = (SuhCRM.myComboBoxItem) this.UsersComboBox.SelectedItem;
				this.mUserComboBoxID = lstControlItem.mID;
			}
		}


	}
}
