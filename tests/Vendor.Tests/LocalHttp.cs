/*
 * Runs a small HTTP server on a free loopback port for the vendor tests. A background thread takes
 * each request, records its method, path, headers and body in Calls, and writes back the handler's
 * text. Redirect registers a Forwarder for an outside prefix, and the Forwarder looks up its
 * target in the static route table at every request. Because of that lookup, a later instance can
 * take over a prefix an earlier one registered. Soap wraps a body in a SOAP envelope for handlers
 * that fake SOAP services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Vendor.Tests
{
    /// <summary>
    /// A web service on 127.0.0.1 for the tests: records each request and answers with the handler's text.
    /// Calls to an outside host are sent here by registering that host's prefix (WebRequest.RegisterPrefix).
    /// </summary>
    public sealed class LocalHttp : IDisposable, IWebRequestCreate
    {
        public class Call
        {
            public string Method;
            public string PathAndQuery;
            public string Body;
            public NameValueHeaders Headers;
        }

        public class NameValueHeaders : Dictionary<string, string>
        {
            /// <summary>
            /// Names compare without case, so a test can read "Api-Token" however the client
            /// spelled the header.
            /// </summary>
            public NameValueHeaders() : base(StringComparer.OrdinalIgnoreCase) { }
        }

        /// <summary>
        /// The table is shared by all instances. RegisterPrefix is called only the first time a
        /// prefix appears; after that, only the table entry is replaced.
        /// </summary>
        private static readonly Dictionary<string, LocalHttp> mRoutes = new Dictionary<string, LocalHttp>();
        private readonly HttpListener mListener = new HttpListener();
        private readonly Func<Call, string> mHandler;
        private readonly Thread mThread;
        /// <summary>
        /// Entries are added under a lock by the serving thread; tests read them after the request
        /// under test has returned.
        /// </summary>
        public readonly List<Call> Calls = new List<Call>();
        public readonly int Port;

        static LocalHttp()
        {
            // As in the ASP.NET host these libraries run in: more than two calls to one host at a time.
            ServicePointManager.DefaultConnectionLimit = 48;
        }

        public LocalHttp(Func<Call, string> pHandler)
        {
            mHandler = pHandler;
            // Binding a listener to port 0 yields a free port, which is then released so
            // HttpListener can take it.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            mListener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            mListener.Start();
            // A background thread does not keep the test process alive after the tests finish.
            mThread = new Thread(serve) { IsBackground = true };
            mThread.Start();
        }

        public string Url { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>
        /// Sends every request for pPrefix (an outside host) to this service instead.
        /// </summary>
        public void Redirect(string pPrefix)
        {
            lock (mRoutes)
            {
                if (!mRoutes.ContainsKey(pPrefix))
                    WebRequest.RegisterPrefix(pPrefix, new Forwarder(pPrefix));
                mRoutes[pPrefix] = this;
            }
        }

        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateHttp(Url + uri.PathAndQuery);
        }

        private class Forwarder : IWebRequestCreate
        {
            private readonly string mPrefix;
            public Forwarder(string pPrefix) { mPrefix = pPrefix; }
            public WebRequest Create(Uri uri)
            {
                LocalHttp target;
                lock (mRoutes) { target = mRoutes[mPrefix]; }
                return target.Create(uri);
            }
        }

        private void serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                // Once Dispose closes the listener, GetContext throws, and returning ends the
                // thread.
                try { context = mListener.GetContext(); }
                catch { return; }
                var call = new Call
                {
                    Method = context.Request.HttpMethod,
                    PathAndQuery = context.Request.Url.PathAndQuery,
                    Headers = new NameValueHeaders()
                };
                foreach (string key in context.Request.Headers.AllKeys)
                    call.Headers[key] = context.Request.Headers[key];
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    call.Body = reader.ReadToEnd();
                lock (Calls) { Calls.Add(call); }
                // A null from the handler is sent as an empty body.
                string answer = mHandler(call) ?? "";
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                // The content type is chosen by the first character: text starting with "<" is
                // sent as XML, anything else as JSON.
                context.Response.ContentType = answer.StartsWith("<") ? "text/xml; charset=utf-8" : "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            mListener.Close();
        }

        public static string Soap(string pBody)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + pBody + "</soap:Body></soap:Envelope>";
        }
    }
}
