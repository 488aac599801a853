/*
 * Lets the user pick several accounts from a list, choose one to keep, and fold the others into
 * it. The kept account's blank fields are filled from the others and saved. Every reference to the
 * other accounts' IDs in the database tables is rewritten to the kept ID, and then their account
 * rows are deleted. Deleting sets a flag, so closing the form first runs a metadata update. After
 * any merge, closing the form asks for a server restart and exits the application.
 */
using JalvaVel;
using BelraBex;
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// This class is used to merge multiple accounts into one. 
	/// Redundant accounts will be deleted.
	/// </summary>
	public class SuhMergeAccounts : FormTemplate
		{
			/// <summary>
			/// Set by deleteID once any delete has run; CloseButton_Click then runs the metadata
			/// update before closing.
			/// </summary>
			private bool mDoUpdate;
			/// <summary>
			/// Holds the merged result for the kept account. mergeInfo loads it, fills it and saves
			/// it, and MergeButton_Click copies its values back into the kept list row.
			/// </summary>
			private SdlAccount mNewAccount;
			/// <summary>
			/// Scratch record that mergeInfo reloads for each account being folded into
			/// mNewAccount.
			/// </summary>
			private SdlAccount mOldAccount;
			/// <summary>
			/// Set after a successful merge so that onFormClosing shows the restart message and
			/// ends the application.
			/// </summary>
			private bool mExitApplication;

			/// <summary>
			/// Name and ID of each removed account, captured before deletion so the activity log
			/// entry can name them.
			/// </summary>
			private struct mergeInfoAcc
				{
					public string accountName { get; set; }
					public int accountID { get; set; }
				}

			private Button CloseButton;
			private Button MergeButton;
			private ColumnHeader columnHeader1;
			private ColumnHeader columnHeader2;
			private ColumnHeader columnHeader3;
			private ColumnHeader columnHeader4;
			private ColumnHeader columnHeader5;
			private ColumnHeader columnHeader11;
			private ListView AccountListView;
			private CheckBox checkBoxHideInactive;

			private System.ComponentModel.Container components;

			/// <summary>
			/// Constructor.
			/// </summary>
			public SuhMergeAccounts()
				{
				// When the database is not active the constructor stops here, leaving the list
				// empty and both account records null.
				InitializeComponent();
				if (SdlDB.Active == false)
					return;

				// Populate our account entry fields
				mNewAccount = SdlDB.DBServer.LoadAccount(-1);
				// Both records are loaded with -1 so they exist before mergeInfo refills them by
				// reference.
				mOldAccount = SdlDB.DBServer.LoadAccount(-1);

				// Get a list of all the accounts
				loadAccounts();

				// Set after InitializeComponent so this position overrides whatever the resources
				// placed.
				checkBoxHideInactive.Location = new Point(10, 512);
				}

			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose(bool disposing)
				{
				if (disposing)
					{
					if (components != null)
					components.Dispose();
					}
				base.Dispose(disposing);
				}

			#region Designer generated code
			/// <summary>
			/// Required method for Designer support 
			/// </summary>
			private void InitializeComponent()
			{
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhMergeAccounts));
				this.AccountListView = new System.Windows.Forms.ListView();
				this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
				this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
				this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
				this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
				this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
				this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
				this.CloseButton = new System.Windows.Forms.Button();
				this.MergeButton = new System.Windows.Forms.Button();
				this.checkBoxHideInactive = new System.Windows.Forms.CheckBox();
				this.SuspendLayout();
				// 
				// AccountListView
				// 
				resources.ApplyResources(this.AccountListView, "AccountListView");
				this.AccountListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader11,
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
				this.AccountListView.FullRowSelect = true;
				this.AccountListView.GridLines = true;
				this.AccountListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
				this.AccountListView.HideSelection = false;
				this.AccountListView.Name = "AccountListView";
				this.AccountListView.Tag = "";
				this.AccountListView.UseCompatibleStateImageBehavior = false;
				this.AccountListView.View = System.Windows.Forms.View.Details;
				this.AccountListView.Click += new System.EventHandler(this.AccountListView_Click);
				this.AccountListView.DoubleClick += new System.EventHandler(this.AccountListView_DoubleClick);
				// 
				// columnHeader11
				// 
				resources.ApplyResources(this.columnHeader11, "columnHeader11");
				// 
				// columnHeader1
				// 
				resources.ApplyResources(this.columnHeader1, "columnHeader1");
				// 
				// columnHeader2
				// 
				resources.ApplyResources(this.columnHeader2, "columnHeader2");
				// 
				// columnHeader3
				// 
				resources.ApplyResources(this.columnHeader3, "columnHeader3");
				// 
				// columnHeader4
				// 
				resources.ApplyResources(this.columnHeader4, "columnHeader4");
				// 
				// columnHeader5
				// 
				resources.ApplyResources(this.columnHeader5, "columnHeader5");
				// 
				// CloseButton
				// 
				resources.ApplyResources(this.CloseButton, "CloseButton");
				this.CloseButton.Name = "CloseButton";
				this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
				// 
				// MergeButton
				// 
				resources.ApplyResources(this.MergeButton, "MergeButton");
				this.MergeButton.Name = "MergeButton";
				this.MergeButton.Click += new System.EventHandler(this.MergeButton_Click);
				// 
				// checkBoxHideInactive
				// 
				resources.ApplyResources(this.checkBoxHideInactive, "checkBoxHideInactive");
				this.checkBoxHideInactive.Checked = true;
				this.checkBoxHideInactive.CheckState = System.Windows.Forms.CheckState.Checked;
				this.checkBoxHideInactive.Name = "checkBoxHideInactive";
				this.checkBoxHideInactive.UseVisualStyleBackColor = true;
				this.checkBoxHideInactive.CheckedChanged += new System.EventHandler(this.checkBoxHideInactive_CheckedChanged);
				// 
				// SuhMergeAccounts
				// 
				resources.ApplyResources(this, "$this");
				this.Controls.Add(this.checkBoxHideInactive);
				this.Controls.Add(this.CloseButton);
				this.Controls.Add(this.MergeButton);
				this.Controls.Add(this.AccountListView);
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "SuhMergeAccounts";
				this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
				this.ResumeLayout(false);
				this.PerformLayout();

			}
			#endregion

			/// <summary>
			/// Greys out or restores the buttons and list together while a merge or metadata update
			/// is running.
			/// </summary>
			private void enableControls(bool enabled)
				{
				CloseButton.Enabled = enabled;
				MergeButton.Enabled = enabled;
				AccountListView.Enabled = enabled;
				}

			private void CloseButton_Click( object sender, EventArgs e )
				{
				if(mDoUpdate)
					{
					// The metadata update only runs when mDoUpdate is set, and controls stay
					// disabled because the form closes afterwards.
					SdlDBScripts scripts = SdlDB.DBServer.LoadDBScripts();
					enableControls(false);
					this.Cursor = Cursors.WaitCursor;
					SdlDB.DBServer.DoMetaUpdate(ref scripts);

					// Did we launch on another thread?
					if(this.InvokeRequired)
						{
						// If this runs off the UI thread, the close is marshalled back through
						// Invoke, since WinForms controls must be closed on their own thread.
						System.Windows.Forms.MethodInvoker callback = delegate()
							{
							this.Close();
							};
						this.Invoke(callback);
						}
					else
						this.Close();
					}
				else
					this.Close();
				}

			/// <summary>
			/// Ask for a server restart and exit the application after a merge.
			/// </summary>
			private void onFormClosing( object sender, FormClosingEventArgs e )
				{
				// Are we closing?
				if(mExitApplication)
					{
					// Cleared before Application.Exit, because that call raises FormClosing again
					// for open forms and the message would otherwise repeat.
					mExitApplication = false;
					MessageBox.Show(this, "Please restart your server before continuing . ", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);

					Application.Exit();
					}
				}

			/// <summary>
			/// Load the list of accounts.
			/// </summary>
			private void loadAccounts()
			{
				// Counts the rows actually added, and is also used as each item's image index.
				int i = 0;
				int id = -1;
				int oldID = -1;
				string strAddress = "";
				string SQL = "";
				ListViewItem listViewItem = null;

				// Make sure we are running
				if (SdlDB.Active == false)
					return;

				Cursor oldCursor = Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				// Only rows with AccountTypeID of 2 or more are listed. The ordering puts rows in
				// name order, with AccountID as the final tie-breaker.
				SQL = "SELECT A.AccountID,A.Name,A.CompanyName,A.AccountNumber,A.TelNumberWork,A.AddressWorkProv,A.AddressWorkCode,A.AddressWorkAddress" +
					" FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE AccountTypeID>=" + 2.ToString();
				// With the box ticked, which is its designer default, inactive accounts are
				// filtered out in SQL.
				if (this.checkBoxHideInactive.Checked)
					SQL += " AND IsActive=" + SdlDB.SQLBoolean(true);
				SQL += " ORDER BY A.Name,A.CompanyName,A.AccountID";

				try
				{
					DataSet dataSet1 = SdlDB.DBServer.GetDataSet1(SQL);
					DataTable Data = SdlDB.GetDataSetTable(dataSet1);

					// BeginUpdate/EndUpdate suppress repainting while the list is cleared and
					// refilled.
					AccountListView.BeginUpdate();
					AccountListView.Items.Clear();
					foreach (DataRow row in Data.Rows)
					{
						id = SdlDB.SQLGetId(row[0]);

						// A row whose ID equals the previous row's ID is skipped. Only consecutive
						// repeats are dropped this way.
						if (oldID != id)
						{
							oldID = id;

							// Build a listitem for this client
							listViewItem = new ListViewItem(id.ToString(), i);
							listViewItem.SubItems.Add(SdlDB.SQLGetString(row[1]));
							listViewItem.SubItems.Add(SdlDB.SQLGetString(row[2]));
							listViewItem.SubItems.Add(SdlDB.SQLGetString(row[3]));
							listViewItem.SubItems.Add(SdlDB.SQLGetString(row[4]));
							// Province, code and address are joined with no separator into one
							// column. For example, "WC" + "8001" + "1 Main Rd" becomes "WC80011
							// Main Rd".
							strAddress = SdlDB.SQLGetString(row[5]);
							strAddress += SdlDB.SQLGetString(row[6]);
							strAddress += SdlDB.SQLGetString(row[7]);
							listViewItem.SubItems.Add(strAddress);
							listViewItem.Tag = id;

							AccountListView.Items.Add(listViewItem);
							i = i + 1;
						}
					}

					AccountListView.EndUpdate();
				}
				catch (Exception x)
				{
					// Any failure while reading or filling is rethrown with a localised message,
					// keeping the original as the inner exception.
					throw new Exception(SdlResources.getValue("strNotGetInfo"), x);
				}
				Cursor.Current = oldCursor;
			}

		/// <summary>
		/// Builds the ID/name choices for the keep-which-account dialog from the selected rows. The
		/// ID comes from column 0 text and the name from column 1, in selection order; an empty
		/// selection gives an empty list.
		/// </summary>
		public List<SelectMainItem.ComboboxStruct> getAccountStruct()
		{
			SelectMainItem.ComboboxStruct temp;
			var accountList = new List<SelectMainItem.ComboboxStruct>();
			foreach (ListViewItem item in AccountListView.SelectedItems)
			{
				temp.ID = Convert.ToInt32(item.SubItems[0].Text);
				temp.Name = item.SubItems[1].Text;
				accountList.Add(temp);
			}
			return accountList;
		}

			/// <summary>
			/// Merge the selected accounts, we merge all the selected
			/// accountss into the first account
			/// </summary>
			private void MergeButton_Click( object sender, EventArgs e )
			{
				// The ID of the account to keep, as chosen in SelectMainItem. Every other selected
				// account is merged into it.
				int mergeID = -1;
				int compareID = -1;
				ListViewItem topListIitem = null;
				// Collects each removed account's ID and name for the activity log written at the
				// end.
				List <mergeInfoAcc> deletedAccsList = new List<mergeInfoAcc>();
				mergeInfoAcc deletedAcc = new mergeInfoAcc();
				string deletedAccName = "";
				
				// Make sure we have something selected
				if (AccountListView.SelectedItems.Count <= 0)
				{
					System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strFirstSelAccMerge"), "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
					return;
				}

				// Select account which to retain
				SelectMainItem SMI = new SelectMainItem(getAccountStruct(), true);
				SMI.ShowDialog();
				// A SelectedID of zero or less means nothing was chosen. The prompt reappears only
				// if the dialog was not cancelled.
				if (SMI.SelectedID > 0)
					mergeID = SMI.SelectedID;
				else
				{
					if (SMI.DialogResult != System.Windows.Forms.DialogResult.Cancel)
						System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strFirstSelAccMerge"), "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
					return;
				}

				// Default to the first selected item
				topListIitem = AccountListView.SelectedItems[0];

				// Make sure we have a valid from account
				if (mergeID <= 0)
				{
					System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strInvalidAccSel"), "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
					return;
				}

				// Set to wait cursor
				Cursor oldCursor = Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				// Disable controls until done
				enableControls(false);

				// Save any unique infomation from the other contacts
				// into this one if we need to
				mergeInfo(mergeID);

				// Fix the selection
				foreach (ListViewItem item in AccountListView.SelectedItems)
				{
					// Is this it?
					if((int)item.Tag == mergeID)
						{
						// Finds the row for the kept account; it replaces the default of the first
						// selected row and is updated after the loop.
						topListIitem = item;
						break;
						}
				}

				// Go through the list merging the specified accounts
				AccountListView.BeginUpdate();
				foreach (ListViewItem item in AccountListView.SelectedItems)
				{
					// Do we have a list item selected?
					compareID = (int)item.Tag;

					// Ensure its not the same as the one we
					// are trying to merge with
					if (compareID > 0 && compareID != mergeID)
						{
						// merge this one to the main account
						foreach (Table table in SdlCache.DatabaseTables)
							{
							string stringmp = table.mName.Trim().ToUpper();
							// Tables whose upper-cased name starts with "SV" are left untouched.
							string prefix = stringmp.Substring(0, 2);

							// Ignore FennolioSaveViews and SummaryViews
							if (prefix != "SV")
								{
								foreach (Column column in SdlDB.DBServer.TableColumns(table.mName))
									{
									// Make sure its an accountID in the database
									if ((column.mName.ToUpper() == "ACCOUNTID") // Get rid of just plain AccountID columns
                                        || (column.mName.ToUpper().IndexOf("_ACCOUNTID") >= 0)
                                        || (column.mName.ToUpper() == "SUPPLIERID") // Get rid of just plain SupplierID columns
                                        || (column.mName.ToUpper().IndexOf("_SUPPLIERID") >= 0))
										{
										// Fix any special cases where we do NOT want to change the SDAccounts 
										if (table.mName.ToUpper() == "SDACCOUNTS")
											{
											// If we ARE changing SOMETHING, then change it
											if(column.mName.ToUpper().IndexOf("_ACCOUNTID") >= 0)
												changeID(table.mName, column.mName, mergeID, compareID);
											}
										else
											changeID(table.mName, column.mName, mergeID, compareID);
										}
									}
								}
							}
						// Save before we delete this remove 
						deletedAcc = new mergeInfoAcc();
						deletedAcc.accountID = compareID;
						// The name is read here, before the row is deleted below.
						deletedAcc.accountName = SdlDB.DBServer.GetAccountName(compareID);
						deletedAccsList.Add(deletedAcc);
						// Delete this account entry
						deleteID("SDACCOUNTS", "ACCOUNTID", compareID); // The account table
						// Each removed account's rows are deleted from both the account table and
						// the mapping table by its old ID.
						deleteID("SDLPASTELMAPPINGS", "ACCOUNTID", compareID); // The pastel mapping table
						// Remove this item from the list
						AccountListView.Items.Remove(item);
						}
					}

				// Create our merged entry
				topListIitem.SubItems[1].Text = mNewAccount.name;
				topListIitem.SubItems[2].Text = mNewAccount.CompanyName;
				topListIitem.SubItems[3].Text = mNewAccount.AccountNumber;
				topListIitem.SubItems[4].Text = mNewAccount.telNo;
				topListIitem.SubItems[5].Text = mNewAccount.AddressWorkProv + mNewAccount.AddressWorkCode + mNewAccount.AddressWorkAddress;
				topListIitem.Focused = true;
				topListIitem.Selected = true;
				topListIitem.EnsureVisible();

				AccountListView.EndUpdate();

				System.Windows.Forms.Cursor.Current = oldCursor;

				System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strMergeComp"), "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

				//add data to database System activity

				mergeInfoAcc lastItem = deletedAccsList.LastOrDefault<mergeInfoAcc>();
				foreach (mergeInfoAcc accItem in deletedAccsList)
				{
					// Struct Equals compares the name and ID fields, so the last entry is
					// recognised by value.
					if (accItem.Equals(lastItem))
					{
						deletedAccName += accItem.accountName;
					}
					else
					{
						deletedAccName += accItem.accountName + " and ";
					}
				}
				// Removed accounts plus the kept one. For example, three selected accounts with
				// one kept gives two removed and the number 3.
				string numberOfDeletedAcc = (deletedAccsList.Count + 1).ToString();
				JalvaVel.SdlDB.DBServer.AddActivity("User merged  " + numberOfDeletedAcc + "   accounts: " + deletedAccName + " and " + SdlDB.DBServer.GetAccountName(mergeID) , BelraBex.Enums.ActivityCategory.UpdateItem, mergeID, JalvaVel.SdlCache.ActiveUserID);
				// Do not allow any more updating after this, we must restart or merge
				// is not ok
				mExitApplication = true;

				// Reset controls
				enableControls(true);
				return;
			}

			/// <summary>
			/// Merge a contact to another contact.
			/// </summary>
			private void mergeInfo(int newID)
			{
				// newID is the kept account. mNewAccount is loaded from it, then each other
				// selected account fills its gaps in selection order.
				int id = -1;

				// Grab our account information
				SdlDB.DBServer.LoadAccount2(ref mNewAccount, newID, false);

				foreach (object item in AccountListView.SelectedItems)
				{
					// Do we have a list item selected?
					id = (int)((ListViewItem)item).Tag;

					// Text fields count as missing when null or whitespace, and ID fields when
					// zero or less. The first selected account with a value supplies it, and later
					// ones cannot overwrite it.
					if (id > 0 && id != newID)
					{
						// Grab from account information
						SdlDB.DBServer.LoadAccount2(ref mOldAccount, id, false);

						// Now make sure we now have entered info from this account into the other
						if (mNewAccount.countryID <= 0) mNewAccount.countryID = mOldAccount.countryID;
						if (mNewAccount.defaultContactID <= 0) mNewAccount.defaultContactID = mOldAccount.defaultContactID;
						if ((mNewAccount.AccountNumber == null) || (mNewAccount.AccountNumber.Trim() == "")) mNewAccount.AccountNumber = mOldAccount.AccountNumber;
						if ((mNewAccount.comment == null) || (mNewAccount.comment.Trim() == "")) mNewAccount.comment = mOldAccount.comment;
						if ((mNewAccount.CompanyName == null) || (mNewAccount.CompanyName.Trim() == "")) mNewAccount.CompanyName = mOldAccount.CompanyName;
						if ((mNewAccount.companyRegNumber == null) || (mNewAccount.companyRegNumber.Trim() == "")) mNewAccount.companyRegNumber = mOldAccount.companyRegNumber;
						if ((mNewAccount.description == null) || (mNewAccount.description.Trim() == "")) mNewAccount.description = mOldAccount.description;
						if ((mNewAccount.emailAddress == null) || (mNewAccount.emailAddress.Trim() == "")) mNewAccount.emailAddress = mOldAccount.emailAddress;
						if ((mNewAccount.MerchantNumber == null) || (mNewAccount.MerchantNumber.Trim() == "")) mNewAccount.MerchantNumber = mOldAccount.MerchantNumber;
						if ((mNewAccount.name == null) || (mNewAccount.name.Trim() == "")) mNewAccount.name = mOldAccount.name;
						if ((mNewAccount.webURL == null) || (mNewAccount.webURL.Trim() == "")) mNewAccount.webURL = mOldAccount.webURL;
						if ((mNewAccount.VATRegNumber == null) || (mNewAccount.VATRegNumber.Trim() == "")) mNewAccount.VATRegNumber = mOldAccount.VATRegNumber;
						if ((mNewAccount.cellNo == null) || (mNewAccount.cellNo.Trim() == "")) mNewAccount.cellNo = mOldAccount.cellNo;
						if ((mNewAccount.faxNo == null) || (mNewAccount.faxNo.Trim() == "")) mNewAccount.faxNo = mOldAccount.faxNo;
						if ((mNewAccount.telNo == null) || (mNewAccount.telNo.Trim() == "")) mNewAccount.telNo = mOldAccount.telNo;
						if ((mNewAccount.AddressPostalAddress == null) || (mNewAccount.AddressPostalAddress.Trim() == "")) mNewAccount.AddressPostalAddress = mOldAccount.AddressPostalAddress;
						if ((mNewAccount.AddressPostalCity == null) || (mNewAccount.AddressPostalCity.Trim() == "")) mNewAccount.AddressPostalCity = mOldAccount.AddressPostalCity;
						if (mNewAccount.AddressPostalCntryID <= 0) mNewAccount.AddressPostalCntryID = mOldAccount.AddressPostalCntryID;
						if ((mNewAccount.AddressPostalCode == null) || (mNewAccount.AddressPostalCode.Trim() == "")) mNewAccount.AddressPostalCode = mOldAccount.AddressPostalCode;
						if ((mNewAccount.AddressPostalProv == null) || (mNewAccount.AddressPostalProv.Trim() == "")) mNewAccount.AddressPostalProv = mOldAccount.AddressPostalProv;
						if ((mNewAccount.AddressWorkAddress == null) || (mNewAccount.AddressWorkAddress.Trim() == "")) mNewAccount.AddressWorkAddress = mOldAccount.AddressWorkAddress;
						if ((mNewAccount.AddressWorkCity == null) || (mNewAccount.AddressWorkCity.Trim() == "")) mNewAccount.AddressWorkCity = mOldAccount.AddressWorkCity;
						if (mNewAccount.AddressWorkCntryID <= 0) mNewAccount.AddressWorkCntryID = mOldAccount.AddressWorkCntryID;
						if ((mNewAccount.AddressWorkCode == null) || (mNewAccount.AddressWorkCode.Trim() == "")) mNewAccount.AddressWorkCode = mOldAccount.AddressWorkCode;
						if ((mNewAccount.AddressWorkProv == null) || (mNewAccount.AddressWorkProv.Trim() == "")) mNewAccount.AddressWorkProv = mOldAccount.AddressWorkProv;
						if (mNewAccount.CCardTypeID <= 0) mNewAccount.CCardTypeID = mOldAccount.CCardTypeID;
						if ((mNewAccount.CCardNumber == null) || (mNewAccount.CCardNumber.Trim() == "")) mNewAccount.CCardNumber = mOldAccount.CCardNumber;
						if ((mNewAccount.CCardHolderName == null) || (mNewAccount.CCardHolderName.Trim() == "")) mNewAccount.CCardHolderName = mOldAccount.CCardHolderName;
						if ((mNewAccount.CCardCVVCode == null) || (mNewAccount.CCardCVVCode.Trim() == "")) mNewAccount.CCardCVVCode = mOldAccount.CCardCVVCode;
						// Expiry month and year are copied together, and only when the kept month
						// is 1 or less and the year is exactly 2004.
						if((mNewAccount.CCardExpMonth <= 1) && (mNewAccount.CCardExpYear == 2004))
							{
							mNewAccount.CCardExpMonth = mOldAccount.CCardExpMonth;
							mNewAccount.CCardExpYear = mOldAccount.CCardExpYear;
							}
						if (mNewAccount.BankAccountTypeID <= 0) mNewAccount.BankAccountTypeID = mOldAccount.BankAccountTypeID;
						if ((mNewAccount.BankName == null) || (mNewAccount.BankName.Trim() == "")) mNewAccount.BankName = mOldAccount.BankName;
						if ((mNewAccount.BankBranchName == null) || (mNewAccount.BankBranchName.Trim() == "")) mNewAccount.BankBranchName = mOldAccount.BankBranchName;
						if ((mNewAccount.BankBranchCode == null) || (mNewAccount.BankBranchCode.Trim() == "")) mNewAccount.BankBranchCode = mOldAccount.BankBranchCode;
						if ((mNewAccount.BankAccountHolder == null) || (mNewAccount.BankAccountHolder.Trim() == "")) mNewAccount.BankAccountHolder = mOldAccount.BankAccountHolder;
						if ((mNewAccount.BankAccountNumber == null) || (mNewAccount.BankAccountNumber.Trim() == "")) mNewAccount.BankAccountNumber = mOldAccount.BankAccountNumber;
						if ((mNewAccount.BankSwiftCode == null) || (mNewAccount.BankSwiftCode.Trim() == "")) mNewAccount.BankSwiftCode = mOldAccount.BankSwiftCode;
					}
				}

				// Save the merged account
				if (SdlDB.DBServer.SaveAccount(ref mNewAccount, SdlCache.ActiveUserID) == true)
				{
						// Force A Reload Of This Table
						SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
				}
			}

			/// <summary>
			/// Change the specified ID in the specified table and column name.
			/// </summary>
			private bool changeID(string tableName, string columnName, int newID, int oldID)
			{
				// Returns true when at least one row was updated, and false when the database is
				// inactive or nothing matched.
				bool retVal = false;

				// Make sure we are running
				if (SdlDB.Active == false)
					return (retVal);

				try
				{
					// For example, tableName "X", columnName "ACCOUNTID", newID 5 and oldID 9 give
					// UPDATE X SET ACCOUNTID=<SQLSetIdStr(5)> WHERE ACCOUNTID=9.
					string SQL = "UPDATE " + tableName + " SET " + columnName + "=" + SdlDB.SQLSetIdStr(newID) + " WHERE " + columnName + "=" + oldID.ToString();

					retVal = (SdlDB.DBServer.SetDataSet1(SQL) > 0);
				}
				catch (Exception x)
				{
					// Database errors are wrapped and rethrown, so a failure stops the merge loop
					// in the caller partway through.
					throw new Exception("Could not change ID", x);
				}
				return (retVal);
			}

			/// <summary>
			/// Delete the specified ID from the tableName and column name.
			/// </summary>
			private bool deleteID(string tableName, string columnName, int delID)
			{
				bool retVal = false;

				// Make sure we are running
				if (SdlDB.Active == false)
					return (retVal);

				try
				{
					// Deletes every row whose column equals delID; returns true when at least one
					// row was removed.
					string SQL = "DELETE FROM " + tableName + " WHERE " + columnName + "=" + delID.ToString();

					retVal = (SdlDB.DBServer.SetDataSet1(SQL) > 0);

					// We need to do an meta update after this
					// Get rid of the record
					mDoUpdate = true;
				}
				catch (Exception x)
				{
					throw new Exception("Could not delete ID", x);
				}
				return (retVal);
			}

			private void AccountListView_Click(object sender, System.EventArgs e)
			{
				// Merging is enabled only while at least one row is selected, and this is
				// re-checked on each click.
				MergeButton.Enabled = (AccountListView.SelectedItems.Count > 0);
			}

			private void AccountListView_DoubleClick(object sender, System.EventArgs e)
			{
				// Make sure we have someone selected
				if (AccountListView.SelectedItems.Count <= 0)
					return;

				// Zoom into the current selection, grab the item from our client list
				SuhAccount frmClient = new SuhAccount(SdlDB.DBServer.LoadAccount((int)AccountListView.FocusedItem.Tag));
				frmClient.ShowDialog();
			}

			/// <summary>
			/// Toggling the filter rebuilds the list from the database, which clears the current
			/// selection.
			/// </summary>
			private void checkBoxHideInactive_CheckedChanged(object sender, EventArgs e)
				{
				// reload the list of accounts
				loadAccounts();
				}
		}
}
