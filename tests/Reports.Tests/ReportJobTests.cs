/*
 * Drives the desk client against the in-process server: each test seeds rows through the server's
 * own save calls or raw SQL (Seed, with @P0, @P1 ... parameters), works a report or posting form
 * through reflection on its private fields and handlers, and then checks database rows or the
 * workbook the report wrote. Every instance takes its own mID and keys its rows and names on mID
 * and small offsets from it, so seeded data of different tests stays apart in the shared database.
 * The constructor logs the desk in and points its report path at a fresh temporary folder, whose
 * Custom/Temp subfolder Written reads and Dispose deletes. Message boxes and dialogs a call opens
 * are answered by WinForms timers that tick while the call's modal loop runs.
 */
extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using DeskClient.Tests;
using Server.Tests;
using Xunit;
using DBParam = BelraBex.Structs.DBParam;
using Desk = JalvaVelClient::JalvaVel;

namespace Reports.Tests
{
    /// <summary>
    /// ObvoTec's telephone posting and ZenviDex's reports through the desk client logged in to the server program in-process
    /// (ServerFixture, DeskFixture); the rows each job reads are seeded through the server's own SetDataSet2.
    /// </summary>
    [Collection("Server")]
    public class ReportJobTests : IDisposable
    {
        /// <summary>
        /// The shared server fixture; its Server is called directly for seeding and checking, apart
        /// from the desk client's own connection.
        /// </summary>
        private readonly ServerFixture mFixture;
        private readonly string mReports;
        /// <summary>
        /// A multiple of ten from 910000 to 1709990 (Next(80000) gives 0 to 79999): for example
        /// Next returning 1234 gives 922340. Tests use mID - 1 up to mID + 2 as keys, and the step
        /// of ten keeps those offsets of one instance off another instance's base.
        /// </summary>
        private readonly int mID = 910000 + new Random().Next(80000) * 10;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own mID and report
        /// folder.
        /// </summary>
        public ReportJobTests(ServerFixture pFixture)
        {
            mFixture = pFixture;
            // Logs the desk client in; it must run before any Desk.SdlCache or Desk.SdlDB use
            // below.
            DeskFixture.Start(pFixture);
            mReports = Path.Combine(Path.GetTempPath(), "ReportsTests_" + Guid.NewGuid().ToString("N"));
            // Created up front because Written lists Custom/Temp, and the reports write their
            // workbooks there.
            Directory.CreateDirectory(Path.Combine(mReports, "Custom", "Temp"));
            // DefaultReportsPath is static, so each constructor repoints it at the current test's
            // folder before any form reads it.
            Desk.SdlDB.DefaultReportsPath = mReports + "/";
        }

        public void Dispose()
        {
            // A file still held open makes the recursive delete throw IOException; that is ignored
            // so it can't fail a finished test, and the folder stays in the temp path.
            try { Directory.Delete(mReports, true); } catch (IOException) { }
        }

        /// <summary>Runs the SQL with @P0, @P1 ... bound to the values.</summary>
        private void Seed(string pSQL, params object[] pValues)
        {
            // The parameter type comes from the value's runtime type: string, DateTime and decimal
            // map to their DbType, anything else (int, and null too) to Int32. For Seed("... @P0,
            // @P1", 910000, "Ms") this gives @P0 Int32 910000 and @P1 String "Ms".
            List<DBParam> lParams = pValues.Select((V, I) => new DBParam
            {
                Name = "@P" + I,
                DBType = V is string ? DbType.String : V is DateTime ? DbType.DateTime : V is decimal ? DbType.Decimal : DbType.Int32,
                Value = V
            }).ToList();
            // A name used twice in the SQL, as @P1 is in the SdSalesRecon inserts, binds to the
            // one value in the list.
            mFixture.Server.SetDataSet2(pSQL, lParams);
        }

        /// <summary>A product of a type of its own, saved through the server as the product setup saves them; the desk's cache reloaded.</summary>
        private BelraBex.SdhProduct NewProduct(BelraBex.Enums.ProductTypeTypes pType, string pName)
        {
            // The product type's kind decides how reports treat the product (room, conference
            // hall, category and so on); its name carries mID so report rows can be matched to
            // this test.
            BelraBex.SdhProductType lType = new BelraBex.SdhProductType { VenueID = 1, ProductTypeType = pType, Name = pName + " " + mID, IsActive = true, MaxPax = 2 };
            // The save fills lType.ProductTypeID through ref, which the product below is put
            // under.
            Assert.True(mFixture.Server.SaveProductType(ref lType));
            BelraBex.SdhProduct lProduct = new BelraBex.SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = pName + " " + mID, Description = pName, IsActive = true, Price = 100m };
            // As with the type, the ref save fills ProductID, which callers use as the key of
            // their charges and bookings.
            Assert.True(mFixture.Server.SaveProduct(ref lProduct));
            // ProductTypes is cleared and Products replaced by the server's current list, so the
            // desk's cache holds the new product; the rooming-list test puts the earlier lists
            // back to undo exactly this.
            Desk.SdlCache.ProductTypes = null;
            Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            return lProduct;
        }

        private int NewAccount(string pName)
        {
            // LoadAccount(-1) hands back a blank account to fill in; the ref save then fills
            // accountID.
            JalvaVelClient::JalvaVel.LordaliaWCF.SdlAccount lAccount = mFixture.Server.LoadAccount(-1);
            lAccount.name = pName + " " + mID;
            // The account number carries mID, so each instance saves a number of its own.
            lAccount.AccountNumber = "R" + mID;
            lAccount.isActive = true;
            Assert.True(mFixture.Server.SaveAccount(ref lAccount, Desk.SdlCache.ActiveUserID));
            return lAccount.accountID;
        }

        /// <summary>A charge to the account as the client books one (InitialiseTransaction, SaveNewTransaction), put into day end pReconID.</summary>
        private int Charge(int pAccountID, int pProductID, decimal pAmount, int pReconID)
        {
            // The same two calls the client makes to start an income transaction, before its
            // fields are set.
            BelraBex.SdhTransaction lTran = mFixture.Server.LoadTransaction(BelraBex.Enums.TransactionTypes.Income);
            mFixture.Server.InitialiseTransaction(ref lTran, BelraBex.Enums.TransactionTypes.Income);
            lTran.UserID = Desk.SdlCache.ActiveUserID;
            // Noon today, well inside the day whose SdSalesRecon rows the tests date at 23:00.
            lTran.DateEffective = DateTime.Today.AddHours(12);
            lTran.Amount = pAmount;
            lTran.Quantity = 1;
            Assert.True(mFixture.Server.SaveNewTransaction(ref lTran, pAccountID, -1, pProductID, -1, false, Desk.SdlCache.ActiveUserID));
            // The day end is attached afterwards by SQL, so the charge belongs to reconciliation
            // pReconID even when no SdSalesRecon row has that ID: the reversal test passes mID - 1
            // and the month-end tests pass mID without inserting one.
            Seed("UPDATE SdTransactions SET SalesReconID=@P0 WHERE TransactionID=@P1", pReconID, lTran.TransactionID);
            return lTran.TransactionID;
        }

        private DataRow Row(string pSQL)
        {
            // Assert.Single fails on zero rows and on more than one, so each query must key on
            // this test's IDs.
            return Assert.Single(mFixture.Server.GetDataSet1(pSQL).Tables[0].Rows.Cast<DataRow>());
        }

