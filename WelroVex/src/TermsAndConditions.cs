/*
 * Shows the terms and conditions for a channel and records whether the user accepted them. The
 * constructor either fills a rich text box with built-in licence text for one channel ID, or
 * creates a WebBrowser pointed at the contract URL from the channel contracts lookup; the browser
 * replaces the text box once its document completes. Accept sets mTCsAccepted and closes, and
 * Cancel just closes. Print sends either the browser's page or the text box content, turned into
 * simple HTML, to the print dialog.
 */
#region using
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using JalvaVel;
using SharedUtils;
using ObvoTec;
#endregion

namespace WelroVex
{
    public partial class TermsAndConditions : FormTemplate
    {
        #region declarations
        private Button Button_Accept;
        private Button Button_Cancel;
        /// <summary>
        /// Stays false unless Accept is clicked, so closing through Cancel leaves it false.
        /// </summary>
        public bool mTCsAccepted = false;
        /// <summary>
        /// Only created for channels without built-in text; it stays null otherwise, and
        /// PrintBtn_Click uses that to choose what to print.
        /// </summary>
        private WebBrowser mWb;
        private RichTextBox TermsAndConTextbox;
        private Button PrintBtn;
        private System.ComponentModel.IContainer components;
        #endregion

        public TermsAndConditions(int pChannelID)
        {
            // The current cursor is kept so it can be restored once setup ends; a wait cursor
            // shows in the meantime.
            Cursor myCursor = Cursor.Current;
            Cursor = Cursors.WaitCursor;

            InitializeComponent();

            // A non-positive channel returns at once, leaving the text box empty and skipping the
            // cursor restore at the end.
            if (pChannelID <= 0) //this should never happen
            {
                return;
            }
            else if (pChannelID == (int)ChannelId.Lordalia)
            {
                // Built-in text for this one channel; no browser is created, so mWb stays null.
                TermsAndConTextbox.Text = "Introduction" + Environment.NewLine +
                   "a. Lordalia has developed and is the owner of this computer software program and all associated software modules which are distributed by Lordalia or a registered agent of Lordalia (“The Software”)." + Environment.NewLine +
                   "b. The Software will be installed on a computer device and the device and any persons utilising the device will be licenced to use The Software." + Environment.NewLine +
                   "c. All people that access The Software are automatically included in the licence and by accepting the terms and conditions, you agree that each person has been made aware of the terms and conditions and explicitly agree to those terms and conditions." + Environment.NewLine + Environment.NewLine +
                   "Licence term and payments" + Environment.NewLine +
                   "a) The licence for The Software is for a period of usage and shall continue indefinitely until cancelled by your venue who will be the Licensee of The Software (“You”) in writing with a one calendar month notice." + Environment.NewLine +
                   "b) A fee for the licence will be charged in advance of the period specified. If no period has been specified, one calendar month will be assumed which will begin on the first day of the month after registration of The Software by Lordalia" + Environment.NewLine +
                   "c) A maximum period of three (3) calendar months will be granted whereby no license fees will be changed for the usage of The Software which will be deemed an\tevaluation period. This evaluation period may be waived should you agree that the evaluation period is not required." + Environment.NewLine +
                   "d) The licensee fee includes support and infrastructure usage as detailed under the section labelled Support." + Environment.NewLine +
                   "e) Taxes are excluded from all amounts where appropriate" + Environment.NewLine +
                   "f) Annual increase of license fees" + Environment.NewLine +
                   "1. An annual increase of the monthly license fee will be levied. Lordalia policy is to limit the increase to the CPI rate where available or a fair and equitable where the CPI rate is inappropriate. " + Environment.NewLine +
                   "2. The license fee shall be paid free of set off or deduction and shall be paid by way of debit order (where available or by invoice where not available) on the Licensee’s bank account and the Licensee undertakes to complete whatever forms and to provide whatever cooperation is necessary to give effect to the smooth implementation of the debit order instruction." + Environment.NewLine +
                   "3. Where a debit order system is available You can either implement the system or Lordalia will reserve the right to levy a 15% surcharge to administer the collection of fees. " + Environment.NewLine + Environment.NewLine +
                   "Support" + Environment.NewLine +
                   "a) Support covers The Software during both implementation and production use of The Software." + Environment.NewLine +
                   "b) Lordalia shall establish and maintain the organisation and processes to provide support for The Software. Support shall include but not be limited to" + Environment.NewLine +
                   "(a) a direct response with respect to inquiries concerning the performance, functionality or operation of the Software," + Environment.NewLine +
                   "(b) a direct response with respect to problems or performance deficiencies with the Software," + Environment.NewLine +
                   "(c) a diagnosis of problems or performance deficiencies of the Software, and" + Environment.NewLine +
                   "(d) a resolution of problems or performance deficiencies of The Software." + Environment.NewLine + Environment.NewLine +
                   "Updates" + Environment.NewLine +
                   "a) Lordalia shall, from time to time, make updates to The Software available at no additional charge." + Environment.NewLine +
                   "b) The monthly licence fee payable by the licensee shall entitle You to the services as specified:" + Environment.NewLine +
                   "1. Product upgrades" + Environment.NewLine +
                   "2. Free major programme upgrades" + Environment.NewLine +
                   "3. Free routine software updates" + Environment.NewLine +
                   "4. Error correction" + Environment.NewLine +
                   "5. Remote support via an authorised Lordalia agents or the Lordalia help desk" + Environment.NewLine +
                   "6. Infrastructure usage" + Environment.NewLine +
                   "7. Hosting of your information" + Environment.NewLine +
                   "8. Offsite backup on Lordalia managed facility" + Environment.NewLine +
                   "9. Updates are automated and occur automatically once Lordalia has release a new version or update to existing version." + Environment.NewLine + Environment.NewLine +
                   "Backup of information" + Environment.NewLine +
                   "In the event that information is stored locally on a venue machine, You will be responsible to ensure regular backups of your information is implemented to ensure you do not loose information in the case of loss of your system for any reason. " + Environment.NewLine + Environment.NewLine +
                   "Limitation of liability" + Environment.NewLine +
                   "a) The liability of Lordalia for faulty execution of The Software as well as all damages suffered by You, whether direct or indirect, as a result of the malfunctioning of the Software, will be limited to Lordalia rectifying the malfunction, within a reasonable time and free of charge, provided that Lordalia is notified immediately of the damage or faulty execution of The Software." + Environment.NewLine +
                   "b) This liability is completely excluded if You attempt to correct or allow third parties to correct or attempt to correct The Software without the prior written approval of Lordalia." + Environment.NewLine +
                   "c) Any other liability on the part of Lordalia arising from any cause whatsoever is specifically excluded. Without limiting the generality of the foregoing, Lordalia shall not be liable for any delay, failure, breakdown, damage or injury caused by:" + Environment.NewLine +
                   "I. Software, programs and support services supplied by or obtained by the Licensee without the consent or knowledge of Lordalia; or" + Environment.NewLine +
                   "II. Software or programs modified by the Licensee or any third party not authorised to do so; or the actions or requirements of any telecommunications authority or a supplier of telecommunication services or software." + Environment.NewLine +
                   "d) In no event shall Lordalia be liable for loss of profits or for incidental, special or consequential damages arising out of or in the connection with the Software or the delivery, installation, servicing, performance or use of it in combination with other computer software." + Environment.NewLine + Environment.NewLine +
                   "Intellectual property rights" + Environment.NewLine +
                   "a) You acknowledge that any and all of the Intellectual Property Rights used or embodied in or in connection with The Software including all updates, modifications and associated manuals and other Software documentation are and will remain the sole property of Lordalia." + Environment.NewLine +
                   "b) You shall not question or dispute the ownership of such rights at any time\r\n" + Environment.NewLine +
                   "c) Lordalia warrants that, to the best of its knowledge, The Software does not infringe upon or violate any Intellectual Property Rights or any third party." + Environment.NewLine +
                   "d) You agree that no un-authorised person which is defined as any person not directly employed by You, will not be given access to The Software for any purpose other than direct employees and that should such a breach occur, You may be held liable for any damages caused by such actions." + Environment.NewLine + Environment.NewLine +
                   "Non Payment of licence fees" + Environment.NewLine +
                   "In the event of You failing to pay the licence fee in full and on due date, Lordalia shall be entitled to without notice, disable The Software." + Environment.NewLine + Environment.NewLine +
                   "Validity" + Environment.NewLine +
                   "If any provision of these terms and conditions is found or held to be invalid or unenforceable, the validity and enforceability of all other provisions will not be affected thereby." + Environment.NewLine + Environment.NewLine +
                   "Entire agreement and variations" + Environment.NewLine +
                   "a. This Agreement constitutes the whole agreement between the Parties and supersedes all prior verbal or written agreements or understandings or representations by or between the Parties regarding the subject matter of this Agreement, and the Parties will not be entitled to rely, in any dispute regarding this Agreement, on any terms, conditions or representations not expressly contained in this Agreement." + Environment.NewLine +
                   "b. No variation of or addition to this Agreement will be of any force or effect unless reduced to writing and signed by or on behalf of the Parties." + Environment.NewLine +
                   "c. Neither party to this Agreement has given any warranty or made any representation to the other party, other than any warranty or representation which may be expressly set out in this agreement." + Environment.NewLine + Environment.NewLine +
                   "Relaxation" + Environment.NewLine +
                   "No indulgence, leniency or extension of a right, which either of the Parties may have in terms of this agreement, and which either party (‘the grantor’) may grant or show to the other party, shall in any way prejudice the grantor, or preclude the grantor from exercising any of the rights that it has derived from this Agreement, or be construed as a waiver by the grantor of that right." + Environment.NewLine + Environment.NewLine +
                   "Waiver" + Environment.NewLine +
                   "No waiver on the part of either party to this Agreement of any rights arising from a breach of any provision of this Agreement will constitute a waiver of rights in respect of any subsequent breach of the same or any other provision." + Environment.NewLine + Environment.NewLine +
                   "Governing Law and Jurisdiction" + Environment.NewLine +
                   "This Agreement shall be governed by and construed under the laws of the Republic of South Africa. ";
                   

            }
            else
            {
                // Placeholder shown until the browser's document completes and takes the text
                // box's place.
                TermsAndConTextbox.Text = "Please Wait..";
                mWb = new WebBrowser();
                // getURL runs first and disables Accept when the lookup gives about:blank; setting
                // Url starts the load.
                mWb.Url = new Uri(getURL(pChannelID));
                // With navigation off, the browser stays on the contract page; link clicks are
                // handled by wb_LinkClick instead.
                mWb.AllowNavigation = false;
                // The browser takes the text box's position and size but is only added to Controls
                // in DocumentCompleted.
                mWb.Location = TermsAndConTextbox.Location;
                mWb.Size = TermsAndConTextbox.Size;
                mWb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wb_DocumentCompleted);
            }
            // TabStop off keeps tab focus from landing in the text box.
            TermsAndConTextbox.TabStop = false;
            Cursor = myCursor;
        }

