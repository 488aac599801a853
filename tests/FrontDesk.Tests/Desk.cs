extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelraBex;
using Server.Tests;
using static BelraBex.Enums;
using Client = JalvaVelClient::JalvaVel;

namespace FrontDesk.Tests
{
    /// <summary>
    /// A desk form run as the user meets it (FormRunner) with the desk client logged in (DeskFixture), and the setup the
    /// front desk's tests share.
    /// </summary>
    internal static class Desk
    {
        public static List<string> Run(ServerFixture pServer, Func<Form> pCreate, Action<Form> pDrive, Func<Form, bool> pDialog = null)
        {
            DeskClient.Tests.DeskFixture.Start(pServer);
            return DeskClient.Tests.FormRunner.Run(pCreate, pDrive, pDialog);
        }

        /// <summary>The controls of a type on a form, at any depth.</summary>
        public static IEnumerable<T> Find<T>(Control pParent) where T : Control
        {
            foreach (Control lChild in pParent.Controls)
            {
                if (lChild is T) yield return (T)lChild;
                foreach (T lDeeper in Find<T>(lChild)) yield return lDeeper;
            }
        }

        public static IEnumerable<TreeNode> Nodes(TreeNodeCollection pNodes)
        {
            foreach (TreeNode lNode in pNodes)
            {
                yield return lNode;
                foreach (TreeNode lDeeper in Nodes(lNode.Nodes)) yield return lDeeper;
            }
        }

        public static T Control<T>(Control pForm, string pName) where T : Control
        {
            return (T)pForm.Controls.Find(pName, true).Single();
        }