        private static T Field<T>(object pForm, string pName)
        {
            // Looks only at the runtime type, public or private instance fields; a private field
            // declared on a base class is not found, and a name not found makes GetField return
            // null, so GetValue throws.
            return (T)pForm.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(pForm);
        }

        private static object Call(object pForm, string pName, params object[] pArgs)
        {
            // Only non-public instance methods are searched, matched by name and argument count;
            // Single throws if none or more than one overload fits, so public methods can't be
            // reached this way.
            MethodInfo lMethod = pForm.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .Single(M => M.Name == pName && M.GetParameters().Length == pArgs.Length);
            // Reflection wraps what the method throws; rethrowing with the inner exception as
            // cause puts the form's own error and stack in the test failure.
            try { return lMethod.Invoke(pForm, pArgs); }
            catch (TargetInvocationException ex) { throw new Exception(pName + " failed: " + ex.InnerException, ex.InnerException); }
        }

        /// <summary>Answers every message box (Mono's MessageBoxForm) the call raises with pAnswer.</summary>
        private static void Answering(DialogResult pAnswer, Action pCall)
        {
            // A Windows Forms timer ticks on the test thread's message loop, and the modal loop of
            // a message box pumps that loop, so the ticks run while pCall is blocked inside the
            // box.
            using (Timer lTimer = new Timer { Interval = 200 })
            {
                // Each tick answers every message box open at that moment; a call that raises
                // several boxes in turn gets each one answered within about 200 ms.
                lTimer.Tick += (s, e) =>
                {
                    // Matched by type name, as MessageBoxForm is Mono's own class; setting
                    // DialogResult on a modal form closes it, returning pAnswer to the code that
                    // showed it.
                    foreach (Form lBox in Application.OpenForms.Cast<Form>().Where(F => F.GetType().Name == "MessageBoxForm").ToList())
                        lBox.DialogResult = pAnswer;
                };
                lTimer.Start();
                // Runs on this thread; when it returns, disposing the timer stops further ticks.
                pCall();
            }
        }

        /// <summary>Ms Ann Arrival&lt;id&gt; in a room of her own for two nights from pArrival, saved through the server as the desk saves a booking.</summary>
        private BelraBex.SdhReservation NewStay(DateTime pArrival)
        {
            // A room of a type of its own, so no other booking of the shared database is on it.
            int lRoomID = NewProduct(BelraBex.Enums.ProductTypeTypes.IsAccommodation, "Room").ProductID;
            // The title row keyed on mID gives the guest a title of this test; reports show it
            // before the guest's name, as the assertions on column 2 expect.
            Seed("INSERT INTO SdlTitles (TitleID, Name) VALUES (@P0, @P1)", mID, "Ms");
            BelraBex.SdlContact lGuest = mFixture.Server.LoadContact(-1);
            lGuest.TitleID = mID;
            lGuest.Firstname = "Ann";
            lGuest.Lastname = "Arrival" + mID;
            // The ref save fills ContactID, which the reservation below points at.
            Assert.True(mFixture.Server.SaveContact(ref lGuest, 1));
            BelraBex.SdhReservation lStay = mFixture.Server.LoadReservation();
            lStay.VenueID = 1;
            lStay.ProductID = lRoomID;
            lStay.ContactID = lGuest.ContactID;
            lStay.DateArrival = pArrival;
            // Two nights: an arrival on the 10th departs on the 12th.
            lStay.DateDeparture = pArrival.AddDays(2);
            lStay.Adults = 2;
            lStay.RateNameID = -1;
            lStay.CustomRateID = -1;
            lStay.Contacts = null;
            // The ref save fills ReservationID, which callers match in report rows and update by
            // SQL.
            Assert.True(mFixture.Server.SaveReservation(ref lStay, 1));
            return lStay;
        }

        /// <summary>The one report file the report wrote under Custom\Temp.</summary>
        private IXLWorksheet Written(string pPattern)
        {
            // The folder is this instance's own, so only this test's reports are in it; a pattern
            // matching no file or two files fails the Single.
            string lFile = Assert.Single(Directory.GetFiles(Path.Combine(mReports, "Custom", "Temp"), pPattern));
            // ClosedXML numbers worksheets from 1, so this is the workbook's first sheet.
            return new XLWorkbook(lFile).Worksheet(1);
        }

        [Fact]
        public void A_logged_telephone_call_is_posted_to_a_debtor_account_as_a_charge()
        {
            // The charge the posting makes must land on this product, which the final assertion
            // checks.
            int lProductID = NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Telephone").ProductID;
            // the telephone setup's save: the venue's call charges are booked to this product
            Assert.True(new ObvoTec.TelInfo { ProductID = lProductID }.SaveInfo());
            int lAccountID = NewAccount("Tel debtor");
            // One logged call of cost 12.50 with IsPosted 0, keyed on mID; its description is
            // expected back as the charge's Comments.
            Seed("INSERT INTO SdTelTransactions (TelTransactionID, Cost, TaxAmount, Description, EffDate, Extention, IsPosted) VALUES (@P0, @P1, 0, @P2, @P3, 101, 0)",
                mID, 12.50m, "Ext 101 to 0215551234 00:03:20", DateTime.Today.AddHours(9));

            using (ObvoTec.SuhPostForm lForm = new ObvoTec.SuhPostForm(true, mID))
            {
                // The form's debtor list, whose items carry the account ID in Tag.
                ListView lAccounts = Field<ListView>(lForm, "PosDebListView");
                // Reading Handle creates the list view's window on a form that is never shown,
                // before the focused item is set as a user's double-click would leave it.
                Assert.NotEqual(IntPtr.Zero, lAccounts.Handle);
                // Single fails if the new account is missing from the list or listed twice.
                lAccounts.FocusedItem = lAccounts.Items.Cast<ListViewItem>().Single(I => (int)I.Tag == lAccountID);
                // Runs the double-click handler the way the list raises it, with the list as
                // sender.
                Call(lForm, "PosDebListView_DoubleClick", lAccounts, EventArgs.Empty);
            }

            // The call row must now be marked posted and tied to the chosen account.
            DataRow lCall = Row("SELECT IsPosted, AccountID FROM SdTelTransactions WHERE TelTransactionID=" + mID);
            Assert.True(Convert.ToBoolean(lCall[0]));
            Assert.Equal(lAccountID, Convert.ToInt32(lCall[1]));
            // Row's Single also proves the posting made exactly one transaction on the new
            // account.
            DataRow lCharge = Row("SELECT Amount, Comments, ProductID FROM SdTransactions WHERE AccountID=" + lAccountID);
            Assert.Equal(12.50m, Convert.ToDecimal(lCharge[0]));
            Assert.Equal("Ext 101 to 0215551234 00:03:20", lCharge[1]);
            Assert.Equal(lProductID, Convert.ToInt32(lCharge[2]));
        }

        [Fact]
        public void A_tab_delimiter_of_the_telephone_setup_is_saved_and_read_back()
        {
            ObvoTec.TelInfo lInfo = new ObvoTec.TelInfo();
            lInfo.LoadAll();
            // A tab is a whitespace value, which the round trip through the save and reload must
            // keep as it is.
            lInfo.Delimiter = "\t";
            Assert.True(lInfo.SaveInfo());
            // the save reloads the venue's row
            Assert.Equal("\t", lInfo.Delimiter);
        }

