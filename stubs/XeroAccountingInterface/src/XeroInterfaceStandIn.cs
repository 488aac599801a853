// Stand-in for the vendor's Xero accounting interface (https://services.vendor.example/AccountingInterface/) and for
// Xero's sign-in behind it, as SharedUtils's FennolioXeroInterface reaches them in its browser at the client's setting
// AccountingInterface (SemperSHD.config). An HTTP listener on 127.0.0.1 under /AccountingInterface/ serving the pages
// whose elements the desk reads:
// - ConnectXero.aspx?LO=<venue>&CompanyName=..&status=Connected|Disconnected&invoice=..: a venue that is connected goes
//   on to Authorised.aspx; one that is not goes to Xero's sign-in (XeroLogin.aspx), where "Allow access" connects the
//   venue to the organisation of its company name under a new tenant id; status=Disconnected forgets the connection and
//   answers Authorise.aspx with LabelStatus2 "Disconnected"; with an invoice, the page holds its address (invoiceURL).
// - Authorised.aspx: OrganisationName, the TenantID, and the Mapping, Upload and Account buttons the desk hooks.
// - Loading.aspx waits while the desk goes on to Mapping.aspx / Uploading.aspx / Accounts.aspx with its TenantID.
// - Uploading.aspx?Action=GetAccountingData&AccType=&ID=&LO=&TenantID=: the export is taken for the connected
//   organisation (kept, in order, in Uploads) and answered with Accounting.aspx?Success=true; a tenant the venue is not
//   connected under is answered Success=false with "The access token has not been authorized or has been revoked by
//   the user" in Td1, as Xero does. Mapping.aspx is answered the same way.
// - Accounts.aspx answers Authorise.aspx with the organisation's accounts (GridViewGLAccounts: name, code, type, id),
//   which start empty.
// The sign-in grants access to the venue's own organisation only; nothing here is a licence or a serial.
//   mono XeroAccountingInterface.exe <port>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace XeroAccountingInterface
{
    public class XeroInterfaceStandIn : IDisposable
    {
        private const string Root = "/AccountingInterface/";
        private readonly HttpListener mListener = new HttpListener();
        private readonly Thread mThread;

        public class Organisation
        {
            public string Name;
            public string TenantID;
            public readonly List<string> Accounts = new List<string>();
        }

        /// <summary>The organisation each venue (LO) is connected to.</summary>
        public readonly Dictionary<string, Organisation> Connections = new Dictionary<string, Organisation>();
        /// <summary>The exports taken, in order: "venue/accounting type/export id/organisation".</summary>
        public readonly List<string> Uploads = new List<string>();

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + Root.TrimEnd('/'); } }

        public XeroInterfaceStandIn(int pPort)
        {
            Port = pPort;
            if (Port <= 0)
            {
                System.Net.Sockets.TcpListener lProbe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                lProbe.Start();
                Port = ((IPEndPoint)lProbe.LocalEndpoint).Port;
                lProbe.Stop();
            }
            mListener.Prefixes.Add("http://127.0.0.1:" + Port + Root);
            mListener.Start();
            mThread = new Thread(Serve) { IsBackground = true };
            mThread.Start();
        }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext lContext;
                try { lContext = mListener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    lock (Connections) Answer(lContext.Request, lContext.Response);
                }
                catch (Exception ex) { Page(lContext.Response, 500, "Error", "<p>" + WebUtility.HtmlEncode(ex.Message) + "</p>"); }
            }
        }

        private static string Html(string pText) { return WebUtility.HtmlEncode(pText ?? ""); }

        private void Answer(HttpListenerRequest pRequest, HttpListenerResponse pResponse)
        {
            string lPage = pRequest.Url.AbsolutePath.Substring(Root.Length);
            System.Collections.Specialized.NameValueCollection q = pRequest.QueryString;
            // the venue signed in on this browser (its session cookie) when a page names none
            Cookie lSession = pRequest.Cookies["LO"];
            string lVenue = q["LO"] ?? (lSession == null ? "" : lSession.Value);
            Organisation lOrg;
            Connections.TryGetValue(lVenue, out lOrg);
            Console.WriteLine(lPage + " venue " + lVenue + (lOrg == null ? "" : " (" + lOrg.Name + ")") + pRequest.Url.Query);
            switch (lPage)
            {
                case "ConnectXero.aspx":
                    if (q["status"] == "Disconnected")
                    {
                        Connections.Remove(lVenue);
                        Redirect(pResponse, "Authorise.aspx?status=Disconnected&LO=" + lVenue);
                    }
                    else if (lOrg == null)
                        Redirect(pResponse, "XeroLogin.aspx?LO=" + lVenue + "&CompanyName=" + WebUtility.UrlEncode(q["CompanyName"] ?? ""));
                    else if (!string.IsNullOrEmpty(q["invoice"]))
                        Page(pResponse, 200, "Invoice", "<p>Invoice " + Html(q["invoice"]) + " of " + Html(lOrg.Name) + "</p>" +
                            "<input type=\"hidden\" id=\"invoiceURL\" value=\"" + Url + "/Invoice.aspx?invoice=" + WebUtility.UrlEncode(q["invoice"]) + "\" />");
                    else
                        Redirect(pResponse, "Authorised.aspx?LO=" + lVenue + "&TenantID=" + lOrg.TenantID);
                    break;
                case "XeroLogin.aspx":
                    Page(pResponse, 200, "Xero sign-in", "<p>Allow Lordalia to reach the Xero organisation " + Html(q["CompanyName"]) + "?</p>" +
                        "<a id=\"AllowAccess\" href=\"Allow.aspx?LO=" + Html(lVenue) + "&amp;CompanyName=" + WebUtility.UrlEncode(q["CompanyName"] ?? "") + "\">Allow access</a>");
                    break;
                case "Allow.aspx":
                    if (string.IsNullOrEmpty(q["CompanyName"]))
                    {
                        Page(pResponse, 200, "Xero sign-in", "<p>The venue names no organisation (its accounting company name).</p>");
                        break;
                    }
                    lOrg = new Organisation { Name = q["CompanyName"], TenantID = Guid.NewGuid().ToString() };
                    Connections[lVenue] = lOrg;
                    Redirect(pResponse, "Authorised.aspx?LO=" + lVenue + "&TenantID=" + lOrg.TenantID);
                    break;
                case "Authorised.aspx":
                    if (lOrg == null || lOrg.TenantID != q["TenantID"])
                    {
                        Redirect(pResponse, "Authorise.aspx?status=Disconnected&LO=" + lVenue);
                        break;
                    }
                    pResponse.SetCookie(new Cookie("LO", lVenue, Root));
                    Page(pResponse, 200, "Connected", "<p>Connected to <span id=\"OrganisationName\">" + Html(lOrg.Name) + "</span></p>" +
                        "<input type=\"hidden\" id=\"TenantID\" value=\"" + lOrg.TenantID + "\" />" +
                        "<p><a id=\"MappingButton\" href=\"#\">Update mappings</a></p><p><a id=\"UploadButton\" href=\"#\">Upload</a></p>" +
                        "<p><a id=\"AccountButton\" href=\"#\">Accounts</a></p>");
                    break;
                case "Authorise.aspx":
                    if (lOrg == null || q["status"] == "Disconnected")
                    {
                        Page(pResponse, 200, "Disconnected", "<p>Xero: <span id=\"LabelStatus2\">Disconnected</span></p>");
                        break;
                    }
                    Page(pResponse, 200, "Accounts", "<p><span id=\"OrganisationName\">" + Html(lOrg.Name) + "</span></p><table id=\"GridViewGLAccounts\">" +
                        "<tr><th>Name</th><th>Code</th><th>Type</th><th>ID</th></tr>" + string.Concat(lOrg.Accounts) + "</table>");
                    break;
                case "Loading.aspx":
                    Page(pResponse, 200, "Loading", "<p>Please wait...</p>");
                    break;
                case "Accounts.aspx":
                    Redirect(pResponse, "Authorise.aspx?LO=" + lVenue);
                    break;
                case "Mapping.aspx":
                case "Uploading.aspx":
                    if (lOrg == null || lOrg.TenantID != q["TenantID"])
                    {
                        Redirect(pResponse, "Accounting.aspx?Success=false&Error=" + WebUtility.UrlEncode("The access token has not been authorized or has been revoked by the user"));
                        break;
                    }
                    string lDone;
                    if (lPage == "Uploading.aspx")
                    {
                        Uploads.Add(lVenue + "/" + q["AccType"] + "/" + q["ID"] + "/" + lOrg.Name);
                        lDone = "Export " + q["ID"] + " (accounting type " + q["AccType"] + ") uploaded to " + lOrg.Name;
                    }
                    else
                        lDone = "Mappings of " + lOrg.Name + " updated";
                    Redirect(pResponse, "Accounting.aspx?Success=true&Message=" + WebUtility.UrlEncode(lDone));
                    break;
                case "Invoice.aspx":
                    Page(pResponse, 200, "Invoice", "<p>Invoice " + Html(q["invoice"]) + (lOrg == null ? "" : " of " + Html(lOrg.Name)) + "</p>");
                    break;
                case "Accounting.aspx":
                    Page(pResponse, 200, "Accounting", "<table><tr><td id=\"Td1\">" + Html(q["Success"] == "true" ? q["Message"] : q["Error"]) + "</td></tr></table>");
                    break;
                default:
                    Page(pResponse, 404, "Not found", "<p>No such page.</p>");
                    break;
            }
        }

        private void Redirect(HttpListenerResponse pResponse, string pPage)
        {
            pResponse.Redirect(Url + "/" + pPage);
            pResponse.Close();
        }

        private static void Page(HttpListenerResponse pResponse, int pStatus, string pTitle, string pBody)
        {
            byte[] lBytes = Encoding.UTF8.GetBytes("<html><head><title>" + pTitle + "</title></head><body>" + pBody + "</body></html>");
            pResponse.StatusCode = pStatus;
            pResponse.ContentType = "text/html; charset=utf-8";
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
            using (XeroInterfaceStandIn lStandIn = new XeroInterfaceStandIn(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine("Xero accounting interface stand-in at " + lStandIn.Url + " (Enter stops it)");
                // with no console to read (started in the background) it runs until it is stopped
                if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