        #region events

        private void Button_Accept_Click(object sender, EventArgs e)
        {
            // The flag is set before Close so it can be read once the form has closed.
            mTCsAccepted = true;
            Close();
        }

        private void Button_Cancel_Click(object sender, EventArgs e)
        {
            // Closing without accepting leaves mTCsAccepted false.
            Close();
        }

        private string getURL(int pChannelID)
        {
            // An about:blank URL leaves nothing to accept, so Accept is disabled while the form
            // still opens.
            string url = LANREVO.ChannelContracts.GetContractUrl(pChannelID);
            if (url == "about:blank")
                Button_Accept.Enabled = false;
            return url;
        }

        private void wb_DocumentCompleted(object sender,
                              WebBrowserDocumentCompletedEventArgs e)
        {
            // DocumentCompleted can fire more than once; the Contains check makes the setup below
            // run only the first time.
            if (!Controls.Contains(mWb))
            {
                Controls.Add(mWb);
                // Offline, the page is overwritten with a message and Accept is disabled, so terms
                // that could not be shown cannot be accepted.
                if (!SdlDB.IsConnectedToInternet())
                {
                    mWb.Document.Write(SdlResources.getValue("strConnectInt") + "<br>Unable to View Contract.");
                    Button_Accept.Enabled = false;
                }
                else
                {
                    // Each link gets a click handler because navigation is off and the browser
                    // itself will not follow them.
                    foreach (HtmlElement hl in mWb.Document.Links)
                    {
                        hl.Click += new HtmlElementEventHandler(wb_LinkClick);
                    }
                }
                mWb.Show();
                // Stop halts any further loading once the page is shown, and the placeholder text
                // box is hidden behind it.
                mWb.Stop();
                TermsAndConTextbox.Hide();
            }
        }

