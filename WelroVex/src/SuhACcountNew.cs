/*
 * Creates one new account through a dialog, and can also create a linked contact and a default
 * rate for it. The constructor loads blank account, contact and rate objects, binds the controls
 * to the account and contact, and sets input limits for each box. SaveButton_Click validates first
 * and returns without writing anything if a check fails. It then saves the account, inserts the
 * rate, saves the contact, saves the account again with the contact's ID, reloads the cached
 * account list and closes. Account type 11 gets extra uniqueness checks on save, and its type
 * cannot be changed once goods received are recorded against it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using SharedUtils;
using static BelraBex.Structs;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Holds the account, contact and rate objects for the life of the dialog. After the dialog
    /// closes, callers read the outcome through the three read-only properties.
    /// </summary>
    public class SuhAccountNew : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Bound to the first and last name boxes. It is saved only when both names are non-blank,
        /// and at that point it copies its phone, email, address and POS flag from mAccount.
        /// </summary>
        private SdlContact mContact;
        /// <summary>
        /// Passed by ref to SaveAccount, and its accountID is read afterwards, so the ID used for
        /// rates, the contact and the AccountID property is whatever SaveAccount leaves in this
        /// field.
        /// </summary>
        private SdlAccount mAccount;
        /// <summary>
        /// Loaded for the blank account's ID. Its AccountID is reassigned to the saved account's ID
        /// before it is written.
        /// </summary>
        private SdhAccountRates mAccountRates;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.TextBox textBox_AccountNumber;
        private System.Windows.Forms.TextBox textBox_Name;
        private System.Windows.Forms.TextBox textBox_VatRegNo;
        private System.Windows.Forms.CheckBox TaxCheckBox;
        private System.Windows.Forms.TextBox textBox_CompRegNo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_Firstname;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox_Lastname;
        private System.Windows.Forms.TextBox textBox_EMail;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label rateLbl;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// Not data-bound. Its text is checked and parsed only while footerPanel is visible, and
        /// the result goes into the rate record, not the account.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_CommPerc;
        /// <summary>
        /// Bound to the account's DepositPercentage, unlike the commission box next to it.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_DepPerc;
        /// <summary>
        /// Edits the account's postal fields. The contact later copies those fields from the
        /// account rather than from this control.
        /// </summary>
        private FennolioAddress fennolioAddress_Postal;
        /// <summary>
        /// Supplies the chosen rate name ID. A negative ID blocks saving while the footer is shown.
        /// </summary>
        private FennolioRateNames FennolioRateNames;
        private System.Windows.Forms.TextBox textBox_AccType;
        private System.Windows.Forms.Button AccTypeButton;
        /// <summary>
        /// Unbound. Read only when the rate record is built after a successful account save.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox_CommDeduct;
        private System.Windows.Forms.TextBox WorkTelTextBox;
        private System.Windows.Forms.TextBox CelTextBox;
        private System.Windows.Forms.TextBox FaxTextBox;
        private System.Windows.Forms.Label label12;

        /// <summary>
        /// Bound to the account's BlockPOS. The contact receives the account's BlockPos value at
        /// save time.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxBlockPOS;
        private Label AccountNumberLabel;
        /// <summary>
        /// Its Visible flag gates the rate check, the commission checks and the rate insert in
        /// SaveButton_Click, not just the display.
        /// </summary>
        private Panel footerPanel;
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Returns -1 only when the account is null. After a successful save this holds the new ID
        /// that callers read.
        /// </summary>
        public Int32 AccountID
        {
            get
            {
                if (mAccount == null)
                {
                    return -1;
                }

                return mAccount.accountID;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no account. Otherwise it returns the bound name,
        /// which reflects what was typed into textBox_Name.
        /// </summary>
        public string AccountName
        {
            get
            {
                if (mAccount == null)
                {
                    return "";
                }

                return mAccount.name;
            }
        }


        /// <summary>
        /// Returns -1 when the contact is null. The ID comes from a saved contact only if
        /// SaveContact ran, which requires both a first and a last name.
        /// </summary>
        public Int32 ContactID
        {
            get
            {
                if (mContact == null)
                {
                    return -1;
                }

                return mContact.ContactID;
            }
        }

        /// <summary>
        /// Loads blank account, contact and rates records, using -1 as the ID, and binds them to
        /// the controls. Type ID 11 is treated as supplier here and in SaveButton_Click, and
        /// supplier accounts hide the rate and commission footer.
        /// </summary>
        public SuhAccountNew(int typeID)
        {
            // Must run first, because every line below uses controls it creates.
            InitializeComponent();

            // The ID this blank account carries is also what the duplicate-number queries exclude
            // on save.
            mAccount = JalvaVel.SdlDB.DBServer.LoadAccount(-1);

            // A blank contact that gets its real ID only when SaveContact succeeds.
            mContact = JalvaVel.SdlDB.DBServer.LoadContact(-1);

            // Rates are loaded for the blank account's ID. The real account ID is filled in only
            // after saving.
            mAccountRates = JalvaVel.SdlDB.DBServer.LoadAllAccountRates(mAccount.accountID);

            // Set before the lookup below, which matches on this value.
            mAccount.accountTypeID = typeID;

            SdlAccountType accountType = JalvaVel.SdlDB.DBServer.LoadAccountType();

            // A linear scan over the cached types. If several entries share the ID, the last one
            // wins.
            foreach (SdlAccountType accountTypeTmp in SdlCache.LuAccountTypes)
            {
                if (accountTypeTmp.AccountTypeID == mAccount.accountTypeID)
                {
                    accountType = accountTypeTmp;
                }
            }

            // If typeID is not in the cached list, this shows the default type's name while
            // accountTypeID keeps typeID.
            textBox_AccType.Text = accountType.Name;

            // Accounts

            textBox_AccountNumber.DataBindings.Add("Text", mAccount, "AccountNumber");

            // The name binding feeds mAccount.name, which the supplier duplicate-name check
            // compares.
            textBox_Name.DataBindings.Add("Text", mAccount, "name");

            TaxCheckBox.DataBindings.Add("Checked", mAccount, "Taxed");

            textBox_VatRegNo.DataBindings.Add("Text", mAccount, "VATRegNumber");

            textBox_CompRegNo.DataBindings.Add("Text", mAccount, "companyRegNumber");

            // Contacts

            textBox_Firstname.DataBindings.Add("Text", mContact, "Firstname");

            textBox_Lastname.DataBindings.Add("Text", mContact, "Lastname");

            // Email is bound to the account, not the contact. The contact gets a copy only when it
            // is saved.
            textBox_EMail.DataBindings.Add("Text", mAccount, "emailAddress");

            // Connects the address control to the account's postal fields.
            fennolioAddress_Postal.initialiseComponent(mAccount, FennolioAddress.AddressType.accountPostal);

            FennolioRateNames.LoadAllRateNames(false);

            // Only the deposit is bound. The commission goes into the rate record instead.
            textBox_DepPerc.DataBindings.Add("Text", mAccount, "DepositPercentage");

            CelTextBox.DataBindings.Add("Text", mAccount, "cellNo");

            WorkTelTextBox.DataBindings.Add("Text", mAccount, "telNo");

            FaxTextBox.DataBindings.Add("Text", mAccount, "faxNo");

            checkBoxBlockPOS.DataBindings.Add("Checked", mAccount, "BlockPOS");

            // Both percentage boxes take at most four characters of digits, commas and dots.
            FennolioValidateText.initialise(textBox_DepPerc, 4, "0-9,.", true);

            FennolioValidateText.initialise(textBox_CommPerc, 4, "0-9,.", true);

            // Lengths come from the database column sizes, so input cannot overflow the column.
            FennolioValidateText.initialise(textBox_AccountNumber, SdlCache.UIColumnLength("SdAccounts", "AccountNumber"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The name box passes false as the last argument, where every other box here passes
            // true.
            FennolioValidateText.initialise(textBox_Name, SdlCache.UIColumnLength("SdAccounts", "Name"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            FennolioValidateText.initialise(textBox_VatRegNo, SdlCache.UIColumnLength("SdAccounts", "VATRegNo"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBox_CompRegNo, SdlCache.UIColumnLength("SdAccounts", "CompanyRegNo"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBox_Firstname, SdlCache.UIColumnLength("SdContacts", "Firstname"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBox_Lastname, SdlCache.UIColumnLength("SdContacts", "Lastname"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // Email allows a narrower character set than the name boxes. Spaces are not among the
            // allowed characters.
            FennolioValidateText.initialise(textBox_EMail, SdlCache.UIColumnLength("SdAccounts", "Email"), "a-z,A-Z,0-9,.,&,@,_,;,-", true);
           
            // The cell, work and fax boxes share one character set: digits, brackets, dash, space
            // and plus.
            FennolioValidateText.initialise(CelTextBox, SdlCache.UIColumnLength("SdAccounts", "TelNumberCell"), "0-9,(,),-, ,+", true);

            FennolioValidateText.initialise(WorkTelTextBox, SdlCache.UIColumnLength("SdAccounts", "TelNumberWork"), "0-9,(,),-, ,+", true);

            FennolioValidateText.initialise(FaxTextBox, SdlCache.UIColumnLength("SdAccounts", "FaxNumberWork"), "0-9,(,),-, ,+", true);


            // SUP
            if (typeID == 11)
            {
                // Hiding the panel also turns off the rate and commission checks and the rate
                // insert on save, because those steps test footerPanel.Visible.
                footerPanel.Visible = false;
            }
        }


        /// <summary>
        /// Disposes the container-held components, then lets the base form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the controls, applies their localized text and layout from the form's resources,
        /// and wires the Click and CheckedChanged handlers. The rate controls are nested in
        /// footerPanel, so one Visible flag hides them all. Layout is suspended until all controls
        /// are added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (SuhAccountNew));
            CloseButton = new System.Windows.Forms.Button();
            SaveButton = new System.Windows.Forms.Button();
            NameLabel = new System.Windows.Forms.Label();
            textBox_AccountNumber = new System.Windows.Forms.TextBox();
            textBox_Name = new System.Windows.Forms.TextBox();
            textBox_VatRegNo = new System.Windows.Forms.TextBox();
            TaxCheckBox = new System.Windows.Forms.CheckBox();
            textBox_CompRegNo = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            textBox_Firstname = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            textBox_Lastname = new System.Windows.Forms.TextBox();
            textBox_EMail = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            rateLbl = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            label11 = new System.Windows.Forms.Label();
            textBox_CommPerc = new System.Windows.Forms.TextBox();
            textBox_DepPerc = new System.Windows.Forms.TextBox();
            textBox_AccType = new System.Windows.Forms.TextBox();
            AccTypeButton = new System.Windows.Forms.Button();
            checkBox_CommDeduct = new System.Windows.Forms.CheckBox();
            WorkTelTextBox = new System.Windows.Forms.TextBox();
            CelTextBox = new System.Windows.Forms.TextBox();
            FennolioRateNames = new FennolioRateNames();
            fennolioAddress_Postal = new FennolioAddress();
            FaxTextBox = new System.Windows.Forms.TextBox();
            label12 = new System.Windows.Forms.Label();
            checkBoxBlockPOS = new System.Windows.Forms.CheckBox();
            AccountNumberLabel = new System.Windows.Forms.Label();
            footerPanel = new System.Windows.Forms.Panel();
            footerPanel.SuspendLayout();
            SuspendLayout();
			// 
			// CloseButton
			// 
            resources.ApplyResources(CloseButton, "CloseButton");
            CloseButton.Name = "CloseButton";
            CloseButton.Click += new System.EventHandler(CloseButton_Click);
            // 
            // SaveButton
            // 
            resources.ApplyResources(SaveButton, "SaveButton");
            SaveButton.Name = "SaveButton";
            SaveButton.Click += new System.EventHandler(SaveButton_Click);

            // 
            // NameLabel
            // 
            resources.ApplyResources(NameLabel, "NameLabel");
            NameLabel.Name = "NameLabel";
            // 
            // textBox_AccountNumber
            // 
            resources.ApplyResources(textBox_AccountNumber, "textBox_AccountNumber");
            textBox_AccountNumber.Name = "textBox_AccountNumber";

            // 
            // textBox_Name
            // 
            textBox_Name.BackColor = System.Drawing.Color.LightBlue;
            resources.ApplyResources(textBox_Name, "textBox_Name");
            textBox_Name.Name = "textBox_Name";
            // 
            // textBox_VatRegNo
            // 
            resources.ApplyResources(textBox_VatRegNo, "textBox_VatRegNo");
            textBox_VatRegNo.Name = "textBox_VatRegNo";
            // 
            // TaxCheckBox
            // 
            resources.ApplyResources(TaxCheckBox, "TaxCheckBox");
            TaxCheckBox.Checked = true;
            TaxCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            TaxCheckBox.Name = "TaxCheckBox";
            TaxCheckBox.CheckedChanged += new System.EventHandler(TaxCheckBox_CheckedChanged);
            // 
            // textBox_CompRegNo
            // 
            resources.ApplyResources(textBox_CompRegNo, "textBox_CompRegNo");
            textBox_CompRegNo.Name = "textBox_CompRegNo";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // textBox_Firstname
            // 
            resources.ApplyResources(textBox_Firstname, "textBox_Firstname");
            textBox_Firstname.Name = "textBox_Firstname";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // textBox_Lastname
            // 
            resources.ApplyResources(textBox_Lastname, "textBox_Lastname");
            textBox_Lastname.Name = "textBox_Lastname";
            // 
            // textBox_EMail
            // 
            resources.ApplyResources(textBox_EMail, "textBox_EMail");
            textBox_EMail.Name = "textBox_EMail";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // rateLbl
            // 
            resources.ApplyResources(rateLbl, "rateLbl");
            rateLbl.Name = "rateLbl";
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(label11, "label11");
            label11.Name = "label11";
            // 
            // textBox_CommPerc
            // 
            textBox_CommPerc.BackColor = System.Drawing.Color.LightBlue;
            resources.ApplyResources(textBox_CommPerc, "textBox_CommPerc");
            textBox_CommPerc.Name = "textBox_CommPerc";

            textBox_DepPerc.BackColor = System.Drawing.Color.LightBlue;
            resources.ApplyResources(textBox_DepPerc, "textBox_DepPerc");
            textBox_DepPerc.Name = "textBox_DepPerc";
            // 
            // textBox_AccType
            // 
            resources.ApplyResources(textBox_AccType, "textBox_AccType");
            textBox_AccType.Name = "textBox_AccType";
            textBox_AccType.ReadOnly = true;
            textBox_AccType.TabStop = false;
            // 
            // AccTypeButton
            // 
            resources.ApplyResources(AccTypeButton, "AccTypeButton");
            AccTypeButton.Name = "AccTypeButton";
            AccTypeButton.Click += new System.EventHandler(AccTypeButton_Click);

            // 
            // checkBox_CommDeduct
            // 
            resources.ApplyResources(checkBox_CommDeduct, "checkBox_CommDeduct");
            checkBox_CommDeduct.Name = "checkBox_CommDeduct";

            // 
            // WorkTelTextBox
            // 
            resources.ApplyResources(WorkTelTextBox, "WorkTelTextBox");
            WorkTelTextBox.Name = "WorkTelTextBox";
            // 
            // CelTextBox
            // 
            resources.ApplyResources(CelTextBox, "CelTextBox");
            CelTextBox.Name = "CelTextBox";

            // 
            // FennolioRateNames
            // 
            resources.ApplyResources(this.FennolioRateNames, "FennolioRateNames");
            this.FennolioRateNames.Name = "FennolioRateNames";
            this.FennolioRateNames.RateNameEnabled = true;

			// 
			// fennolioAddress_Postal
			// 
            fennolioAddress_Postal.Address = "";
            fennolioAddress_Postal.City = "";
            fennolioAddress_Postal.Code = "";
            fennolioAddress_Postal.CountryStr = "";
            resources.ApplyResources(fennolioAddress_Postal, "fennolioAddress_Postal");
            fennolioAddress_Postal.Name = "fennolioAddress_Postal";
            fennolioAddress_Postal.Province = "";

            // 
            // FaxTextBox
            // 
            resources.ApplyResources(FaxTextBox, "FaxTextBox");
            FaxTextBox.Name = "FaxTextBox";

			// 
			// label12
			// 
            resources.ApplyResources(label12, "label12");
            label12.Name = "label12";
            // 
            // checkBoxBlockPOS
            // 
            resources.ApplyResources(checkBoxBlockPOS, "checkBoxBlockPOS");
            checkBoxBlockPOS.Name = "checkBoxBlockPOS";
            // 
            // AccountNumberLabel
            // 
            resources.ApplyResources(AccountNumberLabel, "AccountNumberLabel");
            AccountNumberLabel.Name = "AccountNumberLabel";
            // 
            // footerPanel
            // 
            footerPanel.Controls.Add(FennolioRateNames);
            footerPanel.Controls.Add(rateLbl);
            footerPanel.Controls.Add(label10);
            footerPanel.Controls.Add(label11);
            footerPanel.Controls.Add(textBox_CommPerc);
            footerPanel.Controls.Add(textBox_DepPerc);
            footerPanel.Controls.Add(checkBox_CommDeduct);
            resources.ApplyResources(footerPanel, "footerPanel");
            footerPanel.Name = "footerPanel";
            // 
            // SuhAccountNew
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(AccountNumberLabel);
            Controls.Add(checkBoxBlockPOS);
            Controls.Add(label8);
            Controls.Add(FaxTextBox);
            Controls.Add(label12);
            Controls.Add(WorkTelTextBox);
            Controls.Add(CelTextBox);
            Controls.Add(AccTypeButton);
            Controls.Add(textBox_AccType);
            Controls.Add(fennolioAddress_Postal);
            Controls.Add(label6);
            Controls.Add(label7);
            Controls.Add(label4);
            Controls.Add(textBox_Lastname);
            Controls.Add(label5);
            Controls.Add(textBox_EMail);
            Controls.Add(label3);
            Controls.Add(label1);
            Controls.Add(textBox_Firstname);
            Controls.Add(TaxCheckBox);
            Controls.Add(textBox_VatRegNo);
            Controls.Add(label2);
            Controls.Add(textBox_CompRegNo);
            Controls.Add(NameLabel);
            Controls.Add(CloseButton);
            Controls.Add(textBox_AccountNumber);
            Controls.Add(textBox_Name);
            Controls.Add(SaveButton);
            Controls.Add(footerPanel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SuhAccountNew";
            footerPanel.ResumeLayout(false);
            footerPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        /// Closes without saving. Edits reach the bound objects but are written to the database
        /// only by SaveButton_Click.
        /// </summary>
        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs every validation before any write, and each failure returns with the dialog open.
        /// The writes then go in a fixed order: account, rate, contact, and the account again. The
        /// later steps need the IDs produced by the earlier ones.
        /// </summary>
        private void SaveButton_Click(object sender, System.EventArgs e)
        {
            // Accounts

            if (textBox_Name.Text.Trim() == "")
            {
                // Whitespace-only input is rejected too. For example, "   " trims to "" and shows
                // this message.
                MessageBox.Show(this, SdlResources.getValue("strEnterName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                textBox_Name.Focus();
                return;
            }

            // While the footer is shown, a rate must be chosen, because it is stored as the
            // account's default rate after the account is saved.
            if (footerPanel.Visible && FennolioRateNames.getActiveRateNameID() < 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strSelectRate"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Commission must not be blank, because it is converted to a number after saving. The
            // blank check comes before the account is written.
            if (footerPanel.Visible && textBox_CommPerc.Text.Trim() == "")
            {
                MessageBox.Show(this, SdlResources.getValue("strEnterComm"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Stays 0 when the footer is hidden. TryParse uses the current culture, so under a
            // culture with a comma decimal separator, "12,5" becomes 12.5.
            double commission = 0;
            // The box accepts at most four characters, so values such as "99.5" or "100" are the
            // longest possible inputs.
            if (footerPanel.Visible && !double.TryParse(textBox_CommPerc.Text, out commission))
            {
                MessageBox.Show(this, SdlResources.getValue("strEnterComm"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                textBox_CommPerc.Focus();
                return;
            }


            // SUP
            if (mAccount.accountTypeID == 11)
            {
                // The name check against the cached account list runs only while the account is
                // unsaved. The comparison is case-insensitive, so "acme" and "ACME" count as the
                // same name.
                if (mAccount.accountID < 0)
                {
                    foreach (AccountsStruct account in SdlCache.Accounts)
                    {
                        // mAccount.name is not trimmed here, so "Acme " and "Acme" do not match.
                        if (account.mName.ToUpper() == mAccount.name.ToUpper())
                        {
                            MessageBox.Show("A supplier already exist with the same name !", "Supplier", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                }
                // This reads the bound account object, not the text box, so whatever the binding
                // pushed into AccountNumber is what gets checked.
                if (string.IsNullOrEmpty(mAccount.AccountNumber))
                {
                    MessageBox.Show(this, "The account number can not be left empty.", SdlResources.getValue("strAccounts"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Typed text goes into a quoted SQL literal, so each single quote is doubled
                // first; the row being edited is excluded by its AccountID, which for a new
                // account is the value LoadAccount(-1) returned.
                if (JalvaVel.SdlDB.DBServer.CountRows(SdlCache.GetSharedTableName("SdAccounts"), "WHERE AccountID<>" + mAccount.accountID + " AND AccountNumber='" + mAccount.AccountNumber.Replace("'", "''") + "'") > 0)
                {
                    MessageBox.Show(this, "The account number specified is already used by another account. Please insert an unique account number.", SdlResources.getValue("strAccounts"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }

            // For non-supplier types a duplicate account number is only a warning and the user may
            // keep it. Suppliers never reach this check with a duplicate, because the block above
            // already returned.
            if (!string.IsNullOrEmpty(textBox_AccountNumber.Text.Trim()))
            {
                // Uses the trimmed text box value. For example, " A1 " is searched as "A1", while
                // the supplier check above read the bound AccountNumber.
                if (JalvaVel.SdlDB.DBServer.CountRows(SdlCache.GetSharedTableName("SdAccounts"), "WHERE AccountID<>" + mAccount.accountID + " AND AccountNumber='" + textBox_AccountNumber.Text.Trim().Replace("'", "''") + "'") > 0)
                {
                    // Yes keeps the duplicate and continues to save. Any other answer returns with
                    // focus on the account number box.
                    if (MessageBox.Show(this, SdlResources.getValue("strAccNoUsed"), SdlResources.getValue("strAccounts"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                    {
                        textBox_AccountNumber.Focus();
                        return;
                    }
                }
            }

            // Everything below depends on this save returning true and on mAccount carrying its
            // new accountID afterwards. If the save fails, nothing else is written and the dialog
            // stays open.
            if (JalvaVel.SdlDB.DBServer.SaveAccount(ref mAccount, SdlCache.ActiveUserID))
            {
                // Save account rates ************************************************

                if (footerPanel.Visible)
                {
                    // Built only after the account has an ID. The rate name ID was already checked
                    // to be non-negative before the save.
                    AccountRatesInfo accountRatesInfo = new AccountRatesInfo();
                    accountRatesInfo.mAgentRateID = -1;
                    accountRatesInfo.mAccountID = mAccount.accountID;
                    accountRatesInfo.mIsDefaultRate = true;
                    accountRatesInfo.mRateNameID = FennolioRateNames.getActiveRateNameID();
                    accountRatesInfo.mCommDeducted = checkBox_CommDeduct.Checked;
                    // The commission text was parsed with the current culture before the account
                    // was saved.
                    accountRatesInfo.mCommission = commission;

                    mAccountRates.AccountID = mAccount.accountID;

                    // The account ID is set before the insert and again afterwards, so
                    // SaveAccountRates writes under the saved account whatever InsertAccountRates did
                    // to the rates object.
                    if (JalvaVel.SdlDB.DBServer.InsertAccountRates(ref mAccountRates, accountRatesInfo))
                    {
                        mAccountRates.AccountID = mAccount.accountID;

                        // Its result is not checked, so the contact step below runs whether or not
                        // this write succeeds.
                        JalvaVel.SdlDB.DBServer.SaveAccountRates(ref mAccountRates);
                    }
                }

                // Contacts

                if (!string.IsNullOrEmpty(textBox_Firstname.Text.Trim()) && !string.IsNullOrEmpty(textBox_Lastname.Text.Trim()))
                {
                    // Links the contact to the account that was just saved.
                    mContact.accountID = mAccount.accountID;

                    // The contact takes its phone, email, postal address and POS block from the
                    // account, so these must already be final on mAccount when this runs.
                    mContact.TelNumberWork = mAccount.telNo;
                    mContact.TelNumberCell = mAccount.cellNo;
                    mContact.FaxNumberWork = mAccount.faxNo;
                    mContact.EmailAddress = mAccount.emailAddress;

                    mContact.AddressPostalAddress = mAccount.AddressPostalAddress;
                    mContact.AddressPostalCity = mAccount.AddressPostalCity;
                    mContact.AddressPostalCntryID = mAccount.AddressPostalCntryID;
                    mContact.AddressPostalCode = mAccount.AddressPostalCode;
                    mContact.AddressPostalProv = mAccount.AddressPostalProv;
                    // The contact copies BlockPos from the account, which the checkBoxBlockPOS
                    // binding fills.
                    mContact.BlockFromPOS = mAccount.BlockPos;
                    
                    if (JalvaVel.SdlDB.DBServer.SaveContact(ref mContact, SdlCache.ActiveUserID))
                    {
                        // The account is saved a second time, only so it can point at the new
                        // contact's ID, which exists only after SaveContact succeeds.
                        mAccount.defaultContactID = mContact.ContactID;
                        JalvaVel.SdlDB.DBServer.SaveAccount(ref mAccount, SdlCache.ActiveUserID);
                    }
                }

                // Reloads the cached list so the duplicate-name check and other screens see the
                // new account.
                SdlCache.Accounts = JalvaVel.SdlDB.DBServer.LoadAllAccounts();

                // Logged after a successful first account save, regardless of how the rate and
                // contact writes turned out.
                JalvaVel.SdlDB.DBServer.AddActivity("User set up a new account" + mAccount.name, ActivityCategory.Account, -1, SdlCache.ActiveUserID);

                // Reached only on the successful path. After this, callers read AccountID,
                // AccountName and ContactID.
                Close();
            }
        }

        private void TaxCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // The VAT registration number can be edited only while the account is taxed.
            textBox_VatRegNo.Enabled = TaxCheckBox.Checked;
            // Runs every time the tax box changes, so the VAT box's enabled state always follows
            // the check box.
            FennolioValidateText.showEnabled(textBox_VatRegNo, true);
        }

        private void AccTypeButton_Click(object sender, System.EventArgs e)
        {
            // The type cannot be changed once goods received have been recorded against this
            // supplier. A new account has no positive ID yet, so it is never blocked here.
            if (mAccount.accountID > 0 && mAccount.accountTypeID == 11 && JalvaVel.SdlDB.DBServer.CountRows("SdlGoodsReceivedHeader", string.Format("WHERE SupplierID={0}", mAccount.accountID)) > 0)
            {
                MessageBox.Show("A GRV has been recorded for this supplier.\nYou may not change the account type.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The picker opens with the account's current type.
            SuhAccountType suhAccountType = new SuhAccountType(mAccount.accountTypeID);

            // Modal, so the lines below run only after the picker closes.
            suhAccountType.ShowDialog();

            // On Cancel the account type and the text box are left as they were.
            if (suhAccountType.DialogResult == DialogResult.OK)
            {
                // Changing the type here does not change footerPanel's visibility, which the
                // constructor set once. The type-11 checks in SaveButton_Click do read this new
                // value.
                mAccount.accountTypeID = suhAccountType.getAccountTypeID();

                // Starts from a default type so that an ID missing from the cache still gives a
                // Name to display. The last match in the cache wins.
                SdlAccountType accountType = JalvaVel.SdlDB.DBServer.LoadAccountType();

                foreach (SdlAccountType accountTypeTmp in SdlCache.LuAccountTypes)
                {
                    if (accountTypeTmp.AccountTypeID == mAccount.accountTypeID)
                    {
                        accountType = accountTypeTmp;
                    }
                }

                textBox_AccType.Text = accountType.Name;
            }
        }
    }
}
