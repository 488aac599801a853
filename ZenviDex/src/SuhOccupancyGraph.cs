/*
 * Builds an occupancy report for a chosen date range and set of reservation filters. Load fills
 * each filter list from SdlCache and then selects its "< ALL >" entry. Re-Calculate and Generate
 * both store the range in mStartDate and mEndDate, set mViewOnly, and call printOccInfo. That
 * method turns the control state into SQL filter fragments for getOccInfo, which runs two queries
 * per day and collects one OccItem per day. viewOccDetails puts totals on the form; Generate also
 * has printOccDetails and printGraph write a table and two line charts into a new mExcelView. mRow
 * and mCol are a shared sheet cursor that each print method moves on, and mInsertAt is a shared
 * insert position used only while lists are filled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using LanteLio;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// The constructor takes the report kind. loadControls reads it to set the title label, and
	/// GenerateButton_Click reads it to choose what to print.
	/// </summary>
	public class SuhOccupancyGraph : FormTemplate
	{
		/// <summary>
		/// OccupancyGraph is the only value, and it is the only case that loadControls and
		/// GenerateButton_Click act on.
		/// </summary>
		public enum ReportName
		{
			OccupancyGraph
		}

		/// <summary>
		/// Combo entry pairing an ID with display text. ID -1 is "&lt; ALL &gt;" (no filter) and -2
		/// is "&lt;Guest&gt;" (no account).
		/// </summary>
		public struct IDDescItem
		{
			public int mID;
			public string mDesc;

			public override string ToString()
			{
				// The ComboBox shows and sorts entries by this text, so surrounding spaces in a
				// cached name have no effect on the list.
				return mDesc.Trim();
			}
		}

		/// <summary>
		/// One day's figures. mMaxRooms and mMaxPax are that day's capacity after any complimentary
		/// deduction.
		/// </summary>
		public struct OccItem
		{
			public int mAdults;
			public int mChildren;
			/// <summary>
			/// getOccInfo fills this with COUNT(*) over the matching reservations, so every
			/// reservation that occupies the day counts as one room.
			/// </summary>
			public int mRooms;
			public int mMaxRooms;
			public int mMaxPax;
			/// <summary>
			/// Sum of that day's transaction amounts, read from the second query in getOccInfo.
			/// </summary>
			public decimal mAccValue;
		}

		/// <summary>
		/// A new workbook is created on each Generate click. Re-Calculate never reads it, because
		/// the mViewOnly path skips the Excel output.
		/// </summary>
		private ClosedXML mExcelView;
		/// <summary>
		/// Column part of the 1-based sheet cursor. Each print method sets it back to 1 before it
		/// writes a row.
		/// </summary>
		private int mCol = 1;
		/// <summary>
		/// Row part of the sheet cursor. After printOccDetails it points one row past the totals
		/// row, and printGraph relies on that.
		/// </summary>
		private int mRow = 1;
		/// <summary>
		/// Position for the next packComboBox insert. beginComboBoxUpdate resets it to 0, so list
		/// fills must not interleave, except for the paired fill in loadBookedByPayRespComboBox.
		/// </summary>
		private int mInsertAt;
		/// <summary>
		/// Midnight of the chosen start day. It is set by both button handlers before printOccInfo
		/// runs.
		/// </summary>
		private DateTime mStartDate;
		/// <summary>
		/// Last second of the chosen end day, so that the subtraction in getOccInfo yields one
		/// entry per calendar day.
		/// </summary>
		private DateTime mEndDate;
		private ReportName mReportName;
		/// <summary>
		/// Working copy that packComboBox rewrites for each entry. Because it is a value type,
		/// items already in a list are unaffected.
		/// </summary>
		private IDDescItem mComboItem;
		/// <summary>
		/// True for Re-Calculate and false for Generate. getOccInfo reads it to decide whether the
		/// Excel table and charts are written.
		/// </summary>
		private bool mViewOnly;
		private Button CloseButton;
		private Button GenerateButton;
		private Button RefreshButton;
		private ComboBox BusinessComboBox;
		private ComboBox NationalityComboBox;
		private ComboBox ResTypeComboBox;
		private ComboBox ResStatusComboBox;
		private ComboBox UserCatComboBox;
		private ComboBox ProductComboBox;
		private ComboBox PayRespComboBox;
		private ComboBox BookedByComboBox;
		private Label ResTypeLabl;
		private Label ResStatusLabl;
		private Label NationalityLabl;
		private Label BusinessLabl;
		private Label UserCatLabl;
		private Label BookedByLabl;
		private Label PayRespLabl;
		private Label EndDateLabl;
		private Label StartDateLabl;
		private Label ReportNameLabl;
		private DateTimePicker EndDateTimePicker;
		private DateTimePicker StartDateTimePicker;
		private GroupBox ReportNameGroupBox;
		private Label ValueLabl;
		private TextBox ValueTxt;
		private TextBox BedOccTxt;
		private Label BedOccLabl;
		private TextBox ChildNightTxt;
		private TextBox AdultNightTxt;
		private GroupBox Line2GroupBox;
		private Label ChildLabl;
		private Label AdultLabl;
		private TextBox BedNightsTxt;
		private TextBox RoomNightsTxt;
		private Label BedNightsLabl;
		private Label RoomNighsLabl;
		private TextBox RoomOccTxt;
		private Label RoomOccLabl;
		private TextBox TotalBedsTxt;
		private TextBox TotalRoomsTxt;
		private Button ResetButton;
		private Label TotalBedsLabl;
		private Label TotalRoomsLabl;
		/// <summary>
		/// Type selector with two lists. AccProductTypes holds the ticked types and applies when
		/// ProductCheckBox is unchecked. AllAccProductTypes applies when the box is checked and
		/// "&lt; ALL &gt;" is chosen.
		/// </summary>
		private FennolioProductTypeList AccProductTypes;
		private CheckBox ProductCheckBox;
		/// <summary>
		/// When unchecked, the queries in getOccInfo drop complimentary reservation types from the
		/// counts and lower each day's capacity by the complimentary usage.
		/// </summary>
		private CheckBox checkBoxInclCompTypes;

		/// <summary>
		/// Releases the designer component container before the base form disposes its controls.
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
		/// Only the layout is built here. The filter lists stay empty until the Load event runs
		/// loadControls.
		/// </summary>
		public SuhOccupancyGraph(ReportName pReportName)
		{
			this.mReportName = pReportName;
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BusinessComboBox = new System.Windows.Forms.ComboBox();
			this.NationalityComboBox = new System.Windows.Forms.ComboBox();
			this.ResTypeComboBox = new System.Windows.Forms.ComboBox();
			this.ResStatusComboBox = new System.Windows.Forms.ComboBox();
			this.UserCatComboBox = new System.Windows.Forms.ComboBox();
			this.ProductComboBox = new System.Windows.Forms.ComboBox();
			this.PayRespComboBox = new System.Windows.Forms.ComboBox();
			this.BookedByComboBox = new System.Windows.Forms.ComboBox();
			this.ResTypeLabl = new System.Windows.Forms.Label();
			this.ResStatusLabl = new System.Windows.Forms.Label();
			this.NationalityLabl = new System.Windows.Forms.Label();
			this.BusinessLabl = new System.Windows.Forms.Label();
			this.UserCatLabl = new System.Windows.Forms.Label();
			this.BookedByLabl = new System.Windows.Forms.Label();
			this.PayRespLabl = new System.Windows.Forms.Label();
			this.CloseButton = new System.Windows.Forms.Button();
			this.GenerateButton = new System.Windows.Forms.Button();
			this.RefreshButton = new System.Windows.Forms.Button();
			this.EndDateLabl = new System.Windows.Forms.Label();
			this.StartDateLabl = new System.Windows.Forms.Label();
			this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
			this.ReportNameLabl = new System.Windows.Forms.Label();
			this.ValueLabl = new System.Windows.Forms.Label();
			this.ValueTxt = new System.Windows.Forms.TextBox();
			this.BedOccTxt = new System.Windows.Forms.TextBox();
			this.RoomOccTxt = new System.Windows.Forms.TextBox();
			this.BedOccLabl = new System.Windows.Forms.Label();
			this.RoomOccLabl = new System.Windows.Forms.Label();
			this.ChildNightTxt = new System.Windows.Forms.TextBox();
			this.AdultNightTxt = new System.Windows.Forms.TextBox();
			this.ChildLabl = new System.Windows.Forms.Label();
			this.AdultLabl = new System.Windows.Forms.Label();
			this.Line2GroupBox = new System.Windows.Forms.GroupBox();
			this.BedNightsTxt = new System.Windows.Forms.TextBox();
			this.RoomNightsTxt = new System.Windows.Forms.TextBox();
			this.BedNightsLabl = new System.Windows.Forms.Label();
			this.RoomNighsLabl = new System.Windows.Forms.Label();
			this.TotalBedsTxt = new System.Windows.Forms.TextBox();
			this.TotalRoomsTxt = new System.Windows.Forms.TextBox();
			this.TotalBedsLabl = new System.Windows.Forms.Label();
			this.TotalRoomsLabl = new System.Windows.Forms.Label();
			this.ResetButton = new System.Windows.Forms.Button();
			this.ProductCheckBox = new System.Windows.Forms.CheckBox();
			this.checkBoxInclCompTypes = new System.Windows.Forms.CheckBox();
			this.AccProductTypes = new FennolioProductTypeList();
			this.ReportNameGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// BusinessComboBox
			// 
			this.BusinessComboBox.Location = new System.Drawing.Point(355, 90);
			this.BusinessComboBox.Name = "BusinessComboBox";
			this.BusinessComboBox.Size = new System.Drawing.Size(145, 21);
			this.BusinessComboBox.TabIndex = 4;
			// 
			// NationalityComboBox
			// 
			this.NationalityComboBox.Location = new System.Drawing.Point(355, 115);
			this.NationalityComboBox.Name = "NationalityComboBox";
			this.NationalityComboBox.Size = new System.Drawing.Size(145, 21);
			this.NationalityComboBox.TabIndex = 7;
			// 
			// ResTypeComboBox
			// 
			this.ResTypeComboBox.Location = new System.Drawing.Point(105, 115);
			this.ResTypeComboBox.Name = "ResTypeComboBox";
			this.ResTypeComboBox.Size = new System.Drawing.Size(145, 21);
			this.ResTypeComboBox.TabIndex = 6;
			this.ResTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.ResTypeComboBox_SelectedIndexChanged);
			// 
			// ResStatusComboBox
			// 
			this.ResStatusComboBox.Location = new System.Drawing.Point(355, 140);
			this.ResStatusComboBox.Name = "ResStatusComboBox";
			this.ResStatusComboBox.Size = new System.Drawing.Size(145, 21);
			this.ResStatusComboBox.TabIndex = 10;
			// 
			// UserCatComboBox
			// 
			this.UserCatComboBox.DisplayMember = "Name";
			this.UserCatComboBox.Location = new System.Drawing.Point(590, 140);
			this.UserCatComboBox.Name = "UserCatComboBox";
			this.UserCatComboBox.Size = new System.Drawing.Size(145, 21);
			this.UserCatComboBox.TabIndex = 11;
			// 
			// ProductComboBox
			// 
			this.ProductComboBox.Location = new System.Drawing.Point(105, 90);
			this.ProductComboBox.Name = "ProductComboBox";
			this.ProductComboBox.Size = new System.Drawing.Size(145, 21);
			this.ProductComboBox.TabIndex = 3;
			// 
			// PayRespComboBox
			// 
			this.PayRespComboBox.Location = new System.Drawing.Point(590, 115);
			this.PayRespComboBox.Name = "PayRespComboBox";
			this.PayRespComboBox.Size = new System.Drawing.Size(145, 21);
			this.PayRespComboBox.TabIndex = 8;
			// 
			// BookedByComboBox
			// 
			this.BookedByComboBox.Location = new System.Drawing.Point(590, 90);
			this.BookedByComboBox.Name = "BookedByComboBox";
			this.BookedByComboBox.Size = new System.Drawing.Size(145, 21);
			this.BookedByComboBox.TabIndex = 5;
			// 
			// ResTypeLabl
			// 
			this.ResTypeLabl.Location = new System.Drawing.Point(-5, 112);
			this.ResTypeLabl.Name = "ResTypeLabl";
			this.ResTypeLabl.Size = new System.Drawing.Size(110, 25);
			this.ResTypeLabl.TabIndex = 11;
			this.ResTypeLabl.Text = "Reservation Type :";
			this.ResTypeLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ResStatusLabl
			// 
			this.ResStatusLabl.Location = new System.Drawing.Point(245, 140);
			this.ResStatusLabl.Name = "ResStatusLabl";
			this.ResStatusLabl.Size = new System.Drawing.Size(110, 25);
			this.ResStatusLabl.TabIndex = 12;
			this.ResStatusLabl.Text = "Reservation Status :";
			this.ResStatusLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// NationalityLabl
			// 
			this.NationalityLabl.Location = new System.Drawing.Point(245, 115);
			this.NationalityLabl.Name = "NationalityLabl";
			this.NationalityLabl.Size = new System.Drawing.Size(110, 25);
			this.NationalityLabl.TabIndex = 13;
			this.NationalityLabl.Text = "Nationality :";
			this.NationalityLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// BusinessLabl
			// 
			this.BusinessLabl.Location = new System.Drawing.Point(245, 90);
			this.BusinessLabl.Name = "BusinessLabl";
			this.BusinessLabl.Size = new System.Drawing.Size(110, 25);
			this.BusinessLabl.TabIndex = 14;
			this.BusinessLabl.Text = "Business Source :";
			this.BusinessLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UserCatLabl
			// 
			this.UserCatLabl.Location = new System.Drawing.Point(475, 140);
			this.UserCatLabl.Name = "UserCatLabl";
			this.UserCatLabl.Size = new System.Drawing.Size(110, 25);
			this.UserCatLabl.TabIndex = 15;
			this.UserCatLabl.Text = "User Category :";
			this.UserCatLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// BookedByLabl
			// 
			this.BookedByLabl.Location = new System.Drawing.Point(500, 90);
			this.BookedByLabl.Name = "BookedByLabl";
			this.BookedByLabl.Size = new System.Drawing.Size(85, 25);
			this.BookedByLabl.TabIndex = 16;
			this.BookedByLabl.Text = "Booked By :";
			this.BookedByLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// PayRespLabl
			// 
			this.PayRespLabl.Location = new System.Drawing.Point(500, 115);
			this.PayRespLabl.Name = "PayRespLabl";
			this.PayRespLabl.Size = new System.Drawing.Size(85, 25);
			this.PayRespLabl.TabIndex = 17;
			this.PayRespLabl.Text = "Payment Resp.";
			this.PayRespLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CloseButton.Location = new System.Drawing.Point(663, 495);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 25;
			this.CloseButton.Text = "Close";
			// 
			// GenerateButton
			// 
			this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.GenerateButton.Location = new System.Drawing.Point(520, 495);
			this.GenerateButton.Name = "GenerateButton";
			this.GenerateButton.Size = new System.Drawing.Size(130, 25);
			this.GenerateButton.TabIndex = 24;
			this.GenerateButton.Text = "Generate Report";
			this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.RefreshButton.Location = new System.Drawing.Point(633, 461);
			this.RefreshButton.Name = "RefreshButton";
			this.RefreshButton.Size = new System.Drawing.Size(110, 25);
			this.RefreshButton.TabIndex = 23;
			this.RefreshButton.Text = "Re-Calculate";
			this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
			// 
			// EndDateLabl
			// 
			this.EndDateLabl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.EndDateLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.EndDateLabl.Location = new System.Drawing.Point(457, 42);
			this.EndDateLabl.Name = "EndDateLabl";
			this.EndDateLabl.Size = new System.Drawing.Size(95, 20);
			this.EndDateLabl.TabIndex = 39;
			this.EndDateLabl.Text = "End Date :";
			this.EndDateLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// StartDateLabl
			// 
			this.StartDateLabl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.StartDateLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.StartDateLabl.Location = new System.Drawing.Point(457, 15);
			this.StartDateLabl.Name = "StartDateLabl";
			this.StartDateLabl.Size = new System.Drawing.Size(95, 20);
			this.StartDateLabl.TabIndex = 38;
			this.StartDateLabl.Text = "Start Date :";
			this.StartDateLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// EndDateTimePicker
			// 
			this.EndDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.EndDateTimePicker.Location = new System.Drawing.Point(558, 40);
			this.EndDateTimePicker.Name = "EndDateTimePicker";
			this.EndDateTimePicker.Size = new System.Drawing.Size(177, 20);
			this.EndDateTimePicker.TabIndex = 1;
			this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
			// 
			// StartDateTimePicker
			// 
			this.StartDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.StartDateTimePicker.Location = new System.Drawing.Point(558, 15);
			this.StartDateTimePicker.Name = "StartDateTimePicker";
			this.StartDateTimePicker.Size = new System.Drawing.Size(177, 20);
			this.StartDateTimePicker.TabIndex = 0;
			this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
			// 
			// ReportNameGroupBox
			// 
			this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
			this.ReportNameGroupBox.Location = new System.Drawing.Point(5, 5);
			this.ReportNameGroupBox.Name = "ReportNameGroupBox";
			this.ReportNameGroupBox.Size = new System.Drawing.Size(475, 60);
			this.ReportNameGroupBox.TabIndex = 40;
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
			this.ReportNameLabl.Size = new System.Drawing.Size(465, 40);
			this.ReportNameLabl.TabIndex = 21;
			this.ReportNameLabl.Text = "Report Name";
			this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ValueLabl
			// 
			this.ValueLabl.Location = new System.Drawing.Point(404, 410);
			this.ValueLabl.Name = "ValueLabl";
			this.ValueLabl.Size = new System.Drawing.Size(110, 25);
			this.ValueLabl.TabIndex = 48;
			this.ValueLabl.Text = "Acc.  Value :";
			this.ValueLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ValueTxt
			// 
			this.ValueTxt.Enabled = false;
			this.ValueTxt.Location = new System.Drawing.Point(520, 412);
			this.ValueTxt.Name = "ValueTxt";
			this.ValueTxt.Size = new System.Drawing.Size(75, 20);
			this.ValueTxt.TabIndex = 16;
			// 
			// BedOccTxt
			// 
			this.BedOccTxt.Enabled = false;
			this.BedOccTxt.Location = new System.Drawing.Point(520, 464);
			this.BedOccTxt.Name = "BedOccTxt";
			this.BedOccTxt.Size = new System.Drawing.Size(75, 20);
			this.BedOccTxt.TabIndex = 22;
			// 
			// RoomOccTxt
			// 
			this.RoomOccTxt.Enabled = false;
			this.RoomOccTxt.Location = new System.Drawing.Point(520, 438);
			this.RoomOccTxt.Name = "RoomOccTxt";
			this.RoomOccTxt.Size = new System.Drawing.Size(75, 20);
			this.RoomOccTxt.TabIndex = 21;
			// 
			// BedOccLabl
			// 
			this.BedOccLabl.Location = new System.Drawing.Point(404, 459);
			this.BedOccLabl.Name = "BedOccLabl";
			this.BedOccLabl.Size = new System.Drawing.Size(110, 25);
			this.BedOccLabl.TabIndex = 56;
			this.BedOccLabl.Text = "Bed Occ % :";
			this.BedOccLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// RoomOccLabl
			// 
			this.RoomOccLabl.Location = new System.Drawing.Point(406, 435);
			this.RoomOccLabl.Name = "RoomOccLabl";
			this.RoomOccLabl.Size = new System.Drawing.Size(108, 25);
			this.RoomOccLabl.TabIndex = 55;
			this.RoomOccLabl.Text = "Room Occ % :";
			this.RoomOccLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ChildNightTxt
			// 
			this.ChildNightTxt.Enabled = false;
			this.ChildNightTxt.Location = new System.Drawing.Point(128, 464);
			this.ChildNightTxt.Name = "ChildNightTxt";
			this.ChildNightTxt.Size = new System.Drawing.Size(75, 20);
			this.ChildNightTxt.TabIndex = 18;
			// 
			// AdultNightTxt
			// 
			this.AdultNightTxt.Enabled = false;
			this.AdultNightTxt.Location = new System.Drawing.Point(128, 438);
			this.AdultNightTxt.Name = "AdultNightTxt";
			this.AdultNightTxt.Size = new System.Drawing.Size(75, 20);
			this.AdultNightTxt.TabIndex = 17;
			// 
			// ChildLabl
			// 
			this.ChildLabl.Location = new System.Drawing.Point(12, 459);
			this.ChildLabl.Name = "ChildLabl";
			this.ChildLabl.Size = new System.Drawing.Size(110, 25);
			this.ChildLabl.TabIndex = 60;
			this.ChildLabl.Text = "Children / Night :";
			this.ChildLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// AdultLabl
			// 
			this.AdultLabl.Location = new System.Drawing.Point(12, 435);
			this.AdultLabl.Name = "AdultLabl";
			this.AdultLabl.Size = new System.Drawing.Size(110, 25);
			this.AdultLabl.TabIndex = 59;
			this.AdultLabl.Text = "Adult / Night :";
			this.AdultLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Line2GroupBox
			// 
			this.Line2GroupBox.Enabled = false;
			this.Line2GroupBox.Location = new System.Drawing.Point(5, 75);
			this.Line2GroupBox.Name = "Line2GroupBox";
			this.Line2GroupBox.Size = new System.Drawing.Size(730, 5);
			this.Line2GroupBox.TabIndex = 63;
			this.Line2GroupBox.TabStop = false;
			// 
			// BedNightsTxt
			// 
			this.BedNightsTxt.Enabled = false;
			this.BedNightsTxt.Location = new System.Drawing.Point(333, 464);
			this.BedNightsTxt.Name = "BedNightsTxt";
			this.BedNightsTxt.Size = new System.Drawing.Size(75, 20);
			this.BedNightsTxt.TabIndex = 20;
			// 
			// RoomNightsTxt
			// 
			this.RoomNightsTxt.Enabled = false;
			this.RoomNightsTxt.Location = new System.Drawing.Point(333, 438);
			this.RoomNightsTxt.Name = "RoomNightsTxt";
			this.RoomNightsTxt.Size = new System.Drawing.Size(75, 20);
			this.RoomNightsTxt.TabIndex = 19;
			// 
			// BedNightsLabl
			// 
			this.BedNightsLabl.Location = new System.Drawing.Point(224, 459);
			this.BedNightsLabl.Name = "BedNightsLabl";
			this.BedNightsLabl.Size = new System.Drawing.Size(90, 25);
			this.BedNightsLabl.TabIndex = 67;
			this.BedNightsLabl.Text = "Bed Nights :";
			this.BedNightsLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// RoomNighsLabl
			// 
			this.RoomNighsLabl.Location = new System.Drawing.Point(227, 435);
			this.RoomNighsLabl.Name = "RoomNighsLabl";
			this.RoomNighsLabl.Size = new System.Drawing.Size(87, 25);
			this.RoomNighsLabl.TabIndex = 66;
			this.RoomNighsLabl.Text = "Room Nights : ";
			this.RoomNighsLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TotalBedsTxt
			// 
			this.TotalBedsTxt.Enabled = false;
			this.TotalBedsTxt.Location = new System.Drawing.Point(333, 412);
			this.TotalBedsTxt.Name = "TotalBedsTxt";
			this.TotalBedsTxt.Size = new System.Drawing.Size(75, 20);
			this.TotalBedsTxt.TabIndex = 15;
			// 
			// TotalRoomsTxt
			// 
			this.TotalRoomsTxt.Enabled = false;
			this.TotalRoomsTxt.Location = new System.Drawing.Point(128, 412);
			this.TotalRoomsTxt.Name = "TotalRoomsTxt";
			this.TotalRoomsTxt.Size = new System.Drawing.Size(75, 20);
			this.TotalRoomsTxt.TabIndex = 14;
			// 
			// TotalBedsLabl
			// 
			this.TotalBedsLabl.Location = new System.Drawing.Point(204, 408);
			this.TotalBedsLabl.Name = "TotalBedsLabl";
			this.TotalBedsLabl.Size = new System.Drawing.Size(110, 25);
			this.TotalBedsLabl.TabIndex = 71;
			this.TotalBedsLabl.Text = "Total Beds :";
			this.TotalBedsLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TotalRoomsLabl
			// 
			this.TotalRoomsLabl.Location = new System.Drawing.Point(26, 410);
			this.TotalRoomsLabl.Name = "TotalRoomsLabl";
			this.TotalRoomsLabl.Size = new System.Drawing.Size(99, 25);
			this.TotalRoomsLabl.TabIndex = 70;
			this.TotalRoomsLabl.Text = "Total Rooms : ";
			this.TotalRoomsLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ResetButton
			// 
			this.ResetButton.Location = new System.Drawing.Point(678, 430);
			this.ResetButton.Name = "ResetButton";
			this.ResetButton.Size = new System.Drawing.Size(65, 25);
			this.ResetButton.TabIndex = 13;
			this.ResetButton.Text = "Reset";
			this.ResetButton.Click += new System.EventHandler(this.ResetButton_Click);
			// 
			// ProductCheckBox
			// 
			this.ProductCheckBox.AutoSize = true;
			this.ProductCheckBox.Checked = true;
			this.ProductCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ProductCheckBox.Location = new System.Drawing.Point(12, 92);
			this.ProductCheckBox.Name = "ProductCheckBox";
			this.ProductCheckBox.Size = new System.Drawing.Size(69, 17);
			this.ProductCheckBox.TabIndex = 2;
			this.ProductCheckBox.Text = "Product :";
			this.ProductCheckBox.UseVisualStyleBackColor = true;
			this.ProductCheckBox.CheckedChanged += new System.EventHandler(this.ProductCheckBox_CheckedChanged);
			// 
			// checkBoxInclCompTypes
			// 
			this.checkBoxInclCompTypes.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxInclCompTypes.Checked = true;
			this.checkBoxInclCompTypes.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxInclCompTypes.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxInclCompTypes.Location = new System.Drawing.Point(12, 140);
			this.checkBoxInclCompTypes.Name = "checkBoxInclCompTypes";
			this.checkBoxInclCompTypes.Size = new System.Drawing.Size(174, 25);
			this.checkBoxInclCompTypes.TabIndex = 9;
			this.checkBoxInclCompTypes.Text = "Include Complimentary Types";
			// 
			// AccProductTypes
			// 
			this.AccProductTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.AccProductTypes.Enabled = false;
			this.AccProductTypes.Location = new System.Drawing.Point(13, 167);
			this.AccProductTypes.Name = "AccProductTypes";
			this.AccProductTypes.Size = new System.Drawing.Size(734, 224);
			this.AccProductTypes.TabIndex = 12;
			// 
			// SuhOccupancyGraph
			// 
			this.AcceptButton = this.GenerateButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(759, 532);
			this.Controls.Add(this.ProductCheckBox);
			this.Controls.Add(this.checkBoxInclCompTypes);
			this.Controls.Add(this.ResetButton);
			this.Controls.Add(this.TotalBedsTxt);
			this.Controls.Add(this.TotalRoomsTxt);
			this.Controls.Add(this.TotalBedsLabl);
			this.Controls.Add(this.TotalRoomsLabl);
			this.Controls.Add(this.BedNightsTxt);
			this.Controls.Add(this.RoomNightsTxt);
			this.Controls.Add(this.BedNightsLabl);
			this.Controls.Add(this.RoomNighsLabl);
			this.Controls.Add(this.ResTypeComboBox);
			this.Controls.Add(this.ResStatusComboBox);
			this.Controls.Add(this.UserCatComboBox);
			this.Controls.Add(this.Line2GroupBox);
			this.Controls.Add(this.ChildNightTxt);
			this.Controls.Add(this.AdultNightTxt);
			this.Controls.Add(this.BedOccTxt);
			this.Controls.Add(this.RoomOccTxt);
			this.Controls.Add(this.ValueTxt);
			this.Controls.Add(this.ChildLabl);
			this.Controls.Add(this.AdultLabl);
			this.Controls.Add(this.BedOccLabl);
			this.Controls.Add(this.RoomOccLabl);
			this.Controls.Add(this.ValueLabl);
			this.Controls.Add(this.ReportNameGroupBox);
			this.Controls.Add(this.EndDateLabl);
			this.Controls.Add(this.StartDateLabl);
			this.Controls.Add(this.EndDateTimePicker);
			this.Controls.Add(this.StartDateTimePicker);
			this.Controls.Add(this.RefreshButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.GenerateButton);
			this.Controls.Add(this.ProductComboBox);
			this.Controls.Add(this.BusinessLabl);
			this.Controls.Add(this.NationalityLabl);
			this.Controls.Add(this.NationalityComboBox);
			this.Controls.Add(this.BusinessComboBox);
			this.Controls.Add(this.PayRespComboBox);
			this.Controls.Add(this.BookedByComboBox);
			this.Controls.Add(this.PayRespLabl);
			this.Controls.Add(this.BookedByLabl);
			this.Controls.Add(this.UserCatLabl);
			this.Controls.Add(this.ResStatusLabl);
			this.Controls.Add(this.ResTypeLabl);
			this.Controls.Add(this.AccProductTypes);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(765, 560);
			this.MinimizeBox = false;
			this.Name = "SuhOccupancyGraph";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Report";
			this.Load += new System.EventHandler(this.SuhOccupancyGraph_Load);
			this.ReportNameGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Fills every filter list. Each list fill begins with beginComboBoxUpdate, which resets
		/// mInsertAt, so the fills run one after another and never overlap.
		/// </summary>
		private void loadControls()
		{
			if (mReportName == ReportName.OccupancyGraph)
			{
				this.ReportNameLabl.Text = "Occupancy Graph";
			}

			loadBusinessComboBox();
			loadNationalityComboBox();
			loadResTypeComboBox();
			loadResStatusComboBox();
			loadUserCatComboBox();
			// The type list is loaded before the product list and before anything reads its
			// AccProductTypes or AllAccProductTypes collections.
			this.AccProductTypes.LoadTypes(false);
			loadProductComboBox();
			loadBookedByPayRespComboBox();
		}


		/// <summary>
		/// Sorting is turned off while filling, because Insert at a fixed index on a sorted
		/// ComboBox would not keep positions. The "&lt; ALL &gt;" entry with ID -1 is the no-filter
		/// choice that every query builder tests for with "&gt; -1".
		/// </summary>
		private void beginComboBoxUpdate(ComboBox pComboBox)
		{
			// Each list starts from index 0, so "< ALL >" is the first entry inserted.
			mInsertAt = 0;
			// BeginUpdate holds off redrawing until EndUpdate in endComboBoxUpdate, so every begin
			// call must be matched by an end call.
			pComboBox.BeginUpdate();
			pComboBox.Items.Clear();
			pComboBox.Sorted = false;
			// A fresh value clears whatever ID and text the previous fill left in the working
			// copy.
			mComboItem = new IDDescItem();
			mComboItem.mID = -1;
			mComboItem.mDesc = "< ALL >";
			pComboBox.Items.Insert(mInsertAt++, mComboItem);

		}
		/// <summary>
		/// Re-enabling sorting orders all entries, including "&lt; ALL &gt;" and "&lt;Guest&gt;",
		/// by their ToString text.
		/// </summary>
		private void endComboBoxUpdate(ComboBox pComboBox)
		{
			pComboBox.Sorted = true;
			pComboBox.EndUpdate();
		}
		/// <summary>
		/// mComboItem is a struct, so each Insert boxes its own copy, and reusing the field does
		/// not change items already added. pIsActive is not stored.
		/// </summary>
		private void packComboBox(ComboBox pComboBox, int pID, string pName, bool pIsActive)
		{
			// The same ID can be inserted more than once if the cache repeats it; nothing here
			// checks for duplicates.
			mComboItem.mID = pID;
			mComboItem.mDesc = pName;
			pComboBox.Items.Insert(mInsertAt++, mComboItem);
		}
		/// <summary>
		/// If SdlCache.Referals is null, the list holds only "&lt; ALL &gt;" and the business
		/// filter never applies.
		/// </summary>
		private void loadBusinessComboBox()
		{
			beginComboBoxUpdate(BusinessComboBox);

			if (SdlCache.Referals != null)
			{
				foreach (SdlReferal BusinessTag in SdlCache.Referals)
				{
					packComboBox(BusinessComboBox, BusinessTag.ReferalID, BusinessTag.Name, BusinessTag.IsActive);
				}
			}
			endComboBoxUpdate(BusinessComboBox);
		}


		/// <summary>
		/// Every country is passed as active, and inactive entries from other caches are listed
		/// too, because packComboBox ignores that flag.
		/// </summary>
		private void loadNationalityComboBox()
		{
			beginComboBoxUpdate(NationalityComboBox);
			if (SdlCache.Countries != null)
			{
				for (int a = 0; a < SdlCache.Countries.Count; a++)
				{
					packComboBox(NationalityComboBox, SdlCache.Countries[a].ID, SdlCache.Countries[a].Name, true);
				}
			}
			endComboBoxUpdate(NationalityComboBox);
		}
		/// <summary>
		/// Choosing an entry here raises ResTypeComboBox_SelectedIndexChanged, which can lock the
		/// complimentary checkbox.
		/// </summary>
		private void loadResTypeComboBox()
		{
			beginComboBoxUpdate(ResTypeComboBox);
			if (SdlCache.ResTypes != null)
			{
				foreach (SdlReservationType ResType in SdlCache.ResTypes)
				{
					packComboBox(ResTypeComboBox, ResType.ReservationTypeID, ResType.Description, ResType.IsActive);
				}
			}
			endComboBoxUpdate(ResTypeComboBox);
		}


		private void loadResStatusComboBox()
		{
			beginComboBoxUpdate(ResStatusComboBox);
			if (SdlCache.ReservationStatuses != null)
			{
				foreach (SdlReservationStatus ResStatus in SdlCache.ReservationStatuses)
				{
					// Blocked reservations cannot be picked as a filter, so the status filter can
					// only narrow to other statuses.
					if (ResStatus.ReservationStatusID != (int)BelraBex.Enums.ReservationStatusConsts.Blocked)
					{
						packComboBox(ResStatusComboBox, ResStatus.ReservationStatusID, ResStatus.Description, ResStatus.IsActive);
					}
				}
			}
			endComboBoxUpdate(ResStatusComboBox);
		}

		private void loadUserCatComboBox()
		{
			beginComboBoxUpdate(UserCatComboBox);

			if (SdlCache.MarketCategories != null)
			{
				foreach (SdlMarketCategory UserCat in SdlCache.MarketCategories)
				{
					packComboBox(UserCatComboBox, UserCat.MarketCategoryID, UserCat.Name, UserCat.IsActive);
				}
			}
			endComboBoxUpdate(UserCatComboBox);
		}

		/// <summary>
		/// The conditions for listing a product match the ones getTotalRooms uses, so a product
		/// picked here also appears in the capacity count.
		/// </summary>
		private void loadProductComboBox()
		{
			beginComboBoxUpdate(ProductComboBox);
			if (SdlCache.Products != null)
			{
				foreach (SdhProduct Product in SdlCache.Products)
				{
					if (SdlCache.IsAccommodation(Product.ProductID) && !Product.IsHidden && Product.IsActive)
					{
						packComboBox(ProductComboBox, Product.ProductID, Product.Name, Product.IsActive);
					}
				}
			}
			endComboBoxUpdate(ProductComboBox);
		}

		/// <summary>
		/// Both lists share the single mInsertAt counter. Decrementing it after the first insert
		/// makes each account go to the same index in both boxes. "&lt;Guest&gt;" has ID -2 and
		/// filters on the account column being NULL.
		/// </summary>
		private void loadBookedByPayRespComboBox()
		{
			//we don't want to show 'members' in the 'Booked By'/'Payment Responsible Lists'

			beginComboBoxUpdate(BookedByComboBox);
			// This second call resets mInsertAt to 0 and inserts "< ALL >" into PayRespComboBox,
			// leaving mInsertAt at 1 for both lists.
			beginComboBoxUpdate(PayRespComboBox);

			packComboBox(BookedByComboBox, -2, "<Guest>", true);
			// Worked trace: "<Guest>" goes to index 1 in BookedBy, mInsertAt drops back to 1, and
			// the PayResp insert also uses index 1, leaving mInsertAt at 2 for the first account.
			mInsertAt--;

			packComboBox(PayRespComboBox, -2, "<Guest>", true);

			if (SdlCache.Accounts != null)
			{
				foreach (AccountsStruct Account in SdlCache.Accounts)
				{
					// Supplier accounts are left out of both lists. Every other account type is
					// added to both, at the same index.
					if (Account.mAccountTypeID != (int)BelraBex.Enums.AccountTypeConsts.Supplier)
					{
						packComboBox(BookedByComboBox, Account.mAccountID, Account.mName, Account.mIsActive);
						mInsertAt--;
						packComboBox(PayRespComboBox, Account.mAccountID, Account.mName, Account.mIsActive);
					}
				}
			}

			// Turning sorting on reorders both lists by text, so the matching insert positions do
			// not survive into what the user sees.
			endComboBoxUpdate(BookedByComboBox);
			endComboBoxUpdate(PayRespComboBox);
		}
		private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			// Keeps the end date on or after the start date. Setting it raises the end picker's
			// own ValueChanged, which then finds nothing left to change.
			if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
			{
				EndDateTimePicker.Value = StartDateTimePicker.Value;
			}
		}

		/// <summary>
		/// Moving the end date before the start snaps it back to the start date, so the range
		/// always has at least one day.
		/// </summary>
		private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
			{
				EndDateTimePicker.Value = StartDateTimePicker.Value;
			}
		}

		/// <summary>
		/// The caller must set mStartDate, mEndDate and mViewOnly first. Both filter strings are
		/// read from the controls at the moment of the call.
		/// </summary>
		private void printOccInfo()
		{
			getOccInfo(mStartDate, mEndDate, getResSQLString(), getTransSQLString());
		}

		/// <summary>
		/// Every clause begins with " AND", so the result can be appended directly after a complete
		/// WHERE clause. It is empty when every list shows "&lt; ALL &gt;" and no product
		/// restriction applies. getOccInfo also reuses it inside the complimentary subqueries, with
		/// the table prefix renamed.
		/// </summary>
		private string getResSQLString()
		{
			string RetVal = "";

			if ((NationalityComboBox.SelectedItem != null))
			{
				IDDescItem NationalityID = (IDDescItem)NationalityComboBox.SelectedItem;

				// Entries with an ID above -1 are real IDs; "< ALL >" at -1 adds nothing.
				if (NationalityID.mID > -1)
				{
					RetVal += " AND SdReservations.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) ON " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + NationalityID.mID.ToString() + " )";
				}
			}
			if ((ResTypeComboBox.SelectedItem != null))
			{
				IDDescItem ResTypeID = (IDDescItem)ResTypeComboBox.SelectedItem;

				if (ResTypeID.mID > -1)
				{
					// The ID is taken from the selected entry and written straight into the SQL as
					// a number.
					RetVal += " AND SdReservations.ReservationTypeID = " + ResTypeID.mID.ToString();

				}
			}
			if ((ResStatusComboBox.SelectedItem != null))
			{
				IDDescItem ResStatusID = (IDDescItem)ResStatusComboBox.SelectedItem;

				if (ResStatusID.mID > -1)
				{
					RetVal += " AND SdReservations.ReservationStatusID = " + ResStatusID.mID.ToString();
				}
			}
			if ((UserCatComboBox.SelectedItem != null))
			{
				IDDescItem UserCatID = (IDDescItem)UserCatComboBox.SelectedItem;

				if (UserCatID.mID > -1)
				{
					RetVal += " AND SdReservations.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) LEFT OUTER JOIN SdlMarketCategories (NOLOCK) ON " + SdlCache.GetSharedTableName("SdContacts") + ".MarketCategoryID = SdlMarketCategories.MarketCategoryID WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".MarketCategoryID= " + UserCatID.mID.ToString() + " )";
				}
			}
			if ((BusinessComboBox.SelectedItem != null))
			{
				IDDescItem BusinessID = (IDDescItem)BusinessComboBox.SelectedItem;

				if (BusinessID.mID > -1)
				{
					RetVal += " AND SdReservations.ReferalID = " + BusinessID.mID.ToString();
				}
			}
			if ((BookedByComboBox.SelectedItem != null))
			{
				IDDescItem BookedByID = (IDDescItem)BookedByComboBox.SelectedItem;

				if (BookedByID.mID > -1)
				{
					RetVal += " AND SdReservations.Other_AccountID = " + BookedByID.mID.ToString();
				}
				else if (BookedByID.mID < -1)
				{
					RetVal += " AND SdReservations.Other_AccountID IS NULL";
				}
			}
			if ((PayRespComboBox.SelectedItem != null))
			{
				IDDescItem PayRespID = (IDDescItem)PayRespComboBox.SelectedItem;

				if (PayRespID.mID > -1)
				{
					RetVal += " AND SdReservations.Agent_AccountID = " + PayRespID.mID.ToString();
				}
				else if (PayRespID.mID < -1)
				{
					RetVal += " AND SdReservations.Agent_AccountID IS NULL";
				}
			}
			// Checked means one product, or all types when "< ALL >" is chosen. Unchecked means
			// only the types ticked in AccProductTypes.
			if (ProductCheckBox.Checked)
			{
				// With no selected product, this branch adds no product restriction at all.
				if ((ProductComboBox.SelectedItem != null))
				{
					IDDescItem ProductID = (IDDescItem)ProductComboBox.SelectedItem;
					if (ProductID.mID > -1)
					{
						RetVal += " AND SdReservations.ProductID = " + ProductID.mID.ToString();
					}
					else
					{
						// The OR list is opened at the first type and closed at the last. With an
						// empty type list nothing is added and no product restriction applies.
						for (int i = 0; i < AccProductTypes.AllAccProductTypes.Count; i++)
						{
							if (i == 0)
							{
								RetVal += " AND (SdReservations.ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AllAccProductTypes[i].ToString() + ")";
							}
							else
							{
								RetVal += " OR SdReservations.ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AllAccProductTypes[i].ToString() + ")";
							}

							if (i == (AccProductTypes.AllAccProductTypes.Count - 1))
							{
								RetVal += ")";
							}
						}
					}
				}
			}
			else
			{
				// Worked example with ticked types 3 and 5: " AND (SdReservations.ProductID IN
				// (... = 3) OR SdReservations.ProductID IN (... = 5))".
				for (int i = 0; i < AccProductTypes.AccProductTypes.Count; i++)
				{
					if (i == 0)
					{
						RetVal += " AND (SdReservations.ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AccProductTypes[i].ToString() + ")";
					}
					else
					{
						RetVal += " OR SdReservations.ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AccProductTypes[i].ToString() + ")";
					}

					if (i == (AccProductTypes.AccProductTypes.Count - 1))
					{
						RetVal += ")";
					}
				}
			}
			return RetVal;
		}
		/// <summary>
		/// Applied to SdTransactions, so ProductID has no table prefix. The reservation filters are
		/// added separately in getOccInfo through ReservationID.
		/// </summary>
		private string getTransSQLString()
		{
			string RetVal = "";
			// Transactions belonging to no-show reservations never count toward accommodation
			// value.
			RetVal += " AND ReservationID IN (SELECT ReservationID FROM SdReservations (NOLOCK) WHERE NoShow=" + SdlDB.SQLBoolean(false) + ")";

			// Uses the same product choice as getResSQLString, so the value and the room counts
			// cover the same products.
			if (ProductCheckBox.Checked)
			{
				if ((ProductComboBox.SelectedItem != null))
				{
					IDDescItem ProductID = (IDDescItem)ProductComboBox.SelectedItem;
					if (ProductID.mID > -1)
					{
						RetVal += " AND ProductID = " + ProductID.mID.ToString();
					}
					else
					{
						for (int i = 0; i < AccProductTypes.AllAccProductTypes.Count; i++)
						{
							if (i == 0)
							{
								RetVal += " AND (ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AllAccProductTypes[i].ToString() + ")";
							}
							else
							{
								RetVal += " OR ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AllAccProductTypes[i].ToString() + ")";
							}

							if (i == (AccProductTypes.AllAccProductTypes.Count - 1))
							{
								RetVal += ")";
							}
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < AccProductTypes.AccProductTypes.Count; i++)
				{
					if (i == 0)
					{
						RetVal += " AND (ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AccProductTypes[i].ToString() + ")";
					}
					else
					{
						RetVal += " OR ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AccProductTypes[i].ToString() + ")";
					}

					if (i == (AccProductTypes.AccProductTypes.Count - 1))
					{
						RetVal += ")";
					}
				}
			}

			return RetVal;
		}

		private string getTransResWhereString()
		{
			string RetVal = "";

			if (ProductCheckBox.Checked)
			{
				if ((ProductComboBox.SelectedItem != null))
				{
					IDDescItem ProductID = (IDDescItem)ProductComboBox.SelectedItem;
					if (ProductID.mID > -1)
					{
						RetVal += " AND SdReservations.ProductID = " + ProductID.mID.ToString();
					}
					else
					{
						for (int i = 0; i < AccProductTypes.AllAccProductTypes.Count; i++)
						{
							if (i == 0)
							{
								RetVal += " AND ((SdReservations.ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AllAccProductTypes[i].ToString() + ")";
							}
							else
							{
								RetVal += " OR SdReservations.ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AllAccProductTypes[i].ToString() + ")";
							}

							if (i == (AccProductTypes.AllAccProductTypes.Count - 1))
							{
								RetVal += ")";
							}
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < AccProductTypes.AccProductTypes.Count; i++)
				{
					if (i == 0)
					{
						RetVal += " AND ((SdReservations.ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AccProductTypes[i].ToString() + ")";
					}
					else
					{
						RetVal += " OR SdReservations.ProductID IN (SELECT ProductID From SdlProducts (NOLOCK) WHERE ProductTypeID = " + AccProductTypes.AccProductTypes[i].ToString() + ")";
					}

					if (i == (AccProductTypes.AccProductTypes.Count - 1))
					{
						RetVal += ")";
					}
				}
			}

			return RetVal;
		}

		/// <summary>
		/// Capacity for the chosen product or product types. Each visible, active accommodation
		/// product counts as one room and adds the MaxPax of its active product type. A product
		/// whose type is inactive or not found adds a room but no beds.
		/// </summary>
		private void getTotalRooms(out int totalRooms, out int totalMaxPax)
		{
			// The result does not depend on the date. It is the same full capacity for every day
			// before any complimentary deduction.
			IDDescItem ProductID;

			totalRooms = 0;
			totalMaxPax = 0;
			if (SdlCache.Products != null)
			{
				foreach (SdhProduct Product in SdlCache.Products)
				{
					if (Product.IsActive && SdlCache.IsAccommodation(Product.ProductID) && !Product.IsHidden)
					{
						// Checked: only the chosen product, or all products when "< ALL >" is
						// chosen. Unchecked: only products whose type is ticked in
						// AccProductTypes.
						if (ProductCheckBox.Checked)
						{
							// With no selection, every product that passes the outer test is
							// counted, the same as "< ALL >".
							if ((ProductComboBox.SelectedItem != null))
							{
								ProductID = (IDDescItem)ProductComboBox.SelectedItem;
								if (ProductID.mID > -1)
								{
									if (Product.ProductID != ProductID.mID)
									{
										continue;
									}
								}
							}
						}
						else
						{
							if (!this.AccProductTypes.AccProductTypes.Contains(Product.ProductTypeID))
							{
								continue;
							}
						}

						totalRooms += 1;
						// Linear search for the product's type. Only the first active match adds
						// its MaxPax.
						foreach (SdhProductType ProductType in SdlCache.ProductTypes)
						{
							if (ProductType.ProductTypeID == Product.ProductTypeID && ProductType.IsActive)
							{
								totalMaxPax += ProductType.MaxPax;
								break;
							}
						}
					}
				}
			}
		}

		private void getOccInfo(DateTime pStartDate, DateTime pEndDate, string pResWhereStr, string pTransWhereStr)
		{
			// One entry per calendar day from start to end inclusive. mEndDate is the end date at
			// 23:59:59, so the whole-day difference is one less than the day count. For example,
			// the 1st to the 3rd at 23:59:59 gives Days = 2, so there are 3 entries.
			OccItem[] TheItemArray = new OccItem[((pEndDate - pStartDate).Days) + 1];

			string SQLStr;
			string SQLStr2;
			// RetArrayNum moves in step with i, so entry i holds the figures for the start date
			// plus i days.
			int RetArrayNum = 0;
			DateTime TheDate = pStartDate.Date;
			mCol = 1;
			int TotalRooms;
			int TotalMaxPax;

			// Capacity is computed once and used as each day's default and as the base for
			// complimentary deductions.
			getTotalRooms(out TotalRooms, out TotalMaxPax);

			try
			{
				for (int i = 0; i < TheItemArray.Length; i++)
				{

					// Accommodation value for one day: the sum of transaction amounts that are not
					// cancelled, effective on @Date, and tied to both a product and a reservation.
					SQLStr2 = "SELECT SUM(Amount) FROM SdTransactions (NOLOCK) WHERE Cancel_TransactionID IS NULL AND DateEffective=@Date AND ProductID IS NOT NULL AND ReservationID IS NOT NULL";
					IDDescItem TheItem;

					// These clauses are joined with " AND" but have no leading AND, because they
					// go right after WHERE inside the transaction subquery. This differs from
					// getResSQLString, whose clauses each start with " AND".
					string ReservationTempWhere = string.Empty;
					if ((NationalityComboBox.SelectedItem != null))
					{
						TheItem = (IDDescItem)NationalityComboBox.SelectedItem;
						if (TheItem.mID > -1)
						{
							ReservationTempWhere += " SdReservations.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) ON " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + TheItem.mID.ToString() + " )";
						}
					}
					if ((ResTypeComboBox.SelectedItem != null))
					{
						TheItem = (IDDescItem)ResTypeComboBox.SelectedItem;
						if (TheItem.mID > -1)
						{
							if (!string.IsNullOrEmpty(ReservationTempWhere))
							{
								ReservationTempWhere += " AND";
							}

							ReservationTempWhere += " SdReservations.ReservationTypeID = " + TheItem.mID.ToString();

						}
					}
					if ((ResStatusComboBox.SelectedItem != null))
					{
						TheItem = (IDDescItem)ResStatusComboBox.SelectedItem;
						if (TheItem.mID > -1)
						{
							if (!string.IsNullOrEmpty(ReservationTempWhere))
							{
								ReservationTempWhere += " AND";
							}

							ReservationTempWhere += " SdReservations.ReservationStatusID = " + TheItem.mID.ToString();
						}
					}
					if ((UserCatComboBox.SelectedItem != null))
					{
						TheItem = (IDDescItem)UserCatComboBox.SelectedItem;
						if (TheItem.mID > -1)
						{
							if (!string.IsNullOrEmpty(ReservationTempWhere))
							{
								ReservationTempWhere += " AND";
							}

							ReservationTempWhere += " SdReservations.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) LEFT OUTER JOIN SdlMarketCategories (NOLOCK) ON " + SdlCache.GetSharedTableName("SdContacts") + ".MarketCategoryID = SdlMarketCategories.MarketCategoryID WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".MarketCategoryID= " + TheItem.mID.ToString() + " )";
						}
					}
					if ((BusinessComboBox.SelectedItem != null))
					{
						TheItem = (IDDescItem)BusinessComboBox.SelectedItem;
						if (TheItem.mID > -1)
						{
							if (!string.IsNullOrEmpty(ReservationTempWhere))
							{
								ReservationTempWhere += " AND";
							}

							ReservationTempWhere += " SdReservations.ReferalID = " + TheItem.mID.ToString();
						}
					}
					if ((BookedByComboBox.SelectedItem != null))
					{
						TheItem = (IDDescItem)BookedByComboBox.SelectedItem;
						// Here -1 means no filter and any other negative ID, the "<Guest>" entry,
						// means no account.
						if (TheItem.mID != -1)
						{
							if (!string.IsNullOrEmpty(ReservationTempWhere))
							{
								ReservationTempWhere += " AND";
							}

							if (TheItem.mID > -1)
							{
								ReservationTempWhere += " SdReservations.Other_AccountID = " + TheItem.mID.ToString();
							}
							else
							{
								ReservationTempWhere += " SdReservations.Other_AccountID IS NULL";
							}
						}
					}
					if ((PayRespComboBox.SelectedItem != null))
					{
						TheItem = (IDDescItem)PayRespComboBox.SelectedItem;
						if (TheItem.mID != -1)
						{
							if (!string.IsNullOrEmpty(ReservationTempWhere))
							{
								ReservationTempWhere += " AND";
							}

							if (TheItem.mID > -1)
							{
								ReservationTempWhere += " SdReservations.Agent_AccountID = " + TheItem.mID.ToString();
							}
							else
							{
								ReservationTempWhere += " SdReservations.Agent_AccountID IS NULL";
							}
						}
					}

					if (!string.IsNullOrEmpty(ReservationTempWhere))
					{
						// Reservation filters are applied to transactions through their
						// ReservationID. The clause is added only when at least one filter is set,
						// so there is no empty WHERE.
						SQLStr2 += " AND ReservationID IN (SELECT ReservationID FROM SdReservations WITH (NOLOCK) WHERE " + ReservationTempWhere + ")";
					}

					// Adds the no-show exclusion and the product restriction from
					// getTransSQLString.
					SQLStr2 += pTransWhereStr;

					// Columns 0 to 2 are the reservation count, total adults, and total children
					// summed over the three child columns.
					SQLStr = " SELECT COUNT(*),SUM(SdReservations.Adults),SUM(SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3)";
					if (!checkBoxInclCompTypes.Checked)
					{
						// With complimentary types excluded, this subquery counts that day's
						// complimentary rooms under the same filters. The count is later
						// subtracted from capacity, so comp stays reduce both occupancy and the
						// available total. Renaming "SdReservations." to "subR." lets the shared
						// filter string apply to the aliased subquery.
						SQLStr += ",(SELECT COUNT(*) FROM SdReservations AS subR (NOLOCK) WHERE ((subR.DateDepart>@Date AND subR.DateArrival<=@Date) OR (subR.DateDepart=@Date AND subR.DateArrival=@Date)) AND subR.IsActive=" + SdlDB.SQLBoolean(true) + " AND subR.VenueID=" + SdlCache.ActiveVenueID.ToString() + " AND subR.NoShow=" + SdlDB.SQLBoolean(false) + " AND subR.ReservationStatusID<>" + ((int)SdlCache.eReservationStatus.Reserved).ToString() + pResWhereStr.Replace("SdReservations.", "subR.");
						SQLStr += " AND subR.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes (NOLOCK) WHERE SdlReservationTypes.IsComplimentary=" + SdlDB.SQLBoolean(true) + " AND SdlReservationTypes.IsActive=" + SdlDB.SQLBoolean(true) + ")),";
						// Adds up MaxPax of the product type for each complimentary reservation
						// that day. The sum is subtracted from bed capacity in the same way as the
						// room count above.
						SQLStr += "(SELECT SUM(maxBN) FROM (SELECT (SELECT MaxPax FROM SdlProductTypes (NOLOCK) WHERE ProductTypeID = (SELECT p.ProductTypeID FROM SdlProducts AS p (NOLOCK) WHERE p.ProductID = subR.ProductID)) AS maxBN  FROM SdReservations AS subR (NOLOCK) WHERE ((subR.DateDepart>@Date AND subR.DateArrival<=@Date) OR (subR.DateDepart=@Date AND subR.DateArrival=@Date)) AND subR.IsActive=" + SdlDB.SQLBoolean(true) + " AND subR.VenueID=" + SdlCache.ActiveVenueID.ToString() + " AND subR.NoShow=" + SdlDB.SQLBoolean(false) + " AND subR.ReservationStatusID<>" + ((int)SdlCache.eReservationStatus.Reserved).ToString() + pResWhereStr.Replace("SdReservations.", "subR.");
						SQLStr += " AND subR.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes (NOLOCK) WHERE SdlReservationTypes.IsComplimentary=" + SdlDB.SQLBoolean(true) + " AND SdlReservationTypes.IsActive=" + SdlDB.SQLBoolean(true) + ")) AS bedsData)";
					}

					// A reservation occupies a date when it arrived on or before the date and
					// departs after it. A same-day arrival and departure also counts for that
					// date.
					SQLStr += " FROM SdReservations (NOLOCK) WHERE ((SdReservations.DateDepart>@Date AND SdReservations.DateArrival<=@Date) OR (SdReservations.DateDepart=@Date AND SdReservations.DateArrival=@Date)) AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString();
					// Only active, non-no-show reservations at the active venue count, and
					// reservations in the Reserved status are excluded.
					SQLStr += " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.ReservationStatusID<>" + ((int)SdlCache.eReservationStatus.Reserved).ToString() + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) + pResWhereStr;
					if (!checkBoxInclCompTypes.Checked)
					{
						// When complimentary types are excluded, the main counts cover only
						// non-complimentary types, while columns 3 and 4 count the complimentary
						// ones that are deducted.
						SQLStr += " AND SdReservations.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes (NOLOCK) WHERE SdlReservationTypes.IsComplimentary=" + SdlDB.SQLBoolean(false) + " AND SdlReservationTypes.IsActive=" + SdlDB.SQLBoolean(true) + ")";
					}
					// VenueID and IsActive are both fixed by the WHERE clause, so this returns at
					// most one row. When nothing matches there is no row, and the day keeps the
					// zeros and full capacity set below.
					SQLStr += " GROUP BY SdReservations.IsActive,SdReservations.VenueID";

					// Both queries share one @Date parameter. For a three-day range starting on
					// the 1st, the values are the 1st, 2nd and 3rd at midnight.
					List<DBParam> ParamList = new List<DBParam>();
					DBParam p = new DBParam();
					p.Name = "@Date";
					p.DBType = DbType.DateTime;
					p.Value = TheDate.AddDays(i);
					ParamList.Add(p);


					// Two database round trips are made per day, so a 31-day range issues 62
					// queries.
					DataTable SQLTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(SQLStr, ParamList));
					DataTable SQLTable2 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(SQLStr2, ParamList));


					// Defaults cover days with no matching reservations: nothing used, full
					// capacity from getTotalRooms.
					TheItemArray[RetArrayNum].mRooms = 0;
					TheItemArray[RetArrayNum].mAdults = 0;
					TheItemArray[RetArrayNum].mChildren = 0;
					TheItemArray[RetArrayNum].mAccValue = 0;
					TheItemArray[RetArrayNum].mMaxRooms = TotalRooms;
					TheItemArray[RetArrayNum].mMaxPax = TotalMaxPax;

					// Because of the single GROUP BY group, this loop runs at most once per day.
					if (SQLTable.Rows.Count > 0)
					{
						foreach (DataRow ResRow in SQLTable.Rows)
						{
							// A result that SQLGetId reports as -1, such as a NULL SUM, is taken
							// as 0.
							TheItemArray[RetArrayNum].mRooms = ((SdlDB.SQLGetId(ResRow[0]) == -1) ? 0 : Convert.ToInt32(ResRow[0]));
							TheItemArray[RetArrayNum].mAdults = ((SdlDB.SQLGetId(ResRow[1]) == -1) ? 0 : Convert.ToInt32(ResRow[1]));
							TheItemArray[RetArrayNum].mChildren = ((SdlDB.SQLGetId(ResRow[2]) == -1) ? 0 : Convert.ToInt32(ResRow[2]));
							// Columns 3 and 4 exist only when complimentary types are excluded.
							// Reading them is guarded by the checkbox, so they are never read
							// otherwise.
							TheItemArray[RetArrayNum].mMaxRooms = TotalRooms - ((checkBoxInclCompTypes.Checked) ? 0 : ((SdlDB.SQLGetId(ResRow[3]) == -1) ? 0 : Convert.ToInt32(ResRow[3])));
							// Worked example: TotalMaxPax 40 with 6 complimentary beds that day
							// gives mMaxPax 34.
							TheItemArray[RetArrayNum].mMaxPax = TotalMaxPax - ((checkBoxInclCompTypes.Checked) ? 0 : ((SdlDB.SQLGetId(ResRow[4]) == -1) ? 0 : Convert.ToInt32(ResRow[4])));
						}
					}

					// The amount sum reads only the first column. With no matching transactions
					// the default of 0 stays.
					if (SQLTable2.Rows.Count > 0)
					{
						foreach (DataRow TransRow in SQLTable2.Rows)
						{
							TheItemArray[RetArrayNum].mAccValue = SdlDB.SQLGetDecimal(TransRow[0]);
						}
					}

					RetArrayNum++;
				}

				// Refresh only fills the on-form totals. Generate also writes the Excel table and
				// charts, which need mExcelView created first.
				if (mViewOnly)
				{
					// The on-form totals are refreshed in both modes.
					viewOccDetails(TheItemArray);
				}
				else
				{
					viewOccDetails(TheItemArray);
					// The table is written before the charts, because printGraph reads the final
					// mRow that this call leaves.
					printOccDetails(TheItemArray);
					printGraph();
				}
			}
			catch (Exception ex)
			{
				// Rewraps any failure with the same message and the original exception as the
				// inner exception, so a caller sees the query or Excel error text.
				throw new Exception(ex.Message, ex);
			}
		}

		/// <summary>
		/// Writes the daily table starting at row 47. Each visible count column is followed by a
		/// hidden column holding the unused capacity (maximum minus used). The charts plot used
		/// against unused from these columns.
		/// </summary>
		private void printOccDetails(OccItem[] pItemArray)
		{

			int R1Adult = 0;
			int R1Children = 0;
			int R1Rooms = 0;
			int TotalPax = 0;
			double MaxRoomNights = 0;
			double MaxBedNights = 0;
			decimal TotalAccValue = 0;

			mExcelView.setPageOrientation(true);
			mCol = 1;
			// The table header row is fixed at 47, whatever row the header lines above ended on.
			mRow = 47;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol, "Date");
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol++, 20);

			mExcelView.setCellValue(mRow, mCol, "Room Nights");
			mExcelView.setColFormat(mCol, "0");
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 16);
			// The hidden column has a number format but no header. It holds unused rooms for the
			// charts.
			mExcelView.setColWidthHidden(mCol);
			mExcelView.setColFormat(mCol++, "0");

			mExcelView.setCellValue(mRow, mCol, "Bed Nights");
			mExcelView.setColFormat(mCol, "0");
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 16);
			mExcelView.setColWidthHidden(mCol);
			mExcelView.setColFormat(mCol++, "0");

			mExcelView.setCellValue(mRow, mCol, "Adults Per Night");
			mExcelView.setColFormat(mCol, "0");
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 16);

			mExcelView.setCellValue(mRow, mCol, "Children Per Night");
			mExcelView.setColFormat(mCol, "0");
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 17);

			mExcelView.setCellValue(mRow, mCol, "Room Nights %");
			mExcelView.setColFormat(mCol, "0.00");
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 12);

			mExcelView.setCellValue(mRow, mCol, "Bed Nights %");
			mExcelView.setColFormat(mCol, "0.00");
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 10);

			// The post-increment moves mRow to 48, the first data row, after this last header
			// cell.
			mExcelView.setCellValue(mRow++, mCol, "Acc Value");
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColWidth(mCol++, 16);

			for (int i = 0; i < pItemArray.Length; i++)
			{
				mCol = 1;
				// Each date is written as text in dd/MM/yyyy form and derived from mStartDate,
				// matching the dates queried for each entry.
				mExcelView.setCellValue(mRow, mCol++, mStartDate.AddDays(i).ToString("dd/MM/yyyy"));
				mExcelView.setCellValue(mRow, mCol++, pItemArray[i].mRooms);
				// Worked example: mMaxRooms 8 and mRooms 6 puts 6 in column B and 2 in hidden
				// column C.
				mExcelView.setCellValue(mRow, mCol++, (pItemArray[i].mMaxRooms - pItemArray[i].mRooms));
				mExcelView.setCellValue(mRow, mCol++, (pItemArray[i].mAdults + pItemArray[i].mChildren));
				mExcelView.setCellValue(mRow, mCol++, (pItemArray[i].mMaxPax - (pItemArray[i].mAdults + pItemArray[i].mChildren)));
				mExcelView.setCellValue(mRow, mCol++, pItemArray[i].mAdults);
				mExcelView.setCellValue(mRow, mCol++, pItemArray[i].mChildren);
				// A daily capacity of zero is divided as 1, so that day shows 0.00 instead of
				// failing. For example, 6 rooms of 8 gives 75.00.
				mExcelView.setCellValue(mRow, mCol++, ((pItemArray[i].mRooms / ((double)((pItemArray[i].mMaxRooms == 0) ? 1 : pItemArray[i].mMaxRooms))) * 100.0).ToString("0.00"));
				mExcelView.setCellValue(mRow, mCol++, (((pItemArray[i].mAdults + pItemArray[i].mChildren) / ((double)((pItemArray[i].mMaxPax == 0) ? 1 : pItemArray[i].mMaxPax))) * 100.0).ToString("0.00"));
				// The value is written as a "0.00" string into a column given the workbook's
				// currency format.
				mExcelView.setCellValue(mRow++, mCol, pItemArray[i].mAccValue.ToString("0.00"));

				R1Adult += pItemArray[i].mAdults;
				R1Children += pItemArray[i].mChildren;
				R1Rooms += pItemArray[i].mRooms;
				TotalPax += pItemArray[i].mAdults + pItemArray[i].mChildren;
				TotalAccValue += pItemArray[i].mAccValue;
				// Capacity is summed day by day, so complimentary deductions on some days lower
				// the total capacity.
				MaxRoomNights += pItemArray[i].mMaxRooms;
				MaxBedNights += pItemArray[i].mMaxPax;
			}
			// The totals row sits just below the last data row. Its post-increment leaves mRow one
			// past it, which printGraph depends on.
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol++, "Grand Totals");
			mExcelView.setCellValue(mRow, mCol++, R1Rooms);
			// Skips the hidden unused-rooms column.
			mCol++;
			mExcelView.setCellValue(mRow, mCol++, TotalPax);
			// Skips the hidden unused-beds column.
			mCol++;
			mExcelView.setCellValue(mRow, mCol++, R1Adult);
			mExcelView.setCellValue(mRow, mCol++, R1Children);
			// Worked example: 15 room nights over daily capacities of 10, 10 and 10 gives 50.00.
			mExcelView.setCellValue(mRow, mCol++, ((R1Rooms / MaxRoomNights) * 100.0).ToString("0.00"));
			mExcelView.setCellValue(mRow, mCol++, ((TotalPax / MaxBedNights) * 100.0).ToString("0.00"));
			mExcelView.setCellValue(mRow++, mCol, TotalAccValue.ToString("0.00"));
		}

		/// <summary>
		/// Occupancy here is used nights over the sum of each day's capacity, not over TotalRooms
		/// times days. For example, 15 room nights over 3 days of 10 rooms each gives 50.00.
		/// </summary>
		private void viewOccDetails(OccItem[] pItemArray)
		{
			int R1Adult = 0;
			int R1Children = 0;
			int R1Rooms = 0;
			decimal PercRaten;
			int TotalPax = 0;
			int TotalRoomNights = 0;
			int TotalBedNights = 0;
			decimal TotalAccValue = 0;

			int TotalRooms;
			int TotalMaxPax;

			// This repeats the capacity calculation from getOccInfo, using the controls as they
			// are at this moment.
			getTotalRooms(out TotalRooms, out TotalMaxPax);

			for (int i = 0; i < pItemArray.Length; i++)
			{
				R1Adult += pItemArray[i].mAdults;
				R1Children += pItemArray[i].mChildren;
				R1Rooms += pItemArray[i].mRooms;
				TotalPax += pItemArray[i].mAdults + pItemArray[i].mChildren;
				TotalAccValue += pItemArray[i].mAccValue;
				TotalRoomNights += pItemArray[i].mMaxRooms;
				TotalBedNights += pItemArray[i].mMaxPax;
			}

			// These are totals summed over every day in the range, not averages per night.
			AdultNightTxt.Text = R1Adult.ToString();
			ChildNightTxt.Text = R1Children.ToString();
			ValueTxt.Text = TotalAccValue.ToString("0.00");

			RoomNightsTxt.Text = R1Rooms.ToString();
			// Occupied bed nights: adults plus children summed over the range, not capacity.
			BedNightsTxt.Text = TotalPax.ToString();

			// Shows single-day capacity before any complimentary deduction, not capacity
			// multiplied by the number of days.
			TotalRoomsTxt.Text = TotalRooms.ToString();
			TotalBedsTxt.Text = TotalMaxPax.ToString();

			// TotalRooms and TotalMaxPax come from a fresh call to getTotalRooms and only decide
			// whether a percentage is shown at all.
			if (TotalRooms > 0)
			{
				// Decimal arithmetic. For example, 100 × 7 / 20 gives 35, shown as 35.00.
				PercRaten = (100m * R1Rooms / ((TotalRoomNights == 0) ? 1 : TotalRoomNights));
				RoomOccTxt.Text = PercRaten.ToString("0.00");
			}
			else
			{
				RoomOccTxt.Text = "0.00";
			}
			if (TotalMaxPax > 0)
			{
				PercRaten = (100m * TotalPax / ((TotalBedNights == 0) ? 1 : TotalBedNights));
				BedOccTxt.Text = PercRaten.ToString("0.00");
			}
			else
			{
				BedOccTxt.Text = "0.00";
			}
		}
		/// <summary>
		/// Data rows run from 48 to mRow - 2, because mRow is past the totals row. Column A is the
		/// date. B and C are rooms used and unused; D and E are beds used and unused.
		/// </summary>
		private void printGraph()
		{
			// Worked example: a three-day range fills rows 48 to 50, and the totals row is 51, so
			// mRow is 52 and the range ends at 52 − 2 = 50. Column A supplies the dates, and B and
			// C are plotted as used and unused rooms.
			mExcelView.CreateChart(5, 60, 650, 450, "48", System.Convert.ToString(mRow - 2), "A", "B", "C", "Room Occupancy for " + mStartDate.ToString("dd MMMM yyyy") + " - " + mEndDate.ToString("dd MMMM yyyy"), ChartTypes.xlLine);

			// Placed beside the first chart, with the same rows but columns D and E for used and
			// unused beds.
			mExcelView.CreateChart(650, 60, 650, 450, "48", System.Convert.ToString(mRow - 2), "A", "D", "E", "Bed Occupancy for " + mStartDate.ToString("dd MMMM yyyy") + " - " + mEndDate.ToString("dd MMMM yyyy"), ChartTypes.xlLine);

		}
		private void printEstHeaderInfo()
		{
			// Writes the venue name on the row mRow points to. GenerateButton_Click sets that to
			// row 1.
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setRowFontSize(mRow, 10);
			mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName); mRow++;

		}
		/// <summary>
		/// Leaves blank rows after the header lines so the table below starts clear of them.
		/// </summary>
		private void printReportName(string pReportString)
		{
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol, pReportString); mRow++;

			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss")); mRow++;

			// This line moves mRow on twice. Starting from row 2, the three header rows are 2, 3
			// and 4, and mRow ends at 8.
			mExcelView.setCellValue(mRow++, mCol, "Occupancy Graph for user specified criteria."); mRow++;
			mRow++;
			mRow++;

		}

		private void GenerateButton_Click(object sender, EventArgs e)
		{
			Cursor OldCursor;

			// Without an active database connection the click does nothing, and no workbook is
			// created.
			if (!SdlDB.Active)
			{
				return;
			}

			OldCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			mExcelView = new ClosedXML(mReportName.ToString());
			// Resets the sheet cursor for the new workbook so the header starts at row 1.
			mRow = mCol = 1;
			this.mStartDate = StartDateTimePicker.Value.Date;
			// The end date is stretched to 23:59:59 so the last day is included in the day count
			// in getOccInfo.
			this.mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);
			// The venue row is written first, and printReportName continues from the row this
			// leaves.
			printEstHeaderInfo();

			if (mReportName == ReportName.OccupancyGraph)
			{
				printReportName("Occupancy for " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
				mViewOnly = false;
				printOccInfo();
			}

			// Runs after the table and charts are written, so the workbook appears complete.
			mExcelView.showExcel();
			this.Cursor = OldCursor;
		}

		private void RefreshButton_Click(object sender, EventArgs e)
		{
			Cursor OldCursor;
			OldCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			// Same date handling as GenerateButton_Click, so both buttons compute figures for the
			// same days.
			this.mStartDate = StartDateTimePicker.Value.Date;
			this.mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);
			// View-only mode leaves mExcelView unused, so Re-Calculate works before any Generate
			// click.
			mViewOnly = true;
			printOccInfo();

			this.Cursor = OldCursor;
		}

		private void resetComboboxes()
		{
			resetComboBox(BusinessComboBox);
			resetComboBox(NationalityComboBox);
			resetComboBox(ResTypeComboBox);
			resetComboBox(ResStatusComboBox);
			resetComboBox(UserCatComboBox);
			resetComboBox(ProductComboBox);
			resetComboBox(PayRespComboBox);
			resetComboBox(BookedByComboBox);
			// Ticks every type, which resets the filter used when ProductCheckBox is unchecked.
			this.AccProductTypes.checkAll();
		}

		private void resetComboBox(ComboBox pComboBox)
		{
			IDDescItem TheItem;

			foreach (object Item in pComboBox.Items)
			{
				TheItem = (IDDescItem)Item;

				// Matches on both ID and text, so only the "< ALL >" entry qualifies. If no item
				// matches, the selection is left as it was.
				if (TheItem.mID == -1 && TheItem.mDesc == "< ALL >")
				{
					// ComboBox matches SelectedItem using Equals, and struct equality compares
					// fields, so this boxed copy selects the list's own entry. Setting it also
					// raises SelectedIndexChanged on ResTypeComboBox.
					pComboBox.SelectedItem = TheItem;
					return;
				}
			}
		}

		private void clearTextBoxes()
		{
			// Percentages and value get two decimals, and counts get a plain zero, matching the
			// formats viewOccDetails writes.
			RoomOccTxt.Text = BedOccTxt.Text = ValueTxt.Text = "0.00";
			ChildNightTxt.Text = AdultNightTxt.Text = BedNightsTxt.Text = RoomNightsTxt.Text = TotalBedsTxt.Text = TotalRoomsTxt.Text = "0";
		}

		private void ResetButton_Click(object sender, EventArgs e)
		{
			// Lists go back to "< ALL >" and the boxes to zero. Nothing is queried until a button
			// is clicked.
			resetComboboxes();
			clearTextBoxes();

		}

		/// <summary>
		/// A single product and the product type list are alternative filters, so only one is
		/// enabled at a time.
		/// </summary>
		private void ProductCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// The designer sets Checked before attaching this handler, so the starting state, with
			// the type list disabled, comes from the designer and not from here.
			this.ProductComboBox.Enabled = ProductCheckBox.Checked;
			if (ProductCheckBox.Checked)
			{
				this.AccProductTypes.Enabled = false;
			}
			else
			{
				this.AccProductTypes.Enabled = true;
			}
		}

		private void ResTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Choosing one reservation type forces complimentary types to be included and locks
			// the checkbox. The comp-exclusion subqueries only apply when all types are selected.
			if (((IDDescItem)ResTypeComboBox.SelectedItem).mID == -1)
			{
				checkBoxInclCompTypes.Enabled = true;
			}
			else
			{
				checkBoxInclCompTypes.Enabled = false;
				// Setting Checked keeps the complimentary reservations in the counts, so the
				// comp-exclusion subqueries in getOccInfo are not built.
				checkBoxInclCompTypes.Checked = true;
			}
		}

		/// <summary>
		/// Lists must be filled before resetComboboxes, which selects each list's "&lt; ALL &gt;"
		/// entry.
		/// </summary>
		private void SuhOccupancyGraph_Load(object sender, EventArgs e)
		{
			loadControls();
			resetComboboxes();
			clearTextBoxes();
			// The product list gets focus first, since it is the filter that the checkbox next to
			// it enables.
			this.ProductComboBox.Focus();
			this.ProductComboBox.Select();
		}
	}
}