        [Fact]
        public void Day_end_analysis_writes_the_day_ends_charges_to_its_spreadsheet()
        {
            int lProductID = NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Dinner").ProductID;
            // Reconciliation mID dated 23:00 today; @P1 fills both its dates.
            Seed("INSERT INTO SdSalesRecon (SalesReconID, SalesReconDate, CreatedDate, CreatedUserID) VALUES (@P0, @P1, @P1, 1)", mID, DateTime.Today.AddHours(23));
            // One charge of 230 in that day end, on a fresh account.
            Charge(NewAccount("Day end debtor"), lProductID, 230m, mID);

            using (ZenviDex.SuhDayEndAnalysis lForm = new ZenviDex.SuhDayEndAnalysis(false))
            {
                // the report button's run: "summarise the report?" answered yes
                Answering(DialogResult.Yes, () => Call(lForm, "doDayEnd", mID));
            }

            IXLWorksheet lSheet = Written("Day_End_No_" + mID + "_*.xlsx");
            // The row label is built from the names NewProduct gives product and type, so only
            // this test's product matches.
            IXLRow lDinner = lSheet.RowsUsed().Single(R => R.Cell(1).GetString() == "Dinner " + mID + " Dinner");
            // Column 2 holds the quantity (one charge) and column 5 the amount.
            Assert.Equal(1, lDinner.Cell(2).GetValue<int>());
            Assert.Equal(230m, lDinner.Cell(5).GetValue<decimal>());
            IXLRow lTotal = lSheet.RowsUsed().Single(R => R.Cell(1).GetString() == "Total Sales (Charges)");
            Assert.Equal(230m, lTotal.Cell(5).GetValue<decimal>());
        }

        [Fact]
        public void Day_end_analysis_takes_the_quantity_of_a_charge_reversed_in_the_day_end_off_its_product()
        {
            int lProductID = NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Dinner").ProductID;
            // Day end mID, the one the analysis runs for.
            Seed("INSERT INTO SdSalesRecon (SalesReconID, SalesReconDate, CreatedDate, CreatedUserID) VALUES (@P0, @P1, @P1, 1)", mID, DateTime.Today.AddHours(23));
            int lAccountID = NewAccount("Reversal debtor");
            // A standing charge of 230 in this day end.
            Charge(lAccountID, lProductID, 230m, mID);
            // a dinner of the day end before, cancelled since and so reversed in this one
            int lReversed = Charge(lAccountID, lProductID, 100m, mID - 1);
            // The 100 charge is made to cancel itself and is marked as reversed in day end mID.
            Seed("UPDATE SdTransactions SET Cancel_TransactionID=@P0, Reversed_SalesReconID=@P1 WHERE TransactionID=@P0", lReversed, mID);

            using (ZenviDex.SuhDayEndAnalysis lForm = new ZenviDex.SuhDayEndAnalysis(false))
            {
                Answering(DialogResult.Yes, () => Call(lForm, "doDayEnd", mID));
            }

            IXLWorksheet lSheet = Written("Day_End_No_" + mID + "_*.xlsx");
            IXLRow lDinner = lSheet.RowsUsed().Single(R => R.Cell(1).GetString() == "Dinner " + mID + " Dinner");
            // The reversal takes its quantity and amount off the product: quantity 1 - 1 = 0,
            // amount 230 - 100 = 130, and the total quantity of charges is 0 as well.
            Assert.Equal(0, lDinner.Cell(2).GetValue<int>());
            Assert.Equal(130m, lDinner.Cell(5).GetValue<decimal>());
            Assert.Equal(0, lSheet.RowsUsed().Single(R => R.Cell(1).GetString() == "Total Sales (Charges)").Cell(2).GetValue<int>());
        }

        [Fact]
        public void Arrivals_and_departures_list_a_seeded_reservation_in_its_spreadsheet()
        {
            // The stay tests book 30, 45, 60, 75 and 90 days ahead, each on days of its own.
            DateTime lArrival = DateTime.Today.AddDays(30);
            NewStay(lArrival);

            using (ZenviDex.SuhHouseList lForm = new ZenviDex.SuhHouseList(ZenviDex.SuhHouseList.ReportName.ArrivalsDepartures))
            {
                // Start and end on the arrival day, so the report covers that one day.
                Field<DateTimePicker>(lForm, "StartDateTimePicker").Value = lArrival;
                Field<DateTimePicker>(lForm, "EndDateTimePicker").Value = lArrival;
                Call(lForm, "GenerateButton_Click", null, EventArgs.Empty);
            }

            IXLWorksheet lSheet = Written("ArrivalsDepartures_*.xlsx");
            IXLRow lArrivals = lSheet.RowsUsed().Single(R => R.Cell(1).GetString() == "Arrivals");
            IXLRow lDepartures = lSheet.RowsUsed().Single(R => R.Cell(1).GetString() == "Departures");
            // The guest's name, with the title seeded by NewStay, in column 2.
            IXLRow lGuestRow = lSheet.RowsUsed().Single(R => R.Cell(2).GetString() == "Ms Ann Arrival" + mID);
            // InRange is inclusive; the guest's row must lie in the Arrivals section, between its
            // heading and the Departures heading.
            Assert.InRange(lGuestRow.RowNumber(), lArrivals.RowNumber(), lDepartures.RowNumber());
            // Column 9 must read 2, a number NewStay gives both the adults and the nights.
            Assert.Equal(2, lGuestRow.Cell(9).GetValue<int>());
        }

        [Fact]
        public void The_housekeeping_house_list_totals_the_adults_of_the_days_arrivals()
        {
            DateTime lArrival = DateTime.Today.AddDays(75);
            NewStay(lArrival);

            // The housekeeping variant of the house list, run for the one day set below.
            using (ZenviDex.SuhHouseList lForm = new ZenviDex.SuhHouseList(ZenviDex.SuhHouseList.ReportName.HouseListCustomTwo))
            {
                Field<DateTimePicker>(lForm, "StartDateTimePicker").Value = lArrival;
                Call(lForm, "GenerateButton_Click", null, EventArgs.Empty);
            }

            IXLWorksheet lSheet = Written("HouseListCustomTwo_*.xlsx");
            IXLRow lGuestRow = lSheet.RowsUsed().Single(R => R.Cell(2).GetString() == "Ms Ann Arrival" + mID);
            // the arrivals end in a totals row, the adults under Adults (column 3)
            Assert.Equal("Totals:", lGuestRow.RowBelow().Cell(1).GetString());
            Assert.Equal(2, lGuestRow.RowBelow().Cell(3).GetValue<int>());
        }

        [Fact]
        public void The_rooming_list_lists_a_free_room_made_on_the_server_after_the_desk_loaded_its_products()
        {
            // the room, and a dinner of an Other category, saved through the server while the desk keeps the lists it had loaded before
            List<BelraBex.SdhProduct> lLoaded = Desk.SdlCache.Products;
            List<BelraBex.SdhProductType> lLoadedTypes = Desk.SdlCache.ProductTypes;
            BelraBex.SdhProduct lRoom = NewProduct(BelraBex.Enums.ProductTypeTypes.IsAccommodation, "Free room");
            BelraBex.SdhProduct lDinner = NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Dinner");
            // Putting the earlier lists back leaves the desk's cache without the new room and
            // dinner, so the report can only list the room if it reads it from the server.
            Desk.SdlCache.Products = lLoaded;
            Desk.SdlCache.ProductTypes = lLoadedTypes;

            using (ZenviDex.SuhHouseList lForm = new ZenviDex.SuhHouseList(ZenviDex.SuhHouseList.ReportName.HouseList))
            {
                // The box is ticked before generating; the assertions then look for the product
                // names among the written cells.
                Field<CheckBox>(lForm, "ProdNameCheckBox").Checked = true;
                Call(lForm, "GenerateButton_Click", null, EventArgs.Empty);
            }

            IXLWorksheet lSheet = Written("HouseList_*.xlsx");
            // The free room is listed while the non-accommodation dinner made alongside it is not.
            Assert.Contains(lSheet.CellsUsed(), C => C.GetString() == lRoom.Name);
            Assert.DoesNotContain(lSheet.CellsUsed(), C => C.GetString() == lDinner.Name);
        }

