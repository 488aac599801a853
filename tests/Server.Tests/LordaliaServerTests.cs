/*
 * Exercises the hosted server through the client channel that ServerFixture opens, with one call
 * or round trip per test. The calls cover raw SQL reads and writes with and without parameters,
 * reservations, activities, users, clock-in records, debtor allocation SQL, export mappings, image
 * maps, lookup lists, account types and the help desk's BPay check. All tests share one server and
 * database through the "Server" collection. Most of them therefore make their own rows under a
 * random ID at or above 900000 and delete them again in a finally block.
 */
extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BelraBex;
using Xunit;
using static BelraBex.Enums;
using static BelraBex.Structs;
using Client = JalvaVelClient::JalvaVel;

namespace Server.Tests
{
    /// <summary>Calls through the client channel to the hosted LordaliaServer.</summary>
    [Collection("Server")]
    public class LordaliaServerTests
    {
        /// <summary>
        /// xUnit hands the same ServerFixture instance to every test class in the "Server"
        /// collection, so host, channel and database are shared.
        /// </summary>
        private readonly ServerFixture mFixture;

        public LordaliaServerTests(ServerFixture pFixture)
        {
            mFixture = pFixture;
        }

        [Fact]
        public void GetDataSet1_returns_the_rows_of_the_clients_sql()
        {
            // Venue 1 is expected to be seeded with the name Lordalia; Assert.Single fails if the
            // query returns no row or several.
            DataSet lData = mFixture.Server.GetDataSet1("SELECT VenueID, Name FROM SdVenues WITH (NOLOCK) WHERE VenueID=1");

            DataRow lRow = Assert.Single(lData.Tables[0].Rows.Cast<DataRow>());
            Assert.Equal("Lordalia", lRow["Name"]);
        }

        [Fact]
        public void SetDataSet2_and_GetDataSet2_pass_the_clients_parameters()
        {
            // Next(99999) yields 0 to 99998, so the title ID falls in 900000 to 999998.
            int lTitleID = 900000 + new Random().Next(99999);
            var lParams = new List<DBParam>
            {
                new DBParam { Name = "@TitleID", DBType = DbType.Int32, Value = lTitleID },
                new DBParam { Name = "@Name", DBType = DbType.String, Value = "Server test title" }
            };
            mFixture.Server.SetDataSet2("INSERT INTO SdlTitles (TitleID, Name) VALUES (@TitleID, @Name)", lParams);

            // Only @TitleID is passed because the SELECT names no other parameter; Take(1) relies
            // on it being first in the list.
            DataSet lData = mFixture.Server.GetDataSet2("SELECT Name FROM SdlTitles WHERE TitleID=@TitleID", lParams.Take(1).ToList());
            Assert.Equal("Server test title", Assert.Single(lData.Tables[0].Rows.Cast<DataRow>())["Name"]);
            // The delete also checks the insert: SetDataSet1's result must be 1 for the one title
            // row.
            Assert.Equal(1, mFixture.Server.SetDataSet1("DELETE FROM SdlTitles WHERE TitleID=" + lTitleID));
        }

        [Fact]
        public void A_saved_reservation_loads_back_by_its_id()
        {
            // The parameterless call gives a reservation with no ID yet; the save below is what
            // gives it a positive ReservationID.
            SdhReservation lRes = mFixture.Server.LoadReservation();
            lRes.DateArrival = DateTime.Today.AddDays(10);
            lRes.DateDeparture = DateTime.Today.AddDays(12);
            lRes.Adults = 2;
            lRes.Remarks = "Server round trip";

            // The reservation goes by ref so that the ID the server assigns comes back in lRes.
            Assert.True(mFixture.Server.SaveReservation(ref lRes, 1));
            Assert.True(lRes.ReservationID > 0);

            SdhReservation lLoaded = mFixture.Server.LoadReservation1(lRes.ReservationID);
            Assert.Equal(lRes.ReservationID, lLoaded.ReservationID);
            // Only the date parts are compared, so any time of day the stored values carry does
            // not matter.
            Assert.Equal(DateTime.Today.AddDays(10), lLoaded.DateArrival.Date);
            Assert.Equal(DateTime.Today.AddDays(12), lLoaded.DateDeparture.Date);
            Assert.Equal("Server round trip", lLoaded.Remarks);
        }

