/*
 * Provides a WinForms editor for one SdlAccount, binding its controls to the account's properties
 * and choosing which tabs to keep from the account's id, type and type flags. initialise (called
 * directly or through the SdlAccount constructor) must run before the tab and button handlers,
 * because they all read mAccount. Bank details, contacts and commission rates are loaded lazily on
 * the first paint of their tabs and guarded by the m...Initialised flags. Rates travel from the
 * server into mAccountRates, then into mRatesDataTable, and are shown through mRatesDataView in
 * RatesDataGrid; edits travel back by rebuilding mAccountRates from the table when the grid loses
 * focus. Contact links are written straight to the database by UPDATE statements when Add, New or
 * Remove is pressed, not when the account itself is saved.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using System.Linq;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioAccount : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The account being edited and shared by every handler; it stays null until initialise or
        /// the Account setter assigns it, and bound controls write their edits into this object.
        /// </summary>
        private SdlAccount mAccount = null;
        /// <summary>
        /// Set after the first paint of the Bank Details tab, so the bank control is filled from
        /// mAccount only once.
        /// </summary>
        private bool mBankDetailsInitialised = false;
        /// <summary>
        /// Set after the first paint of the Contacts tab; later reloads happen only when a contact
        /// is added, created or removed.
        /// </summary>
        private bool mContactsInitialised = false;
        /// <summary>
        /// Set after the first paint of the Commissions tab, so the rate names and the grid are
        /// loaded there only once.
        /// </summary>
        private bool mRateInitialised = false;

        /// <summary>
        /// True only while DefaultRadioColumnStyle_Click moves the grid position;
        /// RatesDataGrid_CurrentCellChanged reads it to skip toggling the deducted column.
        /// </summary>
        private bool mIgnoreRateEvents = false;

        /// <summary>
        /// Backing table for the rates grid, with five columns in a fixed order (rate id, name,
        /// default, deducted, commission) that every method here reads by index 0 to 4.
        /// </summary>
        private DataTable mRatesDataTable = new DataTable();
        /// <summary>
        /// Column styles for RatesDataGrid, filled once by createRatesGridColumns and read back as
        /// TableStyles[0] in RatesDataGrid_MouseLeave.
        /// </summary>
        private DataGridTableStyle mRatesTableStyle = new DataGridTableStyle();

        /// <summary>
        /// When true, button_Add and button1 skip the permission check 505 that is otherwise asked
        /// of the active user.
        /// </summary>
        public bool mFromSetupAdmin = false;
        /// <summary>
        /// The account's rate set as the server returns it; null until refreshRates or the
        /// Commissions tab paint loads it, and replaced as a whole by saveAllRates.
        /// </summary>
        private SdhAccountRates mAccountRates = null;
        /// <summary>
        /// View over mRatesDataTable that the grid is finally bound to; it is also the key used
        /// with BindingContext when the default radio is clicked.
        /// </summary>
        private DataView mRatesDataView;

        //Staff pos account
        private SdlAccount.sPosAccount mStaffPosAccount;

        private System.Windows.Forms.CheckBox checkBox_BlackListed;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.CheckBox checkBox_Active;
        private System.Windows.Forms.TextBox textBox_Name;
        private System.Windows.Forms.TabPage tabPage_General;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox ComboBox_Country;
        private System.Windows.Forms.Label NationalityLabel;
        private System.Windows.Forms.TextBox textBox_VatRegNo;
        private System.Windows.Forms.TextBox textBox_CompRegNo;
        private System.Windows.Forms.TextBox textBox_WebURL;
        private System.Windows.Forms.TextBox textBox_Description;
        private System.Windows.Forms.TextBox textBox_Comment;
        private System.Windows.Forms.TextBox textBox_EMail;
        private System.Windows.Forms.TabPage tabPage_BankDetails;
        private System.Windows.Forms.TabControl tabControl_Account;
        private System.Windows.Forms.GroupBox groupBox1;
        private WelroVex.FennolioBankInfo fennolioBankInfo1;
        private System.Windows.Forms.TabPage tabPage_Contacts;
        private System.Windows.Forms.Button button_Add;
        private System.Windows.Forms.Button button_Remove;
        private System.Windows.Forms.CheckBox BlockPosCheckBox;
        private System.Windows.Forms.CheckBox ExcludeGratuitiesCheckBox;
        private System.Windows.Forms.TextBox AccountNoTextBox;
        private System.Windows.Forms.Label AccountNoLabel;
        private System.Windows.Forms.ComboBox comboBox_Default_Contact;
        private System.Windows.Forms.Label label7;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private WelroVex.FennolioAddress fennolioAddress_Postal;
        private WelroVex.FennolioAddress fennolioAddress_Physical;
        private System.Windows.Forms.TabPage tabPage_RateDetails;
        private System.Windows.Forms.Button AddRateButton;
        private System.Windows.Forms.Button RemoveRateButton;
        private System.Windows.Forms.TextBox CommissionTextBox;
        private System.Windows.Forms.Label RateLabel;
        private System.Windows.Forms.Label CommissionLabel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox DepositTextBox;
        private System.Windows.Forms.Label CellTelLabel;
        private System.Windows.Forms.Label WorkFaxLabel;
        private System.Windows.Forms.Label WorkTelLabel;
        private System.Windows.Forms.TabPage tabPage4;
        private WelroVex.FennolioRateNames FennolioRateNames;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TabPage tabPage_ContactInfo;
        private System.Windows.Forms.Button AddAllRatesButton;
        private System.Windows.Forms.DataGrid RatesDataGrid;
        private System.Windows.Forms.TextBox TelTextBox;
        private System.Windows.Forms.TextBox CelTextBox;
        private System.Windows.Forms.TextBox FaxTextBox;
        private System.Windows.Forms.TabPage tabPage_Specials;
        private System.Windows.Forms.CheckBox checkBoxSpecialAutoDisplay;
        private System.Windows.Forms.Label labelComments;
        private System.Windows.Forms.RichTextBox richTextBoxSpecialText;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxResponsiblePerson;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.DataGrid dataGrid1;
        private WelroVex.FennolioRateNames fennolioRateNames1;
        private System.Windows.Forms.ListView listViewContacts;
        private System.Windows.Forms.ColumnHeader columnHeaderFirstName;
        private System.Windows.Forms.TabPage tabPage_PosAcc;
        private System.Windows.Forms.CheckBox EmployeeAccCbx;
        private System.Windows.Forms.GroupBox EmployeeAccGroupBox;
        private System.Windows.Forms.ComboBox EmpAccRoundCombo;
        private System.Windows.Forms.Label lalel;
        private WelroVex.FennolioRateNames EmpAccFennolioRateName;
        private System.Windows.Forms.TextBox EmpAccPercIncrementTxb;
        private System.Windows.Forms.Label PercIncrementLbl;
        private System.Windows.Forms.Label EmpAccRatesLbl;
        private System.Windows.Forms.CheckBox EmpAccUseCostPriceCbx;
        private System.Windows.Forms.TextBox textBoxVenueRef;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox textBoxGroupCode;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label CreditLimitLbl;
        private System.Windows.Forms.TextBox CreditLimitTxb;
        private System.Windows.Forms.CheckBox HasCreditLimitCbx;
        private System.Windows.Forms.TabPage tabPageBuyerDetails;
        private System.Windows.Forms.TextBox textBoxBuyerAddress;
        private System.Windows.Forms.Label labelBuyerAddress;
        private System.Windows.Forms.TextBox textBoxBuyerTaxAccName;
        private System.Windows.Forms.Label labelBuyerTaxAccName;
        private System.Windows.Forms.TextBox textBoxBuyerRegName;
        private System.Windows.Forms.Label labelBuyerRegName;
        private System.Windows.Forms.TextBox textBoxBuyerTPIN;
        private System.Windows.Forms.Label labelBuyerTPIN;
        private System.Windows.Forms.TextBox textBoxBuyerLPONumber;
        private System.Windows.Forms.Label labelBuyerLPONumber;
        private System.Windows.Forms.CheckBox TaxCheckBox;

        /// <summary>
        /// make sure the account type has a contacts tab page.
        /// </summary>
        public void addContactsPage( bool pIsSupplier )
        {
            // The Contains checks keep a page from being added twice; a page that is added again
            // goes to the end of the tab strip, not back to its earlier position.
            if( !tabControl_Account.TabPages.Contains( tabPage_Contacts ) )
            {
                tabControl_Account.TabPages.Add( tabPage_Contacts );
            }

            // Suppliers never get the rate details tab.
            if( !tabControl_Account.TabPages.Contains( tabPage_RateDetails ) && !pIsSupplier )
            {
                tabControl_Account.TabPages.Add( tabPage_RateDetails );
            }
        }

        /// <summary>
        /// These getters read the control text directly, so they return what is on screen,
        /// including edits not yet pushed into mAccount.
        /// </summary>
        public string VATregNo { get { return textBox_VatRegNo.Text; } }
        public string CompRegNo { get { return textBox_CompRegNo.Text; } }
        public string EmailAddress { get { return textBox_EMail.Text; } }
        public string WebUrl { get { return textBox_WebURL.Text; } }
        public string Description { get { return textBox_Description.Text; } }
        public string Comment { get { return textBox_Comment.Text; } }
        public string AccountNo { get { return AccountNoTextBox.Text; } }

        public decimal CreditLimit
        {
            get
            {
                // The credit limit counts only while the box is ticked; for example, with the box
                // clear and the text "500" the result is still 0.
                if (this.HasCreditLimit)
                {
                    decimal value;
                    // A text that does not parse gives 0, because TryParse sets value to 0 on
                    // failure.
                    decimal.TryParse(CreditLimitTxb.Text, out value);
                    return value;
                }
                return 0.0M;
            }
        }
        /// <summary>
        /// Reads the checkbox, which initialise binds to mAccount.HasCreditLimit.
        /// </summary>
        public bool HasCreditLimit { get { return HasCreditLimitCbx.Checked; } }
        public string Cell { get { return CelTextBox.Text; } }
        public string Tell { get { return TelTextBox.Text; } }
        public string Fax { get { return FaxTextBox.Text; } }
        public string Special { get { return richTextBoxSpecialText.Text; } }
        public bool SpecialAutoDisplay { get { return checkBoxSpecialAutoDisplay.Checked; } }
        public bool BlockPos { get { return BlockPosCheckBox.Checked; } }
        public bool ExcludeGratuities { get { return ExcludeGratuitiesCheckBox.Checked; } }
        
        /// <summary>
        /// Convert.ToInt32 returns 0 when no country is selected and SelectedValue is null.
        /// </summary>
        public int Country { get { return Convert.ToInt32( ComboBox_Country.SelectedValue ); } }
        /// <summary>
        /// float.Parse throws on empty or non-numeric text.
        /// </summary>
        public float Deposit { get { return float.Parse( this.DepositTextBox.Text ); } }
        public bool Taxed { get { return TaxCheckBox.Checked; } }
        
        /// <summary>
        /// Both address properties return the address controls themselves, so callers read the
        /// current values from those controls.
        /// </summary>
        public FennolioAddress AddresWork { get { return this.fennolioAddress_Physical; } }
        public FennolioAddress AddresPostal { get { return this.fennolioAddress_Postal; } }

        /// <summary>
        /// Until the Bank Details tab has painted once, fennolioBankInfo1 has not been initialised
        /// from mAccount, and this returns whatever the control holds at that point, which is the
        /// designer's empty text.
        /// </summary>
        public string BankBranchName { get { return this.fennolioBankInfo1.Branch; } }

        /// <summary>
        /// Assigning a new account here does not rebind anything: controls bound in initialise stay
        /// bound to the object they were given there.
        /// </summary>
        public SdlAccount Account { get { return mAccount; } set { mAccount = value; } }

        /// <summary>
        /// Computed on each read through getStaffPosAccount.
        /// </summary>
        public SdlAccount.sPosAccount StaffPosAccount { get { return getStaffPosAccount(); } }

        /// <summary>
        /// Leaves the control without an account; initialise must be called before any tab is
        /// painted or any button is pressed, because those handlers dereference mAccount.
        /// </summary>
        public FennolioAccount()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Same as the empty constructor followed by initialise with pFromRes false.
        /// </summary>
        public FennolioAccount( SdlAccount pAccount )
        {
            InitializeComponent();
            initialise( pAccount, false );
        }

        /// <summary>
        /// Works in a fixed order: address controls first, then tab pruning by id and account type,
        /// then bindings, validation and combos, then the rates grid, and last the staff POS
        /// account. The order matters because refreshRates needs the view created by
        /// createRatesGridColumns, and the tab removals after the bindings depend on
        /// mAccount.AccountType.
        /// </summary>
        public void initialise( SdlAccount pAccount, bool pFromRes )
        {
            mAccount = pAccount;
            // Both address controls get the same account and differ only in the address type they
            // edit.
            this.fennolioAddress_Postal.initialiseComponent( mAccount, FennolioAddress.AddressType.accountPostal );
            this.fennolioAddress_Physical.initialiseComponent( mAccount, FennolioAddress.AddressType.accountWork );

            // Id -1 is an account that is not saved yet; contacts cannot be linked to it until it
            // has an id.
            if( pAccount.accountID == -1 )
            {
                // pFromRes matters only for an unsaved account: it also drops the rate tab and
                // locks the blacklist and active boxes at their designer state.
                if( pFromRes )
                {
                    tabControl_Account.TabPages.Remove( tabPage_RateDetails );
                    
                    checkBox_BlackListed.Enabled = false;
                    checkBox_Active.Enabled = false;
                }
                tabControl_Account.TabPages.Remove( tabPage_Contacts );
                this.comboBox_Default_Contact.Enabled = false;
            }
            else
                refreshContacts();

            // Delivery address accounts lose the Specials tab and have the blacklist and
            // block-from-POS boxes hidden; their rate tab is removed further down.
            if( pAccount.accountTypeID == (int)SdlAccount.eltType.DeliveryAddress )
            {
                tabControl_Account.TabPages.Remove( tabPage_Specials );
                checkBox_BlackListed.Visible = BlockPosCheckBox.Visible = false;                
            }

            // The gratuities box is hidden in the designer and shown only for agent accounts,
            // although its binding below is added for every account type.
            if (pAccount.accountTypeID == (int)SdlAccount.eltType.Agent)
            {
                this.ExcludeGratuitiesCheckBox.Visible = true;
            }

            // Everything below binds controls to mAccount, so it is skipped when there is no
            // account or no active database.
            if( mAccount == null )
                return;

            // Without an active database, the controls keep their designer state, for example
            // Active and Black Listed ticked, and no rates or combos are loaded.
            if( SdlDB.Active == false )
                return;


            // New accounts (id zero or below) start blocked from point of sale and excluded from
            // gratuities.
            if( mAccount.accountID <= 0 )
                mAccount.BlockPos = true;

            // These defaults are written before the bindings below, so the checkboxes of a new
            // account open ticked.
            if( mAccount.accountID <= 0 )
                mAccount.ExcludeGratuities = true;

            // Each binding ties a control property to the named public property of mAccount; the
            // member names must match SdlAccount exactly, and edits reach the account when the
            // control validates.
            checkBox_BlackListed.DataBindings.Add( "Checked", mAccount, "redFlag" );
            // The Deposit property parses this same text, so a value the binding accepts is also
            // what float.Parse sees.
            DepositTextBox.DataBindings.Add( "Text", mAccount, "DepositPercentage" );
            checkBox_Active.DataBindings.Add( "Checked", mAccount, "isActive" );
            textBox_Name.DataBindings.Add( "Text", mAccount, "name" );
            // TaxCheckBox_CheckedChanged clears both the VAT box and mAccount.VATRegNumber
            // whenever this box becomes unchecked, so the two bindings interact.
            TaxCheckBox.DataBindings.Add( "Checked", mAccount, "Taxed" );
            textBox_VatRegNo.DataBindings.Add( "Text", mAccount, "VATRegNumber" );
            textBox_CompRegNo.DataBindings.Add( "Text", mAccount, "companyRegNumber" );
            textBox_Comment.DataBindings.Add( "Text", mAccount, "comment" );
            textBox_Description.DataBindings.Add( "Text", mAccount, "description" );
            textBox_WebURL.DataBindings.Add( "Text", mAccount, "webURL" );
            textBox_EMail.DataBindings.Add( "Text", mAccount, "emailAddress" );
            // Bound after the new-account default above, so an unsaved account shows Block from
            // Point of Sale ticked.
            BlockPosCheckBox.DataBindings.Add( "Checked", mAccount, "BlockPos" );            
            AccountNoTextBox.DataBindings.Add( "Text", mAccount, "AccountNumber" );
            checkBoxSpecialAutoDisplay.DataBindings.Add("Checked", mAccount, "SpecialAutoDisplay");
            richTextBoxSpecialText.DataBindings.Add("Text", mAccount, "SpecialText");
            // HasCreditLimitCbx_CheckedChanged enables the credit limit box when ticked and resets
            // its text to "0" when cleared.
            HasCreditLimitCbx.DataBindings.Add("Checked", mAccount, "HasCreditLimit");
            // The credit limit is shown as formatted text and not bound, so it is not written back
            // to mAccount; the CreditLimit property reads the text box.
            CreditLimitTxb.Text = mAccount.CreditLimit.ToString("0.00");


            // The three phone boxes on the Phone Numbers sub-tab are bound the same way as the
            // General fields.
            CelTextBox.DataBindings.Add( "Text", mAccount, "cellNo" );
            TelTextBox.DataBindings.Add( "Text", mAccount, "telNo" );
            FaxTextBox.DataBindings.Add( "Text", mAccount, "faxNo" );

            // These two boxes and their labels are hidden in the designer, but the bindings are
            // still added, so their values round-trip unchanged.
            textBoxGroupCode.DataBindings.Add("Text", mAccount, "GroupCode");
            textBoxVenueRef.DataBindings.Add("Text", mAccount, "VenueReference");

            // The Buyer Details tab is never removed in initialise, so these bindings are visible
            // for every account type.
            textBoxBuyerAddress.DataBindings.Add("Text", mAccount, "BuyerAddress");
            textBoxBuyerLPONumber.DataBindings.Add("Text", mAccount, "BuyerLPONumber");
            textBoxBuyerRegName.DataBindings.Add("Text", mAccount, "BuyerRegName");
            textBoxBuyerTaxAccName.DataBindings.Add("Text", mAccount, "BuyerTaxAccName");
            textBoxBuyerTPIN.DataBindings.Add("Text", mAccount, "BuyerTPIN");

            ExcludeGratuitiesCheckBox.DataBindings.Add("Checked", mAccount, "ExcludeGratuities");

            // Each call gives FennolioValidateText a control, a maximum length taken from
            // SdlCache.UIColumnLength for the named SdAccounts column, a list of allowed
            // characters and a flag.
            JalvaVel.FennolioValidateText.initialise(textBox_Name, SdlCache.UIColumnLength("SdAccounts", "Name"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            JalvaVel.FennolioValidateText.initialise(textBox_VatRegNo, SdlCache.UIColumnLength("SdAccounts", "VATRegNo"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            JalvaVel.FennolioValidateText.initialise(textBox_CompRegNo, SdlCache.UIColumnLength("SdAccounts", "CompanyRegNo"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            JalvaVel.FennolioValidateText.initialise(textBox_WebURL, SdlCache.UIColumnLength("SdAccounts", "AddrWebURL"), "a-z,A-Z,_,+,\\,0-9,-,?,:,/,=,.,#,%,&,~", true);
            JalvaVel.FennolioValidateText.initialise(textBox_Description, SdlCache.UIColumnLength("SdAccounts", "Description"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            JalvaVel.FennolioValidateText.initialise(textBox_Comment, SdlCache.UIColumnLength("SdAccounts", "Comment"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The allowed list for the credit limit holds only digits and a dot, so text such as
            // "1.2.3" still passes that list but fails decimal.TryParse in CreditLimit and reads
            // as 0.
            JalvaVel.FennolioValidateText.initialise(CreditLimitTxb, SdlCache.UIColumnLength("SdAccounts", "CreditLimit"), "0-9,.", true);

            // The e-mail field gets a narrower allowed list than the free-text fields above.
            JalvaVel.FennolioValidateText.initialise(textBox_EMail, SdlCache.UIColumnLength("SdAccounts", "Email"), "a-z,A-Z,0-9,.,&,@,_,;,-", true);

            // The deposit percentage is limited to 4 characters, for example "12.5".
            JalvaVel.FennolioValidateText.initialise(DepositTextBox, 4, "0-9,.", true);

            // Phone, mobile and fax share one allowed list of digits, brackets, dash, space and
            // plus.
            JalvaVel.FennolioValidateText.initialise(CelTextBox, SdlCache.UIColumnLength("SdAccounts", "TelNumberCell"), "0-9,(,),-, ,+", true);
            JalvaVel.FennolioValidateText.initialise(TelTextBox, SdlCache.UIColumnLength("SdAccounts", "TelNumberWork"), "0-9,(,),-, ,+", true);
            JalvaVel.FennolioValidateText.initialise(FaxTextBox, SdlCache.UIColumnLength("SdAccounts", "FaxNumberWork"), "0-9,(,),-, ,+", true);

            // DataSource and ValueMember are set before the SelectedValue binding, so
            // SelectedValue holds the country ID that is written to CountryID; the combo's
            // designer text is replaced once the data source is set.
            ComboBox_Country.DataSource = SdlCache.Countries;
            ComboBox_Country.ValueMember = "ID";
            ComboBox_Country.DisplayMember = "Name";
            ComboBox_Country.DataBindings.Add( "SelectedValue", mAccount, "CountryID" );

            // The account type decides which optional tabs stay; without a type, all of them stay.
            if( mAccount.AccountType != null )
            {
                if( mAccount.AccountType.hasBankDetailData == false )
                    tabControl_Account.TabPages.Remove( tabPage_BankDetails );

                if( mAccount.AccountType.hasContactData == false )
                    tabControl_Account.TabPages.Remove( tabPage_Contacts );

                if( mAccount.AccountType.hasContactInfo == false )
                    tabControl_Account.TabPages.Remove( tabPage_ContactInfo );

                // The rate page may already be gone from an earlier removal in this method;
                // removing a page that is not in the collection leaves the tabs as they are.
                if( mAccount.AccountType.hasRateDetails == false )
                    tabControl_Account.TabPages.Remove( tabPage_RateDetails );
            }

            // Selected after all removals, so the control always opens on General whichever tabs
            // were dropped.
            tabControl_Account.SelectedTab = tabPage_General;

            // Must run before refreshRates, which binds the grid to mRatesDataView, and that view
            // is created only in createRatesGridColumns.
            createRatesGridColumns();

            // Added in code after the table style exists; the handler reads column 0 of the
            // current row.
            RatesDataGrid.CurrentCellChanged += new EventHandler( RatesDataGrid_CurrentCellChanged );
            // Runs even when the rate tab was removed above, so the rates are still loaded and
            // rate 1 may be inserted on the server through AddCustomRate.
            refreshRates();

            // Fills the responsible person combo and selects the account's current responsible
            // user.
            PopulateresponsiblePersonComboBox();

            // Removed again after refreshRates for delivery address accounts, since the earlier
            // removals depend on pFromRes and the type flags.
            if (mAccount.accountTypeID == (int)SdlAccount.eltType.DeliveryAddress)
                tabControl_Account.TabPages.Remove(tabPage_RateDetails);

            //Staff account checkboxes
            mStaffPosAccount = new SdlAccount.sPosAccount();            
            // The staff POS account starts inactive with no rate (-1), no cost price, 0 percent
            // and round option 0 until loadStaffPosAcc fills it.
            mStaffPosAccount.IsActive = false;
            mStaffPosAccount.RateNameID = -1;
            mStaffPosAccount.UseCostPrice = false;
            mStaffPosAccount.Percentage = 0;
            mStaffPosAccount.RoundOption = 0;

            // Only agent accounts keep the POS Account tab.
            if (mAccount.accountTypeID != (int)SdlAccount.eltType.Agent)
                tabControl_Account.TabPages.Remove(tabPage_PosAcc);
            else
                loadStaffPosAcc();
        }

        /// <summary>
        /// Disposes the designer's component container, then lets the base class dispose the child
        /// controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBox_BlackListed = new System.Windows.Forms.CheckBox();
            this.checkBox_Active = new System.Windows.Forms.CheckBox();
            this.NameLabel = new System.Windows.Forms.Label();
            this.textBox_Name = new System.Windows.Forms.TextBox();            
            this.tabControl_Account = new System.Windows.Forms.TabControl();
            this.tabPage_General = new System.Windows.Forms.TabPage();
            this.textBoxVenueRef = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxGroupCode = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textBox_VatRegNo = new System.Windows.Forms.TextBox();
            this.TaxCheckBox = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBox_Default_Contact = new System.Windows.Forms.ComboBox();
            this.AccountNoTextBox = new System.Windows.Forms.TextBox();
            this.AccountNoLabel = new System.Windows.Forms.Label();
            this.BlockPosCheckBox = new System.Windows.Forms.CheckBox();
            this.ExcludeGratuitiesCheckBox = new System.Windows.Forms.CheckBox();
            this.textBox_EMail = new System.Windows.Forms.TextBox();
            this.textBox_Comment = new System.Windows.Forms.TextBox();
            this.textBox_Description = new System.Windows.Forms.TextBox();
            this.textBox_WebURL = new System.Windows.Forms.TextBox();
            this.textBox_CompRegNo = new System.Windows.Forms.TextBox();
            this.ComboBox_Country = new System.Windows.Forms.ComboBox();
            this.NationalityLabel = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPage_BankDetails = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fennolioBankInfo1 = new WelroVex.FennolioBankInfo();
            this.tabPage_Contacts = new System.Windows.Forms.TabPage();
            this.listViewContacts = new System.Windows.Forms.ListView();
            this.columnHeaderFirstName = new System.Windows.Forms.ColumnHeader();
            this.button1 = new System.Windows.Forms.Button();
            this.button_Remove = new System.Windows.Forms.Button();
            this.button_Add = new System.Windows.Forms.Button();
            this.tabPage_ContactInfo = new System.Windows.Forms.TabPage();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.fennolioAddress_Postal = new WelroVex.FennolioAddress();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.fennolioAddress_Physical = new WelroVex.FennolioAddress();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.TelTextBox = new System.Windows.Forms.TextBox();
            this.CelTextBox = new System.Windows.Forms.TextBox();
            this.FaxTextBox = new System.Windows.Forms.TextBox();
            this.CellTelLabel = new System.Windows.Forms.Label();
            this.WorkFaxLabel = new System.Windows.Forms.Label();
            this.WorkTelLabel = new System.Windows.Forms.Label();
            this.tabPage_RateDetails = new System.Windows.Forms.TabPage();
            this.AddAllRatesButton = new System.Windows.Forms.Button();
            this.DepositTextBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.CommissionLabel = new System.Windows.Forms.Label();
            this.RateLabel = new System.Windows.Forms.Label();
            this.CommissionTextBox = new System.Windows.Forms.TextBox();
            this.RemoveRateButton = new System.Windows.Forms.Button();
            this.AddRateButton = new System.Windows.Forms.Button();
            this.RatesDataGrid = new System.Windows.Forms.DataGrid();
            this.FennolioRateNames = new WelroVex.FennolioRateNames();
            this.tabPage_Specials = new System.Windows.Forms.TabPage();
            this.richTextBoxSpecialText = new System.Windows.Forms.RichTextBox();
            this.labelComments = new System.Windows.Forms.Label();
            this.checkBoxSpecialAutoDisplay = new System.Windows.Forms.CheckBox();
            this.tabPage_PosAcc = new System.Windows.Forms.TabPage();
            this.EmployeeAccCbx = new System.Windows.Forms.CheckBox();
            this.EmployeeAccGroupBox = new System.Windows.Forms.GroupBox();
            this.EmpAccRoundCombo = new System.Windows.Forms.ComboBox();
            this.lalel = new System.Windows.Forms.Label();
            this.EmpAccFennolioRateName = new WelroVex.FennolioRateNames();
            this.EmpAccPercIncrementTxb = new System.Windows.Forms.TextBox();
            this.PercIncrementLbl = new System.Windows.Forms.Label();
            this.EmpAccRatesLbl = new System.Windows.Forms.Label();
            this.EmpAccUseCostPriceCbx = new System.Windows.Forms.CheckBox();
            this.tabPageBuyerDetails = new System.Windows.Forms.TabPage();
            this.textBoxBuyerAddress = new System.Windows.Forms.TextBox();
            this.labelBuyerAddress = new System.Windows.Forms.Label();
            this.textBoxBuyerTaxAccName = new System.Windows.Forms.TextBox();
            this.labelBuyerTaxAccName = new System.Windows.Forms.Label();
            this.textBoxBuyerRegName = new System.Windows.Forms.TextBox();
            this.labelBuyerRegName = new System.Windows.Forms.Label();
            this.textBoxBuyerTPIN = new System.Windows.Forms.TextBox();
            this.labelBuyerTPIN = new System.Windows.Forms.Label();
            this.textBoxBuyerLPONumber = new System.Windows.Forms.TextBox();
            this.labelBuyerLPONumber = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxResponsiblePerson = new System.Windows.Forms.ComboBox();
            this.button2 = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.fennolioRateNames1 = new WelroVex.FennolioRateNames();
            this.CreditLimitLbl = new System.Windows.Forms.Label();
            this.CreditLimitTxb = new System.Windows.Forms.TextBox();
            this.HasCreditLimitCbx = new System.Windows.Forms.CheckBox();
            this.tabControl_Account.SuspendLayout();
            this.tabPage_General.SuspendLayout();
            this.tabPage_BankDetails.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage_Contacts.SuspendLayout();
            this.tabPage_ContactInfo.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage_RateDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RatesDataGrid)).BeginInit();
            this.tabPage_Specials.SuspendLayout();
            this.tabPage_PosAcc.SuspendLayout();
            this.EmployeeAccGroupBox.SuspendLayout();
            this.tabPageBuyerDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox_BlackListed
            // 
            this.checkBox_BlackListed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_BlackListed.Checked = true;
            this.checkBox_BlackListed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_BlackListed.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.checkBox_BlackListed.ForeColor = System.Drawing.Color.Black;
            this.checkBox_BlackListed.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox_BlackListed.Location = new System.Drawing.Point(454, 4);
            this.checkBox_BlackListed.Name = "checkBox_BlackListed";
            this.checkBox_BlackListed.Size = new System.Drawing.Size(85, 20);
            this.checkBox_BlackListed.TabIndex = 3;
            this.checkBox_BlackListed.Text = "Black Listed";
            // 
            // checkBox_Active
            // 
            this.checkBox_Active.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_Active.Checked = true;
            this.checkBox_Active.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_Active.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.checkBox_Active.ForeColor = System.Drawing.Color.Red;
            this.checkBox_Active.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox_Active.Location = new System.Drawing.Point(386, 4);
            this.checkBox_Active.Name = "checkBox_Active";
            this.checkBox_Active.Size = new System.Drawing.Size(85, 20);
            this.checkBox_Active.TabIndex = 2;
            this.checkBox_Active.Text = "Active";
            // 
            // NameLabel
            // 
            this.NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.NameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NameLabel.Location = new System.Drawing.Point(19, 4);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(85, 20);
            this.NameLabel.TabIndex = 16;
            this.NameLabel.Text = "Account Name :";
            this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBox_Name
            // 
            this.textBox_Name.Location = new System.Drawing.Point(109, 4);
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.Size = new System.Drawing.Size(271, 20);
            this.textBox_Name.TabIndex = 0;
            // 
            // tabControl_Account
            // 
            this.tabControl_Account.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl_Account.Controls.Add(this.tabPage_General);
            this.tabControl_Account.Controls.Add(this.tabPage_BankDetails);
            this.tabControl_Account.Controls.Add(this.tabPage_Contacts);
            this.tabControl_Account.Controls.Add(this.tabPage_ContactInfo);
            this.tabControl_Account.Controls.Add(this.tabPage_RateDetails);
            this.tabControl_Account.Controls.Add(this.tabPage_Specials);
            this.tabControl_Account.Controls.Add(this.tabPage_PosAcc);
            this.tabControl_Account.Controls.Add(this.tabPageBuyerDetails);
            this.tabControl_Account.Location = new System.Drawing.Point(5, 65);
            this.tabControl_Account.Name = "tabControl_Account";
            this.tabControl_Account.SelectedIndex = 0;
            this.tabControl_Account.Size = new System.Drawing.Size(545, 295);
            this.tabControl_Account.TabIndex = 4;
            // 
            // tabPage_General
            // 
            this.tabPage_General.Controls.Add(this.textBoxVenueRef);
            this.tabPage_General.Controls.Add(this.label13);
            this.tabPage_General.Controls.Add(this.textBoxGroupCode);
            this.tabPage_General.Controls.Add(this.label12);
            this.tabPage_General.Controls.Add(this.textBox_VatRegNo);
            this.tabPage_General.Controls.Add(this.TaxCheckBox);
            this.tabPage_General.Controls.Add(this.label7);
            this.tabPage_General.Controls.Add(this.comboBox_Default_Contact);
            this.tabPage_General.Controls.Add(this.AccountNoTextBox);
            this.tabPage_General.Controls.Add(this.AccountNoLabel);
            this.tabPage_General.Controls.Add(this.BlockPosCheckBox);
            this.tabPage_General.Controls.Add(this.ExcludeGratuitiesCheckBox);
            this.tabPage_General.Controls.Add(this.textBox_EMail);
            this.tabPage_General.Controls.Add(this.textBox_Comment);
            this.tabPage_General.Controls.Add(this.textBox_Description);
            this.tabPage_General.Controls.Add(this.textBox_WebURL);
            this.tabPage_General.Controls.Add(this.textBox_CompRegNo);
            this.tabPage_General.Controls.Add(this.ComboBox_Country);
            this.tabPage_General.Controls.Add(this.NationalityLabel);
            this.tabPage_General.Controls.Add(this.label6);
            this.tabPage_General.Controls.Add(this.label5);
            this.tabPage_General.Controls.Add(this.label4);
            this.tabPage_General.Controls.Add(this.label3);
            this.tabPage_General.Controls.Add(this.label2);
            this.tabPage_General.Location = new System.Drawing.Point(4, 22);
            this.tabPage_General.Name = "tabPage_General";
            this.tabPage_General.Size = new System.Drawing.Size(537, 269);
            this.tabPage_General.TabIndex = 0;
            this.tabPage_General.Text = "General";
            this.tabPage_General.UseVisualStyleBackColor = true;
            // 
            // textBoxVenueRef
            // 
            this.textBoxVenueRef.Location = new System.Drawing.Point(390, 105);
            this.textBoxVenueRef.Name = "textBoxVenueRef";
            this.textBoxVenueRef.Size = new System.Drawing.Size(140, 20);
            this.textBoxVenueRef.TabIndex = 34;
            this.textBoxVenueRef.Visible = false;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(310, 105);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(80, 20);
            this.label13.TabIndex = 35;
            this.label13.Text = "Venue Ref. :";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label13.Visible = false;
            // 
            // textBoxGroupCode
            // 
            this.textBoxGroupCode.Location = new System.Drawing.Point(390, 80);
            this.textBoxGroupCode.Name = "textBoxGroupCode";
            this.textBoxGroupCode.Size = new System.Drawing.Size(140, 20);
            this.textBoxGroupCode.TabIndex = 32;
            this.textBoxGroupCode.Visible = false;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(310, 80);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(80, 20);
            this.label12.TabIndex = 33;
            this.label12.Text = "Group Code :";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label12.Visible = false;
            // 
            // textBox_VatRegNo
            // 
            this.textBox_VatRegNo.Location = new System.Drawing.Point(120, 30);
            this.textBox_VatRegNo.Name = "textBox_VatRegNo";
            this.textBox_VatRegNo.Size = new System.Drawing.Size(175, 20);
            this.textBox_VatRegNo.TabIndex = 8;
            // 
            // TaxCheckBox
            // 
            this.TaxCheckBox.Checked = true;
            this.TaxCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TaxCheckBox.Location = new System.Drawing.Point(30, 30);
            this.TaxCheckBox.Name = "TaxCheckBox";
            this.TaxCheckBox.Size = new System.Drawing.Size(95, 25);
            this.TaxCheckBox.TabIndex = 7;
            this.TaxCheckBox.Text = "Tax Reg No. :";
            this.TaxCheckBox.CheckedChanged += new System.EventHandler(this.TaxCheckBox_CheckedChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(300, 35);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(90, 23);
            this.label7.TabIndex = 31;
            this.label7.Text = "Default Contact :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBox_Default_Contact
            // 
            this.comboBox_Default_Contact.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Default_Contact.Location = new System.Drawing.Point(390, 30);
            this.comboBox_Default_Contact.Name = "comboBox_Default_Contact";
            this.comboBox_Default_Contact.Size = new System.Drawing.Size(140, 21);
            this.comboBox_Default_Contact.TabIndex = 9;
            this.comboBox_Default_Contact.SelectedIndexChanged += new System.EventHandler(this.comboBox_Default_Contact_SelectedIndexChanged);
            // 
            // AccountNoTextBox
            // 
            this.AccountNoTextBox.Location = new System.Drawing.Point(390, 5);
            this.AccountNoTextBox.Name = "AccountNoTextBox";
            this.AccountNoTextBox.Size = new System.Drawing.Size(140, 20);
            this.AccountNoTextBox.TabIndex = 6;
            // 
            // AccountNoLabel
            // 
            this.AccountNoLabel.Location = new System.Drawing.Point(310, 5);
            this.AccountNoLabel.Name = "AccountNoLabel";
            this.AccountNoLabel.Size = new System.Drawing.Size(80, 20);
            this.AccountNoLabel.TabIndex = 28;
            this.AccountNoLabel.Text = "Account No. :";
            this.AccountNoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BlockPosCheckBox
            // 
            this.BlockPosCheckBox.Location = new System.Drawing.Point(390, 55);
            this.BlockPosCheckBox.Name = "BlockPosCheckBox";
            this.BlockPosCheckBox.Size = new System.Drawing.Size(145, 20);
            this.BlockPosCheckBox.TabIndex = 11;
            this.BlockPosCheckBox.Text = "Block from Point of Sale";
            // 
            // ExcludeGratuitiesCheckBox
            // 
            this.ExcludeGratuitiesCheckBox.Location = new System.Drawing.Point(390, 80);
            this.ExcludeGratuitiesCheckBox.Name = "ExcludeGratuitiesCheckBox";
            this.ExcludeGratuitiesCheckBox.Size = new System.Drawing.Size(145, 20);
            this.ExcludeGratuitiesCheckBox.TabIndex = 11;
            this.ExcludeGratuitiesCheckBox.Text = "Exclude from Gratuities";
            this.ExcludeGratuitiesCheckBox.Visible = false;
            // 
            // textBox_EMail
            // 
            this.textBox_EMail.Anchor = System.Windows.Forms.AnchorStyles.Top | ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.textBox_EMail.Location = new System.Drawing.Point(120, 80);
            this.textBox_EMail.Name = "textBox_EMail";
            this.textBox_EMail.Size = new System.Drawing.Size(175, 20);
            this.textBox_EMail.TabIndex = 12;
            // 
            // textBox_Comment
            // 
            this.textBox_Comment.Anchor = System.Windows.Forms.AnchorStyles.Top | ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.textBox_Comment.Location = new System.Drawing.Point(120, 190);
            this.textBox_Comment.Multiline = true;
            this.textBox_Comment.Name = "textBox_Comment";
            this.textBox_Comment.Size = new System.Drawing.Size(410, 54);
            this.textBox_Comment.TabIndex = 15;
            // 
            // textBox_Description
            // 
            this.textBox_Description.Anchor = System.Windows.Forms.AnchorStyles.Top | ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.textBox_Description.Location = new System.Drawing.Point(120, 130);
            this.textBox_Description.Multiline = true;
            this.textBox_Description.Name = "textBox_Description";
            this.textBox_Description.Size = new System.Drawing.Size(410, 55);
            this.textBox_Description.TabIndex = 14;
            // 
            // textBox_WebURL
            // 
            this.textBox_WebURL.Anchor = System.Windows.Forms.AnchorStyles.Top | ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.textBox_WebURL.Location = new System.Drawing.Point(120, 105);
            this.textBox_WebURL.Name = "textBox_WebURL";
            this.textBox_WebURL.Size = new System.Drawing.Size(175, 20);
            this.textBox_WebURL.TabIndex = 13;
            // 
            // textBox_CompRegNo
            // 
            this.textBox_CompRegNo.Location = new System.Drawing.Point(120, 55);
            this.textBox_CompRegNo.Name = "textBox_CompRegNo";
            this.textBox_CompRegNo.Size = new System.Drawing.Size(175, 20);
            this.textBox_CompRegNo.TabIndex = 10;
            // 
            // ComboBox_Country
            // 
            this.ComboBox_Country.ItemHeight = 13;
            this.ComboBox_Country.Location = new System.Drawing.Point(120, 5);
            this.ComboBox_Country.Name = "ComboBox_Country";
            this.ComboBox_Country.Size = new System.Drawing.Size(175, 21);
            this.ComboBox_Country.TabIndex = 5;
            this.ComboBox_Country.Text = "South Africa";
            // 
            // NationalityLabel
            // 
            this.NationalityLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.NationalityLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NationalityLabel.Location = new System.Drawing.Point(10, 5);
            this.NationalityLabel.Name = "NationalityLabel";
            this.NationalityLabel.Size = new System.Drawing.Size(105, 20);
            this.NationalityLabel.TabIndex = 18;
            this.NationalityLabel.Text = "Country of Origin :";
            this.NationalityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(15, 105);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 23);
            this.label6.TabIndex = 17;
            this.label6.Text = "Web URL :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(15, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 23);
            this.label5.TabIndex = 16;
            this.label5.Text = "Email :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(5, 190);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(110, 23);
            this.label4.TabIndex = 3;
            this.label4.Text = "Comment :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(5, 130);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(110, 23);
            this.label3.TabIndex = 2;
            this.label3.Text = "Description :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(5, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(110, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "Company Reg. No. :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabPage_BankDetails
            // 
            this.tabPage_BankDetails.Controls.Add(this.groupBox1);
            this.tabPage_BankDetails.Location = new System.Drawing.Point(4, 22);
            this.tabPage_BankDetails.Name = "tabPage_BankDetails";
            this.tabPage_BankDetails.Size = new System.Drawing.Size(537, 269);
            this.tabPage_BankDetails.TabIndex = 1;
            this.tabPage_BankDetails.Text = "Bank Details";
            this.tabPage_BankDetails.UseVisualStyleBackColor = true;
            this.tabPage_BankDetails.Paint += new System.Windows.Forms.PaintEventHandler(this.tabPage_BankDetails_Paint);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.fennolioBankInfo1);
            this.groupBox1.Location = new System.Drawing.Point(5, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(282, 231);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Bank Details";
            // 
            // fennolioBankInfo1
            // 
            this.fennolioBankInfo1.AccHold = "";
            this.fennolioBankInfo1.AccNo = "";
            this.fennolioBankInfo1.AccType = "";
            this.fennolioBankInfo1.BName = "";
            this.fennolioBankInfo1.Branch = "";
            this.fennolioBankInfo1.BranchCode = "";
            this.fennolioBankInfo1.Location = new System.Drawing.Point(5, 20);
            this.fennolioBankInfo1.Name = "fennolioBankInfo1";
            this.fennolioBankInfo1.Size = new System.Drawing.Size(262, 194);
            this.fennolioBankInfo1.SwiftCode = "";
            this.fennolioBankInfo1.TabIndex = 0;
            // 
            // tabPage_Contacts
            // 
            this.tabPage_Contacts.Controls.Add(this.listViewContacts);
            this.tabPage_Contacts.Controls.Add(this.button1);
            this.tabPage_Contacts.Controls.Add(this.button_Remove);
            this.tabPage_Contacts.Controls.Add(this.button_Add);
            this.tabPage_Contacts.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Contacts.Name = "tabPage_Contacts";
            this.tabPage_Contacts.Size = new System.Drawing.Size(537, 269);
            this.tabPage_Contacts.TabIndex = 2;
            this.tabPage_Contacts.Text = "Contacts";
            this.tabPage_Contacts.UseVisualStyleBackColor = true;
            this.tabPage_Contacts.Paint += new System.Windows.Forms.PaintEventHandler(this.tabPage_Contacts_Paint);
            // 
            // listViewContacts
            // 
            this.listViewContacts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewContacts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFirstName});
            this.listViewContacts.FullRowSelect = true;
            this.listViewContacts.GridLines = true;
            this.listViewContacts.HideSelection = false;
            this.listViewContacts.Location = new System.Drawing.Point(100, 21);
            this.listViewContacts.MultiSelect = false;
            this.listViewContacts.Name = "listViewContacts";
            this.listViewContacts.Size = new System.Drawing.Size(292, 200);
            this.listViewContacts.TabIndex = 5;
            this.listViewContacts.UseCompatibleStateImageBehavior = false;
            this.listViewContacts.View = System.Windows.Forms.View.Details;
            this.listViewContacts.DoubleClick += new System.EventHandler(this.listViewContacts_DoubleClick);
            // 
            // columnHeaderFirstName
            // 
            this.columnHeaderFirstName.Text = "Contact Info";
            this.columnHeaderFirstName.Width = 284;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(398, 50);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "New";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button_Remove
            // 
            this.button_Remove.Location = new System.Drawing.Point(398, 79);
            this.button_Remove.Name = "button_Remove";
            this.button_Remove.Size = new System.Drawing.Size(75, 23);
            this.button_Remove.TabIndex = 8;
            this.button_Remove.Text = "&Remove";
            this.button_Remove.Click += new System.EventHandler(this.button_Remove_Click);
            // 
            // button_Add
            // 
            this.button_Add.Location = new System.Drawing.Point(398, 21);
            this.button_Add.Name = "button_Add";
            this.button_Add.Size = new System.Drawing.Size(75, 23);
            this.button_Add.TabIndex = 6;
            this.button_Add.Text = "&Add";
            this.button_Add.Click += new System.EventHandler(this.button_Add_Click);
            // 
            // tabPage_ContactInfo
            // 
            this.tabPage_ContactInfo.Controls.Add(this.tabControl1);
            this.tabPage_ContactInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPage_ContactInfo.Name = "tabPage_ContactInfo";
            this.tabPage_ContactInfo.Size = new System.Drawing.Size(537, 269);
            this.tabPage_ContactInfo.TabIndex = 3;
            this.tabPage_ContactInfo.Text = "Contact Details";
            this.tabPage_ContactInfo.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Location = new System.Drawing.Point(5, 5);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(340, 179);
            this.tabControl1.TabIndex = 5;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.fennolioAddress_Postal);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(332, 153);
            this.tabPage2.TabIndex = 0;
            this.tabPage2.Text = "Postal";
            // 
            // fennolioAddress_Postal
            // 
            this.fennolioAddress_Postal.Address = "";
            this.fennolioAddress_Postal.City = "";
            this.fennolioAddress_Postal.Code = "";
            this.fennolioAddress_Postal.CountryStr = "";
            this.fennolioAddress_Postal.Location = new System.Drawing.Point(5, 5);
            this.fennolioAddress_Postal.MaximumSize = new System.Drawing.Size(280, 125);
            this.fennolioAddress_Postal.MinimumSize = new System.Drawing.Size(280, 125);
            this.fennolioAddress_Postal.Name = "fennolioAddress_Postal";
            this.fennolioAddress_Postal.Province = "";
            this.fennolioAddress_Postal.Size = new System.Drawing.Size(280, 125);
            this.fennolioAddress_Postal.TabIndex = 6;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.fennolioAddress_Physical);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(332, 153);
            this.tabPage3.TabIndex = 1;
            this.tabPage3.Text = "Physical";
            // 
            // fennolioAddress_Physical
            // 
            this.fennolioAddress_Physical.Address = "";
            this.fennolioAddress_Physical.City = "";
            this.fennolioAddress_Physical.Code = "";
            this.fennolioAddress_Physical.CountryStr = "";
            this.fennolioAddress_Physical.Location = new System.Drawing.Point(5, 5);
            this.fennolioAddress_Physical.MaximumSize = new System.Drawing.Size(280, 125);
            this.fennolioAddress_Physical.MinimumSize = new System.Drawing.Size(280, 125);
            this.fennolioAddress_Physical.Name = "fennolioAddress_Physical";
            this.fennolioAddress_Physical.Province = "";
            this.fennolioAddress_Physical.Size = new System.Drawing.Size(280, 125);
            this.fennolioAddress_Physical.TabIndex = 6;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.TelTextBox);
            this.tabPage4.Controls.Add(this.CelTextBox);
            this.tabPage4.Controls.Add(this.FaxTextBox);
            this.tabPage4.Controls.Add(this.CellTelLabel);
            this.tabPage4.Controls.Add(this.WorkFaxLabel);
            this.tabPage4.Controls.Add(this.WorkTelLabel);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(332, 153);
            this.tabPage4.TabIndex = 2;
            this.tabPage4.Text = "Phone Numbers";
            // 
            // TelTextBox
            // 
            this.TelTextBox.Location = new System.Drawing.Point(111, 2);
            this.TelTextBox.Name = "TelTextBox";
            this.TelTextBox.Size = new System.Drawing.Size(173, 20);
            this.TelTextBox.TabIndex = 6;
            // 
            // CelTextBox
            // 
            this.CelTextBox.Location = new System.Drawing.Point(111, 28);
            this.CelTextBox.Name = "CelTextBox";
            this.CelTextBox.Size = new System.Drawing.Size(173, 20);
            this.CelTextBox.TabIndex = 7;
            // 
            // FaxTextBox
            // 
            this.FaxTextBox.Location = new System.Drawing.Point(111, 54);
            this.FaxTextBox.Name = "FaxTextBox";
            this.FaxTextBox.Size = new System.Drawing.Size(173, 20);
            this.FaxTextBox.TabIndex = 8;
            // 
            // CellTelLabel
            // 
            this.CellTelLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CellTelLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CellTelLabel.Location = new System.Drawing.Point(55, 31);
            this.CellTelLabel.Name = "CellTelLabel";
            this.CellTelLabel.Size = new System.Drawing.Size(50, 20);
            this.CellTelLabel.TabIndex = 18;
            this.CellTelLabel.Text = "Mobile :";
            this.CellTelLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // WorkFaxLabel
            // 
            this.WorkFaxLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.WorkFaxLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.WorkFaxLabel.Location = new System.Drawing.Point(25, 57);
            this.WorkFaxLabel.Name = "WorkFaxLabel";
            this.WorkFaxLabel.Size = new System.Drawing.Size(80, 20);
            this.WorkFaxLabel.TabIndex = 17;
            this.WorkFaxLabel.Text = "Fax :";
            this.WorkFaxLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // WorkTelLabel
            // 
            this.WorkTelLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.WorkTelLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.WorkTelLabel.Location = new System.Drawing.Point(25, 5);
            this.WorkTelLabel.Name = "WorkTelLabel";
            this.WorkTelLabel.Size = new System.Drawing.Size(80, 20);
            this.WorkTelLabel.TabIndex = 16;
            this.WorkTelLabel.Text = "LandLine :";
            this.WorkTelLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tabPage_RateDetails
            // 
            this.tabPage_RateDetails.Controls.Add(this.AddAllRatesButton);
            this.tabPage_RateDetails.Controls.Add(this.DepositTextBox);
            this.tabPage_RateDetails.Controls.Add(this.label8);
            this.tabPage_RateDetails.Controls.Add(this.CommissionLabel);
            this.tabPage_RateDetails.Controls.Add(this.RateLabel);
            this.tabPage_RateDetails.Controls.Add(this.CommissionTextBox);
            this.tabPage_RateDetails.Controls.Add(this.RemoveRateButton);
            this.tabPage_RateDetails.Controls.Add(this.AddRateButton);
            this.tabPage_RateDetails.Controls.Add(this.RatesDataGrid);
            this.tabPage_RateDetails.Controls.Add(this.FennolioRateNames);
            this.tabPage_RateDetails.Location = new System.Drawing.Point(4, 22);
            this.tabPage_RateDetails.Name = "tabPage_RateDetails";
            this.tabPage_RateDetails.Size = new System.Drawing.Size(537, 269);
            this.tabPage_RateDetails.TabIndex = 4;
            this.tabPage_RateDetails.Text = "Commissions";
            this.tabPage_RateDetails.UseVisualStyleBackColor = true;
            this.tabPage_RateDetails.Paint += new System.Windows.Forms.PaintEventHandler(this.tabPage_RateDetails_Paint);
            // 
            // AddAllRatesButton
            // 
            this.AddAllRatesButton.Location = new System.Drawing.Point(395, 226);
            this.AddAllRatesButton.Name = "AddAllRatesButton";
            this.AddAllRatesButton.Size = new System.Drawing.Size(75, 22);
            this.AddAllRatesButton.TabIndex = 11;
            this.AddAllRatesButton.Text = "Add All";
            this.AddAllRatesButton.Click += new System.EventHandler(this.AddAllRatesButton_Click);
            // 
            // DepositTextBox
            // 
            this.DepositTextBox.Location = new System.Drawing.Point(72, 198);
            this.DepositTextBox.Name = "DepositTextBox";
            this.DepositTextBox.Size = new System.Drawing.Size(44, 20);
            this.DepositTextBox.TabIndex = 6;
            this.DepositTextBox.Text = "0.00";
            this.DepositTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(1, 201);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 13);
            this.label8.TabIndex = 10;
            this.label8.Text = "Deposit  % :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CommissionLabel
            // 
            this.CommissionLabel.Location = new System.Drawing.Point(0, 229);
            this.CommissionLabel.Name = "CommissionLabel";
            this.CommissionLabel.Size = new System.Drawing.Size(66, 13);
            this.CommissionLabel.TabIndex = 9;
            this.CommissionLabel.Text = "Comm % :";
            this.CommissionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // RateLabel
            // 
            this.RateLabel.AutoSize = true;
            this.RateLabel.Location = new System.Drawing.Point(142, 229);
            this.RateLabel.Name = "RateLabel";
            this.RateLabel.Size = new System.Drawing.Size(36, 13);
            this.RateLabel.TabIndex = 8;
            this.RateLabel.Text = "Rate :";
            this.RateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CommissionTextBox
            // 
            this.CommissionTextBox.Location = new System.Drawing.Point(72, 226);
            this.CommissionTextBox.Name = "CommissionTextBox";
            this.CommissionTextBox.Size = new System.Drawing.Size(44, 20);
            this.CommissionTextBox.TabIndex = 7;
            this.CommissionTextBox.Text = "0.0";
            this.CommissionTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // RemoveRateButton
            // 
            this.RemoveRateButton.Location = new System.Drawing.Point(476, 195);
            this.RemoveRateButton.Name = "RemoveRateButton";
            this.RemoveRateButton.Size = new System.Drawing.Size(58, 25);
            this.RemoveRateButton.TabIndex = 10;
            this.RemoveRateButton.Text = "Remove";
            this.RemoveRateButton.Click += new System.EventHandler(this.RemoveRateButton_Click);
            // 
            // AddRateButton
            // 
            this.AddRateButton.Location = new System.Drawing.Point(396, 195);
            this.AddRateButton.Name = "AddRateButton";
            this.AddRateButton.Size = new System.Drawing.Size(74, 25);
            this.AddRateButton.TabIndex = 9;
            this.AddRateButton.Text = "Add";
            this.AddRateButton.Click += new System.EventHandler(this.AddRateButton_Click);
            // 
            // RatesDataGrid
            // 
            this.RatesDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RatesDataGrid.CaptionVisible = false;
            this.RatesDataGrid.DataMember = "";
            this.RatesDataGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.RatesDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.RatesDataGrid.Location = new System.Drawing.Point(5, 5);
            this.RatesDataGrid.Name = "RatesDataGrid";
            this.RatesDataGrid.Size = new System.Drawing.Size(529, 190);
            this.RatesDataGrid.TabIndex = 5;
            this.RatesDataGrid.Leave += new System.EventHandler(this.RatesDataGrid_Leave);
            this.RatesDataGrid.MouseLeave += new System.EventHandler(this.RatesDataGrid_MouseLeave);
            // 
            // FennolioRateNames
            // 
            this.FennolioRateNames.Location = new System.Drawing.Point(184, 226);
            this.FennolioRateNames.Name = "FennolioRateNames";
            this.FennolioRateNames.RateNameEnabled = true;
            this.FennolioRateNames.Size = new System.Drawing.Size(205, 25);
            this.FennolioRateNames.TabIndex = 8;
            // 
            // tabPage_Specials
            // 
            this.tabPage_Specials.Controls.Add(this.richTextBoxSpecialText);
            this.tabPage_Specials.Controls.Add(this.labelComments);
            this.tabPage_Specials.Controls.Add(this.checkBoxSpecialAutoDisplay);
            this.tabPage_Specials.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Specials.Name = "tabPage_Specials";
            this.tabPage_Specials.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Specials.Size = new System.Drawing.Size(537, 269);
            this.tabPage_Specials.TabIndex = 5;
            this.tabPage_Specials.Text = "Specials";
            this.tabPage_Specials.UseVisualStyleBackColor = true;
            // 
            // richTextBoxSpecialText
            // 
            this.richTextBoxSpecialText.Location = new System.Drawing.Point(21, 65);
            this.richTextBoxSpecialText.Name = "richTextBoxSpecialText";
            this.richTextBoxSpecialText.Size = new System.Drawing.Size(496, 172);
            this.richTextBoxSpecialText.TabIndex = 6;
            this.richTextBoxSpecialText.Text = "";
            // 
            // labelComments
            // 
            this.labelComments.AutoSize = true;
            this.labelComments.Location = new System.Drawing.Point(18, 45);
            this.labelComments.Name = "labelComments";
            this.labelComments.Size = new System.Drawing.Size(62, 13);
            this.labelComments.TabIndex = 2;
            this.labelComments.Text = "Comments :";
            // 
            // checkBoxSpecialAutoDisplay
            // 
            this.checkBoxSpecialAutoDisplay.AutoSize = true;
            this.checkBoxSpecialAutoDisplay.Location = new System.Drawing.Point(17, 18);
            this.checkBoxSpecialAutoDisplay.Name = "checkBoxSpecialAutoDisplay";
            this.checkBoxSpecialAutoDisplay.Size = new System.Drawing.Size(242, 17);
            this.checkBoxSpecialAutoDisplay.TabIndex = 5;
            this.checkBoxSpecialAutoDisplay.Text = "Auto display specials when company selected";
            this.checkBoxSpecialAutoDisplay.UseVisualStyleBackColor = true;
            // 
            // tabPage_PosAcc
            // 
            this.tabPage_PosAcc.Controls.Add(this.EmployeeAccCbx);
            this.tabPage_PosAcc.Controls.Add(this.EmployeeAccGroupBox);
            this.tabPage_PosAcc.Location = new System.Drawing.Point(4, 22);
            this.tabPage_PosAcc.Name = "tabPage_PosAcc";
            this.tabPage_PosAcc.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_PosAcc.Size = new System.Drawing.Size(537, 269);
            this.tabPage_PosAcc.TabIndex = 6;
            this.tabPage_PosAcc.Text = "POS Account";
            this.tabPage_PosAcc.UseVisualStyleBackColor = true;
            // 
            // EmployeeAccCbx
            // 
            this.EmployeeAccCbx.AutoSize = true;
            this.EmployeeAccCbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.EmployeeAccCbx.Location = new System.Drawing.Point(139, 63);
            this.EmployeeAccCbx.Name = "EmployeeAccCbx";
            this.EmployeeAccCbx.Size = new System.Drawing.Size(131, 17);
            this.EmployeeAccCbx.TabIndex = 14;
            this.EmployeeAccCbx.Text = "Employee Account";
            this.EmployeeAccCbx.UseVisualStyleBackColor = true;
            this.EmployeeAccCbx.CheckedChanged += new System.EventHandler(this.EmployeeAccCbx_CheckedChanged);
            // 
            // EmployeeAccGroupBox
            // 
            this.EmployeeAccGroupBox.Controls.Add(this.EmpAccRoundCombo);
            this.EmployeeAccGroupBox.Controls.Add(this.lalel);
            this.EmployeeAccGroupBox.Controls.Add(this.EmpAccFennolioRateName);
            this.EmployeeAccGroupBox.Controls.Add(this.EmpAccPercIncrementTxb);
            this.EmployeeAccGroupBox.Controls.Add(this.PercIncrementLbl);
            this.EmployeeAccGroupBox.Controls.Add(this.EmpAccRatesLbl);
            this.EmployeeAccGroupBox.Controls.Add(this.EmpAccUseCostPriceCbx);
            this.EmployeeAccGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.EmployeeAccGroupBox.Location = new System.Drawing.Point(133, 67);
            this.EmployeeAccGroupBox.Name = "EmployeeAccGroupBox";
            this.EmployeeAccGroupBox.Size = new System.Drawing.Size(271, 125);
            this.EmployeeAccGroupBox.TabIndex = 15;
            this.EmployeeAccGroupBox.TabStop = false;
            // 
            // EmpAccRoundCombo
            // 
            this.EmpAccRoundCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EmpAccRoundCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.EmpAccRoundCombo.FormattingEnabled = true;
            this.EmpAccRoundCombo.Location = new System.Drawing.Point(126, 73);
            this.EmpAccRoundCombo.Name = "EmpAccRoundCombo";
            this.EmpAccRoundCombo.Size = new System.Drawing.Size(124, 21);
            this.EmpAccRoundCombo.TabIndex = 19;
            // 
            // lalel
            // 
            this.lalel.AutoSize = true;
            this.lalel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.lalel.Location = new System.Drawing.Point(8, 76);
            this.lalel.Name = "lalel";
            this.lalel.Size = new System.Drawing.Size(95, 13);
            this.lalel.TabIndex = 18;
            this.lalel.Text = "Round to nearest :";
            // 
            // EmpAccFennolioRateName
            // 
            this.EmpAccFennolioRateName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.EmpAccFennolioRateName.Location = new System.Drawing.Point(126, 19);
            this.EmpAccFennolioRateName.Name = "EmpAccFennolioRateName";
            this.EmpAccFennolioRateName.RateNameEnabled = true;
            this.EmpAccFennolioRateName.Size = new System.Drawing.Size(124, 22);
            this.EmpAccFennolioRateName.TabIndex = 17;
            // 
            // EmpAccPercIncrementTxb
            // 
            this.EmpAccPercIncrementTxb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.EmpAccPercIncrementTxb.Location = new System.Drawing.Point(126, 47);
            this.EmpAccPercIncrementTxb.Name = "EmpAccPercIncrementTxb";
            this.EmpAccPercIncrementTxb.Size = new System.Drawing.Size(124, 20);
            this.EmpAccPercIncrementTxb.TabIndex = 16;
            this.EmpAccPercIncrementTxb.TextChanged += new System.EventHandler(this.EmpAccPercIncrementTxb_TextChanged);
            // 
            // PercIncrementLbl
            // 
            this.PercIncrementLbl.AutoSize = true;
            this.PercIncrementLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.PercIncrementLbl.Location = new System.Drawing.Point(8, 50);
            this.PercIncrementLbl.Name = "PercIncrementLbl";
            this.PercIncrementLbl.Size = new System.Drawing.Size(68, 13);
            this.PercIncrementLbl.TabIndex = 15;
            this.PercIncrementLbl.Text = "Percentage :";
            // 
            // EmpAccRatesLbl
            // 
            this.EmpAccRatesLbl.AutoSize = true;
            this.EmpAccRatesLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.EmpAccRatesLbl.Location = new System.Drawing.Point(8, 22);
            this.EmpAccRatesLbl.Name = "EmpAccRatesLbl";
            this.EmpAccRatesLbl.Size = new System.Drawing.Size(85, 13);
            this.EmpAccRatesLbl.TabIndex = 15;
            this.EmpAccRatesLbl.Text = "Employee Rate :";
            // 
            // EmpAccUseCostPriceCbx
            // 
            this.EmpAccUseCostPriceCbx.AutoSize = true;
            this.EmpAccUseCostPriceCbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.EmpAccUseCostPriceCbx.Location = new System.Drawing.Point(126, 100);
            this.EmpAccUseCostPriceCbx.Name = "EmpAccUseCostPriceCbx";
            this.EmpAccUseCostPriceCbx.Size = new System.Drawing.Size(96, 17);
            this.EmpAccUseCostPriceCbx.TabIndex = 0;
            this.EmpAccUseCostPriceCbx.Text = "Use Cost Price";
            this.EmpAccUseCostPriceCbx.UseVisualStyleBackColor = true;
            this.EmpAccUseCostPriceCbx.CheckedChanged += new System.EventHandler(this.EmpAccUseCostPriceCbx_CheckedChanged);
            // 
            // tabPageBuyerDetails
            // 
            this.tabPageBuyerDetails.Controls.Add(this.textBoxBuyerAddress);
            this.tabPageBuyerDetails.Controls.Add(this.labelBuyerAddress);
            this.tabPageBuyerDetails.Controls.Add(this.textBoxBuyerTaxAccName);
            this.tabPageBuyerDetails.Controls.Add(this.labelBuyerTaxAccName);
            this.tabPageBuyerDetails.Controls.Add(this.textBoxBuyerRegName);
            this.tabPageBuyerDetails.Controls.Add(this.labelBuyerRegName);
            this.tabPageBuyerDetails.Controls.Add(this.textBoxBuyerTPIN);
            this.tabPageBuyerDetails.Controls.Add(this.labelBuyerTPIN);
            this.tabPageBuyerDetails.Controls.Add(this.textBoxBuyerLPONumber);
            this.tabPageBuyerDetails.Controls.Add(this.labelBuyerLPONumber);
            this.tabPageBuyerDetails.Location = new System.Drawing.Point(4, 22);
            this.tabPageBuyerDetails.Name = "tabPageBuyerDetails";
            this.tabPageBuyerDetails.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageBuyerDetails.Size = new System.Drawing.Size(537, 269);
            this.tabPageBuyerDetails.TabIndex = 7;
            this.tabPageBuyerDetails.Text = "Buyer Details";
            this.tabPageBuyerDetails.UseVisualStyleBackColor = true;
            // 
            // textBoxBuyerAddress
            // 
            this.textBoxBuyerAddress.Location = new System.Drawing.Point(115, 110);
            this.textBoxBuyerAddress.Name = "textBoxBuyerAddress";
            this.textBoxBuyerAddress.Size = new System.Drawing.Size(149, 20);
            this.textBoxBuyerAddress.TabIndex = 44;
            // 
            // labelBuyerAddress
            // 
            this.labelBuyerAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelBuyerAddress.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelBuyerAddress.Location = new System.Drawing.Point(19, 109);
            this.labelBuyerAddress.Name = "labelBuyerAddress";
            this.labelBuyerAddress.Size = new System.Drawing.Size(90, 20);
            this.labelBuyerAddress.TabIndex = 43;
            this.labelBuyerAddress.Text = "Address :";
            this.labelBuyerAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxBuyerTaxAccName
            // 
            this.textBoxBuyerTaxAccName.Location = new System.Drawing.Point(115, 84);
            this.textBoxBuyerTaxAccName.Name = "textBoxBuyerTaxAccName";
            this.textBoxBuyerTaxAccName.Size = new System.Drawing.Size(149, 20);
            this.textBoxBuyerTaxAccName.TabIndex = 42;
            // 
            // labelBuyerTaxAccName
            // 
            this.labelBuyerTaxAccName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelBuyerTaxAccName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelBuyerTaxAccName.Location = new System.Drawing.Point(3, 83);
            this.labelBuyerTaxAccName.Name = "labelBuyerTaxAccName";
            this.labelBuyerTaxAccName.Size = new System.Drawing.Size(106, 20);
            this.labelBuyerTaxAccName.TabIndex = 41;
            this.labelBuyerTaxAccName.Text = "Tax Acc Name :";
            this.labelBuyerTaxAccName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxBuyerRegName
            // 
            this.textBoxBuyerRegName.Location = new System.Drawing.Point(115, 58);
            this.textBoxBuyerRegName.Name = "textBoxBuyerRegName";
            this.textBoxBuyerRegName.Size = new System.Drawing.Size(149, 20);
            this.textBoxBuyerRegName.TabIndex = 40;
            // 
            // labelBuyerRegName
            // 
            this.labelBuyerRegName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelBuyerRegName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelBuyerRegName.Location = new System.Drawing.Point(6, 57);
            this.labelBuyerRegName.Name = "labelBuyerRegName";
            this.labelBuyerRegName.Size = new System.Drawing.Size(103, 20);
            this.labelBuyerRegName.TabIndex = 39;
            this.labelBuyerRegName.Text = "Registered Name :";
            this.labelBuyerRegName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxBuyerTPIN
            // 
            this.textBoxBuyerTPIN.Location = new System.Drawing.Point(115, 32);
            this.textBoxBuyerTPIN.Name = "textBoxBuyerTPIN";
            this.textBoxBuyerTPIN.Size = new System.Drawing.Size(149, 20);
            this.textBoxBuyerTPIN.TabIndex = 38;
            // 
            // labelBuyerTPIN
            // 
            this.labelBuyerTPIN.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelBuyerTPIN.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelBuyerTPIN.Location = new System.Drawing.Point(19, 31);
            this.labelBuyerTPIN.Name = "labelBuyerTPIN";
            this.labelBuyerTPIN.Size = new System.Drawing.Size(90, 20);
            this.labelBuyerTPIN.TabIndex = 37;
            this.labelBuyerTPIN.Text = "TPIN :";
            this.labelBuyerTPIN.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxBuyerLPONumber
            // 
            this.textBoxBuyerLPONumber.Location = new System.Drawing.Point(115, 6);
            this.textBoxBuyerLPONumber.Name = "textBoxBuyerLPONumber";
            this.textBoxBuyerLPONumber.Size = new System.Drawing.Size(149, 20);
            this.textBoxBuyerLPONumber.TabIndex = 36;
            // 
            // labelBuyerLPONumber
            // 
            this.labelBuyerLPONumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelBuyerLPONumber.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelBuyerLPONumber.Location = new System.Drawing.Point(19, 5);
            this.labelBuyerLPONumber.Name = "labelBuyerLPONumber";
            this.labelBuyerLPONumber.Size = new System.Drawing.Size(90, 20);
            this.labelBuyerLPONumber.TabIndex = 35;
            this.labelBuyerLPONumber.Text = "LPO Number :";
            this.labelBuyerLPONumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(262, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Responsible person:";
            // 
            // comboBoxResponsiblePerson
            // 
            this.comboBoxResponsiblePerson.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxResponsiblePerson.FormattingEnabled = true;
            this.comboBoxResponsiblePerson.Location = new System.Drawing.Point(370, 30);
            this.comboBoxResponsiblePerson.Name = "comboBoxResponsiblePerson";
            this.comboBoxResponsiblePerson.Size = new System.Drawing.Size(177, 21);
            this.comboBoxResponsiblePerson.TabIndex = 1;
            this.comboBoxResponsiblePerson.SelectedIndexChanged += new System.EventHandler(this.comboBoxResponsiblePerson_SelectedIndexChanged);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(395, 226);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 22);
            this.button2.TabIndex = 13;
            this.button2.Text = "Add All";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 201);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(63, 13);
            this.label9.TabIndex = 10;
            this.label9.Text = "Deposit  % :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(126, 201);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(79, 13);
            this.label10.TabIndex = 9;
            this.label10.Text = "Commission % :";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(142, 232);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(36, 13);
            this.label11.TabIndex = 8;
            this.label11.Text = "Rate :";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(476, 195);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(58, 25);
            this.button3.TabIndex = 3;
            this.button3.Text = "Remove";
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(417, 195);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(53, 25);
            this.button4.TabIndex = 2;
            this.button4.Text = "Add";
            // 
            // dataGrid1
            // 
            this.dataGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGrid1.CaptionVisible = false;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(5, 5);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new System.Drawing.Size(529, 190);
            this.dataGrid1.TabIndex = 15;
            // 
            // fennolioRateNames1
            // 
            this.fennolioRateNames1.Location = new System.Drawing.Point(184, 226);
            this.fennolioRateNames1.Name = "fennolioRateNames1";
            this.fennolioRateNames1.RateNameEnabled = true;
            this.fennolioRateNames1.Size = new System.Drawing.Size(205, 25);
            this.fennolioRateNames1.TabIndex = 12;
            // 
            // CreditLimitLbl
            // 
            this.CreditLimitLbl.AutoSize = true;
            this.CreditLimitLbl.Location = new System.Drawing.Point(36, 33);
            this.CreditLimitLbl.Name = "CreditLimitLbl";
            this.CreditLimitLbl.Size = new System.Drawing.Size(61, 13);
            this.CreditLimitLbl.TabIndex = 21;
            this.CreditLimitLbl.Text = "Credit Limit:";
            // 
            // CreditLimitTxb
            // 
            this.CreditLimitTxb.Enabled = false;
            this.CreditLimitTxb.Location = new System.Drawing.Point(124, 30);
            this.CreditLimitTxb.Name = "CreditLimitTxb";
            this.CreditLimitTxb.Size = new System.Drawing.Size(132, 20);
            this.CreditLimitTxb.TabIndex = 36;
            // 
            // HasCreditLimitCbx
            // 
            this.HasCreditLimitCbx.AutoSize = true;
            this.HasCreditLimitCbx.Location = new System.Drawing.Point(103, 33);
            this.HasCreditLimitCbx.Name = "HasCreditLimitCbx";
            this.HasCreditLimitCbx.Size = new System.Drawing.Size(15, 14);
            this.HasCreditLimitCbx.TabIndex = 37;
            this.HasCreditLimitCbx.UseVisualStyleBackColor = true;
            this.HasCreditLimitCbx.CheckedChanged += new System.EventHandler(this.HasCreditLimitCbx_CheckedChanged);
            // 
            // FennolioAccount
            // 
            this.Controls.Add(this.HasCreditLimitCbx);
            this.Controls.Add(this.CreditLimitTxb);
            this.Controls.Add(this.CreditLimitLbl);
            this.Controls.Add(this.comboBoxResponsiblePerson);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tabControl_Account);
            this.Controls.Add(this.checkBox_BlackListed);
            this.Controls.Add(this.checkBox_Active);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.textBox_Name);
            this.Name = "FennolioAccount";
            this.Size = new System.Drawing.Size(555, 360);
            this.Load += new System.EventHandler(this.FennolioAccount_Load);
            this.tabControl_Account.ResumeLayout(false);
            this.tabPage_General.ResumeLayout(false);
            this.tabPage_General.PerformLayout();
            this.tabPage_BankDetails.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabPage_Contacts.ResumeLayout(false);
            this.tabPage_ContactInfo.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage_RateDetails.ResumeLayout(false);
            this.tabPage_RateDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RatesDataGrid)).EndInit();
            this.tabPage_Specials.ResumeLayout(false);
            this.tabPage_Specials.PerformLayout();
            this.tabPage_PosAcc.ResumeLayout(false);
            this.tabPage_PosAcc.PerformLayout();
            this.EmployeeAccGroupBox.ResumeLayout(false);
            this.EmployeeAccGroupBox.PerformLayout();
            this.tabPageBuyerDetails.ResumeLayout(false);
            this.tabPageBuyerDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void tabPage_BankDetails_Paint( object sender, PaintEventArgs e )
        {
            // Paint runs often, so the flag makes the bank details load only on the first paint.
            if( mBankDetailsInitialised )
                return;

            // The bank control reads from whatever mAccount holds at the first paint, so a later
            // change through the Account setter does not reach it.
            fennolioBankInfo1.initialise( mAccount );
            mBankDetailsInitialised = true;
        }

        /// <summary>
        /// Fetches the account's contacts from the server and builds two parallel lists, ListView
        /// items tagged with ContactID and ComboItems with TagID, then replaces the contents of
        /// both controls. For example, contacts 7 and 9 with default 9 give a combo selection index
        /// of 1.
        /// </summary>
        private void refreshContacts()
        {
            int tlSelectIndex = -1;
            List<ListViewItem> tlItems = new List<ListViewItem>();
            List < object > tlItems2 = new List<object>();
            // This is a server round trip on every refresh, keyed by mAccount.accountID.
            List<SdlContact> tlContacts = SdlDB.DBServer.GetAccountContacts( mAccount.accountID );

            // With no contacts both lists stay empty, so both controls are cleared and the combo
            // index is set to -1.
            if( tlContacts.Count > 0 )
            {
                foreach( SdlContact lContact in tlContacts )
                {
                    string lContactStr = SdlCache.DisplayName(lContact);

                    ListViewItem lLVite = new ListViewItem( lContactStr );
                    // The ContactID stored in Tag is what getSelectedContactID reads back for
                    // Remove and double-click.
                    lLVite.Tag = lContact.ContactID;
                    tlItems.Add( lLVite );

                    ComboItem lCboItem = new ComboItem();
                    lCboItem.TagID = lContact.ContactID;
                    lCboItem.Text = lContactStr;
                    tlItems2.Add( lCboItem );

                    // Stays -1 when the default contact is not among this account's contacts, so
                    // the combo shows no selection.
                    if( mAccount.defaultContactID == lContact.ContactID )
                        tlSelectIndex = tlItems2.Count - 1;
                }
            }           

            // BeginUpdate and EndUpdate keep the list from redrawing once for every item added.
            listViewContacts.BeginUpdate();
            listViewContacts.Items.Clear();
            listViewContacts.Items.AddRange( tlItems.ToArray() );
            listViewContacts.EndUpdate();


            comboBox_Default_Contact.BeginUpdate();
            comboBox_Default_Contact.Items.Clear();            
            comboBox_Default_Contact.Items.AddRange( tlItems2.ToArray() );
            comboBox_Default_Contact.EndUpdate();
            // Setting SelectedIndex raises SelectedIndexChanged, which writes the default contact
            // back to mAccount.
            comboBox_Default_Contact.SelectedIndex = tlSelectIndex;            
        }

        private void tabPage_Contacts_Paint(object sender, PaintEventArgs e)
        {
            // Contacts are loaded on the first paint of the tab only; later changes call
            // refreshContacts directly.
            if (mContactsInitialised)
                return;

            refreshContacts();

            mContactsInitialised = true;
        }

        /// <summary>
        /// Links an existing contact to this account by writing the account id onto the contact row
        /// straight away, not when the account is saved.
        /// </summary>
        private void button_Add_Click(object sender, EventArgs e)
        {
            if (!mFromSetupAdmin && !SdlCache.ActiveUserMayExecute(505, this))
                return;

            // The search form gets two empty strings and the account type id, and AddToAccountID
            // tells it which account the pick is for.
            SuhSearchContactForm lFrm = new SuhSearchContactForm("", "", mAccount.accountTypeID);

            lFrm.AddToAccountID = mAccount.accountID;

            lFrm.ShowDialog(this);
            // CustID stays zero or below when the search closed without a pick, so no link is
            // written.
            if (lFrm.CustID > 0)
            {
                // The parameter names here must match the placeholders in the UPDATE text below.
                List<BelraBex.Structs.DBParam> lParam = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam dbParamTemp = new BelraBex.Structs.DBParam();

                dbParamTemp.Name = "@AccountID";
                dbParamTemp.DBType = DbType.Int32;
                dbParamTemp.Value = mAccount.accountID;
                lParam.Add(dbParamTemp);

                dbParamTemp = new BelraBex.Structs.DBParam();
                dbParamTemp.Name = "@ContactID";
                dbParamTemp.DBType = DbType.Int32;
                dbParamTemp.Value = lFrm.CustID;
                lParam.Add(dbParamTemp);

                // The contacts table name is resolved through SdlCache.GetSharedTableName rather
                // than written literally.
                SdlDB.DBServer.SetDataSet2("UPDATE " + SdlCache.GetSharedTableName("SdContacts") + " set AccountID = @AccountID WHERE ContactID = @ContactID", lParam);

                // Reloads both the list and the default contact combo so the new contact appears
                // in each.
                refreshContacts();
            }
        }

        /// <summary>
        /// The list has MultiSelect off, so this returns the one selected ContactID, or -1 when
        /// nothing is selected.
        /// </summary>
        private int getSelectedContactID()
        {
            if( listViewContacts.SelectedItems.Count != 1 )
                return -1;

            return Convert.ToInt32( listViewContacts.SelectedItems[0].Tag );
        }

        /// <summary>
        /// Unlinks the selected contact by writing SdlDB.SQLSetIdParm(-1) into its AccountID, then
        /// clears the default contact if it pointed at that contact.
        /// </summary>
        private void button_Remove_Click(object sender, EventArgs e)
        {
            int lSelectIndex = getSelectedContactID();

            // getSelectedContactID returns -1 when nothing is selected, so the check does nothing
            // in that case.
            if( lSelectIndex > 0 )
            {                
                List<BelraBex.Structs.DBParam> lParam = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam dbParamTemp = new BelraBex.Structs.DBParam();

                dbParamTemp.Name = "@AccountID";
                dbParamTemp.DBType = DbType.Int32;
                dbParamTemp.Value = SdlDB.SQLSetIdParm( -1 );
                lParam.Add(dbParamTemp);

                dbParamTemp = new BelraBex.Structs.DBParam();
                dbParamTemp.Name = "@ContactID";
                dbParamTemp.DBType = DbType.Int32;
                dbParamTemp.Value = lSelectIndex;
                lParam.Add(dbParamTemp);

                SdlDB.DBServer.SetDataSet2( "UPDATE " + SdlCache.GetSharedTableName("SdContacts") + " SET AccountID=@AccountID WHERE ContactID = @ContactID", lParam );

                // When the removed contact was the default, the account's default contact is
                // cleared in memory and in the database.
                if( lSelectIndex == mAccount.defaultContactID )
                {
                    mAccount.defaultContactID = -1;

                    lParam = new List<BelraBex.Structs.DBParam>();
                    dbParamTemp = new BelraBex.Structs.DBParam();
                    dbParamTemp.Name = "@ContactID";
                    dbParamTemp.DBType = DbType.Int32;
                    dbParamTemp.Value = SdlDB.SQLSetIdParm( -1 );
                    lParam.Add(dbParamTemp);

                    dbParamTemp = new BelraBex.Structs.DBParam();
                    dbParamTemp.Name = "@AccountID";
                    dbParamTemp.DBType = DbType.Int32;
                    dbParamTemp.Value = mAccount.accountID;
                    lParam.Add(dbParamTemp);

                    SdlDB.DBServer.SetDataSet2( "UPDATE  " + SdlCache.GetSharedTableName("SdAccounts") + " SET ContactID=@ContactID WHERE AccountID = @AccountID", lParam );
                }
                refreshContacts();
            }
        }

        private void comboBox_Default_Contact_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection, SelectedItem is null and there is nothing to write back.
            if (comboBox_Default_Contact.SelectedItem == null)
                return;

            // The ComboItem's TagID is the ContactID; this updates mAccount only, and the database
            // sees it when the account itself is saved.
            mAccount.defaultContactID = ((ComboItem)comboBox_Default_Contact.SelectedItem).TagID;
        }

        private void tabPage_RateDetails_Paint(object sender, PaintEventArgs e)
        {
            if (!mRateInitialised)
            {              
                // Rates may already be loaded by initialise through refreshRates; they are loaded
                // here only if they are not.
                if (mAccountRates == null)
                    mAccountRates = SdlDB.DBServer.LoadAllAccountRates(mAccount.accountID);

                // Fills the rate name picker used by the Add button.
                FennolioRateNames.LoadAllRateNames(false);
                    
                // Rebuilds the grid from mAccountRates, repeating the load that initialise already
                // did.
                refreshRates();

                mRateInitialised = true;
            }
        }

        /// <summary>
        /// Adds one rate chosen in the picker with the typed commission, after three checks: a rate
        /// is selected, the commission parses, and the rate is not already on the account.
        /// </summary>
        private void AddRateButton_Click(object sender, EventArgs e)
        {
            if (this.FennolioRateNames.getActiveRateNameID() < 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strSelectRate"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            double tlCommission;
            // Parsing follows the current culture; for example "5" gives 5.0, and "abc" shows a
            // message and adds nothing.
            if (!double.TryParse(CommissionTextBox.Text, out tlCommission))
            {
                MessageBox.Show(this, SdlResources.getValue("strSelComm"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The same picker value is read again below when the rate info is filled in.
            int tlSelectedRateID = this.FennolioRateNames.getActiveRateNameID();
            // One rate name may appear only once per account.
            foreach (BelraBex.Structs.AccountRatesInfo tlInfo in mAccountRates.AgentRates )
            {
                if (tlInfo.mRateNameID == tlSelectedRateID)
                {
                    MessageBox.Show(this, "The selected rate has already been added.", "semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            BelraBex.Structs.AccountRatesInfo tlRate = new BelraBex.Structs.AccountRatesInfo();

            // An agent rate id of -1 marks a new record; new rates start neither deducted from
            // deposit nor default.
            tlRate.mAgentRateID = -1;
            tlRate.mAccountID = mAccount.accountID;
            tlRate.mRateNameID = this.FennolioRateNames.getActiveRateNameID();
            tlRate.mCommDeducted = false;
            tlRate.mIsDefaultRate = false;
            tlRate.mCommission = tlCommission;
            
            // InsertAccountRates takes mAccountRates by ref, so the object may be replaced;
            // AccountID is therefore set again before SaveAccountRates.
            mAccountRates.AccountID = mAccount.accountID;
            // The rate set is saved only when the server accepts the insert.
            if (SdlDB.DBServer.InsertAccountRates(ref mAccountRates, tlRate))
            {
                mAccountRates.AccountID = mAccount.accountID;
                SdlDB.DBServer.SaveAccountRates(ref mAccountRates);
                refreshRates();
            }
        }

        /// <summary>
        /// Removes the rate in the grid's current row, after it passes the rate 1 check, the
        /// reservation check and the user's confirmation.
        /// </summary>
        private void RemoveRateButton_Click(object sender, EventArgs e)
        {
            if (mRatesDataTable.Rows.Count > 0)
            {
                // Column 0 holds the rate name id; rate 1 cannot be removed from an account.
                int tlManagerRateID = Convert.ToInt32( RatesDataGrid[RatesDataGrid.CurrentRowIndex, 0].ToString());

                if (tlManagerRateID == 1)
                {
                    return;
                }

                // A rate used by any reservation for this account is kept, because removing it
                // would leave those reservations linked to a missing rate.
                if (SdlDB.DBServer.CountRows("SdReservations", "WHERE RateNameID =" + tlManagerRateID.ToString() +
                    " AND Other_AccountID =" + mAccount.accountID.ToString()) > 0)
                {
                    MessageBox.Show(this, "Selected rate is currently linked to reservations. Rate may not be removed", "Semper", 
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);

                    return;
                }

                // Nothing is removed unless the user answers Yes.
                if (MessageBox.Show(this, SdlResources.getValue("strRemSelRate"), "Semper",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Ids of zero or below are never sent to the server.
                    if (tlManagerRateID > 0)
                    {
                        // The grid is rebuilt only when the server reports success; otherwise it
                        // keeps the row.
                        if (SdlDB.DBServer.RemoveAccountRate(ref mAccountRates, tlManagerRateID))
                        {
                            refreshRates();
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show(this, SdlResources.getValue("strNoItemSel"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Called from outside this control to persist the rates; after a successful delete or save
        /// the whole account list in SdlCache is reloaded from the server.
        /// </summary>
        public bool saveAccountRateInfo()
        {
            // Returns false when nothing can be saved: there is no account, no account type, the
            // type has no rate details, or no rates were loaded.
            if (mAccount == null || mAccount.AccountType == null || !mAccount.AccountType.hasRateDetails)
            {
                return false;
            }

            if (mAccountRates == null)
                return false;
            
            // An inactive account has all of its rates deleted instead of saved; in both cases the
            // account cache is reloaded afterwards.
            if (!mAccount.isActive)
            {
                // Uses mAccountRates.AccountID, which the add and save paths here set to
                // mAccount.accountID before inserting.
                if (SdlDB.DBServer.DeleteAllRatesFromAccount(mAccountRates.AccountID))
                {
                    SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                    return true;
                }
                else
                    return false;
            }
            else
            {
                if (SdlDB.DBServer.SaveAccountRates(ref mAccountRates))
                {
                    SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Static, so it can be called without a FennolioAccount; it returns the new ContactID
        /// after linking, or -1 when permission is refused, the dialog is cancelled or the account
        /// is unsaved.
        /// </summary>
        public static int addNewContact(SdlAccount pAccount)
        {
            if (!SdlCache.ActiveUserMayExecute(505))
                return -1;

            SuhContact lFrm = null;
            // Each account type opens the contact form with its own contact type number; any type
            // not listed gets 1.
            if (pAccount.accountTypeID == (int)SdlAccount.eltType.Tour)
                lFrm = new SuhContact(1, -1, pAccount.accountID);
            else if (pAccount.accountTypeID == (int)SdlAccount.eltType.Transport)
                lFrm = new SuhContact(3, -1, pAccount.accountID);
            else if (pAccount.accountTypeID == (int)SdlAccount.eltType.Member)
                lFrm = new SuhContact(4, -1, pAccount.accountID);
            else if (pAccount.accountTypeID == (int)SdlAccount.eltType.Crew)
                lFrm = new SuhContact(10, -1, pAccount.accountID);
            else if (pAccount.accountTypeID == (int)SdlAccount.eltType.CompetitierLocation)
                lFrm = new SuhContact(8, -1, pAccount.accountID);
            else if (pAccount.accountTypeID == (int)SdlAccount.eltType.Hotel)
                lFrm = new SuhContact(5, -1, pAccount.accountID);
            else if (pAccount.accountTypeID == (int)SdlAccount.eltType.OtherService)
                lFrm = new SuhContact(6, -1, pAccount.accountID);
            else if (pAccount.accountTypeID == (int)SdlAccount.eltType.Agent)
                lFrm = new SuhContact(2, -1, pAccount.accountID);
            else if (pAccount.accountTypeID == (int)SdlAccount.eltType.Buyer)
                lFrm = new SuhContact(11, -1, pAccount.accountID);
            else
                lFrm = new SuhContact(1, -1, pAccount.accountID);

            // A new account (id -1) gets no contact link, so -1 is returned even after OK.
            if (lFrm.ShowDialog() == DialogResult.OK && pAccount.accountID != -1)
            {
                List<BelraBex.Structs.DBParam> lParam = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam dbParamTemp = new BelraBex.Structs.DBParam();

                dbParamTemp.Name = "@AccountID";
                dbParamTemp.DBType = DbType.Int32;
                dbParamTemp.Value = SdlDB.SQLSetIdParm( pAccount.accountID );
                lParam.Add(dbParamTemp);

                dbParamTemp = new BelraBex.Structs.DBParam();
                dbParamTemp.Name = "@ContactID";
                dbParamTemp.DBType = DbType.Int32;
                dbParamTemp.Value = SdlDB.SQLSetIdParm( lFrm.ContactID );
                lParam.Add(dbParamTemp);

                SdlDB.DBServer.SetDataSet2("UPDATE " + SdlCache.GetSharedTableName("SdContacts") + " set AccountID = @AccountID WHERE ContactID = @ContactID", lParam);
                // Reloads account data on the server side after the contact is linked.
                SdlDB.DBServer.ReloadAccount();

                return lFrm.ContactID;
            }
            return -1;
        }

        /// <summary>
        /// addNewContact runs its own check for permission 505, which mFromSetupAdmin does not
        /// bypass.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (!mFromSetupAdmin && !SdlCache.ActiveUserMayExecute(505, this))
                return;

            // A positive id means a contact was created and linked, so only then are the list and
            // combo reloaded.
            if (addNewContact(mAccount) > 0)
                refreshContacts();
        }

        private void TaxCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Untaxed accounts keep no VAT number, both in the box and on mAccount.
            if (!TaxCheckBox.Checked)
            {
                textBox_VatRegNo.Text = "";
                mAccount.VATRegNumber = string.Empty;
            }

            // The VAT box is editable only while the account is taxed, and that rule is applied on
            // every change.
            textBox_VatRegNo.Enabled = TaxCheckBox.Checked;
            JalvaVel.FennolioValidateText.showEnabled(textBox_VatRegNo, true);
        }



        #region Rates Stuff

        /// <summary>
        /// Adds every active, non-internet rate name that the account does not have yet, each with
        /// zero commission, then saves and rebuilds the grid.
        /// </summary>
        private void AddAllRatesButton_Click(object sender, EventArgs e)
        {
            // A single info object is reused for every insert; this assumes InsertAccountRates
            // copies the values it receives.
            BelraBex.Structs.AccountRatesInfo tlRateInfo = new BelraBex.Structs.AccountRatesInfo();

            if (SdlCache.RateNames != null)
            {
                foreach (SdhRateName tlRate in SdlCache.RateNames)
                {
                    // Inactive and internet rate names are never added in bulk.
                    if (!tlRate.IsActive)
                        continue;

                    if (tlRate.IsInternet)
                        continue;

                    bool tlFound = false;
                    foreach (BelraBex.Structs.AccountRatesInfo tlInfo in mAccountRates.AgentRates)
                    {
                        if (tlInfo.mRateNameID == tlRate.RateNameID)
                        {
                            tlFound = true;
                            break;
                        }
                    }

                    if (tlFound)
                        continue;

                    tlRateInfo.mAgentRateID = -1;
                    tlRateInfo.mAccountID = mAccount.accountID;
                    tlRateInfo.mRateNameID = tlRate.RateNameID;
                    tlRateInfo.mCommDeducted = false;
                    tlRateInfo.mCommission = 0.0;
                    tlRateInfo.mIsDefaultRate = false;

                    mAccountRates.AccountID = mAccount.accountID;

                    // The result of each insert is ignored, so a failure for one rate does not
                    // stop the loop.
                    SdlDB.DBServer.InsertAccountRates(ref mAccountRates, tlRateInfo);
                }
            }
            // Saves and refreshes even when no new rate was inserted.
            if (mAccountRates != null)
            {
                mAccountRates.AccountID = mAccount.accountID;
                SdlDB.DBServer.SaveAccountRates(ref mAccountRates);
                refreshRates();
            }
        }

        private void createRatesGridColumns()
        {
            // Columns and styles are built only once, so calling this again does not add duplicate
            // grid styles.
            if (mRatesDataTable.Columns.Count > 0)
                return;

            // The column order fixes the ItemArray indexes used throughout: 0 rate id, 1 name, 2
            // default, 3 deducted, 4 commission.
            mRatesDataTable.Columns.Add(new DataColumn("RateID", typeof(int)));
            mRatesDataTable.Columns.Add(new DataColumn("Name", typeof(string)));
            mRatesDataTable.Columns.Add(new DataColumn("Default", typeof(Boolean)));
            mRatesDataTable.Columns.Add(new DataColumn("Deducted from Deposit", typeof(Boolean)));
            mRatesDataTable.Columns.Add(new DataColumn("Commission", typeof(double)));

            // Only Default has a default value; the deducted column can hold DBNull, and
            // checkValues and RatesDataGrid_CurrentCellChanged handle that.
            mRatesDataTable.Columns["Default"].DefaultValue = false;

            string tlMap = "";

            DataGridColumnStyle dc1 = null;
            FennolioRadioButtonColumn dc2 = null;


            tlMap = "RateID";
            dc1 = new DataGridTextBoxColumn();
            if (dc1 != null)
            {
                dc1.HeaderText = dc1.MappingName = tlMap;
                dc1.ReadOnly = true;
                // Width 0 hides the rate id while keeping it readable as column 0 of the grid.
                dc1.Width = 0;
                mRatesTableStyle.GridColumnStyles.Add(dc1);
            }

            tlMap = "Name";
            dc1 = new DataGridTextBoxColumn();
            if (dc1 != null)
            {
                dc1.HeaderText = dc1.MappingName = tlMap;
                dc1.ReadOnly = true;
                // Only the name is read-only among the visible columns; default, deducted and
                // commission can be edited in the grid.
                dc1.Width = 165;
                mRatesTableStyle.GridColumnStyles.Add(dc1);
            }

            tlMap = "Default";
            dc2 = new FennolioRadioButtonColumn();
            if (dc2 != null)
            {
                dc2.HeaderText = dc2.MappingName = tlMap;
                dc2.ReadOnly = false;
                dc2.Width = 60;
                dc2.Alignment = HorizontalAlignment.Center;
                // Must match the position of "Default" in the table, which is column 2.
                dc2.ColumnNumber = 2;
                // Clicks on the radio column are routed to DefaultRadioColumnStyle_Click, which
                // keeps a single default.
                dc2.Click += new FennolioRadioButtonColumn.RadioButtonColumnClickHandler(DefaultRadioColumnStyle_Click);
                mRatesTableStyle.GridColumnStyles.Add(dc2);
            }

            tlMap = "Deducted from Deposit";
            // The deducted column uses the stock bool column, and RatesDataGrid_CurrentCellChanged
            // toggles it by hand.
            dc1 = new DataGridBoolColumn();
            if (dc1 != null)
            {
                dc1.HeaderText = dc1.MappingName = tlMap;
                dc1.Alignment = HorizontalAlignment.Center;
                dc1.ReadOnly = false;
                dc1.Width = 130;
                mRatesTableStyle.GridColumnStyles.Add(dc1);
            }

            tlMap = "Commission";
            dc1 = new DataGridTextBoxColumn();
            if (dc1 != null)
            {
                dc1.HeaderText = dc1.MappingName = tlMap;
                dc1.ReadOnly = false;
                dc1.Width = 75;
                mRatesTableStyle.GridColumnStyles.Add(dc1);
            }

            // The style is added to the grid only here, which the column-count guard limits to one
            // call.
            RatesDataGrid.TableStyles.Add(mRatesTableStyle);

            mRatesDataView = new DataView(mRatesDataTable);
            // With AllowNew false the grid shows no blank row for adding, so every row comes from
            // refreshRates.
            mRatesDataView.AllowDelete = false;
            mRatesDataView.AllowNew = false;
        }

        /// <summary>
        /// Makes the clicked row the only default. For example, with three rows and row 0 as
        /// default, a click on row 2 clears all three and then sets row 2.
        /// </summary>
        private void DefaultRadioColumnStyle_Click(RadioButtonColumnEventArgs e)
        {
            // Suppresses the deducted-flag toggle in RatesDataGrid_CurrentCellChanged while the
            // position moves to the clicked row.
            mIgnoreRateEvents = true;

            // Clears every Default flag first so that at most one rate is the default after the
            // click.
            deselectAll();

            // Moves the binding position to the clicked row so that Current is that row's
            // DataRowView.
            BindingContext[mRatesDataView].Position = e.RowIndex;
            ((DataRowView)BindingContext[mRatesDataView].Current)["Default"] = true;
            // Commits the edit so the new default reaches mRatesDataTable before the next save
            // reads it.
            BindingContext[mRatesDataView].EndCurrentEdit();

            mIgnoreRateEvents = false;
        }

        /// <summary>
        /// Sets the Default column to false on every row and copies the other four values through
        /// unchanged.
        /// </summary>
        private void deselectAll()
        {
            // One buffer is reused for every row; this works because each ItemArray assignment
            // copies the values into the row.
            object[] tlValues = new object[5];
            if (mRatesDataTable.Rows.Count > 0)
            {
                foreach (DataRow tlRow in mRatesDataTable.Rows)
                {
                    tlValues[0] = tlRow.ItemArray[0];
                    tlValues[1] = tlRow.ItemArray[1];
                    tlValues[2] = false;
                    tlValues[3] = tlRow.ItemArray[3];
                    tlValues[4] = tlRow.ItemArray[4];
                    // The row is rewritten through ItemArray because changing one element of the
                    // returned array does not update the row.
                    tlRow.ItemArray = tlValues;
                }
            }
        }

        /// <summary>
        /// Rebuilds mRatesDataTable from mAccountRates, loading the rates first when needed and
        /// making sure rate 1 exists, then rebinds the grid and sets the Remove button for the
        /// first row.
        /// </summary>
        private void refreshRates()
        {
            object[] tlValues = null;

            // With no rate names cached, the grid is rebound to an empty table and no rates are
            // loaded.
            if (SdlCache.RateNames == null)
            {
                RatesDataGrid.DataSource = null;
                mRatesDataTable.Rows.Clear();
                RatesDataGrid.DataSource = mRatesDataTable;
                RatesDataGrid.SetDataBinding(mRatesDataView, "");
                return;
            }

            // Loaded lazily here; the Commissions tab paint and saveAllRates may already have
            // assigned it.
            if (mAccountRates == null)
            {
                this.mAccountRates = SdlDB.DBServer.LoadAllAccountRates(mAccount.accountID);
            }


            // Rate name 1 is the rate every account must have; it is added when no rates exist or
            // when it is missing.
            if (mAccountRates.AgentRates == null)
            {
                // Inserts rate 1 through the server before the rows are built, so it appears in
                // the grid straight away.
                AddCustomRate();
            }
            else if (!SdlDB.DBServer.RateOnAccount(mAccountRates, 1))
            {
                AddCustomRate();
            }

            // The data source is detached before the rows are cleared and reloaded, then rebound
            // below.
            RatesDataGrid.DataSource = null;
            mRatesDataTable.Rows.Clear();


            // One grid row per entry in AgentRates, in the order the list holds them.
            foreach (BelraBex.Structs.AccountRatesInfo tlInfo in mAccountRates.AgentRates)
            {
                tlValues = new object[5];
                tlValues[0] = tlInfo.mRateNameID;
                // The name stays empty when the rate name id is not in SdlCache.RateNames.
                tlValues[1] = "";
                tlValues[2] = tlInfo.mIsDefaultRate;
                tlValues[3] = tlInfo.mCommDeducted;
                tlValues[4] = tlInfo.mCommission;

                if (SdlCache.RateNames != null)
                {
                    // A linear search of the cached rate names for each rate on the account.
                    foreach (SdhRateName tlRateName in SdlCache.RateNames)
                    {
                        if (tlInfo.mRateNameID == tlRateName.RateNameID)
                        {
                            tlValues[1] = tlRateName.Name;
                            break;
                        }
                    }
                }
                fillRateGrid(tlValues);
            }

            // The grid ends up bound to mRatesDataView, the same object
            // DefaultRadioColumnStyle_Click uses as the BindingContext key.
            RatesDataGrid.DataSource = mRatesDataTable;
            RatesDataGrid.SetDataBinding(mRatesDataView, "");
            // Only the first row is checked here; the Remove button is toggled again per row in
            // RatesDataGrid_CurrentCellChanged.
            if (mRatesDataTable.Rows.Count > 0)
            {
                int tlManagerRateID = Convert.ToInt32(mRatesDataTable.Rows[0].ItemArray[0]);
                if (tlManagerRateID == 1)
                {
                    RemoveRateButton.Enabled = false;
                }
                else
                {
                    RemoveRateButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Inserts rate name 1 with zero commission, not default and not deducted, and saves the
        /// rate set only if the insert succeeds.
        /// </summary>
        private void AddCustomRate()
        {
            BelraBex.Structs.AccountRatesInfo tlRateInfo = new BelraBex.Structs.AccountRatesInfo();
            tlRateInfo.mAgentRateID = -1;
            tlRateInfo.mAccountID = mAccount.accountID;
            tlRateInfo.mRateNameID = 1;
            tlRateInfo.mCommDeducted = false;
            tlRateInfo.mCommission = 0.0;
            tlRateInfo.mIsDefaultRate = false;

            mAccountRates.AccountID = mAccount.accountID;

            if (SdlDB.DBServer.InsertAccountRates(ref mAccountRates, tlRateInfo))
            {
                mAccountRates.AccountID = mAccount.accountID;
                SdlDB.DBServer.SaveAccountRates(ref mAccountRates);
            }
        }      

        /// <summary>
        /// Adds one row with the name trimmed; for example "  Standard  " becomes "Standard", and
        /// an unknown rate keeps the empty name.
        /// </summary>
        private void fillRateGrid(object[] pRateInfo)
        {
            mRatesDataTable.Rows.Add(new object[]
                            {                                
                                pRateInfo[0],
                                pRateInfo[1].ToString().Trim(),
                                pRateInfo[2],
                                pRateInfo[3],
                                pRateInfo[4]
                            });
        }

        #endregion

        /// <summary>
        /// Ends editing for every column of the current row; TableStyles[0] is the style created in
        /// createRatesGridColumns.
        /// </summary>
        private void RatesDataGrid_MouseLeave(object sender, EventArgs e)
        {
            foreach (DataGridColumnStyle dgCol in RatesDataGrid.TableStyles[0].GridColumnStyles)
            {
                // Ends pending cell edits without cancelling them, so typed values reach the table
                // before the Leave save runs.
                RatesDataGrid.EndEdit(dgCol, RatesDataGrid.CurrentRowIndex, false);
            }
        }

        /// <summary>
        /// Saves on every focus loss from the grid, so each Leave costs a full rebuild and save on
        /// the server.
        /// </summary>
        private void RatesDataGrid_Leave(object sender, EventArgs e)
        {
            saveAllRates();
        }

        /// <summary>
        /// Rebuilds the whole rate set from the grid rows and saves it, saving a new account first
        /// so the rates get its id.
        /// </summary>
        private void saveAllRates()
        {
            // Replaces DBNull in the deducted column with false so the Convert.ToBoolean call
            // below gets a value.
            checkValues();

            // One info object is filled anew for each row, in the same way as in
            // AddAllRatesButton_Click.
            BelraBex.Structs.AccountRatesInfo tlInfo = new BelraBex.Structs.AccountRatesInfo();

            if(mRatesDataTable.Rows.Count > 0)
            {
                // A new account (id zero or below) is saved first so the rates are stored under a
                // real account id.
                if (mAccount != null && mAccount.accountID <= 0)
                {
                    // When the save fails the account id stays zero or below, and the rates below
                    // are inserted under that id.
                    if (SdlDB.DBServer.SaveAccount(ref mAccount, SdlCache.ActiveUserID))
                    {
                        SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                    }
                }

                // Starts from an empty rate set, then re-inserts every grid row, so the grid is
                // the only source of the rates that get saved.
                mAccountRates = SdlDB.DBServer.LoadAllAccountRates(-1);
                foreach (DataRow tlRow in mRatesDataTable.Rows)
                {
                    // Rows without a rate id are skipped rather than inserted.
                    if (tlRow.ItemArray[0] != DBNull.Value)
                    {
                        tlInfo.mAgentRateID = -1;
                        tlInfo.mAccountID = mAccount.accountID;
                        tlInfo.mRateNameID = Convert.ToInt32(tlRow.ItemArray[0].ToString());
                        // The direct cast relies on column 2 never being DBNull, which its
                        // DefaultValue of false and deselectAll ensure.
                        tlInfo.mIsDefaultRate = (Boolean)tlRow.ItemArray[2];
                        tlInfo.mCommDeducted = Convert.ToBoolean(tlRow.ItemArray[3].ToString());
                        tlInfo.mCommission = Convert.ToDouble(tlRow.ItemArray[4].ToString());

                        mAccountRates.AccountID = mAccount.accountID;

                        SdlDB.DBServer.InsertAccountRates(ref mAccountRates, tlInfo);
                    }

                }

                // A single save after all inserts writes the rebuilt set.
                SdlDB.DBServer.SaveAccountRates(ref mAccountRates);

                // refreshRates rebuilds the table, so the grid row is saved and restored to keep
                // the user's place.
                int tlCurrentRowIndex = RatesDataGrid.CurrentRowIndex;
                refreshRates();
                RatesDataGrid.CurrentRowIndex = tlCurrentRowIndex;
            }           
        }

        /// <summary>
        /// Rewrites only rows whose deducted column is DBNull, setting it to false and keeping the
        /// other four values; other rows are not touched.
        /// </summary>
        private void checkValues()
        {
            object[] values = new object[5];

            if(mRatesDataTable.Rows.Count > 0)
            {
                foreach (DataRow tlRow in mRatesDataTable.Rows)
                {
                    if (tlRow.ItemArray[3] == DBNull.Value)
                    {
                        values[0] = tlRow.ItemArray[0];
                        values[1] = tlRow.ItemArray[1];
                        values[2] = tlRow.ItemArray[2];
                        values[3] = false;
                        values[4] = tlRow.ItemArray[4];
                        tlRow.ItemArray = values;

                    }
                }
            }
        }

        /// <summary>
        /// Does two things: it sets the Remove button for the current row, then toggles the
        /// deducted flag when the current cell lands in column 3.
        /// </summary>
        private void RatesDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (mRatesDataTable.Rows.Count > 0)
            {
                // Column 0 of the current row is the rate id; this part runs even while
                // mIgnoreRateEvents is set.
                int tlManagerRateID = Convert.ToInt32(RatesDataGrid[RatesDataGrid.CurrentRowIndex, 0].ToString());
                if (tlManagerRateID == 1)
                {
                    RemoveRateButton.Enabled = false;
                }
                else
                {
                    RemoveRateButton.Enabled = true;
                }
            }

            // The sender is RatesDataGrid, since this handler is attached only there in
            // initialise.
            DataGrid tlGrid = (DataGrid)sender;

            object[] values = new object[5];

            // The row number is read before the ignore check, so CurrentCell must be valid even
            // while a radio click is being handled.
            int rowIndex = tlGrid.CurrentCell.RowNumber;

            // Set only while DefaultRadioColumnStyle_Click runs, so moving the position there does
            // not also toggle the deducted flag.
            if (mIgnoreRateEvents)
                return;

            // Only column 3, "Deducted from Deposit", is toggled by hand here; other columns fall
            // through to the grid's normal editing.
            if (tlGrid.CurrentCell.ColumnNumber != 3)
            {
                return;
            }
            

            if (tlGrid.CurrentCell.ColumnNumber == 3)
            {
                values[0] = mRatesDataTable.Rows[rowIndex].ItemArray[0];
                values[1] = mRatesDataTable.Rows[rowIndex].ItemArray[1];
                values[2] = mRatesDataTable.Rows[rowIndex].ItemArray[2];
                // A new row can hold DBNull in column 3, which is treated as unchecked and set to
                // false rather than flipped.
                if (mRatesDataTable.Rows[rowIndex].ItemArray[3] == DBNull.Value)
                {
                    values[3] = false;
                }
                else
                {
                    // The flag flips: true becomes false and false becomes true. Because this runs
                    // on current-cell changes, reaching column 3 by keyboard toggles it just as a
                    // mouse click does.
                    if ((Boolean)mRatesDataTable.Rows[rowIndex].ItemArray[3] == true)
                    {
                        values[3] = false;
                    }
                    else
                    {
                        if ((Boolean)mRatesDataTable.Rows[rowIndex].ItemArray[3] == false)
                            values[3] = true;
                        else
                            values[3] = mRatesDataTable.Rows[rowIndex].ItemArray[3];
                    }
                }
                values[4] = mRatesDataTable.Rows[rowIndex].ItemArray[4];
            }

            // The whole ItemArray is replaced because assigning one element of ItemArray changes
            // only a copy and leaves the row untouched.
            mRatesDataTable.Rows[rowIndex].ItemArray = values;                        
        }

        /// <summary>
        /// Lists the active users from SdlCache as ComboItems with their display names and selects
        /// the one matching mAccount.ResponsibleUserID.
        /// </summary>
        private void PopulateresponsiblePersonComboBox()
        {
            if (SdlCache.Users == null)
                return;

            comboBoxResponsiblePerson.BeginUpdate();
            comboBoxResponsiblePerson.Items.Clear();

            // Both fields are assigned before each Add, which satisfies definite assignment for
            // the struct local.
            ComboItem cboTemp;
            foreach (SdlUser tlUseritem in SdlCache.Users)
            {
                
                if(!tlUseritem.IsActive)
                    continue;

                // ComboItem is a struct, so each Add stores a copy and the reused local does not
                // change items already in the list.
                cboTemp.Text = SdlCache.DisplayName(tlUseritem.UserID);                
                cboTemp.TagID = tlUseritem.UserID;
                comboBoxResponsiblePerson.Items.Add(cboTemp);
                // The matching item is selected while the list is filled; with no match there is
                // no selection.
                if (cboTemp.TagID == mAccount.ResponsibleUserID)
                    comboBoxResponsiblePerson.SelectedItem = cboTemp;
            }

            comboBoxResponsiblePerson.EndUpdate();
        }

        /// <summary>
        /// Value pair shown in the combos: the id in TagID, and the display text, which the
        /// ComboBox gets through ToString.
        /// </summary>
        private struct ComboItem
        {
            public int TagID;
            public string Text;

            /// <summary>
            /// ComboBox shows items through ToString, so this decides the text the user sees.
            /// </summary>
            public override string ToString()
            {
                return (Text);
            }
        }

        private void comboBoxResponsiblePerson_SelectedIndexChanged(object sender, EventArgs e)
        {
            // There is no selection after Items.Clear, and that is ignored here.
            if (comboBoxResponsiblePerson.SelectedItem == null)
                return;

            // Unboxes the selected struct; TagID is the user id.
            ComboItem tmpItem = (ComboItem)comboBoxResponsiblePerson.SelectedItem;
            // Writes to mAccount only; the database sees it when the account itself is saved.
            mAccount.ResponsibleUserID = tmpItem.TagID;
        }

        private void listViewContacts_DoubleClick(object sender, EventArgs e)
        {
            // With no single selection this opens the contact form with id -1.
            SuhContact lFrm = new SuhContact( getSelectedContactID() );
            // The dialog result is ignored and the list is not reloaded afterwards.
            lFrm.ShowDialog();
        }
        #region Databinding Stuff

        private void FennolioAccount_Load(object sender, EventArgs e)
        {
            // Runs when the control first loads, after initialise has added the bindings.
            RefreshDataBindings();
        }

        /// <summary>
        /// Copies each bound property's current value onto its control on load, in case the values
        /// changed after the bindings were added.
        /// </summary>
        protected void RefreshDataBindings()
        {
            // Starts from the top-level children; the recursion below reaches controls nested in
            // tab pages and group boxes.
            foreach (Control lControlItem in Controls)
            {
                RefreshControlBindingsRecursive(lControlItem);
            }
        }

        /// <summary>
        ///     Recursive function that refreshes the data bindings
        ///      on a control and all of its child controls.
        /// </summary>
        private void RefreshControlBindingsRecursive(Control control)
        {
            foreach (Binding lContlBindingItem in control.DataBindings)
            {
                // Only Checked, Text and SelectedValue bindings are refreshed; a member that
                // cannot be read is skipped through the empty catch.
                if (lContlBindingItem.PropertyName == "Checked" || lContlBindingItem.PropertyName == "Text" || lContlBindingItem.PropertyName == "SelectedValue")
                {
                    try
                    {

                        // The value is read from the object inside a BindingSource, not from the
                        // BindingSource itself.
                        object ds = lContlBindingItem.DataSource is BindingSource ? (lContlBindingItem.DataSource as BindingSource).DataSource : lContlBindingItem.DataSource;

                        // For the bindings added in initialise, this source is mAccount, the
                        // SdlAccount instance.
                        Type t = ds.GetType();

                        // Reads the bound member by reflection; for example the TaxCheckBox
                        // binding reads mAccount.Taxed, and a member path such as "a.b" finds no
                        // property and lands in the catch.
                        object value = t.GetProperty(lContlBindingItem.BindingMemberInfo.BindingMember).GetValue(ds, null);

                        // Setting Checked or Text this way raises the control's change events, so
                        // handlers such as TaxCheckBox_CheckedChanged run again.
                        lContlBindingItem.Control.GetType().GetProperty(lContlBindingItem.PropertyName).SetValue(lContlBindingItem.Control, value, null);
                    }
                    catch
                    {
                    }
                }
            }

            // Tab pages removed in initialise are no longer children of tabControl_Account, so the
            // bindings of their controls are not refreshed here.
            foreach (Control lContlItem in control.Controls)
            {
                RefreshControlBindingsRecursive(lContlItem);
            }
        }

        #endregion

        //Staff account
        private void EmployeeAccCbx_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the group box disables every control inside it, so the employee settings
            // can be edited only while the box is ticked.
            EmployeeAccGroupBox.Enabled = EmployeeAccCbx.Checked;
        }

        private void EmpAccUseCostPriceCbx_CheckedChanged(object sender, EventArgs e)
        {
            // The employee rate picker is editable only when cost price is not in use.
            EmpAccFennolioRateName.Enabled = !EmpAccUseCostPriceCbx.Checked;

            // Cost price and an employee rate cannot both apply, so the selected rate is cleared.
            if (EmpAccUseCostPriceCbx.Checked && (EmpAccFennolioRateName.getActiveRateNameID() > 0))
            {
                EmpAccFennolioRateName.SetActiveRateNameID(-1);
            }
        }

        private void EmpAccPercIncrementTxb_TextChanged(object sender, EventArgs e)
        {
            // An empty percentage is replaced with "0", so the field is never blank.
            if(EmpAccPercIncrementTxb.Text.Trim().Length <= 0)
            {
                // Setting Text here raises TextChanged again, which then sees "0" and stops; for
                // example deleting all the text, or leaving "  ", turns the box into "0".
                EmpAccPercIncrementTxb.Text = "0";
            }
        }

        private void HasCreditLimitCbx_CheckedChanged(object sender, EventArgs e)
        {
            // Clearing the limit sets the text to "0", and CreditLimit returns 0 whenever the box
            // is unchecked.
            if (!this.HasCreditLimitCbx.Checked)
            {
                CreditLimitTxb.Enabled = false;
                CreditLimitTxb.Text = "0";
                return;
            }

            // Reached only when the box is ticked, so the credit limit can then be typed.
            CreditLimitTxb.Enabled = true;
        }

    }
}