        [Fact]
        public void Weekly_bookings_sheet_shows_a_seeded_reservation_under_its_status_colour_key()
        {
            DateTime lArrival = DateTime.Today.AddDays(60);
            NewStay(lArrival);

            using (ZenviDex.FennolioBookingsForm lForm = new ZenviDex.FennolioBookingsForm(true))
            {
                // The week shown is the one holding the arrival day.
                Field<DateTimePicker>(lForm, "WeekDateTimePicker").Value = lArrival;
                Call(lForm, "GenerateButton_Click", null, EventArgs.Empty);
            }

            IXLWorksheet lSheet = Written("Weekly Bookings_*.xlsx");
            // the key: Confirmed, Provisional, Cancelled, Waitlist, Blocked, Quote
            Assert.Equal(new[] { "Confirmed", "Provisional", "Cancelled", "Waitlist", "Blocked", "Quote" }, Enumerable.Range(3, 6).Select(C => lSheet.Cell(6, C).GetString()));
            // StartsWith, since the booking's cell holds more than the guest's name.
            Assert.Contains(lSheet.CellsUsed(), C => C.GetString().StartsWith("Ann Arrival" + mID));
        }

        [Fact]
        public void Weekly_function_sheet_lists_a_venue_booking_whose_number_of_people_is_not_given()
        {
            DateTime lDay = DateTime.Today.AddDays(90);
            // A conference-type product for the function to book.
            int lHallID = NewProduct(BelraBex.Enums.ProductTypeTypes.IsConference, "Hall").ProductID;
            // the function and its booking of the hall, the number of people left empty
            Seed("INSERT INTO SdReservations (ReservationID, VenueID, Conf_ReservationID, GroupName, IsActive, IsConference, ReservationStatusID, DateArrival, DateDepart, StartTime, EndTime) VALUES (@P0, 1, @P0, @P1, 1, 1, 1, @P2, @P2, '09:00', '17:00')",
                mID, "Launch " + mID, lDay);
            // The hall's booking, mID + 1, points at the function through Conf_ReservationID and
            // gives no number of people.
            Seed("INSERT INTO SdReservations (ReservationID, VenueID, ProductID, Conf_ReservationID, IsActive, IsConfRoom, ReservationStatusID, DateArrival, DateDepart, StartTime, EndTime) VALUES (@P0, 1, @P1, @P2, 1, 1, 1, @P3, @P3, '09:00', '17:00')",
                mID + 1, lHallID, mID, lDay);

            using (ZenviDex.SuhCMS lForm = new ZenviDex.SuhCMS(ZenviDex.SuhCMS.ReportName.FuncSheet))
            {
                Field<DateTimePicker>(lForm, "StartDateTimePicker").Value = lDay;
                Call(lForm, "RunButton_Click", null, EventArgs.Empty);
            }

            // Any .xlsx, since this test writes only one workbook into its folder.
            Assert.Contains(Written("*.xlsx").CellsUsed(), C => C.GetString() == "Ref No - " + mID);
        }

        [Fact]
        public void Day_end_summary_export_lists_the_charges_under_their_gl_code()
        {
            int lProductID = NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Lunch").ProductID;
            // GL account "4" followed by mID, tied to the lunch product.
            Seed("INSERT INTO SdlGLCodes (GLCodeID, ProductID, GLAccount, GLAccountDescription) VALUES (@P0, @P1, @P2, @P3)", mID, lProductID, "4" + mID, "Lunch sales");
            Seed("INSERT INTO SdSalesRecon (SalesReconID, SalesReconDate, CreatedDate, CreatedUserID) VALUES (@P0, @P1, @P1, 1)", mID, DateTime.Today.AddHours(23));
            // A charge of 115 in day end mID, under the lunch product and so under that GL code.
            Charge(NewAccount("Summary debtor"), lProductID, 115m, mID);

            using (ZenviDex.AccountingSummaryExport lForm = new ZenviDex.AccountingSummaryExport(mID, BelraBex.Enums.ReportAccountingType.DayEnd))
            {
                // Rows with ten or more sub-items are the code rows; matching on the GL account in
                // sub-item 1 picks this test's code.
                ListViewItem lLunch = Field<ListView>(lForm, "ASEListView").Items.Cast<ListViewItem>().Single(I => I.SubItems.Count > 9 && I.SubItems[1].Text == "4" + mID);
                Assert.Equal("Lunch sales", lLunch.SubItems[2].Text);
                // Amounts are shown with two decimals; columns 7 and 9 both carry the 115 of the
                // one charge.
                Assert.Equal("115.00", lLunch.SubItems[7].Text);
                Assert.Equal("115.00", lLunch.SubItems[9].Text);
            }
        }

        [Fact]
        public void Day_end_summary_exports_post_button_stays_enabled_for_a_Sage_venue_whose_post_is_declined()
        {
            Seed("INSERT INTO SdSalesRecon (SalesReconID, SalesReconDate, CreatedDate, CreatedUserID) VALUES (@P0, @P1, @P1, 1)", mID, DateTime.Today.AddHours(23));
            // The venue's settings are kept so the finally block can put them back in memory.
            int lSystem = BelraBex.SdlCache.ActiveVenue.AccountingSystem;
            bool lSummary = BelraBex.SdlCache.ActiveVenue.PostSummaryTotals;
            // a Sage venue posting summary totals, whose post button the summary export enables
            BelraBex.SdlCache.ActiveVenue.AccountingSystem = (int)BelraBex.Enums.AccountingSystem.Sage50UK;
            BelraBex.SdlCache.ActiveVenue.PostSummaryTotals = true;
            try
            {
                using (ZenviDex.AccountingSummaryExport lForm = new ZenviDex.AccountingSummaryExport(mID, BelraBex.Enums.ReportAccountingType.DayEnd))
                {
                    // Enabled on opening, for this accounting system with summary totals posted.
                    Assert.True(lForm.buttonPostToAccSys.Enabled);
                    // The post's question answered No, so nothing is posted.
                    Answering(DialogResult.No, () => Call(lForm, "buttonPostToAccSys_Click", null, EventArgs.Empty));
                    // A declined post must leave the button usable.
                    Assert.True(lForm.buttonPostToAccSys.Enabled);
                }
            }
            finally
            {
                BelraBex.SdlCache.ActiveVenue.AccountingSystem = lSystem;
                BelraBex.SdlCache.ActiveVenue.PostSummaryTotals = lSummary;
            }
        }

