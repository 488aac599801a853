/*
 * Runs a modal dialog that creates or edits one note, optionally links it to a reservation,
 * contact, account, quote, employee group or user, and assigns it to users or a group with a
 * remind date. Each constructor calls initialise, which loads the note into the shared mNote field
 * and decides which controls are shown; PopulateNoteTypesComboBox runs after it because it reads
 * mNote. Add links an unlinked note through a picker dialog or a static event that the host
 * program handles, and Open shows the linked item and then re-runs initialise. Save And Close
 * writes mNote through doSave, which may store one note or several, and records the outcome in
 * mSaved.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using System.Drawing;
using SharedUtils;

namespace WelroVex
{
    public class FennolioNoteForm : FormTemplate
    {
        /// <summary>
        /// These delegates type the static events below, through which the host opens screens for
        /// this form; each handler call here is guarded by a null check that returns early when
        /// nothing is subscribed.
        /// </summary>
        public delegate void OpenResForm(int pResID);
        public delegate void OpenDebtorDetailForm(int AccountID);
        public delegate int OpenQuotesForm(bool pAddNote);
        public delegate void OpenQuoteForm(int pQuoteID);
        public delegate int GetReservationIDFromSearch();
        public static event GetReservationIDFromSearch getReservationIDFromSearch;
        public static event OpenQuotesForm openQuotesForm;
        public static event OpenQuoteForm openQuoteForm;
        public static event OpenResForm openResForm;
        public static event OpenDebtorDetailForm openDebtorDetailForm;
        /// <summary>
        /// The note being edited. initialise replaces it from the database, the click handlers
        /// change its link fields, and doSave passes it by ref so SaveNote can change it, including
        /// its NoteID.
        /// </summary>
        SdlNote mNote;
        /// <summary>
        /// When true, initialise hides the type combo, Add and Open, and the constructors skip
        /// filling the type combo.
        /// </summary>
        bool mFromForm;
        /// <summary>
        /// True only when the most recent doSave succeeded, so a caller can read it after the
        /// dialog closes.
        /// </summary>
        public bool mNoteSaved
        {
            get { return mSaved; }
        }
        /// <summary>
        /// Entity kind given to the constructor. PopulateNoteTypesComboBox uses it to preselect
        /// User or Groups, because those two entries are not matched against an ID field of mNote.
        /// </summary>
        private BelraBex.Enums.NoteEntity mNoteType;
        /// <summary>
        /// Reads straight through to mNote, so after a save it shows whatever NoteID SaveNote left
        /// in the note.
        /// </summary>
        public int mNoteID
        {
            get { return mNote.NoteID; }
        }
        private bool mSaved;
        /// <summary>
        /// New, unlinked note assigned to the active user: note ID -1 takes initialise's new-note
        /// branch, and NoteEntity.None reaches its default case, which offers the type combo and
        /// Add.
        /// </summary>
        public FennolioNoteForm()
            : base()
        {
            InitializeComponent();
            mNoteType = BelraBex.Enums.NoteEntity.None;
            initialise(-1, -1, SdlCache.ActiveUser.UserID, BelraBex.Enums.NoteEntity.None);
            PopulateNoteTypesComboBox();
        }
        /// <summary>
        /// Existing note: entity and user both come from the loaded note, so -1 is passed for each.
        /// </summary>
        public FennolioNoteForm(int pNoteID, bool pFromForm)
            : base()
        {
            InitializeComponent();
            mFromForm = pFromForm;
            mNoteType = BelraBex.Enums.NoteEntity.None;
            initialise(-1, pNoteID, -1, BelraBex.Enums.NoteEntity.None);
            if (!mFromForm)
                PopulateNoteTypesComboBox();
        }
        /// <summary>
        /// New note tied to pEntityID; the switch in initialise writes the ID into the field
        /// matching pNoteType and builds the label text.
        /// </summary>
        public FennolioNoteForm(int pEntityID, BelraBex.Enums.NoteEntity pNoteType, bool pFromForm)
            : base()
        {
            InitializeComponent();
            mFromForm = pFromForm;
            mNoteType = pNoteType;
            initialise(pEntityID, -1, -1, pNoteType);
            if (!mFromForm)
                PopulateNoteTypesComboBox();
        }
        /// <summary>
        /// ID of the type combo's previous selection, so the user picker is rebuilt only when
        /// leaving the Groups entry; -1 before the first selection.
        /// </summary>
        private int mPreviousNoteEntity = -1;

        /// <summary>
        /// Used by buttonOpen_Click: the full initialise overwrites the description with the stored
        /// one, so the typed text is written back afterwards.
        /// </summary>
        private void initialise(int pEntityID, int pNoteID, int pUserID, BelraBex.Enums.NoteEntity pNoteEntity, string pNoteDescription)
        {
            initialise(pEntityID, pNoteID, pUserID, pNoteEntity);
            textBoxDescription.Text = pNoteDescription;
        }
        /// <summary>
        /// Loads the note, sets the user picker's mode, then lays out the link controls for a new
        /// or an existing note. Fields, date and user are filled after that. The mFromForm block
        /// and the IsReminded block come last so that they override visibility set by the earlier
        /// branches.
        /// </summary>
        private void initialise(int pEntityID, int pNoteID, int pUserID, BelraBex.Enums.NoteEntity pNoteEntity)
        {
            mNote = SdlDB.DBServer.LoadNote(pNoteID);
            // A group note with no single user fills the picker in group mode for that group; any
            // other note gets the plain initialise(true) setup.
            if ((mNote.EmployeeGroupID > 0) && (mNote.UserID <= 0))
                fennolioUsersComboBox.initialiseUserGroups(mNote.EmployeeGroupID);
            else
                fennolioUsersComboBox.initialise(true);
            // New-note branch: pUserID becomes the follow-up user, and it is -1 when the entity
            // constructor was used.
            if (pNoteID <= 0)
            {
                mNote.UserID = pUserID;
                buttonAdd.Visible = false;
                // Add is hidden, so Open is moved into its place.
                buttonOpen.Location = buttonAdd.Location;
                buttonOpen.Visible = (mNote.ReservationID > 0) || (mNote.ContactID > 0) || (mNote.AccountID > 0) || (mNote.QuoteID > 0 || !string.IsNullOrEmpty(mNote.BDCReviewID));
                labelNote.Visible = true;
                comboBoxNoteTypes.Visible = false;
                labelAddNoteType.Visible = false;
                checkBoxFirstEmpComletes.Checked = false;
                // Assignment can be changed only while EmployeeGroupID is negative; for example -1
                // enables the picker, while 0 or 7 disables it.
                fennolioUsersComboBox.Enabled = (mNote.EmployeeGroupID < 0);

                // Each case stores pEntityID in one link field and labels it. For example
                // reservation 1203, product name "12" and guest "Smith" give "Folio: 1203 - Room
                // 12 Smith"; an empty lookup drops its part.
                switch (pNoteEntity)
                {
                    case BelraBex.Enums.NoteEntity.Reservation:
                        mNote.ReservationID = pEntityID;
                        string tPropertyName = JalvaVel.SdlCache.GetProductName(JalvaVel.SdlDB.DBServer.GetReservationProductID(pEntityID));
                        string tGuestName    = JalvaVel.SdlDB.DBServer.GetGuestName(pEntityID);
                        labelNote.Text = "Folio: " + pEntityID.ToString() + (tPropertyName != "" ? " - Room " + tPropertyName : "") + (tGuestName != "" ? " " + tGuestName : "");
                        break;
                    case BelraBex.Enums.NoteEntity.Contact:
                        mNote.ContactID = pEntityID;
                        labelNote.Text = "Contact: " + SdlDB.DBServer.GetContactNameSurname(pEntityID);
                        break;
                    case BelraBex.Enums.NoteEntity.Account:
                        mNote.AccountID = pEntityID;
                        labelNote.Text = "Company: " + SdlDB.DBServer.GetAccountName(pEntityID);
                        break;
                    case BelraBex.Enums.NoteEntity.Quote:
                        mNote.QuoteID = pEntityID;
                        string tcust = SdlDB.DBServer.GetGuestDisplayName(pEntityID);
                        labelNote.Text = "Quote ID: " + pEntityID.ToString() + (tcust != "" ? " " + tcust : "");
                        break;
                    // The label uses EmployeeGroupName from the note as loaded, not a lookup of
                    // pEntityID.
                    case BelraBex.Enums.NoteEntity.EmployeeGroup:
                        mNote.EmployeeGroupID = pEntityID;
                        labelNote.Text = "Group: " + mNote.EmployeeGroupName;
                        break;
                    // After both chained assignments the net result is: keyboard button shown,
                    // while the type combo, Add and the label are hidden. The keyboard button is
                    // then moved to the combo's top and Add's left.
                    case BelraBex.Enums.NoteEntity.User:
                        labelAddNoteType.Visible =
                        buttonAdd.Visible =
                        comboBoxNoteTypes.Visible =
                        KeyboardButton.Visible = true;
                        labelAddNoteType.Visible = 
                        comboBoxNoteTypes.Visible =
                        buttonAdd.Visible =
                        labelNote.Visible = false;
                        KeyboardButton.Top = comboBoxNoteTypes.Top;
                        KeyboardButton.Left = buttonAdd.Left;
                        break;

                    // NoneOrUnlisted: the user picks an entity type from the combo and links it
                    // with Add.
                    default:
                        comboBoxNoteTypes.Visible = true;
                        labelAddNoteType.Visible = true;
                        buttonAdd.Visible = true;
                        buttonOpen.Visible = false;
                        labelNote.Visible = false;
                        break;
                }
            }
            else
            {
                // Existing-note branch: the label follows the first positive link in the order
                // reservation, contact, account, quote, group, user, so a note with both a
                // reservation and a contact is shown as a folio.
                buttonAdd.Visible = false;

                buttonOpen.Location = buttonAdd.Location;
                buttonOpen.Visible = (mNote.ReservationID > 0) || (mNote.ContactID > 0) || (mNote.AccountID > 0) || (mNote.QuoteID > 0)
                                   || (mNote.EmployeeGroupID > 0) || (!string.IsNullOrEmpty(mNote.BDCReviewID));
                comboBoxNoteTypes.Visible = false;
                labelAddNoteType.Visible = false;
                // The first-employee checkbox appears only for group notes and is locked once the
                // note has been reminded.
                checkBoxFirstEmpComletes.Visible = (mNote.EmployeeGroupID > 0);
                checkBoxFirstEmpComletes.Checked = mNote.FirstEmployeeCompletes;
                checkBoxFirstEmpComletes.Enabled = !mNote.IsReminded;
                fennolioUsersComboBox.Enabled = (mNote.EmployeeGroupID < 0);

                if (mNote.ReservationID > 0)
                {
                    // The text is set even when EntityText is empty; only the label's visibility
                    // depends on it.
                    labelNote.Visible = !(string.IsNullOrEmpty(mNote.EntityText));
                    labelNote.Text = "Folio: " + mNote.EntityText;
                }
                else if (mNote.ContactID > 0)
                {
                    labelNote.Visible = !(string.IsNullOrEmpty(mNote.EntityText));
                    labelNote.Text = "Contact: " + mNote.EntityText;
                }
                else if (mNote.AccountID > 0)
                {
                    labelNote.Visible = !(string.IsNullOrEmpty(mNote.EntityText));
                    labelNote.Text = "Company: " + mNote.EntityText;
                }
                else if (mNote.QuoteID > 0)
                {
                    labelNote.Visible = !(string.IsNullOrEmpty(mNote.EntityText));
                    labelNote.Text = "Quote: " + mNote.EntityText;
                }
                else if (mNote.EmployeeGroupID > 0)
                {
                    labelNote.Visible = !(string.IsNullOrEmpty(mNote.EmployeeGroupName));
                    labelNote.Text = "Group: " + mNote.EmployeeGroupName;
                }
                else if (mNote.UserID > 0)
                {
                    labelNote.Visible = false;
                    // A note tied only to a user shows the keyboard button in the Spa app only.
                    if (SdlDB.CurrentApp == JalvaVel.SDLEnums.SdlIndividualApp.Spa)
                    {
                        KeyboardButton.Visible = true;
                        KeyboardButton.Top = comboBoxNoteTypes.Top;
                        KeyboardButton.Left = buttonAdd.Left;
                    }
                }
                else 
                {
                    // A note with no link at all gets the same controls as the new-note default
                    // case.
                    buttonAdd.Visible = true;
                    buttonOpen.Visible = false;
                    labelNote.Visible = false;
                    comboBoxNoteTypes.Visible = true;
                    labelAddNoteType.Visible = true;
                }
            }
            // Applied after both branches so it hides anything they made visible.
            if (mFromForm)
            {
                labelAddNoteType.Visible = false;
                comboBoxNoteTypes.Visible = false;
                buttonAdd.Visible = false;
                buttonOpen.Visible = false;
            }

            textBoxDescription.Text = mNote.Description;
            // Assigning a date earlier than MinDate to a DateTimePicker throws, so such a due date
            // is replaced by today.
            if (mNote.DueDate < dateTimePickerRemindDate.MinDate)
                dateTimePickerRemindDate.Value = DateTime.Today.Date;
            else
                dateTimePickerRemindDate.Value = mNote.DueDate;
            
            // Linear search of the picker for the note's user. With no match the selection stays
            // as the picker set it, and with duplicate IDs the last match wins.
            if (mNote.UserID > 0)
            {
                int tIndex = 0;
                foreach (FennolioUsersComboBox.UserStruct tUserStruct in fennolioUsersComboBox.comboBoxUsers.Items)
                {
                    if (tUserStruct.userID == mNote.UserID)
                    {
                        fennolioUsersComboBox.comboBoxUsers.SelectedIndex = tIndex;
                    }
                    tIndex++;
                }
            }
            // A reminded note is read-only. This block runs last so that it overrides every
            // earlier enable and visibility choice.
            if (mNote.IsReminded)
            {
                dateTimePickerRemindDate.Enabled = false;
                buttonSaveAndClose.Enabled = false;
                buttonAdd.Visible = false;
                buttonOpen.Visible = (mNote.ReservationID > 0) || (mNote.ContactID > 0) || (mNote.AccountID > 0) || (mNote.QuoteID > 0);
                comboBoxNoteTypes.Visible = false;
                labelAddNoteType.Visible = false;
                fennolioUsersComboBox.Enabled = false;
                textBoxDescription.ReadOnly = true;
            }
        }
        /// <summary>
        /// Adds six fixed entries in order. An entity entry is selected when mNote has that link,
        /// so a later match overrides an earlier one, and User and Groups are selected from
        /// mNoteType. If nothing matches, index 0 (Reservation) is selected. Every selection raises
        /// comboBoxNoteTypes_SelectedIndexChanged.
        /// </summary>
        private void PopulateNoteTypesComboBox()
        {
            SdlCache.ComboStruct tComboStruct = new SdlCache.ComboStruct();

            tComboStruct = new SdlCache.ComboStruct();
            tComboStruct.mID = (int)BelraBex.Enums.NoteEntity.Reservation;
            tComboStruct.mDesc = BelraBex.Enums.NoteEntity.Reservation.ToString();
            comboBoxNoteTypes.Items.Add(tComboStruct);
            if (mNote.ReservationID > 0) comboBoxNoteTypes.SelectedItem = tComboStruct;

            tComboStruct = new SdlCache.ComboStruct();
            tComboStruct.mID = (int)BelraBex.Enums.NoteEntity.Contact;
            tComboStruct.mDesc = BelraBex.Enums.NoteEntity.Contact.ToString();
            comboBoxNoteTypes.Items.Add(tComboStruct);
            if (mNote.ContactID > 0) comboBoxNoteTypes.SelectedItem = tComboStruct;

            tComboStruct = new SdlCache.ComboStruct();
            tComboStruct.mID = (int)BelraBex.Enums.NoteEntity.Account;
            tComboStruct.mDesc = "Company/Agent";
            comboBoxNoteTypes.Items.Add(tComboStruct);
            if (mNote.AccountID > 0) comboBoxNoteTypes.SelectedItem = tComboStruct;

            tComboStruct = new SdlCache.ComboStruct();
            tComboStruct.mID = (int)BelraBex.Enums.NoteEntity.Quote;
            tComboStruct.mDesc = BelraBex.Enums.NoteEntity.Quote.ToString();
            comboBoxNoteTypes.Items.Add(tComboStruct);
            if (mNote.QuoteID > 0) comboBoxNoteTypes.SelectedItem = tComboStruct;

            tComboStruct = new SdlCache.ComboStruct();
            tComboStruct.mID = (int)BelraBex.Enums.NoteEntity.User;
            tComboStruct.mDesc = BelraBex.Enums.NoteEntity.User.ToString();
            comboBoxNoteTypes.Items.Add(tComboStruct);
            if (mNoteType == BelraBex.Enums.NoteEntity.User) comboBoxNoteTypes.SelectedItem = tComboStruct;

            tComboStruct = new SdlCache.ComboStruct();
            tComboStruct.mID = (int)BelraBex.Enums.NoteEntity.EmployeeGroup;
            tComboStruct.mDesc = "Groups";
            comboBoxNoteTypes.Items.Add(tComboStruct);
            if (mNoteType == BelraBex.Enums.NoteEntity.EmployeeGroup) comboBoxNoteTypes.SelectedItem = tComboStruct;

            if (comboBoxNoteTypes.SelectedItem == null) comboBoxNoteTypes.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears the account, contact and reservation links before running the picker for the
        /// chosen type. When a picker returns zero or less the type controls stay visible so the
        /// user can try again. The Reservation and Quote cases return early, with the links already
        /// cleared, if their event has no handler.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (comboBoxNoteTypes.SelectedItem == null) return;

            mNote.AccountID = -1;
            mNote.ContactID = -1;
            mNote.ReservationID = -1;
            
            switch (((SdlCache.ComboStruct)comboBoxNoteTypes.SelectedItem).mID)
            {
                case (int)BelraBex.Enums.NoteEntity.Reservation:
                    if (getReservationIDFromSearch == null) return;
                    mNote.ReservationID = getReservationIDFromSearch();
                    if (mNote.ReservationID > 0)
                    {
                        string tPropertyName = JalvaVel.SdlCache.GetProductName(JalvaVel.SdlDB.DBServer.GetReservationProductID(mNote.ReservationID));
                        string tCustomerName = JalvaVel.SdlDB.DBServer.GetGuestName(mNote.ReservationID);
                        labelNote.Text = "Folio: " + mNote.ReservationID.ToString() + (tPropertyName != "" ? " - Room " + tPropertyName : "") + (tCustomerName != "" ? " " + tCustomerName : "");
                        labelNote.Visible = true;
                        buttonAdd.Visible = false;
                        buttonOpen.Visible = true;
                        comboBoxNoteTypes.Visible = false;
                        labelAddNoteType.Visible = false;
                    }
                    break;
                case (int)BelraBex.Enums.NoteEntity.Contact:
                    // The search dialog is modal, so CustID is read only after it closes.
                    SuhSearchContactForm tGuestSearch = new SuhSearchContactForm("", "");
                    tGuestSearch.ShowDialog(this);
                    mNote.ContactID = tGuestSearch.CustID;
                    if (mNote.ContactID > 0)
                    {
                        labelNote.Text = "Contact: " + JalvaVel.SdlDB.DBServer.GetContactNameSurname(mNote.ContactID);
                        labelNote.Visible = true;
                        buttonAdd.Visible = false;
                        buttonOpen.Visible = true;
                        comboBoxNoteTypes.Visible = false;
                        labelAddNoteType.Visible = false;
                    }
                    break;
                case (int)BelraBex.Enums.NoteEntity.Account:
                    SuhAccountContacts accComp = new SuhAccountContacts();
                    accComp.ShowDialog(this);
                    mNote.AccountID = accComp.AccountID;
                    if (mNote.AccountID > 0)
                    {
                        labelNote.Text = "Company: " + JalvaVel.SdlDB.DBServer.GetAccountName(mNote.AccountID);
                        labelNote.Visible = true;
                        buttonAdd.Visible = false;
                        buttonOpen.Visible = true;
                        comboBoxNoteTypes.Visible = false;
                        labelAddNoteType.Visible = false;
                    }
                    break;
                case (int)BelraBex.Enums.NoteEntity.Quote:
                    if (openQuotesForm == null) return;
                    mNote.QuoteID = openQuotesForm(true);
                    if (mNote.QuoteID > 0)
                    {
                        string tCust = JalvaVel.SdlDB.DBServer.GetGuestDisplayName(mNote.QuoteID);
                        labelNote.Text = "Quote ID: " + mNote.QuoteID.ToString() + (tCust != "" ? " " + tCust : "");
                        labelNote.Visible = true;
                        buttonAdd.Visible = false;
                        buttonOpen.Visible = true;
                        comboBoxNoteTypes.Visible = false;
                        labelAddNoteType.Visible = false;
                    }
                    break;

                // No picker for User; comboBoxNoteTypes_SelectedIndexChanged also disables Add
                // while this entry is selected.
                case (int)BelraBex.Enums.NoteEntity.User:
                    break;
                // After a group is chosen, the user picker is rebuilt in group mode for it, which
                // decides how doSave reads the selection.
                case (int)BelraBex.Enums.NoteEntity.EmployeeGroup:
                    SuhEmployeeGroup SME = new SuhEmployeeGroup();
                    SME.ShowDialog(this);
                    mNote.EmployeeGroupID = SME.GroupID;
                    if (mNote.EmployeeGroupID > 0)
                    {
                        fennolioUsersComboBox.initialiseUserGroups(mNote.EmployeeGroupID);
                        labelNote.Text = "Group : " + SME.Group.EmployeeGroupName.ToString();
                        labelNote.Visible = true;
                        buttonAdd.Visible = false;
                        buttonOpen.Visible = true;
                        comboBoxNoteTypes.Visible = false;
                        labelAddNoteType.Visible = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the linked item in the order review ID, reservation, contact, account, quote,
        /// group. After the viewer closes, the form is re-initialised with the same NoteID and the
        /// matching entity kind, so the layout is rebuilt and only the typed description is carried
        /// over explicitly. The event-driven cases return without reloading when no handler is
        /// subscribed.
        /// </summary>
        private void buttonOpen_Click(object sender, EventArgs e)
        {
            BelraBex.Enums.NoteEntity noteEntity = BelraBex.Enums.NoteEntity.None;
            int entityid = -1;
            if (!string.IsNullOrEmpty(mNote.BDCReviewID))
            {
                // A review note is re-initialised as a contact note using mNote.ContactID.
                FennolioReviewForm tReviewForm = new FennolioReviewForm(mNote.BDCReviewID);
                tReviewForm.ShowDialog(this);
                entityid = mNote.ContactID;
                noteEntity = BelraBex.Enums.NoteEntity.Contact;
            }
            else if (mNote.ReservationID > 0)
            {
                if (openResForm == null) return;
                openResForm(mNote.ReservationID);
                entityid = mNote.ReservationID;
                noteEntity = BelraBex.Enums.NoteEntity.Reservation;
            }
            else if (mNote.ContactID > 0)
            {
                SuhContact tContact = new SuhContact(mNote.ContactID);
                tContact.ShowDialog(this);
                entityid = mNote.ContactID;
                noteEntity = BelraBex.Enums.NoteEntity.Contact;
            }
            else if (mNote.AccountID > 0)
            {
                if (openDebtorDetailForm == null) return;
                openDebtorDetailForm(mNote.AccountID);
                entityid = mNote.AccountID;
                noteEntity = BelraBex.Enums.NoteEntity.Account;
            }
            else if (mNote.QuoteID > 0)
            {
                if (openQuoteForm == null) return;
                openQuoteForm(mNote.QuoteID);
                entityid = mNote.QuoteID;
                noteEntity = BelraBex.Enums.NoteEntity.Quote;
            }
            else if (mNote.EmployeeGroupID > 0)
            {
                SuhEmployeeGroup tEmployeeGroup = new SuhEmployeeGroup(mNote.EmployeeGroupID);
                tEmployeeGroup.ShowDialog(this);
                entityid = mNote.EmployeeGroupID;
                noteEntity = BelraBex.Enums.NoteEntity.EmployeeGroup;
            }
            initialise(entityid, mNote.NoteID, -1, noteEntity, textBoxDescription.Text);
        }

        /// <summary>
        /// A failed save shows an error message, and the form stays open.
        /// </summary>
        private void buttonSaveAndClose_Click(object sender, EventArgs e)
        {
            if (doSave())
            {
                // doSave has already set mSaved, so a caller sees true once the form closes.
                MessageBox.Show(this, SdlResources.getValue("strSavedSucc"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
            else
                MessageBox.Show(this, "The note could not be saved.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Closes without saving; mSaved keeps the result of the last save attempt, false if none
        /// succeeded.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Copies description, due date (date part only) and assignment into mNote and clears
        /// IsReminded. It then takes one of five paths: a group with first-employee-completes gives
        /// one shared note; a new group note without it gives one note per member; an existing
        /// group note is saved alone; no user chosen gives one note per listed user; otherwise one
        /// plain save.
        /// </summary>
        private bool doSave()
        {
            bool tSaved = false;
            mNote.Description = textBoxDescription.Text;

            // Captured before mNote changes, because the fan-out loops below reset NoteID and
            // UserID and need the original values.
            int tPreviousFollowUpUserID = mNote.UserID;
            int tMasterNoteID = mNote.NoteID;
            mNote.DueDate = dateTimePickerRemindDate.Value.Date;
            // When the picker lists users, the selected ID becomes the note's user; otherwise it
            // is stored as the note's group.
            FennolioUsersComboBox.UserStruct tUserStruct = (FennolioUsersComboBox.UserStruct)fennolioUsersComboBox.comboBoxUsers.SelectedItem;
            if (fennolioUsersComboBox.UsersDisplayed)
                mNote.UserID = tUserStruct.userID;
            else
                mNote.EmployeeGroupID = tUserStruct.userID;
            mNote.IsReminded = false;
            if (mNote.EmployeeGroupID > 0)
            {
                if (checkBoxFirstEmpComletes.Checked)
                {
                    // if editing and changed 'first complete' flag, delete all created notes and create a new one
                    if (mNote.NoteID > 0 && mNote.FirstEmployeeCompletes != checkBoxFirstEmpComletes.Checked)
                    {
                        // For example note 42 with master 40 in group 7 deletes every group-7 row
                        // whose NoteID or MasterNoteID is 40 or 42, which covers the master and
                        // all its copies. NoteID -1 then makes the next save a new note.
                        JalvaVel.SdlDB.DBServer.SetDataSet1(string.Format("DELETE FROM SdNotes WHERE EmployeeGroupID = {0} AND (NoteID = {1} OR MasterNoteID = {1} OR NoteID = {2} OR MasterNoteID = {2})", mNote.EmployeeGroupID, mNote.MasterNoteID > 0 ? mNote.MasterNoteID : mNote.NoteID, mNote.NoteID));
                        mNote.NoteID = -1;
                    }
                    // The shared note belongs to no single user.
                    mNote.UserID = -1;
                    mNote.FirstEmployeeCompletes = checkBoxFirstEmpComletes.Checked;
                    if (SdlDB.DBServer.SaveNote(ref mNote, SdlCache.ActiveUserID))
                    {
                        tSaved = true;
                        JalvaVel.SdlDB.DBServer.AddActivity("User added a new note : #" + mNote.NoteID.ToString(), BelraBex.Enums.ActivityCategory.Audit, mNote.ReservationID, JalvaVel.SdlCache.ActiveUserID);
                    }
                    else tSaved = false;
                }
                else
                {
                    mNote.FirstEmployeeCompletes = checkBoxFirstEmpComletes.Checked;
                    // New group note: one note per member. With members 3 and 8, the first pass
                    // saves the note for user 3 with MasterNoteID -1. If SaveNote writes back a
                    // new ID such as 50, the second pass takes 50 as master and saves a fresh note
                    // for user 8 pointing to it. The first failed save stops the loop, and earlier
                    // saves stay.
                    if (tMasterNoteID <= 0)
                    {
                        var tGroup = JalvaVel.SdlDB.DBServer.LoadEmployeeGroup(mNote.EmployeeGroupID);
                        foreach (int tUserID in tGroup.EmployeeIDs)
                        {
                            if (tMasterNoteID <= 0) tMasterNoteID = mNote.NoteID; // first note is the master note !
                            mNote.MasterNoteID = tMasterNoteID; // link back to first note
                            if (mNote.UserID <= 0) mNote.UserID = tUserID;
                            else
                            { // all other notes must be new notes
                                mNote.NoteID = -1;
                                mNote.UserID = tUserID;
                            }
                            if (SdlDB.DBServer.SaveNote(ref mNote, SdlCache.ActiveUserID))
                            {
                                tSaved = true;
                                JalvaVel.SdlDB.DBServer.AddActivity("User added a new note : #" + mNote.NoteID.ToString(), BelraBex.Enums.ActivityCategory.Audit, mNote.ReservationID, JalvaVel.SdlCache.ActiveUserID);
                            }
			                else
			                {
				                tSaved = false;
				                break;
			                }
                        }
                    }
                    else //saving existing note
                    {
                        // Only this member's note is saved; the copies for other members are left
                        // as they are.
                        if (JalvaVel.SdlDB.DBServer.SaveNote(ref mNote, JalvaVel.SdlCache.ActiveUserID)) 
                        {
                            tSaved = true;
                            JalvaVel.SdlDB.DBServer.AddActivity("User updated a new note : #" + mNote.NoteID.ToString(), BelraBex.Enums.ActivityCategory.Audit, mNote.ReservationID, JalvaVel.SdlCache.ActiveUserID);
                        }
                        else tSaved = false;
                    }
                }
            }
            else
            {
                // When no single user is chosen, every listed user with a positive ID gets the
                // note. For example, note 60 was for user 9 and the list holds 0, 4 and 9: user 4
                // gets a new note (NoteID -1), and user 9 keeps note 60, which is updated in
                // place.
                if (tUserStruct.userID <= 0)
                {
                    foreach (FennolioUsersComboBox.UserStruct tUser in fennolioUsersComboBox.comboBoxUsers.Items)
                    {
                        if (tUser.userID > 0)
                        {
                            mNote.UserID = tUser.userID;
                            if (tPreviousFollowUpUserID != tUser.userID)
                            { // assigning previous user to another user
                                mNote.NoteID = -1;
                            }
                            else
                                mNote.NoteID = tMasterNoteID;
                            if (SdlDB.DBServer.SaveNote(ref mNote, SdlCache.ActiveUserID))
                            {
                                tSaved = true;
                                JalvaVel.SdlDB.DBServer.AddActivity("User added a new note : #" + mNote.NoteID.ToString(), BelraBex.Enums.ActivityCategory.Audit, mNote.ReservationID, JalvaVel.SdlCache.ActiveUserID);
                            }
			                else
			                {
				                tSaved = false;
				                break;
			                }
                        }
                    }
                }
                else
                {
                    if (SdlDB.DBServer.SaveNote(ref mNote, SdlCache.ActiveUserID)) 
                        tSaved = true;
                    else
                        tSaved = false;
                }
            }
            // For the loops this is true only when every save succeeded. A group with no members,
            // or a list with no positive user IDs, leaves it false.
            mSaved = tSaved;
            return tSaved;
        }

        /// <summary>
        /// Save stays disabled until the description has non-blank text; the designer starts it
        /// disabled, so setting Text in initialise is what first enables it.
        /// </summary>
        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            buttonSaveAndClose.Enabled = textBoxDescription.Text.Trim().Length > 0;
        }

        /// <summary>
        /// Treats an mProcessID above zero as the keyboard being shown and toggles it, then gives
        /// focus back to the description.
        /// </summary>
        private void KeyboardButton_Click(object sender, EventArgs e)
        {
            if (FennolioKeyboard.mProcessID > 0) FennolioKeyboard.HideWindowsKeyboard();
            else FennolioKeyboard.ShowWindowsKeyboard();
            textBoxDescription.Select();
        }

        /// <summary>
        /// The User entry is found by comparing its shown text with the enum name, which matches
        /// because PopulateNoteTypesComboBox uses that name as its description. Choosing Groups
        /// switches the picker to group mode, leaving Groups restores the user list, and other
        /// changes leave the picker alone.
        /// </summary>
        private void comboBoxNoteTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonAdd.Enabled = (comboBoxNoteTypes.Text != BelraBex.Enums.NoteEntity.User.ToString());
            SdlCache.ComboStruct tCombo = (SdlCache.ComboStruct)comboBoxNoteTypes.SelectedItem;
            if (tCombo.mID == (int)BelraBex.Enums.NoteEntity.EmployeeGroup)
                fennolioUsersComboBox.initialiseUserGroups(-1);
            else if (mPreviousNoteEntity == (int)BelraBex.Enums.NoteEntity.EmployeeGroup)
                fennolioUsersComboBox.initialise(true);
            mPreviousNoteEntity = tCombo.mID;
        }

        /// <summary>
        /// The designer code never assigns components, so disposing here reaches only base.Dispose
        /// and the controls that the form owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size dialog. Save starts disabled, labelNote and the keyboard button
        /// start hidden, and the picker's no-user text is "Every One". The bottom controls are
        /// anchored so they keep their place against the bottom edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonSaveAndClose = new System.Windows.Forms.Button();
            this.dateTimePickerRemindDate = new System.Windows.Forms.DateTimePicker();
            this.labelRemindDate = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.labelAssignUser = new System.Windows.Forms.Label();
            this.labelNote = new System.Windows.Forms.Label();
            this.comboBoxNoteTypes = new System.Windows.Forms.ComboBox();
            this.labelAddNoteType = new System.Windows.Forms.Label();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.fennolioUsersComboBox = new WelroVex.FennolioUsersComboBox();
            this.KeyboardButton = new System.Windows.Forms.Button();
            this.checkBoxFirstEmpComletes = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(15, 15);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(66, 13);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = "Description: ";
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDescription.BackColor = System.Drawing.Color.White;
            this.textBoxDescription.Location = new System.Drawing.Point(12, 38);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxDescription.Size = new System.Drawing.Size(656, 362);
            this.textBoxDescription.TabIndex = 1;
            this.textBoxDescription.TextChanged += new System.EventHandler(this.textBoxDescription_TextChanged);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(588, 446);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 25);
            this.buttonClose.TabIndex = 7;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonSaveAndClose
            // 
            this.buttonSaveAndClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSaveAndClose.Enabled = false;
            this.buttonSaveAndClose.Location = new System.Drawing.Point(496, 446);
            this.buttonSaveAndClose.Name = "buttonSaveAndClose";
            this.buttonSaveAndClose.Size = new System.Drawing.Size(86, 25);
            this.buttonSaveAndClose.TabIndex = 6;
            this.buttonSaveAndClose.Text = "Save && Close";
            this.buttonSaveAndClose.UseVisualStyleBackColor = true;
            this.buttonSaveAndClose.Click += new System.EventHandler(this.buttonSaveAndClose_Click);
            // 
            // dateTimePickerRemindDate
            // 
            this.dateTimePickerRemindDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dateTimePickerRemindDate.Location = new System.Drawing.Point(535, 12);
            this.dateTimePickerRemindDate.Name = "dateTimePickerRemindDate";
            this.dateTimePickerRemindDate.Size = new System.Drawing.Size(133, 20);
            this.dateTimePickerRemindDate.TabIndex = 0;
            // 
            // labelRemindDate
            // 
            this.labelRemindDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRemindDate.AutoSize = true;
            this.labelRemindDate.Location = new System.Drawing.Point(466, 15);
            this.labelRemindDate.Name = "labelRemindDate";
            this.labelRemindDate.Size = new System.Drawing.Size(63, 13);
            this.labelRemindDate.TabIndex = 7;
            this.labelRemindDate.Text = "Remind On:";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAdd.Location = new System.Drawing.Point(12, 446);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(100, 25);
            this.buttonAdd.TabIndex = 4;
            this.buttonAdd.Text = "Add";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // labelAssignUser
            // 
            this.labelAssignUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAssignUser.AutoSize = true;
            this.labelAssignUser.Location = new System.Drawing.Point(433, 422);
            this.labelAssignUser.Name = "labelAssignUser";
            this.labelAssignUser.Size = new System.Drawing.Size(57, 13);
            this.labelAssignUser.TabIndex = 10;
            this.labelAssignUser.Text = "Assign To:";
            // 
            // labelNote
            // 
            this.labelNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNote.AutoSize = true;
            this.labelNote.Location = new System.Drawing.Point(9, 403);
            this.labelNote.Name = "labelNote";
            this.labelNote.Size = new System.Drawing.Size(35, 13);
            this.labelNote.TabIndex = 12;
            this.labelNote.Text = "Folio: ";
            this.labelNote.Visible = false;
            // 
            // comboBoxNoteTypes
            // 
            this.comboBoxNoteTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxNoteTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNoteTypes.FormattingEnabled = true;
            this.comboBoxNoteTypes.Location = new System.Drawing.Point(50, 419);
            this.comboBoxNoteTypes.Name = "comboBoxNoteTypes";
            this.comboBoxNoteTypes.Size = new System.Drawing.Size(143, 21);
            this.comboBoxNoteTypes.TabIndex = 2;
            this.comboBoxNoteTypes.SelectedIndexChanged += new System.EventHandler(this.comboBoxNoteTypes_SelectedIndexChanged);
            // 
            // labelAddNoteType
            // 
            this.labelAddNoteType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelAddNoteType.AutoSize = true;
            this.labelAddNoteType.Location = new System.Drawing.Point(15, 422);
            this.labelAddNoteType.Name = "labelAddNoteType";
            this.labelAddNoteType.Size = new System.Drawing.Size(29, 13);
            this.labelAddNoteType.TabIndex = 14;
            this.labelAddNoteType.Text = "Add:";
            // 
            // buttonOpen
            // 
            this.buttonOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOpen.Location = new System.Drawing.Point(118, 446);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(75, 25);
            this.buttonOpen.TabIndex = 5;
            this.buttonOpen.Text = "Open";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // fennolioUsersComboBox
            // 
            this.fennolioUsersComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.fennolioUsersComboBox.Location = new System.Drawing.Point(496, 419);
            this.fennolioUsersComboBox.Name = "fennolioUsersComboBox";
            this.fennolioUsersComboBox.NoUserSelectedText = "Every One";
            this.fennolioUsersComboBox.Size = new System.Drawing.Size(172, 21);
            this.fennolioUsersComboBox.TabIndex = 3;
            // 
            // KeyboardButton
            // 
            this.KeyboardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.KeyboardButton.Location = new System.Drawing.Point(199, 446);
            this.KeyboardButton.Name = "KeyboardButton";
            this.KeyboardButton.Size = new System.Drawing.Size(136, 25);
            this.KeyboardButton.TabIndex = 15;
            this.KeyboardButton.Text = "Show Keyboard";
            this.KeyboardButton.UseVisualStyleBackColor = true;
            this.KeyboardButton.Visible = false;
            this.KeyboardButton.Click += new System.EventHandler(this.KeyboardButton_Click);
            // 
            // checkBoxFirstEmpComletes
            // 
            this.checkBoxFirstEmpComletes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxFirstEmpComletes.AutoSize = true;
            this.checkBoxFirstEmpComletes.Location = new System.Drawing.Point(199, 423);
            this.checkBoxFirstEmpComletes.Name = "checkBoxFirstEmpComletes";
            this.checkBoxFirstEmpComletes.Size = new System.Drawing.Size(141, 17);
            this.checkBoxFirstEmpComletes.TabIndex = 16;
            this.checkBoxFirstEmpComletes.Text = "1st Employee Completes";
            this.checkBoxFirstEmpComletes.UseVisualStyleBackColor = true;
            // 
            // FennolioNoteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(680, 483);
            this.Controls.Add(this.checkBoxFirstEmpComletes);
            this.Controls.Add(this.KeyboardButton);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.labelAddNoteType);
            this.Controls.Add(this.comboBoxNoteTypes);
            this.Controls.Add(this.labelNote);
            this.Controls.Add(this.fennolioUsersComboBox);
            this.Controls.Add(this.labelAssignUser);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.labelRemindDate);
            this.Controls.Add(this.dateTimePickerRemindDate);
            this.Controls.Add(this.buttonSaveAndClose);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.labelDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(460, 215);
            this.Name = "FennolioNoteForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Note";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonSaveAndClose;
        private System.Windows.Forms.DateTimePicker dateTimePickerRemindDate;
        private System.Windows.Forms.Label labelRemindDate;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Label labelAssignUser;
        /// <summary>
        /// Custom picker. This form uses its comboBoxUsers list, UsersDisplayed flag, initialise
        /// and initialiseUserGroups.
        /// </summary>
        private FennolioUsersComboBox fennolioUsersComboBox;
        private System.Windows.Forms.Label labelNote;
        private System.Windows.Forms.ComboBox comboBoxNoteTypes;
        private System.Windows.Forms.Label labelAddNoteType;
        private System.Windows.Forms.Button buttonOpen;
        private System.Windows.Forms.Button KeyboardButton;
        /// <summary>
        /// Read by doSave only for group notes, where it chooses between one shared note and one
        /// note per member.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxFirstEmpComletes;
    }
}
