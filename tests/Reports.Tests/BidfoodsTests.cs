/*
 * Runs the supplier import against a one-shot HTTP listener on the loopback address and checks how
 * the XML reply becomes GRVs and their line items. The static constructor registers a WebRequest
 * creator for the gateway's fixed address. Each Import call points that creator's Base at its own
 * listener port, so the import's request reaches the listener instead. xUnit runs the tests of one
 * class one after another, so the shared Base is never set by two tests at once.
 */
extern alias JalvaVelClient;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JalvaVelClient::JalvaVel.LordaliaWCF;
using ObvoTec;
using Xunit;

namespace Reports.Tests
{
    public class BidfoodsTests
    {
        /// <summary>Sends the gateway's requests to a local listener instead (the gateway's URL is fixed in the code).</summary>
        private class ToLocal : IWebRequestCreate
        {
            /// <summary>
            /// The listener's root address, ending in a slash. Each Import call sets it before the
            /// request is made.
            /// </summary>
            public string Base;
            /// <summary>
            /// Keeps the path and query and drops the leading slash, because Base already ends in
            /// one. For example, "/ExternalIntegration/api/..." becomes Base followed by
            /// "ExternalIntegration/api/...". CreateDefault builds a plain HTTP request, so this
            /// creator is not called again.
            /// </summary>
            public WebRequest Create(Uri pUri) { return WebRequest.CreateDefault(new Uri(Base + pUri.PathAndQuery.TrimStart('/'))); }
        }

        /// <summary>
        /// The reply has two Rows. Only the first has a CustomerReference equal to the account's
        /// VenueReference, and the tests expect only that one as a GRV. Some elements are empty or
        /// self-closing, which shows how missing values are read.
        /// </summary>
        private const string Reply =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><Document><Item json:Array=\"true\" xmlns:json=\"http://james.newtonking.com/projects/json\">" +
            "<ns0:CustomerInvoice_LineItems xmlns:ns0=\"urn:x\">" +
            "<Row><InvoiceNo>IN7001</InvoiceNo><Location>DBN</Location><SalesOrderNumber>OR77</SalesOrderNumber><CustomerReference>VEN1</CustomerReference>" +
            "<OrderDate></OrderDate><InvoiceDate>2026-11-03T00:00:00</InvoiceDate><DueDate>2026-11-10T00:00:00</DueDate><ContactPerson></ContactPerson>" +
            "<AddressLine1>1 Road</AddressLine1><AddressLine2></AddressLine2><AddressLine3 /><AddressLine4></AddressLine4><InvoiceTotalEx></InvoiceTotalEx>" +
            "<InvoiceTotalIncl>344.30</InvoiceTotalIncl><Instructions /><DistributionChannel></DistributionChannel><PaymentTerms></PaymentTerms>" +
            "<SoldToId>S1</SoldToId><SoldToName>Lodge</SoldToName><BillToId>S1</BillToId><BillToName>Lodge</BillToName>" +
            "<LineItem><LineNo>1</LineNo><ProductCode>MLK1</ProductCode><Barcode></Barcode><ProductName>MILK</ProductName><UOM>CASE 6</UOM><Qty>3</Qty>" +
            "<CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>94.02</UnitpriceIncl><ExtendedCostIncl>282.06</ExtendedCostIncl><VatAmount>0</VatAmount></LineItem>" +
            "<LineItem><LineNo>2</LineNo><ProductCode>HNY2</ProductCode><Barcode></Barcode><ProductName>HONEY</ProductName><UOM>BKT</UOM><Qty>1</Qty>" +
            "<CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>62.24</UnitpriceIncl><ExtendedCostIncl>62.24</ExtendedCostIncl><VatAmount>8.12</VatAmount></LineItem></Row>" +
            "<Row><InvoiceNo>IN7002</InvoiceNo><SalesOrderNumber>OR78</SalesOrderNumber><CustomerReference>OTHER</CustomerReference></Row>" +
            "</ns0:CustomerInvoice_LineItems></Item></Document>";

        /// <summary>The gateway's requests go to the local listener of the running test.</summary>
        private static readonly ToLocal Gateway = new ToLocal();

        static BidfoodsTests()
        {
            // A static constructor runs once, so the prefix is registered once for every test in
            // the class.
            WebRequest.RegisterPrefix("https://moditargateway.com/", Gateway);
        }