        [Fact]
        public void Reservation_reports_leave_out_a_cancelled_conference_charge_and_count_a_long_stays_nights_in_the_month_only()
        {
            // a stay booked today from four days before a March to four days after it, with a hall charge, a cancelled one
            // and a charge of March moved from it
            DateTime lMarch = new DateTime(DateTime.Today.Year + 2, 3, 1);
            // Arrives four days before 1 March, on 25 or 26 February as the year has it.
            BelraBex.SdhReservation lStay = NewStay(lMarch.AddDays(-4));
            int lHallID = NewProduct(BelraBex.Enums.ProductTypeTypes.IsConference, "Hall").ProductID;
            Seed("INSERT INTO SdlReferals (ReferalID, Name) VALUES (@P0, @P1)", mID, "Walk-in " + mID);
            // Departs 5 April (1 April plus four days), so the stay covers all 31 nights of March
            // and is tied to the referral seeded above.
            Seed("UPDATE SdReservations SET DateDepart=@P0, ReferalID=@P1 WHERE ReservationID=@P2", lMarch.AddMonths(1).AddDays(4), mID, lStay.ReservationID);
            // A hall charge of 100 that stands.
            Seed("INSERT INTO SdTransactions (TransactionID, ReservationID, ProductID, Amount) VALUES (@P0, @P1, @P2, 100)", mID, lStay.ReservationID, lHallID);
            // A hall charge of 40 that cancels itself.
            Seed("INSERT INTO SdTransactions (TransactionID, ReservationID, ProductID, Amount, Cancel_TransactionID) VALUES (@P0, @P1, @P2, 40, @P0)", mID + 1, lStay.ReservationID, lHallID);
            // A room charge of 500 dated 10 March, moved off the stay
            // (TransferedFrom_ReservationID).
            Seed("INSERT INTO SdTransactions (TransactionID, TransferedFrom_ReservationID, ProductID, Amount, DateEffective) VALUES (@P0, @P1, @P2, 500, @P3)", mID + 2, lStay.ReservationID, lStay.ProductID, lMarch.AddDays(9));

            using (ZenviDex.SuhReservations lForm = new ZenviDex.SuhReservations(BelraBex.Enums.repType.IncomeByRoom))
            {
                // the bookings and cancellations of today (the dialog's dates), in a workbook of its own
                lForm.GetType().GetField("mExcelView", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lForm, new DorraVan.ClosedXML("Bookings"));
                // Run before the dates are changed, so it covers today, when the stay was booked.
                Call(lForm, "BookingsAndCancellations");
                // The income-by-room run then covers March.
                Field<DateTimePicker>(lForm, "StartDateTimePicker").Value = lMarch;
                Call(lForm, "GenerateButton_Click", null, EventArgs.Empty);
            }

            // the conference column of the booking
            Assert.Equal(100m, Written("Bookings_*.xlsx").RowsUsed().Single(R => R.Cell(1).GetString() == lStay.ReservationID.ToString()).Cell(16).GetValue<decimal>());
            // The room's heading row, named from the names NewProduct gives the room and its type.
            IXLRow lRoom = Written("Income Analysis by Room_*.xlsx").RowsUsed().Single(R => R.Cell(1).GetString() == "Room " + mID + " - Room");
            // 62 beds is 31 March nights times the stay's 2 adults; the nights outside March are
            // left out.
            Assert.Equal("62 Beds Booked", lRoom.RowBelow(2).Cell(1).GetString());
            Assert.Equal("31 Nights Booked", lRoom.RowBelow(4).Cell(1).GetString());
        }

        [Fact]
        public void Daily_invoices_by_product_leave_out_a_reversed_charge_and_a_charge_taken_off_the_invoice()
        {
            // today's invoice holding three charges of a product: one standing, one reversed, one whose link was cancelled
            BelraBex.SdhProduct lWine = NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Wine");
            // Invoice mID issued at noon today.
            Seed("INSERT INTO SdInvoices (InvoiceID, IssueDate, DateCreated) VALUES (@P0, @P1, @P1)", mID, DateTime.Today.AddHours(12));
            Seed("INSERT INTO SdTransactions (TransactionID, ProductID, Amount) VALUES (@P0, @P1, 100)", mID, lWine.ProductID);
            // The 40 charge cancels itself.
            Seed("INSERT INTO SdTransactions (TransactionID, ProductID, Amount, Cancel_TransactionID) VALUES (@P0, @P1, 40, @P0)", mID + 1, lWine.ProductID);
            Seed("INSERT INTO SdTransactions (TransactionID, ProductID, Amount) VALUES (@P0, @P1, 25)", mID + 2, lWine.ProductID);
            // Two links, IDs mID and mID + 1, tie the 100 and the 40 charges to invoice mID.
            Seed("INSERT INTO SxInvoiceTransaction (LinkID, InvoiceID, TransactionID, Amount) VALUES (@P0, @P0, @P0, 100), (@P1, @P0, @P1, 40)", mID, mID + 1);
            // Link mID + 2 ties the 25 charge to the invoice but is itself cancelled.
            Seed("INSERT INTO SxInvoiceTransaction (LinkID, InvoiceID, TransactionID, Amount, IsCancelled) VALUES (@P0, @P1, @P0, 25, 1)", mID + 2, mID);
            try
            {
                using (ZenviDex.SuhInvoices lForm = new ZenviDex.SuhInvoices(ZenviDex.SuhInvoices.ReportName.DailyActiveInvoicesProd))
                {
                    Field<DateTimePicker>(lForm, "StartDateTimePicker").Value = DateTime.Today;
                    Field<DateTimePicker>(lForm, "EndDateTimePicker").Value = DateTime.Today;
                    Call(lForm, "GenerateButton_Click", null, EventArgs.Empty);
                }

                // the day's column of the product
                Assert.Equal(100m, Written("DailyActiveInvoicesProd_*.xlsx").RowsUsed().Single(R => R.Cell(1).GetString() == lWine.Name + " - Wine").Cell(2).GetValue<decimal>());
            }
            finally
            {
                // Rows are removed links first, then the transactions and invoice they point at.
                Seed("DELETE FROM SxInvoiceTransaction WHERE InvoiceID=@P0", mID);
                Seed("DELETE FROM SdTransactions WHERE TransactionID IN (@P0, @P1, @P2)", mID, mID + 1, mID + 2);
                Seed("DELETE FROM SdInvoices WHERE InvoiceID=@P0", mID);
            }
        }

        [Fact]
        public void Storage_area_variance_lists_each_categorys_products_in_every_storage_area_that_sells_them()
        {
            // two categories of a stock product each, sold by a terminal from two storage areas
            int[] lCategories = { NewProduct(BelraBex.Enums.ProductTypeTypes.IsCategory, "Beers").ProductTypeID, NewProduct(BelraBex.Enums.ProductTypeTypes.IsCategory, "Wines").ProductTypeID };
            // Marked as stock items in the desk's cache only; the server's rows are left as saved.
            Desk.SdlCache.Products.Where(P => lCategories.Contains(P.ProductTypeID)).ToList().ForEach(P => P.IsStockItem = true);
            // One terminal whose list pairs each of the two categories with storage areas mID and
            // mID + 1: four pairs.
            Desk.SdlCache.Terminals = new List<BelraBex.SdhTerminal> { new BelraBex.SdhTerminal { CategoryStoragePrinterList = lCategories.SelectMany(C =>
                new[] { mID, mID + 1 }.Select(A => new BelraBex.Structs.CategoryStoragePrinter { CategoryID = C, StorageAreaID = A })).ToList() } };
            try
            {
                using (ZenviDex.StorageAreaVariance lForm = new ZenviDex.StorageAreaVariance())
                {
                    // what Generate takes from the two areas ticked and their categories, listed once for each area
                    Call(lForm, "loadLists");
                    // Areas mID and mID + 1, in the order the categories below repeat.
                    Field<List<int>>(lForm, "mStorageAreas").AddRange(new[] { mID, mID + 1 });
                    // Beers, Wines, Beers, Wines: the two categories once per area.
                    Field<List<int>>(lForm, "mProductTypes").AddRange(lCategories.Concat(lCategories));
                    Call(lForm, "generateReport");
                }
            }
            finally
            {
                // Clears the terminals the test put in the cache, so later tests don't see them.
                Desk.SdlCache.Terminals = null;
            }
            // Wines is sold from both areas, so its row appears twice, once for each area.
            Assert.Equal(2, Written("Area Variance_*.xlsx").RowsUsed().Count(R => R.Cell(2).GetString() == "Wines " + mID));
        }

