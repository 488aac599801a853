/*
 * Drives a Xero connection through pages served by an accounting-interface web app inside an
 * embedded browser. A constructor picks the mode (reconciliation upload, connect or disconnect,
 * invoice lookup), and initialize navigates to ConnectXero.aspx with a query built from cached
 * venue and user data. On each navigation, the Navigated handler resizes and centres the form,
 * follows Loading.aspx on to the page named by WaitFor, and hooks the page's Mapping, Upload and
 * Account buttons. DocumentCompleted scrapes page elements for the organisation name, GL accounts,
 * invoice short code and tenant id. Results leave through the Accounts and ShortCode properties
 * and the static refreshFunc event, raised before the form closes; SdlCache.XeroOrganisation is
 * shared state that is cleared on disconnect or a revoked token.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Web;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using SharedUtils;


namespace SharedUtils 
{
    public class FennolioXeroInterface : FormTemplate
    {
        public delegate void RefreshFunc(List<Account> pAccounts, string pFormName);
        /// <summary>
        /// Static, so one set of handlers hears every instance; pFormName carries the constructor's
        /// form name so that a handler can tell which caller a call concerns.
        /// </summary>
        public static event RefreshFunc refreshFunc;

        /// <summary>
        /// One GL account row, filled by column position: Name, Code, Type, ID.
        /// </summary>
        public struct Account
        {
            public string Name;
            public string Code;
            public string Type;
            public string ID;
        }

        /// <summary>
        /// Stays null until an Authorise.aspx page with a GridViewGLAccounts element loads, so
        /// refreshFunc can receive null.
        /// </summary>
        public List<Account> Accounts { get; set; }
        public string ShortCode { get; set; }

        /// <summary>
        /// -1 outside reconciliation mode; sent as AccountingType, and later as AccType for
        /// Uploading.
        /// </summary>
        private int mAccountingType;
        private int mReconID;
        /// <summary>
        /// Last navigated URL; the folder part of it is the base for building the URLs of sibling
        /// pages.
        /// </summary>
        private string mURL;
        /// <summary>
        /// Either "Connected" or "Disconnected"; it is sent as status and also chooses the size of
        /// the Authorise page.
        /// </summary>
        private string mStatus;
        private string mInvoice;
        private string mFormName;
        /// <summary>
        /// Read from the Authorised page and needed by the Mapping and Uploading URLs; it is null
        /// until that page loads.
        /// </summary>
        private string mTenantID;
        /// <summary>
        /// When true, pages that end the flow raise refreshFunc and close the form without waiting
        /// for the Close button.
        /// </summary>
        private bool mAutoClose;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser WebBrowserXero;
        private System.Windows.Forms.Button buttonClose;

        /// <summary>
        /// Reconciliation mode; mInvoice is left null, which string concatenation turns into an
        /// empty invoice parameter.
        /// </summary>
        public FennolioXeroInterface(BelraBex.Enums.ReportAccountingType pAccountingType, int pReconID, string pOpenFormName)
        {
            InitializeComponent();

            mFormName = pOpenFormName;
            mAccountingType = (int)pAccountingType;
            mReconID = pReconID;
            mStatus = "Connected";
            mAutoClose = false;

            initialize();
        }

        /// <summary>
        /// With Disconnect, status=Disconnected is sent and GetAuthorizeUrl clears the cached
        /// organisation and expiry.
        /// </summary>
        public FennolioXeroInterface(string pOpenFormName, bool Disconnect = false, bool pAutoClose = false)
        {
            InitializeComponent();

            mFormName = pOpenFormName;
            mAccountingType = -1;
            mReconID = -1;
            mStatus = Disconnect ? "Disconnected" : "Connected";
            mInvoice = string.Empty;
            mAutoClose = pAutoClose;

            initialize();
        }

        /// <summary>
        /// Sets the Xero connection up through OAuth without the user logging in to the interface:
        /// with autoLogin false the form is not meant to be shown and closes itself once the
        /// authorisation page has answered (as the silent connect with pAutoClose does).
        /// </summary>
        public FennolioXeroInterface(string pOpenFormName, bool autoLogin)
            : this(pOpenFormName, false, !autoLogin)
        {
        }

        /// <summary>
        /// Invoice mode: once ConnectXero.aspx returns a short code, the non-empty mInvoice makes
        /// the form report and close.
        /// </summary>
        public FennolioXeroInterface(string pInvoice, string pOpenFormName)
        {
            InitializeComponent();

            mFormName = pOpenFormName;
            mAccountingType = -1;
            mReconID = -1;
            mStatus = "Connected";
            mInvoice = pInvoice;
            mAutoClose = false;

            initialize();
        }

        private void initialize()
        {
            WebBrowserXero.ScriptErrorsSuppressed = true; // suppress all javascript errors 
            // Navigation is asynchronous; the Navigated and DocumentCompleted handlers run later
            // and drive everything else.
            WebBrowserXero.Navigate(GetAuthorizeUrl());
        }

        private string GetAuthorizeUrl()
        {
            // Example: venue 12, user 5 and no reconciliation give
            // "LO=12&AccountingType=-1&ID=-1&UserID=5". Organisation and CompanyName are
            // URL-encoded because they are free text.
            string theParameters = "LO=" + SdlCache.ActiveVenueID.ToString() + "&AccountingType=" + mAccountingType.ToString() + "&ID=" + mReconID.ToString() + "&UserID=" + SdlCache.ActiveUserID.ToString();
            theParameters += "&Organisation=" + HttpUtility.UrlEncode(SdlCache.XeroOrganisation);
            theParameters += "&CompanyName=" + HttpUtility.UrlEncode(SdlCache.ActiveVenueAcctgCompanyName);
            theParameters += "&status=" + mStatus;
            theParameters += "&invoice=" + mInvoice;

            // The cache is cleared while the URL is being built, before the page has answered.
            if(mStatus == "Disconnected")
            {
                SdlCache.XeroOrganisation = string.Empty;
                SdlCache.XeroExpire = DateTime.MinValue;
            }

            // Two machine checks can swap this base address for another one.
            string theMessageUrl = SdlDB.AccountingInterfaceConnection + "/ConnectXero.aspx";
            if (Environment.MachineName.ToUpper() == "DEV-PC")
            {
                theMessageUrl = "http://localhost:52289/ConnectXero.aspx";
            }
            else if (LANREVO.SdlDB.IsLordaliaPC())
            {
                theMessageUrl = "https://internal.vendor.example/AccountingInterfacedebug/ConnectXero.aspx";
            }

            // Setting Query replaces any query on the base address, and UriBuilder supplies the
            // leading '?'.
            UriBuilder theBuilder = new UriBuilder(theMessageUrl) { Query = theParameters };

            return theBuilder.Uri.ToString();
        }

        private void WebBrowserXero_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Skips pages that finish loading once the browser is no longer on the form.
            if (!this.Controls.Contains(this.WebBrowserXero))
                return;

            // Matching is by substring; "Authorise.aspx" does not occur inside "Authorised.aspx",
            // so these two branches stay apart.
            if (e.Url.ToString().Contains("Authorise.aspx"))
            {
                HtmlElement theHTMLAccounts = WebBrowserXero.Document.GetElementById("GridViewGLAccounts");
                // With no accounts grid, the status label decides: if it is missing or reads
                // "Disconnected", the organisation is cleared, and the form closes only in
                // auto-close mode.
                if (theHTMLAccounts == null)
                {
                    theHTMLAccounts = WebBrowserXero.Document.GetElementById("LabelStatus2");
                    if (theHTMLAccounts == null || theHTMLAccounts.InnerText == "Disconnected")
                    {
                        SdlCache.XeroOrganisation = string.Empty;

                        if(mAutoClose)
                        {
                            if (refreshFunc != null)
                                refreshFunc(Accounts, mFormName);

                            Close();
                        }
                    }

                    return;
                }

                verifyConnection();

                string theStrAccounts = theHTMLAccounts.InnerHtml;

                // Parses InnerHtml by hand, matching only bare "<tr>" and "<td>" tags. Each pass
                // takes the first row, removes that row text from the remaining string (Replace
                // also drops identical copies, so duplicate rows give one account) and splits it
                // into cells. For example,
                // "<tr><td>Sales</td><td>200</td><td>REVENUE</td><td>x1</td></tr>" gives Name
                // Sales, Code 200, Type REVENUE, ID x1.
                int theIdxStart = theStrAccounts.IndexOf("<tr>");
                int theIdxEnd = theStrAccounts.IndexOf("</tr>");

                List<Account> theAccounts = new List<Account>();

                // Stops when no row is left or when a "</tr>" comes before the next "<tr>".
                while (theIdxStart >= 0 && theIdxEnd - theIdxStart > 0)
                {
                    // The end index points at "</tr>" itself, so the tag is appended back to make
                    // Replace remove the whole row.
                    string theRow = theStrAccounts.Substring(theIdxStart, theIdxEnd - theIdxStart) + "</tr>";
                    theStrAccounts = theStrAccounts.Replace(theRow, string.Empty);

                    int theColIdxStart = theRow.IndexOf("<td>");
                    int theColIdxEnd = theRow.IndexOf("</td>");
                    int theColIndex = 0;
                    Account theAccount = new Account();

                    while (theColIdxStart >= 0 && theColIdxEnd - theColIdxStart > 0)
                    {
                        string theStrCol = theRow.Substring(theColIdxStart, theColIdxEnd - theColIdxStart) + "</td>";
                        theRow = theRow.Replace(theStrCol, string.Empty);

                        theStrCol = theStrCol.Replace("<td>", string.Empty).Replace("</td>", string.Empty);
                        switch (theColIndex)
                        {
                            case 0:
                                theAccount.Name = theStrCol;
                                break;
                            case 1:
                                theAccount.Code = theStrCol;
                                break;
                            case 2:
                                theAccount.Type = theStrCol;
                                break;
                            case 3:
                                theAccount.ID = theStrCol;
                                break;
                            // Cells past the fourth are ignored.
                            default:
                                break;
                        }
                        theColIndex += 1;
                        theColIdxStart = theRow.IndexOf("<td>");
                        theColIdxEnd = theRow.IndexOf("</td>");
                    }

                    // Rows with no "<td>" cells, such as a header of "<th>" cells, or with an
                    // empty second cell are dropped.
                    if (!string.IsNullOrEmpty(theAccount.Code))
                        theAccounts.Add(theAccount);

                    theIdxStart = theStrAccounts.IndexOf("<tr>");
                    theIdxEnd = theStrAccounts.IndexOf("</tr>");
                }

                Accounts = theAccounts;
            }
            else if (e.Url.ToString().Contains("ConnectXero.aspx"))
            {
                // Skips the 7 characters of `value="` and reads up to the next quote; backslashes
                // are stripped first.
                HtmlElement theHTMLInvoice = WebBrowserXero.Document.GetElementById("invoiceURL");
                if (theHTMLInvoice != null)
                {
                    string theStrInvoice = theHTMLInvoice.OuterHtml;
                    theStrInvoice = theStrInvoice.Replace("\\", "");
                    theStrInvoice = theStrInvoice.Substring(theStrInvoice.IndexOf("value") + 7);
                    ShortCode = theStrInvoice.Substring(0, theStrInvoice.IndexOf("\""));

                    if (!string.IsNullOrEmpty(mInvoice))
                    {
                        if (refreshFunc != null)
                            refreshFunc(Accounts, mFormName);

                        Close();
                    }
                }
            }
            else if (e.Url.ToString().Contains("Accounting.aspx"))
            {
                // Td1 only has to exist; the text searched is the InnerText of the whole body.
                HtmlElement theHTMLErrors = WebBrowserXero.Document.GetElementById("Td1");
                if (theHTMLErrors == null || theHTMLErrors.Document == null || theHTMLErrors.Document.Body == null)
                    return;

                string theStrErrors = theHTMLErrors.Document.Body.InnerText;
                if(!string.IsNullOrEmpty(theStrErrors))
                {
                    if(theStrErrors.Contains("The access token has not been authorized or has been revoked by the user"))
                    {
                        SdlCache.XeroOrganisation = string.Empty;

                        if(mAutoClose)
                        {
                            if (refreshFunc != null)
                                refreshFunc(Accounts, mFormName);

                            Close();
                        }
                    }
                }
            }
            else if (e.Url.ToString().Contains("Authorised.aspx"))
            {
                // Accepts either element id; the value is parsed the same way as ShortCode.
                HtmlElement theTenantID = WebBrowserXero.Document.GetElementById("TenantID");
                if (theTenantID == null)
                {
                    theTenantID = WebBrowserXero.Document.GetElementById("TenantID1");
                }

                if (theTenantID != null)
                {
                    string theStrTenantID = theTenantID.OuterHtml;
                    theStrTenantID = theStrTenantID.Replace("\\", "");
                    theStrTenantID = theStrTenantID.Substring(theStrTenantID.IndexOf("value") + 7);
                    mTenantID = theStrTenantID.Substring(0, theStrTenantID.IndexOf("\""));
                }

                if (mAutoClose)
                {
                    if (refreshFunc != null)
                        refreshFunc(Accounts, mFormName);

                    Close();
                }
            }
        }

        private void WebBrowser_LinkClick(object sender, HtmlElementEventArgs e)
        {
            try
            {
                HtmlElement theHTMLElement = (HtmlElement)sender;

                HtmlElement theHTMLMapping = WebBrowserXero.Document.GetElementById("MappingButton");
                if(theHTMLMapping != null)
                    theHTMLMapping.Enabled = false;

                HtmlElement theHTMLUpload = WebBrowserXero.Document.GetElementById("UploadButton");
                if(theHTMLUpload != null)
                    theHTMLUpload.Enabled = false;

                HtmlElement theHTMLAccount = WebBrowserXero.Document.GetElementById("AccountButton");
                if(theHTMLAccount != null)
                    theHTMLAccount.Enabled = false;

                string theURL = mURL.Substring(0, mURL.IndexOf(".aspx"));
                theURL = theURL.Substring(0, theURL.LastIndexOf('/'));

                switch(theHTMLElement.Id)
                {
                    case "MappingButton":
                        {
                            WebBrowserXero.Navigate(theURL + @"/Loading.aspx?WaitFor=Mapping&Action=GetMappingData");
                            break;
                        }
                    case "UploadButton":
                        {
                            WebBrowserXero.Navigate(theURL + @"/Loading.aspx?WaitFor=Uploading&Action=GetAccountingData");
                            break;
                        }
                    case "AccountButton":
                        {
                            WebBrowserXero.Navigate(theURL + @"/Loading.aspx?WaitFor=Accounts");
                            break;
                        }
                }
            }
            catch(Exception) { }
        }

        private void WebBrowserXero_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                // Recorded first because the Loading branch below and WebBrowser_LinkClick both
                // build URLs from it.
                mURL = e.Url.ToString();

                // "Uploading" not preceded by "=" matches the Uploading.aspx page but not
                // Loading.aspx?WaitFor=Uploading.
                if (e.Url.ToString().Contains("Authorised.aspx") || (e.Url.ToString().Contains("Uploading") && !e.Url.ToString().Contains("=Uploading")))
                {
                    this.Size = new System.Drawing.Size(450, 200);
                    // The browser is always 35 narrower and 91 shorter than the form: 450x200
                    // gives 415x109.
                    WebBrowserXero.Size = new System.Drawing.Size(this.Size.Width - 35, this.Size.Height - 91);
                }
                else if (e.Url.ToString().Contains("Accounting.aspx"))
                {
                    bool theSuccess = false;
                    // Query starts with '?', so any match is at index 1 or later.
                    if (!string.IsNullOrEmpty(e.Url.Query) && e.Url.Query.IndexOf("Success=") > 0)
                    {
                        string[] theQuery = e.Url.Query.Replace("?", "").Split('&');
                        string theSuccessStr = string.Empty;

                        foreach(string theusery in theQuery)
                        {
                            if(theusery.StartsWith("?Success="))
                            {
                                theSuccessStr = theusery.Replace("?Success=", string.Empty);
                                break;
                            }
                            else if (theusery.StartsWith("Success="))
                            {
                                theSuccessStr = theusery.Replace("Success=", string.Empty);
                                break;
                            }
                        }

                        // Convert.ToBoolean accepts "true" or "false" in any case; other text
                        // throws, which the outer catch logs.
                        theSuccess = !string.IsNullOrEmpty(theSuccessStr) && Convert.ToBoolean(theSuccessStr);
                    }

                    this.Size = (theSuccess) ? new System.Drawing.Size(255, 135) : new System.Drawing.Size(450, 200);
                    WebBrowserXero.Size = new System.Drawing.Size(this.Size.Width - 35, this.Size.Height - 91);
                }
                else if (e.Url.ToString().Contains("Loading.aspx"))
                {
                    // Example: ".../app/Loading.aspx?WaitFor=Uploading&Action=GetAccountingData"
                    // leads to
                    // ".../app/Uploading.aspx?Action=GetAccountingData&AccType=..&ID=..&LO=..&TenantID=..".
                    // WaitFor=Accounts gives ".../app/Accounts.aspx?" with no parameters.
                    string theBrowserAction = (mURL.IndexOf("Action=") >= 0) ? mURL.Substring(mURL.IndexOf("Action=") + 7) : string.Empty;
                    if (theBrowserAction.IndexOf("&") > 0)
                        theBrowserAction = theBrowserAction.Substring(0, theBrowserAction.IndexOf("&"));

                    string theWaitFor = mURL.Substring(mURL.IndexOf("WaitFor=") + 8);
                    if (theWaitFor.IndexOf("&") > 0)
                        theWaitFor = theWaitFor.Substring(0, theWaitFor.IndexOf("&"));

                    // The Accounts wait page gets 255x150; other wait pages get 385x135.
                    this.Size = (theWaitFor == "Accounts") ? new System.Drawing.Size(255, 150) : new System.Drawing.Size(385, 135);
                    WebBrowserXero.Size = new System.Drawing.Size(this.Size.Width - 35, this.Size.Height - 91);

                    string theURL = mURL.Substring(0, mURL.IndexOf(".aspx"));
                    theURL = theURL.Substring(0, theURL.LastIndexOf('/'));

                    theURL = theURL + "/" + theWaitFor + ".aspx";

                    if (!string.IsNullOrEmpty(theBrowserAction))
                        theURL = theURL + "?Action=" + theBrowserAction;

                    theURL += (!string.IsNullOrEmpty(theBrowserAction)) ? "&" : "?";

                    switch (theWaitFor)
                    {
                        case "Mapping":
                            {
                                theURL += string.Format("LO={0}&TenantID={1}", SdlCache.ActiveVenueID, mTenantID);
                                break;
                            }
                        case "Uploading":
                            {
                                theURL += string.Format("AccType={0}&ID={1}&LO={2}&TenantID={3}", mAccountingType, mReconID, SdlCache.ActiveVenueID, mTenantID);
                                break;
                            }
                        case "Accounts":
                                break;
                    }

                    WebBrowserXero.Navigate(theURL);
                }
                else if (e.Url.ToString().Contains("Authorise.aspx") && !e.Url.ToString().Contains("xero.com"))
                {
                    if (mStatus == "Disconnected")
                    {
                        this.Size = new System.Drawing.Size(255, 135);
                        WebBrowserXero.Size = new System.Drawing.Size(this.Size.Width - 35, this.Size.Height - 91);
                    }
                    else
                    {
                        this.Size = new System.Drawing.Size(300, 155);
                        WebBrowserXero.Size = new System.Drawing.Size(this.Size.Width - 35, this.Size.Height - 91);
                    }
                }
                else if (e.Url.ToString().Contains("ConnectXero.aspx"))
                {
                    this.Size = new System.Drawing.Size(250, 150);
                    WebBrowserXero.Size = new System.Drawing.Size(this.Size.Width - 35, this.Size.Height - 91);
                }
                else
                {
                    // Any other page, including an Authorise page on xero.com, gets the designer's
                    // maximum size.
                    this.Size = this.MaximumSize;
                    WebBrowserXero.Size = WebBrowserXero.MaximumSize;
                }

                // center the form on its screen
                try
                {
                    // Failures here are ignored so that the new size still stands.
                    System.Drawing.Rectangle theRect = Screen.FromControl(this).Bounds;
                
                    this.Location = new Point((theRect.Width - this.Width) / 2, (theRect.Height - this.Height) / 2);
                }
                catch (Exception) { }

                // Runs on every navigation, so the cached organisation follows whatever page is
                // loaded.
                verifyConnection();

                // Hooks the page buttons found on the newly loaded document so that their clicks
                // reach WebBrowser_LinkClick.
                HtmlElement theHTMLButton = WebBrowserXero.Document.GetElementById("MappingButton");
                if(theHTMLButton != null)
                    theHTMLButton.Click += WebBrowser_LinkClick;

                theHTMLButton = WebBrowserXero.Document.GetElementById("UploadButton");
                if(theHTMLButton != null)
                    theHTMLButton.Click += WebBrowser_LinkClick;

                theHTMLButton = WebBrowserXero.Document.GetElementById("AccountButton");
                if(theHTMLButton != null)
                    theHTMLButton.Click += WebBrowser_LinkClick;
            }
            catch (Exception theException)
            {
                SdlDB.WriteLog(theException, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Tries OrganisationName, then OrganisationName2; if neither is present, the cache is left
        /// unchanged.
        /// </summary>
        private void verifyConnection()
        {
            HtmlElement theHTMLOrganisation = WebBrowserXero.Document.GetElementById("OrganisationName");
            if (theHTMLOrganisation != null)
            {
                SdlCache.XeroOrganisation = theHTMLOrganisation.OuterText;
            }
            else
            {
                theHTMLOrganisation = WebBrowserXero.Document.GetElementById("OrganisationName2");
                if (theHTMLOrganisation != null)
                {
                    SdlCache.XeroOrganisation = theHTMLOrganisation.OuterText;
                }
            }
        }

        /// <summary>
        /// Raises refreshFunc even when Accounts is still null.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (refreshFunc != null)
                refreshFunc(Accounts, mFormName);

            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The browser is anchored on all sides with a 992x677 maximum, and the form maximum is
        /// 1024x768; the fallback size branch in the Navigated handler uses these two maximums.
        /// </summary>
        private void InitializeComponent()
        {
            this.WebBrowserXero = new System.Windows.Forms.WebBrowser();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // WebBrowserXero
            // 
            this.WebBrowserXero.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WebBrowserXero.Location = new System.Drawing.Point(12, 12);
            this.WebBrowserXero.MaximumSize = new System.Drawing.Size(992, 677);
            this.WebBrowserXero.Name = "WebBrowserXero";
            this.WebBrowserXero.Size = new System.Drawing.Size(992, 677);
            this.WebBrowserXero.TabIndex = 13;
            this.WebBrowserXero.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.WebBrowserXero_Navigated);
            this.WebBrowserXero.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.WebBrowserXero_DocumentCompleted);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonClose.Location = new System.Drawing.Point(924, 700);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 25);
            this.buttonClose.TabIndex = 26;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // FennolioXeroInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 737);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.WebBrowserXero);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.Name = "FennolioXeroInterface";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Xero Interface";
            this.ResumeLayout(false);
        }
    }
}
