using System;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using LanteLio;

namespace ZenviDex
{
    public partial class SuhCompanies : FormTemplate
    {
        /// <summary>
        /// Builds the dialog with every status ticked, All entities and arrival-date selection.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProvisionalCheckBox = new System.Windows.Forms.CheckBox();
            this.ConfirmedCheckBox = new System.Windows.Forms.CheckBox();
            this.InhouseCheckBox = new System.Windows.Forms.CheckBox();
            this.ActiveOutCheckBox = new System.Windows.Forms.CheckBox();
            this.CheckedOutCheckBox = new System.Windows.Forms.CheckBox();
            this.StatusGroupBox = new System.Windows.Forms.GroupBox();
            this.TentativeCheckBox = new System.Windows.Forms.CheckBox();
            this.MyLabel = new System.Windows.Forms.Label();
            this.MyComboBox = new System.Windows.Forms.ComboBox();
            this.FieldsGroupBox = new System.Windows.Forms.GroupBox();
            this.DiscountCheckBox = new System.Windows.Forms.CheckBox();
            this.BookedByContactCheckBox = new System.Windows.Forms.CheckBox();
            this.CarRegCheckBox = new System.Windows.Forms.CheckBox();
            this.ProvinceStateCheckBox = new System.Windows.Forms.CheckBox();
            this.ETACheckBox = new System.Windows.Forms.CheckBox();
            this.RemarksCheckBox = new System.Windows.Forms.CheckBox();
            this.UserCatCheckBox = new System.Windows.Forms.CheckBox();
            this.UserCat2CheckBox = new System.Windows.Forms.CheckBox();
            this.BookedByCheckBox = new System.Windows.Forms.CheckBox();
            this.RespCheckBox = new System.Windows.Forms.CheckBox();
            this.ResStatusCheckBox = new System.Windows.Forms.CheckBox();
            this.ResTypeCheckBox = new System.Windows.Forms.CheckBox();
            this.NationalityCheckBox = new System.Windows.Forms.CheckBox();
            this.BusinessCheckBox = new System.Windows.Forms.CheckBox();
            this.ETDCheckBox = new System.Windows.Forms.CheckBox();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.EndDateLabl = new System.Windows.Forms.Label();
            this.StartDateLabl = new System.Windows.Forms.Label();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.EntityGroupBox = new System.Windows.Forms.GroupBox();
            this.MyTextBox = new System.Windows.Forms.TextBox();
            this.CountryLabel = new System.Windows.Forms.Label();
            this.CountryComboBox = new System.Windows.Forms.ComboBox();
            this.checkBoxInclCompTypes = new System.Windows.Forms.CheckBox();
            this.CompanyRadioButton = new System.Windows.Forms.RadioButton();
            this.AccountRadioButton = new System.Windows.Forms.RadioButton();
            this.AllRadioButton = new System.Windows.Forms.RadioButton();
            this.GuestRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBoxReportDate = new System.Windows.Forms.GroupBox();
            this.radioButtonArrAndStayOver = new System.Windows.Forms.RadioButton();
            this.radioButtonCaptureDate = new System.Windows.Forms.RadioButton();
            this.radioButtonDeparture = new System.Windows.Forms.RadioButton();
            this.radioButtonArrival = new System.Windows.Forms.RadioButton();
            this.ReportServersCheckBox = new System.Windows.Forms.CheckBox();
            this.StatusGroupBox.SuspendLayout();
            this.FieldsGroupBox.SuspendLayout();
            this.ReportNameGroupBox.SuspendLayout();
            this.EntityGroupBox.SuspendLayout();
            this.groupBoxReportDate.SuspendLayout();
            this.SuspendLayout();

            // ProvisionalCheckBox
            this.ProvisionalCheckBox.Checked = true;
            this.ProvisionalCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ProvisionalCheckBox.Location = new System.Drawing.Point(5, 46);
            this.ProvisionalCheckBox.Name = "ProvisionalCheckBox";
            this.ProvisionalCheckBox.Size = new System.Drawing.Size(80, 14);
            this.ProvisionalCheckBox.TabIndex = 12;
            this.ProvisionalCheckBox.Text = "Provisional";

