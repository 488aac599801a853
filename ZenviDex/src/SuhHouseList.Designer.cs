using System;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using SharedUtils;

namespace ZenviDex
{
    public partial class SuhHouseList : FormTemplate
    {
        private void InitializeComponent()
        {
            this.HouseListGroupBox = new System.Windows.Forms.GroupBox();
            this.HouseListCheckBox = new System.Windows.Forms.CheckBox();
            this.ArrivalsCheckBox = new System.Windows.Forms.CheckBox();
            this.DeparturesCheckBox = new System.Windows.Forms.CheckBox();
            this.AvailProdCheckBox = new System.Windows.Forms.CheckBox();
            this.UseStatusCheckBox = new System.Windows.Forms.CheckBox();
            this.StartDateLabl = new System.Windows.Forms.Label();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.ColumnGroupBox = new System.Windows.Forms.GroupBox();
            this.AddressCheckBox = new System.Windows.Forms.CheckBox();
            this.IDNumberCheckBox = new System.Windows.Forms.CheckBox();
            this.PassportCheckBox = new System.Windows.Forms.CheckBox();
            this.ContactText2CheckBox = new System.Windows.Forms.CheckBox();
            this.ContactText1CheckBox = new System.Windows.Forms.CheckBox();
            this.EmailCheckBox = new System.Windows.Forms.CheckBox();
            this.CarReg2CheckBox = new System.Windows.Forms.CheckBox();
            this.chkUserCat = new System.Windows.Forms.CheckBox();
            this.chbResStatus = new System.Windows.Forms.CheckBox();
            this.RespEmpCheckBox = new System.Windows.Forms.CheckBox();
            this.TotalAccValCheckBox = new System.Windows.Forms.CheckBox();
            this.AccomValCheckBox = new System.Windows.Forms.CheckBox();
            this.ProdNameCheckBox = new System.Windows.Forms.CheckBox();
            this.RemarksCheckBox = new System.Windows.Forms.CheckBox();
            this.TelExtCheckBox = new System.Windows.Forms.CheckBox();
            this.NationalityCheckBox = new System.Windows.Forms.CheckBox();
            this.GuestBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.CompanyBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.GroupNameCheckBox = new System.Windows.Forms.CheckBox();
            this.FolioCheckBox = new System.Windows.Forms.CheckBox();
            this.UserT2CheckBox = new System.Windows.Forms.CheckBox();
            this.UserT1CheckBox = new System.Windows.Forms.CheckBox();
            this.UserT3CheckBox = new System.Windows.Forms.CheckBox();
            this.PayResponsCheckBox = new System.Windows.Forms.CheckBox();
            this.BookedByCheckBox = new System.Windows.Forms.CheckBox();
            this.RateCheckBox = new System.Windows.Forms.CheckBox();
            this.ETDCheckBox = new System.Windows.Forms.CheckBox();
            this.ETACheckBox = new System.Windows.Forms.CheckBox();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.EndDateLabl = new System.Windows.Forms.Label();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.fennolioPageOrientation1 = new FennolioPageOrientation();
            AccProductTypes = new FennolioProductTypeList();
            this.HouseListGroupBox.SuspendLayout();
            this.ReportNameGroupBox.SuspendLayout();
            this.ColumnGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // HouseListGroupBox
            // 
            this.HouseListGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.HouseListGroupBox.Controls.Add(this.HouseListCheckBox);
            this.HouseListGroupBox.Controls.Add(this.ArrivalsCheckBox);
            this.HouseListGroupBox.Controls.Add(this.DeparturesCheckBox);
            this.HouseListGroupBox.Controls.Add(this.AvailProdCheckBox);
            this.HouseListGroupBox.Location = new System.Drawing.Point(10, 553);
            this.HouseListGroupBox.Name = "HouseListGroupBox";
            this.HouseListGroupBox.Size = new System.Drawing.Size(1036, 64);
            this.HouseListGroupBox.TabIndex = 2;
            this.HouseListGroupBox.TabStop = false;
            this.HouseListGroupBox.Text = "Include Details Of :";
            // 
            // HouseListCheckBox
            // 
            this.HouseListCheckBox.Checked = true;
            this.HouseListCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.HouseListCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.HouseListCheckBox.Location = new System.Drawing.Point(145, 19);
            this.HouseListCheckBox.Name = "HouseListCheckBox";
            this.HouseListCheckBox.Size = new System.Drawing.Size(130, 20);
            this.HouseListCheckBox.TabIndex = 5;
            this.HouseListCheckBox.Text = "Rooming List";
            // 
            // ArrivalsCheckBox
            // 
            this.ArrivalsCheckBox.Checked = true;
            this.ArrivalsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ArrivalsCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ArrivalsCheckBox.Location = new System.Drawing.Point(10, 19);
            this.ArrivalsCheckBox.Name = "ArrivalsCheckBox";
            this.ArrivalsCheckBox.Size = new System.Drawing.Size(130, 20);
            this.ArrivalsCheckBox.TabIndex = 3;
            this.ArrivalsCheckBox.Text = "Arrivals";
            // 
            // DeparturesCheckBox
            // 
            this.DeparturesCheckBox.Checked = true;
            this.DeparturesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DeparturesCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DeparturesCheckBox.Location = new System.Drawing.Point(10, 39);
            this.DeparturesCheckBox.Name = "DeparturesCheckBox";
            this.DeparturesCheckBox.Size = new System.Drawing.Size(130, 20);
            this.DeparturesCheckBox.TabIndex = 4;
            this.DeparturesCheckBox.Text = "Departures";
            // 
            // AvailProdCheckBox
            // 
            this.AvailProdCheckBox.Checked = true;
            this.AvailProdCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AvailProdCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AvailProdCheckBox.Location = new System.Drawing.Point(145, 39);
            this.AvailProdCheckBox.Name = "AvailProdCheckBox";
            this.AvailProdCheckBox.Size = new System.Drawing.Size(130, 20);
            this.AvailProdCheckBox.TabIndex = 6;
            this.AvailProdCheckBox.Text = "Available Products";
            this.AvailProdCheckBox.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // UseStatusCheckBox
            // 
            this.UseStatusCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.UseStatusCheckBox.Location = new System.Drawing.Point(12, 73);
            this.UseStatusCheckBox.Name = "UseStatusCheckBox";
            this.UseStatusCheckBox.Size = new System.Drawing.Size(180, 20);
            this.UseStatusCheckBox.TabIndex = 7;
            this.UseStatusCheckBox.Text = "Check Reservation Statuses";
            this.UseStatusCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StartDateLabl
            // 
            this.StartDateLabl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StartDateLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartDateLabl.Location = new System.Drawing.Point(813, 70);
            this.StartDateLabl.Name = "StartDateLabl";
            this.StartDateLabl.Size = new System.Drawing.Size(68, 20);
            this.StartDateLabl.TabIndex = 37;
            this.StartDateLabl.Text = "Start Date :";
            this.StartDateLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StartDateTimePicker
            // 
            this.StartDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Location = new System.Drawing.Point(889, 70);
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.Size = new System.Drawing.Size(157, 20);
            this.StartDateTimePicker.TabIndex = 0;
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(10, 5);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(1036, 60);
            this.ReportNameGroupBox.TabIndex = 5;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabl
            // 
            this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabl.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabl.Name = "ReportNameLabl";
            this.ReportNameLabl.Size = new System.Drawing.Size(924, 40);
            this.ReportNameLabl.TabIndex = 0;
            this.ReportNameLabl.Text = "Report Name";
            this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ColumnGroupBox
            // 
            this.ColumnGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ColumnGroupBox.Controls.Add(this.AddressCheckBox);
            this.ColumnGroupBox.Controls.Add(this.IDNumberCheckBox);
            this.ColumnGroupBox.Controls.Add(this.PassportCheckBox);
            this.ColumnGroupBox.Controls.Add(this.ContactText2CheckBox);
            this.ColumnGroupBox.Controls.Add(this.ContactText1CheckBox);
            this.ColumnGroupBox.Controls.Add(this.EmailCheckBox);
            this.ColumnGroupBox.Controls.Add(this.CarReg2CheckBox);
            this.ColumnGroupBox.Controls.Add(this.chkUserCat);
            this.ColumnGroupBox.Controls.Add(this.chbResStatus);
            this.ColumnGroupBox.Controls.Add(this.RespEmpCheckBox);
            this.ColumnGroupBox.Controls.Add(this.TotalAccValCheckBox);
            this.ColumnGroupBox.Controls.Add(this.AccomValCheckBox);
            this.ColumnGroupBox.Controls.Add(this.ProdNameCheckBox);
            this.ColumnGroupBox.Controls.Add(this.RemarksCheckBox);
            this.ColumnGroupBox.Controls.Add(this.TelExtCheckBox);
            this.ColumnGroupBox.Controls.Add(this.NationalityCheckBox);
            this.ColumnGroupBox.Controls.Add(this.GuestBalanceCheckBox);
            this.ColumnGroupBox.Controls.Add(this.CompanyBalanceCheckBox);
            this.ColumnGroupBox.Controls.Add(this.GroupNameCheckBox);
            this.ColumnGroupBox.Controls.Add(this.FolioCheckBox);
            this.ColumnGroupBox.Controls.Add(this.UserT2CheckBox);
            this.ColumnGroupBox.Controls.Add(this.UserT1CheckBox);
            this.ColumnGroupBox.Controls.Add(this.UserT3CheckBox);
            this.ColumnGroupBox.Controls.Add(this.PayResponsCheckBox);
            this.ColumnGroupBox.Controls.Add(this.BookedByCheckBox);
            this.ColumnGroupBox.Controls.Add(this.RateCheckBox);
            this.ColumnGroupBox.Controls.Add(this.ETDCheckBox);
            this.ColumnGroupBox.Controls.Add(this.ETACheckBox);
            this.ColumnGroupBox.Location = new System.Drawing.Point(10, 623);
            this.ColumnGroupBox.Name = "ColumnGroupBox";
            this.ColumnGroupBox.Size = new System.Drawing.Size(1036, 184);
            this.ColumnGroupBox.TabIndex = 8;
            this.ColumnGroupBox.TabStop = false;
            this.ColumnGroupBox.Text = "Extra Columns to Include";
            // 
            // AddressCheckBox
            // 
            this.AddressCheckBox.Checked = true;
            this.AddressCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AddressCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AddressCheckBox.Location = new System.Drawing.Point(481, 75);
            this.AddressCheckBox.Name = "AddressCheckBox";
            this.AddressCheckBox.Size = new System.Drawing.Size(90, 34);
            this.AddressCheckBox.TabIndex = 36;
            this.AddressCheckBox.Text = "Residential Address";
            this.AddressCheckBox.Visible = false;
            // 
            // IDNumberCheckBox
            // 
            this.IDNumberCheckBox.Checked = true;
            this.IDNumberCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.IDNumberCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.IDNumberCheckBox.Location = new System.Drawing.Point(481, 35);
            this.IDNumberCheckBox.Name = "IDNumberCheckBox";
            this.IDNumberCheckBox.Size = new System.Drawing.Size(90, 20);
            this.IDNumberCheckBox.TabIndex = 35;
            this.IDNumberCheckBox.Text = "ID Number";
            this.IDNumberCheckBox.Visible = false;
            // 
            // PassportCheckBox
            // 
            this.PassportCheckBox.Checked = true;
            this.PassportCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PassportCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.PassportCheckBox.Location = new System.Drawing.Point(481, 55);
            this.PassportCheckBox.Name = "PassportCheckBox";
            this.PassportCheckBox.Size = new System.Drawing.Size(90, 20);
            this.PassportCheckBox.TabIndex = 34;
            this.PassportCheckBox.Text = "Passport";
            this.PassportCheckBox.UseVisualStyleBackColor = true;
            this.PassportCheckBox.Visible = false;
            // 
            // ContactText2CheckBox
            // 
            this.ContactText2CheckBox.AutoSize = true;
            this.ContactText2CheckBox.Checked = true;
            this.ContactText2CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ContactText2CheckBox.Location = new System.Drawing.Point(331, 155);
            this.ContactText2CheckBox.Name = "ContactText2CheckBox";
            this.ContactText2CheckBox.Size = new System.Drawing.Size(90, 17);
            this.ContactText2CheckBox.TabIndex = 33;
            this.ContactText2CheckBox.Text = "ContactText2";
            this.ContactText2CheckBox.UseVisualStyleBackColor = true;
            // 
            // ContactText1CheckBox
            // 
            this.ContactText1CheckBox.AutoSize = true;
            this.ContactText1CheckBox.Checked = true;
            this.ContactText1CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ContactText1CheckBox.Location = new System.Drawing.Point(331, 135);
            this.ContactText1CheckBox.Name = "ContactText1CheckBox";
            this.ContactText1CheckBox.Size = new System.Drawing.Size(90, 17);
            this.ContactText1CheckBox.TabIndex = 32;
            this.ContactText1CheckBox.Text = "ContactText1";
            this.ContactText1CheckBox.UseVisualStyleBackColor = true;
            // 
            // EmailCheckBox
            // 
            this.EmailCheckBox.AutoSize = true;
            this.EmailCheckBox.Checked = true;
            this.EmailCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.EmailCheckBox.Location = new System.Drawing.Point(180, 137);
            this.EmailCheckBox.Name = "EmailCheckBox";
            this.EmailCheckBox.Size = new System.Drawing.Size(51, 17);
            this.EmailCheckBox.TabIndex = 31;
            this.EmailCheckBox.Text = "Email";
            this.EmailCheckBox.UseVisualStyleBackColor = true;
            // 
            // CarReg2CheckBox
            // 
            this.CarReg2CheckBox.Checked = true;
            this.CarReg2CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CarReg2CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CarReg2CheckBox.Location = new System.Drawing.Point(10, 155);
            this.CarReg2CheckBox.Name = "CarReg2CheckBox";
            this.CarReg2CheckBox.Size = new System.Drawing.Size(165, 20);
            this.CarReg2CheckBox.TabIndex = 16;
            this.CarReg2CheckBox.Text = "Car Reg2. No.";
            // 
            // chkUserCat
            // 
            this.chkUserCat.Checked = true;
            this.chkUserCat.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUserCat.Location = new System.Drawing.Point(331, 55);
            this.chkUserCat.Name = "chkUserCat";
            this.chkUserCat.Size = new System.Drawing.Size(165, 20);
            this.chkUserCat.TabIndex = 23;
            this.chkUserCat.Text = "UserText1";
            // 
            // chbResStatus
            // 
            this.chbResStatus.Checked = true;
            this.chbResStatus.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbResStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chbResStatus.Location = new System.Drawing.Point(180, 155);
            this.chbResStatus.Name = "chbResStatus";
            this.chbResStatus.Size = new System.Drawing.Size(90, 20);
            this.chbResStatus.TabIndex = 29;
            this.chbResStatus.Text = "Status";
            // 
            // RespEmpCheckBox
            // 
            this.RespEmpCheckBox.Checked = true;
            this.RespEmpCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RespEmpCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.RespEmpCheckBox.Location = new System.Drawing.Point(180, 14);
            this.RespEmpCheckBox.Name = "RespEmpCheckBox";
            this.RespEmpCheckBox.Size = new System.Drawing.Size(145, 23);
            this.RespEmpCheckBox.TabIndex = 28;
            this.RespEmpCheckBox.Text = "Responsible Employee";
            // 
            // TotalAccValCheckBox
            // 
            this.TotalAccValCheckBox.Checked = true;
            this.TotalAccValCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TotalAccValCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.TotalAccValCheckBox.Location = new System.Drawing.Point(10, 135);
            this.TotalAccValCheckBox.Name = "TotalAccValCheckBox";
            this.TotalAccValCheckBox.Size = new System.Drawing.Size(165, 20);
            this.TotalAccValCheckBox.TabIndex = 15;
            this.TotalAccValCheckBox.Text = "Total Accom. Value";
            // 
            // AccomValCheckBox
            // 
            this.AccomValCheckBox.Checked = true;
            this.AccomValCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AccomValCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AccomValCheckBox.Location = new System.Drawing.Point(10, 115);
            this.AccomValCheckBox.Name = "AccomValCheckBox";
            this.AccomValCheckBox.Size = new System.Drawing.Size(165, 20);
            this.AccomValCheckBox.TabIndex = 14;
            this.AccomValCheckBox.Text = "Accom. Value for Period";
            // 
            // ProdNameCheckBox
            // 
            this.ProdNameCheckBox.Checked = true;
            this.ProdNameCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ProdNameCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ProdNameCheckBox.Location = new System.Drawing.Point(10, 35);
            this.ProdNameCheckBox.Name = "ProdNameCheckBox";
            this.ProdNameCheckBox.Size = new System.Drawing.Size(165, 20);
            this.ProdNameCheckBox.TabIndex = 10;
            this.ProdNameCheckBox.Text = "Room Name";
            // 
            // RemarksCheckBox
            // 
            this.RemarksCheckBox.Checked = true;
            this.RemarksCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RemarksCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.RemarksCheckBox.Location = new System.Drawing.Point(331, 35);
            this.RemarksCheckBox.Name = "RemarksCheckBox";
            this.RemarksCheckBox.Size = new System.Drawing.Size(165, 20);
            this.RemarksCheckBox.TabIndex = 30;
            this.RemarksCheckBox.Text = "Remarks";
            // 
            // TelExtCheckBox
            // 
            this.TelExtCheckBox.Checked = true;
            this.TelExtCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TelExtCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.TelExtCheckBox.Location = new System.Drawing.Point(331, 15);
            this.TelExtCheckBox.Name = "TelExtCheckBox";
            this.TelExtCheckBox.Size = new System.Drawing.Size(144, 20);
            this.TelExtCheckBox.TabIndex = 27;
            this.TelExtCheckBox.Text = "Telephone Extention(s)";
            // 
            // NationalityCheckBox
            // 
            this.NationalityCheckBox.Checked = true;
            this.NationalityCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.NationalityCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NationalityCheckBox.Location = new System.Drawing.Point(180, 75);
            this.NationalityCheckBox.Name = "NationalityCheckBox";
            this.NationalityCheckBox.Size = new System.Drawing.Size(145, 20);
            this.NationalityCheckBox.TabIndex = 20;
            this.NationalityCheckBox.Text = "Nationality";
            // 
            // GuestBalanceCheckBox
            // 
            this.GuestBalanceCheckBox.Checked = true;
            this.GuestBalanceCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.GuestBalanceCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GuestBalanceCheckBox.Location = new System.Drawing.Point(180, 95);
            this.GuestBalanceCheckBox.Name = "GuestBalanceCheckBox";
            this.GuestBalanceCheckBox.Size = new System.Drawing.Size(137, 20);
            this.GuestBalanceCheckBox.TabIndex = 21;
            this.GuestBalanceCheckBox.Text = "Guest Balances";
            // 
            // CompanyBalanceCheckBox
            // 
            this.CompanyBalanceCheckBox.Checked = true;
            this.CompanyBalanceCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CompanyBalanceCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CompanyBalanceCheckBox.Location = new System.Drawing.Point(180, 115);
            this.CompanyBalanceCheckBox.Name = "CompanyBalanceCheckBox";
            this.CompanyBalanceCheckBox.Size = new System.Drawing.Size(137, 20);
            this.CompanyBalanceCheckBox.TabIndex = 22;
            this.CompanyBalanceCheckBox.Text = "Company Balances";
            // 
            // GroupNameCheckBox
            // 
            this.GroupNameCheckBox.Checked = true;
            this.GroupNameCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.GroupNameCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GroupNameCheckBox.Location = new System.Drawing.Point(481, 15);
            this.GroupNameCheckBox.Name = "GroupNameCheckBox";
            this.GroupNameCheckBox.Size = new System.Drawing.Size(90, 20);
            this.GroupNameCheckBox.TabIndex = 19;
            this.GroupNameCheckBox.Text = "Group Name";
            // 
            // FolioCheckBox
            // 
            this.FolioCheckBox.Checked = true;
            this.FolioCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.FolioCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.FolioCheckBox.Location = new System.Drawing.Point(10, 15);
            this.FolioCheckBox.Name = "FolioCheckBox";
            this.FolioCheckBox.Size = new System.Drawing.Size(165, 20);
            this.FolioCheckBox.TabIndex = 9;
            this.FolioCheckBox.Text = "Folio";
            // 
            // UserT2CheckBox
            // 
            this.UserT2CheckBox.Checked = true;
            this.UserT2CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UserT2CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.UserT2CheckBox.Location = new System.Drawing.Point(331, 95);
            this.UserT2CheckBox.Name = "UserT2CheckBox";
            this.UserT2CheckBox.Size = new System.Drawing.Size(165, 20);
            this.UserT2CheckBox.TabIndex = 25;
            this.UserT2CheckBox.Text = "UserText3";
            // 
            // UserT1CheckBox
            // 
            this.UserT1CheckBox.Checked = true;
            this.UserT1CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UserT1CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.UserT1CheckBox.Location = new System.Drawing.Point(331, 75);
            this.UserT1CheckBox.Name = "UserT1CheckBox";
            this.UserT1CheckBox.Size = new System.Drawing.Size(165, 20);
            this.UserT1CheckBox.TabIndex = 24;
            this.UserT1CheckBox.Text = "UserText2";
            // 
            // UserT3CheckBox
            // 
            this.UserT3CheckBox.Checked = true;
            this.UserT3CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UserT3CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.UserT3CheckBox.Location = new System.Drawing.Point(331, 115);
            this.UserT3CheckBox.Name = "UserT3CheckBox";
            this.UserT3CheckBox.Size = new System.Drawing.Size(165, 20);
            this.UserT3CheckBox.TabIndex = 26;
            this.UserT3CheckBox.Text = "UserText4";
            // 
            // PayResponsCheckBox
            // 
            this.PayResponsCheckBox.Checked = true;
            this.PayResponsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PayResponsCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.PayResponsCheckBox.Location = new System.Drawing.Point(180, 35);
            this.PayResponsCheckBox.Name = "PayResponsCheckBox";
            this.PayResponsCheckBox.Size = new System.Drawing.Size(165, 20);
            this.PayResponsCheckBox.TabIndex = 18;
            this.PayResponsCheckBox.Text = "Payment Responsibility";
            // 
            // BookedByCheckBox
            // 
            this.BookedByCheckBox.Checked = true;
            this.BookedByCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.BookedByCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BookedByCheckBox.Location = new System.Drawing.Point(180, 55);
            this.BookedByCheckBox.Name = "BookedByCheckBox";
            this.BookedByCheckBox.Size = new System.Drawing.Size(165, 20);
            this.BookedByCheckBox.TabIndex = 17;
            this.BookedByCheckBox.Text = "Booked By";
            // 
            // RateCheckBox
            // 
            this.RateCheckBox.Checked = true;
            this.RateCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RateCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.RateCheckBox.Location = new System.Drawing.Point(10, 95);
            this.RateCheckBox.Name = "RateCheckBox";
            this.RateCheckBox.Size = new System.Drawing.Size(165, 20);
            this.RateCheckBox.TabIndex = 13;
            this.RateCheckBox.Text = "Rate Selection";
            // 
            // ETDCheckBox
            // 
            this.ETDCheckBox.Checked = true;
            this.ETDCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ETDCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ETDCheckBox.Location = new System.Drawing.Point(10, 75);
            this.ETDCheckBox.Name = "ETDCheckBox";
            this.ETDCheckBox.Size = new System.Drawing.Size(165, 20);
            this.ETDCheckBox.TabIndex = 12;
            this.ETDCheckBox.Text = "Estimated time of departure";
            // 
            // ETACheckBox
            // 
            this.ETACheckBox.Checked = true;
            this.ETACheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ETACheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ETACheckBox.Location = new System.Drawing.Point(10, 55);
            this.ETACheckBox.Name = "ETACheckBox";
            this.ETACheckBox.Size = new System.Drawing.Size(165, 20);
            this.ETACheckBox.TabIndex = 11;
            this.ETACheckBox.Text = "Estimated time of arrival";
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(860, 845);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(85, 30);
            this.GenerateButton.TabIndex = 32;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(951, 845);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(95, 30);
            this.CloseButton.TabIndex = 33;
            this.CloseButton.Text = "Close";
            // 
            // EndDateLabl
            // 
            this.EndDateLabl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EndDateLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EndDateLabl.Location = new System.Drawing.Point(816, 95);
            this.EndDateLabl.Name = "EndDateLabl";
            this.EndDateLabl.Size = new System.Drawing.Size(65, 20);
            this.EndDateLabl.TabIndex = 43;
            this.EndDateLabl.Text = "End Date :";
            this.EndDateLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EndDateTimePicker
            // 
            this.EndDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Location = new System.Drawing.Point(889, 95);
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.Size = new System.Drawing.Size(157, 20);
            this.EndDateTimePicker.TabIndex = 1;
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // fennolioPageOrientation1
            // 
            this.fennolioPageOrientation1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.fennolioPageOrientation1.Location = new System.Drawing.Point(18, 813);
            this.fennolioPageOrientation1.Name = "fennolioPageOrientation1";
            this.fennolioPageOrientation1.Size = new System.Drawing.Size(132, 66);
            this.fennolioPageOrientation1.TabIndex = 31;
            // 
            // AccProductTypes
            // 
            AccProductTypes.Location = new System.Drawing.Point(12, 99);
            AccProductTypes.Name = "AccProductTypes";
            AccProductTypes.Size = new System.Drawing.Size(213, 154);
            AccProductTypes.TabIndex = 44;
            AccProductTypes.Visible = false;

            // 
            // SolberexHouseList
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1058, 897);
            this.Controls.Add(this.fennolioPageOrientation1);
            this.Controls.Add(this.UseStatusCheckBox);
            this.Controls.Add(this.EndDateLabl);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.StartDateLabl);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.HouseListGroupBox);
            this.Controls.Add(this.ColumnGroupBox);
            this.Controls.Add(AccProductTypes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SolberexHouseList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Reports";
            this.Load += new EventHandler(this.SuhHouseList_Load);
            this.HouseListGroupBox.ResumeLayout(false);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.ColumnGroupBox.ResumeLayout(false);
            this.ColumnGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
