extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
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
    }

    public class PosInterfaceTests
    {
        [Fact]
        public void SocketInterfaceAnswersThePaymentTypesRequestOfThePosClient()
        {
            TcpListener lPortFinder = new TcpListener(IPAddress.Loopback, 0);
            lPortFinder.Start();
            int lPort = ((IPEndPoint)lPortFinder.LocalEndpoint).Port;
            lPortFinder.Stop();
            AppDomain lDomain = AppDomain.CreateDomain("PosInterface", null, AppDomain.CurrentDomain.SetupInformation);
            PosInterfaceHost lHost = (PosInterfaceHost)lDomain.CreateInstanceAndUnwrap(typeof(PosInterfaceHost).Assembly.FullName, typeof(PosInterfaceHost).FullName);
            lHost.Start(lPort);

            string lReply = "";
            for (int i = 0; i < 50 && lReply == ""; i++)
            {
                Thread.Sleep(100);
                lReply = new TCPClient.Client("127.0.0.1", lPort, "ReportsTestsPos").SendData("<PAYMENTS><EOF>");
            }
            Assert.Equal("<PAYMENTS>1,Cash,4,Credit Card<EOF>", lReply);
        }
    }
}