            // ConfirmedCheckBox
            this.ConfirmedCheckBox.Checked = true;
            this.ConfirmedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ConfirmedCheckBox.Location = new System.Drawing.Point(5, 70);
            this.ConfirmedCheckBox.Name = "ConfirmedCheckBox";
            this.ConfirmedCheckBox.Size = new System.Drawing.Size(80, 14);
            this.ConfirmedCheckBox.TabIndex = 14;
            this.ConfirmedCheckBox.Text = "Confirmed";

            // InhouseCheckBox
            this.InhouseCheckBox.Checked = true;
            this.InhouseCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.InhouseCheckBox.Location = new System.Drawing.Point(90, 23);
            this.InhouseCheckBox.Name = "InhouseCheckBox";
            this.InhouseCheckBox.Size = new System.Drawing.Size(95, 14);
            this.InhouseCheckBox.TabIndex = 11;
            this.InhouseCheckBox.Text = "In House";

            // ActiveOutCheckBox
            this.ActiveOutCheckBox.Checked = true;
            this.ActiveOutCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ActiveOutCheckBox.Location = new System.Drawing.Point(90, 46);
            this.ActiveOutCheckBox.Name = "ActiveOutCheckBox";
            this.ActiveOutCheckBox.Size = new System.Drawing.Size(95, 14);
            this.ActiveOutCheckBox.TabIndex = 13;
            this.ActiveOutCheckBox.Text = "Active Out";

            // CheckedOutCheckBox
            this.CheckedOutCheckBox.Checked = true;
            this.CheckedOutCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CheckedOutCheckBox.Location = new System.Drawing.Point(90, 70);
            this.CheckedOutCheckBox.Name = "CheckedOutCheckBox";
            this.CheckedOutCheckBox.Size = new System.Drawing.Size(95, 14);
            this.CheckedOutCheckBox.TabIndex = 15;
            this.CheckedOutCheckBox.Text = "Checked Out";

            //  StatusGroupBox
            this.StatusGroupBox.Controls.Add(this.TentativeCheckBox);
            this.StatusGroupBox.Controls.Add(this.ProvisionalCheckBox);
            this.StatusGroupBox.Controls.Add(this.ConfirmedCheckBox);
            this.StatusGroupBox.Controls.Add(this.InhouseCheckBox);
            this.StatusGroupBox.Controls.Add(this.ActiveOutCheckBox);
            this.StatusGroupBox.Controls.Add(this.CheckedOutCheckBox);
            this.StatusGroupBox.Location = new System.Drawing.Point(13, 128);
            this.StatusGroupBox.Name = "StatusGroupBox";
            this.StatusGroupBox.Size = new System.Drawing.Size(190, 97);
            this.StatusGroupBox.TabIndex = 18;
            this.StatusGroupBox.TabStop = false;
            this.StatusGroupBox.Text = "Include Reservations :";

            // TentativeCheckBox
            this.TentativeCheckBox.Checked = true;
            this.TentativeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TentativeCheckBox.Location = new System.Drawing.Point(5, 23);
            this.TentativeCheckBox.Name = "TentativeCheckBox";
            this.TentativeCheckBox.Size = new System.Drawing.Size(80, 14);
            this.TentativeCheckBox.TabIndex = 10;
            this.TentativeCheckBox.Text = "Tentative";

            // MyLabel
            this.MyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MyLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.MyLabel.Location = new System.Drawing.Point(6, 80);
            this.MyLabel.Name = "MyLabel";
            this.MyLabel.Size = new System.Drawing.Size(100, 23);
            this.MyLabel.TabIndex = 110;
            this.MyLabel.Text = "Label Name";
            this.MyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // Account or Company combobox
            this.MyComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MyComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.MyComboBox.DisplayMember = "Name";
            this.MyComboBox.Location = new System.Drawing.Point(140, 80);
            this.MyComboBox.Name = "MyComboBox";
            this.MyComboBox.Size = new System.Drawing.Size(172, 21);
            this.MyComboBox.TabIndex = 9;
            this.MyComboBox.SelectedIndexChanged += new EventHandler(this.MyComboBox_SelectedIndexChanged);

