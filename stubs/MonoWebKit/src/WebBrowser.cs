// Stand-in for the web-browser engine that Mono's WinForms WebBrowser control loads when MONO_BROWSER_ENGINE=webkit
// (Mono.WebBrowser.Manager takes the assembly "mono-webkit" and creates Mono.WebKit.WebBrowser); Mono ships no engine
// that runs here, so without one the control shows nothing and raises no events.
// - Navigation.Go fetches the page over HTTP (redirects followed, cookies kept) once the caller's event has returned,
//   parses it (HtmlAgilityPack) into the document the control's Document exposes, and raises LoadStarted, LoadCommited
//   and LoadFinished, which the control turns into Navigating, Navigated and DocumentCompleted with the page's address.
// - The document: elements by id and tag, their inner and outer HTML and text, attributes, Disabled; one document
//   object whose content each page replaces.
// - The page is shown plainly inside the control: its lines of text as labels, its links as link labels. A click on one,
//   or FireEvent("click") on an element, raises the element's Click and follows a link's address.
// No script runs and nothing is styled or drawn otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser
    {
        private readonly CookieContainer mCookies = new CookieContainer();
        private readonly Navigation mNavigation;
        internal readonly Document mDocument;
        private IntPtr mHandle;
        private Panel mView;

        public WebBrowser()
        {
            mNavigation = new Navigation(this);
            mDocument = new Document(this);
        }

        public bool Load(IntPtr handle, int width, int height) { mHandle = handle; Initialized = true; return true; }
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { Show(mDocument.Url, Encoding.UTF8.GetString(data)); }
        public void Render(string html) { Show(mDocument.Url, html); }
        public void Render(string html, string uri, string contentType) { Show(uri, html); }
        public void ExecuteScript(string script) { }

        public bool Initialized { get; private set; }
        public IWindow Window { get { return null; } }
        public IDocument Document { get { return mDocument; } }
        public bool Offline { get; set; }
        public INavigation Navigation { get { return mNavigation; } }

        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;

        /// <summary>Loads the address after the caller's event has returned, as a browser does, on the control's own
        /// thread: the page's labels made on another thread would get no paint or clicks (the desk's thread context, with
        /// the forms one switched off, posts to the thread pool).</summary>
        internal void Go(string pUrl)
        {
            Control lHost = mHandle == IntPtr.Zero ? null : Control.FromHandle(mHandle);
            if (lHost == null) Fetch(pUrl);
            else lHost.BeginInvoke(new Action(() => Fetch(pUrl)));
        }

        private void Fetch(string pUrl)
        {
            LoadStartedEventArgs lStart = new LoadStartedEventArgs(pUrl, "");
            if (LoadStarted != null) LoadStarted(this, lStart);
            if (lStart.Cancel) return;
            string lUrl = pUrl, lHtml;
            try
            {
                HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(pUrl);
                lRequest.CookieContainer = mCookies;
                lRequest.AllowAutoRedirect = true;
                using (HttpWebResponse lResponse = (HttpWebResponse)lRequest.GetResponse())
                using (StreamReader lReader = new StreamReader(lResponse.GetResponseStream(), Encoding.UTF8))
                {
                    lUrl = lResponse.ResponseUri.ToString();
                    lHtml = lReader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                // the error page the server sent, else the error itself
                lHtml = "<html><body><p>" + WebUtility.HtmlEncode(ex.Message) + "</p></body></html>";
                if (ex.Response != null)
                {
                    lUrl = ex.Response.ResponseUri.ToString();
                    using (StreamReader lReader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8))
                        lHtml = lReader.ReadToEnd();
                }
            }
            Show(lUrl, lHtml);
        }

        private void Show(string pUrl, string pHtml)
        {
            mDocument.Replace(pUrl, pHtml);
            // Mono's control hands out its Document only after LoadFinished (Gecko commits before the page is there); a
            // page here is whole when it is committed, so the control is told so then, and its Document can be read in
            // Navigated as with Windows' control
            Control lHost = mHandle == IntPtr.Zero ? null : Control.FromHandle(mHandle);
            System.Reflection.FieldInfo lReady = typeof(WebBrowserBase).GetField("documentReady", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (lHost is WebBrowserBase && lReady != null) lReady.SetValue(lHost, true);
            if (LoadCommited != null) LoadCommited(this, new LoadCommitedEventArgs(pUrl));
            Draw();
            if (LoadFinished != null) LoadFinished(this, new LoadFinishedEventArgs(pUrl));
        }

        /// <summary>The page inside the control: one label a line of text, one link label a link.</summary>
        private void Draw()
        {
            Control lHost = mHandle == IntPtr.Zero ? null : Control.FromHandle(mHandle);
            if (lHost == null) return;
            if (mView == null)
            {
                mView = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, BackColor = System.Drawing.Color.White };
                lHost.Controls.Add(mView);
            }
            mView.SuspendLayout();
            mView.Controls.Clear();
            foreach (object lLine in mDocument.Lines())
            {
                Element lLink = lLine as Element;
                if (lLink == null)
                {
                    mView.Controls.Add(new Label { Text = (string)lLine, AutoSize = true });
                    continue;
                }
                LinkLabel lLabel = new LinkLabel { Text = lLink.InnerText.Trim(), AutoSize = true, Enabled = !lLink.Disabled, Name = lLink.GetAttribute("id") ?? "" };
                lLabel.LinkClicked += (s, e) => lLink.FireEvent("click");
                mView.Controls.Add(lLabel);
            }
            mView.ResumeLayout();
        }
    }

    internal class Navigation : INavigation
    {
        private readonly WebBrowser mBrowser;
        private readonly List<string> mHistory = new List<string>();
        internal Navigation(WebBrowser pBrowser) { mBrowser = pBrowser; }

        public bool CanGoBack { get { return mHistory.Count > 1; } }
        public bool CanGoForward { get { return false; } }
        public int HistoryCount { get { return mHistory.Count; } }
        public bool Back()
        {
            if (!CanGoBack) return false;
            mHistory.RemoveAt(mHistory.Count - 1);
            mBrowser.Go(mHistory[mHistory.Count - 1]);
            return true;
        }
        public bool Forward() { return false; }
        public void Home() { }
        public void Reload() { if (mHistory.Count > 0) mBrowser.Go(mHistory[mHistory.Count - 1]); }
        public void Reload(ReloadOption option) { Reload(); }
        public void Stop() { }
        public void Go(int index) { if (index >= 0 && index < mHistory.Count) mBrowser.Go(mHistory[index]); }
        public void Go(int index, bool relative) { Go(relative ? mHistory.Count - 1 + index : index); }
        public void Go(string url) { mHistory.Add(url); mBrowser.Go(url); }
        public void Go(string url, LoadFlags flags) { Go(url); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
