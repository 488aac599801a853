/*
 * Lists the reservations that depart on the date in the picker, one list row per party that can be
 * billed for each reservation, and runs bulk actions on the rows the user ticks. loadReservations
 * fills the list view and stores a tagInfo in each item's Tag, and every action handler reads
 * those tags back to get reservation, contact and account ids. Check-out, SMS, invoice, pro-forma
 * and online-account actions work on ticked rows, while opening a reservation works on the single
 * selected row. Two static events let a host take over reservation opening and be told to refresh
 * after a check-out. The list is rebuilt after the picker changes, after a check-out and after a
 * reservation is opened.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;
using SharedUtils;
using ObvoTec;
using DorraVan;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhQuickCheckOut : FormTemplate
    {
        /// <summary>
        /// Signature of the handler that opens a reservation; openRes passes it the folio id of the
        /// selected row.
        /// </summary>
        public delegate void doubleClickFunc(int reservationID);
        public delegate void SuhCalndrRefreshFunc();
        /// <summary>
        /// Both events are static, so a handler added by one subscriber is seen by every instance
        /// of this form until it is removed; openRes and CheckOutButton_Click skip the call when no
        /// handler is attached.
        /// </summary>
        public static event doubleClickFunc callerClickFunc;
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        /// <summary>
        /// Per-row data kept in ListViewItem.Tag. As a struct it is boxed into Tag, and each cast
        /// out of Tag yields a copy, so changing a copy does not alter the stored row. ContactID or
        /// AccountID is -1 when the row does not stand for that kind of party.
        /// </summary>
        private struct tagInfo
        {
            public int ResID;
            public int ContactID;
            public int AccountID;
            public string Name;
            public string Room;
            public string Group;
            public bool IsConference;
            public DateTime Arrival;
            public DateTime Departure;
            /// <summary>
            /// Balance shown in the last column; bill-account rows of conferences keep 0 here and
            /// show "n/a" instead.
            /// </summary>
            public decimal Balance;
        }

        /// <summary>
        /// When the database is not active the constructor returns right after building the
        /// controls, so the list stays empty and the Open and online-account button states are left
        /// as the designer set them.
        /// </summary>
        public SuhQuickCheckOut()
        {
            InitializeComponent();
            if (!SdlDB.Active) return;
            loadReservations();
            // Open needs exactly one selected row, the same rule
            // ReservationListView_SelectedIndexChanged keeps afterwards.
            OpenButton.Enabled = (ReservationListView.SelectedItems.Count == 1);
            // The online-account button follows the active venue setting; GOAActivationBtn_Click
            // checks the same flag again.
            GOAActivationBtn.Enabled = SdlCache.ActiveVenueAllowGOA;
        }

        /// <summary>
        /// Rebuilds the whole list for the picker date. Each query row is one reservation joined
        /// with one of its contacts, so a reservation with several contacts yields several rows;
        /// the first row for a reservation adds its account rows and a contact row, and each later
        /// row adds only that contact's row. Any failure is wrapped in an exception with the
        /// message "Could not find reservations" and the original as inner exception.
        /// </summary>
        private void loadReservations()
        {
            try
            {
                // Column positions used below: 0 id, 1 conference flag, 2 and 3 product name and
                // description, 4 arrival, 5 departure, 6 contact id, 7 to 9 the other, agent and
                // second agent account ids, 10 group name, 11 and 12 first and last name, 13 the
                // contact's uncancelled transactions with no account, 14 to 16 uncancelled totals
                // for the accounts in columns 7 to 9. Only active reservations that are not
                // conference rooms and are not checked out, no-show or cancelled are returned;
                // non-conference reservations also need the contact link flagged HaveAccount.
                String lSQL = "SELECT SdReservations.ReservationID,SdReservations.IsConference,SdlProducts.Name," +
                    "SdlProducts.Description,SdReservations.DateArrival,SdReservations.DateDepart,SxReservationContacts.ContactID," +
                    "SdReservations.Other_AccountID,SdReservations.Agent_AccountID,SdReservations.Agent2_AccountID,SdReservations.GroupName," +
                    "(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname FROM " + SdlCache.GetSharedTableName("SdContacts") + " " +
                    "WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SxReservationContacts.ContactID)," +
                    "(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " " +
                    "WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SxReservationContacts.ContactID)," +
                    "(SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID " +
                    "AND SdTransactions.AccountID IS NULL AND SdTransactions.ContactID=SxReservationContacts.ContactID " +
                    "AND SdTransactions.Cancel_TransactionID IS NULL),"+
                    "(SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID " +
                    "AND SdTransactions.AccountID=SdReservations.Other_AccountID AND SdTransactions.Cancel_TransactionID IS NULL)," +
                    "(SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID " +
                    "AND SdTransactions.AccountID=SdReservations.Agent_AccountID AND SdTransactions.Cancel_TransactionID IS NULL)," +
                    "(SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID " +
                    "AND SdTransactions.AccountID=SdReservations.Agent2_AccountID AND SdTransactions.Cancel_TransactionID IS NULL) " +
                    "FROM SdReservations INNER JOIN SxReservationContacts ON SxReservationContacts.ReservationID=SdReservations.ReservationID " +
                    "FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID " +
                    "WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.IsConfRoom=" + SdlDB.SQLBoolean(false) +
                    " AND (SdReservations.IsConference=" + SdlDB.SQLBoolean(true) + " OR (SdReservations.IsConference=" + SdlDB.SQLBoolean(false) +
                    " AND SxReservationContacts.HaveAccount=" + SdlDB.SQLBoolean(true) + ")) AND SdReservations.DateDepart=@DateDepart" +
                   " AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.CheckedOut).ToString() + 
                    " AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.NoShow).ToString() + 
                    " AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Cancel).ToString();

                String lText;
                int lReservationID;
                bool lIsConference;
                String lRoom;
                String lGroup;
                // lKBalanace holds column 13, lBBalance column 14, lGBalance column 15 and
                // lSBalance column 16.
                decimal lKBalanace;
                decimal lBBalance;
                decimal lGBalance;
                decimal lSBalance;
                DateTime lArival;
                DateTime lDeparture;

                tagInfo aInfo;

                // BeginUpdate defers repainting while the list is cleared and refilled; EndUpdate
                // after the loop repaints once.
                ReservationListView.BeginUpdate();
                ReservationListView.Items.Clear();

                // Reservation ids already seen in this load, used to tell a reservation's first
                // query row from the rows for its further contacts.
                List<int> aIDList = new List<int>();

                List<DBParam> aParamList = new List<DBParam>();
                DBParam aParam;

                aParam = new DBParam();
                aParam.Name = "@DateDepart";
                aParam.DBType = DbType.DateTime;
                // Only the date part of the picker is sent, so a picker value of 14:30 on a day
                // matches reservations whose DateDepart is that day at midnight.
                aParam.Value = this.dateTimePickerCheckOut.Value.Date;
                aParamList.Add(aParam);

                // GetDataSet2 runs the query with the @DateDepart parameter and each returned row
                // is handled below.
                foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, aParamList)).Rows)
                {
                    lReservationID = SdlDB.SQLGetId(aRow[0]);
                    lIsConference = SdlDB.SQLGetBoolean(aRow[1]);
                    // Room column text is the product name and description joined with " - ", e.g.
                    // "12" and "Sea view" give "12 - Sea view".
                    lText = (SdlDB.SQLGetString(aRow[2]).Trim() + " - " + SdlDB.SQLGetString(aRow[3]).Trim());
                    lArival = SdlDB.SQLGetDateTime(aRow[4]);
                    lDeparture = SdlDB.SQLGetDateTime(aRow[5]);
                    lGroup = SdlDB.SQLGetString(aRow[10]).Trim();
                    lKBalanace = SdlDB.SQLGetDecimal(aRow[13]);
                    lBBalance = SdlDB.SQLGetDecimal(aRow[14]);
                    lGBalance =SdlDB.SQLGetDecimal(aRow[15]);
                    lSBalance = SdlDB.SQLGetDecimal(aRow[16]);

                    // First row for this reservation: add the account rows and one contact row. A
                    // later row for the same reservation goes to the else branch and adds only the
                    // extra contact.
                    if (!aIDList.Contains(lReservationID))
                    {
                        aIDList.Add(lReservationID);
                        // Conference reservations are shown with the room text "Conference" and an
                        // empty group column.
                        if (lIsConference)
                        {
                            int lOtherAccountID = SdlDB.SQLGetId(aRow[7]);
                            // Both branches set ContactID from column 6, so the SMS and online
                            // account buttons still reach the contact; the invoice buttons pass
                            // no contact for a row with an account.
                            if (lOtherAccountID > 0)
                            {
                                // The other account pays: one row for that account, named by
                                // account lookup, with the column 14 total as balance.
                                aInfo = new tagInfo();
                                aInfo.ResID = lReservationID;
                                aInfo.IsConference = lIsConference;
                                aInfo.Room = "Conference";
                                aInfo.Arrival = lArival;
                                aInfo.Departure = lDeparture;
                                aInfo.Group = "";
                                aInfo.ContactID = SdlDB.SQLGetId(aRow[6]);
                                aInfo.AccountID = lOtherAccountID;
                                aInfo.Name = SdlDB.DBServer.GetAccountName(aInfo.AccountID).Trim();
                                aInfo.Balance = lBBalance;

                                // Item text is the reservation id, followed by room, name, group,
                                // arrival and departure short dates and balance, matching the
                                // seven designer columns.
                                ListViewItem lItem = new ListViewItem(aInfo.ResID.ToString());
                                lItem.SubItems.Add(aInfo.Room.Trim());
                                lItem.SubItems.Add(aInfo.Name.Trim());
                                lItem.SubItems.Add(aInfo.Group.Trim());
                                lItem.SubItems.Add(aInfo.Arrival.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Departure.ToShortDateString());
                                // Balance is shown with two decimals, e.g. 1234.5 shows as 1234.50
                                // with the current culture's decimal separator.
                                lItem.SubItems.Add(aInfo.Balance.ToString("0.00"));
                                lItem.Tag = aInfo;
                                ReservationListView.Items.Add(lItem);
                            }
                            else
                            {
                                // With no other account the conference is listed under the
                                // contact's names with the contact's column 13 balance.
                                aInfo = new tagInfo();
                                aInfo.ResID = lReservationID;
                                aInfo.IsConference = lIsConference;
                                aInfo.Room = "Conference";
                                aInfo.Arrival = lArival;
                                aInfo.Departure = lDeparture;
                                aInfo.Group = "";
                                aInfo.ContactID = SdlDB.SQLGetId(aRow[6]);
                                aInfo.AccountID = -1;
                                // Names are joined as first name, " - ", last name.
                                aInfo.Name = SdlDB.SQLGetString(aRow[11]).Trim() + " - " + SdlDB.SQLGetString(aRow[12]).Trim();
                                aInfo.Balance = lKBalanace;

                                ListViewItem lItem = new ListViewItem(aInfo.ResID.ToString());
                                lItem.SubItems.Add(aInfo.Room.Trim());
                                lItem.SubItems.Add(aInfo.Name.Trim());
                                lItem.SubItems.Add(aInfo.Group.Trim());
                                lItem.SubItems.Add(aInfo.Arrival.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Departure.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Balance.ToString("0.00"));
                                lItem.Tag = aInfo;
                                ReservationListView.Items.Add(lItem);
                            }

                            // An agent account gets its own row unless it is the same account as
                            // the other account, which already has a row; e.g. other 7 and agent 7
                            // give one account row, other 7 and agent 9 give two.
                            int lAgentAccountID = SdlDB.SQLGetId(aRow[8]);
                            if ((lAgentAccountID > 0) && (lOtherAccountID != lAgentAccountID))
                            {
                                aInfo = new tagInfo();
                                aInfo.ResID = lReservationID;
                                aInfo.IsConference = lIsConference;
                                aInfo.Room = "Conference";
                                aInfo.Arrival = lArival;
                                aInfo.Departure = lDeparture;
                                aInfo.Group = "";
                                aInfo.ContactID = SdlDB.SQLGetId(aRow[6]);
                                aInfo.AccountID = lAgentAccountID;
                                aInfo.Name = SdlDB.DBServer.GetAccountName(aInfo.AccountID).Trim();
                                aInfo.Balance = lGBalance;

                                ListViewItem lItem = new ListViewItem(aInfo.ResID.ToString());
                                lItem.SubItems.Add(aInfo.Room.Trim());
                                lItem.SubItems.Add(aInfo.Name.Trim());
                                lItem.SubItems.Add(aInfo.Group.Trim());
                                lItem.SubItems.Add(aInfo.Arrival.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Departure.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Balance.ToString("0.00"));
                                lItem.Tag = aInfo;
                                ReservationListView.Items.Add(lItem);
                            }

                            // Conference bill accounts are read by a second query per reservation,
                            // so the list also shows each billed contact or account recorded for
                            // it.
                            List<DBParam> aParamList2 = new List<DBParam>();
                            DBParam aParam2 = new DBParam();
                            aParam2.Name = "@ReservationID";
                            aParam2.DBType = DbType.Int32;
                            aParam2.Value = lReservationID;
                            aParamList2.Add(aParam2);

                            // A bill-account row is kept only when its contact exists in the
                            // shared contacts table or its account exists in the shared accounts
                            // table.
                            String lSQL2 = "SELECT S.ContactID,S.AccountID FROM SxReservationBillAccounts S WHERE S.ReservationID=@ReservationID" +
                            " AND (S.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE C.ContactID=S.ContactID) OR " +
                            "S.AccountID IN (SELECT AccountID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE A.AccountID=S.AccountID))";

                            foreach (DataRow aRow2 in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL2, aParamList2)).Rows)
                            {
                                aInfo = new tagInfo();
                                aInfo.ResID = lReservationID;
                                aInfo.IsConference = lIsConference;
                                aInfo.Room = "Conference";
                                aInfo.Arrival = lArival;
                                aInfo.Departure = lDeparture;
                                aInfo.Group = "";
                                aInfo.ContactID = SdlDB.SQLGetId(aRow2[0]);
                                aInfo.AccountID = SdlDB.SQLGetId(aRow2[1]);
                                // No balance is calculated for bill-account rows; the list shows
                                // "n/a" and Balance stays 0.
                                aInfo.Balance = 0;
                                // The account name wins when both ids are set; a contact name is
                                // used only when the account id is not positive and the contact is
                                // found in the cache.
                                if (aInfo.AccountID > 0)
                                {
                                    aInfo.Name = SdlCache.GetAccountName(aInfo.AccountID).Trim();
                                }
                                else if (aInfo.ContactID > 0)
                                {
                                    SdlContact aContact = SdlCache.GetContact(aInfo.ContactID);
                                    if (aContact != null)
                                    {
                                        aInfo.Name = aContact.Firstname + " - " + aContact.Lastname;
                                    }
                                }

                                // Same column layout as the other rows, with "n/a" in place of the
                                // balance.
                                ListViewItem lItem = new ListViewItem(aInfo.ResID.ToString());
                                lItem.SubItems.Add(aInfo.Room.Trim());
                                lItem.SubItems.Add(aInfo.Name.Trim());
                                lItem.SubItems.Add(aInfo.Group.Trim());
                                lItem.SubItems.Add(aInfo.Arrival.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Departure.ToShortDateString());
                                lItem.SubItems.Add("n/a");
                                lItem.Tag = aInfo;
                                ReservationListView.Items.Add(lItem);
                            }
                        }
                        else
                        {
                            // Non-conference first row: the other account, agent and second agent
                            // each get a row, skipping any id already listed, then the contact
                            // gets a row. Account rows carry ContactID -1.
                            if (SdlDB.SQLGetId(aRow[7]) > 0)
                            {
                                aInfo = new tagInfo();
                                aInfo.ResID = lReservationID;
                                aInfo.IsConference = lIsConference;
                                aInfo.Room = lText;
                                aInfo.Arrival = lArival;
                                aInfo.Departure = lDeparture;
                                aInfo.Group = lGroup;
                                aInfo.ContactID = -1;
                                aInfo.AccountID = SdlDB.SQLGetId(aRow[7]);
                                aInfo.Name = SdlDB.DBServer.GetAccountName(aInfo.AccountID).Trim();
                                aInfo.Balance = lBBalance;

                                ListViewItem lItem = new ListViewItem(aInfo.ResID.ToString());
                                lItem.SubItems.Add(aInfo.Room.Trim());
                                lItem.SubItems.Add(aInfo.Name.Trim());
                                lItem.SubItems.Add(aInfo.Group.Trim());
                                lItem.SubItems.Add(aInfo.Arrival.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Departure.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Balance.ToString("0.00"));
                                lItem.Tag = aInfo;
                                ReservationListView.Items.Add(lItem);
                            }

                            // The agent row is added only when its id differs from the other
                            // account id.
                            if ((SdlDB.SQLGetId(aRow[8]) > 0) &&  (SdlDB.SQLGetId(aRow[7]) != SdlDB.SQLGetId(aRow[8])))
                            {
                                aInfo = new tagInfo();
                                aInfo.ResID = lReservationID;
                                aInfo.IsConference = lIsConference;
                                aInfo.Room = lText;
                                aInfo.Arrival = lArival;
                                aInfo.Departure = lDeparture;
                                aInfo.Group = lGroup;
                                aInfo.ContactID = -1;
                                aInfo.AccountID = SdlDB.SQLGetId(aRow[8]);
                                aInfo.Name = SdlDB.DBServer.GetAccountName(aInfo.AccountID).Trim();
                                aInfo.Balance = lGBalance;

                                ListViewItem lItem = new ListViewItem(aInfo.ResID.ToString());
                                lItem.SubItems.Add(aInfo.Room.Trim());
                                lItem.SubItems.Add(aInfo.Name.Trim());
                                lItem.SubItems.Add(aInfo.Group.Trim());
                                lItem.SubItems.Add(aInfo.Arrival.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Departure.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Balance.ToString("0.00"));
                                lItem.Tag = aInfo;
                                ReservationListView.Items.Add(lItem);
                            }
                            // The second agent row needs an id that differs from both the other
                            // and the agent account. Example: other 7, agent 7, agent2 9 give rows
                            // for 7 and 9 only, with balances from columns 14 and 16.
                            if ((SdlDB.SQLGetId(aRow[9]) > 0) && (SdlDB.SQLGetId(aRow[9]) != SdlDB.SQLGetId(aRow[7]))
                                && (SdlDB.SQLGetId(aRow[9]) != SdlDB.SQLGetId(aRow[8])))
                            {
                                aInfo = new tagInfo();
                                aInfo.ResID = lReservationID;
                                aInfo.IsConference = lIsConference;
                                aInfo.Room = lText;
                                aInfo.Arrival = lArival;
                                aInfo.Departure = lDeparture;
                                aInfo.Group = lGroup;
                                aInfo.ContactID = -1;
                                aInfo.AccountID = SdlDB.SQLGetId(aRow[9]);
                                aInfo.Name = SdlDB.DBServer.GetAccountName(aInfo.AccountID).Trim();
                                aInfo.Balance = lSBalance;

                                ListViewItem lItem = new ListViewItem(aInfo.ResID.ToString());
                                lItem.SubItems.Add(aInfo.Room.Trim());
                                lItem.SubItems.Add(aInfo.Name.Trim());
                                lItem.SubItems.Add(aInfo.Group.Trim());
                                lItem.SubItems.Add(aInfo.Arrival.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Departure.ToShortDateString());
                                lItem.SubItems.Add(aInfo.Balance.ToString("0.00"));
                                lItem.Tag = aInfo;
                                ReservationListView.Items.Add(lItem);
                            }

                            // The contact row of a non-conference reservation is added on its
                            // first query row whatever accounts exist, with the contact's own
                            // column 13 balance.
                            aInfo = new tagInfo();
                            aInfo.ResID = lReservationID;
                            aInfo.IsConference = lIsConference;
                            aInfo.Room = lText;
                            aInfo.Arrival = lArival;
                            aInfo.Departure = lDeparture;
                            aInfo.Group = lGroup;
                            aInfo.ContactID = SdlDB.SQLGetId(aRow[6]);
                            aInfo.AccountID = -1;
                            aInfo.Name = SdlDB.SQLGetString(aRow[11]).Trim() + " - " + SdlDB.SQLGetString(aRow[12]).Trim();
                            aInfo.Balance = lKBalanace;

                            ListViewItem lItem2 = new ListViewItem(aInfo.ResID.ToString());
                            lItem2.SubItems.Add(aInfo.Room.Trim());
                            lItem2.SubItems.Add(aInfo.Name.Trim());
                            lItem2.SubItems.Add(aInfo.Group.Trim());
                            lItem2.SubItems.Add(aInfo.Arrival.ToShortDateString());
                            lItem2.SubItems.Add(aInfo.Departure.ToShortDateString());
                            lItem2.SubItems.Add(aInfo.Balance.ToString("0.00"));
                            lItem2.Tag = aInfo;
                            ReservationListView.Items.Add(lItem2);
                        }

                    }
                    else
                    {
                        // Further contact of a reservation already listed: one contact row with
                        // that contact's column 13 balance and no account.
                        aInfo = new tagInfo();
                        aInfo.ResID = lReservationID;
                        aInfo.IsConference = lIsConference;
                        aInfo.Room = lText;
                        aInfo.Arrival = lArival;
                        aInfo.Departure = lDeparture;
                        aInfo.Group = lGroup;

                        int lContactID = SdlDB.SQLGetId(aRow[6]);
                        aInfo.ContactID = lContactID;
                        aInfo.AccountID = -1;
                        aInfo.Balance = lKBalanace;

                        // For a conference the group name is moved into the name column and the
                        // group column is left empty.
                        if (lIsConference)
                        {
                            aInfo.Group = "";
                            aInfo.Name = lGroup;
                        }
                        else
                        {
                            // A non-conference contact row is named from the first and last names
                            // of the joined contact.
                            aInfo.Name = SdlDB.SQLGetString(aRow[11]).Trim() + " - " + SdlDB.SQLGetString(aRow[12]).Trim();
                        }

                        ListViewItem lItem = new ListViewItem(aInfo.ResID.ToString());
                        lItem.SubItems.Add(aInfo.Room.Trim());
                        lItem.SubItems.Add(aInfo.Name.Trim());
                        lItem.SubItems.Add(aInfo.Group.Trim());
                        lItem.SubItems.Add(aInfo.Arrival.ToShortDateString());
                        lItem.SubItems.Add(aInfo.Departure.ToShortDateString());
                        lItem.SubItems.Add(aInfo.Balance.ToString("0.00"));
                        lItem.Tag = aInfo;
                        ReservationListView.Items.Add(lItem);
                    }
                }
                // Restores painting after all rows are added.
                ReservationListView.EndUpdate();
            }
            catch (Exception e)
            {
                // Each caller of loadReservations, including the constructor and the picker,
                // receives this wrapped exception.
                throw new Exception("Could not find reservations", e);
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // The flag reads false for the duration of Close and is set back to true once Close
            // returns.
            SdlDB.RepaintCalendar = false;
            Close();
            SdlDB.RepaintCalendar = true;
        }

        private void ReservationListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Open is available only with exactly one selected row; MultiSelect is off, so the
            // count is 0 or 1.
            OpenButton.Enabled = (ReservationListView.SelectedItems.Count == 1);
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            openRes();
        }

        private void ReservationListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            FennolioListViewSorterClass.dataType lDataType = FennolioListViewSorterClass.dataType.String;
            // Columns 0 and 1 sort as numbers, 4 and 5 (arrival and departure) as dates, and the
            // rest as strings.
            if ((e.Column == 0) || (e.Column == 1)) lDataType = FennolioListViewSorterClass.dataType.Numeric;
            if ((e.Column == 4) || (e.Column == 5)) lDataType = FennolioListViewSorterClass.dataType.Date;
            FennolioListViewSorterClass.SortListView(sender, e.Column, lDataType);
        }

        private void ReservationListView_DoubleClick(object sender, EventArgs e)
        {
            openRes();
        }

        private void openRes()
        {
            // With no handler attached to callerClickFunc, opening does nothing.
            if (callerClickFunc == null) return;

            if ((ReservationListView.SelectedItems != null) && (ReservationListView.SelectedItems.Count > 0))
            {
                // MultiSelect is off, so the first selected item is the only one.
                tagInfo aInfo = (tagInfo)ReservationListView.SelectedItems[0].Tag;
                if (aInfo.ResID > 0)
                {
                    // Event handlers run synchronously, so the steps below happen after every
                    // handler has returned.
                    callerClickFunc(aInfo.ResID);

                    // Brings the form named "SuhTransSkin1" to the front after the handler runs.
                    SdlDB.BringFormToFront("SuhTransSkin1");

                    // The list is reloaded so it shows the reservation data as it stands after the
                    // handler.
                    loadReservations();
                }
            }

        }

        private void SelectButton_Click(object sender, EventArgs e)
        {
            // Ticks every row; this sets Checked, not selection, so the Open button state does not
            // change.
            for (int aIndex = 0; aIndex < ReservationListView.Items.Count; aIndex++)
            {
                ReservationListView.Items[aIndex].Checked = true;
            }
        }

        /// <summary>
        /// Clears every tick without touching selection.
        /// </summary>
        private void UnSelectButton_Click(object sender, EventArgs e)
        {
            for (int aIndex = 0; aIndex < ReservationListView.Items.Count; aIndex++)
            {
                ReservationListView.Items[aIndex].Checked = false;
            }
        }

        private void CheckOutButton_Click(object sender, EventArgs e)
        {

            // A reservation can appear in several rows (accounts and contacts), so ids are
            // gathered once each; e.g. three ticked rows of folio 42 check it out a single time.
            List<int> aResIDList = new List<int>();

            for (int aIndex = 0; aIndex < ReservationListView.CheckedItems.Count; aIndex++)
            { 
                tagInfo aInfo = (tagInfo)ReservationListView.CheckedItems[aIndex].Tag;
                if ((aInfo.ResID > 0) && (!aResIDList.Contains(aInfo.ResID)))
                {
                    aResIDList.Add(aInfo.ResID);
                }
            }

            foreach(int lResID in aResIDList)
            {
                SdhReservation aRes = SdlDB.DBServer.LoadReservation1(lResID);
                // The reservation is passed by ref to the status change; the activity entry is
                // written only when the change returns true, and reservations that fail to load
                // are skipped.
                if (aRes != null && FennolioReservationStatus.ChangeReservationStatus(ref aRes, (int)ReservationStatus.CheckedOut))
                {
                    // Activity entries record the reservation id and the active user.
                    SdlDB.DBServer.AddActivity("User checked out reservation # : " + aRes.ReservationID.ToString(), ActivityCategory.Reservation, aRes.ReservationID, SdlCache.ActiveUserID);
                }
            }

            // Reload so checked-out reservations drop out of the list, as the query excludes that
            // status.
            loadReservations();

            // The host refresh runs only when a handler is attached, and only after the list has
            // been reloaded.
            if (callerRefreshFunc == null) return;

            callerRefreshFunc();
        }

        private void SuhQuickCheckOut_Load(object sender, EventArgs e)
        {
            // The form closes on load when the active user may not run the refresh-calendar
            // module; the list was already filled by the constructor.
            if (!SdlCache.ActiveUserMayExecute((int)ModuleDataAccess.enModules.COMMAND1_REFRESHCALENDAR, this))
            {
                Close();
            }

        }

        private void SMSButton_Click(object sender, EventArgs e)
        {
            // Nothing happens when no rows are ticked.
            if (ReservationListView.CheckedItems.Count > 0) 
            {
                FennolioSendSMS aSendSMS = new FennolioSendSMS();
                for (int aIndex = 0; aIndex < ReservationListView.CheckedItems.Count; aIndex++)
                {
                    tagInfo aInfo = (tagInfo)ReservationListView.CheckedItems[aIndex].Tag;
                    // Each ticked row's ContactID is passed as is, so duplicates and the -1 of
                    // account rows reach AddContact; handling of those is left to FennolioSendSMS.
                    aSendSMS.AddContact(aInfo.ContactID);
                }
                aSendSMS.loadContacts();
                // ShowDialog blocks until the SMS form closes.
                aSendSMS.ShowDialog(this);
            }

        }

        private void dateTimePickerCheckOut_ValueChanged(object sender, EventArgs e)
        {
            // Any change of date rebuilds the list, dropping all ticks.
            loadReservations();
        }

        /// <summary>
        /// Produces an invoice (invoice true) or a pro-forma (invoice false) for one party of a
        /// reservation, emailed when email is true. A positive contactID selects the guest path and
        /// wins over accountID; otherwise a positive accountID selects the account path; if neither
        /// is positive nothing is produced. Transactions come from the group folio when the
        /// reservation belongs to a group, else from the reservation alone. A real invoice is saved
        /// before its document is built; a pro-forma uses invoice id -1 and saves nothing.
        /// </summary>
        private void GenerateInvoices(int reservationID, int accountID, int contactID, bool invoice, bool email)
        {
            SdhReservation aRes = null;

            if (reservationID > 0)
                aRes = SdlDB.DBServer.LoadReservation1(reservationID);

            // An id of 0 or less, or a reservation that does not load, ends the call with nothing
            // shown.
            if (aRes == null) return;

            Cursor lCursor = Cursor.Current;

            // The wait cursor is shown while transactions are loaded, filtered and turned into
            // documents.
            Cursor.Current = Cursors.WaitCursor;

            // A transaction of type TransactionTypes.NONE is loaded and passed as the template to
            // GetReservationGroupTransactions, as getResTrans also does.
            SdhTransaction aTempTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.NONE);

            List<SdhTransaction> aFilteredTransactions = null;
            List<SdhTransaction> aFilteredAdjustments = null;

            SdlAccount aAccount = null;
            // A fresh invoice object is loaded up front; the pro-forma paths read only its
            // UseGroupPax value.
            SdhInvoice aInvoice = SdlDB.DBServer.LoadInvoice();

            List<SdhTransaction> lTempTransactions = null;
            // A positive GroupReservationFolio means the transactions of the whole group are
            // loaded by that folio with the group flag true.
            if (aRes.GroupReservationFolio > 0)
            {
                lTempTransactions = SdlDB.DBServer.GetReservationGroupTransactions(aTempTrans, aRes.GroupReservationFolio, true);
            }
            else
            {
                lTempTransactions = SdlDB.DBServer.GetReservationGroupTransactions(aTempTrans, aRes.ReservationID, false);
            }

            if (invoice)
            {
                // Guest invoice when a contact is given.
                if (contactID > 0)
                {
                    aInvoice.ReservationID = aRes.ReservationID;
                    aInvoice.AccountID = -1;
                    aInvoice.ContactID = contactID;
                    aInvoice.Comments = "Folio: " + aRes.ReservationID.ToString() + " - " + SdlDB.DBServer.GetContactNameSurname(contactID);
                    // Keeps only the transactions that belong on this contact's reservation
                    // invoice; the account id is -1 here, so the contact alone decides.
                    SdlDB.DBServer.FilterTransactionArray1(lTempTransactions, ref aFilteredTransactions, aRes, InvoiceType.Reservation, aInvoice.ContactID, aInvoice.AccountID);
                    aInvoice.Transactions = aFilteredTransactions;

                    // When the filter returns no list the call ends before any prompt.
                    if (aInvoice.Transactions == null)
                    {
                        return;
                    }

                    // The user must confirm that invoicing completes the reservation; answering No
                    // ends the call without saving.
                    if (MessageBox.Show(this, SdlResources.getValue("strInvCompletesRes"), SdlResources.getValue("strInv"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        if (aInvoice.Transactions != null)
                        {
                            foreach (SdhTransaction aTran in aInvoice.Transactions)
                            {
                                // The first transaction with ProductID 1 triggers the unallocated
                                // warning once; answering No clears the list so nothing is saved,
                                // and the loop stops after that first match either way.
                                if (aTran.ProductID == 1)
                                {
                                    if (MessageBox.Show("There are transactions that are unallocated.\n\nWould you like to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                    {
                                        aInvoice.Transactions = null;
                                    }
                                    break;
                                }
                            }
                        }
                        if (aInvoice.Transactions != null)
                        {
                            // Payments are checked over the invoice's transactions just before
                            // saving.
                            aInvoice.Transactions = SdlCache.CheckInvoicePayments(aInvoice.Transactions);
                            string lResult = null;
                            // SaveInvoice updates the invoice by ref, and its InvoiceID is then
                            // passed to the document; on failure lResult holds the message shown
                            // to the user.
                            if (SdlDB.DBServer.SaveInvoice(ref aInvoice, ref lResult, SdlCache.ActiveUserID))
                            {

                                // Group invoices also fetch every reservation of the folio for the
                                // document.
                                if (aRes.GroupReservationFolio > 0)
                                {
                                    List<SdhReservation> aGroupReservations = null;
                                    aGroupReservations = SdlDB.DBServer.GetGroupReservations(aRes.GroupReservationFolio);
                                    // Group reservations pass all reservations of the folio and
                                    // the group invoice type; others pass null and the simple
                                    // type. Guest invoices pass no account.
                                    new FennolioWordInvoiceClass(aInvoice.InvoiceID, false, false, aRes, contactID, null, aInvoice.Transactions, aGroupReservations, (BelraBex.Enums.InvoiceTypeConsts)((int)BelraBex.Enums.InvoiceTypeConsts.GroupReservationInvoice), email, aInvoice.UseGroupPax);
                                }
                                else
                                {
                                    new FennolioWordInvoiceClass(aInvoice.InvoiceID, false, false, aRes, contactID, null, aInvoice.Transactions, null, (BelraBex.Enums.InvoiceTypeConsts)((int)BelraBex.Enums.InvoiceTypeConsts.SimpleReservationInvoice), email, aInvoice.UseGroupPax);
                                }
                            }
                            else 
                            {
                                // Save failed: the message from SaveInvoice is shown and no
                                // document is built.
                                MessageBox.Show(lResult, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                else if (accountID > 0)
                {
                    // Account path: the contact id is set to -1 and the comment takes the guest
                    // name of the reservation rather than the account name.
                    aInvoice.ReservationID = aRes.ReservationID;
                    aInvoice.AccountID = accountID;
                    aInvoice.ContactID = -1;
                    aInvoice.Comments = "Folio: " + aRes.ReservationID.ToString() + " - " + SdlDB.DBServer.GetGuestName(aRes.ReservationID);
                    SdlDB.DBServer.FilterTransactionArray1(lTempTransactions, ref aFilteredTransactions, aRes, InvoiceType.Account, aInvoice.ContactID, aInvoice.AccountID);
                    aInvoice.Transactions = aFilteredTransactions;

                    if (aInvoice.Transactions == null)
                    {
                        return;
                    }

                    if (MessageBox.Show(this, SdlResources.getValue("strInvCompletesRes"), SdlResources.getValue("strInv"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        // Same unallocated check as the guest path: one prompt at the first
                        // ProductID 1 transaction, and No ends the call.
                        foreach (SdhTransaction aTran in aInvoice.Transactions)
                        {
                            if (aTran.ProductID == 1)
                            {
                                if (MessageBox.Show("There are transactions that are unallocated.\n\nWould you like to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                {
                                    aInvoice.Transactions = null;
                                }
                                break;
                            }
                        }

                        if (aInvoice.Transactions == null)
                        {
                            return;
                        }

                        aInvoice.Transactions = SdlCache.CheckInvoicePayments(aInvoice.Transactions);
                        string lResult = null;
                        if (SdlDB.DBServer.SaveInvoice(ref aInvoice, ref lResult, SdlCache.ActiveUserID))
                        {
                            // accountID is positive on this path, so the account is loaded for the
                            // document.
                            if (aInvoice.AccountID > 0)
                            {
                                aAccount = SdlDB.DBServer.LoadAccount(aInvoice.AccountID);
                            }

                            if (aRes.GroupReservationFolio > 0)
                            {
                                List<SdhReservation> aGroupReservations = null;
                                aGroupReservations = SdlDB.DBServer.GetGroupReservations(aRes.GroupReservationFolio);
                                // Account invoices pass the reservation's own ContactID together
                                // with the loaded account.
                                new FennolioWordInvoiceClass(aInvoice.InvoiceID,false,false, aRes, aRes.ContactID, aAccount, aInvoice.Transactions, aGroupReservations, (BelraBex.Enums.InvoiceTypeConsts)((int)BelraBex.Enums.InvoiceTypeConsts.GroupAccountInvoice), email, aInvoice.UseGroupPax);
                            }
                            else
                            {
                                new FennolioWordInvoiceClass(aInvoice.InvoiceID,false,false, aRes, aRes.ContactID, aAccount, aInvoice.Transactions, null, (BelraBex.Enums.InvoiceTypeConsts)((int)BelraBex.Enums.InvoiceTypeConsts.SimpleAccountInvoice), email, aInvoice.UseGroupPax);
                            }

                        }
                        else
                        {
                            MessageBox.Show(lResult, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                    }
                }
            }
            else
            {
                // Pro-forma: only adjustment-type transactions are selected for the contact and
                // nothing is saved; a null result produces no document.
                if (contactID > 0)
                {
                    // filterTrans takes accountID before contactID and hands them on to
                    // FilterTransactionArray1 as contact then account, the order used at the
                    // invoice calls.
                    filterTrans(lTempTransactions, ref aFilteredAdjustments, InvoiceType.Adjustments, aRes, accountID, contactID);
                    if (aFilteredAdjustments != null)
                    {
                        // An empty adjustment list produces no document, the same as null.
                        if (aFilteredAdjustments.Count > 0)
                        {
                            if (aRes.GroupReservationFolio > 0)
                            {
                                List<SdhReservation> aGroupReservations = null;
                                aGroupReservations = SdlDB.DBServer.GetGroupReservations(aRes.GroupReservationFolio);

                                // The pro-forma document gets invoice id -1 and true as its second
                                // argument, where saved invoices pass their new id and false.
                                new FennolioWordInvoiceClass(-1, true, false, aRes, contactID, null, aFilteredAdjustments, aGroupReservations, (BelraBex.Enums.InvoiceTypeConsts)((int)BelraBex.Enums.InvoiceTypeConsts.GroupReservationInvoice), email, aInvoice.UseGroupPax);
                            }
                            else
                            {
                                new FennolioWordInvoiceClass(-1, true, false, aRes, contactID, null, aFilteredAdjustments, null, (BelraBex.Enums.InvoiceTypeConsts)((int)BelraBex.Enums.InvoiceTypeConsts.SimpleReservationInvoice), email, aInvoice.UseGroupPax);
                            }
                        }
                    }
                }
                else if (accountID > 0)
                {
                    // The account pro-forma uses the account adjustments filter and, like the
                    // account invoice, names the reservation's contact alongside the loaded
                    // account.
                    filterTrans(lTempTransactions, ref aFilteredAdjustments, InvoiceType.AccountAdjustments, aRes, accountID, contactID);

                    if (aFilteredAdjustments != null)
                    {
                        if (aFilteredAdjustments.Count > 0)
                        {
                            // The account is loaded only when there are adjustments to show.
                            aAccount = SdlDB.DBServer.LoadAccount(accountID);
                            if (aRes.GroupReservationFolio > 0)
                            {
                                List<SdhReservation> aGroupReservations = null;
                                aGroupReservations = SdlDB.DBServer.GetGroupReservations(aRes.GroupReservationFolio);

                                new FennolioWordInvoiceClass(-1, true, false, aRes, aRes.ContactID, aAccount, aFilteredAdjustments, aGroupReservations, (BelraBex.Enums.InvoiceTypeConsts)((int)BelraBex.Enums.InvoiceTypeConsts.GroupAccountInvoice), email, aInvoice.UseGroupPax);
                            }
                            else
                            {
                                new FennolioWordInvoiceClass(-1, true, false, aRes, aRes.ContactID, aAccount, aFilteredAdjustments, null, (BelraBex.Enums.InvoiceTypeConsts)((int)BelraBex.Enums.InvoiceTypeConsts.SimpleAccountInvoice), email, aInvoice.UseGroupPax);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Wrapper that reorders its contact and account arguments for FilterTransactionArray1.
        /// </summary>
        private void filterTrans(List<SdhTransaction> oldArray, ref List<SdhTransaction> newArray, InvoiceType type, SdhReservation res, int accountID, int contactID)
        {
            SdlDB.DBServer.FilterTransactionArray1(oldArray, ref newArray, res, type, contactID, accountID);
        }

        /// <summary>
        /// Returns the transactions of pRes alone, taken from the group folio when pIsGroup is
        /// true. With pIsGuest true it keeps transactions with no account that belong to the
        /// reservation's contact; otherwise it keeps transactions on the reservation's AgentID
        /// account. The result stays null when nothing matches or nothing loads.
        /// </summary>
        private List<SdhTransaction> getResTrans(bool pIsGuest, bool pIsGroup, SdhReservation pRes)
        {
            List<SdhTransaction> aArray = null;
            List<SdhTransaction> aTempArray = null;

            SdhTransaction aTempTran = SdlDB.DBServer.LoadTransaction(TransactionTypes.NONE);

            if (pIsGroup)
            {
                aArray = SdlDB.DBServer.GetReservationGroupTransactions(aTempTran, pRes.GroupReservationFolio, true);
            }
            else
            {
                aArray = SdlDB.DBServer.GetReservationGroupTransactions(aTempTran, pRes.ReservationID, false);
            }

            // A null load returns null.
            if (aArray != null)
            {
                for (int aIndex = 0; aIndex < aArray.Count; aIndex++)
                {
                    // A group load can include other reservations of the folio, so each
                    // transaction is checked against pRes.ReservationID first.
                    if (aArray[aIndex].ReservationID == pRes.ReservationID)
                    {
                        if (pIsGuest)
                        {
                            if ((aArray[aIndex].AccountID <= 0) && (aArray[aIndex].ContactID == pRes.ContactID))
                            {
                                // AddTranToTranArray receives the result list by ref, which lets
                                // it build the list starting from null.
                                SdlCache.AddTranToTranArray(aArray[aIndex], ref aTempArray);
                            }
                        }
                        else
                        {
                            // AgentID must be positive to match, because AccountID has to be above
                            // 0.
                            if ((aArray[aIndex].AccountID > 0) && (aArray[aIndex].AccountID == pRes.AgentID))
                            {
                                SdlCache.AddTranToTranArray(aArray[aIndex], ref aTempArray);
                            }
                        }
                    }

                }
            }
            return aTempArray;

        }

        /// <summary>
        /// Generates one invoice per ticked row, so a reservation with two ticked parties gets two
        /// invoices. Rows with an account pass contact -1 so GenerateInvoices takes the account
        /// path; IsRadioButton1 is the Email choice and becomes the email flag.
        /// </summary>
        private void fennolioEmailDisplayButtonInvoice_evButtonClick(bool IsRadioButton1)
        {
            for (int aIndex = 0; aIndex < ReservationListView.CheckedItems.Count; aIndex++)
            {
                tagInfo aInfo = (tagInfo)ReservationListView.CheckedItems[aIndex].Tag;
                GenerateInvoices(aInfo.ResID, aInfo.AccountID, aInfo.AccountID > 0 ? -1 : aInfo.ContactID, true, IsRadioButton1);
            }
        }

        /// <summary>
        /// Same loop as the invoice button but with invoice false, so each ticked row gets a
        /// pro-forma of its adjustments.
        /// </summary>
        private void fennolioEmailDisplayButtonProForma_evButtonClick(bool IsRadioButton1)
        {
            for (int aIndex = 0; aIndex < ReservationListView.CheckedItems.Count; aIndex++)
            {
                tagInfo aInfo = (tagInfo)ReservationListView.CheckedItems[aIndex].Tag;
                GenerateInvoices(aInfo.ResID, aInfo.AccountID, aInfo.AccountID > 0 ? -1 : aInfo.ContactID, false, IsRadioButton1);
            }

        }

        private void GOAActivationBtn_Click(object sender, EventArgs e)
        {
            // Re-checks the venue flag because the button state is set only once, in the
            // constructor.
            if (!SdlCache.ActiveVenueAllowGOA) return;
            if (ReservationListView.CheckedItems.Count <= 0)
            {
                MessageBox.Show("Please select at least one guest.","Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Lists of distinct reservation ids and distinct contact ids handed to the
            // online-account dialog.
            List<int> lGuests = new List<int>();
            List<int> lResIDList = new List<int>();

            foreach (ListViewItem item in ReservationListView.CheckedItems)
            {
                // Items without a Tag are skipped.
                if (item.Tag != null)
                {
                    tagInfo lInfo = ((tagInfo)item.Tag);
                    // Only rows with both a reservation and a contact count, so account rows of
                    // non-conference reservations (ContactID -1) are left out; each reservation
                    // and each contact is added once.
                    if (lInfo.ResID > 0 && lInfo.ContactID > 0)
                    {
                        if (!lResIDList.Contains(lInfo.ResID))
                        {
                            lResIDList.Add(lInfo.ResID);
                        }

                        if (!lGuests.Contains(lInfo.ContactID))
                        {
                            lGuests.Add(lInfo.ContactID);
                        }
                    }
                }
            }

            // The dialog opens even when both lists are empty, for example when only account rows
            // were ticked.
            SuhGuestOnlineAccount aGuestOnlineAccount = new SuhGuestOnlineAccount(lResIDList, lGuests);
            aGuestOnlineAccount.ShowDialog(this);

        }
    }
}
