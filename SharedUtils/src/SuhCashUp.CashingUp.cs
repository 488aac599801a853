/*
 * Runs the cash-up workflow on this form: it picks which users' transactions to cash up, asks for
 * confirmation, and cashes up each user. After each one it can print to the POS terminal or keep
 * the lines for local printing, offer a clock-out and show the report. The click handlers and
 * OpenFromCashUpManagement share the fields mUserID and mCashUpID, call PrintCashUpDisplay, and
 * switch the form into the same enlarged transaction layout. loadUsers, loadUser and loadHistory
 * fill the list views from SdTransactions queries that include getNewCashupString clauses. The
 * static doCashUp(int) and AnyOutstandingCashups let other screens prompt for a cash-up or test
 * whether one is outstanding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace SharedUtils
{
    public partial class SuhCashUp : FormTemplate
    {
        #region CashupPersonal, CashupGlobal
        /// <summary>
        /// Cashes up every queued user in turn. Permission checks happen before the confirmation
        /// dialog and again inside the loop, and each user's own print, clock-out and report steps
        /// finish before the next user starts.
        /// </summary>
        private void CashUpButton_Click(object sender, EventArgs e)
        {
            // In the POS app with a terminal set, permission 1011 is checked. Every other case
            // checks the account cash-up user type instead.
            if (SdlDB.CurrentApp == SdlDB.SdlApps.Pos && mPosTerm != null)
            {
                if (!SdlCache.ActiveUserMayExecute(1011, this))
                    return;
            }
            else
            {
                if (!SdlCache.ActiveUserMayExecute((int)UserTypes.SDH_UTB_ACCOUNT_CASHUP, this))
                    return;
            }

            // Both buttons are disabled before any check, dialog or early return below.
            CashUpButton.Enabled = false;
            ReportButton.Enabled = false;

            List<int> userIDs = new List<int>();

            //getting cashups to be done
            if (!mSingleUser)
            {
                // Only checked users that have at least one row matched by getNewCashupString with
                // TranType.All are queued. A checked user with no matching rows is dropped without
                // a message.
                if (UsersListView.CheckedItems.Count > 0)
                {
                    for (int count = 0; count < UsersListView.CheckedItems.Count; count++)
                    {
                        if (SdlDB.DBServer.CountRows("SdTransactions", getNewCashupString("WHERE", "", (int)UsersListView.CheckedItems[count].Tag, TranType.All)) > 0)
                        {
                            userIDs.Add((int)UsersListView.CheckedItems[count].Tag);
                        }
                    }
                }
            }
            // Fallback when nothing was queued. For example, on a single-user form with mUserID 7,
            // or when the checked users had no rows, userIDs becomes {7}. If mUserID is 0 or less,
            // userIDs stays empty and the loop below does nothing.
            if (mUserID > 0 && SdlCache.ListIsNullOrEmpty(userIDs))//if the action only involves one user
            {
                userIDs.Add(mUserID);
            }

            if (userIDs.Count > 0)
            {
                //do confirmation box
                List<string> userlist = new List<string>();
                bool otherUser = false;

                // With more than one user, at least one of them is acting on someone else's
                // behalf, so permission 301 is checked once before the names are gathered.
                if (userIDs.Count > 1)
                {
                    //permission check
                    if (!SdlCache.ActiveUserMayExecute(301, this)) return;

                    otherUser = true;
                }

                //to make user realise if they are doing the cashup on behalf of someone else
                for (int count = 0; count < userIDs.Count; count++)
                {
                    // With a single user, permission 301 is required only if that user is not the
                    // active user. otherUser stops the check from repeating.
                    if (!otherUser)
                    {
                        if (userIDs[count] != SdlCache.ActiveUserID)
                        {
                            //permission check
                            if (!SdlCache.ActiveUserMayExecute(301, this)) return;

                            otherUser = true;
                        }
                    }

                    userlist.Add(SdlCache.GetUserFirstLastName(userIDs[count]));
                }

                // Builds the confirmation text. One name goes after the single-cashup string;
                // several names each go on their own line after the multi-cashup string. userlist
                // has one entry per queued user, so the final else only returns when none were
                // added.
                string users = string.Empty;
                if (userlist.Count == 1)
                {
                    users = SdlResources.getValue("strCheckOneCashup") + "\r\n" + userlist[0];
                }
                else if (userlist.Count > 1)
                {
                    users = SdlResources.getValue("strCheckMultiCashup");

                    for (int count = 0; count < userlist.Count; count++)
                    {
                        users += "\r\n" + userlist[count];
                    }
                }
                else
                {
                    return;
                }

                // Anything other than OK aborts before any user is cashed up.
                DialogResult cre = MessageBox.Show(users + "\r\n\r\n" + SdlResources.getValue("strActionNoUndo"), "", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);

                if (cre != DialogResult.OK)
                {
                    return;
                }
            }

            // cashusedup records whether at least one cash-up succeeded. consolidatedCashup
            // receives the cash-up number from doCashUp and is reused for printing, the
            // local-print key and the report.
            Boolean cashusedup = false;
            int consolidatedCashup = -1;//for local display of single consolidates

            for (int count = 0; count < userIDs.Count; count++)
            {
                // mUserID is overwritten on each pass, so after the loop it holds the last user
                // processed.
                mUserID = userIDs[count];

                // Repeats the 301 check per user, because the earlier check ran only before the
                // confirmation dialog.
                if (mUserID != SdlCache.ActiveUserID)  //permission re-check
                {
                    if (!SdlCache.ActiveUserMayExecute(301, this)) return;
                }

                // Any open POS tab (Closed false) for this user ends the whole loop. Users already
                // processed stay cashed up and later ones are skipped.
                if (SdlDB.DBServer.CountRows("SdPOSTabs", "WHERE UserID=" + SdlDB.SQLSetIdParm(mUserID) + " AND Closed=" + SdlDB.SQLBoolean(false)) > 0)
                {
                    MessageBox.Show(this, SdlCache.GetUserFirstLastName(mUserID) + " " + SdlResources.getValue("strOpenTablesCashup"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The two-argument doCashUp performs the cash-up and outputs its number. A false
                // result skips logging, printing, clock-out and the report for this user.
                if (doCashUp(mUserID, out consolidatedCashup))
                {
                    SdlDB.DBServer.AddActivity("User cashed up: " + SdlCache.GetUserFirstLastName(mUserID), ActivityCategory.CashUp);

                    // result is shared by the print step and the clock-out question. The report at
                    // the end runs only when result is still No after both.
                    var result = DialogResult.No;
                    
                    if (SdlDB.CurrentApp == SdlDB.SdlApps.Pos && mPosTerm != null)
                    {
                        // With PrintLocalCashup set, printing is taken as chosen without asking.
                        // Otherwise the user is asked, and the YesNo answer becomes result.
                        if (SdlCache.ActiveTerminal.PrintLocalCashup)
                        {
                            result = DialogResult.Yes;
                            MessageBox.Show(SdlResources.getValue("strPrintLocalCashupCaption"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            result = MessageBox.Show(SdlResources.getValue("strPrintTerminalPrinterCaption"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }
                        
                        if (result == DialogResult.Yes)
                        {
                            //print
                            try
                            {
                                List<string> cashup = new List<string>();
                                ListView report = new ListView();
                                report = loadPerUserCashUp(consolidatedCashup, mUserID);
                                // A positive consolidated id for this number selects the
                                // consolidated form of PrintCashUpDisplay.
                                if (getConsCashUpID(consolidatedCashup) > 0)
                                {//this is a consolidated cashup
                                    PrintCashUpDisplay(mUserID, consolidatedCashup, true);
                                }
                                else
                                {//standard cashup
                                    PrintCashUpDisplay(mUserID, consolidatedCashup);
                                }

                                // The print lines come from the report list view loaded just
                                // above. No lines means nothing is stored or sent.
                                cashup.AddRange(TerminalPrinterCashup(report, false));
                                if (cashup.Count > 0)
                                {
                                    if (SdlCache.ActiveTerminal.PrintLocalCashup)
                                    {
                                        // Local mode keeps the lines keyed by cash-up number
                                        // instead of sending them. In terminal mode, result
                                        // becomes Yes only if PrintPosCashUp reports success.
                                        PosLocalCahsups.Add(consolidatedCashup,cashup);
                                    }
                                    else
                                    {
                                        result = SdlDB.DBServer.PrintPosCashUp(mPosTerm, cashup) ? DialogResult.Yes : DialogResult.No;

                                        if (result == DialogResult.Yes)
                                        {
                                            //log
                                            SdlDB.DBServer.AddActivity("User Printed POS Cash Up " + consolidatedCashup.ToString(), ActivityCategory.Printing);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A print failure is only logged to the POS log. The loop
                                // continues, and result keeps whatever value it had when the
                                // exception was thrown.
                                SdlDB.WriteLog(ex, SdlDB.LogType.Pos);
                            }
                        }
                    }
                    //Time and attendance check
                    
                    var user = SdlDB.DBServer.LoadUser(mUserID);
                    // Clock-out is offered only for users with time and attendance enabled whose
                    // clock-in is set and whose clock-out equals SqlDateTime.MaxValue, that is,
                    // users still clocked in.
                    var tna = SdlDB.DBServer.GetClockInOutPerUser(mUserID);
                    if (user != null && user.TimeAndAttendance)
                    {
                        if ((SqlBoolean)(tna.DateTimeClockin != DateTime.MinValue) &&
                            (SqlBoolean)((SqlDateTime)tna.DateTimeClockout == SqlDateTime.MaxValue))
                        {

                            result = MessageBox.Show(SdlResources.getValue("strQuestionClockout"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                            if (result == DialogResult.Yes)
                            {
                                // The clock-out is recorded as now and attributed to the user
                                // being cashed up, not to the active user.
                                tna.DateTimeClockout = DateTime.Now;
                                tna.ClockOutUserID = mUserID;
                                SdlDB.DBServer.SaveUserTimeAndAttendance(tna);

                            }
                        }
                    }

                    // No here means printing was declined, failed or never offered, and clock-out
                    // was not confirmed. In that case the cash-up report is shown.
                    if (result == DialogResult.No)
                    {
                        runReport(mUserID, consolidatedCashup, true);
                    }
                    cashusedup = true;
                }
            }

            // After at least one success, the history check box is ticked and the cash-up list
            // gets a fixed 645×165 size.
            if (cashusedup)
            {
                HistoryCheckBox.Checked = true;

                CashupListView.MaximumSize = new Size(645, 165);
                CashupListView.MinimumSize = new Size(645, 165);
            }
            // mSummarisedAsked is reset whatever the outcome of the loop.
            mSummarisedAsked = false;
        }

        /// <summary>
        /// gets the the selected userid and ties it to the form's users list views Tag property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UsersListView_Click(object sender, EventArgs e)
        {
            // The user id is read from FocusedItem, not from SelectedItems. mCashUpID -1 means the
            // detail view shows outstanding transactions rather than a past cash-up.
            if (UsersListView.SelectedItems.Count > 0)
            {
                mUserID = (int)UsersListView.FocusedItem.Tag;
                mCashUpID = -1;
                // Viewing another user's transactions needs permission 301. A user can always view
                // their own.
                if (SdlCache.ActiveUserMayExecute(301) || mUserID == SdlCache.ActiveUser.UserID)
                {
                    PrintCashUpDisplay(mUserID);

                    //listview settings
                    UsersListView.Visible = false;
                    CashupListView.Visible = false;
                    SearchGroupBox.Visible = false;
                    DisplayGroupBox.Visible = false;
                    ExcludeCheckBox.Visible = false;
                    ConsolidatedButton.Enabled = false;
                    CashUpButton.Enabled = true;
                    TransactionListView.Visible = true;
                    BackButton.Visible = true;

                    // Switches to the fixed 850×700 transaction layout, with the back and close
                    // buttons placed near the lower right.
                    this.MaximumSize = new Size(850, 700);
                    this.MinimumSize = new Size(850, 700);
                    BackTransButton.Location = new System.Drawing.Point(663, 638);
                    CloseTransButton.Location = new System.Drawing.Point(750, 638); ;

                    TransactionListView.MaximumSize = new Size(820, 500);
                    TransactionListView.MinimumSize = new Size(820, 500);

                    CenterToScreen();

                    // BackButton is shown and then hidden again. In this layout BackTransButton
                    // and CloseTransButton replace the list-view buttons.
                    CloseButton.Visible = false;
                    BackButton.Visible = false;

                    CloseTransButton.Visible = true;
                    BackTransButton.Visible = true;
                }
                else
                {
                    MessageBox.Show(this, SdlResources.getValue("strErrCashup"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Opens the form straight onto a past cash-up. The user is resolved as a non-consolidated
        /// cash-up number, and BackTransButton stays hidden, so there is no way back to the lists.
        /// </summary>
        public void OpenFromCashUpManagement(int pCashUpID, string pText)
        {
            this.UserLabel.Text = pText;
            mUserID = getUserID(pCashUpID, false);
            PrintCashUpDisplay(mUserID, pCashUpID);
            mCashUpIDFromCashUpManagement = pCashUpID;
            //listview settings
            UsersListView.Visible = false;
            CashupListView.Visible = false;
            SearchGroupBox.Visible = false;
            DisplayGroupBox.Visible = false;
            ExcludeCheckBox.Visible = false;
            ConsolidatedButton.Enabled = false;
            ReportButton.Enabled = true;
            TransactionListView.Visible = true;
            BackButton.Visible = true;

            this.MaximumSize = new Size(850, 700);
            this.MinimumSize = new Size(850, 700);
            BackTransButton.Location = new System.Drawing.Point(663, 638);
            CloseTransButton.Location = new System.Drawing.Point(750, 638);

            TransactionListView.MaximumSize = new Size(820, 500);
            TransactionListView.MinimumSize = new Size(820, 500);

            CenterToScreen();

            CloseButton.Visible = false;
            BackButton.Visible = false;

            CloseTransButton.Visible = true;
            BackTransButton.Visible = false;
        }

        /// <summary>
        /// gets the the selected cashupid and ties it to the form's cashupids list views Tag property
        /// </summary>
        void CashupListView_Click(object sender, EventArgs e)
        {
            int consolidatedCashup = -1;

            if (CashupListView.SelectedItems.Count > 0)
            {
                // The Tag holds the cash-up number set by loadHistory. It becomes both the current
                // cash-up and the number used to find its user.
                consolidatedCashup = mCashUpID = (int)CashupListView.FocusedItem.Tag;
                mUserID = getUserID(consolidatedCashup, false);
                PrintCashUpDisplay(mUserID, consolidatedCashup);
                //listview settings
                UsersListView.Visible = false;
                CashupListView.Visible = false;
                SearchGroupBox.Visible = false;
                DisplayGroupBox.Visible = false;

                ExcludeCheckBox.Visible = false;
                ConsolidatedButton.Enabled = false;
                ReportButton.Enabled = true;

                TransactionListView.Visible = true;
                BackButton.Visible = true;

                this.MaximumSize = new Size(850, 700);
                this.MinimumSize = new Size(850, 700);

                BackTransButton.Location = new System.Drawing.Point(663, 638);
                CloseTransButton.Location = new System.Drawing.Point(750, 638);

                TransactionListView.MaximumSize = new Size(820, 500);
                TransactionListView.MinimumSize = new Size(820, 500);

                CenterToScreen();

                CloseButton.Visible = false;
                BackButton.Visible = false;

                CloseTransButton.Visible = true;
                BackTransButton.Visible = true;
            }
        }

        /// <summary>
        /// returns the user id for the given cashupid
        /// </summary>
        /// <param name="pCashUpID"></param>
        /// <returns></returns>
        int getUserID(int pCashUpID, Boolean consolidated)
        {
            // Returns -1 when the database is inactive or no row matches. Any query failure is
            // rethrown wrapped in an exception.
            int tid = -1;
            string sqlString = "";

            if (!SdlDB.Active) { return tid; }
            try
            {
                // Consolidated numbers are looked up in SxConsCashup. Plain numbers take the first
                // UserID from a DISTINCT query over SdTransactions.
                if (consolidated)
                {
                    sqlString = "SELECT CashUp_UserID FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID.ToString();
                }
                else
                {
                    sqlString = "SELECT DISTINCT(UserID) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID.ToString();
                }

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlString));
                if (dt.Rows.Count > 0)
                {
                    tid = Convert.ToInt32(dt.Rows[0].ItemArray[0]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get user", ex);
            }

            return tid;
        }
        #endregion Load

        #region To Cashup?
        /// <summary>
        /// Whether or not to cash up a waiter or barman
        /// </summary>
        /// <param name="pUserID">The user that we cashing up for</param>
        public static void doCashUp(int pUserID)
        {
            // Does nothing for ids of 0 or less, or when the venue has PromptCashup off.
            if (pUserID <= 0) { return; }
            if (!SdlDB.DBServer.GetActiveVenue().PromptCashup) { return; }

            // Only active transactions matched by getNewCashupString count. If any exist, a modal
            // cash-up form for this user opens after a Yes answer.
            if (SdlDB.DBServer.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID, TranType.Active)) > 0)
            {
                //found not transactions not cashed up

                if (MessageBox.Show(null, SdlResources.getValue("strOutsCashup") + "\n\n" + SdlResources.getValue("strCashupNow"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    SuhCashUp a = new SuhCashUp(pUserID);
                    a.ShowDialog();
                }
            }
        }

        /// <summary>
        /// returns true if there are outstanding cashups for a specific user
        /// </summary>
        /// <param name="pUserID"></param>
        /// <returns></returns>
        public static bool AnyOutstandingCashups(int pUserID = -1)
        {
            // The default -1 is passed to getNewCashupString unchanged, just as loadUsers passes
            // -1 when listing users.
            return SdlDB.DBServer.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID, TranType.Active)) > 0
                ? true 
                : false;
        }
        #endregion

        #region Load
        /// <summary>
        /// Loads the usernames that have records with cashup=none
        /// </summary>
        private void loadUsers()
        {
            // Fills UsersListView with one item per user who has active transactions. Each item's
            // Tag holds the UserID that CashUpButton_Click and UsersListView_Click read.
            String strQuery = "";
            if (!SdlDB.Active) { return; }
            Cursor crsrTemp = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            UsersListView.BeginUpdate();
            UsersListView.Items.Clear();

            // Groups by UserID and builds each name with a correlated subquery. ISNULL turns a
            // missing first or last name into an empty string, and Trim removes the leftover
            // spaces.
            strQuery = "SELECT  SdTransactions.UserID,(SELECT ISNULL(U.Firstname,'') + ' ' + ISNULL(U.Lastname,'') FROM SdUsers U WITH (NOLOCK) WHERE U.UserID = SdTransactions.UserID) FROM SdTransactions WITH (NOLOCK) " + getNewCashupString("WHERE", "SdTransactions", -1, TranType.Active) + " GROUP BY SdTransactions.UserID";
            DataSet ds = SdlDB.DBServer.GetDataSet1(strQuery);//getting transactions without cashup
            if (ds == null || ds.Tables == null || ds.Tables.Count <= 0) { return; }
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                Int32 iTemp = SdlDB.SQLGetId(dr[0]);
                // Rows whose id converts to 0 or less are skipped.
                if (iTemp <= 0) { continue; }
                ListViewItem li = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim());
                li.Tag = iTemp;

                UsersListView.Items.Add(li);
            }
            UsersListView.EndUpdate();
            Cursor.Current = crsrTemp;
        }

        /// <summary>
        /// Loads the given user if it has records with cashup=none
        /// </summary>
        private void loadUser(int pUserID)
        {
            String strQuery = "";
            if (!SdlDB.Active) { return; }
            Cursor crsrTemp = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            UsersListView.BeginUpdate();
            UsersListView.Items.Clear();

            // Same query as loadUsers, narrowed by an extra UserID condition, so the list ends up
            // with at most this one user.
            strQuery = "SELECT  SdTransactions.UserID,(SELECT ISNULL(U.Firstname,'') + ' ' + ISNULL(U.Lastname,'') FROM SdUsers U WITH (NOLOCK) WHERE U.UserID = SdTransactions.UserID) FROM SdTransactions WITH (NOLOCK) " + getNewCashupString("WHERE", "SdTransactions", -1, TranType.Active) + " AND UserID=" + SdlDB.SQLSetIdStr(pUserID) + " GROUP BY SdTransactions.UserID";
            DataSet ds = SdlDB.DBServer.GetDataSet1(strQuery);//getting transactions without cashup
            if (ds == null || ds.Tables == null || ds.Tables.Count <= 0) { return; }
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                Int32 iTemp = SdlDB.SQLGetId(dr[0]);
                if (iTemp <= 0) { continue; }
                ListViewItem li = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim());
                li.Tag = iTemp;

                UsersListView.Items.Add(li);
            }
            UsersListView.EndUpdate();
            Cursor.Current = crsrTemp;
        }

        /// <summary>
        /// gets the cashup history, if the history is open, checks for searching parameters
        /// </summary>
        void loadHistory()
        {

            // mIgnore suppresses reloading, for example while search controls are being set.
            if (mIgnore) { return; }

            int cashupid = -1;
            int userID = -1;
            int consCashupID = -1;
            string cashupString = "";
            string userString = "";

            if (!SdlDB.Active) { return; }
            Cursor crsrTemp = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Each row carries the cash-up number, its date, its user, and the first
                // consolidated number that references it, if there is one.
                cashupString = "SELECT DISTINCT(CashUpNumber),DateCashedUp,UserID,(SELECT TOP 1 SxConsCashup.ConsCashUpNumber FROM SxConsCashup (NOLOCK) WHERE SxConsCashup.CashUpNumber=SdTransactions.CashUpNumber) FROM SdTransactions (NOLOCK) WHERE CashUpNumber IS NOT NULL";
                // A cash-up id search ignores the date range. Otherwise the date range applies,
                // plus a user filter when mUserIDSearch is positive.
                if (mCashUpSearchID > 0)
                {
                    cashupString += " AND CashUpNumber LIKE '" + SdlDB.SQLSetIdParm(mCashUpSearchID) + "'";
                }
                else
                {
                    cashupString += " AND DateCashedUp>=@FromDate AND DateCashedUp<=@ToDate " + (mCashUpSearchID > 0 ? " AND CashUpNumber LIKE '" + SdlDB.SQLSetIdParm(mCashUpSearchID) + "'" : "") + (mUserIDSearch > 0 ? " AND UserID=" + SdlDB.SQLGetId(mUserIDSearch).ToString() : "");
                }

                cashupString += " ORDER BY CashUpNumber DESC";

                // ToDate covers the whole end day. Any time on day D becomes D 00:00:00, plus one
                // day, minus one second, giving D 23:59:59.
                var cashupParams = new List<DBParam>
                {
                    new DBParam {Name = "@FromDate", DBType = DbType.DateTime, Value = StartDateTimePicker.Value.Date},
                    new DBParam
                    {
                        Name = "@ToDate",
                        DBType = DbType.DateTime,
                        Value = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1)
                    }
                };
                DataTable cashupTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(cashupString, cashupParams));
                CashupListView.BeginUpdate();
                CashupListView.Items.Clear();
                foreach (DataRow dr in cashupTable.Rows)
                {
                    cashupid = SdlDB.SQLGetId(dr[0]);
                    string cashup = cashupid.ToString() + " - " + SdlDB.SQLGetDateTime(dr[1]).ToString().Trim();
                    // UserID goes through Convert.ToInt32, so a null value throws. The catch below
                    // rethrows it as a load-history failure.
                    userID = Convert.ToInt32(dr[2]);
                    //make consolidated cashups travel with their reference cashup
                    consCashupID = SdlDB.SQLGetId(dr[3]);
                    if (consCashupID > 0)
                    {
                        // Cash-ups that belong to a consolidated cash-up show its number in their
                        // own label, so they sort and display alongside it.
                        cashup = cashup + " (Consolidated - " + consCashupID.ToString() + ")";
                    }

                    userString = "";
                    //cache sensitive
                    foreach (SdlUser user in SdlCache.Users)
                    {
                        if (user.UserID == userID)
                        {
                            userString = SdlCache.DisplayName(user);
                            break;
                        }
                    }
                    ListViewItem li = new ListViewItem(cashup);
                    li.SubItems.Add(userString.Trim());
                    li.Tag = cashupid;
                    CashupListView.Items.Add(li);
                }
                CashupListView.EndUpdate();
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load history", ex);
            }

            Cursor.Current = crsrTemp;
        }


        #endregion Load

        #region Amounts
        /// <summary>
        /// returns total charges for a user
        /// </summary>
        /// <param name="pUserID"></param>
        /// <param name="pType"></param>
        /// <returns></returns>
        decimal getTotalUserAmount(int pUserID, tranType pType)
        {
            // Returns 0 when the database is inactive or the id is 0 or less. Otherwise it sums
            // one category of the user's active transactions.
            decimal amount = 0m;
            string sqlQuery = "";

            if (!SdlDB.Active) { return amount; }
            if (pUserID <= 0) { return amount; }
            try
            {
                switch (pType)
                {
                    // Charges are rows with a ProductID, and levies are rows with a LevyID.
                    case tranType.charges:
                        sqlQuery = "SELECT SUM(Amount) FROM SdTransactions" + getNewCashupString("WHERE", "", pUserID, TranType.Active) + " AND ProductID IS NOT NULL";
                        break;
                    case tranType.levies:
                        sqlQuery = "SELECT SUM(Amount) FROM SdTransactions" + getNewCashupString("WHERE", "", pUserID, TranType.Active) + " AND LevyID IS NOT NULL";
                        break;
                    // Payments are rows with a PaymentTypeID, plus expense rows whose type is in
                    // the expense-payments list. Expenses are the remaining expense types, with
                    // mExcludeEmployeeCommissionStr appended as an extra condition.
                    case tranType.payments:
                        sqlQuery = "SELECT SUM(Amount) FROM SdTransactions" + getNewCashupString("WHERE", "", pUserID, TranType.Active) + " AND (PaymentTypeID IS NOT NULL OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID IN " + SdlCache.GetExpensePayments() + "))";
                        break;
                    case tranType.expenses:
                        sqlQuery = "SELECT SUM(Amount) FROM SdTransactions" + getNewCashupString("WHERE", "", pUserID, TranType.Active) + " AND ExpenseTypeID IS NOT NULL AND ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + mExcludeEmployeeCommissionStr;
                        break;
                }

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlQuery));
                if (dt.Rows.Count > 0)
                {
                    // Only the first column of the first row is read, and the SUM result is
                    // converted with SQLGetDecimal.
                    amount = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[0]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load amount from transaction table", ex);
            }

            return amount;
        }
        #endregion
    }
}
