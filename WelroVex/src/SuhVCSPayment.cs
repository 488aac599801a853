/*
 * Shows a payment page in an embedded browser and reports whether the payment was approved. The
 * constructor builds a reference from the venue, reservation and account IDs plus a timestamp. It
 * adds that reference and the payment details as query parameters to the banking URL from SdlCache
 * and navigates there. Clicking OK counts the payment as accepted only when the page title
 * contains APPROVED; the caller then reads PaymentAccepted and Reference.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhVCSPayment : FormTemplate
	{
		private SdlContact mContact;
		private System.Windows.Forms.Button OKButton;
		private bool mPaymentAccepted;
		private System.Windows.Forms.WebBrowser WebBrowser;
		private bool mRedirected;
		private System.ComponentModel.Container components = null;

		public bool PaymentAccepted
		{ get { return mPaymentAccepted; } }
		public string Reference { get; set; }

		public SuhVCSPayment(int pResID, int pAccID, int pContactID, string pDesc, decimal pAmount, string pEmail)
		{
			InitializeComponent();

			string lURL = SdlCache.GetBankingGETUrl();

			// E.g. venue 3 with reservation 12 and no account gives V3-R12- followed by the
			// timestamp; IDs of 0 or below are left out.
			Reference = "V" + SdlCache.ActiveVenueID.ToString();
			if (pResID > 0)
				Reference += "-R" + pResID.ToString();
			if (pAccID > 0)
				Reference += "-A" + pAccID.ToString();


			Reference += "-" + System.DateTime.Now.ToString("yyyy:MM:dd-HH:mm:ss");

			lURL += "?venueid=" + SdlCache.ActiveVenueID.ToString()
				+ "&amount=" + pAmount.ToString(System.Globalization.CultureInfo.InvariantCulture)
				+ "&description=" + Uri.EscapeDataString(pDesc ?? "")
				+ "&resid=" + pResID.ToString()
				+ "&cntid=" + (pAccID > 0 ? -1 : pContactID).ToString()
				+ "&accid=" + pAccID.ToString()
				+ "&reference=" + Reference
				+ "&email=" + Uri.EscapeDataString(pEmail ?? "")
				+ "&download=true";

			WebBrowser.ScriptErrorsSuppressed = true;
			WebBrowser.Navigate(lURL);
			OKButton.Enabled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhVCSPayment));
			this.OKButton = new System.Windows.Forms.Button();
			this.WebBrowser = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// OKButton
			// 
			resources.ApplyResources(this.OKButton, "OKButton");
			this.OKButton.Name = "OKButton";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// WebBrowser
			// 
			resources.ApplyResources(this.WebBrowser, "WebBrowser");
			this.WebBrowser.Name = "WebBrowser";
			// 
			// SuhVCSPayment
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.ControlBox = false;
			this.Controls.Add(this.WebBrowser);
			this.Controls.Add(this.OKButton);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SuhVCSPayment";
			this.ResumeLayout(false);

		}
		#endregion

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// ToUpper makes the title match ignore case. Any other title, including a page still
			// loading, leaves PaymentAccepted false, and the form closes either way.
			if (WebBrowser.DocumentTitle.ToUpper().Contains("APPROVED"))
				mPaymentAccepted = true;
			Close();
		}
    }


}
