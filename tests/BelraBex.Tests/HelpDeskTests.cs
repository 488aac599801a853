/*
 * Tests the help desk's server side against the help-desk database and the CRS database of the
 * CrsHost fixture. Some tests go through the SHD2WEB proxy built by Service, with its
 * authentication header; others call Reports, Client, Prospect and Product directly. NewClient
 * saves a client with 4 rooms, and RoomsAndVersion reads a client's Rooms and Version straight
 * from the Clients table, so results are checked against stored rows. Most tests pick a random
 * client or prospect ID from 1000 to 1000999 and tag their names, so they stay apart on the shared
 * databases. The booking-totals test writes its own CRS rows and deletes them again in a finally
 * block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using LanteLio;
using Xunit;

namespace BelraBex.Tests
{
    /// <summary>The server's help-desk jobs through the SHD2WEB proxy, against the help desk's web service (CrsHost).</summary>
    public class HelpDeskTests : IClassFixture<CrsHost>
    {
        private readonly CrsHost mHost;

        public HelpDeskTests(CrsHost pHost)
        {
            Venue.Use();
            mHost = pHost;
        }

        // the server's proxy with the credentials PMS2SHD sends
        private SHD2WEB.SHD2WEB Service()
        {
            // The password is sent as the Base64 of its UTF-8 bytes, and the user ID uses the same
            // digits.
            return new SHD2WEB.SHD2WEB { Url = mHost.HelpDeskUrl, AuthenticationHeaderValue = new SHD2WEB.AuthenticationHeader
                { UserID = 1234, Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234")) } };
        }

        private static Client NewClient(int pClientID, string pName)
        {
            // The serial test relies on this count of 4 staying unchanged.
            Client lClient = new Client { ClientID = pClientID, Name = pName, Rooms = 4 };
            Assert.True(lClient.save());
            return lClient;
        }

        // the client's rooms and version as the help desk's database holds them
        private static Tuple<int, string> RoomsAndVersion(int pClientID)
        {
            // Reads through a parameterized query. Assert.True on Read fails the test when the
            // client row is missing, instead of returning default values.
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(TestDatabase.HelpDeskName))
            {
                lDB.CreateCommand("SELECT Rooms, Version FROM Clients WHERE ClientID=@ClientID");
                lDB.AddParameter("@ClientID", DbType.Int32, pClientID);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    Assert.True(lReader.Read());
                    return Tuple.Create(lDB.SQLGetId(lReader, 0), lDB.SQLGetString(lReader, 1));
                }
            }
        }

        [Fact]
        public void The_help_desk_sync_writes_the_venues_rooms_and_version_to_its_client()
        {
            // The client gets the venue's own ID, which lets SyncSHD find it.
            int lVenueID = SdlCache.ActiveVenue.VenueID;
            NewClient(lVenueID, "Lordalia");

            Assert.True(SyncSHD.Sync());

            // The expected rooms are the active products that count as accommodation, and the
            // version is that of the assembly holding SyncSHD.
            Assert.Equal(Tuple.Create(SdlCache.Products.Count(p => p.IsActive && SdlCache.IsAccommodation(p.ProductID)),
                typeof(SyncSHD).Assembly.GetName().Version.ToString()), RoomsAndVersion(lVenueID));
        }

        [Fact]
        public void A_ticket_report_for_a_client_lists_its_ticket_with_status_and_products()
        {
            // Random().Next(1000000) gives 0 to 999999, so the client ID falls between 1000 and
            // 1000999.
            int lClientID = 1000 + new Random().Next(1000000);
            NewClient(lClientID, "Seaview " + Venue.Tag());
            User lAgent = new User(-1) { Username = "agent" + Venue.Tag(), FirstName = "Anna", LastName = "Dlamini", UserTypeID = (int)DBCommands.UserTypes.Support };
            Assert.True(lAgent.save());
            Ticket lTicket = new Ticket { ClientID = lClientID, ResponsibleUserID = lAgent.UserID, TicketStatusID = (int)DBCommands.TicketStatuses.Open,
                Description = "Printer prints blank folios", HandledProducts = new List<string> { "PMS", "POS" } };
            Assert.True(lTicket.save());

            byte[] lBuffer;
            // The report comes back through the out buffer as an ArrayList serialized with
            // BinaryFormatter; a new client with one ticket should give exactly one row.
            Assert.True(Service().TicketsReport(lClientID, lAgent.UserID, -1, -1, -1, -1, -1, DateTime.Today, false, DateTime.Today, DateTime.Today, false, null, out lBuffer));

            Reports.TicketDetails lRow = (Reports.TicketDetails)Assert.Single((ArrayList)new BinaryFormatter().Deserialize(new MemoryStream(lBuffer)));
            Assert.Equal(lTicket.TicketID, lRow.TicketID);
            Assert.StartsWith("Seaview ", lRow.clientName);
            Assert.Equal("Open", lRow.status);
            // The responsible user's first and last names come back joined by a space.
            Assert.Equal("Anna Dlamini", lRow.userDisplayName);
            Assert.Equal("Printer prints blank folios", lRow.description);
            Assert.Equal(new[] { "PMS", "POS" }, lRow.handledproducts);
        }

        [Fact]
        public void A_support_users_ticket_report_lists_the_ticket_of_a_client_of_their_area()
        {
            int lClientID = 1000 + new Random().Next(1000000);
            // The client's SupportAreaID is set to its own ID, so the agent's single area below
            // matches it.
            Assert.True(new Client { ClientID = lClientID, Name = "Riverside " + Venue.Tag(), SupportAreaID = lClientID }.save());
            User lAgent = new User(-1) { Username = "support" + Venue.Tag(), FirstName = "Sipho", LastName = "Nkosi", UserTypeID = (int)DBCommands.UserTypes.Support,
                UserAreas = new ArrayList { new User.UserAreasStruct { SupportAreaID = lClientID } } };
            Assert.True(lAgent.save());
            // Users are reloaded after the agent and its areas are saved, before the report that
            // filters by them runs.
            Users.loadAll();
            Ticket lTicket = new Ticket { ClientID = lClientID, ResponsibleUserID = lAgent.UserID, TicketStatusID = (int)DBCommands.TicketStatuses.Open, Description = "Till drawer stuck",
                HandledProducts = new List<string> { "POS" } };
            Assert.True(lTicket.save());

            // Unlike the service test, this passes the agent's ID as both the second and the third
            // argument.
            ArrayList lRows = Reports.TicketsReport(lClientID, lAgent.UserID, lAgent.UserID, -1, -1, -1, -1, DateTime.Today, false, DateTime.Today, DateTime.Today, false, null);

            Assert.Equal(lTicket.TicketID, ((Reports.TicketDetails)Assert.Single(lRows)).TicketID);
        }

        [Fact]
        public void A_ticket_report_by_amended_and_created_dates_keeps_to_the_created_period()
        {
            int lClientID = 1000 + new Random().Next(1000000);
            NewClient(lClientID, "Hillcrest " + Venue.Tag());
            User lAdmin = new User(-1) { Username = "admin" + Venue.Tag(), FirstName = "Lerato", LastName = "Mokoena", UserTypeID = (int)DBCommands.UserTypes.Administrator };
            Assert.True(lAdmin.save());
            // Creates an open ticket whose DateCreated lies the given number of days in the past.
            Func<int, Ticket> lTicket = pDaysAgo =>
            {
                Ticket lNew = new Ticket { ClientID = lClientID, TicketStatusID = (int)DBCommands.TicketStatuses.Open, Description = "Card reader offline",
                    HandledProducts = new List<string> { "PMS" }, DateCreated = DateTime.Today.AddDays(-pDaysAgo) };
                Assert.True(lNew.save());
                return lNew;
            };
            // Seventeen days ago falls inside the period of 20 to 15 days ago, so this ticket must
            // be the only row.
            Ticket lInPeriod = lTicket(17);
            lTicket(10);   // created after the period and not amended

            // Both date flags are true and the period spans from 20 to 15 days ago, so the ticket
            // created 10 days ago is left out.
            ArrayList lRows = Reports.TicketsReport(lClientID, lAdmin.UserID, -1, -1, -1, -1, -1, DateTime.Today, true, DateTime.Today.AddDays(-20), DateTime.Today.AddDays(-15), true, null);

            Assert.Equal(lInPeriod.TicketID, ((Reports.TicketDetails)Assert.Single(lRows)).TicketID);
        }

        [Fact]
        public void A_clients_booking_totals_count_the_bookings_made_in_the_past_month_and_year()
        {
            int lClientID = 1000 + new Random().Next(1000000);
            NewClient(lClientID, "Bayview " + Venue.Tag());
            // the client's venue on a channel of its own in the CRS, with bookings made 10 and 100 days ago
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(CrsHost.Database))
            {
                // One batch adds a channel under a name unique to the client, links the client's
                // ID as venue through that channel's highest ChannelID, and adds reservations of
                // 500 made 10 days ago and 300 made 100 days ago.
                lDB.CreateCommand("INSERT INTO SdChannels (Name) VALUES (@Name); INSERT INTO SdVenueChannels (VenueID, ChannelID) SELECT @VenueID, MAX(ChannelID) FROM SdChannels WHERE Name=@Name;"
                    + " INSERT INTO SdReservations (VenueID, AccommodationTotal, DateCreated) VALUES (@VenueID, 500, @Recent), (@VenueID, 300, @Older)");
                lDB.AddParameter("@Name", DbType.String, "Bayview " + lClientID);
                lDB.AddParameter("@VenueID", DbType.Int32, lClientID);
                lDB.AddParameter("@Recent", DbType.DateTime, DateTime.Now.AddDays(-10));
                lDB.AddParameter("@Older", DbType.DateTime, DateTime.Now.AddDays(-100));
                lDB.ExecuteNonQuery();
            }
            try
            {
                Client lClient = new Client(lClientID);

                // Only the 500 falls within the past month, and the year's total is 500 + 300 =
                // 800.
                Assert.Equal(Tuple.Create(500m, 800m), Tuple.Create(lClient.CRSAccomTotalOneMonth, lClient.CRSAccomTotalYear));
            }
            finally
            {
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(CrsHost.Database))
                {
                    // The channels are deleted before the SdVenueChannels rows, because their
                    // subquery finds them through those rows.
                    lDB.CreateCommand("DELETE FROM SdReservations WHERE VenueID=@VenueID; DELETE FROM SdChannels WHERE ChannelID IN (SELECT ChannelID FROM SdVenueChannels WHERE VenueID=@VenueID);"
                        + " DELETE FROM SdVenueChannels WHERE VenueID=@VenueID");
                    lDB.AddParameter("@VenueID", DbType.Int32, lClientID);
                    lDB.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void The_serial_is_refused_and_the_client_left_as_it_was()
        {
            int lClientID = 1000 + new Random().Next(1000000);
            NewClient(lClientID, "Hilltop " + Venue.Tag());

            // The call returns an empty string, and the client's 4 rooms and empty version are
            // read back unchanged.
            Assert.Equal("", Service().UpdateClientFromPMS1(lClientID, 20, 6, 1, 0, 0, "www.hilltop.example", true, false, false, 2, null));

            Assert.Equal(Tuple.Create(4, ""), RoomsAndVersion(lClientID));
        }

        [Fact]
        public void A_prospects_conference_rooms_are_saved_on_insert_and_update()
        {
            int lProspectID = 1000 + new Random().Next(1000000);
            Prospect lProspect = new Prospect { ProspectID = lProspectID, Name = "Lakeside " + Venue.Tag(), ConfRooms = 2 };
            // The first save inserts the new ID and the second updates it; both are checked by
            // loading the prospect again.
            Assert.True(lProspect.save());
            Assert.Equal(2, new Prospect(lProspectID).ConfRooms);

            lProspect.ConfRooms = 5;
            Assert.True(lProspect.save());
            Assert.Equal(5, new Prospect(lProspectID).ConfRooms);
        }

        [Fact]
        public void New_products_saved_together_are_all_stored()
        {
            string lTag = Venue.Tag();
            // Both products go in one call; the count of their tagged codes must reach 2.
            Assert.True(Product.SaveProductNew(new List<Product> { new Product { ProductCode = "PMS" + lTag, Description = "Property management" },
                new Product { ProductCode = "POS" + lTag, Description = "Point of sale" } }));

            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(TestDatabase.HelpDeskName))
            {
                lDB.CreateCommand("SELECT COUNT(*) FROM Products WHERE Code=@PMS OR Code=@POS");
                lDB.AddParameter("@PMS", DbType.String, "PMS" + lTag);
                lDB.AddParameter("@POS", DbType.String, "POS" + lTag);
                Assert.Equal(2, Convert.ToInt32(lDB.ExecuteScalar()));
            }
        }
    }
}