            // FieldsGroupBox
            this.FieldsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.FieldsGroupBox.Controls.Add(this.DiscountCheckBox);
            this.FieldsGroupBox.Controls.Add(this.BookedByContactCheckBox);
            this.FieldsGroupBox.Controls.Add(this.CarRegCheckBox);
            this.FieldsGroupBox.Controls.Add(this.ProvinceStateCheckBox);
            this.FieldsGroupBox.Controls.Add(this.ETACheckBox);
            this.FieldsGroupBox.Controls.Add(this.RemarksCheckBox);
            this.FieldsGroupBox.Controls.Add(this.UserCatCheckBox);
            this.FieldsGroupBox.Controls.Add(this.UserCat2CheckBox);
            this.FieldsGroupBox.Controls.Add(this.BookedByCheckBox);
            this.FieldsGroupBox.Controls.Add(this.RespCheckBox);
            this.FieldsGroupBox.Controls.Add(this.ResStatusCheckBox);
            this.FieldsGroupBox.Controls.Add(this.ResTypeCheckBox);
            this.FieldsGroupBox.Controls.Add(this.NationalityCheckBox);
            this.FieldsGroupBox.Controls.Add(this.BusinessCheckBox);
            this.FieldsGroupBox.Controls.Add(this.ETDCheckBox);
            this.FieldsGroupBox.Location = new System.Drawing.Point(13, 231);
            this.FieldsGroupBox.Name = "FieldsGroupBox";
            this.FieldsGroupBox.Size = new System.Drawing.Size(930, 216);
            this.FieldsGroupBox.TabIndex = 21;
            this.FieldsGroupBox.TabStop = false;
            this.FieldsGroupBox.Text = "Additional Fields to Include :";

            // DiscountCheckBox
            this.DiscountCheckBox.Location = new System.Drawing.Point(8, 158);
            this.DiscountCheckBox.Name = "DiscountCheckBox";
            this.DiscountCheckBox.Size = new System.Drawing.Size(120, 19);
            this.DiscountCheckBox.TabIndex = 28;
            this.DiscountCheckBox.Text = "Discount";

            // BookedByContactCheckBox 
            this.BookedByContactCheckBox.Location = new System.Drawing.Point(8, 182);
            this.BookedByContactCheckBox.Name = "BookedByContactCheckBox";
            this.BookedByContactCheckBox.Size = new System.Drawing.Size(120, 19);
            this.BookedByContactCheckBox.TabIndex = 29;
            this.BookedByContactCheckBox.Text = "Booked By Contact";
            this.BookedByContactCheckBox.Visible = false;

            // CarRegCheckBox
            this.CarRegCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CarRegCheckBox.Location = new System.Drawing.Point(8, 39);
            this.CarRegCheckBox.Name = "CarRegCheckBox";
            this.CarRegCheckBox.Size = new System.Drawing.Size(120, 19);
            this.CarRegCheckBox.TabIndex = 18;
            this.CarRegCheckBox.Text = "Car Registration ";

            // ProvinceStateCheckBox
            this.ProvinceStateCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ProvinceStateCheckBox.Location = new System.Drawing.Point(8, 134);
            this.ProvinceStateCheckBox.Name = "ProvinceStateCheckBox";
            this.ProvinceStateCheckBox.Size = new System.Drawing.Size(120, 19);
            this.ProvinceStateCheckBox.TabIndex = 26;
            this.ProvinceStateCheckBox.Text = "Province / State";