        [Fact]
        public void An_added_activity_reads_back_for_its_reservation()
        {
            int lTag = 900000 + new Random().Next(99999);
            // lTag is passed as the reservation the activity belongs to, so the query below finds
            // this test's activity alone; 1 is the user that GetActivities reports back.
            mFixture.Server.AddActivity("Server test activity " + lTag, ActivityCategory.Reservation, lTag, 1);

            List<ActivityDetails> lActivities = mFixture.Server.GetActivities(DateTime.Today, DateTime.Today, lTag, "", false);

            ActivityDetails lActivity = Assert.Single(lActivities);
            Assert.Equal("Server test activity " + lTag, lActivity.Description);
            Assert.Equal(1, lActivity.UserID);
        }

        [Fact]
        public void MayExecuteApp_refuses_a_venue_without_a_serial()
        {
            // The seeded venue has no ExpiryValue: no app may run.
            Assert.False(mFixture.Server.MayExecuteApp((int)ShAppTypes.RES));
        }

        [Fact]
        public void A_lookup_list_reads_its_rows_active_flag()
        {
            int lReligionID = 900000 + new Random().Next(99999);
            // The insert sets no active column, so the IsActive the list reports comes from what
            // the table gives a new row.
            mFixture.Server.SetDataSet1("INSERT INTO SdlReligions (ReligionID, Name) VALUES (" + lReligionID + ", N'Server test religion')");
            try
            {
                // The list holds seeded religions too, so Assert.Single filters on the inserted ID
                // and fails if it is missing or appears twice.
                SdlLookupElement lElement = Assert.Single(mFixture.Server.GetLookupReligions().list, e => e.ID == lReligionID);
                Assert.Equal("Server test religion", lElement.name);
                Assert.True(lElement.IsActive);
            }
            finally
            {
                mFixture.Server.SetDataSet1("DELETE FROM SdlReligions WHERE ReligionID=" + lReligionID);
            }
        }

        [Fact]
        public void The_seeded_admin_loads_with_the_desk_apps_it_may_run()
        {
            SdlUser lUser = mFixture.Server.LoadUser(1);

            Assert.Equal("admin", lUser.LoginName);
            // AuthApps is a flags value: HasFlag passes when the RES bit is set, whatever other
            // apps the admin may run.
            Assert.True(lUser.AuthApps.HasFlag(ShAppTypes.RES));
        }

        [Fact]
        public void A_clock_in_then_clock_out_reads_back_for_the_user()
        {
            int lUserID = 900000 + new Random().Next(99999);
            DateTime lIn = DateTime.Today.AddHours(8);
            // Only the clock-in is set, so the record is saved as an open shift.
            mFixture.Server.SaveUserTimeAndAttendance(new TimeAndAttendance { UserID = lUserID, DateTimeClockin = lIn });
            try
            {
                TimeAndAttendance lOpen = mFixture.Server.GetClockInOutPerUser(lUserID);
                Assert.Equal(lIn, lOpen.DateTimeClockin);
                // An open shift reads back with the largest SQL datetime as its clock-out, in
                // place of null.
                Assert.Equal(System.Data.SqlTypes.SqlDateTime.MaxValue.Value, lOpen.DateTimeClockout);

                lOpen.DateTimeClockout = lIn.AddHours(7.5);
                lOpen.ClockOutUserID = 1;
                // lOpen now carries its TimeAndAttendanceID, so this save closes the same record;
                // the ID check below proves no second row was made.
                mFixture.Server.SaveUserTimeAndAttendance(lOpen);

                // The closed shift runs from 08:00 to 15:30 (7.5 hours) today; the filter on
                // UserID skips other users' shifts.
                TimeAndAttendance lShift = Assert.Single(mFixture.Server.LoadAllClockedInUsers(DateTime.Today, DateTime.Today), t => t.UserID == lUserID);
                Assert.Equal(lOpen.TimeAndAttendanceID, lShift.TimeAndAttendanceID);
                Assert.Equal(lIn.AddHours(7.5), lShift.DateTimeClockout);
                Assert.Equal(1, lShift.ClockOutUserID);
            }
            finally
            {
                mFixture.Server.SetDataSet1("DELETE FROM SdTimeAndAttendance WHERE UserID=" + lUserID);
            }
        }

