/*
 * Runs one card transaction through a bank switch object loaded from DBServer and appends each
 * step's message to a status box. The Process button runs a normal transaction. The Manual button
 * first opens SuhSwitchManual, which gets this form and can set the PanNum, ExpDate and CVV
 * properties. Each step passes mSwitch by ref and overwrites the shared Response, and
 * doWriteStatus reads that result straight after the step. Success reports the switch's own result
 * after a full run.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using JalvaVel;

namespace WelroVex {
    /// <summary>
    /// Summary description for SuhBankSwitch.
    /// </summary>
    public class SuhBankSwitch : FormTemplate {
        /// <summary>
        /// Result of the latest step; each step overwrites it, so doWriteStatus must run before the
        /// next step.
        /// </summary>
        private BelraBex.Structs.ReturnMessage Response;
        /// <summary>
        /// Left at 0 by the parameterless constructor, which makes initialise return at once, so
        /// neither button sends anything.
        /// </summary>
        private int mTransactionType = 0;
        private decimal mAmount = 0;

        private BelraBex.SdhBankSwitch mSwitch;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.TextBox StatusTextBox;
        private System.Windows.Forms.Button ProcessButton;
        private System.Windows.Forms.Button ManualButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        public bool Success {
            get { return mSuccess; }
        }

        /// <summary>
        /// Starts true; a failed step sets it false, but a completed run ends by replacing it with
        /// the switch's SuccessfulTran, and a failed initialise leaves it unchanged.
        /// </summary>
        private bool mSuccess = true;

        public enum TenderTypeConsts {
            Manual = 30,
            CCard = 81
        }

        public SuhBankSwitch() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            if (!JalvaVel.SdlDB.Active) {
                return;
            }
            mSwitch = JalvaVel.SdlDB.DBServer.LoadBankSwitch();
        }

        public SuhBankSwitch(int transactionType, decimal Amount) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            if (!JalvaVel.SdlDB.Active) {
                return;
            }
            mTransactionType = transactionType;
            mAmount = Amount;
            mSwitch = JalvaVel.SdlDB.DBServer.LoadBankSwitch();
        }

        /// <summary>
        /// A failed initialise enables Close and shows the message without running any later step.
        /// </summary>
        private void initialise(Boolean manual) {
            if (mTransactionType <= 0) {
                return;
            }
            Response = JalvaVel.SdlDB.DBServer.InitialiseBankSwitch(ref mSwitch);
            if (Response.mSuccessfull) {
                writeStatus(manual, Response.mMessage);
            }
            else {
                CloseButton.Enabled = true;
                MessageBox.Show(this, Response.mMessage, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhBankSwitch));
            this.CloseButton = new System.Windows.Forms.Button();
            this.StatusTextBox = new System.Windows.Forms.TextBox();
            this.ProcessButton = new System.Windows.Forms.Button();
            this.ManualButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // StatusTextBox
            // 
            resources.ApplyResources(this.StatusTextBox, "StatusTextBox");
            this.StatusTextBox.Name = "StatusTextBox";
            this.StatusTextBox.ReadOnly = true;
            this.StatusTextBox.TabStop = false;
            // 
            // ProcessButton
            // 
            resources.ApplyResources(this.ProcessButton, "ProcessButton");
            this.ProcessButton.Name = "ProcessButton";
            this.ProcessButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // ManualButton
            // 
            resources.ApplyResources(this.ManualButton, "ManualButton");
            this.ManualButton.Name = "ManualButton";
            this.ManualButton.Click += new System.EventHandler(this.ManualButton_Click);
            // 
            // SuhBankSwitch
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.ManualButton);
            this.Controls.Add(this.ProcessButton);
            this.Controls.Add(this.StatusTextBox);
            this.Controls.Add(this.CloseButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhBankSwitch";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Appends the latest Response message either way and returns whether that step succeeded;
        /// a failure also clears mSuccess.
        /// </summary>
        private Boolean doWriteStatus() {
            Boolean writtenOK = Response.mSuccessfull;

            if (writtenOK) {
                StatusTextBox.Text += Response.mMessage;
                StatusTextBox.Refresh();
            }
            else {
                mSuccess = writtenOK;
                StatusTextBox.Text += Response.mMessage;
                StatusTextBox.Refresh();
            }
            return writtenOK;
        }
        /// <summary>
        /// The status box is reset to the initialise message, then every step runs in this fixed
        /// order whatever the earlier results; a failed step only adds a row of asterisks and blank
        /// lines before the next message.
        /// </summary>
        private void writeStatus(Boolean manualTransaction, string initMsg) {
            StatusTextBox.Text = initMsg;
            StatusTextBox.Refresh();
            Response = JalvaVel.SdlDB.DBServer.LoadMerchantDetails(ref mSwitch);
            if (!doWriteStatus()) {
                StatusTextBox.Text += "*************************\r\n\r\n";
            }

            Response = JalvaVel.SdlDB.DBServer.ConnectToMerchant(ref mSwitch);
            if (!doWriteStatus()) {
                StatusTextBox.Text += "*************************\r\n\r\n";
            }

            // A manual run sends the card number, expiry and CVV stored from the manual dialog.
            if (manualTransaction) {
                Response = JalvaVel.SdlDB.DBServer.SendManualTransaction(ref mSwitch, mTransactionType, mAmount, mPanNum, mExpDate, mCVV);
                if (!doWriteStatus()) {
                    StatusTextBox.Text += "*************************\r\n\r\n";
                }
            }
            else {
                Response = JalvaVel.SdlDB.DBServer.SendTransaction(ref mSwitch, mTransactionType, mAmount);
                if (!doWriteStatus()) {
                    StatusTextBox.Text += "*************************\r\n\r\n";
                }
            }
            Response = JalvaVel.SdlDB.DBServer.TransactionResponse(ref mSwitch);
            if (!doWriteStatus()) {
                StatusTextBox.Text += "*************************\r\n\r\n";
            }

            Response = JalvaVel.SdlDB.DBServer.SendConfirmation(ref mSwitch);
            if (!doWriteStatus()) {
                StatusTextBox.Text += "*************************\r\n\r\n";
            }

            Response = JalvaVel.SdlDB.DBServer.ConfirmationResponse(ref mSwitch);
            if (!doWriteStatus()) {
                StatusTextBox.Text += "*************************\r\n\r\n";
            }

            // SignOff runs twice, first with false and then with true.
            Response = JalvaVel.SdlDB.DBServer.SignOff(ref mSwitch, false);
            if (!doWriteStatus()) {
                StatusTextBox.Text += "*************************\r\n\r\n";
            }

            Response = JalvaVel.SdlDB.DBServer.SignOff(ref mSwitch, true);
            if (!doWriteStatus()) {
                StatusTextBox.Text += "*************************\r\n\r\n";
            }

            Response = JalvaVel.SdlDB.DBServer.Disconnect(ref mSwitch);
            if (!doWriteStatus()) {
                StatusTextBox.Text += "*************************\r\n\r\n";
            }
            // The switch's own flag replaces any failure recorded along the way.
            mSuccess = mSwitch.SuccessfulTran;
            CloseButton.Enabled = true;
        }

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void button1_Click(object sender, System.EventArgs e) {
            initialise(false);
        }
        private SuhSwitchManual mManualTran;
        private void ManualButton_Click(object sender, System.EventArgs e) {
            
            // The card fields are cleared first so values from an earlier attempt cannot be sent
            // again; if the dialog leaves no card number, nothing is sent.
            mPanNum = null;
            mExpDate = null;
            mCVV = null;
            mManualTran = new SuhSwitchManual(this);
            mManualTran.ShowDialog();
            if (string.IsNullOrEmpty(mPanNum)) {
                return;
            }
            
            initialise(true);
        }

        /// <summary>
        /// Card number written by the manual dialog through PanNum and read when the manual
        /// transaction is sent.
        /// </summary>
        private string mPanNum;
        public string PanNum {
            get { return mPanNum; }
            set { mPanNum = value; }
        }

        string mExpDate;
        public string ExpDate {
            get { return mExpDate; }
            set { mExpDate = value; }
        }

        private string mCVV;
        public string CVV {
	        get { return mCVV; }
	        set { mCVV = value; }
        }
    }
}
