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
    /// A desk form run as the user meets it: on its own STA thread with a message loop, the desk client logged in
    /// (DeskFixture). Message boxes the code pops are read and answered (Yes where asked, else closed); other dialogs go
    /// to the test's handler. The window closes once the test's actions return.
    /// </summary>
    internal static class Desk
    {
        public static List<string> Run(ServerFixture pServer, Func<Form> pCreate, Action<Form> pDrive, Func<Form, bool> pDialog = null)
        {
            DeskClient.Tests.DeskFixture.Start(pServer);
            List<string> lMessages = new List<string>(), lUnknown = new List<string>();
            Exception lError = null;
            Thread lThread = new Thread(() =>
            {
                ThreadExceptionEventHandler lOnError = (s, e) => { if (lError == null) lError = e.Exception; };
                Application.ThreadException += lOnError;
                System.Windows.Forms.Timer lTimer = null;
                try
                {
                    Form lMain = pCreate();
                    List<Form> lAnswered = new List<Form>();
                    lTimer = new System.Windows.Forms.Timer { Interval = 300 };
                    lTimer.Tick += (s, e) =>
                    {
                        // a failure in a dialog's handling: close every window, so the test reports it at once
                        if (lError != null)
                        {
                            foreach (Form lOpen in Application.OpenForms.Cast<Form>().Reverse().ToList()) lOpen.Close();
                            return;
                        }
                        foreach (Form lBox in Application.OpenForms.Cast<Form>().Where(F => F != lMain && F.Visible && !lAnswered.Contains(F)).ToList())
                        {
                            FieldInfo lText = lBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            if (lText != null)
                            {
                                lAnswered.Add(lBox);
                                lMessages.Add((string)lText.GetValue(lBox));
                                Button lYes = Find<Button>(lBox).FirstOrDefault(B => B.Text.Replace("&", "") == "Yes");
                                if (lYes != null) lYes.PerformClick(); else lBox.Close();
                            }
                            else if (pDialog != null && pDialog(lBox))
                                lAnswered.Add(lBox);
                            else if (!lUnknown.Contains(lBox.Name)) lUnknown.Add(lBox.Name);
                        }
                    };
                    lMain.Shown += (s, e) => lMain.BeginInvoke(new Action(() =>
                    {
                        try { pDrive(lMain); }
                        catch (Exception ex) { if (lError == null) lError = ex; }
                        if (!lMain.IsDisposed) lMain.Close();
                    }));
                    lTimer.Start();
                    Application.Run(lMain);
                }
                catch (Exception ex)
                {
                    if (lError == null) lError = ex;
                }
                finally
                {
                    if (lTimer != null) lTimer.Dispose();
                    Application.ThreadException -= lOnError;
                }
            });
            lThread.SetApartmentState(ApartmentState.STA);
            lThread.Start();
            if (!lThread.Join(TimeSpan.FromMinutes(2))) throw new TimeoutException("the form did not close; messages: " + string.Join(" | ", lMessages) + "; unknown: " + string.Join(", ", lUnknown) + "; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(F => F.Name)) + "; " + lError);
            if (lError != null) throw new Exception("the form failed; messages: " + string.Join(" | ", lMessages), lError);
            return lMessages;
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