        [Fact]
        public void Debtor_allocations_sum_the_reservations_allocated_account_payments_banked_by_the_end_date()
        {
            // Next(90000) keeps lID at 900000 to 989999; lID serves as invoice, reservation and
            // first transaction ID, and lID + 1 as the second transaction.
            int lID = 900000 + new Random().Next(90000);
            // The server returns SQL text that uses the three given parameter names, not a value;
            // it is run below as a scalar subquery.
            string lSQL = mFixture.Server.GetDebtorAllocationsSQL(false, "@DateArrival", "@DateDepart", "@ResID");
            // two account payments allocated to the reservation's invoice: one banked in the period, one after it
            mFixture.Server.SetDataSet1("INSERT INTO SdInvoices (InvoiceID, ReservationID, AccountID) VALUES (" + lID + ", " + lID + ", 5)");
            // Payments are negative amounts: -100 banked today and -40 banked five days from
            // today, both on account 5.
            mFixture.Server.SetDataSet1("INSERT INTO SdTransactions (TransactionID, AccountID, PaymentTypeID, Amount, BankDate) VALUES (" + lID + ", 5, 1, -100, '" + DateTime.Today.ToString("yyyy-MM-dd") + "'), (" + (lID + 1) + ", 5, 1, -40, '" + DateTime.Today.AddDays(5).ToString("yyyy-MM-dd") + "')");
            // Both payments are allocated to the one invoice, so only their bank dates tell them
            // apart.
            mFixture.Server.SetDataSet1("INSERT INTO SxInvoiceTransaction (InvoiceID, TransactionID, Amount, IsPayment, IsAllocated) VALUES (" + lID + ", " + lID + ", -100, 1, 1), (" + lID + ", " + (lID + 1) + ", -40, 1, 1)");
            try
            {
                // The period runs from yesterday to tomorrow: the -100 falls inside it and the -40
                // after its end, so the sum is -100 and not -140.
                DataSet lData = mFixture.Server.GetDataSet2("SELECT (" + lSQL + ")", new List<DBParam>
                {
                    new DBParam { Name = "@ResID", DBType = DbType.Int32, Value = lID },
                    new DBParam { Name = "@DateArrival", DBType = DbType.DateTime, Value = DateTime.Today.AddDays(-1) },
                    new DBParam { Name = "@DateDepart", DBType = DbType.DateTime, Value = DateTime.Today.AddDays(1) }
                });
                Assert.Equal(-100m, Convert.ToDecimal(lData.Tables[0].Rows[0][0]));
            }
            finally
            {
                // Rows are removed in the reverse order of their insertion: links first, then
                // transactions, then the invoice.
                mFixture.Server.SetDataSet1("DELETE FROM SxInvoiceTransaction WHERE InvoiceID=" + lID);
                mFixture.Server.SetDataSet1("DELETE FROM SdTransactions WHERE TransactionID IN (" + lID + ", " + (lID + 1) + ")");
                mFixture.Server.SetDataSet1("DELETE FROM SdInvoices WHERE InvoiceID=" + lID);
            }
        }

