/*
 * Shows and edits one contact record in a tabbed dialog, and can exchange an undesirable-guest
 * record with a web service. Every constructor loads or receives the contact, adjusts a few
 * fields, then calls initialise, which snapshots the original values, builds the controls, binds
 * them to the contact and removes tabs that the contact type or the user's rights exclude. The
 * address, attribute, history and survey tabs fill themselves lazily from their Paint events.
 * Saving runs through button_SaveAndClose_Click into OK_Clicked. OK_Clicked logs changed fields
 * against the snapshot, copies the unbound controls back into mContact and saves it. The picture
 * context menu must record the target picture box in mPictureBox and mImageType before the file
 * dialog or the remove item acts on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using WelroVex.Properties;

namespace WelroVex
{
    public partial class SuhContact :
        JalvaVel.FormTemplate
    {
        /// <summary>
        /// Assigned by a field initialiser, so GetActiveVenue is called once when the form object
        /// is created, before any constructor body runs.
        /// </summary>
        private BelraBex.SdlVenueInfo mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();

        /// <summary>
        /// Holds the contact's Comment as loaded by initialise. After a successful save, OK_Clicked
        /// compares it with the edited Comment to decide whether to update the remarks and log an
        /// activity.
        /// </summary>
        private string mOldSpecRequirements = string.Empty;
        /// <summary>
        /// Stays -1 until OK_Clicked runs SaveContact. It then takes whatever ContactID mContact
        /// carries after that call, whether or not the save succeeded.
        /// </summary>
        private int mContactID = -1;
        /// <summary>
        /// Lets the caller read the contact's ID after the dialog closes, including the ID a new
        /// contact received from the save.
        /// </summary>
        public int ContactID
        {
            get
            {
                return mContactID;
            }
        }
        /// <summary>
        /// These fields keep the values loaded in initialise. OK_Clicked compares the edited
        /// contact with them to write one activity entry for each changed field.
        /// </summary>
        private string mFirstname = "";
        private string mLastname = "";
        private string mEmailAddress = "";
        /// <summary>
        /// Stays -1 unless the reservation constructor gets a reservation with a positive ID.
        /// OK_Clicked logs field changes only when this value is above zero.
        /// </summary>
        private int mResID = -1;

        /// <summary>
        /// Returns the same object the controls are bound to, so it reflects edits pushed by the
        /// bindings even when nothing has been saved.
        /// </summary>
        public BelraBex.SdlContact Contact
        {
            get { return mContact; }
        }

        /// <summary>
        /// Uses the caller's object directly, so bound edits land in that object. If contact is
        /// null, initialise returns before InitializeComponent, so no controls are built.
        /// </summary>
        public SuhContact(BelraBex.SdlContact contact)
        {
            initialise(contact);
        }

        /// <summary>
        /// The loaded object decides the form's mode. initialise treats a negative ContactID as a
        /// new contact and any other ID as an existing one.
        /// </summary>
        public SuhContact(int contactID)
        {
            BelraBex.SdlContact contact = JalvaVel.SdlDB.DBServer.LoadContact(contactID);
            initialise(contact);
        }

        /// <summary>
        /// Focus on specified field
        /// </summary>
        /// <param name="contactID"></param>
        /// <param name="pFocusOnField"></param>
        public SuhContact(int contactID, string pFocusOnField)
        {
            // The controls exist only after initialise has called InitializeComponent, so focusing
            // has to come after it.
            BelraBex.SdlContact contact = JalvaVel.SdlDB.DBServer.LoadContact(contactID);
            initialise(contact);

            // The cases use the contact's property names. Any other value, including null, matches
            // no case and leaves the default focus.
            switch (pFocusOnField)
            {
                case "Firstname":
                    NameTextBox.Focus();
                    NameTextBox.Select();
                    break;
                case "Lastname":
                    SurnameTextBox.Focus();
                    SurnameTextBox.Select();
                    break;
                case "EmailAddress":
                    fennolioEmailAddress1.Focus();
                    fennolioEmailAddress1.Select();
                    break;
                case "TelNumberCell":
                    CelTextBox.Focus();
                    CelTextBox.Select();
                    break;
                case "TelNumberWork":
                    WorkTelTextBox.Focus();
                    WorkTelTextBox.Select();
                    break;
                case "TelNumberHome":
                    HomeTelTextBox.Focus();
                    HomeTelTextBox.Select();
                    break;
            }
        }

        public SuhContact(int contactID, BelraBex.SdhReservation res)
        {
            BelraBex.SdlContact contact = JalvaVel.SdlDB.DBServer.LoadContact(contactID);
            // Only a non-null reservation with a positive ID turns on the change log in
            // OK_Clicked. Convert.ToInt32 throws if the value lies outside the Int32 range.
            if (res != null && res.ReservationID > 0)
            {
                mResID = Convert.ToInt32(res.ReservationID);
            }
            initialise(contact);
        }

        public SuhContact(int contactID, bool pShowSurveyTab)
        {
            BelraBex.SdlContact contact = JalvaVel.SdlDB.DBServer.LoadContact(contactID);
            // Must be set before initialise, which reads it to choose the opening tab. initialise
            // clears it again when the user lacks the survey permission.
            mShowSurveyTab = pShowSurveyTab;
            initialise(contact);
        }

        /// <summary>
        /// This constructor can be used to open a form with a predefined contact type.
        /// </summary>
        /// <param name="contactTypeID"></param>
        /// <param name="contactID"></param>
        public SuhContact(int contactTypeID, int contactID)
        {
            BelraBex.SdlContact contact = JalvaVel.SdlDB.DBServer.LoadContact(contactID);

            // The override goes onto the loaded object before initialise runs, so the bindings and
            // the later save see it. Zero or a negative value keeps the loaded type.
            if (contactTypeID > 0)
            {
                contact.ContactTypeID = contactTypeID;
            }
            initialise(contact);
        }

        /// <summary>
        /// This constructor can be used to open a form with a predefined contact type and account.
        /// </summary>
        /// <param name="contactTypeID"></param>
        /// <param name="contactID"></param>
        /// <param name="accountID"></param>
        public SuhContact(int contactTypeID, int contactID, int accountID)
        {
            BelraBex.SdlContact contact = JalvaVel.SdlDB.DBServer.LoadContact(contactID);

            if (contactTypeID > 0)
            {
                contact.ContactTypeID = contactTypeID;
            }
            // Applied before initialise, which hands accountID to FennolioAccounts.
            // SuhContact_Load also reads it to decide whether a permission check is needed.
            if (accountID > 0)
            {
                contact.accountID = accountID;
            }
            initialise(contact);
        }

        /// <summary>
        /// This constructor can be used to open a form with a predefined contact type.
        /// </summary>
        /// <param name="contactTypeID"></param>
        /// <param name="contactID"></param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        public SuhContact(int contactTypeID, int contactID, string firstName, string lastName)
        {
            BelraBex.SdlContact contact = JalvaVel.SdlDB.DBServer.LoadContact(contactID);

            if (contactTypeID > 0)
            {
                contact.ContactTypeID = contactTypeID;
            }
            // Names are trimmed before use, and a blank or whitespace-only name keeps the loaded
            // one. For example, "  Ann " becomes "Ann", while "   " leaves Firstname unchanged. A
            // null argument throws at Trim.
            if (firstName.Trim() != "")
            {
                contact.Firstname = firstName.Trim();
            }
            if (lastName.Trim() != "")
            {
                contact.Lastname = lastName.Trim();
            }
            initialise(contact);
        }


        //initialise the object
        private bool initialise(BelraBex.SdlContact contact)
        {
            // Clears both lazy-init flags so the address and attribute tabs are built for this
            // contact rather than treated as already done.
            mAddressInitialised = false;
            mAttributesInitialised = false;
            // mContact is assigned before the null test, so after a null contact the Contact
            // property also returns null.
            mContact = contact;
            if (mContact == null)
            {
                return false;
            }
            // This snapshot is taken before any binding exists, so it holds the stored values.
            // OK_Clicked diffs against it.
            mFirstname = mContact.Firstname;
            mLastname = mContact.Lastname;
            mEmailAddress = mContact.EmailAddress;
            mTelNumberCell = mContact.TelNumberCell;
            mOldSpecRequirements = mContact.Comment;
            mPostalCode = mContact.AddressPostalCode;

            mTelNumberHome = mContact.TelNumberHome;
            mTelNumberWork = mContact.TelNumberWork;

            mAddressHomeAddress = mContact.AddressHomeAddress;
            mAddressHomeCity = mContact.AddressHomeCity;
            mAddressHomeCntry = mContact.AddressHomeCntry;
            mAddressHomeProv = mContact.AddressHomeProv;
            mAddressHomeCode = mContact.AddressHomeCode;

            mAddressWorkAddress = mContact.AddressWorkAddress;
            mAddressWorkCity = mContact.AddressWorkCity;
            mAddressWorkCntry = mContact.AddressWorkCntry;
            mAddressWorkProv = mContact.AddressWorkProv;
            mAddressWorkCode = mContact.AddressWorkCode;

            mAddressPostalAddress = mContact.AddressPostalAddress;
            mAddressPostalCity = mContact.AddressPostalCity;
            mAddressPostalCntry = mContact.AddressPostalCntry;

            if (mContact == null)
            {
                return false;
            }

            // The blacklist warning is shown before InitializeComponent, so it appears before any
            // of the form's own controls are built.
            if (mContact.RedFlag)
            {
                MessageBox.Show(this,
                    SBase.SdlResources.getValue("strGuestBlack"),
                    SBase.SdlResources.getValue("strBlackList"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }

            // The controls are created here rather than in the constructors, so every control
            // access below depends on reaching this line with a non-null contact.
            InitializeComponent();

            // When the database is inactive, the form keeps its freshly built controls with their
            // designer defaults and no bindings.
            if (!JalvaVel.SdlDB.Active)
            {
                return false;
            }

            // A height of 637 matches the non-survey height that
            // ContactsTabControl_SelectedIndexChanged restores. The date filter is hidden because
            // only the Surveys tab shows it.
            this.Size = new System.Drawing.Size(this.Width, 637);
            groupBoxFilter.Visible = groupBoxFilter.Enabled = false;

            // The attachment icon depends on whether attachments exist for this contact.
            // buttonAttachments_Click passes the same -1, -1 arguments when it refreshes the icon.
            buttonAttachments.Image = JalvaVel.SdlDB.DBServer.AttachmentExist(-1, -1, contact.ContactID) ?
                Resources.attachment___present_16_x_16 : Resources.attachment_16_x_16;

            // A negative ID marks a contact that has never been saved. Email and SMS stay off
            // because both need a stored contact, and the ID box shows "<new>".
            if (mContact.ContactID < 0)
            {
                EmailButton.Enabled = false;
                SMSButton.Enabled = false;

                ContactIDTextBox.Text = "<new>";
                this.Text = "New " + mContact.ContactType.name;
            }
            else
            {
                // The notes button turns red only when notes exist. buttonNotes_Click recomputes
                // the colour after the notes dialog closes.
                if (JalvaVel.SdlDB.DBServer.NoteExist(mContact.ContactID, BelraBex.Enums.NoteEntity.Contact))
                {
                    buttonNotes.ForeColor = Color.Red;
                }
                EmailButton.Enabled = true;
                SMSButton.Enabled = true;

                ContactIDTextBox.Text = mContact.ContactID.ToString();

                this.Text = "Editing " + mContact.ContactType.name +
                    " '" + JalvaVel.SdlCache.DisplayName(mContact) + "'";
            }

            // ContactFlag is a bit mask: 1 email, 2 mail, 4 home phone, 8 work phone, 16 cell
            // phone, 32 fax. For example, 21 = 16 + 4 + 1 checks cell phone, home phone and email.
            // OK_Clicked rebuilds the mask from these boxes with the same values.
            checkBox_Email.Checked = (mContact.ContactFlag & 1) != 0;
            checkBox_Fax.Checked = (mContact.ContactFlag & 32) != 0;
            checkBox_Mail.Checked = (mContact.ContactFlag & 2) != 0;
            checkBox_HomePhone.Checked = (mContact.ContactFlag & 4) != 0;
            checkBox_WorkPhone.Checked = (mContact.ContactFlag & 8) != 0;
            checkBox_CellPhone.Checked = (mContact.ContactFlag & 16) != 0;

            // The shared DataBind helper binds the primary language combo to the contact's
            // language property through the cached lookup list.
            JalvaVel.SdlCache.DataBind(languageComboBox, JalvaVel.SdlCache.LuLookupLanguages.list, mContact, "language");

            // The second language combo is filled by hand and has no binding. Its value reaches
            // mContact only through language2ComboBox_SelectionChangeCommitted. If no lookup ID
            // equals secondLanguage, nothing is selected.
            language2ComboBox.BeginUpdate();
            language2ComboBox.Items.Clear();
            foreach (BelraBex.SdlLookupElement l in JalvaVel.SdlCache.LuLookupLanguages.list)
            {
                BelraBex.SdlLookupElement e = l;

                this.language2ComboBox.Items.Add(e);

                if (l.ID == mContact.secondLanguage)
                {
                    this.language2ComboBox.SelectedItem = e;
                }

            }
            this.language2ComboBox.EndUpdate();
            // DisplayMember makes each lookup element show its name property instead of its
            // ToString text.
            this.language2ComboBox.DisplayMember = "name";

            JalvaVel.SdlCache.DataBind(ethnicityComboBox, JalvaVel.SdlCache.LuLookupEthnicities.list, mContact, "ethnicity");
            JalvaVel.SdlCache.DataBind(religionComboBox, JalvaVel.SdlCache.LuLookupReligions.list, mContact, "religion");
            JalvaVel.SdlCache.DataBind(statusComboBox, JalvaVel.SdlCache.LuLookupStatus.list, mContact, "status");

            // doDatabindings also calls AddressTab_Initialise, so the address controls are built
            // here. The later call below returns at once because of mAddressInitialised.
            doDatabindings();

            BlockFromPOSCheckBox.Checked = mContact.BlockFromPOS;
            checkBoxGuestConsent.Checked = mContact.GuestConsent;
            JalvaVel.SdlCache.DataBind(TitleComboBox, JalvaVel.SdlCache.LuLookupTitlesActive.list, mContact, "TitleID");
            // A stored image is loaded only for a positive ImageID. mPhoto keeps the bitmap so
            // that OK_Clicked can write it back or detect its removal.
            if (mContact.ImageID > 0)
            {
                BelraBex.SdlImage image = JalvaVel.SdlDB.DBServer.LoadImage(mContact.ImageID);

                mPhoto = image.Image;
                addImage(pictureBox_Photo, image.Image);
            }

            // The date pickers carry a checkbox whose unchecked state means the date is unknown.
            // The value is copied in only when it is known, so an unknown date leaves the picker's
            // default value.
            if (mContact.birthDateKnown)
            {
                BirthdayPicker.Checked = true;
                BirthdayPicker.Value = mContact.Birthdate;
            }
            else
            {
                BirthdayPicker.Checked = false;
            }

            if (mContact.anniversaryKnown)
            {
                dateTimePicker_Anniversary.Checked = true;
                dateTimePicker_Anniversary.Value = mContact.anniversary;
            }
            else
            {
                dateTimePicker_Anniversary.Checked = false;
            }

            // The accounts control starts on the contact's current account. OK_Clicked later reads
            // FennolioAccounts.AccountID back into the contact.
            FennolioAccounts.initialise(mContact.accountID, true, true, false, true, false, false);
            JalvaVel.SdlCache.DataBind(this.comboBox_AccountRelation,
                                      JalvaVel.SdlCache.LuLookupRelationshipTypes.list,
                                      this.mContact,
                                      "RelationshipTypeID");

            // Both captions come from the active venue's cached settings, each followed by " :".
            this.ContactText1Label.Text = JalvaVel.SdlCache.ActiveVenueContactText1 + " :";
            this.ContactText2Label.Text = JalvaVel.SdlCache.ActiveVenueContactText2 + " :";

            // Each combo is filled from the cache and selects the entry whose ID matches the
            // contact.
            loadContactText1();
            loadContactText2();
            loadCountryCombo();

            // Tabs are removed according to the contact type's flags. A removed Attributes tab is
            // never painted, so its lists never load, and OK_Clicked skips saving attribute values
            // because it checks TabPages.Contains.
            if (!mContact.ContactType.hasCommHistData)
            {
                ContactsTabControl.TabPages.Remove(UndesirablesTab);
            }

            if (!mContact.ContactType.hasAddressData)
            {
                ContactsTabControl.TabPages.Remove(AddressTab);
            }

            if (!mContact.ContactType.hasProfileData)
            {
                ContactsTabControl.TabPages.Remove(Attributes);
            }

            // Without the survey permission, both the tab and the request to open on it are
            // dropped. Otherwise the SelectedTab assignment below would target a page that is no
            // longer in the control.
            if (!JalvaVel.SdlCache.ActiveUserMayExecute(BelraBex.SdlAuthority.classification.MPS_SURVEY_PROCESS))
            {
                mShowSurveyTab = false;
                ContactsTabControl.TabPages.Remove(Surveys);
            }

            if (mContact.ContactType.hasEmployeeData)
            {
                textBox_Comment.Hide();
                label_Comment.Hide();
            }

            // Binds the email control to the contact. The address tab call that follows returns
            // early because doDatabindings has already built it.
            GeneralTab_Initialise();

            AddressTab_Initialise();

            if (mShowSurveyTab)
            {
                ContactsTabControl.SelectedTab = Surveys;
            }
            else
            {
                ContactsTabControl.SelectedTab = GeneralTab;
            }

            // Each text box gets a maximum length taken from its database column and a list of
            // allowed characters. Among these boxes, only SurnameTextBox passes false as the last
            // argument.
            JalvaVel.FennolioValidateText.initialise(NameTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "Firstname"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                true);
            JalvaVel.FennolioValidateText.initialise(SurnameTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "Lastname"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                false);
            // The ID number box allows only digits, space, hyphen, slash and backslash.
            JalvaVel.FennolioValidateText.initialise(IDTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "IDNo"),
                "0-9, ,-,/,\\",
                true);
            JalvaVel.FennolioValidateText.initialise(PassportTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "PassportNo"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                true);
            JalvaVel.FennolioValidateText.initialise(textBox_CarReg,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "CarRegistration1"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                true);
            JalvaVel.FennolioValidateText.initialise(textBox_CarReg2,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "CarRegistration2"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                true);
            JalvaVel.FennolioValidateText.initialise(textBox_NickName,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "Nickname"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                true);
            // The comment and status comment boxes accept a much wider punctuation and symbol set
            // than the name fields.
            JalvaVel.FennolioValidateText.initialise(textBox_Comment,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "Comment"),
                "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                true);
            JalvaVel.FennolioValidateText.initialise(statusCommentTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "StatusComment"),
                "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                true);
            // All five phone and fax boxes share the same set: digits, parentheses, hyphen, space
            // and plus.
            JalvaVel.FennolioValidateText.initialise(CelTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "TelNumberCell"),
                "0-9,(,),-, ,+",
                true);
            JalvaVel.FennolioValidateText.initialise(HomeTelTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "TelNumberHome"),
                "0-9,(,),-, ,+",
                true);
            JalvaVel.FennolioValidateText.initialise(WorkTelTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "TelNumberWork"),
                "0-9,(,),-, ,+",
                true);
            JalvaVel.FennolioValidateText.initialise(HomeFaxTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "FaxNumberHome"),
                "0-9,(,),-, ,+",
                true);
            JalvaVel.FennolioValidateText.initialise(WorkFaxTextBox,
                JalvaVel.SdlCache.UIColumnLength("SdContacts", "FaxNumberWork"),
                "0-9,(,),-, ,+",
                true);

            //End Validate
            return true;
        }

        /// <summary>
        /// Runs from initialise and again after every save in OK_Clicked. The Clear before each Add
        /// is needed because WinForms throws ArgumentException when a second binding targets the
        /// same control property.
        /// </summary>
        private void doDatabindings()
        {
            NameTextBox.DataBindings.Clear();
            NameTextBox.DataBindings.Add("Text", mContact, "Firstname");

            SurnameTextBox.DataBindings.Clear();
            SurnameTextBox.DataBindings.Add("Text", mContact, "Lastname");

            IDTextBox.DataBindings.Clear();
            IDTextBox.DataBindings.Add("Text", mContact, "IDNo");

            PassportTextBox.DataBindings.Clear();
            PassportTextBox.DataBindings.Add("Text", mContact, "PassportNo");

            textBox_CarReg.DataBindings.Clear();
            textBox_CarReg.DataBindings.Add("Text", mContact, "CarRegistration1");

            textBox_CarReg2.DataBindings.Clear();
            textBox_CarReg2.DataBindings.Add("Text", mContact, "CarRegistration2");

            textBox_NickName.DataBindings.Clear();
            textBox_NickName.DataBindings.Add("Text", mContact, "Nickname");

            // The email control is bound through its inner text box, so typed text flows straight
            // into EmailAddress.
            fennolioEmailAddress1.EmailTextBox.DataBindings.Clear();
            fennolioEmailAddress1.EmailTextBox.DataBindings.Add("Text", mContact, "EmailAddress");

            // The two radio buttons bind to separate boolean properties, IsMale and IsFemale, not
            // to one shared gender field.
            radioButton_Male.DataBindings.Clear();
            radioButton_Male.DataBindings.Add("Checked", mContact, "IsMale");

            radioButton_Female.DataBindings.Clear();
            radioButton_Female.DataBindings.Add("Checked", mContact, "IsFemale");

            // RedFlag is bound here and is also set to true directly by buttonUpload_Click.
            checkBox_BlackListed.DataBindings.Clear();
            checkBox_BlackListed.DataBindings.Add("Checked", mContact, "RedFlag");

            ActiveCheckBox.DataBindings.Clear();
            ActiveCheckBox.DataBindings.Add("Checked", mContact, "IsActive");

            CelTextBox.DataBindings.Clear();
            CelTextBox.DataBindings.Add("Text", mContact, "TelNumberCell");

            HomeTelTextBox.DataBindings.Clear();
            HomeTelTextBox.DataBindings.Add("Text", mContact, "TelNumberHome");

            WorkTelTextBox.DataBindings.Clear();
            WorkTelTextBox.DataBindings.Add("Text", mContact, "TelNumberWork");

            HomeFaxTextBox.DataBindings.Clear();
            HomeFaxTextBox.DataBindings.Add("Text", mContact, "FaxNumberHome");

            WorkFaxTextBox.DataBindings.Clear();
            WorkFaxTextBox.DataBindings.Add("Text", mContact, "FaxNumberWork");

            statusCommentTextBox.DataBindings.Clear();
            statusCommentTextBox.DataBindings.Add("Text", mContact, "statusComment");

            textBox_Comment.DataBindings.Clear();
            textBox_Comment.DataBindings.Add("Text", mContact, "Comment");

            // The buyer detail fields bind one-to-one to the contact's Buyer* properties on the
            // buyer details tab.
            textBoxBuyerAddress.DataBindings.Clear();
            textBoxBuyerAddress.DataBindings.Add("Text", mContact, "BuyerAddress");

            textBoxBuyerLPONumber.DataBindings.Clear();
            textBoxBuyerLPONumber.DataBindings.Add("Text", mContact, "BuyerLPONumber");

            textBoxBuyerRegName.DataBindings.Clear();
            textBoxBuyerRegName.DataBindings.Add("Text", mContact, "BuyerRegName");

            textBoxBuyerTaxAccName.DataBindings.Clear();
            textBoxBuyerTaxAccName.DataBindings.Add("Text", mContact, "BuyerTaxAccName");

            textBoxBuyerTPIN.DataBindings.Clear();
            textBoxBuyerTPIN.DataBindings.Add("Text", mContact, "BuyerTPIN");

            // After the first call this does nothing because of mAddressInitialised. Rebinding
            // after a save therefore does not add a second set of address controls.
            AddressTab_Initialise();
        }

        /// <summary>
        /// Pairs a numeric ID with a display text. ToString returns the text, so combo boxes show
        /// it. OK_Clicked casts SelectedItem back to this type to read mID for the ContactText1,
        /// ContactText2 and country combos.
        /// </summary>
        public struct ContactTextStruct
        {
            public int mID;
            public string mDesc;

            public override string ToString()
            {
                return mDesc;
            }
        }

        /// <summary>
        /// If the cache list is null, the combo is left as InitializeComponent made it, empty.
        /// </summary>
        private void loadContactText1()
        {
            if (JalvaVel.SdlCache.ContactText1s == null)
            {
                return;
            }

            // One struct variable is reused for every entry. Because it is a value type, Items.Add
            // stores a boxed copy each time, so the entries do not share data.
            ContactTextStruct result;
            result = new ContactTextStruct();

            ContactText1ComboBox.BeginUpdate();
            ContactText1ComboBox.Items.Clear();
            foreach (BelraBex.SdlContactText1 source in JalvaVel.SdlCache.ContactText1s)
            {
                // Inactive entries are skipped, so a contact whose stored ID is inactive gets no
                // match here.
                if (!source.IsActive)
                {
                    continue;
                }

                result.mID = source.ContactText1ID;
                result.mDesc = source.Name;

                ContactText1ComboBox.Items.Add(result);

                // SelectedItem finds the item through Equals. A boxed struct compares field by
                // field, so a copy with the same mID and mDesc matches the stored item.
                if (result.mID == mContact.ContactText1ID)
                {
                    ContactText1ComboBox.SelectedItem = result;
                }
            }

            // With no match, SelectedIndex is -1 and the first item is selected. The save then
            // writes that item's ID. For example, a stored ID pointing to an inactive entry is
            // replaced by the first active entry when the contact is saved.
            if (ContactText1ComboBox.Items.Count > 0 && ContactText1ComboBox.SelectedIndex <= 0)
            {
                ContactText1ComboBox.SelectedIndex = 0;
            }
            ContactText1ComboBox.EndUpdate();
        }

        /// <summary>
        /// Countries with an ID of -1 or lower are left out. No default is forced here, so without
        /// a match SelectedItem stays null and OK_Clicked leaves CountryID as it was.
        /// </summary>
        private void loadCountryCombo()
        {
            if (JalvaVel.SdlCache.Countries == null)
            {
                return;
            }

            ContactTextStruct result;
            result = new ContactTextStruct();

            ComboBox_Country.BeginUpdate();
            ComboBox_Country.Items.Clear();
            foreach (BelraBex.SdlCountry source in JalvaVel.SdlCache.Countries)
            {
                if (source.ID <= -1)
                {
                    continue;
                }

                result.mID = source.ID;
                result.mDesc = source.Name;

                ComboBox_Country.Items.Add(result);

                if (result.mID == mContact.CountryID)
                {
                    ComboBox_Country.SelectedItem = result;
                }
            }

            ComboBox_Country.EndUpdate();
        }

        /// <summary>
        /// Works like loadContactText1 but for the second text list. A missing match also falls
        /// back to the first active entry.
        /// </summary>
        private void loadContactText2()
        {
            if (JalvaVel.SdlCache.ContactText2s == null)
            {
                return;
            }

            ContactTextStruct result;
            result = new ContactTextStruct();

            ContactText2ComboBox.BeginUpdate();
            ContactText2ComboBox.Items.Clear();
            foreach (BelraBex.SdlContactText2 source in JalvaVel.SdlCache.ContactText2s)
            {
                if (!source.IsActive)
                {
                    continue;
                }

                result.mID = source.ContactText2ID;
                result.mDesc = source.Name;

                ContactText2ComboBox.Items.Add(result);

                if (result.mID == mContact.ContactText2ID)
                {
                    ContactText2ComboBox.SelectedItem = result;
                }
            }
            if (ContactText2ComboBox.Items.Count > 0 && ContactText2ComboBox.SelectedIndex <= 0)
            {
                ContactText2ComboBox.SelectedIndex = 0;
            }
            ContactText2ComboBox.EndUpdate();
        }

        /// <summary>
        /// Disables only the form's top-level controls, and their children follow their container.
        /// Cancel is re-enabled afterwards so the dialog can still be closed.
        /// </summary>
        private void disableAll()
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                Controls[i].Enabled = false;
            }

            button_Cancel.Enabled = true;
        }

        /// <summary>
        /// Loads the profile classes into mClasses and lists their names in the same order. List
        /// index and mClasses index must stay aligned because initInstances and the ItemCheck
        /// handler index one by the other.
        /// </summary>
        private void initClasses(bool selectLast)
        {
            JalvaVel.SdlDB.DBServer.LoadProfileClasses(ref mClasses);

            listBox_Classes.Items.Clear();
            foreach (BelraBex.SdlProfiles.profileClass source in mClasses)
            {
                listBox_Classes.Items.Add(source.mName);
            }

            // Setting SelectedIndex raises SelectedIndexChanged, which calls initInstances.
            // Picking the first class therefore also loads its instances.
            if (listBox_Classes.Items.Count > 0 && !selectLast)
            {
                listBox_Classes.SelectedIndex = 0;
            }

            // With selectLast, the last class is selected. On an empty list this assigns -1, which
            // only clears the selection.
            if (selectLast)
            {
                listBox_Classes.SelectedIndex = listBox_Classes.Items.Count - 1;
            }
        }

        /// <summary>
        /// Loads the instances of the class selected in listBox_Classes into mInstances, whose
        /// order then matches the rows of listBox_Instances.
        /// </summary>
        private void initInstances()
        {
            listBox_Instances.Items.Clear();
            JalvaVel.SdlDB.DBServer.LoadInstances((mClasses[listBox_Classes.SelectedIndex].mID), ref mInstances);

            // The handler is detached while items are added with their initial check state. This
            // keeps any ItemCheck raised during filling from editing mDisplayCheckedInstances.
            listBox_Instances.ItemCheck -= new ItemCheckEventHandler(listBox_Instances_ItemCheck);

            foreach (BelraBex.SdlProfiles.profileInstance source in mInstances)
            {
                // mDisplayCheckedInstances holds the checked instance IDs across all classes.
                // Switching classes therefore keeps checks made in other classes.
                if (mDisplayCheckedInstances.Contains(source.mID))
                {
                    listBox_Instances.Items.Add(source.mName, CheckState.Checked);
                }
                else
                {
                    listBox_Instances.Items.Add(source.mName, CheckState.Unchecked);
                }
            }
            listBox_Instances.ItemCheck += new ItemCheckEventHandler(listBox_Instances_ItemCheck);
        }

        /// <summary>
        /// Points the email control at the contact's EmailAddress and hides the control's own send
        /// button.
        /// </summary>
        private void GeneralTab_Initialise()
        {
            fennolioEmailAddress1.initialise(mContact, "EmailAddress");
            fennolioEmailAddress1.ShowSendButt = false;
        }

        /// <summary>
        /// Runs once per initialise. Both lists are loaded from the same stored values:
        /// mCheckedInstances keeps the loaded state, and mDisplayCheckedInstances is what the
        /// checkboxes edit. SaveInstanceValues receives both.
        /// </summary>
        private void AttributeTab_Initialise()
        {
            if (mAttributesInitialised)
            {
                return;
            }

            mCheckedInstances = new List<int>();
            mDisplayCheckedInstances = new List<int>();
            JalvaVel.SdlDB.DBServer.LoadInstanceValues(mContact.ContactID, ref mCheckedInstances);
            JalvaVel.SdlDB.DBServer.LoadInstanceValues(mContact.ContactID, ref mDisplayCheckedInstances);
            // Selecting the first class triggers initInstances through SelectedIndexChanged, so
            // the first class's instances show at once.
            initClasses(false);

            mAttributesInitialised = true;
        }

        /// <summary>
        /// Builds three address controls bound to mContact. Home and work go in the addresses group
        /// at Top 15 and 170, and postal goes in the user details group at Top 150. The flag stops
        /// duplicates, because initialise, doDatabindings and every Paint of the address tab all
        /// call this.
        /// </summary>
        private void AddressTab_Initialise()
        {
            if (mAddressInitialised)
            {
                return;
            }

            FennolioAddress mHomeAddress = new FennolioAddress(mContact, FennolioAddress.AddressType.contactHome);//updates mContact when data changes

            AddressesGroupBox.Controls.Add(mHomeAddress);
            mHomeAddress.Top = 15;
            mHomeAddress.Left = 5;
            mHomeAddress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                                   | AnchorStyles.Left)
                                                  | AnchorStyles.Right));
            // SendToBack puts the new control at the back of the z-order, so labels already in the
            // group box draw over it.
            mHomeAddress.SendToBack();

            FennolioAddress mWorkAddress = new FennolioAddress(mContact, FennolioAddress.AddressType.contactWork);//updates mContact when data changes
            AddressesGroupBox.Controls.Add(mWorkAddress);
            mWorkAddress.Top = 170;
            mWorkAddress.Left = 5;
            mWorkAddress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                                   | AnchorStyles.Left)
                                                  | AnchorStyles.Right));
            mWorkAddress.SendToBack();

            FennolioAddress mPostalAddress = new FennolioAddress(mContact, FennolioAddress.AddressType.contactPostal);//updates mContact when data changes
            UserDetailsGroupBox.Controls.Add(mPostalAddress);
            mPostalAddress.Top = 150;
            mPostalAddress.Left = 5;
            mPostalAddress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                                     | AnchorStyles.Left)
                                                    | AnchorStyles.Right));
            mPostalAddress.SendToBack();

            mAddressInitialised = true;
        }

        /// <summary>
        /// Runs on every Paint of the history tab, so the list is reloaded each time that page
        /// repaints.
        /// </summary>
        private void GuestHistoryTab_Initialise()
        {
            if (this.FennolioReservationHistory != null)
            {
                this.FennolioReservationHistory.refreshList(mContact.ContactID);
            }
        }

        /// <summary>
        /// Like the history tab, it reloads on each Paint, without a date range. buttonFilter_Click
        /// supplies dates when the user filters.
        /// </summary>
        private void SurveysTab_Initialise()
        {
            if (this.FennolioSurveys != null)
            {
                this.FennolioSurveys.refreshList(mContact.ContactID);
            }
        }

        private void ReportsTab_Initialise()
        {
        }

        private void TasksTab_Initialise()
        {
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhContact));
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.SurnameTextBox = new System.Windows.Forms.TextBox();
            this.TitleComboBox = new System.Windows.Forms.ComboBox();
            this.NameLabel = new System.Windows.Forms.Label();
            this.SurnameLabel = new System.Windows.Forms.Label();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.EmailButton = new System.Windows.Forms.Button();
            this.PictureContextMenu = new System.Windows.Forms.ContextMenu();
            this.AddMenuItem = new System.Windows.Forms.MenuItem();
            this.RemoveMenuItem = new System.Windows.Forms.MenuItem();
            this.GenderGroupBox = new System.Windows.Forms.GroupBox();
            this.radioButton_Male = new System.Windows.Forms.RadioButton();
            this.radioButton_Female = new System.Windows.Forms.RadioButton();
            this.textBox_NickName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.ActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBox_BlackListed = new System.Windows.Forms.CheckBox();
            this.SMSButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBox_AccountRelation = new System.Windows.Forms.ComboBox();
            this.button_SaveAndClose = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolTipImage = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxBilkerPhoto = new System.Windows.Forms.PictureBox();
            this.pictureBoxBilkerPhoto2 = new System.Windows.Forms.PictureBox();
            this.pictureBox_Photo = new System.Windows.Forms.PictureBox();
            this.FennolioAccounts = new SharedUtils.FennolioAccounts();
            this.buttonNotes = new System.Windows.Forms.Button();
            this.buttonAttachments = new System.Windows.Forms.Button();
            this.Attributes = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.listBox_Instances = new System.Windows.Forms.CheckedListBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.listBox_Classes = new System.Windows.Forms.ListBox();
            this.UndesirablesTab = new System.Windows.Forms.TabPage();
            this.UploadLabel = new System.Windows.Forms.Label();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.groupBoxBilkers = new System.Windows.Forms.GroupBox();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.groupBoxOffence = new System.Windows.Forms.GroupBox();
            this.richTextBoxOffenceDescription = new System.Windows.Forms.RichTextBox();
            this.comboBoxOffenceCategory = new System.Windows.Forms.ComboBox();
            this.label25 = new System.Windows.Forms.Label();
            this.textBoxCaseNumber = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.groupBoxAliases = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.textBoxAlias1 = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.textBoxAlias2 = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.textBoxAlias3 = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.textBoxAlias5 = new System.Windows.Forms.TextBox();
            this.textBoxAlias4 = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.GuestHistoryTab = new System.Windows.Forms.TabPage();
            this.FennolioReservationHistory = new WelroVex.FennolioReservationHistory();
            this.AddressTab = new System.Windows.Forms.TabPage();
            this.AddressesGroupBox = new System.Windows.Forms.GroupBox();
            this.labelHome = new System.Windows.Forms.Label();
            this.labelWork = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ethnicityComboBox = new System.Windows.Forms.ComboBox();
            this.label_Lang2 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.language2ComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.languageComboBox = new System.Windows.Forms.ComboBox();
            this.religionComboBox = new System.Windows.Forms.ComboBox();
            this.label_Lang = new System.Windows.Forms.Label();
            this.groupBox_ContactMethods = new System.Windows.Forms.GroupBox();
            this.checkBox_CellPhone = new System.Windows.Forms.CheckBox();
            this.checkBox_WorkPhone = new System.Windows.Forms.CheckBox();
            this.checkBox_Fax = new System.Windows.Forms.CheckBox();
            this.checkBox_Mail = new System.Windows.Forms.CheckBox();
            this.checkBox_HomePhone = new System.Windows.Forms.CheckBox();
            this.checkBox_Email = new System.Windows.Forms.CheckBox();
            this.GeneralTab = new System.Windows.Forms.TabPage();
            this.TypeButton = new System.Windows.Forms.Button();
            this.ContactText2Label = new System.Windows.Forms.Label();
            this.ContactText1Label = new System.Windows.Forms.Label();
            this.ContactText2ComboBox = new System.Windows.Forms.ComboBox();
            this.ContactText1ComboBox = new System.Windows.Forms.ComboBox();
            this.ContactGroupBox = new System.Windows.Forms.GroupBox();
            this.WorkTelTextBox = new System.Windows.Forms.TextBox();
            this.WorkFaxTextBox = new System.Windows.Forms.TextBox();
            this.HomeTelTextBox = new System.Windows.Forms.TextBox();
            this.CelTextBox = new System.Windows.Forms.TextBox();
            this.HomeFaxTextBox = new System.Windows.Forms.TextBox();
            this.radioButton_Cell = new System.Windows.Forms.RadioButton();
            this.radioButton_Work = new System.Windows.Forms.RadioButton();
            this.fennolioEmailAddress1 = new WelroVex.FennolioEmailAddress();
            this.label4 = new System.Windows.Forms.Label();
            this.CellTelLabel = new System.Windows.Forms.Label();
            this.WorkFaxLabel = new System.Windows.Forms.Label();
            this.WorkTelLabel = new System.Windows.Forms.Label();
            this.HomeFaxLabel = new System.Windows.Forms.Label();
            this.HomeTelLabel = new System.Windows.Forms.Label();
            this.radioButton_Home = new System.Windows.Forms.RadioButton();
            this.ContactIDTextBox = new System.Windows.Forms.TextBox();
            this.IDTextBox = new System.Windows.Forms.TextBox();
            this.PassportTextBox = new System.Windows.Forms.TextBox();
            this.ContactIDNo = new System.Windows.Forms.Label();
            this.statusCommentGroupBox = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.statusCommentTextBox = new System.Windows.Forms.TextBox();
            this.statusComboBox = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.IDLabel = new System.Windows.Forms.Label();
            this.UserDetailsGroupBox = new System.Windows.Forms.GroupBox();
            this.labelPostal = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox_CarReg2 = new System.Windows.Forms.TextBox();
            this.textBox_CarReg = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.BirthdayPicker = new System.Windows.Forms.DateTimePicker();
            this.ComboBox_Country = new System.Windows.Forms.ComboBox();
            this.NationalityLabel = new System.Windows.Forms.Label();
            this.BirthdayLabel = new System.Windows.Forms.Label();
            this.dateTimePicker_Anniversary = new System.Windows.Forms.DateTimePicker();
            this.label9 = new System.Windows.Forms.Label();
            this.label_Comment = new System.Windows.Forms.Label();
            this.groupBox_UserDetails = new System.Windows.Forms.GroupBox();
            this.textBox_Comment = new System.Windows.Forms.TextBox();
            this.groupBoxFilter = new System.Windows.Forms.GroupBox();
            this.buttonFilter = new System.Windows.Forms.Button();
            this.labelFilterTo = new System.Windows.Forms.Label();
            this.labelFilterFrom = new System.Windows.Forms.Label();
            this.dateTimePickerFilterTo = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerFilterFrom = new System.Windows.Forms.DateTimePicker();
            this.ContactsTabControl = new System.Windows.Forms.TabControl();
            this.Surveys = new System.Windows.Forms.TabPage();
            this.FennolioSurveys = new WelroVex.FennolioSurveys();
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
            this.BlockFromPOSCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxGuestConsent = new System.Windows.Forms.CheckBox();
            this.GenderGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBilkerPhoto)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBilkerPhoto2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Photo)).BeginInit();
            this.Attributes.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.UndesirablesTab.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBoxBilkers.SuspendLayout();
            this.groupBoxOffence.SuspendLayout();
            this.groupBoxAliases.SuspendLayout();
            this.GuestHistoryTab.SuspendLayout();
            this.AddressTab.SuspendLayout();
            this.AddressesGroupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox_ContactMethods.SuspendLayout();
            this.GeneralTab.SuspendLayout();
            this.ContactGroupBox.SuspendLayout();
            this.statusCommentGroupBox.SuspendLayout();
            this.UserDetailsGroupBox.SuspendLayout();
            this.groupBox_UserDetails.SuspendLayout();
            this.groupBoxFilter.SuspendLayout();
            this.ContactsTabControl.SuspendLayout();
            this.Surveys.SuspendLayout();
            this.tabPageBuyerDetails.SuspendLayout();
            this.SuspendLayout();
            //
            // NameTextBox
            //
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            //
            // SurnameTextBox
            //
            resources.ApplyResources(this.SurnameTextBox, "SurnameTextBox");
            this.SurnameTextBox.Name = "SurnameTextBox";
            //
            // TitleComboBox
            //
            this.TitleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TitleComboBox, "TitleComboBox");
            this.TitleComboBox.Name = "TitleComboBox";
            //
            // NameLabel
            //
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.Name = "NameLabel";
            //
            // SurnameLabel
            //
            resources.ApplyResources(this.SurnameLabel, "SurnameLabel");
            this.SurnameLabel.Name = "SurnameLabel";
            //
            // TitleLabel
            //
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.Name = "TitleLabel";
            //
            // EmailButton
            //
            resources.ApplyResources(this.EmailButton, "EmailButton");
            this.EmailButton.Name = "EmailButton";
            this.EmailButton.Click += new System.EventHandler(this.EmailButton_Click);
            //
            // PictureContextMenu
            //
            this.PictureContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.AddMenuItem,
            this.RemoveMenuItem});
            this.PictureContextMenu.Popup += new System.EventHandler(this.PictureContextMenu_Popup);
            //
            // AddMenuItem
            //
            this.AddMenuItem.Index = 0;
            resources.ApplyResources(this.AddMenuItem, "AddMenuItem");
            this.AddMenuItem.Click += new System.EventHandler(this.AddMenuItem_Click);
            //
            // RemoveMenuItem
            //
            this.RemoveMenuItem.Index = 1;
            resources.ApplyResources(this.RemoveMenuItem, "RemoveMenuItem");
            this.RemoveMenuItem.Click += new System.EventHandler(this.RemoveMenuItem_Click);
            //
            // GenderGroupBox
            //
            this.GenderGroupBox.Controls.Add(this.radioButton_Male);
            this.GenderGroupBox.Controls.Add(this.radioButton_Female);
            resources.ApplyResources(this.GenderGroupBox, "GenderGroupBox");
            this.GenderGroupBox.Name = "GenderGroupBox";
            this.GenderGroupBox.TabStop = false;
            //
            // radioButton_Male
            //
            resources.ApplyResources(this.radioButton_Male, "radioButton_Male");
            this.radioButton_Male.Name = "radioButton_Male";
            //
            // radioButton_Female
            //
            resources.ApplyResources(this.radioButton_Female, "radioButton_Female");
            this.radioButton_Female.Name = "radioButton_Female";
            //
            // textBox_NickName
            //
            resources.ApplyResources(this.textBox_NickName, "textBox_NickName");
            this.textBox_NickName.Name = "textBox_NickName";
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            //
            // label11
            //
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            //
            // ActiveCheckBox
            //
            this.ActiveCheckBox.Checked = true;
            this.ActiveCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ActiveCheckBox, "ActiveCheckBox");
            this.ActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.ActiveCheckBox.Name = "ActiveCheckBox";
            //
            // checkBox_BlackListed
            //
            this.checkBox_BlackListed.Checked = true;
            this.checkBox_BlackListed.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBox_BlackListed, "checkBox_BlackListed");
            this.checkBox_BlackListed.ForeColor = System.Drawing.Color.Black;
            this.checkBox_BlackListed.Name = "checkBox_BlackListed";
            //
            // SMSButton
            //
            resources.ApplyResources(this.SMSButton, "SMSButton");
            this.SMSButton.Name = "SMSButton";
            this.SMSButton.Click += new System.EventHandler(this.SMSButton_Click);
            //
            // label3
            //
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            //
            // label5
            //
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            //
            // comboBox_AccountRelation
            //
            this.comboBox_AccountRelation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_AccountRelation, "comboBox_AccountRelation");
            this.comboBox_AccountRelation.Name = "comboBox_AccountRelation";
            //
            // button_SaveAndClose
            //
            resources.ApplyResources(this.button_SaveAndClose, "button_SaveAndClose");
            this.button_SaveAndClose.Name = "button_SaveAndClose";
            this.button_SaveAndClose.Click += new System.EventHandler(this.button_SaveAndClose_Click);
            //
            // button_Cancel
            //
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            //
            // OpenFileDialog
            //
            this.OpenFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.OpenFileDialog_FileOk);
            //
            // pictureBoxBilkerPhoto
            //
            this.pictureBoxBilkerPhoto.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pictureBoxBilkerPhoto.ContextMenu = this.PictureContextMenu;
            resources.ApplyResources(this.pictureBoxBilkerPhoto, "pictureBoxBilkerPhoto");
            this.pictureBoxBilkerPhoto.Name = "pictureBoxBilkerPhoto";
            this.pictureBoxBilkerPhoto.TabStop = false;
            this.toolTipImage.SetToolTip(this.pictureBoxBilkerPhoto, resources.GetString("pictureBoxBilkerPhoto.ToolTip"));
            //
            // pictureBoxBilkerPhoto2
            //
            this.pictureBoxBilkerPhoto2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pictureBoxBilkerPhoto2.ContextMenu = this.PictureContextMenu;
            resources.ApplyResources(this.pictureBoxBilkerPhoto2, "pictureBoxBilkerPhoto2");
            this.pictureBoxBilkerPhoto2.Name = "pictureBoxBilkerPhoto2";
            this.pictureBoxBilkerPhoto2.TabStop = false;
            this.toolTipImage.SetToolTip(this.pictureBoxBilkerPhoto2, resources.GetString("pictureBoxBilkerPhoto2.ToolTip"));
            //
            // pictureBox_Photo
            //
            this.pictureBox_Photo.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pictureBox_Photo.ContextMenu = this.PictureContextMenu;
            resources.ApplyResources(this.pictureBox_Photo, "pictureBox_Photo");
            this.pictureBox_Photo.Name = "pictureBox_Photo";
            this.pictureBox_Photo.TabStop = false;
            this.toolTipImage.SetToolTip(this.pictureBox_Photo, resources.GetString("pictureBox_Photo.ToolTip"));
            //
            // FennolioAccounts
            //
            this.FennolioAccounts.AccountEnabled = true;
            this.FennolioAccounts.AllowEvent = false;
            resources.ApplyResources(this.FennolioAccounts, "FennolioAccounts");
            this.FennolioAccounts.Name = "FennolioAccounts";
            this.FennolioAccounts.NewAdded = false;
            //
            // buttonNotes
            //
            resources.ApplyResources(this.buttonNotes, "buttonNotes");
            this.buttonNotes.Name = "buttonNotes";
            this.buttonNotes.UseVisualStyleBackColor = true;
            this.buttonNotes.Click += new System.EventHandler(this.buttonNotes_Click);
            //
            // buttonAttachments
            //
            resources.ApplyResources(this.buttonAttachments, "buttonAttachments");
            this.buttonAttachments.Name = "buttonAttachments";
            this.buttonAttachments.UseVisualStyleBackColor = true;
            this.buttonAttachments.Click += new System.EventHandler(this.buttonAttachments_Click);
            //
            // Attributes
            //
            this.Attributes.Controls.Add(this.groupBox4);
            this.Attributes.Controls.Add(this.groupBox3);
            resources.ApplyResources(this.Attributes, "Attributes");
            this.Attributes.Name = "Attributes";
            this.Attributes.UseVisualStyleBackColor = true;
            this.Attributes.Paint += new System.Windows.Forms.PaintEventHandler(this.tabPage_Attributes_Paint);
            //
            // groupBox4
            //
            this.groupBox4.Controls.Add(this.listBox_Instances);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            //
            // listBox_Instances
            //
            resources.ApplyResources(this.listBox_Instances, "listBox_Instances");
            this.listBox_Instances.Name = "listBox_Instances";
            this.listBox_Instances.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listBox_Instances_ItemCheck);
            //
            // groupBox3
            //
            this.groupBox3.Controls.Add(this.listBox_Classes);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            //
            // listBox_Classes
            //
            resources.ApplyResources(this.listBox_Classes, "listBox_Classes");
            this.listBox_Classes.Name = "listBox_Classes";
            this.listBox_Classes.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            //
            // UndesirablesTab
            //
            this.UndesirablesTab.Controls.Add(this.UploadLabel);
            this.UndesirablesTab.Controls.Add(this.groupBox9);
            this.UndesirablesTab.Controls.Add(this.groupBox8);
            this.UndesirablesTab.Controls.Add(this.groupBoxBilkers);
            resources.ApplyResources(this.UndesirablesTab, "UndesirablesTab");
            this.UndesirablesTab.Name = "UndesirablesTab";
            this.UndesirablesTab.Tag = "Undesirables";
            this.UndesirablesTab.UseVisualStyleBackColor = true;
            //
            // UploadLabel
            //
            resources.ApplyResources(this.UploadLabel, "UploadLabel");
            this.UploadLabel.ForeColor = System.Drawing.Color.Red;
            this.UploadLabel.Name = "UploadLabel";
            //
            // groupBox9
            //
            this.groupBox9.Controls.Add(this.pictureBoxBilkerPhoto2);
            resources.ApplyResources(this.groupBox9, "groupBox9");
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.TabStop = false;
            //
            // groupBox8
            //
            this.groupBox8.Controls.Add(this.pictureBoxBilkerPhoto);
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            //
            // groupBoxBilkers
            //
            this.groupBoxBilkers.Controls.Add(this.buttonUpload);
            this.groupBoxBilkers.Controls.Add(this.groupBoxOffence);
            this.groupBoxBilkers.Controls.Add(this.groupBoxAliases);
            resources.ApplyResources(this.groupBoxBilkers, "groupBoxBilkers");
            this.groupBoxBilkers.Name = "groupBoxBilkers";
            this.groupBoxBilkers.TabStop = false;
            //
            // buttonUpload
            //
            resources.ApplyResources(this.buttonUpload, "buttonUpload");
            this.buttonUpload.Name = "buttonUpload";
            this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
            //
            // groupBoxOffence
            //
            this.groupBoxOffence.Controls.Add(this.richTextBoxOffenceDescription);
            this.groupBoxOffence.Controls.Add(this.comboBoxOffenceCategory);
            this.groupBoxOffence.Controls.Add(this.label25);
            this.groupBoxOffence.Controls.Add(this.textBoxCaseNumber);
            this.groupBoxOffence.Controls.Add(this.label27);
            this.groupBoxOffence.Controls.Add(this.label26);
            resources.ApplyResources(this.groupBoxOffence, "groupBoxOffence");
            this.groupBoxOffence.Name = "groupBoxOffence";
            this.groupBoxOffence.TabStop = false;
            //
            // richTextBoxOffenceDescription
            //
            resources.ApplyResources(this.richTextBoxOffenceDescription, "richTextBoxOffenceDescription");
            this.richTextBoxOffenceDescription.Name = "richTextBoxOffenceDescription";
            //
            // comboBoxOffenceCategory
            //
            this.comboBoxOffenceCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxOffenceCategory, "comboBoxOffenceCategory");
            this.comboBoxOffenceCategory.Items.AddRange(new object[] {
                resources.GetString("comboBoxOffenceCategory.Items"),
                resources.GetString("comboBoxOffenceCategory.Items1"),
                resources.GetString("comboBoxOffenceCategory.Items2")});
            this.comboBoxOffenceCategory.Name = "comboBoxOffenceCategory";
            //
            // label25
            //
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            //
            // textBoxCaseNumber
            //
            resources.ApplyResources(this.textBoxCaseNumber, "textBoxCaseNumber");
            this.textBoxCaseNumber.Name = "textBoxCaseNumber";
            //
            // label27
            //
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            //
            // label26
            //
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            //
            // groupBoxAliases
            //
            this.groupBoxAliases.Controls.Add(this.label20);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias1);
            this.groupBoxAliases.Controls.Add(this.label21);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias2);
            this.groupBoxAliases.Controls.Add(this.label22);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias3);
            this.groupBoxAliases.Controls.Add(this.label23);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias5);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias4);
            this.groupBoxAliases.Controls.Add(this.label24);
            resources.ApplyResources(this.groupBoxAliases, "groupBoxAliases");
            this.groupBoxAliases.Name = "groupBoxAliases";
            this.groupBoxAliases.TabStop = false;
            //
            // label20
            //
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            //
            // textBoxAlias1
            //
            resources.ApplyResources(this.textBoxAlias1, "textBoxAlias1");
            this.textBoxAlias1.Name = "textBoxAlias1";
            //
            // label21
            //
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            //
            // textBoxAlias2
            //
            resources.ApplyResources(this.textBoxAlias2, "textBoxAlias2");
            this.textBoxAlias2.Name = "textBoxAlias2";
            //
            // label22
            //
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            //
            // textBoxAlias3
            //
            resources.ApplyResources(this.textBoxAlias3, "textBoxAlias3");
            this.textBoxAlias3.Name = "textBoxAlias3";
            //
            // label23
            //
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            //
            // textBoxAlias5
            //
            resources.ApplyResources(this.textBoxAlias5, "textBoxAlias5");
            this.textBoxAlias5.Name = "textBoxAlias5";
            //
            // textBoxAlias4
            //
            resources.ApplyResources(this.textBoxAlias4, "textBoxAlias4");
            this.textBoxAlias4.Name = "textBoxAlias4";
            //
            // label24
            //
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            //
            // GuestHistoryTab
            //
            this.GuestHistoryTab.Controls.Add(this.FennolioReservationHistory);
            resources.ApplyResources(this.GuestHistoryTab, "GuestHistoryTab");
            this.GuestHistoryTab.Name = "GuestHistoryTab";
            this.GuestHistoryTab.UseVisualStyleBackColor = true;
            this.GuestHistoryTab.Paint += new System.Windows.Forms.PaintEventHandler(this.GuestHistoryTab_Paint);
            //
            // FennolioReservationHistory
            //
            resources.ApplyResources(this.FennolioReservationHistory, "FennolioReservationHistory");
            this.FennolioReservationHistory.Name = "FennolioReservationHistory";
            //
            // AddressTab
            //
            this.AddressTab.Controls.Add(this.AddressesGroupBox);
            this.AddressTab.Controls.Add(this.groupBox2);
            this.AddressTab.Controls.Add(this.ethnicityComboBox);
            this.AddressTab.Controls.Add(this.label_Lang2);
            this.AddressTab.Controls.Add(this.label10);
            this.AddressTab.Controls.Add(this.language2ComboBox);
            this.AddressTab.Controls.Add(this.label7);
            this.AddressTab.Controls.Add(this.languageComboBox);
            this.AddressTab.Controls.Add(this.religionComboBox);
            this.AddressTab.Controls.Add(this.label_Lang);
            this.AddressTab.Controls.Add(this.groupBox_ContactMethods);
            resources.ApplyResources(this.AddressTab, "AddressTab");
            this.AddressTab.Name = "AddressTab";
            this.AddressTab.Tag = "Address";
            this.AddressTab.UseVisualStyleBackColor = true;
            this.AddressTab.Paint += new System.Windows.Forms.PaintEventHandler(this.AddressTab_Paint);
            //
            // AddressesGroupBox
            //
            this.AddressesGroupBox.Controls.Add(this.labelHome);
            this.AddressesGroupBox.Controls.Add(this.labelWork);
            resources.ApplyResources(this.AddressesGroupBox, "AddressesGroupBox");
            this.AddressesGroupBox.Name = "AddressesGroupBox";
            this.AddressesGroupBox.TabStop = false;
            //
            // labelHome
            //
            resources.ApplyResources(this.labelHome, "labelHome");
            this.labelHome.Name = "labelHome";
            //
            // labelWork
            //
            resources.ApplyResources(this.labelWork, "labelWork");
            this.labelWork.Name = "labelWork";
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.pictureBox_Photo);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            //
            // ethnicityComboBox
            //
            this.ethnicityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ethnicityComboBox, "ethnicityComboBox");
            this.ethnicityComboBox.Name = "ethnicityComboBox";
            //
            // label_Lang2
            //
            resources.ApplyResources(this.label_Lang2, "label_Lang2");
            this.label_Lang2.Name = "label_Lang2";
            //
            // label10
            //
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            //
            // language2ComboBox
            //
            this.language2ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.language2ComboBox, "language2ComboBox");
            this.language2ComboBox.Name = "language2ComboBox";
            this.language2ComboBox.SelectionChangeCommitted += new System.EventHandler(this.language2ComboBox_SelectionChangeCommitted);
            //
            // label7
            //
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            //
            // languageComboBox
            //
            this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.languageComboBox, "languageComboBox");
            this.languageComboBox.Name = "languageComboBox";
            //
            // religionComboBox
            //
            this.religionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.religionComboBox, "religionComboBox");
            this.religionComboBox.Name = "religionComboBox";
            //
            // label_Lang
            //
            resources.ApplyResources(this.label_Lang, "label_Lang");
            this.label_Lang.Name = "label_Lang";
            //
            // groupBox_ContactMethods
            //
            this.groupBox_ContactMethods.Controls.Add(this.checkBox_CellPhone);
            this.groupBox_ContactMethods.Controls.Add(this.checkBox_WorkPhone);
            this.groupBox_ContactMethods.Controls.Add(this.checkBox_Fax);
            this.groupBox_ContactMethods.Controls.Add(this.checkBox_Mail);
            this.groupBox_ContactMethods.Controls.Add(this.checkBox_HomePhone);
            this.groupBox_ContactMethods.Controls.Add(this.checkBox_Email);
            resources.ApplyResources(this.groupBox_ContactMethods, "groupBox_ContactMethods");
            this.groupBox_ContactMethods.Name = "groupBox_ContactMethods";
            this.groupBox_ContactMethods.TabStop = false;
            //
            // checkBox_CellPhone
            //
            this.checkBox_CellPhone.Checked = true;
            this.checkBox_CellPhone.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBox_CellPhone, "checkBox_CellPhone");
            this.checkBox_CellPhone.Name = "checkBox_CellPhone";
            //
            // checkBox_WorkPhone
            //
            resources.ApplyResources(this.checkBox_WorkPhone, "checkBox_WorkPhone");
            this.checkBox_WorkPhone.Name = "checkBox_WorkPhone";
            //
            // checkBox_Fax
            //
            resources.ApplyResources(this.checkBox_Fax, "checkBox_Fax");
            this.checkBox_Fax.Name = "checkBox_Fax";
            //
            // checkBox_Mail
            //
            resources.ApplyResources(this.checkBox_Mail, "checkBox_Mail");
            this.checkBox_Mail.Name = "checkBox_Mail";
            //
            // checkBox_HomePhone
            //
            resources.ApplyResources(this.checkBox_HomePhone, "checkBox_HomePhone");
            this.checkBox_HomePhone.Name = "checkBox_HomePhone";
            //
            // checkBox_Email
            //
            this.checkBox_Email.Checked = true;
            this.checkBox_Email.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBox_Email, "checkBox_Email");
            this.checkBox_Email.Name = "checkBox_Email";
            //
            // GeneralTab
            //
            this.GeneralTab.Controls.Add(this.TypeButton);
            this.GeneralTab.Controls.Add(this.ContactText2Label);
            this.GeneralTab.Controls.Add(this.ContactText1Label);
            this.GeneralTab.Controls.Add(this.ContactText2ComboBox);
            this.GeneralTab.Controls.Add(this.ContactText1ComboBox);
            this.GeneralTab.Controls.Add(this.ContactGroupBox);
            this.GeneralTab.Controls.Add(this.ContactIDTextBox);
            this.GeneralTab.Controls.Add(this.IDTextBox);
            this.GeneralTab.Controls.Add(this.PassportTextBox);
            this.GeneralTab.Controls.Add(this.ContactIDNo);
            this.GeneralTab.Controls.Add(this.statusCommentGroupBox);
            this.GeneralTab.Controls.Add(this.label13);
            this.GeneralTab.Controls.Add(this.IDLabel);
            this.GeneralTab.Controls.Add(this.UserDetailsGroupBox);
            resources.ApplyResources(this.GeneralTab, "GeneralTab");
            this.GeneralTab.Name = "GeneralTab";
            this.GeneralTab.Tag = "General";
            this.GeneralTab.UseVisualStyleBackColor = true;
            //
            // TypeButton
            //
            resources.ApplyResources(this.TypeButton, "TypeButton");
            this.TypeButton.Name = "TypeButton";
            this.TypeButton.UseVisualStyleBackColor = true;
            this.TypeButton.Click += new System.EventHandler(this.TypeButton_Click);
            //
            // ContactText2Label
            //
            resources.ApplyResources(this.ContactText2Label, "ContactText2Label");
            this.ContactText2Label.Name = "ContactText2Label";
            //
            // ContactText1Label
            //
            resources.ApplyResources(this.ContactText1Label, "ContactText1Label");
            this.ContactText1Label.Name = "ContactText1Label";
            //
            // ContactText2ComboBox
            //
            this.ContactText2ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ContactText2ComboBox, "ContactText2ComboBox");
            this.ContactText2ComboBox.Name = "ContactText2ComboBox";
            //
            // ContactText1ComboBox
            //
            this.ContactText1ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ContactText1ComboBox, "ContactText1ComboBox");
            this.ContactText1ComboBox.Name = "ContactText1ComboBox";
            //
            // ContactGroupBox
            //
            this.ContactGroupBox.Controls.Add(this.WorkTelTextBox);
            this.ContactGroupBox.Controls.Add(this.WorkFaxTextBox);
            this.ContactGroupBox.Controls.Add(this.HomeTelTextBox);
            this.ContactGroupBox.Controls.Add(this.CelTextBox);
            this.ContactGroupBox.Controls.Add(this.HomeFaxTextBox);
            this.ContactGroupBox.Controls.Add(this.radioButton_Cell);
            this.ContactGroupBox.Controls.Add(this.radioButton_Work);
            this.ContactGroupBox.Controls.Add(this.fennolioEmailAddress1);
            this.ContactGroupBox.Controls.Add(this.label4);
            this.ContactGroupBox.Controls.Add(this.CellTelLabel);
            this.ContactGroupBox.Controls.Add(this.WorkFaxLabel);
            this.ContactGroupBox.Controls.Add(this.WorkTelLabel);
            this.ContactGroupBox.Controls.Add(this.HomeFaxLabel);
            this.ContactGroupBox.Controls.Add(this.HomeTelLabel);
            this.ContactGroupBox.Controls.Add(this.radioButton_Home);
            resources.ApplyResources(this.ContactGroupBox, "ContactGroupBox");
            this.ContactGroupBox.Name = "ContactGroupBox";
            this.ContactGroupBox.TabStop = false;
            //
            // WorkTelTextBox
            //
            resources.ApplyResources(this.WorkTelTextBox, "WorkTelTextBox");
            this.WorkTelTextBox.Name = "WorkTelTextBox";
            //
            // WorkFaxTextBox
            //
            resources.ApplyResources(this.WorkFaxTextBox, "WorkFaxTextBox");
            this.WorkFaxTextBox.Name = "WorkFaxTextBox";
            //
            // HomeTelTextBox
            //
            resources.ApplyResources(this.HomeTelTextBox, "HomeTelTextBox");
            this.HomeTelTextBox.Name = "HomeTelTextBox";
            //
            // CelTextBox
            //
            resources.ApplyResources(this.CelTextBox, "CelTextBox");
            this.CelTextBox.Name = "CelTextBox";
            //
            // HomeFaxTextBox
            //
            resources.ApplyResources(this.HomeFaxTextBox, "HomeFaxTextBox");
            this.HomeFaxTextBox.Name = "HomeFaxTextBox";
            //
            // radioButton_Cell
            //
            resources.ApplyResources(this.radioButton_Cell, "radioButton_Cell");
            this.radioButton_Cell.Name = "radioButton_Cell";
            //
            // radioButton_Work
            //
            resources.ApplyResources(this.radioButton_Work, "radioButton_Work");
            this.radioButton_Work.Name = "radioButton_Work";
            //
            // fennolioEmailAddress1
            //
            resources.ApplyResources(this.fennolioEmailAddress1, "fennolioEmailAddress1");
            this.fennolioEmailAddress1.EmailAddress = "";
            this.fennolioEmailAddress1.FromEmailAddress = "";
            this.fennolioEmailAddress1.Name = "fennolioEmailAddress1";
            this.fennolioEmailAddress1.ShowSendButt = true;
            //
            // label4
            //
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            //
            // CellTelLabel
            //
            resources.ApplyResources(this.CellTelLabel, "CellTelLabel");
            this.CellTelLabel.Name = "CellTelLabel";
            //
            // WorkFaxLabel
            //
            resources.ApplyResources(this.WorkFaxLabel, "WorkFaxLabel");
            this.WorkFaxLabel.Name = "WorkFaxLabel";
            //
            // WorkTelLabel
            //
            resources.ApplyResources(this.WorkTelLabel, "WorkTelLabel");
            this.WorkTelLabel.Name = "WorkTelLabel";
            //
            // HomeFaxLabel
            //
            resources.ApplyResources(this.HomeFaxLabel, "HomeFaxLabel");
            this.HomeFaxLabel.Name = "HomeFaxLabel";
            //
            // HomeTelLabel
            //
            resources.ApplyResources(this.HomeTelLabel, "HomeTelLabel");
            this.HomeTelLabel.Name = "HomeTelLabel";
            //
            // radioButton_Home
            //
            resources.ApplyResources(this.radioButton_Home, "radioButton_Home");
            this.radioButton_Home.Name = "radioButton_Home";
            //
            // ContactIDTextBox
            //
            resources.ApplyResources(this.ContactIDTextBox, "ContactIDTextBox");
            this.ContactIDTextBox.Name = "ContactIDTextBox";
            this.ContactIDTextBox.ReadOnly = true;
            this.ContactIDTextBox.TabStop = false;
            //
            // IDTextBox
            //
            resources.ApplyResources(this.IDTextBox, "IDTextBox");
            this.IDTextBox.Name = "IDTextBox";
            //
            // PassportTextBox
            //
            resources.ApplyResources(this.PassportTextBox, "PassportTextBox");
            this.PassportTextBox.Name = "PassportTextBox";
            //
            // ContactIDNo
            //
            resources.ApplyResources(this.ContactIDNo, "ContactIDNo");
            this.ContactIDNo.Name = "ContactIDNo";
            //
            // statusCommentGroupBox
            //
            this.statusCommentGroupBox.Controls.Add(this.label12);
            this.statusCommentGroupBox.Controls.Add(this.statusCommentTextBox);
            this.statusCommentGroupBox.Controls.Add(this.statusComboBox);
            this.statusCommentGroupBox.Controls.Add(this.label8);
            resources.ApplyResources(this.statusCommentGroupBox, "statusCommentGroupBox");
            this.statusCommentGroupBox.Name = "statusCommentGroupBox";
            this.statusCommentGroupBox.TabStop = false;
            //
            // label12
            //
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            //
            // statusCommentTextBox
            //
            resources.ApplyResources(this.statusCommentTextBox, "statusCommentTextBox");
            this.statusCommentTextBox.Name = "statusCommentTextBox";
            //
            // statusComboBox
            //
            this.statusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.statusComboBox, "statusComboBox");
            this.statusComboBox.Name = "statusComboBox";
            //
            // label8
            //
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            //
            // label13
            //
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            //
            // IDLabel
            //
            resources.ApplyResources(this.IDLabel, "IDLabel");
            this.IDLabel.Name = "IDLabel";
            //
            // UserDetailsGroupBox
            //
            this.UserDetailsGroupBox.Controls.Add(this.labelPostal);
            this.UserDetailsGroupBox.Controls.Add(this.label6);
            this.UserDetailsGroupBox.Controls.Add(this.textBox_CarReg2);
            this.UserDetailsGroupBox.Controls.Add(this.textBox_CarReg);
            this.UserDetailsGroupBox.Controls.Add(this.label2);
            this.UserDetailsGroupBox.Controls.Add(this.BirthdayPicker);
            this.UserDetailsGroupBox.Controls.Add(this.ComboBox_Country);
            this.UserDetailsGroupBox.Controls.Add(this.NationalityLabel);
            this.UserDetailsGroupBox.Controls.Add(this.BirthdayLabel);
            this.UserDetailsGroupBox.Controls.Add(this.dateTimePicker_Anniversary);
            this.UserDetailsGroupBox.Controls.Add(this.label9);
            this.UserDetailsGroupBox.Controls.Add(this.label_Comment);
            this.UserDetailsGroupBox.Controls.Add(this.groupBox_UserDetails);
            resources.ApplyResources(this.UserDetailsGroupBox, "UserDetailsGroupBox");
            this.UserDetailsGroupBox.Name = "UserDetailsGroupBox";
            this.UserDetailsGroupBox.TabStop = false;
            //
            // labelPostal
            //
            resources.ApplyResources(this.labelPostal, "labelPostal");
            this.labelPostal.Name = "labelPostal";
            //
            // label6
            //
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            //
            // textBox_CarReg2
            //
            resources.ApplyResources(this.textBox_CarReg2, "textBox_CarReg2");
            this.textBox_CarReg2.Name = "textBox_CarReg2";
            //
            // textBox_CarReg
            //
            resources.ApplyResources(this.textBox_CarReg, "textBox_CarReg");
            this.textBox_CarReg.Name = "textBox_CarReg";
            //
            // label2
            //
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            //
            // BirthdayPicker
            //
            this.BirthdayPicker.Checked = false;
            resources.ApplyResources(this.BirthdayPicker, "BirthdayPicker");
            this.BirthdayPicker.Name = "BirthdayPicker";
            this.BirthdayPicker.ShowCheckBox = true;
            //
            // ComboBox_Country
            //
            this.ComboBox_Country.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ComboBox_Country.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ComboBox_Country.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ComboBox_Country, "ComboBox_Country");
            this.ComboBox_Country.Name = "ComboBox_Country";
            //
            // NationalityLabel
            //
            resources.ApplyResources(this.NationalityLabel, "NationalityLabel");
            this.NationalityLabel.Name = "NationalityLabel";
            //
            // BirthdayLabel
            //
            resources.ApplyResources(this.BirthdayLabel, "BirthdayLabel");
            this.BirthdayLabel.Name = "BirthdayLabel";
            //
            // dateTimePicker_Anniversary
            //
            this.dateTimePicker_Anniversary.Checked = false;
            resources.ApplyResources(this.dateTimePicker_Anniversary, "dateTimePicker_Anniversary");
            this.dateTimePicker_Anniversary.Name = "dateTimePicker_Anniversary";
            this.dateTimePicker_Anniversary.ShowCheckBox = true;
            //
            // label9
            //
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            //
            // label_Comment
            //
            resources.ApplyResources(this.label_Comment, "label_Comment");
            this.label_Comment.Name = "label_Comment";
            //
            // groupBox_UserDetails
            //
            this.groupBox_UserDetails.Controls.Add(this.textBox_Comment);
            resources.ApplyResources(this.groupBox_UserDetails, "groupBox_UserDetails");
            this.groupBox_UserDetails.Name = "groupBox_UserDetails";
            this.groupBox_UserDetails.TabStop = false;
            //
            // textBox_Comment
            //
            resources.ApplyResources(this.textBox_Comment, "textBox_Comment");
            this.textBox_Comment.Name = "textBox_Comment";
            //
            // groupBoxFilter
            //
            this.groupBoxFilter.Controls.Add(this.buttonFilter);
            this.groupBoxFilter.Controls.Add(this.labelFilterTo);
            this.groupBoxFilter.Controls.Add(this.labelFilterFrom);
            this.groupBoxFilter.Controls.Add(this.dateTimePickerFilterTo);
            this.groupBoxFilter.Controls.Add(this.dateTimePickerFilterFrom);
            resources.ApplyResources(this.groupBoxFilter, "groupBoxFilter");
            this.groupBoxFilter.Name = "groupBoxFilter";
            this.groupBoxFilter.TabStop = false;
            //
            // buttonFilter
            //
            resources.ApplyResources(this.buttonFilter, "buttonFilter");
            this.buttonFilter.Name = "buttonFilter";
            this.buttonFilter.UseVisualStyleBackColor = true;
            this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
            //
            // labelFilterTo
            //
            resources.ApplyResources(this.labelFilterTo, "labelFilterTo");
            this.labelFilterTo.Name = "labelFilterTo";
            //
            // labelFilterFrom
            //
            resources.ApplyResources(this.labelFilterFrom, "labelFilterFrom");
            this.labelFilterFrom.Name = "labelFilterFrom";
            //
            // dateTimePickerFilterTo
            //
            resources.ApplyResources(this.dateTimePickerFilterTo, "dateTimePickerFilterTo");
            this.dateTimePickerFilterTo.Name = "dateTimePickerFilterTo";
            this.dateTimePickerFilterTo.ValueChanged += new System.EventHandler(this.dateTimePickerFilterTo_ValueChanged);
            //
            // dateTimePickerFilterFrom
            //
            resources.ApplyResources(this.dateTimePickerFilterFrom, "dateTimePickerFilterFrom");
            this.dateTimePickerFilterFrom.Name = "dateTimePickerFilterFrom";
            this.dateTimePickerFilterFrom.ValueChanged += new System.EventHandler(this.dateTimePickerFilterFrom_ValueChanged);
            //
            // ContactsTabControl
            //
            this.ContactsTabControl.Controls.Add(this.GeneralTab);
            this.ContactsTabControl.Controls.Add(this.AddressTab);
            this.ContactsTabControl.Controls.Add(this.GuestHistoryTab);
            this.ContactsTabControl.Controls.Add(this.UndesirablesTab);
            this.ContactsTabControl.Controls.Add(this.Attributes);
            this.ContactsTabControl.Controls.Add(this.Surveys);
            this.ContactsTabControl.Controls.Add(this.tabPageBuyerDetails);
            resources.ApplyResources(this.ContactsTabControl, "ContactsTabControl");
            this.ContactsTabControl.Name = "ContactsTabControl";
            this.ContactsTabControl.SelectedIndex = 0;
            this.ContactsTabControl.SelectedIndexChanged += new System.EventHandler(this.ContactsTabControl_SelectedIndexChanged);
            //
            // Surveys
            //
            this.Surveys.Controls.Add(this.FennolioSurveys);
            resources.ApplyResources(this.Surveys, "Surveys");
            this.Surveys.Name = "Surveys";
            this.Surveys.UseVisualStyleBackColor = true;
            this.Surveys.Paint += new System.Windows.Forms.PaintEventHandler(this.Surveys_Paint);
            //
            // FennolioSurveys
            //
            resources.ApplyResources(this.FennolioSurveys, "FennolioSurveys");
            this.FennolioSurveys.Name = "FennolioSurveys";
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
            resources.ApplyResources(this.tabPageBuyerDetails, "tabPageBuyerDetails");
            this.tabPageBuyerDetails.Name = "tabPageBuyerDetails";
            this.tabPageBuyerDetails.UseVisualStyleBackColor = true;
            //
            // textBoxBuyerAddress
            //
            resources.ApplyResources(this.textBoxBuyerAddress, "textBoxBuyerAddress");
            this.textBoxBuyerAddress.Name = "textBoxBuyerAddress";
            //
            // labelBuyerAddress
            //
            resources.ApplyResources(this.labelBuyerAddress, "labelBuyerAddress");
            this.labelBuyerAddress.Name = "labelBuyerAddress";
            //
            // textBoxBuyerTaxAccName
            //
            resources.ApplyResources(this.textBoxBuyerTaxAccName, "textBoxBuyerTaxAccName");
            this.textBoxBuyerTaxAccName.Name = "textBoxBuyerTaxAccName";
            //
            // labelBuyerTaxAccName
            //
            resources.ApplyResources(this.labelBuyerTaxAccName, "labelBuyerTaxAccName");
            this.labelBuyerTaxAccName.Name = "labelBuyerTaxAccName";
            //
            // textBoxBuyerRegName
            //
            resources.ApplyResources(this.textBoxBuyerRegName, "textBoxBuyerRegName");
            this.textBoxBuyerRegName.Name = "textBoxBuyerRegName";
            //
            // labelBuyerRegName
            //
            resources.ApplyResources(this.labelBuyerRegName, "labelBuyerRegName");
            this.labelBuyerRegName.Name = "labelBuyerRegName";
            //
            // textBoxBuyerTPIN
            //
            resources.ApplyResources(this.textBoxBuyerTPIN, "textBoxBuyerTPIN");
            this.textBoxBuyerTPIN.Name = "textBoxBuyerTPIN";
            //
            // labelBuyerTPIN
            //
            resources.ApplyResources(this.labelBuyerTPIN, "labelBuyerTPIN");
            this.labelBuyerTPIN.Name = "labelBuyerTPIN";
            //
            // textBoxBuyerLPONumber
            //
            resources.ApplyResources(this.textBoxBuyerLPONumber, "textBoxBuyerLPONumber");
            this.textBoxBuyerLPONumber.Name = "textBoxBuyerLPONumber";
            //
            // labelBuyerLPONumber
            //
            resources.ApplyResources(this.labelBuyerLPONumber, "labelBuyerLPONumber");
            this.labelBuyerLPONumber.Name = "labelBuyerLPONumber";
            //
            // BlockFromPOSCheckBox
            //
            resources.ApplyResources(this.BlockFromPOSCheckBox, "BlockFromPOSCheckBox");
            this.BlockFromPOSCheckBox.ForeColor = System.Drawing.Color.Black;
            this.BlockFromPOSCheckBox.Name = "BlockFromPOSCheckBox";
            //
            // checkBoxGuestConsent
            //
            resources.ApplyResources(this.checkBoxGuestConsent, "checkBoxGuestConsent");
            this.checkBoxGuestConsent.ForeColor = System.Drawing.Color.Black;
            this.checkBoxGuestConsent.Name = "checkBoxGuestConsent";
            //
            // SuhContact
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxFilter);
            this.Controls.Add(this.checkBoxGuestConsent);
            this.Controls.Add(this.BlockFromPOSCheckBox);
            this.Controls.Add(this.checkBox_BlackListed);
            this.Controls.Add(this.buttonNotes);
            this.Controls.Add(this.buttonAttachments);
            this.Controls.Add(this.ActiveCheckBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.SurnameLabel);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.SurnameTextBox);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.textBox_NickName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.FennolioAccounts);
            this.Controls.Add(this.comboBox_AccountRelation);
            this.Controls.Add(this.ContactsTabControl);
            this.Controls.Add(this.SMSButton);
            this.Controls.Add(this.button_SaveAndClose);
            this.Controls.Add(this.TitleComboBox);
            this.Controls.Add(this.EmailButton);
            this.Controls.Add(this.GenderGroupBox);
            this.Controls.Add(this.label11);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhContact";
            this.toolTipImage.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.SuhContact_Load);
            this.GenderGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBilkerPhoto)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBilkerPhoto2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Photo)).EndInit();
            this.Attributes.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.UndesirablesTab.ResumeLayout(false);
            this.UndesirablesTab.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox8.ResumeLayout(false);
            this.groupBoxBilkers.ResumeLayout(false);
            this.groupBoxOffence.ResumeLayout(false);
            this.groupBoxOffence.PerformLayout();
            this.groupBoxAliases.ResumeLayout(false);
            this.groupBoxAliases.PerformLayout();
            this.GuestHistoryTab.ResumeLayout(false);
            this.AddressTab.ResumeLayout(false);
            this.AddressesGroupBox.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox_ContactMethods.ResumeLayout(false);
            this.GeneralTab.ResumeLayout(false);
            this.GeneralTab.PerformLayout();
            this.ContactGroupBox.ResumeLayout(false);
            this.ContactGroupBox.PerformLayout();
            this.statusCommentGroupBox.ResumeLayout(false);
            this.statusCommentGroupBox.PerformLayout();
            this.UserDetailsGroupBox.ResumeLayout(false);
            this.UserDetailsGroupBox.PerformLayout();
            this.groupBox_UserDetails.ResumeLayout(false);
            this.groupBox_UserDetails.PerformLayout();
            this.groupBoxFilter.ResumeLayout(false);
            this.groupBoxFilter.PerformLayout();
            this.ContactsTabControl.ResumeLayout(false);
            this.Surveys.ResumeLayout(false);
            this.tabPageBuyerDetails.ResumeLayout(false);
            this.tabPageBuyerDetails.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Returns true only after a successful save. It returns false when the surname is blank or
        /// SaveContact fails. The order is: validate, log changes, copy unbound controls into
        /// mContact, save, rebind, then run the follow-up work that depends on a successful save.
        /// </summary>
        private bool OK_Clicked()
        {
            #region first check if input of mandatory texts is ok.
            if (!inputOK())
            {
                return false;
            }
            #endregion
            // ID 1 is kept only for a contact whose last name is "UNKNOWN", ignoring case. Any
            // other last name makes the save go through with -1, the value initialise treats as a
            // new contact. For example, ID 1 with last name "Brown" is saved with ID -1.
            if (mContact.ContactID == 1 && mContact.Lastname.ToUpper() != "UNKNOWN")
            {
                mContact.ContactID = -1;
            }

            #region log changes
            // Changes are logged only for a stored contact opened from a reservation. Each entry
            // goes under the Reservations category, keyed by mResID. A contact just reset to -1
            // above is not logged.
            if (mContact.ContactID > 0 && mResID > 0)
            {
                string msg;
                string guestName;

                // The name in the messages uses the edited first and last name, not the snapshot.
                guestName = mContact.Firstname + " " + mContact.Lastname;

                if (mContact.Firstname != mFirstname)
                {
                    msg = "User changed contact(" + guestName + ") firstname from " + mFirstname + " to " + mContact.Firstname;
                    JalvaVel.SdlDB.DBServer.AddActivity(msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.Lastname != mLastname)
                {
                    msg = "User changed contact(" + guestName + ") lastname from " + mLastname + " to " + mContact.Lastname;
                    JalvaVel.SdlDB.DBServer.AddActivity(msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.EmailAddress != mEmailAddress)
                {
                    msg = "User changed contact(" + guestName + ") email address from " + mEmailAddress + " to " +
                        mContact.EmailAddress;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.TelNumberCell != mTelNumberCell)
                {
                    msg = "User changed contact(" + guestName + ") cell number from " + mTelNumberCell + " to " +
                        mContact.TelNumberCell;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressPostalCode != mPostalCode)
                {
                    msg = "User changed contact(" + guestName + ") postal code from " + mPostalCode + " to " +
                        mContact.AddressPostalCode;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.TelNumberHome != mTelNumberHome)
                {
                    msg = "User changed contact(" + guestName + ") home tel number from " + mTelNumberHome + " to " +
                        mContact.TelNumberHome;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.TelNumberWork != mTelNumberWork)
                {
                    msg = "User changed contact(" + guestName + ") work tel number from " + mTelNumberWork + " to " +
                        mContact.TelNumberWork;
                    JalvaVel.SdlDB.DBServer.AddActivity(msg, BelraBex.Enums.ActivityCategory.Reservations,
                                                       mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressHomeAddress != mAddressHomeAddress)
                {
                    msg = "User changed contact(" + guestName + ") home address from " + mAddressHomeAddress + " to " +
                        mContact.AddressHomeAddress;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressHomeCity != mAddressHomeCity)
                {
                    msg = "User changed contact(" + guestName + ") home city from " + mAddressHomeCity + " to " +
                        mContact.AddressHomeCity;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressHomeCntry != mAddressHomeCntry)
                {
                    msg = "User changed contact(" + guestName + ") home country from " + mAddressHomeCntry + " to " +
                        mContact.AddressHomeCntry;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressHomeProv != mAddressHomeProv)
                {
                    msg = "User changed contact(" + guestName + ") home province from " + mAddressHomeProv + " to " +
                        mContact.AddressHomeProv;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressHomeCode != mAddressHomeCode)
                {
                    msg = "User changed contact(" + guestName + ") home code from " + mAddressHomeCode + " to " +
                        mContact.AddressHomeCode;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressWorkAddress != mAddressWorkAddress)
                {
                    msg = "User changed contact(" + guestName + ") work address from " + mAddressWorkAddress + " to " +
                        mContact.AddressWorkAddress;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressWorkCity != mAddressWorkCity)
                {
                    msg = "User changed contact(" + guestName + ") work city from " + mAddressWorkCity + " to " +
                        mContact.AddressWorkCity;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressWorkCntry != mAddressWorkCntry)
                {
                    msg = "User changed contact(" + guestName + ") work country from " + mAddressWorkCntry + " to " +
                        mContact.AddressWorkCntry;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressWorkProv != mAddressWorkProv)
                {
                    msg = "User changed contact(" + guestName + ") work province from " + mAddressWorkProv + " to " +
                        mContact.AddressWorkProv;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressWorkCode != mAddressWorkCode)
                {
                    msg = "User changed contact(" + guestName + ") work code from " + mAddressWorkCode + " to " +
                        mContact.AddressWorkCode;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressPostalAddress != mAddressPostalAddress)
                {
                    msg = "User changed contact(" + guestName + ") postal address from " + mAddressPostalAddress +
                        " to " + mContact.AddressPostalAddress;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressPostalCity != mAddressPostalCity)
                {
                    msg = "User changed contact(" + guestName + ") postal city from " + mAddressPostalCity + " to " +
                        mContact.AddressPostalCity;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }

                if (mContact.AddressPostalCntry != mAddressPostalCntry)
                {
                    msg = "User changed contact(" + guestName + ") postal country from " + mAddressPostalCntry +
                        " to " + mContact.AddressPostalCntry;
                    JalvaVel.SdlDB.DBServer.AddActivity
                    (msg, BelraBex.Enums.ActivityCategory.Reservations, mResID, JalvaVel.SdlCache.ActiveUserID);
                }
            }
            #endregion log changes.

            // The date pickers are not data-bound, so their checked state and value are copied in
            // here. An unchecked picker marks the date unknown and leaves the stored date
            // untouched.
            if (!BirthdayPicker.Checked)
            {
                mContact.birthDateKnown = false;
            }
            else
            {
                mContact.birthDateKnown = true;
                mContact.Birthdate = BirthdayPicker.Value;
            }

            if (!dateTimePicker_Anniversary.Checked)
            {
                mContact.anniversaryKnown = false;
            }
            else
            {
                mContact.anniversaryKnown = true;
                mContact.anniversary = dateTimePicker_Anniversary.Value;
            }

            // With a photo present, the image record for the current ImageID is loaded, given the
            // bitmap and saved. The ID it comes back with goes to the contact. If the photo was
            // removed, the old ID is kept so that it can be deleted after the save. For example,
            // ImageID 42 with the photo removed is saved as -1, and image 42 is then deleted.
            int oldImage1;
            oldImage1 = -1;
            if (mPhoto != null)
            {
                BelraBex.SdlImage image = JalvaVel.SdlDB.DBServer.LoadImage(Contact.ImageID);
                image.Image = mPhoto;

                JalvaVel.SdlDB.DBServer.SaveImage(ref image);
                mContact.ImageID = image.ImageID;
            }
            else if (mContact.ImageID > 0)
            {
                oldImage1 = mContact.ImageID;
                mContact.ImageID = -1;
            }

            // The account comes from the accounts control, not from a binding.
            mContact.accountID = FennolioAccounts.AccountID;

            mContact.BlockFromPOS = BlockFromPOSCheckBox.Checked;
            mContact.GuestConsent = checkBoxGuestConsent.Checked;

            // These combos are unbound. With no selection the contact's existing ID is kept.
            if (ContactText1ComboBox.SelectedItem != null)
            {
                ContactTextStruct selected = (ContactTextStruct)ContactText1ComboBox.SelectedItem;
                mContact.ContactText1ID = selected.mID;
            }

            if (ContactText2ComboBox.SelectedItem != null)
            {
                ContactTextStruct selected = (ContactTextStruct)ContactText2ComboBox.SelectedItem;
                mContact.ContactText2ID = selected.mID;
            }

            if (ComboBox_Country.SelectedItem != null)
            {
                ContactTextStruct selected = (ContactTextStruct)ComboBox_Country.SelectedItem;
                mContact.CountryID = selected.mID;
            }

            // The mask is rebuilt from zero. Email assigns 1 because it comes first, and the other
            // boxes add their bits. For example, email, fax and cell phone give 1 + 32 + 16 = 49.
            mContact.ContactFlag = 0;

            if (checkBox_Email.Checked)
            {
                mContact.ContactFlag = 1;
            }

            if (checkBox_Fax.Checked)
            {
                mContact.ContactFlag += 32;
            }

            if (checkBox_Mail.Checked)
            {
                mContact.ContactFlag += 2;
            }

            if (checkBox_HomePhone.Checked)
            {
                mContact.ContactFlag += 4;
            }

            if (checkBox_WorkPhone.Checked)
            {
                mContact.ContactFlag += 8;
            }

            if (checkBox_CellPhone.Checked)
            {
                mContact.ContactFlag += 16;
            }

            bool savedOk;
            // SaveContact takes the contact by ref. mContactID is read and the controls are
            // rebound to whatever object mContact holds afterwards, and this happens before the
            // result is checked.
            savedOk = JalvaVel.SdlDB.DBServer.SaveContact(ref mContact, JalvaVel.SdlCache.ActiveUserID);
            mContactID = mContact.ContactID;
            doDatabindings();

            if (!savedOk)
            {
                return false;
            }

            // The remark update and its activity entry, under the Contacts category keyed by the
            // saved contact ID, happen only after a successful save and only when Comment changed.
            if (mContact.Comment != mOldSpecRequirements)
            {
                JalvaVel.SdlDB.DBServer.UpdateContactRemarks(mContact, mOldSpecRequirements);
                JalvaVel.SdlDB.DBServer.AddActivity
                    ("User changed contact special requirements from " + mOldSpecRequirements + " to " + mContact.Comment, BelraBex.Enums.ActivityCategory.Contacts, mContactID, JalvaVel.SdlCache.ActiveUserID);
            }
            // The old image is deleted only after the contact has been saved without it.
            if (oldImage1 > 0)
            {
                BelraBex.SdlImage image = JalvaVel.SdlDB.DBServer.LoadImage(oldImage1);
                JalvaVel.SdlDB.DBServer.DeleteImage(image);
            }

            // Attribute values are saved only if the tab is still present and was painted at least
            // once. Before that, the two instance lists are never loaded.
            if (ContactsTabControl.TabPages.Contains(Attributes) && mAttributesInitialised)
            {
                JalvaVel.SdlDB.DBServer.SaveInstanceValues(mContact.ContactID, mCheckedInstances, mDisplayCheckedInstances);
            }

            return true;
        }

        /// <summary>
        /// Does nothing without a non-blank address. It opens the default mail client with a single
        /// recipient, passing a greeting built from the display name.
        /// </summary>
        private void EmailButton_Click(object sender, EventArgs e)
        {
            if (mContact == null || mContact.EmailAddress == null || mContact.EmailAddress.Trim().Length <= 0)
            {
                return;
            }

            string[] toAddress = { mContact.EmailAddress };

            //This will always send from the user's default email client which are set ouiside this system.
            JalvaVel.SdlMapiEmail email = new JalvaVel.SdlMapiEmail();

            email.sendClient(("Dear " + JalvaVel.SdlCache.DisplayName(mContact)), toAddress, null, null,
                             null);
        }

        /// <summary>
        /// Opens the SMS form for this contact's ID. initialise disables the button for unsaved
        /// contacts.
        /// </summary>
        private void SMSButton_Click(object sender, EventArgs e)
        {
            FennolioSendSMS form = new FennolioSendSMS(mContact.ContactID);
            form.ShowDialog(this);
        }

        /// <summary>
        /// Painting the address tab triggers lazy set-up. The flag makes every paint after the
        /// first do nothing.
        /// </summary>
        private void AddressTab_Paint(object sender, PaintEventArgs e)
        {
            AddressTab_Initialise();
        }

        /// <summary>
        /// Only the surname is required. It is checked in the text box, so whitespace-only text
        /// counts as empty, and focus goes back to that box.
        /// </summary>
        private bool inputOK()
        {
            if (SurnameTextBox.Text.Trim() == "")
            {
                MessageBox.Show(this,
                    SBase.SdlResources.getValue("strErrLastName"),
                    "Lordalia",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                SurnameTextBox.Focus();
                SurnameTextBox.SelectAll();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changing the selected class reloads the instance list for that class.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            initInstances();
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so CheckedIndices still shows the old checks
        /// and e.NewValue the pending one. For a class without mEnableMulti, the item already
        /// checked is removed from the working set and unchecked. That uncheck raises ItemCheck
        /// again, and mRecur makes the nested call skip a second uncheck and reset the flag. The ID
        /// then added or removed is taken from listBox_Instances.SelectedIndex, not from e.Index.
        /// </summary>
        private void listBox_Instances_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (listBox_Instances.CheckedIndices.Count > 0 && !mClasses[listBox_Classes.SelectedIndex].mEnableMulti)
            {
                //check only if items was not deselected
                if (mDisplayCheckedInstances.Contains(mInstances[listBox_Instances.CheckedIndices[0]].mID))
                {
                    mDisplayCheckedInstances.Remove(mInstances[listBox_Instances.CheckedIndices[0]].mID);
                }

                if (!mRecur)
                {
                    mRecur = true;
                    if (mDisplayCheckedInstances.Contains(mInstances[listBox_Instances.CheckedIndices[0]].mID))
                    {
                        mDisplayCheckedInstances.Remove(mInstances[listBox_Instances.CheckedIndices[0]].mID);
                    }

                    listBox_Instances.SetItemChecked(listBox_Instances.CheckedIndices[0], false);
                }
                else
                {
                    mRecur = false;
                }
            }

            if (e.NewValue == CheckState.Checked && !mDisplayCheckedInstances.Contains(mInstances[listBox_Instances.SelectedIndex].mID))
            {
                mDisplayCheckedInstances.Add(mInstances[listBox_Instances.SelectedIndex].mID);
            }

            if (e.NewValue == CheckState.Unchecked && mDisplayCheckedInstances.Contains(mInstances[listBox_Instances.SelectedIndex].mID))
            {
                mDisplayCheckedInstances.Remove(mInstances[listBox_Instances.SelectedIndex].mID);
            }
        }

        /// <summary>
        /// The attribute lists load the first time the Attributes tab is painted, not in
        /// initialise.
        /// </summary>
        private void tabPage_Attributes_Paint(object sender, PaintEventArgs e)
        {
            AttributeTab_Initialise();
        }

        /// <summary>
        /// Each paint of the history tab reloads the reservation history.
        /// </summary>
        private void GuestHistoryTab_Paint(object sender, PaintEventArgs e)
        {
            GuestHistoryTab_Initialise();
        }

        /// <summary>
        /// Walks the language lookup list and writes the ID of the entry whose ID equals the
        /// selected item's ID. This is the only place the second language reaches the contact.
        /// </summary>
        private void language2ComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            foreach (BelraBex.SdlLookupElement l in JalvaVel.SdlCache.LuLookupLanguages.list)
            {
                BelraBex.SdlLookupElement lang = l;
                BelraBex.SdlLookupElement langC = (BelraBex.SdlLookupElement)language2ComboBox.SelectedItem;

                if (lang.ID == langC.ID)
                {
                    mContact.secondLanguage = lang.ID;
                }
            }
        }

        /// <summary>
        /// Setting DialogResult closes a modal dialog without saving. Edits already pushed by the
        /// bindings stay in the mContact object.
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// A company is required unless the type is Customer, Employee or Other, or an account is
        /// chosen (AccountID of 0 or more). The empty branch is the passing case. DialogResult
        /// becomes OK only when OK_Clicked succeeds, so a failed save leaves the form open.
        /// </summary>
        private void button_SaveAndClose_Click(object sender, EventArgs e)
        {
            //a company is required unless the contact type is one of the following
            if (mContact.ContactTypeID == (int)BelraBex.Enums.ContactTypeConsts.Customer || mContact.ContactTypeID == (int)BelraBex.Enums.ContactTypeConsts.Employee || mContact.ContactTypeID == (int)BelraBex.Enums.ContactTypeConsts.Other || FennolioAccounts.AccountID >= 0)
            {
            }
            else
            {
                MessageBox.Show(this, "Company can not be blank for contact of contact type " + this.TypeButton.Text + ". Please select a company before continuing. ", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (OK_Clicked())
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Runs the same save path without closing the form and without the company check. The
        /// result is ignored.
        /// </summary>
        private void button_Save_Click(object sender, EventArgs e)
        {
            OK_Clicked();
        }

        /// <summary>
        /// Ignores a null box or a null bitmap, so it can set an image but never clear one.
        /// RemoveMenuItem_Click clears pictures directly.
        /// </summary>
        private void addImage(PictureBox pPictureBox, Bitmap pBitmap)
        {
            if (pPictureBox == null)
            {
                return;
            }

            if (pBitmap == null)
            {
                return;
            }

            pPictureBox.Image = pBitmap;
        }

        /// <summary>
        /// The Bitmap constructor reads the chosen file and throws if it is not a readable image.
        /// The picture box and the target field come from mPictureBox and mImageType, which
        /// PictureContextMenu_Popup set when the menu opened.
        /// </summary>
        private void OpenFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            Bitmap ofir = new Bitmap(OpenFileDialog.FileName);
            if (mPictureBox == null)
            {
                return;
            }

            if (ofir == null)
            {
                return;
            }

            addImage(mPictureBox, ofir);
            switch (mImageType)
            {
                case imageType.image1:
                    {
                        if (mBilker != null)
                        {
                            mBilker.Photo1 = ofir;
                        }

                        break;
                    }
                case imageType.image2:
                    {
                        if (mBilker != null)
                        {
                            mBilker.Photo2 = ofir;
                        }

                        break;
                    }
                // A new contact photo only updates mPhoto here. OK_Clicked writes it to the image
                // store on save.
                case imageType.contactPhoto:
                    mPhoto = ofir;
                    break;
            }
        }

        /// <summary>
        /// Only configures and opens the dialog. Loading the image happens in
        /// OpenFileDialog_FileOk.
        /// </summary>
        private void AddMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog.Multiselect = false;
            OpenFileDialog.Title = "Select an image file.";

            OpenFileDialog.Filter = "All Image Files (*.bmp;*.jpg;*.png;*.gif)|*.bmp;*.jpg;*.png;*.gif";

            OpenFileDialog.ShowDialog(this);
        }

        /// <summary>
        /// Clears the picture and its matching field. For the contact photo, a null mPhoto makes
        /// OK_Clicked unlink the stored image and delete it after saving.
        /// </summary>
        private void RemoveMenuItem_Click(object sender, EventArgs e)
        {
            mPictureBox.Image = null;
            switch (mImageType)
            {
                case imageType.image1:
                    {
                        if (mBilker != null)
                        {
                            mBilker.Photo1 = null;
                        }

                        break;
                    }
                case imageType.image2:
                    {
                        if (mBilker != null)
                        {
                            mBilker.Photo2 = null;
                        }

                        break;
                    }
                case imageType.contactPhoto:
                    mPhoto = null;
                    break;
            }
        }

        /// <summary>
        /// A contact linked to an account closes the form when the user lacks the
        /// blocked-company-contacts permission. The check receives this form as its owner.
        /// </summary>
        private void SuhContact_Load(object sender, EventArgs e)
        {
            if (mContact != null && mContact.accountID > 0 && !JalvaVel.SdlCache.ActiveUserMayExecute(BelraBex.SdlAuthority.classification.CONTACTS_MANAGE_BLOCKED_COMPANY_CONTACTS, this))
            {
                Close();
            }

            // Copies current values from the bound objects into every bound control before the
            // user sees the form.
            RefreshDataBindings();
        }

        /// <summary>
        /// Entering the Undesirables tab starts the remote lookup. The Surveys tab grows the form
        /// to 722 to make room for the date filter, and every other tab returns it to 637.
        /// </summary>
        private void ContactsTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ContactsTabControl.SelectedTab == UndesirablesTab)
            {
                loadBilkerInfo();
            }

            if (ContactsTabControl.SelectedTab == Surveys)
            {
                this.Size = new System.Drawing.Size(this.Width, 722);
                groupBoxFilter.Visible = groupBoxFilter.Enabled = true;
            }
            else
            {
                this.Size = new System.Drawing.Size(this.Width, 637);
                groupBoxFilter.Visible = groupBoxFilter.Enabled = false;
            }
        }

        /// <summary>
        /// Needs an internet connection and the CRSSync interface. Otherwise it reports the problem
        /// and switches back to General, which raises this tab handler again harmlessly.
        /// </summary>
        private void loadBilkerInfo()
        {
            if (!JalvaVel.SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show(this,
                    SBase.SdlResources.getValue("strConnectInt"),
                    SBase.SdlResources.getValue("strResult"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                ContactsTabControl.SelectedTab = GeneralTab;
                return;
            }

            if (!JalvaVel.SdlCache.Interfaces.CRSSync)
            {
                MessageBox.Show(this,
                    SBase.SdlResources.getValue("strRegisterSRS"),
                    SBase.SdlResources.getValue("strResult"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                ContactsTabControl.SelectedTab = GeneralTab;
                return;
            }

            // mBilkerLoaded is set before the download, so later visits to the tab do not download
            // again. Only the exception path resets it, which allows a retry.
            if (mBilkerLoaded)
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            mBilkerLoaded = true;
            byte[] bilkerBytes = null;
            try
            {
                // The service returns a byte array. If the call reports false, nothing is shown
                // and the flag stays set.
                if (JalvaVel.SdlDB.PMS2WEB.DownloadBilkerInfo2(mContact.ContactID, mContact.VenueID, out bilkerBytes)){
                    memStream = new MemoryStream(bilkerBytes);
                    binFormatter = new BinaryFormatter();
                    // The binder on the formatter controls which type each serialized type name
                    // resolves to during deserialization.
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    mBilker = (LANREVO.SdlBilkers)binFormatter.Deserialize(memStream);
                    memStream.Close();

                    if (mBilker == null)
                    {
                        Cursor.Current = Cursors.Default;
                        return;
                    }

                    if (mBilker.Photo1 == null)
                    {
                    }
                    else
                    {
                        addImage(pictureBoxBilkerPhoto, mBilker.Photo1);
                    }

                    if (mBilker.Photo2 == null)
                    {
                    }
                    else
                    {
                        addImage(pictureBoxBilkerPhoto2, mBilker.Photo2);
                    }

                    // These bindings are added without Clear. They run only once because of
                    // mBilkerLoaded.
                    textBoxAlias1.DataBindings.Add("Text", mBilker, "Alias1");
                    textBoxAlias2.DataBindings.Add("Text", mBilker, "Alias2");
                    textBoxAlias3.DataBindings.Add("Text", mBilker, "Alias3");
                    textBoxAlias4.DataBindings.Add("Text", mBilker, "Alias4");
                    textBoxAlias5.DataBindings.Add("Text", mBilker, "Alias5");
                    textBoxCaseNumber.DataBindings.Add("Text", mBilker, "CaseNumber");

                    // The category combo binds SelectedItem, so Category must equal one of the
                    // three item strings loaded from resources.
                    comboBoxOffenceCategory.DataBindings.Add("SelectedItem", mBilker, "Category");
                    richTextBoxOffenceDescription.DataBindings.Add("Text", mBilker, "Offence");
                }
            }
            catch
            {
                MessageBox.Show(this,
                    "Please check SRS settings !",
                    "Lordalia",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                mBilkerLoaded = false;
                ContactsTabControl.SelectedTab = GeneralTab;
                Cursor.Current = Cursors.Default;
                return;
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Needs a loaded record, an internet connection, a chosen offence category and the user's
        /// confirmation. It marks the contact red-flagged and saves it locally, then uploads a copy
        /// of the contact followed by the undesirable record. Any exception ends in the
        /// communication-error message.
        /// </summary>
        private void buttonUpload_Click(object sender, EventArgs e)
        {
            if (mBilker != null)
            {
                int imageID;
                int bilkerID;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    if (JalvaVel.SdlDB.IsConnectedToInternet())
                    {
                        if (comboBoxOffenceCategory.SelectedIndex < 0)
                        {
                            MessageBox.Show(this,
                                SBase.SdlResources.getValue("strOffenceCat"),
                                SBase.SdlResources.getValue("strNoOffCatSel"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            //Show confirmation dialog.
                            DialogResult dr = MessageBox.Show(this,
                                SBase.SdlResources.getValue("strInfoLoadPortal"),
                                SBase.SdlResources.getValue("strConfUpload"),
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question);
                            // The confirmation result is compared by its enum name, so only OK
                            // continues.
                            if (dr.ToString() == "OK")
                            {
                                LANREVO.SdlContact contact2 = new LANREVO.SdlContact();
                                // RedFlag is set before the local save, so the contact object
                                // stays flagged in memory even if the save then fails.
                                mContact.RedFlag = true;

                                if (JalvaVel.SdlDB.DBServer.SaveContact(ref mContact, JalvaVel.SdlCache.ActiveUserID))
                                {
                                    // Unknown dates are sent as SqlDateTime.MinValue, the earliest
                                    // date SQL Server's datetime type accepts.
                                    if (mContact.anniversaryKnown)
                                    {
                                        contact2.AnniversaryDate = mContact.anniversary;
                                    }
                                    else
                                    {
                                        contact2.AnniversaryDate = SqlDateTime.MinValue.Value;
                                    }

                                    if (mContact.birthDateKnown)
                                    {
                                        contact2.BirthDate = mContact.Birthdate;
                                    }
                                    else
                                    {
                                        contact2.BirthDate = SqlDateTime.MinValue.Value;
                                    }

                                    contact2.CarReg = mContact.CarRegistration1;
                                    contact2.Cell = mContact.TelNumberCell;
                                    contact2.CompanyID = mContact.accountID;
                                    contact2.ContactID = mContact.ContactID;
                                    contact2.Email = mContact.EmailAddress;
                                    contact2.FirstName = mContact.Firstname;
                                    contact2.LastName = mContact.Lastname;
                                    contact2.SpecialRequirements = mContact.Comment;
                                    contact2.TellHome = mContact.TelNumberHome;
                                    contact2.TellWork = mContact.TelNumberWork;
                                    // The title and position are sent as the lookup entries found
                                    // in the cache for the contact's IDs, not as raw numbers.
                                    contact2.Title = JalvaVel.SdlCache.Search(mContact.TitleID, JalvaVel.SdlCache.LuLookupTitles.list);
                                    contact2.Position = JalvaVel.SdlCache.Search(mContact.relationshipTypeID, JalvaVel.SdlCache.LuLookupRelationshipTypes.list);
                                    contact2.CCardCVVCode = mContact.CCardCVVCode;
                                    contact2.CCardExpMonth = mContact.CCardExpMonth;
                                    contact2.CCardExpYear = mContact.CCardExpYear;
                                    contact2.CCardHolderName = mContact.CCardHolderName;
                                    contact2.CCardNumber = mContact.CCardNumber;

                                    // Maps card type IDs 0 to 5 to names. Any other ID leaves
                                    // CCardType at whatever the new LANREVO.SdlContact object
                                    // holds.
                                    if (mContact.CCardTypeID == 0)
                                    {
                                        contact2.CCardType = "Unknown";
                                    }
                                    if (mContact.CCardTypeID == 1)
                                    {
                                        contact2.CCardType = "MASTERCARD";
                                    }
                                    if (mContact.CCardTypeID == 2)
                                    {
                                        contact2.CCardType = "VISA";
                                    }
                                    if (mContact.CCardTypeID == 3)
                                    {
                                        contact2.CCardType = "AMERICAN EXPRESS";
                                    }
                                    if (mContact.CCardTypeID == 4)
                                    {
                                        contact2.CCardType = "DINERS";
                                    }
                                    if (mContact.CCardTypeID == 5)
                                    {
                                        contact2.CCardType = "";
                                    }

                                    // The uploaded address is the postal address. Country names
                                    // come from CountryGet by ID.
                                    contact2.Address = mContact.AddressPostalAddress;
                                    contact2.AddressCity = mContact.AddressPostalCity;
                                    contact2.AddressCode = mContact.AddressPostalCode;
                                    contact2.AddressCountry = JalvaVel.SdlCache.CountryGet(mContact.AddressPostalCntryID).Name;
                                    contact2.IdentityNumber = mContact.IDNo;
                                    contact2.PassPortNumber = mContact.PassportNo;
                                    contact2.UserText1 = JalvaVel.SdlCache.GetContactText1Name(mContact.ContactText1ID);
                                    contact2.UserText2 = JalvaVel.SdlCache.GetContactText2Name(mContact.ContactText2ID);
                                    contact2.Nationality = JalvaVel.SdlCache.CountryGet(mContact.CountryID).Name;
                                    contact2.IsBlackListed = mContact.RedFlag;

                                    contact2.VenueID = mContact.VenueID;
                                    contact2.IsCRSContact = mContact.IsCRSContact;

                                    #region pass data via webservices.
                                    imageID = -1;

                                    // The stream is closed before ToArray is read.
                                    // MemoryStream.ToArray still works after Close.
                                    this.memStream = new MemoryStream();
                                    this.binFormatter = new BinaryFormatter();
                                    this.binFormatter.Serialize(this.memStream, contact2);
                                    this.memStream.Close();

                                    // The ref value returned by UploadContactInfo is stored as the
                                    // record's Row_ContactID, and the active venue is stamped on
                                    // it before the record is uploaded.
                                    if (JalvaVel.SdlDB.PMS2WEB.UploadContactInfo(memStream.ToArray(), ref imageID)){
                                        mBilker.Row_ContactID = imageID;
                                        mBilker.VenueID = JalvaVel.SdlCache.ActiveVenueID;

                                        // the code below serializes the data to a binary array and then calls the webservice to upload it.
                                        this.memStream = new MemoryStream();
                                        this.binFormatter = new BinaryFormatter();
                                        this.binFormatter.Serialize(this.memStream, mBilker);
                                        this.memStream.Close();

                                        if (JalvaVel.SdlDB.PMS2WEB.UploadBilkerInfo1(memStream.ToArray(), out bilkerID))
                                        {
                                            // The ID the service assigns is stored on the
                                            // in-memory record. It is not saved locally here.
                                            mBilker.BilkerID = bilkerID;
                                            Cursor.Current = Cursors.Default;
                                            MessageBox.Show(this,
                                                SBase.SdlResources.getValue("strUndesInfoSucc"),
                                                SBase.SdlResources.getValue("strResult"),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                                        }
                                        else
                                        {
                                            Cursor.Current = Cursors.Default;
                                            MessageBox.Show(this,
                                                SBase.SdlResources.getValue("strNotUploadInfo"),
                                                SBase.SdlResources.getValue("strResult"),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Warning);
                                        }
                                    }
                                    else
                                    {
                                        Cursor.Current = Cursors.Default;
                                        MessageBox.Show(this,
                                            SBase.SdlResources.getValue("strCouldntUpload"),
                                            SBase.SdlResources.getValue("strResult"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning);
                                    }
                                    #endregion pass data via webservices.
                                }
                                else
                                {
                                    Cursor.Current = Cursors.Default;
                                    MessageBox.Show(this,
                                        SBase.SdlResources.getValue("strCouldntSave"),
                                        SBase.SdlResources.getValue("strResult"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                                }
                            }
                        }
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(this,
                            SBase.SdlResources.getValue("strConnectInt"),
                            SBase.SdlResources.getValue("strNoIntCon"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Stop);
                    }
                    Cursor.Current = Cursors.Default;
                }
                catch
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(this,
                        SBase.SdlResources.getValue("strErrComServer"),
                        SBase.SdlResources.getValue("strErr"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop);
                }
            }
            else
            {
                MessageBox.Show(this,
                    SBase.SdlResources.getValue("strUndesNotFound"),
                    SBase.SdlResources.getValue("strResult"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Each picture box sits alone in its own group box, so the first child of the source
        /// control's parent is that picture box. An unmatched source leaves mImageType as it was.
        /// </summary>
        private void PictureContextMenu_Popup(object sender, EventArgs e)
        {
            ContextMenu tempMenu = (ContextMenu)sender;
            mPictureBox = (PictureBox)tempMenu.SourceControl.Parent.Controls[0];
            if (mPictureBox == pictureBoxBilkerPhoto)
            {
                mImageType = imageType.image1;
                return;
            }
            else if (mPictureBox == pictureBoxBilkerPhoto2)
            {
                mImageType = imageType.image2;
                return;
            }
            else if (mPictureBox == pictureBox_Photo)
            {
                mImageType = imageType.contactPhoto;
                return;
            }
        }

        /// <summary>
        /// Notes need a stored contact ID. After the notes dialog closes, the button colour is
        /// recomputed from whether any notes remain.
        /// </summary>
        private void buttonNotes_Click(object sender, EventArgs e)
        {
            if (mContact.ContactID > 0)
            {
                FennolioNotesForm FennolioNotesForm1 = new FennolioNotesForm(mContact.ContactID, BelraBex.Enums.NoteEntity.Contact, true);
                FennolioNotesForm1.ShowDialog(this);
                if (JalvaVel.SdlDB.DBServer.NoteExist(mContact.ContactID, BelraBex.Enums.NoteEntity.Contact))
                {
                    buttonNotes.ForeColor = Color.Red;
                }
                else
                {
                    buttonNotes.ForeColor = Color.Black;
                }
            }
            else
            {
                MessageBox.Show(this,
                    SBase.SdlResources.getValue("strSaveContact"),
                    "Lordalia",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Question);
            }
        }

        /// <summary>
        /// Each paint of the Surveys tab reloads the unfiltered survey list.
        /// </summary>
        private void Surveys_Paint(object sender, PaintEventArgs e)
        {
            SurveysTab_Initialise();
        }

        /// <summary>
        /// After the dialog closes, the icon is recomputed from whether any attachments remain for
        /// the contact.
        /// </summary>
        private void buttonAttachments_Click(object sender, EventArgs e)
        {
            FennolioAttachments FennolioAttachments1 = new FennolioAttachments(-1, -1, mContact.ContactID, null);
            FennolioAttachments1.ShowDialog(this);

            if (JalvaVel.SdlDB.DBServer.AttachmentExist(-1, -1, mContact.ContactID))
            {
                buttonAttachments.Image = Resources.attachment___present_16_x_16;
            }
            else
            {
                buttonAttachments.Image = Resources.attachment_16_x_16;
            }
        }
        /// <summary>
        /// Walks every top-level control and its descendants, pushing current source values into
        /// bound control properties.
        /// </summary>
        protected void RefreshDataBindings()
        {
            // we must refresh the data-bindings recursive
            foreach (Control child in this.Controls)
            {
                RefreshControlBindingsRecursive(child);
            }
        }

        /// <summary>
        /// Refreshes the data bindings of a control and its children recursively.
        /// </summary>
        /// <param name="control">The control.</param>
        private void RefreshControlBindingsRecursive(Control control)
        {
            // first update the data-bindings
            foreach (Binding binding in control.DataBindings)
            {
                // we only need to update "Checked", "Text", "SelectedValue" 
                // (there is no bug for other DataBindings)
                if (binding.PropertyName == "Checked" ||
                    binding.PropertyName == "Text" ||
                    binding.PropertyName == "SelectedValue")
                {
                    // get field value  from data source
                    try
                    {
                        // For a BindingSource, the property is read from the object behind it
                        // rather than from the BindingSource itself.
                        object dataSource = binding.DataSource;
                        if (dataSource is BindingSource)
                        {
                            // get underlying data source
                            dataSource = ((BindingSource)dataSource).DataSource;
                        }

                        // Reflection reads the property named by BindingMember and writes it into
                        // the control's bound property. For example, NameTextBox.Text receives
                        // mContact.Firstname. A member path that names no single public property
                        // makes GetProperty return null, and the empty catch swallows the
                        // resulting exception.
                        object value =
                            dataSource.GetType().GetProperty(binding.BindingMemberInfo.BindingMember).GetValue(dataSource, null);

                        // set value on control
                        binding.Control.GetType().GetProperty(binding.PropertyName).SetValue(binding.Control, value, null);
                    }
                    catch
                    {
                    }
                }
            }
            // recursion
            foreach (Control child in control.Controls)
            {
                // Recursion reaches controls inside tab pages and group boxes, which is where most
                // of the bound controls live.
                RefreshControlBindingsRecursive(child);
            }
        }

        /// <summary>
        /// On OK, the type ID is stored. The name is taken from the cached type list, with the
        /// object from LoadContactType used when no cached type matches. Only the ID and the
        /// captions change; the tabs chosen in initialise stay as they were.
        /// </summary>
        private void TypeButton_Click(object sender, EventArgs e)
        {
            SuhContactType SuhContactType1 = new SuhContactType(this.mContact.ContactTypeID);

            if (SuhContactType1.ShowDialog() == DialogResult.OK)
            {
                mContact.ContactTypeID = SuhContactType1.getContactTypeID();
                BelraBex.SdlContactType contactType = JalvaVel.SdlDB.DBServer.LoadContactType();
                foreach (BelraBex.SdlContactType cT in JalvaVel.SdlCache.LuContactTypes)
                {
                    if (cT.ContactTypeID == mContact.ContactTypeID)
                    {
                        contactType = cT;
                    }
                }
                this.Text = TypeButton.Text = contactType.ContactTypeName;
            }
        }

        /// <summary>
        /// Keeps From on or before To by moving To forward. For example, setting From to the 10th
        /// while To is the 5th moves To to the 10th. The resulting ValueChanged on To finds the
        /// dates equal and changes nothing.
        /// </summary>
        private void dateTimePickerFilterFrom_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
            {
                dateTimePickerFilterTo.Value = dateTimePickerFilterFrom.Value;
            }
        }

        /// <summary>
        /// The mirror rule moves From back when To is set earlier than From.
        /// </summary>
        private void dateTimePickerFilterTo_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
            {
                dateTimePickerFilterFrom.Value = dateTimePickerFilterTo.Value;
            }
        }

        /// <summary>
        /// Reloads the survey list for the chosen date range. The range check here backs up the two
        /// picker handlers. Errors go to the log instead of a message box.
        /// </summary>
        private void buttonFilter_Click(object sender, EventArgs e)
        {
            try
            {
                if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
                {
                    MessageBox.Show("From date cannot be later that to date", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                this.FennolioSurveys.refreshList(mContact.ContactID, dateTimePickerFilterFrom.Value.Date, dateTimePickerFilterTo.Value.Date);
            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.ERROR);
            }
        }
    }
}
