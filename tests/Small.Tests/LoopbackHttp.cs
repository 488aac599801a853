/*
 * Serves HTTP on a free loopback port from a background thread, so that client code under test can
 * be pointed at it. Each request's path and body are logged in Requests and answered with the JSON
 * text that Answer returns for the path. WaitFor polls that log from the test thread under the
 * same lock. Dispose closes the listener, which ends the serving loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Small.Tests
{
    /// <summary>A web server on 127.0.0.1 for the tests: answers each request with Answer(path) and keeps what came in.</summary>
    public sealed class LoopbackHttp : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        public readonly string BaseUrl;
        public readonly List<string> Requests = new List<string>();
        /// <summary>
        /// A test may replace Answer to script replies; by default every request gets an empty
        /// body.
        /// </summary>
        public Func<string, string> Answer = pPath => "";

        public LoopbackHttp()
        {
            BaseUrl = "http://127.0.0.1:" + FreePort() + "/";
            mListener.Prefixes.Add(BaseUrl);
            mListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Port 0 lets the system pick a free port, which is read and then released for the caller
        /// to bind.
        /// </summary>
        public static int FreePort()
        {
            TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
            lListener.Stop();
            return lPort;
        }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext lContext;
                // Closing the listener in Dispose makes GetContext throw, which is how the serving
                // thread ends.
                try { lContext = mListener.GetContext(); } catch (Exception) { return; }
                string lBody = new StreamReader(lContext.Request.InputStream).ReadToEnd();
                string lPath = lContext.Request.Url.PathAndQuery;
                // Path and body are joined by a space, so WaitFor's text may match either part.
                lock (Requests) Requests.Add(lPath + " " + lBody);
                byte[] lAnswer = Encoding.UTF8.GetBytes(Answer(lPath));
                lContext.Response.ContentType = "application/json";
                lContext.Response.OutputStream.Write(lAnswer, 0, lAnswer.Length);
                lContext.Response.Close();
            }
        }

        /// <summary>Waits up to five seconds for a request whose path and body contain pText.</summary>
        public string WaitFor(string pText)
        {
            // 100 checks 50 ms apart give the five seconds; null means no request matched by then.
            for (int i = 0; i < 100; i++)
            {
                lock (Requests)
                    foreach (string lRequest in Requests)
                        if (lRequest.Contains(pText)) return lRequest;
                Thread.Sleep(50);
            }
            return null;
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
