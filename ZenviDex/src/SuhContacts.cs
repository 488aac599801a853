/*
 * Builds a contacts or accounts spreadsheet from filters the user picks on a dialog. The
 * constructor fixes which of the two reports the form makes. loadControls then fills the country,
 * contact text and profile class combos and shows only the filters that report uses. Pressing
 * Generate creates a new workbook, formats its columns and writes the venue and title rows. It
 * then calls getContacts or getAccounts, which turn the checkboxes, radios and combos into an
 * extra SQL join and a string of AND conditions for PrintContacts or PrintAccounts. Those methods
 * query the database and write the header and the rows through the shared mRow and mCol cursor, so
 * each writer continues from the row the previous one stopped at.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using System.Data;
using DorraVan;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// One form serves both reports. The ReportName given to the constructor picks the layout, the
    /// query and the sheet columns for the whole life of the form.
    /// </summary>
    public class SuhContacts : FormTemplate
    {
		/// <summary>
		/// Holds a contact text ID with its name. mID -1 marks "&lt; ALL &gt;".
		/// </summary>
		private struct ContactTextStruct {
			/// <summary>
			/// Holds a text ID taken from the cache, or -1 for the "&lt; ALL &gt;" row. getContacts
			/// adds a filter only for values above zero.
			/// </summary>
			public int mID;
			public string mDesc;
			/// <summary>
			/// The combo has no DisplayMember set, so it shows each item through ToString, and the
			/// description is what the user sees.
			/// </summary>
			public override string ToString() { return mDesc; }
		}
		/// <summary>
		/// This is the workbook writer for the current run. GenerateButton_Click replaces it on
		/// every press, and the format and print methods all write through it, so they can only run
		/// after that assignment.
		/// </summary>
		private ClosedXML mExcelView;
		/// <summary>
		/// Report date range. It is set only when a date radio is checked at Generate time and
		/// stays DateTime.MinValue until then.
		/// </summary>
		private DateTime mStartDate = DateTime.MinValue;
        private DateTime mEndDate = DateTime.MinValue;
        /// <summary>
        /// This is a 1-based column and row cursor shared by every print method. Headers and row
        /// loops advance it, and GenerateButton_Click resets both values to 1 before each run.
        /// </summary>
        private int mCol = 1;
        private int mRow = 1;
        /// <summary>
        /// Set once in the constructor. It selects the layout in loadControls, the columns in
        /// setFormatting, and which query and header are produced.
        /// </summary>
        private ReportName mReportName;
        /// <summary>
        /// Holds the ID of the last country picked in the combo, or -1 before any pick. The queries
        /// read it only while the country box is ticked.
        /// </summary>
        private int mComboBoxID = -1;
        private BelraBex.SdlContact mContact;
        private JalvaVel.LordaliaWCF.SdlAccount mAccount;
		private BelraBex.SdlCountry mCountry;
		private GroupBox ReportNameGroupBox;
		private GroupBox ContactTypeGroupBox;
		private GroupBox CountryGroupBox;
		private GroupBox ReservationsGroupBox;
		private Label ReportNameLabl;
		private Button GenerateButton;
		private Button CloseButton;
		private RadioButton ArrivalRadioButton;
		private RadioButton DepartureRadioButton;
		private ComboBox CountryComboBox;
		private DateTimePicker EndDateTimePicker;
		private DateTimePicker StartDateTimePicker;
		private CheckBox CustomerCheckBox;
		private CheckBox EmployeeCheckBox;
		private CheckBox TravelAgentCheckBox;
		private CheckBox TourOperatorCheckBox;
		private CheckBox CompanyCheckBox;
		private CheckBox OtherCheckBox;
		private CheckBox PCOCheckBox;
		private RadioButton BookedByRadioButton;
		private RadioButton PayRespRadioButton;
		private GroupBox BookedRespGroupBox;
		private Label StartLabl;
		private Label EndLabl;
		private CheckBox CountryCheckBox;
		private CheckBox ReservationCheckBox;
		private Label ContactText2Label;
		private Label ContactText1Label;
		private ComboBox ContactText2ComboBox;
		private ComboBox ContactText1ComboBox;
		private Label InstancesLabel;
		private Label ClassesLabel;
		private ComboBox InstancesComboBox;
		private ComboBox ClassesComboBox;
		private CheckBox IntTourOperatorCheckBox;
		private GroupBox groupBoxBlacklisted;
		private CheckBox checkBoxBL;
		private CheckBox SupplierCheckBox;
		private CheckBox InternetChannelCheckBox;
		/// <summary>
		/// Profile classes in the order the classes combo shows them after its "&lt; ALL &gt;" row,
		/// so combo index n maps to mClasses[n - 1].
		/// </summary>
		private List<BelraBex.SdlProfiles.profileClass> mClasses = new List<BelraBex.SdlProfiles.profileClass>();
		/// <summary>
		/// Instances of the currently chosen class, in the same order as the instances combo, so a
		/// combo index maps straight onto this list.
		/// </summary>
		private List<BelraBex.SdlProfiles.profileInstance> mInstances = new List<BelraBex.SdlProfiles.profileInstance>();

		private System.ComponentModel.Container components = null;

        /// <summary>
        /// The enum name also becomes the workbook name and the text of the bold label at the top
        /// of the form.
        /// </summary>
        public enum ReportName
        { Contacts, Accounts };

		/// <summary>
		/// The discards read the title, card type and bank account type cache lists before the form
		/// is built. The controls must exist before loadControls fills and shows them.
		/// </summary>
		public SuhContacts(ReportName pReportName)
		{
			// Stored first, because loadControls and the label text below both read it.
			mReportName = pReportName;
			mContact = JalvaVel.SdlDB.DBServer.LoadContact(-1);
			mAccount = JalvaVel.SdlDB.DBServer.LoadAccount(-1);
			mCountry = JalvaVel.SdlDB.DBServer.LoadCountry(-1, "", -1, "", false);
			_ = SdlCache.LuLookupTitles.list;
			_ = SdlCache.LuLookupCCardTypes.list;
			_ = SdlCache.LuLookupBankAccountTypes.list;
			InitializeComponent();
			loadControls();
			// Shows the enum name, "Contacts" or "Accounts", in the bold label.
			ReportNameLabl.Text = mReportName.ToString();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent does not create components, so it stays null and this branch
				// has nothing to dispose. Only base.Dispose does work.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Creates and places every control and wires the event handlers. The date pickers, the
		/// country combo and the reservations group start disabled, and only the checkbox and radio
		/// handlers below turn them on. AcceptButton is Generate, so Enter runs the report, and
		/// Close carries DialogResult Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
			this.ReportNameLabl = new System.Windows.Forms.Label();
			this.CloseButton = new System.Windows.Forms.Button();
			this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.GenerateButton = new System.Windows.Forms.Button();
			this.CountryComboBox = new System.Windows.Forms.ComboBox();
			this.ArrivalRadioButton = new System.Windows.Forms.RadioButton();
			this.DepartureRadioButton = new System.Windows.Forms.RadioButton();
			this.ContactTypeGroupBox = new System.Windows.Forms.GroupBox();
			this.InternetChannelCheckBox = new System.Windows.Forms.CheckBox();
			this.IntTourOperatorCheckBox = new System.Windows.Forms.CheckBox();
			this.PCOCheckBox = new System.Windows.Forms.CheckBox();
			this.OtherCheckBox = new System.Windows.Forms.CheckBox();
			this.CompanyCheckBox = new System.Windows.Forms.CheckBox();
			this.TourOperatorCheckBox = new System.Windows.Forms.CheckBox();
			this.TravelAgentCheckBox = new System.Windows.Forms.CheckBox();
			this.EmployeeCheckBox = new System.Windows.Forms.CheckBox();
			this.CustomerCheckBox = new System.Windows.Forms.CheckBox();
			this.SupplierCheckBox = new System.Windows.Forms.CheckBox();
			this.CountryGroupBox = new System.Windows.Forms.GroupBox();
			this.CountryCheckBox = new System.Windows.Forms.CheckBox();
			this.ReservationsGroupBox = new System.Windows.Forms.GroupBox();
			this.BookedRespGroupBox = new System.Windows.Forms.GroupBox();
			this.PayRespRadioButton = new System.Windows.Forms.RadioButton();
			this.BookedByRadioButton = new System.Windows.Forms.RadioButton();
			this.EndLabl = new System.Windows.Forms.Label();
			this.StartLabl = new System.Windows.Forms.Label();
			this.ReservationCheckBox = new System.Windows.Forms.CheckBox();
			this.ContactText2Label = new System.Windows.Forms.Label();
			this.ContactText1Label = new System.Windows.Forms.Label();
			this.ContactText2ComboBox = new System.Windows.Forms.ComboBox();
			this.ContactText1ComboBox = new System.Windows.Forms.ComboBox();
			this.InstancesLabel = new System.Windows.Forms.Label();
			this.ClassesLabel = new System.Windows.Forms.Label();
			this.InstancesComboBox = new System.Windows.Forms.ComboBox();
			this.ClassesComboBox = new System.Windows.Forms.ComboBox();
			this.groupBoxBlacklisted = new System.Windows.Forms.GroupBox();
			this.checkBoxBL = new System.Windows.Forms.CheckBox();
			this.ReportNameGroupBox.SuspendLayout();
			this.ContactTypeGroupBox.SuspendLayout();
			this.CountryGroupBox.SuspendLayout();
			this.ReservationsGroupBox.SuspendLayout();
			this.BookedRespGroupBox.SuspendLayout();
			this.groupBoxBlacklisted.SuspendLayout();
			this.SuspendLayout();
			// 
			// ReportNameGroupBox
			// 
			this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
			this.ReportNameGroupBox.Location = new System.Drawing.Point(12, 12);
			this.ReportNameGroupBox.Name = "ReportNameGroupBox";
			this.ReportNameGroupBox.Size = new System.Drawing.Size(290, 53);
			this.ReportNameGroupBox.TabIndex = 52;
			this.ReportNameGroupBox.TabStop = false;
			// 
			// ReportNameLabl
			// 
			this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
			this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ReportNameLabl.Location = new System.Drawing.Point(7, 16);
			this.ReportNameLabl.Name = "ReportNameLabl";
			this.ReportNameLabl.Size = new System.Drawing.Size(278, 34);
			this.ReportNameLabl.TabIndex = 21;
			this.ReportNameLabl.Text = "Report Name";
			this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CloseButton.Location = new System.Drawing.Point(282, 643);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 26;
			this.CloseButton.Text = "Close";
			// 
			// EndDateTimePicker
			// 
			this.EndDateTimePicker.Checked = false;
			this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.EndDateTimePicker.Enabled = false;
			this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.EndDateTimePicker.Location = new System.Drawing.Point(80, 73);
			this.EndDateTimePicker.Name = "EndDateTimePicker";
			this.EndDateTimePicker.Size = new System.Drawing.Size(142, 20);
			this.EndDateTimePicker.TabIndex = 21;
			this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
			// 
			// StartDateTimePicker
			// 
			this.StartDateTimePicker.Checked = false;
			this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.StartDateTimePicker.Enabled = false;
			this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.StartDateTimePicker.Location = new System.Drawing.Point(80, 47);
			this.StartDateTimePicker.Name = "StartDateTimePicker";
			this.StartDateTimePicker.Size = new System.Drawing.Size(142, 20);
			this.StartDateTimePicker.TabIndex = 20;
			this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
			// 
			// GenerateButton
			// 
			this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.GenerateButton.Location = new System.Drawing.Point(196, 643);
			this.GenerateButton.Name = "GenerateButton";
			this.GenerateButton.Size = new System.Drawing.Size(80, 25);
			this.GenerateButton.TabIndex = 25;
			this.GenerateButton.Text = "Generate";
			this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
			// 
			// CountryComboBox
			// 
			this.CountryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.CountryComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.CountryComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.CountryComboBox.Enabled = false;
			this.CountryComboBox.Location = new System.Drawing.Point(140, 15);
			this.CountryComboBox.Name = "CountryComboBox";
            this.CountryComboBox.Size = new System.Drawing.Size(170, 21);
			this.CountryComboBox.TabIndex = 15;
			this.CountryComboBox.SelectedIndexChanged += new System.EventHandler(this.CountryComboBox_SelectedIndexChanged);
			// 
			// ArrivalRadioButton
			// 
			this.ArrivalRadioButton.AutoSize = true;
			this.ArrivalRadioButton.Location = new System.Drawing.Point(10, 23);
			this.ArrivalRadioButton.Name = "ArrivalRadioButton";
			this.ArrivalRadioButton.Size = new System.Drawing.Size(80, 17);
			this.ArrivalRadioButton.TabIndex = 18;
			this.ArrivalRadioButton.Text = "Arrival Date";
			this.ArrivalRadioButton.CheckedChanged += new System.EventHandler(this.ArrivalRadioButton_CheckedChanged);
			// 
			// DepartureRadioButton
			// 
			this.DepartureRadioButton.AutoSize = true;
			this.DepartureRadioButton.Location = new System.Drawing.Point(96, 23);
			this.DepartureRadioButton.Name = "DepartureRadioButton";
			this.DepartureRadioButton.Size = new System.Drawing.Size(98, 17);
			this.DepartureRadioButton.TabIndex = 19;
			this.DepartureRadioButton.Text = "Departure Date";
			this.DepartureRadioButton.CheckedChanged += new System.EventHandler(this.ArrivalRadioButton_CheckedChanged);
			// 
			// ContactTypeGroupBox
			// 
			this.ContactTypeGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ContactTypeGroupBox.Controls.Add(this.InternetChannelCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.IntTourOperatorCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.PCOCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.OtherCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.CompanyCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.TourOperatorCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.TravelAgentCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.EmployeeCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.CustomerCheckBox);
			this.ContactTypeGroupBox.Controls.Add(this.SupplierCheckBox);
			this.ContactTypeGroupBox.Location = new System.Drawing.Point(12, 65);
			this.ContactTypeGroupBox.Name = "ContactTypeGroupBox";
			this.ContactTypeGroupBox.Size = new System.Drawing.Size(350, 132);
			this.ContactTypeGroupBox.TabIndex = 0;
			this.ContactTypeGroupBox.TabStop = false;
			this.ContactTypeGroupBox.Text = "Contact Types :";
			// 
			// InternetChannelCheckBox
			// 
			this.InternetChannelCheckBox.AutoSize = true;
			this.InternetChannelCheckBox.Location = new System.Drawing.Point(10, 109);
			this.InternetChannelCheckBox.Name = "InternetChannelCheckBox";
			this.InternetChannelCheckBox.Size = new System.Drawing.Size(109, 17);
			this.InternetChannelCheckBox.TabIndex = 10;
			this.InternetChannelCheckBox.Text = "Internet Channels";
			this.InternetChannelCheckBox.UseVisualStyleBackColor = true;
			// 
			// IntTourOperatorCheckBox
			// 
			this.IntTourOperatorCheckBox.AutoSize = true;
			this.IntTourOperatorCheckBox.Location = new System.Drawing.Point(147, 40);
			this.IntTourOperatorCheckBox.Name = "IntTourOperatorCheckBox";
			this.IntTourOperatorCheckBox.Size = new System.Drawing.Size(110, 17);
			this.IntTourOperatorCheckBox.TabIndex = 8;
			this.IntTourOperatorCheckBox.Text = "Int. Tour Operator";
			// 
			// PCOCheckBox
			// 
			this.PCOCheckBox.AutoSize = true;
			this.PCOCheckBox.Location = new System.Drawing.Point(147, 63);
			this.PCOCheckBox.Name = "PCOCheckBox";
			this.PCOCheckBox.Size = new System.Drawing.Size(48, 17);
			this.PCOCheckBox.TabIndex = 7;
			this.PCOCheckBox.Text = "PCO";
			// 
			// OtherCheckBox
			// 
			this.OtherCheckBox.AutoSize = true;
			this.OtherCheckBox.Location = new System.Drawing.Point(147, 86);
			this.OtherCheckBox.Name = "OtherCheckBox";
			this.OtherCheckBox.Size = new System.Drawing.Size(52, 17);
			this.OtherCheckBox.TabIndex = 6;
			this.OtherCheckBox.Text = "Other";
			// 
			// CompanyCheckBox
			// 
			this.CompanyCheckBox.AutoSize = true;
			this.CompanyCheckBox.Location = new System.Drawing.Point(147, 17);
			this.CompanyCheckBox.Name = "CompanyCheckBox";
			this.CompanyCheckBox.Size = new System.Drawing.Size(70, 17);
			this.CompanyCheckBox.TabIndex = 5;
			this.CompanyCheckBox.Text = "Company";
			// 
			// TourOperatorCheckBox
			// 
			this.TourOperatorCheckBox.AutoSize = true;
			this.TourOperatorCheckBox.Location = new System.Drawing.Point(10, 86);
			this.TourOperatorCheckBox.Name = "TourOperatorCheckBox";
			this.TourOperatorCheckBox.Size = new System.Drawing.Size(92, 17);
			this.TourOperatorCheckBox.TabIndex = 4;
			this.TourOperatorCheckBox.Text = "Tour Operator";
			// 
			// TravelAgentCheckBox
			// 
			this.TravelAgentCheckBox.AutoSize = true;
			this.TravelAgentCheckBox.Location = new System.Drawing.Point(10, 63);
			this.TravelAgentCheckBox.Name = "TravelAgentCheckBox";
			this.TravelAgentCheckBox.Size = new System.Drawing.Size(87, 17);
			this.TravelAgentCheckBox.TabIndex = 3;
			this.TravelAgentCheckBox.Text = "Travel Agent";
			// 
			// EmployeeCheckBox
			// 
			this.EmployeeCheckBox.AutoSize = true;
			this.EmployeeCheckBox.Location = new System.Drawing.Point(10, 40);
			this.EmployeeCheckBox.Name = "EmployeeCheckBox";
			this.EmployeeCheckBox.Size = new System.Drawing.Size(72, 17);
			this.EmployeeCheckBox.TabIndex = 2;
			this.EmployeeCheckBox.Text = "Employee";
			// 
			// CustomerCheckBox
			// 
			this.CustomerCheckBox.AutoSize = true;
			this.CustomerCheckBox.Location = new System.Drawing.Point(10, 17);
			this.CustomerCheckBox.Name = "CustomerCheckBox";
			this.CustomerCheckBox.Size = new System.Drawing.Size(54, 17);
			this.CustomerCheckBox.TabIndex = 1;
			this.CustomerCheckBox.Text = "Guest";
			// 
			// SupplierCheckBox
			// 
			this.SupplierCheckBox.AutoSize = true;
			this.SupplierCheckBox.Location = new System.Drawing.Point(147, 109);
			this.SupplierCheckBox.Name = "SupplierCheckBox";
			this.SupplierCheckBox.Size = new System.Drawing.Size(64, 17);
			this.SupplierCheckBox.TabIndex = 9;
			this.SupplierCheckBox.Text = "Supplier";
			this.SupplierCheckBox.UseVisualStyleBackColor = true;
			// 
			// CountryGroupBox
			// 
			this.CountryGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.CountryGroupBox.Controls.Add(this.CountryComboBox);
			this.CountryGroupBox.Controls.Add(this.CountryCheckBox);
			this.CountryGroupBox.Location = new System.Drawing.Point(12, 417);
			this.CountryGroupBox.Name = "CountryGroupBox";
			this.CountryGroupBox.Size = new System.Drawing.Size(350, 44);
			this.CountryGroupBox.TabIndex = 13;
			this.CountryGroupBox.TabStop = false;
			this.CountryGroupBox.Text = "Country :";
			// 
			// CountryCheckBox
			// 
			this.CountryCheckBox.AutoSize = true;
			this.CountryCheckBox.Location = new System.Drawing.Point(6, 19);
			this.CountryCheckBox.Name = "CountryCheckBox";
			this.CountryCheckBox.Size = new System.Drawing.Size(62, 17);
			this.CountryCheckBox.TabIndex = 14;
			this.CountryCheckBox.Text = "Country";
			this.CountryCheckBox.CheckedChanged += new System.EventHandler(this.CountryCheckBox_CheckedChanged);
			// 
			// ReservationsGroupBox
			// 
			this.ReservationsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ReservationsGroupBox.Controls.Add(this.EndDateTimePicker);
			this.ReservationsGroupBox.Controls.Add(this.StartDateTimePicker);
			this.ReservationsGroupBox.Controls.Add(this.DepartureRadioButton);
			this.ReservationsGroupBox.Controls.Add(this.BookedRespGroupBox);
			this.ReservationsGroupBox.Controls.Add(this.EndLabl);
			this.ReservationsGroupBox.Controls.Add(this.StartLabl);
			this.ReservationsGroupBox.Controls.Add(this.ArrivalRadioButton);
			this.ReservationsGroupBox.Enabled = false;
			this.ReservationsGroupBox.Location = new System.Drawing.Point(12, 496);
			this.ReservationsGroupBox.Name = "ReservationsGroupBox";
			this.ReservationsGroupBox.Size = new System.Drawing.Size(350, 137);
			this.ReservationsGroupBox.TabIndex = 17;
			this.ReservationsGroupBox.TabStop = false;
			// 
			// BookedRespGroupBox
			// 
			this.BookedRespGroupBox.Controls.Add(this.PayRespRadioButton);
			this.BookedRespGroupBox.Controls.Add(this.BookedByRadioButton);
			this.BookedRespGroupBox.Location = new System.Drawing.Point(9, 99);
			this.BookedRespGroupBox.Name = "BookedRespGroupBox";
			this.BookedRespGroupBox.Size = new System.Drawing.Size(232, 35);
			this.BookedRespGroupBox.TabIndex = 22;
			this.BookedRespGroupBox.TabStop = false;
			// 
			// PayRespRadioButton
			// 
			this.PayRespRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.PayRespRadioButton.AutoSize = true;
			this.PayRespRadioButton.Location = new System.Drawing.Point(90, 12);
			this.PayRespRadioButton.Name = "PayRespRadioButton";
			this.PayRespRadioButton.Size = new System.Drawing.Size(133, 17);
			this.PayRespRadioButton.TabIndex = 24;
			this.PayRespRadioButton.Text = "Payment Responsibility";
			this.PayRespRadioButton.CheckedChanged += new System.EventHandler(this.BookedByRadioButton_CheckedChanged);
			// 
			// BookedByRadioButton
			// 
			this.BookedByRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BookedByRadioButton.AutoSize = true;
			this.BookedByRadioButton.Location = new System.Drawing.Point(4, 12);
			this.BookedByRadioButton.Name = "BookedByRadioButton";
			this.BookedByRadioButton.Size = new System.Drawing.Size(80, 17);
			this.BookedByRadioButton.TabIndex = 23;
			this.BookedByRadioButton.Text = "Booked By ";
			this.BookedByRadioButton.CheckedChanged += new System.EventHandler(this.BookedByRadioButton_CheckedChanged);
			// 
			// EndLabl
			// 
			this.EndLabl.AutoSize = true;
			this.EndLabl.Location = new System.Drawing.Point(16, 79);
			this.EndLabl.Name = "EndLabl";
			this.EndLabl.Size = new System.Drawing.Size(58, 13);
			this.EndLabl.TabIndex = 64;
			this.EndLabl.Text = "End Date :";
			// 
			// StartLabl
			// 
			this.StartLabl.AutoSize = true;
			this.StartLabl.Location = new System.Drawing.Point(13, 53);
			this.StartLabl.Name = "StartLabl";
			this.StartLabl.Size = new System.Drawing.Size(61, 13);
			this.StartLabl.TabIndex = 63;
			this.StartLabl.Text = "Start Date :";
			// 
			// ReservationCheckBox
			// 
			this.ReservationCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ReservationCheckBox.AutoSize = true;
			this.ReservationCheckBox.Location = new System.Drawing.Point(22, 475);
			this.ReservationCheckBox.Name = "ReservationCheckBox";
			this.ReservationCheckBox.Size = new System.Drawing.Size(114, 17);
			this.ReservationCheckBox.TabIndex = 16;
			this.ReservationCheckBox.Text = "Reservation Dates";
            this.ReservationCheckBox.CheckedChanged += new System.EventHandler(this.ReservationCheckBox_CheckedChanged);
			// 
			// ContactText2Label
			// 
			this.ContactText2Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.ContactText2Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ContactText2Label.Location = new System.Drawing.Point(9, 229);
			this.ContactText2Label.Name = "ContactText2Label";
			this.ContactText2Label.Size = new System.Drawing.Size(107, 20);
			this.ContactText2Label.TabIndex = 74;
			this.ContactText2Label.Text = "Contact Text 2 :";
			this.ContactText2Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ContactText1Label
			// 
			this.ContactText1Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.ContactText1Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ContactText1Label.Location = new System.Drawing.Point(9, 203);
			this.ContactText1Label.Name = "ContactText1Label";
			this.ContactText1Label.Size = new System.Drawing.Size(107, 20);
			this.ContactText1Label.TabIndex = 73;
			this.ContactText1Label.Text = "Contact Text 1 :";
			this.ContactText1Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ContactText2ComboBox
			// 
			this.ContactText2ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ContactText2ComboBox.ItemHeight = 13;
			this.ContactText2ComboBox.Location = new System.Drawing.Point(122, 230);
			this.ContactText2ComboBox.Name = "ContactText2ComboBox";
            this.ContactText2ComboBox.Size = new System.Drawing.Size(140, 21);
			this.ContactText2ComboBox.TabIndex = 10;
			// 
			// ContactText1ComboBox
			// 
			this.ContactText1ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ContactText1ComboBox.ItemHeight = 13;
			this.ContactText1ComboBox.Location = new System.Drawing.Point(122, 203);
			this.ContactText1ComboBox.Name = "ContactText1ComboBox";
            this.ContactText1ComboBox.Size = new System.Drawing.Size(140, 21);
			this.ContactText1ComboBox.TabIndex = 9;
			// 
			// InstancesLabel
			// 
			this.InstancesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.InstancesLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.InstancesLabel.Location = new System.Drawing.Point(9, 284);
			this.InstancesLabel.Name = "InstancesLabel";
			this.InstancesLabel.Size = new System.Drawing.Size(107, 20);
			this.InstancesLabel.TabIndex = 79;
			this.InstancesLabel.Text = "Instances :";
			this.InstancesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ClassesLabel
			// 
			this.ClassesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.ClassesLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ClassesLabel.Location = new System.Drawing.Point(9, 258);
			this.ClassesLabel.Name = "ClassesLabel";
			this.ClassesLabel.Size = new System.Drawing.Size(107, 20);
			this.ClassesLabel.TabIndex = 78;
			this.ClassesLabel.Text = "Classes :";
			this.ClassesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// InstancesComboBox
			// 
			this.InstancesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.InstancesComboBox.ItemHeight = 13;
			this.InstancesComboBox.Location = new System.Drawing.Point(122, 284);
			this.InstancesComboBox.Name = "InstancesComboBox";
            this.InstancesComboBox.Size = new System.Drawing.Size(140, 21);
			this.InstancesComboBox.TabIndex = 12;
			// 
			// ClassesComboBox
			// 
			this.ClassesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ClassesComboBox.ItemHeight = 13;
			this.ClassesComboBox.Location = new System.Drawing.Point(122, 257);
			this.ClassesComboBox.Name = "ClassesComboBox";
            this.ClassesComboBox.Size = new System.Drawing.Size(140, 21);
			this.ClassesComboBox.TabIndex = 11;
			this.ClassesComboBox.SelectedIndexChanged += new System.EventHandler(this.ClassesComboBox_SelectedIndexChanged);
			// 
			// groupBoxBlacklisted
			// 
			this.groupBoxBlacklisted.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxBlacklisted.Controls.Add(this.checkBoxBL);
			this.groupBoxBlacklisted.Location = new System.Drawing.Point(12, 307);
			this.groupBoxBlacklisted.Name = "groupBoxBlacklisted";
			this.groupBoxBlacklisted.Size = new System.Drawing.Size(350, 44);
			this.groupBoxBlacklisted.TabIndex = 80;
			this.groupBoxBlacklisted.TabStop = false;
			this.groupBoxBlacklisted.Text = "Blacklisted: ";
			// 
			// checkBoxBL
			// 
			this.checkBoxBL.AutoSize = true;
			this.checkBoxBL.Location = new System.Drawing.Point(10, 19);
			this.checkBoxBL.Name = "checkBoxBL";
			this.checkBoxBL.Size = new System.Drawing.Size(177, 17);
			this.checkBoxBL.TabIndex = 14;
			this.checkBoxBL.Text = "Show only Blacklisted Contacts ";
			// 
			// SuhContacts
			// 
			this.AcceptButton = this.GenerateButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(372, 677);
			this.Controls.Add(this.ReservationCheckBox);
			this.Controls.Add(this.groupBoxBlacklisted);
			this.Controls.Add(this.InstancesLabel);
			this.Controls.Add(this.ClassesLabel);
			this.Controls.Add(this.InstancesComboBox);
			this.Controls.Add(this.ClassesComboBox);
			this.Controls.Add(this.ContactText2Label);
			this.Controls.Add(this.ContactText1Label);
			this.Controls.Add(this.ContactText2ComboBox);
			this.Controls.Add(this.ContactText1ComboBox);
			this.Controls.Add(this.ReservationsGroupBox);
			this.Controls.Add(this.CountryGroupBox);
			this.Controls.Add(this.ContactTypeGroupBox);
			this.Controls.Add(this.ReportNameGroupBox);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.GenerateButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = new System.Drawing.Point(310, 546);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhContacts";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Report";
			
			this.ReportNameGroupBox.ResumeLayout(false);
			this.ContactTypeGroupBox.ResumeLayout(false);
			this.ContactTypeGroupBox.PerformLayout();
			this.CountryGroupBox.ResumeLayout(false);
			this.CountryGroupBox.PerformLayout();
			this.ReservationsGroupBox.ResumeLayout(false);
			this.ReservationsGroupBox.PerformLayout();
			this.BookedRespGroupBox.ResumeLayout(false);
			this.BookedRespGroupBox.PerformLayout();
			this.groupBoxBlacklisted.ResumeLayout(false);
			this.groupBoxBlacklisted.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Countries are loaded for both reports. Contact texts and profile classes are loaded only
		/// for Contacts. Accounts hides those filters, shows the responsibility radios and hides
		/// the blacklist box.
		/// </summary>
		private void loadControls()
		{
			// Countries are loaded before the switch for both reports, since the country filter
			// appears in both layouts.
			loadCountries();

			switch( mReportName ) 
			{
				case ReportName.Contacts:
				{
					// The same ten checkboxes serve both reports. Only their captions change, and
					// getContacts and getAccounts map them onto different type enums.
					ContactTypeGroupBox.Text = "Contact Types";
					CustomerCheckBox.Text = "Guest";
					EmployeeCheckBox.Text = "Employee";
					// These three loads fill combos that only getContacts reads. The Accounts
					// branch skips them, so those combos stay empty there.
					loadContactText1();
					loadContactText2();
					loadClasses();
					ContactText1Label.Visible = true;
					ContactText2Label.Visible = true;
					ContactText1ComboBox.Visible = true;
					ContactText2ComboBox.Visible = true;
					ClassesLabel.Visible = true;
					InstancesLabel.Visible = true;
					ClassesComboBox.Visible = true;
					InstancesComboBox.Visible = true;
					BookedRespGroupBox.Visible = false;
                    // getContacts has no contact type test for Supplier or Internet Channel, so
                    // those two boxes are hidden in the Contacts layout.
                    SupplierCheckBox.Visible = false;
                    InternetChannelCheckBox.Visible = false; 
					// The Contacts layout keeps the full height because it needs the text, class
					// and instance combos.
					this.Size = new Size(320,650);
					break;
				}
				case ReportName.Accounts:
				{
					ContactTypeGroupBox.Text = "Account Types";
					// The Guest and Employee boxes are reused as Patron and Staff. getAccounts
					// maps them to AccountType.Customer and AccountType.Staff.
					CustomerCheckBox.Text = "Patron";
					EmployeeCheckBox.Text = "Staff";
					ContactText1Label.Visible = false;
					ContactText2Label.Visible = false;
					ContactText1ComboBox.Visible = false;
					ContactText2ComboBox.Visible = false;
					ClassesLabel.Visible = false;
					InstancesLabel.Visible = false;
					ClassesComboBox.Visible = false;
					InstancesComboBox.Visible = false;
					BookedRespGroupBox.Visible = true;
					// getAccounts never reads checkBoxBL, so the blacklist box is hidden for
					// accounts. The Contacts branch leaves it visible as designed.
					groupBoxBlacklisted.Visible = false;
					// The Accounts layout is shorter because the contact-only filters are hidden.
					this.Height = 490;
					this.Width = 320;
					break;
				}
			}
		}

		/// <summary>
		/// Fills contact text 1 with "&lt; ALL &gt;" (-1) first and then active entries only. The
		/// method returns early, leaving the combo empty, when the cache list is null.
		/// </summary>
		private void loadContactText1() 
		{
			if( SdlCache.ContactText1s == null ) {return;}
			// BeginUpdate and EndUpdate keep the combo from repainting on every Add while the list
			// is rebuilt.
			ContactText1ComboBox.BeginUpdate();
			// Clearing first means a second load cannot leave duplicate entries behind.
			ContactText1ComboBox.Items.Clear();
            // idDesc is a struct, so each Items.Add boxes a separate copy. Reusing the variable in
            // the loop does not change items already added.
            var idDesc = new ContactTextStruct();
			idDesc.mID = -1;
			idDesc.mDesc = "< ALL >";
			ContactText1ComboBox.Items.Add(idDesc);
            // Selecting the boxed "< ALL >" value matches it by struct value equality, so it
            // becomes the default choice.
            ContactText1ComboBox.SelectedItem = idDesc;
            foreach (BelraBex.SdlContactText1 cText1 in SdlCache.ContactText1s) 
			{
				// Inactive texts are left out, so they can never be chosen as a filter.
				if( cText1.IsActive == false ) {continue; }
				idDesc.mID = cText1.ContactText1ID;
				idDesc.mDesc = cText1.Name;
				ContactText1ComboBox.Items.Add(idDesc);
			}
			ContactText1ComboBox.EndUpdate();
        }

		/// <summary>
		/// Same layout as contact text 1: "&lt; ALL &gt;" (-1) first, then active entries, and
		/// nothing when the cache list is null.
		/// </summary>
		private void loadContactText2() 
		{
			if( SdlCache.ContactText2s == null ) {return;}
			ContactText2ComboBox.BeginUpdate();
			ContactText2ComboBox.Items.Clear();
            var idDesc = new ContactTextStruct();
			idDesc.mID = -1;
			idDesc.mDesc = "< ALL >";
			ContactText2ComboBox.Items.Add(idDesc);
            ContactText2ComboBox.SelectedItem = idDesc;
            foreach (BelraBex.SdlContactText2 cText2 in SdlCache.ContactText2s) 
			{
				if( cText2.IsActive == false ) {continue; }
				idDesc.mID = cText2.ContactText2ID;
				idDesc.mDesc = cText2.Name;
				ContactText2ComboBox.Items.Add(idDesc);
			}
			ContactText2ComboBox.EndUpdate();
		}
		
		// Load all known countries into the combo box, sorted
		private void loadCountries()
		{
            // One struct variable is reused. Each Insert stores a boxed copy, so later assignments
            // to itemIDDsc do not change items already in the list.
            IDDescItem itemIDDsc = new IDDescItem();
			// i advances in step with r, so each Insert lands at the end of the list. The final
			// order comes from sorting, not from this index.
			int i = 0;
			CountryComboBox.BeginUpdate();
			CountryComboBox.Items.Clear();
			// Sorting is off while items are inserted and switched on at the end. The final order
			// follows the trimmed country name, not the insertion index.
			CountryComboBox.Sorted = false;
			// Each cached country becomes one item carrying its ID.
			// CountryComboBox_SelectedIndexChanged later copies that ID into mComboBoxID.
			for( int r = 0 ; r < SdlCache.Countries.Count ; r++ )
			{
				itemIDDsc.mID = SdlCache.Countries[r].ID;
				itemIDDsc.mDesc = SdlCache.Countries[r].Name;
				CountryComboBox.Items.Insert( i++, itemIDDsc );
			}
			CountryComboBox.Sorted = true;
			CountryComboBox.EndUpdate();
		}

		/// <summary>
		/// Holds a country ID with its display name in the country combo. The combo sorts and shows
		/// items by ToString.
		/// </summary>
		public struct IDDescItem
		{// struct for adding combo items with ID and Description
			/// <summary>
			/// Country ID, copied into mComboBoxID when this item is chosen.
			/// </summary>
			public int mID;
			public string mDesc;
			/// <summary>
			/// Trimming affects both the text shown and the sort order of the country combo.
			/// </summary>
			public override string ToString(){ return mDesc.Trim();	}
		}

		/// <summary>
		/// There is one block per printed column, in the same order as the header and the cells.
		/// Adding, removing or moving a column means changing this method, the header method and
		/// the print loop together.
		/// </summary>
		private void setFormatting()
		{
			mCol = 1;
            // mCol restarts at 1 so that each block below formats the next column in sequence.
            mExcelView.setPageOrientation(true);
			// The page orientation call above applies to both reports. The switch then formats the
			// columns of whichever report this form makes.
			switch( mReportName ) 
			{
				// Every contacts column uses font size 8 and left alignment. Only the number
				// format and the width change from block to block.
				case ReportName.Contacts:
				{
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					// The width call is the one that advances mCol, so the next block starts on
					// the next column. Dropping the increment would make two blocks format the
					// same column.
					mExcelView.setColWidth(mCol++, 10);
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol++, 8 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize(mCol, 8);
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol++, 15 );
					// Anniversary and birthday columns use a date format. The cells themselves are
					// written as dd/MM/yyyy strings.
					mExcelView.setColFormat(mCol, "dd/MM/yyyy");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol++, 10 );
					mExcelView.setColFormat(mCol, "dd/MM/yyyy");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mExcelView.setColWidth(mCol++, 35 );
					mExcelView.setColFormatText( mCol );
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++,16 );
					mExcelView.setColFormatText( mCol );
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 16 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 30 );
					mExcelView.setColFormatText( mCol );
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 20 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 30 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 13 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 12 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 5 );
					mExcelView.setColFormat(mCol, "dd/MM/yyyy");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 11 );
					mExcelView.setColFormatText( mCol );
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 15 );
					mExcelView.setColFormatText( mCol );
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 15 );
					break;
				}
				// These forty-two blocks cover Account ID through BlackListed, in
				// printAccountHeader order. The three credit columns after them get their currency
				// format and right alignment in printAccountHeader instead.
				case ReportName.Accounts:
				{
					// Every accounts block passes "@", the spreadsheet text format, with font size
					// 8 and left alignment. Only the widths differ.
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 16 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 14 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 8 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 9 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 13 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 14 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 14 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 13 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 12 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 12 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 9 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 15 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 8 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 8 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 11 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 20 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 11 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 20 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 10 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 13 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 20 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth( mCol++, 7 );
					mExcelView.setColFormat(mCol, "@");
					mExcelView.setColFontSize( mCol, 8 );
					mExcelView.setColAlignment( mCol, HorizontalAlignment.Left );
					mExcelView.setColWidth(mCol++, 11 );
					break;
				}
			}
		}

		/// <summary>
		/// Builds the extra join and where text for the accounts query from the form's filters.
		/// Each condition starts with " AND " because PrintAccounts appends it after its own
		/// IsActive test.
		/// </summary>
		private void getAccounts()
		{
			// Set when a date radio is checked. It decides which PrintAccounts overload runs, and
			// with it whether @StartDate and @EndDate are bound.
			bool datesAdded = false;
			string whereStr = "";
			string joinStr = "";
			// ReservationCheckBox_CheckedChanged clears both date radios whenever it is toggled,
			// and the radios can only be clicked while its group is enabled. So this branch runs
			// only with Reservation Dates ticked.
			if( ArrivalRadioButton.Checked || DepartureRadioButton.Checked )
			{
				datesAdded = true;
				if( PayRespRadioButton.Checked == true )
				{
					// With Payment Responsibility chosen, an account is matched through the
					// reservation's Agent_AccountID. With Booked By chosen, it is matched through
					// Other_AccountID.
					joinStr = " LEFT OUTER JOIN SdReservations (NOLOCK) ON SdReservations.Agent_AccountID = " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID";
				}
				else
				{
					joinStr = " LEFT OUTER JOIN SdReservations (NOLOCK) ON SdReservations.Other_AccountID = " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID";
				}
				// These reservation conditions sit in the WHERE clause and test SdReservations
				// columns, so only accounts with a matching reservation row come through.
				whereStr += " AND SdReservations.IsActive = " + SdlDB.SQLBoolean( true );
				whereStr += " AND SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString();
				// Arrival filters on DateArrival and Departure on DateDepart. Both bounds are
				// inclusive, and PrintAccounts moves @EndDate to the last second of its day.
				if( ArrivalRadioButton.Checked == true )
					whereStr += " AND SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate";
				else
					whereStr += " AND SdReservations.DateDepart >= @StartDate AND SdReservations.DateDepart <= @EndDate";
			}
			if( CountryCheckBox.Checked == true )
			{
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".CountryID IS NOT NULL";
				// mComboBoxID stays -1 until a country is picked. With the box ticked but no
				// country chosen, the filter only requires that a country is set.
				if( mComboBoxID >= 0 )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".CountryID = " + mComboBoxID.ToString();
			}

			// Venue accounts are always excluded, whatever is ticked. Every unticked type adds its
			// own exclusion, so with nothing ticked only types without a checkbox remain.
			whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.Venue ).ToString();
			// For example, with only Patron ticked, Staff, Travel Agent, Tour Operator, Int. Tour
			// Operator, Company, Other, PCO, Supplier and Internet Channel each get a "<>" test.
			// That leaves Customer accounts and any account type that has no checkbox here.
			if( CustomerCheckBox.Checked == false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.Customer ).ToString();
			if( EmployeeCheckBox.Checked == false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.Staff ).ToString();
			if( TravelAgentCheckBox.Checked == false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.TravelAgent ).ToString();
			if( TourOperatorCheckBox.Checked == false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.TourOperator ).ToString();
			if( IntTourOperatorCheckBox.Checked == false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.IntTourOperator).ToString();
			if( CompanyCheckBox.Checked == false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.Company ).ToString();
			if( OtherCheckBox.Checked == false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.Other ).ToString();
			if( PCOCheckBox.Checked == false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.PCO ).ToString();
			if( SupplierCheckBox.Checked==false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.Supplier ).ToString();
			if( InternetChannelCheckBox.Checked==false )
				whereStr += " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + Convert.ToInt16( SdlEnums.AccountType.InternetChannel ).ToString();

			// This choice mirrors the radio test at the top. The date overload runs exactly when
			// the reservation join and the @StartDate/@EndDate placeholders were added to the
			// strings.
			if( datesAdded == true )
				PrintAccounts( mStartDate, mEndDate, joinStr, whereStr, true );
			else
				PrintAccounts( whereStr, true );
		}

		/// <summary>
		/// Builds the join and where text for the contacts query. Every condition starts with " AND
		/// " and is appended after the IsActive test in PrintContacts.
		/// </summary>
		private void getContacts()
		{
			bool datesAdded = false;
			string whereStr = "";
			string joinStr = "";
			
			// Contact 1 and contacts whose last name is 'Out of Service' are always left out of
			// the listing.
			whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID != " + 1.ToString() + " AND " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname != 'Out of Service'";

			// This uses the same radios as getAccounts, but a contact reaches its reservations
			// through SxReservationContacts instead of an account column on the reservation.
			if( ArrivalRadioButton.Checked || DepartureRadioButton.Checked )
			{
				datesAdded = true;
				// An INNER JOIN keeps only contacts linked to at least one reservation. The
				// active, venue and date conditions added below then narrow those reservations.
				joinStr = " INNER JOIN SxReservationContacts ON SxReservationContacts.ContactID = " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID INNER JOIN SdReservations ON SdReservations.ReservationID = SxReservationContacts.ReservationID";
				whereStr += " AND SdReservations.IsActive = " + SdlDB.SQLBoolean( true );
				whereStr += " AND SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString();
				// Both bounds are inclusive. PrintContacts stretches @EndDate to 23:59:59 of the
				// chosen end day.
				if( ArrivalRadioButton.Checked == true )
					whereStr += " AND SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate";
				else
					whereStr += " AND SdReservations.DateDepart >= @StartDate AND SdReservations.DateDepart <= @EndDate";
			}
			// SelectedItem is null only when the cache list was null and the combo stayed empty.
			// No text filter is added then.
			if( ContactText1ComboBox.SelectedItem != null ) 
			{
				// The cast holds because loadContactText1 adds only ContactTextStruct items.
				ContactTextStruct idDesc = (ContactTextStruct)ContactText1ComboBox.SelectedItem;
				// The "< ALL >" entry carries mID -1, so only a real text ID (greater than zero)
				// adds a filter.
				if( idDesc.mID > 0 ) 
					{whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactText1ID = " + idDesc.mID.ToString();}
			}
			if( ContactText2ComboBox.SelectedItem != null ) 
			{
				ContactTextStruct idDesc = (ContactTextStruct)ContactText2ComboBox.SelectedItem;
				// As for text 1: "< ALL >" (-1) adds no condition.
				if( idDesc.mID > 0 ) 
					{whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactText2ID	 = " + idDesc.mID.ToString();}
			}
			// The instances combo has no "< ALL >" entry, so its index maps straight onto
			// mInstances. When "< ALL >" is picked under Classes, the combo is emptied, the index
			// is -1, and no profile filter is added.
			if( InstancesComboBox.SelectedIndex >= 0 )
			{
				// The contact must appear in the contact-to-profile-instance table for the chosen
				// instance.
				whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SxContactProfileInstance") + " (NOLOCK) WHERE ProfileInstanceID = " + mInstances[InstancesComboBox.SelectedIndex].mID.ToString() + ")";
			}
			// This is the same country rule as for accounts, but it tests the contact's postal
			// address country.
			if( CountryCheckBox.Checked == true )
			{
				whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalCntryID IS NOT NULL";
				if( mComboBoxID >= 0 )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalCntryID = " + mComboBoxID.ToString();
			}
			// When ticked, only contacts whose RedFlag is true are listed. When unticked, flagged
			// and unflagged contacts are listed alike.
			if (checkBoxBL.Checked)
			{
				whereStr += " AND RedFlag = " + SdlDB.SQLBoolean(true);
			}
			// For contacts the type filter applies only when at least one type is ticked. With
			// none ticked, every contact type is listed. Each unticked type is excluded with its
			// own "<>" condition.
			if( CustomerCheckBox.Checked == true || EmployeeCheckBox.Checked == true || TravelAgentCheckBox.Checked == true || TourOperatorCheckBox.Checked == true || IntTourOperatorCheckBox.Checked == true || CompanyCheckBox.Checked == true || OtherCheckBox.Checked == true || PCOCheckBox.Checked == true )
			{
				// For example, with only Employee ticked, the other seven listed types each get a
				// "<>" test, leaving employees and any contact type without a checkbox here.
				if( CustomerCheckBox.Checked == false )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + Convert.ToInt16( SdlEnums.ContactType.Guest ).ToString();
				if( EmployeeCheckBox.Checked == false )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + Convert.ToInt16( SdlEnums.ContactType.Employee ).ToString();
				if( TravelAgentCheckBox.Checked == false )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + Convert.ToInt16( SdlEnums.ContactType.TravelAgent ).ToString();
				if( TourOperatorCheckBox.Checked == false )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + Convert.ToInt16( SdlEnums.ContactType.TourOperator ).ToString();
				if( IntTourOperatorCheckBox.Checked == false )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + Convert.ToInt16( SdlEnums.ContactType.IntTourOperator ).ToString();
				if( CompanyCheckBox.Checked == false )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + Convert.ToInt16( SdlEnums.ContactType.Company ).ToString();
				if( OtherCheckBox.Checked == false )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + Convert.ToInt16( SdlEnums.ContactType.Other ).ToString();
				if( PCOCheckBox.Checked == false )
					whereStr += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + Convert.ToInt16( SdlEnums.ContactType.PCO ).ToString();
			}
			// Contacts have no join unless dates were chosen, so the short overload passes an
			// empty join string.
			if( datesAdded == true )
				PrintContacts( mStartDate, mEndDate, joinStr, whereStr, true );
			else
				PrintContacts( whereStr, true );
		}

		// Print accounts
		private void PrintAccounts(string pWhereStr,bool pIsActive)
		{PrintAccounts(SqlDateTime.MinValue.Value,SqlDateTime.MinValue.Value,"",pWhereStr,pIsActive);}
        /// <summary>
        /// Passing SqlDateTime.MinValue for both dates tells the main overload to bind no date
        /// parameters.
        /// </summary>
        private void PrintAccounts( string pJoinStr, string pWhereStr, bool pIsActive )
        { PrintAccounts(SqlDateTime.MinValue.Value,SqlDateTime.MinValue.Value,pJoinStr,pWhereStr, pIsActive); }
        /// <summary>
        /// Writes the header and then one row per account, in the column order of
        /// printAccountHeader. mRow keeps advancing from where the title rows stopped.
        /// </summary>
        private void PrintAccounts( DateTime pStartDate, DateTime pEndDate, string pJoinStr, string pWhereStr, bool pIsActive )
        {
			string query;
			// Set to the first row under the header. The check after the loop compares against it
			// to tell whether any data row was written.
			int preRow = 0;
			try
			{
                // Debtor ageing is fetched once per report and searched for each account row, not
                // queried per row.
                List<DebtorAgeing> da = new List<DebtorAgeing>();
                // The ageing list is fetched inside the try, so a failure there is rethrown in the
                // same way as a query failure.
                da = SdlDB.DBServer.GetDebtorAgeingDebtors();

				// Lookup names for account type, countries, contact, bank account type and card
				// type come from TOP 1 subqueries, so each gives one value or NULL and adds no
				// rows. Column positions in this SELECT are the dr[...] indexes read below, so
				// inserting a column shifts every later index.
				query = "SELECT AccountID,Name,Description,(SELECT TOP 1 Name FROM SdlAccountTypes (NOLOCK) WHERE SdlAccountTypes.AccountTypeID=" +  SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID)," +
						"AccountNumber,CompanyRegNo,MerchantNumber," + SdlCache.GetSharedTableName("SdAccounts") + ".VATRegNo,Taxed,TelNumberWork,FaxNumberWork,TelNumberCell,Email,AddrWebURL,"+
						"(SELECT TOP 1 " + SdlCache.GetSharedTableName("SlCountries") + ".Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID=" + SdlCache.GetSharedTableName("SdAccounts") + ".CountryID) AS Country,"+
						"DepositRequired,Comment,(SELECT TOP 1 FirstName + ' ' + LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=" + SdlCache.GetSharedTableName("SdAccounts") + ".ContactID) AS Contact,"+
						"BankAccountHolder,BankName,BankAccountNumber,(SELECT TOP 1 Name FROM " + SdlCache.GetSharedTableName("SdlBankAccountTypes") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdlBankAccountTypes") + ".BankAccountTypeID = " + SdlCache.GetSharedTableName("SdAccounts") + ".BankAccountTypeID)," +
						"BankBranchName,BankBranchCode,BankSwiftCode,"+
						"CCardHolderName,CCardNumber,(SELECT TOP 1 Name FROM " + SdlCache.GetSharedTableName("SdlCCardTypes") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdlCCardTypes") + ".CCardTypeID = " + SdlCache.GetSharedTableName("SdAccounts") + ".CCardTypeID),"+
						"CCardCVVCode,CCardExpMonth,CCardExpYear,"+
						"(SELECT TOP 1 " + SdlCache.GetSharedTableName("SlCountries") + ".Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID=" + SdlCache.GetSharedTableName("SdAccounts") + ".AddressWorkCntryID),"+
						"AddressWorkCity,AddressWorkProv,AddressWorkAddress,AddressWorkCode,"+
						"(SELECT TOP 1 " + SdlCache.GetSharedTableName("SlCountries") + ".Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID=" + SdlCache.GetSharedTableName("SdAccounts") + ".AddressPostalCntryID	),"+
						"AddressPostalCity,AddressPostalProv,AddressPostalAddress,AddressPostalCode,"+
						"RedFlag,HasCreditLimit,CreditLimit"+
						" FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) " + pJoinStr + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".IsActive=" + SdlDB.SQLBoolean( pIsActive ) + pWhereStr + " ORDER BY Name " ;

				List<DBParam> dbParams = new List<DBParam>();
				// Date parameters are only added when both dates differ from SqlDateTime.MinValue,
				// which is what the shorter overloads pass. The where string must hold
				// @StartDate/@EndDate only when real dates are given, because no parameters are
				// sent otherwise.
				if ((pStartDate != SqlDateTime.MinValue.Value) && (pEndDate != SqlDateTime.MinValue.Value))
				{
					// Moves the end to the last second of the chosen day. For example, 15/03
					// becomes 16/03 00:00 minus one second, which is 15/03 23:59:59, so
					// reservations at any time on that day match. Applying this to a value that is
					// already 23:59:59 gives the same result, because .Date drops the time first.
					DateTime EndDate = pEndDate.Date;
					EndDate						= EndDate.AddDays( 1 ) ;
					pEndDate					= EndDate.AddSeconds( -1 );
						
					DBParam dbparam;
					dbparam = new DBParam();
					dbparam.Name = "@StartDate";
					dbparam.DBType = System.Data.DbType.DateTime;
					// The start is cut to midnight, so the first chosen day is included in full.
					dbparam.Value = pStartDate.Date;
					dbParams.Add(dbparam);

					dbparam = new DBParam();
					dbparam.Name = "@EndDate";
					dbparam.DBType = System.Data.DbType.DateTime;
					dbparam.Value = pEndDate;
					dbParams.Add(dbparam);

				}

                // The header is written before the query runs, so the "No results" line below
                // lands right under it.
                printAccountHeader();
                preRow = mRow;

                // GetDataSet2 receives an empty parameter list when no dates were given.
                DataTable dt = SdlDB.GetDataSetTable( SdlDB.DBServer.GetDataSet2(query, dbParams));
				foreach( DataRow dr in dt.Rows )
				{
					// Each row restarts at column 1 so its cells line up with the header.
					mCol =1;
					// Kept in accID because the credit block below looks up this account's ageing
					// entry with it.
					int accID = SdlDB.SQLGetId( dr[0] );
                    mExcelView.setCellValue( mRow, mCol++, accID );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[1] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[2] ) );
					// dr[3] is the account type name returned by the subquery, not the type ID.
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[3] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[4] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[5] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[6] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[7] ) );
					// Taxed is written as the text "True" or "False".
					mExcelView.setCellValue( mRow, mCol++, Convert.ToBoolean( dr[8] ).ToString() );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[9] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[10] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[11] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[12] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[13] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[14] ) );
					// Deposit is cast to float and written as a number. Most other cells are
					// written as strings.
					mExcelView.setCellValue( mRow, mCol++, (float)SdlDB.SQLGetDecimal( dr[15] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[16] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[17] ) );
					// dr[18] to dr[28] are the bank and card fields, in header order from Bank
					// Acc. Holder to CVV.
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[18] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[19] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[20] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[21] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[22] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[23] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[24] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[25] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[26] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[27] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[28] ) );
					// SQLGetId returns -1 for a missing expiry month or year, and that case is
					// written as 0.
					if( SdlDB.SQLGetId( dr[29] ) == -1 )
						mExcelView.setCellValue( mRow, mCol++, 0 );
					else
						mExcelView.setCellValue( mRow, mCol++, Convert.ToByte( dr[29] ) );
					if( SdlDB.SQLGetId( dr[30] ) == -1 )
						mExcelView.setCellValue( mRow, mCol++, 0 );
					else
						mExcelView.setCellValue( mRow, mCol++, Convert.ToInt16( dr[30] ) );
					// dr[31] to dr[35] are the physical address country name, city, province,
					// address and code. dr[36] to dr[40] give the same five fields for the postal
					// address.
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[31] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[32] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[33] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[34] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[35] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[36] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[37] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[38] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[39] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[40] ) );
					// The blacklist flag is written as the text "True" or "False".
					mExcelView.setCellValue( mRow, mCol++, Convert.ToBoolean( dr[41] ).ToString() );
					// The three credit cells are written only when the account has a credit limit.
					// Otherwise three empty strings keep the row the same width as the header.
					if (SdlDB.SQLGetBoolean(dr[42]))
					{
						decimal limit = SdlDB.SQLGetDecimal(dr[43]);
						// The balance comes from the debtor ageing list, matched on account ID.
						// The available amount is limit minus balance, for example 5000 - 1200 =
						// 3800.
						DebtorAgeing age = da.FirstOrDefault(a => a.accountID == accID);
						mExcelView.setCellValue( mRow, mCol++, limit );
						mExcelView.setCellValue( mRow, mCol++, age.balance );
						mExcelView.setCellValue( mRow, mCol++, (limit - age.balance) );
					}
					else
					{
						mExcelView.setCellValue( mRow, mCol++, "" );
						mExcelView.setCellValue( mRow, mCol++, "" );
						mExcelView.setCellValue( mRow, mCol++, "" );			
					}
					// mRow moves only here, once per written row, so it also counts the data rows.
					mRow++;
				}
				// mRow is unchanged only when the query returned no rows. The message then goes in
				// the row under the header.
				if( preRow == mRow )
					mExcelView.setCellValue( mRow, 1, "No results were found!" );
			}
			catch( Exception ex )
			{
				// Rethrows with the same message and keeps the original as the inner exception.
				throw new Exception( ex.Message, ex );
			}
		}

		// Print contacts
		private void PrintContacts(string pWhereStr,bool pIsActive)
		{PrintContacts(SqlDateTime.MinValue.Value,SqlDateTime.MinValue.Value,"",pWhereStr,pIsActive);}
		private void PrintContacts(string pJoinStr,string pWhereStr,bool pIsActive)
		{PrintContacts(SqlDateTime.MinValue.Value,SqlDateTime.MinValue.Value,pJoinStr,pWhereStr,pIsActive);}
		/// <summary>
		/// Writes the header and then one row per grouped contact, in the column order of
		/// printContactHeader.
		/// </summary>
		private void PrintContacts(DateTime pStartDate,DateTime pEndDate,string pJoinStr,string pWhereStr,bool pIsActive)
		{
			string query;
			// Like preRow in PrintAccounts, it is compared with mRow after the loop to detect an
			// empty result.
			int preRow = 0;
			try
			{
				// Contacts are grouped by first name, last name, email, mobile, country and
				// consent, so duplicate records collapse into one row. The other columns use MAX,
				// so the ID shown is the highest ContactID in each group. The grouping also folds
				// the extra rows that the reservation join produces for a contact with several
				// reservations.
				query =	"SELECT MAX(" + SdlCache.GetSharedTableName("SdContacts") 
						+ ".ContactID),MAX(" + SdlCache.GetSharedTableName("SdlTitles") + ".Name),"
						+ "MAX(Firstname) AS Firstname,ISNULL(Lastname, '') AS Lastname,MAX(AnniversaryDate),MAX(Birthdate),ISNULL(EmailAddress, '') AS EmailAddress,MAX(TelNumberWork),MAX(FaxNumberWork),MAX("
						+ SdlCache.GetSharedTableName("SdContacts") 
						+ ".AddressWorkAddress)," 
						+ "ISNULL(TelNumberCell, '') AS TelNumberCell,MAX(Comment)," 
						+ "(SELECT TOP 1 Name FROM " 
						+ SdlCache.GetSharedTableName("SdAccounts") 
						+ " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") 
						+ ".AccountID=MAX(" + SdlCache.GetSharedTableName("SdContacts") + ".AccountID))," 
						+ "(SELECT TOP 1 Name FROM " 
						+ SdlCache.GetSharedTableName("SdlContactTypes") + " (NOLOCK) WHERE " 
						+ SdlCache.GetSharedTableName("SdlContactTypes") + ".ContactTypeID=MAX(" 
						+ SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID))," 
						+ "(SELECT TOP 1 " 
						+ SdlCache.GetSharedTableName("SlCountries") 
						+ ".Name FROM " 
						+ SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) WHERE " 
						+ SdlCache.GetSharedTableName("SlCountries") 
						+ ((CountryCheckBox.Checked == false || mComboBoxID < 0)?".CountryID = SdContacts.CountryID)":".CountryID=" + mComboBoxID.ToString() + ")") 
						+ ",MAX(" 
						+ SdlCache.GetSharedTableName("SdContacts") + ".DateCreated),MAX(AddressHomeCity),MAX(AddressPostalCity),MAX(AddressPostalProv),"
						+ "(SELECT COUNT(*) FROM SxReservationContacts (NOLOCK) WHERE SxReservationContacts.ContactID=MAX(" 
						+ SdlCache.GetSharedTableName("SdContacts") 
						+ ".ContactID) AND SxReservationContacts.ReservationID IN (SELECT ReservationID FROM SdReservations (NOLOCK) WHERE SdReservations.IsActive=" 
						+ SdlDB.SQLBoolean( true ) + " AND NoShow=" + SdlDB.SQLBoolean( false ) + ")),"
						+ "MAX(IDNo),MAX(PassportNo),GuestConsent " 
						+ "FROM " 
						+ SdlCache.GetSharedTableName("SdContacts") 
						+ " INNER JOIN " 
						+ SdlCache.GetSharedTableName("SdlTitles") + " (NOLOCK) ON " 
						+ SdlCache.GetSharedTableName("SdlTitles") + ".TitleID=" 
						+ SdlCache.GetSharedTableName("SdContacts") + ".TitleID " 
						+ pJoinStr + " WHERE " 
						+ SdlCache.GetSharedTableName("SdContacts") + ".IsActive=" + SdlDB.SQLBoolean( pIsActive ) + pWhereStr 
						+ " GROUP BY ISNULL(Firstname, ''), ISNULL(Lastname, ''), ISNULL(EmailAddress, ''), ISNULL(TelNumberCell, ''), SdContacts.CountryID, GuestConsent "
						+ "ORDER BY Firstname,Lastname ";

				// In the query above, Nationality uses the chosen country's ID when Country is
				// ticked and a country was picked, so every row then shows that name. Otherwise it
				// looks up the grouped CountryID. The title join is an INNER JOIN, so a contact is
				// listed only when its TitleID has a row in the titles table. Visits counts the
				// reservation links of the group's highest ContactID whose reservation is active
				// and not a no-show.
				List<DBParam> dbParams = new List<DBParam>();
				if ((pStartDate != SqlDateTime.MinValue.Value) && (pEndDate != SqlDateTime.MinValue.Value))
				{
					// Same inclusive end-of-day step as in PrintAccounts. 15/03 becomes 15/03
					// 23:59:59, and repeating it on that value leaves it unchanged.
					DateTime EndDate = pEndDate.Date;
					EndDate			= EndDate.AddDays( 1 ) ;
					pEndDate		= EndDate.AddSeconds( -1 );
						
					DBParam dbparam;
					dbparam = new DBParam();
					dbparam.Name = "@StartDate";
					dbparam.DBType = System.Data.DbType.DateTime;
					dbparam.Value = pStartDate.Date;
					dbParams.Add(dbparam);

					dbparam = new DBParam();
					dbparam.Name = "@EndDate";
					dbparam.DBType = System.Data.DbType.DateTime;
					dbparam.Value = pEndDate;
					dbParams.Add(dbparam);
				}

				// The explanation rows and the bold header follow the title rows that
				// GenerateButton_Click has already printed.
				printContactHeader();
				preRow = mRow;

                DataTable dt = SdlDB.GetDataSetTable( SdlDB.DBServer.GetDataSet2(query, dbParams));
				foreach( DataRow dr in dt.Rows )
				{
					mCol = 1;
					// dr[0] is the group's highest ContactID, written into the hidden first
					// column.
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetId( dr[ 0] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[ 1] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[ 2] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[ 3] ) );
				
					// A date equal to SqlDateTime.MinValue counts as empty. The column is skipped
					// rather than written, so the cell stays blank and every later column keeps
					// its position.
					if( SdlDB.SQLGetDateTime( dr[ 4] ) == SqlDateTime.MinValue )
						mCol++;
					else
						mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetDateTime( dr[ 4] ).ToString( "dd/MM/yyyy" ) );
					if( SdlDB.SQLGetDateTime( dr[ 5] ) == SqlDateTime.MinValue )
						mCol++;
					else
						mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetDateTime( dr[ 5] ).ToString( "dd/MM/yyyy" ) );

					// dr[6] to dr[14] are email, work phone, fax, work address, mobile, comment,
					// account name, contact type name and nationality, matching the header from
					// Email Address to Nationality.
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[ 6] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[ 7] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[ 8] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[ 9] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[10] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[11] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[12] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[13] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[14] ) );
					// Columns are written out of query order so the sheet matches the header: Home
					// City, Postal City and Province (dr[16..18]) come next, then Visits (dr[19]),
					// and only then Date Created (dr[15]).
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[16] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[17] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[18] ) );
					// Visits comes from COUNT(*), which is never NULL, so it converts straight to
					// an int.
					mExcelView.setCellValue( mRow, mCol++, Convert.ToInt32( dr[19] ) );
					// Date Created goes after Visits to line up with the "Visits", "Date Created"
					// header pair. An empty date only advances mCol, so the later columns stay
					// aligned.
					if( SdlDB.SQLGetDateTime( dr[15] ) == SqlDateTime.MinValue )
						mCol++;
					else
						mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetDateTime( dr[15] ).ToString( "dd/MM/yyyy" ) );
					// dr[20] and dr[21] are the ID number and passport, the last two text columns
					// before consent.
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[20] ) );
					mExcelView.setCellValue( mRow, mCol++, SdlDB.SQLGetString( dr[21] ) );
					// Guest consent is shown as "Yes" or "No".
					mExcelView.setCellValue( mRow, mCol++, !SdlDB.SQLGetBoolean( dr[22] ) ? "No" : "Yes" );
					mRow++;
				}
				// No rows were added after the header, so a single message row is written instead.
				if( preRow == mRow )
					mExcelView.setCellValue( mRow, 1, "No results were found!" );
			}
			catch( Exception ex )
			{
				throw new Exception( ex.Message, ex );
			}
		}

		// Print venue header data
		private void printEstHeaderInfo()
		{
			// This writes at the current mRow, which GenerateButton_Click has just set to 1, so
			// the venue name always goes on row 1.
			mCol = 1;
			mExcelView.setRowFontBold( mRow );
			mExcelView.setRowFontSize( mRow, 10 );
			// The venue name goes on the first row, and mRow moves on past it.
			mExcelView.setCellValue( mRow++, mCol, SdlCache.ActiveVenueName );
		}

		/// <summary>
		/// Writes two bold rows, the title and a time stamp, and leaves mRow on the row after them.
		/// After the venue row these are rows 2 and 3.
		/// </summary>
		private void printReportName(string pReportString)
		{
			mCol = 1;
			mExcelView.setRowFontBold( mRow );
			mExcelView.setCellValue( mRow++, mCol, pReportString );

			mExcelView.setRowFontBold( mRow );
			// This timestamp records when the sheet was built, not any reservation date.
			mExcelView.setCellValue( mRow++, mCol, "Generated on " + DateTime.Now.ToString( "dd/MM/yyyy  HH:mm:ss" ) );
		}

		private void printContactHeader()
		{
			// The explanation text is written only for the Contacts report. The double increment
			// on the last line leaves a blank row before the header.
			if( mReportName == ReportName.Contacts )
			{
				// mCol is still 1 from printReportName, so the explanation rows go in column 1.
				mExcelView.setCellValue( mRow, mCol, "" );
				mRow++;
				mExcelView.setCellValue( mRow, mCol, "This report generates a list of contacts and gives the user the option of specifying which contact type the report should display (eg.companies/agents/employees), if not all.");
				mRow++;
				mExcelView.setCellValue( mRow, mCol, "To only show contacts from a specific country, user is given the option of specifying which countries contacts to display."  );
				mRow++;	
				mExcelView.setCellValue( mRow, mCol, "The option is given for users to only display contacts where the arrival or departure dates fall between the user specified time period."  );
				mRow++;
				mExcelView.setCellValue( mRow++, mCol, "The contacts are listed in numerical order according to the contact IDs." );
				mRow++;
			}
			// A Contacts run reaches this point from row 4: blank at 4, text at 5 to 8, blank at
			// 9. The bold header is therefore row 10 and data starts on row 11.
			mCol = 1;
			mExcelView.setRowFontBold( mRow );
			mExcelView.setCellValue( mRow, mCol++, "Contact ID");
			mExcelView.setCellValue( mRow, mCol++, "Title");
			mExcelView.setCellValue( mRow, mCol++, "First Name");
			mExcelView.setCellValue( mRow, mCol++, "Last Name");
			mExcelView.setCellValue( mRow, mCol++, "Anniversary");
			mExcelView.setCellValue( mRow, mCol++, "Birthday");
			mExcelView.setCellValue( mRow, mCol++, "Email Address");
			mExcelView.setCellValue( mRow, mCol++, "Work Tel. No.");
			mExcelView.setCellValue( mRow, mCol++, "Work Fax. No.");
			mExcelView.setCellValue( mRow, mCol++, "Work Address");
			mExcelView.setCellValue( mRow, mCol++, "Mobile");
			mExcelView.setCellValue( mRow, mCol++, "Special Requirement");
			mExcelView.setCellValue( mRow, mCol++, "Company Name");
			mExcelView.setCellValue( mRow, mCol++, "Contact Type");
			mExcelView.setCellValue( mRow, mCol++, "Nationality");
			mExcelView.setCellValue( mRow, mCol++, "Home City");
			mExcelView.setCellValue( mRow, mCol++, "Postal City");
			mExcelView.setCellValue( mRow, mCol++, "Province");
			mExcelView.setCellValue( mRow, mCol++, "Visits");
			mExcelView.setCellValue( mRow, mCol++, "Date Created");
			mExcelView.setCellValue( mRow, mCol++, "ID Number");
			mExcelView.setCellValue( mRow, mCol++, "Passport");
			mExcelView.setCellValue( mRow, mCol++, "Guest Consent");

			// mRow now points at the first data row, which PrintContacts records as preRow.
			mRow++;
			// Column 1 holds the contact ID. It is written to every row but hidden in the sheet.
			mExcelView.setColWidthHidden( 1 );
			mCol = 1;
		}

		private void printAccountHeader()
		{
			// The explanation text is written only for the Accounts report. It ends with a blank
			// row, as in the contacts header.
			if( mReportName == ReportName.Accounts )
			{
				mExcelView.setCellValue( mRow, mCol, "" );
				mRow++;
				mExcelView.setCellValue( mRow, mCol, "This report generates a list of all accounts, with the option of specifying which account type (eg staff, patrons, agents, company) the report should display, if not all.");
				mRow++;
				mExcelView.setCellValue( mRow, mCol, "As well as this, the user has the option of specifying which country the accounts displayed should originate from."  );
				mRow++;	
				mExcelView.setCellValue( mRow, mCol, "Accounts are listed in ascending numerical order according to the account ID's, unless the reservation dates option is chosen."  );
				mRow++;
				mExcelView.setCellValue( mRow++, mCol, "If the user chooses arrival date, all accounts where the arrival date falls between the user specified time period will be displayed, else if departure date is chosen, all accounts where the departure date falls between the user specified time period will be displayed." );
				mRow++;
			}
			// On an Accounts run the same trace applies: a blank row at 4, text at 5 to 8, a blank
			// at 9 and the bold header on row 10.
			mCol = 1;
			mExcelView.setRowFontBold( mRow );
			mExcelView.setCellValue( mRow, mCol++, "Account ID");
			mExcelView.setCellValue( mRow, mCol++, "Account Name");
			mExcelView.setCellValue( mRow, mCol++, "Account Description");
			mExcelView.setCellValue( mRow, mCol++, "Account Type");
			mExcelView.setCellValue( mRow, mCol++, "Account Number");
			mExcelView.setCellValue( mRow, mCol++, "Company Reg. No.");
			mExcelView.setCellValue( mRow, mCol++, "Merchant Number");
			mExcelView.setCellValue( mRow, mCol++, "VAT Reg. No.");
			mExcelView.setCellValue( mRow, mCol++, "Is Taxable");
			mExcelView.setCellValue( mRow, mCol++, "Tel. No.");
			mExcelView.setCellValue( mRow, mCol++, "Fax. No.");
			mExcelView.setCellValue( mRow, mCol++, "Mobile No.");
			mExcelView.setCellValue( mRow, mCol++, "Email");
			mExcelView.setCellValue( mRow, mCol++, "Web URL");
			mExcelView.setCellValue( mRow, mCol++, "Country");
			mExcelView.setCellValue( mRow, mCol++, "Deposit %");
			mExcelView.setCellValue( mRow, mCol++, "Comments");
			mExcelView.setCellValue( mRow, mCol++, "Default Contact");
			mExcelView.setCellValue( mRow, mCol++, "Bank Acc. Holder");
			mExcelView.setCellValue( mRow, mCol++, "Bank Name");
			mExcelView.setCellValue( mRow, mCol++, "Account Number");
			mExcelView.setCellValue( mRow, mCol++, "Account Type");
			mExcelView.setCellValue( mRow, mCol++, "Branch Name");
			mExcelView.setCellValue( mRow, mCol++, "Branch Code");
			mExcelView.setCellValue( mRow, mCol++, "Swift Code");
			mExcelView.setCellValue( mRow, mCol++, "Credit Card Holder");
			mExcelView.setCellValue( mRow, mCol++, "Card Number");
			mExcelView.setCellValue( mRow, mCol++, "Card Type");
			mExcelView.setCellValue( mRow, mCol++, "CVV");
			mExcelView.setCellValue( mRow, mCol++, "Expiry Month");
			mExcelView.setCellValue( mRow, mCol++, "Expiry Year");
			mExcelView.setCellValue( mRow, mCol++, "Physical Address Country");
			mExcelView.setCellValue( mRow, mCol++, "City");
			mExcelView.setCellValue( mRow, mCol++, "Province");
			mExcelView.setCellValue( mRow, mCol++, "Address");
			mExcelView.setCellValue( mRow, mCol++, "Code");
			mExcelView.setCellValue( mRow, mCol++, "Postal Address Country");
			mExcelView.setCellValue( mRow, mCol++, "City");
			mExcelView.setCellValue( mRow, mCol++, "Province");
			mExcelView.setCellValue( mRow, mCol++, "Address");
			mExcelView.setCellValue( mRow, mCol++, "Code");
			mExcelView.setCellValue( mRow, mCol++, "BlackListed");
			// Currency format and right alignment are set on the column the header is about to
			// use. That column is then filled with Credit Limit, Balance and Total Available
			// values.
			mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Right );
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat() );
			mExcelView.setCellValue( mRow, mCol++, "Credit Limit");
			mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Right);
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat() );
			mExcelView.setCellValue( mRow, mCol++, "Balance" );
			mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Right);
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat() );
			mExcelView.setCellValue( mRow, mCol++, "Total Available");
			mRow++;
			// Column 1 holds the account ID, which is hidden just as in the contacts sheet.
			mExcelView.setColWidthHidden( 1 );
			mCol = 1;
		}

		/// <summary>
		/// For example, if the start is moved to 20/03 while the end is 18/03, the end becomes
		/// 20/03. ValueChanged fires only on a real change, so the end picker's handler runs once,
		/// finds the dates equal and assigns an unchanged value.
		/// </summary>
		private void StartDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Keeps the end date no earlier than the start date. When the start moves past the
			// end, the end follows it.
			if( EndDateTimePicker.Value <= StartDateTimePicker.Value )
				EndDateTimePicker.Value = StartDateTimePicker.Value;
		}

		private void EndDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Same rule as for the start picker, so the range cannot be inverted from either side.
			if( EndDateTimePicker.Value <= StartDateTimePicker.Value )
				EndDateTimePicker.Value = StartDateTimePicker.Value;
		}

		/// <summary>
		/// This handler is shared by Booked By and Payment Responsibility. Choosing either one
		/// enables the pickers and defaults to Arrival, which keeps the Generate checks satisfied.
		/// </summary>
		private void BookedByRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			// sender is whichever of the two radios changed. An uncheck also reaches this handler,
			// and that path turns the pickers off.
			if( (sender as RadioButton).Checked == true )
			{
				EndDateTimePicker.Enabled = StartDateTimePicker.Enabled = true;
				if( ArrivalRadioButton.Checked == false && DepartureRadioButton.Checked == false )
					ArrivalRadioButton.Checked = true;
			}
			else
				EndDateTimePicker.Enabled = StartDateTimePicker.Enabled = false;
		}

		/// <summary>
		/// This handler is shared by Arrival and Departure. Choosing either one enables the pickers
		/// and defaults to Booked By, so the two radio groups are always set together.
		/// </summary>
		private void ArrivalRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if( (sender as RadioButton).Checked == true )
			{
				EndDateTimePicker.Enabled = StartDateTimePicker.Enabled = true;
				if( BookedByRadioButton.Checked == false && PayRespRadioButton.Checked == false )
					BookedByRadioButton.Checked = true;
			}
			else
				EndDateTimePicker.Enabled = StartDateTimePicker.Enabled = false;
		}

		/// <summary>
		/// Unticking only disables the combo. The chosen ID stays in mComboBoxID, and the queries
		/// ignore it because they test CountryCheckBox first.
		/// </summary>
		private void CountryCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			CountryComboBox.Enabled = CountryCheckBox.Checked;
		}

		private void CountryComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedItem is null when the selection is cleared, and mComboBoxID then keeps its
			// last value. The cast below holds because loadCountries adds only IDDescItem items.
			if ( CountryComboBox.SelectedItem != null ) 
			{
                IDDescItem idDesc = (IDDescItem)CountryComboBox.SelectedItem;
				// Holds the chosen country's ID for both report queries and for the country column
				// subquery in PrintContacts.
				mComboBoxID = idDesc.mID;
			}
		}

		private void GenerateButton_Click(object sender, System.EventArgs e)
		{
			// Nothing is generated when the database is not active.
			if( SdlDB.Active == false ) {return;}
			if( mReportName == ReportName.Accounts )
			{
				// For accounts, a date type and a responsibility type must both be chosen or
				// neither. Otherwise the join column or the date condition would be missing.
				if( ArrivalRadioButton.Checked == true || DepartureRadioButton.Checked == true )
				{
					if( BookedByRadioButton.Checked == false && PayRespRadioButton.Checked == false )
					{
						// The message and caption are looked up by key from the resource table.
						MessageBox.Show(this,SdlResources.getValue("strSelBookedBy"), SdlResources.getValue("strReports"), MessageBoxButtons.OK );
						return;
					}
				}
				if( BookedByRadioButton.Checked == true || PayRespRadioButton.Checked == true )
				{
					if( ArrivalRadioButton.Checked == false && DepartureRadioButton.Checked == false )
					{
						MessageBox.Show(this,SdlResources.getValue("strErrSelDateOp"), SdlResources.getValue("strReports"), MessageBoxButtons.OK );
						return;
					}
				}
			}
			// The current cursor is saved so it can be put back after the sheet is shown.
			Cursor activeCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
            // Each run builds a new workbook named after the report and starts writing at row 1,
            // column 1.
            mExcelView = new ClosedXML( this.mReportName.ToString() );
			// Both cursors must restart at 1, since mRow otherwise still holds the last row of the
			// previous run.
			mCol = mRow = 1;
			// When no date radio is checked, mStartDate and mEndDate keep older values. The get
			// methods pass them on only while a date radio is checked, so those older values are
			// not used.
			if( ArrivalRadioButton.Checked || DepartureRadioButton.Checked )
			{
				// The dates are stored once per run here and passed on to the print methods, which
				// turn the end date into the end of its day again.
				mStartDate = StartDateTimePicker.Value.Date;
				DateTime endDate = EndDateTimePicker.Value.Date;
				endDate = endDate.AddDays(1);
				// For example, picking 15/03 gives mEndDate 15/03 23:59:59.
				mEndDate = endDate.AddSeconds(-1);
			}
			// Style the worksheet as needed for this report.
			setFormatting();
			// The venue name is printed before the report title, so the title lands on row 2.
			printEstHeaderInfo();
			// Get the data for the report and print it.
			switch( mReportName ) 
			{
				case ReportName.Contacts:
				{
					printReportName( "Contacts " );
					getContacts();
				}
					break;
				case ReportName.Accounts:
				{
					printReportName( "Accounts " );
					getAccounts();
				}
					break;
			}
			mExcelView.showExcel();
			this.Cursor = activeCursor;
		}

        private void ReservationCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Clears every date and responsibility radio, so switching the option off also removes
            // the date filter. Their CheckedChanged handlers disable the pickers.
            ArrivalRadioButton.Checked = DepartureRadioButton.Checked =
                BookedByRadioButton.Checked = PayRespRadioButton.Checked = false;
            // Arrival and Departure are direct children of ReservationsGroupBox, while Booked By
            // and Payment Responsibility sit in the nested BookedRespGroupBox. Radios auto-uncheck
            // only within their own container, so these form two separate choices.
            ReservationsGroupBox.Enabled = ReservationCheckBox.Checked;
            BookedRespGroupBox.Enabled = ReservationCheckBox.Checked;
        }

        private void ClassesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This runs on every class change, including the select of index 0 that loadClasses
            // makes.
            initInstances();
        }

        /// <summary>
        /// Rebuilds the instances list for the chosen class. mInstances is reloaded by reference,
        /// and the combo indexes stay in step with it.
        /// </summary>
        private void initInstances()
        {
            InstancesComboBox.BeginUpdate() ;
            InstancesComboBox.Items.Clear();
            if( this.ClassesComboBox.SelectedIndex > 0 ) 
            {
                // Subtracts one because "< ALL >" sits at index 0 of the classes combo while
                // mClasses starts at 0. Index 0 loads nothing, which leaves the instances combo
                // empty.
                SdlDB.DBServer.LoadInstances(mClasses[ClassesComboBox.SelectedIndex - 1].mID, ref mInstances);
                // Names are added in list order, which keeps combo index i paired with
                // mInstances[i] for getContacts.
                foreach (BelraBex.SdlProfiles.profileInstance PI in mInstances)
                {
                    InstancesComboBox.Items.Add(PI.mName); 
                }
            }
            InstancesComboBox.EndUpdate() ;
            // Picks the first instance by default, so a filter applies as soon as a class with
            // instances is chosen.
            if (this.InstancesComboBox.Items.Count > 0)
                InstancesComboBox.SelectedIndex = 0;
        }

        // Load the profile classes combo
        private void loadClasses() 
        {
            this.ClassesComboBox.BeginUpdate() ;
            ClassesComboBox.Items.Clear();
            ClassesComboBox.Items.Add("< ALL >");         

            // mClasses is passed by ref, so the call may hand back a different list. The names
            // below are read from whatever it holds afterwards.
            SdlDB.DBServer.LoadProfileClasses(ref mClasses);

            foreach (BelraBex.SdlProfiles.profileClass PC in this.mClasses)
            {
                // Adding in list order keeps combo index n + 1 paired with mClasses[n], the offset
                // initInstances relies on.
                ClassesComboBox.Items.Add(PC.mName); 
            }

            this.ClassesComboBox.EndUpdate() ;
            // Selecting index 0 raises SelectedIndexChanged, which runs initInstances and starts
            // the instances combo empty.
            ClassesComboBox.SelectedIndex = 0;
        } 
   }
}
