/*
 * A modal contact search-and-capture dialog: typing a first name or surname runs a prefix SQL
 * search whose rows fill a list view, picking a row loads that contact into the detail fields, and
 * the Use, Save/Next and double-click paths write the fields back through saveContactInfo before
 * closing. The caller reads the outcome from CustID and MakeRes. mCustID holds the saved or
 * selected contact ID, 0 after Close and -2 after Quit. The constructors must run
 * InitializeComponent before initialise, which binds lookups and may prefill the names. The Load
 * event then runs the first search. mMaySearch stops the name boxes' TextChanged handler from
 * rebuilding the list while updateDetails is filling them.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using System.Drawing;
using System.Data.SqlTypes;
using System.Text;
using System.Data;
using BelraBex;
using static BelraBex.Enums;
using ObvoTec;
using SharedUtils;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// The dialog is built on the shared form template. Once it closes, the caller reads CustID,
    /// and MakeRes is true only when the Use button saved successfully.
    /// </summary>
    public class SuhSearchContactForm : JalvaVel.FormTemplate
    {
        /// <summary>
        /// This is the result contact ID. A successful save sets it to the saved ID, Show and SMS
        /// set it to the selected row's ID, Close sets it to 0 and Quit sets it to -2.
        /// </summary>
        private int mCustID;
        /// <summary>
        /// initialise sets this to true when either passed-in name is non-blank, and the Load
        /// handler reads it to decide whether to run an initial search.
        /// </summary>
        private bool mDoSearch;
        /// <summary>
        /// This flag is set to true only in UseButton_Click, after saveContactInfo succeeds.
        /// </summary>
        private bool makeRes=false;
        private System.Windows.Forms.GroupBox ContactGroupBox;
        private System.Windows.Forms.ListView ContactListView;
        private System.Windows.Forms.ColumnHeader TitlecolumnHeader;
        private System.Windows.Forms.ColumnHeader NamecolumnHeader;
        private System.Windows.Forms.ColumnHeader SurnamecolumnHeader;
        private System.Windows.Forms.Button Closebutton;
        private System.Windows.Forms.Button ClearButton;
        private System.Windows.Forms.ColumnHeader IDcolumnHeader;
        private System.Windows.Forms.Button UseButton;
        private System.Windows.Forms.TextBox GDFirstnameTxt;
        private System.Windows.Forms.TextBox GDSurnameTxt;
        private System.Windows.Forms.Label GDFirstNamelabel;
        private System.Windows.Forms.Label GDSurnamelabel;
        private System.Windows.Forms.Button ShowButton;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox PassportTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox IDTextBox;
        private System.Windows.Forms.ComboBox ComboBox_Country;
        private System.Windows.Forms.Label NationalityLabel;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label IDLabel;
        private System.Windows.Forms.TextBox textBox_CarReg1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox SearchGroupBox;
        private System.Windows.Forms.Button SaveCloseButton;
        private FennolioAddress FennolioAddress;
        private System.Windows.Forms.ComboBox TitleComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox SpecRequirements;
        private System.Windows.Forms.ColumnHeader MobileColumn;
        private System.Windows.Forms.ColumnHeader BlackListedColumn;
        private System.Windows.Forms.ColumnHeader LastVisitedColumn;
        private System.Windows.Forms.ColumnHeader Visits;
        private System.Windows.Forms.Button QuitButton;
        /// <summary>
        /// The active venue is fetched once during field initialisation, before any constructor
        /// body runs. It supplies DefaultTitleID and the SmallRemarksBox layout switch.
        /// </summary>
        private BelraBex.SdlVenueInfo mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
        private System.Windows.Forms.TextBox WorkTelTextBox;
        private System.Windows.Forms.TextBox WorkFaxTextBox;
        private System.Windows.Forms.TextBox CelTextBox;
        private System.Windows.Forms.Button SMSButton;
        private System.Windows.Forms.Label ContactText2Label;
        private System.Windows.Forms.ComboBox ContactText2ComboBox;
        private System.Windows.Forms.ComboBox ContactText1ComboBox;
        private System.Windows.Forms.Label ContactText1Label;
        private System.Windows.Forms.Button buttonIsearch;
        private System.Windows.Forms.ToolTip toolTipImage;
        private System.Windows.Forms.ColumnHeader SurveyColumn;
        private System.Windows.Forms.TextBox EmailTextBox;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// updateDetails clears this while it writes the name boxes. Their TextChanged events reach
        /// searchContact through componentChanged and doSearch, and searchContact returns at once
        /// while this is false, so the list is not rebuilt mid-load.
        /// </summary>
        private bool mMaySearch=true;
        /// <summary>
        /// The value -1 means no type was given. Only the three-argument int constructor sets it,
        /// and saveContactInfo copies it into ContactTypeID only when it is not -1.
        /// </summary>
        private int mAccountTypeID = -1;

        /// <summary>
        /// When this is above 0 and the contact being saved already has an account, saveContactInfo
        /// asks the user to confirm before continuing. The two account names in the prompt come
        /// from this value and the contact's accountID.
        /// </summary>
        public int AddToAccountID { get; set; }

        public bool MakeRes
        {
            get { return makeRes; }
        }

        public int CustID
        {
            get { return mCustID; }
        }

        /// <summary>
        /// InitializeComponent must run before initialise, because initialise binds data sources
        /// and validators to the controls it creates. The form is then raised and kept on top of
        /// other windows.
        /// </summary>
        public SuhSearchContactForm(string pFirstname, string pLastname)
        {
            InitializeComponent();
            initialise(pFirstname, pLastname, false);
            BringToFront();
            this.TopMost = true;
        }

        /// <summary>
        /// The account type is stored before the controls are built. It is only read later, when a
        /// contact is saved.
        /// </summary>
        public SuhSearchContactForm(string pFirstname, string pLastname, int pAccountTypeID)
        {
            mAccountTypeID = pAccountTypeID;
            InitializeComponent();
            initialise(pFirstname, pLastname, false);
            BringToFront();
            this.TopMost = true;
        }

        /// <summary>
        /// When pShowWizard is true, initialise rearranges the buttons into Back / Next / Quit
        /// instead of the normal layout.
        /// </summary>
        public SuhSearchContactForm(string pFirstname, string pLastname, bool pShowWizard)
        {
            InitializeComponent();
            initialise(pFirstname, pLastname, pShowWizard);
            BringToFront();
            this.TopMost = true;
        }

        /// <summary>
        /// This prepares the form: it blanks the names if they match contact 1, binds titles,
        /// validators, address and lookups, applies the wizard and remarks-box layouts, and
        /// prefills the name boxes.
        /// </summary>
        private void initialise(string pFirstname, string pLastname, bool pShowWizard)
        {
            // With no active database the method returns before any binding, so mDoSearch stays
            // false and the Load handler does not search.
            if (!SdlDB.Active) return;
            // Names that match the row with ContactID 1 are treated as no input. searchContact
            // also excludes that same row from its results.
            if (isDefaultContact(pFirstname, pLastname))
            {
                pFirstname = pLastname = "";
            }
            this.StartPosition = FormStartPosition.CenterScreen;
            TitleComboBox.DataSource = SdlCache.LuLookupTitlesActive.list;
            TitleComboBox.ValueMember = "val";
            TitleComboBox.DisplayMember = "name";
            // Each validator takes its maximum length from the schema column named here, plus a
            // list of allowed characters and ranges.
            FennolioValidateText.initialise(IDTextBox, SdlCache.UIColumnLength("SdContacts", "IDNo"), "0-9, ,-,/,\\", true);
            FennolioValidateText.initialise(GDFirstnameTxt, SdlCache.UIColumnLength("SdContacts", "Firstname"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(GDSurnameTxt, SdlCache.UIColumnLength("SdContacts", "Lastname"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBox_CarReg1, SdlCache.UIColumnLength("SdContacts", "CarRegistration1"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(PassportTextBox, SdlCache.UIColumnLength("SdContacts", "IDNo"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(CelTextBox, SdlCache.UIColumnLength("SdContacts", "TelNumberCell"), "0-9,(,),-, ,+", true);
            FennolioValidateText.initialise(WorkTelTextBox, SdlCache.UIColumnLength("SdContacts", "TelNumberWork"), "0-9,(,),-, ,+", true);
            FennolioValidateText.initialise(WorkFaxTextBox, SdlCache.UIColumnLength("SdContacts", "FaxNumberWork"), "0-9,(,),-, ,+", true);
            FennolioValidateText.initialise(EmailTextBox, SdlCache.UIColumnLength("SdContacts", "EmailAddress"), "a-z,A-Z,0-9,.,&,@,_,;,-", true);
            // LoadContact(-1) gives an empty contact, which seeds the postal address control with
            // blank values. clearAll reuses the same call.
            FennolioAddress.initialiseComponent(SdlDB.DBServer.LoadContact(-1), FennolioAddress.AddressType.contactPostal);

            ContactText1Label.Text = SdlCache.ActiveVenueContactText1 + " :";
            ContactText2Label.Text = SdlCache.ActiveVenueContactText2 + " :";
            // The ID -1 matches no entry, so each loader falls back to selecting its first item.
            loadCountry(-1);
            loadContactText1(-1);
            loadContactText2(-1);

            // In wizard mode SaveCloseButton_Click recognises the Next step by the exact text
            // "Next >". Changing that caption here without changing it there breaks the name
            // check.
            if (pShowWizard == true)
            {
                UseButton.Visible = false;
                QuitButton.Visible = true;
                Closebutton.Text = "< Back";
                SaveCloseButton.Text = "Next >";
                // The three buttons sit in one row at Clear's vertical position, starting at x =
                // 450, 529 and 609, each 72×25. That leaves gaps of 7 and 8 pixels between them.
                Closebutton.Location = new Point(450, ClearButton.Location.Y);
                Closebutton.Size = new Size(72, 25);
                SaveCloseButton.Location = new Point(529, ClearButton.Location.Y);
                SaveCloseButton.Size = new Size(72, 25);
                QuitButton.Location = new Point(609, ClearButton.Location.Y);
                QuitButton.Size = new Size(72, 25);
            }


            mDoSearch = false;
            // Assigning Text raises TextChanged, which is wired to componentChanged. A search can
            // therefore already run here when a name has two or more characters, and the Load
            // handler searches again.
            if (pFirstname.Trim() != "")
            {
                GDFirstnameTxt.Text = pFirstname.Trim();
                mDoSearch = true;
            }

            if (pLastname.Trim() != "")
            {
                GDSurnameTxt.Text = pLastname.Trim();
                mDoSearch = true;
            }

            // The caret is placed after the prefilled first name so that further typing extends it
            // instead of replacing it.
            if (pFirstname.Trim() != "")
            {
                GDFirstnameTxt.DeselectAll();
                GDFirstnameTxt.SelectionStart = GDFirstnameTxt.TextLength;
                GDFirstnameTxt.ScrollToCaret();
            }
            else
            {
                // When only a surname is given, the tab order is swapped so the surname box comes
                // first and its caret goes to the end.
                if (pLastname.Trim() != "")
                {
                    GDFirstnameTxt.TabIndex = 2;
                    GDSurnameTxt.TabIndex = 1;
                    GDSurnameTxt.DeselectAll();
                    GDSurnameTxt.SelectionStart = GDSurnameTxt.TextLength;
                    GDSurnameTxt.ScrollToCaret();
                }
            }

            // When the venue's SmallRemarksBox flag is set, the group box becomes 355 pixels high,
            // the list 330, and the form 700, which is also its minimum height.
            if (mActiveVenue.SmallRemarksBox)
            {
                ContactGroupBox.Height = 305 + 50;
                ContactListView.Height = 330;
                this.MinimumSize = new System.Drawing.Size(this.Width, 700);
                this.Height = 700;
            }
        }

        /// <summary>
        /// This counts rows with ContactID 1 and a matching Lastname, plus a matching Firstname
        /// when one is given. A null or empty surname returns false without a query. For example
        /// ("", "O'Neil") produces the filter WHERE ContactID = 1 AND Lastname = 'O’Neil'.
        /// </summary>
        private bool isDefaultContact(string pFirstname, string pLastname)
        {
            if (pLastname == null || pLastname.Length < 1) return false;
            // Straight apostrophes are replaced with ’ so the value cannot end the quoted SQL
            // literal early.
            string lFilter = string.Format("WHERE ContactID = {0} AND Lastname = '{1}'", 1, pLastname.Trim().Replace("'", "’"));
            if (pFirstname != null && pFirstname.Length > 0)
                lFilter += string.Concat(" AND Firstname = '", pFirstname.Trim().Replace("'", "’"), "'");
            return SdlDB.DBServer.CountRows(SdlCache.ContactTableName, lFilter) > 0;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
       
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here. The controls are released
            // by the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The default venue title is applied whether or not the initial search runs. In the search
        /// branch it is set after searchContact finishes.
        /// </summary>
        private void SuhSearchContactForm_Load(object sender, EventArgs e)
        {
            if (mDoSearch)
            {
                searchContact(false);
                TitleComboBox.SelectedValue = mActiveVenue.DefaultTitleID;
            }
            else
            {
                TitleComboBox.SelectedValue = mActiveVenue.DefaultTitleID;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhSearchContactForm));
            this.ContactGroupBox = new System.Windows.Forms.GroupBox();
            this.ContactListView = new System.Windows.Forms.ListView();
            this.TitlecolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.NamecolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SurnamecolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.IDcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.MobileColumn = new System.Windows.Forms.ColumnHeader();
            this.SurveyColumn = new System.Windows.Forms.ColumnHeader();
            this.BlackListedColumn = new System.Windows.Forms.ColumnHeader();
            this.LastVisitedColumn = new System.Windows.Forms.ColumnHeader();
            this.Visits = new System.Windows.Forms.ColumnHeader();
            this.Closebutton = new System.Windows.Forms.Button();
            this.ClearButton = new System.Windows.Forms.Button();
            this.UseButton = new System.Windows.Forms.Button();
            this.GDFirstnameTxt = new System.Windows.Forms.TextBox();
            this.GDSurnameTxt = new System.Windows.Forms.TextBox();
            this.GDFirstNamelabel = new System.Windows.Forms.Label();
            this.GDSurnamelabel = new System.Windows.Forms.Label();
            this.ShowButton = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.PassportTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.IDTextBox = new System.Windows.Forms.TextBox();
            this.ComboBox_Country = new System.Windows.Forms.ComboBox();
            this.NationalityLabel = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.IDLabel = new System.Windows.Forms.Label();
            this.textBox_CarReg1 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.SearchGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonIsearch = new System.Windows.Forms.Button();
            this.SaveCloseButton = new System.Windows.Forms.Button();
            this.FennolioAddress = new FennolioAddress();
            this.TitleComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SpecRequirements = new System.Windows.Forms.TextBox();
            this.QuitButton = new System.Windows.Forms.Button();
            this.WorkTelTextBox = new System.Windows.Forms.TextBox();
            this.WorkFaxTextBox = new System.Windows.Forms.TextBox();
            this.CelTextBox = new System.Windows.Forms.TextBox();
            this.SMSButton = new System.Windows.Forms.Button();
            this.ContactText2Label = new System.Windows.Forms.Label();
            this.ContactText2ComboBox = new System.Windows.Forms.ComboBox();
            this.ContactText1ComboBox = new System.Windows.Forms.ComboBox();
            this.ContactText1Label = new System.Windows.Forms.Label();
            this.toolTipImage = new System.Windows.Forms.ToolTip(this.components);
            this.EmailTextBox = new System.Windows.Forms.TextBox();
            this.ContactGroupBox.SuspendLayout();
            this.SearchGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContactGroupBox
            // 
            this.ContactGroupBox.Controls.Add(this.ContactListView);
            resources.ApplyResources(this.ContactGroupBox, "ContactGroupBox");
            this.ContactGroupBox.Name = "ContactGroupBox";
            this.ContactGroupBox.TabStop = false;
            this.ContactGroupBox.Enter += new System.EventHandler(this.ContactGroupBox_Enter);
            // 
            // ContactListView
            // 
            this.ContactListView.AllowColumnReorder = true;
            this.ContactListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.TitlecolumnHeader,
            this.NamecolumnHeader,
            this.SurnamecolumnHeader,
            this.IDcolumnHeader,
            this.MobileColumn,
            this.SurveyColumn,
            this.BlackListedColumn,
            this.LastVisitedColumn,
            this.Visits});
            resources.ApplyResources(this.ContactListView, "ContactListView");
            this.ContactListView.FullRowSelect = true;
            this.ContactListView.GridLines = true;
            this.ContactListView.HideSelection = false;
            this.ContactListView.MultiSelect = false;
            this.ContactListView.Name = "ContactListView";
            this.ContactListView.UseCompatibleStateImageBehavior = false;
            this.ContactListView.View = System.Windows.Forms.View.Details;
            this.ContactListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ContactListView_ColumnClick);
            this.ContactListView.SelectedIndexChanged += new System.EventHandler(this.ContactListView_SelectedIndexChanged);
            this.ContactListView.Click += new System.EventHandler(this.ContactListView_Click);
            this.ContactListView.DoubleClick += new System.EventHandler(this.ContactListView_DoubleClick);
            // 
            // TitlecolumnHeader
            // 
            resources.ApplyResources(this.TitlecolumnHeader, "TitlecolumnHeader");
            // 
            // NamecolumnHeader
            // 
            resources.ApplyResources(this.NamecolumnHeader, "NamecolumnHeader");
            // 
            // SurnamecolumnHeader
            // 
            resources.ApplyResources(this.SurnamecolumnHeader, "SurnamecolumnHeader");
            // 
            // IDcolumnHeader
            // 
            resources.ApplyResources(this.IDcolumnHeader, "IDcolumnHeader");
            // 
            // MobileColumn
            // 
            resources.ApplyResources(this.MobileColumn, "MobileColumn");
            // 
            // SurveyColumn
            // 
            resources.ApplyResources(this.SurveyColumn, "SurveyColumn");
            // 
            // BlackListedColumn
            // 
            resources.ApplyResources(this.BlackListedColumn, "BlackListedColumn");
            // 
            // LastVisitedColumn
            // 
            resources.ApplyResources(this.LastVisitedColumn, "LastVisitedColumn");
            // 
            // Visits
            // 
            resources.ApplyResources(this.Visits, "Visits");
            // 
            // Closebutton
            // 
            resources.ApplyResources(this.Closebutton, "Closebutton");
            this.Closebutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Closebutton.Name = "Closebutton";
            this.Closebutton.Click += new System.EventHandler(this.Closebutton_Click);
            // 
            // ClearButton
            // 
            resources.ApplyResources(this.ClearButton, "ClearButton");
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // UseButton
            // 
            resources.ApplyResources(this.UseButton, "UseButton");
            this.UseButton.Name = "UseButton";
            this.UseButton.Click += new System.EventHandler(this.UseButton_Click);
            // 
            // GDFirstnameTxt
            // 
            resources.ApplyResources(this.GDFirstnameTxt, "GDFirstnameTxt");
            this.GDFirstnameTxt.Name = "GDFirstnameTxt";
            this.GDFirstnameTxt.TextChanged += new System.EventHandler(this.componentChanged);
            // 
            // GDSurnameTxt
            // 
            resources.ApplyResources(this.GDSurnameTxt, "GDSurnameTxt");
            this.GDSurnameTxt.Name = "GDSurnameTxt";
            this.GDSurnameTxt.TextChanged += new System.EventHandler(this.componentChanged);
            // 
            // GDFirstNamelabel
            // 
            resources.ApplyResources(this.GDFirstNamelabel, "GDFirstNamelabel");
            this.GDFirstNamelabel.Name = "GDFirstNamelabel";
            // 
            // GDSurnamelabel
            // 
            resources.ApplyResources(this.GDSurnamelabel, "GDSurnamelabel");
            this.GDSurnamelabel.Name = "GDSurnamelabel";
            // 
            // ShowButton
            // 
            resources.ApplyResources(this.ShowButton, "ShowButton");
            this.ShowButton.Name = "ShowButton";
            this.ShowButton.Click += new System.EventHandler(this.ShowButton_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.label7.Click += new System.EventHandler(this.label7_Click);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.label12.Click += new System.EventHandler(this.label12_Click);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            this.label11.Click += new System.EventHandler(this.label11_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // PassportTextBox
            // 
            resources.ApplyResources(this.PassportTextBox, "PassportTextBox");
            this.PassportTextBox.Name = "PassportTextBox";
            this.PassportTextBox.TextChanged += new System.EventHandler(this.PassportTextBox_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // IDTextBox
            // 
            resources.ApplyResources(this.IDTextBox, "IDTextBox");
            this.IDTextBox.Name = "IDTextBox";
            this.IDTextBox.TextChanged += new System.EventHandler(this.componentChanged);
            // 
            // ComboBox_Country
            // 
            this.ComboBox_Country.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ComboBox_Country.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ComboBox_Country.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ComboBox_Country, "ComboBox_Country");
            this.ComboBox_Country.Name = "ComboBox_Country";
            this.ComboBox_Country.SelectedIndexChanged += new System.EventHandler(this.ComboBox_Country_SelectedIndexChanged);
            // 
            // NationalityLabel
            // 
            resources.ApplyResources(this.NationalityLabel, "NationalityLabel");
            this.NationalityLabel.Name = "NationalityLabel";
            this.NationalityLabel.Click += new System.EventHandler(this.NationalityLabel_Click);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            this.label13.Click += new System.EventHandler(this.label13_Click);
            // 
            // IDLabel
            // 
            resources.ApplyResources(this.IDLabel, "IDLabel");
            this.IDLabel.Name = "IDLabel";
            this.IDLabel.Click += new System.EventHandler(this.IDLabel_Click);
            // 
            // textBox_CarReg1
            // 
            resources.ApplyResources(this.textBox_CarReg1, "textBox_CarReg1");
            this.textBox_CarReg1.Name = "textBox_CarReg1";
            this.textBox_CarReg1.TextChanged += new System.EventHandler(this.textBox_CarReg1_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // SearchGroupBox
            // 
            this.SearchGroupBox.Controls.Add(this.buttonIsearch);
            this.SearchGroupBox.Controls.Add(this.GDFirstnameTxt);
            this.SearchGroupBox.Controls.Add(this.GDSurnameTxt);
            this.SearchGroupBox.Controls.Add(this.GDFirstNamelabel);
            this.SearchGroupBox.Controls.Add(this.GDSurnamelabel);
            resources.ApplyResources(this.SearchGroupBox, "SearchGroupBox");
            this.SearchGroupBox.Name = "SearchGroupBox";
            this.SearchGroupBox.TabStop = false;
            // 
            // buttonIsearch
            // 
            resources.ApplyResources(this.buttonIsearch, "buttonIsearch");
            this.buttonIsearch.BackColor = System.Drawing.SystemColors.Control;
            this.buttonIsearch.Name = "buttonIsearch";
            this.buttonIsearch.TabStop = false;
            this.toolTipImage.SetToolTip(this.buttonIsearch, resources.GetString("buttonIsearch.ToolTip"));
            this.buttonIsearch.UseVisualStyleBackColor = true;
            this.buttonIsearch.Click += new System.EventHandler(this.buttonIsearch_Click);
            // 
            // SaveCloseButton
            // 
            resources.ApplyResources(this.SaveCloseButton, "SaveCloseButton");
            this.SaveCloseButton.Name = "SaveCloseButton";
            this.SaveCloseButton.Click += new System.EventHandler(this.SaveCloseButton_Click);
            // 
            // FennolioAddress
            // 
            this.FennolioAddress.Address = "";
            resources.ApplyResources(this.FennolioAddress, "FennolioAddress");
            this.FennolioAddress.City = "";
            this.FennolioAddress.Code = "";
            this.FennolioAddress.CountryStr = "";
            this.FennolioAddress.Name = "FennolioAddress";
            this.FennolioAddress.Province = "";
            this.FennolioAddress.Load += new System.EventHandler(this.FennolioAddress_Load);

            // TitleComboBox
            // 
            this.TitleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TitleComboBox, "TitleComboBox");
            this.TitleComboBox.Name = "TitleComboBox";
            this.TitleComboBox.SelectedIndexChanged += new System.EventHandler(this.TitleComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // SpecRequirements
            // 
            resources.ApplyResources(this.SpecRequirements, "SpecRequirements");
            this.SpecRequirements.Name = "SpecRequirements";
            this.SpecRequirements.TextChanged += new System.EventHandler(this.SpecRequirements_TextChanged);
            // 
            // QuitButton
            // 
            resources.ApplyResources(this.QuitButton, "QuitButton");
            this.QuitButton.Name = "QuitButton";
            this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
            // 
            // WorkTelTextBox
            // 
            resources.ApplyResources(this.WorkTelTextBox, "WorkTelTextBox");
            this.WorkTelTextBox.Name = "WorkTelTextBox";
            this.WorkTelTextBox.TextChanged += new System.EventHandler(this.WorkTelTextBox_TextChanged);
            // 
            // WorkFaxTextBox
            // 
            resources.ApplyResources(this.WorkFaxTextBox, "WorkFaxTextBox");
            this.WorkFaxTextBox.Name = "WorkFaxTextBox";
            this.WorkFaxTextBox.TextChanged += new System.EventHandler(this.WorkFaxTextBox_TextChanged);
            // 
            // CelTextBox
            // 
            resources.ApplyResources(this.CelTextBox, "CelTextBox");
            this.CelTextBox.Name = "CelTextBox";
            this.CelTextBox.TextChanged += new System.EventHandler(this.CelTextBox_TextChanged);
            // 
            // SMSButton
            // 
            resources.ApplyResources(this.SMSButton, "SMSButton");
            this.SMSButton.Name = "SMSButton";
            this.SMSButton.Click += new System.EventHandler(this.SMSButton_Click);
            // 
            // ContactText2Label
            // 
            resources.ApplyResources(this.ContactText2Label, "ContactText2Label");
            this.ContactText2Label.Name = "ContactText2Label";
            this.ContactText2Label.Click += new System.EventHandler(this.ContactText2Label_Click);
            // 
            // ContactText2ComboBox
            // 
            this.ContactText2ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ContactText2ComboBox, "ContactText2ComboBox");
            this.ContactText2ComboBox.Name = "ContactText2ComboBox";
            this.ContactText2ComboBox.SelectedIndexChanged += new System.EventHandler(this.ContactText2ComboBox_SelectedIndexChanged);
            // 
            // ContactText1ComboBox
            // 
            this.ContactText1ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ContactText1ComboBox, "ContactText1ComboBox");
            this.ContactText1ComboBox.Name = "ContactText1ComboBox";
            this.ContactText1ComboBox.SelectedIndexChanged += new System.EventHandler(this.ContactText1ComboBox_SelectedIndexChanged);
            // 
            // ContactText1Label
            // 
            resources.ApplyResources(this.ContactText1Label, "ContactText1Label");
            this.ContactText1Label.Name = "ContactText1Label";
            this.ContactText1Label.Click += new System.EventHandler(this.ContactText1Label_Click);
            // 
            // EmailTextBox
            // 
            resources.ApplyResources(this.EmailTextBox, "EmailTextBox");
            this.EmailTextBox.Name = "EmailTextBox";
            this.EmailTextBox.TextChanged += new System.EventHandler(this.componentChanged);
            // 
            // SuhSearchContactForm
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.Closebutton;
            this.Controls.Add(this.QuitButton);
            this.Controls.Add(this.ContactText2Label);
            this.Controls.Add(this.ContactText2ComboBox);
            this.Controls.Add(this.EmailTextBox);
            this.Controls.Add(this.ContactText1ComboBox);
            this.Controls.Add(this.SMSButton);
            this.Controls.Add(this.WorkTelTextBox);
            this.Controls.Add(this.ContactText1Label);
            this.Controls.Add(this.WorkFaxTextBox);
            this.Controls.Add(this.CelTextBox);
            this.Controls.Add(this.SpecRequirements);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TitleComboBox);
            this.Controls.Add(this.SaveCloseButton);
            this.Controls.Add(this.SearchGroupBox);
            this.Controls.Add(this.textBox_CarReg1);
            this.Controls.Add(this.PassportTextBox);
            this.Controls.Add(this.IDTextBox);
            this.Controls.Add(this.ComboBox_Country);
            this.Controls.Add(this.NationalityLabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.IDLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.ShowButton);
            this.Controls.Add(this.UseButton);
            this.Controls.Add(this.ClearButton);
            this.Controls.Add(this.Closebutton);
            this.Controls.Add(this.ContactGroupBox);
            this.Controls.Add(this.FennolioAddress);
            
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhSearchContactForm";
            this.Load += new System.EventHandler(this.SuhSearchContactForm_Load);
            this.ContactGroupBox.ResumeLayout(false);
            this.SearchGroupBox.ResumeLayout(false);
            this.SearchGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Private Functions
        /// <summary>
        /// Perform the thr contact search
        /// </summary>
        /// <param name="showMessage"></param>
        private bool searchContact(bool showMessage)
        {
            // This rebuilds ContactListView from a single SQL query. It returns true when the last
            // row read has an ID above 0. Callers in this class ignore the result.
            int count = 0;
            int tableID = -1;
            string colVal = "";
            string strSQLStm = "";
            string strWhere = "";
            // With no database, or while updateDetails is filling the fields, the method returns
            // before touching the cursor or the list.
            if (!SdlDB.Active) return false;
            if (!mMaySearch) return false;
            // The current cursor is saved so it can be restored on the normal path.
            Cursor lSaveCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // The select list has ten columns, and the row loop below reads them by position. They
            // are: 0 ContactID, 1 title name, 2 Firstname, 3 Lastname, 4 IDNo, 5 cell number, 6
            // survey count, 7 RedFlag, 8 latest arrival date among active reservations, and 9 the
            // number of active reservations that are not no-shows.
            strSQLStm = "SELECT DISTINCT "
                + SdlCache.GetSharedTableName("SdContacts") + ".ContactID,"
                + SdlCache.GetSharedTableName("SdlTitles") + ".Name,"
                + SdlCache.GetSharedTableName("SdContacts") + ".Firstname,"
                + SdlCache.GetSharedTableName("SdContacts") + ".Lastname,"
                + SdlCache.GetSharedTableName("SdContacts") + ".IDNo,"
                + SdlCache.GetSharedTableName("SdContacts") + ".TelNumberCell,"
                + "(SELECT COUNT(*) FROM SdSurveys WITH (NOLOCK) WHERE SdSurveys.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID)," //a20160201_2
                + SdlCache.GetSharedTableName("SdContacts") + ".RedFlag,"
                + "(SELECT TOP 1 R.DateArrival FROM SdReservations R WITH (NOLOCK) WHERE R.IsActive =" + SdlDB.SQLBoolean(true) + "AND R.ReservationID in (select X.ReservationID from SxReservationContacts X where X.ContactID = " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID) ORDER BY R.DateArrival Desc) AS LastVisited,"
                + "(SELECT COUNT(*) FROM SxReservationContacts WITH (NOLOCK) WHERE SxReservationContacts.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID AND SxReservationContacts.ReservationID IN (SELECT ReservationID FROM SdReservations WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + "))" //a20160201_2
                + " FROM "
                + SdlCache.GetSharedTableName("SdContacts")
                + " LEFT OUTER JOIN "
                + SdlCache.GetSharedTableName("SdlTitles")
                + " ON "
                + SdlCache.GetSharedTableName("SdlTitles") + ".TitleID="
                + SdlCache.GetSharedTableName("SdContacts") + ".TitleID"
                + " LEFT OUTER JOIN "
                + SdlCache.GetSharedTableName("SlCountries") + " ON "
                + SdlCache.GetSharedTableName("SlCountries") + ".CountryID="
                + SdlCache.GetSharedTableName("SdContacts") + ".CountryID"
                + " LEFT OUTER JOIN  "
                + SdlCache.GetSharedTableName("SdAccounts") + " ON "
                + SdlCache.GetSharedTableName("SdContacts") + ".AccountID= "
                + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID"
                + " WHERE ";

            strWhere = "";
            // The base filter always excludes contacts with first name 'Blocked', surname 'Out of
            // Service', or ContactID 1.
            strWhere = SdlCache.GetSharedTableName("SdContacts")
                + ".Firstname <> 'Blocked' AND "
                + SdlCache.GetSharedTableName("SdContacts")
                + ".Lastname <> 'Out of Service' AND "
                + SdlCache.GetSharedTableName("SdContacts")
                + ".ContactID != " + 1;

            // Each non-blank name box adds a prefix match. For example, "Jo" adds Firstname LIKE
            // 'Jo%', and both boxes together must match.
            if (GDFirstnameTxt.Text.Trim() != "")
            {
                if (strWhere.Length > 0)
                    strWhere = strWhere + " AND ";
                strWhere = strWhere + SdlCache.GetSharedTableName("SdContacts")
                    + ".Firstname LIKE '" + GDFirstnameTxt.Text.Trim().Replace("'", "’") + "%'";
            }
            if (GDSurnameTxt.Text.Trim() != "")
            {
                if (strWhere.Length > 0)
                    strWhere = strWhere + " AND ";
                strWhere = strWhere + SdlCache.GetSharedTableName("SdContacts")
                    + ".Lastname LIKE '" + GDSurnameTxt.Text.Trim().Replace("'", "’") + "%'";
            }


            if (strWhere.Trim().Length <= 0)
            {
                Cursor.Current = lSaveCursor;
                if (showMessage)
                {
                    MessageBox.Show(this, SdlResources.getValue("strSpecifyCrit"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }

            // Only active contacts are returned, ordered by ContactID.
            strSQLStm = strSQLStm
                + strWhere + " AND "
                + SdlCache.GetSharedTableName("SdContacts")
                + ".IsActive=" + SdlDB.SQLBoolean(true)
                + " ORDER BY "
                + SdlCache.GetSharedTableName("SdContacts")
                + ".ContactID";
            try
            {
                // The ID of the currently selected row is remembered so it can be selected again
                // after the list is rebuilt.
                int Id = -1;
                if (ContactListView.SelectedItems.Count > 0)
                {
                    Id = (int)((ContactListView.SelectedItems[0].Tag));
                }
                DataTable subDS = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQLStm));// /a20160201_2
                // BeginUpdate holds off repainting while all the rows are cleared and re-added.
                ContactListView.BeginUpdate();
                ContactListView.Items.Clear();

                foreach (DataRow row in subDS.Rows)
                {
                    // The item's Tag keeps the ContactID. Every other handler reads the selected
                    // contact from that Tag.
                    tableID = SdlDB.SQLGetId(row[0]);//a20160201_2
                    ListViewItem item = new ListViewItem(SdlDB.SQLGetString(row[1]));//a20160201_2
                    colVal = SdlDB.SQLGetString(row[2]);//a20160201_2
                    item.SubItems.Add(colVal);
                    colVal = SdlDB.SQLGetString(row[3]);//a20160201_2
                    item.SubItems.Add(colVal);
                    colVal = SdlDB.SQLGetString(row[4]);//a20160201_2
                    item.SubItems.Add(colVal);
                    colVal = SdlDB.SQLGetString(row[5]);//a20160201_2
                    item.SubItems.Add(colVal);//Mobile
                    item.SubItems.Add(Convert.ToInt32(row[6]).ToString());//Surveys//a20160201_2
                    // RedFlag is shown as "Yes" or "No".
                    item.SubItems.Add(Convert.ToBoolean(row[7]) == false ? "No" : "Yes");//Black Listed//a20160201_2
                    // A value equal to SqlDateTime.MinValue is treated as no visit, and the cell
                    // is left blank.
                    if (SdlDB.SQLGetDateTime(row[8]) != SqlDateTime.MinValue)//a20160201_2
                    {
                        item.SubItems.Add(SdlDB.SQLGetDateTime(row[8]).ToShortDateString());//a20160201_2
                    }
                    else
                    {
                        item.SubItems.Add("");
                    }
                    item.SubItems.Add(Convert.ToInt32(row[9]).ToString());//Visits//a20160201_2
                    item.Tag = tableID;
                    ContactListView.Items.Add(item);
                    count++;
                }//end foreach

                ContactListView.EndUpdate();
                // Reselecting the remembered ID raises SelectedIndexChanged, which re-enables the
                // Show, Use and SMS buttons.
                if (Id > 0)
                {
                    foreach (ListViewItem item in ContactListView.Items)
                    {
                        if ((int)item.Tag == Id)
                        {
                            item.Selected = true;
                            item.Focused = true;
                            break;
                        }
                    }
                }
                // When there are no rows, tableID is reset to -1 so the method returns false. The
                // "no results" message appears only when showMessage is true.
                if (count <= 0)
                {
                    tableID = -1;
                    if (showMessage)
                    {
                        MessageBox.Show(this, SdlResources.getValue("strErrNoResults"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    // The list is re-enabled here because ClearButton_Click disables it.
                    ContactListView.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown wrapped in a localised "could not get information"
                // message, with the original exception kept as the inner exception.
                throw new Exception(SdlResources.getValue("strNotGetInfo"), ex);
            }
            Cursor.Current = lSaveCursor;

            if (tableID > 0)
            {
                return true;
            }
            return false;
        }

        #endregion Private Functions

        #region Event Handlers
        /// <summary>
        /// When the owning form's Name is "ShRESForm", a double-click opens the contact details.
        /// Otherwise it saves and closes.
        /// </summary>
        private void ContactListView_DoubleClick(object sender, System.EventArgs e)
        {
            if (base.Owner != null && base.Owner.Name == "ShRESForm")
            {
                ShowButton.PerformClick();
            }
            else
            {
                SaveCloseButton.PerformClick();
            }
        }
        private void ContactListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The enum's zero value is used as the default sort type. Only column index 7 is
            // sorted as a bit column.
            FennolioListViewSorterClass.dataType dT = 0;

            if (e.Column == 7)
            {
                dT=FennolioListViewSorterClass.dataType.bit;
            }

            FennolioListViewSorterClass.SortListView(sender, e.Column,dT);
        }
        /// <summary>
        /// Event handler called when the Clear button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearButton_Click(object sender, System.EventArgs e)
        {
            // Clearing resets every field and empties the list. It also re-enables the name boxes
            // that ContactListView_Click disabled.
            clearAll(true);
            GDFirstnameTxt.Enabled = true;
            GDFirstnameTxt.Focus();
            GDSurnameTxt.Enabled = true;
        }
        /// <summary>
        /// With isButton false, as called from updateDetails when nothing is selected, the list and
        /// its buttons are left untouched. Clearing the name boxes raises componentChanged, and
        /// with both boxes empty no search runs.
        /// </summary>
        private void clearAll(bool isButton)
        {
            PassportTextBox.Text = "";
            IDTextBox.Text = "";
            textBox_CarReg1.Text = "";
            SpecRequirements.Text = "";
            loadCountry(-1);
            loadContactText1(-1);
            loadContactText2(-1);

            TitleComboBox.SelectedValue = (int)mActiveVenue.DefaultTitleID;
            FennolioAddress.initialiseComponent(SdlDB.DBServer.LoadContact(-1), FennolioAddress.AddressType.contactPostal);
            EmailTextBox.Text = "";
            GDFirstnameTxt.Text = "";
            GDSurnameTxt.Text = "";
            CelTextBox.Text = "";
            WorkTelTextBox.Text = "";
            WorkFaxTextBox.Text = "";
            GDSurnameTxt.Focus();
            if (isButton)
            {
                ContactListView.Items.Clear();
                ContactListView.Enabled = false;
                // This chained assignment disables all three row-dependent buttons in one
                // statement.
                ShowButton.Enabled = UseButton.Enabled = SMSButton.Enabled = false;
                UseButton.Enabled = false;
            }
        }
        /// <summary>
        /// Event handler called when a character is entered into the any of the first
        /// four search txt boxes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void componentChanged(object sender, System.EventArgs e)
        {
            // This handler is wired to the TextChanged events of the first name, surname, ID and
            // email boxes. It re-runs the search. Use is enabled when the surname has at least two
            // trimmed characters, even with no row selected, so Use can then save a new contact.
            doSearch();
            if (GDSurnameTxt.Text.Trim().Length > 1)
            {
                UseButton.Enabled = true;
            }
            else
            {
                if (ContactListView.SelectedItems.Count <= 0)
                {
                    UseButton.Enabled = false;
                }
            }
        }
        /// <summary>
        /// The search runs only when getImputLenght allows it. Otherwise the Show, Use and SMS
        /// buttons are disabled.
        /// </summary>
        private void doSearch()
        {
            if (getImputLenght())
            {
                searchContact(false);
            }
            else
            {
                ShowButton.Enabled = UseButton.Enabled = SMSButton.Enabled = false;
                UseButton.Enabled = false;
            }
        }
        /// <summary>
        /// Method to determine if there is enough incimtaion in the various search boxes 
        /// to allow an AND on all of them. Enough as in more than one character in the boxs
        /// </summary>
        /// <returns></returns>
        private bool getImputLenght()
        {
            // Each name box with at least two trimmed characters adds 2, and any total above 1
            // passes, so one qualifying box is enough. For example, "J" and "Sm" give 0 + 2 = 2,
            // which is true, while "J" and "S" give 0, which is false.
            int counter = 0;
            counter = counter + ((GDFirstnameTxt.Text.Trim().Length > 1) ? 2 : 0)
                + ((GDSurnameTxt.Text.Trim().Length > 1) ? 2 : 0);
            if (counter > 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Event handler called when  a contact is selected from the drop down list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContactListView_Click(object sender, EventArgs e)
        {
            // After the selected contact is loaded, the name boxes are disabled so they cannot be
            // edited until Clear enables them again.
            updateDetails();
            GDFirstnameTxt.Enabled = false;
            GDSurnameTxt.Enabled = false;
        }

        /// <summary>
        /// The Show, Use and SMS buttons are enabled exactly when a row is selected.
        /// </summary>
        private void ContactListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ContactListView.SelectedItems.Count > 0)
            {
                ShowButton.Enabled = UseButton.Enabled = SMSButton.Enabled = true;
            }
            else
            {
                ShowButton.Enabled = UseButton.Enabled = SMSButton.Enabled = false;
            }
        }

        /// <summary>
        /// Event handler called when the More button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowButton_Click(object sender, System.EventArgs e)
        {
            // This opens the selected contact in a modal SuhContact window. TopMost is turned off
            // first so the child window can sit above this one, and turned back on afterwards. It
            // then reloads the details and re-runs the search so that edits made in the child
            // appear in the list.
            Cursor.Current = Cursors.WaitCursor;
            ShowButton.Enabled = false;
            if (ContactListView.SelectedItems.Count > 0)
            {
                mCustID = (int)(ContactListView.SelectedItems[0].Tag);
                this.TopMost = false;
                SuhContact ci = new SuhContact(mCustID); ci.BringToFront(); ci.TopMost = true; ci.ShowDialog();
                ShowButton.Enabled = true;
                BringToFront();
                this.TopMost = true;
                updateDetails();
                doSearch();
                if (GDSurnameTxt.Text.Trim().Length > 1)
                {
                    UseButton.Enabled = true;
                }
                else
                {
                    if (ContactListView.SelectedItems.Count <= 0)
                    {
                        UseButton.Enabled = false;
                    }
                }
            }
            // The cursor is reset to the default even when no row was selected.
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Method to save the information of the selected contact
        /// </summary>
        /// <returns></returns>
        private bool saveContactInfo()
        {
            // An empty surname stops the save, shows a message and moves focus to the surname box.
            if (string.IsNullOrEmpty(GDSurnameTxt.Text))
            {
                MessageBox.Show("Please enter a contact surname !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                GDSurnameTxt.Focus();
                return false;
            }

            // With no selection the ID stays -1, so LoadContact gives an empty contact and a new
            // record is saved. With a row selected, that existing contact is updated.
            int ContactID = -1;
            string remarks = String.Empty;
            if (ContactListView.SelectedItems.Count > 0)
            {
                ContactID = (int)(ContactListView.SelectedItems[0].Tag);
            }
            SdlContact aContact = SdlDB.DBServer.LoadContact(ContactID);

            // This confirmation appears only when AddToAccountID is set and the contact already
            // has an account. Answering anything other than Yes cancels the save.
            if (AddToAccountID > 0 && aContact.accountID>0)
            {
                if(MessageBox.Show(this, 
                    "This contact is already in use and cannot be used on more than one Company.\n\nContinuing will remove the contact from '" 
                    + JalvaVel.SdlCache.GetAccountName(aContact.accountID) + "' and add it to '" + JalvaVel.SdlCache.GetAccountName(AddToAccountID) + "'.\n\nContinue ?",
                    "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return false;
                }
            }

            // The old comment is kept so that a change to it can be logged after saving.
            remarks = aContact.Comment;
            aContact.Firstname = GDFirstnameTxt.Text.Trim();
            aContact.Lastname = GDSurnameTxt.Text.Trim();

            aContact.PassportNo = PassportTextBox.Text.Trim();
            aContact.TelNumberCell = CelTextBox.Text.Trim();
            aContact.TelNumberWork = WorkTelTextBox.Text.Trim();
            aContact.FaxNumberWork = WorkFaxTextBox.Text.Trim();

            aContact.IDNo = IDTextBox.Text.Trim();
            aContact.CarRegistration1 = textBox_CarReg1.Text.Trim();

            aContact.Comment = SpecRequirements.Text.Trim();

            if (aContact.ContactID <= 0)
            {
                aContact.ContactFlag = 17;// add fast
            }
            // When no title is selected, the venue default is used.
            if (TitleComboBox.SelectedValue != null)
            {
                aContact.TitleID = int.Parse((TitleComboBox.SelectedValue.ToString()));
            }
            else
            {
                aContact.TitleID = mActiveVenue.DefaultTitleID;
            }
            if(mAccountTypeID != -1)
            {
                aContact.ContactTypeID = mAccountTypeID;
            }
            // The postal country is looked up by the name held in the address control. CountryID
            // is set separately from ComboBox_Country further down.
            aContact.AddressPostalCntryID = SdlCache.CountryGet(FennolioAddress.CountryStr).ID;
            aContact.AddressPostalProv = FennolioAddress.Province;
            aContact.AddressPostalCity = FennolioAddress.City;
            aContact.AddressPostalAddress = FennolioAddress.Address;
            aContact.AddressPostalCode = FennolioAddress.Code;

            aContact.EmailAddress = EmailTextBox.Text.Trim();

            // The lookup combo boxes hold ContactTextStruct items, which is why the selected item
            // is cast before its mID is read.
            if (ContactText1ComboBox.SelectedItem != null)
            {
                ContactTextStruct selected = (ContactTextStruct)ContactText1ComboBox.SelectedItem;
                aContact.ContactText1ID = selected.mID;
            }
            if(ContactText2ComboBox.SelectedItem != null)
            {
                ContactTextStruct selected = (ContactTextStruct)ContactText2ComboBox.SelectedItem;
                aContact.ContactText2ID = selected.mID;
            }
            if(ComboBox_Country.SelectedItem != null)
            {
                ContactTextStruct selected = (ContactTextStruct)ComboBox_Country.SelectedItem;
                aContact.CountryID = selected.mID;
            }

            // The contact is passed by ref, and mCustID is read from it once the save succeeds.
            bool saveok = SdlDB.DBServer.SaveContact(ref aContact, SdlCache.ActiveUserID);
            if (saveok)
            {
                mCustID = aContact.ContactID;
                // When the comment has changed, the remarks are updated and an activity entry
                // records both the old and the new text.
                if (aContact.Comment != remarks)
                {
                    SdlDB.DBServer.UpdateContactRemarks(aContact, remarks);
                    SdlDB.DBServer.AddActivity("User changed contact special requirements from " + remarks + " to " + aContact.Comment,
                    ActivityCategory.activityResBookSpecRemarkChanged, mCustID, SdlCache.ActiveUserID);
                }
            }
            return saveok;
        }

        /// <summary>
        /// Event handler called when the use button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UseButton_Click(object sender, System.EventArgs e)
        {
            // MakeRes becomes true, and the dialog closes, only when the save succeeds.
            if (saveContactInfo())
            {
                makeRes = true;
                this.Close();
            }
        }
        /// <summary>
        /// Event handler called when the save button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Click(object sender, System.EventArgs e)
        {
            // After a successful save the list is searched again and its first row is selected.
            if (saveContactInfo())
            {
                doSearch();
                if (ContactListView.Items.Count > 0)
                {
                    ContactListView.Items[0].Selected = true;
                }
            }
        }
        /// <summary>
        /// Save and close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveCloseButton_Click(object sender, System.EventArgs e)
        {
            // In wizard mode, the Next step requires both name boxes to be non-empty before
            // anything is saved.
            if (SaveCloseButton.Text == "Next >")
            {
                if (GDFirstnameTxt.Text == "" || GDSurnameTxt.Text == "")
                {
                    MessageBox.Show("Please enter a contact name and surname !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            if (saveContactInfo())
            {
                this.Close();
            }
        }
        /// <summary>
        /// Close without selecting a contact
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Closebutton_Click(object sender, System.EventArgs e)
        {
            // Setting CustID to 0 tells the caller that no contact was chosen.
            mCustID = 0;
            this.Close();
        }
        /// <summary>
        /// Cet info for the selected contact
        /// </summary>
        private void updateDetails()
        {
            // When nothing is selected, the fields are cleared but the list is kept.
            if (ContactListView.SelectedItems.Count <= 0)
            {
                clearAll(false);
                return;
            }
            int lCustID = (int)(ContactListView.SelectedItems[0].Tag);
            if (lCustID > 0)
            {
                // Searching is suspended while the name boxes are filled, so their TextChanged
                // events do not rebuild the list and drop the selection.
                mMaySearch = false;
                SdlContact aContact = SdlDB.DBServer.LoadContact(lCustID);

                GDFirstnameTxt.Text = aContact.Firstname;
                GDSurnameTxt.Text = aContact.Lastname;

                PassportTextBox.Text = aContact.PassportNo;
                CelTextBox.Text = aContact.TelNumberCell;
                WorkTelTextBox.Text = aContact.TelNumberWork;
                WorkFaxTextBox.Text = aContact.FaxNumberWork;

                IDTextBox.Text = aContact.IDNo;
                textBox_CarReg1.Text = aContact.CarRegistration1;

                SpecRequirements.Text = aContact.Comment;
                TitleComboBox.SelectedValue = aContact.TitleID;
                FennolioAddress.initialiseComponent(aContact, FennolioAddress.AddressType.contactPostal);
                EmailTextBox.Text = aContact.EmailAddress;
                loadContactText1(aContact.ContactText1ID);
                loadContactText2(aContact.ContactText2ID);
                loadCountry(aContact.CountryID);
                mMaySearch = true;
            }
        }
        /// <summary>
        /// Method to load the countries 
        /// </summary>
        /// <param name="countryNameID"></param>
        private void loadCountry(int countryNameID)
        {
            // This rebuilds the country list, skipping IDs below 0, and selects the entry matching
            // countryNameID. If none matches, the first item is selected.
            if (SdlCache.Countries == null)
                return;
            ComboBox_Country.BeginUpdate();
            ComboBox_Country.Items.Clear();
            ContactTextStruct entry;
            foreach (SdlCountry country in SdlCache.Countries)
            {
                if (country.ID > -1)
                {
                    entry.mID = country.ID; entry.mDesc = country.Name;
                    ComboBox_Country.Items.Add(entry);
                    // Selecting by value works because the boxed struct compares equal to the
                    // stored copy field by field.
                    if (entry.mID == countryNameID)
                    {
                        ComboBox_Country.SelectedItem = entry;
                    }
                }
            }
            // This fallback applies when countryNameID, such as -1, matched no entry.
            if (ComboBox_Country.SelectedItem == null && ComboBox_Country.Items.Count > 0)
                ComboBox_Country.SelectedItem = ComboBox_Country.Items[0];
            ComboBox_Country.EndUpdate();
        }
        /// <summary>
        /// Method to load the contact text 1's 
        /// </summary>
        /// <param name="contactText1ID"></param>
        private void loadContactText1(int contactText1ID)
        {
            // Only active entries are listed, and the one matching contactText1ID is selected.
            if (SdlCache.ContactText1s == null)
                return;
            ContactText1ComboBox.BeginUpdate();
            ContactText1ComboBox.Items.Clear();
            ContactTextStruct entry;
            foreach (SdlContactText1 contactText in SdlCache.ContactText1s)
            {
                if (contactText.IsActive == true)
                {
                    entry.mID = contactText.ContactText1ID; entry.mDesc = contactText.Name;
                    ContactText1ComboBox.Items.Add(entry);
                    if (entry.mID == contactText1ID)
                    {
                        ContactText1ComboBox.SelectedItem = entry;
                    }
                }
            }
            // A SelectedIndex of 0 or less also covers the no-match case (-1). Setting index 0
            // when it is already 0 changes nothing.
            if (ContactText1ComboBox.SelectedIndex <= 0 && ContactText1ComboBox.Items.Count > 0)
                ContactText1ComboBox.SelectedIndex = 0;
            ContactText1ComboBox.EndUpdate();
        }
        /// <summary>
        /// Method to load the contact text 2's 
        /// </summary>
        /// <param name="contactText2ID"></param>
        private void loadContactText2(int contactText2ID)
        {
            // This works like loadContactText1, but for the second venue-defined contact text
            // list.
            if (SdlCache.ContactText2s == null)
                return;
            ContactText2ComboBox.BeginUpdate();
            ContactText2ComboBox.Items.Clear();
            ContactTextStruct entry;
            foreach (SdlContactText2 contactText in SdlCache.ContactText2s)
            {
                if (contactText.IsActive == true)
                {
                    entry.mID = contactText.ContactText2ID; entry.mDesc = contactText.Name;
                    ContactText2ComboBox.Items.Add(entry);
                    if (entry.mID == contactText2ID)
                    {
                        ContactText2ComboBox.SelectedItem = entry;
                    }
                }
            }
            // The same fallback as in loadContactText1 applies: with no match, the first entry is
            // selected.
            if (ContactText2ComboBox.SelectedIndex <= 0 && ContactText2ComboBox.Items.Count > 0)
                ContactText2ComboBox.SelectedIndex = 0;
            ContactText2ComboBox.EndUpdate();
        }
        /// <summary>
        /// Method to take care of the quit button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuitButton_Click(object sender, EventArgs e)
        {
            // CustID -2 tells the caller the user quit the wizard, as distinct from 0 for
            // Back/Close.
            mCustID = -2;
            this.Close();
        }
        /// <summary>
        /// Event handler for sending SMS to contact
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SMSButton_Click(object sender, EventArgs e)
        {
            // This opens the SMS dialog for the selected contact. It also records that contact's
            // ID in mCustID.
            if (ContactListView.SelectedItems.Count > 0)
            {
                mCustID = (int)(ContactListView.SelectedItems[0].Tag);
                FennolioSendSMS fse = new FennolioSendSMS(mCustID);
                fse.ShowDialog(this);
            }
        }

        /// <summary>
        /// The current name, ID, passport and country are passed to SuhSearchBilkersForm. Empty
        /// strings and a country ID of 0 are passed when those fields are not set.
        /// </summary>
        private void buttonIsearch_Click(object sender, EventArgs e)
        {
            string lfirstName = "";
            string lSurname = "";
            string lId = "";
            string lPassport = "";
			int lnationlID = 0;
            if(GDFirstnameTxt.Text != "")
            {
                lfirstName = GDFirstnameTxt.Text;
            }
            if(GDSurnameTxt.Text != "")
            {
                lSurname = GDSurnameTxt.Text;
            }
            if(IDTextBox.Text != "")
            {
                lId = IDTextBox.Text;
            }
            if(PassportTextBox.Text != "")
            {
                lPassport = PassportTextBox.Text;
            }
            if(ComboBox_Country.SelectedItem != null)
            {
                lnationlID = ((ContactTextStruct)ComboBox_Country.SelectedItem).mID;
            }

            SuhSearchBilkersForm browseBillerDB = new SuhSearchBilkersForm(lfirstName, lSurname, lId, lPassport, lnationlID);
            
            browseBillerDB.ShowDialog(this);
        }

        private void ContactText2ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void labelPostal_Click(object sender, EventArgs e)
        {

        }

        private void ContactText1ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void WorkTelTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void ContactText1Label_Click(object sender, EventArgs e)
        {

        }

        private void WorkFaxTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void SpecRequirements_TextChanged(object sender, EventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void TitleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void textBox_CarReg1_TextChanged(object sender, EventArgs e)
        {

        }

        private void PassportTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void ComboBox_Country_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        private void NationalityLabel_Click(object sender, EventArgs e)
        {

        }

        private void label13_Click(object sender, EventArgs e)
        {

        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void IDLabel_Click(object sender, EventArgs e)
        {

        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        private void label12_Click(object sender, EventArgs e)
        {

        }

        private void ContactGroupBox_Enter(object sender, EventArgs e)
        {

        }

        private void ContactText2Label_Click(object sender, EventArgs e)
        {

        }

        private void CelTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void label11_Click(object sender, EventArgs e)
        {

        }

        private void FennolioAddress_Load(object sender, EventArgs e)
        {

        }
        #endregion
        /// <summary>
        /// This is the item type used by the country and contact-text combo boxes, pairing an ID
        /// with the text shown in the list.
        /// </summary>
        private struct ContactTextStruct
        {
            public int mID;
            public string mDesc;
            /// <summary>
            /// The combo box displays each item through ToString, so mDesc is the visible text.
            /// </summary>
            public override string ToString()
            {
                return mDesc;
            }
        }
    }
}
