/*
 * Two modal dialogs. RatePerDayForm edits a reservation's per-night guest counts and rate name. It
 * builds or reuses a list of ReservationRates, one per night, and shows them as grid rows with a
 * combo column of rate names. On Complete it copies the grid's counts back into the list. Grid
 * edits and the custom-rate dialog update rate fields in the list as they happen. If the form
 * closes any other way, the list property is nulled so the caller can tell it was cancelled.
 * SelectMainItem shows ID/name pairs in a drop-down and exposes the chosen ID after it closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel;
using System.Windows.Forms;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    #region RatePerDayForm

    /// <summary>
    /// Callers construct it with a reservation, show it, and then read mCanceled and
    /// mReservationRates. Entries are tied to grid rows by their date, not by their index.
    /// </summary>
    public class RatePerDayForm : FormTemplate
    {
        public System.Windows.Forms.Button buttonClose;
        public System.Windows.Forms.Button buttonComplete;
        public System.Windows.Forms.Button buttonCopyRateDown;
        public System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.DataGridView dataGridViewRatesPerDay;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Supplies the dates, guest counts and rate IDs used as defaults. initialise may overwrite
        /// its RateNameID.
        /// </summary>
        private SdhReservation mRes;
        /// <summary>
        /// Together with mRowIndex, this holds the cell under the last right-click so the
        /// context-menu handler can find it; -1 means no cell.
        /// </summary>
        private int mColIndex = -1;
        private int mRowIndex = -1;
        private System.Windows.Forms.DataGridViewTextBoxColumn LinkID;
        private System.Windows.Forms.DataGridViewTextBoxColumn DateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn Adults;
        private System.Windows.Forms.DataGridViewTextBoxColumn Child1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Child2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Child3;
        private System.Windows.Forms.DataGridViewComboBoxColumn Rate;
        
        /// <summary>
        /// Holds one entry per night, matched to grid rows by date. When the reservation already
        /// has rates, this is the same list object as pRes.ReservationRates, so edits land on it in
        /// place. It is null after closing if the form was cancelled.
        /// </summary>
        public List<ReservationRates> mReservationRates { get; set; }
        /// <summary>
        /// initialise sets this to true, and only buttonComplete_Click sets it to false. It is read
        /// by FormClosing.
        /// </summary>
        public bool mCanceled { get; set; }
        public RatePerDayForm(SdhReservation pRes)
        {
            InitializeComponent();
            // Without an active database nothing is loaded, so mRes stays null and the grid stays
            // empty.
            if (!SdlDB.Active)
                return;

            initialise(pRes);
        }

        /// <summary>
        /// The order matters: the rate ID is defaulted before createReservationRates copies it,
        /// counts are patched before display, and the combo data source is set inside populate
        /// before any rows are added.
        /// </summary>
        private void initialise(SdhReservation pRes)
        {
            this.mRes = pRes;
            this.mReservationRates = pRes.ReservationRates;

            this.mCanceled = true;

            // A non-positive rate ID is replaced with the venue default unless it equals the
            // Custom constant.
            if ((mRes.RateNameID <= 0 && mRes.RateNameID != Convert.ToInt32(Enums.RateNameIDConsts.Custom)))
            {
                mRes.RateNameID = SdlCache.ActiveVenueDefaultReservationRateNameID;
            }

            // A null or empty list is rebuilt from the reservation. A non-empty list is kept
            // exactly as it was passed in.
            if ((this.mReservationRates == null || this.mReservationRates.Count <= 0))
            {
                createReservationRates();
            }

            checkReservationRates();

            populateDatagridViewRatesPerDay();


        }
        /// <summary>
        /// Each count that is zero or negative is replaced field by field with the reservation's
        /// value. For example, an entry with Adults 0 on a reservation with Adults 2 ends up with
        /// Adults 2. Positive counts are left alone.
        /// </summary>
        private void checkReservationRates()
        {
            if (this.mReservationRates != null && this.mReservationRates.Count > 0)
            {
                foreach (ReservationRates xRateDate in this.mReservationRates)
                {
                    if (xRateDate.Adults <= 0)
                        xRateDate.Adults = mRes.Adults;
                    if (xRateDate.Child1 <= 0)
                        xRateDate.Child1 = mRes.Child1;
                    if (xRateDate.Child2 <= 0)
                        xRateDate.Child2 = mRes.Child2;
                    if (xRateDate.Child3 <= 0)
                        xRateDate.Child3 = mRes.Child3;
                }
            }
        }
        /// <summary>
        /// Creates one entry per night from arrival up to, but not including, departure. Each entry
        /// copies the reservation's rate and counts.
        /// </summary>
        private void createReservationRates()
        {
            mReservationRates = new List<ReservationRates>();
            ReservationRates xResRates;
            DateTime xDate = mRes.DateArrival.Date;

            // Whole days between the two dates. Arrival on the 3rd and departure on the 6th gives
            // 3 nights: the 3rd, 4th and 5th. If departure is on or before arrival, the value is
            // zero or negative, the loop doesn't run and the list stays empty.
            int xNights = Convert.ToInt32((this.mRes.DateDeparture.Date - this.mRes.DateArrival.Date).TotalDays);
            string xRateName = SdlCache.GetRateName(mRes.RateNameID);
            for (int i = 0; i < xNights; i++)
            {
                xResRates = new ReservationRates();
                xResRates.Date = xDate.Date;
                xResRates.ReservationID = mRes.ReservationID;
                xResRates.RateNameID = mRes.RateNameID;
                xResRates.RateName = xRateName;
                // -1 marks an entry with no custom rate. LinkID keeps its default.
                xResRates.CustomRateID = -1;
                xResRates.Adults = mRes.Adults;
                xResRates.Child1 = mRes.Child1;
                xResRates.Child2 = mRes.Child2;
                xResRates.Child3 = mRes.Child3;

                this.mReservationRates.Add(xResRates);
                xDate = xDate.AddDays(1);
            }
        }
        /// <summary>
        /// Builds the Rate column's drop-down. A cached rate name is listed if an existing entry
        /// uses it, if it is in the IDs allowed for the product, account and stay dates, or if it
        /// is the reservation's own rate. ID 1 is skipped in this loop and added first as "Custom".
        /// If the allowed-ID list is null, nothing is collected and the table gets no columns or
        /// rows.
        /// </summary>
        private void loadAccommodationRates()
        {
            List<KeyValuePair<int, string>> xAccommodationRateNames = new List<KeyValuePair<int, string>>();
            FennolioRateNamesList xAccRates = new FennolioRateNamesList();
            List<int> xRateNameIDs = xAccRates.loadProductAccountRateNameIDs(mRes.ProductID, mRes.OtherAccID, Enums.RateConsts.Liability, true, mRes.DateArrival, mRes.DateDeparture);

            if (xRateNameIDs != null)
            {
                foreach (SdhRateName xRateName in SdlCache.RateNames)
                {
                    if ((mReservationRates != null && mReservationRates.Any(RR => RR.RateNameID == xRateName.RateNameID)) || xRateNameIDs.Contains(xRateName.RateNameID) || mRes.RateNameID == xRateName.RateNameID)
                    {
                        // The Any check keeps each ID in the list only once.
                        if (xRateName.RateNameID != 1 && !xAccommodationRateNames.Any(A => A.Key == xRateName.RateNameID))
                        {
                            string xRN = xRateName.Name;
                            if (mReservationRates != null && mReservationRates.Count > 0)
                            {
                                // An entry's stored RateName, when it is not empty, overrides the
                                // cached name as the display text for that ID.
                                ReservationRates xTempResRates = mReservationRates.FirstOrDefault(RR => RR.RateNameID == xRateName.RateNameID);
                                if (xTempResRates != null && !string.IsNullOrEmpty(xTempResRates.RateName))
                                    xRN = xTempResRates.RateName;
                            }

                            xAccommodationRateNames.Add(new KeyValuePair<int, string>(xRateName.RateNameID, xRN));
                        }
                    }
                }
            }

            DataTable xTable = new DataTable();
            if (xAccommodationRateNames.Count > 0)
            {
                xTable.Columns.Add("Value");
                xTable.Columns.Add("Text");

                // Typed as int so the Value column matches the int RateNameID values that populate
                // puts into the Rate cells.
                xTable.Columns["Value"].DataType = typeof(int);

                xTable.Rows.Add(new object[] { 1, "Custom" });
                foreach (KeyValuePair<int, string> xRates in xAccommodationRateNames)
                {
                    xTable.Rows.Add(new object[] { xRates.Key, xRates.Value });
                }
            }

            DataGridViewComboBoxColumn xCol = (DataGridViewComboBoxColumn)this.dataGridViewRatesPerDay.Columns["Rate"];
            xCol.ValueMember = "Value";
            xCol.DisplayMember = "Text";
            xCol.DataSource = xTable;
        }
        /// <summary>
        /// Rebuilds the grid from scratch. It is called by initialise and again by Reset.
        /// </summary>
        private void populateDatagridViewRatesPerDay()
        {
            this.dataGridViewRatesPerDay.Rows.Clear();
            this.dataGridViewRatesPerDay.Columns["DateTime"].DefaultCellStyle.Format = "dd/MMMM/yyyy";

            this.dataGridViewRatesPerDay.Columns["Child1"].HeaderText = SdlCache.ActiveVenueChild1Text;
            this.dataGridViewRatesPerDay.Columns["Child2"].HeaderText = SdlCache.ActiveVenueChild2Text;
            this.dataGridViewRatesPerDay.Columns["Child3"].HeaderText = SdlCache.ActiveVenueChild3Text;

            loadAccommodationRates();
            // Recomputed from the reservation's dates, so the row count follows the stay length
            // even when the list is longer or shorter.
            int xNights = Convert.ToInt32((this.mRes.DateDeparture.Date - this.mRes.DateArrival.Date).TotalDays);
            
            DateTime xDate = this.mRes.DateArrival.Date;
            bool isFound = false;

            for (int i = 0; i < xNights; i++)
            {
                // Row i takes entry i by position, not by date. Suppose the stay has 4 nights and
                // there are 2 entries. Rows 1–2 come from the entries, and rows 3–4 come from the
                // reservation's values, with matching entries appended, so the list grows to 4.
                if (this.mReservationRates != null && this.mReservationRates.Count >= (i + 1))
                {
                    // The date is stored as long-date text. Later handlers parse it back with
                    // Convert.ToDateTime to find the matching entry. The rate cell holds the int
                    // ID.
                    this.dataGridViewRatesPerDay.Rows.Add(new object[] { this.mReservationRates[i].LinkID.ToString(), this.mReservationRates[i].Date.ToLongDateString(), this.mReservationRates[i].Adults.ToString(), this.mReservationRates[i].Child1.ToString(), this.mReservationRates[i].Child2.ToString(), this.mReservationRates[i].Child3.ToString(), this.mReservationRates[i].RateNameID });
                    isFound = true;
                }

                if (!isFound)
                {
                    this.dataGridViewRatesPerDay.Rows.Add(new object[] { "0", xDate.ToLongDateString(), this.mRes.Adults.ToString(), this.mRes.Child1.ToString(), this.mRes.Child2.ToString(), this.mRes.Child3.ToString(), this.mRes.RateNameID });

                    if (this.mReservationRates != null)
                    {
                        // LinkID -1 marks an entry created here. If the list is null, the row is
                        // still shown but no entry is added.
                        this.mReservationRates.Add(new ReservationRates { LinkID = -1, Date = xDate, Adults = mRes.Adults, Child1 = mRes.Child1, Child2 = mRes.Child2, Child3 = mRes.Child3, CustomRateID = mRes.CustomRateID, RateName = SdlCache.GetRateName(this.mRes.RateNameID), RateNameID = mRes.RateNameID, ReservationID = mRes.ReservationID });
                    }
                }

                xDate = xDate.AddDays(1);
                // Reset for each night so every row decides on its own.
                isFound = false;
            }
        }

        /// <summary>
        /// Overwrites every entry's counts and rate fields with the reservation's values, then
        /// redraws the grid. The name becomes the enum text "Custom" when the reservation has a
        /// positive custom rate ID, and the cached rate name otherwise.
        /// </summary>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            if (this.mReservationRates != null)
            {
                String xRateName = mRes.CustomRateID > 0 ? Enums.RateNameIDConsts.Custom.ToString() : SdlCache.GetRateName(mRes.RateNameID);

                foreach (ReservationRates xRateDate in this.mReservationRates)
                {
                    xRateDate.Adults = Convert.ToInt16(mRes.Adults);
                    xRateDate.Child1 = Convert.ToInt16(mRes.Child1);
                    xRateDate.Child2 = Convert.ToInt16(mRes.Child2);
                    xRateDate.Child3 = Convert.ToInt16(mRes.Child3);
                    xRateDate.RateNameID = Convert.ToInt32(mRes.RateNameID);
                    xRateDate.CustomRateID = Convert.ToInt32(mRes.CustomRateID);
                    xRateDate.RateName = xRateName.ToString();
                }
            }

            populateDatagridViewRatesPerDay();
        }
        /// <summary>
        /// Writes the selected row's Rate value into every row below it. For example, selecting row
        /// 2 of 5 updates rows 3–5. Each write goes through CellValueChanged, which updates the
        /// matching entry.
        /// </summary>
        private void buttonCopyRateDown_Click(object sender, EventArgs e)
        {
            int xIndex = this.dataGridViewRatesPerDay.CurrentCell != null ? this.dataGridViewRatesPerDay.CurrentCell.RowIndex : -1;
            if (xIndex <= -1)
            {
                MessageBox.Show(this, "Please select a row to start copying down from!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            object xValue = dataGridViewRatesPerDay.Rows[xIndex].Cells["Rate"].Value;
            // When the rate is Custom, CellValueChanged opens the custom-rate dialog once for
            // every row below.
            if (Convert.ToInt32(xValue) == Convert.ToInt32(Enums.RateNameIDConsts.Custom))
            {
                foreach (DataGridViewRow xRow in this.dataGridViewRatesPerDay.Rows)
                {
                    if (xRow.Index > xIndex)
                    {
                        xRow.Cells["Rate"].Value = Convert.ToInt32(Enums.RateNameIDConsts.Custom);
                    }
                }
            }
            else
            {
                foreach (DataGridViewRow xRow in this.dataGridViewRatesPerDay.Rows)
                {
                    if (xRow.Index > xIndex)
                    {
                        xRow.Cells["Rate"].Value = xValue;
                    }
                }
            }
        }

        /// <summary>
        /// buttonClose also carries DialogResult.Cancel. With mCanceled true, FormClosing nulls the
        /// list.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.mCanceled = true;
            this.Close();
        }

        /// <summary>
        /// Commits the grid to the list and closes with mCanceled false. For a saved reservation
        /// that already has accommodation charges (checked with the SQL minimum date and true), the
        /// user must confirm first. Answering No leaves the form open.
        /// </summary>
        private void buttonComplete_Click(object sender, EventArgs e)
        {
            if (this.mRes != null && this.mRes.ReservationID > 0)
            {
                if (SdlDB.DBServer.AccommodationChargeExist2(this.mRes.ReservationID, System.Data.SqlTypes.SqlDateTime.MinValue.Value, true))
                {
                    DialogResult xDR = MessageBox.Show(this, "Transactions exist for folio #" + this.mRes.ReservationID.ToString() + ".\nDo you wish to reverse the existing and generate new transactions based on the rate specified ?", "Transactions", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    if (xDR == DialogResult.No)
                    {
                        this.mCanceled = true;
                        return;
                    }
                }
            }

            // Rows and entries are matched by date. Non-custom rate IDs are not copied here
            // because CellValueChanged has already stored them.
            foreach (DataGridViewRow xRow in this.dataGridViewRatesPerDay.Rows)
            {
                foreach (ReservationRates xResRates in mReservationRates)
                {
                    if (xResRates.Date.Date == Convert.ToDateTime(xRow.Cells["DateTime"].Value).Date)
                    {
                        // Cell text must parse as an integer; non-numeric text makes
                        // Convert.ToInt32 throw a FormatException.
                        xResRates.Adults = Convert.ToInt32(xRow.Cells["Adults"].Value);
                        xResRates.Child1 = Convert.ToInt32(xRow.Cells["Child1"].Value);
                        xResRates.Child2 = Convert.ToInt32(xRow.Cells["Child2"].Value);
                        xResRates.Child3 = Convert.ToInt32(xRow.Cells["Child3"].Value);

                        // The custom-rate dialog is only opened for a Custom row whose entry has
                        // no custom rate ID yet. If the user cancels, the entry keeps its old rate
                        // but the counts are still saved.
                        if (Convert.ToInt32((int)xRow.Cells["Rate"].Value) == Convert.ToInt32(Enums.RateNameIDConsts.Custom) && xResRates.CustomRateID <= 0)
                        {
                            int xTempCRateID = xResRates.CustomRateID;
                            bool xBool = false;
                            if (getCustomRateID(ref xTempCRateID, ref xBool))
                            {
                                xResRates.RateNameID = Convert.ToInt32(Enums.RateNameIDConsts.Custom);
                                xResRates.CustomRateID = xTempCRateID;
                                xResRates.RateName = Enums.RateNameIDConsts.Custom.ToString();
                                xResRates.RateChanged = xBool;
                            }
                            else
                                break;
                        }

                        break;
                    }
                }
            }

            this.mCanceled = false;
            this.Close();
        }

        /// <summary>
        /// Keeps the list in step with each Rate selection. Choosing Custom opens the custom-rate
        /// dialog, and if it is cancelled the entry keeps its previous rate even though the cell
        /// shows Custom. Choosing any other rate stores its ID, clears the custom ID to -1, takes
        /// the name from the cell's displayed text and clears RateChanged.
        /// </summary>
        private void dataGridViewRatesPerDay_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.dataGridViewRatesPerDay.Columns[e.ColumnIndex].Name == "Rate")
            {
                DataGridViewRow xRow = this.dataGridViewRatesPerDay.Rows[e.RowIndex];
                DateTime xDate = Convert.ToDateTime(xRow.Cells["DateTime"].Value);
                // A row whose date has no entry is ignored.
                ReservationRates xResRates = mReservationRates.FirstOrDefault(R => R.Date.Date == xDate.Date);

                if (xResRates == null)
                    return;
                else
                {
                    if (Convert.ToInt32((int)xRow.Cells["Rate"].Value) == Convert.ToInt32(Enums.RateNameIDConsts.Custom))
                    {
                        int xTempCRateID = xResRates.CustomRateID;
                        bool xBool = false;
                        if (getCustomRateID(ref xTempCRateID, ref xBool))
                        {
                            xResRates.RateNameID = Convert.ToInt32(Enums.RateNameIDConsts.Custom);
                            xResRates.CustomRateID = xTempCRateID;
                            xResRates.RateName = Enums.RateNameIDConsts.Custom.ToString();
                            xResRates.RateChanged = xBool;
                        }
                    }
                    else
                    {
                        xResRates.RateNameID = Convert.ToInt32((int)xRow.Cells["Rate"].Value);
                        xResRates.CustomRateID = -1;
                        xResRates.RateName = xRow.Cells["Rate"].FormattedValue.ToString();
                        xResRates.RateChanged = false;
                    }
                }
            }
        }
        /// <summary>
        /// Shows SuhCustomRate seeded with the current custom ID. It returns true only when the
        /// dialog was not cancelled and gave a positive ID, which is then written to pCustomRateID.
        /// pRateChanged is set to true only when the dialog reports a change and there was already
        /// a positive ID; otherwise it is not touched. For example, starting at -1 with the dialog
        /// returning 42 gives true and ID 42, and pRateChanged stays false.
        /// </summary>
        private bool getCustomRateID(ref int pCustomRateID, ref bool pRateChanged)
        {
            bool xCancelled;
            int xCustomRateID;
            // The arguments are the reservation's CRS lock state, the current custom ID, true,
            // whether the reservation type is ACCOMMODATION, and true.
            SuhCustomRate xSuhCustomRate = new SuhCustomRate(SdlCache.IsLockedByCRS(this.mRes), pCustomRateID, true, Convert.ToBoolean(this.mRes.ResTypeID == Convert.ToInt32(Enums.ResTypeConsts.ACCOMMODATION)), true);
            xSuhCustomRate.ShowDialog(this);

            xCancelled = (xSuhCustomRate.DialogResult == System.Windows.Forms.DialogResult.Cancel);
            xCustomRateID = xSuhCustomRate.CustomRateID;

            if (xCustomRateID > 0 && !xCancelled)
            {
                if (xSuhCustomRate.CustomRateChanged && pCustomRateID > 0)
                    pRateChanged = true;

                pCustomRateID = xCustomRateID;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// A combo cell's edit is normally held until the cell loses focus. Committing as soon as
        /// it becomes dirty makes CellValueChanged run the moment a rate is picked.
        /// </summary>
        private void dataGridViewRatesPerDay_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.dataGridViewRatesPerDay.Columns[this.dataGridViewRatesPerDay.CurrentCell.ColumnIndex].Name == "Rate" && this.dataGridViewRatesPerDay.IsCurrentCellDirty)
            { this.dataGridViewRatesPerDay.CommitEdit(DataGridViewDataErrorContexts.Commit); }
        }

        /// <summary>
        /// Header cells report -1 indices and are ignored. Double-clicking a Rate cell opens the
        /// custom-rate editor.
        /// </summary>
        private void dataGridViewRatesPerDay_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            if (this.dataGridViewRatesPerDay.Columns[e.ColumnIndex].Name == "Rate")
                editCustomRate(e.ColumnIndex, e.RowIndex);
        }

        /// <summary>
        /// Closing any way other than Complete, including the title-bar button, leaves mCanceled
        /// true, so the caller sees a null list.
        /// </summary>
        private void RatePerDayForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (mCanceled)
                mReservationRates = null;
        }

        #region Context Menu's and Clicks
        /// <summary>
        /// Both indices are cleared on every mouse-up. A right-click on a Rate cell holding the
        /// Custom ID records that cell and shows an "Edit Rate" menu item.
        /// </summary>
        private void dataGridViewRatesPerDay_MouseUp(object sender, MouseEventArgs e)
        {
            mRowIndex = -1;
            mColIndex = -1;

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                mRowIndex = this.dataGridViewRatesPerDay.HitTest(e.X, e.Y).RowIndex;
                mColIndex = this.dataGridViewRatesPerDay.HitTest(e.X, e.Y).ColumnIndex;
                // HitTest returns -1 for points outside the cells.
                if (mRowIndex <= -1 || mColIndex <= -1)
                    return;

                if (this.dataGridViewRatesPerDay.Columns[mColIndex].Name == "Rate" && Convert.ToInt32(this.dataGridViewRatesPerDay.Rows[mRowIndex].Cells[mColIndex].Value) == Convert.ToInt32(Enums.RateNameIDConsts.Custom))
                {
                    System.Windows.Forms.ContextMenu xContextMenu = new System.Windows.Forms.ContextMenu();

                    System.Windows.Forms.MenuItem xMItem = new System.Windows.Forms.MenuItem("Edit Rate");
                    xMItem.Click += new EventHandler(menuItemEditRate_Click);
                    xContextMenu.MenuItems.Add(xMItem);
                    xContextMenu.Show(this.dataGridViewRatesPerDay, new System.Drawing.Point(e.X, e.Y));
                }
            }
        }
        /// <summary>
        /// Uses the cell recorded by MouseUp and then clears it.
        /// </summary>
        private void menuItemEditRate_Click(object sender, EventArgs e)
        {
            editCustomRate(mColIndex, mRowIndex);

            mRowIndex = -1;
            mColIndex = -1;
        }
        #endregion

        /// <summary>
        /// Opens the custom-rate dialog for the entry whose date matches the row, when the row's
        /// Rate value is not above the Custom constant. On success it stores the custom rate on
        /// that entry and returns. On cancel it stops without changes. The grid cell itself is left
        /// as it is.
        /// </summary>
        private void editCustomRate(int pColumnIndex, int pRowIndex)
        {
            if (this.mReservationRates != null && this.dataGridViewRatesPerDay.Columns[pColumnIndex].Name == "Rate" && Convert.ToInt32(dataGridViewRatesPerDay.Rows[pRowIndex].Cells["Rate"].Value) <= Convert.ToInt32(Enums.RateNameIDConsts.Custom))
            {
                int xTempCRateID = -1;
                bool xBool = false;

                foreach (ReservationRates xResRates in mReservationRates)
                {
                    if (Convert.ToDateTime(dataGridViewRatesPerDay.Rows[pRowIndex].Cells["DateTime"].Value).Date == xResRates.Date.Date)
                    {
                        xTempCRateID = xResRates.CustomRateID;

                        if (getCustomRateID(ref xTempCRateID, ref xBool))
                        {
                            xResRates.RateNameID = Convert.ToInt32(Enums.RateNameIDConsts.Custom);
                            xResRates.CustomRateID = xTempCRateID;
                            xResRates.RateName = Enums.RateNameIDConsts.Custom.ToString();
                            xResRates.RateChanged = xBool;

                            return;
                        }
                        else
                            break;
                    }
                }
            }
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonComplete = new System.Windows.Forms.Button();
            this.buttonCopyRateDown = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.dataGridViewRatesPerDay = new System.Windows.Forms.DataGridView();
            this.LinkID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Adults = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Child1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Child2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Child3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Rate = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRatesPerDay)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonClose.Location = new System.Drawing.Point(621, 416);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(85, 25);
            this.buttonClose.TabIndex = 71;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonComplete
            // 
            this.buttonComplete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonComplete.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonComplete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonComplete.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonComplete.Location = new System.Drawing.Point(530, 416);
            this.buttonComplete.Name = "buttonComplete";
            this.buttonComplete.Size = new System.Drawing.Size(85, 25);
            this.buttonComplete.TabIndex = 69;
            this.buttonComplete.Text = "Complete";
            this.buttonComplete.Click += new System.EventHandler(this.buttonComplete_Click);
            // 
            // buttonCopyRateDown
            // 
            this.buttonCopyRateDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCopyRateDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCopyRateDown.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCopyRateDown.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCopyRateDown.Location = new System.Drawing.Point(71, 416);
            this.buttonCopyRateDown.Name = "buttonCopyRateDown";
            this.buttonCopyRateDown.Size = new System.Drawing.Size(112, 25);
            this.buttonCopyRateDown.TabIndex = 72;
            this.buttonCopyRateDown.Text = "Copy Rate Down";
            this.buttonCopyRateDown.Click += new System.EventHandler(this.buttonCopyRateDown_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReset.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonReset.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonReset.Location = new System.Drawing.Point(12, 416);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(53, 25);
            this.buttonReset.TabIndex = 73;
            this.buttonReset.Text = "Reset";
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // dataGridViewRatesPerDay
            // 
            this.dataGridViewRatesPerDay.AllowUserToAddRows = false;
            this.dataGridViewRatesPerDay.AllowUserToDeleteRows = false;
            this.dataGridViewRatesPerDay.AllowUserToResizeRows = false;
            this.dataGridViewRatesPerDay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewRatesPerDay.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRatesPerDay.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LinkID,
            this.DateTime,
            this.Adults,
            this.Child1,
            this.Child2,
            this.Child3,
            this.Rate});
            this.dataGridViewRatesPerDay.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewRatesPerDay.Name = "dataGridViewRatesPerDay";
            this.dataGridViewRatesPerDay.Size = new System.Drawing.Size(694, 398);
            this.dataGridViewRatesPerDay.TabIndex = 74;
            this.dataGridViewRatesPerDay.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewRatesPerDay_CellDoubleClick);
            this.dataGridViewRatesPerDay.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewRatesPerDay_CellValueChanged);
            this.dataGridViewRatesPerDay.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewRatesPerDay_CurrentCellDirtyStateChanged);
            this.dataGridViewRatesPerDay.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGridViewRatesPerDay_MouseUp);
            // 
            // LinkID
            // 
            this.LinkID.HeaderText = "LinkID";
            this.LinkID.Name = "LinkID";
            this.LinkID.ReadOnly = true;
            this.LinkID.Visible = false;
            // 
            // DateTime
            // 
            this.DateTime.HeaderText = "Date";
            this.DateTime.Name = "DateTime";
            this.DateTime.ReadOnly = true;
            // 
            // Adults
            // 
            this.Adults.HeaderText = "Adults";
            this.Adults.Name = "Adults";
            // 
            // Child1
            // 
            this.Child1.HeaderText = "Child1";
            this.Child1.Name = "Child1";
            // 
            // Child2
            // 
            this.Child2.HeaderText = "Child2";
            this.Child2.Name = "Child2";
            // 
            // Child3
            // 
            this.Child3.HeaderText = "Child3";
            this.Child3.Name = "Child3";
            // 
            // Rate
            // 
            this.Rate.HeaderText = "Rate";
            this.Rate.Name = "Rate";
            this.Rate.Width = 150;
            // 
            // RatePerDayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(718, 453);
            this.Controls.Add(this.dataGridViewRatesPerDay);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.buttonCopyRateDown);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonComplete);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(726, 484);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(726, 484);
            this.Name = "RatePerDayForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Rate Per Day";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RatePerDayForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRatesPerDay)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
    #endregion

    #region SelectMainItem
    /// <summary>
    /// Picker dialog: the caller shows it, then reads SelectedID, and treats -1 as no choice.
    /// </summary>
    public class SelectMainItem : FormTemplate
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox itemCombobox;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button closeButton;

        /// <summary>
        /// Stays -1 unless Save found a positive ID. Close resets it to -1.
        /// </summary>
        public int SelectedID
        {
            get { return this.mSelectedID; }
        }
        private int mSelectedID = -1;

        /// <summary>
        /// pIsAccounts only chooses the window title.
        /// </summary>
        public SelectMainItem(List<ComboboxStruct> items, bool pIsAccounts)
        {
            InitializeComponent();
            this.Text = pIsAccounts ? "Select Main Account" : "Select Main Contact";
            this.loadComboBox(this.itemCombobox, items);
        }

        /// <summary>
        /// Adds each pair as a new struct, so the combo holds boxed copies. When items exist, the
        /// first is preselected. A null list leaves the combo empty with nothing selected.
        /// </summary>
        private void loadComboBox(ComboBox pComboBox, List<ComboboxStruct> pItems)
        {
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();

            if (pItems != null)
            {
                ComboboxStruct xItem;
                foreach (ComboboxStruct xItems in pItems)
                {
                    xItem.ID = xItems.ID;
                    xItem.Name = xItems.Name;
                    pComboBox.Items.Add(xItem);
                }
            }

            pComboBox.EndUpdate();
            if (pComboBox.Items.Count > 0)
                pComboBox.SelectedIndex = 0;
        }
        /// <summary>
        /// Returns -1 when nothing is selected; otherwise it unboxes the selected struct's ID.
        /// </summary>
        private int getSelectedID(ComboBox pComboBox)
        {
            if (pComboBox.SelectedItem == null)
                return -1;
            else
                return ((ComboboxStruct)pComboBox.SelectedItem).ID;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.mSelectedID = -1;
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// An ID of zero or less keeps the form open with no message, although mSelectedID still
        /// takes that value.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            this.mSelectedID = getSelectedID(itemCombobox);
            if (mSelectedID > 0)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// The combo shows each item through ToString, so ID 12 with name "Main" appears as "12 -
        /// Main".
        /// </summary>
        public struct ComboboxStruct
        {
            public string Name;
            public int ID;

            public override string ToString()
            {
                return this.ID.ToString() + " - " + this.Name;
            }
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectMainItem));
            this.itemCombobox = new System.Windows.Forms.ComboBox();
            this.saveButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // itemCombobox
            // 
            resources.ApplyResources(this.itemCombobox, "itemCombobox");
            this.itemCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.itemCombobox.FormattingEnabled = true;
            this.itemCombobox.Name = "itemCombobox";
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // closeButton
            // 
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // SelectMainItem
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.itemCombobox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectMainItem";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
    #endregion
}
