/*
 * Lets the user set up six automated correspondence rules. Each rule has an active flag, an SMS
 * flag with message text and a document flag with a file name, and rules 2 to 6 also have a day
 * count. The constructor loads the saved entries into SdlCache.AutomateCorrespondence and copies
 * them onto the controls; message text and document names live in the Tag of each rule's Message
 * and Browse buttons. The click handlers edit those Tags in a message dialog or a file dialog. OK
 * rebuilds the cache list from the controls, checks it with doChecks, then saves the venue and the
 * entries, and closes only if the entry save reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;


namespace WelroVex {
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhAutomateCorrespondence : FormTemplate {
        /// <summary>
        /// Field initializers run before the constructor body, so the active venue is fetched even
        /// when the database is inactive. OK_Clicked later changes this object and saves it by ref.
        /// </summary>
        SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();

        public SuhAutomateCorrespondence() {
            InitializeComponent();

            // Only use if DB is active.
            if (!SdlDB.Active) {
                // Returning here leaves the OK and Cancel delegates unattached and the controls at
                // their designer defaults, so OK_Clicked can never run on an inactive database.
                return;
            }
            this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OK_Clicked);
            this.FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.Cancel_Clicked);
            // Enter and Escape on the form now act through the FennolioOkCancel buttons, which
            // call OK_Clicked and Cancel_Clicked.
            this.AcceptButton = this.FennolioOkCancel.OKButton;
            this.CancelButton = this.FennolioOkCancel.CancelButton;

            // Only the value boxes for rules 2 to 5 go through FennolioValidateText. The box for
            // rule 6 is checked only later, by getValue and doChecks.
            FennolioValidateText.initialise(this.textBoxValue2, 3, @"0-9", false);
            FennolioValidateText.initialise(this.textBoxValue3, 3, @"0-9", false);
            FennolioValidateText.initialise(this.textBoxValue4, 3, @"0-9", false);
            FennolioValidateText.initialise(this.textBoxValue5, 3, @"0-9", false);

            // The loaded list replaces the cache. OK_Clicked replaces it again with values read
            // from the controls.
            SdlCache.AutomateCorrespondence = SdlDB.DBServer.LoadAutomateEntries();
            buttonEmailMessage.Tag = mActiveVenue.AutomatedEmailMessage;

            // Rules map to list positions: index 0 is rule 1, which has no value box, and indexes
            // 1 to 4 are rules 2 to 5.
            if ((SdlCache.AutomateCorrespondence != null) && (SdlCache.AutomateCorrespondence.Count > 0)) {
                this.checkBoxRule1.Checked = SdlCache.AutomateCorrespondence[0].Active;
                this.checkBoxSMS1.Checked = SdlCache.AutomateCorrespondence[0].SendSMS;
                this.checkBoxDOC1.Checked = SdlCache.AutomateCorrespondence[0].SendDOC;
                this.buttonMessage1.Tag = SdlCache.AutomateCorrespondence[0].SMSText;
                this.buttonDOC1.Tag = SdlCache.AutomateCorrespondence[0].DOCName;

                this.checkBoxRule2.Checked = SdlCache.AutomateCorrespondence[1].Active;
                this.checkBoxSMS2.Checked = SdlCache.AutomateCorrespondence[1].SendSMS;
                this.checkBoxDOC2.Checked = SdlCache.AutomateCorrespondence[1].SendDOC;
                this.buttonMessage2.Tag = SdlCache.AutomateCorrespondence[1].SMSText;
                this.buttonDOC2.Tag = SdlCache.AutomateCorrespondence[1].DOCName;
                this.textBoxValue2.Text = SdlCache.AutomateCorrespondence[1].RuleValue.ToString();

                this.checkBoxRule3.Checked = SdlCache.AutomateCorrespondence[2].Active;
                this.checkBoxSMS3.Checked = SdlCache.AutomateCorrespondence[2].SendSMS;
                this.checkBoxDOC3.Checked = SdlCache.AutomateCorrespondence[2].SendDOC;
                this.buttonMessage3.Tag = SdlCache.AutomateCorrespondence[2].SMSText;
                this.buttonDOC3.Tag = SdlCache.AutomateCorrespondence[2].DOCName;
                this.textBoxValue3.Text = SdlCache.AutomateCorrespondence[2].RuleValue.ToString();

                this.checkBoxRule4.Checked = SdlCache.AutomateCorrespondence[3].Active;
                this.checkBoxSMS4.Checked = SdlCache.AutomateCorrespondence[3].SendSMS;
                this.checkBoxDOC4.Checked = SdlCache.AutomateCorrespondence[3].SendDOC;
                this.buttonMessage4.Tag = SdlCache.AutomateCorrespondence[3].SMSText;
                this.buttonDOC4.Tag = SdlCache.AutomateCorrespondence[3].DOCName;
                this.textBoxValue4.Text = SdlCache.AutomateCorrespondence[3].RuleValue.ToString();

                this.checkBoxRule5.Checked = SdlCache.AutomateCorrespondence[4].Active;
                this.checkBoxSMS5.Checked = SdlCache.AutomateCorrespondence[4].SendSMS;
                this.checkBoxDOC5.Checked = SdlCache.AutomateCorrespondence[4].SendDOC;
                this.buttonMessage5.Tag = SdlCache.AutomateCorrespondence[4].SMSText;
                this.buttonDOC5.Tag = SdlCache.AutomateCorrespondence[4].DOCName;
                this.textBoxValue5.Text = SdlCache.AutomateCorrespondence[4].RuleValue.ToString();

                // A sixth entry is optional, so a list with five entries still loads. Rule 6 then
                // keeps its designer defaults, including the value "1".
                if (SdlCache.AutomateCorrespondence.Count > 5) {
                    this.checkBoxRule6.Checked = SdlCache.AutomateCorrespondence[5].Active;
                    this.checkBoxSMS6.Checked = SdlCache.AutomateCorrespondence[5].SendSMS;
                    this.checkBoxDOC6.Checked = SdlCache.AutomateCorrespondence[5].SendDOC;
                    this.buttonMessage6.Tag = SdlCache.AutomateCorrespondence[5].SMSText;
                    this.buttonDOC6.Tag = SdlCache.AutomateCorrespondence[5].DOCName;
                    this.textBoxValue6.Text = SdlCache.AutomateCorrespondence[5].RuleValue.ToString();
                }
            }
        }

        /// <summary>
        /// Turns a value box into a day count, returning 0 when the text is empty or when
        /// Convert.ToInt32 throws. For example, "7" gives 7, while "" and "abc" both give 0. A 0 on
        /// an active rule 2 to 6 is then rejected by doChecks.
        /// </summary>
        int getValue(TextBox pSource) {
            try {
                if (string.IsNullOrEmpty(pSource.Text))
                    return 0;

                return Convert.ToInt32(pSource.Text);
            }
            catch {
                return 0;
            }
        }


        private void OK_Clicked() {
            // The cache is replaced before validation. If doChecks fails, the cache still holds
            // the edited but unsaved values.
            SdlCache.AutomateCorrespondence = new List<BelraBex.Structs.AutomateEntry>();
            BelraBex.Structs.AutomateEntry lAutomateEntry;

            // Resetting to default before each rule keeps fields from the previous rule from
            // carrying over into this struct.
            lAutomateEntry = default(BelraBex.Structs.AutomateEntry);
            lAutomateEntry.Active = checkBoxRule1.Checked;
            lAutomateEntry.SendSMS = checkBoxSMS1.Checked;
            lAutomateEntry.SendDOC = checkBoxDOC1.Checked;
            // A null Tag is stored as "", so doChecks' IsNullOrEmpty test reports a rule whose
            // message was never set.
            lAutomateEntry.SMSText = (buttonMessage1.Tag == null) ? "" : buttonMessage1.Tag.ToString();
            lAutomateEntry.DOCName = (buttonDOC1.Tag == null) ? "" : buttonDOC1.Tag.ToString();
            // Rule 1 always stores 0. doChecks skips the value test for index 0, so this 0 is
            // never reported.
            lAutomateEntry.RuleValue = 0;
            SdlCache.AutomateCorrespondence.Add(lAutomateEntry);

            lAutomateEntry = default(BelraBex.Structs.AutomateEntry);
            lAutomateEntry.Active = checkBoxRule2.Checked;
            lAutomateEntry.SendSMS = checkBoxSMS2.Checked;
            lAutomateEntry.SendDOC = checkBoxDOC2.Checked;
            lAutomateEntry.SMSText = (buttonMessage2.Tag == null) ? "" : buttonMessage2.Tag.ToString();
            lAutomateEntry.DOCName = (buttonDOC2.Tag == null) ? "" : buttonDOC2.Tag.ToString();
            lAutomateEntry.RuleValue = getValue(textBoxValue2);
            SdlCache.AutomateCorrespondence.Add(lAutomateEntry);

            lAutomateEntry = default(BelraBex.Structs.AutomateEntry);
            lAutomateEntry.Active = checkBoxRule3.Checked;
            lAutomateEntry.SendSMS = checkBoxSMS3.Checked;
            lAutomateEntry.SendDOC = checkBoxDOC3.Checked;
            lAutomateEntry.SMSText = (buttonMessage3.Tag == null) ? "" : buttonMessage3.Tag.ToString();
            lAutomateEntry.DOCName = (buttonDOC3.Tag == null) ? "" : buttonDOC3.Tag.ToString();
            lAutomateEntry.RuleValue = getValue(textBoxValue3);
            SdlCache.AutomateCorrespondence.Add(lAutomateEntry);

            lAutomateEntry = default(BelraBex.Structs.AutomateEntry);
            lAutomateEntry.Active = checkBoxRule4.Checked;
            lAutomateEntry.SendSMS = checkBoxSMS4.Checked;
            lAutomateEntry.SendDOC = checkBoxDOC4.Checked;
            lAutomateEntry.SMSText = (buttonMessage4.Tag == null) ? "" : buttonMessage4.Tag.ToString();
            lAutomateEntry.DOCName = (buttonDOC4.Tag == null) ? "" : buttonDOC4.Tag.ToString();
            lAutomateEntry.RuleValue = getValue(textBoxValue4);
            SdlCache.AutomateCorrespondence.Add(lAutomateEntry);

            lAutomateEntry = default(BelraBex.Structs.AutomateEntry);
            lAutomateEntry.Active = checkBoxRule5.Checked;
            lAutomateEntry.SendSMS = checkBoxSMS5.Checked;
            lAutomateEntry.SendDOC = checkBoxDOC5.Checked;
            lAutomateEntry.SMSText = (buttonMessage5.Tag == null) ? "" : buttonMessage5.Tag.ToString();
            lAutomateEntry.DOCName = (buttonDOC5.Tag == null) ? "" : buttonDOC5.Tag.ToString();
            lAutomateEntry.RuleValue = getValue(textBoxValue5);
            SdlCache.AutomateCorrespondence.Add(lAutomateEntry);

            lAutomateEntry = default(BelraBex.Structs.AutomateEntry);
            lAutomateEntry.Active = checkBoxRule6.Checked;
            lAutomateEntry.SendSMS = checkBoxSMS6.Checked;
            lAutomateEntry.SendDOC = checkBoxDOC6.Checked;
            lAutomateEntry.SMSText = (buttonMessage6.Tag == null) ? "" : buttonMessage6.Tag.ToString();
            lAutomateEntry.DOCName = (buttonDOC6.Tag == null) ? "" : buttonDOC6.Tag.ToString();
            lAutomateEntry.RuleValue = getValue(textBoxValue6);
            SdlCache.AutomateCorrespondence.Add(lAutomateEntry);

            // On failure the form stays open. doChecks has already shown a warning and opened the
            // editor for the missing item.
            if (!doChecks())
                return;

            mActiveVenue.AutomatedEmailMessage = (this.buttonEmailMessage.Tag == null) ? "" : this.buttonEmailMessage.Tag.ToString();
            // If any SMS box is ticked while the venue does not allow the SMS web service, the
            // user is warned and the flag is switched on, so the venue saved below allows it.
            if (!mActiveVenue.AllowSMSWebservice) {
                if (checkBoxSMS1.Checked || checkBoxSMS2.Checked || checkBoxSMS3.Checked || checkBoxSMS4.Checked || checkBoxSMS5.Checked || checkBoxSMS6.Checked) {
                    MessageBox.Show(this, SdlResources.getValue("strWarning") + "\n\n" +
                                          SdlResources.getValue("strSmsMsg") + "\n\n" +
                                          SdlResources.getValue("strNoAction"),
                                          SdlResources.getValue("strSmsStatus"), MessageBoxButtons.OK,
                                          MessageBoxIcon.Warning);
                    mActiveVenue.AllowSMSWebservice = true;
                }
            }
            // The venue is saved before the entries. It stays saved even when SaveAutomateEntries
            // fails and the form stays open.
            SdlDB.DBServer.SaveVenueInfo(ref mActiveVenue);

            if (SdlDB.DBServer.SaveAutomateEntries(SdlCache.AutomateCorrespondence))
                this.Close();
        }

        /// <summary>
        /// Walks the cached entries in order and stops at the first fault in an active rule. For
        /// each rule it tests the SMS text, then the document, then the day value. A null or empty
        /// list, or any exception, gives false. For example, if rule 3 is active with SMS ticked
        /// and empty text, it warns "rule 3" and calls selectMessage(3), which clicks
        /// buttonMessage3.
        /// </summary>
        bool doChecks() {
            try {
                if (SdlCache.AutomateCorrespondence == null)
                    return false;

                if (SdlCache.AutomateCorrespondence.Count <= 0)
                    return false;

                for (int i = 0; i < SdlCache.AutomateCorrespondence.Count; i++) {
                    if (SdlCache.AutomateCorrespondence[i].Active) {
                        if (SdlCache.AutomateCorrespondence[i].SendSMS) {
                            if (string.IsNullOrEmpty(SdlCache.AutomateCorrespondence[i].SMSText)) {
                                System.Windows.Forms.MessageBox.Show(this, "Please enter a message for rule " + (i + 1).ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                selectMessage(i + 1);
                                return false;
                            }
                        }

                        if (SdlCache.AutomateCorrespondence[i].SendDOC) {
                            if (string.IsNullOrEmpty(SdlCache.AutomateCorrespondence[i].DOCName)) {
                                System.Windows.Forms.MessageBox.Show(this, "Please select a document for rule " + (i + 1).ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                selectDoc(i + 1);
                                return false;
                            }
                        }

                        // Index 0 is rule 1, which has no value box, so it is exempt from the
                        // positive-value rule.
                        if (i > 0) {
                            if (SdlCache.AutomateCorrespondence[i].RuleValue <= 0) {
                                System.Windows.Forms.MessageBox.Show(this, "Please enter a value for rule " + (i + 1).ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                selectValue(i + 1);
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex) {
               // The exception text is shown and control falls through to return false, so nothing
               // is saved.
               System.Windows.Forms.MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return false;
        }

        private void Cancel_Clicked(){
            this.Close();
        }

        /// <summary>
        /// pRule is a rule number, that is, the list index plus one. Any number outside 1 to 6 is
        /// ignored. PerformClick runs buttonMessage_Click, so the message editor opens at once.
        /// </summary>
        void selectMessage(int pRule) {
            switch (pRule) {
                case 1: buttonMessage1.PerformClick(); break;
                case 2: buttonMessage2.PerformClick(); break;
                case 3: buttonMessage3.PerformClick(); break;
                case 4: buttonMessage4.PerformClick(); break;
                case 5: buttonMessage5.PerformClick(); break;
                case 6: buttonMessage6.PerformClick(); break;
            }
        }

        /// <summary>
        /// Same mapping as selectMessage. PerformClick runs buttonDOC_Click and opens the file
        /// dialog for that rule.
        /// </summary>
        void selectDoc(int pRule) {
            switch (pRule) {
                case 1: buttonDOC1.PerformClick(); break;
                case 2: buttonDOC2.PerformClick(); break;
                case 3: buttonDOC3.PerformClick(); break;
                case 4: buttonDOC4.PerformClick(); break;
                case 5: buttonDOC5.PerformClick(); break;
                case 6: buttonDOC6.PerformClick(); break;
            }
        }

        /// <summary>
        /// There is no case 1 because rule 1 has no value box, and doChecks never asks for it.
        /// Selecting all the text lets the user type over the bad value.
        /// </summary>
        void selectValue(int pRule) {
            switch (pRule) {
                case 2: textBoxValue2.Focus(); textBoxValue2.SelectAll(); break;
                case 3: textBoxValue3.Focus(); textBoxValue3.SelectAll(); break;
                case 4: textBoxValue4.Focus(); textBoxValue4.SelectAll(); break;
                case 5: textBoxValue5.Focus(); textBoxValue5.SelectAll(); break;
                case 6: textBoxValue6.Focus(); textBoxValue6.SelectAll(); break;
            }
        }
        /// <summary>
        /// Shared by all six Message buttons. The sender's Tag seeds the editor, and MessageText is
        /// written back to that Tag however the dialog was closed.
        /// </summary>
        private void buttonMessage_Click(object sender, EventArgs e) {
            Button buttonClicked = (Button)sender;
            SuhSMSMessage pMessageBox = new SuhSMSMessage(((buttonClicked.Tag == null) ? "" : buttonClicked.Tag.ToString()),true);
            pMessageBox.ShowDialog(this);
            ((Button)sender).Tag = pMessageBox.MessageText;
        }

        /// <summary>
        /// Shared by all six Browse buttons. Only SafeFileName, the name without its folder, is
        /// stored, and the dialog opens in the report path. The Tag changes only when SafeFileName
        /// is non-empty; the dialog's result is not checked.
        /// </summary>
        private void buttonDOC_Click(object sender, EventArgs e) {
            Button buttonClicked = (Button)sender;

            openFileDialog.Title = "Select an document file.";
            openFileDialog.Filter = "All document files (*.doc;*.docx)|*.doc;*.docx";
            openFileDialog.FileName = ((buttonClicked.Tag == null) ? "" : buttonClicked.Tag.ToString());
            openFileDialog.InitialDirectory = SdlCache.GetReportPath();
            openFileDialog.ShowDialog();
            if (!string.IsNullOrEmpty(openFileDialog.SafeFileName)) {
                ((Button)sender).Tag = openFileDialog.SafeFileName;
            }
        }

        /// <summary>
        /// The editor is seeded from the venue's saved message, not from this button's Tag.
        /// Reopening it before OK therefore shows the saved text, and OK_Clicked copies the Tag
        /// back to the venue.
        /// </summary>
        private void buttonEmailMessage_Click(object sender, EventArgs e) {
            Button buttonClicked = (Button)sender;
            SuhSMSMessage pMessageBox = new SuhSMSMessage(mActiveVenue.AutomatedEmailMessage, false);
            pMessageBox.ShowDialog(this);
            ((Button)sender).Tag = pMessageBox.MessageText;
        }
    }
}
