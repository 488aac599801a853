/*
 * A Windows Forms dialog that turns the filters on screen into SQL conditions and shows the
 * matching contacts, grouped, in a modal Marketing window. The constructor creates the controls,
 * loads a blank contact for the address control, and fills the text and class combos. Picking a
 * class reloads the instance combo. Search (GenerateButton_Click) appends one " AND ..." clause
 * per active filter, adds a reservation join when a date mode is chosen, and hands both to
 * getDataTable. getDataTable wraps them in a grouped SELECT, binds the date parameters when
 * present, runs it and opens Marketing with the resulting table.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.SdlProfiles;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Contact search dialog. It builds one SQL WHERE fragment from the filters on screen and opens
    /// the matching contacts in a Marketing window.
    /// </summary>
    public class SuhContactsSearch : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Set only when a date radio is checked at search time. Otherwise they keep their earlier
        /// value, but only the reservation path reads them, and that path needs a checked radio, so
        /// the values are always fresh when used.
        /// </summary>
        private DateTime mStartDate;
        private DateTime mEndDate;
        /// <summary>
        /// Blank contact that the address control edits. GenerateButton_Click reads its postal
        /// country, province, city and code as the Address filter values, so it must stay the same
        /// instance that loadAddress passed to the control.
        /// </summary>
        private SdlContact mContact;
        private SdlAccount mAccount;
        private SdlCountry mCountry;
        private System.Windows.Forms.GroupBox ContactTypeGroupBox;
        private System.Windows.Forms.GroupBox CountryGroupBox;
        /// <summary>
        /// Starts disabled. Only ReservationCheckBox enables it, so the radios and pickers inside
        /// cannot be used until that box is ticked.
        /// </summary>
        private System.Windows.Forms.GroupBox ReservationsGroupBox;
        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.RadioButton ArrivalRadioButton;
        private System.Windows.Forms.RadioButton DepartureRadioButton;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        /// <summary>
        /// Shown as "Guest", but when unchecked it excludes Enums.ContactTypeConsts.Customer.
        /// </summary>
        private System.Windows.Forms.CheckBox CustomerCheckBox;
        private System.Windows.Forms.CheckBox EmployeeCheckBox;
        private System.Windows.Forms.CheckBox TravelAgentCheckBox;
        private System.Windows.Forms.CheckBox TourOperatorCheckBox;
        private System.Windows.Forms.CheckBox CompanyCheckBox;
        private System.Windows.Forms.CheckBox OtherCheckBox;
        private System.Windows.Forms.CheckBox PCOCheckBox;
        private System.Windows.Forms.Label StartLabl;
        private System.Windows.Forms.Label EndLabl;
        private System.Windows.Forms.CheckBox CountryCheckBox;
        private System.Windows.Forms.CheckBox ReservationCheckBox;
        private System.Windows.Forms.Label ContactText2Label;
        private System.Windows.Forms.Label ContactText1Label;
        private System.Windows.Forms.ComboBox ContactText2ComboBox;
        private System.Windows.Forms.ComboBox ContactText1ComboBox;
        private System.Windows.Forms.Label InstancesLabel;
        private System.Windows.Forms.Label ClassesLabel;
        private System.Windows.Forms.ComboBox InstancesComboBox;
        private System.Windows.Forms.ComboBox ClassesComboBox;
        private System.Windows.Forms.CheckBox IntTourOperatorCheckBox;
        private System.Windows.Forms.GroupBox groupBoxBlacklisted;
        private System.Windows.Forms.CheckBox checkBoxBL;
        private System.Windows.Forms.Label ReportNameLabl;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Combo item that carries a filter ID next to its display text. An mID of -1 marks the
        /// "&lt; ALL &gt;" entry, which adds no filter.
        /// </summary>
        private struct ComboStruct
        {
            public int mID;
            public string mDesc;
            /// <summary>
            /// The combo shows an item's text through ToString, so the list displays mDesc while
            /// the item keeps mID for the filter.
            /// </summary>
            public override string ToString()
            {
                return mDesc;
            }
        }

        /// <summary>
        /// Filled by LoadProfileClasses in loadClasses. Its order must match ClassesComboBox after
        /// the "&lt; ALL &gt;" entry, because initInstances maps the combo index minus one into it.
        /// </summary>
        private List<profileClass> mClasses = new List<profileClass>();
        /// <summary>
        /// Reloaded for each chosen class. After switching back to "&lt; ALL &gt;" it still holds
        /// the previous class's instances, but the instance combo is then empty, so nothing indexes
        /// into it.
        /// </summary>
        private List<profileInstance> mInstances = new List<profileInstance>();

        #region newcode
        //---------------------------------------------------------------------
        public SuhContactsSearch()
        {
            // Must run first: the load methods below fill controls it creates, and the class
            // selection handler it wires is what fills the instance combo.
            InitializeComponent();
            // The -1 loads give blank records to edit. mContact must exist before loadAddress(),
            // because the address control is built on it and the Address filter later reads its
            // postal fields.
            mContact = SdlDB.DBServer.LoadContact(-1);
            mAccount = SdlDB.DBServer.LoadAccount(-1);
            mCountry = SdlDB.DBServer.LoadCountry(-1, "", -1, "", false);

            loadAddress();
            loadContactText1();
            loadContactText2();
            // Runs last. It ends by selecting "< ALL >", which clears the instance combo through
            // the selection handler.
            loadClasses();
        }

        //---------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose. The base class is
            // always called so the form's own handles are freed too.
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        //---------------------------------------------------------------------
        private void InitializeComponent()
        {
            this.CloseButton = new System.Windows.Forms.Button();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.ArrivalRadioButton = new System.Windows.Forms.RadioButton();
            this.DepartureRadioButton = new System.Windows.Forms.RadioButton();
            this.ContactTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.IntTourOperatorCheckBox = new System.Windows.Forms.CheckBox();
            this.PCOCheckBox = new System.Windows.Forms.CheckBox();
            this.OtherCheckBox = new System.Windows.Forms.CheckBox();
            this.CompanyCheckBox = new System.Windows.Forms.CheckBox();
            this.TourOperatorCheckBox = new System.Windows.Forms.CheckBox();
            this.TravelAgentCheckBox = new System.Windows.Forms.CheckBox();
            this.EmployeeCheckBox = new System.Windows.Forms.CheckBox();
            this.CustomerCheckBox = new System.Windows.Forms.CheckBox();
            this.CountryGroupBox = new System.Windows.Forms.GroupBox();
            this.CountryCheckBox = new System.Windows.Forms.CheckBox();
            this.ReservationsGroupBox = new System.Windows.Forms.GroupBox();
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
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ContactTypeGroupBox.SuspendLayout();
            this.CountryGroupBox.SuspendLayout();
            this.ReservationsGroupBox.SuspendLayout();
            this.groupBoxBlacklisted.SuspendLayout();
            this.ReportNameGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(364, 585);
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
            this.GenerateButton.Location = new System.Drawing.Point(278, 585);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 25;
            this.GenerateButton.Text = "Search";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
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
            this.ContactTypeGroupBox.Controls.Add(this.IntTourOperatorCheckBox);
            this.ContactTypeGroupBox.Controls.Add(this.PCOCheckBox);
            this.ContactTypeGroupBox.Controls.Add(this.OtherCheckBox);
            this.ContactTypeGroupBox.Controls.Add(this.CompanyCheckBox);
            this.ContactTypeGroupBox.Controls.Add(this.TourOperatorCheckBox);
            this.ContactTypeGroupBox.Controls.Add(this.TravelAgentCheckBox);
            this.ContactTypeGroupBox.Controls.Add(this.EmployeeCheckBox);
            this.ContactTypeGroupBox.Controls.Add(this.CustomerCheckBox);
            this.ContactTypeGroupBox.Location = new System.Drawing.Point(12, 65);
            this.ContactTypeGroupBox.Name = "ContactTypeGroupBox";
            this.ContactTypeGroupBox.Size = new System.Drawing.Size(432, 67);
            this.ContactTypeGroupBox.TabIndex = 0;
            this.ContactTypeGroupBox.TabStop = false;
            this.ContactTypeGroupBox.Text = "Contact Types :";
            // 
            // IntTourOperatorCheckBox
            // 
            this.IntTourOperatorCheckBox.AutoSize = true;
            this.IntTourOperatorCheckBox.Location = new System.Drawing.Point(291, 17);
            this.IntTourOperatorCheckBox.Name = "IntTourOperatorCheckBox";
            this.IntTourOperatorCheckBox.Size = new System.Drawing.Size(110, 17);
            this.IntTourOperatorCheckBox.TabIndex = 8;
            this.IntTourOperatorCheckBox.Text = "Int. Tour Operator";
            // 
            // PCOCheckBox
            // 
            this.PCOCheckBox.AutoSize = true;
            this.PCOCheckBox.Location = new System.Drawing.Point(103, 40);
            this.PCOCheckBox.Name = "PCOCheckBox";
            this.PCOCheckBox.Size = new System.Drawing.Size(48, 17);
            this.PCOCheckBox.TabIndex = 7;
            this.PCOCheckBox.Text = "PCO";
            // 
            // OtherCheckBox
            // 
            this.OtherCheckBox.AutoSize = true;
            this.OtherCheckBox.Location = new System.Drawing.Point(291, 40);
            this.OtherCheckBox.Name = "OtherCheckBox";
            this.OtherCheckBox.Size = new System.Drawing.Size(52, 17);
            this.OtherCheckBox.TabIndex = 6;
            this.OtherCheckBox.Text = "Other";
            // 
            // CompanyCheckBox
            // 
            this.CompanyCheckBox.AutoSize = true;
            this.CompanyCheckBox.Location = new System.Drawing.Point(103, 17);
            this.CompanyCheckBox.Name = "CompanyCheckBox";
            this.CompanyCheckBox.Size = new System.Drawing.Size(70, 17);
            this.CompanyCheckBox.TabIndex = 5;
            this.CompanyCheckBox.Text = "Company";
            // 
            // TourOperatorCheckBox
            // 
            this.TourOperatorCheckBox.AutoSize = true;
            this.TourOperatorCheckBox.Location = new System.Drawing.Point(188, 40);
            this.TourOperatorCheckBox.Name = "TourOperatorCheckBox";
            this.TourOperatorCheckBox.Size = new System.Drawing.Size(92, 17);
            this.TourOperatorCheckBox.TabIndex = 4;
            this.TourOperatorCheckBox.Text = "Tour Operator";
            // 
            // TravelAgentCheckBox
            // 
            this.TravelAgentCheckBox.AutoSize = true;
            this.TravelAgentCheckBox.Location = new System.Drawing.Point(10, 40);
            this.TravelAgentCheckBox.Name = "TravelAgentCheckBox";
            this.TravelAgentCheckBox.Size = new System.Drawing.Size(87, 17);
            this.TravelAgentCheckBox.TabIndex = 3;
            this.TravelAgentCheckBox.Text = "Travel Agent";
            // 
            // EmployeeCheckBox
            // 
            this.EmployeeCheckBox.AutoSize = true;
            this.EmployeeCheckBox.Location = new System.Drawing.Point(188, 17);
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
            // CountryGroupBox
            // 
            this.CountryGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CountryGroupBox.Controls.Add(this.CountryCheckBox);
            this.CountryGroupBox.Location = new System.Drawing.Point(12, 294);
            this.CountryGroupBox.Name = "CountryGroupBox";
            this.CountryGroupBox.Size = new System.Drawing.Size(432, 157);
            this.CountryGroupBox.TabIndex = 13;
            this.CountryGroupBox.TabStop = false;
            this.CountryGroupBox.Text = "Country :";
            // 
            // CountryCheckBox
            // 
            this.CountryCheckBox.AutoSize = true;
            this.CountryCheckBox.Location = new System.Drawing.Point(6, 19);
            this.CountryCheckBox.Name = "CountryCheckBox";
            this.CountryCheckBox.Size = new System.Drawing.Size(64, 17);
            this.CountryCheckBox.TabIndex = 14;
            this.CountryCheckBox.Text = "Address";
            // 
            // ReservationsGroupBox
            // 
            this.ReservationsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReservationsGroupBox.Controls.Add(this.EndDateTimePicker);
            this.ReservationsGroupBox.Controls.Add(this.StartDateTimePicker);
            this.ReservationsGroupBox.Controls.Add(this.DepartureRadioButton);
            this.ReservationsGroupBox.Controls.Add(this.EndLabl);
            this.ReservationsGroupBox.Controls.Add(this.StartLabl);
            this.ReservationsGroupBox.Controls.Add(this.ArrivalRadioButton);
            this.ReservationsGroupBox.Enabled = false;
            this.ReservationsGroupBox.Location = new System.Drawing.Point(12, 473);
            this.ReservationsGroupBox.Name = "ReservationsGroupBox";
            this.ReservationsGroupBox.Size = new System.Drawing.Size(432, 103);
            this.ReservationsGroupBox.TabIndex = 17;
            this.ReservationsGroupBox.TabStop = false;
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
            this.ReservationCheckBox.Location = new System.Drawing.Point(12, 457);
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
            this.ContactText2Label.Location = new System.Drawing.Point(9, 168);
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
            this.ContactText1Label.Location = new System.Drawing.Point(9, 142);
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
            this.ContactText2ComboBox.Location = new System.Drawing.Point(122, 169);
            this.ContactText2ComboBox.Name = "ContactText2ComboBox";
            this.ContactText2ComboBox.Size = new System.Drawing.Size(140, 21);
            this.ContactText2ComboBox.TabIndex = 10;
            // 
            // ContactText1ComboBox
            // 
            this.ContactText1ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ContactText1ComboBox.ItemHeight = 13;
            this.ContactText1ComboBox.Location = new System.Drawing.Point(122, 142);
            this.ContactText1ComboBox.Name = "ContactText1ComboBox";
            this.ContactText1ComboBox.Size = new System.Drawing.Size(140, 21);
            this.ContactText1ComboBox.TabIndex = 9;
            // 
            // InstancesLabel
            // 
            this.InstancesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.InstancesLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.InstancesLabel.Location = new System.Drawing.Point(9, 223);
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
            this.ClassesLabel.Location = new System.Drawing.Point(9, 197);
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
            this.InstancesComboBox.Location = new System.Drawing.Point(122, 223);
            this.InstancesComboBox.Name = "InstancesComboBox";
            this.InstancesComboBox.Size = new System.Drawing.Size(140, 21);
            this.InstancesComboBox.TabIndex = 12;
            // 
            // ClassesComboBox
            // 
            this.ClassesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ClassesComboBox.ItemHeight = 13;
            this.ClassesComboBox.Location = new System.Drawing.Point(122, 196);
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
            this.groupBoxBlacklisted.Location = new System.Drawing.Point(12, 246);
            this.groupBoxBlacklisted.Name = "groupBoxBlacklisted";
            this.groupBoxBlacklisted.Size = new System.Drawing.Size(432, 44);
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
            // ReportNameLabl
            // 
            this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabl.Location = new System.Drawing.Point(7, 16);
            this.ReportNameLabl.Name = "ReportNameLabl";
            this.ReportNameLabl.Size = new System.Drawing.Size(299, 34);
            this.ReportNameLabl.TabIndex = 21;
            this.ReportNameLabl.Text = "Contacts";
            this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(312, 53);
            this.ReportNameGroupBox.TabIndex = 52;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // SuhContactsSearch
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(454, 622);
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
            this.Name = "SuhContactsSearch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.ContactTypeGroupBox.ResumeLayout(false);
            this.ContactTypeGroupBox.PerformLayout();
            this.CountryGroupBox.ResumeLayout(false);
            this.CountryGroupBox.PerformLayout();
            this.ReservationsGroupBox.ResumeLayout(false);
            this.ReservationsGroupBox.PerformLayout();
            this.groupBoxBlacklisted.ResumeLayout(false);
            this.groupBoxBlacklisted.PerformLayout();
            this.ReportNameGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        //---------------------------------------------------------------------
        private void loadContactText1()
        {
            // With no cached texts, the combo stays empty and the filter is skipped.
            if (SdlCache.ContactText1s == null)
                return;

            // Suspends repainting while items are added, and is paired with the EndUpdate below.
            ContactText1ComboBox.BeginUpdate();

            // Clearing first means a repeat call rebuilds the list instead of adding duplicates.
            ContactText1ComboBox.Items.Clear();

            // ComboStruct is a value type, so each Items.Add stores its own copy even though one
            // variable is reused. The SelectedItem assignment finds the "< ALL >" entry by field
            // equality.
            ComboStruct comboStruct;
            comboStruct.mID = -1;
            comboStruct.mDesc = "< ALL >";
            ContactText1ComboBox.Items.Add(comboStruct);
            ContactText1ComboBox.SelectedItem = comboStruct;

            // Items keep the cache's order, after the "< ALL >" entry.
            foreach (var c in SdlCache.ContactText1s)
            {
                // Inactive texts are left out of the list, so they cannot be picked as a filter.
                if (c.IsActive)
                {
                    comboStruct.mID = c.ContactText1ID;
                    comboStruct.mDesc = c.Name;
                    ContactText1ComboBox.Items.Add(comboStruct);
                }
            }

            ContactText1ComboBox.EndUpdate();
        }

        //---------------------------------------------------------------------
        private void loadContactText2()
        {
            // Same steps as loadContactText1, for the second text list and its ContactText2ID
            // values.
            if (SdlCache.ContactText2s == null)
                return;

            ContactText2ComboBox.BeginUpdate();

            ContactText2ComboBox.Items.Clear();

            ComboStruct comboStruct;
            comboStruct.mID = -1;
            comboStruct.mDesc = "< ALL >";
            ContactText2ComboBox.Items.Add(comboStruct);
            ContactText2ComboBox.SelectedItem = comboStruct;

            foreach (var c in SdlCache.ContactText2s)
            {
                if (c.IsActive)
                {
                    comboStruct.mID = c.ContactText2ID;
                    comboStruct.mDesc = c.Name;
                    ContactText2ComboBox.Items.Add(comboStruct);
                }
            }

            ContactText2ComboBox.EndUpdate();
        }

        //---------------------------------------------------------------------
        private void loadAddress()
        {
            // The address control edits mContact's postal fields, and those fields become the
            // Address filter values.
            FennolioAddress address = new FennolioAddress(mContact, FennolioAddress.AddressType.contactPostal);
            // Sits inside the Address group. Left 75 clears CountryCheckBox, which starts at x 6
            // and is 64 wide, so it ends at 70.
            CountryGroupBox.Controls.Add(address);
            address.Top = 20;
            address.Left = 75;
            address.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
        }

        //---------------------------------------------------------------------
        private void getDataTable(string pWhereStr, bool pIsActive)
        {
            // Passes SqlDateTime.MinValue for both dates and an empty join, which the other
            // overload reads as "no reservation filter".
            getDataTable(SqlDateTime.MinValue.Value, SqlDateTime.MinValue.Value, "", pWhereStr, pIsActive);
        }

        //---------------------------------------------------------------------
        private void getDataTable(DateTime pStartDate, DateTime pEndDate, string pJoinStr, string pWhereStr, bool pIsActive)
        {
            // Any failure in building, running or showing is rethrown as a plain Exception with
            // the same message and the original as its inner exception.
            try
            {
                // pWhereStr is appended right after the IsActive condition with no separator, so
                // every clause in it must start with " AND ". pJoinStr goes after the titles join
                // and is empty for non-reservation searches. Because of the inner join to the
                // titles table, contacts with no matching TitleID never appear. ContactID 1 and
                // contacts with the last name 'Out of Service' are always left out. When the
                // reservation join is present, a contact with several matching reservations yields
                // several joined rows, and the GROUP BY merges them back into one.
                string strSql;
							// Rows are grouped by last name, first name, email and cell number, so
							// contacts that share all four show as one row, with MAX choosing one
							// ContactID and country. The reservation count includes only active
							// reservations that are not no-shows.
							strSql = "SELECT MAX(" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID), "
						+ "MAX(" + SdlCache.GetSharedTableName("SdlTitles") + ".Name), "
						+ "MAX(Firstname) AS Firstname, "
						+ "ISNULL(Lastname, '') AS Lastname, "
						+ "ISNULL(EmailAddress, '') AS EmailAddress, "
						+ "ISNULL(TelNumberCell, '') AS TelNumberCell, "
						+ "(SELECT TOP 1 " + SdlCache.GetSharedTableName("SlCountries") + ".Name "
						+ "FROM " + SdlCache.GetSharedTableName("SlCountries") + " "
						+ "WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID=MAX(" + SdlCache.GetSharedTableName("SdContacts") + ".CountryID)), "
						+ "(SELECT COUNT(*) "
						+ "FROM SxReservationContacts "
						+ "WHERE SxReservationContacts.ContactID=MAX(" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID) "
						+ "AND SxReservationContacts.ReservationID IN (SELECT ReservationID "
						+ "FROM SdReservations "
						+ "WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " "
						+ "AND NoShow=" + SdlDB.SQLBoolean(false) + ")), "
						+ "MAX(AddressPostalProv), "
						+ "MAX(AddressPostalCity), "
						+ "MAX(AddressPostalCode), "
                        + "MAX(ContactFlag) "
						+ "FROM " + SdlCache.GetSharedTableName("SdContacts") + " "
						+ "INNER JOIN " + SdlCache.GetSharedTableName("SdlTitles") + " ON " + SdlCache.GetSharedTableName("SdlTitles") + ".TitleID=" + SdlCache.GetSharedTableName("SdContacts") + ".TitleID "
						+ pJoinStr + " "
						+ "WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID != " + 1.ToString() + " "
						+ "AND " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname != 'Out of Service' AND " + SdlCache.GetSharedTableName("SdContacts") + ".IsActive=" + SdlDB.SQLBoolean(pIsActive) + pWhereStr + " "
						+ "GROUP BY ISNULL(Lastname, ''), ISNULL(Firstname, ''), ISNULL(EmailAddress, ''), ISNULL(TelNumberCell, '') "
						+ "ORDER BY Firstname, Lastname ";

                // Stays empty when no date range is given, which suits SQL without @StartDate or
                // @EndDate.
                List<DBParam> aSrvParams = new List<DBParam>();

                // SqlDateTime.MinValue means "no date range". The overload without dates passes it
                // for both, so the parameters are added only for reservation searches, whose SQL
                // refers to @StartDate and @EndDate.
                if (pStartDate != SqlDateTime.MinValue.Value && pEndDate != SqlDateTime.MinValue.Value)
                {
                    // Moves the end to the last second of its day so the whole day counts.
                    // Example: 5 March 14:00 becomes 5 March 23:59:59. GenerateButton_Click
                    // already did this, and running it again gives the same result because .Date
                    // drops the time first.
                    pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);

                    DBParam pSrvParam;

                    //------------
                    pSrvParam = new DBParam();
                    pSrvParam.Name = "@StartDate";
                    pSrvParam.DBType = System.Data.DbType.DateTime;
                    // The start is cut to midnight, so reservations on the first day count from
                    // its beginning.
                    pSrvParam.Value = pStartDate.Date;
                    aSrvParams.Add(pSrvParam);

                    //-----------
                    pSrvParam = new DBParam();
                    pSrvParam.Name = "@EndDate";
                    pSrvParam.DBType = System.Data.DbType.DateTime;
                    pSrvParam.Value = pEndDate;
                    aSrvParams.Add(pSrvParam);
                }

                // Shows the wait cursor only while the query runs.
                Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // GetDataSet2 runs the SQL with the parameter list, and GetDataSetTable takes the
                // DataTable from the returned data set.
                DataTable pDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSql, aSrvParams));
                Cursor = System.Windows.Forms.Cursors.Default;

                // ShowDialog blocks until Marketing closes. The search form stays open behind it,
                // so the user can change filters and search again.
                Marketing mMarketing = new Marketing(pDataTable);
                mMarketing.ShowDialog();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        //---------------------------------------------------------------------
        private void StartDateTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            // Keeps the end date no earlier than the start date. The same rule runs in both picker
            // handlers, so it holds whichever picker is changed.
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
                EndDateTimePicker.Value = StartDateTimePicker.Value;
        }
        //---------------------------------------------------------------------
        private void EndDateTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            // The pickers hold full date-times although they show only the day. Example: start on
            // 10 March and end set to 8 March moves the end to 10 March.
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
                EndDateTimePicker.Value = StartDateTimePicker.Value;
        }

        //---------------------------------------------------------------------
        private void ArrivalRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            // The cast holds because only the two date radio buttons are wired to this handler.
            RadioButton pRadioButton = (RadioButton)sender;
            // Both radio buttons share this handler. The pickers follow the Checked state of
            // whichever button raised the event.
            EndDateTimePicker.Enabled = StartDateTimePicker.Enabled = pRadioButton.Checked;
        }

        //---------------------------------------------------------------------
        private void GenerateButton_Click(object sender, System.EventArgs e)
        {
            // Nothing runs without an active database connection.
            if (!SdlDB.Active) return;

            // Dates are read only in a date mode. Otherwise the pickers may be disabled and their
            // values are ignored.
            if (ArrivalRadioButton.Checked || DepartureRadioButton.Checked)
            {
                // Drops the time part, matching the midnight start that getDataTable binds.
                mStartDate = StartDateTimePicker.Value.Date;
                // The end picker's day is made inclusive. Example: 5 March becomes 5 March
                // 23:59:59.
                mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);
            }

            // Decides which getDataTable overload runs at the end.
            bool isReservation = false;
            // ssSql collects clauses, each starting with " AND ". strJoin stays empty unless a
            // date mode is chosen.
            string ssSql = "", strJoin = "";

            // The date filter depends on the radio buttons, not on ReservationCheckBox. Clearing
            // that box also clears both radios, which turns the date filter off.
            if (ArrivalRadioButton.Checked || DepartureRadioButton.Checked)
            {
                isReservation = true;

                // Joins through the link table, so only contacts linked to at least one
                // reservation can match. Those reservations are then narrowed by the clauses
                // below.
                strJoin = " INNER JOIN SxReservationContacts ON SxReservationContacts.ContactID = " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID " +
                         "INNER JOIN SdReservations ON SdReservations.ReservationID = SxReservationContacts.ReservationID";

                // Reservation searches are limited to active reservations at the active venue.
                // Searches without dates ignore venue.
                ssSql += " AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) + " " +
                        "AND SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString();
                // Arrival mode tests DateArrival and Departure mode tests DateDepart, both against
                // the same bound range. Example: a 1 to 5 March range keeps an arrival on 5 March
                // at 18:00, because @EndDate is 5 March 23:59:59.
                if (ArrivalRadioButton.Checked)
                {
                    ssSql += " AND SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate";
                }
                else
                {
                    ssSql += " AND SdReservations.DateDepart >= @StartDate AND SdReservations.DateDepart <= @EndDate";
                }
            }

            // SelectedItem is null only when the cache was null and the combo was never filled. In
            // that case no text filter is added.
            if (ContactText1ComboBox.SelectedItem != null)
            {
                // The cast holds because loadContactText1 adds only ComboStruct items.
                ComboStruct comboStruct = (ComboStruct)ContactText1ComboBox.SelectedItem;

                // Only positive IDs filter. The -1 "< ALL >" entry is skipped.
                if (comboStruct.mID > 0)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactText1ID = " + comboStruct.mID;
            }

            if (ContactText2ComboBox.SelectedItem != null)
            {
                ComboStruct comboStruct = (ComboStruct)ContactText2ComboBox.SelectedItem;

                // Same positive-ID rule as the first text filter. The ID is written into the SQL
                // as a number.
                if (comboStruct.mID > 0)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactText2ID	" +
                             " = " + comboStruct.mID;
            }

            // InstancesComboBox has no "< ALL >" entry, so its indices line up directly with
            // mInstances.
            if (InstancesComboBox.SelectedIndex >= 0)
            {
                // The ID comes from mInstances at the combo's index. Picking a class selects its
                // first instance, so this filter applies whenever the chosen class has any
                // instances.
                ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID IN " +
                     "(SELECT ContactID " +
                     "FROM " + SdlCache.GetSharedTableName("SxContactProfileInstance") + " " +
                     "WHERE ProfileInstanceID = " + mInstances[InstancesComboBox.SelectedIndex].mID + ")";
            }

            // Only the address fields that were filled in add a condition. An empty address with
            // the box checked filters nothing.
            if (CountryCheckBox.Checked)
            {
                // Only a country ID above zero adds a condition, so the blank contact's unset
                // country filters nothing.
                if (mContact.AddressPostalCntryID > 0)
                {
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalCntryID	" +
                             " = " + mContact.AddressPostalCntryID;
                }

                // Text values go through SdlDB.SQLString before they are placed in the SQL.
                // Numeric IDs are written as numbers.
                if (!string.IsNullOrEmpty(mContact.AddressPostalProv))
                {
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalProv " +
                             "= " + SdlDB.SQLString(mContact.AddressPostalProv, false);
                }

                if (!string.IsNullOrEmpty(mContact.AddressPostalCity))
                {
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalCity " +
                             "= " + SdlDB.SQLString(mContact.AddressPostalCity, false);
                }

                if (!string.IsNullOrEmpty(mContact.AddressPostalCode))
                {
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalCode " +
                             "= " + SdlDB.SQLString(mContact.AddressPostalCode, false);
                }
            }

            // When unchecked, blacklisted contacts are still included. Checking the box limits the
            // results to blacklisted contacts.
            if (checkBoxBL.Checked)
            {
                // RedFlag is not qualified with a table name, unlike the other contact columns in
                // these clauses.
                ssSql += " AND RedFlag = " + SdlDB.SQLBoolean(true);
            }

            // Type filtering starts only when at least one type box is checked. Then each
            // unchecked listed type is excluded, and types with IDs not listed here stay in the
            // results.
            if (CustomerCheckBox.Checked || EmployeeCheckBox.Checked
                || TravelAgentCheckBox.Checked || TourOperatorCheckBox.Checked || IntTourOperatorCheckBox.Checked
                || CompanyCheckBox.Checked || OtherCheckBox.Checked || PCOCheckBox.Checked)
            {
                // The ContactTypeID values are 1, 2, 3, 4, 10, 5, 6 and 8 for Guest, Employee,
                // Travel Agent, Tour Operator, Int. Tour Operator, Company, Other and PCO, in that
                // order.
                if (!CustomerCheckBox.Checked)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.Customer).ToString();
                // Example: with only Guest and Company checked, the other six listed types are
                // excluded, so IDs 1 and 5 remain, along with any unlisted type.
                if (!EmployeeCheckBox.Checked)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.Employee).ToString();
                if (!TravelAgentCheckBox.Checked)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.TravelAgent).ToString();
                if (!TourOperatorCheckBox.Checked)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.TourOperator).ToString();
                if (!IntTourOperatorCheckBox.Checked)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.IntTourOperator).ToString();
                if (!CompanyCheckBox.Checked)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.Company).ToString();
                if (!OtherCheckBox.Checked)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.Other).ToString();
                if (!PCOCheckBox.Checked)
                    ssSql += " AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.PCO).ToString();
            }

            // Only reservation searches pass the join and the date range. The other path uses the
            // overload that sends the no-date sentinel.
            if (isReservation)
                getDataTable(mStartDate, mEndDate, strJoin, ssSql, true);
            else
                getDataTable(ssSql, true);
        }

        //---------------------------------------------------------------------
        private void ReservationCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Unchecking both radios also disables the pickers through
            // ArrivalRadioButton_CheckedChanged, so reopening the group always starts with no date
            // mode chosen.
            ArrivalRadioButton.Checked = DepartureRadioButton.Checked = false;
            // A disabled group disables the radios and pickers inside it, so none can be changed
            // while the box is cleared.
            ReservationsGroupBox.Enabled = ReservationCheckBox.Checked;
        }

        //---------------------------------------------------------------------
        private void ClassesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every change of class, including the one loadClasses makes, rebuilds the instance
            // list from scratch.
            initInstances();
        }

        //---------------------------------------------------------------------
        private void initInstances()
        {
            InstancesComboBox.BeginUpdate();
            // Clearing also resets SelectedIndex to -1, so a class with no instances leaves no
            // instance filter.
            InstancesComboBox.Items.Clear();

            // With "< ALL >" (index 0) selected, the instance list stays empty, so SelectedIndex
            // stays -1 and GenerateButton_Click adds no instance filter.
            if (ClassesComboBox.SelectedIndex > 0)
            {
                // Index 0 of ClassesComboBox is the "< ALL >" entry added in loadClasses, so
                // entries are offset by one against mClasses. Example: picking the third entry
                // (index 2) loads instances for mClasses[1].
                SdlDB.DBServer.LoadInstances(mClasses[ClassesComboBox.SelectedIndex - 1].mID, ref mInstances);

                // Names are added in mInstances order, which keeps combo index and list index
                // equal for the filter lookup.
                foreach (profileInstance instance in mInstances)
                    InstancesComboBox.Items.Add(instance.mName);
            }

            // Ends the update started above before the first instance is selected.
            InstancesComboBox.EndUpdate();

            // Choosing any class with instances selects its first instance at once, so the class
            // choice always narrows the search to one instance.
            if (InstancesComboBox.Items.Count > 0)
                InstancesComboBox.SelectedIndex = 0;
        }

        //---------------------------------------------------------------------
        private void loadClasses()
        {
            // "< ALL >" goes in first, which creates the one-entry offset that initInstances
            // relies on.
            ClassesComboBox.BeginUpdate();
            // Clearing first keeps a repeat load from duplicating entries and from shifting the
            // one-entry offset.
            ClassesComboBox.Items.Clear();
            ClassesComboBox.Items.Add("< ALL >");

            // Fills mClasses by ref. The loop below adds names in the same order, which keeps
            // combo index minus one equal to the list index.
            SdlDB.DBServer.LoadProfileClasses(ref mClasses);

            foreach (profileClass pClass in mClasses)
                ClassesComboBox.Items.Add(pClass.mName);

            // Ends the update before the selection below, so the handler runs against a complete
            // list.
            ClassesComboBox.EndUpdate();
            // Setting the index raises SelectedIndexChanged, which runs initInstances and leaves
            // the instance list empty.
            ClassesComboBox.SelectedIndex = 0;
        }
    }
}
