/*
 * Shows a dialog that collects a cancellation reason, a sub-reason and two messages, and writes
 * them as codes into the caller's CancelRes. Both reason lists arrive as codes and are shown with
 * underscores turned to spaces and the "DECLINE REASON" prefix removed; getReason and getSubReason
 * rebuild the codes on OK. Each edit to the reason combos or the channel message reruns doCheck to
 * enable or disable OK, and OK checks again before writing. Cancel stays true unless OK succeeds,
 * so callers read Cancel first and read CancelRes only when it is false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    public class FennolioAirbnbReason : JalvaVel.FormTemplate
    {
        private Label ReasonLabel;
        private FennolioOkCancel FennolioOkCancel;
        private NoSelectButton buttonKeyboard;
        private ComboBox comboBoxReasons;
        private ComboBox comboBoxSubReasons;
        private Label labelReason;
        private Label labelSubReason;
        private TextBox TextBoxMessageChannel;
        private TextBox textBoxMessageGuest;
        private Label labelMessageChannel;
        private Label labelMessagetoGuest;

        private Container components;
        private string mDescriptionString = "";
        private bool mCancel = true;
        public bool Cancel => mCancel;

        /// <summary>
        /// The caller must assign this before OK is pressed, since OKButton_Click writes into its
        /// members and does not create it.
        /// </summary>
        public CancelChannelRes CancelRes { 
            get; 
            set; 
        }

        public FennolioAirbnbReason(string pDescriptionString, List<AirbnbCancelReason> pReasons)
        {
            InitializeComponent();
            // An empty description falls back to the default prompt; any other value, null
            // included, is used as given.
            if (pDescriptionString != "")
                mDescriptionString = pDescriptionString;
            else
                mDescriptionString = "Please fill in messages and select a reason and sub-reason";

            ReasonLabel.Text = mDescriptionString;
            populateCombos(pReasons);
            // The on-screen keyboard button is shown only when the running app is the custom kiosk
            // screen.
            buttonKeyboard.Visible = SdlDB.CurrentApp == FormVisType.Custom_Kiosk_Screen;
            // OK starts disabled and is enabled once the entries pass doCheck.
            FennolioOkCancel.OKButton.Enabled = false;
            // The guest message box gets no handler because it never affects whether OK is
            // allowed.
            this.comboBoxReasons.SelectedIndexChanged += new System.EventHandler(this.ReasonTextBox_TextChanged);
            this.comboBoxSubReasons.SelectedIndexChanged += new System.EventHandler(this.ReasonTextBox_TextChanged);
            this.TextBoxMessageChannel.TextChanged += new System.EventHandler(this.ReasonTextBox_TextChanged);

            // Enter and Escape press the OK and Cancel buttons of the button strip.
            this.AcceptButton = this.FennolioOkCancel.OKButton;
            this.CancelButton = this.FennolioOkCancel.CancelButton;

            this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OKButton_Click);
            this.FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.CancelCloseButton_Click);

            this.FennolioOkCancel.Changed = false;
        }

        /// <summary>
        /// The sub-reason combo gets the sub-reasons of every reason in one flat list, not only
        /// those of the selected reason. For example "DECLINE_REASON_HOST_OTHER" becomes "DECLINE
        /// REASON HOST OTHER" and then "HOST OTHER". A null or empty list leaves both combos empty,
        /// so no reason can be selected and OK can never be enabled.
        /// </summary>
        private void populateCombos(List<AirbnbCancelReason> pReasons)
        {
            this.comboBoxReasons.Items.Clear();
            this.comboBoxSubReasons.Items.Clear();
            if (!SdlCache.ListIsNullOrEmpty<AirbnbCancelReason>(pReasons))
            {
                for (int index = 0; index < pReasons.Count; ++index)
                {
                    string str = pReasons[index].Reason.Replace("_", " ");
                    this.comboBoxReasons.Items.Add(str = str.Replace("DECLINE REASON", "").Trim());
                    if (!SdlCache.ListIsNullOrEmpty<string>(pReasons[index].SubReasons))
                    {
                        for (int pSubIndex = 0; pSubIndex < pReasons[index].SubReasons.Count; ++pSubIndex)
                        {
                            string subReason = pReasons[index].SubReasons[pSubIndex].Replace("_", " ");
                            this.comboBoxSubReasons.Items.Add(subReason = subReason.Replace("DECLINE REASON", "").Trim());
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FennolioAirbnbReason));
            this.ReasonLabel = new Label();
            this.FennolioOkCancel = new FennolioOkCancel();
            this.buttonKeyboard = new NoSelectButton();
            this.comboBoxReasons = new ComboBox();
            this.comboBoxSubReasons = new ComboBox();
            this.labelReason = new Label();
            this.labelSubReason = new Label();
            this.TextBoxMessageChannel = new TextBox();
            this.textBoxMessageGuest = new TextBox();
            this.labelMessageChannel = new Label();
            this.labelMessagetoGuest = new Label();
            this.SuspendLayout();
            resources.ApplyResources(ReasonLabel, "ReasonLabel");
            this.ReasonLabel.Name = "ReasonLabel";
            resources.ApplyResources(FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            resources.ApplyResources(buttonKeyboard, "buttonKeyboard");
            this.buttonKeyboard.Name = "buttonKeyboard";
            this.buttonKeyboard.UseVisualStyleBackColor = true;
            this.buttonKeyboard.Click += new System.EventHandler(this.buttonKeyboard_Click);
            this.comboBoxReasons.FormattingEnabled = true;
            resources.ApplyResources(comboBoxReasons, "comboBoxReasons");
            this.comboBoxReasons.Name = "comboBoxReasons";
            this.comboBoxSubReasons.FormattingEnabled = true;
            resources.ApplyResources(comboBoxSubReasons, "comboBoxSubReasons");
            this.comboBoxSubReasons.Name = "comboBoxSubReasons";
            resources.ApplyResources(labelReason, "labelReason");
            this.labelReason.Name = "labelReason";
            resources.ApplyResources(labelSubReason, "labelSubReason");
            this.labelSubReason.Name = "labelSubReason";
            resources.ApplyResources(TextBoxMessageChannel, "TextBoxMessageChannel");
            this.TextBoxMessageChannel.Name = "TextBoxMessageChannel";
            resources.ApplyResources(textBoxMessageGuest, "textBoxMessageGuest");
            this.textBoxMessageGuest.Name = "textBoxMessageGuest";
            resources.ApplyResources(labelMessageChannel, "labelMessageChannel");
            this.labelMessageChannel.Name = "labelMessageChannel";
            resources.ApplyResources(labelMessagetoGuest, "labelMessagetoGuest");
            this.labelMessagetoGuest.Name = "labelMessagetoGuest";
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.labelMessagetoGuest);
            this.Controls.Add(this.labelMessageChannel);
            this.Controls.Add(this.textBoxMessageGuest);
            this.Controls.Add(this.TextBoxMessageChannel);
            this.Controls.Add(this.labelSubReason);
            this.Controls.Add(this.labelReason);
            this.Controls.Add(this.comboBoxSubReasons);
            this.Controls.Add(this.comboBoxReasons);
            this.Controls.Add(this.buttonKeyboard);
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.ReasonLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioAirbnbReason";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private bool doCheck()
        {
            // && binds tighter than ||, so this reads: a reason is selected, a sub-reason is
            // selected when one is required, and the channel message is non-empty when required.
            // The reason null test must stay first because both require methods call ToString on
            // the selected reason.
            if (this.comboBoxReasons.SelectedItem == null || this.requireSubReason() && this.comboBoxSubReasons.SelectedItem == null || this.requireAirbnbMessage() && string.IsNullOrEmpty(this.TextBoxMessageChannel.Text)) 
                return false;
            return true;
        }

        /// <summary>
        /// Rebuilds the code from the shown reason; the four codes listed need no sub-reason, and
        /// every other reason requires one.
        /// </summary>
        private bool requireSubReason()
        {
            string str = this.comboBoxReasons.SelectedItem.ToString().ToUpper();
            string reason = ("DECLINE_REASON_" + str.Replace(" ", "_"));
            if (reason == "DECLINE_REASON_HOST_BAD_REVIEWS_SPARSE_PROFILE" || reason == "DECLINE_REASON_COVID19_HOST" || reason == "DECLINE_REASON_HOST_GUEST_MUTUAL_CANCELLATION" || reason == "DECLINE_REASON_HOST_OTHER")
                return false;
            return true;

        }
        /// <summary>
        /// Only these three reasons require a message to the channel; whitespace counts as filled
        /// because doCheck tests IsNullOrEmpty.
        /// </summary>
        private bool requireAirbnbMessage()
        {
            string str = this.comboBoxReasons.SelectedItem.ToString().ToUpper();
            string reason = ("DECLINE_REASON_" + str.Replace(" ", "_"));
            if (reason == "DECLINE_REASON_HOST_BAD_REVIEWS_SPARSE_PROFILE" || reason == "DECLINE_REASON_HOST_UNAUTHORIZED_PARTY" || reason == "DECLINE_REASON_HOST_OTHER")
                return true;
            return false;
        }

        private void ReasonTextBox_TextChanged(object sender, EventArgs e) => this.FennolioOkCancel.OKButton.Enabled = this.doCheck();

        private void OKButton_Click()
        {
            if (this.doCheck())
            {
                // The rebuilt codes and trimmed messages are stored before Close so the caller can
                // read them once the dialog returns.
                this.mCancel = false;
                this.CancelRes.CancelReason = this.getReason();
                this.CancelRes.CancelSubReason = this.getSubReason();
                this.CancelRes.MessageToChannel = this.TextBoxMessageChannel.Text.Trim();
                this.CancelRes.MessageToGuest = this.textBoxMessageGuest.Text.Trim();
                this.Close();
            }
            else
            {
                // When the entries fall short, focus goes to the reason combo if none is chosen,
                // otherwise to the sub-reason combo.
                MessageBox.Show(this, SdlResources.getValue("strEntReason"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                if (this.comboBoxReasons.SelectedItem == null)
                    this.comboBoxReasons.Focus();
                else
                    this.comboBoxSubReasons.Focus();
            }
        }

        /// <summary>
        /// The returned code starts "DECLINE_REASON_" and uses underscores throughout.
        /// "HOST OTHER" becomes "DECLINE_REASON_HOST_OTHER", the same as the code that
        /// requireSubReason builds.
        /// </summary>
        private string getReason()
        {
            string reason = this.comboBoxReasons.SelectedItem.ToString();
            return "DECLINE_REASON_" + reason.Replace(" ", "_").ToUpper();
        }

        private string getSubReason()
        {
            // Returns an empty string when no sub-reason is selected, which doCheck allows for
            // reasons that don't require one.
            if (this.comboBoxSubReasons.SelectedItem == null)
                return "";
            string subReason = this.comboBoxSubReasons.SelectedItem.ToString();
            return "DECLINE_REASON_" + subReason.Replace(" ", "_").ToUpper();
        }

        private void CancelCloseButton_Click()
        {
            this.mCancel = true;
            this.Close();
        }

        private void buttonKeyboard_Click(object sender, EventArgs e)
        {
            // A positive process ID is taken to mean the keyboard is open, so the button toggles
            // it.
            if (FennolioKeyboard.mProcessID > 0)
            {
                FennolioKeyboard.HideWindowsKeyboard();
            }
            else
            {
                FennolioKeyboard.ShowWindowsKeyboard();
            }
        }
    }
}