            // ETACheckBox
            this.ETACheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ETACheckBox.Location = new System.Drawing.Point(8, 110);
            this.ETACheckBox.Name = "ETACheckBox";
            this.ETACheckBox.Size = new System.Drawing.Size(150, 19);
            this.ETACheckBox.TabIndex = 24;
            this.ETACheckBox.Text = "Estimated time of arrival";

            // RemarksCheckBox 
            this.RemarksCheckBox.Location = new System.Drawing.Point(162, 81);
            this.RemarksCheckBox.Name = "RemarksCheckBox";
            this.RemarksCheckBox.Size = new System.Drawing.Size(120, 26);
            this.RemarksCheckBox.TabIndex = 23;
            this.RemarksCheckBox.Text = "Remarks";

            // UserCatCheckBox
            this.UserCatCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.UserCatCheckBox.Location = new System.Drawing.Point(8, 58);
            this.UserCatCheckBox.Name = "UserCatCheckBox";
            this.UserCatCheckBox.Size = new System.Drawing.Size(148, 26);
            this.UserCatCheckBox.TabIndex = 20;
            this.UserCatCheckBox.Text = "UserCat";

            // UserCat2CheckBox
            this.UserCat2CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.UserCat2CheckBox.Location = new System.Drawing.Point(8, 81);
            this.UserCat2CheckBox.Name = "UserCat2CheckBox";
            this.UserCat2CheckBox.Size = new System.Drawing.Size(148, 26);
            this.UserCat2CheckBox.TabIndex = 22;
            this.UserCat2CheckBox.Text = "UserCat2";

            // BookedByCheckBox
            this.BookedByCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BookedByCheckBox.Location = new System.Drawing.Point(162, 39);
            this.BookedByCheckBox.Name = "BookedByCheckBox";
            this.BookedByCheckBox.Size = new System.Drawing.Size(103, 19);
            this.BookedByCheckBox.TabIndex = 19;
            this.BookedByCheckBox.Text = "Booked By";

            // RespCheckBox
            this.RespCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.RespCheckBox.Location = new System.Drawing.Point(162, 134);
            this.RespCheckBox.Name = "RespCheckBox";
            this.RespCheckBox.Size = new System.Drawing.Size(150, 19);
            this.RespCheckBox.TabIndex = 27;
            this.RespCheckBox.Text = "Payment Responsibility";

            // ResStatusCheckBox
            this.ResStatusCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ResStatusCheckBox.Location = new System.Drawing.Point(162, 158);
            this.ResStatusCheckBox.Name = "ResStatusCheckBox";
            this.ResStatusCheckBox.Size = new System.Drawing.Size(150, 19);
            this.ResStatusCheckBox.TabIndex = 29;
            this.ResStatusCheckBox.Text = "Reservation Status";

            // ResTypeCheckBox
            this.ResTypeCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ResTypeCheckBox.Location = new System.Drawing.Point(162, 58);
            this.ResTypeCheckBox.Name = "ResTypeCheckBox";
            this.ResTypeCheckBox.Size = new System.Drawing.Size(120, 26);
            this.ResTypeCheckBox.TabIndex = 21;
            this.ResTypeCheckBox.Text = "Reservation Type";

            // NationalityCheckBox
            this.NationalityCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NationalityCheckBox.Location = new System.Drawing.Point(8, 18);
            this.NationalityCheckBox.Name = "NationalityCheckBox";
            this.NationalityCheckBox.Size = new System.Drawing.Size(150, 19);
            this.NationalityCheckBox.TabIndex = 16;
            this.NationalityCheckBox.Text = "Nationality";
            this.NationalityCheckBox.CheckedChanged += new System.EventHandler(this.NationalityCheckBox_CheckedChanged);

            // BusinessCheckBox
            this.BusinessCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BusinessCheckBox.Location = new System.Drawing.Point(162, 18);
            this.BusinessCheckBox.Name = "BusinessCheckBox";
            this.BusinessCheckBox.Size = new System.Drawing.Size(150, 19);
            this.BusinessCheckBox.TabIndex = 17;
            this.BusinessCheckBox.Text = "Business Source";

