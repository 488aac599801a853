/*
 * Starts SuhAPI on a free loopback port over rows the test inserts, sends the GUESTS command over
 * a raw TCP socket and checks which reservations the reply lists. Ask writes the command as ASCII
 * and joins what it reads until the text ends in <EOF> or the peer closes. Connect retries while
 * the listener thread comes up. The server thread is stopped and the rows are removed in finally.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JalvaVel;
using Server.Tests;
using SHAPI;
using Xunit;

namespace Small.Tests
{
    [Collection("SmallServer")]
    public class GuestListServerTests
    {
        public GuestListServerTests(ServerFixture pFixture)
        {
            SmallServerCollection.Connect(pFixture);
        }

        [Fact]
        public void Guests_command_answers_the_in_house_guests()
        {
            SdlDB.DBServer.SetDataSet1("INSERT INTO SdlProducts (ProductID, Name) VALUES (9006001, N'Room 601')");
            SdlDB.DBServer.SetDataSet1("INSERT INTO SdContacts (ContactID, Firstname, Lastname) VALUES (9006001, N'Ann', N'Lee')");
            // Both reservations share the room and the guest, so only the status (2 here, 3 on the
            // next line) decides which one the reply lists.
            SdlDB.DBServer.SetDataSet1("INSERT INTO SdReservations (ReservationID, ProductID, ContactID, ReservationStatusID, IsActive, BalanceGuest, ETA, ETD) VALUES (9006001, 9006001, 9006001, 2, 1, 150.5, N'14:00', N'10:00')");
            SdlDB.DBServer.SetDataSet1("INSERT INTO SdReservations (ReservationID, ProductID, ContactID, ReservationStatusID, IsActive, BalanceGuest, ETA, ETD) VALUES (9006002, 9006001, 9006001, 3, 1, 0, N'14:00', N'10:00')");
            int lPort = LoopbackHttp.FreePort();
            SuhAPI lApi = new SuhAPI(lPort.ToString());
            try
            {
                string lReply = Ask(lPort, "<GUESTS><EOF>");

                Assert.StartsWith("<GUESTS>", lReply);
                Assert.EndsWith("<EOF>", lReply);
                // Fields are pipe-separated: reservation ID, room, first and last name, balance to
                // two decimals (150.5 becomes 150.50), ETA and ETD.
                Assert.Contains("9006001|Room 601|Ann|Lee|150.50|14:00|10:00", lReply);
                Assert.DoesNotContain("9006002|", lReply);   // checked out
            }
            finally
            {
                lApi.stopThread();
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdReservations WHERE ReservationID IN (9006001, 9006002)");
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdContacts WHERE ContactID=9006001");
                SdlDB.DBServer.SetDataSet1("DELETE FROM SdlProducts WHERE ProductID=9006001");
            }
        }

        private static string Ask(int pPort, string pCommand)
        {
            using (TcpClient lClient = Connect(pPort))
            {
                NetworkStream lStream = lClient.GetStream();
                byte[] lCommand = Encoding.ASCII.GetBytes(pCommand);
                lStream.Write(lCommand, 0, lCommand.Length);
                StringBuilder lReply = new StringBuilder();
                byte[] lBuffer = new byte[1024];
                int lRead;
                // The <EOF> check runs before each Read, so the loop stops as soon as the reply is
                // complete instead of blocking on a read the server never answers; a reply that
                // arrives in several pieces is joined first.
                while (!lReply.ToString().EndsWith("<EOF>") && (lRead = lStream.Read(lBuffer, 0, lBuffer.Length)) > 0)
                    lReply.Append(Encoding.ASCII.GetString(lBuffer, 0, lRead));
                return lReply.ToString();
            }
        }

        // The server thread starts listening a moment after SuhAPI is made.
        private static TcpClient Connect(int pPort)
        {
            // The loop makes up to 51 tries: while i is below 50, a refusal is caught and followed
            // by a 100 ms wait (about five seconds in all), and on the last try the filter is
            // false and the SocketException reaches the test.
            for (int i = 0; ; i++)
            {
                try { return new TcpClient("127.0.0.1", pPort); }
                catch (SocketException) when (i < 50) { Thread.Sleep(100); }
            }
        }
    }
}
