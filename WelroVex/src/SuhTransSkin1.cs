using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// The reservation window, by the name the quick lists bring to the front ("SuhTransSkin1"): one reservation's
    /// guest, room, dates, status and balance over its folio (SuhTransactions), the booking menu
    /// (FennolioCustomContextMenu) on a right-click or the Booking menu button, and under Folio the forms that work on
    /// the reservation which the booking menu does not open.
    /// </summary>
    public class SuhTransSkin1 : FormTemplate
    {
        private SdhReservation mRes;
        private readonly Label mDetails = new Label { Dock = DockStyle.Fill, Padding = new Padding(6), Name = "DetailsLabel" };
        private readonly Button mMenuButton = new Button { Text = "Booking menu", Dock = DockStyle.Right, Width = 110, Name = "BookingMenuButton" };
        private readonly SuhTransactions mFolio = new SuhTransactions { Dock = DockStyle.Fill };

        public SuhTransSkin1(int pResID)
        {
            Name = "SuhTransSkin1";
            Size = new Size(720, 620);
            mFolio.ReservationID = pResID;
            Controls.Add(mFolio);
            Panel lTop = new Panel { Dock = DockStyle.Top, Height = 64 };
            lTop.Controls.Add(mDetails);
            lTop.Controls.Add(mMenuButton);
            Controls.Add(lTop);
            MenuStrip lMenu = new MenuStrip();
            ToolStripMenuItem lFolio = new ToolStripMenuItem("&Folio");
            lMenu.Items.Add(lFolio);
            Controls.Add(lMenu);
            add(lFolio, "Copy reservation", () => new FennolioCopyRes(mRes.ReservationID, null).ShowDialog(this));
            add(lFolio, "Copy conference", copyConference);
            add(lFolio, "Split room", () => new SuhSplitRoom(mRes).ShowDialog(this));
            add(lFolio, "Transfer selected transactions", transfer);
            add(lFolio, "Allocate payments", () => new SuhPayAllocate(mRes.ReservationID, mRes.ContactID, mRes.AgentID).ShowDialog(this));
            add(lFolio, "Invoice", () =>
            {
                SuhInvoiceNew lInvoice = new SuhInvoiceNew();
                lInvoice.initRes(mRes, InvResp.Guest);
                lInvoice.ShowDialog(this);
            });
            add(lFolio, "Invoice from charges", () => new SuhInvoiceCreate(mRes, folio(), false).ShowDialog(this));
            add(lFolio, "Pro-forma invoice", () => new SuhInvoiceProforma(mRes.ReservationID,
                new BillAccount { ContactID = mRes.ContactID, AccountID = -1, DisplayText = SdlDB.DBServer.GetGuestName(mRes.ReservationID) }).ShowDialog(this));
            add(lFolio, "Credit note", () => onInvoice(I => new SuhCreditNotes(I.InvoiceID).ShowDialog(this)));
            add(lFolio, "Write off", () => onInvoice(writeOff));
            add(lFolio, "Rates per day", ratesPerDay);
            add(lFolio, "Rate details", () => new SuhRateDetails(mRes.RateNameID, SdlCache.GetProductTypeID(mRes.ProductID), mRes.DateArrival, mRes.DateDeparture).ShowDialog(this));
            add(lFolio, "Exchange rate", exchangeRate);
            add(lFolio, "Company account payments", () => onAccount(() => new SuhPayments(mRes.AgentID,
                folio().Where(T => T.PaymentTypeID > 0 && T.AccountID == mRes.AgentID).ToArray()).ShowDialog(this)));
            add(lFolio, "Company account to POS tables", () => onAccount(() => new SuhOpenTables(mRes.AgentID).ShowDialog(this)));

            mMenuButton.Click += (s, e) => showBookingMenu(mMenuButton, new Point(0, mMenuButton.Height));
            foreach (Control lControl in new Control[] { this, mDetails }.Concat(all(mFolio)))
                lControl.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) showBookingMenu((Control)s, e.Location); };

            load(pResID);
        }

        /// <summary>Opens the window of a reservation, or brings its open window to the front with its folio reloaded.</summary>
        public static void Open(int pResID)
        {
            if (pResID <= 0)
                return;
            SuhTransSkin1 lOpen = Application.OpenForms.OfType<SuhTransSkin1>().FirstOrDefault(F => F.mRes.ReservationID == pResID);
            if (lOpen == null)
            {
                new SuhTransSkin1(pResID).Show(Application.OpenForms["ShRESForm"]);
                return;
            }
            lOpen.WindowState = FormWindowState.Normal;
            lOpen.BringToFront();
            lOpen.reload();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            mFolio.initialise();
            mFolio.reload();
        }

        private void load(int pResID)
        {
            mRes = SdlDB.DBServer.LoadReservation1(pResID);
            string lGuest = SdlDB.DBServer.GetGuestName(pResID);
            SdlReservationStatus lStatus = SdlCache.GetReservationStatus(mRes.ReservationStatusID);
            Text = "Folio #" + pResID + " - " + lGuest;
            mDetails.Text = "Guest: " + lGuest + "     Room: " + SdlCache.GetProductName(mRes.ProductID)
                + " (" + SdlCache.GetProductTypeNameFromProductTypeID(SdlCache.GetProductTypeID(mRes.ProductID)) + ")\n"
                + "Arrival: " + mRes.DateArrival.ToShortDateString() + "     Departure: " + mRes.DateDeparture.ToShortDateString()
                + "     Status: " + (!mRes.IsActive ? "Cancelled" : lStatus == null ? "" : lStatus.Description)
                + "     Balance: " + SdlCache.GetCurrencyString(SdlDB.DBServer.CalculateReservationBalance(pResID));
        }

        /// <summary>The reservation and its folio read again (after the booking menu or a form of the Folio menu).</summary>
        private void reload()
        {
            load(mRes.ReservationID);
            mFolio.reload();
        }

        /// <summary>
        /// Every open reservation window read again: after a form of the Folio menu (a transfer changes the receiving
        /// reservation too) and after a check-in or check-out in the quick lists (their callerRefreshFunc).
        /// </summary>
        public static void ReloadAll()
        {
            foreach (SuhTransSkin1 lOpen in Application.OpenForms.OfType<SuhTransSkin1>().ToList())
                lOpen.reload();
        }

        /// <summary>
        /// The booking menu for this reservation. Its events are static and it runs its jobs before its constructor
        /// returns: this window takes the refresh (the menu's and its group move's) and the move for that time; the
        /// open-reservation entry lets its handler go after one use, so it is handed on each time.
        /// </summary>
        private void showBookingMenu(Control pControl, Point pPos)
        {
            FennolioCustomContextMenu.callerRefreshFunc += reload;
            SuhMoveGroupRes.callerRefreshFunc += reload;
            FennolioCustomContextMenu.callerMoveBookingFunc += move;
            FennolioCustomContextMenu.callerResFunc -= Open;
            FennolioCustomContextMenu.callerResFunc += Open;
            try
            {
                new FennolioCustomContextMenu(mRes.ReservationID, true, pControl, pPos).Dispose();
            }
            finally
            {
                FennolioCustomContextMenu.callerRefreshFunc -= reload;
                SuhMoveGroupRes.callerRefreshFunc -= reload;
                FennolioCustomContextMenu.callerMoveBookingFunc -= move;
            }
        }

        private void move()
        {
            new FennolioMoveRes(mRes).ShowDialog(this);
        }

        /// <summary>
        /// The booking menu's guest charge (FennolioCustomContextMenu.callerChargeFunc with no account): an item picked
        /// in the product tree, priced by the chosen rate (the guests asked for a per-person rate; SuhAskPrice where the
        /// rate gives no price) and posted to the guest's side of the folio.
        /// </summary>
        public static void ChargeGuest(SdhReservation pRes, IWin32Window pOwner)
        {
            using (Form lPick = new Form { Text = "Charge - Folio #" + pRes.ReservationID, Size = new Size(420, 560), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
            {
                SuhTreeDisplay lTree = new SuhTreeDisplay { Dock = DockStyle.Fill };
                lPick.Controls.Add(lTree);
                // as SuhCharge's Close button: closes the picker, nothing charged
                lPick.CancelButton = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel, Parent = lPick };
                lTree.mFennolioRateNames.LoadAllRates(false);
                lTree.Initialise(false, true, true, -1);
                lTree.mFennolioRateNames.SetActiveRateNameID(SdlCache.ActiveVenueDefaultRateNameID);
                lTree.LoadTreeview(SdlCache.ActiveVenueDefaultRateNameID);
                lTree.mDoubleClickFunc1 += N =>
                {
                    if (N.ProductID > 0 && postCharge(pRes, N, lTree.GetActiveRateNameID(), lPick))
                        lPick.Close();
                };
                lPick.ShowDialog(pOwner);
            }
        }

        private static bool postCharge(SdhReservation pRes, SdhTreeNodes.NodeInfo pNode, int pRateNameID, Form pOwner)
        {
            DateTime lDate = DateTime.Now;
            SdhTransactionGenerate lGen = SdlDB.DBServer.LoadTransactionGenerate(SdlCache.ActiveTerminal.TerminalNo);
            if (pRateNameID > 0 && !SdlDB.DBServer.IsPackage(pRateNameID))
            {
                RateTypeConsts lType = SdlDB.DBServer.GetRateType(pNode.ProductID, pRateNameID, lDate);
                if (lType == RateTypeConsts.kUnit)
                    SdlDB.DBServer.GetPerUnitPrice(ref lGen, pRateNameID, pNode.ProductID, lDate, -1, -1, false);
                else if (lType == RateTypeConsts.kPerPerson)
                {
                    FennolioAskPaxPrice lPax = new FennolioAskPaxPrice(pNode.ProductID, pRateNameID, pRes.Adults, pRes.Child1, pRes.Child2, pRes.Child3);
                    lPax.ShowDialog(pOwner);
                    SdlDB.DBServer.GetPerPersonPrice(ref lGen, pRateNameID, pNode.ProductID, lDate, lPax.Adults, lPax.Child1, lPax.Child2, lPax.Child3, -1, -1, false);
                }
                else if (lType == RateTypeConsts.kSlidingScale)
                    SdlDB.DBServer.GetSlidingPrice(ref lGen, pRateNameID, pNode.ProductID, lDate, 1, 0, 0, 0, 0, -1, -1);
            }
            List<SdhTransaction> lCharges = lGen.mChargeTransactions;
            if (lCharges == null || lCharges.Count == 0 || lCharges.All(T => T.Amount == 0))
            {
                SuhAskPrice lAsk = new SuhAskPrice(pNode.ProductID);
                lAsk.ShowDialog(pOwner);
                if (!lAsk.OK)
                    return false;
                SdhTransaction lTran = SdlDB.DBServer.LoadTransaction(TransactionTypes.Charge);
                lTran.ProductID = pNode.ProductID;
                lTran.Amount = lAsk.Amount;
                lTran.DateEffective = lDate;
                lTran.Comments = SdlCache.GetProductName(pNode.ProductID);
                lTran.RateNameID = pRateNameID;
                lCharges = new List<SdhTransaction> { lTran };
            }
            foreach (SdhTransaction lCharge in lCharges)
            {
                SdhTransaction lTran = lCharge;
                // the unit price times the quantity, taxed as SuhCharge taxes its rows
                lTran.Quantity = lTran.Quantity > 0 ? lTran.Quantity : (short)1;
                lTran.Amount *= lTran.Quantity;
                lTran.ReservationID = pRes.ReservationID;
                lTran.ContactID = pRes.ContactID;
                lTran.AccountID = -1;
                lTran.StorageAreaID = pNode.StorageAreaID;
                lTran.CategoryID = pNode.ProductTypeID;
                lTran.POSTerminalID = SdlCache.ActiveTerminal.TerminalNo;
                SuhExpense.ApplyFirstTax(lTran, SdlDB.DBServer.GetTaxInfos(pNode.ProductTypeID > 0 ? pNode.ProductTypeID : SdlCache.GetProductTypeID(lTran.ProductID), pRes.ReservationID));
                if (SdlDB.DBServer.SaveNewTransaction(ref lTran, -1, pRes.ReservationID, lTran.ProductID, -1, false, SdlCache.ActiveUserID))
                    SdlDB.DBServer.AddActivity("User added charge(s) to reservation", ActivityCategory.kReservation, pRes.ReservationID, SdlCache.ActiveUserID);
            }
            return true;
        }

        /// <summary>The folio's transactions, read in full.</summary>
        private List<SdhTransaction> folio()
        {
            List<SdhTransaction> lTrans = new List<SdhTransaction>();
            foreach (int lID in SdlDB.DBServer.GetReservationTransactions(mRes.ReservationID) ?? new List<int>())
            {
                SdhTransaction lTran = SdlDB.DBServer.LoadTransaction(TransactionTypes.UndefinedTransaction);
                SdlDB.DBServer.LoadTransaction(ref lTran, lID);
                lTrans.Add(lTran);
            }
            return lTrans;
        }

        /// <summary>A form on the folio's invoice (the guest's, else the company account's).</summary>
        private void onInvoice(Action<SdhInvoice> pOpen)
        {
            int lInvoiceID = SdlDB.DBServer.GetInvoiceIDOnReservation(mRes.ReservationID, false);
            if (lInvoiceID <= 0)
                lInvoiceID = SdlDB.DBServer.GetInvoiceIDOnReservation(mRes.ReservationID, true);
            if (lInvoiceID <= 0)
            {
                MessageBox.Show(this, "This folio has no invoice yet.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            SdhInvoice lInvoice = SdlDB.DBServer.LoadInvoice();
            SdlDB.DBServer.LoadInvoice1(ref lInvoice, lInvoiceID);
            pOpen(lInvoice);
        }

        /// <summary>
        /// A write-off on the folio's invoice: by tax rate in FennolioWriteOffTransactions where the invoice has more
        /// than one rate (that form saves only then), else the amount FennolioGetAmount asks, saved as that form saves
        /// a rate's write-off.
        /// </summary>
        private void writeOff(SdhInvoice pInvoice)
        {
            List<double> lRates = pInvoice.Transactions.Select(T => T.Tax1Perc).Distinct().ToList();
            if (lRates.Count > 1)
            {
                new FennolioWriteOffTransactions(pInvoice, lRates).ShowDialog(this);
                return;
            }
            FennolioGetAmount lAsk = new FennolioGetAmount(pInvoice.InvoiceID, pInvoice.Transactions.Sum(T => T.Amount));
            lAsk.ShowDialog(this);
            if (lAsk.Amount <= 0)
                return;
            SdhTransaction lTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.txMisc);
            lTrans.VenueID = pInvoice.VenueID;
            lTrans.ExpenseTypeID = 14;
            lTrans.Comments = "Write Off (" + pInvoice.InvoiceID + ")";
            lTrans.Amount = -lAsk.Amount;
            lTrans.Tax1Perc = lRates.FirstOrDefault();
            lTrans.Tax1 = lTrans.Amount * (decimal)lTrans.Tax1Perc / (decimal)(lTrans.Tax1Perc + 100);
            lTrans.Tax1ID = SdlCache.GetTaxID(lTrans.Tax1Perc);
            lTrans.UserID = SdlCache.ActiveUserID;
            lTrans.AccountID = pInvoice.AccountID > 0 ? pInvoice.AccountID : -1;
            if (lTrans.AccountID <= 0)
                lTrans.ContactID = pInvoice.ContactID;
            lTrans.ConfResID = pInvoice.ConfResID;
            lTrans.ReservationID = pInvoice.ReservationID;
            lTrans.TerminalID = SdlCache.ActiveTerminal.TerminalNo;
            lTrans.WriteOff_InvoiceID = pInvoice.InvoiceID;
            lTrans.DateEffective = lTrans.DateCreated = DateTime.Now;
            if (SdlDB.DBServer.SaveReservationTransaction(ref lTrans, SdlCache.ActiveUserID)
                && SdlDB.DBServer.SavePaymentAllocation(lTrans.TransactionID, pInvoice.InvoiceID, lTrans.Amount, DateTime.Now))
                SdlDB.DBServer.AddActivity("User generated Write Off", ActivityCategory.Accounts, pInvoice.InvoiceID, SdlCache.ActiveUserID);
            else
                MessageBox.Show(this, "An error occurred while processing the Write Off !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>A form on the reservation's company account.</summary>
        private void onAccount(Action pOpen)
        {
            if (mRes.AgentID <= 0)
                MessageBox.Show(this, "This reservation has no company account.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                pOpen();
        }

        private void copyConference()
        {
            if (mRes.ConfResID <= 0)
                MessageBox.Show(this, "This reservation is not part of a conference.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                new FennolioCopyConf(mRes.ConfResID, null).ShowDialog(this);
        }

        /// <summary>
        /// Moves the transactions selected in the folio to the reservation picked in SuhTransferForm (the other current
        /// rooms of the group); invoiced ones stay.
        /// </summary>
        private void transfer()
        {
            List<int> lIDs = mFolio.SelectedTransactionIDs;
            if (lIDs.Count == 0)
            {
                MessageBox.Show(this, "Select the transactions to transfer in the folio first.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            SuhTransferForm lForm = new SuhTransferForm(mRes.ReservationID, true, mRes.GroupReservationFolio);
            lForm.ShowDialog(this);
            if (lForm.SelectedReservationAccountID <= 0)
                return;
            foreach (int lID in lIDs)
            {
                if (!SdlDB.DBServer.IsInvoiced(lID))
                    SdlDB.DBServer.TransferTransactions(lID, lForm.SelectedReservationAccountID, SdlCache.ActiveUserID);
            }
        }

        /// <summary>The nights' rates and guests as RatePerDayForm leaves them, saved with the reservation.</summary>
        private void ratesPerDay()
        {
            RatePerDayForm lForm = new RatePerDayForm(mRes);
            lForm.ShowDialog(this);
            if (lForm.mCanceled)
                return;
            mRes.ReservationRates = lForm.mReservationRates;
            SdlDB.DBServer.SaveReservation(ref mRes, SdlCache.ActiveUserID);
        }

        private void exchangeRate()
        {
            ApplyExchangeRateForm lForm = new ApplyExchangeRateForm(mRes);
            // the form leaves Reservation empty where it does not apply (checked out, inactive, no foreign currency)
            if (lForm.Reservation != null)
                lForm.ShowDialog(this);
            else if (mRes.ReservationStatusID != 3)
                MessageBox.Show(this, "The venue has no foreign currency active for this booking.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void add(ToolStripMenuItem pMenu, string pText, Action pAction)
        {
            pMenu.DropDownItems.Add(pText, null, (s, e) =>
            {
                pAction();
                ReloadAll();
            });
        }

        private static IEnumerable<Control> all(Control pParent)
        {
            foreach (Control lChild in pParent.Controls)
            {
                yield return lChild;
                foreach (Control lDeeper in all(lChild))
                    yield return lDeeper;
            }
        }
    }
}