        // --- Open an external web site from the WebBrowser ---
        private void wb_LinkClick(object sender, HtmlElementEventArgs e)
        {
            // Any exception, such as having no handler for the URL, is swallowed so a link click
            // never disturbs the form.
            try
            {
                String tURL = ((HtmlElement)sender).GetAttribute("href");
                if (string.IsNullOrEmpty(tURL))
                {
                    // Do nothing, we can't see an HREF element.
                }
                else if (tURL.Contains("https://") || tURL.Contains("http://") || tURL.Contains("www."))
                {
                    // Yes, this link is external...
                    Process.Start(tURL);
                }
            }
            catch
            {
                // Any errors in or handling of this code are not relevant 
                // to the original need...
            }
        }

        private void PrintBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a browser the text box holds the terms (the built-in text, or nothing
                // for a non-positive channel), so its text is turned into HTML for printing.
                if (mWb == null)
                {
                    string strPath = TermsAndConTextbox.Text;
                    // CRLF is folded to LF first so each line break becomes a single <br/>: "a",
                    // CRLF, "b" becomes "a", LF, "b" and then "a<br/>b".
                    strPath = strPath.Replace("\r\n", "\n").Replace("\n", "<br/>");
                    WebBrowser browser = new WebBrowser();
                    // Navigating to about:blank gives the temporary browser a Document to write
                    // the HTML into before the print dialog opens.
                    browser.Navigate("about:blank");
                    browser.Document.Write(strPath);
                    browser.Document.Title = "Lordalia Terms And Conditions";
                    browser.ShowPrintDialog();
                }
                else
                {
                    // The loaded contract page is printed as displayed.
                    mWb.ShowPrintDialog();
                }
            }
            catch (Exception _)
            {
                // Print failures are shown to the user in a message box instead of being thrown.
                MessageBox.Show("An Error Occurred While Trying to Print. \n" + _.Message,
                                      "Lordalia",
                                      MessageBoxButtons.OK,
                                      MessageBoxIcon.Error);
            }
        }
        #endregion

        #region member functions

        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container before the base form disposes itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: equal minimum and maximum sizes keep the form from being resized, and
        /// with ControlBox off there are no title-bar buttons, leaving Accept and Cancel to close
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            this.Button_Accept = new System.Windows.Forms.Button();
            this.Button_Cancel = new System.Windows.Forms.Button();
            this.TermsAndConTextbox = new System.Windows.Forms.RichTextBox();
            this.PrintBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Button_Accept
            // 
            this.Button_Accept.Location = new System.Drawing.Point(775, 537);
            this.Button_Accept.Name = "Button_Accept";
            this.Button_Accept.Size = new System.Drawing.Size(80, 25);
            this.Button_Accept.TabIndex = 2;
            this.Button_Accept.Text = "Accept";
            this.Button_Accept.UseVisualStyleBackColor = true;
            this.Button_Accept.Click += new System.EventHandler(this.Button_Accept_Click);
            // 
            // Button_Cancel
            // 
            this.Button_Cancel.Location = new System.Drawing.Point(859, 537);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new System.Drawing.Size(80, 25);
            this.Button_Cancel.TabIndex = 3;
            this.Button_Cancel.Text = "Cancel";
            this.Button_Cancel.UseVisualStyleBackColor = true;
            this.Button_Cancel.Click += new System.EventHandler(this.Button_Cancel_Click);
            // 
            // TermsAndConTextbox
            // 
            this.TermsAndConTextbox.Location = new System.Drawing.Point(12, 12);
            this.TermsAndConTextbox.Name = "TermsAndConTextbox";
            this.TermsAndConTextbox.Size = new System.Drawing.Size(927, 519);
            this.TermsAndConTextbox.TabIndex = 4;
            this.TermsAndConTextbox.Text = "";
            // 
            // PrintBtn
            // 
            this.PrintBtn.Location = new System.Drawing.Point(12, 537);
            this.PrintBtn.Name = "PrintBtn";
            this.PrintBtn.Size = new System.Drawing.Size(80, 25);
            this.PrintBtn.TabIndex = 5;
            this.PrintBtn.Text = "Print";
            this.PrintBtn.UseVisualStyleBackColor = true;
            this.PrintBtn.Click += new System.EventHandler(this.PrintBtn_Click);
            // 
            // TermsAndConditions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(955, 570);
            this.ControlBox = false;
            this.Controls.Add(this.PrintBtn);
            this.Controls.Add(this.TermsAndConTextbox);
            this.Controls.Add(this.Button_Cancel);
            this.Controls.Add(this.Button_Accept);
            this.MaximumSize = new System.Drawing.Size(963, 601);
            this.MinimumSize = new System.Drawing.Size(963, 601);
            this.Name = "TermsAndConditions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Terms And Conditions";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
