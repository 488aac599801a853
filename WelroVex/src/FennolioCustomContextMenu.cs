/*
 * Shows a right-click menu of actions for one reservation and carries out the action the user
 * picks. The constructor loads the reservation into mRes and its contact into mContact, and
 * enables or disables items by group membership, status and company account. It then pops the menu
 * up at the given point. Each click handler checks a numbered permission and, where relevant, a
 * CRS lock, then either calls DBServer directly, opens a modal form, or raises one of the static
 * events so the host form can do the work. mRes and mContact are the shared state: handlers read
 * them, change them, save them and sometimes reload them. Most handlers finish through
 * performRefresh, which raises callerRefreshFunc so the host can redraw.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WelroVex
{
    /// <summary>
    /// Referenced Project is needed (SuhSearchContact is used)
    /// </summary>
	public class FennolioCustomContextMenu : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Reservation the menu acts on, loaded in the constructor; handlers change it and write it
        /// back with SaveReservation(ref mRes, ...), and menuItemAddToGroup_Click reloads it. It
        /// stays unassigned when the database is not active, and in that case the menu is never
        /// shown.
        /// </summary>
        private BelraBex.SdhReservation mRes;
        /// <summary>
        /// Contact whose ID is mRes.ContactID; menuItemGuestName_Click reloads it after a contact
        /// change so later actions such as convert-to-group and invoicing use the new contact.
        /// </summary>
        private BelraBex.SdlContact mContact;
        /// <summary>
        /// Menu built by InitializeComponent and shown at the end of the constructor, after every
        /// Enabled flag has been set.
        /// </summary>
        private System.Windows.Forms.ContextMenu ReserContextMenu;
        /// <summary>
        /// menuItem18, 19, 20, 24, 28, 29, 32 and menuItem4 are "-" separators; menuItem7,
        /// menuItem2 and menuItem3 only group sub-items and have no click handler.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItemGuestName;
        private System.Windows.Forms.MenuItem menuItem18;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItemOpenRes;
		private System.Windows.Forms.MenuItem menuItemOpenTran;
		private System.Windows.Forms.MenuItem menuItemOpenGrpRes;
		private System.Windows.Forms.MenuItem menuItemOpenGrpTran;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuItemChgGuest;
		private System.Windows.Forms.MenuItem menuItemChgComp;
		private System.Windows.Forms.MenuItem menuItemPayment;
		private System.Windows.Forms.MenuItem menuItemPayGuest;
		private System.Windows.Forms.MenuItem menuItemPayComp;
		private System.Windows.Forms.MenuItem menuItemExpense;
		private System.Windows.Forms.MenuItem menuItemExpGuest;
		private System.Windows.Forms.MenuItem menuItemExpComp;
		private System.Windows.Forms.MenuItem menuItem20;
		private System.Windows.Forms.MenuItem menuItemProForma;
		private System.Windows.Forms.MenuItem menuItemPrintGuest;
		private System.Windows.Forms.MenuItem menuItemPrintComp;
        private System.Windows.Forms.MenuItem menuItem24;
        private System.Windows.Forms.MenuItem menuItemMoveRes;
        private System.Windows.Forms.MenuItem menuItemMoveSingleRes;
        private System.Windows.Forms.MenuItem menuItemMoveGroupRes;
        private System.Windows.Forms.MenuItem menuItem28;
        private System.Windows.Forms.MenuItem menuItemAddToGroup;
        private System.Windows.Forms.MenuItem menuItemConvToGroup;
        private System.Windows.Forms.MenuItem menuItem29;
        private System.Windows.Forms.MenuItem menuItemMakeMaster;
        private System.Windows.Forms.MenuItem menuItemRemoveFromGroup;
        private System.Windows.Forms.MenuItem menuItem32;
		private System.Windows.Forms.MenuItem menuItemOpenGroup;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItemOpenGuestDoc;
		private System.Windows.Forms.MenuItem menuItemOpenCompDoc;
        private System.Windows.Forms.MenuItem menuItemOpenGroupGuestDoc;
        private System.Windows.Forms.MenuItem menuItemOpenGroupCompDoc;
		private System.Windows.Forms.MenuItem menuItemNoShow;
		private System.Windows.Forms.MenuItem menuItemInvoice;
		private System.Windows.Forms.MenuItem menuItemPrintGuestInvoice;
        private System.Windows.Forms.MenuItem menuItemPrintCompInvoice;
        private MenuItem menuItemSMSGuest;
        private MenuItem menuItemSMSGroup;
        private MenuItem menuItem4;
        private MenuItem menuItemManageGroup;
        private MenuItem menuItemKeyCard;
        private MenuItem menuItemCharge;
        private MenuItem menuItemCancelRes;

        /// <summary>
        /// Global Variables
        /// </summary>
        private BelraBex.SdlVenueInfo mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
        /// <summary>
        /// Dispose releases this only when it is non-null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The events are static, so a subscription belongs to the class rather than to one menu
        /// and outlives each instance. Every raise is preceded by a null check, so an action whose
        /// event has no subscriber does nothing. callerResFunc is also set to null after its one
        /// use.
        /// </summary>
        public static event openResFunc callerResFunc;
        public static event manageGroupFunc callerManageGroupFunc;
        public static event openTranFunc callerTranFunc;
        public static event openGroupFunc callerGroupFunc;
        public static event openGroupListFunc callerGroupListFunc;
        public static event openChargeFunc callerChargeFunc;
        public static event moveBookingFunc callerMoveBookingFunc;
        /// <summary>
        /// Raised by performRefresh after most actions so the host can redraw its booking view.
        /// </summary>
        public static event refreshFunc callerRefreshFunc;
        public delegate void refreshFunc();
        public delegate void openResFunc(Int32 reservationID);
        public delegate void manageGroupFunc(Int32 groupResID);
        public delegate void openTranFunc(Int32 reservationID);
        public delegate void openGroupListFunc(Int32 reservationID);
        public delegate void openGroupFunc(Int32 groupResID);
        /// <summary>
        /// accountID is mRes.AgentID for a company charge and -1 for a guest charge; every call
        /// here passes autoCharge as false.
        /// </summary>
        public delegate void openChargeFunc(BelraBex.SdhReservation res, Int32 accountID, Boolean autoCharge);
        public delegate void moveBookingFunc();

        /// <summary>
        /// reserID must name an existing reservation, because its ContactID is read right after
        /// loading. The steps run in a fixed order. InitializeComponent creates the items. Group
        /// rules and the caller's settings are applied next. doDisable then switches items off by
        /// status, and because it runs later it overrides what came before. Move sub-items are
        /// pruned and the menu is shown.
        /// </summary>
        public FennolioCustomContextMenu(int reserID, bool showMoveBooking, Control control, Point pos)
		{
            InitializeComponent();

            // With no active database nothing is loaded and the menu never appears.
            if (!JalvaVel.SdlDB.Active)
                return;

            mRes = JalvaVel.SdlDB.DBServer.LoadReservation1(reserID);
            mContact = JalvaVel.SdlDB.DBServer.LoadContact(mRes.ContactID);

            // A positive GroupReservationFolio marks group membership. The removal code stores -1
            // for "no group". Example: folio 100 disables add/convert, while folio -1 disables the
            // group-only actions.
            if (mRes.GroupReservationFolio > 0)
            {
                menuItemAddToGroup.Enabled = false;
                menuItemConvToGroup.Enabled = false;
            }
            else
            {
                menuItemMakeMaster.Enabled = false;
                menuItemRemoveFromGroup.Enabled = false;
                menuItemOpenGroup.Enabled = false;
                menuItemSMSGroup.Enabled = false;
                menuItemManageGroup.Enabled = false;
            }

            // The keycard item depends only on whether a keycard interface is active, not on the
            // reservation.
            menuItemKeyCard.Enabled = SuhVingCardInterface.SuhVingCardInterface.KeyCardActive();

            // The caller decides if moving is offered. doDisable can still turn it off for NoMove,
            // checked-out, ActiveOut or replication-locked bookings.
            menuItemMoveRes.Enabled = showMoveBooking;
            
            doDisable();

            // Only the group master, whose own ID equals its folio, keeps the two-way move
            // submenu. For every other booking both sub-items are removed, so "Move Reservation"
            // becomes a plain item whose own Click (menuItemMoveRes_Click) runs the single move.
            // Example: ID 501 with folio 500 or -1 gets the plain item; ID 500 with folio 500
            // keeps the submenu.
            if (mRes.GroupReservationFolio != mRes.ReservationID)
            {
                menuItemMoveRes.MenuItems.Remove(menuItemMoveGroupRes);
                menuItemMoveRes.MenuItems.Remove(menuItemMoveSingleRes);
            }

            // Shows the menu relative to control; everything after this happens in the click
            // handlers.
            ReserContextMenu.Show(control, pos);
        }

        /// <summary>
        /// Standard dispose pattern: managed components are released only when disposing is true,
        /// then the base control is disposed.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Builds 27 top-level items whose Index values follow their order in AddRange, plus the
        /// nested submenus, and wires each clickable item to its handler. "Move Group Reservation"
        /// starts disabled; only doDisable enables it, and only for the group master.
        /// </summary>
        private void InitializeComponent()
        {
            this.ReserContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemGuestName = new System.Windows.Forms.MenuItem();
            this.menuItemKeyCard = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItemOpenRes = new System.Windows.Forms.MenuItem();
            this.menuItemOpenTran = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemOpenGuestDoc = new System.Windows.Forms.MenuItem();
            this.menuItemOpenCompDoc = new System.Windows.Forms.MenuItem();
            this.menuItemOpenGroup = new System.Windows.Forms.MenuItem();
            this.menuItemOpenGrpRes = new System.Windows.Forms.MenuItem();
            this.menuItemOpenGrpTran = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemOpenGroupGuestDoc = new System.Windows.Forms.MenuItem();
            this.menuItemOpenGroupCompDoc = new System.Windows.Forms.MenuItem();
            this.menuItemManageGroup = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.menuItemSMSGuest = new System.Windows.Forms.MenuItem();
            this.menuItemSMSGroup = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemCharge = new System.Windows.Forms.MenuItem();
            this.menuItemChgGuest = new System.Windows.Forms.MenuItem();
            this.menuItemChgComp = new System.Windows.Forms.MenuItem();
            this.menuItemPayment = new System.Windows.Forms.MenuItem();
            this.menuItemPayGuest = new System.Windows.Forms.MenuItem();
            this.menuItemPayComp = new System.Windows.Forms.MenuItem();
            this.menuItemExpense = new System.Windows.Forms.MenuItem();
            this.menuItemExpGuest = new System.Windows.Forms.MenuItem();
            this.menuItemExpComp = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.menuItemProForma = new System.Windows.Forms.MenuItem();
            this.menuItemPrintGuest = new System.Windows.Forms.MenuItem();
            this.menuItemPrintComp = new System.Windows.Forms.MenuItem();
            this.menuItemInvoice = new System.Windows.Forms.MenuItem();
            this.menuItemPrintGuestInvoice = new System.Windows.Forms.MenuItem();
            this.menuItemPrintCompInvoice = new System.Windows.Forms.MenuItem();
            this.menuItem24 = new System.Windows.Forms.MenuItem();
            this.menuItemMoveRes = new System.Windows.Forms.MenuItem();
            this.menuItemMoveSingleRes = new System.Windows.Forms.MenuItem();
            this.menuItemMoveGroupRes = new System.Windows.Forms.MenuItem();
            this.menuItem28 = new System.Windows.Forms.MenuItem();
            this.menuItemAddToGroup = new System.Windows.Forms.MenuItem();
            this.menuItemConvToGroup = new System.Windows.Forms.MenuItem();
            this.menuItem29 = new System.Windows.Forms.MenuItem();
            this.menuItemMakeMaster = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveFromGroup = new System.Windows.Forms.MenuItem();
            this.menuItem32 = new System.Windows.Forms.MenuItem();
            this.menuItemNoShow = new System.Windows.Forms.MenuItem();
            this.menuItemCancelRes = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // ReserContextMenu
            // 
            this.ReserContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemGuestName,
            this.menuItemKeyCard,
            this.menuItem18,
            this.menuItem7,
            this.menuItemOpenGroup,
            this.menuItemManageGroup,
            this.menuItem19,
            this.menuItemSMSGuest,
            this.menuItemSMSGroup,
            this.menuItem4,
            this.menuItemCharge,
            this.menuItemPayment,
            this.menuItemExpense,
            this.menuItem20,
            this.menuItemProForma,
            this.menuItemInvoice,
            this.menuItem24,
            this.menuItemMoveRes,
            this.menuItem28,
            this.menuItemAddToGroup,
            this.menuItemConvToGroup,
            this.menuItem29,
            this.menuItemMakeMaster,
            this.menuItemRemoveFromGroup,
            this.menuItem32,
            this.menuItemNoShow,
            this.menuItemCancelRes});
            // 
            // menuItemGuestName
            // 
            this.menuItemGuestName.Index = 0;
            this.menuItemGuestName.Text = "Change Guest Name";
            this.menuItemGuestName.Click += new System.EventHandler(this.menuItemGuestName_Click);
            // 
            // menuItemKeyCard
            // 
            this.menuItemKeyCard.Index = 1;
            this.menuItemKeyCard.Text = "Cut Keycard";
            this.menuItemKeyCard.Click += new System.EventHandler(this.menuItemKeyCard_Click);
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 2;
            this.menuItem18.Text = "-";
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 3;
            this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemOpenRes,
            this.menuItemOpenTran,
            this.menuItem2});
            this.menuItem7.Text = "Open Guest";
            // 
            // menuItemOpenRes
            // 
            this.menuItemOpenRes.Index = 0;
            this.menuItemOpenRes.Text = "Reservation";
            this.menuItemOpenRes.Click += new System.EventHandler(this.menuItemOpenRes_Click);
            // 
            // menuItemOpenTran
            // 
            this.menuItemOpenTran.Index = 1;
            this.menuItemOpenTran.Text = "Transactions";
            this.menuItemOpenTran.Click += new System.EventHandler(this.menuItemOpenTran_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemOpenGuestDoc,
            this.menuItemOpenCompDoc});
            this.menuItem2.Text = "Correspondence";
            // 
            // menuItemOpenGuestDoc
            // 
            this.menuItemOpenGuestDoc.Index = 0;
            this.menuItemOpenGuestDoc.Text = "Guest";
            this.menuItemOpenGuestDoc.Click += new System.EventHandler(this.menuItemOpenGuestDoc_Click);
            // 
            // menuItemOpenCompDoc
            // 
            this.menuItemOpenCompDoc.Index = 1;
            this.menuItemOpenCompDoc.Text = "Company";
            this.menuItemOpenCompDoc.Click += new System.EventHandler(this.menuItemOpenCompDoc_Click);
            // 
            // menuItemOpenGroup
            // 
            this.menuItemOpenGroup.Index = 4;
            this.menuItemOpenGroup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemOpenGrpRes,
            this.menuItemOpenGrpTran,
            this.menuItem3});
            this.menuItemOpenGroup.Text = "Open Group";
            // 
            // menuItemOpenGrpRes
            // 
            this.menuItemOpenGrpRes.Index = 0;
            this.menuItemOpenGrpRes.Text = "Reservation";
            this.menuItemOpenGrpRes.Click += new System.EventHandler(this.menuItemOpenGrpRes_Click);
            // 
            // menuItemOpenGrpTran
            // 
            this.menuItemOpenGrpTran.Index = 1;
            this.menuItemOpenGrpTran.Text = "Transactions";
            this.menuItemOpenGrpTran.Click += new System.EventHandler(this.menuItemOpenGrpTran_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemOpenGroupGuestDoc,
            this.menuItemOpenGroupCompDoc});
            this.menuItem3.Text = "Correspondence";
            // 
            // menuItemOpenGroupGuestDoc
            // 
            this.menuItemOpenGroupGuestDoc.Index = 0;
            this.menuItemOpenGroupGuestDoc.Text = "Guest";
            this.menuItemOpenGroupGuestDoc.Click += new System.EventHandler(this.menuItemOpenGroupGuestDoc_Click);
            // 
            // menuItemOpenGroupCompDoc
            // 
            this.menuItemOpenGroupCompDoc.Index = 1;
            this.menuItemOpenGroupCompDoc.Text = "Company";
            this.menuItemOpenGroupCompDoc.Click += new System.EventHandler(this.menuItemOpenGroupCompDoc_Click);
            // 
            // menuItemManageGroup
            // 
            this.menuItemManageGroup.Index = 5;
            this.menuItemManageGroup.Text = "Manage Group";
            this.menuItemManageGroup.Click += new System.EventHandler(this.menuItemManageGroup_Click);
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 6;
            this.menuItem19.Text = "-";
            // 
            // menuItemSMSGuest
            // 
            this.menuItemSMSGuest.Index = 7;
            this.menuItemSMSGuest.Text = "SMS Guest";
            this.menuItemSMSGuest.Click += new System.EventHandler(this.menuItemSMSGuest_Click);
            // 
            // menuItemSMSGroup
            // 
            this.menuItemSMSGroup.Index = 8;
            this.menuItemSMSGroup.Text = "SMS Group";
            this.menuItemSMSGroup.Click += new System.EventHandler(this.menuItemSMSGroup_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 9;
            this.menuItem4.Text = "-";
            // 
            // menuItemCharge
            // 
            this.menuItemCharge.Index = 10;
            this.menuItemCharge.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemChgGuest,
            this.menuItemChgComp});
            this.menuItemCharge.Text = "Charge";
            // 
            // menuItemChgGuest
            // 
            this.menuItemChgGuest.Index = 0;
            this.menuItemChgGuest.Text = "Guest";
            this.menuItemChgGuest.Click += new System.EventHandler(this.menuItemChgGuest_Click);
            // 
            // menuItemChgComp
            // 
            this.menuItemChgComp.Index = 1;
            this.menuItemChgComp.Text = "Company";
            this.menuItemChgComp.Click += new System.EventHandler(this.menuItemChgComp_Click);
            // 
            // menuItemPayment
            // 
            this.menuItemPayment.Index = 11;
            this.menuItemPayment.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemPayGuest,
            this.menuItemPayComp});
            this.menuItemPayment.Text = "Payment";
            // 
            // menuItemPayGuest
            // 
            this.menuItemPayGuest.Index = 0;
            this.menuItemPayGuest.Text = "Guest";
            this.menuItemPayGuest.Click += new System.EventHandler(this.menuItemPayGuest_Click);
            // 
            // menuItemPayComp
            // 
            this.menuItemPayComp.Index = 1;
            this.menuItemPayComp.Text = "Company";
            this.menuItemPayComp.Click += new System.EventHandler(this.menuItemPayComp_Click);
            // 
            // menuItemExpense
            // 
            this.menuItemExpense.Index = 12;
            this.menuItemExpense.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemExpGuest,
            this.menuItemExpComp});
            this.menuItemExpense.Text = "Expense";
            // 
            // menuItemExpGuest
            // 
            this.menuItemExpGuest.Index = 0;
            this.menuItemExpGuest.Text = "Guest";
            this.menuItemExpGuest.Click += new System.EventHandler(this.menuItemExpGuest_Click);
            // 
            // menuItemExpComp
            // 
            this.menuItemExpComp.Index = 1;
            this.menuItemExpComp.Text = "Company";
            this.menuItemExpComp.Click += new System.EventHandler(this.menuItemExpComp_Click);
            // 
            // menuItem20
            // 
            this.menuItem20.Index = 13;
            this.menuItem20.Text = "-";
            // 
            // menuItemProForma
            // 
            this.menuItemProForma.Index = 14;
            this.menuItemProForma.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemPrintGuest,
            this.menuItemPrintComp});
            this.menuItemProForma.Text = "Print Pro-forma Invoice";
            // 
            // menuItemPrintGuest
            // 
            this.menuItemPrintGuest.Index = 0;
            this.menuItemPrintGuest.Text = "Guest";
            this.menuItemPrintGuest.Click += new System.EventHandler(this.menuItemPrintGuest_Click);
            // 
            // menuItemPrintComp
            // 
            this.menuItemPrintComp.Index = 1;
            this.menuItemPrintComp.Text = "Company";
            this.menuItemPrintComp.Click += new System.EventHandler(this.menuItemPrintComp_Click);
            // 
            // menuItemInvoice
            // 
            this.menuItemInvoice.Index = 15;
            this.menuItemInvoice.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemPrintGuestInvoice,
            this.menuItemPrintCompInvoice});
            this.menuItemInvoice.Text = "Print Invoice";
            // 
            // menuItemPrintGuestInvoice
            // 
            this.menuItemPrintGuestInvoice.Index = 0;
            this.menuItemPrintGuestInvoice.Text = "Guest";
            this.menuItemPrintGuestInvoice.Click += new System.EventHandler(this.menuItemPrintGuestInvoice_Click);
            // 
            // menuItemPrintCompInvoice
            // 
            this.menuItemPrintCompInvoice.Index = 1;
            this.menuItemPrintCompInvoice.Text = "Company";
            this.menuItemPrintCompInvoice.Click += new System.EventHandler(this.menuItemPrintCompInvoice_Click);
            // 
            // menuItem24
            // 
            this.menuItem24.Index = 16;
            this.menuItem24.Text = "-";
            // 
            // menuItemMoveRes
            // 
            this.menuItemMoveRes.Index = 17;
            this.menuItemMoveRes.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemMoveSingleRes,
            this.menuItemMoveGroupRes});
            this.menuItemMoveRes.Text = "Move Reservation";
            this.menuItemMoveRes.Click += new System.EventHandler(this.menuItemMoveRes_Click);
            // 
            // menuItemMoveSingleRes
            // 
            this.menuItemMoveSingleRes.Index = 0;
            this.menuItemMoveSingleRes.Text = "Move Single Reservation";
            this.menuItemMoveSingleRes.Click += new System.EventHandler(this.menuItemMoveSingleRes_Click);
            // 
            // menuItemMoveGroupRes
            // 
            this.menuItemMoveGroupRes.Enabled = false;
            this.menuItemMoveGroupRes.Index = 1;
            this.menuItemMoveGroupRes.Text = "Move Group Reservation";
            this.menuItemMoveGroupRes.Click += new System.EventHandler(this.menuItemMoveGroupRes_Click);
            // 
            // menuItem28
            // 
            this.menuItem28.Index = 18;
            this.menuItem28.Text = "-";
            // 
            // menuItemAddToGroup
            // 
            this.menuItemAddToGroup.Index = 19;
            this.menuItemAddToGroup.Text = "Add to a group reservation";
            this.menuItemAddToGroup.Click += new System.EventHandler(this.menuItemAddToGroup_Click);
            // 
            // menuItemConvToGroup
            // 
            this.menuItemConvToGroup.Index = 20;
            this.menuItemConvToGroup.Text = "Convert to a group reservation";
            this.menuItemConvToGroup.Click += new System.EventHandler(this.menuItemConvToGroup_Click);
            // 
            // menuItem29
            // 
            this.menuItem29.Index = 21;
            this.menuItem29.Text = "-";
            // 
            // menuItemMakeMaster
            // 
            this.menuItemMakeMaster.Index = 22;
            this.menuItemMakeMaster.Text = "Make this the Master Room";
            this.menuItemMakeMaster.Click += new System.EventHandler(this.menuItemMakeMaster_Click);
            // 
            // menuItemRemoveFromGroup
            // 
            this.menuItemRemoveFromGroup.Index = 23;
            this.menuItemRemoveFromGroup.Text = "Remove from group";
            this.menuItemRemoveFromGroup.Click += new System.EventHandler(this.menuItemRemoveFromGroup_Click);
            // 
            // menuItem32
            // 
            this.menuItem32.Index = 24;
            this.menuItem32.Text = "-";
            // 
            // menuItemNoShow
            // 
            this.menuItemNoShow.Index = 25;
            this.menuItemNoShow.Text = "No Show";
            this.menuItemNoShow.Click += new System.EventHandler(this.menuItemNoShow_Click);
            // 
            // menuItemCancelRes
            // 
            this.menuItemCancelRes.Index = 26;
            this.menuItemCancelRes.Text = "Cancel this reservation";
            this.menuItemCancelRes.Click += new System.EventHandler(this.menuItemCancelRes_Click);
            // 
            // FennolioCustomContextMenu
            // 
            this.Name = "FennolioCustomContextMenu";
            this.Size = new System.Drawing.Size(50, 60);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Opens the contact search, pre-filled with the current contact's name, and on a pick
        /// moves the reservation to the new contact. The host is refreshed even when the search is
        /// cancelled.
        /// </summary>
        private void menuItemGuestName_Click(object sender, System.EventArgs e)
		{
			string lFirstName = mContact.Firstname;
			string lLastName = mContact.Lastname;
			// When the last name equals the group name, the contact is taken to be the group
			// placeholder, so the search starts blank instead of searching for the group.
			if (lLastName == mRes.GroupName)
			{
				lFirstName = "";
				lLastName = "";
			}

			WelroVex.SuhSearchContactForm frm = new WelroVex.SuhSearchContactForm(lFirstName, lLastName);
			frm.ShowDialog(this);
			// CustID above zero means a contact was chosen; zero or less leaves the reservation
			// unchanged.
			if (frm.CustID > 0)
			{
				// A contact change is refused once transactions are invoiced on the bill account,
				// so invoiced items never end up under a different contact.
				if (JalvaVel.SdlDB.DBServer.TransactionInvoicedOnBillAccount(mRes.ReservationID, mRes.OtherAccID, mRes.ContactID))
				{
					MessageBox.Show(SBase.SdlResources.getValue("strTransactionP1")  + "\n" + SBase.SdlResources.getValue("strTransactionP2"), SBase.SdlResources.getValue("strTransInvoiced"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					// ChangeContact updates mRes by ref with the new contact, SaveReservation
					// persists it, and mContact is reloaded from the new ContactID so later
					// actions see the new name.
					JalvaVel.SdlDB.DBServer.ChangeContact(ref mRes, mRes.ContactID, frm.CustID, JalvaVel.SdlCache.ActiveUserID);
					JalvaVel.SdlDB.DBServer.SaveReservation(ref mRes, JalvaVel.SdlCache.ActiveUserID);
					mContact = JalvaVel.SdlDB.DBServer.LoadContact(mRes.ContactID);
				}
			}

            performRefresh();
        }

		/// <summary>
		/// Needs permission 205. After the host has been asked to open the reservation,
		/// callerResFunc is cleared, which drops all subscribers; the host must subscribe again
		/// before another "Open Reservation" click does anything.
		/// </summary>
		private void menuItemOpenRes_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(205, this))
				return;

			if (callerResFunc == null)
				return;

			callerResFunc(mRes.ReservationID);

            performRefresh();

			callerResFunc = null;
		}

		/// <summary>
		/// Uses the same event as the group variant, but passes this reservation's own ID.
		/// </summary>
		private void menuItemOpenTran_Click(object sender, System.EventArgs e)
		{
			if (callerTranFunc == null)
				return;

			callerTranFunc(mRes.ReservationID);

            performRefresh();
		}

		/// <summary>
		/// openDocs(guest, own reservation); the two flags select guest or company and single or
		/// group documents.
		/// </summary>
		private void menuItemOpenGuestDoc_Click(object sender, System.EventArgs e)
		{
            openDocs(true, false);
            performRefresh();                                    
		}

		private void menuItemOpenCompDoc_Click(object sender, System.EventArgs e)
		{
            openDocs(false, false);
            performRefresh();
		}

        private void menuItemOpenGroupGuestDoc_Click(object sender, EventArgs e)
        {
            openDocs(true, true);
            performRefresh();
        }

        private void menuItemOpenGroupCompDoc_Click(object sender, EventArgs e)
        {
            openDocs(false, true);
            performRefresh();
        }

        /// <summary>
        /// Needs permission 204. The folio check repeats the constructor rule that disables this
        /// item for bookings outside a group.
        /// </summary>
        private void menuItemOpenGrpRes_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(204, this))
				return;

			if (mRes.GroupReservationFolio <= 0)
				return;

			if (callerGroupFunc == null)
				return;

			callerGroupFunc(mRes.GroupReservationFolio);

            performRefresh();
		}

		/// <summary>
		/// Raises callerTranFunc with the folio, which is the master reservation's ID, so the host
		/// shows the group's transactions.
		/// </summary>
		private void menuItemOpenGrpTran_Click(object sender, System.EventArgs e)
		{
			if (mRes.GroupReservationFolio <= 0)
				return;

			if (callerTranFunc == null)
				return;

			callerTranFunc(mRes.GroupReservationFolio);
            performRefresh();
		}

		/// <summary>
		/// false charges the guest; the company variant passes true so charge() uses mRes.AgentID.
		/// </summary>
		private void menuItemChgGuest_Click(object sender, System.EventArgs e)
		{
			charge(false);
            performRefresh();
		}

		private void menuItemChgComp_Click(object sender, System.EventArgs e)
		{
			charge(true);
            performRefresh();
		}

		/// <summary>
		/// Guest payment; see payment() for how the guest and company forms differ.
		/// </summary>
		private void menuItemPayGuest_Click(object sender, System.EventArgs e)
		{
			payment(false);
            performRefresh();
		}

		private void menuItemPayComp_Click(object sender, System.EventArgs e)
		{
			payment(true);
            performRefresh();
		}

		/// <summary>
		/// Guest expense; the company variant passes true so the expense goes to mRes.AgentID.
		/// </summary>
		private void menuItemExpGuest_Click(object sender, System.EventArgs e)
		{
			expense(false);
            performRefresh();
		}

		private void menuItemExpComp_Click(object sender, System.EventArgs e)
		{
			expense(true);
            performRefresh();
		}

		/// <summary>
		/// Pro-forma printing needs permission 815 and, unlike a real invoice, skips the CRS-lock
		/// check because nothing is saved.
		/// </summary>
		private void menuItemPrintGuest_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(815, this))
				return;

			GenerateInvoices(true, true);
            performRefresh();
		}

		private void menuItemPrintComp_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(815, this))
				return;

			GenerateInvoices(false, true);
            performRefresh();
		}

		/// <summary>
		/// A real invoice needs permission 818 and is refused for CRS-locked reservations, because
		/// GenerateInvoices saves an invoice record.
		/// </summary>
		private void menuItemPrintGuestInvoice_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(818, this))
				return;

			if (JalvaVel.SdlCache.IsLockedByCRS(mRes))
			{
                MessageBox.Show(this, SBase.SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			GenerateInvoices(true, false);

            performRefresh();
		}

		private void menuItemPrintCompInvoice_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(818, this))
				return;

			if (JalvaVel.SdlCache.IsLockedByCRS(mRes))
			{
                MessageBox.Show(this, SBase.SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			GenerateInvoices(false, false);
            performRefresh();
		}

        /// <summary>
        /// Needs permission 203. The move itself happens in the host through callerMoveBookingFunc,
        /// which carries no arguments. A lock on the linked conference (ConfResID) blocks the move
        /// with a warning.
        /// </summary>
        private void menuItemMoveSingleRes_Click(object sender, System.EventArgs e)
        {
            if (!JalvaVel.SdlCache.ActiveUserMayExecute(203, this))
                return;

            if (callerMoveBookingFunc == null)
                return;

            if (JalvaVel.SdlDB.DBServer.IsRoomLocked(mRes.ConfResID))
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strResLockConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            callerMoveBookingFunc();

            performRefresh();
        }

        /// <summary>
        /// Needs the same permission 203 as a single move, but handles the move in its own modal
        /// form and does not call performRefresh afterwards.
        /// </summary>
        private void menuItemMoveGroupRes_Click(object sender, System.EventArgs e)
        {
            if (!JalvaVel.SdlCache.ActiveUserMayExecute(203, this))
                return;

            SuhMoveGroupRes frm = new SuhMoveGroupRes(this.mRes);
            frm.ShowDialog(this);
        }

		/// <summary>
		/// Needs permission 200. The host picks a group through callerGroupListFunc, so mRes is
		/// reloaded afterwards to see the new folio. If the booking has joined a group, the venue's
		/// automation setting may auto-charge the group, and doAllocation then moves charges
		/// according to the group's ChargeMaster setting.
		/// </summary>
		private void menuItemAddToGroup_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(200, this))
				return;

			if (callerGroupListFunc == null)
				return;

			callerGroupListFunc(mRes.ReservationID);

			Cursor.Current = Cursors.WaitCursor;
			// Reloading discards the in-memory copy; any group the host assigned only becomes
			// visible through this reload.
			mRes = JalvaVel.SdlDB.DBServer.LoadReservation1(mRes.ReservationID);

			if (JalvaVel.SdlCache.IsLockedByCRS(mRes))
			{
                MessageBox.Show(this, SBase.SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			if (mRes.GroupReservationFolio > 0)
			{
				if (JalvaVel.SdlDB.DBServer.AutomateVenueTransactions(mRes) == BelraBex.Enums.AutomateTransConsts.YesCharge)
					autoBill();

				doAllocation();
			}
			Cursor.Current = Cursors.Default;
            performRefresh();
		}

		/// <summary>
		/// Needs permission 201. The booking becomes its own group master, named after the
		/// contact's last name. Example: reservation 732 ends with folio 732 and GroupName set to
		/// the contact's last name. A booking already in a group is left unchanged, but the host is
		/// still refreshed.
		/// </summary>
		private void menuItemConvToGroup_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(201, this))
				return;

			if (JalvaVel.SdlCache.IsLockedByCRS(mRes))
			{
                MessageBox.Show(this, SBase.SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			if (mRes.GroupReservationFolio <= 0)
			{
				mRes.GroupName = mContact.Lastname;
				mRes.GroupReservationFolio = mRes.ReservationID;

				// The activity entry is written only when the save succeeds.
				if (JalvaVel.SdlDB.DBServer.SaveReservation(ref mRes, JalvaVel.SdlCache.ActiveUserID))
					JalvaVel.SdlDB.DBServer.AddActivity("User converted reservation #" + mRes.ReservationID.ToString() + " to group", BelraBex.Enums.ActivityCategory.Reservation, mRes.ReservationID, JalvaVel.SdlCache.ActiveUserID);
			}

			performRefresh();
		}

		/// <summary>
		/// Needs permission 202. Moves the master role to this booking by repointing every group
		/// member's folio to this ID. Example: a group with folio 100 and members 100, 101 and 102,
		/// clicked on 102, leaves all members with folio 102.
		/// </summary>
		private void menuItemMakeMaster_Click(object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(202, this))
				return;

			if (JalvaVel.SdlCache.IsLockedByCRS(mRes))
			{
                MessageBox.Show(this, SBase.SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			if (mRes.ReservationID != mRes.GroupReservationFolio)
			{
				// A null list means the group could not be loaded, and an error is shown instead
				// of partly repointing members.
				List<BelraBex.SdhReservation> resArr = JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
				if (resArr != null)
				{
					// When charges go to the master, changing the master moves where charges land,
					// so the user must confirm first.
					if (mRes.ChargeMaster)
					{
                        if (MessageBox.Show(this, SBase.SdlResources.getValue("strChangeAllo") + "\n\n" + SBase.SdlResources.getValue("strWishToCont"), SBase.SdlResources.getValue("strPayResp"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                            return ;
					}

					for (int i = 0; i < resArr.Count; i++)
					{
						resArr[i].GroupReservationFolio = mRes.ReservationID;
                        
                        BelraBex.SdhReservation res = resArr[i];
						JalvaVel.SdlDB.DBServer.SaveReservation(ref res, JalvaVel.SdlCache.ActiveUserID);
					}

					// mRes is a separate object from the loaded list entries, so its own folio is
					// set and saved here as well.
					mRes.GroupReservationFolio = mRes.ReservationID;
					JalvaVel.SdlDB.DBServer.SaveReservation(ref mRes, JalvaVel.SdlCache.ActiveUserID);

					// With ChargeMaster set, the charges are re-allocated to the new master
					// through doAllocation.
					if (mRes.ChargeMaster)
						doAllocation();
				}
				else
                    MessageBox.Show(this, SBase.SdlResources.getValue("strErrLoadGroupRes"), SBase.SdlResources.getValue("strGroup"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
                MessageBox.Show(this, SBase.SdlResources.getValue("strResGroupMast"), SBase.SdlResources.getValue("strMastRoom"), MessageBoxButtons.OK, MessageBoxIcon.Information);

            performRefresh();
		}

		/// <summary>
		/// Refreshes only when removeFromGroup actually saved the change.
		/// </summary>
		private void menuItemRemoveFromGroup_Click(object sender, System.EventArgs e)
		{
            if (removeFromGroup())
                performRefresh();
		}

        /// <summary>
        /// Returns true only when the reservation was detached and saved. The checks run in this
        /// order: permission 206, a non-zero guest count, CRS lock, conference removal lock, master
        /// with several group products, an existing invoice, invoiced transactions. Each failure
        /// shows its own message and returns false. menuItemNoShow_Click also relies on this
        /// result.
        /// </summary>
        private Boolean removeFromGroup()
        {
            if (!JalvaVel.SdlCache.ActiveUserMayExecute(206, this))
                return false;

            // Example: Adults 0 and Child1, Child2 and Child3 all 0 is rejected. One adult or one
            // child in any category is enough to continue.
            if (mRes.Adults == 0 && mRes.Child1 == 0 && mRes.Child2 == 0 && mRes.Child3 == 0)
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strNoOfAdults"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (JalvaVel.SdlCache.IsLockedByCRS(mRes))
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (JalvaVel.SdlDB.DBServer.IsDisableRemoveFromGroup(mRes.ConfResID))
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strResLockConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The master may leave only when GetGroupProducts returns null or at most one entry.
            if (mRes.ReservationID == mRes.GroupReservationFolio)
            {
                List<Int32> groupProducts = JalvaVel.SdlDB.DBServer.GetGroupProducts(mRes.GroupReservationFolio);
                if (groupProducts != null && groupProducts.Count > 1)
                {
                    MessageBox.Show(this, SBase.SdlResources.getValue("strCantRemoveMast"), SBase.SdlResources.getValue("strRemoveFromGroup"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            if (JalvaVel.SdlDB.DBServer.GetInvoiceIDOnReservation(mRes.ReservationID, false) <= 0)
            {
                if (!JalvaVel.SdlDB.DBServer.IsReservationTransactionInvoiced(mRes))
                {
                    // The activity target is the conference when the booking is linked to one,
                    // otherwise the group folio. Example: ConfResID 40 logs under Conference with
                    // ID 40; ConfResID -1 and folio 100 logs under Reservation with ID 100.
                    Int32 tempID = mRes.ConfResID > 0 ? mRes.ConfResID : mRes.GroupReservationFolio;
                    // Two entries are written: one on the group or conference saying which
                    // reservation left, and one on the reservation saying which group it left.
                    JalvaVel.SdlDB.DBServer.AddActivity("User removed reservation #" + mRes.ReservationID.ToString() + " from group", mRes.ConfResID > 0 ? BelraBex.Enums.ActivityCategory.Conference : BelraBex.Enums.ActivityCategory.Reservation, tempID, JalvaVel.SdlCache.ActiveUserID);
                    JalvaVel.SdlDB.DBServer.AddActivity("User removed reservation from group #" + tempID, mRes.ConfResID > 0 ? BelraBex.Enums.ActivityCategory.Conference : BelraBex.Enums.ActivityCategory.Reservation, mRes.ReservationID, JalvaVel.SdlCache.ActiveUserID);
                    // Must run before the group fields are cleared, because transferResTrans reads
                    // ConfResID and GroupReservationFolio to find the transactions to pull back.
                    transferResTrans();

                    mRes.GroupName = "";
                    // -1 is the "not in a group or conference" value; all checks here test for >
                    // 0.
                    mRes.GroupReservationFolio = -1;
                    mRes.ConfResID = -1;
                    return JalvaVel.SdlDB.DBServer.SaveReservation(ref mRes, JalvaVel.SdlCache.ActiveUserID);
                }
                else
                {
                    MessageBox.Show(this, SBase.SdlResources.getValue("strTransCancInv"), SBase.SdlResources.getValue("strRemoveFromGroup"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strCancInv"), SBase.SdlResources.getValue("strRemoveFromGroup"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Cancellation, with its checks and prompts, is done by SuhDataAccess.CancelReservation;
        /// the host is refreshed only when it reports success.
        /// </summary>
        private void menuItemCancelRes_Click(object sender, EventArgs e)
        {
            if (SuhDataAccess.CancelReservation(mRes, this, mActiveVenue))
            {
                performRefresh();
            }
        }
                
        /// <summary>
        /// Needs permission 513 and no CRS lock. A group master can mark the whole group as
        /// no-show. Any other booking is first removed from its group and then marked no-show on
        /// its own.
        /// </summary>
        private void menuItemNoShow_Click(System.Object sender, System.EventArgs e)
		{
			if (!JalvaVel.SdlCache.ActiveUserMayExecute(513, this))
				return;

            if (JalvaVel.SdlCache.IsLockedByCRS(mRes))
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            // Only a saved reservation with status ID 0 or 1 qualifies; for example, status 2 gets
            // the warning instead.
            if (mRes.ReservationID > 0 && mRes.ReservationStatusID <= 1)
			{
                if (MessageBox.Show(this, SBase.SdlResources.getValue("strChangeResNoShow"), SBase.SdlResources.getValue("strHNoShow"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					// The master path asks a second question, and on Yes applies no-show to the
					// whole group through ChangeGroupNoShow.
					if (mRes.GroupReservationFolio > 0 && mRes.ReservationID == mRes.GroupReservationFolio)
					{
                        if (MessageBox.Show(this, SBase.SdlResources.getValue("strActChangeNoShow"), SBase.SdlResources.getValue("strGroup"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
						{
							mRes.NoShow = true;
							JalvaVel.SdlDB.DBServer.ChangeGroupNoShow(mRes.ReservationID, mRes.GroupReservationFolio, true);
							// A non-zero group balance keeps the booking open: the master gets
							// ActiveOut and the group's ReservationStatusID column is set to 4
							// through ChangeGroupVals. With a zero balance the status is left as
							// it was.
							if (JalvaVel.SdlDB.DBServer.CalculateBalanceOnGroup(mRes.GroupReservationFolio) != 0)
							{
								mRes.ReservationStatusID = (int)BelraBex.Enums.ReservationStatusConsts.ActiveOut;
								JalvaVel.SdlDB.DBServer.ChangeGroupVals(mRes.ReservationID, mRes.GroupReservationFolio, "ReservationStatusID", 4, false);
							}

                            JalvaVel.SdlDB.DBServer.AddActivity(SBase.SdlResources.getValue("strResChangeNoShow"), BelraBex.Enums.ActivityCategory.Reservation, mRes.ReservationID, JalvaVel.SdlCache.ActiveUserID);
							JalvaVel.SdlDB.DBServer.SaveReservation(ref mRes, JalvaVel.SdlCache.ActiveUserID);
						}
					}
					else
					{
						// Every non-master booking must pass all of removeFromGroup's checks
						// first. If any check fails, the booking is not marked no-show.
						if (removeFromGroup())
						{
							mRes.NoShow = true;
							mRes.ReservationStatusID = (int)BelraBex.Enums.ReservationStatusConsts.ActiveOut;

							JalvaVel.SdlDB.DBServer.AddActivity(SBase.SdlResources.getValue("strResChangeNoShow"), BelraBex.Enums.ActivityCategory.Reservation, mRes.ReservationID, JalvaVel.SdlCache.ActiveUserID);
							JalvaVel.SdlDB.DBServer.SaveReservation(ref mRes, JalvaVel.SdlCache.ActiveUserID);
						}
					}
				}
			}
			else
			{
                MessageBox.Show(this, "Can only make active Provisional and Confirmed reservations No Show !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

            performRefresh();
		}

		/// <summary>
		/// Only switches items off, apart from "Move Group Reservation", which it switches on for
		/// the master, so it never re-enables anything the constructor disabled. Company items
		/// depend on a positive AgentID.
		/// </summary>
		private void doDisable()
		{
			bool isCorp = mRes.AgentID > 0;

			menuItemOpenCompDoc.Enabled = menuItemOpenGroupCompDoc.Enabled = isCorp;

			menuItemChgComp.Enabled = menuItemExpComp.Enabled = menuItemPayComp.Enabled = menuItemPrintComp.Enabled = menuItemPrintCompInvoice.Enabled = isCorp;

			if (mRes.NoMove)
			{
				menuItemMoveRes.Enabled = false;
			}

			// Checked-out bookings lose every action that edits the booking or posts to it;
			// opening, printing and SMS stay available.
			if (mRes.ReservationStatusID == (int)BelraBex.Enums.ReservationStatusConsts.CheckedOut)
			{
				menuItemGuestName.Enabled = menuItemCharge.Enabled = menuItemPayment.Enabled = menuItemExpense.Enabled = menuItemMoveRes.Enabled = menuItemAddToGroup.Enabled = menuItemConvToGroup.Enabled = menuItemNoShow.Enabled = menuItemCancelRes.Enabled = false;
			}

			// An ActiveOut status or a replication lock disables the same set of items as a
			// check-out.
			if (mRes.ReservationStatusID == (int)BelraBex.Enums.ReservationStatusConsts.ActiveOut || JalvaVel.SdlCache.IsLockedByReplication(mRes))
			{
				menuItemGuestName.Enabled = menuItemCharge.Enabled = menuItemPayment.Enabled = menuItemExpense.Enabled = menuItemAddToGroup.Enabled = menuItemConvToGroup.Enabled = menuItemNoShow.Enabled = menuItemCancelRes.Enabled = menuItemMoveRes.Enabled = false;
			}

			// True for the master of a group (folio equals own ID); the item starts disabled in
			// InitializeComponent.
			if (mRes.ReservationID == mRes.GroupReservationFolio)
				menuItemMoveGroupRes.Enabled = true;
		}

        /// <summary>
        /// Collects this reservation's guest or company transactions through getResTrans.
        /// FilterTransactionArray then narrows them into tranArr1 by contact or account, and the
        /// result is passed to the correspondence dialog. For guests the filter uses the group
        /// master's contact in group mode and the booking's own contact otherwise; for companies it
        /// uses mRes.AgentID.
        /// </summary>
        private void openDocs(Boolean pIsGuest, Boolean pIsGroup)
        {
			List<BelraBex.SdhTransaction> tranArr1 = null;
			List<BelraBex.SdhTransaction> tranArr2 = getResTrans(pIsGuest, pIsGroup);

			if (pIsGuest)
			{
				if (pIsGroup)
				{
					JalvaVel.SdlDB.DBServer.FilterTransactionArray(tranArr2, ref tranArr1, mRes, pIsGuest, JalvaVel.SdlDB.DBServer.GetContactID(mRes.GroupReservationFolio), -1);
				}
				else
				{
					JalvaVel.SdlDB.DBServer.FilterTransactionArray(tranArr2, ref tranArr1, mRes, pIsGuest, mRes.ContactID, -1);
				}
			}
			else
			{
				JalvaVel.SdlDB.DBServer.FilterTransactionArray(tranArr2, ref tranArr1, mRes, pIsGuest, -1, mRes.AgentID);
			}

			// The group dialog is opened for the master reservation's contact; the other is opened
			// for this booking's contact. Both pass the group's reservation list and the GroupFin
			// type.
			if (pIsGroup)
			{
				DorraVan.FennolioWordApplication TheWord;
				TheWord = new DorraVan.FennolioWordApplication(mRes, JalvaVel.SdlDB.DBServer.GetContactID(mRes.GroupReservationFolio), tranArr1, JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio), BelraBex.Enums.WaitListTypeConsts.GroupFin);
				TheWord.ShowDialog(this);
			}
			else
			{
				DorraVan.FennolioWordApplication TheWord = new DorraVan.FennolioWordApplication(mRes, mContact.ContactID, tranArr1, JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio), BelraBex.Enums.WaitListTypeConsts.GroupFin);
				TheWord.ShowDialog(this);
			}
        }

		/// <summary>
		/// Raises callerRefreshFunc when anyone is subscribed; otherwise it does nothing.
		/// </summary>
		private void performRefresh() {
			if (callerRefreshFunc == null)
				return;

			callerRefreshFunc();
		}
		
		/// <summary>
		/// Pulls back charges that started on this reservation but were moved to another one, such
		/// as a group master or conference. The search scope is the conference when the booking is
		/// linked to one and charges go to it, else the whole group, else the booking alone.
		/// Example: a charge with OriginalReservationID 501 now on master 500 is transferred back
		/// to 501, unless it is invoiced.
		/// </summary>
		private void transferResTrans()
		{
			List<BelraBex.SdhTransaction> tranArr = null;
			BelraBex.SdhTransaction tranSearch = JalvaVel.SdlDB.DBServer.LoadTransaction(BelraBex.Enums.TransactionTypes.Charge);

			if (mRes.ConfResID > 0 && mRes.ChargeConference) {
				tranArr = JalvaVel.SdlDB.DBServer.GetConferenceTransactions(mRes.ConfResID);
			}
			else if (mRes.GroupReservationFolio > 0) {
				tranArr = JalvaVel.SdlDB.DBServer.GetReservationGroupTransactions(tranSearch, mRes.GroupReservationFolio, true);
			}
			else {
				tranArr = JalvaVel.SdlDB.DBServer.GetReservationGroupTransactions(tranSearch, mRes.ReservationID, false);
			}

			if (tranArr != null)
			{
				for (Int32 i = 0; i < tranArr.Count; i++)
				{
					if (tranArr[i].ReservationID != mRes.ReservationID)
					{
						if (tranArr[i].OriginalReservationID == mRes.ReservationID && !JalvaVel.SdlDB.DBServer.IsInvoiced(tranArr[i].TransactionID))
							JalvaVel.SdlDB.DBServer.TransferTransactions(tranArr[i].TransactionID, mRes.ReservationID, JalvaVel.SdlCache.ActiveUserID);
					}
				}
			}
		}

		/// <summary>
		/// Delegates charging to the host; a company charge is raised only through this event and
		/// only with the reservation's AgentID.
		/// </summary>
		private void charge(Boolean account)
		{
			if (callerChargeFunc == null)
				return;

			if (account)
				callerChargeFunc(mRes, mRes.AgentID, false);
			else
				callerChargeFunc(mRes, -1, false);
		}

		/// <summary>
		/// The company form is given AgentID and a zero amount; the guest form gets only the
		/// reservation.
		/// </summary>
		private void payment(Boolean account)
		{
			if (account)
			{
				SuhPay frm = new SuhPay(mRes, mRes.AgentID, decimal.Zero);
				frm.ShowDialog(this);
			}
			else
			{
				SuhPay frm = new SuhPay(mRes);
				frm.ShowDialog(this);
			}
		}

		/// <summary>
		/// -1 marks a guest expense; a company expense uses mRes.AgentID.
		/// </summary>
		private void expense(Boolean account)
		{
			if (account)
			{
				SuhExpense frm = new SuhExpense(mRes, mRes.AgentID);
				frm.ShowDialog(this);
			}
			else
			{
				SuhExpense frm = new SuhExpense(mRes, -1);
				frm.ShowDialog(this);
			}
		}

		/// <summary>
		/// There are four paths: guest or company, crossed with pro-forma or real. A pro-forma
		/// saves nothing and builds the Word invoice with ID -1. A real invoice needs a Yes, fills
		/// the invoice header, filters this reservation's uninvoiced transactions, warns about
		/// unallocated lines and saves. Only after a successful SaveInvoice is the document built
		/// with the new InvoiceID. Group bookings use the Lev* invoice types; single bookings use
		/// Guest or Corporate.
		/// </summary>
		private void GenerateInvoices(Boolean pIsGuest, Boolean pIsProforma)
		{
			Cursor.Current = Cursors.WaitCursor;
			BelraBex.SdhInvoice Invoice = JalvaVel.SdlDB.DBServer.LoadInvoice();
			List<BelraBex.SdhTransaction> TranArr2 = null;
			List<BelraBex.SdhTransaction> TranArr3;
			string errMessage = "";
			List<BelraBex.SdhReservation> LstResCo;
			JalvaVel.LordaliaWCF.SdlAccount account;
			List<BelraBex.SdhReservation> LstRes;
			List<BelraBex.SdhTransaction> TranArr;
			string errMessage2 = "";

			// Guest invoices go to the reservation's contact; company invoices go to the AgentID
			// account.
			if (pIsGuest)
			{
				if (pIsProforma)
				{
					if (mRes.GroupReservationFolio > 0)
					{
						List<BelraBex.SdhReservation> grpResArr = JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);

						new DorraVan.FennolioWordInvoiceClass(-1, true, false, mRes, mContact.ContactID, null, getResTrans(pIsGuest, (mRes.GroupReservationFolio > 0)), null, BelraBex.Enums.InvoiceTypeConsts.LevGuest, true, Invoice.UseGroupPax);
					}
					else
					{
						new DorraVan.FennolioWordInvoiceClass(-1, true, false, mRes, mContact.ContactID, null, getResTrans(pIsGuest, (mRes.GroupReservationFolio > 0)), null, BelraBex.Enums.InvoiceTypeConsts.Guest, true, Invoice.UseGroupPax);
					}
				}
                else if (MessageBox.Show(this, SBase.SdlResources.getValue("strInvCompletesRes"), SBase.SdlResources.getValue("strInvoiced"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
                    // Guest header: AccountID -1 and the reservation's ContactID, so the filter
                    // selects contact transactions rather than account ones.
                    Invoice.ReservationID = mRes.ReservationID;
                    Invoice.AccountID = -1;
                    Invoice.ContactID = mRes.ContactID;
                    // Example comment text: "Folio: 501 - " followed by the guest name returned
                    // for 501.
                    Invoice.Comments = "Folio: " + mRes.ReservationID + " - " + JalvaVel.SdlDB.DBServer.GetGuestName(mRes.ReservationID);

                    TranArr3 = getResTrans(true, (mRes.GroupReservationFolio > 0));
                    
                    JalvaVel.SdlDB.DBServer.FilterTransactionArray(TranArr3, ref TranArr2, mRes, true, Invoice.ContactID, Invoice.AccountID);

					// A null filtered list means nothing is left to invoice, which leads to the
					// "already invoiced" message below.
					Invoice.Transactions = TranArr2;
					if (Invoice.Transactions != null)
					{
						for (Int32 i = 0; i < Invoice.Transactions.Count; i++)
						{
							// ProductID 1 lines are what the prompt calls unallocated. The loop
							// stops at the first one, so the question is asked at most once: Yes
							// keeps the list, No clears Invoice.Transactions.
							if (Invoice.Transactions[i].ProductID == 1)
							{
								if (MessageBox.Show("There are transactions that are unallocated.\n\nWould you like to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
									break;
								else
								{
									Invoice.Transactions = null;
									break;
								}
							}
						}

						// On failure SaveInvoice fills errMessage, which is then shown to the
						// user.
						if (JalvaVel.SdlDB.DBServer.SaveInvoice(ref Invoice, ref errMessage, JalvaVel.SdlCache.ActiveUserID))
						{
                            if (mRes.GroupReservationFolio > 0)
                            {
                                LstResCo = null;
                                LstResCo = JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);

                                new DorraVan.FennolioWordInvoiceClass(Invoice.InvoiceID, false, false, mRes, mContact.ContactID, null, Invoice.Transactions, LstResCo, BelraBex.Enums.InvoiceTypeConsts.LevGuest, false, Invoice.UseGroupPax);
                            }
                            else
                            {
                                new DorraVan.FennolioWordInvoiceClass(Invoice.InvoiceID, false, false, mRes, mContact.ContactID, null, Invoice.Transactions, null, BelraBex.Enums.InvoiceTypeConsts.Guest, false, Invoice.UseGroupPax);
                            }
						}
						else
						{
							MessageBox.Show(this, errMessage, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					else
					{
						MessageBox.Show(this, "All transactions have already been invoiced !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
			}
			else
			{
				// The account is loaded up front because both company paths pass it to the Word
				// invoice.
				account = JalvaVel.SdlDB.DBServer.LoadAccount(mRes.AgentID);

				if (pIsProforma)
				{
					if (mRes.GroupReservationFolio > 0)
					{
						LstRes = JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
						new DorraVan.FennolioWordInvoiceClass(-1, true, false, mRes, mRes.PaymentContactID, account, getResTrans(pIsGuest, (mRes.GroupReservationFolio > 0)), LstRes, BelraBex.Enums.InvoiceTypeConsts.LevAcco, true, Invoice.UseGroupPax);
					}
					else
					{
						new DorraVan.FennolioWordInvoiceClass(-1, true, false, mRes, mRes.PaymentContactID, account, getResTrans(pIsGuest, (mRes.GroupReservationFolio > 0)), null, BelraBex.Enums.InvoiceTypeConsts.Corporate, true, Invoice.UseGroupPax);
					}
				}
				else
				{
                    if (MessageBox.Show(this, SBase.SdlResources.getValue("strInvCompletesRes"), SBase.SdlResources.getValue("strInvoiced"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					{
						// Company header: AccountID is the agent and ContactID is -1, the reverse
						// of the guest header.
						Invoice.ReservationID = mRes.ReservationID;
						Invoice.AccountID = mRes.AgentID;
						Invoice.ContactID = -1;
						Invoice.Comments = "Folio: " + mRes.ReservationID + " - " + JalvaVel.SdlDB.DBServer.GetGuestName(mRes.ReservationID);

						TranArr = getResTrans(false, (mRes.GroupReservationFolio > 0));

						JalvaVel.SdlDB.DBServer.FilterTransactionArray(TranArr, ref TranArr2, mRes, false, Invoice.ContactID, Invoice.AccountID);
						
						Invoice.Transactions = TranArr2;
						if (Invoice.Transactions != null)
						{
							for (Int32 i = 0; i < Invoice.Transactions.Count; i++)
							{
								// Same single unallocated-line prompt as the guest path.
								if (Invoice.Transactions[i].ProductID == 1)
								{
									if (MessageBox.Show("There are transactions that are unallocated.\n\nWould you like to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
										break;
									else
									{
										Invoice.Transactions = null;
										break;
									}
								}
							}

							// The company path reports failures through errMessage2.
							if (JalvaVel.SdlDB.DBServer.SaveInvoice(ref Invoice, ref errMessage2, JalvaVel.SdlCache.ActiveUserID))
							{
								if (mRes.GroupReservationFolio > 0)
								{
                                    List<BelraBex.SdhReservation> grpResArr = null;
                                    grpResArr = JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);

                                    new DorraVan.FennolioWordInvoiceClass(Invoice.InvoiceID, false, false, mRes, mRes.PaymentContactID, account, Invoice.Transactions, grpResArr, BelraBex.Enums.InvoiceTypeConsts.LevAcco, false, Invoice.UseGroupPax);
                                }
                                else
								{
                                    new DorraVan.FennolioWordInvoiceClass(Invoice.InvoiceID, false, false, mRes, mRes.PaymentContactID, account, Invoice.Transactions, null, BelraBex.Enums.InvoiceTypeConsts.Corporate, false, Invoice.UseGroupPax);
								}
							}
							else
							{
								MessageBox.Show(this, errMessage2, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						else
						{
							MessageBox.Show(this, "All transactions have already been invoiced !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
				}
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Returns the charge transactions booked on this reservation for either the guest or the
		/// company, or null if none match. In group mode it searches the whole folio, but still
		/// keeps only rows whose ReservationID is this booking. Guest rows have no account
		/// (AccountID &lt;= 0) and this contact; company rows have AccountID equal to a positive
		/// AgentID. Example: AgentID 0 matches no company row, so the result stays null.
		/// </summary>
		private List<BelraBex.SdhTransaction> getResTrans(Boolean pIsGuest, Boolean pIsGroup)
		{
			List<BelraBex.SdhTransaction> tranArr1 = null;
			List<BelraBex.SdhTransaction> tranArr2 = null;
			// The Charge-type transaction loaded here is the search template passed to
			// GetReservationGroupTransactions.
			BelraBex.SdhTransaction tranSearch = JalvaVel.SdlDB.DBServer.LoadTransaction(BelraBex.Enums.TransactionTypes.Charge);

			if (pIsGroup)
				tranArr1 = JalvaVel.SdlDB.DBServer.GetReservationGroupTransactions(tranSearch, mRes.GroupReservationFolio, true);
			else
				tranArr1 = JalvaVel.SdlDB.DBServer.GetReservationGroupTransactions(tranSearch, mRes.ReservationID, false);

			if (tranArr1 != null)
			{
				for (Int32 i = 0; i < tranArr1.Count; i++)
				{
					if (tranArr1[i].ReservationID == mRes.ReservationID)
					{
						if (pIsGuest)
						{
							if (tranArr1[i].AccountID <= 0 && tranArr1[i].ContactID == mRes.ContactID)
								JalvaVel.SdlCache.AddTranToTranArray(tranArr1[i], ref tranArr2);
						}
						else
						{
							if (tranArr1[i].AccountID > 0 && tranArr1[i].AccountID == mRes.AgentID)
								JalvaVel.SdlCache.AddTranToTranArray(tranArr1[i], ref tranArr2);
						}
					}
				}
			}

			return tranArr2;
		}

		/// <summary>
		/// Appends to the caller's list the uninvoiced transactions that getResTrans returns. The
		/// reservation and account tests here repeat getResTrans's own filters, so IsInvoiced is
		/// the only new condition.
		/// </summary>
		private void createInvTranArrayIndividually(ref List<BelraBex.SdhTransaction> tranArr, Boolean pIsGuest)
		{
			List<BelraBex.SdhTransaction> tranArr2 = getResTrans(pIsGuest, (mRes.GroupReservationFolio > 0));

			if (tranArr2 != null)
			{
				for (Int32 i = 0; i < tranArr2.Count; i++)
				{
					if (tranArr2[i].ReservationID == mRes.ReservationID && !JalvaVel.SdlDB.DBServer.IsInvoiced(tranArr2[i].TransactionID))
					{
						if (pIsGuest)
						{
							if (tranArr2[i].AccountID <= 0 && tranArr2[i].ContactID == mRes.ContactID)
								JalvaVel.SdlCache.AddTranToTranArray(tranArr2[i], ref tranArr);
						}
						else
						{
							if (tranArr2[i].AccountID > 0 && tranArr2[i].AccountID == mRes.AgentID)
								JalvaVel.SdlCache.AddTranToTranArray(tranArr2[i], ref tranArr);
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves uninvoiced charges between the group master and its members according to
		/// ChargeMaster, then stores that setting with ChangeReservationGroupAllocation. With
		/// ChargeMaster set, each member's qualifying charges are moved to the folio with contact
		/// -1. Otherwise the group's transactions, loaded once, are returned to the member named by
		/// OriginalReservationID, using that member's contact. Invoiced reservations are offered
		/// invoice cancellation first.
		/// </summary>
		private void doAllocation()
		{
			Boolean isInvoiced = false;
			BelraBex.SdhInvoice inv = JalvaVel.SdlDB.DBServer.LoadInvoice();
			List<BelraBex.SdhReservation> resArr = JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
			BelraBex.SdhTransaction tranSearch = JalvaVel.SdlDB.DBServer.LoadTransaction(BelraBex.Enums.TransactionTypes.Charge);
			List<BelraBex.SdhTransaction> tranArr2 = null;
			// Without ChargeMaster the folio's transactions are fetched once before the loop and
			// reused for every member; with it each member's own transactions are fetched inside
			// the loop.
			if (!mRes.ChargeMaster)
				tranArr2 = JalvaVel.SdlDB.DBServer.GetReservationGroupTransactions(tranSearch, mRes.GroupReservationFolio, false);

			if (resArr != null)
			{
				foreach (BelraBex.SdhReservation res in resArr)
				{
					isInvoiced = false;
					if (mRes.ChargeMaster)
					{
						tranArr2 = JalvaVel.SdlDB.DBServer.GetReservationGroupTransactions(tranSearch, res.ReservationID, false);
						if (JalvaVel.SdlDB.DBServer.GetInvoiceIDOnReservation(res.ReservationID, false) > 0)
							isInvoiced = true;
					}
					else
					{
						// In this mode the invoice test looks at mRes for every member, so the
						// cancel question can come up once per group member.
						if (JalvaVel.SdlDB.DBServer.GetInvoiceIDOnReservation(mRes.ReservationID, false) > 0)
							isInvoiced = true;
					}

					// Declining the cancel question does not stop the loop: transactions that are
					// already invoiced are still skipped by the IsInvoiced test below.
					if (isInvoiced)
					{
                        if (MessageBox.Show(this, SBase.SdlResources.getValue("strTransInvCancel"), SBase.SdlResources.getValue("strTransRespons"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
						{
							if (mRes.ChargeMaster)
								JalvaVel.SdlDB.DBServer.CancelReservationInvoice(inv, res.ReservationID, JalvaVel.SdlCache.ActiveUserID);
							else
								JalvaVel.SdlDB.DBServer.CancelReservationInvoice(inv, mRes.ReservationID, JalvaVel.SdlCache.ActiveUserID);
						}
					}

					if (tranArr2 != null)
					{
						foreach (BelraBex.SdhTransaction tran in tranArr2)
						{
							// Only levy, package, expense, accommodation or conference lines are
							// considered, and only if they are not yet invoiced.
							if (tran.LevyID > 0 || tran.PackageID > 0 || tran.ExpenseTypeID > 0 || JalvaVel.SdlCache.IsAccommodation(tran.ProductID) || JalvaVel.SdlCache.IsConference(tran.ProductID))
							{
								if (!JalvaVel.SdlDB.DBServer.IsInvoiced(tran.TransactionID))
								{
									// Expense lines move only when ExpenseTypeID is 2; other
									// expense types fail both this test and the no-expense test
									// below, so they stay where they are.
									if (tran.ExpenseTypeID > 0 && 2 == tran.ExpenseTypeID)
									{
										if (mRes.ChargeMaster)
										{
											if (tran.ReservationID != mRes.GroupReservationFolio)
											{
												// A foreach variable cannot be passed by ref, so it
												// is copied to a local first; UpdateReservationID
												// may replace that local, and tran itself is not
												// reassigned.
												BelraBex.SdhTransaction newTran = tran;
												JalvaVel.SdlDB.DBServer.UpdateReservationID(ref newTran, mRes.GroupReservationFolio, -1, JalvaVel.SdlCache.ActiveUserID);
											}
										}
										else
										{
											if (tran.OriginalReservationID == res.ReservationID && tran.ReservationID != res.ReservationID)
											{
												BelraBex.SdhTransaction newTran = tran;
												JalvaVel.SdlDB.DBServer.UpdateReservationID(ref newTran, res.ReservationID, res.ContactID, JalvaVel.SdlCache.ActiveUserID);
											}
										}
									}
									else if (tran.PaymentTypeID <= 0 && tran.ExpenseTypeID <= 0)
									{
										if (tran.PackageID > 0 && tran.ProductID > 0)
										{
											if (mRes.ChargeMaster)
											{
												if (tran.ReservationID != mRes.GroupReservationFolio)
												{
													BelraBex.SdhTransaction newTran = tran;
													JalvaVel.SdlDB.DBServer.UpdateReservationID(ref newTran, mRes.GroupReservationFolio, -1, JalvaVel.SdlCache.ActiveUserID);
												}
											}
											else
											{
												if (tran.OriginalReservationID == res.ReservationID && tran.ReservationID != res.ReservationID)
												{
													BelraBex.SdhTransaction newTran = tran;
													JalvaVel.SdlDB.DBServer.UpdateReservationID(ref newTran, res.ReservationID, res.ContactID, JalvaVel.SdlCache.ActiveUserID);
												}
											}
										}
										else
										{
											Boolean isAccom = false;
											if (tran.LevyID > 0)
											{
												foreach (BelraBex.SdhTransaction levyTran in tranArr2)
												{
													if (tran.LevySource_TransactionID == levyTran.TransactionID)
													{
														if (levyTran.ProductID > 0 && JalvaVel.SdlCache.IsAccommodation(levyTran.ProductID))
															isAccom = true;

														break;
													}
												}
											}

											if ((tran.ProductID > 0 && JalvaVel.SdlCache.IsAccommodation(tran.ProductID)) || isAccom)
											{
												if (mRes.ChargeMaster)
												{
													if (tran.ReservationID != mRes.GroupReservationFolio)
													{
														BelraBex.SdhTransaction newTran = tran;
														JalvaVel.SdlDB.DBServer.UpdateReservationID(ref newTran, mRes.GroupReservationFolio, -1, JalvaVel.SdlCache.ActiveUserID);
													}
												}
												else
												{
													if (tran.OriginalReservationID == res.ReservationID && tran.ReservationID != res.ReservationID)
													{
														BelraBex.SdhTransaction newTran = tran;
														JalvaVel.SdlDB.DBServer.UpdateReservationID(ref newTran, res.ReservationID, res.ContactID, JalvaVel.SdlCache.ActiveUserID);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Runs even when the group list is null, so the stored allocation setting always
			// follows mRes.ChargeMaster.
			JalvaVel.SdlDB.DBServer.ChangeReservationGroupAllocation(mRes.GroupReservationFolio, mRes.ChargeMaster);
		}

		/// <summary>
		/// checkOverCharge runs first so the user sees any date warnings before
		/// ChargeGroupReservations posts charges. That call uses the active terminal's generate
		/// settings and the reservation's arrival date.
		/// </summary>
		private void autoBill()
		{
			Cursor.Current = Cursors.WaitCursor;
			checkOverCharge();

			BelraBex.SdhTransactionGenerate Generate = JalvaVel.SdlDB.DBServer.LoadTransactionGenerate(JalvaVel.SdlCache.ActiveTerminal.TerminalNo);
			JalvaVel.SdlDB.DBServer.ChargeGroupReservations(ref Generate, mRes.GroupReservationFolio, mRes.ChargeMaster, JalvaVel.SdlCache.ActiveUserID, mRes.DateArrival);

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Asks CheckTransactionDates about each group member with a positive ID, which appends its
		/// messages to a shared list. All messages are then shown together in one box. Example: two
		/// messages "A" and "B" are shown as "A\nB\n". A null group list returns at once, without a
		/// wait cursor.
		/// </summary>
		private void checkOverCharge()
		{
			List<string> messageArr = null;
			List<BelraBex.SdhReservation> resArr = JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);

			if (resArr == null)
				return;

			Cursor.Current = Cursors.WaitCursor;

			for (Int32 i = 0; i < resArr.Count; i++)
			{
				if (resArr[i].ReservationID > 0)
					JalvaVel.SdlDB.DBServer.CheckTransactionDates(ref messageArr, resArr[i], JalvaVel.SdlCache.ActiveUserID, mRes.DateArrival);
			}

			if (messageArr != null && messageArr.Count > 0)
			{
				string message = "";
				foreach (string msg in messageArr)
				{
					message += msg + "\n";
				}

                MessageBox.Show(this, message, SBase.SdlResources.getValue("strTrans"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			Cursor.Current = Cursors.Default;
		}

        /// <summary>
        /// Passes the folio to the host; there is no permission check and no refresh afterwards.
        /// </summary>
        private void menuItemManageGroup_Click(object sender, EventArgs e)
        {
            if (callerManageGroupFunc == null)
                return;

            callerManageGroupFunc(mRes.GroupReservationFolio);
        }

        /// <summary>
        /// When PreventNonZeroCutCard is on, a positive balance blocks key cutting; a zero or
        /// credit balance is allowed. KeyCardProvider values 1 to 5 select one interface class
        /// each, and any other value issues no card. Any exception shows a generic error and is
        /// logged under the Reservation log type.
        /// </summary>
        private void menuItemKeyCard_Click(object sender, EventArgs e)
        {
            try
            {
                if (JalvaVel.SdlCache.Interfaces.PreventNonZeroCutCard &&
                    JalvaVel.SdlDB.DBServer.CalculateReservationBalance(mRes.ReservationID) > 0)
                {
                    MessageBox.Show("Guest must not have an outstanding balance on account. Please collect payment from guest before cutting the room key", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Boolean cardIssued = false;

                switch (JalvaVel.SdlCache.Interfaces.KeyCardProvider)
                {
                case 1:
                    cardIssued = SuhVingCardInterface.SuhSaltoCardInterface.CheckInGuest(mRes.ReservationID);
                    break;

                case 2:
                    cardIssued = SuhVingCardInterface.SuhVingCardInterface.CheckInGuest(mRes.ReservationID);
                    break;

                case 3:
                    cardIssued = SuhVingCardInterface.SuhAdelCardInterface.CheckInGuest(mRes.ReservationID);
                    break;

                case 4:
                    cardIssued = SuhVingCardInterface.Miwa.CheckInGuest(mRes.ReservationID);
                    break;

                case 5:
                    cardIssued = SuhVingCardInterface.HotelTronix.CheckInGuest(mRes.ReservationID);
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error cutting key card", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Reservation);
            }
        }
        
        /// <summary>
        /// Reached only when the constructor has removed both move sub-items, so the item itself is
        /// clickable; it runs the single-booking move.
        /// </summary>
        private void menuItemMoveRes_Click(object sender, EventArgs e)
        {
            menuItemMoveSingleRes_Click(sender, e);
        }

        /// <summary>
        /// The SMS form is given only the contact ID, without any reservation details.
        /// </summary>
        private void menuItemSMSGuest_Click(object sender, EventArgs e)
        {
            FennolioSendSMS frm = new FennolioSendSMS(mRes.ContactID);
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Sends to every reservation in the group; outside a group the click does nothing.
        /// </summary>
        private void menuItemSMSGroup_Click(object sender, EventArgs e)
        {
            if (mRes.GroupReservationFolio > 0)
            {
                FennolioSendSMS frm = new FennolioSendSMS(JalvaVel.SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio));
                frm.ShowDialog(this);
            }
        }
	}
}