        [Fact]
        public void Report_menu_opens_the_turnover_report_of_report_21_which_lists_a_stay_of_no_reservation_type()
        {
            BelraBex.SdhReservation lStay = NewStay(DateTime.Today.AddDays(45));
            object lOpenedName = null;
            Exception lError = null;
            // The menu with the Favourites filter; the timer below works the report dialog it
            // opens.
            using (ZenviDex.SuhReportForm lMenu = new ZenviDex.SuhReportForm(BelraBex.Enums.ReportFilter.Favourites))
            using (Timer lTimer = new Timer { Interval = 200 })
            {
                // the report's dialog: note which report it is, generate it for the stay's departure day, then close it
                lTimer.Tick += (s, e) =>
                {
                    // The timer ticks until a report dialog of type SuhExcelForm is open.
                    Form lReport = Application.OpenForms.Cast<Form>().FirstOrDefault(F => F is ZenviDex.SuhExcelForm);
                    if (lReport == null) return;
                    // Stopped first, so the dialog is worked on one tick only.
                    lTimer.Stop();
                    // Which report the menu opened, checked once the menu call has returned.
                    lOpenedName = Field<object>(lReport, "mReportName");
                    Field<DateTimePicker>(lReport, "StartDateTimePicker").Value = lStay.DateDeparture;
                    Field<DateTimePicker>(lReport, "EndDateTimePicker").Value = lStay.DateDeparture;
                    // A failing generate is kept in lError and checked after the menu call
                    // returns, rather than thrown from inside the timer tick.
                    try { Call(lReport, "GenerateButton_Click", null, EventArgs.Empty); }
                    catch (Exception ex) { lError = ex; }
                    finally { lReport.Close(); }
                };
                lTimer.Start();
                // what a double click on the report's node runs
                Call(lMenu, "runReport", new BelraBex.Structs.ReportInfo { mReportID = 21, mName = "Turnover" });
            }
            Assert.Null(lError);
            // Report 21 must open as the turnover report.
            Assert.Equal(ZenviDex.SuhExcelForm.ReportName.TurnOver, lOpenedName);
            // A static setting the run leaves behind; it must select Excel output.
            Assert.Equal(DorraVan.ReportFormatTypes.Excel, DorraVan.FennolioExcelApplication1.mReportFormatType);
            // the stay's row: no reservation type (0 is none the cache holds) shows as unspecified, the status stays in its column
            IXLRow lRow = Written("TurnOver*.xlsx").RowsUsed().Single(R => R.Cell(3).GetString() == lStay.ReservationID.ToString());
            Assert.Equal("Unspecified", lRow.Cell(10).GetString());
            // Column 12 holds the description of the stay's status as the desk's cache has it.
            Assert.Equal(Desk.SdlCache.GetReservationStatus(lStay.ReservationStatusID).Description, lRow.Cell(12).GetString());
        }

