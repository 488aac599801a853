/*
 * Lists the room types free over the group's stay with an editable Qty column, then moves each
 * reservation of the group folio into the chosen types. The constructor loads the group's
 * reservations, fills the grid from the server and connects OK and Cancel on FennolioOkCancel to
 * saveMoveGroup and cancelMoveGroup. Each Qty edit updates the running total label and resets the
 * cell when the total goes over the group size. On OK, doChecks checks the total and
 * CheckAvail(false) reads availability again. saveNewGroup then asks about rates, moves the
 * reservations, reports the result, closes the form and raises callerRefreshFunc.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Moves every reservation in a group folio to room types picked in the grid, keeping the
    /// group's arrival and departure dates. The Qty column must add up to the group's size.
    /// </summary>
    public class SuhMoveGroupRes : FormTemplate
    {
        /// <summary>
        /// Signature for the handlers of callerRefreshFunc, which take no arguments.
        /// </summary>
        public delegate void refreshFunc();
        /// <summary>
        /// Static, so handlers attached from anywhere are called after any instance finishes a move
        /// attempt.
        /// </summary>
        public static event refreshFunc callerRefreshFunc;
        /// <summary>
        /// The reservation the form was opened for. Its folio selects the group, and its arrival
        /// and departure dates decide which availability is shown and checked again.
        /// </summary>
        SdhReservation mGroupRes;

        /// <summary>
        /// All reservations sharing the group's folio. Its count is the number of rooms that must
        /// be assigned.
        /// </summary>
        List<SdhReservation> mGroupResers;



        #region Designer
        private System.ComponentModel.IContainer components;
        private FennolioOkCancel FennolioOkCancel;
        private Label NumOfRoomsLabel;
        private DataGridView MoveGroupTypeAvailDatagrid;
        private DataGridViewTextBoxColumn PorductTypeID;
        private DataGridViewTextBoxColumn GuestName;
        private DataGridViewTextBoxColumn Available;
        private DataGridViewTextBoxColumn Qty;
        #endregion
        /// <summary>
        /// Starts false in the constructor and becomes true only after saveNewGroup reports
        /// success.
        /// </summary>
        public bool Moved
        {
            get;
            set;
        }
        private System.Data.DataTable mDataTable = new System.Data.DataTable();
        private DataGridTableStyle mTableStyle = new DataGridTableStyle();
        private System.Data.DataView mDataView = new System.Data.DataView();

        public SuhMoveGroupRes(SdhReservation pGroupRes)
        {
            InitializeComponent();
                       
            mGroupRes = pGroupRes;
            mGroupResers = SdlDB.DBServer.GetGroupReservations(mGroupRes.GroupReservationFolio);
            // The label starts at 0 because each Qty cell is filled with "0".
            NumOfRoomsLabel.Text = "0 / " + mGroupResers.Count.ToString() + " Rooms Selected";
            Moved = false;
            initialise();
            // OK and Cancel on the FennolioOkCancel control call these two methods.
            FennolioOkCancel.mOKFunc += saveMoveGroup;
            FennolioOkCancel.mCancelFunc += cancelMoveGroup;
        }

        public void initialise()
        {
            CheckAvail(true);   
        }
             
        /// <summary>
        /// An empty or non-numeric cell counts as 0 rooms instead of throwing.
        /// </summary>
        private int getRoomQty(object gridVal)
        {
            int qty = 0;
            try
            {
                // Convert.ToInt32 turns null into 0 and parses text such as "3". Text such as
                // "abc" throws, and the catch leaves qty at 0.
                qty = Convert.ToInt32(gridVal);
            }
            catch
            {
            }
            return qty;
        }
             
        /// <summary>
        /// With true, adds one row per available room type: hidden type ID, name, available count
        /// and a Qty of "0". With false, re-reads availability and fails if a row asks for more
        /// rooms than are now free, or asks for any rooms of a type no longer listed.
        /// </summary>
        private bool CheckAvail(bool calcFromDatabase)
        {
            bool retVal = true;

            if (calcFromDatabase)
            {
                List<AvailableProductType> availableproductType;

                // Availability is asked for the dates only, with the time of day dropped by .Date.
                availableproductType = SdlDB.DBServer.GetAvailableProductTypes(mGroupRes.DateArrival.Date, mGroupRes.DateDeparture.Date);

                if (availableproductType != null)
                {
                    foreach (AvailableProductType spt in availableproductType)
                    {
                        // The name shown comes from the cached product type, while the count comes
                        // from the server result.
                        SdhProductType pt = SdlCache.GetProductType(spt.ProductTypeID);
                        MoveGroupTypeAvailDatagrid.Rows.Add();
                        // Typing the Qty cell as Int32 makes non-numeric entries raise DataError.
                        MoveGroupTypeAvailDatagrid.Rows[MoveGroupTypeAvailDatagrid.Rows.Count - 1].Cells[3].ValueType = typeof(System.Int32);
                        // Column 0 holds the hidden type ID that the recheck and saveNewGroup read
                        // back.
                        MoveGroupTypeAvailDatagrid.Rows[MoveGroupTypeAvailDatagrid.Rows.Count - 1].Cells[0].Value = pt.ProductTypeID;
                        MoveGroupTypeAvailDatagrid.Rows[MoveGroupTypeAvailDatagrid.Rows.Count - 1].Cells[1].Value = pt.Name;
                        MoveGroupTypeAvailDatagrid.Rows[MoveGroupTypeAvailDatagrid.Rows.Count - 1].Cells[2].Value = spt.Count;
                        MoveGroupTypeAvailDatagrid.Rows[MoveGroupTypeAvailDatagrid.Rows.Count - 1].Cells[3].Value = "0";                        
                    }
                }
            }
            else
            {
                List<AvailableProductType> availableproductType = SdlDB.DBServer.GetAvailableProductTypes(mGroupRes.DateArrival.Date, mGroupRes.DateDeparture.Date);
                // An empty grid passes.
                if (MoveGroupTypeAvailDatagrid.Rows.Count > 0)
                {
                    if (availableproductType == null)
                    {
                        retVal = false;
                        return retVal;
                    }

                    foreach (DataGridViewRow gr in MoveGroupTypeAvailDatagrid.Rows)
                    {
                        bool found = false;
                        foreach (AvailableProductType spt in availableproductType)
                        {
                            // Rows are matched to the fresh availability by type ID. For example,
                            // a row with Qty 3 whose type now shows Count 2 sets retVal to false.
                            if (spt.ProductTypeID == Convert.ToInt32(gr.Cells[0].Value))
                            {
                                if (spt.Count < getRoomQty(gr.Cells[3].Value))
                                {
                                    retVal = false;
                                    
                                }
                                found = true;
                                break;
                            }
                        }
                        if (!found && getRoomQty(gr.Cells[3].Value) > 0)
                        {                            
                            retVal = false;
                        }
                        // The first failing row ends the scan.
                        if (!retVal)
                            break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Adds up the Qty column through getRoomQty, so unreadable cells count as 0. Qty values 2,
        /// 0 and 1 give 3.
        /// </summary>
        private int checkRooms()
        {
            int currentRooms = 0;
            if (MoveGroupTypeAvailDatagrid.Rows.Count > 0)
            {
                foreach (DataGridViewRow gr in MoveGroupTypeAvailDatagrid.Rows)
                {
                    currentRooms += getRoomQty(gr.Cells[3].Value);
                }
            }
            return currentRooms;
        }


        private void cancelMoveGroup()
        {
            Close();
        }
               
        /// <summary>
        /// Order matters: a total of 0 and a total of 1 each get their own message before the
        /// equality check. Together they mean only groups of two or more can pass.
        /// </summary>
        bool doChecks()
        {
            if (checkRooms() <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strSelRoomType"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            if (checkRooms() <= 1)
            {
                MessageBox.Show(this, SdlResources.getValue("strSelectRooms"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            // For a group of 5 reservations, a total of 3 is refused here and only a total of 5
            // gets through.
            if (checkRooms() != mGroupResers.Count)
            {                
                MessageBox.Show(this, "Total rooms booked must stay the same.\nTotal rooms booked : " + mGroupResers.Count.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }
       
       
        void saveMoveGroup()
        {
            if (doChecks())
            {
                // Availability is read again at save time, so rooms taken since the grid was
                // filled are caught.
                if(CheckAvail(false))
                {
                    // Disabled before moving, so a second click cannot start another move.
                    FennolioOkCancel.OKButton.Enabled = false;
                    saveNewGroup();
                }
                else
                {
                    // Venues of type "Activities" get wording about time slots; other venues get
                    // the resource text strRoomsNotAvail.
                    if (SdlCache.ActiveVenueVenueType == "Activities")
                        MessageBox.Show(this, "One or more of the time slots were not available for the selected dates", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else
                        MessageBox.Show(this, SdlResources.getValue("strRoomsNotAvail"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Resets the focused cell to "0", which fires CellValueChanged and refreshes
                    // the label.
                    MoveGroupTypeAvailDatagrid.CurrentCell.Value = "0";
                }
            }
            
        }

       
        /// <summary>
        /// The first pass asks the rate question at most once, and the answer is passed to every
        /// move. The second pass hands out reservations in list order across rows in grid order.
        /// For example, Qty 2 on the first row and 1 on the third sends reservations 0 and 1 to the
        /// first type and 2 to the third.
        /// </summary>
        void saveNewGroup()
        {
            // moveResult keeps only the latest move's result, while captionMsg and resultMsg are
            // passed by ref to every move.
            bool moveResult = false;
            bool rateDiffer = false;
            string resultMsg = "";
            string captionMsg = "";
            bool rateDifferChecked = false;

            if (MoveGroupTypeAvailDatagrid != null)
            {
                int rateDiffChecker = 0;
                foreach (DataGridViewRow gr in MoveGroupTypeAvailDatagrid.Rows)
                {
                    if (rateDiffChecker >= mGroupResers.Count)
                        break;
                    int productTypeID = Convert.ToInt32(gr.Cells[0].Value);
                    int roomQty = getRoomQty(gr.Cells[3].Value);
                    for (int i = 0; i < roomQty; i++)
                    {


                        // A reservation whose current product type differs from the row's type
                        // triggers the question. A Yes sets rateDiffer, which is later passed to
                        // each MoveReservationTo call.
                        if (productTypeID != SdlCache.GetProductTypeID(mGroupResers[i].ProductID))
                        {
                            rateDiffer = (MessageBox.Show(SdlResources.getValue("strRateDiffer") + "\n\n" + SdlResources.getValue("strApplyRoomRate"), SdlResources.getValue("strMoveBooking"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
                            rateDifferChecked = true;
                            break;
                        }
                    }
                    if (rateDiffer || rateDifferChecked)
                        break;
                }
                
                // The wait dialog's label changes for each reservation, and the dialog is closed
                // after the loop.
                FennolioWaitDiag waitDiag = new FennolioWaitDiag("Counting Total Reservations", "");
                int moveRes = 0;
                foreach (DataGridViewRow gr in MoveGroupTypeAvailDatagrid.Rows)
                {
                    // moveRes indexes mGroupResers across all rows, so this cap stops the moves at
                    // the group size.
                    if (moveRes >= mGroupResers.Count)
                        break;
                    int productTypeID = Convert.ToInt32(gr.Cells[0].Value);
                    int roomQty = getRoomQty(gr.Cells[3].Value);
                    for (int i = 0; i < roomQty; i++)
                    {

                        waitDiag.changeLabel("Moving Reservation " + (moveRes + 1).ToString() + " of " + mGroupResers.Count.ToString());
                        SdhReservation reservation = mGroupResers[moveRes];
                        // Each reservation gets the first free room of the chosen type for its own
                        // dates.
                        moveResult = SdlDB.DBServer.MoveReservationTo(ref captionMsg, ref resultMsg, ref reservation, SdlCache.GetFirstAvailableRoom(productTypeID, mGroupResers[moveRes].DateArrival, mGroupResers[moveRes].DateDeparture), true, rateDiffer, SdlCache.ActiveUserID);

                        moveRes++;
                    }

                }
                waitDiag.kill();
            }
            
            // Success needs the last move's result to be true and both messages to be empty.
            if (moveResult && captionMsg == "" && resultMsg == "")
            {
                MessageBox.Show(this, "Group Moved Successfully", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Moved = true;
            }
            else if (captionMsg.StartsWith("str"))
                MessageBox.Show(this, SdlResources.getValue(captionMsg), SdlResources.getValue(resultMsg), MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                MessageBox.Show(this, captionMsg, resultMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);

            Close();
                        
            // Called after Close, whether or not the move succeeded.
            callerRefreshFunc();
        }
        private void MoveGroupTypeAvailDatagrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Grid changes raised before the constructor loads mGroupResers are ignored here.
            if (mGroupResers != null)
            {
                // Going over the group's size resets the edited cell to "0". That change fires
                // this handler again and refreshes the label.
                if (checkRooms() > mGroupResers.Count)
                {
                    MessageBox.Show(this, "There are more " + ((SdlCache.ActiveVenueVenueType == "Activities") ? "time slots" : "rooms") + " selected than there are in the group !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    MoveGroupTypeAvailDatagrid.CurrentCell.Value = "0";
                }
                NumOfRoomsLabel.Text = checkRooms().ToString() + " / " + mGroupResers.Count.ToString() + " Rooms Selected";
            }
        }

        /// <summary>
        /// Raised when a Qty cell cannot take the typed value as an Int32. The handler only shows
        /// the message and leaves the event arguments unchanged.
        /// </summary>
        private void MoveGroupTypeAvailDatagrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(this, "Only numbers are allowed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #region Designer Generated

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid has a hidden, read-only type ID column, read-only name and
        /// availability columns and an editable Qty column. The user cannot add or delete rows, and
        /// the grid's CellValueChanged and DataError events go to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.FennolioOkCancel = new global::WelroVex.FennolioOkCancel();
            this.NumOfRoomsLabel = new System.Windows.Forms.Label();
            this.MoveGroupTypeAvailDatagrid = new System.Windows.Forms.DataGridView();
            this.PorductTypeID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GuestName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Available = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Qty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.MoveGroupTypeAvailDatagrid)).BeginInit();
            this.SuspendLayout();
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(156, 293);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 30;
            // 
            // NumOfRoomsLabel
            // 
            this.NumOfRoomsLabel.AutoSize = true;
            this.NumOfRoomsLabel.Location = new System.Drawing.Point(12, 298);
            this.NumOfRoomsLabel.Name = "NumOfRoomsLabel";
            this.NumOfRoomsLabel.Size = new System.Drawing.Size(66, 13);
            this.NumOfRoomsLabel.TabIndex = 31;
            this.NumOfRoomsLabel.Text = "0 / 0 Rooms";
            // 
            // MoveGroupTypeAvailDatagrid
            // 
            this.MoveGroupTypeAvailDatagrid.AllowUserToAddRows = false;
            this.MoveGroupTypeAvailDatagrid.AllowUserToDeleteRows = false;
            this.MoveGroupTypeAvailDatagrid.AllowUserToResizeColumns = false;
            this.MoveGroupTypeAvailDatagrid.AllowUserToResizeRows = false;
            this.MoveGroupTypeAvailDatagrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.MoveGroupTypeAvailDatagrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PorductTypeID,
            this.GuestName,
            this.Available,
            this.Qty});
            this.MoveGroupTypeAvailDatagrid.Location = new System.Drawing.Point(12, 12);
            this.MoveGroupTypeAvailDatagrid.Name = "MoveGroupTypeAvailDatagrid";
            this.MoveGroupTypeAvailDatagrid.Size = new System.Drawing.Size(314, 275);
            this.MoveGroupTypeAvailDatagrid.TabIndex = 32;
            this.MoveGroupTypeAvailDatagrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.MoveGroupTypeAvailDatagrid_CellValueChanged);
            this.MoveGroupTypeAvailDatagrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.MoveGroupTypeAvailDatagrid_DataError);
            // 
            // PorductTypeID
            // 
            this.PorductTypeID.Frozen = true;
            this.PorductTypeID.HeaderText = "PorductTypeID";
            this.PorductTypeID.Name = "PorductTypeID";
            this.PorductTypeID.ReadOnly = true;
            this.PorductTypeID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.PorductTypeID.Visible = false;
            // 
            // GuestName
            // 
            this.GuestName.Frozen = true;
            this.GuestName.HeaderText = "Name";
            this.GuestName.Name = "GuestName";
            this.GuestName.ReadOnly = true;
            this.GuestName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.GuestName.Width = 140;
            // 
            // Available
            // 
            this.Available.Frozen = true;
            this.Available.HeaderText = "Available";
            this.Available.Name = "Available";
            this.Available.ReadOnly = true;
            this.Available.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Available.Width = 65;
            // 
            // Qty
            // 
            this.Qty.Frozen = true;
            this.Qty.HeaderText = "Qty";
            this.Qty.Name = "Qty";
            this.Qty.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Qty.Width = 65;
            // 
            // SuhMoveGroupRes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(338, 326);
            this.Controls.Add(this.MoveGroupTypeAvailDatagrid);
            this.Controls.Add(this.NumOfRoomsLabel);
            this.Controls.Add(this.FennolioOkCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(344, 354);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(344, 354);
            this.Name = "SuhMoveGroupRes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Move Group Reservation";
            ((System.ComponentModel.ISupportInitialize)(this.MoveGroupTypeAvailDatagrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
