/*
 * Edits one employee group: it takes a group object or loads one by ID, shows every active cached
 * user as a checkable row, and on save writes the name, active flag, checked members and
 * responsible employee back through the database server. Each constructor runs the designer layout
 * first and then initialise, which needs mGroup set before the list view is filled. Saving
 * validates the name, refuses deactivation while reminded notes still point at the group, and
 * closes the form only after a successful save.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhEmployeeGroup : FormTemplate
    {
        /// <summary>
        /// Set to -1 by the parameterless constructor, and that value is what gets passed to
        /// LoadEmployeeGroup.
        /// </summary>
        private int mGroupID;
        private SdlEmployeeGroup mGroup;

		/// <summary>
		/// Reads from mGroup rather than mGroupID, so after a save it shows whatever
		/// SaveEmployeeGroup wrote back into mGroup by ref.
		/// </summary>
		public int GroupID { get { return mGroup.EmployeeGroupID; } }
		public SdlEmployeeGroup Group { get { return mGroup; } }

		public SuhEmployeeGroup()
        {
            InitializeComponent();
            // With the database inactive the form keeps its designer defaults and mGroup stays
            // null.
            if (!SdlDB.Active) return;
            mGroupID = -1;
            initialise();
        }

        public SuhEmployeeGroup(int pGroupID)
        {
            InitializeComponent();
            if (!SdlDB.Active) return;
            mGroupID = pGroupID;
            initialise();
        }

        public SuhEmployeeGroup(SdlEmployeeGroup pGroup)
        {
            InitializeComponent();
            if (!SdlDB.Active) return;
            // A null group returns before initialise, so no rows or field values are filled in.
            if (pGroup == null) return;
            mGroupID = pGroup.EmployeeGroupID;
            mGroup = pGroup;
            initialise();
        }

        private void initialise()
        {
            // A group passed to the constructor is used as is and is not loaded again.
            if (mGroup == null) mGroup = SdlDB.DBServer.LoadEmployeeGroup(mGroupID);
            // Must follow the load, because each row's check state comes from mGroup.EmployeeIDs.
            packEmployeeListView();
			textBoxGroupName.Text = mGroup.EmployeeGroupName;
			checkBoxIsActive.Checked = mGroup.IsActive;
			// For example, group 12 gives the title "Employee Group - 12", while an ID of 0 or
			// below adds nothing.
			Text = Text + (mGroup.EmployeeGroupID > 0 ? " - " + mGroup.EmployeeGroupID.ToString() : "");
			setValidations();

			// Replaces the "Every One" text set in the designer.
			fennolioUsersComboBoxUsers.NoUserSelectedText = "None";
			if (mGroup.ResponsibleEmployeeID > 0)
				fennolioUsersComboBoxUsers.initialise(mGroup.ResponsibleEmployeeID, true);
			else
				fennolioUsersComboBoxUsers.initialise(true);

			// For an inactive group only the Is Active box stays enabled, so reactivating it is
			// the one edit left open.
			textBoxGroupName.Enabled = listViewEmployees.Enabled = fennolioUsersComboBoxUsers.Enabled = mGroup.IsActive;
		}

        private void setValidations()
        {
            FennolioValidateText.initialise(textBoxGroupName, SdlCache.UIColumnLength("SdlEmployeeGroups", "GroupName"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
        }

        private void packEmployeeListView()
        {
            ListViewItem lLVItem;
            // Inactive users get no row, so save rebuilds EmployeeIDs without them.
            foreach (SdlUser lUser in SdlCache.Users)
            {
                if (lUser.IsActive)
                {
                    lLVItem = new ListViewItem(SdlCache.GetUserFirstLastName(lUser.UserID));
                    lLVItem.SubItems.Add(lUser.LoginName);
                    lLVItem.SubItems.Add(lUser.AuthApps.HasFlag(SdlApp.PMS) == true ? "✔" : "");
                    lLVItem.SubItems.Add(lUser.AuthApps.HasFlag(SdlApp.CMS) == true ? "✔" : "");
                    lLVItem.SubItems.Add(lUser.AuthApps.HasFlag(SdlApp.POS) == true ? "✔" : "");
                    lLVItem.SubItems.Add(lUser.AuthApps.HasFlag(SdlApp.CSS) == true ? "✔" : "");
                    lLVItem.SubItems.Add(lUser.IsSuperUser == true ? "✔" : "");
                    lLVItem.Checked = mGroup.EmployeeIDs.Contains(lUser.UserID);
                    // The UserID kept in Tag is read back by save to rebuild the member list.
                    lLVItem.Tag = lUser.UserID;
                    listViewEmployees.Items.Add(lLVItem);
                }
            }
        }

        private bool save()
        {
            bool lSaved = true;

            if (!doAllChecks()) return false;

            if (mGroup != null)
            {
                // The member list is replaced by the checked rows; with nothing checked,
                // EmployeeIDs becomes empty.
                if (listViewEmployees != null && listViewEmployees.CheckedItems != null)
                {
                    mGroup.EmployeeIDs = new List<int>();
                    foreach (object lObj in listViewEmployees.CheckedItems)
                    {
                        int lUserID = Convert.ToInt32(((ListViewItem)lObj).Tag);
                        mGroup.EmployeeIDs.Add(lUserID);
                    }
                }

				// Only a change from active to inactive runs this check; any SdNotes row with
				// Reminded true for this group blocks it.
				if (mGroup.IsActive && !checkBoxIsActive.Checked)
				{
					if (SdlDB.DBServer.CountRows("SdNotes", "WHERE Reminded = " + SdlDB.SQLBoolean(true) + " AND EmployeeGroupID = " + mGroup.EmployeeGroupID.ToString()) > 0)
					{
						MessageBox.Show(this, "Cannot De-Activate the Employee Group as there are active notes linked to the group!", "Employee Group", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return false;
					}
				}

				// The selected combo item supplies ResponsibleEmployeeID through its userID field.
				FennolioUsersComboBox.UserStruct lSelectedUser = (FennolioUsersComboBox.UserStruct)fennolioUsersComboBoxUsers.comboBoxUsers.SelectedItem;
				mGroup.ResponsibleEmployeeID = lSelectedUser.userID;

				mGroup.EmployeeGroupName = textBoxGroupName.Text.Trim();
				mGroup.IsActive = checkBoxIsActive.Checked;
                // Passed by ref so the server can hand back the stored group, for example one with
                // its assigned ID.
                lSaved = SdlDB.DBServer.SaveEmployeeGroup(ref mGroup);
            }

            // When mGroup is null nothing is saved, but lSaved stays true and no message is shown.
            if (!lSaved)
            {
                MessageBox.Show(this, "Employee Group failed to save!", "Employee Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return lSaved;
        }

        private bool doAllChecks()
        {
            if (string.IsNullOrEmpty(textBoxGroupName.Text.Trim()))
            {
                MessageBox.Show(this, "Please fill in an appropriate Employee Group Name!", "Employee Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (save()) MessageBox.Show(this, "Employee Group Saved!", "Employee Group", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void buttonSaveClose_Click(object sender, EventArgs e)
        {
            // A failed check or save leaves the form open.
            if (save()) close();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            close();
        }

        private void close()
        {
            Close();
        }
    }
}