        [Fact]
        public void The_exported_xero_invoice_number_is_the_mappings_guid()
        {
            int lExportID = 900000 + new Random().Next(99999);
            Guid lGuid = Guid.NewGuid();
            // Post_InvoiceID holds the export ID that GetExportedTaxInvoiceNumber is given below.
            mFixture.Server.SetDataSet2("INSERT INTO SdlPastelMappings (Post_InvoiceID, InternalGuid) VALUES (@ID, @Guid)", new List<DBParam>
            {
                new DBParam { Name = "@ID", DBType = DbType.Int32, Value = lExportID },
                new DBParam { Name = "@Guid", DBType = DbType.Guid, Value = lGuid }
            });
            try
            {
                // For Xero the number is the mapping's InternalGuid in its default hyphenated text
                // form.
                Assert.Equal(lGuid.ToString(), mFixture.Server.GetExportedTaxInvoiceNumber(lExportID, (int)AccountingSystem.Xero));
            }
            finally
            {
                mFixture.Server.SetDataSet1("DELETE FROM SdlPastelMappings WHERE Post_InvoiceID=" + lExportID);
            }
        }

        [Fact]
        public void An_image_map_is_stored_and_a_new_upload_of_the_slot_replaces_its_crs_id()
        {
            int lProductID = 900000 + new Random().Next(99999);
            // Two uploads go to slot 2 of one product; the second must replace CRSImageID 41 with
            // 42 rather than add a row, which Assert.Single and the 42 below check.
            mFixture.Server.AddImagesMap(new Client.LordaliaWCF.SdlImageMap { ProductID = lProductID, ImageIndex = 2, CRSImageID = 41 });
            mFixture.Server.AddImagesMap(new Client.LordaliaWCF.SdlImageMap { ProductID = lProductID, ImageIndex = 2, CRSImageID = 42 });
            try
            {
                DataSet lData = mFixture.Server.GetDataSet1("SELECT ImageIndex, CRSImageID FROM SdImagesMap WHERE ProductID=" + lProductID);
                DataRow lRow = Assert.Single(lData.Tables[0].Rows.Cast<DataRow>());
                Assert.Equal(2, Convert.ToInt32(lRow["ImageIndex"]));
                Assert.Equal(42, Convert.ToInt32(lRow["CRSImageID"]));
            }
            finally
            {
                mFixture.Server.SetDataSet1("DELETE FROM SdImagesMap WHERE ProductID=" + lProductID);
            }
        }

        [Fact]
        public void Account_types_reach_the_client_as_its_list_items()
        {
            // a list's items travel under their data-contract name: the server's GarletorAccountType goes as SdlAccountType
            int lTypeID = 900000 + new Random().Next(99999);
            mFixture.Server.SetDataSet1("INSERT INTO SdlAccountTypes (AccountTypeID, Name) VALUES (" + lTypeID + ", N'Server test type')");
            try
            {
                // LoadAllAccountTypes returns seeded types too, so the inserted one is picked out
                // by its ID.
                Assert.Equal("Server test type", Assert.Single(mFixture.Server.LoadAllAccountTypes(), t => t.AccountTypeID == lTypeID).Name);
            }
            finally
            {
                mFixture.Server.SetDataSet1("DELETE FROM SdlAccountTypes WHERE AccountTypeID=" + lTypeID);
            }
        }

        [Fact]
        public void IsLordaliaBpayClient_is_answered_from_the_help_desks_client()
        {
            // the help desk's clients (LanteLio, its own database): one on BPay with the live merchant code, one with the test code
            int lClientID = 1000 + new Random().Next(1000000);
            // save() writes each client to the help desk's database itself; the server call below
            // must then find it there by ClientID.
            Assert.True(new LanteLio.Client { ClientID = lClientID, Name = "Bpay live", BankingProductID = (int)LanteLio.BankingDetails.BankingTypes.BPay,
                BankingCode = LanteLio.BankingDetails.BPayLiveCode }.save());
            Assert.True(new LanteLio.Client { ClientID = lClientID + 1, Name = "Bpay test", BankingProductID = (int)LanteLio.BankingDetails.BankingTypes.BPay,
                BankingCode = LanteLio.BankingDetails.BPayTestCode }.save());

            // Both clients are on BPay, so only the merchant code sets them apart: the live code
            // counts, the test code does not.
            Assert.True(mFixture.Server.IsLordaliaBpayClient(lClientID));
            Assert.False(mFixture.Server.IsLordaliaBpayClient(lClientID + 1));
        }
    }
}
