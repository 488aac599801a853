/*
 * Copies a conference booking, and the venue bookings chosen from it, to new dates and times
 * through a two-page dialog. Load reads the source reservation and every reservation of its
 * conference, then lists the active venue bookings as checkboxes. Next copies the checked venues
 * into a second list, whose sub-items 1 to 4 hold arrival, departure, start and end as text.
 * Clicking a row loads those strings into the pickers; each later picker change is written back to
 * that row and checked against the database for clashes. Copy rejects overlapping rows on one
 * venue, saves new reservations linked to the first one saved, logs an activity and, when a
 * listener is subscribed to the static event, opens that reservation and closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using JalvaVel;
using static JalvaVel.SdlDB;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Summary description for FennolioCopyConf.
    /// </summary>
    public class FennolioCopyConf : FormTemplate
    {
        /// <summary>
        /// Every reservation of the source conference, as returned in Load; loadConfVenues lists
        /// its venue bookings and CopyBtn_Click copies from it.
        /// </summary>
        private List<SdhReservation> mConferenceReservations;
        /// <summary>
        /// The reservation being copied, set in the constructor; its account, contact, group and
        /// status fields are copied onto each new reservation.
        /// </summary>
        private SdhReservation mConf;

        /// <summary>
        /// Identifies the row of the second list now being edited: ID is its venue and index its
        /// position, so two rows for the same venue stay apart. A default value has ID 0, which
        /// bindActiveItemsData treats as no row chosen.
        /// </summary>
        private struct SelectedItem //I cannot use this campo for WinForm and i need to keep the item data across several events
        {
            public int ID;                
            public string ArrivalDate;
            public string DepartDate;
            public string StartTime;
            public string EndTime;
            public int index;
        }

        /// <summary>
        /// While true, the picker and nights handlers return at once, so code can set several
        /// controls without each change clamping, writing back or querying the database.
        /// </summary>
        private bool mIgnoreEvents;
        /// <summary>
        /// Set only when the first new reservation is saved a second time with its own ID as
        /// ConfResID; Copy then asks the listener to open it.
        /// </summary>
        private bool mMayOpen;
        private SelectedItem mSelectedItem;
        /// <summary>
        /// Static, so one subscription is shared by every instance of this form; CopyBtn_Click
        /// raises it with the ID of the first new reservation.
        /// </summary>
        public static event openConfFunc callOpenResFunc;
        public delegate void openConfFunc(int reservationID);

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button CopyBtn;
        private System.Windows.Forms.DateTimePicker DepTimePicker;
        private System.Windows.Forms.DateTimePicker ArrTimePicker;
        private System.Windows.Forms.Label NightsLabel;
        private System.Windows.Forms.Label DepLabel;
        private System.Windows.Forms.TextBox NightsTextBox;
        private System.Windows.Forms.Label ArrLabel;
        private System.Windows.Forms.Label AccStartTimeLabel;
        private System.Windows.Forms.Label AccEndTimeLabel;
        private System.Windows.Forms.DateTimePicker StartTimePicker;
        private System.Windows.Forms.DateTimePicker EndTimePicker;
        private System.Windows.Forms.GroupBox SelectDatesForConfVenuesGroupBox;
        private System.Windows.Forms.GroupBox SelectConfVenuesGroupBox;
        private System.Windows.Forms.ListView ConfVenuesListView;
        private System.Windows.Forms.ListView SelectedConfVenuesListView;
        private System.Windows.Forms.Button NextSectionBtn;
        private System.Windows.Forms.Button backBtn;
        private System.Windows.Forms.ColumnHeader venues;
        private System.Windows.Forms.ColumnHeader visibleVenuesCol;
        private System.Windows.Forms.ColumnHeader HiddenArrDate;
        private System.Windows.Forms.ColumnHeader HiddenDepDate;
        private System.Windows.Forms.ColumnHeader HiddenStartTime;
        private System.Windows.Forms.ColumnHeader HiddenEndTime;


        private void FennolioCopyConf_Load(object sender, System.EventArgs e)
        {
            // A failed permission check, a missing source reservation or a null conference list
            // each close the form before any control is filled.
            if (!SdlCache.ActiveUserMayExecute(517, this)) { this.Close(); return; }
            SdhReservation resData = mConf;

            if (resData == null) { this.Close(); return; }
            
            mConferenceReservations = new List<SdhReservation>();

            mConferenceReservations = DBServer.GetConferenceReservations(resData.ReservationID);

            if (mConferenceReservations == null) { this.Close(); return; }
            
            // Events stay off while the pickers take their first values, so arrival is not pushed
            // to now; checkTimes below still clamps the times directly.
            mIgnoreEvents = true;

            show(true);

            // The list must hold at least one reservation, as element 0 supplies the starting
            // dates and times.
            ArrTimePicker.Value = mConferenceReservations[0].DateArrival;
            DepTimePicker.Value = mConferenceReservations[0].DateDeparture;
            StartTimePicker.Value = Convert.ToDateTime(mConferenceReservations[0].StartTime);
            EndTimePicker.Value = Convert.ToDateTime(mConferenceReservations[0].EndTime);

            // Nights are whole days: arrival on the 10th at 15:00 and departure on the 12th at
            // 09:00 differ by 1 day 18 hours, shown as 1.
            NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();

            loadConfVenues();
            checkTimes();

            // Resets the edited row to none (ID 0), so bindActiveItemsData writes nothing until a
            // row of the second list is clicked.
            mSelectedItem = new SelectedItem();
            mMayOpen = false;

            mIgnoreEvents = false;
        }

        public FennolioCopyConf(int pResID, SdhReservation pRes)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // A positive ID reloads the reservation from the database; otherwise the object passed
            // in is used as it is, and Load closes the form if that is null.
            if (pResID > 0) { mConf = DBServer.LoadReservation1(pResID); }
            else { mConf = pRes; }
        }

        #region Methods

        private void NightsTextBox_TextChanged(object sender, System.EventArgs e)
        {
            if (mIgnoreEvents) { return; }

            // Any character that is not a digit resets the text to "0". That keeps the
            // conversions below from throwing.
            foreach (char c in NightsTextBox.Text.ToCharArray())
            {
                if (!char.IsNumber(c)) { NightsTextBox.Text = "0"; break; }
            }

            if (NightsTextBox.Text.Trim().Length == 0) { NightsTextBox.Text = "0"; }

            // Nights are limited to the range 0 to 50. Setting Text again fires this handler
            // recursively, but the value is already in range then, so the recursion stops.
            // A digit string too long for an int counts as more than 50.
            int tNights;
            if (!int.TryParse(NightsTextBox.Text.Trim(), out tNights)) { tNights = int.MaxValue; }
            if (tNights < 0) { NightsTextBox.Text = "0"; }
            else if (tNights > 50) { NightsTextBox.Text = "50"; }

            // Departure becomes arrival plus the nights; setting it raises
            // DepTimePicker_ValueChanged, which recomputes the nights text and runs the
            // availability check.
            DepTimePicker.Value = ArrTimePicker.Value.AddDays(Convert.ToDouble(NightsTextBox.Text));
        }

        private void ArrTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            if (mIgnoreEvents) { return; }
            
            // Arrival cannot lie in the past and drags departure along: moving arrival to the 14th
            // while departure is the 12th puts both on the 14th, so nights shows 0.
            if (ArrTimePicker.Value < System.DateTime.Now) { ArrTimePicker.Value = System.DateTime.Now; }
            if (ArrTimePicker.Value > DepTimePicker.Value) { DepTimePicker.Value = ArrTimePicker.Value; }

            NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();

            checkAvailability();
        }

        private void DepTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            if (mIgnoreEvents) { return; }

            // Moving departure before arrival pulls arrival back to it, which raises
            // ArrTimePicker_ValueChanged and with it the not-before-now rule.
            if (DepTimePicker.Value < ArrTimePicker.Value) { ArrTimePicker.Value = DepTimePicker.Value; }

            NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();

            checkAvailability();
        }

        private void AccStartTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            if (mIgnoreEvents) { return; }

            checkTimes();
        }

        private void AccEndTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            if (mIgnoreEvents) { return; }

            checkTimes();
        }

        /// <summary>
        /// Clamps the time pickers to fixed hours and keeps end after start, then re-checks
        /// availability, which also writes the times into the edited row.
        /// </summary>
        private void checkTimes()
        {
            // Any end at 20:00 or later becomes exactly 20:00; the replacement value carries
            // today's date, so the date part of a time picker may change here.
            if (EndTimePicker.Value.Hour >= 20) { EndTimePicker.Value = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 20, 0, 0); }

            // Start is held between 07:00 and 19:00: 06:30 becomes 07:00 and 19:30 becomes 19:00.
            if (StartTimePicker.Value.Hour < 7) { StartTimePicker.Value = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 7, 0, 0); }
            else if (StartTimePicker.Value.Hour >= 19) { StartTimePicker.Value = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 19, 0, 0); }

            // An end not after start becomes start plus half an hour: a start of 18:45 with an end
            // of 18:00 gives an end of 19:15.
            if (EndTimePicker.Value <= StartTimePicker.Value) { EndTimePicker.Value = StartTimePicker.Value.AddHours(0.5); }

            checkAvailability();
        }

        /// <summary>
        /// Fills the first-page checklist with one entry per active venue booking of the
        /// conference, tagged with its product ID; a venue booked twice appears twice.
        /// </summary>
        private void loadConfVenues()
        {
            int id = -1;
            
            ConfVenuesListView.Enabled = CopyBtn.Enabled = true;
            
            ConfVenuesListView.BeginUpdate();
            ConfVenuesListView.Items.Clear();

            foreach (SdhReservation res in mConferenceReservations.Where(a => !a.IsConference && a.IsConfRoom && a.IsActive))
            {
                id = res.ProductID;

                System.Windows.Forms.ListViewItem newProduct = new ListViewItem(SdlCache.GetProductName(id) + " - " + SdlCache.GetProductDescription(id));
                newProduct.Tag = id;
                newProduct.Checked = false;
                ConfVenuesListView.Items.Add(newProduct); 
            }

            // With no venue, a placeholder line without a tag is shown and both the list and Copy
            // are disabled, so the placeholder cannot be checked and cast in NextSectionBtn_Click.
            if (ConfVenuesListView.Items.Count <= 0) 
            {
                ConfVenuesListView.Enabled = CopyBtn.Enabled = false;
                ConfVenuesListView.Items.Add("There are no venues on this Conference!");
            }
            
            ConfVenuesListView.EndUpdate();
        }

        /// <summary>
        /// Builds the second page from the checked venues; each row starts with the current picker
        /// values as text in sub-items 1 to 4, the layout read by checkAvailability,
        /// bindActiveItemsData, checkVenuesDateTime and CopyBtn_Click.
        /// </summary>
        private void NextSectionBtn_Click(object sender, EventArgs e)
        {
            ListViewItem lvi;
            int id  = -1;

            SelectedConfVenuesListView.BeginUpdate();
            SelectedConfVenuesListView.Items.Clear();

            if (ConfVenuesListView.Items.Count > 0)
            {
                for (int i = 0; i < ConfVenuesListView.Items.Count; i++)
                {
                    if (ConfVenuesListView.Items[i].Checked)
                    {
                        id = (int)ConfVenuesListView.Items[i].Tag;
                        lvi = new ListViewItem(new string[]{SdlCache.GetProductName(id) + " - " + SdlCache.GetProductDescription(id),
                                           ArrTimePicker.Value.ToString(), DepTimePicker.Value.ToString(), 
                                           StartTimePicker.Value.ToString(), EndTimePicker.Value.ToString()});
                        
                        lvi.Tag = id;
                        SelectedConfVenuesListView.Items.Add(lvi);
                    }
                }
            }

            SelectedConfVenuesListView.EndUpdate();

            CopyBtn.Enabled = (SelectedConfVenuesListView.Items.Count > 0);

            // The pickers stay disabled until a row is clicked, since until then
            // bindActiveItemsData has no row to write their changes to.
            ArrTimePicker.Enabled = DepTimePicker.Enabled = NightsTextBox.Enabled = StartTimePicker.Enabled = EndTimePicker.Enabled = false;

            // Queries every new row against the database before the second page is shown.
            checkAvailability();
            show(false);
        }

        private void SelectedConfVenuesListView_Click(object sender, System.EventArgs e)
        {
            // Events are off while a row's strings load into the pickers, so loading arrival
            // neither clamps it nor pushes departure, and no half-loaded values are written back.
            mIgnoreEvents = true;

            for (int count = 0; count < SelectedConfVenuesListView.Items.Count; count++)
            {
                // Every row is reset to white and only the focused one is painted light blue,
                // marking which row the pickers now edit.
                SelectedConfVenuesListView.Items[count].BackColor = Color.White;

                if (SelectedConfVenuesListView.Items[count].Focused) 
                {
                    SelectedConfVenuesListView.Items[count].BackColor = Color.LightBlue;

                    // The ID and position are stored before the pickers change, so later edits are
                    // written to this row.
                    mSelectedItem.ID = (int)SelectedConfVenuesListView.Items[count].Tag;
                    mSelectedItem.ArrivalDate = SelectedConfVenuesListView.Items[count].SubItems[1].Text;
                    mSelectedItem.DepartDate = SelectedConfVenuesListView.Items[count].SubItems[2].Text;
                    mSelectedItem.StartTime = SelectedConfVenuesListView.Items[count].SubItems[3].Text;
                    mSelectedItem.EndTime = SelectedConfVenuesListView.Items[count].SubItems[4].Text;
                    mSelectedItem.index = SelectedConfVenuesListView.Items[count].Index;

                    ArrTimePicker.Value = Convert.ToDateTime(mSelectedItem.ArrivalDate);
                    DepTimePicker.Value = Convert.ToDateTime(mSelectedItem.DepartDate);
                    StartTimePicker.Value = Convert.ToDateTime(mSelectedItem.StartTime);
                    EndTimePicker.Value = Convert.ToDateTime(mSelectedItem.EndTime);

                    ArrTimePicker.Enabled = DepTimePicker.Enabled = NightsTextBox.Enabled = StartTimePicker.Enabled = EndTimePicker.Enabled = true;
                }
            }

            // Runs with events still off; it writes the just-loaded picker values back to the same
            // row and recolours all rows.
            checkAvailability();
            mIgnoreEvents = false;
        }

        /// <summary>
        /// Writes the pickers into the edited row, then asks the database how many reservations
        /// each row's venue already has in that date and time range; a count above zero paints the
        /// row red and disables Copy, otherwise the row turns black.
        /// </summary>
        private void checkAvailability()
        {
            int days;
            DateTime time;
            
            bindActiveItemsData();

            // Copy starts enabled on each pass and stays so only when no row clashes.
            CopyBtn.Enabled = true;
            
            SelectedConfVenuesListView.BeginUpdate();
                                    
            for (int count = 0; count < SelectedConfVenuesListView.Items.Count; count++)
            {

                // check overlapping dates and time.
                //------------------------------------

                DateTime dtArrival = Convert.ToDateTime(SelectedConfVenuesListView.Items[count].SubItems[1].Text);
                DateTime dtDeparture= Convert.ToDateTime(SelectedConfVenuesListView.Items[count].SubItems[2].Text);

                time = Convert.ToDateTime(SelectedConfVenuesListView.Items[count].SubItems[3].Text);
                // Times go to the database as 24-hour strings, so 2:30 pm is sent as 14:30:00.
                string strStartTime = time.ToString("HH:mm:ss");
                time = Convert.ToDateTime(SelectedConfVenuesListView.Items[count].SubItems[4].Text);
                string strEndTime = time.ToString("HH:mm:ss");

                //call this to search information against DB.
                //search for available date and time.
                days = DBServer.CountReservationsOnProduct(dtArrival, 
                                                        dtDeparture, 
                                                        strStartTime, 
                                                        strEndTime, 
                                                        (int)SelectedConfVenuesListView.Items[count].Tag);

                if (days > 0)
                {
                    SelectedConfVenuesListView.Items[count].ForeColor = Color.Red;
                    CopyBtn.Enabled = false;

                }
                else
                {
                    SelectedConfVenuesListView.Items[count].ForeColor = Color.Black;
                }
            }

            SelectedConfVenuesListView.EndUpdate();
                        
        }

        /// <summary>
        /// Copies the four picker values into the row that matches both the stored ID and the
        /// stored index; it does nothing before a row has been clicked.
        /// </summary>
        private void bindActiveItemsData()
        {
            if (mSelectedItem.ID <= 0 || mSelectedItem.index < 0) { return; }
            
            SelectedConfVenuesListView.BeginUpdate();

            for (int count = 0; count < SelectedConfVenuesListView.Items.Count; count++)
            {
                // Select the item which is currently on edit.
                if ((int)SelectedConfVenuesListView.Items[count].Tag == mSelectedItem.ID 
                    && SelectedConfVenuesListView.Items[count].Index == mSelectedItem.index)
                {
                    SelectedConfVenuesListView.Items[count].SubItems[1].Text = ArrTimePicker.Value.ToString();
                    SelectedConfVenuesListView.Items[count].SubItems[2].Text = DepTimePicker.Value.ToString();
                    SelectedConfVenuesListView.Items[count].SubItems[3].Text = StartTimePicker.Value.ToString();
                    SelectedConfVenuesListView.Items[count].SubItems[4].Text = EndTimePicker.Value.ToString();
                    break;
                }
            }

            SelectedConfVenuesListView.EndUpdate();
        }

        /// <summary>
        /// Returns to the first page; Next later clears the second list and rebuilds it, so edits
        /// made to its rows are discarded.
        /// </summary>
        private void backBtn_Click(object sender, System.EventArgs e)
        {
            show(true);
        }

        /// <summary>
        /// Shows exactly one of the two group boxes: true shows the venue checklist, false the
        /// dates page.
        /// </summary>
        private void show(bool firstPage)
        {
            SelectConfVenuesGroupBox.Visible = firstPage;
            SelectDatesForConfVenuesGroupBox.Visible = !firstPage;
        }

        /// <summary>
        /// Every column resize is cancelled, so the user cannot widen the columns that hold the
        /// date and time strings.
        /// </summary>
        private void SelectedConfVenuesListView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            e.Cancel = true;
            e.NewWidth = 299; //original width of the column
        }

        private void CopyBtn_Click(object sender, System.EventArgs e)
        {
            if (SelectedConfVenuesListView.Items.Count <= 0) { return; }
            
            // Stops before any save if two rows for one venue overlap.
            if (!checkVenuesDateTime()) { return; }
            Cursor lCurCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;


            // Product IDs still to copy, boxed from the row tags; each Remove below takes out one
            // matching entry, so a venue chosen once is copied once even if the conference booked
            // it several times.
            List<object> venueIDs = new List<object>();
            int venueConfID = -1;

            for (int i = 0; i < SelectedConfVenuesListView.Items.Count; i++)
            {
                venueIDs.Add(SelectedConfVenuesListView.Items[i].Tag);
            }

            // Walks the conference record and its venue bookings in list order; a reservation is
            // copied when its product was chosen or its ProductID is zero or below.
            foreach (SdhReservation conf in mConferenceReservations.Where(a => (a.IsConference || a.IsConfRoom) && a.IsActive))
            {
                //Create Reservation Conf and venues
                if (venueIDs.Remove(conf.ProductID) || conf.ProductID <= 0)
                {
                    // Each copy starts from a freshly loaded and initialised reservation; one that
                    // is not a venue gets ProductID -1.
                    SdhReservation res = DBServer.LoadReservation();
                    DBServer.InitialiseReservation(ref res);

                    res.ProductID = (conf.IsConfRoom ? conf.ProductID : -1);
                    res.ReservationID = -1;

                    // Every copy after the first saved one is linked to it through ConfResID.
                    if (venueConfID > 0) { res.ConfResID = venueConfID; }

                    // Dates default to the first row of the second list and are replaced below by
                    // a row for the same venue, if one exists.
                    res.DateArrival = Convert.ToDateTime(SelectedConfVenuesListView.Items[0].SubItems[1].Text);
                    res.DateDeparture = Convert.ToDateTime(SelectedConfVenuesListView.Items[0].SubItems[2].Text);
                    res.StartTime = Convert.ToDateTime(SelectedConfVenuesListView.Items[0].SubItems[3].Text).ToString("HH:mm");
                    res.EndTime = Convert.ToDateTime(SelectedConfVenuesListView.Items[0].SubItems[4].Text).ToString("HH:mm");

                    //Search for venue time to correct it
                    for (int j = 0; j < SelectedConfVenuesListView.Items.Count; j++)
                    {
                        if ((int)SelectedConfVenuesListView.Items[j].Tag == res.ProductID)
                        {
                            res.DateArrival = Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[1].Text);
                            res.DateDeparture = Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[2].Text);
                            res.StartTime = Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[3].Text).ToString("HH:mm");
                            res.EndTime = Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[4].Text).ToString("HH:mm");
                            // A used row's tag becomes -1, so another booking of the same venue
                            // takes the next row for that venue.
                            SelectedConfVenuesListView.Items[j].Tag = -1;
                            break;
                        }
                    }

                    // Account, contact, group, remark and head-count fields come from the source
                    // reservation, and the child counts are zeroed.
                    res.AgentID = mConf.AgentID;
                    res.OtherAccID = mConf.OtherAccID;
                    res.ContactID = mConf.ContactID;
                    res.BookedByContactID = mConf.BookedByContactID;
                    res.AgentID2 = mConf.AgentID2;
                    res.PaymentContactID = mConf.PaymentContactID;
                    res.IntTourOperatorID = mConf.IntTourOperatorID;
                    res.InterNationalGroundHandler = mConf.InterNationalGroundHandler;
                    res.AgentAsked = mConf.AgentAsked;
                    res.ConferenceTypeID = mConf.ConferenceTypeID;
                    res.GroupName = mConf.GroupName;
                    res.Is24Hours = SdlCache.Is24Hours(res.ProductID);
                    res.IsActive = true;
                    res.UserID = SdlCache.ActiveUser.UserID;
                    res.VenueID = SdlCache.ActiveVenueID;
                    res.Adults = mConf.Adults;
                    res.Child1 = res.Child2 = res.Child3 = 0;
                    res.Remarks = mConf.Remarks;

                    if (conf.IsConfRoom)
                    {
                        // A venue copy keeps the rate, charge and adult count of the booking it
                        // copies, replacing the adult count taken from mConf.
                        res.CustomRateID = conf.CustomRateID;
                        res.ChargeMaster = conf.ChargeMaster;
                        res.Adults = conf.Adults;
                        res.RateNameID = conf.RateNameID;
                        res.IsConfRoom = conf.IsConfRoom;
                    }
                    else
                    {
                        // A non-venue copy takes the group restrictions and contacts of the
                        // source; a source that is in house becomes provisional, and any other
                        // status is kept.
                        res.GroupReservationFolio = -1;
                        res.DisableDates = mConf.DisableDates;
                        res.DisableMovingRooms = mConf.DisableMovingRooms;
                        res.DisableCancelRooms = mConf.DisableCancelRooms;
                        res.DisableSplitRooms = mConf.DisableSplitRooms;
                        res.DisableRemoveFromGroup = mConf.DisableRemoveFromGroup;
                        res.IsConference = mConf.IsConference;

                        foreach (SdlContact tmpContact in mConf.Contacts)
                        {
                            DBServer.AddContact1(ref res, tmpContact.ContactID, tmpContact.HaveAccount);
                        }

                        if (mConf.ReservationStatusID == (int)ReservationStatusConsts.InHouse) //Check in
                        {
                            //set by default no time
                            res.ReservationStatusID = (int)ReservationStatusConsts.Provisional;
                        }
                        else
                        {
                            res.ReservationStatusID = mConf.ReservationStatusID;
                        }
                            
                    }

                    //save reservation
                    bool lSavedOK = DBServer.SaveReservation(ref res, SdlCache.ActiveUserID);
                    if (lSavedOK)
                    {
                        // The first successful save sets the conference ID: the reservation gets
                        // its own new ID as ConfResID and is saved again, and only that second
                        // save allows it to be opened.
                        if (venueConfID < 0) 
                        {
                            res.ConfResID = res.ReservationID;
                            venueConfID = res.ReservationID;  // conf reservation id
                            
                            if(DBServer.SaveReservation(ref res, SdlCache.ActiveUserID))
                            {
                                mMayOpen = true;
                            };
                        }
                    }
                    else { MessageBox.Show(this, "Reservation could not be saved !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }
                }
            }

            // Nothing is logged or opened unless at least one reservation was saved.
            if (venueConfID > 0)
            {
                DBServer.AddActivity("User copied Conference reservation folio(" + mConf.ReservationID.ToString() + ") to reservation folio(" + venueConfID.ToString() + ")",
                    ActivityCategory.Accommodation,
                    venueConfID,
                    SdlCache.ActiveUserID);

                // The form and its owner close only when a listener is subscribed; without one,
                // the form stays open after copying.
                if (callOpenResFunc != null)
                {
                    if (mMayOpen)
                    {
                        callOpenResFunc(venueConfID);
                    }
                    if (Owner != null) { Owner.Close(); }
                    Close();

                }
            }
            // Puts back the cursor that was active before the save loop.
            Cursor.Current = lCurCursor;

        }

        /// <summary>
        /// Returns false, after showing a message, when two different rows for the same venue
        /// overlap; each span runs from the arrival date plus the start time to the departure date
        /// plus the end time.
        /// </summary>
        private bool checkVenuesDateTime()
        {
            //Case: Venues with same id at the same time.
            int i, j;
            bool valid = true;

            for (i = 0; i < SelectedConfVenuesListView.Items.Count; i++)
            {
                for (j = 0; j < SelectedConfVenuesListView.Items.Count; j++)
                {
                    if (SelectedConfVenuesListView.Items[j].Index != SelectedConfVenuesListView.Items[i].Index)
                    {
                        // Tags are boxed ints, so object.Equals compares their values.
                        if (object.Equals(SelectedConfVenuesListView.Items[i].Tag, SelectedConfVenuesListView.Items[j].Tag))
                        {
                            TimeSpan startT1 = new TimeSpan(Convert.ToDateTime(SelectedConfVenuesListView.Items[i].SubItems[3].Text).Hour,
                                                            Convert.ToDateTime(SelectedConfVenuesListView.Items[i].SubItems[3].Text).Minute,
                                                            0);

                            TimeSpan endT1 = new TimeSpan(Convert.ToDateTime(SelectedConfVenuesListView.Items[i].SubItems[4].Text).Hour,
                                                          Convert.ToDateTime(SelectedConfVenuesListView.Items[i].SubItems[4].Text).Minute,
                                                          0);
                            
                            TimeSpan startT2 = new TimeSpan(Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[3].Text).Hour,
                                                            Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[3].Text).Minute,
                                                            0);
                            
                            TimeSpan endT2 = new TimeSpan(Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[4].Text).Hour,
                                                          Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[4].Text).Minute,
                                                          0);

                            // Only hour and minute count; seconds are dropped by the TimeSpans
                            // above.
                            DateTime arrivalT1 = Convert.ToDateTime(SelectedConfVenuesListView.Items[i].SubItems[1].Text).Date + startT1;
                            DateTime departT1 = Convert.ToDateTime(SelectedConfVenuesListView.Items[i].SubItems[2].Text).Date + endT1;
                            
                            DateTime arrivalT2 = Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[1].Text).Date + startT2;                        
                            DateTime departT2 = Convert.ToDateTime(SelectedConfVenuesListView.Items[j].SubItems[2].Text).Date + endT2;


                            // Strict comparisons let back-to-back bookings pass: 09:00 to 12:00
                            // and 12:00 to 14:00 on the 10th fail the second test, since 12:00 <
                            // 12:00 is false.
                            if (arrivalT1 < departT2 && arrivalT2 < departT1)
                            {
                                valid = false;
                                // This break leaves only the inner loop; the check below then
                                // leaves the outer one.
                                break;
                            }
                        }
                    }
                }

                if (!valid)
                {
                    MessageBox.Show("Bookings on the same venue may not have overlapping dates or times!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                }
            }
            return valid;
        }

        #endregion

        #region Windows Form Designer generated code
      
        /// <summary>
        /// When disposing, releases the component container, then lets the base form dispose.
        /// </summary>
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioCopyConf));
        	this.CopyBtn = new System.Windows.Forms.Button();
        	this.DepTimePicker = new System.Windows.Forms.DateTimePicker();
        	this.ArrTimePicker = new System.Windows.Forms.DateTimePicker();
        	this.NightsLabel = new System.Windows.Forms.Label();
        	this.DepLabel = new System.Windows.Forms.Label();
        	this.NightsTextBox = new System.Windows.Forms.TextBox();
        	this.ArrLabel = new System.Windows.Forms.Label();
        	this.AccStartTimeLabel = new System.Windows.Forms.Label();
        	this.AccEndTimeLabel = new System.Windows.Forms.Label();
        	this.StartTimePicker = new System.Windows.Forms.DateTimePicker();
        	this.EndTimePicker = new System.Windows.Forms.DateTimePicker();
        	this.SelectDatesForConfVenuesGroupBox = new System.Windows.Forms.GroupBox();
        	this.backBtn = new System.Windows.Forms.Button();
        	this.SelectedConfVenuesListView = new System.Windows.Forms.ListView();
        	this.visibleVenuesCol = new System.Windows.Forms.ColumnHeader();
        	this.HiddenArrDate = new System.Windows.Forms.ColumnHeader();
        	this.HiddenDepDate = new System.Windows.Forms.ColumnHeader();
        	this.HiddenStartTime = new System.Windows.Forms.ColumnHeader();
        	this.HiddenEndTime = new System.Windows.Forms.ColumnHeader();
        	this.SelectConfVenuesGroupBox = new System.Windows.Forms.GroupBox();
        	this.NextSectionBtn = new System.Windows.Forms.Button();
        	this.ConfVenuesListView = new System.Windows.Forms.ListView();
        	this.venues = new System.Windows.Forms.ColumnHeader();
        	this.SelectDatesForConfVenuesGroupBox.SuspendLayout();
        	this.SelectConfVenuesGroupBox.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// CopyBtn
        	// 
        	resources.ApplyResources(this.CopyBtn, "CopyBtn");
        	this.CopyBtn.Name = "CopyBtn";
        	this.CopyBtn.UseVisualStyleBackColor = true;
        	this.CopyBtn.Click += new System.EventHandler(this.CopyBtn_Click);
        	// 
        	// DepTimePicker
        	// 
        	resources.ApplyResources(this.DepTimePicker, "DepTimePicker");
        	this.DepTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        	this.DepTimePicker.Name = "DepTimePicker";
        	this.DepTimePicker.Value = new System.DateTime(2004, 5, 1, 0, 0, 0, 0);
        	this.DepTimePicker.ValueChanged += new System.EventHandler(this.DepTimePicker_ValueChanged);
        	// 
        	// ArrTimePicker
        	// 
        	resources.ApplyResources(this.ArrTimePicker, "ArrTimePicker");
        	this.ArrTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        	this.ArrTimePicker.Name = "ArrTimePicker";
        	this.ArrTimePicker.Value = new System.DateTime(2004, 4, 30, 0, 0, 0, 0);
        	this.ArrTimePicker.ValueChanged += new System.EventHandler(this.ArrTimePicker_ValueChanged);
        	// 
        	// NightsLabel
        	// 
        	resources.ApplyResources(this.NightsLabel, "NightsLabel");
        	this.NightsLabel.Name = "NightsLabel";
        	// 
        	// DepLabel
        	// 
        	resources.ApplyResources(this.DepLabel, "DepLabel");
        	this.DepLabel.Name = "DepLabel";
        	// 
        	// NightsTextBox
        	// 
        	resources.ApplyResources(this.NightsTextBox, "NightsTextBox");
        	this.NightsTextBox.Name = "NightsTextBox";
        	this.NightsTextBox.TextChanged += new System.EventHandler(this.NightsTextBox_TextChanged);
        	// 
        	// ArrLabel
        	// 
        	resources.ApplyResources(this.ArrLabel, "ArrLabel");
        	this.ArrLabel.Name = "ArrLabel";
        	// 
        	// AccStartTimeLabel
        	// 
        	resources.ApplyResources(this.AccStartTimeLabel, "AccStartTimeLabel");
        	this.AccStartTimeLabel.Name = "AccStartTimeLabel";
        	// 
        	// AccEndTimeLabel
        	// 
        	resources.ApplyResources(this.AccEndTimeLabel, "AccEndTimeLabel");
        	this.AccEndTimeLabel.Name = "AccEndTimeLabel";
        	// 
        	// StartTimePicker
        	// 
        	resources.ApplyResources(this.StartTimePicker, "StartTimePicker");
        	this.StartTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        	this.StartTimePicker.Name = "StartTimePicker";
        	this.StartTimePicker.ShowUpDown = true;
        	this.StartTimePicker.Value = new System.DateTime(2004, 4, 30, 0, 0, 0, 0);
        	this.StartTimePicker.ValueChanged += new System.EventHandler(this.AccStartTimePicker_ValueChanged);
        	// 
        	// EndTimePicker
        	// 
        	resources.ApplyResources(this.EndTimePicker, "EndTimePicker");
        	this.EndTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        	this.EndTimePicker.Name = "EndTimePicker";
        	this.EndTimePicker.ShowUpDown = true;
        	this.EndTimePicker.Value = new System.DateTime(2004, 4, 30, 0, 0, 0, 0);
        	this.EndTimePicker.ValueChanged += new System.EventHandler(this.AccEndTimePicker_ValueChanged);
        	// 
        	// SelectDatesForConfVenuesGroupBox
        	// 
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.backBtn);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.EndTimePicker);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.StartTimePicker);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.AccEndTimeLabel);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.CopyBtn);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.AccStartTimeLabel);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.ArrLabel);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.NightsTextBox);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.DepLabel);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.NightsLabel);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.ArrTimePicker);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.DepTimePicker);
        	this.SelectDatesForConfVenuesGroupBox.Controls.Add(this.SelectedConfVenuesListView);
        	resources.ApplyResources(this.SelectDatesForConfVenuesGroupBox, "SelectDatesForConfVenuesGroupBox");
        	this.SelectDatesForConfVenuesGroupBox.Name = "SelectDatesForConfVenuesGroupBox";
        	this.SelectDatesForConfVenuesGroupBox.TabStop = false;
        	// 
        	// backBtn
        	// 
        	resources.ApplyResources(this.backBtn, "backBtn");
        	this.backBtn.Name = "backBtn";
        	this.backBtn.UseVisualStyleBackColor = true;
        	this.backBtn.Click += new System.EventHandler(this.backBtn_Click);
        	// 
        	// SelectedConfVenuesListView
        	// 
        	resources.ApplyResources(this.SelectedConfVenuesListView, "SelectedConfVenuesListView");
        	this.SelectedConfVenuesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.visibleVenuesCol,
			this.HiddenArrDate,
			this.HiddenDepDate,
			this.HiddenStartTime,
			this.HiddenEndTime});
        	this.SelectedConfVenuesListView.FullRowSelect = true;
        	this.SelectedConfVenuesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        	this.SelectedConfVenuesListView.MultiSelect = false;
        	this.SelectedConfVenuesListView.Name = "SelectedConfVenuesListView";
        	this.SelectedConfVenuesListView.UseCompatibleStateImageBehavior = false;
        	this.SelectedConfVenuesListView.View = System.Windows.Forms.View.Details;
        	this.SelectedConfVenuesListView.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.SelectedConfVenuesListView_ColumnWidthChanging);
        	this.SelectedConfVenuesListView.Click += new System.EventHandler(this.SelectedConfVenuesListView_Click);
        	// 
        	// visibleVenuesCol
        	// 
        	resources.ApplyResources(this.visibleVenuesCol, "visibleVenuesCol");
        	// 
        	// HiddenArrDate
        	// 
        	resources.ApplyResources(this.HiddenArrDate, "HiddenArrDate");
        	// 
        	// HiddenDepDate
        	// 
        	resources.ApplyResources(this.HiddenDepDate, "HiddenDepDate");
        	// 
        	// HiddenStartTime
        	// 
        	resources.ApplyResources(this.HiddenStartTime, "HiddenStartTime");
        	// 
        	// HiddenEndTime
        	// 
        	resources.ApplyResources(this.HiddenEndTime, "HiddenEndTime");
        	// 
        	// SelectConfVenuesGroupBox
        	// 
        	this.SelectConfVenuesGroupBox.Controls.Add(this.NextSectionBtn);
        	this.SelectConfVenuesGroupBox.Controls.Add(this.ConfVenuesListView);
        	resources.ApplyResources(this.SelectConfVenuesGroupBox, "SelectConfVenuesGroupBox");
        	this.SelectConfVenuesGroupBox.Name = "SelectConfVenuesGroupBox";
        	this.SelectConfVenuesGroupBox.TabStop = false;
        	// 
        	// NextSectionBtn
        	// 
        	resources.ApplyResources(this.NextSectionBtn, "NextSectionBtn");
        	this.NextSectionBtn.Name = "NextSectionBtn";
        	this.NextSectionBtn.UseVisualStyleBackColor = true;
        	this.NextSectionBtn.Click += new System.EventHandler(this.NextSectionBtn_Click);
        	// 
        	// ConfVenuesListView
        	// 
        	resources.ApplyResources(this.ConfVenuesListView, "ConfVenuesListView");
        	this.ConfVenuesListView.CheckBoxes = true;
        	this.ConfVenuesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.venues});
        	this.ConfVenuesListView.FullRowSelect = true;
        	this.ConfVenuesListView.MultiSelect = false;
        	this.ConfVenuesListView.Name = "ConfVenuesListView";
        	this.ConfVenuesListView.UseCompatibleStateImageBehavior = false;
        	this.ConfVenuesListView.View = System.Windows.Forms.View.Details;
        	// 
        	// venues
        	// 
        	resources.ApplyResources(this.venues, "venues");
        	// 
        	// FennolioCopyConf
        	// 
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        	resources.ApplyResources(this, "$this");
        	this.Controls.Add(this.SelectDatesForConfVenuesGroupBox);
        	this.Controls.Add(this.SelectConfVenuesGroupBox);
        	this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        	this.MaximizeBox = false;
        	this.MinimizeBox = false;
        	this.Name = "FennolioCopyConf";
        	this.Load += new System.EventHandler(this.FennolioCopyConf_Load);
        	this.SelectDatesForConfVenuesGroupBox.ResumeLayout(false);
        	this.SelectDatesForConfVenuesGroupBox.PerformLayout();
        	this.SelectConfVenuesGroupBox.ResumeLayout(false);
        	this.ResumeLayout(false);
        }
        #endregion
    }
}
