/*
 * Shows the notes for one user, optionally limited to one entity, and lets the user add, edit and
 * complete them. Each constructor fills the user combo box, reads its selected user into mUserID
 * and then loads the list through initialise. Every action that changes notes ends by calling
 * initialise again, which reloads mNotes from the database and rebuilds the list view. Handlers
 * find the chosen note by matching each list item's Tag against the NoteID of the notes in mNotes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using WelroVex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioNotesForm : FormTemplate
    {
        #region Private Variables

        /// <summary>
        /// Holds the most recently loaded notes and is replaced on every reload; it is null if
        /// LoadAllNotes returned null.
        /// </summary>
        private List<SdlNote> mNotes;
        private BelraBex.Enums.NoteEntity mNoteEntity = BelraBex.Enums.NoteEntity.General;
        /// <summary>
        /// -1 means no entity; initialise() and buttonAddNote_Click both treat any value of zero or
        /// below as no entity.
        /// </summary>
        private int mNoteEntityID = -1;
        /// <summary>
        /// Is set only by the entity constructor and is otherwise false; it is passed through to
        /// FennolioNoteForm.
        /// </summary>
        private bool mFromForm;
        /// <summary>
        /// Is set only by the first constructor and is passed to LoadAllNotes on every reload.
        /// </summary>
        private bool mDailyReminder = false;
        private int mUserID = -1;
        #endregion
        #region Public Variables

        /// <summary>
        /// Returns the same list instance the form holds, so a later reload gives callers a
        /// different list from the one they read earlier.
        /// </summary>
        public List<SdlNote> Notes
        {
            get { return mNotes; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// The order matters: the combo box must be initialised before its SelectedItem is read
        /// into mUserID, and mUserID must be set before initialise queries the notes.
        /// </summary>
        public FennolioNotesForm(bool pDailyReminder)
        {
            InitializeComponent();
            this.mDailyReminder = pDailyReminder;
            fennolioUsersComboBoxUsers.initialise(SdlCache.ActiveUser.UserID, true);
            fennolioUsersComboBoxUsers.comboBoxUsers.SelectionChangeCommitted += new EventHandler(comboBoxUsers_SelectionChangeCommitted);
            FennolioUsersComboBox.UserStruct lUserStruct = (FennolioUsersComboBox.UserStruct)fennolioUsersComboBoxUsers.comboBoxUsers.SelectedItem;
            mUserID = lUserStruct.userID;
            initialise(-1, BelraBex.Enums.NoteEntity.General);
        }

        /// <summary>
        /// Same as the reminder constructor except that mDailyReminder keeps its default of false.
        /// </summary>
        public FennolioNotesForm()
        {
            InitializeComponent();
            fennolioUsersComboBoxUsers.initialise(SdlCache.ActiveUser.UserID, true);
            fennolioUsersComboBoxUsers.comboBoxUsers.SelectionChangeCommitted += new EventHandler(comboBoxUsers_SelectionChangeCommitted);
            FennolioUsersComboBox.UserStruct lUserStruct = (FennolioUsersComboBox.UserStruct)fennolioUsersComboBoxUsers.comboBoxUsers.SelectedItem;
            mUserID = lUserStruct.userID;
            initialise(-1, BelraBex.Enums.NoteEntity.General);
        }

        /// <summary>
        /// Scopes the list to one entity; mNoteEntityID keeps pNoteEntityID so later reloads and
        /// new notes use the same entity.
        /// </summary>
        public FennolioNotesForm(int pNoteEntityID, BelraBex.Enums.NoteEntity pNoteEntity,bool pFromForm)
        {
            InitializeComponent();
            this.mFromForm = pFromForm;
            fennolioUsersComboBoxUsers.initialise(SdlCache.ActiveUser.UserID, true);
            fennolioUsersComboBoxUsers.comboBoxUsers.SelectionChangeCommitted += new EventHandler(comboBoxUsers_SelectionChangeCommitted);
            FennolioUsersComboBox.UserStruct lUserStruct = (FennolioUsersComboBox.UserStruct)fennolioUsersComboBoxUsers.comboBoxUsers.SelectedItem;
            mUserID = lUserStruct.userID;
            initialise(pNoteEntityID, pNoteEntity);
        }

        #endregion
        #region Private Functions

        /// <summary>
        /// Reloads with the stored entity, turning any ID of zero or below into -1; for example,
        /// mNoteEntityID 0 reloads with -1.
        /// </summary>
        private void initialise()
        {
            if (mNoteEntityID > 0)
                initialise(mNoteEntityID, mNoteEntity);
            else
                initialise(-1, mNoteEntity);
        }

        private void initialise(int pNoteEntityID, BelraBex.Enums.NoteEntity pNoteEntity)
        {
            mNoteEntity = pNoteEntity;
            mNoteEntityID = pNoteEntityID;
            // The Show Completed check box chooses the second argument of LoadAllNotes, so
            // checking it loads with true.
            if (checkBoxCompleted.Checked)
                mNotes = SdlDB.DBServer.LoadAllNotes(mUserID, true, this.mDailyReminder, pNoteEntity, pNoteEntityID);
            else
                mNotes = SdlDB.DBServer.LoadAllNotes(mUserID, false, this.mDailyReminder, pNoteEntity, pNoteEntityID);
            // BeginUpdate and EndUpdate stop the list repainting once per item while it is
            // rebuilt.
            listViewNotes.BeginUpdate();
            listViewNotes.Items.Clear();
            if (mNotes != null)
            {
                foreach (SdlNote lNote in mNotes)
                {
                    ListViewItem lSpItem = new ListViewItem(lNote.NoteID.ToString());
                    lSpItem.SubItems.Add(lNote.Description);
                    // A note with a group and no user shows as a group; for example,
                    // EmployeeGroupID 3 with UserID 0 gives "Group - " plus the group name, and
                    // anything else shows the first and last name.
                    lSpItem.SubItems.Add((lNote.EmployeeGroupID > 0 && lNote.UserID <= 0 ? "Group - " + lNote.EmployeeGroupName : lNote.FirstName + " " + lNote.Lastname));
                    lSpItem.SubItems.Add(lNote.EntityText);
                    lSpItem.SubItems.Add((lNote.DueDate.Date).ToString("dd MMM yyyy"));
                    lSpItem.SubItems.Add(SdlCache.GetUserFirstLastName(lNote.UserCreatedID));
                    // The Tag keeps the NoteID that the change, complete and postpone handlers
                    // match against mNotes.
                    lSpItem.Tag = lNote.NoteID;

                    // A note due today or earlier that is not yet reminded is drawn in red; a note
                    // due yesterday turns red, but not once IsReminded is true.
                    if (lNote.DueDate.Date <= System.DateTime.Today.Date && (!lNote.IsReminded))
                        lSpItem.ForeColor = Color.Red;
                    listViewNotes.Items.Add(lSpItem);
                }
            }
            listViewNotes.EndUpdate();
        }

        #endregion
        #region Private UI Events

        /// <summary>
        /// A new user choice reloads the list for the stored entity.
        /// </summary>
        private void comboBoxUsers_SelectionChangeCommitted(object sender, EventArgs e)
        {
            FennolioUsersComboBox.UserStruct lUserStruct = (FennolioUsersComboBox.UserStruct)fennolioUsersComboBoxUsers.comboBoxUsers.SelectedItem;
            this.mUserID = lUserStruct.userID;
            initialise();
        }

        /// <summary>
        /// Opens an entity-scoped note form when an entity is set; the list is reloaded after the
        /// dialog closes, whatever the dialog result.
        /// </summary>
        private void buttonAddNote_Click(object sender, EventArgs e)
        {
            FennolioNoteForm form = null;
            if (mNoteEntityID > 0)
                form = new FennolioNoteForm(this.mNoteEntityID, this.mNoteEntity, this.mFromForm);
            else
                form = new FennolioNoteForm();
            form.ShowDialog(this);
            initialise();
        }

        /// <summary>
        /// Only the first selected item is edited. The reload clears the list, so both buttons are
        /// disabled afterwards, and the activity is logged only when the note form reports a save.
        /// </summary>
        private void buttonChangeNote_Click(object sender, EventArgs e)
        {
            if (listViewNotes.SelectedItems.Count > 0)
            {
                foreach (SdlNote lNote in mNotes)
                {
                    if (lNote.NoteID == Convert.ToInt32(listViewNotes.SelectedItems[0].Tag))
                    {
                        FennolioNoteForm lForm = new FennolioNoteForm(lNote.NoteID, this.mFromForm);
                        lForm.ShowDialog(this);
                        initialise(mNoteEntityID, mNoteEntity);
                        buttonChangeNote.Enabled = false;
                        buttonComplete.Enabled = false;
                        if (lForm.mNoteSaved == true)
                        {   // Only log if the save was successful
                            // User edited a note (ActivityCategory - 1 [Notes])
                            SdlDB.DBServer.AddActivity("User edited a note : #" + lNote.NoteID.ToString(), BelraBex.Enums.ActivityCategory.Notes, lNote.ReservationID, SdlCache.ActiveUserID);
                        }
                        break;
                    }
                }
            }
            else
            {
                // Shown when no item is selected.
                MessageBox.Show(this, SdlResources.getValue("strNoteChange"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Completes every selected note: it appends a completion stamp, marks the note reminded,
        /// saves it and logs an activity against its reservation, then reloads once after all of
        /// them.
        /// </summary>
        private void buttonComplete_Click(object sender, EventArgs e)
        {
            if (listViewNotes.SelectedItems.Count > 0)
            {
                for (int i = 0; i < listViewNotes.SelectedItems.Count; i++)
                {
                    foreach (SdlNote lNote in mNotes)
                    {
                        if (lNote.NoteID == Convert.ToInt32(listViewNotes.SelectedItems[i].Tag))
                        {
                            // The appended time uses DateTime.Now.ToString(), so its format
                            // follows the current culture.
                            lNote.Description = lNote.Description + " - Note completed on " + DateTime.Now.ToString();
                            lNote.IsReminded = true;
                            // A foreach variable cannot be passed by ref, so the note goes to
                            // SaveNote through this local; any reference SaveNote writes back
                            // changes only lUpdateNote.
                            SdlNote lUpdateNote = lNote;
                            SdlDB.DBServer.SaveNote(ref lUpdateNote, SdlCache.ActiveUserID);
                            // User completed a note (Act category - 1 [Notes]) - add reservation so we can track to the booking properly
                            SdlDB.DBServer.AddActivity("User completed a note : #" + lNote.NoteID.ToString(), BelraBex.Enums.ActivityCategory.Notes, lNote.ReservationID, SdlCache.ActiveUserID);

                            // Stops the search once the note for this selected item has been
                            // handled.
                            break;
                        }
                    }
                }
                initialise();
                buttonComplete.Enabled = false;
                buttonChangeNote.Enabled = false;
            }
        }

        /// <summary>
        /// Reloads for the new filter. In the completed view neither button is available, and
        /// otherwise each is enabled only if a selection remains after the reload.
        /// </summary>
        private void checkBoxCompleted_CheckedChanged(object sender, EventArgs e)
        {
            initialise();
            if (checkBoxCompleted.Checked)
            {
                buttonComplete.Enabled = false;
                buttonChangeNote.Enabled = false;
            }
            else
            {
                buttonComplete.Enabled = (listViewNotes.SelectedItems.Count > 0);
                buttonChangeNote.Enabled = (listViewNotes.SelectedItems.Count > 0);
            }
        }

        /// <summary>
        /// Complete stays disabled while completed notes are shown, but Change is allowed in both
        /// views.
        /// </summary>
        private void listViewNotes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewNotes.SelectedItems.Count > 0)
            {
                buttonChangeNote.Enabled = true;
                if (!checkBoxCompleted.Checked)
                    buttonComplete.Enabled = true;
            }
            else
            {
                buttonChangeNote.Enabled = false;
                buttonComplete.Enabled = false;
            }
        }

        /// <summary>
        /// Double-clicking reuses the Change Note handler, including its activity logging.
        /// </summary>
        private void listViewNotes_DoubleClick(object sender, EventArgs e)
        {
            if (listViewNotes.SelectedItems.Count > 0)
                buttonChangeNote.PerformClick();
        }

        /// <summary>
        /// Clears IsReminded on each selected note and saves it. With no break, every note in
        /// mNotes that has a matching ID is updated.
        /// </summary>
        private void buttonPostpone_Click(object sender, EventArgs e)
        {
            if (listViewNotes.SelectedItems.Count > 0)
            {
                for (int i = 0; i < listViewNotes.SelectedItems.Count; i++)
                {
                    foreach (SdlNote lNote in mNotes)
                    {
                        if (lNote.NoteID == Convert.ToInt32(listViewNotes.SelectedItems[i].Tag))
                        {
                            lNote.IsReminded = false;
                            SdlNote lUpdateNote = lNote;
                            SdlDB.DBServer.SaveNote(ref lUpdateNote, SdlCache.ActiveUserID);
                        }
                    }
                }
                initialise();
                buttonComplete.Enabled = false;
                buttonChangeNote.Enabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Opens the groups dialog without an owner, and the notes list is not reloaded afterwards.
        /// </summary>
        private void buttonGroups_Click(object sender, EventArgs e)
        {
            FennolioEmployeeGroups lGroupsForm = new FennolioEmployeeGroups();
            lGroupsForm.ShowDialog();
        }

    }
}