        [Fact]
        public void Month_end_analysis_writes_the_month_end_of_a_months_charges_and_its_posting_report()
        {
            // The first of the current month three years back.
            DateTime lMonth = new DateTime(DateTime.Today.Year - 3, DateTime.Today.Month, 1);
            // A charge of 180 put into day end mID, for which no SdSalesRecon row is inserted.
            int lTranID = Charge(NewAccount("Month end debtor"), NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Supper").ProductID, 180m, mID);
            // Moved to the 15th of that month, so the month end covers it.
            Seed("UPDATE SdTransactions SET DateEffective=@P0 WHERE TransactionID=@P1", lMonth.AddDays(14), lTranID);

            using (ZenviDex.SuhMonthEndAnalysis lForm = new ZenviDex.SuhMonthEndAnalysis())
            {
                // what Generate runs for a month still open once its questions are answered
                Answering(DialogResult.OK, () => Call(lForm, "doMonthEnd", -1, lMonth));
            }

            // The month end is found through the MonthEndID the run wrote on the charge.
            DataRow lMonthEnd = Row("SELECT MonthEndID, CloseBalance FROM SdlMonthEnds WHERE MonthEndID=(SELECT MonthEndID FROM SdTransactions WHERE TransactionID=" + lTranID + ")");
            // The month's one charge makes the close balance 180.
            Assert.Equal(180m, Convert.ToDecimal(lMonthEnd[1]));
            // The workbook's name carries the month end's ID.
            IXLWorksheet lSheet = Written("Month End " + lMonthEnd[0] + " - *.xlsx");
            // Column 4 holds the account name and column 8 its amount.
            Assert.Contains(lSheet.RowsUsed(), R => R.Cell(4).GetString() == "Month end debtor " + mID && R.Cell(8).GetValue<decimal>() == 180m);
            // The total row, labelled in column 7, must equal the single charge.
            Assert.Equal(180m, lSheet.RowsUsed().Single(R => R.Cell(7).GetString() == "Month End Total").Cell(8).GetValue<decimal>());
        }

        [Fact]
        public void Gl_reconciliation_saves_last_months_future_deposits_once_in_next_months_suspense()
        {
            // A whole month five years back: for a start of 1 March 00:00:00, lEnd is 31 March
            // 23:59:59.
            DateTime lStart = new DateTime(DateTime.Today.Year - 5, DateTime.Today.Month, 1), lEnd = lStart.AddMonths(1).AddSeconds(-1);
            int lAccountID = NewAccount("GL debtor"), lOtherID = NewAccount("GL deposit");
            int lTranID = Charge(lAccountID, NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Conference").ProductID, 230m, mID);
            // The charge of 230 is put into month end mID, which the next row creates at the
            // month's last second.
            Seed("UPDATE SdTransactions SET MonthEndID=@P0 WHERE TransactionID=@P1", mID, lTranID);
            Seed("INSERT INTO SdlMonthEnds (MonthEndID, MonthEndDate) VALUES (@P0, @P1)", mID, lEnd);
            // last month's deposits for stays after this month: one of the charged account, one of an account with no charge
            Seed("INSERT INTO SdlMonthlySuspense (SuspenseID, MonthEndID, AccountID, DebtorsBalance, DateEffective) VALUES (@P0, @P1, @P2, @P3, @P4)", mID, mID - 1, lAccountID, -100m, lEnd.AddDays(10));
            Seed("INSERT INTO SdlMonthlySuspense (SuspenseID, MonthEndID, AccountID, DebtorsBalance, DateEffective) VALUES (@P0, @P1, @P2, @P3, @P4)", mID + 1, mID - 1, lOtherID, -50m, lEnd.AddDays(10));

            // the month-end screen's full GL reconciliation, saved
            Activator.CreateInstance(typeof(ZenviDex.DebtorsLedger).Assembly.GetType("ZenviDex.A_GLReport"), mID, lStart, lEnd, true, true);

            // 80 is 230 - 100 - 50: the month's charge with each of the two deposits taken once; a
            // deposit counted twice would change the sum.
            Assert.Equal(80m, Convert.ToDecimal(Row("SELECT SUM(DebtorsBalance) FROM SdlMonthlySuspense WHERE MonthEndID=" + mID)[0]));
        }

        [Fact]
        public void Debtors_ledger_counts_an_account_charge_of_the_day_end_once()
        {
            Seed("INSERT INTO SdSalesRecon (SalesReconID, SalesReconDate, CreatedDate, CreatedUserID) VALUES (@P0, @P1, @P1, 1)", mID, DateTime.Today.AddHours(23));
            // A charge of 230 put into day end mID, the one the ledger is opened for.
            Charge(NewAccount("Ledger debtor"), NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Bar").ProductID, 230m, mID);

            using (ZenviDex.DebtorsLedger lForm = new ZenviDex.DebtorsLedger(mID))
            {
                ListViewItem lMovement = Field<ListView>(lForm, "DebtorsLedgerListView").Items.Cast<ListViewItem>().Single(I => I.Text == "Movement");
                // The last column of the Movement row must hold the charge once: 230.00, not
                // 460.00.
                Assert.Equal("230.00", lMovement.SubItems[lMovement.SubItems.Count - 1].Text);
            }
        }

        [Fact]
        public void Month_end_analysis_Reports_button_lists_the_month_end_reports_only()
        {
            string[] lGroups = null;
            using (ZenviDex.SuhMonthEndAnalysis lForm = new ZenviDex.SuhMonthEndAnalysis())
            using (Timer lTimer = new Timer { Interval = 200 })
            {
                lTimer.Tick += (s, e) =>
                {
                    // The Reports button opens the report menu; the timer waits for it.
                    Form lMenu = Application.OpenForms.Cast<Form>().FirstOrDefault(F => F is ZenviDex.SuhReportForm);
                    if (lMenu == null) return;
                    lTimer.Stop();
                    // Only the top-level group names are read before the menu is closed.
                    lGroups = Field<TreeView>(lMenu, "CustomTreeView").Nodes.Cast<TreeNode>().Select(N => N.Text).ToArray();
                    lMenu.Close();
                };
                lTimer.Start();
                Call(lForm, "ReportsButton_Click", null, EventArgs.Empty);
            }
            // One group and no other.
            Assert.Equal(new[] { "Month-end" }, lGroups);
        }

        /// <summary>Closes the period to pClose and posts the close with the accounting export's Post button, every question answered yes.</summary>
        private int PostClose(DateTime pClose)
        {
            Desk.SdlCache.ResetVenue();
            // Closes the period up to pClose.
            Assert.True(mFixture.Server.SaveAccountingExport(pClose, Desk.SdlCache.ActiveUserID));
            // The highest ID is the close just saved, as the tests of the collection run one at a
            // time.
            int lExportID = Convert.ToInt32(Row("SELECT MAX(AccountingExportID) FROM SdlAccountingExports")[0]);
            using (ZenviDex.SuhAccountingExport lForm = new ZenviDex.SuhAccountingExport())
            {
                ListView lCloses = Field<ListView>(lForm, "AccountsExportedListView");
                // Reading Handle creates the list view's window on a form that is never shown,
                // before an item is selected in it.
                Assert.NotEqual(IntPtr.Zero, lCloses.Handle);
                // Each item carries its export ID in Tag; Single fails if this close is not listed
                // once.
                lCloses.Items.Cast<ListViewItem>().Single(I => Convert.ToInt32(I.Tag) == lExportID).Selected = true;
                // The post's questions are all answered Yes.
                Answering(DialogResult.Yes, () => Call(lForm, "PostButton_Click", null, EventArgs.Empty));
            }
            return lExportID;
        }

        [Fact]
        public void Accounting_export_writes_a_Pastel_venues_files_posts_a_Sage_One_venues_close_with_the_IDs_of_GL_codes_Update_Accounting_and_uploads_a_Xero_venues_close()
        {
            // the first two closes are the empty export and the opening balances; invoices go line by line from the third
            Assert.True(mFixture.Server.SaveAccountingExport(DateTime.Today.AddDays(8), Desk.SdlCache.ActiveUserID));
            // A second close, so the closes of this test come after the two the note above sets
            // apart.
            Assert.True(mFixture.Server.SaveAccountingExport(DateTime.Today.AddDays(9), Desk.SdlCache.ActiveUserID));
            int lAccountID = NewAccount("Export debtor");
            int lProductID = NewProduct(BelraBex.Enums.ProductTypeTypes.NonAccommodation, "Banquet").ProductID;
            // a charge's invoice to the account, as the desk's new-invoice form makes it
            Func<decimal, BelraBex.SdhInvoice> lInvoiced = pAmount =>
            {
                BelraBex.SdhInvoice lNew = mFixture.Server.LoadInvoice();
                // Neither a reservation nor a contact: the invoice goes to the account only.
                lNew.ReservationID = lNew.ContactID = -1;
                lNew.AccountID = lAccountID;
                lNew.Comments = "Banquet " + mID;
                mFixture.Server.AddInvoiceTransactions(ref lNew, new List<int> { Charge(lAccountID, lProductID, pAmount, mID) });
                lNew.IssueDate = DateTime.Today;
                string lError = null;
                // The server's error text is shown if the save fails.
                Assert.True(mFixture.Server.SaveInvoice(ref lNew, ref lError, Desk.SdlCache.ActiveUserID), lError);
                return lNew;
            };
            BelraBex.SdhInvoice lInvoice = lInvoiced(460m);
            // the closes before count as posted, so the closes here post in sequence
            Seed("UPDATE SdlAccountingExports SET DateExported=@P0 WHERE DateExported IS NULL", DateTime.Now);
            // The venue's settings are kept for the finally block.
            int lSystem = BelraBex.SdlCache.ActiveVenue.AccountingSystem;
            string lPath = BelraBex.SdlCache.ActiveVenue.ExportPath, lCompany = BelraBex.SdlCache.ActiveVenue.AccountingCompanyName;
            try
            {
                // the venue form's entries Pastel and Xero, saved by their position in its list
                ComboBox.ObjectCollection lSystems;
                // The venue form is opened only to read its list of accounting systems.
                using (Form lVenue = new WelroVex.SuhVenueForm()) lSystems = Field<ComboBox>(lVenue, "AccountingSystemComboBox").Items;
                BelraBex.SdlCache.ActiveVenue.AccountingSystem = lSystems.IndexOf("Pastel");
                // The first system exports to files under this folder; its sales file is read from
                // the Export subfolder.
                BelraBex.SdlCache.ActiveVenue.ExportPath = mReports + "\\";
                PostClose(DateTime.Today.AddDays(10));
                string lSales = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(mReports, "Export"), "*Sales*.csv")));
                // The sales file must hold the invoice's ID in quotes and its amount.
                Assert.Contains("\"" + lInvoice.InvoiceID + "\"", lSales);
                Assert.Contains("460", lSales);

                // Sage One (company 7 of the stand-in): Setup > GL codes' Update Accounting posts the banquet's GL account and
                // keeps the ID Sage gives it, which the close's post needs
                BelraBex.SdlCache.ActiveVenue.AccountingSystem = lSystems.IndexOf("Sage One Accounting");
                // The company number that lSage.Saved is asked about below.
                BelraBex.SdlCache.ActiveVenue.PastelCompanyID = 7;
                // The same user name and password lSage was built with.
                BelraBex.SdlCache.ActiveVenue.SageUserName = BelraBex.SdlCache.ActiveVenue.SagePassword = "front";
                // A GL code for the banquet product, which the accounting update posts as an
                // account.
                Seed("INSERT INTO SdlGLCodes (GLCodeID, ProductID, GLAccount, GLAccountDescription) VALUES (@P0, @P1, @P2, @P3)", mID, lProductID, "4" + mID, "Banquet sales");
                // A second invoice, of 230, for this system's close.
                BelraBex.SdhInvoice lSageInvoice = lInvoiced(230m);
                using (SageOneAccounting.SageOneStandIn lSage = new SageOneAccounting.SageOneStandIn(0, "front", "front"))
                {
                    // The export's private static address is repointed at lSage, so its requests
                    // go to the local server.
                    typeof(BelraBex.SdlAccountingExports).GetField("mBaseUrl", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, lSage.Url);
                    using (Form lCodes = new WelroVex.SuhGLCodes())
                    {
                        // Shown, since PerformClick clicks only a button that can be selected,
                        // which needs a visible form.
                        lCodes.Show();
                        Answering(DialogResult.OK, Field<Button>(lCodes, "UpdateAccountingButton").PerformClick);
                    }
                    // The update must have saved an account named after the GL code.
                    Assert.Contains(lSage.Saved(7, "Account"), A => (string)A["Name"] == "4" + mID);
                    PostClose(DateTime.Today.AddDays(11));
                    // The close's post must have saved a tax invoice carrying the second invoice's
                    // ID.
                    Assert.Contains(lSage.Saved(7, "TaxInvoice"), I => (string)I["InvoiceID"] == lSageInvoice.InvoiceID.ToString());
                }

                BelraBex.SdlCache.ActiveVenue.AccountingSystem = lSystems.IndexOf("Xero");
                // The company name becomes the last part of the upload's key.
                BelraBex.SdlCache.ActiveVenue.AccountingCompanyName = "Lordalia " + mID;
                // the interface's mapping of a GL account to Xero's
                Seed("INSERT INTO SdlPastelMappings (MappingID, GLAccount, InternalCode) VALUES (@P0, @P1, @P2)", mID, "4" + mID, "SALES");
                using (XeroAccountingInterface.XeroInterfaceStandIn lXero = new XeroAccountingInterface.XeroInterfaceStandIn(0))
                using (Timer lTimer = new Timer { Interval = 200 })
                {
                    // The desk's private static interface address is repointed at lXero.
                    typeof(Desk.SdlDB).GetField("mAccountingInterfaceConnection", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, lXero.Url);
                    // Set before PostClose opens the window holding the WebBrowser.
                    Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
                    // the Xero window: allow access at Xero's sign-in, upload once connected, close when uploaded; the links
                    // pressed as drawn in the window, which only get paint and clicks when made on the window's thread
                    bool lOnWindowThread = true;
                    lTimer.Tick += (s, e) =>
                    {
                        Form lWindow = Application.OpenForms.OfType<SharedUtils.FennolioXeroInterface>().FirstOrDefault();
                        WebBrowser lBrowser = lWindow == null ? null : Field<WebBrowser>(lWindow, "WebBrowserXero");
                        if (lBrowser == null || lBrowser.Document == null) return;
                        LinkLabel lLink = lBrowser.Controls.Cast<Control>().SelectMany(C => C.Controls.OfType<LinkLabel>()).FirstOrDefault(L => L.Name == "AllowAccess" || L.Name == "UploadButton");
                        // Once anything is uploaded the window is closed; so too on a tick that
                        // finds the link needing Invoke, and the &= then keeps lOnWindowThread
                        // false for the assertion below.
                        if (lXero.Uploads.Count > 0 || !(lOnWindowThread &= lLink == null || !lLink.InvokeRequired)) lWindow.Close();
                        else if (lLink != null) Call(lLink, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(lLink.Links[0]));
                    };
                    lTimer.Start();
                    // The close runs with the third system while the timer works the window.
                    int lXeroID = PostClose(DateTime.Today.AddDays(12));
                    Assert.True(lOnWindowThread);
                    // The key is the venue ID, the report type's number, the close's ID and the
                    // company name, separated by slashes.
                    Assert.Contains(Desk.SdlCache.ActiveVenueID + "/" + (int)BelraBex.Enums.ReportAccountingType.xeroInvoices + "/" + lXeroID + "/Lordalia " + mID, lXero.Uploads);
                }
            }
            finally
            {
                // The settings are written back and saved, then the desk's view of the venue is
                // reset.
                BelraBex.SdlCache.ActiveVenue.AccountingSystem = lSystem;
                BelraBex.SdlCache.ActiveVenue.ExportPath = lPath;
                BelraBex.SdlCache.ActiveVenue.AccountingCompanyName = lCompany;
                BelraBex.SdlCache.ActiveVenue.PastelCompanyID = -1;
                BelraBex.SdlCache.ActiveVenue.SageUserName = BelraBex.SdlCache.ActiveVenue.SagePassword = "";
                BelraBex.SdlCache.ActiveVenue.Save();
                Desk.SdlCache.ResetVenue();
            }
        }

