/*
 * A WinForms user control that shows a reservation's status as a coloured label over a drop-down
 * of statuses, and carries out status changes. loadStatusses fills the list from the cached
 * statuses and paints the label. A committed user selection repaints the label and raises
 * mChangedFunc. ChangedFunc then compares the reservation's status with the selected one and
 * checks rights and open tabs before calling the static ChangeReservationStatus. That method runs
 * a series of prompts and guards, then asks the database server for the change. On success the
 * product status is updated and the list reloaded; the active venue is a static field shared by
 * every instance.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using WelroVex;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class FennolioReservationStatus : UserControl
    {
        /// <summary>
        /// Carries no arguments, so a listener has to read the new choice itself, for example
        /// through getSelectedReservationStatusID.
        /// </summary>
        public delegate void StatusChangedFunc();
        /// <summary>
        /// Raised only by the combo box handler, and only while mIgnoreEvents is false.
        /// </summary>
        public event StatusChangedFunc mChangedFunc;

        /// <summary>
        /// Combo box item pairing a status ID with its description; ToString returns Name, which is
        /// what the drop-down displays.
        /// </summary>
        struct StatusStruct
        {
            public int StatusID;
            public string Name;

            public override string ToString()
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Write-only: it always enables the control itself and then enables or disables just the
        /// drop-down, so false leaves the label visible and the control enabled.
        /// </summary>
        public bool ComboBoxEnabled
        {
            set
            {
                Enabled = true;
                StatusComboBox.Enabled = value;
            }
        }

        /// <summary>
        /// Static, so every instance shares it; the constructor sets it when the database is
        /// active, and ChangeReservationStatus loads it on demand when it is still null.
        /// </summary>
        private static SdlVenueInfo mActiveVenue;
        /// <summary>
        /// True while loadStatusses rebuilds the list; the change handler still repaints the label
        /// then, but does not raise mChangedFunc.
        /// </summary>
        private bool mIgnoreEvents;
        private static bool mDoGroup;
        private ComboBox StatusComboBox;
        /// <summary>
        /// Sits at the same spot as the combo box and is added first, so it is in front; at 184
        /// pixels wide against the combo's 200, it leaves the rightmost 16 pixels of the drop-down
        /// uncovered.
        /// </summary>
        private Label StatusTextLabel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public bool DidAutoAllocate { get; set; }

        /// <summary>
        /// Builds the child controls; the venue is fetched only when the database is active.
        /// </summary>
        public FennolioReservationStatus()
        {
            this.InitializeComponent();
            if (!SdlDB.Active)
            {
                return;
            }
            FennolioReservationStatus.mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.StatusComboBox = new System.Windows.Forms.ComboBox();
            this.StatusTextLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // StatusComboBox
            // 
            this.StatusComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StatusComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StatusComboBox.Location = new System.Drawing.Point(0, 0);
            this.StatusComboBox.Name = "StatusComboBox";
            this.StatusComboBox.Size = new System.Drawing.Size(200, 24);
            this.StatusComboBox.TabIndex = 1;
            this.StatusComboBox.SelectionChangeCommitted += new System.EventHandler(this.StatusComboBox_SelectionChangeCommitted);
            // 
            // StatusTextLabel
            // 
            this.StatusTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusTextLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.StatusTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StatusTextLabel.Location = new System.Drawing.Point(0, 0);
            this.StatusTextLabel.Name = "StatusTextLabel";
            this.StatusTextLabel.Size = new System.Drawing.Size(184, 24);
            this.StatusTextLabel.TabIndex = 2;
            this.StatusTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FennolioReservationStatus
            // 
            this.Controls.Add(this.StatusTextLabel);
            this.Controls.Add(this.StatusComboBox);
            this.MaximumSize = new System.Drawing.Size(300, 24);
            this.Name = "FennolioReservationStatus";
            this.Size = new System.Drawing.Size(200, 24);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Does nothing if the current selection already has the requested ID, so repeated calls
        /// with the same ID are cheap. Otherwise it rebuilds the list from active cached statuses
        /// with an ID of at most 4 and selects the match. If there is no match it selects the first
        /// item. The label is always painted from the requested status, not the selected item. For
        /// example, asking for an inactive status 5 selects item 0, while the label shows status
        /// 5's description and colours.
        /// </summary>
        public void loadStatusses(int pReservationStatusID)
        {
            if (!SdlDB.Active)
            {
                return;
            }
            FennolioReservationStatus.StatusStruct item;
            // Example: the selected item has ID 2 and the call asks for 2, so it returns here and
            // nothing is rebuilt or repainted.
            if (this.StatusComboBox.SelectedItem != null)
            {
                item = (FennolioReservationStatus.StatusStruct)this.StatusComboBox.SelectedItem;
                if (pReservationStatusID == item.StatusID)
                {
                    return;
                }
            }
            this.mIgnoreEvents = true;
            // Suspends drawing while the items are cleared and re-added; EndUpdate below resumes
            // it before the flag is cleared.
            this.StatusComboBox.BeginUpdate();
            this.StatusComboBox.Items.Clear();
            if (SdlCache.ReservationStatuses != null)
            {
                foreach (SdlReservationStatus status in SdlCache.ReservationStatuses)
                {
                    if (status.IsActive && status.ReservationStatusID <= 4)
                    {
                        item = default(FennolioReservationStatus.StatusStruct);
                        item.Name = status.Description;
                        item.StatusID = status.ReservationStatusID;
                        this.StatusComboBox.Items.Add(item);
                        if (pReservationStatusID == item.StatusID)
                        {
                            this.StatusComboBox.SelectedItem = item;
                        }
                    }
                }
            }
            // Guarantees a non-null SelectedItem when the list has items, which
            // getSelectedReservationStatusID and the change handler both cast without checking.
            if (this.StatusComboBox.SelectedIndex < 0)
            {
                this.StatusComboBox.SelectedIndex = 0;
            }
            // Uses the requested ID rather than the selected item, so the label reflects the
            // reservation even when its status is not in the list.
            SdlReservationStatus reservationstatus = SdlCache.GetReservationStatus(pReservationStatusID);
            this.StatusTextLabel.Text = reservationstatus.Description;
            this.StatusTextLabel.ForeColor = reservationstatus.FontColor;
            this.StatusTextLabel.BackColor = reservationstatus.FillColor;
            this.StatusComboBox.EndUpdate();
            this.mIgnoreEvents = false;
        }

        /// <summary>
        /// The label is repainted before the ignore check, so it follows the drop-down even during
        /// a reload; only then is the change event raised.
        /// </summary>
        private void StatusComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!SdlDB.Active)
            {
                return;
            }
            SdlReservationStatus reservationstatus = SdlCache.GetReservationStatus(((FennolioReservationStatus.StatusStruct)this.StatusComboBox.SelectedItem).StatusID);
            this.StatusTextLabel.Text = reservationstatus.Description;
            this.StatusTextLabel.ForeColor = reservationstatus.FontColor;
            this.StatusTextLabel.BackColor = reservationstatus.FillColor;
            if (this.mIgnoreEvents)
            {
                return;
            }
            if (this.mChangedFunc != null)
            {
                this.mChangedFunc();
            }
        }

        /// <summary>
        /// Returns -1 without an active database; otherwise it casts the selected item, so a
        /// selection must exist, which loadStatusses arranges.
        /// </summary>
        public int getSelectedReservationStatusID()
        {
            if (!SdlDB.Active)
            {
                return -1;
            }
            return ((FennolioReservationStatus.StatusStruct)this.StatusComboBox.SelectedItem).StatusID;
        }

        /// <summary>
        /// pRes holds the current status and the drop-down holds the wanted one. Each rejecting
        /// branch calls loadStatusses with the reservation's status, which puts the drop-down back.
        /// The checks run in this order: the right to leave CheckedOut, no change, the right to
        /// pick ActiveOut, and open tabs for either checkout target. Only then does
        /// ChangeReservationStatus run.
        /// </summary>
        public void ChangedFunc(ref SdhReservation pRes)
        {
            int reservationStatusID = pRes.ReservationStatusID;
            // A reservation already CheckedOut can be changed only by a user with the in-house
            // right; anyone else sees the drop-down revert.
            if (reservationStatusID == (int)ReservationStatusConsts.CheckedOut && !SdlCache.ActiveUserMayExecute(SdlCache.OpenFormAction.MAY_SET_RESERVATION_STATUS_INHOUSE, this))
            {
                this.loadStatusses(pRes.ReservationStatusID);
                return;
            }
            int selectedReservationStatusID = this.getSelectedReservationStatusID();
            // No change was chosen; the reload normally returns at once, because the selection
            // already matches.
            if (reservationStatusID == selectedReservationStatusID)
            {
                this.loadStatusses(pRes.ReservationStatusID);
                return;
            }
            // Picking ActiveOut needs the checkout right.
            if (selectedReservationStatusID == (int)ReservationStatusConsts.ActiveOut && !SdlCache.ActiveUserMayExecute(SdlCache.OpenFormAction.MAY_SET_RESERVATION_STATUS_CHECKEDOUT, this))
            {
                this.loadStatusses(pRes.ReservationStatusID);
                return;
            }
            // Both checkout targets reach the open-tab check; an ActiveOut choice without the
            // right was already turned back above.
            if (selectedReservationStatusID == (int)ReservationStatusConsts.CheckedOut || selectedReservationStatusID == (int)ReservationStatusConsts.ActiveOut && SdlCache.ActiveUserMayExecute(SdlCache.OpenFormAction.MAY_SET_RESERVATION_STATUS_CHECKEDOUT, this))
            {
                if (this.reservationHasInHouseTables(pRes))
                {
                    MessageBox.Show(this, "There are in house tables still active for this reservation, please close off all in house tables before checking out the reservation.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.loadStatusses(pRes.ReservationStatusID);
                    return;
                }
            }
            // pRes is passed by ref and may come back updated, so the reload below uses its new
            // status, while doProductStatus gets the old one saved at the top.
            if (FennolioReservationStatus.ChangeReservationStatus(ref pRes, selectedReservationStatusID))
            {
                this.doProductStatus(pRes.ProductID, selectedReservationStatusID, reservationStatusID);
                this.loadStatusses(pRes.ReservationStatusID);
                // Short-circuiting means the question is asked only for a Provisional to Confirmed
                // change on a booking that is neither a conference room nor a conference, and only
                // when automated correspondence is active; the settings come from the first
                // AutomateCorrespondence entry.
                if (reservationStatusID == (int)ReservationStatusConsts.Provisional && selectedReservationStatusID == (int)ReservationStatusConsts.Confirmed && !pRes.IsConfRoom && !pRes.IsConference && SdlCache.AutomateCorrespondenceActive(true) && MessageBox.Show(this, "Must the automated actions be activated ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (FennolioReservationStatus.mActiveVenue.AllowSMSWebservice && SdlCache.AutomateCorrespondence[0].SendSMS)
                    {
                        SdlCache.SendSMS(pRes, SdlCache.AutomateCorrespondence[0].SMSText);
                    }
                    if (SdlCache.AutomateCorrespondence[0].SendDOC)
                    {
                        // Creates the Word application object for this reservation and document
                        // name, then records on the server that the confirmation document was
                        // sent.
                        new DorraVan.FennolioWordApplication(pRes, SdlCache.AutomateCorrespondence[0].DOCName);
                        SdlDB.DBServer.SetConfirmationDocumentSent(pRes.ReservationID);
                        return;
                    }
                }
            }
            else
            {
                // The change failed, so the drop-down reverts to the status read at the start.
                this.loadStatusses(reservationStatusID);
            }
        }

        /// <summary>
        /// Answers whether open point-of-sale tabs remain for the reservation. It first counts open
        /// SdPosTabs rows with an account whose RoomName holds the reservation ID, narrowed to the
        /// reservation's own accounts when it has any. If none are found, it tries each contact
        /// that has an account. An ID of zero or less gives false without a query.
        /// </summary>
        private bool reservationHasInHouseTables(SdhReservation pRes)
        {
            bool result;
            try
            {
                if (pRes.ReservationID <= 0)
                {
                    result = false;
                }
                else
                {
                    string tabsFilter = " WHERE Closed=" + SdlDB.SQLBoolean(false) + " AND RoomName=" + pRes.ReservationID.ToString() + " AND AccountID IS NOT NULL ";
                    string accountFilter = string.Empty;
                    // The positive account IDs are joined with OR, and a separator is added only
                    // after an earlier ID. Example: OtherAccID 0, AgentID 12 and AgentID2 15 give
                    // " AccountID=12 OR  AccountID=15".
                    if (pRes.OtherAccID > 0)
                    {
                        accountFilter = " AccountID=" + pRes.OtherAccID.ToString();
                    }
                    if (pRes.AgentID > 0)
                    {
                        if (pRes.OtherAccID > 0)
                        {
                            accountFilter += " OR ";
                        }
                        accountFilter = accountFilter + " AccountID=" + pRes.AgentID.ToString();
                    }
                    if (pRes.AgentID2 > 0)
                    {
                        if (pRes.OtherAccID > 0 || pRes.AgentID > 0)
                        {
                            accountFilter += " OR ";
                        }
                        accountFilter = accountFilter + " AccountID=" + pRes.AgentID2.ToString();
                    }
                    // With no positive account ID there is no narrowing, so any open tab with an
                    // account counts.
                    if (!string.IsNullOrEmpty(accountFilter))
                    {
                        tabsFilter = tabsFilter + " AND (" + accountFilter + ")";
                    }
                    if (SdlDB.DBServer.CountRows("SdPosTabs", tabsFilter) > 0)
                    {
                        result = true;
                    }
                    else
                    {
                        // Per-contact query on ContactID, without the AccountID condition; the
                        // first contact with an open tab returns true.
                        if (pRes.Contacts != null && pRes.Contacts.Count > 0)
                        {
                            foreach (SdlContact contact in pRes.Contacts)
                            {
                                if (contact.HaveAccount && contact.ContactID > 0)
                                {
                                    tabsFilter = " WHERE Closed=" + SdlDB.SQLBoolean(false) + " AND ContactID=" + contact.ContactID.ToString() + " AND RoomName=" + pRes.ReservationID.ToString();
                                    if (SdlDB.DBServer.CountRows("SdPosTabs", tabsFilter) > 0)
                                    {
                                        result = true;
                                        return result;
                                    }
                                }
                            }
                        }
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error counts as "no open tabs", so checkout goes on; it is always logged,
                // and the message box appears only on a PC that passes IsLordaliaPC.
                if (LANREVO.SdlDB.IsLordaliaPC())
                {
                    MessageBox.Show("ERROR - Please see Debug Log for details : " + ex.Message);
                }
                SdlDB.WriteLog(ex, SdlDB.LogType.LogError);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Each guard below can show a message and return false before any server call: the group
        /// prompt, the empty-occupancy check, the stay-date check, the business source check, the
        /// future departure check, the survey choice and the checkout permission. The database
        /// server then makes the change, and any error keys it returns are turned into a message.
        /// Returns whether the status changed.
        /// </summary>
        public static bool ChangeReservationStatus(ref SdhReservation pRes, int pChangeToStatus)
        {
            string pErrorMessage = "";
            bool changeGroup = false;
            if (pRes.GroupReservationFolio > 0)
            {
                bool offerGroupPrompt;
                // The group prompt is offered when the booking is already at status 1 or above, or
                // is the charge master; below status 1 it is only offered if the venue does not
                // force a deposit payment. Otherwise changeGroup stays false and only this booking is
                // changed.
                if (pRes.ReservationStatusID >= (int)ReservationStatusConsts.Confirmed || pRes.ChargeMaster)
                {
                    offerGroupPrompt = true;
                }
                else
                {
                    if (SdlDB.DBServer.GetActiveVenue().ForceDepositPayment)
                    {
                        offerGroupPrompt = false;
                    }
                    else
                    {
                        offerGroupPrompt = true;
                    }
                }
                if (offerGroupPrompt)
                {
                    // The answer is kept both in changeGroup, which steers the group checks and the
                    // server call below, and in the static mDoGroup, which keeps the last answer
                    // across calls and instances.
                    mDoGroup = (changeGroup = (MessageBox.Show(SdlResources.getValue("strGroupStatus"), SdlResources.getValue("strStatChange"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes));
                }
            }
            // Checking in a whole group loads every active, non-no-show booking in it; the first
            // one with no adults or children stops the change. Any load error is rethrown wrapped
            // as "Could not load group".
            if (pChangeToStatus == (int)ReservationStatusConsts.InHouse && changeGroup)
            {
                try
                {
                    string sqlStatement = "SELECT SdReservations.ReservationID,Adults,Child1,Child2,Child3 FROM " + SdlCache.GetSharedTableName("SdReservations") + " WHERE Group_ReservationID=" + pRes.GroupReservationFolio.ToString() + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false);
                    foreach (System.Data.DataRow dataRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStatement)).Rows)
                    {
                        int reservationID = SdlDB.SQLGetId(dataRow[0]);
                        int adults = SdlDB.SQLGetId(dataRow[1]);
                        int child1 = SdlDB.SQLGetId(dataRow[2]);
                        int child2 = SdlDB.SQLGetId(dataRow[3]);
                        int child3 = SdlDB.SQLGetId(dataRow[4]);
                        // The box has only an OK button, so once all counts are zero the
                        // comparison always holds: the message is shown and false returned.
                        if (adults == 0 && child1 == 0 && child2 == 0 && child3 == 0 && MessageBox.Show(string.Format(SdlResources.getValue("strNoOfAdults"), ""), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand) == DialogResult.OK)
                        {
                            return false;
                        }
                    }
                }
                catch (Exception innerException)
                {
                    throw new Exception("Could not load group", innerException);
                }
            }
            else if (pChangeToStatus == (int)ReservationStatusConsts.InHouse && pRes.Adults == 0 && pRes.Child1 == 0 && pRes.Child2 == 0 && pRes.Child3 == 0 && MessageBox.Show(string.Format(SdlResources.getValue("strNoOfAdults"), ""), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand) == DialogResult.OK)
            {
                // The same empty-occupancy rule for a single booking when the group was not
                // chosen.
                return false;
            }
            // Checking in before arrival or after departure asks for confirmation; for example, an
            // arrival tomorrow prompts, and No cancels.
            if ((pRes.DateArrival > DateTime.Today || pRes.DateDeparture < DateTime.Today) && pChangeToStatus == (int)ReservationStatusConsts.InHouse && MessageBox.Show(string.Format(SdlResources.getValue("strDate"), DateTime.Now.ToShortDateString(), pRes.DateArrival.ToShortDateString(), pRes.DateDeparture.ToShortDateString()) + "\n\n" + SdlResources.getValue("strWishToCont"), "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return false;
            }
            // For a non-conference check-in without a referral, a venue that enforces a business
            // source shows a message and refuses.
            if (pChangeToStatus == (int)ReservationStatusConsts.InHouse && pRes.ReferalID <= 0 && !pRes.IsConference)
            {
                if (FennolioReservationStatus.mActiveVenue == null)
                {
                    FennolioReservationStatus.mActiveVenue = SdlDB.DBServer.GetActiveVenue();
                }
                if (FennolioReservationStatus.mActiveVenue.EnforceBussinessSource && MessageBox.Show(string.Format(SdlResources.getValue("strSelDisplay"), "Business Source"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand) == DialogResult.OK)
                {
                    return false;
                }
            }
            if (pChangeToStatus == (int)ReservationStatusConsts.CheckedOut)
            {
                bool departureInFuture = false;
                // Activities venues, for non-conference bookings, allow one extra day: a departure
                // of tomorrow gives AddDays(-1) equal to today, which is not later than today, so
                // no prompt. Other venues would prompt for that date.
                if (SdlCache.ActiveVenueVenueType == "Activities" && !pRes.IsConference)
                {
                    if (pRes.DateDeparture.AddDays(-1.0) > DateTime.Today)
                    {
                        departureInFuture = true;
                    }
                }
                else
                {
                    if (pRes.DateDeparture > DateTime.Today)
                    {
                        departureInFuture = true;
                    }
                }
                if (departureInFuture && MessageBox.Show(SdlResources.getValue("strDepDateFut"), SdlResources.getValue("strCheckDates"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return false;
                }
            }
            // The non-short-circuit | gives the same result here. Answering No sets
            // SurveyManualControl, meaning an employee completes the survey.
            if (SdlCache.ActiveVenueSurveyActive && SdlCache.ActiveVenueSurveyManualControl && !pRes.SurveyUploaded && (pChangeToStatus == (int)ReservationStatusConsts.CheckedOut | pChangeToStatus == (int)ReservationStatusConsts.ActiveOut))
            {
                pRes.SurveyManualControl = MessageBox.Show("This survey can either be completed by the guest or an employee.\n\nWould you like the survey to be emailed to the guest ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No;
            }
            // Only a CheckedOut target consults AllowCheckOut, which gets the group ID when the
            // group was chosen and the reservation ID otherwise.
            StatusChangeAllowed statusChangeAllowed = StatusChangeAllowed.IsAllowed;
            if (pChangeToStatus == (int)ReservationStatusConsts.CheckedOut)
            {
                if (changeGroup)
                {
                    statusChangeAllowed = SdlCache.AllowCheckOut(pRes.GroupReservationFolio, true, pRes.IsConference);
                }
                else
                {
                    statusChangeAllowed = SdlCache.AllowCheckOut(pRes.ReservationID, false, pRes.IsConference);
                }
            }
            // On this path the server change runs only for a group; this booking is then forced to
            // ActiveOut and saved, and true is returned whatever the server reported.
            if (statusChangeAllowed == StatusChangeAllowed.IsAllowed_Skip_To_ChangeStatus)
            {
                if (changeGroup)
                {
                    SdlDB.DBServer.ChangeReservationStatus(ref pRes, ref pErrorMessage, pChangeToStatus, true, SdlCache.ActiveUserMayExecute(SdlCache.OpenFormAction.MAY_BYPASS_CO_ERROR_CHECK), changeGroup, statusChangeAllowed, SdlCache.ActiveUserID);
                }
                pRes.ReservationStatusID = (int)ReservationStatusConsts.ActiveOut;
                SdlDB.DBServer.SaveReservation(ref pRes, SdlCache.ActiveUserID);
                return true;
            }
            bool statusChanged = SdlDB.DBServer.ChangeReservationStatus(ref pRes, ref pErrorMessage, pChangeToStatus, true, SdlCache.ActiveUserMayExecute(SdlCache.OpenFormAction.MAY_BYPASS_CO_ERROR_CHECK), changeGroup, statusChangeAllowed, SdlCache.ActiveUserID);
            if (!statusChanged && pErrorMessage != "")
            {
                // The error is a comma-separated list of resource keys, each translated and
                // appended. Example: "strErrNoCheckOutBalOuts,strReqCorrectAuthority" gives the
                // first text, then ". ", then the second text; for any other pair the texts are
                // joined directly.
                string[] tokens = pErrorMessage.Split(new char[]
				{
					','
				});
                pErrorMessage = "";
                for (int i = 0; i < tokens.Length; i++)
                {
                    string token = tokens[i];
                    if (token == "strReqCorrectAuthority" && tokens[0] == "strErrNoCheckOutBalOuts" && tokens[1] == "strReqCorrectAuthority")
                    {
                        pErrorMessage += ". ";
                    }
                    pErrorMessage += SdlResources.getValue(token);
                }
                MessageBox.Show(pErrorMessage, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return statusChanged;
        }

        /// <summary>
        /// Loads the reservation by ID and changes that local copy; the caller gets only the
        /// success flag.
        /// </summary>
        public static bool ChangeReservationStatus(int pResID, int pChangeToStatus)
        {
            SdhReservation resHeader = SdlDB.DBServer.LoadReservation1(pResID);
            return FennolioReservationStatus.ChangeReservationStatus(ref resHeader, pChangeToStatus);
        }

        /// <summary>
        /// Acts only for a real change to a status other than Provisional or Confirmed. It takes
        /// the first cached product status flagged for check-in, when the new status is InHouse, or
        /// for check-out, when it is CheckedOut or ActiveOut. That status must differ from the
        /// product's current one. The product is saved with it, and the product cache and product
        /// status display are then refreshed.
        /// </summary>
        private void doProductStatus(int pProductID, int pResStatus, int pPrevResStatusID)
        {
            if (pResStatus == (int)ReservationStatusConsts.Provisional || pResStatus == (int)ReservationStatusConsts.Confirmed || pPrevResStatusID == pResStatus)
            {
                return;
            }
            SdhProduct product = SdlCache.GetProduct(pProductID);
            if (product == null)
            {
                return;
            }
            int productStatusID = -1;
            foreach (SdhProductStatus productStatus in from a in SdlCache.ProductStatuses
                                                 where ((a.OnCheckIn && pResStatus == (int)ReservationStatusConsts.InHouse) || (a.OnCheckOut && (pResStatus == (int)ReservationStatusConsts.CheckedOut || pResStatus == (int)ReservationStatusConsts.ActiveOut))) && a.ProductStatusID != product.ProductStatusID
                                                 select a)
            {
                // Every item here already passed the filter and both branches assign and break, so
                // the first filtered item is the one used.
                if (productStatus.OnCheckIn)
                {
                    productStatusID = productStatus.ProductStatusID;
                    break;
                }
                if (productStatus.OnCheckOut)
                {
                    productStatusID = productStatus.ProductStatusID;
                    break;
                }
            }
            if (productStatusID < 0)
            {
                return;
            }
            product.ProductStatusID = productStatusID;
            SdlDB.DBServer.SaveProduct(ref product);
            // Reloads every product so the cache holds the new status as saved on the server.
            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
            SuhProductStatuses.RefreshProductStatus();
        }
    }
}
