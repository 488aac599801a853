// Stand-in for the Sage One Accounting API (version 2.0.0) that BelraBex's accounting exports reach at the server's setting
// SageOneUrl (SdlAccountingExports.getWebResponse, getSageID): an HTTP listener on 127.0.0.1 under /api/2.0.0/.
// - POST <Entity>/Save?apikey=&companyid=<company> with a JSON object saves it for that company: an ID of 0 or none
//   gets the entity's next ID, a known ID replaces the record; the answer is the saved object.
// - GET <Entity>/Get?$skip=<n>&apikey=&companyid=<company> answers {"TotalResults", "ReturnedResults", "Results"}, the
//   company's records of that entity 100 at a time from the n-th.
// Every request signs in with HTTP Basic as the user and password the stand-in is started with; any other (or none)
// is answered 401, as Sage One does. Nothing else is checked.
//   mono SageOneAccounting.exe <port> <user> <password>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace SageOneAccounting
{
    public class SageOneStandIn : IDisposable
    {
        private const string Root = "/api/2.0.0/";
        private readonly HttpListener mListener = new HttpListener();
        private readonly Thread mThread;
        private readonly string mUser, mPassword;
        private readonly Dictionary<string, List<JObject>> mRecords = new Dictionary<string, List<JObject>>();

        public int Port { get; private set; }
        /// <summary>The address of the API, as the server's SageOneUrl names it.</summary>
        public string Url { get { return "http://127.0.0.1:" + Port + Root; } }

        public SageOneStandIn(int pPort, string pUser, string pPassword)
        {
            mUser = pUser;
            mPassword = pPassword;
            Port = pPort > 0 ? pPort : FreePort();
            mListener.Prefixes.Add("http://127.0.0.1:" + Port + Root);
            // Anonymous too, so that a request with no sign-in reaches Answer, which asks for one: with Basic alone
            // Mono's listener answers that 401 itself and waits on for the next request, and when the sign-in comes in
            // before it waits, GetContext never returns
            mListener.AuthenticationSchemes = AuthenticationSchemes.Anonymous | AuthenticationSchemes.Basic;
            mListener.Start();
            mThread = new Thread(Serve) { IsBackground = true };
            mThread.Start();
        }

        private static int FreePort()
        {
            System.Net.Sockets.TcpListener lProbe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            lProbe.Start();
            int lPort = ((IPEndPoint)lProbe.LocalEndpoint).Port;
            lProbe.Stop();
            return lPort;
        }

        /// <summary>The records saved for a company, by entity ("TaxType", "Customer", "TaxInvoice"...).</summary>
        public List<JObject> Saved(int pCompanyID, string pEntity)
        {
            lock (mRecords)
            {
                List<JObject> lList;
                return mRecords.TryGetValue(pCompanyID + "/" + pEntity, out lList) ? lList.Select(R => (JObject)R.DeepClone()).ToList() : new List<JObject>();
            }
        }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext lContext;
                try { lContext = mListener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(lContext); }
                catch (Exception ex) { Reply(lContext.Response, 500, new JObject { ["Message"] = ex.Message }); }
            }
        }

        private void Answer(HttpListenerContext pContext)
        {
            HttpListenerRequest lRequest = pContext.Request;
            HttpListenerBasicIdentity lSignIn = pContext.User == null ? null : pContext.User.Identity as HttpListenerBasicIdentity;
            if (lSignIn == null || lSignIn.Name != mUser || lSignIn.Password != mPassword)
            {
                if (lSignIn != null) Console.WriteLine("refused the sign-in of " + lSignIn.Name);
                pContext.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Sage One\"");
                Reply(pContext.Response, 401, new JObject { ["Message"] = "Authorization has been denied for this request." });
                return;
            }

            // <Entity>/Save or <Entity>/Get
            string[] lPath = lRequest.Url.AbsolutePath.Substring(Root.Length).Split('/');
            string lCompany = lRequest.QueryString["companyid"] ?? "";
            if (lPath.Length != 2)
            {
                Reply(pContext.Response, 404, new JObject { ["Message"] = "No such resource." });
                return;
            }
            string lKey = lCompany + "/" + lPath[0];
            lock (mRecords)
            {
                List<JObject> lList;
                if (!mRecords.TryGetValue(lKey, out lList))
                    mRecords[lKey] = lList = new List<JObject>();

                if (lRequest.HttpMethod == "POST" && lPath[1] == "Save")
                {
                    JObject lRecord;
                    using (StreamReader lReader = new StreamReader(lRequest.InputStream, Encoding.UTF8))
                        lRecord = JObject.Parse(lReader.ReadToEnd());
                    int lID = lRecord["ID"] == null || lRecord["ID"].Type == JTokenType.Null ? 0 : (int)lRecord["ID"];
                    int lAt = lList.FindIndex(R => (int)R["ID"] == lID);
                    if (lID <= 0 || lAt < 0)
                    {
                        lID = lList.Count == 0 ? 1 : lList.Max(R => (int)R["ID"]) + 1;
                        lRecord["ID"] = lID;
                        lList.Add(lRecord);
                    }
                    else
                        lList[lAt] = lRecord;
                    Console.WriteLine("saved " + lPath[0] + " " + lID + " of company " + lCompany + ": " + (lRecord["Name"] ?? lRecord["Reference"] ?? lRecord["Description"]));
                    Reply(pContext.Response, 200, lRecord);
                }
                else if (lRequest.HttpMethod == "GET" && lPath[1] == "Get")
                {
                    int lSkip;
                    int.TryParse(lRequest.QueryString["$skip"], out lSkip);
                    List<JObject> lPage = lList.Skip(lSkip).Take(100).ToList();
                    Reply(pContext.Response, 200, new JObject { ["TotalResults"] = lList.Count, ["ReturnedResults"] = lPage.Count, ["Results"] = new JArray(lPage) });
                }
                else
                    Reply(pContext.Response, 404, new JObject { ["Message"] = "No such resource." });
            }
        }

        private static void Reply(HttpListenerResponse pResponse, int pStatus, JObject pBody)
        {
            byte[] lBytes = Encoding.UTF8.GetBytes(pBody.ToString(Newtonsoft.Json.Formatting.None));
            pResponse.StatusCode = pStatus;
            pResponse.ContentType = "application/json";
            pResponse.ContentLength64 = lBytes.Length;
            pResponse.OutputStream.Write(lBytes, 0, lBytes.Length);
            pResponse.Close();
        }

        public void Dispose()
        {
            mListener.Close();
        }

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: SageOneAccounting.exe <port> <user> <password>");
                return 1;
            }
            using (SageOneStandIn lStandIn = new SageOneStandIn(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine("Sage One Accounting stand-in at " + lStandIn.Url + " (Enter stops it)");
                // with no console to read (started in the background) it runs until it is stopped
                if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