            // ETDCheckBox
            this.ETDCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ETDCheckBox.Location = new System.Drawing.Point(162, 110);
            this.ETDCheckBox.Name = "ETDCheckBox";
            this.ETDCheckBox.Size = new System.Drawing.Size(170, 19);
            this.ETDCheckBox.TabIndex = 25;
            this.ETDCheckBox.Text = "Estimated time of departure";

            // Generate
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(775, 751);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 23);
            this.GenerateButton.TabIndex = 31;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);

            // Cancel
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(862, 751);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 23);
            this.CloseButton.TabIndex = 32;
            this.CloseButton.Text = "Close";

            // EndDateLabl
            this.EndDateLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EndDateLabl.Location = new System.Drawing.Point(6, 97);
            this.EndDateLabl.Name = "EndDateLabl";
            this.EndDateLabl.Size = new System.Drawing.Size(65, 19);
            this.EndDateLabl.TabIndex = 110;
            this.EndDateLabl.Text = "End Date :";
            this.EndDateLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // StartDateLabl
            this.StartDateLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartDateLabl.Location = new System.Drawing.Point(6, 73);
            this.StartDateLabl.Name = "StartDateLabl";
            this.StartDateLabl.Size = new System.Drawing.Size(65, 19);
            this.StartDateLabl.TabIndex = 109;
            this.StartDateLabl.Text = "Start Date :";
            this.StartDateLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // End DateTimePicker
            this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Location = new System.Drawing.Point(84, 97);
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.Size = new System.Drawing.Size(160, 20);
            this.EndDateTimePicker.TabIndex = 6;
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);

            // Start DateTimePicker
            this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Location = new System.Drawing.Point(84, 73);
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.Size = new System.Drawing.Size(160, 20);
            this.StartDateTimePicker.TabIndex = 5;
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);

            // ReportNameGroupBox
            this.ReportNameGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(13, 7);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(930, 56);
            this.ReportNameGroupBox.TabIndex = 111;
            this.ReportNameGroupBox.TabStop = false;

            // ReportNameLabl
            this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabl.Location = new System.Drawing.Point(5, 14);
            this.ReportNameLabl.Name = "ReportNameLabl";
            this.ReportNameLabl.Size = new System.Drawing.Size(905, 37);
            this.ReportNameLabl.TabIndex = 21;
            this.ReportNameLabl.Text = "Report Name";
            this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // EntityGroupBox
            this.EntityGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.EntityGroupBox.Controls.Add(this.MyTextBox);
            this.EntityGroupBox.Controls.Add(this.CountryLabel);
            this.EntityGroupBox.Controls.Add(this.CountryComboBox);
            this.EntityGroupBox.Controls.Add(this.checkBoxInclCompTypes);
            this.EntityGroupBox.Controls.Add(this.CompanyRadioButton);
            this.EntityGroupBox.Controls.Add(this.AccountRadioButton);
            this.EntityGroupBox.Controls.Add(this.AllRadioButton);
            this.EntityGroupBox.Controls.Add(this.GuestRadioButton);
            this.EntityGroupBox.Controls.Add(this.MyComboBox);
            this.EntityGroupBox.Controls.Add(this.MyLabel);
            this.EntityGroupBox.Location = new System.Drawing.Point(12, 450);
            this.EntityGroupBox.Name = "EntityGroupBox";
            this.EntityGroupBox.Size = new System.Drawing.Size(930, 105);
            this.EntityGroupBox.TabIndex = 9;
            this.EntityGroupBox.TabStop = false;
            this.EntityGroupBox.Text = "Entity";

            // MyTextBox
            this.MyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MyTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.MyTextBox.Location = new System.Drawing.Point(94, 80);
            this.MyTextBox.Name = "MyTextBox";
            this.MyTextBox.Size = new System.Drawing.Size(172, 20);
            this.MyTextBox.TabIndex = 113;
            this.MyTextBox.Visible = false;
            this.MyTextBox.TextChanged += new System.EventHandler(this.MyTextBox_TextChanged);

            // CountryLabel
            this.CountryLabel.AutoSize = true;
            this.CountryLabel.Location = new System.Drawing.Point(6, 40);
            this.CountryLabel.Name = "CountryLabel";
            this.CountryLabel.Size = new System.Drawing.Size(43, 13);
            this.CountryLabel.TabIndex = 112;
            this.CountryLabel.Text = "Country";
            this.CountryLabel.Visible = false;

            // CountryComboBox
            this.CountryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CountryComboBox.FormattingEnabled = true;
            this.CountryComboBox.Location = new System.Drawing.Point(98, 37);
            this.CountryComboBox.Name = "CountryComboBox";
            this.CountryComboBox.Size = new System.Drawing.Size(172, 21);
            this.CountryComboBox.TabIndex = 8;
            this.CountryComboBox.Visible = false;
            this.CountryComboBox.SelectedIndexChanged += new System.EventHandler(this.CountryComboBox_SelectedIndexChanged);

            // checkBoxInclCompTypes
            this.checkBoxInclCompTypes.Location = new System.Drawing.Point(8, 25);
            this.checkBoxInclCompTypes.Name = "checkBoxInclCompTypes";
            this.checkBoxInclCompTypes.Size = new System.Drawing.Size(203, 23);
            this.checkBoxInclCompTypes.TabIndex = 7;
            this.checkBoxInclCompTypes.Text = "Include Complimentary Types";
            this.checkBoxInclCompTypes.Visible = false;
            this.checkBoxInclCompTypes.CheckedChanged += new EventHandler(this.chbInclCompTypes_CheckedChanged);

            // CompanyRadioButton
            this.CompanyRadioButton.Location = new System.Drawing.Point(6, 48);
            this.CompanyRadioButton.Name = "CompanyRadioButton";
            this.CompanyRadioButton.Size = new System.Drawing.Size(115, 19);
            this.CompanyRadioButton.TabIndex = 12;
            this.CompanyRadioButton.Text = "Company";
            this.CompanyRadioButton.CheckedChanged += new System.EventHandler(this.CompanyRadioButton_CheckedChanged);

            // AccountRadioButton
            this.AccountRadioButton.Location = new System.Drawing.Point(95, 20);
            this.AccountRadioButton.Name = "AccountRadioButton";
            this.AccountRadioButton.Size = new System.Drawing.Size(115, 19);
            this.AccountRadioButton.TabIndex = 0;
            this.AccountRadioButton.Text = "Account";
            this.AccountRadioButton.CheckedChanged += new System.EventHandler(this.AccountRadioButton_CheckedChanged);

            // AllRadioButton
            this.AllRadioButton.Checked = true;
            this.AllRadioButton.Location = new System.Drawing.Point(8, 20);
            this.AllRadioButton.Name = "AllRadioButton";
            this.AllRadioButton.Size = new System.Drawing.Size(81, 19);
            this.AllRadioButton.TabIndex = 3;
            this.AllRadioButton.TabStop = true;
            this.AllRadioButton.Text = "All";
            this.AllRadioButton.CheckedChanged += new System.EventHandler(this.AllRadioButton_CheckedChanged);

            // GuestRadioButton
            this.GuestRadioButton.Location = new System.Drawing.Point(6, 48);
            this.GuestRadioButton.Name = "GuestRadioButton";
            this.GuestRadioButton.Size = new System.Drawing.Size(81, 19);
            this.GuestRadioButton.TabIndex = 11;
            this.GuestRadioButton.Text = "Guest";
            this.GuestRadioButton.CheckedChanged += new System.EventHandler(this.GuestRadioButton_CheckedChanged);

            // groupBoxReportDate
            this.groupBoxReportDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxReportDate.Controls.Add(this.radioButtonArrAndStayOver);
            this.groupBoxReportDate.Controls.Add(this.radioButtonCaptureDate);
            this.groupBoxReportDate.Controls.Add(this.radioButtonDeparture);
            this.groupBoxReportDate.Controls.Add(this.radioButtonArrival);
            this.groupBoxReportDate.Location = new System.Drawing.Point(787, 128);
            this.groupBoxReportDate.Name = "groupBoxReportDate";
            this.groupBoxReportDate.Size = new System.Drawing.Size(156, 97);
            this.groupBoxReportDate.TabIndex = 0;
            this.groupBoxReportDate.TabStop = false;
            this.groupBoxReportDate.Text = "Select Reservations By";

            // radioButtonArrAndStayOver
            this.radioButtonArrAndStayOver.AutoSize = true;
            this.radioButtonArrAndStayOver.Location = new System.Drawing.Point(6, 35);
            this.radioButtonArrAndStayOver.Name = "radioButtonArrAndStayOver";
            this.radioButtonArrAndStayOver.Size = new System.Drawing.Size(130, 17);
            this.radioButtonArrAndStayOver.TabIndex = 4;
            this.radioButtonArrAndStayOver.Text = "Arrival and Stay Overs";
            this.radioButtonArrAndStayOver.UseVisualStyleBackColor = true;

            // radioButtonCaptureDate
            this.radioButtonCaptureDate.AutoSize = true;
            this.radioButtonCaptureDate.Location = new System.Drawing.Point(6, 72);
            this.radioButtonCaptureDate.Name = "radioButtonCaptureDate";
            this.radioButtonCaptureDate.Size = new System.Drawing.Size(112, 17);
            this.radioButtonCaptureDate.TabIndex = 3;
            this.radioButtonCaptureDate.Text = "Capture Date Only";
            this.radioButtonCaptureDate.UseVisualStyleBackColor = true;

            // radioButtonDeparture
            this.radioButtonDeparture.AutoSize = true;
            this.radioButtonDeparture.Location = new System.Drawing.Point(6, 54);
            this.radioButtonDeparture.Name = "radioButtonDeparture";
            this.radioButtonDeparture.Size = new System.Drawing.Size(122, 17);
            this.radioButtonDeparture.TabIndex = 2;
            this.radioButtonDeparture.Text = "Departure Date Only";
            this.radioButtonDeparture.UseVisualStyleBackColor = true;

            // radioButtonArrival
            this.radioButtonArrival.AutoSize = true;
            this.radioButtonArrival.Checked = true;
            this.radioButtonArrival.Location = new System.Drawing.Point(6, 17);
            this.radioButtonArrival.Name = "radioButtonArrival";
            this.radioButtonArrival.Size = new System.Drawing.Size(104, 17);
            this.radioButtonArrival.TabIndex = 1;
            this.radioButtonArrival.TabStop = true;
            this.radioButtonArrival.Text = "Arrival Date Only";
            this.radioButtonArrival.UseVisualStyleBackColor = true;

            // ReportServersCheckBox
            this.ReportServersCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportServersCheckBox.Location = new System.Drawing.Point(250, 74);
            this.ReportServersCheckBox.Name = "ReportServersCheckBox";
            this.ReportServersCheckBox.Size = new System.Drawing.Size(119, 19);
            this.ReportServersCheckBox.TabIndex = 112;
            this.ReportServersCheckBox.Text = "Use Report Servers";
            this.ReportServersCheckBox.Visible = false;

            // SuhCompanies
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1655, 1071);
            this.Controls.Add(this.ReportServersCheckBox);
            this.Controls.Add(this.groupBoxReportDate);
            this.Controls.Add(this.FieldsGroupBox);
            this.Controls.Add(this.EntityGroupBox);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StatusGroupBox);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.StartDateLabl);
            this.Controls.Add(this.EndDateLabl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhCompanies";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.StatusGroupBox.ResumeLayout(false);
            this.FieldsGroupBox.ResumeLayout(false);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.EntityGroupBox.ResumeLayout(false);
            this.EntityGroupBox.PerformLayout();
            this.groupBoxReportDate.ResumeLayout(false);
            this.groupBoxReportDate.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
