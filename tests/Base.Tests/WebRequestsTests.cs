/*
 * Runs DoWebRequest against a local HttpListener that echoes each request's method, Api-Token
 * header and body, and checks the returned text for a successful call and for a call the server
 * answers with 422.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SBase;
using Xunit;

namespace Base.Tests
{
    public class WebRequestsTests
    {
        [Fact]
        public void DoWebRequest_sends_body_and_headers_and_returns_the_reply_also_of_a_failed_call()
        {
            // Port 0 lets the system pick a free port. The listener is stopped straight away so
            // HttpListener can bind that port.
            var lPortFinder = new TcpListener(IPAddress.Loopback, 0);
            lPortFinder.Start();
            int lPort = ((IPEndPoint)lPortFinder.LocalEndpoint).Port;
            lPortFinder.Stop();
            string lUrl = "http://127.0.0.1:" + lPort + "/api/";

            using (var lListener = new HttpListener())
            {
                lListener.Prefixes.Add(lUrl);
                lListener.Start();
                Task lServer = Task.Run(() =>
                {
                    // It serves exactly the two requests made below and then ends.
                    for (int i = 0; i < 2; i++)
                    {
                        HttpListenerContext lContext = lListener.GetContext();
                        string lBody = new StreamReader(lContext.Request.InputStream).ReadToEnd();
                        string lReply = lContext.Request.HttpMethod + " " + lContext.Request.Headers["Api-Token"] + " " + lBody;
                        // Paths ending in "bad" get 422; any other path gets 200.
                        lContext.Response.StatusCode = lContext.Request.Url.AbsolutePath.EndsWith("bad") ? 422 : 200;
                        byte[] lBytes = Encoding.UTF8.GetBytes(lReply);
                        lContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
                        lContext.Response.Close();
                    }
                });

                string lOk = WebRequests.DoWebRequest(new WebRequests.RequestStruct()
                {
                    URL = lUrl + "contacts",
                    Method = "PUT",
                    ContentType = "application/json",
                    Data = "{\"a\":1}",
                    LogType = Utils.LogType.Debug,
                    ExtraHeaders = new List<WebRequests.ExtraHeader>() { new WebRequests.ExtraHeader("Api-Token", "k1") }
                });
                // No Api-Token header is sent, so the missing header adds nothing between the two
                // spaces in the expected reply.
                string lBad = WebRequests.DoWebRequest(new WebRequests.RequestStruct()
                {
                    URL = lUrl + "bad",
                    Method = "POST",
                    Data = "x",
                    LogType = Utils.LogType.Debug
                });
                // Waits at most 5 seconds for the server task before the asserts run.
                lServer.Wait(5000);

                Assert.Equal("PUT k1 {\"a\":1}", lOk);
                // Even with status 422, DoWebRequest returns the reply body.
                Assert.Equal("POST  x", lBad);
            }
        }
    }
}
