/*
 * Drives the front desk's forms end to end against the server program, as a user would. Each test
 * builds its own data through the Desk helpers (rooms, guests, stays, charges), and tagged names
 * and fresh ids keep its rows apart from those of other tests. Desk.Run then opens a form with one
 * lambda acting as the user and another answering the dialogs the form opens. The outcome is read
 * back from the server after the run. All tests share one ServerFixture through the xUnit "Server"
 * collection, so they run one after another against the same data, and every lookup filters by ids
 * this test made.
 */
extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using Server.Tests;
using WelroVex;
using Xunit;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace FrontDesk.Tests
{
    /// <summary>The front desk's jobs through the desk client's own forms against the server program.</summary>
    [Collection("Server")]
    public class FrontDeskTests
    {
        /// <summary>
        /// The shared server, handed in by the collection. Data saved by one test is still there
        /// for the next, so nothing here assumes an empty database.
        /// </summary>
        private readonly ServerFixture mFixture;

        /// <summary>
        /// xUnit passes the collection's fixture to each test instance. Starting the desk client
        /// here means the server calls in a test body, made before any Desk.Run, already have a
        /// logged-in desk behind them.
        /// </summary>
        public FrontDeskTests(ServerFixture pFixture)
        {
            mFixture = pFixture;
            DeskClient.Tests.DeskFixture.Start(pFixture);
        }

        /// <summary>
        /// The booking's id reaches the test only through QuickBook's static callerOpenResFunc
        /// callback. The test hooks a handler to catch that id and then checks, on the server, what
        /// was stored under it.
        /// </summary>
        [Fact]
        public void A_quick_booking_of_a_free_room_for_a_new_guest_is_saved()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            // The tag makes the surname unique, so the contact checked at the end can only be the
            // one typed into the guest search.
            string lSurname = "Quick " + Desk.Tag();
            // This stays -1 if the form never calls back. The loads after the finally then run
            // against reservation -1 and the checks fail there.
            int lResID = -1;
            QuickBook.openResFunc lOpened = (pResID, pGroup) => lResID = pResID;
            // callerOpenResFunc is static, so the handler outlives this form. It is removed in the
            // finally; left attached, any later QuickBook booking would still write into this
            // test's variable.
            QuickBook.callerOpenResFunc += lOpened;
            try
            {
                // Run returns the texts collected while the form ran. The booking's confirmation
                // has to be among them.
                var lMessages = Desk.Run(mFixture, () => new QuickBook(), F =>
                {
                    // no named rate yet: a custom rate per room; then one room of the new type (the Qty column) and save
                    Desk.Control<Button>(F, "buttonCustom").PerformClick();
                    // A DataGrid has no row count of its own. The count comes from the
                    // CurrencyManager its BindingContext keeps for the grid's data source and
                    // member.
                    DataGrid lGrid = Desk.Control<DataGrid>(F, "AvailDatagrid");
                    CurrencyManager lRows = (CurrencyManager)lGrid.BindingContext[lGrid.DataSource, lGrid.DataMember];
                    // Column 0 names the product type, and NewProduct named the type after the
                    // room plus " type". For a room "Room 1a2b3c4d" the row sought reads "Room
                    // 1a2b3c4d type", and Single fails if that row is missing or appears twice.
                    int lRow = Enumerable.Range(0, lRows.Count).Single(I => lGrid[I, 0].ToString() == lRoom.Name + " type");
                    // The grid's indexer writes into the bound row, much as a typed entry would.
                    // One room of the new type is then asked for.
                    lGrid[lRow, 7] = 1;
                    // Book opens the guest search. It is answered in the second lambda, as is the
                    // custom rate dialog that buttonCustom opened earlier.
                    Desk.Control<Button>(F, "buttonBook").PerformClick();
                }, D =>
                {
                    // The custom rate dialog: a per-unit rate of 450.00 goes into the first row's
                    // second column and is confirmed with OK. The final checks read it back from
                    // the saved custom rate as Unit 450.
                    if (D is SuhCustomRate)
                    {
                        Desk.Control<RadioButton>(D, "PerUnitRadioButton").Checked = true;
                        Desk.Control<DataGrid>(D, "RatesDataGrid")[0, 1] = "450.00";
                        Desk.Control<FennolioOkCancel>(D, "FennolioOkCancel").OKButton.PerformClick();
                        // This lambda returns true only for the two dialogs it fills in, and false
                        // for any other form it is shown.
                        return true;
                    }
                    // the guest search: a new guest typed in and used
                    if (!(D is SuhSearchContactForm)) return false;
                    // A new guest is made from the typed names, the first country in the list and
                    // Use. The surname is the one compared with the saved contact's Lastname.
                    Desk.Control<TextBox>(D, "GDFirstnameTxt").Text = "Ada";
                    Desk.Control<TextBox>(D, "GDSurnameTxt").Text = lSurname;
                    Desk.Control<ComboBox>(D, "CountrycomboBox").SelectedIndex = 0;
                    Desk.Control<Button>(D, "UseButton").PerformClick();
                    return true;
                });
                // The save's confirmation must appear among the messages the run collected.
                Assert.Contains("Reservation saved successfully !", lMessages);
            }
            finally
            {
                // The static callback is detached even when the run or the assert throws.
                QuickBook.callerOpenResFunc -= lOpened;
            }

            // The id from the callback is loaded straight from the server, not from the form's
            // copy of the booking.
            SdhReservation lRes = mFixture.Server.LoadReservation1(lResID);
            Assert.Equal(lRoom.ProductID, lRes.ProductID);
            // The test never sets the dates, so these checks pin the form's defaults: arrival
            // today and departure tomorrow, a single night.
            Assert.Equal(DateTime.Today, lRes.DateArrival.Date);
            Assert.Equal(DateTime.Today.AddDays(1), lRes.DateDeparture.Date);
            // Two adults, a count the test never enters.
            Assert.Equal(2, lRes.Adults);
            // The custom rate saved from the dialog is the one the reservation points to.
            Assert.Equal(450m, mFixture.Server.LoadCustomRates(lRes.CustomRateID).Unit);
            Assert.Equal(lSurname, mFixture.Server.LoadContact(lRes.ContactID).Lastname);
            // a desk booking has no web number: the online reservations are those with one
            Assert.Equal("", lRes.WebResNumber);
        }

        /// <summary>
        /// Check-in and check-out run through their quick list forms in two separate runs. The
        /// status is read from the server after each run.
        /// </summary>
        [Fact]
        public void Todays_arrival_is_checked_in_and_out_from_the_quick_lists()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            int lContactID = Desk.NewContact(mFixture, "Alan", "Stay " + Desk.Tag());
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today, 1);
            // The list rows' text is the reservation id, so the id is turned into a string once
            // and compared with each row's Text.
            string lID = lStay.ReservationID.ToString();

            Desk.Run(mFixture, () => new SuhQuickCheckIn(), F =>
            {
                ListView lList = Desk.Control<ListView>(F, "ReservationListView");
                // First with no match throws, so the stay must be among today's arrivals in the
                // list.
                lList.Items.Cast<ListViewItem>().First(I => I.Text == lID).Checked = true;
                Desk.Control<Button>(F, "CheckInButton").PerformClick();
                // Checked while the form is still open: the checked-in row is gone from the list
                // as soon as Check in returns.
                Assert.DoesNotContain(lList.Items.Cast<ListViewItem>(), I => I.Text == lID);
            });
            // ReservationStatusID is stored as an int, so the enum is cast before the comparison.
            Assert.Equal((int)ReservationStatus.InHouse, mFixture.Server.LoadReservation1(lStay.ReservationID).ReservationStatusID);

            Desk.Run(mFixture, () => new SuhQuickCheckOut(), F =>
            {
                // The stay leaves one night after today. The picker is set to tomorrow before the
                // rows are searched, so the check-out list shows that day's departures.
                Desk.Control<DateTimePicker>(F, "dateTimePickerCheckOut").Value = DateTime.Today.AddDays(1);
                ListView lList = Desk.Control<ListView>(F, "ReservationListView");
                lList.Items.Cast<ListViewItem>().First(I => I.Text == lID).Checked = true;
                Desk.Control<Button>(F, "CheckOutButton").PerformClick();
            });
            // After Check out, the stay's stored status is CheckedOut.
            Assert.Equal((int)ReservationStatus.CheckedOut, mFixture.Server.LoadReservation1(lStay.ReservationID).ReservationStatusID);
        }

        /// <summary>
        /// A conference whose charge sits on a company account is invoiced to that account from the
        /// quick check-out's invoice button.
        /// </summary>
        [Fact]
        public void A_conferences_other_account_is_invoiced_to_the_account_from_the_quick_check_out()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            int lContactID = Desk.NewContact(mFixture, "Otto", "Conference " + Desk.Tag());
            // LoadAccount(-1) gives a new, unsaved account. SaveAccount fills in its accountID
            // through ref, and the later steps use that id.
            var lAccount = mFixture.Server.LoadAccount(-1);
            lAccount.name = "Company " + Desk.Tag();
            lAccount.isActive = true;
            Assert.True(mFixture.Server.SaveAccount(ref lAccount, 1));
            // a conference leaving tomorrow whose other account carries its charge
            SdhReservation lConf = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today, 1);
            // The stay saved by NewStay is marked as a conference, linked to the account and saved
            // again.
            lConf.IsConference = true;
            lConf.OtherAccID = lAccount.accountID;
            Assert.True(mFixture.Server.SaveReservation(ref lConf, 1));
            // A 500 charge on the account's side, with AccountID set and no contact, unlike
            // NewCharge's guest charge.
            SdhTransaction lCharge = mFixture.Server.LoadTransaction(TransactionTypes.Charge);
            lCharge.ReservationID = lConf.ReservationID;
            lCharge.AccountID = lAccount.accountID;
            lCharge.ProductID = lRoom.ProductID;
            lCharge.Amount = 500m;
            lCharge.Quantity = 1;
            lCharge.DateEffective = lConf.DateArrival;
            // The account id is passed to SaveNewTransaction as well as set on the transaction.
            Assert.True(mFixture.Server.SaveNewTransaction(ref lCharge, lAccount.accountID, lConf.ReservationID, lRoom.ProductID, -1, false, 1));

            Desk.Run(mFixture, () => new SuhQuickCheckOut(), F =>
            {
                // The conference departs tomorrow, so the picker moves to that day for its row to
                // be listed.
                Desk.Control<DateTimePicker>(F, "dateTimePickerCheckOut").Value = DateTime.Today.AddDays(1);
                // Single also fails if the id shows up twice in the list.
                Desk.Control<ListView>(F, "ReservationListView").Items.Cast<ListViewItem>().Single(I => I.Text == lConf.ReservationID.ToString()).Checked = true;
                // FennolioEmailDisplayButton is a composite control. Desk.Find walks its children
                // depth first, and the first Button found is clicked as the user's press on it.
                Desk.Find<Button>(Desk.Control<FennolioEmailDisplayButton>(F, "fennolioEmailDisplayButtonInvoice")).First().PerformClick();
            });
            // A positive invoice id on the reservation shows that the invoice was made.
            Assert.True(mFixture.Server.GetInvoiceIDOnReservation(lConf.ReservationID, true) > 0);
        }

        /// <summary>
        /// The invoice form gets the stay and its folio, ticks every charge and saves. The test
        /// then checks the stored invoice and the document shown for it.
        /// </summary>
        [Fact]
        public void An_invoice_is_created_from_the_folios_ticked_charges()
        {
            // the reservation ids of a fresh database repeat those of an earlier run, whose documents stay in Temp
            DateTime lStart = DateTime.Now.AddSeconds(-1);
            // One two-night stay 40 days ahead with a single 300 charge, so the folio has exactly
            // one row to tick.
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            int lContactID = Desk.NewContact(mFixture, "Grace", "Invoice " + Desk.Tag());
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today.AddDays(40), 2);
            SdhTransaction lCharge = Desk.NewCharge(mFixture, lStay, 300m);
            // the folio's transactions as the reservation screen hands them to the form
            var lFolio = mFixture.Server.GetReservationTransactions(lStay.ReservationID).Select(I =>
            {
                // Each id the server lists becomes a full transaction: a blank of the undefined
                // type, filled by the ref overload of LoadTransaction.
                SdhTransaction T = mFixture.Server.LoadTransaction(TransactionTypes.UndefinedTransaction);
                mFixture.Server.LoadTransaction(ref T, I);
                return T;
            }).ToList();

            // Becomes the comma-joined row texts of the invoices list. It is parsed as one int
            // later, so the list must show exactly one invoice.
            string lListed = null;
            // The third argument is false, as the reservation screen passes it for this form.
            Desk.Run(mFixture, () => new SuhInvoiceCreate(lStay, lFolio, false), F =>
            {
                // One charge on the folio gives one row in the custom invoice grid.
                Assert.Equal(1, Desk.Control<DataGridView>(F, "dataGridViewCustomInv").Rows.Count);
                Desk.Control<Button>(F, "SelectAllButton").PerformClick();
                // The first inner Button of the invoice email/display control saves the invoice.
                // The invoices dialog then comes to the second lambda.
                Desk.Find<Button>(Desk.Control<FennolioEmailDisplayButton>(F, "FennolioInvoiceEmailDisplayButton")).First().PerformClick();
            }, D =>
            {
                // the folio's invoice list the form shows once the invoice is saved
                if (!(D is SuhInvoices)) return false;
                // The first ListView anywhere in the invoices dialog holds the folio's invoice
                // numbers.
                lListed = string.Join(",", Desk.Find<ListView>(D).First().Items.Cast<ListViewItem>().Select(I => I.Text));
                // The dialog is closed from here so the run can end.
                D.Close();
                return true;
            });

            // The charge counts as invoiced on the server.
            Assert.True(mFixture.Server.IsInvoiced(lCharge.TransactionID));
            SdhInvoice lInvoice = mFixture.Server.LoadInvoice();
            // int.Parse throws if the list held none or several invoices, so this also checks that
            // one invoice was listed.
            mFixture.Server.LoadInvoice1(ref lInvoice, int.Parse(lListed));
            Assert.Equal(lStay.ReservationID, lInvoice.ReservationID);
            Assert.Equal(lContactID, lInvoice.ContactID);
            // The invoice holds the ticked charge and nothing else.
            Assert.Equal(new[] { lCharge.TransactionID }, lInvoice.Transactions.Select(T => T.TransactionID));

            // its document (the seed's Word format), merged on a thread of its own from the template the client ships and
            // displayed: the Word stand-in writes what it shows beside the merged copy in the reports folder's Temp
            string lTemp = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "Temp");
            // Stays null until a matching document is read. Assert.NotNull then reports a document
            // that never appeared.
            string lShown = null;
            // Up to 150 tries 100 ms apart, about fifteen seconds, because the document is made on
            // another thread after the form has closed. The sleep sits in the loop's step, so it
            // runs after each miss, and the loop ends as soon as text has been read.
            for (int i = 0; i < 150 && lShown == null; i++, System.Threading.Thread.Sleep(100))
                if (System.IO.Directory.Exists(lTemp))
                    lShown = System.IO.Directory.GetFiles(lTemp, "InvoiceGuest_" + lStay.ReservationID + "_*.shown.txt").Where(F => System.IO.File.GetLastWriteTime(F) >= lStart).Select(System.IO.File.ReadAllText).FirstOrDefault();
            // Nothing matched InvoiceGuest_<reservation id>_*.shown.txt written since lStart.
            Assert.NotNull(lShown);
            // The title carries the invoice number the list showed, so the document belongs to
            // this invoice.
            Assert.Contains("TAX INVOICE " + lListed, lShown);
            Assert.Contains("To: Mr Grace Invoice", lShown);
            // Carriage returns are removed so a line ending in 0.00 then 300.00, tab-separated,
            // matches with either line ending.
            Assert.Contains("\t0.00\t300.00\n", lShown.Replace("\r", ""));
            Assert.Contains("Balance due R300.00", lShown);
        }

        /// <summary>
        /// Each void cancels the invoice's link to the charge but leaves the link row. The new
        /// invoice form must still list the charge only once.
        /// </summary>
        [Fact]
        public void A_charge_freed_by_two_voided_invoices_is_listed_once_for_a_new_invoice()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            int lContactID = Desk.NewContact(mFixture, "Vera", "Void " + Desk.Tag());
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today.AddDays(50), 1);
            SdhTransaction lCharge = Desk.NewCharge(mFixture, lStay, 200m);
            // invoiced and the invoice voided, twice: the charge has two cancelled invoice links
            for (int i = 0; i < 2; i++)
            {
                // Each pass makes a fresh invoice for the guest's side with no account. The charge
                // is added through the server, as the invoice forms add it.
                SdhInvoice lInvoice = mFixture.Server.LoadInvoice();
                lInvoice.ReservationID = lStay.ReservationID;
                lInvoice.ContactID = lContactID;
                lInvoice.AccountID = -1;
                mFixture.Server.AddInvoiceTransactions(ref lInvoice, new List<int> { lCharge.TransactionID });
                string lError = null;
                // lError comes back through ref and becomes the failure message if the save fails.
                Assert.True(mFixture.Server.SaveInvoice(ref lInvoice, ref lError, 1), lError);
                // The void carries a reason, so after two passes the charge has two cancelled
                // invoice links.
                Assert.True(mFixture.Server.VoidInvoice(lInvoice, lInvoice.InvoiceID, "Wrong guest", 1, false));
            }

            // Counts the list's rows tagged with the charge's id. One means the two cancelled
            // links add no duplicates.
            int lListed = -1;
            // The form has no constructor taking the stay, so initRes loads it for the guest's
            // side after construction.
            Desk.Run(mFixture, () => { SuhInvoiceNew lForm = new SuhInvoiceNew(); lForm.initRes(lStay, InvResp.Guest); return lForm; },
                F => lListed = Desk.Control<ListView>(F, "ChargePayListView").Items.Cast<ListViewItem>().Count(I => (int)I.Tag == lCharge.TransactionID));
            // Exactly one row for the charge.
            Assert.Equal(1, lListed);
        }

        /// <summary>
        /// A pro-forma for the guest is generated and shown on the guest template, with the guest's
        /// name as recipient.
        /// </summary>
        [Fact]
        public void A_guests_pro_forma_is_made_on_the_guest_template()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            int lContactID = Desk.NewContact(mFixture, "Gina", "Proforma " + Desk.Tag());
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today.AddDays(45), 1);
            Desk.NewCharge(mFixture, lStay, 200m);
            // as the reservation window's Folio > Pro-forma invoice opens it: the guest's side of the folio
            Desk.Run(mFixture, () => new SuhInvoiceProforma(lStay.ReservationID, new BillAccount { ContactID = lContactID, AccountID = -1 }), F =>
            {
                // Items[0] is the stay's one charge, the only row the folio has.
                Desk.Control<ListView>(F, "TranListView").Items[0].Checked = true;
                // The first Button inside GenerateCustomButton makes and shows the document.
                Desk.Find<Button>(Desk.Control<FennolioEmailDisplayButton>(F, "GenerateCustomButton")).First().PerformClick();
            });
            // Polled as for the invoice, here for ProFormaGuest_<reservation id>_*.shown.txt. No
            // time filter is applied, so any matching file is read.
            string lTemp = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "Temp");
            string lShown = null;
            for (int i = 0; i < 150 && lShown == null; i++, System.Threading.Thread.Sleep(100))
                if (System.IO.Directory.Exists(lTemp))
                    lShown = System.IO.Directory.GetFiles(lTemp, "ProFormaGuest_" + lStay.ReservationID + "_*.shown.txt").Select(System.IO.File.ReadAllText).FirstOrDefault();
            Assert.NotNull(lShown);
            // The recipient line is built from the guest's first name and last name.
            Assert.Contains("To: Mr Gina Proforma", lShown);
        }

        /// <summary>
        /// The form charges an account, not a reservation. Its product tree only shows a category
        /// linked to a storage area for this machine's terminal, so that link is made first,
        /// through the terminals dialog.
        /// </summary>
        [Fact]
        public void A_charge_picked_in_the_product_tree_is_posted_to_the_accounts_folio()
        {
            // SuhCharge charges an account (the form has no reservation): a debtor account, an item of a sale category
            // priced in a month rate of its own, all through the server
            SdhProduct lItem = Desk.NewProduct(mFixture, ProductTypeTypes.NonAccommodation, "Wine " + Desk.Tag(), 40m);
            // A month rate of its own gives the item a price of 35.5 that differs from the 40 list
            // price, so the grid check shows the rate was used.
            SdhRateName lRate = new SdhRateName { VenueID = 1, Name = "Bar rate " + Desk.Tag(), IsActive = true, IsMonthRate = true };
            Assert.True(mFixture.Server.SaveRateName(ref lRate));
            // Priced by product id with -1 for the type, the reverse of SecondRoom's call, which
            // prices a whole type.
            mFixture.Server.UpdateProductMonthRate(lItem.ProductID, -1, lRate.RateNameID, 1, 35.5m);
            StorageArea lStore = mFixture.Server.LoadStorageArea();
            lStore.Name = "Bar " + Desk.Tag();
            lStore.IsActive = true;
            // The storage area the category will be linked to for this machine's terminal.
            Assert.True(mFixture.Server.SaveStorageArea(ref lStore));
            var lAccount = mFixture.Server.LoadAccount(-1);
            lAccount.name = "Debtor " + Desk.Tag();
            // A tagged account number keeps the debtor apart from other tests' accounts.
            lAccount.AccountNumber = "D" + Desk.Tag();
            lAccount.isActive = true;
            Assert.True(mFixture.Server.SaveAccount(ref lAccount, 1));

            // the tree shows a category only where this machine's POS terminal (SdPosTerminals.TerminalNo = machine name,
            // as SdlCache finds it) links it to a storage area: set in the terminals dialog (POS interface setup > Terminals)
            new JalvaVelClient::JalvaVel.SdlCache(false);
            // The terminals dialog must raise no messages while the link is saved.
            Assert.Empty(Desk.Run(mFixture, () => new SharedUtils.SuhTerminalsForm(), F =>
            {
                ListBox lTerminals = Desk.Control<ListBox>(F, "TerminalsListBox");
                // FindIndex gives -1 when no terminal's text ends in "(<machine name>)". The
                // SelectedIndex of -1 then selects nothing.
                lTerminals.SelectedIndex = lTerminals.Items.Cast<object>().ToList().FindIndex(T => T.ToString().EndsWith("(" + System.Environment.MachineName + ")"));
                // No terminal for this machine yet: name and number are typed in, so Save creates
                // one numbered with the machine name.
                if (lTerminals.SelectedIndex < 0)
                {
                    Desk.Control<TextBox>(F, "NameTextBox").Text = "Desk " + Desk.Tag();
                    Desk.Control<TextBox>(F, "NumberTextBox").Text = System.Environment.MachineName;
                }
                // Category rows carry the product type id as Tag. Column 1 takes the storage
                // area's name.
                Desk.Control<DataGridView>(F, "CategoriesGrid").Rows.Cast<DataGridViewRow>().Single(R => (int)R.Tag == lItem.ProductTypeID).Cells[1].Value = lStore.Name;
                // The dialog's buttons carry no usable names, so Save and Close are found by their
                // text.
                Desk.Find<Button>(F).Single(B => B.Text == "Save").PerformClick();
                Desk.Find<Button>(F).Single(B => B.Text == "Close").PerformClick();
            }));

            // The form gets the account freshly loaded from the server.
            var lMessages = Desk.Run(mFixture, () => new SuhCharge(mFixture.Server.LoadAccount(lAccount.accountID)), F =>
            {
                // the venue has no default rate: the user picks the rate (again, where the list already shows it)
                ComboBox lRates = Desk.Control<ComboBox>(F, "mRateComboBox");
                int lIndex = lRates.Items.Cast<SdhRateName>().ToList().FindIndex(R => R.RateNameID == lRate.RateNameID);
                // Setting SelectedIndex to its current value raises no change. Clearing it first
                // makes the form react to the pick even when the list already shows this rate.
                if (lRates.SelectedIndex == lIndex) lRates.SelectedIndex = -1;
                lRates.SelectedIndex = lIndex;
                TreeView lTree = Desk.Control<TreeView>(F, "mTreeView");
                // Single fails unless exactly one node is tagged with the item's product id. Nodes
                // without NodeInfo tags, such as categories, are passed over.
                lTree.SelectedNode = Desk.Nodes(lTree.Nodes).Single(N => N.Tag is SdhTreeNodes.NodeInfo && ((SdhTreeNodes.NodeInfo)N.Tag).ProductID == lItem.ProductID);
                // Double-clicking the tree with that node selected adds the item to the grid.
                Desk.DoubleClick(lTree);
                // two of them at the rate's unit price, then save
                DataGrid lGrid = Desk.Control<DataGrid>(F, "dataGrid");
                // Column 10 of the new row holds the rate's unit price, 35.5, not the list price
                // of 40.
                Assert.Equal(35.5m, Convert.ToDecimal(lGrid[0, 10]));
                // Column 9 takes the quantity.
                lGrid[0, 9] = 2;
                Desk.Control<Button>(F, "SaveButton").PerformClick();
            });

            // Any message means the save was refused. The messages become the failure text.
            Assert.True(lMessages.Count == 0, string.Join(" | ", lMessages));
            // Debit-type transactions on the account. Exactly one must exist.
            SdhTransaction lCharge = Assert.Single(mFixture.Server.LoadTransactions(mFixture.Server.LoadTransaction(TransactionTypes.Debit), " WHERE SdTransactions.AccountID=" + lAccount.accountID));
            Assert.Equal(lItem.ProductID, lCharge.ProductID);
            // The stored amount is the line total, 2 × 35.5 = 71.
            Assert.Equal(71m, lCharge.Amount);
            Assert.Equal(2, lCharge.Quantity);
        }

        [Fact]
        public void A_payment_taken_on_a_charged_folio_clears_its_balance()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            int lContactID = Desk.NewContact(mFixture, "Alan", "Payment " + Desk.Tag());
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today.AddDays(60), 1);
            Desk.NewCharge(mFixture, lStay, 250m);
            // a payment type offered at the desk (setup, through the server), then the desk's lists load again
            SdlPaymentType lType = new SdlPaymentType { Name = "Voucher " + Desk.Tag(), Description = "Voucher", IsActive = true, DispSelection = true };
            Assert.True(mFixture.Server.SavePaymentType(ref lType));
            new JalvaVelClient::JalvaVel.SdlCache(false);

            // Captured inside the run and asserted after it.
            string lOffered = null;
            var lMessages = Desk.Run(mFixture, () => new SuhPay(mFixture.Server.LoadReservation1(lStay.ReservationID)), F =>
            {
                // the guest's balance is offered as the amount
                lOffered = Desk.Control<TextBox>(F, "AmountTextBox").Text;
                ComboBox lTypes = Desk.Control<ComboBox>(F, "PayTypecomboBox");
                // The list items' type isn't named here, so their mPayTypeID field is read by
                // reflection. Equals compares the boxed value with the type's id.
                lTypes.SelectedIndex = lTypes.Items.Cast<object>().ToList().FindIndex(I => I.GetType().GetField("mPayTypeID").GetValue(I).Equals(lType.PaymentTypeID));
                // Setting SelectedIndex from code doesn't raise SelectionChangeCommitted, which
                // the form answers. Desk.Commit raises it as a user's pick does.
                Desk.Commit(lTypes);
                Desk.Control<TextBox>(F, "DescriptionTextBox").Text = "Voucher 123";
                Desk.Control<Button>(F, "SaveButton").PerformClick();
            });

            // The offered amount is the guest's balance, the 250.00 charge.
            Assert.Equal("250.00", lOffered);
            Assert.True(lMessages.Count == 0, string.Join(" | ", lMessages));
            // After paying the offered 250, the reservation's balance is 0.
            Assert.Equal(0m, mFixture.Server.CalculateReservationBalance(lStay.ReservationID));
        }

        /// <summary>
        /// One run takes the main window through the quick check-in to the reservation window.
        /// There the folio is read, the stay is moved to another room, checked in, and added to a
        /// group, each step seen both in the window's details label and on the server.
        /// </summary>
        [Fact]
        public void A_reservation_opened_from_the_quick_check_in_list_shows_its_folio_and_check_in_and_its_booking_menu_moves_it_and_groups_it()
        {
            // The stay's room. SecondRoom adds a second room of the same type, free on the stay's
            // night, and prices the type at the default rate.
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            // a second room of the same type, free on the stay's night, the type priced at the venue's default rate, the
            // stay's rate (a move checks it for the new room)
            SdhProduct lOther = Desk.SecondRoom(mFixture, lRoom, 1);
            int lContactID = Desk.NewContact(mFixture, "Ada", "Folio " + Desk.Tag());
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today, 1);
            // One 120 charge, so the folio list should show exactly this transaction id.
            SdhTransaction lCharge = Desk.NewCharge(mFixture, lStay, 120m);
            // a group's master (a reservation converted to a group: its own folio)
            SdhReservation lMaster = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today.AddDays(30), 1);
            // A reservation becomes a group master by naming itself as its own group folio.
            lMaster.GroupReservationFolio = lMaster.ReservationID;
            Assert.True(mFixture.Server.SaveReservation(ref lMaster, 1));

            // Filled inside the dialog lambda while the windows are open, and asserted after the
            // run.
            string[] lFolio = null;
            string lBefore = null, lAfter = null, lCheckedIn = null;
            // The drive lambda only opens the quick check-in. Everything else happens in the
            // dialog lambda, since that form is modal and comes to the lambda while open.
            Desk.Run(mFixture, () => new ShRESForm(), F =>
            {
                // behind the login (DeskFixture made the user active): the login's callback, then Front desk > Quick check-in
                DeskClient.Tests.DeskFixture.OpenFromMenu((Form)F, "Front &desk", "Quick check-in");
            }, D =>
            {
                // The reservation window opened by the double-click also comes to this lambda. It
                // gets no steps of its own; the quick check-in branch drives it.
                if (D is SuhTransSkin1) return true;
                if (D is SuhQuickCheckIn)
                {
                    // the quick check-in (modal): the reservation opened by double-click, then closed
                    ListView lList = Desk.Control<ListView>(D, "ReservationListView");
                    lList.Items.Cast<ListViewItem>().Single(I => I.Text == lStay.ReservationID.ToString()).Selected = true;
                    // A double-click on the list with the stay's row selected opens the
                    // reservation window.
                    Desk.DoubleClick(lList);

                    // Single fails if no reservation window is open, or if more than one is.
                    SuhTransSkin1 lWindow = Application.OpenForms.OfType<SuhTransSkin1>().Single();
                    ListView lTrans = Desk.Control<ListView>(lWindow, "TransactsListView");
                    // The folio list fills after the window opens, so the form thread is pumped
                    // until it has rows, ten seconds at most.
                    Desk.Pump(() => lTrans.Items.Count > 0);
                    lFolio = lTrans.Items.Cast<ListViewItem>().Select(I => I.Text).ToArray();
                    // The details label before the move names the first room.
                    lBefore = Desk.Control<Label>(lWindow, "DetailsLabel").Text;

                    // the booking menu from its button: Move Reservation
                    Desk.PickFromMenu("Move Reservation");
                    // PickFromMenu is armed before the click because the click shows the menu and
                    // runs its own loop until the menu closes. The timer picks the entry during
                    // that loop, and the move dialog comes to the branch below.
                    Desk.Control<Button>(lWindow, "BookingMenuButton").PerformClick();
                    // Read after the click returns, once the move dialog has been answered.
                    lAfter = Desk.Control<Label>(lWindow, "DetailsLabel").Text;
                    // checked in from the list: the open window reads its new status
                    lList.Items.Cast<ListViewItem>().Single(I => I.Text == lStay.ReservationID.ToString()).Checked = true;
                    // Check in is pressed on the quick check-in. The reservation window still open
                    // beside it shows the new status.
                    Desk.Control<Button>(D, "CheckInButton").PerformClick();
                    lCheckedIn = Desk.Control<Label>(lWindow, "DetailsLabel").Text;
                    // Add to a group reservation: the group picked among the masters
                    Desk.PickFromMenu("Add to a group reservation");
                    // The group entry opens the list of group masters, answered in the next
                    // branch.
                    Desk.Control<Button>(lWindow, "BookingMenuButton").PerformClick();
                    return false;
                }
                if (D is FennolioMasterRooms)
                {
                    // Rows are tagged with the master's reservation id. Selected and Focused are
                    // both set before OK.
                    ListViewItem lGroup = Desk.Control<ListView>(D, "GroupListView").Items.Cast<ListViewItem>().Single(I => (int)I.Tag == lMaster.ReservationID);
                    lGroup.Selected = lGroup.Focused = true;
                    Desk.Control<Button>(D, "OKButton").PerformClick();
                    return true;
                }
                // Only the move dialog is left to answer.
                if (!(D is FennolioMoveRes)) return false;
                ListView lRooms = Desk.Control<ListView>(D, "AvailProductsListView");
                // Rows without a Tag are skipped before the cast. The row tagged with the second
                // room's id is the one picked.
                lRooms.Items.Cast<ListViewItem>().Single(I => I.Tag != null && (int)I.Tag == lOther.ProductID).Selected = true;
                Desk.Control<Button>(D, "MoveBtn").PerformClick();
                return true;
            });

            // The folio showed exactly the one charge.
            Assert.Equal(new[] { lCharge.TransactionID.ToString() }, lFolio);
            Assert.Contains("Room: " + lRoom.Name, lBefore);
            // The move is stored on the server, not only shown in the window.
            Assert.Equal(lOther.ProductID, mFixture.Server.LoadReservation1(lStay.ReservationID).ProductID);
            Assert.Contains("Room: " + lOther.Name, lAfter);
            Assert.Contains("Status: In House", lCheckedIn);
            // The stay now belongs to the master's group folio.
            Assert.Equal(lMaster.ReservationID, mFixture.Server.LoadReservation1(lStay.ReservationID).GroupReservationFolio);
        }

        [Fact]
        public void A_split_room_leaves_the_original_stay_the_rate_total_of_its_own_nights()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            // The second room of the same type. Here the type is priced for two months, while the
            // split goes from the day after arrival.
            SdhProduct lOther = Desk.SecondRoom(mFixture, lRoom, 2);
            // three nights at 100, their rate total worked out as a booking saves it
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, Desk.NewContact(mFixture, "Sam", "Split " + Desk.Tag()), DateTime.Today, 3);
            // Three nights at 100 make a rate total of 300.
            mFixture.Server.ChangeRateTotal(lStay.ReservationID, 300m);

            // Split room: the other room ticked from the day after arrival (the offered dates), then Move
            Desk.Run(mFixture, () => new SuhSplitRoom(mFixture.Server.LoadReservation1(lStay.ReservationID)), F =>
            {
                // The form's rows live in a private DataTable with no named control, so it is read
                // by reflection. Column 1 holds a product id and column 0 the tick.
                DataTable lRows = (DataTable)typeof(SuhSplitRoom).GetField("mDataTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(F);
                lRows.Rows.Cast<DataRow>().Single(R => Convert.ToInt32(R[1]) == lOther.ProductID)[0] = true;
                // The form's controls carry no names, so the button is taken from its field.
                Desk.Field<Button>(F, "MoveButton").PerformClick();
            });

            SdhReservation lOriginal = mFixture.Server.LoadReservation1(lStay.ReservationID);
            // The original keeps only the arrival night and now departs tomorrow.
            Assert.Equal(DateTime.Today.AddDays(1), lOriginal.DateDeparture.Date);
            // Its rate total drops from 300 to the 100 of its one night.
            Assert.Equal(100m, lOriginal.RateTotal);
            // The split reservation, found through Split_ReservationID, carries the other two
            // nights' 200, so 100 + 200 gives back the 300.
            Assert.Equal(200m, mFixture.Server.LoadReservation1(lOriginal.Split_ReservationID).RateTotal);
        }

        [Fact]
        public void A_deposit_due_from_the_transaction_date_counts_from_the_first_charge()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, Desk.NewContact(mFixture, "Dee", "Deposit " + Desk.Tag()), DateTime.Today.AddDays(60), 2);
            SdhTransaction lCharge = Desk.NewCharge(mFixture, lStay, 200m);
            // the charge was posted ten days ago
            mFixture.Server.SetDataSet2("UPDATE SdTransactions SET DateCreated=@Created WHERE TransactionID=@ID", new List<DBParam> {
                new DBParam { Name = "@Created", DBType = DbType.DateTime, Value = DateTime.Today.AddDays(-10) },
                new DBParam { Name = "@ID", DBType = DbType.Int32, Value = lCharge.TransactionID } });
            // Loaded after the update, so the form is handed the charge with its back-dated
            // creation date.
            List<SdhTransaction> lTrans = mFixture.Server.GetReservationGroupTransactions(mFixture.Server.LoadTransaction(TransactionTypes.ANY), lStay.ReservationID, false);
            // the venue's deposit due 3 days from the transaction's date
            int lType = BelraBex.SdlCache.ActiveVenue.DepositDateType, lDays = BelraBex.SdlCache.ActiveVenue.DepositDue;
            // MinValue remains if the form never sets DueDate, and the final assert then fails.
            DateTime lDue = DateTime.MinValue;
            try
            {
                // The venue settings live in a static cache that later tests also read. They are
                // saved before the change and restored in the finally, even if the run throws.
                BelraBex.SdlCache.ActiveVenue.DepositDateType = 2;
                BelraBex.SdlCache.ActiveVenue.DepositDue = 3;
                // DueDate is read from the form while it is open.
                Desk.Run(mFixture, () => new SuhDepositReCalc(mFixture.Server.LoadReservation1(lStay.ReservationID), lTrans), F => lDue = ((SuhDepositReCalc)F).DueDate);
            }
            finally
            {
                BelraBex.SdlCache.ActiveVenue.DepositDateType = lType;
                BelraBex.SdlCache.ActiveVenue.DepositDue = lDays;
            }
            // The charge was created ten days ago, plus three days due: today minus seven.
            Assert.Equal(DateTime.Today.AddDays(-7), lDue.Date);
        }

        [Fact]
        public void An_expense_is_posted_to_a_folio()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, Desk.NewContact(mFixture, "Ivy", "Expense " + Desk.Tag()), DateTime.Today.AddDays(80), 1);
            // LoadExpenseType gives a blank expense type. Name and description share the tagged
            // text.
            SdlExpenseType lType = mFixture.Server.LoadExpenseType();
            lType.Name = lType.Description = "Laundry " + Desk.Tag();
            lType.IsActive = true;
            Assert.True(mFixture.Server.SaveExpenseType(ref lType));
            // The client cache's expense types are replaced from the server, so the form's list
            // includes the new type.
            JalvaVelClient::JalvaVel.SdlCache.ExpenseTypes = mFixture.Server.LoadAllExpenseTypes();

            // as the booking menu's Expense > Guest opens it
            var lMessages = Desk.Run(mFixture, () => new SuhExpense(lStay, -1), F =>
            {
                // The form's controls have no names, so they are reached through the form's
                // fields.
                ComboBox lTypes = Desk.Field<ComboBox>(F, "ExpenseTypeComboBox");
                // List items are ComboStruct entries whose mID is the expense type id.
                lTypes.SelectedIndex = lTypes.Items.Cast<JalvaVelClient::JalvaVel.SdlCache.ComboStruct>().ToList().FindIndex(C => C.mID == lType.ExpenseTypeID);
                Desk.Field<TextBox>(F, "AmountTextBox").Text = "85.00";
                Desk.Field<Button>(F, "SaveButton").PerformClick();
            });

            Assert.True(lMessages.Count == 0, string.Join(" | ", lMessages));
            // Debit-type transactions on the stay. The expense must be the only one.
            SdhTransaction lExpense = Assert.Single(mFixture.Server.LoadTransactions(mFixture.Server.LoadTransaction(TransactionTypes.Debit), " WHERE SdTransactions.ReservationID=" + lStay.ReservationID));
            Assert.Equal(lType.ExpenseTypeID, lExpense.ExpenseTypeID);
            // The expense is stored as a cost, not income.
            Assert.False(lExpense.IsIncome);
            Assert.Equal(85m, lExpense.Amount);
        }

        [Fact]
        public void A_credit_note_on_an_invoice_cancels_the_charge_and_credits_it()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            SdhReservation lStay = Desk.NewStay(mFixture, lRoom.ProductID, Desk.NewContact(mFixture, "Cora", "Credit " + Desk.Tag()), DateTime.Today.AddDays(90), 1);
            SdhTransaction lCharge = Desk.NewCharge(mFixture, lStay, 345m);
            // The invoice is given the charge directly through its Transactions list and saved. It
            // is not built with AddInvoiceTransactions as in the void test.
            SdhInvoice lInvoice = mFixture.Server.LoadInvoice();
            lInvoice.ReservationID = lStay.ReservationID;
            lInvoice.ContactID = lStay.ContactID;
            lInvoice.Transactions = new List<SdhTransaction> { lCharge };
            string lError = "";
            Assert.True(mFixture.Server.SaveInvoice(ref lInvoice, ref lError, 1), lError);

            var lMessages = Desk.Run(mFixture, () => new SuhCreditNotes(lInvoice.InvoiceID), F =>
            {
                // Rows are tagged with transaction ids. The charge's row is ticked and a comment
                // is given for the credit note.
                Desk.Control<ListView>(F, "TransactionListView").Items.Cast<ListViewItem>().Single(I => (int)I.Tag == lCharge.TransactionID).Checked = true;
                Desk.Control<TextBox>(F, "CommentsTextBox").Text = "Room not cleaned on arrival";
                Desk.Control<FennolioOkCancel>(F, "FennolioOkCancel").OKButton.PerformClick();
            });

            Assert.True(lMessages.Count == 0, string.Join(" | ", lMessages));
            // The folio after the credit note: the original charge and the credit.
            List<SdhTransaction> lFolio = mFixture.Server.LoadTransactions(mFixture.Server.LoadTransaction(TransactionTypes.Debit), " WHERE SdTransactions.ReservationID=" + lStay.ReservationID);
            // The charge is marked cancelled, with its own id as CancelTransactionID.
            Assert.Equal(lCharge.TransactionID, lFolio.Single(T => T.TransactionID == lCharge.TransactionID).CancelTransactionID);
            // The only other row is the credit. Its amount mirrors the charge, and it is tied to a
            // credit note.
            SdhTransaction lCredit = lFolio.Single(T => T.TransactionID != lCharge.TransactionID);
            Assert.Equal(-345m, lCredit.Amount);
            Assert.True(lCredit.CreditNoteID > 0);
        }

        [Fact]
        public void An_online_booking_whose_agent_deducts_commission_cancels_with_nothing_left_to_invoice()
        {
            // an agent that deducts its commission at its rate (SdlAgentRates, as the account's rates setup saves it)
            SdhRateName lRate = new SdhRateName { VenueID = 1, Name = "Agent rate " + Desk.Tag(), IsActive = true, IsMonthRate = true };
            Assert.True(mFixture.Server.SaveRateName(ref lRate));
            var lAgent = mFixture.Server.LoadAccount(-1);
            lAgent.name = "Agent " + Desk.Tag();
            lAgent.AccountNumber = "A" + Desk.Tag();
            lAgent.isActive = true;
            Assert.True(mFixture.Server.SaveAccount(ref lAgent, 1));
            SdhAccountRates lRates = mFixture.Server.LoadAllAccountRates(lAgent.accountID);
            lRates.AccountID = lAgent.accountID;
            // mAgentRateID is -1 for a new rate row. The row is added to the loaded rates and then
            // saved with them.
            Assert.True(mFixture.Server.InsertAccountRates(ref lRates, new AccountRatesInfo { mAgentRateID = -1, mAccountID = lAgent.accountID, mRateNameID = lRate.RateNameID, mCommDeducted = true }));
            Assert.True(mFixture.Server.SaveAccountRates(ref lRates));
            // its online booking with a charge and the guest's card payment (payment type 12) on the guest's side only
            SdhReservation lStay = Desk.NewStay(mFixture, Desk.NewRoom(mFixture).ProductID, Desk.NewContact(mFixture, "Otto", "Online " + Desk.Tag()), DateTime.Today.AddDays(120), 1);
            // A web number makes the stay an online booking. The other account and the rate tie it
            // to the agent.
            lStay.WebResNumber = "W" + Desk.Tag();
            lStay.OtherAccID = lAgent.accountID;
            lStay.RateNameID = lRate.RateNameID;
            Assert.True(mFixture.Server.SaveReservation(ref lStay, 1));
            SdhTransaction lCharge = Desk.NewCharge(mFixture, lStay, 480m);
            SdhTransaction lPaid = mFixture.Server.LoadTransaction(TransactionTypes.Charge);
            lPaid.ReservationID = lStay.ReservationID;
            lPaid.ContactID = lStay.ContactID;
            lPaid.AccountID = -1;
            lPaid.PaymentTypeID = 12;
            // A negative amount on the guest's side, equal to the charge, so the folio nets to
            // zero.
            lPaid.Amount = -480m;
            lPaid.Quantity = 1;
            lPaid.DateEffective = DateTime.Today;
            lPaid.Comments = "Card";
            Assert.True(mFixture.Server.SaveNewTransaction(ref lPaid, -1, lStay.ReservationID, -1, 12, false, 1));

            // cancelled online: the agent will be invoiced and the card was processed (yes to each question); the guest's
            // payment stays, and no agent transaction is left open to invoice
            bool lCancelled = false, lRefund;
            // A bare Form hosts the call so the questions CancelOnlineBooking asks come up during
            // a run. lRefund is not checked.
            var lMessages = Desk.Run(mFixture, () => new Form(), F =>
                lCancelled = SuhDataAccess.CancelOnlineBooking(mFixture.Server.LoadReservation1(lStay.ReservationID), "Guest changed plans", 1, out lRefund));

            // The messages shown become the failure text if the cancellation is refused.
            Assert.True(lCancelled, string.Join(" | ", lMessages));
            List<SdhTransaction> lFolio = mFixture.Server.LoadTransactions(mFixture.Server.LoadTransaction(TransactionTypes.Debit), " WHERE SdTransactions.ReservationID=" + lStay.ReservationID);
            // The charge is cancelled.
            Assert.True(lFolio.Single(T => T.TransactionID == lCharge.TransactionID).CancelTransactionID > 0);
            // The payment's Cancel_TransactionID is read straight from the table. DBNull means the
            // payment was left uncancelled.
            DataTable lPayment = mFixture.Server.GetDataSet2("SELECT Cancel_TransactionID FROM SdTransactions WHERE TransactionID=@ID",
                new List<DBParam> { new DBParam { Name = "@ID", DBType = DbType.Int32, Value = lPaid.TransactionID } }).Tables[0];
            Assert.Equal(DBNull.Value, Assert.Single(lPayment.Rows.Cast<DataRow>())[0]);
        }

        [Fact]
        public void A_no_show_and_a_cancelled_reservation_are_restored_active()
        {
            SdhProduct lRoom = Desk.NewRoom(mFixture);
            int lContactID = Desk.NewContact(mFixture, "Nora", "Restore " + Desk.Tag());
            // as the booking menu's No Show and the cancel leave them
            SdhReservation lNoShow = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today.AddDays(100), 1);
            // Stored as No Show leaves it: flagged, with status ActiveOut.
            lNoShow.NoShow = true;
            lNoShow.ReservationStatusID = (int)ReservationStatusConsts.ActiveOut;
            Assert.True(mFixture.Server.SaveReservation(ref lNoShow, 1));
            SdhReservation lCancelled = Desk.NewStay(mFixture, lRoom.ProductID, lContactID, DateTime.Today.AddDays(110), 1);
            // cancelled as the booking menu's Cancel does it, the venue asking the reason
            Desk.Run(mFixture, () => new Form(), F => Assert.True(SuhDataAccess.CancelReservation(lCancelled, F, mFixture.Server.GetActiveVenue())), D =>
            {
                if (!(D is SharedUtils.FennolioReason)) return false;
                Desk.Control<TextBox>(D, "ReasonTextBox").Text = "Guest changed plans";
                Desk.Control<FennolioOkCancel>(D, "FennolioOkCancel").OKButton.PerformClick();
                return true;
            });

            Desk.Run(mFixture, () => new SuhRestoreReservation(lNoShow.ReservationID), F =>
            {
                // The no-show is restored with Confirmed chosen.
                Desk.Control<RadioButton>(F, "radioButtonConfirmed").Checked = true;
                Desk.Control<Button>(F, "buttonRestore").PerformClick();
            });
            // Reservations > Cancelled reservations lists it and restores it
            Desk.Run(mFixture, () => new SuhCancelledRes(), F =>
            {
                // The cancelled stay's row is found by its id text, then selected and focused, so
                // Restore acts on it.
                ListViewItem lRow = Desk.Control<ListView>(F, "ResListView").Items.Cast<ListViewItem>().Single(I => I.Text == lCancelled.ReservationID.ToString());
                lRow.Selected = lRow.Focused = true;
                Desk.Control<Button>(F, "RestoreButton").PerformClick();
            }, D =>
            {
                if (!(D is SuhRestoreReservation)) return false;
                // The restore dialog opened from the list is confirmed with its own default
                // choice.
                Desk.Control<Button>(D, "buttonRestore").PerformClick();
                return true;
            });

            SdhReservation lRestored = mFixture.Server.LoadReservation1(lNoShow.ReservationID);
            // The restored no-show has lost its flag and is Confirmed. The cancelled stay is
            // active again.
            Assert.False(lRestored.NoShow);
            Assert.Equal((int)ReservationStatus.Confirmed, lRestored.ReservationStatusID);
            Assert.True(mFixture.Server.LoadReservation1(lCancelled.ReservationID).IsActive);
        }
    }
}
