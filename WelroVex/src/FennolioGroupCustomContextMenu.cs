/*
 * Builds a pop-up menu of actions for the reservations selected in a group view, shows it as soon
 * as it is constructed, and carries out whichever item is clicked. The constructor enables items
 * from the selection count and the lock state of the first selected reservation. Each click
 * handler loads the first selected reservation and its contact through setSelectedResContact. It
 * then either does the database work itself (changing the guest, making a master, removing from
 * the group) or passes reservation IDs to static event subscribers (open, move, cancel, change
 * dates, remove from calendar). Handlers that raise an event return early when it has no
 * subscribers, and several handlers finish by raising the refresh event so the host can redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using LANREVO;

namespace WelroVex
{
    using SdlContact = BelraBex.SdlContact;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
  public class FennolioGroupCustomContextMenu : UserControl
  {
    /// <summary>
    /// Reservation IDs of the selected rows, holding the caller's list object. Handlers take
    /// element 0 as the reservation acted on, and some pass the whole list on. When the list is
    /// null or empty the menu is never shown, so the handlers can rely on at least one entry.
    /// </summary>
    private List<int> mSelectedRows = null;
    /// <summary>
    /// Group ID sent by performRefresh(). It stays -1 when the database is inactive, because the
    /// constructor returns before assigning it.
    /// </summary>
    private int mGroupID = -1;

    #region Initializers

    /// <summary>
    /// Creating an instance is what pops the menu up: control and pos are the owner and position
    /// passed straight to Show.
    /// </summary>
    public FennolioGroupCustomContextMenu(int pGroupID, List<int> selectedRows, Control control, Point pos)
    {
      InitializeComponent();

      // Without an active database the control is built, but nothing is stored and no menu
      // appears.
      if (!SdlDB.Active)
        return;

      mGroupID = pGroupID;
      mSelectedRows = selectedRows;

      if (mSelectedRows != null && mSelectedRows.Count > 0)
      {
        // The caption chosen here is also what menuItemCancelRes_Click reads to decide between
        // cancelling one reservation and cancelling the whole list.
        if (mSelectedRows.Count == 1)
          menuItemCancelRes.Text = "Cancel";
        else
          menuItemCancelRes.Text = "Cancel Selected";

        // Single-reservation actions need exactly one row. With 3 rows selected, these four items
        // are disabled and Change Dates is enabled; with 1 row it is the other way round.
        menuItemOpenRes.Enabled = menuItemGuestName.Enabled = menuItemMakeMaster.Enabled = menuItemMoveRes.Enabled = mSelectedRows.Count == 1;
        menuItemChangeDates.Enabled = mSelectedRows.Count > 1;

        SdhReservation res = null;
        SdlContact contact = null;
        // Only the first selected reservation is checked for the lock, so with several rows the
        // state of the others does not affect the items.
        setSelectedResContact(mSelectedRows[0], out res, out contact);

        // A locked reservation leaves both group-removal and unallocation disabled; the Remove
        // from group handler repeats the lock check itself.
        if (SdlCache.IsLockedByCRS(res))
          menuItemRemoveFromGroup.Enabled = menuItemRemoveCalendar.Enabled = false;

        ReserContextMenu.Show(control, pos);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Adds the items in display order and wires every non-separator item to its Click handler.
    /// Each Index matches the item's position in the array, and items whose text is "-" are
    /// separators. Edit Guest is configured last but sits at index 1.
    /// </summary>
    private void InitializeComponent()
    {
      ReserContextMenu = new ContextMenu();

      menuItemOpenRes = new MenuItem();
      menuItemGuestName = new MenuItem();
      menuItemGuestEdit = new MenuItem();

      menuItem2 = new MenuItem();

      menuItemChangeDates = new MenuItem();
      menuItemRemoveCalendar = new MenuItem();

      menuItem3 = new MenuItem();

      menuItemMoveRes = new MenuItem();
      menuItemRemoveFromGroup = new MenuItem();
      menuItemMakeMaster = new MenuItem();

      menuItem4 = new MenuItem();

      menuItemCancelRes = new MenuItem();

      this.SuspendLayout();

      ReserContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                    menuItemOpenRes,
                    menuItemGuestEdit,
                    menuItemGuestName,
                    menuItem2,
                    menuItemChangeDates,
                    menuItemRemoveCalendar,
                    menuItem3,
                    menuItemMoveRes,
                    menuItemRemoveFromGroup,
                    menuItemMakeMaster,
                    menuItem4,
                    menuItemCancelRes});

      menuItemOpenRes.Index = 0;
      menuItemOpenRes.Text = "Open Reservation"; 
      menuItemOpenRes.Click += new System.EventHandler(this.menuItemOpenRes_Click);

      menuItemGuestName.Index = 2;
      menuItemGuestName.Text = "Change Guest";
      menuItemGuestName.Click += new System.EventHandler(this.menuItemGuestName_Click);

      menuItem2.Index = 3;
      menuItem2.Text = "-";

      menuItemChangeDates.Index = 4;
      menuItemChangeDates.Text = "Change Dates";
      menuItemChangeDates.Click += new System.EventHandler(this.menuItemChangeDates_Click);

      menuItemRemoveCalendar.Index = 5;
      menuItemRemoveCalendar.Text = "Remove from calendar (unallocated)";
      menuItemRemoveCalendar.Click += new System.EventHandler(this.menuItemRemoveCalendar_Click);

      menuItem3.Index = 6;
      menuItem3.Text = "-";

      menuItemMoveRes.Index = 7;
      menuItemMoveRes.Text = "Move Reservation";
      menuItemMoveRes.Click += new System.EventHandler(this.menuItemMoveRes_Click);

      menuItemRemoveFromGroup.Index = 8;
      menuItemRemoveFromGroup.Text = "Remove from group";
      menuItemRemoveFromGroup.Click += new System.EventHandler(this.menuItemRemoveFromGroup_Click);

      menuItemMakeMaster.Index = 9;
      menuItemMakeMaster.Text = "Make this the Master Room";
      menuItemMakeMaster.Click += new System.EventHandler(this.menuItemMakeMaster_Click);

      menuItem4.Index = 10;
      menuItem4.Text = "-";

      menuItemCancelRes.Index = 11;
      menuItemCancelRes.Text = "Cancel";
      menuItemCancelRes.Click += new System.EventHandler(this.menuItemCancelRes_Click);

      menuItemGuestEdit.Index = 1;
      menuItemGuestEdit.Text = "Edit Guest";
      menuItemGuestEdit.Click += new System.EventHandler(this.menuItemGuestEdit_Click);

      this.Name = "FennolioGroupCustomContextMenu";
      this.Size = new System.Drawing.Size(50, 590);

      this.ResumeLayout(false);

    }

    private System.ComponentModel.Container components = null;
    /// <summary>
    /// The menu the constructor shows; the MenuItem fields below are its entries.
    /// </summary>
    private ContextMenu ReserContextMenu;
    private MenuItem menuItemGuestName;
    private MenuItem menuItem3;
    private MenuItem menuItemMakeMaster;
    private MenuItem menuItem4;
    private MenuItem menuItemOpenRes;
    private MenuItem menuItemCancelRes;
    private MenuItem menuItemMoveRes;
    private MenuItem menuItemRemoveFromGroup;
    private MenuItem menuItemRemoveCalendar;
    private MenuItem menuItem2;
    private MenuItem menuItemGuestEdit;
    private MenuItem menuItemChangeDates;
    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Each delegate has a private static event and a public add/remove wrapper whose name ends in
    /// 1. Subscribers stay attached after a menu instance is gone, until they remove themselves.
    /// </summary>
    public delegate void openResFunc(int reservationID);
    private static event openResFunc callerOpenResFunc;
    /// <summary>
    /// Subscribers are combined; the events are shared by all instances because the fields are static.
    /// </summary>
    public static event openResFunc callerOpenResFunc1 { add { callerOpenResFunc += value; } remove { callerOpenResFunc -= value; } }

    /// <summary>
    /// performRefresh passes mGroupID here, while the make-master handler passes the new master's
    /// reservation ID or -1.
    /// </summary>
    public delegate void refreshFunc(int groupResID);
    private static event refreshFunc callerRefreshFunc;
    public static event refreshFunc callerRefreshFunc1 { add { callerRefreshFunc += value; } remove { callerRefreshFunc -= value; } }

    public delegate void moveBookingFunc(int reservationID);
    private static event moveBookingFunc callerMoveBookingFunc;
    public static event moveBookingFunc callerMoveBookingFunc1 { add { callerMoveBookingFunc += value; } remove { callerMoveBookingFunc -= value; } }

    /// <summary>
    /// Cancel-selected, change-dates and remove-booking receive the whole selection list; the other
    /// events receive one reservation ID.
    /// </summary>
    public delegate void cancelSelectedFunc(List<int> resers);
    private static event cancelSelectedFunc callerCancelSelectedFunc;
    public static event cancelSelectedFunc callerCancelSelectedFunc1 { add { callerCancelSelectedFunc += value; } remove { callerCancelSelectedFunc -= value; } }

    public delegate void cancelResFunc(int reservationID);
    private static event cancelResFunc callerCancelResFunc;
    public static event cancelResFunc callerCancelResFunc1 { add { callerCancelResFunc += value; } remove { callerCancelResFunc -= value; } }

    public delegate void changeDatesFunc(List<int> resers);
    private static event changeDatesFunc callerChangeDatesFunc;
    public static event changeDatesFunc callerChangeDatesFunc1 { add { callerChangeDatesFunc += value; } remove { callerChangeDatesFunc -= value; } }

    public delegate void removeBookingFunc(List<int> resers);
    private static event removeBookingFunc callerRemoveBookingFunc;
    public static event removeBookingFunc callerRemoveBookingFunc1 { add { callerRemoveBookingFunc += value; } remove { callerRemoveBookingFunc -= value; } }

    /// <summary>
    /// The ID arrives as object and is unboxed with an int cast, so anything other than a boxed int
    /// throws InvalidCastException. The contact is looked up by the loaded reservation's ContactID,
    /// so a null reservation would throw before the contact is loaded.
    /// </summary>
    private void setSelectedResContact(object pResID, out SdhReservation pRes, out SdlContact pContact)
    {
      pRes = SdlDB.DBServer.LoadReservation1((int)pResID);
      pContact = SdlDB.DBServer.LoadContact(pRes.ContactID);
    }

    private void performRefresh()
    {
      performRefresh(mGroupID);
    }

    /// <summary>
    /// Does nothing when the refresh event has no subscribers.
    /// </summary>
    private void performRefresh(int pGroupID)
    {
      if (callerRefreshFunc == null) return;
      callerRefreshFunc(pGroupID);
    }

    /// <summary>
    /// Before a reservation leaves its group, this moves back to it each uninvoiced transaction
    /// that originated on it but now sits on another reservation. For a grouped reservation the
    /// search covers the group folio (flag true); otherwise it covers its own ID. For example, when
    /// removing 42, a transaction with OriginalReservationID 42 and ReservationID 10 moves to 42.
    /// One already on 42, or one that is invoiced, stays put.
    /// </summary>
    private void transferResTrans(SdhReservation pRes)
    {
      List<SdhTransaction> trans = null;
      SdhTransaction t = SdlDB.DBServer.LoadTransaction(BelraBex.Enums.TransactionTypes.NONE);
      if (pRes.GroupReservationFolio > 0)
        trans = SdlDB.DBServer.GetReservationGroupTransactions(t, pRes.GroupReservationFolio, true);
      else
        trans = SdlDB.DBServer.GetReservationGroupTransactions(t, pRes.ReservationID, false);
      if (trans != null)
      {
        for (int i = 0; i < trans.Count; i++)
        {
          if (trans[i].ReservationID != pRes.ReservationID && trans[i].OriginalReservationID == pRes.ReservationID && !SdlDB.DBServer.IsInvoiced(trans[i].TransactionID))
            SdlDB.DBServer.TransferTransactions(trans[i].TransactionID, pRes.ReservationID, SdlCache.ActiveUserID);
        }
      }
    }

    /// <summary>
    /// Re-points the group's uninvoiced charges according to pRes.ChargeMaster, then stores that
    /// mode for the folio. With ChargeMaster set, each member's transactions are loaded and
    /// qualifying ones move to the folio with contact -1. Otherwise the folio's transactions are
    /// loaded once, and each qualifying one returns to the member named by its
    /// OriginalReservationID, together with that member's contact.
    /// </summary>
    private void doAllocation(SdhReservation pRes)
    {
      bool AskCancelInv = false;
      SdhInvoice inv = SdlDB.DBServer.LoadInvoice();
      List<SdhReservation> reservations = SdlDB.DBServer.GetGroupReservations(pRes.GroupReservationFolio);
      SdhTransaction t = SdlDB.DBServer.LoadTransaction(BelraBex.Enums.TransactionTypes.NONE);
      List<SdhTransaction> trans = null;
      if (!pRes.ChargeMaster)
        trans = SdlDB.DBServer.GetReservationGroupTransactions(t, pRes.GroupReservationFolio, false);

      if (reservations != null)
      {
        foreach (SdhReservation r in reservations)
        {
          // Reset for each member so that only the current member's invoice can trigger the
          // prompt.
          AskCancelInv = false;

          if (pRes.ChargeMaster)
          {
            trans = SdlDB.DBServer.GetReservationGroupTransactions(t, r.ReservationID, false);
            if (SdlDB.DBServer.GetInvoiceIDOnReservation(r.ReservationID, false) > 0)
              AskCancelInv = true;
          }
          else
          {
            if (SdlDB.DBServer.GetInvoiceIDOnReservation(pRes.ReservationID, false) > 0)
              AskCancelInv = true;
          }

          // Only a Yes answer cancels the invoice. With No, the loop still runs below, but only
          // transactions that are not invoiced are moved.
          if (AskCancelInv && MessageBox.Show(this, SdlResources.getValue("strTransInvCancel"), SdlResources.getValue("strTransRespons"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
          {
            if (pRes.ChargeMaster)
              SdlDB.DBServer.CancelReservationInvoice(inv, r.ReservationID, SdlCache.ActiveUserID);
            else
              SdlDB.DBServer.CancelReservationInvoice(inv, pRes.ReservationID, SdlCache.ActiveUserID);
          }

          if (trans != null)
          {
            foreach (SdhTransaction tr in trans)
            {
              SdhTransaction tran = tr;
              // Only levies, package lines, expense entries, and accommodation or conference
              // products are considered, and invoiced ones are left in place.
              if (tr.LevyID > 0 || tr.PackageID > 0 || tr.ExpenseTypeID > 0 || SdlCache.IsAccommodation(tr.ProductID) || SdlCache.IsConference(tr.ProductID))
              {
                if (!SdlDB.DBServer.IsInvoiced(tr.TransactionID))
                {
                  // Expense type 2 entries move regardless of payment type; all other entries move
                  // only when they are neither payments nor expenses.
                  if (tr.ExpenseTypeID > 0 && tr.ExpenseTypeID == 2)//transactions.ExpenseTypeID == 2
                  {
                    if (pRes.ChargeMaster)
                    {
                      // The same rule applies in all three branches. In master mode, a charge
                      // already on the folio stays. In member mode, only charges that originated
                      // on r and are not already on r move back to it.
                      if (tr.ReservationID != pRes.GroupReservationFolio)
                        SdlDB.DBServer.UpdateReservationID(ref tran, pRes.GroupReservationFolio, -1, SdlCache.ActiveUserID);
                    }
                    else
                    {
                      if (tr.OriginalReservationID == r.ReservationID && tr.ReservationID != r.ReservationID)
                        SdlDB.DBServer.UpdateReservationID(ref tran, r.ReservationID, r.ContactID, SdlCache.ActiveUserID);
                    }
                  }
                  else if (tr.PaymentTypeID <= 0 && tr.ExpenseTypeID <= 0)
                  {
                    if (tr.PackageID > 0 && tr.ProductID > 0)
                    {
                      if (pRes.ChargeMaster)
                      {
                        if (tr.ReservationID != pRes.GroupReservationFolio)
                          SdlDB.DBServer.UpdateReservationID(ref tran, pRes.GroupReservationFolio, -1, SdlCache.ActiveUserID);
                      }
                      else
                      {
                        if (tr.OriginalReservationID == r.ReservationID && tr.ReservationID != r.ReservationID)
                          SdlDB.DBServer.UpdateReservationID(ref tran, r.ReservationID, r.ContactID, SdlCache.ActiveUserID);
                      }
                    }
                    else if (tr.ProductID > 0 && SdlCache.IsAccommodation(tr.ProductID) || tr.LevyID > 0)
                    {
                      if (pRes.ChargeMaster)
                      {
                        if (tr.ReservationID != pRes.GroupReservationFolio)
                          SdlDB.DBServer.UpdateReservationID(ref tran, pRes.GroupReservationFolio, -1, SdlCache.ActiveUserID);
                      }
                      else
                      {
                        if (tr.OriginalReservationID == r.ReservationID && tr.ReservationID != r.ReservationID)
                          SdlDB.DBServer.UpdateReservationID(ref tran, r.ReservationID, r.ContactID, SdlCache.ActiveUserID);
                      }
                    }
                  }
                }
              }
            }//transactions foreach
          }
        }//reservations foreach
      }

      // Runs after the loop, so the mode is recorded only once the transactions have been moved.
      SdlDB.DBServer.ChangeReservationGroupAllocation(pRes.GroupReservationFolio, pRes.ChargeMaster);
    }

    #region Events

    /// <summary>
    /// Lets the user pick a different contact for the single selected reservation. If the contact's
    /// last name equals the group name, the search opens blank instead of prefilled. A CustID above
    /// zero means a contact was chosen.
    /// </summary>
    private void menuItemGuestName_Click(System.Object sender, System.EventArgs e)
    {
      SdhReservation res = null;
      SdlContact contact = null;

      setSelectedResContact(mSelectedRows[0], out res, out contact);

      string firstName = contact.Firstname;
      string lastName = contact.Lastname;
      if (lastName == res.GroupName)
      {
        firstName = "";
        lastName = "";
      }

      SuhSearchContactForm f = new SuhSearchContactForm(firstName, lastName);
      f.ShowDialog(this);
      if (f.CustID > 0)
      {
        if (res.ContactID != f.CustID)
        {
          SdlDB.DBServer.AddActivity("Contact changed from " + SdlDB.DBServer.GetContactNameSurname(res.ContactID) + " to " + SdlDB.DBServer.GetContactNameSurname(f.CustID),
            BelraBex.Enums.ActivityCategory.Reservations, res.ReservationID, SdlCache.ActiveUserID);
        }

        // The change is refused while transactions are invoiced on the bill account; the refresh
        // below runs in either case.
        if (SdlDB.DBServer.TransactionInvoicedOnBillAccount(res.ReservationID, res.OtherAccID, res.ContactID))
        {
          MessageBox.Show(SdlResources.getValue("strTransactionP1") + "\n" + SdlResources.getValue("strTransactionP2"),
            SdlResources.getValue("strTransInvoiced"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
          SdlDB.DBServer.ChangeContact(ref res, res.ContactID, f.CustID, SdlCache.ActiveUserID);
          SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID);
          contact = SdlDB.DBServer.LoadContact(res.ContactID);
        }
      }
      performRefresh();
    }

    /// <summary>
    /// The permission check comes first, and the handler returns before loading anything if no one
    /// listens for open requests.
    /// </summary>
    private void menuItemOpenRes_Click(System.Object sender, System.EventArgs e)
    {
      if (!SdlCache.ActiveUserMayExecute((int)BelraBex.Enums.ElementTypes.Reservation_Reservation, this))
        return;

      if (callerOpenResFunc == null) return;
      SdhReservation res = null;
      SdlContact contact = null;

      setSelectedResContact(mSelectedRows[0], out res, out contact);
      callerOpenResFunc(res.ReservationID);
      performRefresh();
    }

    /// <summary>
    /// Makes the selected reservation the group's folio by pointing every member's
    /// GroupReservationFolio at it. For example, with folio 10 and members 10, 11 and 12, choosing
    /// 12 sets all three to 12. When charges go to the master, doAllocation then moves them onto
    /// it.
    /// </summary>
    private void menuItemMakeMaster_Click(System.Object sender, System.EventArgs e)
    {
      if (!SdlCache.ActiveUserMayExecute((int)BelraBex.Enums.ElementTypes.Reservation_MakeMaster, this))
        return;

      int groupID = -1;
      SdhReservation res = null;
      SdlContact contact = null;

      setSelectedResContact(mSelectedRows[0], out res, out contact);

      if (SdlCache.IsLockedByCRS(res))
      {
        MessageBox.Show(this, SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      if (res.ReservationID != res.GroupReservationFolio)
      {
        groupID = res.ReservationID;
        List<SdhReservation> groupReservations = SdlDB.DBServer.GetGroupReservations(res.GroupReservationFolio);
        if (groupReservations != null)
        {
          int i;

          for (i = 0; i < groupReservations.Count; i++)
          {
            SdhReservation r = groupReservations[i];
            r.GroupReservationFolio = res.ReservationID;
            SdlDB.DBServer.SaveReservation(ref r, SdlCache.ActiveUserID);
          }

          // res is updated before doAllocation runs, because doAllocation reads
          // res.GroupReservationFolio to find the group and to choose the target for the charges.
          res.GroupReservationFolio = res.ReservationID;
          SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID);
          if (res.ChargeMaster)
            doAllocation(res);
        }
        else
          MessageBox.Show(this, SdlResources.getValue("strErrLoadGroupRes"), SdlResources.getValue("strGroup"), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      else
        MessageBox.Show(this, SdlResources.getValue("strResGroupMast"), SdlResources.getValue("strMastRoom"), MessageBoxButtons.OK, MessageBoxIcon.Information);

      // Refreshes with groupID rather than mGroupID. That is the new folio ID after a change, or
      // -1 when the reservation was already master or the group failed to load.
      performRefresh(groupID);
    }

    /// <summary>
    /// The guest count, lock and conference checks look only at the first selection; the master,
    /// invoice and transaction checks then run for each selected reservation.
    /// </summary>
    private void menuItemRemoveFromGroup_Click(System.Object sender, System.EventArgs e)
    {
      if (!SdlCache.ActiveUserMayExecute((int)BelraBex.Enums.ElementTypes.Reservation_RemoveFromGroup, this))
        return;

      SdhReservation res = null;
      SdlContact contact = null;

      setSelectedResContact(mSelectedRows[0], out res, out contact);
      // A reservation with zero adults and zero children in all three child counts is rejected
      // outright.
      if (res.Adults == 0 && res.Child1 == 0 && res.Child2 == 0 && res.Child3 == 0)
      {
        MessageBox.Show(this, SdlResources.getValue("strNoOfAdults"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      if (SdlCache.IsLockedByCRS(res))
      {
        MessageBox.Show(this, SdlResources.getValue("strCRSDisabled"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      if (SdlDB.DBServer.IsDisableRemoveFromGroup(res.ConfResID))
      {
        MessageBox.Show(this, SdlResources.getValue("strResLockConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      if (mSelectedRows != null && mSelectedRows.Count > 0)
      {
        res = null;
        contact = null;

        foreach (int resID in mSelectedRows)
        {
          setSelectedResContact(resID, out res, out contact);

          // A master cannot leave while the group has more than one product. The handler returns
          // at once, so reservations earlier in the list stay removed and no refresh runs.
          if (res.ReservationID == res.GroupReservationFolio)
          {
            List<int> products = SdlDB.DBServer.GetGroupProducts(res.GroupReservationFolio);
            if (products != null && products.Count > 1)
            {
              MessageBox.Show(this, SdlResources.getValue("strCantRemoveMast"), SdlResources.getValue("strRemoveFromGroup"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
              return;
            }
          }

          SdlDB.DBServer.LoadInvoice();
          // Only a reservation with neither an invoice nor any invoiced transaction is detached.
          // Others get a warning, and the loop continues with the next one.
          if (SdlDB.DBServer.GetInvoiceIDOnReservation(res.ReservationID, false) <= 0)
          {
            if (!SdlDB.DBServer.IsReservationTransactionInvoiced(res))
            {
              // Transactions are transferred while res still carries its folio, because
              // transferResTrans uses GroupReservationFolio to choose which transactions to
              // search. Clearing the folio first would limit that search to its own ID.
              transferResTrans(res);
              res.GroupName = "";
              res.GroupReservationFolio = -1;
              SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID);
            }
            else
              MessageBox.Show(this, SdlResources.getValue("strTransCancInv"), SdlResources.getValue("strRemoveFromGroup"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          else
            MessageBox.Show(this, SdlResources.getValue("strCancInv"), SdlResources.getValue("strRemoveFromGroup"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        performRefresh();
      }
    }

    /// <summary>
    /// Checks the conference lock on the first selection, then uses the item caption set in the
    /// constructor to choose single or multiple cancellation.
    /// </summary>
    private void menuItemCancelRes_Click(System.Object sender, System.EventArgs e)
    {
      SdhReservation res = null;
      SdlContact contact = null;

      setSelectedResContact(mSelectedRows[0], out res, out contact);

      if (SdlDB.DBServer.IsDisableCancelRooms(res.ConfResID))
      {
        MessageBox.Show(this, SdlResources.getValue("strResLockConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      if (menuItemCancelRes.Text == "Cancel Selected")
      {
        if (callerCancelSelectedFunc == null) return;
        callerCancelSelectedFunc(mSelectedRows);
      }
      else if (menuItemCancelRes.Text == "Cancel")
      {
        if (callerCancelResFunc == null) return;
        callerCancelResFunc(mSelectedRows[0]);
      }

      performRefresh();
    }

    /// <summary>
    /// Returns when no one handles moves, and also refuses when the room is locked. No refresh
    /// follows here.
    /// </summary>
    private void menuItemMoveRes_Click(System.Object sender, System.EventArgs e)
    {
      if (callerMoveBookingFunc == null) return;

      SdhReservation res = null;
      SdlContact contact = null;

      setSelectedResContact(mSelectedRows[0], out res, out contact);

      if (SdlDB.DBServer.IsRoomLocked(res.ConfResID))
      {
        MessageBox.Show(this, SdlResources.getValue("strResLockConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      callerMoveBookingFunc(mSelectedRows[0]);
    }

    /// <summary>
    /// Hands the whole selection to subscribers without any check here; the constructor disables
    /// this item when the first reservation is locked.
    /// </summary>
    private void menuItemRemoveCalendar_Click(System.Object sender, System.EventArgs e)
    {
      if (callerRemoveBookingFunc == null) return;
      callerRemoveBookingFunc(mSelectedRows);
    }

    /// <summary>
    /// Only the first reservation's conference date lock is checked before the whole list is passed
    /// on.
    /// </summary>
    private void menuItemChangeDates_Click(System.Object sender, System.EventArgs e)
    {
      if (callerChangeDatesFunc == null) return;

      SdhReservation res = null;
      SdlContact contact = null;

      setSelectedResContact(mSelectedRows[0], out res, out contact);

      if (SdlDB.DBServer.IsDatesLockedFromConferences(res.ConfResID))
      {
        MessageBox.Show(this, SdlResources.getValue("strResLockConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      callerChangeDatesFunc(mSelectedRows);
    }

    /// <summary>
    /// Opens the contact editor for the first selected reservation's contact. It ends silently when
    /// there is no contact or its ID is not positive, and refreshes once the dialog closes.
    /// </summary>
    private void menuItemGuestEdit_Click(System.Object sender, System.EventArgs e)
    {
      SdhReservation res = null;
      SdlContact contact = null;

      setSelectedResContact(mSelectedRows[0], out res, out contact);

      if (contact == null || contact.ContactID <= 0) return;

      SuhContact f = new SuhContact(contact.ContactID);
      f.ShowDialog(this);

      performRefresh();
    }

    #endregion

    #endregion
  }
}
