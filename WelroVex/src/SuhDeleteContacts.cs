/*
 * Shows a dialog listing contacts that have no account, no reservation and no account row, and
 * lets the user delete the selected ones. Each delete walks the cached table list and removes rows
 * whose CONTACTID or *_CONTACTID column matches: first in SX tables, then in the other tables
 * except SV tables and SDCONTACTS. The SDCONTACTS row itself is removed only in a later pass. Any
 * delete that runs sets a flag, and closing the dialog then loads the database scripts and runs
 * the meta update before the form closes.
 */
using BelraBex;
using static BelraBex.Enums;
namespace WelroVex
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    /// <summary>
    /// Contacts to delete view
    /// </summary>
    public class SuhDeleteContacts : FormTemplate
    {
        /// <summary>
        /// Set by deleteID whenever a DELETE runs without throwing, even one that affects zero
        /// rows. CloseButton_Click reads it to decide whether the meta update is needed.
        /// </summary>
        private bool mDoUpdate;
        private Button CloseButton;
        private ListView ContactListView;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader11;
        private Button DeleteButton;
        private Container components;

        public SuhDeleteContacts()
        {
            InitializeComponent();
            // When the database is inactive the list is never filled and stays empty.
            if (!SdlDB.Active)
            {
                return;
            }

            loadContacts();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SuhDeleteContacts));
            ContactListView = new ListView();
            columnHeader11 = new ColumnHeader();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            columnHeader3 = new ColumnHeader();
            columnHeader4 = new ColumnHeader();
            columnHeader5 = new ColumnHeader();
            CloseButton = new Button();
            DeleteButton = new Button();
            SuspendLayout();
            // 
            // ContactListView
            // 
            resources.ApplyResources(ContactListView, "ContactListView");
            ContactListView.Columns.AddRange(new[] {
                columnHeader11,
                columnHeader1,
                columnHeader2,
                columnHeader3,
                columnHeader4,
                columnHeader5});
            ContactListView.FullRowSelect = true;
            ContactListView.GridLines = true;
            ContactListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            ContactListView.HideSelection = false;
            ContactListView.Name = "ContactListView";
            ContactListView.Tag = "";
            ContactListView.UseCompatibleStateImageBehavior = false;
            ContactListView.View = View.Details;
            ContactListView.Click += ContactListView_Click;
            ContactListView.DoubleClick += ContactListView_DoubleClick;
            // 
            // columnHeader11
            // 
            resources.ApplyResources(columnHeader11, "columnHeader11");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(columnHeader4, "columnHeader4");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(columnHeader5, "columnHeader5");
            // 
            // CloseButton
            // 
            resources.ApplyResources(CloseButton, "CloseButton");
            CloseButton.Name = "CloseButton";
            CloseButton.Click += CloseButton_Click;
            // 
            // DeleteButton
            // 
            resources.ApplyResources(DeleteButton, "DeleteButton");
            DeleteButton.Name = "DeleteButton";
            DeleteButton.Click += DeleteButton_Click;
            // 
            // SuhDeleteContacts
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(CloseButton);
            Controls.Add(DeleteButton);
            Controls.Add(ContactListView);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SuhDeleteContacts";
            ResumeLayout(false);
        }

        /// <summary>
        /// Switches all three interactive controls together so the user cannot act while deletes or
        /// the meta update run.
        /// </summary>
        private void enableControls(bool enabled)
        {
            CloseButton.Enabled = enabled;
            DeleteButton.Enabled = enabled;
            ContactListView.Enabled = enabled;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Controls are disabled before DoMetaUpdate and are not re-enabled, because the form
            // closes right after.
            if (mDoUpdate)
            {
                var meta = SdlDB.DBServer.LoadDBScripts();
                enableControls(false);
                Cursor = Cursors.WaitCursor;
                SdlDB.DBServer.DoMetaUpdate(ref meta);

                // If the handler runs off the UI thread, Close is marshalled onto the form's
                // thread through Invoke.
                if (InvokeRequired)
                {
                    MethodInvoker inv = delegate { Close(); };
                    Invoke(inv);
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        private void loadContacts()
        {

            // cnt counts the added items and is passed as each item's image index. prevID holds
            // the last ID seen so that repeated rows are skipped.
            var cnt = 0;
            var id = -1;
            var prevID = -1;
            var name = "";
            var strSQL = "";
            if (!SdlDB.Active)
            {
                return;
            }

            // Keeps the current cursor so it can be restored after the list is filled.
            var cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            //from anywhere - its sure the sdcontacts table has no links left
            strSQL = "SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname," + SdlCache.GetSharedTableName("SdContacts") + ".Lastname," + SdlCache.GetSharedTableName("SdContacts") + ".IDNo," + SdlCache.GetSharedTableName("SdContacts") + ".TelNumberHome," + SdlCache.GetSharedTableName("SdContacts") + ".AddressHomeProv," + SdlCache.GetSharedTableName("SdContacts") + ".AddressHomeCode," + SdlCache.GetSharedTableName("SdContacts") + ".AddressHomeAddress FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".AccountID IS NULL AND NOT EXISTS(SELECT ContactID FROM SdReservations WHERE ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID) AND NOT EXISTS(SELECT ContactID FROM  " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID) AND ContactTypeID=" + 1 + " AND " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname != 'Out of Service' AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID != " + 1 + " ORDER BY " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname," + SdlCache.GetSharedTableName("SdContacts") + ".ContactID";
            // The query above keeps contacts with a null AccountID, no SdReservations row, no
            // accounts row, ContactTypeID 1, Lastname not 'Out of Service' and ContactID not 1. It
            // sorts them by last name, first name, then ID. The contacts and accounts table names
            // come from GetSharedTableName, while SdReservations is used as written.
            try
            {
                var myDS = SdlDB.DBServer.GetDataSet1(strSQL);
                var dTable = SdlDB.GetDataSetTable(myDS);
                ContactListView.BeginUpdate();
                ContactListView.Items.Clear();
                foreach (DataRow dRow in dTable.Rows)
                {
                    id = SdlDB.SQLGetId(dRow[0]);

                    // Only consecutive rows with the same ID are dropped. For example, the IDs 5,
                    // 5, 7 give two items.
                    if (prevID != id)
                    {
                        prevID = id;
                        var itemx = new ListViewItem(id.ToString(), cnt);
                        itemx.SubItems.Add(SdlDB.SQLGetString(dRow[1]));
                        itemx.SubItems.Add(SdlDB.SQLGetString(dRow[2]));
                        itemx.SubItems.Add(SdlDB.SQLGetString(dRow[3]));
                        itemx.SubItems.Add(SdlDB.SQLGetString(dRow[4]));
                        // The last column joins province, code and address with no separator
                        // between them.
                        name = SdlDB.SQLGetString(dRow[5]);
                        name += SdlDB.SQLGetString(dRow[6]);
                        name += SdlDB.SQLGetString(dRow[7]);
                        itemx.SubItems.Add(name);
                        // The Tag holds the boxed int ID, which the delete and double-click
                        // handlers cast back.
                        itemx.Tag = id;
                        ContactListView.Items.Add(itemx);
                        cnt += 1;
                    }
                }

                ContactListView.EndUpdate();
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get information", ex);
            }

            Cursor.Current = cursor;
        }
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            var nId = -1;
            // With nothing selected, a message is shown and nothing is deleted.
            if (ContactListView.SelectedItems.Count <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strSelContDel"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            var cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            enableControls(false);
            ContactListView.BeginUpdate();
            try
            {
                // The first pass clears each contact's dependent rows and logs the deletion. The
                // name lookup for the log runs while the SDCONTACTS row still exists, because that
                // row is removed only in the second pass.
                foreach (ListViewItem li in ContactListView.SelectedItems)
                {
                    // IDs of zero or below are skipped in both passes.
                    nId = (int)li.Tag;
                    if (nId <= 0)
                    {
                        continue;
                    }
                    deleteContact(nId);
                    SdlDB.DBServer.AddActivity("User deleted contact: " + SdlDB.DBServer.GetContactNameSurname(nId), ActivityCategory.acGuest, nId, SdlCache.ActiveUserID);
                }

                // The second pass deletes each contact's SDCONTACTS row and removes its list item.
                foreach (ListViewItem li in ContactListView.SelectedItems)
                {
                    nId = (int)li.Tag;
                    if (nId <= 0)
                    {
                        continue;
                    }
                    deleteSDContact(nId);
                    ContactListView.Items.Remove(li);
                }

            }
            finally
            {
                ContactListView.EndUpdate();
                Cursor.Current = cursor;
                enableControls(true);
            }
            MessageBox.Show(this, SdlResources.getValue("strDelComplete"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Makes two passes over the cached tables, so rows in SX tables go first. The second pass
        /// covers the remaining tables except SV ones and SDCONTACTS. A column matches when it is
        /// exactly CONTACTID or contains _CONTACTID, and that match is case-sensitive. Substring(0,
        /// 2) needs table names of at least two characters.
        /// </summary>
        private void deleteContact(int pContactID)
        {
            List<Table> tableList = SdlCache.DatabaseTables;
            foreach (var table in tableList)
            {
                if (table.mName.Trim().ToUpper().Substring(0, 2) == "SX")
                {
                    foreach (var col in SdlDB.DBServer.TableColumns(table.mName))
                    {
                        if (col.mName == "CONTACTID" || col.mName.IndexOf("_CONTACTID") >= 0)
                        {
                            deleteID(table.mName, col.mName, pContactID);
                        }
                    }
                }
            }

            foreach (var table in tableList)
            {
                if (table.mName.Trim().ToUpper().Substring(0, 2) != "SX" && table.mName.Trim().ToUpper().Substring(0, 2) != "SV" && table.mName != "SDCONTACTS")
                {
                    foreach (var col in SdlDB.DBServer.TableColumns(table.mName))
                    {
                        if (col.mName == "CONTACTID" || col.mName.IndexOf("_CONTACTID") >= 0)
                        {
                            deleteID(table.mName, col.mName, pContactID);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Uses the same column matching, limited to the table whose name is exactly SDCONTACTS. It
        /// issues one DELETE per matching column.
        /// </summary>
        private void deleteSDContact(int pContactID)
        {
            List<Table> tableList = SdlCache.DatabaseTables;
            foreach (var table in tableList)
            {
                if (table.mName == "SDCONTACTS")
                {
                    foreach (var col in SdlDB.DBServer.TableColumns(table.mName))
                    {
                        if (col.mName == "CONTACTID" || col.mName.IndexOf("_CONTACTID") >= 0)
                        {
                            deleteID(table.mName, col.mName, pContactID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the DELETE by concatenating the table, the column and the integer ID. It returns
        /// true when SetDataSet1 reports more than zero rows, and false without running anything
        /// when the database is inactive. Failures are wrapped and rethrown.
        /// </summary>
        private bool deleteID(string tableName, string columnName, int delID)
        {
            var rowsDeleted = false;
            if (!SdlDB.Active)
            {
                return rowsDeleted;
            }

            try
            {
                var strSQL = "DELETE FROM " + tableName + " WHERE " + columnName + "=" + delID;
                rowsDeleted = SdlDB.DBServer.SetDataSet1(strSQL) > 0;
                mDoUpdate = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete ID", ex);
            }

            return rowsDeleted;
        }

        private void ContactListView_Click(object sender, EventArgs e)
        {
            // Delete becomes enabled only while the click leaves at least one item selected.
            DeleteButton.Enabled = ContactListView.SelectedItems.Count > 0;
        }

        private void ContactListView_DoubleClick(object sender, EventArgs e)
        {
            if (ContactListView.SelectedItems.Count <= 0)
            {
                return;
            }

            // Opens the contact modally for the focused item's ID, which may not be the only
            // selected item when several are selected.
            var suhContact = new SuhContact((int)ContactListView.FocusedItem.Tag);
            suhContact.ShowDialog();
        }
    }
}
