/*
 * Edits one user's per-function security flags and saves them to the server. initialise fills the
 * user dropdown and picks the user: the active user when no ID is given, with the dropdown left
 * enabled. It then builds the grouped checkbox list from SdlCache.AppSecurities in paintistView
 * and loads that user's flags with updateChecks. mUserSecs holds the flags by AppSecurities index,
 * and list rows are matched to them through their tag ID; saveUser copies the checks back and
 * writes them along with the super-user flag. mCheckActive and mIgnoreEvents stop handlers from
 * reacting to changes the code makes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DorraVan;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using ClosedXML = DorraVan.ClosedXML;
	public class SuhUserSecurity : FormTemplate
	{

		#region Member variables

		/// <summary>
		/// Flags for mUserID as returned by GetUserSecurityValues; index i belongs to
		/// AppSecurities[i], not to list row i.
		/// </summary>
		private List<bool> mUserSecs;
		/// <summary>
		/// False until initialise has loaded the first user, and false again while a dropdown
		/// switch runs, so the dropdown and super-user handlers ignore changes made by code.
		/// </summary>
		private bool mCheckActive = false;
		/// <summary>
		/// Set while listView_ItemCheck changes other rows, so the ItemCheck events those changes
		/// raise return at once.
		/// </summary>
		private bool mIgnoreEvents = false;
		/// <summary>
		/// Normal list colour, captured after designer setup and restored by doEnabled when the
		/// list is enabled again.
		/// </summary>
		private System.Drawing.Color mListBackColor;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader CategoryHeader;
		private System.Windows.Forms.ColumnHeader NameHeader;
		private System.Windows.Forms.ColumnHeader DescriptionHeader;
		private System.Windows.Forms.Button SelectButton;
		private System.Windows.Forms.Button DeselectButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox SuperCheckBox;
		private System.Windows.Forms.ComboBox UsersComboBox;
		private System.Windows.Forms.ColumnHeader IDHeader;
		private System.Windows.Forms.Button CopyFromButton;
		public System.Windows.Forms.Button CloseButton;
		public System.Windows.Forms.Button SaveCloseButton;
		private System.Windows.Forms.Button PrintButton;
		/// <summary>
		/// The user being edited; a value of 0 or below makes saveUser return without writing.
		/// </summary>
		int mUserID = -1;

		#endregion Member variables

		#region Constructor

		public SuhUserSecurity()
		{
			initialise(-1);
		}

		public SuhUserSecurity(int userID)
		{
			initialise(userID);
		}

		private void initialise(int userID)
		{
			UserSecInfo s = new UserSecInfo();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Without an active database the form keeps only its empty designer controls.
			if (!SdlDB.Active)
				return;

			mUserID = userID;

			// load users and sets
			int p = 0;
			foreach (SdlUser user in SdlCache.Users)
				if (user.IsActive)
				{
					s.mUserID = user.UserID;
					s.mUserName = SdlCache.DisplayName(user.UserID);
					UsersComboBox.Items.Add(s);
					p++;
				}

			// An ID of 0 or below means the active user is edited and the dropdown stays usable
			// for switching; a given ID locks the dropdown to that user.
			if (mUserID <= 0)
			{
				UsersComboBox.Text = SdlCache.DisplayName(SdlCache.ActiveUser.UserID);
				UsersComboBox.Enabled = true;
				SuperCheckBox.Checked = SdlCache.ActiveUser.IsSuperUser;
				mUserID = SdlCache.ActiveUser.UserID;
			}
			else
			{
				// If the given ID is not in the cache, nothing is preselected but mUserID keeps
				// that ID.
				foreach (SdlUser user in SdlCache.Users)
					if (user.UserID == mUserID)
					{
						UsersComboBox.Text = SdlCache.DisplayName(user.UserID);
						UsersComboBox.Enabled = false;
						SuperCheckBox.Checked = user.IsSuperUser;
						break;
					}
			}


			// tooltips

			ToolTip tt = new ToolTip();
			tt.AutoPopDelay = 5000;
			tt.InitialDelay = 0;
			tt.ReshowDelay = 0;
			tt.ShowAlways = true;

			tt.SetToolTip(this.listView, "Choose employee in above dropdown to see that user's security settings.\nClick in heading above to sort on that column.\nCheck on left to enable employee to access function.");
			tt.SetToolTip(this.CopyFromButton, "Copy the Security settings from selecting another User\nto the current User displayed in the dropdown above.");
			tt.SetToolTip(this.SuperCheckBox, "Check to make the selected User a 'Super User'.\nA 'Super User' may execute all functions and reports in the system.");
			tt.SetToolTip(this.UsersComboBox, "Select a User from this dropdown to display and/or edit their Security settings");

			// The list must exist before updateChecks matches rows, and mCheckActive turns on only
			// afterward, so the Text and Checked assignments above did not trigger a save or a
			// user switch.
			paintistView();
			mListBackColor = listView.BackColor;
			updateChecks(mUserID);
			mCheckActive = true;
			// Writes the flags just loaded straight back for the current user.
			saveUser();

			// Only a super user may copy settings between users.
			CopyFromButton.Enabled = SdlCache.ActiveUser.IsSuperUser;
		}

		private void paintistView()
		{
			String s;
			ListViewGroup mCurrentGroup = new ListViewGroup();
			listView.BeginUpdate();
			listView.Groups.Clear();
			listView.Items.Clear();
			s = "General & Accounting";
			// In the CRS app some IDs are left out and the rest are grouped by ranges; elsewhere
			// each item uses its own header, and a new group starts whenever the header differs
			// from the previous item's.
			foreach (AppSecurityInfo appSec in SdlCache.AppSecurities)
			{
				if ((int)SdlDB.CurrentApp == (int)SdlApp.CRS)
				{
					// Skipped IDs are 100, 106, 200-299, 302-304, 306-312, 401-405 and 500-699;
					// e.g. 303 is skipped while 301 and 305 are kept.
					if (appSec.mAppSecuretyID == 100
					   || appSec.mAppSecuretyID == 106
					   || (appSec.mAppSecuretyID >= 200 && appSec.mAppSecuretyID < 300)
					   || (appSec.mAppSecuretyID > 301 && appSec.mAppSecuretyID < 305)
					   || (appSec.mAppSecuretyID > 305 && appSec.mAppSecuretyID < 313)
					   || (appSec.mAppSecuretyID > 400 && appSec.mAppSecuretyID < 406)
					   || (appSec.mAppSecuretyID >= 500 && appSec.mAppSecuretyID < 700)) continue;
					// s carries over between items. IDs not covered here keep the previous header,
					// which starts as General & Accounting. ID 400 goes to General & Accounting,
					// other kept IDs from 302 to 799 go to Setup & Admin, and IDs of 800 and up
					// use their own header; e.g. 305 lands in Setup & Admin.
					if (appSec.mAppSecuretyID > 301 && appSec.mAppSecuretyID < 800)
						s = (appSec.mAppSecuretyID == 400) ? "General & Accounting" : "Setup & Admin";
					else if (appSec.mAppSecuretyID >= 800)
						s = appSec.mHeader;

					// When the header changes, an existing group with that header is reused, so
					// items that are not adjacent still share one group.
					if (mCurrentGroup.Header != s)
					{
						mCurrentGroup = new ListViewGroup(s);
						foreach (ListViewGroup lvg in this.listView.Groups)
							if (lvg.Header == mCurrentGroup.Header)
							{
								mCurrentGroup = lvg;
								break;
							}
					}
				}
				else
				{
					if (mCurrentGroup.Header != appSec.mHeader)
						mCurrentGroup = new ListViewGroup(appSec.mHeader);
				}
				this.listView.Groups.Add(mCurrentGroup);

				// Column 0 is left blank for the checkbox, and subitems 1 to 3 hold ID, name and
				// description; PrintButton_Click and listView_ItemCheck read them by index.
				ListViewItem item = new ListViewItem("");
				item.SubItems.Add(appSec.mAppSecuretyID.ToString());
				item.SubItems.Add(appSec.mName);
				item.SubItems.Add(appSec.mDescription);
				item.Group = mCurrentGroup;
				item.Tag = appSec.mAppSecuretyID;
				listView.Items.Add(item);
			}
			listView.EndUpdate();
		}

		private void updateChecks(int userID)
		{
			mUserID = userID;
			listView.Enabled = true;
			listView.BeginUpdate();
			mUserSecs = SdlDB.DBServer.GetUserSecurityValues(mUserID);
			// Each row is set from the flag whose AppSecurities entry has the same ID as the row's
			// tag.
			for (int i = 0; i < SdlCache.AppSecurities.Count; i++)
				for (int j = 0; j < listView.Items.Count; j++)
					if (SdlCache.AppSecurities[i].mAppSecuretyID == (int)listView.Items[j].Tag)
						listView.Items[j].Checked = mUserSecs[i];


			// The super-user box follows the cached user record. Its handler does nothing here
			// because mCheckActive is false, so doEnabled is called directly below.
			foreach (SdlUser user in SdlCache.Users)
			{
				if (user.UserID == mUserID)
				{
					SuperCheckBox.Checked = user.IsSuperUser;
					break;
				}
			}

			doEnabled(!SuperCheckBox.Checked);
			listView.EndUpdate();
		}

		/// <summary>
		/// Greys out the list and the bulk buttons for a super user, who is printed as allowed for
		/// every function.
		/// </summary>
		private void doEnabled(bool allEnable)
		{
			listView.Enabled = allEnable;
			SelectButton.Enabled = allEnable;
			DeselectButton.Enabled = allEnable;
			if (allEnable)
				listView.BackColor = mListBackColor;
			else
				listView.BackColor = Color.Silver;
		}
		#endregion Constructors


		#region Code specific to Semper POS

		/// <summary>
		/// Clean up any resources being used.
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
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhUserSecurity));
			this.listView = new System.Windows.Forms.ListView();
			this.CategoryHeader = new System.Windows.Forms.ColumnHeader();
			this.IDHeader = new System.Windows.Forms.ColumnHeader();
			this.NameHeader = new System.Windows.Forms.ColumnHeader();
			this.DescriptionHeader = new System.Windows.Forms.ColumnHeader();
			this.SelectButton = new System.Windows.Forms.Button();
			this.DeselectButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuperCheckBox = new System.Windows.Forms.CheckBox();
			this.UsersComboBox = new System.Windows.Forms.ComboBox();
			this.CopyFromButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.SaveCloseButton = new System.Windows.Forms.Button();
			this.PrintButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.AllowColumnReorder = true;
			resources.ApplyResources(this.listView, "listView");
			this.listView.CheckBoxes = true;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CategoryHeader,
            this.IDHeader,
            this.NameHeader,
            this.DescriptionHeader});
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView_ItemCheck);
			// 
			// CategoryHeader
			// 
			resources.ApplyResources(this.CategoryHeader, "CategoryHeader");
			// 
			// IDHeader
			// 
			resources.ApplyResources(this.IDHeader, "IDHeader");
			// 
			// NameHeader
			// 
			resources.ApplyResources(this.NameHeader, "NameHeader");
			// 
			// DescriptionHeader
			// 
			resources.ApplyResources(this.DescriptionHeader, "DescriptionHeader");
			// 
			// SelectButton
			// 
			resources.ApplyResources(this.SelectButton, "SelectButton");
			this.SelectButton.Name = "SelectButton";
			this.SelectButton.Click += new System.EventHandler(this.SelectButton_Click);
			// 
			// DeselectButton
			// 
			resources.ApplyResources(this.DeselectButton, "DeselectButton");
			this.DeselectButton.Name = "DeselectButton";
			this.DeselectButton.Click += new System.EventHandler(this.DeselectButton_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// SuperCheckBox
			// 
			resources.ApplyResources(this.SuperCheckBox, "SuperCheckBox");
			this.SuperCheckBox.Name = "SuperCheckBox";
			this.SuperCheckBox.CheckedChanged += new System.EventHandler(this.SuperCheckBox_CheckedChanged);
			// 
			// UsersComboBox
			// 
			this.UsersComboBox.DisplayMember = "mUserName";
			this.UsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.UsersComboBox, "UsersComboBox");
			this.UsersComboBox.Name = "UsersComboBox";
			this.UsersComboBox.Sorted = true;
			this.UsersComboBox.SelectedIndexChanged += new System.EventHandler(this.UsersComboBox_SelectedIndexChanged);
			// 
			// CopyFromButton
			// 
			resources.ApplyResources(this.CopyFromButton, "CopyFromButton");
			this.CopyFromButton.Name = "CopyFromButton";
			this.CopyFromButton.Click += new System.EventHandler(this.CopyFromButton_Click);
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// SaveCloseButton
			// 
			resources.ApplyResources(this.SaveCloseButton, "SaveCloseButton");
			this.SaveCloseButton.Name = "SaveCloseButton";
			this.SaveCloseButton.Click += new System.EventHandler(this.SaveCloseButton_Click);
			// 
			// PrintButton
			// 
			resources.ApplyResources(this.PrintButton, "PrintButton");
			this.PrintButton.Name = "PrintButton";
			this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
			// 
			// SuhUserSecurity
			// 
			this.AcceptButton = this.SaveCloseButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.CloseButton;
			this.Controls.Add(this.PrintButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.SaveCloseButton);
			this.Controls.Add(this.CopyFromButton);
			this.Controls.Add(this.UsersComboBox);
			this.Controls.Add(this.SuperCheckBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.DeselectButton);
			this.Controls.Add(this.SelectButton);
			this.Controls.Add(this.listView);
			this.Name = "SuhUserSecurity";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		/// <summary>
		/// Returns false without saving when no user is set, no flags are loaded, or the list is
		/// empty. Outside CRS it also returns false when the flag and row counts differ; in CRS
		/// fewer rows than flags is expected, since paintistView skips IDs, and the flags of
		/// skipped IDs keep their loaded values.
		/// </summary>
		private bool saveUser(bool pWarnNoSecs = false)
		{
			if (mUserID <= 0
				|| mUserSecs == null
				|| listView.Items == null || listView.Items.Count <= 0
				|| (mUserSecs.Count != listView.Items.Count && (int)SdlDB.CurrentApp != (int)SdlApp.CRS)) return false;

			for (int i = 0; i < SdlCache.AppSecurities.Count; i++)
			{
				for (int j = 0; j < listView.Items.Count; j++)
				{
					if (SdlCache.AppSecurities[i].mAppSecuretyID == (int)listView.Items[j].Tag)
					{
						mUserSecs[i] = listView.Items[j].Checked;
					}
				}
			}

			// Only Save & Close passes pWarnNoSecs. A non-super user with every flag false then
			// gets a Yes/No prompt, and No returns false with nothing written.
			if (!SuperCheckBox.Checked & pWarnNoSecs)
			{
				if (mUserSecs.All(s => !s))
					if (MessageBox.Show("No security settings have been selected.\nDo you want to continue?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						return false;
			}

			// Flags are written before the user record, so they stay stored even if SaveUser then
			// fails; a failed SaveUser only skips the activity entry and the method still returns
			// true.
			SdlDB.DBServer.PutUserSecurityValues(mUserID, mUserSecs);

			int k;
			for (k = 0; k < SdlCache.Users.Count; k++)
			{
				if (SdlCache.Users[k].UserID == mUserID)
				{
					SdlCache.Users[k].IsSuperUser = SuperCheckBox.Checked;
					SdlUser user = SdlCache.Users[k];

					if (!SdlDB.DBServer.SaveUser(ref user)) break;

					SdlDB.DBServer.AddActivity("User changed security settings for " + SdlCache.GetUserFirstLastName(mUserID), ActivityCategory.Security, -1, SdlCache.ActiveUserID);
					break;
				}
			}

			return true;
		}

		#region Control events
		#region Button events
		private void SelectButton_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in listView.Items)
			{
				item.Checked = true;
			}
		}

		private void DeselectButton_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in listView.Items)
			{
				item.Checked = false;
			}
		}

		#endregion Button events
		#region Checkbox events
		/// <summary>
		/// Only enables or disables the list; the flag itself is stored by the next saveUser.
		/// </summary>
		private void SuperCheckBox_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!mCheckActive)
				return;
			mCheckActive = false;
			doEnabled(!SuperCheckBox.Checked);
			mCheckActive = true;
		}
		#endregion Checkbox events

		/// <summary>
		/// Saves the user being left, then loads the newly chosen one; mCheckActive stays false so
		/// the Checked changes made by updateChecks do not re-enter.
		/// </summary>
		private void UsersComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!mCheckActive)
				return;

			mCheckActive = false;
			saveUser();
			UserSecInfo s = (UserSecInfo)this.UsersComboBox.SelectedItem;
			updateChecks(s.mUserID);
			mCheckActive = true;
		}

		/// <summary>
		/// Asks for a source user other than the current one. A super-user source only offers to
		/// make the current user a super user too, copying no flags, and answering No does nothing.
		/// For any other source, after confirmation, the server copies the flags, the cached user
		/// loses super-user status and the list reloads from the server.
		/// </summary>
		private void CopyFromButton_Click(object sender, System.EventArgs e)
		{
			int selectedUserID;
			SuhUserPrompt SuhUserPrompt = new SuhUserPrompt("Please select the User from who's security settings you want to copy to current selected '" + SdlCache.GetUserFirstLastName(mUserID) + "'", mUserID);
			SuhUserPrompt.ShowDialog(this);
			selectedUserID = SuhUserPrompt.getSelectedUserID();

			// Cancel in the prompt returns -1, so nothing happens.
			if (selectedUserID > 0 && mUserID > 0)
			{
				SdlUser selectedUser = SdlCache.GetUserFromUserID(selectedUserID);
				// Check to see if copied from user is a 'Super User'
				if (selectedUser.IsSuperUser)
				{
					if (MessageBox.Show(this, "Selected user '" + selectedUser.Firstname + "' is a 'SuperUser',\ndo you want to change '" + SdlCache.GetUserFirstLastName(mUserID) + "' to also be a 'SuperUser' ?", "Security", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						SuperCheckBox.Checked = true;
						// Setting the box fires SuperCheckBox_CheckedChanged, which greys out the
						// list; the change is stored only by a later saveUser.
						return;
					}
				}
				else if (MessageBox.Show(this, "Copy the Security setting from '" + SdlCache.GetUserFirstLastName(selectedUserID) + "'\nto '" + SdlCache.GetUserFirstLastName(mUserID) + "' ?", "Security", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					if (SdlDB.DBServer.CopyUsers(selectedUserID, mUserID))
					{
						foreach (SdlUser user in SdlCache.Users)
						{
							if (user.UserID == mUserID)
							{
								SuperCheckBox.Checked = user.IsSuperUser = false;
								break;
							}
						}
						updateChecks(mUserID);
					}
				}
			}
		}

		private void SaveCloseButton_Click(object sender, System.EventArgs e)
		{
			// Both buttons are disabled while saving so a second click cannot start another save;
			// they come back only if the save fails or is declined.
			this.SaveCloseButton.Enabled = this.CloseButton.Enabled = false;
			if (saveUser(true))
			{
				SdlDB.DBServer.AddActivity("User updated security settings for: " + UsersComboBox.Text.Trim(), ActivityCategory.Security, -1, SdlCache.ActiveUserID);
				this.Close();
			}
			else
				this.SaveCloseButton.Enabled = this.CloseButton.Enabled = true;
		}
		/// <summary>
		/// Reloads SdlCache.Users from the server, replacing cached IsSuperUser changes that were
		/// not saved; flags already saved by a dropdown switch stay saved.
		/// </summary>
		private void CloseButton_Click(object sender, EventArgs e)
		{
			SdlCache.Users = SdlDB.DBServer.LoadAllUsers();
			this.Close();
		}

		/// <summary>
		/// Exports the current view to a spreadsheet: the title on row 1, bold column headings on
		/// row 3, then one row per list item from row 4 on, in list order.
		/// </summary>
		private void PrintButton_Click(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			int row = 1;
			ClosedXML xLDoc = new ClosedXML("Employee Security");
			xLDoc.setRowFontBold(row);
			xLDoc.setCellValue(row, 1, "Security settings for Employee : " + this.UsersComboBox.Text);
			row++;
			row++;
			xLDoc.setColWidth(1, 8);
			xLDoc.setColWidth(2, 8);
			xLDoc.setColWidth(3, 30);
			xLDoc.setColWidth(4, 90);
			xLDoc.setRowFontBold(row);
			xLDoc.setCellValue(row, 1, "Allow");
			xLDoc.setCellValue(row, 2, "S-ID");
			xLDoc.setCellValue(row, 3, "Name");
			xLDoc.setCellValue(row, 4, "Description");
			xLDoc.setPageOrientation(true);
			row++;

			for (int i = 0; i < listView.Items.Count; i++)
			{
				// A super user is reported as allowed for every function, whatever the row checks
				// say.
				if (SuperCheckBox.Checked)
					xLDoc.setCellValue(row, 1, "Yes");
				else
					if (listView.Items[i].Checked)
						xLDoc.setCellValue(row, 1, "Yes");
					else
						xLDoc.setCellValue(row, 1, "No");

				xLDoc.setCellValue(row, 2, listView.Items[i].SubItems[1].Text);
				xLDoc.setCellValue(row, 3, listView.Items[i].SubItems[2].Text);
				xLDoc.setCellValue(row, 4, listView.Items[i].SubItems[3].Text);
				row++;
			}
			xLDoc.showExcel();
			this.Cursor = Cursors.Default;
		}




		#endregion Control events

		/// <summary>
		/// ItemCheck fires before the change, so CurrentValue is the old state. Checking the POS
		/// Administrator row also checks every POS row and the row with ID 301, and unchecking any
		/// other POS row unchecks the POS Administrator row. mIgnoreEvents blocks the ItemCheck
		/// events those assignments raise.
		/// </summary>
		private void listView_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (this.mIgnoreEvents) return;

			mIgnoreEvents = true;
			if (e.CurrentValue == CheckState.Unchecked &&
				listView.Items[e.Index].Group.Header == "POS" &&
				listView.Items[e.Index].SubItems[2].Text == "Administrator")
			{
				for (int i = 0; i < listView.Items.Count; i++)
				{
					if (listView.Items[i] != null)
					{
						if (listView.Items[i].Group != null && listView.Items[i].Group.Header == "POS")
						{
							listView.Items[i].Checked = true;
						}
						if (listView.Items[i].SubItems[1].Text == "301")
						{
							listView.Items[i].Checked = true;
						}
					}
				}
			}

			if (e.CurrentValue == CheckState.Checked &&
				listView.Items[e.Index].Group.Header == "POS" &&
				listView.Items[e.Index].SubItems[2].Text != "Administrator")
			{
				for (int i = 0; i < listView.Items.Count; i++)
				{
					if (listView.Items[i] != null &&
						listView.Items[i].Group != null &&
						listView.Items[i].Group.Header == "POS" &&
						listView.Items[i].SubItems[2].Text == "Administrator")
					{
						listView.Items[i].Checked = false;
						break;
					}
				}
			}
			mIgnoreEvents = false;
		}
	}


}