        /// <summary>Runs the import against a local gateway that answers pReply; pRequest is the request it got.</summary>
        private static Bidfoods Import(string pReply, out string pRequest)
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            TcpListener lGateway = new TcpListener(IPAddress.Loopback, 0);
            lGateway.Start();
            int lPort = ((IPEndPoint)lGateway.LocalEndpoint).Port;
            string lRequest = null;
            // Serves exactly one connection. It reads until the blank line that ends the headers,
            // keeps them as the request, and sends pReply with Content-Length and Connection:
            // close.
            Thread lThread = new Thread(() =>
            {
                using (TcpClient lClient = lGateway.AcceptTcpClient())
                {
                    NetworkStream lStream = lClient.GetStream();
                    StringBuilder lHead = new StringBuilder();
                    byte[] lBuffer = new byte[4096];
                    // Only the request line and headers are read; the POST body is never read.
                    while (lHead.ToString().IndexOf("\r\n\r\n") < 0)
                    {
                        int lRead = lStream.Read(lBuffer, 0, lBuffer.Length);
                        // Stops reading if the client closes the connection before the headers
                        // end.
                        if (lRead <= 0) break;
                        lHead.Append(Encoding.ASCII.GetString(lBuffer, 0, lRead));
                    }
                    lRequest = lHead.ToString();
                    byte[] lBody = Encoding.UTF8.GetBytes(pReply);
                    byte[] lHeader = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/xml\r\nContent-Length: " + lBody.Length + "\r\nConnection: close\r\n\r\n");
                    lStream.Write(lHeader, 0, lHeader.Length);
                    lStream.Write(lBody, 0, lBody.Length);
                }
            });
            // A background thread cannot keep the test process alive if it is still blocked
            // waiting for a connection.
            lThread.IsBackground = true;
            lThread.Start();
            Gateway.Base = "http://127.0.0.1:" + lPort + "/";
            try
            {
                // The Bidfoods constructor makes the request. It returns only after the reply
                // arrives, and the listener thread sets lRequest before replying, so lRequest is
                // already set when it is read next.
                Bidfoods lImport = new Bidfoods(new SdlAccount { VenueReference = "VEN1" });
                pRequest = lRequest;
                return lImport;
            }
            finally
            {
                // Closes the listening socket even if the import throws, so the port does not stay
                // open.
                lGateway.Stop();
            }
        }

        [Fact]
        public void GoodsReceivedListIsReadFromTheGatewaysReply()
        {
            string lRequest;
            Bidfoods lImport = Import(Reply, out lRequest);

            // The request line must be a POST to the GetContent path.
            Assert.StartsWith("POST /ExternalIntegration/api/Document/GetContent", lRequest);
            Bidfoods.GRV lGRV = Assert.Single(lImport.GRVs);
            Assert.Equal("IN7001", lGRV.InvoiceNo);
            Assert.Equal("OR77", lGRV.SalesOrderNumber);
            Assert.Equal(344.30m, lGRV.InvoiceTotalIncl);
            // An empty InvoiceTotalEx reads as 0, and the empty OrderDate on the next line reads
            // as DateTime.MinValue.
            Assert.Equal(0m, lGRV.InvoiceTotalEx);
            Assert.Equal(DateTime.MinValue, lGRV.OrderDate);
            Assert.Equal(new DateTime(2026, 11, 3), lGRV.InvoiceDate);
            Assert.Equal(2, lGRV.LineItems.Count);
            Assert.Equal("MLK1", lGRV.LineItems[0].ProductCode);
            // Qty is read as a short.
            Assert.Equal((short)3, lGRV.LineItems[0].Qty);
            Assert.Equal(282.06m, lGRV.LineItems[0].ExtendedCostIncl);
            Assert.Equal(8.12m, lGRV.LineItems[1].VatAmount);
        }

        [Fact]
        public void AnInvoiceWithOneLineItemIsReadWithThatLine()
        {
            // the reply above with the honey line left out: the row has one LineItem
            int lHoney = Reply.IndexOf("<LineItem><LineNo>2</LineNo>");
            // Cuts from the start of the second LineItem through its closing tag. The Row keeps a
            // single LineItem element, which must still come out as a one-entry list.
            string lOneLine = Reply.Substring(0, lHoney) + Reply.Substring(Reply.IndexOf("</LineItem>", lHoney) + "</LineItem>".Length);
            string lRequest;

            Bidfoods.GRV lGRV = Assert.Single(Import(lOneLine, out lRequest).GRVs);

            Assert.Equal("IN7001", lGRV.InvoiceNo);
            Bidfoods.GRVLine lLine = Assert.Single(lGRV.LineItems);
            Assert.Equal("MLK1", lLine.ProductCode);
            Assert.Equal((short)3, lLine.Qty);
        }
    }
}
