/*
 * Drives the PMS API's HTTP host end to end against the shared test server. Each test first saves
 * its own rows, either through the server's classes or with direct SQL. It then starts
 * PMSAPI.Program's web host on a free loopback port, posts the terminal's tagged text wrapped in a
 * JSON string, and checks the rows the server wrote. A random receipt number tags every posted
 * row, and each finally block aborts the host and deletes what the test added.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;
using BelraBex;
using JalvaVel;
using Server.Tests;
using Xunit;

namespace Small.Tests
{
    [Collection("SmallServer")]
    public class PmsApiTests
    {
        /// <summary>
        /// xUnit builds the class before each test, so every test first points the client core's
        /// SdlDB at the fixture's server; without this the SdlDB calls below would reach no
        /// database.
        /// </summary>
        public PmsApiTests(ServerFixture pFixture)
        {
            SmallServerCollection.Connect(pFixture);
        }

        [Fact]
        public void A_batch_posts_the_sale_of_an_item_new_to_the_venue_and_its_cash_payment_and_the_in_house_guests_are_served_over_http()
        {
            // Six random digits after "R" keep this run's rows apart from leftovers of other runs,
            // since every lookup and cleanup filters on the receipt.
            string lReceipt = "R" + new Random().Next(100000, 999999);
            // The guest's room, saved by the server's own classes (the fixture's database); the item sold has no product
            // yet and the payment is the seeded Cash (1).
            SdhProduct lSteak = new SdhProduct { ProductTypeID = SdlDB.DBServer.GetPOSProductType(), VenueID = 1, Name = "Steak " + lReceipt, IsActive = true, Price = 115m };
            Assert.True(lSteak.Save());
            // Status 2 is added only when absent, so the test works whether or not the schema
            // already seeded it; the guest list later shows its description.
            SdlDB.DBServer.SetDataSet1("INSERT INTO SdlReservationStatuses (ReservationStatusID, Description) SELECT 2, N'In House' WHERE NOT EXISTS (SELECT 1 FROM SdlReservationStatuses WHERE ReservationStatusID=2)");
            SdlDB.DBServer.SetDataSet1("INSERT INTO SdContacts (ContactID, Firstname, Lastname) VALUES (9015001, N'Ben', N'Okafor')");
            // The reservation books the steak product, which is why the guest line checked at the
            // end begins with the steak's name.
            SdlDB.DBServer.SetDataSet1("INSERT INTO SdReservations (ReservationID, ProductID, ContactID, ReservationStatusID, IsActive) VALUES (9015001, " + lSteak.ProductID + ", 9015001, 2, 1)");
            SdlCache.Products = null;   // read again with the new product and payment type
            SdlCache.Payments = null;
            // The host must be aborted in the finally block, or the port and listener stay held
            // after a failed assert.
            int lPort = LoopbackHttp.FreePort();
            WebServiceHost lHost = PMSAPI.Program.StartHost(lPort);
            try
            {
                WebClient lWeb = new WebClient();
                lWeb.Headers[HttpRequestHeader.ContentType] = "application/json";
                // The body is a JSON string literal holding the batch text, hence the escaped
                // quotes around it.
                string lResult = lWeb.UploadString("http://localhost:" + lPort + "/PMSAPI/SaveBatch",
                    "\"<BATCH><CASSALE>0,,," + lReceipt + ",100.00,15.00,T1,0,Pat Waiter,Wine " + lReceipt + ",<CASSALEEOF>" +
                    "<CASPAY>1,,," + lReceipt + ",T1,115.00,Pat Waiter<CASPAYEOF><BATCHEOF>\"");

                Assert.Equal("\"<RESULT>TRUE<EOF>\"", lResult);
                DataTable lPosted = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT Amount FROM SdTransactions WHERE POSReceipt='" + lReceipt + "' ORDER BY Amount"));
                // Exactly one row of -115 and one of 115 must be posted, matching the payment's
                // 115.00 and the sale line's 100.00 and 15.00; ordering by Amount fixes which
                // comes first.
                Assert.Equal(new[] { -115m, 115m }, lPosted.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0])).ToArray());
                // the item became a POS product
                Assert.Equal(1, SdlDB.DBServer.CountRows("SdlProducts", " WHERE Name='Wine " + lReceipt + "' AND ProductTypeID=" + lSteak.ProductTypeID));

                string lGuests = new WebClient().DownloadString("http://localhost:" + lPort + "/PMSAPI/GetInHouseGuests");
                Assert.StartsWith("\"<GST>", lGuests);
                // The checked line holds the product name, reservation number, a 0, last name,
                // 0.00 and status description, comma separated.
                Assert.Contains(lSteak.Name + ",9015001,0,Okafor,0.00,In House", lGuests);
            }
            finally
            {
                lHost.Abort();
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdTransactions WHERE POSReceipt='" + lReceipt + "'");
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdReservations WHERE ReservationID=9015001");
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdContacts WHERE ContactID=9015001");
                // Both products are removed: the steak by its ID and the product the batch made
                // for the wine by its name.
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdlProducts WHERE ProductID=" + lSteak.ProductID + " OR Name='Wine " + lReceipt + "'");
            }
        }

        [Fact]
        public void An_account_charge_the_terminal_sends_again_the_same_day_is_posted_once()
        {
            string lReceipt = "R" + new Random().Next(100000, 999999);
            // the venue's POS setup books the charges to a bar product; the account is found by its number
            int lVenueID = SdlCache.ActiveVenueID;
            // ActiveVenueID is static shared state, so the old value is kept here and restored at
            // the end of the finally block.
            SdlCache.ActiveVenueID = SdlDB.DBServer.GetActiveVenue().VenueID;
            SdhProduct lBar = new SdhProduct { ProductTypeID = SdlDB.DBServer.GetPOSProductType(), VenueID = 1, Name = "Bar " + lReceipt, IsActive = true };
            Assert.True(lBar.Save());
            SdlCache.Products = null;
            PMSAPI.PosInfo lSetup = new PMSAPI.PosInfo();
            // LoadAll reads the existing setup so that only ProductID changes before it is saved;
            // posted charges then go to this bar product.
            lSetup.LoadAll();
            lSetup.ProductID = lBar.ProductID;
            Assert.True(lSetup.SaveInfo());
            // The account number equals the receipt, which the ACCTRN line also carries as its
            // first field.
            SdlDB.DBServer.SetDataSet1("INSERT INTO SdAccounts (AccountID, Name, AccountNumber, AccountTypeID, IsActive) VALUES (9015002, N'Bar debtor', N'" + lReceipt + "', 2, 1)");
            int lPort = LoopbackHttp.FreePort();
            WebServiceHost lHost = PMSAPI.Program.StartHost(lPort);
            try
            {
                // the terminal sends the receipt's charge, and later the same day sends it again
                for (int i = 0; i < 2; i++)
                {
                    WebClient lWeb = new WebClient();
                    lWeb.Headers[HttpRequestHeader.ContentType] = "application/json";
                    // Both sends must be acknowledged with TRUE and the receipt, even though the
                    // second one adds no row.
                    Assert.Equal("\"<ACCTRN>TRUE," + lReceipt + "<EOF>\"", lWeb.UploadString("http://localhost:" + lPort + "/PMSAPI/SaveAccountTransactionSummarised",
                        "\"<ACCTRN>" + lReceipt + ",,," + lReceipt + ",100.00,15.00,,0,T1<EOF>\""));
                }
                Assert.Equal(1, SdlDB.DBServer.CountRows("SdTransactions", " WHERE POSReceipt='" + lReceipt + "' AND AccountID=9015002"));
            }
            finally
            {
                lHost.Abort();
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdTransactions WHERE POSReceipt='" + lReceipt + "'");
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdAccounts WHERE AccountID=9015002");
                // The whole POS setup table is cleared, including the setup saved earlier in this
                // test.
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdPosSetup");
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdlProducts WHERE ProductID=" + lBar.ProductID);
                SdlCache.ActiveVenueID = lVenueID;
            }
        }
    }
}
