/*
 * Lets the user move an existing reservation to another free room and/or another date range. The
 * constructor runs doLoadChecks. If any check fails, mDoClose stays true and the Load handler
 * closes the form. Otherwise the date pickers are seeded from the reservation and the room list is
 * filled with rooms that have no bookings in the range. The two pickers and the nights box keep
 * each other in step and refill the list. The Move button repeats the checks, gets confirmations
 * and the long-stay tax choices, asks the server to move the reservation, then records
 * MovedDetails and raises openRes if the move succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioMoveRes : FormTemplate
    {
        #region Declaration Region

        /// <summary>
        /// Created just before the server move call and killed after it returns.
        /// </summary>
        private FennolioWaitDiag mWaitDiag;
        /// <summary>
        /// The caller reads this after the dialog closes. Moved stays false and ProductID stays -1
        /// unless MoveReservationToWithDates reports success.
        /// </summary>
        public MoveDetails MovedDetails { get; set; }

        /// <summary>
        /// Passed by ref to MoveReservationToWithDates, so the server call can replace the instance
        /// this form holds.
        /// </summary>
        private SdhReservation mRes;
        /// <summary>
        /// True only while the constructor sets the pickers. The ValueChanged events those
        /// assignments raise reach loadRooms, which returns early until the seeding is finished.
        /// </summary>
        private bool mLoading;
        /// <summary>
        /// Set true at the start of doLoadChecks and cleared only when every check passes. The Load
        /// handler uses it to close a form that must not stay open.
        /// </summary>
        private bool mDoClose;

        public delegate void openResFunc(int pReservationID);
        /// <summary>
        /// Static, so a subscriber hears successful moves from every instance of this dialog. The
        /// argument is the moved reservation's ID.
        /// </summary>
        public static event openResFunc openRes;

        public struct MoveDetails
        {
            public bool Moved;
            public int ProductID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
        }

        #endregion

        #region Constructer/Dispose Region


        /// <summary>
        /// If the checks fail, the constructor returns with the list left empty. The form cannot
        /// close itself here, so FennolioMoveRes_Load closes it once it is shown.
        /// </summary>
        public FennolioMoveRes(SdhReservation pRes)
        {
            InitializeComponent();

            mRes = pRes;
            MovedDetails = new MoveDetails() 
            { 
                Moved = false, 
                ProductID = -1, 
                DateArrival = DateTime.Now, 
                DateDeparture = DateTime.Now,
            };

            if (!doLoadChecks()) return;

            mLoading = true;
            ArrTimePicker.Value = mRes.DateArrival;
            DepTimePicker.Value = mRes.DateDeparture;
            // Nights is the whole-day gap between the dates. For example, arrival 30 April and
            // departure 1 May give 1.
            NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();
            mLoading = false;

            // Runs once mLoading is false, so the list shows rooms free over the reservation's
            // current dates.
            loadRooms();
        }

        private void FennolioMoveRes_Load(Object sender, EventArgs e)
        {
            if (mDoClose)
                this.Close();
        }

        #endregion

        /// <summary>
        /// The checks run in a fixed order and the first one that fails returns false. Most of them
        /// show an explanation first. A missing reservation or a non-positive ID returns silently.
        /// </summary>
        private bool doLoadChecks()
        {
            mDoClose = true;
            if (mRes == null || mRes.ReservationID <= 0)
                return false;

            if (!SdlCache.ActiveUserMayExecute(SdlCache.SdlRights.ResMove, this))
                return false;

            if (SdlDB.DBServer.IsRoomLocked(mRes.ConfResID))
            {
                MessageBox.Show(this, SdlResources.getValue("strResLockConf"),
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            if (mRes.NoMove)
            {
                MessageBox.Show(this, "This reservation is not allowed to move.",
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Reservations that are in house or checked out cannot be moved.
            if (mRes.ReservationStatusID == (int)ReservationStatusConsts.InHouse
                || mRes.ReservationStatusID == (int)ReservationStatusConsts.CheckedOut)
            {
                MessageBox.Show(this, "You may not move a reservation with this status.",
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            if (SdlDB.DBServer.IsDatesLockedFromConferences(mRes.ConfResID))
            {
                MessageBox.Show(this, SdlResources.getValue("strDatesLocked"),
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            mDoClose = false;
            return true;
        }

        #region Changing Room Load

        /// <summary>
        /// The server counts are matched to SdlCache.Products by position: count i belongs to
        /// product i. A room is listed only if its count is zero, it is active and not hidden, its
        /// product type is 24-hour, and that type is a ROOM in the active venue.
        /// </summary>
        private bool loadRooms()
        {
            if (mLoading)
                return false;

            int vCount;
            int vProductID = -1;

            bool vExit = true;

            // If the server returns null, the list keeps whatever it showed before.
            List<int> vCounts = SdlDB.DBServer.CountReservationsOnAllProducts(ArrTimePicker.Value, DepTimePicker.Value, "", "", -1);
            if (vCounts != null)
            {
                // BeginUpdate and EndUpdate stop the list from repainting for each item while it
                // is refilled.
                AvailProductsListView.BeginUpdate();
                AvailProductsListView.Items.Clear();

                for (int i = 0; i < vCounts.Count; i++)
                {
                    // Guards against more counts than cached products, which would otherwise index
                    // past the product list.
                    if (i >= SdlCache.Products.Count)
                        break;
                    vCount = vCounts[i];

                    if (vCount == 0
                        && SdlCache.Products[i].IsActive
                        && !SdlCache.Products[i].IsHidden
                        && SdlCache.GetProductType(SdlCache.Products[i].ProductTypeID).Is24Hours)
                    {
                        vProductID = SdlCache.Products[i].ProductID;

                        foreach (SdhProductType vProductType in SdlCache.ProductTypes)
                        {
                            if (vProductType.ProductTypeID == SdlCache.Products[i].ProductTypeID)
                            {
                                // The break ends the type search on the first matching type,
                                // whether or not the product is listed.
                                if (vProductType.ProductTypeType != ProductTypeTypes.ROOM
                                    || vProductType.VenueID != SdlCache.ActiveVenueID)
                                    break;

                                ListViewItem vItem = new ListViewItem(SdlCache.GetProductName(vProductID) + " - "
                                    + SdlCache.GetProductDescription(vProductID));
                                // MoveBtn_Click casts this Tag back to int to get the chosen
                                // product.
                                vItem.Tag = vProductID;
                                SdhProductStatus vStatus = SdlCache.GetProductStatus(vProductID);
                                // The status column is left empty when the product has no status.
                                if (vStatus != null)
                                        vItem.SubItems.Add(vStatus.Name + " - " + vStatus.Description);

                                AvailProductsListView.Items.Add(vItem);

                                break;
                            }
                        }
                    }

                }
                // The placeholder item has no Tag. Disabling the list stops the user from
                // selecting it.
                if (AvailProductsListView.Items.Count == 0)
                {
                    AvailProductsListView.Enabled = false;
                    AvailProductsListView.Items.Add("There are no rooms available for the selected dates !");
                }
                else AvailProductsListView.Enabled = true;

                AvailProductsListView.EndUpdate();
            }

            return vExit;
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Keeps the reservation's original length. For example, with 3 original nights, moving
        /// arrival to the 10th sets departure to the 13th. Setting DepTimePicker.Value raises its
        /// own handler when the value changes.
        /// </summary>
        private void ArrTimePicker_ValueChanged(object sender, EventArgs e)
        {
            int vInterval = (mRes.DateDeparture - mRes.DateArrival).Days;
            DepTimePicker.Value = ArrTimePicker.Value.AddDays(vInterval);
            NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();

            loadRooms();
        }


        /// <summary>
        /// Both branches set arrival to departure minus the whole-day gap, so only a part-day
        /// difference is removed. For example, with arrival on the 10th and departure moved to the
        /// 9th, the gap is -1 and arrival stays on the 10th. The check below then moves arrival to
        /// the 8th.
        /// </summary>
        private void DepTimePicker_ValueChanged(object sender, EventArgs e)
        {
            int vInterval = (mRes.DateDeparture - mRes.DateArrival).Days;
            int vCompareInterval = (DepTimePicker.Value - ArrTimePicker.Value).Days;

            if (vInterval == vCompareInterval)
            {
                ArrTimePicker.Value = DepTimePicker.Value.AddDays(-vInterval);
                NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();
            }
            else if (vInterval != vCompareInterval)
            {
                ArrTimePicker.Value = DepTimePicker.Value.AddDays(-vCompareInterval);
                NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();
            }

            if (DepTimePicker.Value <= ArrTimePicker.Value)
            {
                // Changing ArrTimePicker.Value here raises ArrTimePicker_ValueChanged, which moves
                // departure again so the original length is kept.
                ArrTimePicker.Value = DepTimePicker.Value.Date.AddDays(-1);

                NightsTextBox.Text = (DepTimePicker.Value - ArrTimePicker.Value).Days.ToString();
            }  
              
            loadRooms();
        }

        /// <summary>
        /// Text with any non-digit character, such as "12a", is ignored until it is corrected.
        /// Empty text has no characters and so reaches changeNights.
        /// </summary>
        private void NightsTextBox_TextChanged(object sender, EventArgs e)
        {
            bool vIsNum = true;
            //check each char to see if it is a number
            foreach (char vChar in NightsTextBox.Text.ToCharArray())
            {
                if (!char.IsNumber(vChar))
                {
                    vIsNum = false;
                    break;
                }
            }

            if(vIsNum)
                changeNights();
        }

        /// <summary>
        /// Empty text, text that does not parse, a negative number, or a number that would push
        /// departure past the picker's MaxDate is replaced by the current gap. Writing the box
        /// raises TextChanged again with valid digits. Finally departure becomes arrival plus the
        /// nights. For example, arrival the 10th with "5" gives the 15th.
        /// </summary>
        private void changeNights()
        {
           int vInterval = 0;

            if (NightsTextBox.Text.Trim() == "")
            {
                vInterval = (DepTimePicker.Value - ArrTimePicker.Value).Days;
                NightsTextBox.Text = vInterval.ToString();
            }
            else
                if (!int.TryParse(NightsTextBox.Text.Trim(), out vInterval) || vInterval < 0 || vInterval > (DepTimePicker.MaxDate - ArrTimePicker.Value).Days)
                {
                    vInterval = (DepTimePicker.Value - ArrTimePicker.Value).Days;
                    NightsTextBox.Text = vInterval.ToString();
                }

            DepTimePicker.Value = ArrTimePicker.Value.AddDays(System.Convert.ToDouble(NightsTextBox.Text));
            return;
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void MoveBtn_Click(object sender, EventArgs e)
        {
            // Repeated because state on the server may have changed since the dialog opened.
            if (!doLoadChecks()) return;

            if (AvailProductsListView.SelectedItems == null 
                || AvailProductsListView.SelectedItems.Count <= 0)
                return;

            string vErr = String.Empty;
            string vErrPre = String.Empty;
            bool vSwapRate = false;
            bool vMoveResCheck = false;
            bool vResPass = false;
            bool vNoLongStay = true;
            bool vForceLongStayRule = true;
            bool vDoLongStay = false;

            int vProductID = (int)AvailProductsListView.SelectedItems[0].Tag;

            SdhProduct vOldProduct = SdlCache.GetProduct(mRes.ProductID);
            SdhProduct vNewProduct = SdlCache.GetProduct(vProductID);

            // The reservation's own ID is passed, so its own booking does not make the chosen room
            // look taken.
            if (SdlDB.DBServer.CountReservationsOnProduct1(ArrTimePicker.Value, DepTimePicker.Value, "", "", 
                vProductID, mRes.ReservationID) > 0)
            {
                MessageBox.Show(this, "Room already reserved, select an empty room...", "Semper",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // vDoLongStay comes back true whenever the reservation has invoiced transactions. The
            // rate-swap question is then skipped and the rate is swapped.
            if (!checkInvoiceDates(out vDoLongStay)) return;

            // Finds the selected product among active, visible products. If its type differs from
            // the old product's type, the user is asked about the rate. The move is confirmed
            // without asking when the room name is unchanged. If the user declines, vMoveResCheck
            // stays false and nothing is moved.
            foreach (SdhProduct vProduct in SdlCache.Products)
            {
                if (vProduct.IsActive && !vProduct.IsHidden)
                {
                    if (vProduct.ProductID == vProductID)
                    {
                        int vProdTypeID = SdlCache.GetProductTypeID(vOldProduct.ProductID);
                        if (vProduct.ProductTypeID != vProdTypeID)
                        {
                            vSwapRate = vDoLongStay || MessageBox.Show(  SdlResources.getValue("strRateDiffer") + "\n\n" + SdlResources.getValue("strApplyRoomRate"), SdlResources.getValue("strMoveBooking"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                        }

                        if (vOldProduct.Name == vProduct.Name)
                        {
                            vMoveResCheck = true;
                        }
                        else
                        {
                            vMoveResCheck = MessageBox.Show(string.Format(SdlResources.getValue("strMoveRes"), mRes.ReservationID, vOldProduct.Name,
                                vOldProduct.Description, vProduct.Name, vProduct.Description + ")\n\n"),
                                SdlResources.getValue("strMoveBooking"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                        }

                        if (vMoveResCheck)
                            break;
                    }
                }
            }

            if (vMoveResCheck)
            {
                // Only the out values are used. They decide long-stay tax and the forced long-stay
                // rule for the server move.
                useLongstayTax(out vNoLongStay, out vForceLongStayRule);
                mRes.ForceLongStayRule = vForceLongStayRule; 
           
                mWaitDiag = new FennolioWaitDiag("Moving reservation " + mRes.ReservationID.ToString()
                    + " and editing transactions...", "Moving...");

                // On failure the server fills vErrPre with the message and vErr with the caption.
                vResPass = SdlDB.DBServer.MoveReservationToWithDates(ref vErrPre, ref vErr, ref mRes,
                    ArrTimePicker.Value, DepTimePicker.Value, vProductID, true, vSwapRate, SdlCache.ActiveUserID, vNoLongStay);

                if (vResPass)
                {
                    MovedDetails = new MoveDetails()
                    {
                        Moved = true,
                        ProductID = vNewProduct.ProductID,
                        DateArrival = ArrTimePicker.Value,
                        DateDeparture = DepTimePicker.Value,
                    };
                    if (openRes != null) openRes(mRes.ReservationID);
                }
                else if (!string.IsNullOrEmpty(vErrPre))
                {
                    // A message starting with "str" is treated as a resource key, and the caption
                    // is looked up as well. Otherwise both are shown as given.
                    if (vErrPre.StartsWith("str"))
                        MessageBox.Show(this, SdlResources.getValue(vErrPre), SdlResources.getValue(vErr),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else MessageBox.Show(this, vErrPre, vErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                if (mWaitDiag != null) mWaitDiag.kill();

                // Reached after every confirmed move attempt, successful or not.
                this.Close();
            }
        }

        /// <summary>
        /// Does anything only when the reservation has invoiced transactions. Then, if the chosen
        /// dates differ from the stored ones and the server's CheckInvoiceDates fails, the user can
        /// cancel. The out flag is true whenever invoiced transactions exist, even if the dates did
        /// not change.
        /// </summary>
        private bool checkInvoiceDates(out bool pInvMessageDisplayed)
        {
            pInvMessageDisplayed = false;

            if (SdlDB.DBServer.IsReservationTransactionInvoiced(mRes))
            {
                if ((mRes.DateArrival != ArrTimePicker.Value.Date)
                    || (mRes.DateDeparture != DepTimePicker.Value.Date))
                {
                    string vCaption, vMessage;

                    if (!SdlDB.DBServer.CheckInvoiceDates(out vMessage, out vCaption, mRes.ReservationID, ArrTimePicker.Value.Date, DepTimePicker.Value.Date)
                        && MessageBox.Show(this, vMessage, vCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                        return false;
                }

                pInvMessageDisplayed = true;
            }

            return true;
        }

        /// <summary>
        /// The threshold comes from the tax rule of the reservation's current product, and zero or
        /// less turns all long-stay handling off. For example, with threshold 28, an original stay
        /// of 20 and a new stay of 30, the first branch asks the user, and Yes sets pOutNoLongStay
        /// false. Every path returns false, so callers rely only on the out values.
        /// </summary>
        private bool useLongstayTax(out bool pOutNoLongStay, out bool pOutForceLongStayRule)
        {
            pOutNoLongStay = true;
            pOutForceLongStayRule = false;

            int vOrigStayLen = (mRes.DateDeparture - mRes.DateArrival).Days;
            // The new length is measured from the chosen arrival and departure dates.
            int vNewStayLen = (DepTimePicker.Value - ArrTimePicker.Value).Days;

            bool vLongStayTax = false;
            int vLongstayDays = SdlCache.GetRuleDays(SdlDB.DBServer.GetProductTaxID(mRes.ProductID));
            if (vLongstayDays > 0)
            {
                if ((vOrigStayLen <= vLongstayDays) && (vNewStayLen > vLongstayDays))
                {
                    if (MessageBox.Show(this, "Use Longstay Tax ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                        == DialogResult.Yes)
                    {
                        if (mRes.ReservationID > 0)
                            vLongStayTax = true;
                        pOutNoLongStay = false;
                    }
                }
                else if ((mRes.ReservationID > 0) && (vOrigStayLen > vLongstayDays) && (vNewStayLen <= vLongstayDays))
                {
                    vLongStayTax = true;
                }
                else if ((mRes.ReservationID > 0) && (vNewStayLen > vLongstayDays))
                {
                    vLongStayTax = true;
                    if (MessageBox.Show(this, "Use Longstay Tax ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                        == DialogResult.Yes)
                    {
                        pOutNoLongStay = false;
                    }
                }
            }

            // No charge review is needed and the stay got longer, so the defaults are returned.
            if(!vLongStayTax && (vNewStayLen > vOrigStayLen)) return false;

            // The && short-circuits, so the question about new charges is asked only when a charge
            // review is needed and the venue's automation is not AUTO_ROOMCHARGE.
            if (vLongStayTax && (SdlDB.DBServer.AutomateVenueTransactions(mRes) != AutomateTransConsts.AUTO_ROOMCHARGE)
                && (MessageBox.Show(this, SdlResources.getValue("strRoomChargeRem") + "\n\n" + SdlResources.getValue("strGenNewCharge"), 
                    SdlResources.getValue("strDateChange"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
            {
                if (vNewStayLen > vLongstayDays)
                    pOutForceLongStayRule = (MessageBox.Show(this, "Would you like to force long stay tax ?", "Semper",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
                else
                    pOutForceLongStayRule = false;
            }

            return false;
        }
        #endregion
    }
}
