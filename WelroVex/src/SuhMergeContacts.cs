/*
 * A Windows Forms dialog that lists contacts and merges several selected ones into a single
 * surviving contact. Loading fills a ListView with one row per contact ID, storing that integer ID
 * in each row's Tag. On merge, the user picks the survivor in a SelectMainItem dialog. mergeInfo
 * then fills the survivor's empty fields from the other selected contacts and saves it. Next,
 * matching contact-ID columns in the database tables are repointed from each old ID to the
 * survivor, and each old contact row is deleted. Any delete sets mDoUpdate, so closing the dialog
 * first runs a meta update.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhMergeContacts : FormTemplate
	{
		/// <summary>
		/// Holds one removed contact's ID and display name; MergeButton_Click collects these to
		/// build the activity log text.
		/// </summary>
		private struct mergeInfoContact
		{
			public string ContactName
			{
				get;
				set;
			}

			public int ContactID
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Set by deleteID once a delete statement has run without throwing, even if it affected no
		/// rows. CloseButton_Click reads it to decide whether to run DoMetaUpdate before closing.
		/// </summary>
		private bool mDoUpdate;

		/// <summary>
		/// The surviving record: mergeInfo loads, fills and saves it, and MergeButton_Click later
		/// copies its fields into the survivor's list row.
		/// </summary>
		private SdlContact mNewContact;

		/// <summary>
		/// The most recently loaded non-surviving contact, read only inside mergeInfo as the source
		/// of missing values.
		/// </summary>
		private SdlContact mOldContact;

		private Button CloseButton;

		private Button MergeButton;

		private ListView ContactListView;

		private ColumnHeader columnHeader1;

		private ColumnHeader columnHeader2;

		private ColumnHeader columnHeader3;

		private ColumnHeader columnHeader4;

		private ColumnHeader columnHeader5;

		private ColumnHeader columnHeader11;

		private Container components;

		public SuhMergeContacts()
		{
			InitializeComponent();
			if (!SdlDB.Active)
			{
				return;
			}
			// Both records are loaded with ID -1 so the fields hold objects before the first
			// merge. When the database is inactive the method returns first, leaving them null and
			// the list empty.
			mNewContact = SdlDB.DBServer.LoadContact(-1);
			mOldContact = SdlDB.DBServer.LoadContact(-1);
			loadContacts();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhMergeContacts));
			ContactListView = new ListView();
			columnHeader11 = new ColumnHeader();
			columnHeader1 = new ColumnHeader();
			columnHeader2 = new ColumnHeader();
			columnHeader3 = new ColumnHeader();
			columnHeader4 = new ColumnHeader();
			columnHeader5 = new ColumnHeader();
			CloseButton = new Button();
			MergeButton = new Button();
			SuspendLayout();
			resources.ApplyResources(ContactListView, "ContactListView");
			ContactListView.Columns.AddRange(new ColumnHeader[6]
			{
				columnHeader11,
				columnHeader1,
				columnHeader2,
				columnHeader3,
				columnHeader4,
				columnHeader5
			});
			ContactListView.FullRowSelect = true;
			ContactListView.GridLines = true;
			ContactListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			ContactListView.HideSelection = false;
			ContactListView.Name = "ContactListView";
			ContactListView.Tag = "";
			ContactListView.UseCompatibleStateImageBehavior = false;
			ContactListView.View = View.Details;
			ContactListView.Click += new System.EventHandler(ContactListView_Click);
			ContactListView.DoubleClick += new System.EventHandler(ContactListView_DoubleClick);
			resources.ApplyResources(columnHeader11, "columnHeader11");
			resources.ApplyResources(columnHeader1, "columnHeader1");
			resources.ApplyResources(columnHeader2, "columnHeader2");
			resources.ApplyResources(columnHeader3, "columnHeader3");
			resources.ApplyResources(columnHeader4, "columnHeader4");
			resources.ApplyResources(columnHeader5, "columnHeader5");
			resources.ApplyResources(CloseButton, "CloseButton");
			CloseButton.Name = "CloseButton";
			CloseButton.Click += new System.EventHandler(CloseButton_Click);
			resources.ApplyResources(MergeButton, "MergeButton");
			MergeButton.Name = "MergeButton";
			MergeButton.Click += new System.EventHandler(MergeButton_Click);
			resources.ApplyResources(this, "$this");
			base.Controls.Add(CloseButton);
			base.Controls.Add(MergeButton);
			base.Controls.Add(ContactListView);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "SuhMergeContacts";
			ResumeLayout(performLayout: false);
		}

		/// <summary>
		/// Used to lock the dialog while blocking database work runs, and to unlock it afterwards.
		/// </summary>
		private void enableControls(bool enabled)
		{
			CloseButton.Enabled = enabled;
			MergeButton.Enabled = enabled;
			ContactListView.Enabled = enabled;
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			if (mDoUpdate)
			{
				// Runs only after at least one contact was deleted. It loads the scripts and runs
				// the meta update synchronously, with controls disabled and a wait cursor, before
				// the form closes.
				global::BelraBex.SdlDBScripts metaDB = SdlDB.DBServer.LoadDBScripts();
				enableControls(enabled: false);
				base.Cursor = Cursors.WaitCursor;
				SdlDB.DBServer.DoMetaUpdate(ref metaDB);
				checked
				{
					if (base.InvokeRequired)
					{
						MethodInvoker MethodOperation = delegate
						{
							Close();
						};
						Invoke(MethodOperation);
					}
					enableControls(enabled: true);
					base.Cursor = Cursors.Default;
					Close();
				}
			}
			else
			{
				Close();
			}
		}

		/// <summary>
		/// The query keeps only contacts with ContactTypeID 1, drops the 'Out of Service' last name
		/// and ContactID 1, and sorts by last name, first name, then ID. Rows for the same ID
		/// therefore arrive next to each other.
		/// </summary>
		private void loadContacts()
		{
			checked
			{
				// Incremented once per added item and passed as that item's image index.
				int iconNo = 0;
				int newid = -1;
				int lastid = -1;
				string newaddress = "";
				string TypeName = "";
				if (!SdlDB.Active)
				{
					return;
				}
				Cursor savecur = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				TypeName = "SELECT C.ContactID,C.Firstname,C.Lastname,C.IDNo,C.TelNumberHome,C.AddressHomeProv,C.AddressHomeCode,C.AddressHomeAddress FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE ContactTypeID=" + 1.ToString() + " AND C.Lastname != 'Out of Service' AND C.ContactID != " + 1.ToString() + " ORDER BY C.Lastname,C.Firstname,C.ContactID";
				try
				{
					DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(TypeName));
					ContactListView.BeginUpdate();
					ContactListView.Items.Clear();
					foreach (DataRow dr in dt.Rows)
					{
						// Only the first row of each ID becomes an item: rows with IDs 7, 7, 9
						// produce items for 7 and 9.
						newid = SdlDB.SQLGetId(dr[0]);
						if (lastid != newid)
						{
							lastid = newid;
							ListViewItem litem = new ListViewItem(newid.ToString(), iconNo);
							litem.SubItems.Add(SdlDB.SQLGetString(dr[1]));
							litem.SubItems.Add(SdlDB.SQLGetString(dr[2]));
							litem.SubItems.Add(SdlDB.SQLGetString(dr[3]));
							litem.SubItems.Add(SdlDB.SQLGetString(dr[4]));
							// The three address parts are joined with no separator: "X", "123" and
							// "Main" give "X123Main".
							newaddress = SdlDB.SQLGetString(dr[5]);
							newaddress += SdlDB.SQLGetString(dr[6]);
							newaddress += SdlDB.SQLGetString(dr[7]);
							litem.SubItems.Add(newaddress);
							// The merge code casts Tag straight back to int, so every row must
							// carry its integer ID here.
							litem.Tag = newid;
							ContactListView.Items.Add(litem);
							iconNo++;
						}
					}
					ContactListView.EndUpdate();
				}
				catch (Exception ex)
				{
					throw new Exception(SdlResources.getValue(SdlResources.getValue("strNotGetInfo")), ex);
				}
				Cursor.Current = savecur;
			}
		}

		/// <summary>
		/// Builds one ID/name entry per selected row. The ID is parsed from column 0's text and the
		/// name is first name + " " + last name. Reusing the struct is fine because Add stores a
		/// copy of the value type.
		/// </summary>
		public List<SelectMainItem.ComboboxStruct> getContactStruct()
		{
			SelectMainItem.ComboboxStruct newcombo = default(SelectMainItem.ComboboxStruct);
			checked
			{
				List<SelectMainItem.ComboboxStruct> mainstruct = new List<SelectMainItem.ComboboxStruct>();
				foreach (ListViewItem viewitem in ContactListView.SelectedItems)
				{
					newcombo.ID = Convert.ToInt32(viewitem.SubItems[0].Text);
					newcombo.Name = viewitem.SubItems[1].Text + " " + viewitem.SubItems[2].Text;
					mainstruct.Add(newcombo);
				}
				return mainstruct;
			}
		}

		private void MergeButton_Click(object sender, System.EventArgs e)
		{
			int newid = -1;
			int oldid = -1;
			ListViewItem newItem = null;
			List<mergeInfoContact> all = new List<mergeInfoContact>();
			mergeInfoContact allinfo = default(mergeInfoContact);
			string removeditems = "";
			checked
			{
				// Captured before any rows are removed, so the later checks of 2 versus more than
				// 2 use the original selection size.
				int selitems = ContactListView.SelectedItems.Count;
				if (ContactListView.SelectedItems.Count <= 0)
				{
					MessageBox.Show(this, SdlResources.getValue("strFirstSelConMerge"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				SelectMainItem frmcombo = new SelectMainItem(getContactStruct(), false);
				frmcombo.ShowDialog();
				// A positive SelectedID means a survivor was chosen. Otherwise the warning is
				// shown unless the user cancelled, and nothing is changed.
				if (frmcombo.SelectedID > 0)
				{
					newid = frmcombo.SelectedID;
				}
				else
				{
					if (frmcombo.DialogResult != DialogResult.Cancel)
					{
						MessageBox.Show(this, SdlResources.getValue("strFirstSelConMerge"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					return;
				}
				if (newid > 0)
				{
					Cursor savecur = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;
					enableControls(enabled: false);
					// The survivor is filled and saved before any references are moved or any old
					// contact is deleted.
					mergeInfo(newid);
					// Finds the survivor's own row so it can be refreshed once the old rows are
					// gone.
					foreach (ListViewItem itm in ContactListView.SelectedItems)
					{
						if ((int)itm.Tag == newid)
						{
							newItem = itm;
							break;
						}
					}
					ContactListView.BeginUpdate();
					foreach (ListViewItem item in ContactListView.SelectedItems)
					{
						oldid = (int)item.Tag;
						// Skips the survivor itself and any row whose ID is not positive.
						if (oldid > 0 && oldid != newid)
						{
							if (selitems == 2)
							{
								SdlDB.DBServer.GetContactNameSurname(oldid);
							}
							// Walks every cached table except those whose trimmed, upper-cased
							// name starts with "SV", and looks up each table's columns from the
							// server.
							foreach (Table table in SdlCache.DatabaseTables)
							{
								if (!(table.mName.Trim().ToUpper().Substring(0, 2) == "SV"))
								{
									global::BelraBex.Column[] columns = SdlDB.DBServer.TableColumns(table.mName).ToArray();
									foreach (global::BelraBex.Column col in columns)
									{
										// A column qualifies if it is exactly CONTACTID or
										// contains _CONTACTID. In SDCONTACTS only the _CONTACTID
										// columns are rewritten, so the old contact's own key is
										// left for deleteID to remove.
										if (col.mName == "CONTACTID" || col.mName.IndexOf("_CONTACTID") >= 0)
										{
											if (table.mName != "SDCONTACTS")
											{
												changeID(table.mName, col.mName, newid, oldid);
											}
											else if (col.mName.IndexOf("_CONTACTID") >= 0)
											{
												changeID(table.mName, col.mName, newid, oldid);
											}
										}
									}
								}
							}
							// The name is fetched before the delete below, while the old contact
							// still exists.
							allinfo = default(mergeInfoContact);
							allinfo.ContactID = oldid;
							allinfo.ContactName = SdlDB.DBServer.GetContactNameSurname(oldid);
							all.Add(allinfo);
							// Runs only after every reference has been repointed, and it sets
							// mDoUpdate.
							deleteID("SDCONTACTS", "CONTACTID", oldid);
							mergeInfoContact lastitem = all.Last();
							removeditems = "";
							// Joins the names with " and ", with no suffix after the last one. For
							// A then B this gives "A and B". Struct Equals compares fields, so
							// lastitem matches the final entry.
							foreach (mergeInfoContact litem in all)
							{
								if (litem.Equals(lastitem))
								{
									removeditems += litem.ContactName;
								}
								else
								{
									removeditems = removeditems + litem.ContactName + " and ";
								}
							}
							// Counts the removed contacts plus the survivor: two removed gives
							// "3".
							string newcount = (all.Count + 1).ToString();
							// With exactly two selected there is only one old contact, so the
							// entry is logged inside the loop. With more than two, a single entry
							// is logged after the loop using the accumulated names.
							if (selitems == 2)
							{
								SdlDB.DBServer.AddActivity("User merged " + newcount + " contacts: " + removeditems + " and " + SdlDB.DBServer.GetContactNameSurname(newid), ActivityCategory.ContactsMerged, newid, SdlCache.ActiveUserID);
							}
							ContactListView.Items.Remove(item);
						}
					}
					// Shows the merged survivor's values in its row, using the same address
					// concatenation as loadContacts.
					newItem.SubItems[1].Text = mNewContact.Firstname;
					newItem.SubItems[2].Text = mNewContact.Lastname;
					newItem.SubItems[3].Text = mNewContact.IDNo;
					newItem.SubItems[4].Text = mNewContact.TelNumberHome;
					newItem.SubItems[5].Text = mNewContact.AddressHomeProv + mNewContact.AddressHomeCode + mNewContact.AddressHomeAddress;
					newItem.Focused = true;
					newItem.Selected = true;
					newItem.EnsureVisible();
					ContactListView.EndUpdate();
					Cursor.Current = savecur;
					MessageBox.Show(this, SdlResources.getValue("strMergeComp"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// The one combined log entry for merges of three or more contacts, written
					// after the completion message.
					if (selitems > 2)
					{
						SdlDB.DBServer.AddActivity("User merged " + (all.Count + 1).ToString() + " contacts: " + removeditems + " and " + SdlDB.DBServer.GetContactNameSurname(newid), ActivityCategory.ContactsMerged, newid, SdlCache.ActiveUserID);
					}
					enableControls(enabled: true);
				}
				else
				{
					MessageBox.Show(this, SdlResources.getValue("strInvConSel"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		/// <summary>
		/// Keeps every value the survivor already has. Numeric fields at or below zero, and strings
		/// that are null or whitespace, are taken from each other selected contact in selection
		/// order. The first old contact with a value wins, because later ones see the field already
		/// filled. A single SaveContact at the end writes the result.
		/// </summary>
		private void mergeInfo(int newID)
		{
			int oldID = -1;
			checked
			{
				mNewContact = SdlDB.DBServer.LoadContact(newID);
				foreach (ListViewItem viewItem in ContactListView.SelectedItems)
				{
					oldID = (int)viewItem.Tag;
					if (oldID <= 0 || oldID == newID)
					{
						continue;
					}
					mOldContact = SdlDB.DBServer.LoadContact(oldID);
					if (mNewContact.accountID <= 0)
					{
						mNewContact.accountID = mOldContact.accountID;
					}
					if (mNewContact.CountryID <= 0)
					{
						mNewContact.CountryID = mOldContact.CountryID;
					}
					if (mNewContact.ethnicity <= 0)
					{
						mNewContact.ethnicity = mOldContact.ethnicity;
					}
					if (mNewContact.ImageID <= 0)
					{
						mNewContact.ImageID = mOldContact.ImageID;
					}
					if (mNewContact.language <= 0)
					{
						mNewContact.language = mOldContact.language;
					}
					if (mNewContact.secondLanguage <= 0)
					{
						mNewContact.secondLanguage = mOldContact.secondLanguage;
					}
					if (mNewContact.MarketCategoryID <= 0)
					{
						mNewContact.MarketCategoryID = mOldContact.MarketCategoryID;
					}
					if (mNewContact.religion <= 0)
					{
						mNewContact.religion = mOldContact.religion;
					}
					if (mNewContact.status <= 0)
					{
						mNewContact.status = mOldContact.status;
					}
					if (mNewContact.BankID <= 0)
					{
						mNewContact.BankID = mOldContact.BankID;
					}
					if (mNewContact.CCardID <= 0)
					{
						mNewContact.CCardID = mOldContact.CCardID;
					}
					if (mNewContact.CarRegistration1 == null || mNewContact.CarRegistration1.Trim() == "")
					{
						mNewContact.CarRegistration1 = mOldContact.CarRegistration1;
					}
					if (mNewContact.CarRegistration2 == null || mNewContact.CarRegistration2.Trim() == "")
					{
						mNewContact.CarRegistration2 = mOldContact.CarRegistration2;
					}
					if (mNewContact.Comment == null || mNewContact.Comment.Trim() == "")
					{
						mNewContact.Comment = mOldContact.Comment;
					}
					if (mNewContact.CompanyName == null || mNewContact.CompanyName.Trim() == "")
					{
						mNewContact.CompanyName = mOldContact.CompanyName;
					}
					if (mNewContact.Firstname == null || mNewContact.Firstname.Trim() == "")
					{
						mNewContact.Firstname = mOldContact.Firstname;
					}
					if (mNewContact.IDNo == null || mNewContact.IDNo.Trim() == "")
					{
						mNewContact.IDNo = mOldContact.IDNo;
					}
					if (mNewContact.Lastname == null || mNewContact.Lastname.Trim() == "")
					{
						mNewContact.Lastname = mOldContact.Lastname;
					}
					if (mNewContact.Nickname == null || mNewContact.Nickname.Trim() == "")
					{
						mNewContact.Nickname = mOldContact.Nickname;
					}
					if (mNewContact.PassportNo == null || mNewContact.PassportNo.Trim() == "")
					{
						mNewContact.PassportNo = mOldContact.PassportNo;
					}
					if (mNewContact.statusComment == null || mNewContact.statusComment.Trim() == "")
					{
						mNewContact.statusComment = mOldContact.statusComment;
					}
					if (mNewContact.TelNumberCell == null || mNewContact.TelNumberCell.Trim() == "")
					{
						mNewContact.TelNumberCell = mOldContact.TelNumberCell;
					}
					if (mNewContact.FaxNumberHome == null || mNewContact.FaxNumberHome.Trim() == "")
					{
						mNewContact.FaxNumberHome = mOldContact.FaxNumberHome;
					}
					if (mNewContact.TelNumberHome == null || mNewContact.TelNumberHome.Trim() == "")
					{
						mNewContact.TelNumberHome = mOldContact.TelNumberHome;
					}
					if (mNewContact.FaxNumberWork == null || mNewContact.FaxNumberWork.Trim() == "")
					{
						mNewContact.FaxNumberWork = mOldContact.FaxNumberWork;
					}
					if (mNewContact.TelNumberWork == null || mNewContact.TelNumberWork.Trim() == "")
					{
						mNewContact.TelNumberWork = mOldContact.TelNumberWork;
					}
					if (mNewContact.AddressHomeAddress == null || mNewContact.AddressHomeAddress.Trim() == "")
					{
						mNewContact.AddressHomeAddress = mOldContact.AddressHomeAddress;
					}
					if (mNewContact.AddressHomeCity == null || mNewContact.AddressHomeCity.Trim() == "")
					{
						mNewContact.AddressHomeCity = mOldContact.AddressHomeCity;
					}
					if (mNewContact.AddressHomeCntryID <= 0)
					{
						mNewContact.AddressHomeCntryID = mOldContact.AddressHomeCntryID;
					}
					if (mNewContact.AddressHomeCode == null || mNewContact.AddressHomeCode.Trim() == "")
					{
						mNewContact.AddressHomeCode = mOldContact.AddressHomeCode;
					}
					if (mNewContact.AddressHomeProv == null || mNewContact.AddressHomeProv.Trim() == "")
					{
						mNewContact.AddressHomeProv = mOldContact.AddressHomeProv;
					}
					if (mNewContact.AddressPostalAddress == null || mNewContact.AddressPostalAddress.Trim() == "")
					{
						mNewContact.AddressPostalAddress = mOldContact.AddressPostalAddress;
					}
					if (mNewContact.AddressPostalCity == null || mNewContact.AddressPostalCity.Trim() == "")
					{
						mNewContact.AddressPostalCity = mOldContact.AddressPostalCity;
					}
					if (mNewContact.AddressPostalCntryID <= 0)
					{
						mNewContact.AddressPostalCntryID = mOldContact.AddressPostalCntryID;
					}
					if (mNewContact.AddressPostalCode == null || mNewContact.AddressPostalCode.Trim() == "")
					{
						mNewContact.AddressPostalCode = mOldContact.AddressPostalCode;
					}
					if (mNewContact.AddressPostalProv == null || mNewContact.AddressPostalProv.Trim() == "")
					{
						mNewContact.AddressPostalProv = mOldContact.AddressPostalProv;
					}
					if (mNewContact.AddressWorkAddress == null || mNewContact.AddressWorkAddress.Trim() == "")
					{
						mNewContact.AddressWorkAddress = mOldContact.AddressWorkAddress;
					}
					if (mNewContact.AddressWorkCity == null || mNewContact.AddressWorkCity.Trim() == "")
					{
						mNewContact.AddressWorkCity = mOldContact.AddressWorkCity;
					}
					if (mNewContact.AddressWorkCntryID <= 0)
					{
						mNewContact.AddressWorkCntryID = mOldContact.AddressWorkCntryID;
					}
					if (mNewContact.AddressWorkCode == null || mNewContact.AddressWorkCode.Trim() == "")
					{
						mNewContact.AddressWorkCode = mOldContact.AddressWorkCode;
					}
					if (mNewContact.AddressWorkProv == null || mNewContact.AddressWorkProv.Trim() == "")
					{
						mNewContact.AddressWorkProv = mOldContact.AddressWorkProv;
					}
					if (mNewContact.EmailAddress == null || mNewContact.EmailAddress.Trim() == "")
					{
						mNewContact.EmailAddress = mOldContact.EmailAddress;
					}
				}
				SdlDB.DBServer.SaveContact(ref mNewContact, SdlCache.ActiveUserID);
			}
		}

		/// <summary>
		/// Builds an UPDATE statement that moves every row of the column from oldID to newID. It
		/// returns true when the server reports affected rows, and false without touching the
		/// database when it is inactive. Failures are rethrown wrapped, which aborts the merge loop
		/// at that point.
		/// </summary>
		private bool changeID(string tableName, string columnName, int newID, int oldID)
		{
			bool rowsChanged = false;
			if (!SdlDB.Active)
			{
				return rowsChanged;
			}
			checked
			{
				try
				{
					string tablequery = "UPDATE " + tableName + " SET " + columnName + "=" + SdlDB.SQLSetIdStr(newID) + " WHERE " + columnName + "=" + oldID.ToString();
					rowsChanged = SdlDB.DBServer.SetDataSet1(tablequery) > 0;
				}
				catch (Exception ex)
				{
					throw new Exception("Could not change ID", ex);
				}
				return rowsChanged;
			}
		}

		/// <summary>
		/// Builds a DELETE by the given column value and returns true when rows were removed.
		/// mDoUpdate is set as soon as the statement runs without throwing, even if zero rows
		/// matched.
		/// </summary>
		private bool deleteID(string tableName, string columnName, int delID)
		{
			bool rowsDeleted = false;
			if (!SdlDB.Active)
			{
				return rowsDeleted;
			}
			checked
			{
				try
				{
					string tablequery = "DELETE FROM " + tableName + " WHERE " + columnName + "=" + delID.ToString();
					rowsDeleted = SdlDB.DBServer.SetDataSet1(tablequery) > 0;
					mDoUpdate = true;
				}
				catch (Exception ex)
				{
					throw new Exception("Could not delete ID", ex);
				}
				return rowsDeleted;
			}
		}

		private void ContactListView_Click(object sender, System.EventArgs e)
		{
			// Merge is enabled only while something is selected after a click.
			MergeButton.Enabled = ContactListView.SelectedItems.Count > 0;
		}

		/// <summary>
		/// Opens the contact form for the focused row only, even when several rows are selected.
		/// </summary>
		private void ContactListView_DoubleClick(object sender, System.EventArgs e)
		{
			if (ContactListView.SelectedItems.Count <= 0)
			{
				return;
			}
			SuhContact contactForm = new SuhContact((int)ContactListView.FocusedItem.Tag);
			contactForm.ShowDialog();
		}

		private void closeForm()
		{
			Close();
		}
	}
}
