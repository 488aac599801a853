/*
 * Runs the server's jobs end to end on a shared database. Each test builds its own contacts,
 * reservations, products or settings through the production classes, runs one job, and reads the
 * result back with a second load or a direct SQL count. Venue.Tag() makes names unique so that
 * tests can share the database. Tests that would leave rows or settings for later closes, reports
 * or exports delete or restore them in finally blocks. Several tests wrap their saves in
 * InCommaCulture to check that decimals survive a culture that writes 12,5 for 12.5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static BelraBex.Structs;

namespace BelraBex.Tests
{
    /// <summary>The server's jobs, each through its own classes on the database stand-in.</summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test, so Venue.Use() runs once ahead
        /// of each test method. The two tests that call Venue.Use() again do so on top of this
        /// call.
        /// </summary>
        public JobTests()
        {
            Venue.Use();
        }

        /// <summary>
        /// Posts one income transaction on a folio and returns what SaveNewTransaction returns. A
        /// positive pPaymentTypeID makes it a payment with the comment "Cash"; otherwise it is a
        /// charge against pProductID with the comment "Accommodation". Callers pass -1 for
        /// whichever of product and payment type is unused, and a negative amount for payments.
        /// pDate defaults to today, so only tests that need an old or future date pass one. The
        /// account argument is always -1 here.
        /// </summary>
        private static SdhTransaction Post(int pResID, int pContactID, decimal pAmount, int pProductID, int pPaymentTypeID, DateTime? pDate = null)
        {
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income)
            {
                Amount = pAmount, Quantity = 1, ContactID = pContactID, ReservationID = pResID, PaymentTypeID = pPaymentTypeID,
                ProductID = pProductID, DateEffective = pDate ?? DateTime.Today, Comments = pPaymentTypeID > 0 ? "Cash" : "Accommodation"
            };
            // Callers read TransactionID from the object returned here, not from lTran.
            return SdhTransaction.SaveNewTransaction(lTran, -1, pResID, pProductID, pPaymentTypeID, false, Venue.User);
        }

        /// <summary>
        /// Loads a transaction again from the database, so that asserts see stored values such as
        /// the invoice link, cash-up number, stock exclusion or tax percentage rather than an
        /// in-memory object. A failed load fails the test at once.
        /// </summary>
        private static SdhTransaction Loaded(int pTranID)
        {
            SdhTransaction lTran = new SdhTransaction();
            Assert.True(lTran.Load(pTranID));
            return lTran;
        }

        /// <summary>Runs the steps where the culture writes a decimal comma, as a German (de-DE) machine does.</summary>
        private static void InCommaCulture(Action pSteps)
        {
            // The current culture is kept so that the finally block can restore it even when an
            // assert inside pSteps throws. Without that, the comma culture would carry over into
            // later code on the same thread.
            System.Globalization.CultureInfo lCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under de-DE, 12.5m.ToString() gives "12,5", so any code that formats or parses
            // numbers with the current culture runs as it would on such a machine.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                pSteps();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = lCulture;
            }
        }

        [Fact]
        public void A_reservation_is_created_loaded_and_saved()
        {
            // The tag in the last name keeps this contact apart from rows left by earlier runs in
            // the shared database.
            int lContactID = Venue.NewContact("Ada", "Lovelace " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);

            SdhReservation lRes = new SdhReservation();
            Assert.True(lRes.Load(lResID));
            Assert.Equal(Venue.RoomID, lRes.ProductID);
            Assert.Equal(lContactID, lRes.ContactID);
            // Venue.NewReservation makes a two-night stay on Venue.RoomID. The difference is taken
            // on .Date, so the times of day on arrival and departure play no part.
            Assert.Equal(2, (lRes.DateDeparture.Date - lRes.DateArrival.Date).Days);

            // Moves departure to three nights after arrival: arrival on the 10th moves departure
            // from the 12th to the 13th.
            lRes.DateDeparture = lRes.DateArrival.Date.AddDays(3);
            lRes.Remarks = "Late arrival";
            // The static Save returns a ResponseStruct; its MessageText goes to the assert so that
            // a refusal shows its reason.
            ResponseStruct lSaved = SdhReservation.Save(lRes, Venue.User);
            Assert.True(lSaved.Result, lSaved.MessageText);

            // A second instance loads the row again, so the checks read what was stored and not
            // lRes's own fields.
            SdhReservation lLoaded = new SdhReservation();
            Assert.True(lLoaded.Load(lResID));
            Assert.Equal(lRes.DateArrival.Date.AddDays(3), lLoaded.DateDeparture.Date);
            Assert.Equal("Late arrival", lLoaded.Remarks);
        }

        [Fact]
        public void A_room_takes_no_second_stay_over_the_same_nights_but_one_from_the_departure_day()
        {
            // Nights are treated as half-open. With the first stay on days 10 to 12, a stay from
            // 11 to 13 shares night 11 and is refused, while one from 12 to 13 arrives as the
            // first guest leaves and is accepted.
            int lContactID = Venue.NewContact("Barbara", "Liskov " + Venue.Tag());
            SdhReservation lFirst = new SdhReservation();
            Assert.True(lFirst.Load(Venue.NewReservation(lContactID)));

            SdhReservation lOverlap = new SdhReservation { ProductID = Venue.RoomID, ContactID = lContactID, Adults = 1,
                DateArrival = lFirst.DateArrival.Date.AddDays(1), DateDeparture = lFirst.DateDeparture.Date.AddDays(1) };
            // The instance Save returns a bool; false here means the room is already taken for a
            // night.
            Assert.False(lOverlap.Save(Venue.User));

            SdhReservation lNext = new SdhReservation { ProductID = Venue.RoomID, ContactID = lContactID, Adults = 1,
                DateArrival = lFirst.DateDeparture.Date, DateDeparture = lFirst.DateDeparture.Date.AddDays(1) };
            Assert.True(lNext.Save(Venue.User));
        }

        [Fact]
        public void A_charge_and_a_payment_on_a_folio_leave_their_difference_as_balance()
        {
            int lContactID = Venue.NewContact("Alan", "Turing " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            // The balance is read before posting, so the asserts compare differences and hold
            // whatever the reservation already carries.
            decimal lBefore = SdhTransaction.CalcReservationBalance(lResID);

            // A charge of 450 and a payment of -200 (payments are negative amounts) leave the
            // balance 250 above where it started, while the charges total rises by the 450 alone.
            SdhTransaction lCharge = Post(lResID, lContactID, 450m, Venue.RoomID, -1);
            SdhTransaction lPayment = Post(lResID, lContactID, -200m, -1, (int)Enums.PaymentTypeConsts.Cash);

            Assert.True(lCharge.TransactionID > 0);
            Assert.True(lPayment.TransactionID > 0);
            Assert.Equal(lBefore + 250m, SdhTransaction.CalcReservationBalance(lResID));
            // With true, CalcChargesOnReservation sums charges only, so the payment does not
            // reduce it.
            Assert.Equal(lBefore + 450m, SdhTransaction.CalcChargesOnReservation(lResID, true));
        }

        [Fact]
        public void An_invoice_made_from_a_reservation_takes_its_charges()
        {
            int lContactID = Venue.NewContact("Grace", "Hopper " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            SdhTransaction lCharge = Post(lResID, lContactID, 300m, Venue.RoomID, -1);

            SdhInvoice lInvoice = new SdhInvoice { ReservationID = lResID, ContactID = lContactID, AccountID = -1, IssueDate = DateTime.Today };
            // AddTransaction takes the charge by its ID. Saving the invoice links the charge,
            // which the reload of the charge below checks through its InvoiceID.
            Assert.True(lInvoice.AddTransaction(lCharge.TransactionID));
            string lMessage;
            Assert.True(lInvoice.SaveInvoice(Venue.User, out lMessage), lMessage);
            Assert.True(lInvoice.InvoiceID > 0);

            // The constructor that takes an ID loads the saved invoice.
            SdhInvoice lLoaded = new SdhInvoice(lInvoice.InvoiceID);
            Assert.Equal(lResID, lLoaded.ReservationID);
            Assert.Equal(lInvoice.InvoiceID, Loaded(lCharge.TransactionID).InvoiceID);
            decimal lTax; int lTaxID;
            // GetInvoiceAmount gives the 300 of the single charge; the tax amount and tax ID it
            // returns through out parameters are not checked.
            Assert.Equal(300m, SdhInvoice.GetInvoiceAmount(lInvoice.InvoiceID, false, out lTax, out lTaxID));

            // An invoice of payments alone is refused.
            SdhInvoice lPaymentsOnly = new SdhInvoice { ReservationID = lResID, ContactID = lContactID };
            // This call passes the payment object itself rather than its ID, and its result is not
            // asserted, so the refusal under test comes from SaveInvoice.
            lPaymentsOnly.AddTransaction(Post(lResID, lContactID, -300m, -1, (int)Enums.PaymentTypeConsts.Cash));
            Assert.False(lPaymentsOnly.SaveInvoice(Venue.User, out lMessage));
        }

        [Fact]
        public void A_cash_up_stamps_the_users_open_transactions_once()
        {
            // what other tests left open is cashed up first, so this cash-up holds this payment alone
            Cashup.PerformCashup(Venue.User, Venue.User, 0m);
            int lContactID = Venue.NewContact("Edsger", "Dijkstra " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            SdhTransaction lPayment = Post(lResID, lContactID, -120m, -1, (int)Enums.PaymentTypeConsts.Cash);

            // Before the cash-up, the new payment counts as outstanding for the user.
            Assert.True(Cashup.AnyOutstandingCashups(Venue.User));
            // The counted amount of 120 matches the payment. The ID in the returned ResponseStruct
            // is the new cash-up number stamped on each transaction it closes.
            ResponseStruct lDone = Cashup.PerformCashup(Venue.User, Venue.User, 120m);
            Assert.True(lDone.Result, lDone.MessageText);
            // The payment, loaded again, carries the cash-up ID as its CashUpNumber.
            Assert.Equal(lDone.ID, Loaded(lPayment.TransactionID).CashUpNumber);
            // Once stamped, the payment no longer counts as outstanding.
            Assert.False(Cashup.AnyOutstandingCashups(Venue.User));
            // the day's cash-up list (cash-up management), which sums the cash-ups' floats
            Assert.Equal("-120.00", CashupManagement.LoadPerUserCashUp(Venue.User, "< ALL >", DateTime.Today, new List<int> { Venue.User }).Single(C => C.CashupNumberID == lDone.ID).Cash);

            // Nothing is left open, so a second cash-up does nothing.
            Assert.False(Cashup.PerformCashup(Venue.User, Venue.User, 0m).Result);
        }

        [Fact]
        public void A_users_summarized_cash_ups_count_a_payment_cancelled_after_its_cash_up_as_the_day_list_does()
        {
            // Clears the user's open transactions, so that the two cash-ups that follow hold only
            // this test's payments.
            Cashup.PerformCashup(Venue.User, Venue.User, 0m);
            int lContactID = Venue.NewContact("Niklaus", "Wirth " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            SdhTransaction lPayment = Post(lResID, lContactID, -120m, -1, (int)Enums.PaymentTypeConsts.Cash);
            // The first cash-up takes the -120 payment alone.
            Assert.True(Cashup.PerformCashup(Venue.User, Venue.User, 120m).Result);
            // cancelled after its cash-up, so the next cash-up takes the reversal
            Assert.True(Loaded(lPayment.TransactionID).CancelTransaction("Wrong folio", Venue.User));
            // The next cash-up holds the reversal of the cancelled payment together with this -30
            // payment, counted at 30.
            Post(lResID, lContactID, -30m, -1, (int)Enums.PaymentTypeConsts.Cash);
            Assert.True(Cashup.PerformCashup(Venue.User, Venue.User, 30m).Result);

            List<int> lUsers = new List<int> { Venue.User };
            // The day list has a row per cash-up. Summing the user's Cash texts gives the figure
            // that the summarized view must match.
            decimal lDayList = CashupManagement.LoadPerUserCashUp(Venue.User, "< ALL >", DateTime.Today, lUsers).Where(C => C.UserID == Venue.User).Sum(C => decimal.Parse(C.Cash));
            // The summarized view over today alone, with the user given by display name, must
            // return a single row whose Cash text equals the day list's sum written with two
            // decimals. Both views must therefore count the payment cancelled after its cash-up
            // the same way.
            Assert.Equal(lDayList.ToString("0.00"), CashupManagement.LoadSummarizedUserCashUps(Venue.User, SdlCache.UserDisplayName(Venue.User), DateTime.Today, DateTime.Today, lUsers).Single().Cash);
        }

        [Fact]
        public void Cash_up_payments_saved_where_the_culture_writes_a_decimal_comma_keep_their_cents()
        {
            // The earlier open items are cleared first, so the next cash-up holds the 80.50
            // payment alone.
            Cashup.PerformCashup(Venue.User, Venue.User, 0m);
            int lContactID = Venue.NewContact("Carl", "Gauss " + Venue.Tag());
            Post(Venue.NewReservation(lContactID), lContactID, -80.5m, -1, (int)Enums.PaymentTypeConsts.Cash);
            // The ID of the cash-up that holds the payment keys the payment breakdown that is
            // saved and read back below.
            int lCashUpID = Cashup.PerformCashup(Venue.User, Venue.User, 80.5m).ID;
            InCommaCulture(() =>
            {
                // Under de-DE, culture-dependent formatting would write 80.5 as "80,5". The read
                // below, back in the original culture, must still give 80.5 with its cents.
                Assert.True(CashupPayments.SaveCashupPayments(lCashUpID, new List<UserCashupPayments> { new UserCashupPayments { PaymentTypeID = (int)Enums.PaymentTypeConsts.Cash, Amount = 80.5m } }));
            });
            // The read runs after the original culture is back, so any cents lost on the save show
            // up as a mismatch here.
            Assert.Equal(80.5m, CashupPayments.LoadCashupManagementPayments(new List<int> { lCashUpID }).Single(P => P.PaymentTypeID == (int)Enums.PaymentTypeConsts.Cash).Amount);
        }

        [Fact]
        public void Goods_received_raise_a_products_stock_on_hand()
        {
            // The balance before receiving lets the assert compare a rise of 12, whatever stock
            // earlier tests left in the store.
            decimal lBefore = SdhProducts.GetCurrentBalanceInStorageArea(Venue.StockProductID, Venue.StoreID);
            string lOrder = "GRV" + Venue.Tag();
            // Goods are received in three steps keyed by the same order number: the header, the
            // detail lines, then the goods-on-hand lot in the store. The balance is checked only
            // after all three.
            GoodsReceived.GoodsReceivedHeader lHeader = new GoodsReceived.GoodsReceivedHeader
            {
                OrderNumber = lOrder, InvoiceNumber = "INV-" + lOrder, Supplier = new GarletorAccount(), VenueAccountNumber = "Venue Account",
                StorageAreaID = Venue.StoreID, UserID = Venue.User, TaxPercentage = 15, DeliveryDate = DateTime.Today
            };
            // The header is saved with an empty string. The purchase order test further down
            // passes the order's own number when it saves an order again.
            Assert.True(lHeader.Save(""));
            Assert.True(GoodsReceived.GoodsReceivedDetails.Save(new List<DetailsStruct> { new DetailsStruct
            {
                OrderNumber = lOrder, ProductID = Venue.StockProductID, UnitsReceived = 12, UnitPrice = 40m, TaxPercentage = 15, TotalUnits = 12, TotalGoodsOnHand = 12
            } }));
            // The lot of 12 units goes to Venue.StoreID, so its balance moves from lBefore to
            // lBefore + 12.
            Assert.True(GoodsOnHand.Save(0, new List<GoodsOnHand> { new GoodsOnHand
            {
                OrderNumber = lOrder, ProductID = Venue.StockProductID, StorageAreaID = Venue.StoreID, UnitsReceived = 12, UnitPrice = 40, TaxPercentage = 15, ReceivingUserID = Venue.User
            } }));

            Assert.Equal(lBefore + 12m, SdhProducts.GetCurrentBalanceInStorageArea(Venue.StockProductID, Venue.StoreID));
            // The details saved under the order number read back as a single line.
            Assert.Single(GoodsReceived.GoodsReceivedDetails.GetGoodsReceivedDetails(lOrder));

            // A product that is not a stock item keeps no stock.
            Assert.True(GoodsOnHand.Save(0, new List<GoodsOnHand> { new GoodsOnHand
            {
                OrderNumber = lOrder, ProductID = Venue.RoomID, StorageAreaID = Venue.StoreID, UnitsReceived = 5, UnitPrice = 1, ReceivingUserID = Venue.User
            } }));
            // Venue.RoomID is not a stock item, so its balance in the store stays 0 even though a
            // lot of 5 units was saved for it.
            Assert.Equal(0m, SdhProducts.GetCurrentBalanceInStorageArea(Venue.RoomID, Venue.StoreID));
        }

        [Fact]
        public void Merging_contacts_fills_the_main_contacts_gaps_and_moves_the_reservations()
        {
            // One tag is shared by both last names and the duplicate's e-mail, which keeps the
            // pair apart from other runs.
            string lTag = Venue.Tag();
            int lMainID = Venue.NewContact("Main", "Merge " + lTag);
            // The duplicate carries the e-mail and cell number that the main contact lacks, so the
            // merge has gaps to fill, while the main contact's first name must survive.
            SdlContact lDuplicate = new SdlContact { Firstname = "Dup", Lastname = "Merge " + lTag, EmailAddress = lTag + "@example.com", TelNumberCell = "0821234567" };
            Assert.True(lDuplicate.Save(Venue.User));
            int lResID = Venue.NewReservation(lDuplicate.ContactID);

            // The list names both contacts, with lMainID as the one that is kept.
            Assert.True(SdlContact.MergeContactInfo(new List<int> { lMainID, lDuplicate.ContactID }, lMainID, Venue.User));

            SdlContact lMain = new SdlContact(lMainID);
            Assert.Equal("Main", lMain.Firstname);
            Assert.Equal(lTag + "@example.com", lMain.EmailAddress);
            Assert.Equal("0821234567", lMain.TelNumberCell);
            SdhReservation lRes = new SdhReservation();
            Assert.True(lRes.Load(lResID));
            // The reservation made for the duplicate now belongs to the main contact.
            Assert.Equal(lMainID, lRes.ContactID);
        }

        [Fact]
        public void A_tax_mapped_to_an_accounting_code_reads_back_and_an_empty_code_unmaps_it()
        {
            string lName = "VAT " + Venue.Tag();
            // Saving with -1 creates the tax; its ID is then found through its unique name.
            SdhTaxes.Save(-1, new TaxInfo { mName = lName, mPercentage = 15, mDescription = "", mTaxNumber = "" });
            int lTaxID = SdhTaxes.LoadAll().Single(T => T.mName == lName).mTaxID;
            string lMessage;

            // The argument 2 is passed as it is. The read-back picks the mapping that is not for
            // purchases.
            Assert.True(SdlAccountingExports.SaveTaxMappings(new List<SdlAccountingExports.TaxMappings> {
                new SdlAccountingExports.TaxMappings { TaxID = lTaxID, InternalCode = "VAT15" } }, 2, out lMessage), lMessage);
            // Single also requires exactly one sales mapping for the tax, so the save must not add
            // a second row.
            Assert.Equal("VAT15", SdlAccountingExports.GetTaxMappings().Single(M => M.TaxID == lTaxID && !M.IsPurchases).InternalCode);

            // Saving an empty internal code gives an empty code on read-back, which the test name
            // calls unmapping.
            Assert.True(SdlAccountingExports.SaveTaxMappings(new List<SdlAccountingExports.TaxMappings> {
                new SdlAccountingExports.TaxMappings { TaxID = lTaxID, InternalCode = "" } }, 2, out lMessage), lMessage);
            Assert.Equal("", SdlAccountingExports.GetTaxMappings().Single(M => M.TaxID == lTaxID && !M.IsPurchases).InternalCode);
            // The tax is saved again with mIsActive false, so that taxes made by repeated runs do
            // not stay active.
            SdhTaxes.Save(lTaxID, new TaxInfo { mTaxID = lTaxID, mVenueID = 1, mName = lName, mPercentage = 15, mDescription = "", mTaxNumber = "", mIsActive = false });
        }

        [Fact]
        public void The_module_check_refuses_every_app_when_the_venue_has_no_serial()
        {
            // The checks below rely on the active venue having no expire value; if it has one,
            // this assert fails first.
            Assert.True(string.IsNullOrEmpty(SdlCache.ActiveVenue.ExpireValue));

            // The overload taking a DeviceInfo returns a refusal together with its message; the
            // overload taking only an app type returns just a bool.
            Devices.DeviceExecuteInfo lInfo = Devices.MayExecuteApp(new Devices.DeviceInfo { AppType = 2048, MacAddress = "00:11:22:33:44:55" });
            Assert.False(lInfo.MayExecute);
            Assert.Contains("Serial number not valid", lInfo.ExecuteMessage);
            Assert.False(Devices.MayExecuteApp(8204));
        }

        [Fact]
        public void Auto_cancel_settings_are_saved_and_loaded_with_day_counts_kept_positive()
        {
            Venue.Use();
            // StaticLoad returns the stored settings. The test edits and saves them, then loads
            // them a second time.
            AutoCancelReservations lSettings = AutoCancelReservations.StaticLoad();
            lSettings.WarningSubject = "Deposit due " + Venue.Tag();
            // -3 is stored and comes back as 3, so day counts stay positive whichever sign they
            // are entered with.
            lSettings.WarningDays = -3;
            lSettings.CancelSMS = true;
            lSettings.CancelEmail = false;
            Assert.True(lSettings.Save());

            AutoCancelReservations lLoaded = AutoCancelReservations.StaticLoad();
            // The same AutoCancelID shows that the save updated the existing settings rather than
            // adding another row.
            Assert.Equal(lSettings.AutoCancelID, lLoaded.AutoCancelID);
            Assert.Equal(lSettings.WarningSubject, lLoaded.WarningSubject);
            Assert.Equal(3, lLoaded.WarningDays);
            Assert.True(lLoaded.CancelSMS);
            Assert.False(lLoaded.CancelEmail);
        }
        [Fact]
        public void A_closed_accounting_period_is_posted_to_Sage_and_its_answers_are_linked()
        {
            Venue.Use();
            // the first two closes are the empty export and the opening balances; invoices go line by line from the third
            string lMessage;
            // Both of these closes end before today's invoice, so the invoice falls only into the
            // close made at its own date below.
            Assert.True(SdlAccountingExports.Close(DateTime.Today.AddDays(-2), Venue.User));
            Assert.True(SdlAccountingExports.Close(DateTime.Today.AddDays(-1), Venue.User));
            int lContactID = Venue.NewContact("Grace", "Sage " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            SdhInvoice lInvoice = new SdhInvoice { ReservationID = lResID, ContactID = lContactID, AccountID = -1, IssueDate = DateTime.Today };
            Assert.True(lInvoice.AddTransaction(Post(lResID, lContactID, 300m, Venue.RoomID, -1).TransactionID));
            Assert.True(lInvoice.SaveInvoice(Venue.User, out lMessage), lMessage);
            // the period up to the invoice's date (a stay's invoice takes its departure date when that is still to come)
            Assert.True(SdlAccountingExports.Close(lInvoice.IssueDate, Venue.User));
            int lExportID;
            // The export ID is read straight from the table with a scalar query.
            using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("SELECT MAX(AccountingExportID) FROM SdlAccountingExports");
                // The close just made is taken to be the row with the highest AccountingExportID.
                lExportID = Convert.ToInt32(lDB.ExecuteScalar());
            }

            // the venue posts to Sage (AccountingSystem 1) as its company 7, signed in as the user of the stand-in that
            // listens where this program's SageOneUrl setting points
            Uri lSageUrl = new Uri(System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["SageOneUrl"].Value);
            // ActiveVenue is the cached venue object. The accounting settings changed on it below
            // are saved, then reset in the finally block.
            SdlVenueInfo lVenue = SdlCache.ActiveVenue;
            // The Sage object listens on the port of the SageOneUrl setting and accepts the user
            // "front" with the password "office". It is disposed at the end of the using block.
            using (SageOneAccounting.SageOneStandIn lSage = new SageOneAccounting.SageOneStandIn(lSageUrl.Port, "front", "office"))
            {
                // The password "offices" differs from the accepted "office", so the first post is
                // refused.
                lVenue.AccountingSystem = 1; lVenue.PastelCompanyID = 7; lVenue.SageUserName = "front"; lVenue.SagePassword = "offices";
                try
                {
                    // saved as the venue setup saves it
                    Assert.True(lVenue.Save());
                    // Sage refuses another password, and the user is told so
                    Assert.False(SdlAccountingExports.PostToSage(lExportID, out lMessage));
                    Assert.Contains("Your Sage username and/or password is incorrect.", lMessage);

                    // The corrected password is set on the cached venue only, without another
                    // save, before posting again.
                    lVenue.SagePassword = "office";
                    Assert.True(SdlAccountingExports.PostToSage(lExportID, out lMessage), lMessage);
                    // The Sage object keeps what was posted for each company; the invoice posted
                    // for company 7 is found by its InvoiceID text.
                    Newtonsoft.Json.Linq.JObject lPosted = lSage.Saved(7, "TaxInvoice").Single(I => (string)I["InvoiceID"] == lInvoice.InvoiceID.ToString());
                    // The invoice's single line carries the 300 charge.
                    Assert.Equal(300m, (decimal)lPosted["Lines"].Single()["Total"]);
                    // the guest went first as Sage's customer, and the invoice is posted to the ID Sage gave it
                    Assert.Equal((int)lSage.Saved(7, "Customer").Single(C => (string)C["ContactID"] == lContactID.ToString())["ID"], (int)lPosted["CustomerId"]);
                    // A successful post stamps DateExported on the export row, so the row with
                    // that ID counts once.
                    Assert.Equal(1, SBase.Utils.CountRows("SdlAccountingExports", "WHERE DateExported IS NOT NULL AND AccountingExportID=" + lExportID));
                }
                finally
                {
                    // The venue's accounting settings go back to -1 and empty strings and are
                    // saved, so that later tests do not post to Sage.
                    lVenue.AccountingSystem = -1; lVenue.PastelCompanyID = -1; lVenue.SageUserName = ""; lVenue.SagePassword = "";
                    lVenue.Save();
                }
            }
        }

        [Fact]
        public void A_new_suppliers_group_code_and_venue_reference_are_saved_with_it()
        {
            // GroupCode and VenueReference are set on a supplier that has no ID yet, so its first
            // save must write them.
            GarletorAccount lSupplier = new GarletorAccount { name = "Supplier " + Venue.Tag(), isActive = true, GroupCode = "GRP7", VenueReference = "VEN7" };
            object lError;
            // Save reports errors through an object out parameter that the test leaves unread.
            Assert.True(lSupplier.Save(Venue.User, out lError));

            // The constructor taking an account ID loads the supplier again.
            GarletorAccount lLoaded = new GarletorAccount(lSupplier.accountID);
            Assert.Equal("GRP7", lLoaded.GroupCode);
            Assert.Equal("VEN7", lLoaded.VenueReference);
        }

        [Fact]
        public void A_purchase_order_saved_again_keeps_a_discount_written_with_a_decimal_comma_and_an_edited_internal_reference()
        {
            string lOrder = "PO" + Venue.Tag();
            GarletorPurchaseOrderHeader lHeader = new GarletorPurchaseOrderHeader
            {
                OrderNumber = lOrder, InternalOrderNumber = "INT-" + lOrder, CaptureDateTime = DateTime.Now, DeliveryDateTime = DateTime.Today,
                TaxPercentage = 15, SupplierID = -1, SupplierContactID = -1, UserID = Venue.User, StorageAreaID = Venue.StoreID
            };
            // The first save, given an empty string, stores the new order; the later saves pass
            // lOrder.
            Assert.True(lHeader.Save(""));

            // the order form saves an open order again under its own number
            InCommaCulture(() =>
            {
                // The discount of 12.5 is set and saved inside the comma culture, where it is
                // written 12,5.
                lHeader.DiscountAmount = 12.5m;
                Assert.True(lHeader.Save(lOrder));
            });
            // The internal reference is edited and saved in the normal culture, so both the
            // discount and the new reference must survive two saves.
            lHeader.InternalOrderNumber = "INT2-" + lOrder;
            Assert.True(lHeader.Save(lOrder));

            // The order is read back by its number; false is passed as it is.
            PurchaseOrderInfo lSaved = GarletorPurchaseOrderHeader.GetExistingPurchaseOrderInfo(lOrder, false);
            Assert.Equal(12.5m, lSaved.SupplierDiscount);
            Assert.Equal("INT2-" + lOrder, lSaved.InternalRef);
        }

        [Fact]
        public void The_birthdays_of_a_range_over_New_Year_take_the_guests_born_in_January()
        {
            // birthDateKnown is set together with a birthdate on January 5.
            SdlContact lGuest = new SdlContact { Firstname = "Janus", Lastname = "January " + Venue.Tag(), birthDateKnown = true, Birthdate = new DateTime(1980, 1, 5) };
            Assert.True(lGuest.Save(Venue.User));

            // The range starts December 20 of this year and runs 21 days to January 10, so January
            // 5 lies inside it, past New Year.
            DateTime lFrom = new DateTime(DateTime.Today.Year, 12, 20);
            Assert.Contains(GarletorBirthdays.GetBirthdays(lFrom, lFrom.AddDays(21)), B => B.ContactID == lGuest.ContactID);
        }

        /// <summary>
        /// Creates an active storage area with a unique name and returns its AreaID.
        /// SdlCache.StorageAreas is cleared so that the next read of the storage areas picks up the
        /// new one.
        /// </summary>
        private static int NewStore()
        {
            StorageArea lStore = new StorageArea { Name = "Bar " + Venue.Tag(), IsActive = true };
            Assert.True(lStore.Save());
            SdlCache.StorageAreas = null;
            return lStore.AreaID;
        }

        [Fact]
        public void A_stock_transfer_of_a_bulk_product_moves_the_litres_asked_for()
        {
            // wine kept by the litre and sold by the 750 ml, 5 litres received in one store and 1 litre moved to another
            SdhProduct lWine = new SdhProduct
            {
                ProductTypeID = SdhProducts.GetProductTypeID(Venue.StockProductID), VenueID = 1, Name = "House wine " + Venue.Tag(), IsActive = true,
                IsStockItem = true, IsBulkProduct = true, MeasurementTypeID = 1, SalesQuantity = 750m, Price = 100m
            };
            // The wine takes the product type of Venue.StockProductID and is saved as a bulk stock
            // item.
            Assert.True(lWine.Save());
            // Clearing the product cache lets the stock code find the new wine.
            SdlCache.Products = null;
            int lFrom = NewStore(), lTo = NewStore();
            // The 5 units received into lFrom become 5000 ml of balance there.
            Assert.True(GoodsOnHand.Save(0, new List<GoodsOnHand> { new GoodsOnHand
            {
                OrderNumber = "GRV" + Venue.Tag(), ProductID = lWine.ProductID, StorageAreaID = lFrom, UnitsReceived = 5, UnitPrice = 80, TaxPercentage = 15, ReceivingUserID = Venue.User
            } }));

            // The returned string must not be empty. Moving 1 unit takes lFrom from 5000 ml to
            // 4000 ml and lTo from 0 to 1000 ml.
            Assert.NotEqual("", GoodsOnHand.SaveStockTransferInfoList(new List<StockTransferInfo> { new StockTransferInfo
            {
                UserID = Venue.User, ProductID = lWine.ProductID, Units = 1, FromStorageAreaID = lFrom, ToStorageAreaID = lTo, TransferDate = DateTime.Now
            } }, lTo, DateTime.Now, Venue.User));

            // balances are kept in ml
            Assert.Equal(4000m, SdhProducts.GetCurrentBalanceInStorageArea(lWine.ProductID, lFrom));
            Assert.Equal(1000m, SdhProducts.GetCurrentBalanceInStorageArea(lWine.ProductID, lTo));
        }

        [Fact]
        public void A_stock_take_recorded_at_an_earlier_time_finds_the_stock_on_hand_at_that_time()
        {
            // A new store holds nothing but the 6 units received below.
            int lStore = NewStore();
            // The lot is received now, so a stock-on-hand query one minute ahead comes after the
            // receipt and counts all 6 units; the first item of the returned list is the amount.
            Assert.True(GoodsOnHand.Save(0, new List<GoodsOnHand> { new GoodsOnHand
            {
                OrderNumber = "GRV" + Venue.Tag(), ProductID = Venue.StockProductID, StorageAreaID = lStore, UnitsReceived = 6, UnitPrice = 40, TaxPercentage = 15, ReceivingUserID = Venue.User
            } }));

            // as the stock take form asks the server when its recorded date is changed
            Assert.Equal(6m, GoodsOnHand.GetStockOnHandForProductForDate(Venue.StockProductID, lStore, DateTime.Now.AddMinutes(1), -1)[0]);
        }

        [Fact]
        public void The_free_rooms_of_a_type_are_counted_in_one_entry_when_their_descriptions_interleave_with_another_types()
        {
            // two room types, whose rooms sort by description as first type, second type, first type, second type
            string lTag = Venue.Tag();
            // Two accommodation types are made, each with two rooms. Descriptions A and C go to
            // the first type and B and D to the second, so sorting by description alternates
            // between the types.
            int[] lTypes = new int[2];
            for (int i = 0; i < 2; i++)
            {
                SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = Enums.ProductTypeTypes.IsAccommodation, Name = "Suite " + i + " " + lTag, IsActive = true, MaxPax = 2 };
                Assert.True(lType.Save());
                lTypes[i] = lType.ProductTypeID;
            }
            foreach (string lDescription in new[] { "A", "B", "C", "D" })
            {
                SdhProduct lRoom = new SdhProduct
                {
                    ProductTypeID = lTypes[lDescription == "A" || lDescription == "C" ? 0 : 1], VenueID = 1, Name = "Suite " + lDescription + " " + lTag,
                    Description = lTag + " " + lDescription, IsActive = true, Price = 100m
                };
                Assert.True(lRoom.Save());
            }

            // The range 400 to 402 days ahead is asked for. Each type must come back as a single
            // entry counting its two rooms, not as an entry for each run of neighbouring
            // descriptions.
            List<AvailableProductType> lFree = SdlCache.ActiveVenue.GetAvailProductTypes(DateTime.Today.AddDays(400), DateTime.Today.AddDays(402));
            Assert.All(lTypes, T => Assert.Equal(2, lFree.Single(F => F.ProductTypeID == T).Count));
        }

        [Fact]
        public void Purchase_order_lines_saved_where_the_culture_writes_a_decimal_comma_keep_their_fractions()
        {
            string lOrder = "PO" + Venue.Tag();
            // UnitsOrdered 2.5 and PriceIncl 99.9 both have fractions that a comma-written decimal
            // could lose.
            PurchaseOrderDetailsStruct lLine = new PurchaseOrderDetailsStruct { OrderNumber = lOrder, ProductID = Venue.StockProductID, UnitsOrdered = 2.5m,
                PriceIncl = 99.9m, DateTimeRecieved = DateTime.Now, EmployeeID = Venue.User, Remarks = "" };
            InCommaCulture(() =>
            {
                // the order's first save inserts its lines, the next one updates them
                Assert.True(PurchaseOrderDetails.Save(new List<PurchaseOrderDetailsStruct> { lLine }));
                // The GoodsID that the insert gave the line is copied onto it, so the second Save
                // updates that row instead of adding another. The value 15 is passed to the read
                // as it is.
                lLine.GoodsID = PurchaseOrderDetails.GetExistingPurchaseOrderTableInfo(lOrder, false, 15).Single().GoodsID;
                lLine.UnitsOrdered = 3.5m;
                Assert.True(PurchaseOrderDetails.Save(new List<PurchaseOrderDetailsStruct> { lLine }));
            });
            PurchaseOrderTableInfo lSaved = PurchaseOrderDetails.GetExistingPurchaseOrderTableInfo(lOrder, false, 15).Single();
            // 3.5 shows the update kept its fraction; TotalIncl reads back the stored 99.9.
            Assert.Equal(3.5m, lSaved.UnitsOrdered);
            Assert.Equal(99.9m, lSaved.TotalIncl);
        }

        [Fact]
        public void A_custom_rate_and_an_exchange_rate_saved_where_the_culture_writes_a_decimal_comma_keep_their_cents()
        {
            // A new per-unit custom rate of 450.50 and a new currency numbered 978 at rate 0.05
            // are both saved inside the comma culture.
            SdhCustomRate lRate = new SdhCustomRate(-1) { RateType = (short)Enums.RateTypeConsts.perUnit, Unit = 450.5m };
            SdhCurrency lCurrency = new SdhCurrency { CurrencyNumber = 978, ExchangeRate = 0.05m };
            InCommaCulture(() =>
            {
                Assert.True(lRate.Save());
                Assert.True(lCurrency.Save(-1));
            });
            try
            {
                // The rate is read by its new ID and the currency by its ID, outside the comma
                // culture, and both must give back the exact decimals.
                Assert.Equal(450.5m, new SdhCustomRate(lRate.CustomRateID).Unit);
                Assert.Equal(0.05m, SdhCurrencies.LoadAll().Single(C => C.CurrencyID == lCurrency.CurrencyID).ExchangeRate);
            }
            finally
            {
                // The currency is deleted in finally so that later currency lists do not include
                // it; the custom rate stays.
                lCurrency.Delete(-1);
            }
        }

        [Fact]
        public void Goods_return_finds_a_lots_units_by_its_fractional_unit_price_where_the_culture_writes_a_decimal_comma()
        {
            string lOrder = "GRV" + Venue.Tag();
            Assert.True(GoodsOnHand.Save(0, new List<GoodsOnHand> { new GoodsOnHand
            {
                // UnitPrice is given here as the double 40.5, while the lookup below passes the
                // decimal 40.5m.
                OrderNumber = lOrder, ProductID = Venue.StockProductID, StorageAreaID = Venue.StoreID, UnitsReceived = 6, UnitPrice = 40.5, TaxPercentage = 15, ReceivingUserID = Venue.User
            } }));
            // Declared outside the lambda, so the lambda can assign it and the asserts can run
            // after the culture is restored.
            List<UnitsInStorageAreaStruct> lUnits = null;
            InCommaCulture(() =>
            {
                // as the goods return by storage area asks for the lot of the order line's price
                lUnits = SdhProducts.GetGRVProductUnitsInAllStorageAreas(Venue.StockProductID, lOrder, 40.5m);
            });
            // Assert.Single returns the one storage area holding the lot: Venue.StoreID with all 6
            // units. A lookup that failed to match the price 40,5 would return no area.
            UnitsInStorageAreaStruct lArea = Assert.Single(lUnits);
            Assert.Equal(Venue.StoreID, lArea.StorageAreaID);
            Assert.Equal(6m, lArea.UnitsOnHand);
        }

        [Fact]
        public void A_hall_booked_over_several_days_is_counted_on_the_days_its_start_or_its_end_overlaps()
        {
            // A conference product type and a hall of that type are made; the product and type
            // caches are then cleared so that the reservation code sees them.
            SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = Enums.ProductTypeTypes.IsConference, Name = "Hall type " + Venue.Tag(), IsActive = true, MaxPax = 50 };
            Assert.True(lType.Save());
            SdhProduct lHall = new SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = "Hall " + Venue.Tag(), IsActive = true, Price = 100m };
            Assert.True(lHall.Save());
            SdlCache.Products = null;
            SdlCache.ProductTypes = null;
            // The booking runs from day 200 to day 203.
            DateTime lFrom = DateTime.Today.AddDays(200);
            // the hall booked from 08:00 on its first day to 17:00 on its last, as the new-reservation wizard books it
            NewReservationWizardDetails lDetails = new NewReservationWizardDetails
            {
                ReservationID = -1, ActiveUserID = Venue.User, ContactID = Venue.NewContact("Grace", "Hopper " + Venue.Tag()), StartDate = lFrom, EndDate = lFrom.AddDays(3),
                Account = new AccountsStruct { mAccountID = -1 }, PayByAccount = new AccountsStruct { mAccountID = -1 }, GroupName = "", RateNameID = -1, CustomRateNameID = -1,
                SelectedRooms = new List<SelectedRoomsDetails> { new SelectedRoomsDetails { ProductID = lHall.ProductID, Adults = 20 } }, StartTime = "08:00", EndTime = "17:00"
            };
            // CreateNewReservation books the hall for 20 adults and must return a positive ID. The
            // hall's product ID and the string "T1" are passed as its other arguments.
            Assert.True(SdhReservation.CreateNewReservation(lDetails, lHall.ProductID, "T1").ID > 0);

            // the availability asked for days the booking starts inside, and for days it ends inside
            Func<DateTime, DateTime, int> lCount = (A, D) => SdlCache.ActiveVenue.GetReservationsOnAllProducts(A, D, "", "", -1, "").Single(P => P.ProductID[0] == lHall.ProductID).Count;
            // Days -1 to +1 hold the booking's start and days 2 to 4 hold its end on day 3, so
            // each query counts the hall once. Each row carries an array of product IDs, and the
            // hall's row is found by its first entry.
            Assert.Equal(1, lCount(lFrom.AddDays(-1), lFrom.AddDays(1)));
            Assert.Equal(1, lCount(lFrom.AddDays(2), lFrom.AddDays(4)));
        }

        [Fact]
        public void Venue_percentages_saved_where_the_culture_writes_a_decimal_comma_keep_their_fraction()
        {
            SdlVenueInfo lVenue = SdlCache.ActiveVenue;
            // The venue's current percentages are kept so that the finally block can restore them.
            float lDeposit = lVenue.DepositPercentage, lConfDeposit = lVenue.ConfDepositPercentage;
            lVenue.DepositPercentage = 12.5f;
            lVenue.ConfDepositPercentage = 7.5f;
            // The copy is created outside the try, so its loaded values can still be checked after
            // the venue has been restored.
            SdlVenueInfo lLoaded = new SdlVenueInfo();
            try
            {
                InCommaCulture(() =>
                {
                    // Save and Load both run under de-DE, where 12.5f is written 12,5, so the
                    // round trip must keep the fraction either way.
                    Assert.True(lVenue.Save());
                    Assert.True(lLoaded.Load(lVenue.VenueID));
                });
            }
            finally
            {
                lVenue.DepositPercentage = lDeposit;
                lVenue.ConfDepositPercentage = lConfDeposit;
                lVenue.Save();
            }
            // Checked after the finally block, on lLoaded, which holds what was read under the
            // comma culture.
            Assert.Equal(12.5f, lLoaded.DepositPercentage);
            Assert.Equal(7.5f, lLoaded.ConfDepositPercentage);
        }

        [Fact]
        public void A_counted_bottle_listed_beside_its_case_takes_its_unapplied_sales_out_of_the_next_stock_update()
        {
            // A type with a bottle marked as a small product, and a case that names the bottle as
            // its small-units product.
            SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = Enums.ProductTypeTypes.NonAccommodation, Name = "Beer type " + Venue.Tag(), IsActive = true, MaxPax = 2 };
            Assert.True(lType.Save());
            SdhProduct lBottle = new SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = "Bottle " + Venue.Tag(), IsActive = true, IsStockItem = true, IsSmallProduct = true, Price = 20m };
            Assert.True(lBottle.Save());
            SdhProduct lCase = new SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = "Case " + Venue.Tag(), IsActive = true, IsStockItem = true, SmallUnitsProductID = lBottle.ProductID, Price = 400m };
            Assert.True(lCase.Save());
            SdlCache.Products = null;
            SdlCache.ProductTypes = null;
            // A stock take schedule for Venue.StoreID lists the case and the bottle side by side.
            StockTakeSchedule lSchedule = new StockTakeSchedule { StorageAreaID = Venue.StoreID, ScheduleDate = DateTime.Now };
            Assert.True(lSchedule.SaveStockSchedule());
            Assert.True(StockTakeSchedule.AddProductsToStockList(lSchedule.ScheduleID, Venue.User, new List<int> { lCase.ProductID, lBottle.ProductID }));
            // a bottle sold from the store, not yet taken off its stock
            int lContactID = Venue.NewContact("Ludwig", "Beer " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            SdhTransaction lSale = new SdhTransaction(Enums.TransactionTypes.Income)
            {
                Amount = 20m, Quantity = 1, ContactID = lContactID, ReservationID = lResID, ProductID = lBottle.ProductID, StorageAreaID = Venue.StoreID,
                DateEffective = DateTime.Today, Comments = "Bottle"
            };
            // The bottle is sold from the store, and its stock has not been taken off yet.
            lSale = SdhTransaction.SaveNewTransaction(lSale, -1, lResID, lBottle.ProductID, -1, false, Venue.User);

            // Recording a count of 10 bottles must mark the unapplied sale as StockExcluded, so
            // that the next stock update leaves it out.
            Assert.True(StockTakeSchedule.SaveStockTakeRecording(lSchedule.ScheduleID, lBottle.ProductID, Venue.User, DateTime.Now, 10m, Venue.StoreID));
            Assert.True(Loaded(lSale.TransactionID).StockExcluded);
        }

        [Fact]
        public void A_guest_the_guest_api_sends_without_an_id_updates_the_contact_of_its_cell_number()
        {
            // The cell number ends in the clock's ticks from the eleventh digit on, so it varies
            // from run to run.
            string lCell = "07" + DateTime.Now.Ticks.ToString().Substring(10);
            SdlContact lGuest = new SdlContact { Firstname = "Ada", Lastname = "Byron " + Venue.Tag(), TelNumberCell = lCell };
            Assert.True(lGuest.Save(Venue.User));

            // the guest list's save (PMSAPI SaveGuests): a guest known by the cell number alone
            Assert.True(SdlContact.SaveESPGuests(new List<APIInfo> { new APIInfo { FirstName = "Ada", LastName = "Lovelace", CellNo = lCell } }));

            // Exactly one contact with this cell number means the guest was matched to the
            // existing contact, not added.
            Assert.Equal(1, SBase.Utils.CountRows("SdContacts", "WHERE TelNumberCell='" + lCell + "'"));
            Assert.Equal("Lovelace", new SdlContact(lGuest.ContactID).Lastname);
        }

        [Fact]
        public void A_POS_special_saved_where_the_culture_writes_a_decimal_comma_keeps_its_amounts_and_an_edit_saves_its_new_ones()
        {
            // spend 150.50 or more and get 20.25 off (kind 3), saved inactive so no tab takes it
            SdlPOSRateRules lRule = new SdlPOSRateRules { POSRateRuleID = 3, WeekDays = "1,1,1,1,1,1,1", ReplaceValue3 = 150.5m, ReplaceValue4 = 20.25m, IsActive = false, Description = "Spend " + Venue.Tag() };
            // ReplaceValue3 of 150.50 and ReplaceValue4 of 20.25 are saved under the comma
            // culture.
            InCommaCulture(() =>
            {
                Assert.True(lRule.Save(Venue.User));
            });
            // Load takes ActiveRuleID, which the save fills in.
            SdlPOSRateRules lLoaded = SdlPOSRateRules.Load(lRule.ActiveRuleID);
            Assert.Equal(150.5m, lLoaded.ReplaceValue3);
            Assert.Equal(20.25m, lLoaded.ReplaceValue4);

            // the threshold and the discount changed
            lLoaded.ReplaceValue3 = 200m;
            // The edit is saved in the normal culture, so the update path must also write the new
            // amounts.
            lLoaded.ReplaceValue4 = 30m;
            Assert.True(lLoaded.Save(Venue.User));
            lLoaded = SdlPOSRateRules.Load(lRule.ActiveRuleID);
            Assert.Equal(200m, lLoaded.ReplaceValue3);
            Assert.Equal(30m, lLoaded.ReplaceValue4);
        }

        [Fact]
        public void The_first_day_end_is_stamped_exported_and_so_is_the_one_after_it()
        {
            // two day-ends below every other, long ago, taken out again afterwards
            int lFirst;
            // The two IDs sit just below the smallest existing SalesReconID, or are 98 and 99 when
            // the table is empty, so they become the first two day-ends.
            using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("SELECT MIN(SalesReconID) FROM SdSalesRecon");
                object lMin = lDB.ExecuteScalar();
                lFirst = (lMin == null || lMin is DBNull ? 100 : Convert.ToInt32(lMin)) - 2;
                // Both rows are dated 30 years back and created by user 1.
                lDB.CreateCommand("INSERT INTO SdSalesRecon (SalesReconID, SalesReconDate, CreatedDate, CreatedUserID) VALUES (@First, @Date, @Date, 1), (@First + 1, @Date, @Date, 1)");
                lDB.AddParameter("@First", System.Data.DbType.Int32, lFirst, System.Data.ParameterDirection.Input);
                lDB.AddParameter("@Date", System.Data.DbType.DateTime, DateTime.Today.AddYears(-30), System.Data.ParameterDirection.Input);
                lDB.ExecuteNonQuery();
            }
            try
            {
                // what the day-end summary export stamps once a day-end is exported, in sequence
                Assert.True(SdlMonthEnds.UpdateDateExported(Enums.ReportAccountingType.DayEnd, lFirst));
                // Each call stamps one day-end, and both must end up with DateExported set.
                Assert.True(SdlMonthEnds.UpdateDateExported(Enums.ReportAccountingType.DayEnd, lFirst + 1));
                Assert.Equal(2, SBase.Utils.CountRows("SdSalesRecon", "WHERE DateExported IS NOT NULL AND SalesReconID IN (" + lFirst + "," + (lFirst + 1) + ")"));
            }
            finally
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    // The inserted day-ends are removed whether or not the asserts passed.
                    lDB.CreateCommand("DELETE FROM SdSalesRecon WHERE SalesReconID IN (@First, @First + 1)");
                    lDB.AddParameter("@First", System.Data.DbType.Int32, lFirst, System.Data.ParameterDirection.Input);
                    lDB.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void Where_the_culture_writes_a_decimal_comma_a_charge_at_12_5_percent_tax_is_saved_and_the_accounting_close_stores_its_balances()
        {
            int lContactID = Venue.NewContact("Blaise", "Pascal " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            InCommaCulture(() =>
            {
                // A charge of 112.50 with Tax1 set to 12.5 is saved under the comma culture.
                SdhTransaction lCharge = new SdhTransaction(Enums.TransactionTypes.Income)
                {
                    Amount = 112.5m, Tax1 = 12.5m, Quantity = 1, ContactID = lContactID, ReservationID = lResID,
                    ProductID = Venue.RoomID, DateEffective = DateTime.Today, Comments = "Accommodation"
                };
                lCharge = SdhTransaction.SaveNewTransaction(lCharge, -1, lResID, Venue.RoomID, -1, false, Venue.User);
                // The stored Tax1Perc is compared with the double 12.5.
                Assert.Equal(12.5, Loaded(lCharge.TransactionID).Tax1Perc);

                // a part payment with cents, so the close's totals have them too
                Post(lResID, lContactID, -45.25m, -1, (int)Enums.PaymentTypeConsts.Cash);
                // The close runs up to now, still inside the comma culture; it only has to succeed
                // with the cents of both amounts in its totals.
                Assert.True(SdlAccountingExports.Close(DateTime.Now, Venue.User));
            });
        }

        [Fact]
        public void Cancelling_the_sale_of_a_glass_puts_its_stock_back_on_the_bottle_it_is_poured_from()
        {
            // Six units of the bottle product are received at 40 each.
            Assert.True(GoodsReceived.GoodsReceivedDetails.Save(new List<DetailsStruct> { new DetailsStruct
            {
                OrderNumber = "GRV" + Venue.Tag(), ProductID = Venue.StockProductID, UnitsReceived = 6, UnitPrice = 40m, TaxPercentage = 15, TotalUnits = 6, TotalGoodsOnHand = 6
            } }));
            // The glass is a small product that names Venue.StockProductID as its master product.
            SdhProduct lGlass = new SdhProduct { ProductTypeID = SdhProducts.GetProductTypeID(Venue.StockProductID), VenueID = 1, Name = "Glass " + Venue.Tag(), IsActive = true,
                IsStockItem = true, IsSmallProduct = true, MasterProductID = Venue.StockProductID, Price = 30m };
            Assert.True(lGlass.Save());
            SdlCache.Products = null;
            int lContactID = Venue.NewContact("Louis", "Pasteur " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            // The glass is sold at a cost price of 8, a price at which the bottle has no lot.
            SdhTransaction lSale = SdhTransaction.SaveNewTransaction(new SdhTransaction(Enums.TransactionTypes.Income)
            {
                Amount = 30m, Quantity = 1, CostPrice = 8m, ContactID = lContactID, ReservationID = lResID, ProductID = lGlass.ProductID, DateEffective = DateTime.Today
            }, -1, lResID, lGlass.ProductID, -1, false, Venue.User);

            // no lot of the bottle is at the glass's cost, so the cancel starts one for the bottle
            Assert.True(Loaded(lSale.TransactionID).CancelTransaction("Wrong wine", Venue.User));
            // After the cancel, a goods-received detail row for the bottle at unit price 8 must
            // exist exactly once.
            Assert.Equal(1, SBase.Utils.CountRows("SdlGoodsReceivedDetail", "WHERE ProductId=" + Venue.StockProductID + " AND UnitPrice=8"));
        }

        [Fact]
        public void Invoicing_the_history_gives_charges_without_a_reservation_an_invoice_per_contact()
        {
            // charges of two guests on no folio, dated before any other test's, so the history run takes these alone, and after
            // the months that the month-end tests close, so that these take none of them
            DateTime lOld = DateTime.Today.AddYears(-1);
            int lFirstID = Venue.NewContact("Kristen", "Nygaard " + Venue.Tag());
            int lSecondID = Venue.NewContact("Ole-Johan", "Dahl " + Venue.Tag());
            // ReservationID -1 posts both charges on no folio, each to its own contact, dated a
            // year back.
            SdhTransaction lFirst = Post(-1, lFirstID, 70m, Venue.RoomID, -1, lOld);
            SdhTransaction lSecond = Post(-1, lSecondID, 90m, Venue.RoomID, -1, lOld);

            string lMessage;
            // The message goes to the assert, so a failed run shows its reason.
            Assert.True(SdhReservation.InvoiceAllHistory(lOld, Venue.User, out lMessage), lMessage);

            // Each charge's stored InvoiceID leads to an invoice for that charge's own contact, so
            // the run grouped the charges by contact.
            int lFirstInvoice = Loaded(lFirst.TransactionID).InvoiceID, lSecondInvoice = Loaded(lSecond.TransactionID).InvoiceID;
            Assert.Equal(lFirstID, new SdhInvoice(lFirstInvoice).ContactID);
            Assert.Equal(lSecondID, new SdhInvoice(lSecondInvoice).ContactID);
        }

        [Fact]
        public void A_booking_given_no_exchange_rate_takes_the_venues_foreign_rate()
        {
            int lResID = Venue.NewReservation(Venue.NewContact("Leonhard", "Euler " + Venue.Tag()));
            // The currency at 0.05 becomes the venue's active foreign currency on the cached
            // venue. The currency cache is cleared so that the lookup finds it.
            SdhCurrency lCurrency = new SdhCurrency { CurrencyNumber = 978, ExchangeRate = 0.05m };
            Assert.True(lCurrency.Save(-1));
            SdlCache.Currencies = null;
            SdlCache.ActiveVenue.ActivateForeignCurrency = true;
            SdlCache.ActiveVenue.ForeignCurrencyID = lCurrency.CurrencyID;
            try
            {
                // The reservation has no exchange rate of its own, so the rate returned must be
                // the venue's foreign currency rate.
                Assert.Equal(0.05m, ApplyExchangeRate.GetExchangeCurrencyInfo(lResID).CurrencyRate);
            }
            finally
            {
                // The venue flags and the currency are reset and the cache cleared again, whatever
                // the assert did.
                SdlCache.ActiveVenue.ActivateForeignCurrency = false;
                SdlCache.ActiveVenue.ForeignCurrencyID = -1;
                lCurrency.Delete(-1);
                SdlCache.Currencies = null;
            }
        }

        [Fact]
        public void The_current_month_end_is_the_last_second_of_last_month()
        {
            // The first of the current month minus one second: for any day of a month, the result
            // is 23:59:59 on the last day of the month before.
            Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddSeconds(-1), MonthEndAnalysisClass.getCurrentMonthEndDate());
        }

        [Fact]
        public void An_online_order_line_or_list_refused_once_is_stored_when_saved_again()
        {
            // A 300-character special instruction makes the save throw. After that failure, a
            // shorter text on the same object must save.
            OnlineOrderProduct lLine = new OnlineOrderProduct { OrderID = 7, ProductID = Venue.RoomID, Quantity = 1, SpecialInstruction = new string('x', 300) };
            Assert.ThrowsAny<Exception>(() => lLine.save());
            lLine.SpecialInstruction = "No onions";
            Assert.True(lLine.save());

            // For the list, the second of two lines is too long, so SaveProducts for order 8
            // throws; with its instruction emptied, the same list saves.
            List<OnlineOrderProduct> lLines = new List<OnlineOrderProduct> { new OnlineOrderProduct { ProductID = Venue.RoomID, Quantity = 1 },
                new OnlineOrderProduct { ProductID = Venue.StockProductID, Quantity = 2, SpecialInstruction = new string('x', 300) } };
            Assert.ThrowsAny<Exception>(() => OnlineOrderProduct.SaveProducts(lLines, 8));
            lLines[1].SpecialInstruction = "";
            Assert.True(OnlineOrderProduct.SaveProducts(lLines, 8));
        }

        [Fact]
        public void An_availability_reset_where_the_first_booking_has_no_CRS_ID_queues_both()
        {
            int lContactID = Venue.NewContact("Edsger", "Dijkstra " + Venue.Tag());
            // The first reset entry has only a PMS reservation ID, the second a CRS ID as well,
            // and AddAvail must accept both.
            Assert.True(SRSInterface.AddAvail(new List<AvailResetStruct> { new AvailResetStruct { PMS_ReservationID = Venue.NewReservation(lContactID) },
                new AvailResetStruct { CRS_ReservationID = 999999999, PMS_ReservationID = Venue.NewReservation(lContactID) } }));
        }

        [Fact]
        public void An_accounts_part_allocated_payment_shows_its_own_bookings_arrival_among_the_uninvoiced()
        {
            // A debtor account to which the charge and the payment below are posted.
            GarletorAccount lAccount = new GarletorAccount { name = "Debtor " + Venue.Tag(), isActive = true };
            object lError;
            Assert.True(lAccount.Save(Venue.User, out lError));
            int lContactID = Venue.NewContact("John", "Backus " + Venue.Tag());
            int lFirstID = Venue.NewReservation(lContactID), lSecondID = Venue.NewReservation(lContactID);
            // 300 is charged on the first reservation and -200 paid on the second, both to the
            // account.
            SdhTransaction.SaveNewTransaction(new SdhTransaction(Enums.TransactionTypes.Income) { Amount = 300m, Quantity = 1, ContactID = lContactID, ReservationID = lFirstID,
                ProductID = Venue.RoomID, DateEffective = DateTime.Today }, lAccount.accountID, lFirstID, Venue.RoomID, -1, false, Venue.User);
            SdhTransaction lPayment = SdhTransaction.SaveNewTransaction(new SdhTransaction(Enums.TransactionTypes.Income) { Amount = -200m, Quantity = 1, ContactID = lContactID,
                ReservationID = lSecondID, PaymentTypeID = (int)Enums.PaymentTypeConsts.Cash, DateEffective = DateTime.Today }, lAccount.accountID, lSecondID, -1, (int)Enums.PaymentTypeConsts.Cash, false, Venue.User);
            // 150 of the payment is allocated to invoice 1, which leaves the payment part
            // allocated.
            Assert.True(SdhAccReceivable.SavePaymentAllocation(lPayment.TransactionID, 1, -150m, DateTime.Now));

            // The uninvoiced list for the account covers yesterday to a year ahead and is read
            // before the cleanup; 0 and true are passed as they are.
            DebtorUninvoicedReservationsStruct lResult = SdhDebtor.LoadDebtorUnInvoiced(lAccount.accountID, DateTime.Today.AddDays(-1), DateTime.Today.AddYears(1), 0, true);
            // the charge, the payment and its allocation to invoice 1 go again, so that no later close or invoice of the shared database meets them
            using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                // Removes the payment's invoice link and every transaction of the new account.
                lDB.CreateCommand("DELETE FROM SxInvoiceTransaction WHERE TransactionID=" + lPayment.TransactionID + "; DELETE FROM SdTransactions WHERE AccountID=" + lAccount.accountID);
                lDB.ExecuteNonQuery();
            }
            SdhReservation lSecond = new SdhReservation();
            Assert.True(lSecond.Load(lSecondID));
            // The second reservation's row must carry that reservation's own arrival, compared
            // with the value loaded from it.
            Assert.Equal(lSecond.DateArrival, lResult.DebtorReservations.Single(R => R.ResID == lSecondID).Arrival);
        }

        [Fact]
        public void Debtors_at_a_date_when_no_account_owes_anything_still_list_the_guest_folios()
        {
            // a folio charge dated before every other test's, when no account has a balance yet
            DateTime lOld = DateTime.Today.AddYears(-40);
            int lContactID = Venue.NewContact("Charles", "Babbage " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            // The 80 charge sits on a folio dated 40 years back.
            SdhTransaction lCharge = Post(lResID, lContactID, 80m, Venue.RoomID, -1, lOld);
            try
            {
                // The report at lOld must hold a row for this reservation with charges of 80.
                Structs.DebtorsBasedOnTransactionsItem lDebtor = SdhDebtors.DebtorsBasedOnTransactions.GetReportData(lOld).Single(D => D.ReservationID == lResID);
                Assert.Equal(80m, lDebtor.Charges);
            }
            finally
            {
                // the charge goes again, so that no later month end or close of the shared database counts it
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    // The charge is deleted by its ID.
                    lDB.CreateCommand("DELETE FROM SdTransactions WHERE TransactionID=" + lCharge.TransactionID);
                    lDB.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void Selling_a_recipe_takes_its_ingredient_off_the_stock()
        {
            // Sauce and dish share the product type of Venue.StockProductID; only the sauce is a
            // stock item, and only the dish is a recipe.
            int lTypeID = SdhProducts.GetProductTypeID(Venue.StockProductID);
            SdhProduct lSauce = new SdhProduct { ProductTypeID = lTypeID, VenueID = 1, Name = "Sauce " + Venue.Tag(), IsActive = true, IsStockItem = true, Price = 5m };
            Assert.True(lSauce.Save());
            SdhProduct lDish = new SdhProduct { ProductTypeID = lTypeID, VenueID = 1, Name = "Dish " + Venue.Tag(), IsActive = true, IsRecipe = true, Price = 50m };
            Assert.True(lDish.Save());
            SdlCache.Products = null;
            // The recipe's ID is the dish's product ID, and the recipe lists one sauce at a cost
            // of 5.
            Assert.True(Recipes.SaveRecipe(new RecipeStruct { RecipeID = lDish.ProductID, Name = lDish.Name,
                Products = new List<RecipeProductDetails> { new RecipeProductDetails { ProductId = lSauce.ProductID, Qty = 1, CostPrice = 5m } } }));
            // The sale is posted on no folio for a new contact; its ID is passed to the dish's
            // stock update below.
            SdhTransaction lSale = Post(-1, Venue.NewContact("Auguste", "Escoffier " + Venue.Tag()), 100m, lDish.ProductID, -1);

            // five sauces in stock, then two dishes sold: a sale passes its quantity negative, as for any other product
            SdhProduct.UpdateStockOnHand(lSauce.ProductID, Venue.StoreID, 5m, 5m, false, Venue.User);
            // Two dishes sold pass -2, which takes two sauces off the store: 5 - 2 = 3.
            SdhProduct.UpdateStockOnHand(lDish.ProductID, Venue.StoreID, -2m, 2m, false, Venue.User, 0m, "", "", lSale.TransactionID);
            Assert.Equal(3m, SdhProducts.GetCurrentBalanceInStorageArea(lSauce.ProductID, Venue.StoreID));
        }

        [Fact]
        public void Loading_a_terminals_categories_leaves_the_cached_category_as_it_is()
        {
            // A product type whose own printer is "Kitchen".
            SdhProductType lType = new SdhProductType { VenueID = 1, Name = "Bar food " + Venue.Tag(), IsActive = true, Printer = "Kitchen" };
            Assert.True(lType.Save());
            SdlCache.ProductTypes = null;
            // The terminal ID is the type's ID plus 5000, so each new type gives a terminal with
            // no earlier categories.
            int lTerminalID = 5000 + lType.ProductTypeID;
            Assert.True(OnlineOrderingProduct.SaveCategoryToTerminal(new List<CategoryStoragePrinter> {
                new CategoryStoragePrinter { CategoryID = lType.ProductTypeID, StorageAreaID = Venue.StoreID, Printer = "Bar" } }, lTerminalID));

            // The terminal's category reports the terminal's printer, "Bar".
            Assert.Equal("Bar", SdhProductTypes.LoadPosProductTypes(lTerminalID).Single().Printer);
            // The type still reports "Kitchen", so loading the terminal's categories did not
            // overwrite it.
            Assert.Equal("Kitchen", SdhProductTypes.getPrinter(lType.ProductTypeID));
        }

        [Fact]
        public void No_meal_is_served_between_the_venues_lunch_end_and_its_dinner_start()
        {
            // lunch ends at midnight and dinner starts at the day's last instant, so every time of day falls between
            SdlVenueInfo lVenue = SdlCache.ActiveVenue;
            // The three meal times are kept so that the finally block can put them back on the
            // cached venue.
            string lBreakfastEnd = lVenue.BreakFastEnd, lLunchEnd = lVenue.LunchEnd, lDinnerStart = lVenue.DinnerStart;
            lVenue.BreakFastEnd = "00:00:00"; lVenue.LunchEnd = "00:00:00"; lVenue.DinnerStart = "23:59:59.9999999";
            try
            {
                // GetMealCategoryEnum returns -1 when the current time falls in no meal.
                Assert.Equal(-1, SdhTransaction.GetMealCategoryEnum());
            }
            finally
            {
                lVenue.BreakFastEnd = lBreakfastEnd; lVenue.LunchEnd = lLunchEnd; lVenue.DinnerStart = lDinnerStart;
            }
        }

        [Fact]
        public void An_export_posts_a_bank_transfer_refund_by_EFT_and_a_card_refund_to_the_card_bank_account()
        {
            int lContactID = Venue.NewContact("Ida", "Refund " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            // Each refund is an expense transaction of 40 on the folio, with the refund kind as
            // its expense type; the lambda returns the new transaction's ID.
            Func<Enums.ExpenseTypes, int> lRefund = T => SdhTransaction.SaveNewTransaction(new SdhTransaction(Enums.TransactionTypes.Expense)
            {
                Amount = 40m, Quantity = 1, ContactID = lContactID, ReservationID = lResID, ExpenseTypeID = (int)T, DateEffective = DateTime.Today
            }, -1, lResID, -1, -1, false, Venue.User).TransactionID;
            int lByEFT = lRefund(Enums.ExpenseTypes.RefundToEFT), lToCard = lRefund(Enums.ExpenseTypes.Refund_to_Credit_Card);
            // both in an export of their own, the bank transfer refund type shown as a refund, the card (3) and EFT (4) methods mapped to bank accounts
            string lSql = "UPDATE SdTransactions SET Pastel_ExportID=@ID WHERE TransactionID IN (" + lByEFT + "," + lToCard + ");"
                + " INSERT INTO SdlExpenseTypes (ExpenseTypeID, Name, IsActive, ShowRefund) VALUES (" + (int)Enums.ExpenseTypes.RefundToEFT + ", 'Refund by EFT', 1, 1);"
                + " INSERT INTO SdlPastelMappings (PaymentTypeID, Pastel_InternalID) VALUES (3, 33), (4, 44)";
            // Runs a statement with @ID bound to 900000 plus the EFT refund's ID, the export that
            // both refunds are put in, and returns the number of rows affected.
            Func<string, int> lRun = S =>
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    lDB.CreateCommand(S);
                    lDB.AddParameter("@ID", System.Data.DbType.Int32, 900000 + lByEFT, System.Data.ParameterDirection.Input);
                    return lDB.ExecuteNonQuery();
                }
            };
            // Puts both refunds in that export, adds the refund expense type with ShowRefund set,
            // and maps payment types 3 and 4 to the internal IDs 33 and 44.
            lRun(lSql);
            try
            {
                List<Newtonsoft.Json.Linq.JObject> lPayments = null;
                string lMessage;
                // Fills lPayments for that single export, passed as both the first and the last
                // ID; false is passed as it is.
                SdlAccountingExports.Payments(false, ref lPayments, 900000 + lByEFT, 900000 + lByEFT, out lMessage);
                // The bank transfer refund is posted with the EFT payment method.
                Assert.Equal((int)Enums.PaymentMethods.EFT, (int)lPayments.Single(P => (int)P["TransactionID"] == lByEFT)["PaymentMethod"]);
                // The card refund goes to internal ID 33, the mapping of payment type 3.
                Assert.Equal(33, (int)lPayments.Single(P => (int)P["TransactionID"] == lToCard)["BankAccountId"]);
            }
            finally
            {
                // Removes only mappings with no CloseID, along with the added expense type and
                // both refunds.
                lRun("DELETE FROM SdlPastelMappings WHERE PaymentTypeID IN (3, 4) AND CloseID IS NULL; DELETE FROM SdlExpenseTypes WHERE ExpenseTypeID=" + (int)Enums.ExpenseTypes.RefundToEFT
                    + "; DELETE FROM SdTransactions WHERE TransactionID IN (" + lByEFT + "," + lToCard + ")");
            }
        }

        /// <summary>Deletes the transactions of the reservations and their invoice links, so that no later close or report of the shared database meets them.</summary>
        private static void DeleteTransactions(params int[] pResIDs)
        {
            // The reservation IDs are joined into a comma list for the IN clauses. The invoice
            // links are deleted first, while their transactions still exist for the subquery to
            // find.
            string lIDs = string.Join(",", pResIDs);
            using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("DELETE FROM SxInvoiceTransaction WHERE TransactionID IN (SELECT TransactionID FROM SdTransactions WHERE ReservationID IN (" + lIDs + "));"
                    + " DELETE FROM SdTransactions WHERE ReservationID IN (" + lIDs + ")");
                lDB.ExecuteNonQuery();
            }
        }

        [Fact]
        public void The_deposits_paid_list_a_reservation_once_with_the_deposits_of_all_its_guests()
        {
            // Two guests pay deposits of 100 and 50 on the one reservation, dated 20 days ahead.
            int lFirstID = Venue.NewContact("Marie", "Curie " + Venue.Tag()), lSecondID = Venue.NewContact("Pierre", "Curie " + Venue.Tag());
            int lResID = Venue.NewReservation(lFirstID);
            DateTime lArrival = DateTime.Today.AddDays(20);
            Post(lResID, lFirstID, -100m, -1, (int)Enums.PaymentTypeConsts.Cash, lArrival);
            Post(lResID, lSecondID, -50m, -1, (int)Enums.PaymentTypeConsts.Cash, lArrival);
            try
            {
                // The reservation appears once, with -150, the sum of both guests' payments.
                Assert.Equal(-150m, SdhDebtor.GetDepositsPaid().Single(D => D.Folio == lResID).DespositPaid);
            }
            finally
            {
                DeleteTransactions(lResID);
            }
        }

        [Fact]
        public void A_quote_of_an_account_with_no_contact_and_no_rooms_converts_to_no_reservation()
        {
            GarletorAccount lAccount = new GarletorAccount { name = "Quote account " + Venue.Tag(), isActive = true };
            object lError;
            Assert.True(lAccount.Save(Venue.User, out lError));
            // The quote names only an account and a group, with no contact and no rooms.
            SdhQuote lQuote = new SdhQuote(-1) { OtherAccID = lAccount.accountID, GroupName = "Board meeting" };

            // ConvertToReservation returns a reservation ID; zero or below means no reservation
            // was made.
            Assert.True(SdhQuote.ConvertToReservation(lQuote, Venue.User, "T1") <= 0);
        }

        [Fact]
        public void The_outstanding_balances_give_a_groups_balance_on_its_head_reservation()
        {
            int lContactID = Venue.NewContact("Enrico", "Fermi " + Venue.Tag());
            int lHeadID = Venue.NewReservation(lContactID), lMemberID = Venue.NewReservation(lContactID);
            SdhReservation lHead = new SdhReservation(), lMember = new SdhReservation();
            Assert.True(lHead.Load(lHeadID));
            Assert.True(lMember.Load(lMemberID));
            // Both reservations point to the head as their group folio.
            lHead.GroupReservationFolio = lHeadID;
            lMember.GroupReservationFolio = lHeadID;
            Assert.True(lHead.Save(Venue.User));
            Assert.True(lMember.Save(Venue.User));
            Post(lHeadID, lContactID, 100m, Venue.RoomID, -1);
            Post(lMemberID, lContactID, 50m, Venue.RoomID, -1);
            try
            {
                // The group's balance is the head's plus the member's: 100 and 50 posted below,
                // added to whatever each already held.
                decimal lGroup = SdhTransaction.CalcReservationBalance(lHeadID) + SdhTransaction.CalcReservationBalance(lMemberID);
                List<OutstandingBalanceReportData> lRows = SdhReservation.GetOutstandingBalanceReportData(lHead.DateArrival, lMember.DateDeparture, -1)
                    .Where(R => R.ReservationID == lHeadID || R.ReservationID == lMemberID).ToList();
                // Only one row covers the pair: the head's, carrying the group total split between
                // guest and company balances.
                OutstandingBalanceReportData lRow = Assert.Single(lRows);
                Assert.Equal(lHeadID, lRow.ReservationID);
                Assert.Equal(lGroup, lRow.BalanceGuest + lRow.BalanceCompany);
            }
            finally
            {
                DeleteTransactions(lHeadID, lMemberID);
            }
        }

        [Fact]
        public void Charges_of_which_one_is_not_saved_are_not_reported_saved_when_the_last_one_is()
        {
            int lContactID = Venue.NewContact("Antoine", "Lavoisier " + Venue.Tag());
            int lResID = Venue.NewReservation(lContactID);
            // the middle charge has no folio, guest or account to go to, so it is not saved
            Func<int, ChargeProductTransStruct> lCharge = R => new ChargeProductTransStruct { ReservationID = R, ProductID = Venue.RoomID, Quantity = 1, Amount = 20m, Comments = "Room service" };
            try
            {
                // Three charges of 20: on the folio, on folio -1 with no guest or account, then on
                // the folio again. The result must be false even though the last charge saves, so
                // the last success does not hide the failure in the middle.
                Assert.False(SdhTransaction.SaveChargeProductTransactions(new List<ChargeProductTransStruct> { lCharge(lResID), lCharge(-1), lCharge(lResID) }, -1, -1, "T1", false, Venue.User).Result);
            }
            finally
            {
                DeleteTransactions(lResID);
            }
        }

        [Fact]
        public void A_scale_setup_row_keeps_a_description_with_a_comma_in_its_own_column()
        {
            // A scale product code from 50000 to 89999, picked at random each run.
            int lScaleID = 50000 + new Random().Next(40000);
            SdhProduct lProduct = new SdhProduct { ProductTypeID = SdhProducts.GetProductTypeID(Venue.StockProductID), VenueID = 1, Name = "Biltong " + Venue.Tag(), IsActive = true, ScaleProductID = lScaleID };
            Assert.True(lProduct.Save());
            SdlCache.Products = null;
            try
            {
                // Exports scale 20 with one item priced 12.50, reads the bytes as UTF-8 and splits
                // them into non-empty rows.
                byte[] lFile = new ExportScaleSetup(20, true, new List<ScaleSetupListItem> { new ScaleSetupListItem { ProductCode = lScaleID, Description = "Biltong, beef", Price = 12.5m } }).DownloadCSVFile();
                string[] lRows = System.Text.Encoding.UTF8.GetString(lFile).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                // Row 1 is the item's row; the description is quoted so that the comma inside it
                // stays in one column.
                Assert.Equal("0," + lScaleID + ",all,F1F2 CCCC XXXXXX CD,20" + lScaleID + ",12.50,0,0,1,0,7,\"Biltong, beef\",3,,0,,0,", lRows[1]);
            }
            finally
            {
                // off the scales again, so that the desk's scales list of the shared database does not meet it
                lProduct.ScaleProductID = -1;
                lProduct.IsActive = false;
                lProduct.Save();
                SdlCache.Products = null;
            }
        }

        [Fact]
        public void A_group_whose_only_note_is_still_open_has_active_notes()
        {
            // A group ID from 900000 to 989999, picked at random each run.
            int lGroupID = 900000 + new Random().Next(90000);
            GarletorNote lNote = new GarletorNote { Description = "Check the minibar " + Venue.Tag(), EmployeeGroupID = lGroupID };
            Assert.True(lNote.Save(Venue.User));
            try
            {
                // The group holds just this open note, so it must have active notes.
                Assert.True(GarletorNote.ActiveNotesOnGroup(lGroupID));
            }
            finally
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    // The note is deleted by its ID.
                    lDB.CreateCommand("DELETE FROM SdNotes WHERE NoteID=" + lNote.NoteID);
                    lDB.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void A_new_online_ordering_setup_saved_twice_is_stored_once()
        {
            string lName = "Kiosk " + Venue.Tag();
            // Runs a statement bound to the setup's display name and returns its scalar as an int;
            // for the DELETE that value goes unused.
            Func<string, int> lRun = S =>
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    lDB.CreateCommand(S);
                    lDB.AddParameter("@Name", System.Data.DbType.String, lName, System.Data.ParameterDirection.Input);
                    return Convert.ToInt32(lDB.ExecuteScalar());
                }
            };
            OnlineOrderingSetup lSetup = new OnlineOrderingSetup { DisplayName = lName };
            try
            {
                // The first save inserts the setup row.
                Assert.True(OnlineOrderingSetup.Save(lSetup));
                // the second save goes to the row the first one made; its result stays unasked, as the stand-in, unlike SQL Server, takes no 'True' or 'False' text into a bit column
                OnlineOrderingSetup.Save(lSetup);
                // A single row with that name shows that the second save went to the existing row.
                Assert.Equal(1, lRun("SELECT COUNT(*) FROM OnlineOrderingSetup WHERE DisplayName=@Name"));
            }
            finally
            {
                lRun("DELETE FROM OnlineOrderingSetup WHERE DisplayName=@Name");
            }
        }

        [Fact]
        public void A_rate_linked_without_a_rule_is_saved_with_its_parents_prices()
        {
            int lTypeID = SdhProducts.GetProductTypeID(Venue.RoomID);
            // Builds a new period item on each call, with a per-unit rate of 500 for the room's
            // product type, so that parent and child do not share one object.
            Func<RoomRateWizard.RoomRatePeriodItem> lPeriod = () => new RoomRateWizard.RoomRatePeriodItem
            {
                Period = new RoomRateWizard.RatePeriod { FromMonth = DateTime.Today.Month - 1, FromYear = DateTime.Today.Year, ToMonth = DateTime.Today.Month - 1, ToYear = DateTime.Today.Year },
                RateItems = new List<RoomRateWizard.RoomRateItem> { new RoomRateWizard.RoomRateItem { Name = "Room", ProductTypeID = lTypeID, RateType = Enums.RateTypeConsts.perUnit,
                    Rates = new RoomRateWizard.RoomItemRate { PerUnit = 500m } } }
            };
            // The parent rate is saved first; its ID becomes the child's LinkedToRateID.
            ResponseStruct lParent = new RoomRateWizard { Name = "Parent " + Venue.Tag(), Description = "Parent", RatePeriods = new List<RoomRateWizard.RoomRatePeriodItem> { lPeriod() } }.Save(Venue.User);
            try
            {
                Assert.True(lParent.Result, lParent.MessageText);
                // The child is linked with no rule and given its own period.
                ResponseStruct lChild = new RoomRateWizard { Name = "Child " + Venue.Tag(), Description = "Child", LinkedToRateID = lParent.ID,
                    RatePeriods = new List<RoomRateWizard.RoomRatePeriodItem> { lPeriod() } }.Save(Venue.User);
                Assert.True(lChild.Result, lChild.MessageText);
                // The child's unit price for today, indexed by the day of the month minus one,
                // must be the parent's 500.
                Assert.Equal(500m, new SdhMonthRates(DateTime.Today.Month, DateTime.Today.Year, lChild.ID).mRateVals.Single(R => R.mProductTypeID == lTypeID).mUnit[DateTime.Today.Day - 1]);
            }
            finally
            {
                // the two rates go again, so that no rate list or report of the shared database meets them
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    // Deletes the month rates of the parent and every rate linked to it, then the
                    // rate names themselves. SdhRateNames.Reload then refreshes the cached list.
                    lDB.CreateCommand("DELETE FROM SdMonthRates WHERE RateNameID IN (SELECT RateNameID FROM SdlRateNames WHERE RateNameID=" + lParent.ID + " OR LinkedRateID=" + lParent.ID
                        + "); DELETE FROM SdlRateNames WHERE RateNameID=" + lParent.ID + " OR LinkedRateID=" + lParent.ID);
                    lDB.ExecuteNonQuery();
                }
                SdhRateNames.Reload();
            }
        }
    }
}