        /// <summary>A click on a control with no PerformClick (a grid cell, a list row): the control's own Click event.</summary>
        public static void Click(Control pControl)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pControl, new object[] { EventArgs.Empty });
        }

        /// <summary>A double click on a control (a tree's selected node): the control's own DoubleClick event.</summary>
        public static void DoubleClick(Control pControl)
        {
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pControl, new object[] { EventArgs.Empty });
        }

        /// <summary>A choice in a list made as the user makes it: the list's SelectionChangeCommitted event.</summary>
        public static void Commit(ComboBox pList)
        {
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pList, new object[] { EventArgs.Empty });
        }

        /// <summary>Lets the form thread run (timers, posted calls) until the condition holds, ten seconds at most.</summary>
        public static void Pump(Func<bool> pDone)
        {
            DateTime lUntil = DateTime.Now.AddSeconds(10);
            while (!pDone() && DateTime.Now < lUntil)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Picks an entry of the next shortcut menu shown on this thread, as the user's click does: Mono shows a
        /// ContextMenu in a window of its own (PopUpWindow) and runs its own loop until the menu closes, so a timer finds
        /// the window, hides it and clicks the entry.
        /// </summary>
        public static void PickFromMenu(string pText)
        {
            Type lHwnd = typeof(System.Windows.Forms.Control).Assembly.GetType("System.Windows.Forms.Hwnd");
            System.Windows.Forms.Timer lTimer = new System.Windows.Forms.Timer { Interval = 200 };
            lTimer.Tick += (s, e) =>
            {
                foreach (object lWindow in ((System.Collections.Hashtable)lHwnd.GetField("windows", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Values.Cast<object>().ToList())
                {
                    System.Windows.Forms.Control lPopup = System.Windows.Forms.Control.FromHandle((IntPtr)lHwnd.GetProperty("Handle").GetValue(lWindow));
                    if (lPopup == null || lPopup.GetType().Name != "PopUpWindow" || !lPopup.Visible) continue;
                    Menu lMenu = (Menu)lPopup.GetType().GetField("menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lPopup);
                    lTimer.Stop();
                    lPopup.Hide();
                    Items(lMenu).First(I => I.Text == pText).PerformClick();
                    return;
                }
            };
            lTimer.Start();
        }

        private static IEnumerable<MenuItem> Items(Menu pMenu)
        {
            foreach (MenuItem lItem in pMenu.MenuItems)
            {
                yield return lItem;
                foreach (MenuItem lDeeper in Items(lItem)) yield return lDeeper;
            }
        }

        /// <summary>A control by its form's field, for forms whose controls carry no name.</summary>
        public static T Field<T>(Control pForm, string pField) where T : Control
        {
            return (T)pForm.GetType().GetField(pField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pForm);
        }

        public static string Tag()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A room of its own (an accommodation type and its product) saved through the server, then the desk's cache reloaded.</summary>
        public static SdhProduct NewRoom(ServerFixture pServer)
        {
            return NewProduct(pServer, ProductTypeTypes.IsAccommodation, "Room " + Tag(), 100m);
        }

        /// <summary>A product in a category (product type) of its own saved through the server, then the desk's cache reloaded.</summary>
        public static SdhProduct NewProduct(ServerFixture pServer, ProductTypeTypes pKind, string pName, decimal pPrice)
        {
            SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = pKind, Name = pName + " type", IsActive = true, MaxPax = 2 };
            if (!pServer.Server.SaveProductType(ref lType)) throw new Exception("product type not saved");
            SdhProduct lProduct = new SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = pName, IsActive = true, Price = pPrice };
            if (!pServer.Server.SaveProduct(ref lProduct)) throw new Exception("product not saved");
            // as the product setup forms do after a save: the server's product lists, then the desk's, load again
            pServer.Server.ResetProductCache();
            new Client.SdlCache(false);
            return lProduct;
        }

        /// <summary>A second room of pRoom's type, the type priced at the venue's default rate for pMonths months from this month, then the caches reloaded.</summary>
        public static SdhProduct SecondRoom(ServerFixture pServer, SdhProduct pRoom, int pMonths)
        {
            SdhProduct lOther = new SdhProduct { ProductTypeID = pRoom.ProductTypeID, VenueID = 1, Name = "Room " + Tag(), IsActive = true, Price = 100m };
            if (!pServer.Server.SaveProduct(ref lOther)) throw new Exception("product not saved");
            pServer.Server.UpdateProductMonthRate(-1, pRoom.ProductTypeID, pServer.Server.GetActiveVenue().DefaultRateNameID, pMonths, 100m);
            pServer.Server.ResetProductCache();
            new Client.SdlCache(false);
            return lOther;
        }

        public static int NewContact(ServerFixture pServer, string pFirst, string pLast)
        {
            SdlContact lContact = pServer.Server.LoadContact(-1);
            lContact.Firstname = pFirst;
            lContact.Lastname = pLast;
            if (!pServer.Server.SaveContact(ref lContact, 1)) throw new Exception("contact not saved");
            return lContact.ContactID;
        }

        /// <summary>A charge on the guest's side of a folio, saved as the charge form saves its rows.</summary>
        public static SdhTransaction NewCharge(ServerFixture pServer, SdhReservation pRes, decimal pAmount)
        {
            SdhTransaction lTran = pServer.Server.LoadTransaction(TransactionTypes.Charge);
            lTran.ReservationID = pRes.ReservationID;
            lTran.ContactID = pRes.ContactID;
            lTran.AccountID = -1;
            lTran.ProductID = pRes.ProductID;
            lTran.Amount = pAmount;
            lTran.Quantity = 1;
            lTran.DateEffective = pRes.DateArrival;
            lTran.Comments = "Accommodation";
            if (!pServer.Server.SaveNewTransaction(ref lTran, -1, pRes.ReservationID, lTran.ProductID, -1, false, 1)) throw new Exception("charge not saved");
            return lTran;
        }

        /// <summary>A one-room stay for a guest, saved as the quick booking saves it.</summary>
        public static SdhReservation NewStay(ServerFixture pServer, int pRoomID, int pContactID, DateTime pArrival, int pNights)
        {
            SdhReservation lRes = pServer.Server.LoadReservation();
            lRes.VenueID = 1;
            lRes.ProductID = pRoomID;
            lRes.ContactID = pContactID;
            lRes.DateArrival = pArrival;
            lRes.DateDeparture = pArrival.AddDays(pNights);
            lRes.Adults = 2;
            lRes.RateNameID = -1;
            lRes.CustomRateID = -1;
            lRes.Contacts = null;
            if (!pServer.Server.SaveReservation(ref lRes, 1)) throw new Exception("reservation not saved");
            return lRes;
        }
    }
}