        [Fact]
        public void Accounting_export_date_pickers_calendar_shows_the_days_to_pick()
        {
            using (ZenviDex.SuhAccountingExport lForm = new ZenviDex.SuhAccountingExport())
            using (MonthCalendar lCalendar = new MonthCalendar { Font = Field<DateTimePicker>(lForm, "ExportDateTimePicker").CalendarFont })
            using (System.Drawing.Bitmap lShot = new System.Drawing.Bitmap(lCalendar.Width, lCalendar.Height))
            {
                // The calendar is drawn into the bitmap off screen.
                lCalendar.DrawToBitmap(lShot, new System.Drawing.Rectangle(0, 0, lShot.Width, lShot.Height));
                // the rows of days, below the title (two lines) and the day names: dark where a day's number is drawn
                int lLine = lCalendar.Font.Height;
                // Scans from three lines down plus 3 pixels over 6 lines less 3 pixels: for a font
                // 13 pixels high, rows 42 to 116. At least one row must hold a pixel with red,
                // green and blue all under 64.
                Assert.Contains(Enumerable.Range(3 * lLine + 3, 6 * lLine - 3), Y => Enumerable.Range(0, lShot.Width)
                    .Any(X => lShot.GetPixel(X, Y).R < 64 && lShot.GetPixel(X, Y).G < 64 && lShot.GetPixel(X, Y).B < 64));
            }
        }

        [Fact]
        public void Report_menu_lists_the_reports_of_a_group_from_the_server()
        {
            // The stock-control filter shows one group, read from the server.
            using (ZenviDex.SuhReportForm lMenu = new ZenviDex.SuhReportForm(BelraBex.Enums.ReportFilter.StockControl))
            {
                TreeNode lGroup = Assert.Single(Field<TreeView>(lMenu, "CustomTreeView").Nodes.Cast<TreeNode>());
                Assert.Equal("POS & Stock Control", lGroup.Text);
                TreeNode lReport = lGroup.Nodes.Cast<TreeNode>().Single(N => N.Text == "Stock Remaining");
                // The report's node carries its report info in Tag, with report ID 187.
                Assert.Equal(187, ((BelraBex.Structs.ReportInfo)lReport.Tag).mReportID);
            }
        }
    }
}
