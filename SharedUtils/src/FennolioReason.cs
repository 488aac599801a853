/*
 * Collects a free-text reason from the user. The constructor sets the prompt, hooks the OK and
 * Cancel delegates of the shared button strip and leaves OK disabled until the typed text passes
 * checkReason. After the form closes, the caller reads Cancel and ReasonString; Cancel stays true
 * unless OK accepted a reason.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using Brush = System.Drawing.Brush;

namespace SharedUtils {
	/// <summary>
	///  FennolioReason description.
	/// </summary>
	public class FennolioReason : FormTemplate {
		// local vars
		string mReasonString = "";
		string mDescriptionString = "";
		/// <summary>
		/// Starts true, so any close that does not come through an accepted OK reports a cancel.
		/// </summary>
		bool mCancel = true;
		public string ReasonString {
			get {
				return mReasonString;
			}
		}
		public bool Cancel {
			get {
				return mCancel;
			}
		}
		private Label ReasonLabel;
		private TextBox ReasonTextBox;
        private FennolioOkCancel FennolioOkCancel;
        private NoSelectButton buttonKeyboard;
        private IContainer components;

		public FennolioReason(string pDescriptionString) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Passes the ChangeReason column length from SdlCache and a comma-separated list of
			// permitted characters to the shared validator for this box.
			FennolioValidateText.initialise(ReasonTextBox, JalvaVel.SdlCache.UIColumnLength("SdTransactions", "ChangeReason"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);

			if (pDescriptionString != "") {
				mDescriptionString = pDescriptionString;
			} else {
				mDescriptionString = "Please enter a reason";
			}
			ReasonLabel.Text = mDescriptionString;
            // The on-screen keyboard button is shown only when the running app is Pos.
            this.buttonKeyboard.Visible = JalvaVel.SdlDB.CurrentApp == SdlDB.SdlApps.Pos;

            // buttons
            this.FennolioOkCancel.OKButton.Enabled = false;
            // Enter and Escape map to the strip's buttons; Enter has no effect while OK is still
            // disabled.
            this.AcceptButton = FennolioOkCancel.OKButton;
            this.CancelButton = FennolioOkCancel.CancelButton;
            this.FennolioOkCancel.mOKFunc += OKButton_Click;
            this.FennolioOkCancel.mCancelFunc += CancelCloseButton_Click;
            this.FennolioOkCancel.Changed = false;

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FennolioReason));
            this.ReasonLabel = new System.Windows.Forms.Label();
            this.ReasonTextBox = new System.Windows.Forms.TextBox();
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.buttonKeyboard = new SharedUtils.NoSelectButton();
            this.SuspendLayout();
            // 
            // ReasonLabel
            // 
            resources.ApplyResources(this.ReasonLabel, "ReasonLabel");
            this.ReasonLabel.Name = "ReasonLabel";
            // 
            // ReasonTextBox
            // 
            resources.ApplyResources(this.ReasonTextBox, "ReasonTextBox");
            this.ReasonTextBox.Name = "ReasonTextBox";
            this.ReasonTextBox.TextChanged += new System.EventHandler(this.ReasonTextBox_TextChanged);
            // 
            // FennolioOkCancel
            // 
            resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // buttonKeyboard
            // 
            resources.ApplyResources(this.buttonKeyboard, "buttonKeyboard");
            this.buttonKeyboard.Name = "buttonKeyboard";
            this.buttonKeyboard.UseVisualStyleBackColor = true;
            this.buttonKeyboard.Click += new System.EventHandler(this.buttonKeyboard_Click);
            // 
            // FennolioReason
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.buttonKeyboard);
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.ReasonTextBox);
            this.Controls.Add(this.ReasonLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioReason";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// With doTrims, outer whitespace and every CR and LF are removed before the length test.
		/// Each Text assignment raises TextChanged, which re-evaluates the OK button. Example: "
		/// abc  " (7 chars) enables OK, but pressing OK trims it to "abc" (3 chars), so the check
		/// fails.
		/// </summary>
		private bool checkReason(bool doTrims) {
			if (doTrims) {
				ReasonTextBox.Text = ReasonTextBox.Text.Trim();
				ReasonTextBox.Text = ReasonTextBox.Text.Replace("\n", "");
				ReasonTextBox.Text = ReasonTextBox.Text.Replace("\r", "");
			}
			return (ReasonTextBox.Text.Length > 5);   // must have more than 5 chars
		}

		private void ReasonTextBox_TextChanged(object sender, EventArgs e) {
            this.FennolioOkCancel.OKButton.Enabled = checkReason(false);
		}

		/// <summary>
		/// Re-checks with trimming so that only cleaned text is stored; on failure the form stays
		/// open and focus returns to the box.
		/// </summary>
		private void OKButton_Click() {
			if (checkReason(true)) {
				mCancel = false;
				mReasonString = ReasonTextBox.Text;
				Close();
			} else {
				MessageBox.Show(this, SdlResources.getValue("strEntReason"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				ReasonTextBox.Focus();
			}
		}

		private void CancelCloseButton_Click() {
			mCancel = true;
			Close();
		}

        private void buttonKeyboard_Click(object sender, EventArgs e)
        {
            // A positive process id is taken to mean the keyboard is open, so the button toggles
            // it.
            if (FennolioKeyboard.mProcessID > 0)
                FennolioKeyboard.HideWindowsKeyboard();
            else
                FennolioKeyboard.ShowWindowsKeyboard();
        }
    }
}
