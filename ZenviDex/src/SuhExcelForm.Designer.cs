using System;

using DorraVan;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data.OleDb;

using JalvaVel;
using LanteLio;
using SharedUtils;


namespace ZenviDex
{
    public partial class SuhExcelForm  : FormTemplate
    {

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhExcelForm));
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateLabl = new System.Windows.Forms.Label();
            this.EndDateLabl = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.TransactionsGroupBox = new System.Windows.Forms.GroupBox();
            this.lblCompanies = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ModifiersRadioButton = new System.Windows.Forms.RadioButton();
            this.UseMainCategoryCheckBox = new System.Windows.Forms.CheckBox();
            this.radioButtonLevies = new System.Windows.Forms.RadioButton();
            this.ExpenseTypesRadioButton = new System.Windows.Forms.RadioButton();
            this.ProdTypesRadioButton = new System.Windows.Forms.RadioButton();
            this.PayTypesRadioButton = new System.Windows.Forms.RadioButton();
            this.ProductsRadioButton = new System.Windows.Forms.RadioButton();
            this.TransComboBox = new System.Windows.Forms.ComboBox();
            this.DetailedCheckBox = new System.Windows.Forms.CheckBox();
            this.InactiveCheckBox = new System.Windows.Forms.CheckBox();
            this.BankRadioButton = new System.Windows.Forms.RadioButton();
            this.CaptureRadioButton = new System.Windows.Forms.RadioButton();
            this.EffectiveRadioButton = new System.Windows.Forms.RadioButton();
            this.lblUsers = new System.Windows.Forms.Label();
            this.cmbUsers = new System.Windows.Forms.ComboBox();
            this.cmbAccounts = new System.Windows.Forms.ComboBox();
            this.IncludeFieldsBox = new System.Windows.Forms.GroupBox();
            this.checkBoxNationality = new System.Windows.Forms.CheckBox();
            this.checkBoxNoShow = new System.Windows.Forms.CheckBox();
            this.checkBoxUser = new System.Windows.Forms.CheckBox();
            this.checkBoxGuest = new System.Windows.Forms.CheckBox();
            this.checkBoxDeparture = new System.Windows.Forms.CheckBox();
            this.checkBoxBookedBy = new System.Windows.Forms.CheckBox();
            this.checkBoxAccount = new System.Windows.Forms.CheckBox();
            this.checkBoxArrival = new System.Windows.Forms.CheckBox();
            this.KeyStatsGroupBox = new System.Windows.Forms.GroupBox();
            this.UserCatCheckBox = new System.Windows.Forms.CheckBox();
            this.ResPaxCheckBox = new System.Windows.Forms.CheckBox();
            this.NationalityCheckBox = new System.Windows.Forms.CheckBox();
            this.ResTypeCheckBox = new System.Windows.Forms.CheckBox();
            this.BookedByCheckBox = new System.Windows.Forms.CheckBox();
            this.RespCheckBox = new System.Windows.Forms.CheckBox();
            this.BusinessCeckBox = new System.Windows.Forms.CheckBox();
            this.KeyStatsOptionGroupBox = new System.Windows.Forms.GroupBox();
            this.UserCatRadioButton = new System.Windows.Forms.RadioButton();
            this.PayRespRadioButton = new System.Windows.Forms.RadioButton();
            this.BookedByRadioButton = new System.Windows.Forms.RadioButton();
            this.ResPaxRadioButton = new System.Windows.Forms.RadioButton();
            this.ResTypeRadioButton = new System.Windows.Forms.RadioButton();
            this.BSourceRadioButton = new System.Windows.Forms.RadioButton();
            this.NationalityRadioButton = new System.Windows.Forms.RadioButton();
            this.checkBoxIncludeVAT = new System.Windows.Forms.CheckBox();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.TransGroupBox = new System.Windows.Forms.GroupBox();
            this.PaymentsCheckBox = new System.Windows.Forms.CheckBox();
            this.ExpensesCheckBox = new System.Windows.Forms.CheckBox();
            this.ChargesCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBoxFilter = new System.Windows.Forms.GroupBox();
            this.radioButtonArrival = new System.Windows.Forms.RadioButton();
            this.radioButtonDeparture = new System.Windows.Forms.RadioButton();
            this.grpDepOutstanding = new System.Windows.Forms.GroupBox();
            this.CurrentRadioButton = new System.Windows.Forms.RadioButton();
            this.AllRadioButton = new System.Windows.Forms.RadioButton();
            this.MonthlyRadioButton = new System.Windows.Forms.RadioButton();
            this.fromDatePicker = new System.Windows.Forms.DateTimePicker();
            this.checkBoxInclCompTypes = new System.Windows.Forms.CheckBox();
            this.UsersLabel = new System.Windows.Forms.Label();
            this.UsersComboBox = new System.Windows.Forms.ComboBox();
            this.incInactiveCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxShowUnderMain = new System.Windows.Forms.CheckBox();
            this.AccProductTypes = new FennolioProductTypeList();
            this.TransactionsGroupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.IncludeFieldsBox.SuspendLayout();
            this.KeyStatsGroupBox.SuspendLayout();
            this.KeyStatsOptionGroupBox.SuspendLayout();
            this.ReportNameGroupBox.SuspendLayout();
            this.TransGroupBox.SuspendLayout();
            this.groupBoxFilter.SuspendLayout();
            this.grpDepOutstanding.SuspendLayout();
            this.SuspendLayout();
            // 
            // StartDateTimePicker
            // 
            resources.ApplyResources(this.StartDateTimePicker, "StartDateTimePicker");
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // EndDateTimePicker
            // 
            resources.ApplyResources(this.EndDateTimePicker, "EndDateTimePicker");
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // StartDateLabl
            // 
            resources.ApplyResources(this.StartDateLabl, "StartDateLabl");
            this.StartDateLabl.Name = "StartDateLabl";
            // 
            // EndDateLabl
            // 
            resources.ApplyResources(this.EndDateLabl, "EndDateLabl");
            this.EndDateLabl.Name = "EndDateLabl";
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Name = "CloseButton";
            // 
            // TransactionsGroupBox
            // 
            resources.ApplyResources(this.TransactionsGroupBox, "TransactionsGroupBox");
            this.TransactionsGroupBox.Controls.Add(this.lblCompanies);
            this.TransactionsGroupBox.Controls.Add(this.groupBox2);
            this.TransactionsGroupBox.Controls.Add(this.BankRadioButton);
            this.TransactionsGroupBox.Controls.Add(this.CaptureRadioButton);
            this.TransactionsGroupBox.Controls.Add(this.EffectiveRadioButton);
            this.TransactionsGroupBox.Controls.Add(this.lblUsers);
            this.TransactionsGroupBox.Controls.Add(this.cmbUsers);
            this.TransactionsGroupBox.Controls.Add(this.cmbAccounts);
            this.TransactionsGroupBox.Name = "TransactionsGroupBox";
            this.TransactionsGroupBox.TabStop = false;
            // 
            // lblCompanies
            // 
            resources.ApplyResources(this.lblCompanies, "lblCompanies");
            this.lblCompanies.Name = "lblCompanies";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.ModifiersRadioButton);
            this.groupBox2.Controls.Add(this.UseMainCategoryCheckBox);
            this.groupBox2.Controls.Add(this.radioButtonLevies);
            this.groupBox2.Controls.Add(this.ExpenseTypesRadioButton);
            this.groupBox2.Controls.Add(this.ProdTypesRadioButton);
            this.groupBox2.Controls.Add(this.PayTypesRadioButton);
            this.groupBox2.Controls.Add(this.ProductsRadioButton);
            this.groupBox2.Controls.Add(this.TransComboBox);
            this.groupBox2.Controls.Add(this.DetailedCheckBox);
            this.groupBox2.Controls.Add(this.InactiveCheckBox);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // ModifiersRadioButton
            // 
            resources.ApplyResources(this.ModifiersRadioButton, "ModifiersRadioButton");
            this.ModifiersRadioButton.Name = "ModifiersRadioButton";
            this.ModifiersRadioButton.CheckedChanged += new System.EventHandler(this.ModifiersRadioButton_CheckedChanged);
            // 
            // UseMainCategoryCheckBox
            // 
            resources.ApplyResources(this.UseMainCategoryCheckBox, "UseMainCategoryCheckBox");
            this.UseMainCategoryCheckBox.Name = "UseMainCategoryCheckBox";
            this.UseMainCategoryCheckBox.TabStop = false;
            this.UseMainCategoryCheckBox.UseVisualStyleBackColor = true;
            // 
            // radioButtonLevies
            // 
            resources.ApplyResources(this.radioButtonLevies, "radioButtonLevies");
            this.radioButtonLevies.Name = "radioButtonLevies";
            this.radioButtonLevies.CheckedChanged += new System.EventHandler(this.radioButtonLevies_CheckedChanged);
            // 
            // ExpenseTypesRadioButton
            // 
            resources.ApplyResources(this.ExpenseTypesRadioButton, "ExpenseTypesRadioButton");
            this.ExpenseTypesRadioButton.Name = "ExpenseTypesRadioButton";
            this.ExpenseTypesRadioButton.CheckedChanged += new System.EventHandler(this.ExpenseTypesRadioButton_CheckedChanged);
            // 
            // ProdTypesRadioButton
            // 
            resources.ApplyResources(this.ProdTypesRadioButton, "ProdTypesRadioButton");
            this.ProdTypesRadioButton.Name = "ProdTypesRadioButton";
            this.ProdTypesRadioButton.CheckedChanged += new System.EventHandler(this.ProdTypesRadioButton_CheckedChanged);
            // 
            // PayTypesRadioButton
            // 
            resources.ApplyResources(this.PayTypesRadioButton, "PayTypesRadioButton");
            this.PayTypesRadioButton.Name = "PayTypesRadioButton";
            this.PayTypesRadioButton.CheckedChanged += new System.EventHandler(this.PayTypesRadioButton_CheckedChanged);
            // 
            // ProductsRadioButton
            // 
            this.ProductsRadioButton.Checked = true;
            resources.ApplyResources(this.ProductsRadioButton, "ProductsRadioButton");
            this.ProductsRadioButton.Name = "ProductsRadioButton";
            this.ProductsRadioButton.TabStop = true;
            this.ProductsRadioButton.CheckedChanged += new System.EventHandler(this.ProductsRadioButton_CheckedChanged);
            // 
            // TransComboBox
            // 
            this.TransComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TransComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.TransComboBox, "TransComboBox");
            this.TransComboBox.Name = "TransComboBox";
            this.TransComboBox.SelectedIndexChanged += new System.EventHandler(this.TransComboBox_SelectedIndexChanged);
            // 
            // DetailedCheckBox
            // 
            resources.ApplyResources(this.DetailedCheckBox, "DetailedCheckBox");
            this.DetailedCheckBox.Checked = true;
            this.DetailedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DetailedCheckBox.Name = "DetailedCheckBox";
            this.DetailedCheckBox.CheckedChanged += new System.EventHandler(this.DetailedCheckBox_CheckedChanged);
            // 
            // InactiveCheckBox
            // 
            resources.ApplyResources(this.InactiveCheckBox, "InactiveCheckBox");
            this.InactiveCheckBox.Name = "InactiveCheckBox";
            this.InactiveCheckBox.UseVisualStyleBackColor = true;
            this.InactiveCheckBox.CheckedChanged += new System.EventHandler(this.InactiveCheckBox_CheckedChanged);
            // 
            // BankRadioButton
            // 
            resources.ApplyResources(this.BankRadioButton, "BankRadioButton");
            this.BankRadioButton.Name = "BankRadioButton";
            // 
            // CaptureRadioButton
            // 
            resources.ApplyResources(this.CaptureRadioButton, "CaptureRadioButton");
            this.CaptureRadioButton.Name = "CaptureRadioButton";
            // 
            // EffectiveRadioButton
            // 
            this.EffectiveRadioButton.Checked = true;
            resources.ApplyResources(this.EffectiveRadioButton, "EffectiveRadioButton");
            this.EffectiveRadioButton.Name = "EffectiveRadioButton";
            this.EffectiveRadioButton.TabStop = true;
            // 
            // lblUsers
            // 
            resources.ApplyResources(this.lblUsers, "lblUsers");
            this.lblUsers.Name = "lblUsers";
            // 
            // cmbUsers
            // 
            this.cmbUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbUsers, "cmbUsers");
            this.cmbUsers.Name = "cmbUsers";
            this.cmbUsers.SelectedIndexChanged += new System.EventHandler(this.cmbUsers_SelectedIndexChanged);
            // 
            // cmbAccounts
            // 
            this.cmbAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbAccounts, "cmbAccounts");
            this.cmbAccounts.Name = "cmbAccounts";
            this.cmbAccounts.SelectedIndexChanged += new System.EventHandler(this.cmbAccounts_SelectedIndexChanged);
            // 
            // IncludeFieldsBox
            // 
            this.IncludeFieldsBox.Controls.Add(this.checkBoxNationality);
            this.IncludeFieldsBox.Controls.Add(this.checkBoxNoShow);
            this.IncludeFieldsBox.Controls.Add(this.checkBoxUser);
            this.IncludeFieldsBox.Controls.Add(this.checkBoxGuest);
            this.IncludeFieldsBox.Controls.Add(this.checkBoxDeparture);
            this.IncludeFieldsBox.Controls.Add(this.checkBoxBookedBy);
            this.IncludeFieldsBox.Controls.Add(this.checkBoxAccount);
            this.IncludeFieldsBox.Controls.Add(this.checkBoxArrival);
            resources.ApplyResources(this.IncludeFieldsBox, "IncludeFieldsBox");
            this.IncludeFieldsBox.Name = "IncludeFieldsBox";
            this.IncludeFieldsBox.TabStop = false;
            // 
            // checkBoxNationality
            // 
            resources.ApplyResources(this.checkBoxNationality, "checkBoxNationality");
            this.checkBoxNationality.Name = "checkBoxNationality";
            // 
            // checkBoxNoShow
            // 
            resources.ApplyResources(this.checkBoxNoShow, "checkBoxNoShow");
            this.checkBoxNoShow.Name = "checkBoxNoShow";
            // 
            // checkBoxUser
            // 
            resources.ApplyResources(this.checkBoxUser, "checkBoxUser");
            this.checkBoxUser.Name = "checkBoxUser";
            // 
            // checkBoxGuest
            // 
            resources.ApplyResources(this.checkBoxGuest, "checkBoxGuest");
            this.checkBoxGuest.Name = "checkBoxGuest";
            // 
            // checkBoxDeparture
            // 
            resources.ApplyResources(this.checkBoxDeparture, "checkBoxDeparture");
            this.checkBoxDeparture.Name = "checkBoxDeparture";
            // 
            // checkBoxBookedBy
            // 
            resources.ApplyResources(this.checkBoxBookedBy, "checkBoxBookedBy");
            this.checkBoxBookedBy.Name = "checkBoxBookedBy";
            // 
            // checkBoxAccount
            // 
            resources.ApplyResources(this.checkBoxAccount, "checkBoxAccount");
            this.checkBoxAccount.Name = "checkBoxAccount";
            // 
            // checkBoxArrival
            // 
            resources.ApplyResources(this.checkBoxArrival, "checkBoxArrival");
            this.checkBoxArrival.Name = "checkBoxArrival";
            // 
            // KeyStatsGroupBox
            // 
            resources.ApplyResources(this.KeyStatsGroupBox, "KeyStatsGroupBox");
            this.KeyStatsGroupBox.Controls.Add(this.UserCatCheckBox);
            this.KeyStatsGroupBox.Controls.Add(this.ResPaxCheckBox);
            this.KeyStatsGroupBox.Controls.Add(this.NationalityCheckBox);
            this.KeyStatsGroupBox.Controls.Add(this.ResTypeCheckBox);
            this.KeyStatsGroupBox.Controls.Add(this.BookedByCheckBox);
            this.KeyStatsGroupBox.Controls.Add(this.RespCheckBox);
            this.KeyStatsGroupBox.Controls.Add(this.BusinessCeckBox);
            this.KeyStatsGroupBox.Name = "KeyStatsGroupBox";
            this.KeyStatsGroupBox.TabStop = false;
            // 
            // UserCatCheckBox
            // 
            this.UserCatCheckBox.Checked = true;
            this.UserCatCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.UserCatCheckBox, "UserCatCheckBox");
            this.UserCatCheckBox.Name = "UserCatCheckBox";
            // 
            // ResPaxCheckBox
            // 
            this.ResPaxCheckBox.Checked = true;
            this.ResPaxCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ResPaxCheckBox, "ResPaxCheckBox");
            this.ResPaxCheckBox.Name = "ResPaxCheckBox";
            // 
            // NationalityCheckBox
            // 
            this.NationalityCheckBox.Checked = true;
            this.NationalityCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.NationalityCheckBox, "NationalityCheckBox");
            this.NationalityCheckBox.Name = "NationalityCheckBox";
            // 
            // ResTypeCheckBox
            // 
            this.ResTypeCheckBox.Checked = true;
            this.ResTypeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ResTypeCheckBox, "ResTypeCheckBox");
            this.ResTypeCheckBox.Name = "ResTypeCheckBox";
            // 
            // BookedByCheckBox
            // 
            this.BookedByCheckBox.Checked = true;
            this.BookedByCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.BookedByCheckBox, "BookedByCheckBox");
            this.BookedByCheckBox.Name = "BookedByCheckBox";
            // 
            // RespCheckBox
            // 
            this.RespCheckBox.Checked = true;
            this.RespCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.RespCheckBox, "RespCheckBox");
            this.RespCheckBox.Name = "RespCheckBox";
            // 
            // BusinessCeckBox
            // 
            this.BusinessCeckBox.Checked = true;
            this.BusinessCeckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.BusinessCeckBox, "BusinessCeckBox");
            this.BusinessCeckBox.Name = "BusinessCeckBox";
            // 
            // KeyStatsOptionGroupBox
            // 
            resources.ApplyResources(this.KeyStatsOptionGroupBox, "KeyStatsOptionGroupBox");
            this.KeyStatsOptionGroupBox.Controls.Add(this.UserCatRadioButton);
            this.KeyStatsOptionGroupBox.Controls.Add(this.PayRespRadioButton);
            this.KeyStatsOptionGroupBox.Controls.Add(this.BookedByRadioButton);
            this.KeyStatsOptionGroupBox.Controls.Add(this.ResPaxRadioButton);
            this.KeyStatsOptionGroupBox.Controls.Add(this.ResTypeRadioButton);
            this.KeyStatsOptionGroupBox.Controls.Add(this.BSourceRadioButton);
            this.KeyStatsOptionGroupBox.Controls.Add(this.NationalityRadioButton);
            this.KeyStatsOptionGroupBox.Name = "KeyStatsOptionGroupBox";
            this.KeyStatsOptionGroupBox.TabStop = false;
            // 
            // UserCatRadioButton
            // 
            resources.ApplyResources(this.UserCatRadioButton, "UserCatRadioButton");
            this.UserCatRadioButton.Name = "UserCatRadioButton";
            // 
            // PayRespRadioButton
            // 
            resources.ApplyResources(this.PayRespRadioButton, "PayRespRadioButton");
            this.PayRespRadioButton.Name = "PayRespRadioButton";
            // 
            // BookedByRadioButton
            // 
            resources.ApplyResources(this.BookedByRadioButton, "BookedByRadioButton");
            this.BookedByRadioButton.Name = "BookedByRadioButton";
            // 
            // ResPaxRadioButton
            // 
            resources.ApplyResources(this.ResPaxRadioButton, "ResPaxRadioButton");
            this.ResPaxRadioButton.Name = "ResPaxRadioButton";
            // 
            // ResTypeRadioButton
            // 
            resources.ApplyResources(this.ResTypeRadioButton, "ResTypeRadioButton");
            this.ResTypeRadioButton.Name = "ResTypeRadioButton";
            // 
            // BSourceRadioButton
            // 
            resources.ApplyResources(this.BSourceRadioButton, "BSourceRadioButton");
            this.BSourceRadioButton.Name = "BSourceRadioButton";
            // 
            // NationalityRadioButton
            // 
            this.NationalityRadioButton.Checked = true;
            resources.ApplyResources(this.NationalityRadioButton, "NationalityRadioButton");
            this.NationalityRadioButton.Name = "NationalityRadioButton";
            this.NationalityRadioButton.TabStop = true;
            // 
            // checkBoxIncludeVAT
            // 
            this.checkBoxIncludeVAT.Checked = true;
            this.checkBoxIncludeVAT.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxIncludeVAT, "checkBoxIncludeVAT");
            this.checkBoxIncludeVAT.Name = "checkBoxIncludeVAT";
            // 
            // GenerateButton
            // 
            resources.ApplyResources(this.GenerateButton, "GenerateButton");
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // ReportNameGroupBox
            // 
            resources.ApplyResources(this.ReportNameGroupBox, "ReportNameGroupBox");
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabl
            // 
            resources.ApplyResources(this.ReportNameLabl, "ReportNameLabl");
            this.ReportNameLabl.Name = "ReportNameLabl";
            // 
            // TransGroupBox
            // 
            resources.ApplyResources(this.TransGroupBox, "TransGroupBox");
            this.TransGroupBox.Controls.Add(this.PaymentsCheckBox);
            this.TransGroupBox.Controls.Add(this.ExpensesCheckBox);
            this.TransGroupBox.Controls.Add(this.ChargesCheckBox);
            this.TransGroupBox.Name = "TransGroupBox";
            this.TransGroupBox.TabStop = false;
            // 
            // PaymentsCheckBox
            // 
            resources.ApplyResources(this.PaymentsCheckBox, "PaymentsCheckBox");
            this.PaymentsCheckBox.Name = "PaymentsCheckBox";
            // 
            // ExpensesCheckBox
            // 
            resources.ApplyResources(this.ExpensesCheckBox, "ExpensesCheckBox");
            this.ExpensesCheckBox.Name = "ExpensesCheckBox";
            // 
            // ChargesCheckBox
            // 
            this.ChargesCheckBox.Checked = true;
            this.ChargesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ChargesCheckBox, "ChargesCheckBox");
            this.ChargesCheckBox.Name = "ChargesCheckBox";
            // 
            // groupBoxFilter
            // 
            resources.ApplyResources(this.groupBoxFilter, "groupBoxFilter");
            this.groupBoxFilter.Controls.Add(this.radioButtonArrival);
            this.groupBoxFilter.Controls.Add(this.radioButtonDeparture);
            this.groupBoxFilter.Name = "groupBoxFilter";
            this.groupBoxFilter.TabStop = false;
            // 
            // radioButtonArrival
            // 
            resources.ApplyResources(this.radioButtonArrival, "radioButtonArrival");
            this.radioButtonArrival.Name = "radioButtonArrival";
            // 
            // radioButtonDeparture
            // 
            this.radioButtonDeparture.Checked = true;
            resources.ApplyResources(this.radioButtonDeparture, "radioButtonDeparture");
            this.radioButtonDeparture.Name = "radioButtonDeparture";
            this.radioButtonDeparture.TabStop = true;
            // 
            // grpDepOutstanding
            // 
            resources.ApplyResources(this.grpDepOutstanding, "grpDepOutstanding");
            this.grpDepOutstanding.Controls.Add(this.CurrentRadioButton);
            this.grpDepOutstanding.Controls.Add(this.AllRadioButton);
            this.grpDepOutstanding.Controls.Add(this.MonthlyRadioButton);
            this.grpDepOutstanding.Controls.Add(this.fromDatePicker);
            this.grpDepOutstanding.Name = "grpDepOutstanding";
            this.grpDepOutstanding.TabStop = false;
            // 
            // CurrentRadioButton
            // 
            resources.ApplyResources(this.CurrentRadioButton, "CurrentRadioButton");
            this.CurrentRadioButton.Name = "CurrentRadioButton";
            // 
            // AllRadioButton
            // 
            resources.ApplyResources(this.AllRadioButton, "AllRadioButton");
            this.AllRadioButton.Name = "AllRadioButton";
            // 
            // MonthlyRadioButton
            // 
            resources.ApplyResources(this.MonthlyRadioButton, "MonthlyRadioButton");
            this.MonthlyRadioButton.Checked = true;
            this.MonthlyRadioButton.Name = "MonthlyRadioButton";
            this.MonthlyRadioButton.TabStop = true;
            this.MonthlyRadioButton.CheckedChanged += new System.EventHandler(this.MonthlyRadioButton_CheckedChanged);
            // 
            // fromDatePicker
            // 
            resources.ApplyResources(this.fromDatePicker, "fromDatePicker");
            this.fromDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.fromDatePicker.Name = "fromDatePicker";
            // 
            // checkBoxInclCompTypes
            // 
            this.checkBoxInclCompTypes.Checked = true;
            this.checkBoxInclCompTypes.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxInclCompTypes, "checkBoxInclCompTypes");
            this.checkBoxInclCompTypes.Name = "checkBoxInclCompTypes";
            // 
            // UsersLabel
            // 
            resources.ApplyResources(this.UsersLabel, "UsersLabel");
            this.UsersLabel.Name = "UsersLabel";
            // 
            // UsersComboBox
            // 
            resources.ApplyResources(this.UsersComboBox, "UsersComboBox");
            this.UsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UsersComboBox.Name = "UsersComboBox";
            // 
            // incInactiveCheckBox
            // 
            resources.ApplyResources(this.incInactiveCheckBox, "incInactiveCheckBox");
            this.incInactiveCheckBox.Checked = true;
            this.incInactiveCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.incInactiveCheckBox.Name = "incInactiveCheckBox";
            this.incInactiveCheckBox.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowUnderMain
            // 
            resources.ApplyResources(this.checkBoxShowUnderMain, "checkBoxShowUnderMain");
            this.checkBoxShowUnderMain.Checked = true;
            this.checkBoxShowUnderMain.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxShowUnderMain.Name = "checkBoxShowUnderMain";
            this.checkBoxShowUnderMain.UseVisualStyleBackColor = true;
            // 
            // AccProductTypes
            // 
            resources.ApplyResources(this.AccProductTypes, "AccProductTypes");
            this.AccProductTypes.Name = "AccProductTypes";
            // 
            // SuhExcelForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.IncludeFieldsBox);
            this.Controls.Add(this.KeyStatsGroupBox);
            this.Controls.Add(this.checkBoxShowUnderMain);
            this.Controls.Add(this.incInactiveCheckBox);
            this.Controls.Add(this.UsersLabel);
            this.Controls.Add(this.UsersComboBox);
            this.Controls.Add(this.groupBoxFilter);
            this.Controls.Add(this.TransactionsGroupBox);
            this.Controls.Add(this.TransGroupBox);
            this.Controls.Add(this.checkBoxIncludeVAT);
            this.Controls.Add(this.checkBoxInclCompTypes);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.EndDateLabl);
            this.Controls.Add(this.StartDateLabl);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.grpDepOutstanding);
            this.Controls.Add(this.AccProductTypes);
            this.Controls.Add(this.KeyStatsOptionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhExcelForm";
            this.Load += new System.EventHandler(this.SuhExcelForm_Load);
            this.TransactionsGroupBox.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.IncludeFieldsBox.ResumeLayout(false);
            this.KeyStatsGroupBox.ResumeLayout(false);
            this.KeyStatsOptionGroupBox.ResumeLayout(false);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.TransGroupBox.ResumeLayout(false);
            this.groupBoxFilter.ResumeLayout(false);
            this.grpDepOutstanding.ResumeLayout(false);
            this.grpDepOutstanding.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Modifiers are reported in detail only, so the detail box is forced on and locked while
        /// this option is selected.
        /// </summary>
        private void ModifiersRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (ModifiersRadioButton.Checked)
            {
                // Set Checked before disabling so the forced value is in place even though the
                // user can no longer change it.
                DetailedCheckBox.Checked = true;
                DetailedCheckBox.Enabled = false;
            }
            else
            {
                // Re-enables the box but leaves it checked, so leaving Modifiers keeps detail on
                // until the user clears it.
                DetailedCheckBox.Enabled = true;
            }
            // The product list is reloaded on both check and uncheck, since this handler fires for
            // the button being left as well as the one chosen.
            loadProductsInCombo();
        }



        /// <summary>
        /// Writes two rows starting at column 1 of the current row and leaves mRow on the first
        /// free row below them, with mCol left past the last heading.
        /// </summary>
        private void printAccomIncomeHeader(string pProductName, string pProductDescription)
        {
            mCol = 1;
            // Font size, alignment and number formats are set on whole columns, so each room
            // header also restyles every later row in those columns.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Room : " + pProductName);
            mCol++;

            // The description goes in column 2, beside the room name.
            mExcelView.setCellValue(mRow, mCol, pProductDescription);
            // The column headings go on the next row, starting again from column 1.
            mRow++;
            mCol = 1;


            mExcelView.setRowFontBold(mRow);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // Format "0" shows folio numbers as whole numbers.
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setCellValue(mRow, mCol, "Folio");
            mCol++;

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 10);
            // Dates show day first; 3 March 2024 appears as 03/03/2024.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Arrival");
            mCol++;

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Departure");
            mCol++;

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Pax");
            mCol++;

            mExcelView.setColFontSize(mCol, 8);
            // Income takes the sheet's own currency format, not a fixed one.
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol, "Income");
            mCol++;
            // Moves to the first data row so callers can write entries under these headings.
            mRow++;
        }
    }


}
