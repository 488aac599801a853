/*
 * A modal entry dialog whose FormType picks one input: an amount with an optional percentage and
 * tip recipient, a bare amount, a quantity or covers count, a tab name, or an amount read from a
 * serial scale. The constructor runs initialise, which lays out and hides controls for the mode,
 * subscribes to the on-screen numpad's static event and fills the tip recipient combo box. Numpad
 * presses go to whichever text box activateTextBox last chose, held in mTextBox. For ScaleAmount
 * the caller assigns mSerialPort and calls startListening; readings arrive on the port's thread
 * and reach the UI through BeginInvoke. Callers read the value properties and check AddClicked to
 * tell OK from Close.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Collections.Generic;
using System.Linq;
using JalvaVel;
using Elegant.Ui;
using SharedUtils;
using BelraBex;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhAmountTendered : FormTemplate
    {
        /// <summary>
        /// Selects which controls initialise keeps; AmountAndPercentage keeps the amount,
        /// percentage and tip recipient fields.
        /// </summary>
        public enum FormType { AmountAndPercentage, Amount, Qty, Covers, TableName, ScaleAmount }

        #region Declarations
        
        /// <summary>
        /// Target of numpad presses, assigned only by activateTextBox.
        /// </summary>
        TextBox mTextBox;
        FormType mFormType;
        /// <summary>
        /// Public so the caller can assign the scale's port before startListening opens it.
        /// </summary>
        public SerialPort mSerialPort;
        /// <summary>
        /// Multiplier applied to each scale reading; with the default of 0 every reading becomes
        /// 0.00.
        /// </summary>
        decimal mUnitPrice;
        List<SdhTransaction> mTranArray;
        bool mIsFloat;
        /// <summary>
        /// While true, the next numpad press on a non-amount box replaces its text instead of
        /// appending; it is cleared after that press and never set back here, and it is shared by
        /// all boxes.
        /// </summary>
        bool mOverrideValue = true;
        /// <summary>
        /// Last formatted scale amount, written on the serial thread and copied into textBoxAmount
        /// by DisplayText; it keeps the previous value when a line yields no usable reading.
        /// </summary>
        string mDataReceived = string.Empty;
        List<FennolioUsersComboBox.UserStruct> mCachedUsers = new List<FennolioUsersComboBox.UserStruct>();

        public List<SdhTransaction> TranArray
        {
            get { return mTranArray; }
            set { }
        }
        /// <summary>
        /// Parsed at read time; empty or unparsable text gives 0.
        /// </summary>
        public decimal Amount
        {
            get { return getAmount(textBoxAmount); }
        }
        /// <summary>
        /// -1 when nothing is selected or the selected entry has no positive user id, as with
        /// &lt;None&gt; and staff account entries.
        /// </summary>
        public int TipUserID
        {
            get { return getTipUserID(); }
            set { }
        }
        /// <summary>
        /// Positive only for entries built from staff accounts; user entries and &lt;None&gt; give
        /// -1.
        /// </summary>
        public int TipAccountID
        {
            get { return getTipAccountID(); }
            set { }
        }
        public decimal Percentage
        {
            get { return getAmount(textBoxPercentage); }
            // Writing the text raises textBoxPercentage_TextChanged, so in AmountAndPercentage
            // mode a positive value resets the amount to 0.00.
            set
            {
                textBoxPercentage.Text = value.ToString();
            }
        }
        public string TableName
        {
            get { return getName(textBoxName); }
        }
        /// <summary>
        /// Set true only by buttonOK_Click.
        /// </summary>
        public bool AddClicked { get; set; }

        #endregion
        
        #region Functions
        public SuhAmountTendered(string pText, FormType pFormType, decimal pUnitPrice = 0, bool pIsFloat = false)
        {
            // Must run before initialise, which moves and hides the designer's controls.
            InitializeComponent();

            mIsFloat = pIsFloat;

            this.Text = pText;
            mUnitPrice = pUnitPrice;
            initialise(pFormType);
        }
        void initialise(FormType pFormType)
        {
            // When the database is inactive the layout, numpad subscription, validation and combo
            // loading are all skipped, and mFormType keeps its default of AmountAndPercentage.
            if (SdlDB.Active == false)
                return;

            mFormType = pFormType;

            // Qty and Covers reuse the percentage box as the only input, relabelled and moved up
            // to the amount box's row.
            if (mFormType == FormType.Qty || mFormType == FormType.Covers)
            {
                if (mFormType == FormType.Qty)
                    labelPercentage.Text = "Qty :";
                else
                    labelPercentage.Text = "Covers :";
                this.GratuityLbl.Visible = TipUsersComboBox.Visible = labelName.Visible = textBoxName.Visible = labelAmount.Visible = textBoxAmount.Visible = false;
                this.fennolioKeyboardNumpad.Location = new Point(12, 44);
                this.buttonOK.Location = new Point(12, 320);
                this.buttonClose.Location = new Point(137, 320);

                this.Size = new Size(249, 410);
                this.labelPercentage.Top = this.labelAmount.Top;
                this.textBoxPercentage.Top = this.textBoxAmount.Top;
            }
            else if (mFormType == FormType.Amount)
            {
                this.GratuityLbl.Visible = TipUsersComboBox.Visible = labelName.Visible = textBoxName.Visible = labelPercentage.Visible = textBoxPercentage.Visible = false;
                this.fennolioKeyboardNumpad.Location = new Point(12, 44);
                this.buttonOK.Location = new Point(12, 320);
                this.buttonClose.Location = new Point(137, 320);

                this.Size = new Size(249, 410);

            }
            else if (mFormType == FormType.ScaleAmount)
            {
                // The numpad is hidden too, since the value comes from the scale, and the form
                // shrinks to the amount row and buttons.
                this.GratuityLbl.Visible = TipUsersComboBox.Visible = labelName.Visible = textBoxName.Visible = labelPercentage.Visible = this.fennolioKeyboardNumpad.Visible = textBoxPercentage.Visible = false;
                this.fennolioKeyboardNumpad.Location = new Point(12, 44);
                this.buttonOK.Location = new Point(12, 44);
                this.buttonClose.Location = new Point(137, 44);
                this.Size = new Size(249, 134);
            }
            else if (mFormType == FormType.TableName)
            {
                // Only the name box remains, moved to the amount row and activated so numpad
                // presses go to it from the start.
                this.GratuityLbl.Visible = TipUsersComboBox.Visible = labelPercentage.Visible = textBoxPercentage.Visible = labelAmount.Visible = textBoxAmount.Visible = false;
                this.fennolioKeyboardNumpad.Location = new Point(12, 44);
                this.buttonOK.Location = new Point(12, 320);
                this.buttonClose.Location = new Point(137, 320);

                this.Size = new Size(249, 410);
                this.labelName.Top = this.labelAmount.Top;
                this.textBoxName.Top = this.textBoxAmount.Top;
                activateTextBox(textBoxName);
                textBoxName.Select();
            }
            // Second layout pass: AmountAndPercentage gets the taller layout with the tip combo on
            // the name row; the other non-scale modes are sized to 249x410.
            if (mFormType != FormType.ScaleAmount)
            {
                if (mFormType == FormType.AmountAndPercentage)
                {
                    this.GratuityLbl.Location = new Point(0, 80);
                    this.fennolioKeyboardNumpad.Location = new Point(12, 118);
                    this.buttonOK.Location = new Point(12, 400);
                    this.buttonClose.Location = new Point(140, 400);
                    TipUsersComboBox.Location = new Point(103, 80);
                    TipUsersComboBox.Size = new Size(130, 10);
                    this.Size = new Size(249, 500);
                    this.TipUsersComboBox.Top = textBoxName.Top;
                    this.textBoxName.Visible = this.labelName.Visible = false;
                    // A caption of exactly "Discount" hides the tip recipient combo and its label.
                    if (this.Text == "Discount")
                    {
                        TipUsersComboBox.Visible = false;
                        this.GratuityLbl.Visible = TipUsersComboBox.Visible = false;
                    }
                }
                else
                {
                    this.Size = new Size(249, 410);
                }
            }
            // The handler is attached to a static event, so it is detached again when the form
            // closes.
            SharedUtils.FennolioKeyboard.callerButtonClicked += new FennolioKeyboard.ButtonClicked(FennolioKeyboard_callerButtonClicked);
            // A new delegate with the same target and method compares equal, so this removes the
            // subscription added on the line above.
            this.FormClosed += (s, e) => SharedUtils.FennolioKeyboard.callerButtonClicked -= new FennolioKeyboard.ButtonClicked(FennolioKeyboard_callerButtonClicked);

            // Both boxes take their length limit from the Amount column of SdTransactions; the
            // amount box also accepts ',' and '.', the percentage box digits only.
            FennolioValidateText.initialise(this.textBoxAmount, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
            FennolioValidateText.initialise(this.textBoxPercentage, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9", true);
            // Must run first, because loadTipUsersComboBox only copies mCachedUsers into the combo
            // box.
            loadEmployees();
            loadTipUsersComboBox();

        }
        public void startListening()
        {
            // ReadTimeout bounds the ReadLine in serialPort_DataReceived, where a timeout is
            // caught and dropped.
            mSerialPort.Encoding = Encoding.ASCII;
            mSerialPort.Open();
            mSerialPort.ReadTimeout = 3000;
            mSerialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
        }
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Keeps only the text after the last '@', drops its first character and splits on
                // '\r'; e.g. "X@ 01.250" gives "01.250", which parses as 1.250 and with mUnitPrice
                // 4 becomes "5.00".
                string[] segments = mSerialPort.ReadLine().Split(new char[] { '@' });
                if (segments != null && segments.Length > 0 && segments[segments.Length - 1] != null && segments[segments.Length - 1].Length > 0)
                {
                    string[] readings = segments[segments.Length - 1].Substring(1).Split(new char[] { '\r' });
                    if (readings != null && readings.Length > 0)
                    {
                        for (int intCount = 0; intCount < readings.Length; intCount++)
                        {
                            // Only pieces starting with '0' count; the first one that parses wins.
                            if (!string.IsNullOrEmpty(readings[intCount]) && readings[intCount].StartsWith("0"))
                            {
                                decimal amount = 0.00M;
                                if (decimal.TryParse(readings[intCount], out amount))
                                {
                                    amount = amount * mUnitPrice;
                                    mDataReceived = amount.ToString("0.00");
                                    break;
                                }
                            }
                        }
                    }
                }
                // Queued even when nothing parsed, so the box is rewritten with the previous
                // mDataReceived; an exception before this line skips the update.
                this.BeginInvoke(new System.EventHandler(DisplayText));
            }
            catch {
            }
        }
        private void DisplayText(object sender, EventArgs e)
        {
            textBoxAmount.Text = mDataReceived;
        }
        private decimal getAmount(TextBox pTextBox)
        {
            try
            {
                // Empty or unparsable text throws and falls through to 0.
                return Convert.ToDecimal(pTextBox.Text.Trim());
            }
            catch
            {
                return 0.00M;
            }
        }
        private int getTipUserID()
        {
            int tipUserID = -1;
            if(TipUsersComboBox.SelectedItem == null)
                tipUserID = -1;
            else
            {
                FennolioUsersComboBox.UserStruct item = (FennolioUsersComboBox.UserStruct)TipUsersComboBox.SelectedItem;
                if (item.userID > 0)
                {
                    tipUserID = item.userID;
                }
            }
            return tipUserID; ;
        }
        private int getTipAccountID()
        {
            int tipAccountid = -1;
            if (TipUsersComboBox.SelectedItem == null)
                tipAccountid = -1;
            else
            {
                FennolioUsersComboBox.UserStruct item = (FennolioUsersComboBox.UserStruct)TipUsersComboBox.SelectedItem;
                if (item.accountID > 0)
                {
                    tipAccountid = Convert.ToInt32(item.accountID);
                }
            }
            return tipAccountid;
        }
        private string getName(TextBox pTextBox)
        {
            return pTextBox.Text;
        }

        #endregion

        #region Events
        /// <summary>
        /// The amount box fills from the right like a register: from "1.25", pressing 3 gives 1.253
        /// × 10 = 12.53, shown as "12.53"; from "0.00", pressing 5 gives "0.05".
        /// </summary>
        private void FennolioKeyboard_callerButtonClicked(string pNumber)
        {
            if (mTextBox == textBoxAmount)
            {
                if (pNumber == "Reset")
                {
                    mTextBox.Text = "0.00";
                    return;
                }

                decimal amount = getAmount(mTextBox);
                amount = Convert.ToDecimal(amount.ToString() + pNumber) * 10;
                if (mTextBox == textBoxAmount)
                    mTextBox.Text = amount.ToString("0.00");
            }
            else
            {
                if (pNumber == "Reset")
                {
                    mTextBox.Text = "0";
                    return;
                }
                // A lone zero is cleared so digits don't build up behind it.
                if (mTextBox.Text == "0")
                    mTextBox.Text = "";

                // E.g. a preset Percentage of 10 followed by a 5 press gives "5", not "105".
                if (mOverrideValue)
                {
                    mTextBox.Text = pNumber;
                    mOverrideValue = false;
                }
                else
                    mTextBox.Text += pNumber;
            }
        }
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Clearing the fields means callers reading the properties after a cancel get 0, 0 and
            // an empty name, with AddClicked still false.
            textBoxAmount.Text = "0.00";
            textBoxPercentage.Text = "0";
            textBoxName.Text = "";
            this.Close();
        }
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (mFormType == FormType.TableName)
            {
                // Rejects a name that matches an open tab of the active user; single quotes are
                // doubled inside the SQL literal.
                if (SdlDB.DBServer.CountRows("SdPosTabs", "WHERE Closed=" + SdlDB.SQLBoolean(false) + " AND UserID=" + SdlCache.ActiveUser.UserID + " AND Name='" + textBoxName.Text.Trim().Replace("'", "''") + "'") > 0)
                {
                    MessageBox.Show(this, "Tab/Table already exists !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }
            // A failed TryParse leaves value at 0, so text that doesn't parse is rejected along
            // with empty or non-positive amounts.
            if (mIsFloat)
            {
                decimal value;
                decimal.TryParse(textBoxAmount.Text, out value);
                if (textBoxAmount.Text.Length <= 0
                    || value <= 0.00M)
                {
                    MessageBox.Show(this, "Please enter a valid amount", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }

            AddClicked = true;
            this.Close();
        }

        void loadTipUsersComboBox()
        {
            // BeginUpdate and EndUpdate bracket the refill so the list isn't repainted per item;
            // setting Sorted afterwards reorders the added items.
            TipUsersComboBox.BeginUpdate();
            TipUsersComboBox.Items.Clear();

            if (mCachedUsers != null && mCachedUsers.Count > 0)
            {
                TipUsersComboBox.Enabled = true;
                foreach (FennolioUsersComboBox.UserStruct uc in mCachedUsers)
                {
                    TipUsersComboBox.Items.Add(uc);
                }
            }
            TipUsersComboBox.Sorted = true;
            TipUsersComboBox.EndUpdate();
        }

        void loadEmployees()
        {
            // With no user cache the list is left unchanged, so on first load the combo stays
            // empty.
            if (SdlCache.Users == null) return;
            mCachedUsers.Clear();

            // The list is <None> with user id -1, then each active user with account id -1, then
            // each active staff account not excluded from gratuities, with user id -1.
            FennolioUsersComboBox.UserStruct uc = new FennolioUsersComboBox.UserStruct();
            uc.userID = -1;
            uc.name = "<None>";
            mCachedUsers.Add(uc);
            foreach (SdlUser u in SdlCache.Users.Where(a => a.IsActive == true).ToList())
            {
                
                uc.userID = u.UserID;
                uc.name = SdlCache.DisplayName(u.UserID);
                uc.accountID = -1;
                mCachedUsers.Add(uc);
            }
            foreach (BelraBex.Structs.AccountsStruct ac in SdlCache.Accounts.Where(a => a.mIsActive == true && a.mAccountTypeID == (int)BelraBex.Enums.AccountTypeConsts.Staff && a.mExcludeGratuities == false).ToList())
            {

                uc.userID = -1;
                uc.name = ac.mName;
                uc.accountID = ac.mAccountID;
                mCachedUsers.Add(uc);
            }
        }
        private void textBoxAmount_TextChanged(object sender, EventArgs e)
        {
            // In AmountAndPercentage mode amount and percentage exclude each other; the reset
            // value is 0, which doesn't trigger a reset in return.
            if (mFormType == FormType.AmountAndPercentage && getAmount(textBoxAmount) > 0.00M)
                textBoxPercentage.Text = "0";
        }
        private void textBoxPercentage_TextChanged(object sender, EventArgs e)
        {
            if (mFormType == FormType.AmountAndPercentage && getAmount(textBoxPercentage) > 0.00M)
                textBoxAmount.Text = "0.00";
        }
        private void textBoxPercentage_Enter(object sender, EventArgs e)
        {
            activateTextBox(textBoxPercentage);
        }
        private void textBoxAmount_Enter(object sender, EventArgs e)
        {
            activateTextBox(textBoxAmount);
        }
        private void activateTextBox(TextBox pTextBox)
        {
            // Unhighlights all three boxes, then highlights and targets the chosen one.
            textBoxAmount.BackColor = textBoxPercentage.BackColor = textBoxName.BackColor = SystemColors.ActiveCaption;
            mTextBox = pTextBox;
            mTextBox.BackColor = Color.SteelBlue;
        }
        private void SuhAmountTendered_Load(object sender, EventArgs e)
        {
            // Ties each box's tab stop to its visibility at load, so boxes hidden by initialise
            // are skipped by Tab.
            this.textBoxAmount.TabStop = this.textBoxAmount.Visible;
            this.textBoxPercentage.TabStop = this.textBoxPercentage.Visible;
            this.textBoxName.TabStop = this.textBoxName.Visible;
        }
        #endregion

    }
}
