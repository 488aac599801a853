/*
 * Lists guests who have an online account in a grid, lets the user tick email or SMS for each
 * guest, and sends activation notifications for the ticked rows. The constructor fills the grid
 * through loadAllInhouseGuests, which builds one SQL query, turns each result row into a
 * GuestsStruct from cached contact and product data, and passes the list to loadGuestsIntoView.
 * Each grid row keeps its GuestsStruct in Tag, and pActivateSelectedBtn_Click reads it back,
 * copies the two checkbox values onto it and calls SendGOANotification once per ticked channel. A
 * Gainsboro back colour on a cell marks a checkbox that cannot be used, and setSelection relies on
 * that colour to skip such cells. After sending, the grid is reloaded with the default in-house
 * list.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhGuestOnlineAccount.
	/// </summary>
    public partial class SuhGuestOnlineAccount : JalvaVel.FormTemplate
    {
        #region Variables
        #endregion

        /// <summary>
        /// With both lists null or empty, the form shows guests of in-house reservations; otherwise
        /// the lists narrow the query as described in loadAllInhouseGuests.
        /// </summary>
        public SuhGuestOnlineAccount(List<int> pResIds = null, List<int> pContactIDs = null) //In-house by default
        {
            InitializeComponent();

            // The grid must be filled before the SMS column is locked below, because
            // loadGuestsIntoView sets per-cell read-only and colour on rows that exist only after
            // loading.
            this.loadAllInhouseGuests(pResIds, pContactIDs);

            //Check if venue spesifically allows venue Sms service
            if (!SdlCache.ActiveVenueAllowSMSWebservice)
            {
                // Locking the whole column blocks ticking SMS for every row when the venue has no
                // SMS service; selectAllSmsBtn_Click checks the same flag, since setSelection
                // writes cell values directly and would not be stopped by the column's read-only
                // state.
                this.dataGridView.Columns[this.hdrSendSms.Index].ReadOnly = true;
                this.dataGridView.Columns[this.hdrSendSms.Index].DefaultCellStyle.BackColor = Color.Gainsboro;
                MessageBox.Show("Your SMS service has not been activated.\nIn order to send SMS activations, please visit Venue Settings (system) found under Setup & Admin to activate.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #region Methods
        private void loadAllInhouseGuests(List<int> pResIds = null, List<int> pContactIDs = null)
        {
            // Built fresh on each call and handed to loadGuestsIntoView only when the query
            // returns rows; with no rows the grid is left as it was.
            List<LANREVO.GuestOnlineAccount.GuestsStruct> _dataSource = new List<LANREVO.GuestOnlineAccount.GuestsStruct>();
            String _sql = String.Empty;
            // Selects contact, product, reservation and a 1/0 flag that is 1 when a GOAActivations
            // row exists for the same reservation and contact; the flag becomes LinkIsActive. Only
            // contacts with HaveAccount set on ordinary reservations (not conference, conference
            // room, temp storage or no-show) are included.
            _sql = "SELECT " +
                    "resContacts.ContactID, " +
                    "res.ProductID, " +
                    "resContacts.ReservationID," +
                    "(CASE WHEN  EXISTS" +
                        "(SELECT ReservationID " +
                        "FROM GOAActivations AS GoaA " +
                        "WHERE GoaA.ReservationID=resContacts.ReservationID " +
                        "AND GoaA.ContactID=resContacts.ContactID) " +
                        "THEN 1 ELSE 0 END)" +
                    " FROM SdReservations AS res " +
                    "INNER JOIN SxReservationContacts AS resContacts ON resContacts.ReservationID = res.ReservationID " +
                    "WHERE resContacts.HaveAccount=" + SdlDB.SQLBoolean(true) + " AND " +
                    "res.IsConference=" + SdlDB.SQLBoolean(false) + " AND " +
                    "res.IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND " +
                    "res.TempStorage=" + SdlDB.SQLBoolean(false) + " AND " +
                    "res.NoShow=" + SdlDB.SQLBoolean(false);
            
            DataTable _tabGuests;

            if (pResIds != null && pContactIDs != null && pResIds.Count > 0 && pContactIDs.Count > 0)
            {
                // IDs of zero or less are dropped before joining. Example: pResIds {12, 0, 15} and
                // pContactIDs {7} give "12,15" and "7".
                var _str1 = String.Join(",", (from n in pResIds where n > 0 select n.ToString()).ToArray());
                var _str2 = String.Join(",", (from n in pContactIDs where n > 0 select n.ToString()).ToArray());
                
                // When every reservation ID or every contact ID is zero or less, only in-house
                // reservations are listed.
                if (!String.IsNullOrEmpty(_str1) && !String.IsNullOrEmpty(_str2))
                {
                    // The two IN lists are applied independently, so any listed reservation is
                    // matched with any listed contact rather than pair by pair; with {12,15} and
                    // {7}, contact 7 on reservation 12 or 15 is listed.
                    _sql += " AND (resContacts.ReservationID IN (" + _str1 + ") AND resContacts.ContactID IN (" + _str2 + "))";
                }
                else
                {
                    _sql += " AND res.ReservationStatusID=" + ((int)(BelraBex.Enums.ReservationStatusConsts.InHouse)).ToString();
                }
            }
            else //// Default list by displaying guests with In-House reservations
            {
                _sql += " AND res.ReservationStatusID=" + ((int)(BelraBex.Enums.ReservationStatusConsts.InHouse)).ToString();
            }

            // Column order in each result row follows the SELECT: 0 contact, 1 product, 2
            // reservation, 3 activation flag.
            _tabGuests = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_sql));
			if (_tabGuests.Rows.Count > 0) 
			{
                _dataSource.Clear();
                foreach (DataRow row in _tabGuests.Rows)
				{                
                    // Guests are taken from the cache, not the query; a row whose contact is not
                    // found in the cache is skipped without notice.
                    SdlContact _guest = SdlCache.GetContact(SdlDB.SQLGetId(row[0]));
                    if (_guest != null)
                    {
                        // A missing product still lists the guest, with "?" as the room text.
                        SdhProduct _product = SdlCache.GetProduct(SdlDB.SQLGetId(row[1]));
                        _dataSource.Add(new LANREVO.GuestOnlineAccount.GuestsStruct() 
                        {
                            ContactID = _guest.ContactID,
                            ResID = SdlDB.SQLGetId(row[2]),
                            Room = _product == null ? "?" : _product.Name + " " + _product.Description,
                            Name = _guest.Firstname + " " + _guest.Lastname,
                            Email = _guest.EmailAddress,
                            Cell = _guest.TelNumberCell,
                            SendEmail = false,
                            SendSMS = false,
                            LinkIsActive = SdlDB.SQLGetBoolean(row[3])
                        });
                    }
				}
                loadGuestsIntoView(_dataSource);
            }
        }
        /// <summary>
        /// Load the given guests to the grid view
        /// </summary>
        /// <param name="pGuests">List of Guests to be loaded onto the grid</param>
        private void loadGuestsIntoView(List<LANREVO.GuestOnlineAccount.GuestsStruct> pGuests)
        {
            // Clearing first makes every load replace the grid rather than append to it.
            this.dataGridView.Rows.Clear();
            if (pGuests != null && pGuests.Count > 0)
            {
                foreach (LANREVO.GuestOnlineAccount.GuestsStruct guest in pGuests)
                {
                    this.dataGridView.Rows.Add();

                    // The new row is always the last one, because AllowUserToAddRows is false and
                    // so there is no trailing blank row; Tag keeps the guest for
                    // pActivateSelectedBtn_Click.
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Tag = guest;
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrResID.Index].Value = guest.ResID;
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrRoom.Index].Value = guest.Room;
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrGuestName.Index].Value = guest.Name;
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrEmail.Index].Value = guest.Email;
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrCell.Index].Value = guest.Cell;
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrSendEmail.Index].Value = guest.SendEmail;
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrSendSms.Index].Value = guest.SendSMS;
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrLinkActive.Index].Value = guest.LinkIsActive ? "Active" : "Inactive";
                    this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrLinkActive.Index].Style.ForeColor = guest.LinkIsActive ? Color.ForestGreen : Color.Red;

                    // A guest without a cell number or email gets that checkbox locked and greyed;
                    // the Gainsboro colour is what setSelection tests to leave such cells
                    // untouched.
                    if (String.IsNullOrEmpty(guest.Cell))
                    {
                        this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrSendSms.Index].ReadOnly = true;
                        this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrSendSms.Index].Style.BackColor = Color.Gainsboro;
                    }
                    if (String.IsNullOrEmpty(guest.Email))
                    {
                        this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrSendEmail.Index].ReadOnly = true;
                        this.dataGridView.Rows[this.dataGridView.Rows.Count - 1].Cells[this.hdrSendEmail.Index].Style.BackColor = Color.Gainsboro;
                    }
                }
            }
        }
        #endregion

        #region Button`s & Control`s events
        /// <summary>
        /// Click event for Activate Selected Button
        /// </summary>
        private void pActivateSelectedBtn_Click(object sender, EventArgs e)
        {
            // Convert.ToBoolean returns false for a null cell value, so unticked or never-set
            // checkboxes count as not selected; if no row has either box ticked, nothing is sent.
            if (Enumerable.Count<DataGridViewRow>(Enumerable.Cast<DataGridViewRow>(this.dataGridView.Rows),
                r => Convert.ToBoolean(r.Cells[this.hdrSendEmail.Index].Value) || 
                Convert.ToBoolean(r.Cells[this.hdrSendSms.Index].Value)) <= 0)
            {
                MessageBox.Show("Please Select at least one notification to send !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (MessageBox.Show("The selected guest accounts will be notified.\n\nIf an active account was selected, the link will be re-sent.", "Semper", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel) { return; }
            
            FennolioWaitDiag _waitDiag = new FennolioWaitDiag("Processing Accounts...", "Guest Online Services");
            List<string> _discreetFailed = new List<string>();
            List<string> _EmailFailed = new List<string>();
            // Passed by reference to every SendGOANotification call, so whatever a call stores in
            // it is what the next call receives.
            string emailSender = string.Empty;
            foreach (DataGridViewRow row in this.dataGridView.Rows)
            {
                if (Convert.ToBoolean(row.Cells[this.hdrSendEmail.Index].Value) || 
                    Convert.ToBoolean(row.Cells[this.hdrSendSms.Index].Value))
                {
                    // The Tag set in loadGuestsIntoView is read back here; the grid's checkbox
                    // values override the false flags stored at load time.
                    LANREVO.GuestOnlineAccount.GuestsStruct _currentGuest = (LANREVO.GuestOnlineAccount.GuestsStruct)row.Tag;
                    _currentGuest.SendEmail = Convert.ToBoolean(row.Cells[this.hdrSendEmail.Index].Value);
                    _currentGuest.SendSMS = Convert.ToBoolean(row.Cells[this.hdrSendSms.Index].Value);

                    _waitDiag.changeLabel("Sending Notifications to " + _currentGuest.Name);
                    //Send Email
                    if (_currentGuest.SendEmail && !String.IsNullOrEmpty(_currentGuest.Email))
                    {
                        // The email branch passes false as the third argument and the SMS branch
                        // passes true; a failed email send adds the guest name to _discreetFailed,
                        // which getOutcome lists under "Failed Email's".
                        if (!SdlDB.DBServer.SendGOANotification(ref emailSender, _currentGuest, false, SdlCache.ActiveUserID, false))
                        {
                            _discreetFailed.Add(_currentGuest.Name);
                        }                    
                    }
                    //Send SMS
                    if (_currentGuest.SendSMS && !String.IsNullOrEmpty(_currentGuest.Cell))
                    {
                        // A failed SMS send adds the name to _EmailFailed, which is passed as
                        // getOutcome's first parameter and so listed under "Failed SMS's".
                        if (!SdlDB.DBServer.SendGOANotification(ref emailSender, _currentGuest, true, SdlCache.ActiveUserID, false))
                        {
                            _EmailFailed.Add(_currentGuest.Name);
                        }
                    }
                }
            }

            _waitDiag.changeLabel("Checking if Notifications sent successfully");

            String _outcome = getOutcome(_EmailFailed, _discreetFailed);
            // The wait dialog is closed before any message box so the result is not shown behind
            // it.
            _waitDiag.kill();
            if (!String.IsNullOrEmpty(_outcome))
            {
                MessageBox.Show("The following guest(s) were unfortunately NOT informed: \n\n" + _outcome, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // Both outcomes reload with no arguments, so the grid switches to the default
                // in-house list even if the form was opened for given reservations and contacts.
                loadAllInhouseGuests();
                return;
            }
            MessageBox.Show("Selected Guest(s) were informed successfully !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            loadAllInhouseGuests();
        }

        /// <summary>
        /// Get the outcome of the notification activations
        /// </summary>
        /// <param name="failedSMS">List of guests which SMS failed</param>
        /// <param name="failedEmails">List of guests which Email failed</param>
        /// <returns>Outcome result</returns>
        private string getOutcome(List<string> failedSMS, List<string> failedEmails)
        {
            // Returns an empty string when both lists are null or empty, which the caller reads as
            // full success. Example: one SMS failure "Ann " gives "Failed SMS's :\nAnn\n"; names
            // are trimmed.
            String _ret = "";
            if (failedSMS != null && failedSMS.Count > 0)
            {
                _ret = "Failed SMS's :\n";
                foreach (String s in failedSMS)
                {
                    _ret += s.Trim() + "\n";
                }
            }
            if (failedEmails != null && failedEmails.Count > 0)
            {
                // Starts with a newline so the email section is separated from any SMS section
                // above it.
                _ret += "\nFailed Email's :\n";
                foreach (String s in failedEmails)
                {
                    _ret += s.Trim() + "\n";
                }
            }
            return _ret;
        }
        /// <summary>
        /// Set Selections for every row (SMS/Email)
        /// </summary>
        /// <param name="pSelect">T = Select; F = De-select</param>
        /// <param name="pDoSMS">T = SMS; F = Email</param>
        private void setSelection(Boolean pSelect, Boolean pDoSMS)
        {
            foreach (DataGridViewRow row in this.dataGridView.Rows)
            {
                if (pDoSMS)
                {
                    // Only cells greyed by loadGuestsIntoView are skipped; cells greyed through
                    // the column's default style in the constructor do not have this cell colour
                    // and are still written.
                    if (row.Cells[this.hdrSendSms.Index].Style.BackColor != Color.Gainsboro)
                    {
                        row.Cells[this.hdrSendSms.Index].Value = pSelect;
                    }
                }
                else
                {
                    if (row.Cells[this.hdrSendEmail.Index].Style.BackColor != Color.Gainsboro)
                    {
                        row.Cells[this.hdrSendEmail.Index].Value = pSelect;
                    }
                }
            }
        }
        /// <summary>
        /// Click event - Select all rows' email checkboxes
        /// </summary>
        private void selectAllEmailBtn_Click(object sender, EventArgs e)
        {
            this.setSelection(true, false);
        }
        /// <summary>
        /// Click event - De-Select all rows' email checkboxes
        /// </summary>
        private void deSelectAllEmailBtn_Click(object sender, EventArgs e)
        {
            this.setSelection(false, false);
        }
        /// <summary>
        /// Click event - Select all rows' sms checkboxes
        /// </summary>
        private void selectAllSmsBtn_Click(object sender, EventArgs e)
        {
            // Without the venue SMS service, select-all for SMS stops here, since setSelection
            // would otherwise tick cells in the locked column; de-selecting is always allowed.
            if (!SdlCache.ActiveVenueAllowSMSWebservice)
            {
                MessageBox.Show("Your SMS service has not been activated.\nIn order to send SMS activations, please visit Venue Settings (system) found under Setup & Admin to activate.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            this.setSelection(true, true);
        }
        /// <summary>
        /// Click event - De-Select all rows' sms checkboxes
        /// </summary>
        private void deSelectAllSmsBtn_Click(object sender, EventArgs e)
        {
            this.setSelection(false, true);
        }
        
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        private bool cv(System.Windows.Forms.DataGridViewRow r)
        {
            // True when either the email or SMS checkbox of the row is ticked, the same test the
            // activation click handler applies to each row.
            return Convert.ToBoolean(r.Cells[hdrSendEmail.Index].Value) ||
                Convert.ToBoolean(r.Cells[hdrSendSms.Index].Value);
        }
    }
}
