// Stand-in for IIS / xsp (Debian's xsp4 does not start under Mono 6.8): an HttpListener on 127.0.0.1 in front of
// System.Web's own HttpRuntime, one HttpWorkerRequest per request, serving the .asmx web services of a site folder
// (web.config, bin/, crs/pms2web.asmx ...) as IIS would. This exe must also sit in the site's bin/: the ASP.NET
// application domain loads its Bridge type from there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AsmxHost
{
    /// <summary>Lives in the ASP.NET application domain and hands it each request.</summary>
    public sealed class Bridge : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public void Process(RequestData pData, ResponseSink pSink)
        {
            HttpRuntime.ProcessRequest(new ListenerWorkerRequest(pData, pSink));
            pSink.Done.WaitOne();
        }
    }

    /// <summary>One request as the listener read it, passed by value into the application domain.</summary>
    [Serializable]
    public sealed class RequestData
    {
        public string Method, RawUrl, Path, Query, Protocol, RemoteAddress, LocalAddress;
        public int RemotePort, LocalPort;
        public string[][] Headers;
        public byte[] Body;
    }

    /// <summary>The listener's response, reached from the application domain by reference.</summary>
    public sealed class ResponseSink : MarshalByRefObject
    {
        private readonly HttpListenerResponse mResponse;
        private readonly MemoryStream mBody = new MemoryStream();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public ResponseSink(HttpListenerResponse pResponse) { mResponse = pResponse; }

        public override object InitializeLifetimeService() { return null; }

        public void Status(int pCode, string pDescription)
        {
            mResponse.StatusCode = pCode;
            mResponse.StatusDescription = pDescription;
        }

        public void Header(string pName, string pValue)
        {
            if (string.Equals(pName, "Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                mResponse.ContentType = pValue;
                return;
            }
            // length, chunking and keep-alive are the listener's own
            if (string.Equals(pName, "Content-Length", StringComparison.OrdinalIgnoreCase)
                || string.Equals(pName, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                || string.Equals(pName, "Connection", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            try
            {
                mResponse.AddHeader(pName, pValue);
            }
            catch (ArgumentException)
            {
                // a header the listener does not let a response set
            }
        }

        public void Body(byte[] pData, int pOffset, int pLength) { mBody.Write(pData, pOffset, pLength); }

        public void End()
        {
            byte[] lBody = mBody.ToArray();
            mResponse.ContentLength64 = lBody.Length;
            mResponse.OutputStream.Write(lBody, 0, lBody.Length);
            mResponse.OutputStream.Close();
            Done.Set();
        }
    }

    /// <summary>The request as System.Web asks for it; the whole body is preloaded.</summary>
    public sealed class ListenerWorkerRequest : HttpWorkerRequest
    {
        private readonly RequestData mData;
        private readonly ResponseSink mSink;
        private bool mEnded;

        public ListenerWorkerRequest(RequestData pData, ResponseSink pSink) { mData = pData; mSink = pSink; }

        public override string GetUriPath() { return mData.Path; }
        public override string GetQueryString() { return mData.Query; }
        public override string GetRawUrl() { return mData.RawUrl; }
        public override string GetHttpVerbName() { return mData.Method; }
        public override string GetHttpVersion() { return mData.Protocol; }
        public override string GetRemoteAddress() { return mData.RemoteAddress; }
        public override int GetRemotePort() { return mData.RemotePort; }
        public override string GetLocalAddress() { return mData.LocalAddress; }
        public override int GetLocalPort() { return mData.LocalPort; }
        public override string GetServerName() { return mData.LocalAddress; }
        public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
        public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
        public override string GetFilePath() { return mData.Path; }
        public override string GetFilePathTranslated() { return MapPath(mData.Path); }
        public override string GetPathInfo() { return ""; }

        public override string MapPath(string pVirtualPath)
        {
            string lRelative = pVirtualPath.Substring(HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/').Length).TrimStart('/');
            return System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, lRelative.Replace('/', System.IO.Path.DirectorySeparatorChar));
        }

        private string find(string pName)
        {
            foreach (string[] lHeader in mData.Headers)
            {
                if (string.Equals(lHeader[0], pName, StringComparison.OrdinalIgnoreCase))
                {
                    return lHeader[1];
                }
            }
            return null;
        }

        public override string GetKnownRequestHeader(int pIndex) { return find(GetKnownRequestHeaderName(pIndex)); }
        public override string GetUnknownRequestHeader(string pName) { return find(pName); }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> lUnknown = new List<string[]>();
            foreach (string[] lHeader in mData.Headers)
            {
                if (GetKnownRequestHeaderIndex(lHeader[0]) < 0)
                {
                    lUnknown.Add(lHeader);
                }
            }
            return lUnknown.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return mData.Body; }
        public override int GetPreloadedEntityBodyLength() { return mData.Body == null ? 0 : mData.Body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] pBuffer, int pSize) { return 0; }
        public override int ReadEntityBody(byte[] pBuffer, int pOffset, int pSize) { return 0; }
        public override void SendStatus(int pStatusCode, string pStatusDescription) { mSink.Status(pStatusCode, pStatusDescription); }
        public override void SendKnownResponseHeader(int pIndex, string pValue) { mSink.Header(GetKnownResponseHeaderName(pIndex), pValue); }
        public override void SendUnknownResponseHeader(string pName, string pValue) { mSink.Header(pName, pValue); }
        public override void SendResponseFromMemory(byte[] pData, int pLength) { mSink.Body(pData, 0, pLength); }

        public override void SendResponseFromFile(string pFileName, long pOffset, long pLength)
        {
            using (FileStream lFile = File.OpenRead(pFileName))
            {
                lFile.Seek(pOffset, SeekOrigin.Begin);
                byte[] lData = new byte[pLength];
                int lRead = lFile.Read(lData, 0, lData.Length);
                mSink.Body(lData, 0, lRead);
            }
        }

        public override void SendResponseFromFile(IntPtr pHandle, long pOffset, long pLength) { throw new NotSupportedException(); }
        public override void FlushResponse(bool pFinalFlush) { }

        public override void EndOfRequest()
        {
            if (!mEnded)
            {
                mEnded = true;
                mSink.End();
            }
        }
    }

    public static class Program
    {
        public const int DefaultPort = 8090;

        /// <summary>
        /// AsmxHost.exe [port] [site folder]: serves the site (default: the folder above this exe's bin/) on
        /// http://127.0.0.1:port/ (default 8090) until the process is stopped.
        /// </summary>
        public static int Main(string[] args)
        {
            int lPort = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            string lRoot = args.Length > 1 ? Path.GetFullPath(args[1])
                : Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            Bridge lBridge = (Bridge)ApplicationHost.CreateApplicationHost(typeof(Bridge), "/", lRoot);
            HttpListener lListener = new HttpListener();
            lListener.Prefixes.Add("http://127.0.0.1:" + lPort + "/");
            lListener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + lPort + "/ for " + lRoot);
            while (true)
            {
                HttpListenerContext lContext = lListener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => serve(lBridge, lContext));
            }
        }

        private static void serve(Bridge pBridge, HttpListenerContext pContext)
        {
            try
            {
                HttpListenerRequest lRequest = pContext.Request;
                byte[] lBody;
                using (MemoryStream lStream = new MemoryStream())
                {
                    lRequest.InputStream.CopyTo(lStream);
                    lBody = lStream.ToArray();
                }
                List<string[]> lHeaders = new List<string[]>();
                foreach (string lKey in lRequest.Headers.AllKeys)
                {
                    lHeaders.Add(new[] { lKey, lRequest.Headers[lKey] });
                }
                RequestData lData = new RequestData
                {
                    Method = lRequest.HttpMethod,
                    RawUrl = lRequest.RawUrl,
                    Path = lRequest.Url.AbsolutePath,
                    Query = lRequest.Url.Query.TrimStart('?'),
                    Protocol = "HTTP/" + lRequest.ProtocolVersion,
                    RemoteAddress = lRequest.RemoteEndPoint.Address.ToString(),
                    RemotePort = lRequest.RemoteEndPoint.Port,
                    LocalAddress = lRequest.LocalEndPoint.Address.ToString(),
                    LocalPort = lRequest.LocalEndPoint.Port,
                    Headers = lHeaders.ToArray(),
                    Body = lBody
                };
                pBridge.Process(lData, new ResponseSink(pContext.Response));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try
                {
                    pContext.Response.StatusCode = 500;
                    pContext.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
