using System;
using System.Drawing;
using System.Net;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Support tool "Check comms" (FennolioSemperSupport.buttonCheckComms_Click): checks that this PC reaches the Lordalia
    /// server (its version) and the web services the client uses (PMS2WEB, SHD2WEB, GuestAPI: their service description
    /// at the configured address), one line each with the address and the result.
    /// (The form was missing from the first commit.)
    /// </summary>
    public class SuhVerifyComms : JalvaVel.FormTemplate
    {
        private ListView ResultListView;
        private Button CheckButton;
        private Button CloseButton;

        public SuhVerifyComms()
        {
            InitializeComponent();
        }

        private void SuhVerifyComms_Shown(object sender, EventArgs e)
        {
            // Runs once the form is first shown; the checks block the UI thread until all lines
            // are added.
            doCheck();
        }

        private void doCheck()
        {
            Cursor.Current = Cursors.WaitCursor;
            ResultListView.Items.Clear();
            string lResult;
            try
            {
                lResult = SdlDB.DBServer == null ? "Not connected" : "OK (version " + SdlDB.DBServer.GetServerVersion() + ")";
            }
            catch (Exception ex)
            {
                lResult = ex.Message;
            }
            addLine("Lordalia server", "", lResult);
            checkWebService("PMS2WEB", SdlDB.PMS2WEB);
            checkWebService("SHD2WEB", SdlDB.SHD2WEB);
            checkWebService("GuestAPI", SdlDB.GuestAPI);
            Cursor.Current = Cursors.Default;
        }

        private void checkWebService(string pName, SoapHttpClientProtocol pService)
        {
            if (pService == null || string.IsNullOrEmpty(pService.Url))
            {
                addLine(pName, "", "Not set up");
                return;
            }
            string lResult;
            try
            {
                // Only the service description is requested, so this tests that the address
                // answers, not that a service method works.
                HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(pService.Url + "?WSDL");
                // In milliseconds: 15 s per service, so three unreachable services can block up to
                // 45 s.
                lRequest.Timeout = 15000;
                // GetResponse throws WebException for error status codes, so those results come
                // from the catch below.
                using (HttpWebResponse lResponse = (HttpWebResponse)lRequest.GetResponse())
                {
                    lResult = lResponse.StatusCode == HttpStatusCode.OK ? "OK" : lResponse.StatusDescription;
                }
            }
            catch (Exception ex)
            {
                lResult = ex.Message;
            }
            addLine(pName, pService.Url, lResult);
        }

        private void addLine(string pName, string pAddress, string pResult)
        {
            ListViewItem lItem = new ListViewItem(new string[] { pName, pAddress, pResult });
            // Any result starting with "OK" shows green, all else red, so the success texts in
            // doCheck and checkWebService must keep that prefix.
            lItem.ForeColor = pResult.StartsWith("OK") ? Color.DarkGreen : Color.Red;
            ResultListView.Items.Add(lItem);
        }

        private void CheckButton_Click(object sender, EventArgs e)
        {
            doCheck();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.ResultListView = new ListView();
            this.CheckButton = new Button();
            this.CloseButton = new Button();
            this.SuspendLayout();
            this.ResultListView.View = View.Details;
            this.ResultListView.FullRowSelect = true;
            this.ResultListView.Columns.Add("Service", 110);
            this.ResultListView.Columns.Add("Address", 260);
            this.ResultListView.Columns.Add("Result", 220);
            this.ResultListView.Location = new Point(12, 12);
            this.ResultListView.Size = new Size(610, 180);
            this.ResultListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CheckButton.Location = new Point(466, 202);
            this.CheckButton.Size = new Size(75, 25);
            this.CheckButton.Text = "Check";
            this.CheckButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.CheckButton.Click += new EventHandler(this.CheckButton_Click);
            this.CloseButton.Location = new Point(547, 202);
            this.CloseButton.Size = new Size(75, 25);
            this.CloseButton.Text = "Close";
            this.CloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(634, 239);
            this.Controls.Add(this.ResultListView);
            this.Controls.Add(this.CheckButton);
            this.Controls.Add(this.CloseButton);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Verify communications";
            this.Shown += new EventHandler(this.SuhVerifyComms_Shown);
            this.ResumeLayout(false);
        }
    }
}
