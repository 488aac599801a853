/*
 * Lists the reservations arriving on the picked date that are not yet checked in, cancelled,
 * deleted, no-show or inactive, and runs actions on them. loadReservations builds one row per
 * reservation, or one per linked guest when the all-guests box is ticked, and stores the
 * reservation and contact IDs in each row's Tag. The actions read those tags: checked rows drive
 * check-in, SMS, registration forms and guest online accounts, while the single selected row
 * drives opening a reservation and cutting a key card. Check-in and opening a reservation reload
 * the list afterwards, and check-in also raises a static event so other screens can refresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using ZenviDex;
using SharedUtils;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhQuickCheckIn : FormTemplate
    {
        /// <summary>
        /// Because the event is static, every subscriber is notified by any instance of this form;
        /// it is raised only after a check-in run.
        /// </summary>
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;
        /// <summary>
        /// Opening a reservation is handed to whoever subscribed here; openRes does nothing when no
        /// subscriber is attached.
        /// </summary>
        public delegate void doubleClickFunc(int reservationID);
        public static event doubleClickFunc callerClickFunc;
        private SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        /// <summary>
        /// When the database is inactive the list stays empty and the buttons keep the state set in
        /// the designer.
        /// </summary>
        public SuhQuickCheckIn()
        {
            InitializeComponent();
            if (!SdlDB.Active) return;

            loadReservations();
           
        }
        /// <summary>
        /// Stored in each list item's Tag; ContactID is used by the SMS, registration form and
        /// online account actions, and ReservationID by the rest.
        /// </summary>
        private struct tagInfo
        {
            public int ReservationID;
            public int ContactID;
        }

        /// <summary>
        /// Rebuilds the list from scratch; it runs from the constructor, on date or checkbox
        /// changes, after check-in and after a reservation is opened.
        /// </summary>
        private void loadReservations()
        {
            int resID = -1;
            int prodID = -1;
            int contactID = -1;
            string data;
            string SQL;

            if (!SdlDB.Active) return;

            tagInfo info = new tagInfo();

            try
            {
                ReservationListView.BeginUpdate();
                ReservationListView.Items.Clear();
                SQL = "SELECT A.ReservationID,A.ProductID,C.ContactID,C.Firstname,C.Lastname,A.Remarks,A.GroupName,A.DateArrival,A.DateDepart FROM SdReservations A";
                // Joining through the link table yields one row per linked contact, so a
                // reservation with three guests shows three rows with the same ID; the check-in
                // and online account handlers remove these duplicates.
                if (checkBoxAllGuests.Checked)
                {
                    SQL += " INNER JOIN SxReservationContacts X ON A.ReservationID = X.ReservationID INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON X.ContactID = C.ContactID";
                }
                else
                {
                    SQL += " INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON A.ContactID=C.ContactID";
                }
                // The status, no-show and active filters are written into the SQL as literals;
                // only the arrival date goes in as a parameter.
                SQL += " WHERE A.DateArrival=@DateArrival AND A.ReservationStatusID<>" + ((int)SdlCache.eReservationStatus.reservationCheckedIn).ToString() +
                " AND A.ReservationStatusID<>" + ((int)SdlCache.eReservationStatus.reservationCancelled).ToString() + " AND A.ReservationStatusID<>" + ((int)SdlCache.eReservationStatus.reservationDeleted).ToString() +
                " AND A.NoShow=" + SdlDB.SQLBoolean(false) + " AND A.IsActive=" + SdlDB.SQLBoolean(true);

                List<DBParam> parms = new List<DBParam>();
                DBParam param = default(DBParam);
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                // Taking .Date sends the picked day with its time part set to zero.
                param.Value = dateTimePickerCheckIn.Value.Date;
                parms.Add(param);
                DataSet DataSet = SdlDB.DBServer.GetDataSet2(SQL, parms);

                DataTable DataTable = SdlDB.GetDataSetTable(DataSet);
                foreach (DataRow Row in DataTable.Rows)
                {
                    // Row indexes follow the SELECT order: 0 reservation, 1 product, 2 contact, 3
                    // and 4 first and last name, 5 remarks, 6 group, 7 arrival, 8 departure; the
                    // sub-items are added in the same order as the column headers.
                    resID = Convert.ToInt32(Row[0]);
                    ListViewItem item = new ListViewItem(resID.ToString());

                    prodID = SdlDB.SQLGetId(Row[1]);
                    contactID = SdlDB.SQLGetId(Row[2]);
                    data = SdlCache.GetProductName(prodID) + " - " + SdlCache.GetProductDescription(prodID);
                    item.SubItems.Add(data);
                    item.SubItems.Add(SdlDB.SQLGetString(Row[3]) + " " + SdlDB.SQLGetString(Row[4]));
                    item.SubItems.Add(SdlDB.SQLGetString(Row[5]));
                    item.SubItems.Add(SdlDB.SQLGetString(Row[6]));
                    item.SubItems.Add(SdlDB.SQLGetDateTime(Row[7]).ToShortDateString());
                    item.SubItems.Add(SdlDB.SQLGetDateTime(Row[8]).ToShortDateString());

                    info.ReservationID = resID;
                    info.ContactID = contactID;
                    // tagInfo is a struct, so assigning it to Tag boxes a copy, and reusing the
                    // one variable on the next row leaves earlier tags unchanged.
                    item.Tag = info;

                    ReservationListView.Items.Add(item);
                }
                ReservationListView.EndUpdate();
                // Clearing the items drops the selection, so the button states are recomputed
                // here.
                doButtonsEnabled();
                }
                catch (Exception e)
                {
                    // Any failure, including a bad query, surfaces as this exception with the
                    // original kept as its inner exception.
                    throw new Exception("Could not load reservations", e);
                }

        }

        private void CheckInButton_Click(object sender, EventArgs e)
        {
            SdhReservation reservation;
            List<int> checkedIn = new List<int>();

            // Collecting distinct IDs first makes sure a reservation shown once per guest is
            // checked in only once.
            for (int i = 0; i < ReservationListView.CheckedItems.Count; i++)
            {
                tagInfo info = (tagInfo)ReservationListView.CheckedItems[i].Tag;
                if (info.ReservationID > 0 && !checkedIn.Contains(info.ReservationID))
                    checkedIn.Add(info.ReservationID);
            }

            foreach (int ResID in checkedIn)
            {
                // Attemp to load a reservation from the DB
                reservation = SdlDB.DBServer.LoadReservation1(ResID);
                if (reservation != null)
                {
                    // Change the reservation status to checked in
                    // We don't want to change the status if the user has given up
                    // This is to avoid the don't save sequence
                    if (FennolioReservationStatus.ChangeReservationStatus(ref reservation, (int)SdlCache.eReservationStatus.reservationCheckedIn))
                    {                    
                        // Add this activity to the log
                        ActivityCategory activityCategory = ActivityCategory.A5_Reservation;
                        // The activity is logged only when the status change succeeded.
                        SdlDB.DBServer.AddActivity("User checked in reservation # : " + reservation.ReservationID.ToString(),
                                                    activityCategory, reservation.ReservationID, SdlCache.ActiveUserID);
                    }
                }
            }

            // After a reload, reservations that were checked in disappear from the list because
            // the query excludes the checked-in status.
            loadReservations();
            if (callerRefreshFunc != null)
                callerRefreshFunc();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Whatever Close triggers sees the repaint flag as false; it is set back to true once
            // Close returns.
            SdlDB.RepaintCalendar = false;
            Close();
            SdlDB.RepaintCalendar = true;
        }
        private void openRes()
        {
            if (callerClickFunc == null) return;

            if (ReservationListView.SelectedItems != null && ReservationListView.SelectedItems.Count > 0)
            {
                // MultiSelect is off, so index 0 is the only possible selection.
                tagInfo info = (tagInfo)ReservationListView.SelectedItems[0].Tag;
                if (info.ReservationID > 0)
                {
                    callerClickFunc(info.ReservationID);
                    SdlDB.BringFormToFront("SuhTransSkin1");
                    // Reloads after the subscriber has handled the open, so the list shows the
                    // database state at that point.
                    loadReservations();
                }
            }
        }
        private void OpenButton_Click(object sender, EventArgs e)
        {
            openRes();
        }

        private void SelectButton_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ReservationListView.Items.Count; i++)
                ReservationListView.Items[i].Checked = true;
        }

        private void UnSelectButton_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ReservationListView.Items.Count; i++)
                ReservationListView.Items[i].Checked = false;
        }


        private void ArrDepButton_Click(object sender, EventArgs e)
        {
            new SuhHouseList(SuhHouseList.ReportName.ArrivalsDepartures).ShowDialog(this);
        }

        private void ReservationListView_DoubleClick(object sender, EventArgs e)
        {
            openRes();
        }

        private void SuhQuickCheckIn_Load(object sender, EventArgs e)
        {
            // Closing from Load discards the form when the active user lacks check-in permission.
            if (!SdlCache.ActiveUserMayExecute(Protect.mCheckin, this))
                Close();

        }

        private void SMSButton_Click(object sender, EventArgs e)
        {
            // With no checked rows nothing happens; otherwise each checked row's contact is added,
            // so in all-guests mode every ticked guest of a reservation becomes a recipient.
            if (ReservationListView.CheckedItems.Count > 0)
            {
                FennolioSendSMS chatWindow = new FennolioSendSMS();

                for (int i = 0; i < ReservationListView.CheckedItems.Count; i++)
                {
                    tagInfo info = (tagInfo)ReservationListView.CheckedItems[i].Tag;
                    chatWindow.AddContact(info.ContactID);
                }
                // The contacts are loaded only after all of them have been added, just before the
                // dialog opens.
                chatWindow.loadContacts();
                chatWindow.ShowDialog(this);
            }
        }

        private void dateTimePickerCheckIn_ValueChanged(object sender, EventArgs e)
        {
            loadReservations();
        }

        private void ReservationListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            doButtonsEnabled();
        }

        private void checkBoxAllGuests_CheckedChanged(object sender, EventArgs e)
        {
            loadReservations();
        }

        private void ReservationListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Column 0 holds reservation IDs and sorts as numbers, so 9 comes before 10; columns 5
            // and 6 hold short date strings and sort as dates; all other columns sort as text.
            var tType = FennolioListViewSorterClass.dataType.CHAR;

            // 0 - Reservation ID
            if (e.Column == 0)
                tType = FennolioListViewSorterClass.dataType.DECIMAL;

            // 5/6 Arr/Dep
            if (e.Column == 5 || e.Column == 6)
                tType = FennolioListViewSorterClass.dataType.DATE;
 
            FennolioListViewSorterClass.SortListView(sender, e.Column, tType);
        }

        private void buttonCutKeycard_Click(object sender, EventArgs e)
        {
            if (ReservationListView.SelectedItems != null && ReservationListView.SelectedItems.Count > 0)
            {
                tagInfo info = (tagInfo)ReservationListView.SelectedItems[0].Tag;
                if (info.ReservationID > 0)
                {
                    // When the setting is on, a balance above zero blocks the cut; a zero or
                    // credit balance lets it proceed.
                    if (SdlCache.Interfaces.PreventNonZeroCutCard)
                    {
                        if (SdlDB.DBServer.CalculateReservationBalance(info.ReservationID) > 0)
                        {
                            MessageBox.Show("Guest must not have an outstanding balance on account. Please collect payment from guest before cutting the room key", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }

                    Cursor origCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    // The stored provider number chooses the key card interface; a value that
                    // matches no case makes no call, and the cursor is restored either way.
                    switch (SdlCache.Interfaces.KeyCardProvider)
                    {
                        case (int)KeyCardProviders.Salto:
                            SuhVingCardInterface.SuhSaltoCardInterface.CheckInGuest(info.ReservationID);
                            break;
                        case (int)KeyCardProviders.Ving:
                            SuhVingCardInterface.SuhVingCardInterface.CheckInGuest(info.ReservationID);
                            break;
                        case (int)KeyCardProviders.Adel:
                            SuhVingCardInterface.SuhAdelCardInterface.CheckInGuest(info.ReservationID);
                            break;
                        case (int)KeyCardProviders.Miwa:
                            SuhVingCardInterface.Miwa.CheckInGuest(info.ReservationID);
                            break;
                            case (int)KeyCardProviders.HotelTronix:
                            SuhVingCardInterface.HotelTronix.CheckInGuest(info.ReservationID);
                            break;

                    }
                    Cursor.Current = origCursor;
                }
            }
        }
        
        private void doButtonsEnabled()
        {
            // Opening a reservation and cutting a key need exactly one selected row; the key card
            // button also requires the key card interface to report itself active.
            OpenButton.Enabled = ReservationListView.SelectedItems.Count == 1;
            buttonCutKeycard.Enabled = ReservationListView.SelectedItems.Count == 1 && SuhVingCardInterface.SuhVingCardInterface.KeyCardActive();
            // The online account button follows the venue setting only, whatever is selected.
            GOAActivationBtn.Enabled = SdlCache.ActiveVenueAllowGOA;
        }

        private void fennolioEmailDisplayButtonPrintReg_evButtonClick(bool IsRadioButton1)
        {
            // The button and Close stay disabled until the loop has gone through every checked
            // row.
            this.fennolioEmailDisplayButtonPrintReg.ButtonEnabled = false;
            CloseButton.Enabled = false;
            for (int i = 0; i < ReservationListView.CheckedItems.Count; i++)
            {
                tagInfo info = (tagInfo)ReservationListView.CheckedItems[i].Tag;
                if (info.ReservationID > 0)
                {
                    // The first radio button is labelled Print in the designer; choosing it passes
                    // false as the last argument, while choosing Display passes true.
                    new DorraVan.FennolioWordApplication(info.ReservationID, info.ContactID, @"General_Registration form.doc", false, !IsRadioButton1);
                }
            }
            this.fennolioEmailDisplayButtonPrintReg.ButtonEnabled = true;
            CloseButton.Enabled = true;
        }

        private void GOAActivationBtn_Click(object sender, EventArgs e)
        {
            // The venue check is repeated here as well as in doButtonsEnabled, so this handler
            // does nothing when the venue does not allow online accounts.
            if (!SdlCache.ActiveVenueAllowGOA) return;

            if (ReservationListView.CheckedItems.Count <= 0)
            {
                MessageBox.Show("Please select at least one guest.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            List<int> resIDList = new List<int>();
            List<int> contactIDList = new List<int>();
            // Only rows where both IDs are positive are used, and each list is deduplicated on its
            // own; for example, rows (10,5) and (10,6) give reservation list [10] and contact list
            // [5,6].
            foreach (ListViewItem item in ReservationListView.CheckedItems)
            {
                if (item.Tag != null)
                {
                    tagInfo info = (tagInfo)item.Tag;
                    if (info.ReservationID > 0 && info.ContactID > 0)
                    {
                        if (!resIDList.Contains(info.ReservationID))
                        {
                            resIDList.Add(info.ReservationID);
                        }
                        if (!contactIDList.Contains(info.ContactID))
                        {
                            contactIDList.Add(info.ContactID);
                        }
                    }
                }
            }

            SuhGuestOnlineAccount gaOutput = new SuhGuestOnlineAccount(resIDList, contactIDList);
            gaOutput.ShowDialog(this);
        }
    }
}
