/*
 * A WinForms user control for editing one address (street text, code, country, province and city)
 * stored on a contact, account or venue record. AddressType selects both which record is used and
 * which of its property sets (home, work or postal) is read and written. initialise binds country,
 * street and code to the record through data binding and copies the city and province text. The
 * selection handlers then rebuild the dependent lists: a country change refills the province list
 * (or the city list directly when the country has no divisions), a province change refills the
 * city list, and checkCity adds the stored city when it is missing from the list. Province and
 * city are not bound in most cases, so the handlers and the Leave event copy them back to the
 * record by hand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Fixed at 280 wide; height is 125 with the street box shown and 86 with it hidden. The height
    /// changes only through the initialiseComponent overloads that take hideAddress.
    /// </summary>
    public class FennolioAddress : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Numbering starts at 1, so default(AddressType) is 0 and matches no member; code that
        /// switches on it would fall through every case. Accounts and venues have no home variant,
        /// so passing contactHome with an account or venue binds nothing.
        /// </summary>
        public enum AddressType { contactHome=1, contactWork=2, contactPostal=3, accountWork=4, accountPostal=5, venueWork=6, venuePostal=7 };
        private System.Windows.Forms.Label AddrLabel;
        private System.Windows.Forms.TextBox AddrTextBox;
        /// <summary>
        /// Passes straight through to the text box with no checks. The same pattern is used for
        /// Code, CountryStr, Province and City.
        /// </summary>
        public string Address
        {
            get { return AddrTextBox.Text; }
            set { AddrTextBox.Text = value; }
        }
        private System.Windows.Forms.TextBox CodetextBox;
        public string Code
        {
            get { return CodetextBox.Text; }
            set { CodetextBox.Text = value; }
        }
        private System.Windows.Forms.ComboBox CitycomboBox;
        private System.Windows.Forms.ComboBox ProvincecomboBox;
        private System.Windows.Forms.ComboBox CountrycomboBox;
        /// <summary>
        /// The country combo is a DropDownList, so the text set here can only match an existing
        /// list item; it cannot add free text.
        /// </summary>
        public string CountryStr
        {
            get { return CountrycomboBox.Text; }
            set { CountrycomboBox.Text = value; }
        }
        public string Province
        {
            get { return ProvincecomboBox.Text; }
            set { ProvincecomboBox.Text = value; }
        }
        public string City
        {
            get { return CitycomboBox.Text; }
            set { CitycomboBox.Text = value; }
        }
        private System.Windows.Forms.Label CountryLabel;
        private System.Windows.Forms.Label ProvLabel;
        private System.Windows.Forms.Label CityLabel;
        private System.Windows.Forms.Label Codelabel;
        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Stays contactHome until initialise sets it. Every handler switches on it to choose which
        /// record property to use.
        /// </summary>
        AddressType mAddressType = AddressType.contactHome;

        /// <summary>
        /// Only the record that matches mAddressType is assigned by initialise; the other two keep
        /// any earlier value. Each handler checks its record for null, because the handlers can run
        /// before any record is set.
        /// </summary>
        SdlContact mContact;
        SdlAccount mAccount;
        SdlVenueInfo mVenueInfo;



        /// <summary>
        /// With SdlDB.Active false, the country list has no data source and the text boxes get no
        /// input rules, so the control shows empty lists.
        /// </summary>
        public FennolioAddress()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // The country DataSource has to be in place before initialise adds the SelectedValue
            // binding; otherwise the record's country ID has no item to select.
            if (SdlDB.Active)
            {
                CountrycomboBox.DataSource = SdlCache.Countries;
                // Both the street and code limits come from the SdContacts home-address columns,
                // whatever kind of record is bound later.
                FennolioValidateText.initialise(AddrTextBox, SdlCache.UIColumnLength("SdContacts", "AddressHomeAddress"), "a-z,A-Z,0-9, ,,,’,`,´,',(,),.,#,:,/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                FennolioValidateText.initialise(CodetextBox, SdlCache.UIColumnLength("SdContacts", "AddressHomeCode"), "a-z,A-Z,0-9, ,,,’,`,´,',(,),.,#,:,/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            }
        }

        /// <summary>
        /// Performs the same setup as the parameterless constructor, then binds the contact at once
        /// under the given address type.
        /// </summary>
        public FennolioAddress(SdlContact pContact, AddressType pAddressType)
        {
            InitializeComponent();
            if (SdlDB.Active)
            {
                CountrycomboBox.DataSource = SdlCache.Countries;
                FennolioValidateText.initialise(AddrTextBox, SdlCache.UIColumnLength("SdContacts", "AddressHomeAddress"), "a-z,A-Z,0-9, ,,,’,`,´,',(,),.,#,:,/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                FennolioValidateText.initialise(CodetextBox, SdlCache.UIColumnLength("SdContacts", "AddressHomeCode"), "a-z,A-Z,0-9, ,,,’,`,´,',(,),.,#,:,/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            }
            // The bool from initialise is discarded; a null contact or an inactive database simply
            // leaves the control unbound.
            initialise(pContact, null, null, pAddressType);
        }

        /// <summary>
        /// Account version of the binding constructor. It uses the same SdContacts column lengths
        /// as the contact version.
        /// </summary>
        public FennolioAddress(SdlAccount pAccount, AddressType pAddressType)
        {
            InitializeComponent();
            if (SdlDB.Active)
            {
                CountrycomboBox.DataSource = SdlCache.Countries;
                FennolioValidateText.initialise(AddrTextBox, SdlCache.UIColumnLength("SdContacts", "AddressHomeAddress"), "a-z,A-Z,0-9, ,,,’,`,´,',(,),.,#,:,/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                FennolioValidateText.initialise(CodetextBox, SdlCache.UIColumnLength("SdContacts", "AddressHomeCode"), "a-z,A-Z,0-9, ,,,’,`,´,',(,),.,#,:,/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            }
            initialise(null, pAccount, null, pAddressType);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the base control also disposes the child controls in Controls; components
            // holds nothing here.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioAddress));
            this.CodetextBox = new System.Windows.Forms.TextBox();
            this.CitycomboBox = new System.Windows.Forms.ComboBox();
            this.ProvincecomboBox = new System.Windows.Forms.ComboBox();
            this.CountrycomboBox = new System.Windows.Forms.ComboBox();
            this.Codelabel = new System.Windows.Forms.Label();
            this.AddrLabel = new System.Windows.Forms.Label();
            this.CountryLabel = new System.Windows.Forms.Label();
            this.ProvLabel = new System.Windows.Forms.Label();
            this.CityLabel = new System.Windows.Forms.Label();
            this.AddrTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // CodetextBox
            // 
            resources.ApplyResources(this.CodetextBox, "CodetextBox");
            this.CodetextBox.Name = "CodetextBox";
            this.CodetextBox.TextChanged += new System.EventHandler(this.CodetextBox_TextChanged);
            // 
            // CitycomboBox
            // 
            resources.ApplyResources(this.CitycomboBox, "CitycomboBox");
            this.CitycomboBox.Name = "CitycomboBox";
            this.CitycomboBox.SelectedIndexChanged += new System.EventHandler(this.CitycomboBox_SelectedIndexChanged);
            // 
            // ProvincecomboBox
            // 
            resources.ApplyResources(this.ProvincecomboBox, "ProvincecomboBox");
            this.ProvincecomboBox.Name = "ProvincecomboBox";
            this.ProvincecomboBox.SelectedIndexChanged += new System.EventHandler(this.ProvincecomboBox_SelectedIndexChanged);
            // 
            // CountrycomboBox
            // 
            this.CountrycomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.CountrycomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.CountrycomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.CountrycomboBox, "CountrycomboBox");
            this.CountrycomboBox.Name = "CountrycomboBox";
            this.CountrycomboBox.SelectedIndexChanged += new System.EventHandler(this.CountrycomboBox_SelectedIndexChanged);
            // 
            // Codelabel
            // 
            resources.ApplyResources(this.Codelabel, "Codelabel");
            this.Codelabel.Name = "Codelabel";
            // 
            // AddrLabel
            // 
            resources.ApplyResources(this.AddrLabel, "AddrLabel");
            this.AddrLabel.Name = "AddrLabel";
            // 
            // CountryLabel
            // 
            resources.ApplyResources(this.CountryLabel, "CountryLabel");
            this.CountryLabel.Name = "CountryLabel";
            // 
            // ProvLabel
            // 
            resources.ApplyResources(this.ProvLabel, "ProvLabel");
            this.ProvLabel.Name = "ProvLabel";
            // 
            // CityLabel
            // 
            resources.ApplyResources(this.CityLabel, "CityLabel");
            this.CityLabel.Name = "CityLabel";
            // 
            // AddrTextBox
            // 
            this.AddrTextBox.AcceptsReturn = true;
            resources.ApplyResources(this.AddrTextBox, "AddrTextBox");
            this.AddrTextBox.Name = "AddrTextBox";
            this.AddrTextBox.TextChanged += new System.EventHandler(this.AddrTextBox_TextChanged);
            // 
            // FennolioAddress
            // 
            this.Controls.Add(this.CountrycomboBox);
            this.Controls.Add(this.CountryLabel);
            this.Controls.Add(this.ProvincecomboBox);
            this.Controls.Add(this.CitycomboBox);
            this.Controls.Add(this.CodetextBox);
            this.Controls.Add(this.AddrTextBox);
            this.Controls.Add(this.ProvLabel);
            this.Controls.Add(this.CityLabel);
            this.Controls.Add(this.AddrLabel);
            this.Controls.Add(this.Codelabel);
            this.MaximumSize = new System.Drawing.Size(280, 125);
            this.MinimumSize = new System.Drawing.Size(280, 125);
            this.Name = "FennolioAddress";
            resources.ApplyResources(this, "$this");
            this.Leave += new System.EventHandler(this.FennolioAddress_Leave);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Checks only the province and city text. It stops at the first failure, so the user gets
        /// one error message, with focus and selection on the bad field. The result is true only
        /// when both fields pass.
        /// </summary>
        public bool doValidation()
        {
            // This character list differs from the one given to the street and code boxes; for
            // example, it allows '&', '-' and '+'.
            if (!FennolioValidateText.validateText(ProvincecomboBox.Text, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü"))
            {
                MessageBox.Show(this, SdlResources.getValue("strInvalidCharField"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProvincecomboBox.Focus();
                ProvincecomboBox.SelectAll();
                return false;
            }
            if (!FennolioValidateText.validateText(CitycomboBox.Text, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü"))
            {
                MessageBox.Show(this, SdlResources.getValue("strInvalidCharField"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                CitycomboBox.Focus();
                CitycomboBox.SelectAll();
                return false;
            }
            return true;
        }
        /// <summary>
        /// ComboBox has no ReadOnly property, so the three combos are disabled instead; the text
        /// boxes stay enabled so their text can still be selected and copied.
        /// </summary>
        public void ReadOnly(bool pReadOnly)
        {
            CountrycomboBox.Enabled = !(pReadOnly);
            ProvincecomboBox.Enabled = !(pReadOnly);
            CitycomboBox.Enabled = !(pReadOnly);
            AddrTextBox.ReadOnly = pReadOnly;
            CodetextBox.ReadOnly = pReadOnly;
        }

        /// <summary>
        /// Defaults to the full 125-high layout with the street box shown.
        /// </summary>
        public void initialiseComponent(SdlContact pContact, AddressType pAddressType)
        {
            initialiseComponent(pContact, pAddressType, false);

        }

        /// <summary>
        /// Sets the layout before binding the contact. Minimum and maximum size are both pinned to
        /// the new height, so the container cannot resize the control.
        /// </summary>
        public void initialiseComponent(SdlContact pContact, AddressType pAddressType, bool hideAddress)
        {
            // Hiding the street also turns province and city into DropDownList, so only list items
            // can be picked. A later country selection replaces these styles with Simple or
            // DropDown, so the restriction lasts only until the country handler runs.
            if (hideAddress)
            {
                this.MinimumSize = new System.Drawing.Size(280, 86);
                this.MaximumSize = new System.Drawing.Size(280, 86);
                this.Height = 86;
                AddrLabel.Visible = false;
                AddrTextBox.Visible = false;
                this.CitycomboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                this.ProvincecomboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            else
            {
                // Restores the editable DropDown style and the 125 height, undoing any earlier
                // hidden-address call on the same instance.
                this.MinimumSize = new System.Drawing.Size(280, 125);
                this.MaximumSize = new System.Drawing.Size(280, 125);
                this.Height = 125;
                AddrLabel.Visible = true;
                AddrTextBox.Visible = true;
                this.CitycomboBox.DropDownStyle = ComboBoxStyle.DropDown;
                this.ProvincecomboBox.DropDownStyle = ComboBoxStyle.DropDown;
            }
            // Contact, account and venue are passed by position; here only the contact slot is
            // filled.
            initialise(pContact, null, null, pAddressType);

        }

        /// <summary>
        /// Venue version of the layout-and-bind overload. The layout handling matches the contact
        /// version.
        /// </summary>
        public void initialiseComponent(SdlVenueInfo pVenue, AddressType pAddressType, bool hideAddress)
        {
            if (hideAddress)
            {
                this.MinimumSize = new System.Drawing.Size(280, 86);
                this.MaximumSize = new System.Drawing.Size(280, 86);
                this.Height = 86;
                AddrLabel.Visible = false;
                AddrTextBox.Visible = false;
                this.CitycomboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                this.ProvincecomboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            else
            {
                this.MinimumSize = new System.Drawing.Size(280, 125);
                this.MaximumSize = new System.Drawing.Size(280, 125);
                this.Height = 125;
                AddrLabel.Visible = true;
                AddrTextBox.Visible = true;
                this.CitycomboBox.DropDownStyle = ComboBoxStyle.DropDown;
                this.ProvincecomboBox.DropDownStyle = ComboBoxStyle.DropDown;
            }
            initialise(null, null, pVenue, pAddressType);

        }

        /// <summary>
        /// Changes no layout, so the control keeps whatever size and combo styles the last call or
        /// the designer left.
        /// </summary>
        public void initialiseComponent(SdlAccount pAccount, AddressType pAddressType)
        {
            initialise(null, pAccount, null, pAddressType);

        }

        /// <summary>
        /// Returns true only when the database is active and the record passed for the chosen type
        /// is non-null. mAddressType is updated even when nothing is bound, so the handlers switch
        /// to the new type immediately. A record passed in the wrong slot for the type is ignored:
        /// for example, venueWork with only pContact set stores null in mVenueInfo and returns
        /// false.
        /// </summary>
        private bool initialise(SdlContact pContact, SdlAccount pAccount, SdlVenueInfo pVenue, AddressType pAddressType)
        {
            // Assigned before any combo changes, because setting combo values below can raise the
            // selection handlers, and those read this field.
            mAddressType = pAddressType;
            bool ret = false;

            // Every case repeats one pattern: copy city and province as plain text, then bind the
            // country (by ID), street and code to the record.
            if (SdlDB.Active)
            {
                // Country must be setup before Province and City
                switch (mAddressType)
                {
                    // Home contact address. Among the cases, only this one clears the province
                    // selection before setting the province text.
                    case AddressType.contactHome:
                        mContact = pContact;
                        if (mContact != null)
                        {
                            CitycomboBox.Text = mContact.AddressHomeCity;
                            // Clears any selection left from an earlier binding, so the province
                            // text set next is not tied to an old division item.
                            ProvincecomboBox.SelectedIndex = -1;
                            ProvincecomboBox.Text = mContact.AddressHomeProv;
                            ProvincecomboBox.ValueMember = "Name";
                            ProvincecomboBox.DisplayMember = "Name";
                            // With ValueMember "ID", the bound SelectedValue is the record's
                            // country ID, so the matching SdlCountry in the data source gets
                            // selected.
                            CountrycomboBox.ValueMember = "ID";
                            CountrycomboBox.DisplayMember = "Name";
                            // Adding a second binding for the same control property throws in
                            // WinForms, so each binding is cleared first. This lets initialise run
                            // more than once on the same control.
                            CountrycomboBox.DataBindings.Clear();
                            // Adding this binding pushes the stored country ID into the combo. If
                            // that changes the selection, the country handler runs and rebuilds
                            // the province and city lists from the record's own properties.
                            CountrycomboBox.DataBindings.Add("SelectedValue", mContact, "AddressHomeCntryID");
                            AddrTextBox.DataBindings.Clear();
                            AddrTextBox.DataBindings.Add("Text", mContact, "AddressHomeAddress");
                            CodetextBox.DataBindings.Clear();
                            CodetextBox.DataBindings.Add("Text", mContact, "AddressHomeCode");
                            // Reached only when a record was supplied. A null record leaves ret
                            // false and the old bindings in place.
                            ret = true;
                        }
                        break;
                    case AddressType.contactPostal:
                        mContact = pContact;
                        if (mContact != null)
                        {
                            CitycomboBox.Text = mContact.AddressPostalCity;
                            ProvincecomboBox.Text = mContact.AddressPostalProv;
                            ProvincecomboBox.ValueMember = "Name";
                            ProvincecomboBox.DisplayMember = "Name";
                            CountrycomboBox.ValueMember = "ID";
                            CountrycomboBox.DisplayMember = "Name";
                            CountrycomboBox.DataBindings.Clear();
                            CountrycomboBox.DataBindings.Add("SelectedValue", mContact, "AddressPostalCntryID");
                            AddrTextBox.DataBindings.Clear();
                            AddrTextBox.DataBindings.Add("Text", mContact, "AddressPostalAddress");
                            CodetextBox.DataBindings.Clear();
                            CodetextBox.DataBindings.Add("Text", mContact, "AddressPostalCode");
                            ret = true;
                        }
                        break;
                    case AddressType.contactWork:
                        mContact = pContact;
                        if (mContact != null)
                        {
                            CitycomboBox.Text = mContact.AddressWorkCity;
                            ProvincecomboBox.Text = mContact.AddressWorkProv;
                            ProvincecomboBox.ValueMember = "Name";
                            ProvincecomboBox.DisplayMember = "Name";
                            CountrycomboBox.ValueMember = "ID";
                            CountrycomboBox.DisplayMember = "Name";
                            CountrycomboBox.DataBindings.Clear();
                            CountrycomboBox.DataBindings.Add("SelectedValue", mContact, "AddressWorkCntryID");
                            AddrTextBox.DataBindings.Clear();
                            AddrTextBox.DataBindings.Add("Text", mContact, "AddressWorkAddress");
                            CodetextBox.DataBindings.Clear();
                            CodetextBox.DataBindings.Add("Text", mContact, "AddressWorkCode");
                            ret = true;
                        }
                        break;
                    // Account postal is the only case that also binds the province, and mirroring
                    // writes elsewhere (country ID, code and street) also apply only to this type.
                    case AddressType.accountPostal:
                        mAccount = pAccount;
                        if (mAccount != null)
                        {
                            CitycomboBox.Text = mAccount.AddressPostalCity;
                            ProvincecomboBox.Text = mAccount.AddressPostalProv;
                            // For this type the province's ValueMember is "ID" rather than "Name".
                            // The binding below uses Text, so the record receives the displayed
                            // name.
                            ProvincecomboBox.ValueMember = "ID";
                            ProvincecomboBox.DisplayMember = "Name";
                            ProvincecomboBox.DataBindings.Clear();
                            // Binds Text to the account's postal province. The province handler
                            // also writes the same property when the selection changes.
                            ProvincecomboBox.DataBindings.Add("Text", mAccount, "AddressPostalProv");
                            CountrycomboBox.ValueMember = "ID";
                            CountrycomboBox.DisplayMember = "Name";
                            CountrycomboBox.DataBindings.Clear();
                            CountrycomboBox.DataBindings.Add("SelectedValue", mAccount, "AddressPostalCntryID");
                            AddrTextBox.DataBindings.Clear();
                            AddrTextBox.DataBindings.Add("Text", mAccount, "AddressPostalAddress");
                            CodetextBox.DataBindings.Clear();
                            CodetextBox.DataBindings.Add("Text", mAccount, "AddressPostalCode");
                            ret = true;
                        }
                        break;
                    case AddressType.accountWork:
                        mAccount = pAccount;
                        if (mAccount != null)
                        {
                            CitycomboBox.Text = mAccount.AddressWorkCity;
                            ProvincecomboBox.Text = mAccount.AddressWorkProv;
                            ProvincecomboBox.ValueMember = "Name";
                            ProvincecomboBox.DisplayMember = "Name";
                            CountrycomboBox.ValueMember = "ID";
                            CountrycomboBox.DisplayMember = "Name";
                            CountrycomboBox.DataBindings.Clear();
                            CountrycomboBox.DataBindings.Add("SelectedValue", mAccount, "AddressWorkCntryID");
                            AddrTextBox.DataBindings.Clear();
                            AddrTextBox.DataBindings.Add("Text", mAccount, "AddressWorkAddress");
                            CodetextBox.DataBindings.Clear();
                            CodetextBox.DataBindings.Add("Text", mAccount, "AddressWorkCode");
                            ret = true;
                        }
                        break;
                    case AddressType.venuePostal:
                        mVenueInfo = pVenue;
                        if (mVenueInfo != null)
                        {
                            CitycomboBox.Text = mVenueInfo.AddressPostalCity;
                            ProvincecomboBox.Text = mVenueInfo.AddressPostalProv;
                            ProvincecomboBox.ValueMember = "Name";
                            ProvincecomboBox.DisplayMember = "Name";
                            CountrycomboBox.ValueMember = "ID";
                            CountrycomboBox.DisplayMember = "Name";
                            CountrycomboBox.DataBindings.Clear();
                            CountrycomboBox.DataBindings.Add("SelectedValue", mVenueInfo, "AddressPostalCntryID");
                            AddrTextBox.DataBindings.Clear();
                            AddrTextBox.DataBindings.Add("Text", mVenueInfo, "AddressPostalAddress");
                            CodetextBox.DataBindings.Clear();
                            CodetextBox.DataBindings.Add("Text", mVenueInfo, "AddressPostalCode");
                            ret = true;
                        }
                        break;
                    case AddressType.venueWork:
                        mVenueInfo = pVenue;
                        if (mVenueInfo != null)
                        {
                            CitycomboBox.Text = mVenueInfo.AddressWorkCity;
                            ProvincecomboBox.Text = mVenueInfo.AddressWorkProv;
                            ProvincecomboBox.ValueMember = "Name";
                            ProvincecomboBox.DisplayMember = "Name";
                            CountrycomboBox.ValueMember = "ID";
                            CountrycomboBox.DisplayMember = "Name";
                            CountrycomboBox.DataBindings.Clear();
                            CountrycomboBox.DataBindings.Add("SelectedValue", mVenueInfo, "AddressWorkCntryID");
                            AddrTextBox.DataBindings.Clear();
                            AddrTextBox.DataBindings.Add("Text", mVenueInfo, "AddressWorkAddress");
                            CodetextBox.DataBindings.Clear();
                            CodetextBox.DataBindings.Add("Text", mVenueInfo, "AddressWorkCode");
                            ret = true;
                        }
                        break;
                }



            }
            return ret;
        }

        /// <summary>
        /// Rebuilds the province and city lists for the selected country, then restores the
        /// record's stored province and city within them. If no country is selected, both lists are
        /// simply emptied.
        /// </summary>
        private void CountrycomboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            // The city is cleared first, so a city from the previous country does not linger while
            // the lists are rebuilt.
            CitycomboBox.Text = "";
            // Only account postal copies the country ID here; the other types rely on the
            // SelectedValue binding.
            if (mAddressType == AddressType.accountPostal)
            {
                SdlCountry country = (SdlCountry)CountrycomboBox.SelectedItem;
                if (country != null && mAccount != null)
                    mAccount.AddressPostalCntryID = country.ID;
            }
            // Province items are always SdlDivision objects and city items are always strings; the
            // casts and FindStringExact calls below depend on this.
            ProvincecomboBox.Items.Clear();
            CitycomboBox.Items.Clear();
            SdlCountry dr = (SdlCountry)CountrycomboBox.SelectedItem;
            if (dr != null)
            {
                // A country without divisions gets Simple (free-typing) combos; a country with
                // divisions gets DropDown, which offers a list but still accepts typing.
                if (dr.HasDivisions == false)
                {
                    this.CitycomboBox.DropDownStyle = ComboBoxStyle.Simple;
                    this.ProvincecomboBox.DropDownStyle = ComboBoxStyle.Simple;
                }
                else
                {
                    this.CitycomboBox.DropDownStyle = ComboBoxStyle.DropDown;
                    this.ProvincecomboBox.DropDownStyle = ComboBoxStyle.DropDown;
                }

                // Read from the record rather than from the combo, because the combo text may have
                // just been cleared or changed.
                string province = "";
                switch (mAddressType)
                {
                    case AddressType.contactHome:
                        if (mContact != null)
                            province = mContact.AddressHomeProv;
                        break;
                    case AddressType.contactPostal:
                        if (mContact != null)
                            province = mContact.AddressPostalProv;
                        break;
                    case AddressType.contactWork:
                        if (mContact != null)
                            province = mContact.AddressWorkProv;
                        break;
                    case AddressType.accountPostal:
                        if (mAccount != null)
                            province = mAccount.AddressPostalProv;
                        break;
                    case AddressType.accountWork:
                        if (mAccount != null)
                            province = mAccount.AddressWorkProv;
                        break;
                    case AddressType.venuePostal:
                        if (mVenueInfo != null)
                            province = mVenueInfo.AddressPostalProv;
                        break;
                    case AddressType.venueWork:
                        if (mVenueInfo != null)
                            province = mVenueInfo.AddressWorkProv;
                        break;
                }
                // With DisplayMember "Name", FindStringExact matches division names exactly,
                // ignoring case. It returns -1 when there is no match.
                if (dr.HasDivisions)
                {
                    foreach (SdlDivision div in dr.divisions)
                    {
                        ProvincecomboBox.Items.Add(div);
                    }
                    // A change of index here raises the province handler, which writes the
                    // province back to the record and refills the city list from that division.
                    ProvincecomboBox.SelectedIndex = ProvincecomboBox.FindStringExact(province);
                    // An empty stored province gets no placeholder item, so the province stays
                    // unselected.
                    if (ProvincecomboBox.SelectedIndex == -1 && !string.IsNullOrEmpty(province))
                    {
                        // Enables a value typed into the property management system to be selectable in the combo but obviously still operator corrected if it is wrong
                        SdlDivision ghostProvince = SdlDB.DBServer.LoadDivision();
                        ghostProvince.Name = province;
                        ProvincecomboBox.Items.Add(ghostProvince);
                        ProvincecomboBox.SelectedIndex = ProvincecomboBox.FindStringExact(province);
                    }
                }
                else
                {
                    // The province list was just emptied, so any non-empty stored province fails
                    // the lookup and is added as a placeholder item. For example, a stored "X"
                    // becomes the only province item and is selected.
                    if (!string.IsNullOrEmpty(province))
                    {
                        ProvincecomboBox.SelectedIndex = ProvincecomboBox.FindStringExact(province);
                        // Always true on this path, for the reason given above.
                        if (ProvincecomboBox.SelectedIndex == -1)
                        {
                            SdlDivision ghostProvince = SdlDB.DBServer.LoadDivision();
                            ghostProvince.Name = province;
                            ProvincecomboBox.Items.Add(ghostProvince);
                            ProvincecomboBox.SelectedIndex = ProvincecomboBox.FindStringExact(province);
                        }
                    }
                    // Without divisions, the country's own cities fill the list directly.
                    foreach (SdlCity city in dr.cities)
                        CitycomboBox.Items.Add(city.Name);

                    // The stored city for the current type, matched against the country's cities.
                    // If it is empty or not found, the index becomes -1 and checkCity handles it.
                    string CityStr = "";
                    switch (mAddressType)
                    {
                        case AddressType.contactHome:
                            if (mContact != null)
                                CityStr = mContact.AddressHomeCity;
                            break;
                        case AddressType.contactPostal:
                            if (mContact != null)
                                CityStr = mContact.AddressPostalCity;
                            break;
                        case AddressType.contactWork:
                            if (mContact != null)
                                CityStr = mContact.AddressWorkCity;
                            break;
                        case AddressType.accountPostal:
                            if (mAccount != null)
                                CityStr = mAccount.AddressPostalCity;
                            break;
                        case AddressType.accountWork:
                            if (mAccount != null)
                                CityStr = mAccount.AddressWorkCity;
                            break;
                        case AddressType.venuePostal:
                            if (mVenueInfo != null)
                                CityStr = mVenueInfo.AddressPostalCity;
                            break;
                        case AddressType.venueWork:
                            if (mVenueInfo != null)
                                CityStr = mVenueInfo.AddressWorkCity;
                            break;
                    }
                    // Continuing the example: if the stored city "Y" is not among the country's
                    // cities, the index is -1, and checkCity then adds "Y" and selects it.
                    CitycomboBox.SelectedIndex = CitycomboBox.FindStringExact(CityStr);
                }
                // Runs for both branches, so a stored city outside the reference lists is still
                // shown and selectable.
                checkCity();
            }
        }

        /// <summary>
        /// Writes the province text back to the record, then rebuilds the city list from the
        /// selected division. It runs on user picks and also when this file sets SelectedIndex.
        /// </summary>
        private void ProvincecomboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            // Clears the city so it does not keep a value from the previous province.
            CitycomboBox.Text = "";
            // ProvincecomboBox.Text is written as-is, so a placeholder division or an empty
            // selection is stored by its displayed text.
            switch (mAddressType)
            {
                case AddressType.contactHome:
                    if (mContact != null)
                        mContact.AddressHomeProv = ProvincecomboBox.Text;
                    break;
                case AddressType.contactPostal:
                    if (mContact != null)
                        mContact.AddressPostalProv = ProvincecomboBox.Text;
                    break;
                case AddressType.contactWork:
                    if (mContact != null)
                        mContact.AddressWorkProv = ProvincecomboBox.Text;
                    break;
                case AddressType.accountPostal:
                    if (mAccount != null)
                        mAccount.AddressPostalProv = ProvincecomboBox.Text;
                    break;
                case AddressType.accountWork:
                    if (mAccount != null)
                        mAccount.AddressWorkProv = ProvincecomboBox.Text;
                    break;
                case AddressType.venuePostal:
                    if (mVenueInfo != null)
                        mVenueInfo.AddressPostalProv = ProvincecomboBox.Text;
                    break;
                case AddressType.venueWork:
                    if (mVenueInfo != null)
                        mVenueInfo.AddressWorkProv = ProvincecomboBox.Text;
                    break;
            }
            // A null item (no selection) leaves the city list as it was; checkCity still runs
            // below.
            SdlDivision dr = (SdlDivision)ProvincecomboBox.SelectedItem;
            if (dr != null)
            {
                // Clearing before filling stops cities from different provinces from piling up in
                // the list.
                CitycomboBox.Items.Clear();

                foreach (SdlCity city in dr.cities)
                    CitycomboBox.Items.Add(city.Name);

                string CityStr = "";
                switch (mAddressType)
                {
                    case AddressType.contactHome:
                        if (mContact != null)
                            CityStr = mContact.AddressHomeCity;
                        break;
                    case AddressType.contactPostal:
                        if (mContact != null)
                            CityStr = mContact.AddressPostalCity;
                        break;
                    case AddressType.contactWork:
                        if (mContact != null)
                            CityStr = mContact.AddressWorkCity;
                        break;
                    case AddressType.accountPostal:
                        if (mAccount != null)
                            CityStr = mAccount.AddressPostalCity;
                        break;
                    case AddressType.accountWork:
                        if (mAccount != null)
                            CityStr = mAccount.AddressWorkCity;
                        break;
                    case AddressType.venuePostal:
                        if (mVenueInfo != null)
                            CityStr = mVenueInfo.AddressPostalCity;
                        break;
                    case AddressType.venueWork:
                        if (mVenueInfo != null)
                            CityStr = mVenueInfo.AddressWorkCity;
                        break;
                }
                // Selects the stored city if the division lists it; otherwise the index is -1 and
                // checkCity takes over.
                CitycomboBox.SelectedIndex = CitycomboBox.FindStringExact(CityStr);
            }
            // Runs even without a selected division, so a stored city can still appear in the
            // list.
            checkCity();
        }

        /// <summary>
        /// Acts only when no city is selected. It then adds the record's stored city for the
        /// current type as an extra list item and selects it. Selecting it raises the city handler,
        /// which writes the same text back to the record.
        /// </summary>
        private void checkCity()
        {
            // Any existing selection is left untouched, so a valid pick from the list is never
            // overwritten.
            if (CitycomboBox.SelectedIndex == -1)
            {
                string cityStr = "";
                switch (mAddressType)
                {
                    case AddressType.contactHome:
                        if (mContact != null)
                            cityStr = mContact.AddressHomeCity;
                        break;
                    case AddressType.contactPostal:
                        if (mContact != null)
                            cityStr = mContact.AddressPostalCity;
                        break;
                    case AddressType.contactWork:
                        if (mContact != null)
                            cityStr = mContact.AddressWorkCity;
                        break;
                    case AddressType.accountPostal:
                        if (mAccount != null)
                            cityStr = mAccount.AddressPostalCity;
                        break;
                    case AddressType.accountWork:
                        if (mAccount != null)
                            cityStr = mAccount.AddressWorkCity;
                        break;
                    case AddressType.venuePostal:
                        if (mVenueInfo != null)
                            cityStr = mVenueInfo.AddressPostalCity;
                        break;
                    case AddressType.venueWork:
                        if (mVenueInfo != null)
                            cityStr = mVenueInfo.AddressWorkCity;
                        break;
                }
                // May be a single city not connected to Country+Province
                if (!string.IsNullOrEmpty(cityStr))
                {
                    // The city is added without checking whether it is already there;
                    // FindStringExact then selects the first exact match.
                    CitycomboBox.Items.Add(cityStr);
                    CitycomboBox.SelectedIndex = CitycomboBox.FindStringExact(cityStr);
                }
            }

        }

        /// <summary>
        /// Copies the city text into the record property that matches mAddressType. It fires on any
        /// index change, including changes made by this file.
        /// </summary>
        private void CitycomboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            switch (mAddressType)
            {
                case AddressType.contactHome:
                    if (mContact != null)
                        mContact.AddressHomeCity = CitycomboBox.Text;
                    break;
                case AddressType.contactPostal:
                    if (mContact != null)
                        mContact.AddressPostalCity = CitycomboBox.Text;
                    break;
                case AddressType.contactWork:
                    if (mContact != null)
                        mContact.AddressWorkCity = CitycomboBox.Text;
                    break;
                case AddressType.accountPostal:
                    if (mAccount != null)
                        mAccount.AddressPostalCity = CitycomboBox.Text;
                    break;
                case AddressType.accountWork:
                    if (mAccount != null)
                        mAccount.AddressWorkCity = CitycomboBox.Text;
                    break;
                case AddressType.venuePostal:
                    if (mVenueInfo != null)
                        mVenueInfo.AddressPostalCity = CitycomboBox.Text;
                    break;
                case AddressType.venueWork:
                    if (mVenueInfo != null)
                        mVenueInfo.AddressWorkCity = CitycomboBox.Text;
                    break;
            }
        }

        /// <summary>
        /// Typing free text into a Simple or DropDown combo need not change the selected index.
        /// This handler copies both texts to the record when focus leaves the control, so typed
        /// values are not lost.
        /// </summary>
        private void FennolioAddress_Leave(object sender, System.EventArgs e)
        {
            switch (mAddressType)
            {
                case AddressType.contactHome:
                    if (mContact != null)
                    {
                        mContact.AddressHomeProv = ProvincecomboBox.Text;
                        mContact.AddressHomeCity = CitycomboBox.Text;
                    }
                    break;
                case AddressType.contactPostal:
                    if (mContact != null)
                    {
                        mContact.AddressPostalProv = ProvincecomboBox.Text;
                        mContact.AddressPostalCity = CitycomboBox.Text;
                    }
                    break;
                case AddressType.contactWork:
                    if (mContact != null)
                    {
                        mContact.AddressWorkProv = ProvincecomboBox.Text;
                        mContact.AddressWorkCity = CitycomboBox.Text;
                    }
                    break;
                case AddressType.accountPostal:
                    if (mAccount != null)
                    {
                        mAccount.AddressPostalProv = ProvincecomboBox.Text;
                        mAccount.AddressPostalCity = CitycomboBox.Text;
                    }
                    break;
                case AddressType.accountWork:
                    if (mAccount != null)
                    {
                        mAccount.AddressWorkProv = ProvincecomboBox.Text;
                        mAccount.AddressWorkCity = CitycomboBox.Text;
                    }
                    break;
                case AddressType.venuePostal:
                    if (mVenueInfo != null)
                    {
                        mVenueInfo.AddressPostalProv = ProvincecomboBox.Text;
                        mVenueInfo.AddressPostalCity = CitycomboBox.Text;
                    }
                    break;
                case AddressType.venueWork:
                    if (mVenueInfo != null)
                    {
                        mVenueInfo.AddressWorkProv = ProvincecomboBox.Text;
                        mVenueInfo.AddressWorkCity = CitycomboBox.Text;
                    }
                    break;
            }

        }

        /// <summary>
        /// Only account postal copies the code on every keystroke; the other types rely on the Text
        /// binding.
        /// </summary>
        private void CodetextBox_TextChanged(object sender, System.EventArgs e)
        {
            if (mAddressType == AddressType.accountPostal && mAccount != null)
            {
                mAccount.AddressPostalCode = CodetextBox.Text;
            }
        }

        /// <summary>
        /// Like the code handler, this copies the street text straight into the account postal
        /// address on each change, in addition to the binding.
        /// </summary>
        private void AddrTextBox_TextChanged(object sender, System.EventArgs e)
        {
            if (mAddressType == AddressType.accountPostal && mAccount != null)
            {
                mAccount.AddressPostalAddress = AddrTextBox.Text;
            }
        }
    }

}
