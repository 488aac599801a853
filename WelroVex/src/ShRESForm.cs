/*
 * Builds the front desk's main window and routes other forms' requests into it. The constructor
 * lays out a menu bar whose entries each hold a factory, so every click builds a fresh form, shows
 * it modally and disposes it. It also hooks handlers onto static events of many forms, and
 * OnFormClosed removes them again, because a static event keeps its subscribers alive after the
 * window closes. OnLoad lays the login over the window with the menu disabled. The login's success
 * event then re-enables the menu, fills the status bar, records the login and starts the POS
 * socket interface once.
 */
using System;
using System.Windows.Forms;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// The front desk's main window, by the name the forms look it up by ("ShRESForm"): the login laid over it (also as
    /// the lock screen), a menu that opens the menu-level forms and the reports, and the status bar with the user.
    /// </summary>
    public class ShRESForm : Form
    {
        /// <summary>
        /// The window's only menu bar, registered as MainMenuStrip; it stays disabled while a login
        /// is laid over the window.
        /// </summary>
        private readonly MenuStrip mMenu = new MenuStrip();
        private readonly SuhStatusBar mStatusBar = new SuhStatusBar();
        /// <summary>
        /// The login control currently shown, set by showLogin and read back in loginOK to hide and
        /// dispose it.
        /// </summary>
        private SuhUserLogin mLogin;
        /// <summary>Takes back the handlers the window gave the forms' static events.</summary>
        private Action mUnwire;
        /// <summary>
        /// Null until the first login at which isPosSocketType() is true; after that it is kept and
        /// never created again.
        /// </summary>
        private ObvoTec.SuhSocketInterface mPosSocket;

        public ShRESForm()
        {
            Name = "ShRESForm";
            Text = "Lordalia - " + SdlCache.ActiveVenueName;
            // The size used only when the user restores the window from maximized.
            Size = new System.Drawing.Size(1024, 768);
            WindowState = FormWindowState.Maximized;
            mStatusBar.Dock = DockStyle.Bottom;
            Controls.Add(mStatusBar);
            Controls.Add(mMenu);
            MainMenuStrip = mMenu;

            ToolStripMenuItem lMenu = addMenu("&File");
            // Lock screen builds the login with true and the active user's id, while log off
            // builds a plain one; both go through showLogin.
            addCommand(lMenu, "&Lock screen", () => showLogin(new SuhUserLogin(true, SdlCache.ActiveUserID)));
            addCommand(lMenu, "Log &off", () => showLogin(new SuhUserLogin()));
            // Close runs OnFormClosed, which takes back every static handler.
            addCommand(lMenu, "E&xit", Close);

            lMenu = addMenu("&Reservations");
            // The lambda runs on each click, so every click builds a new form instead of reusing
            // one.
            add(lMenu, "Quick book", () => new QuickBook());
            add(lMenu, "Availability", () => new SuhAvailability());
            add(lMenu, "Conferences", () => new FennolioConfList());
            add(lMenu, "Cancelled reservations", () => new SuhCancelledRes());
            add(lMenu, "No-shows", () => new SuhNoShow());
            add(lMenu, "Book at another venue", () => new FennolioBookAtVenueSearch());
            add(lMenu, "Online reservations", () => new SuhOnlineReservations());

            lMenu = addMenu("Front &desk");
            add(lMenu, "Quick check-in", () => new SuhQuickCheckIn());
            add(lMenu, "Quick check-out", () => new SuhQuickCheckOut());
            add(lMenu, "Card terminal switch", () => new SuhBankSwitch());
            add(lMenu, "Account tracking", () => new SuhAccountTrack());
            add(lMenu, "Invoices", () => new SuhInvoiceSearch());
            add(lMenu, "Check charges", () => new SuhCheckCharges());
            // The active user's id is read at click time, so it follows whoever is logged in when
            // the item is clicked.
            add(lMenu, "Cash-up", () => new SharedUtils.SuhCashUp(SdlCache.ActiveUserID));
            add(lMenu, "POS and telephone interface", () => new ObvoTec.FennolioInterface());

            lMenu = addMenu("&Stock");
            add(lMenu, "Purchase orders", () => new PurchasedOrders());
            add(lMenu, "Goods received", () => new GoodsReceived());
            add(lMenu, "Stock issue", () => new StockIssue());
            add(lMenu, "Stock transfer", () => new StockTransfer());
            add(lMenu, "Stock planner", () => new StockPlanner());
            add(lMenu, "Stock on hand", () => new StockOnHand());
            add(lMenu, "Stock status", () => new FennolioStockStatus());
            add(lMenu, "Verify stock", () => new SuhVerifyStock());
            add(lMenu, "Stock take", () => new SharedUtils.StockTake());
            add(lMenu, "Recipes", () => new ManageRecipes());
            add(lMenu, "New storage area", () => new StorageAreaSetup(-1, -1));
            add(lMenu, "Closing stock", () => new ZenviDex.SuhClosingStock());

            lMenu = addMenu("&Products");
            add(lMenu, "Extra products", () => new ExtraProductSetup());
            add(lMenu, "Merge products", () => new SuhMergeProducts());
            add(lMenu, "Product sequence", () => new SuhProductSequence());
            add(lMenu, "Master rooms", () => new FennolioMasterRooms());
            add(lMenu, "POS rate rules", () => new FennolioPosRateRules());
            add(lMenu, "Scales", () => new FennolioScales());
            add(lMenu, "Levies", () => new FennolioLevy(-1));
            add(lMenu, "New room status", () => new SuhProductStatus(-1, -1));

            lMenu = addMenu("&Contacts");
            add(lMenu, "Contacts search", () => new SuhContactsSearch());
            add(lMenu, "Merge contacts", () => new SuhMergeContacts());
            add(lMenu, "Delete contacts", () => new SuhDeleteContacts());
            add(lMenu, "Merge accounts", () => new SuhMergeAccounts());
            add(lMenu, "Agents' tax", () => new SuhAgentsTax());
            add(lMenu, "Profiles", () => new FennolioProfileEdit());
            add(lMenu, "Search profiles", () => new FennolioSearchProfiles());
            add(lMenu, "Surveys", () => new FennolioSurveysList());
            add(lMenu, "Print tasks", () => new FennolioTasksPrint());
            add(lMenu, "Automate correspondence", () => new SuhAutomateCorrespondence());

            lMenu = addMenu("&Internet");
            add(lMenu, "Internet and channels", () => new SuhInternetForm());
            add(lMenu, "Guest online service", () => new GuestOnlineService());
            add(lMenu, "eGuest setup", () => new eGuestSetup(false));

            lMenu = addMenu("S&etup");
            add(lMenu, "Venue", () => new SuhVenueForm());
            addCommand(lMenu, "Users", openUser);
            add(lMenu, "New user", () => new SuhUser());
            add(lMenu, "Payment types", () => new SuhPaymentTypes());
            add(lMenu, "New expense type", () => new SuhExpenseTypes(-1, -1));
            add(lMenu, "Employee groups", () => new FennolioEmployeeGroups());
            // The POS setup data is loaded with LoadAll before the form is built, on every click.
            add(lMenu, "POS interface setup", () => { PMSAPI.PosInfo lInfo = new PMSAPI.PosInfo(); lInfo.LoadAll(); return new ObvoTec.SuhPosSetupForm(lInfo); });
            add(lMenu, "Telephone interface setup", () => { ObvoTec.TelInfo lInfo = new ObvoTec.TelInfo(); lInfo.LoadAll(); return new ObvoTec.SuhTelSetupForm(lInfo); });
            add(lMenu, "Reservation types", () => new SuhReservationTypes());
            add(lMenu, "Reservation reasons", () => new SuhReservationReasons());
            add(lMenu, "Conference types", () => new SuhConferenceType());
            add(lMenu, "GL codes", () => new SuhGLCodes());
            add(lMenu, "Transaction tax", () => new SuhTransactionTax());
            add(lMenu, "Invoice layout", () => new SuhInvoiceLayout());
            add(lMenu, "Conference invoice layout", () => new ConfInvoiceLayoutForm());
            add(lMenu, "Dashboard", () => new FennolioDashBoard());
            add(lMenu, "Time and attendance", () => new FennolioTimeAndAttendance());
            add(lMenu, "Activity log", () => new FennolioActivityLog());
            add(lMenu, "Support", () => new FennolioSemperSupport());

            lMenu = addMenu("Re&ports");
            // Each report entry opens SuhReportForm with its own filter; the last three entries
            // below are separate analysis forms.
            addReports(lMenu, "All reports", ReportFilter.All);
            addReports(lMenu, "Favourites", ReportFilter.Favourites);
            addReports(lMenu, "Reservations", ReportFilter.Reservations);
            addReports(lMenu, "Front desk", ReportFilter.FrontDesk);
            addReports(lMenu, "Accounting", ReportFilter.MgmtReports);
            addReports(lMenu, "Debtors", ReportFilter.Debtors);
            addReports(lMenu, "Deposits", ReportFilter.Deposits);
            addReports(lMenu, "Month end", ReportFilter.MonthEnd);
            addReports(lMenu, "Company", ReportFilter.Company);
            addReports(lMenu, "Company debtors", ReportFilter.R);
            addReports(lMenu, "Stock", ReportFilter.Stock);
            add(lMenu, "Day-end", () => new ZenviDex.SuhDayEndAnalysis(false));
            add(lMenu, "Month-end analysis", () => new ZenviDex.SuhMonthEndAnalysis());
            add(lMenu, "Accounting export", () => new ZenviDex.SuhAccountingExport());

            lMenu = addMenu("&Help");
            add(lMenu, "Help files", () => new FennolioHelpFiles(SelectedTab.General));

            // These three handlers are removed one by one in OnFormClosed rather than through
            // mUnwire; quitting the login closes the whole window.
            SuhUserLogin.callerLoginOK += loginOK;
            SuhUserLogin.callerLoginQuit += Close;
            FennolioNoteForm.openDebtorDetailForm += openDebtorDetail;
            wireReservationWindow();
        }

        /// <summary>
        /// The forms' "open reservation" events open the reservation window (SuhTransSkin1); the booking menu's open
        /// transactions and open group (its master's folio) too, and its charge goes to the guest's folio or, for the
        /// company account, to SuhCharge; its add to a group picks the group. The menu's refresh, move and open
        /// reservation the window takes itself; the quick lists' check-in and check-out read the open windows again.
        /// </summary>
        private void wireReservationWindow()
        {
            // Each line pairs a += with the matching -= added to mUnwire, so a single call in
            // OnFormClosed undoes them all; a new subscription needs both halves or it outlives
            // the window.
            QuickBook.callerOpenResFunc += openRes; mUnwire += () => QuickBook.callerOpenResFunc -= openRes;
            SuhQuickCheckIn.callerClickFunc += openRes; mUnwire += () => SuhQuickCheckIn.callerClickFunc -= openRes;
            SuhQuickCheckOut.callerClickFunc += openRes; mUnwire += () => SuhQuickCheckOut.callerClickFunc -= openRes;
            SuhCancelledRes.callerClickFunc += openRes; mUnwire += () => SuhCancelledRes.callerClickFunc -= openRes;
            SuhNoShow.callerClickFunc += openRes; mUnwire += () => SuhNoShow.callerClickFunc -= openRes;
            SuhOnlineReservations.callerClickFunc += openRes; mUnwire += () => SuhOnlineReservations.callerClickFunc -= openRes;
            SuhTransactions.callerClickFunc += openRes; mUnwire += () => SuhTransactions.callerClickFunc -= openRes;
            SuhAccountTrack.callerClickFunc += openRes; mUnwire += () => SuhAccountTrack.callerClickFunc -= openRes;
            FennolioReservationHistory.callerClickFunc += openRes; mUnwire += () => FennolioReservationHistory.callerClickFunc -= openRes;
            SuhInvoiceSearch.openReserSkinFunction += openRes; mUnwire += () => SuhInvoiceSearch.openReserSkinFunction -= openRes;
            SuhInvoiceTransView.callerOpenResFunc += openRes; mUnwire += () => SuhInvoiceTransView.callerOpenResFunc -= openRes;
            FennolioActivityLog.openResFunc += openRes; mUnwire += () => FennolioActivityLog.openResFunc -= openRes;
            FennolioActivityLog.openTransFunc += openRes; mUnwire += () => FennolioActivityLog.openTransFunc -= openRes;
            ZenviDex.DebtorsLedger.callerOpenResFunc += openRes; mUnwire += () => ZenviDex.DebtorsLedger.callerOpenResFunc -= openRes;
            ZenviDex.DepositLedger.callerOpenResFunc += openRes; mUnwire += () => ZenviDex.DepositLedger.callerOpenResFunc -= openRes;
            ZenviDex.GuestLedger.callerOpenResFunc += openRes; mUnwire += () => ZenviDex.GuestLedger.callerOpenResFunc -= openRes;
            ZenviDex.TrialBalance.callerOpenResFunc += openRes; mUnwire += () => ZenviDex.TrialBalance.callerOpenResFunc -= openRes;
            ZenviDex.AccountingSummaryExport.callerOpenResFunc += openRes; mUnwire += () => ZenviDex.AccountingSummaryExport.callerOpenResFunc -= openRes;
            FennolioNoteForm.openResForm += openRes; mUnwire += () => FennolioNoteForm.openResForm -= openRes;
            GuestOnlineService.openResFunc += openRes; mUnwire += () => GuestOnlineService.openResFunc -= openRes;
            FennolioCopyRes.callerOpenResFunc += openRes; mUnwire += () => FennolioCopyRes.callerOpenResFunc -= openRes;
            FennolioCopyConf.callOpenResFunc += openRes; mUnwire += () => FennolioCopyConf.callOpenResFunc -= openRes;
            FennolioMoveRes.openRes += openRes; mUnwire += () => FennolioMoveRes.openRes -= openRes;
            FennolioCustomContextMenu.callerTranFunc += openRes; mUnwire += () => FennolioCustomContextMenu.callerTranFunc -= openRes;
            FennolioCustomContextMenu.callerGroupFunc += openRes; mUnwire += () => FennolioCustomContextMenu.callerGroupFunc -= openRes;
            // Charge and add-to-group events carry other arguments, so they go to their own
            // handlers instead of openRes.
            FennolioCustomContextMenu.callerChargeFunc += charge; mUnwire += () => FennolioCustomContextMenu.callerChargeFunc -= charge;
            FennolioCustomContextMenu.callerGroupListFunc += addToGroup; mUnwire += () => FennolioCustomContextMenu.callerGroupListFunc -= addToGroup;
            // The refresh events go straight to SuhTransSkin1's static ReloadAll, with no handler
            // on this window in between.
            SuhQuickCheckIn.callerRefreshFunc += SuhTransSkin1.ReloadAll; mUnwire += () => SuhQuickCheckIn.callerRefreshFunc -= SuhTransSkin1.ReloadAll;
            SuhQuickCheckOut.callerRefreshFunc += SuhTransSkin1.ReloadAll; mUnwire += () => SuhQuickCheckOut.callerRefreshFunc -= SuhTransSkin1.ReloadAll;
        }

        /// <summary>
        /// The three openRes overloads match the shapes of different events' delegates; each opens
        /// the reservation window by the id alone.
        /// </summary>
        private void openRes(int pResID)
        {
            SuhTransSkin1.Open(pResID);
        }

        private void openRes(int pResID, bool pGroup)
        {
            SuhTransSkin1.Open(pResID);
        }

        private void openRes(int pResID, string pFormName)
        {
            SuhTransSkin1.Open(pResID);
        }

        /// <summary>
        /// A positive account id opens SuhCharge modally on that account's loaded record; zero or a
        /// negative id charges the guest of the reservation instead.
        /// </summary>
        private void charge(BelraBex.SdhReservation pRes, int pAccountID, bool pAutoCharge)
        {
            if (pAccountID > 0)
                new SuhCharge(SdlDB.DBServer.LoadAccount(pAccountID)).ShowDialog(this);
            else
                SuhTransSkin1.ChargeGuest(pRes, this);
        }

        /// <summary>The booking menu's add to a group: the group picked among the masters (FennolioMasterRooms) takes the reservation.</summary>
        private void addToGroup(int pResID)
        {
            FennolioMasterRooms lGroups = new FennolioMasterRooms();
            lGroups.ShowDialog(this);
            // A GroupID of zero or less, with no group picked, leaves the reservation unchanged.
            if (lGroups.GroupID <= 0)
                return;
            // A fresh copy is loaded from the database, given the group's folio and name, and
            // saved under the active user.
            BelraBex.SdhReservation lRes = SdlDB.DBServer.LoadReservation1(pResID);
            lRes.GroupReservationFolio = lGroups.GroupID;
            lRes.GroupName = lGroups.GroupName;
            SdlDB.DBServer.SaveReservation(ref lRes, SdlCache.ActiveUserID);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Every start therefore begins at the login, shown once the window has loaded.
            showLogin(new SuhUserLogin());
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SuhUserLogin.callerLoginOK -= loginOK;
            SuhUserLogin.callerLoginQuit -= Close;
            FennolioNoteForm.openDebtorDetailForm -= openDebtorDetail;
            // Never null here, since wireReservationWindow always adds to it in the constructor.
            mUnwire();
            base.OnFormClosed(e);
        }

        private ToolStripMenuItem addMenu(string pText)
        {
            // Returns the new top-level item so the add calls can hang entries under it.
            ToolStripMenuItem lMenu = new ToolStripMenuItem(pText);
            mMenu.Items.Add(lMenu);
            return lMenu;
        }

        private void add(ToolStripMenuItem pMenu, string pText, Func<Form> pCreate)
        {
            // modal, as the forms' own code opens them: their Close buttons end the dialog through DialogResult
            pMenu.DropDownItems.Add(pText, null, (s, e) => { using (Form lForm = pCreate()) lForm.ShowDialog(this); });
        }

        private void addCommand(ToolStripMenuItem pMenu, string pText, Action pAction)
        {
            // Commands run their action directly without building a form, as the File entries and
            // Users do.
            pMenu.DropDownItems.Add(pText, null, (s, e) => pAction());
        }

        private void addReports(ToolStripMenuItem pMenu, string pText, ReportFilter pFilter)
        {
            // pFilter is captured, so each report entry keeps its own filter.
            add(pMenu, pText, () => new ZenviDex.SuhReportForm(pFilter));
        }

        /// <summary>Lays the login over the window (the first login, log off, lock screen) until a user logs in.</summary>
        private void showLogin(SuhUserLogin pLogin)
        {
            // With the menu disabled nothing can open while the login covers the window; loginOK
            // enables it again as its last step.
            mMenu.Enabled = false;
            mLogin = pLogin;
            Controls.Add(mLogin);
            // The window is passed to the login, which shows itself over it.
            mLogin.SuhUserLoginShow(this);
        }

        private void loginOK(int pUserID)
        {
            // The login's click handler is still running: take the control away after it returns.
            SuhUserLogin lLogin = mLogin;
            lLogin.Visible = false;
            // Cleared before the login goes away, so the window keeps no default button that
            // belongs to it.
            AcceptButton = null;
            BeginInvoke(new Action(lLogin.Dispose));
            // Read from the cache after the login has set the active user.
            mStatusBar.UserName = SdlCache.ActiveUser.LoginName;
            mStatusBar.IsSuperUser = SdlCache.ActiveUser.IsSuperUser;
            SdlDB.appLogin(SdlCache.ActiveVenueID, pUserID);
            // the venue's POS socket interface (a POS setup of the socket type) listens on the setup's port from the first login on
            if (mPosSocket == null && ObvoTec.FennolioInterface.isPosSocketType())
                mPosSocket = new ObvoTec.SuhSocketInterface();
            // Enabled only after the status bar, the login record and the POS socket are in place.
            mMenu.Enabled = true;
        }

        /// <summary>Setup > Users: the user picked among the users (SuhUserPrompt) opens to be edited and given rights.</summary>
        private void openUser()
        {
            int lUserID;
            using (SuhUserPrompt lUsers = new SuhUserPrompt("", -1))
            {
                lUsers.ShowDialog(this);
                // The id is read before the prompt is disposed at the end of the using block.
                lUserID = lUsers.getSelectedUserID();
            }
            // Only a positive id opens the user form; otherwise nothing opens.
            if (lUserID > 0)
                using (SuhUser lUser = new SuhUser(lUserID)) lUser.ShowDialog(this);
        }

        private void openDebtorDetail(int pAccountID)
        {
            // Shown modelessly and owned by this window, unlike the modal forms that the menu
            // opens.
            new SuhAccount(pAccountID).Show(this);
        }
    }
}
