extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using JalvaVelClient::JalvaVel;
using ObvoTec;
using Xunit;
using SdhTransaction = BelraBex.SdhTransaction;
using SdlPaymentType = BelraBex.SdlPaymentType;

namespace Reports.Tests
{
    /// <summary>
    /// Runs the POS socket interface in a domain of its own: its listener thread runs for the life of the program and
    /// can't be ended cleanly, so it must not be in the test domain when that unloads.
    /// </summary>
    public class PosInterfaceHost : MarshalByRefObject
    {
        /// <summary>The POS setup row (SdPosSetup) PosInfo.LoadAll reads: 22 layout columns, then the port.</summary>
        private static DataSet PosSetup(int pPort)
        {
            DataTable lTable = new DataTable();
            for (int i = 0; i < 23; i++)
                lTable.Columns.Add("C" + i, i == 2 || i == 3 ? typeof(string) : typeof(int));
            object[] lRow = new object[23];
            for (int i = 0; i < 23; i++)
                lRow[i] = i == 2 ? (object)"" : i == 3 ? (object)"," : (object)0;
            lRow[22] = pPort;
            lTable.Rows.Add(lRow);
            DataSet lSet = new DataSet();
            lSet.Tables.Add(lTable);
            return lSet;
        }

        public void Start(int pPort)
        {
            FakeServer lServer = new FakeServer();
            lServer.Answers["GetDataSet1"] = A => ((string)A[0]).Contains("FROM SdPosSetup") ? PosSetup(pPort) : new DataSet();
            lServer.Answers["LoadTransaction"] = A => FormatterServices.GetUninitializedObject(typeof(SdhTransaction));
            lServer.Install();
            SdlCache.Payments = new List<SdlPaymentType>
            {
                new SdlPaymentType { PaymentTypeID = 1, Name = "Cash " },
                new SdlPaymentType { PaymentTypeID = 4, Name = "Credit Card" }
            };
            new SuhSocketInterface();
        }

        /// <summary>The interface as the desk starts it at login, against the server at pServer (host:port/path).</summary>
        public void Start(string pServer)
        {
            SdlDB.CreateChannelFactory(pServer);
            SdlDB.Active = true;
            SdlCache.ActiveVenueID = SdlDB.DBServer.GetActiveVenue().VenueID;
            new SdlCache(false);
            new SuhSocketInterface();
        }
    }

    [Collection("Server")]
    public class PosInterfaceTests
    {
        private readonly Server.Tests.ServerFixture mFixture;

        public PosInterfaceTests(Server.Tests.ServerFixture pFixture)
        {
            mFixture = pFixture;
        }

        private static int FreePort()
        {
            TcpListener lPortFinder = new TcpListener(IPAddress.Loopback, 0);
            lPortFinder.Start();
            int lPort = ((IPEndPoint)lPortFinder.LocalEndpoint).Port;
            lPortFinder.Stop();
            return lPort;
        }

        private static PosInterfaceHost NewHost()
        {
            AppDomain lDomain = AppDomain.CreateDomain("PosInterface", null, AppDomain.CurrentDomain.SetupInformation);
            return (PosInterfaceHost)lDomain.CreateInstanceAndUnwrap(typeof(PosInterfaceHost).Assembly.FullName, typeof(PosInterfaceHost).FullName);
        }

        private static string Send(int pPort, string pText)
        {
            string lReply = "";
            for (int i = 0; i < 50 && lReply == ""; i++)
            {
                Thread.Sleep(100);
                lReply = new TCPClient.Client("127.0.0.1", pPort, "ReportsTestsPos").SendData(pText);
            }
            return lReply;
        }

        [Fact]
        public void SocketInterfaceAnswersThePaymentTypesRequestOfThePosClient()
        {
            int lPort = FreePort();
            NewHost().Start(lPort);
            Assert.Equal("<PAYMENTS>1,Cash,4,Credit Card<EOF>", Send(lPort, "<PAYMENTS><EOF>"));
        }

        // the records of a batch in one run, and each on a line of its own
        [Theory]
        [InlineData("")]
        [InlineData("\r\n")]
        public void A_batch_through_the_socket_posts_the_cash_sale_of_an_item_new_to_the_venue_and_its_cash_payment(string pLineEnd)
        {
            DeskClient.Tests.DeskFixture.Start(mFixture);
            int lPort = FreePort();
            string lReceipt = "S" + new Random().Next(100000, 999999);
            // the venue's POS setup of the socket type on the port, as Setup > POS interface setup saves it
            PMSAPI.PosInfo lSetup = new PMSAPI.PosInfo();
            lSetup.LoadAll();
            lSetup.FileTypeID = 1;
            lSetup.Port = lPort;
            Assert.True(lSetup.SaveInfo());
            try
            {
                Uri lServer = mFixture.Host.Description.Endpoints[0].Address.Uri;
                NewHost().Start(lServer.Authority + lServer.AbsolutePath);
                Task<string> lReply = Task.Run(() => Send(lPort, "<BATCH><CASSALE>0,,," + lReceipt + ",100.00,15.00,T1,0,Pat Waiter,,Wine " + lReceipt + "<CASSALEEOF>" + pLineEnd
                    + "<CASPAY>1,,," + lReceipt + ",T1,115.00,Pat Waiter<CASPAYEOF>" + pLineEnd + "<BATCHEOF>"));

                Assert.True(lReply.Wait(60000), "the interface gave no answer");
                Assert.Equal("<RESULT>TRUE<EOF>", lReply.Result);
                // the sale on a POS product made for the item, the payment in cash (the seeded payment type 1)
                DataTable lPosted = SdlDB.GetDataSetTable(mFixture.Server.GetDataSet1("SELECT T.Amount, T.PaymentTypeID, P.Name FROM SdTransactions T"
                    + " LEFT JOIN SdlProducts P ON P.ProductID = T.ProductID AND P.ProductTypeID = " + mFixture.Server.GetPOSProductType()
                    + " WHERE T.POSReceipt = '" + lReceipt + "' ORDER BY T.Amount"));
                Assert.Equal(2, lPosted.Rows.Count);
                Assert.Equal(new object[] { -115m, 1, DBNull.Value }, lPosted.Rows[0].ItemArray);
                Assert.Equal(new object[] { 115m, DBNull.Value, "Wine " + lReceipt }, lPosted.Rows[1].ItemArray);
            }
            finally
            {
                // the desk of the other tests starts no socket interface
                mFixture.Server.SetDataSet1("DELETE FROM SdPosSetup");
            }
        }
    }
}
