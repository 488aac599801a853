/*
 * Recalculates a reservation's deposit: it sums the reservation's qualifying pro-forma charges
 * into an amount, derives a due date from one of four rules, and applies a percentage to get the
 * total due. The constructor picks the reservation, fetches venue defaults and the charges, then
 * initControls seeds the controls and runs CalculateAmount, updateDepDueDate and
 * calculateDepositDue in that order. Later edits re-run parts: the two checkboxes re-sum the
 * amount, the days field and rule radios move the due date, and Re-Calculate refreshes the total
 * due. The shared mIgnoreEvents flag keeps handlers quiet during setup, and OK writes the figures
 * onto the reservation and saves them through the server.
 */
using BelraBex;
namespace WelroVex
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Data.SqlTypes;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using System.Collections.Generic;



    public class SuhDepositReCalc : JalvaVel.FormTemplate
	{
        /// <summary>
        /// The reservation the deposit is worked out for; this may be the group folio reservation
        /// rather than the one the caller passed in.
        /// </summary>
        SdhReservation mRes = null;
        /// <summary>
        /// Pro-forma charges returned by the server; CalculateAmount filters and sums them.
        /// </summary>
        List<SdhTransaction> mTrans = null;
        private BelraBex.SdlVenueInfo mActiveVenue = null;
        private System.Windows.Forms.CheckBox chkAccLessComm;
        private System.Windows.Forms.GroupBox grbDepDueDate;
        private System.Windows.Forms.RadioButton rdoResCreated;
        private System.Windows.Forms.RadioButton rdoTransCreated;
        private System.Windows.Forms.RadioButton rdoResArrival;
        private System.Windows.Forms.Label lblNoDays;
        private System.Windows.Forms.TextBox txtDays;
        private System.Windows.Forms.TextBox txtPerc;
        private System.Windows.Forms.Label lblPerc;
        private System.Windows.Forms.GroupBox grpDepositDetails;
        private System.Windows.Forms.Button btnCalculate;
        private System.Windows.Forms.Label lblAccPack;
        private System.Windows.Forms.TextBox txtAmount;
        private System.Windows.Forms.DateTimePicker dtpDueDate;
        private System.Windows.Forms.Label lblDueDate;
        private WelroVex.FennolioOkCancel FennolioOkCancel;
        private System.Windows.Forms.RadioButton rdoSelectDate;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.TextBox txtDue;
        private System.Windows.Forms.Label lblAmountDep;
        private System.Windows.Forms.GroupBox grpLine1;
        private System.Windows.Forms.CheckBox checkBoxDepositAccoOnly;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Filled by reference from GetProFormaTransactions1; commission is deducted only when this
        /// is true and the commission box is ticked.
        /// </summary>
        private bool mFromRates = false;
        private DateTime mFirstAccDate;

        public SdhReservation Res
        {
            get { return mRes; }
        }
        private Boolean mIgnoreEvents = false;

        /// <summary>
        /// Parses txtDue directly, so unlike SaveDepositValues this throws if the text is not a
        /// valid number.
        /// </summary>
        public decimal DepositDue
        {
            get
            {
                return decimal.Parse(txtDue.Text);
            }
        }

        /// <summary>
        /// Parses txtPerc directly and throws on text that is not a valid number.
        /// </summary>
        public float Percentage
        {
            get
            {
                return float.Parse(txtPerc.Text);
            }
        }

        public DateTime DueDate
        {
            get
            {
                return dtpDueDate.Value;
            }
        }


        public SuhDepositReCalc(BelraBex.SdhReservation pRes, List<BelraBex.SdhTransaction> pTrans)
        {
            // Loaded first because initControls reads the venue's deposit defaults from it.
            mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
            
            // Suppresses change handlers while the designer and initControls set values, so no
            // recalculation runs on a half-built form.
            mIgnoreEvents = true;

            InitializeComponent();

            FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OK_Clicked);
            FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.Cancel_Clicked);

            // For a non-conference group booking that is the charge master, the deposit is worked
            // out on the group folio reservation instead of the one passed in.
            if (!pRes.IsConference && pRes.GroupReservationFolio > 0 && pRes.ChargeMaster == true)
            {
                if (pRes.ReservationID != pRes.GroupReservationFolio)
                    pRes = JalvaVel.SdlDB.DBServer.LoadReservation1(pRes.GroupReservationFolio);
            }

            // Describes the billing account for the pro-forma call: the reservation's agent and
            // contact, with empty display text.
            BelraBex.Structs.BillAccount v;

            v = new BelraBex.Structs.BillAccount();
            v.AccountID = pRes.AgentID;
            v.ContactID = pRes.ContactID;
            v.DisplayText = "";

            // Replaces the caller's list with the pro-forma charges and sets mFromRates, which
            // later decides whether commission can be deducted.
            pTrans = SdlDB.DBServer.GetProFormaTransactions1(ref mFromRates, -1, pRes, pTrans, v, SdlCache.ActiveUserID, DateTime.MinValue);

            // Starting at now means the earliest transaction date found in CalculateAmount can
            // only move this value back, never forward.
            mFirstAccDate = DateTime.Now;

            mRes = pRes;
            mTrans = pTrans;
            initControls();
        }

        protected override void Dispose(bool disposing)
        {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lblHeader = new System.Windows.Forms.Label();
            this.chkAccLessComm = new System.Windows.Forms.CheckBox();
            this.grbDepDueDate = new System.Windows.Forms.GroupBox();
            this.checkBoxDepositAccoOnly = new System.Windows.Forms.CheckBox();
            this.lblNoDays = new System.Windows.Forms.Label();
            this.txtDays = new System.Windows.Forms.TextBox();
            this.rdoSelectDate = new System.Windows.Forms.RadioButton();
            this.rdoTransCreated = new System.Windows.Forms.RadioButton();
            this.rdoResArrival = new System.Windows.Forms.RadioButton();
            this.rdoResCreated = new System.Windows.Forms.RadioButton();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.lblAccPack = new System.Windows.Forms.Label();
            this.txtAmount = new System.Windows.Forms.TextBox();
            this.txtPerc = new System.Windows.Forms.TextBox();
            this.lblPerc = new System.Windows.Forms.Label();
            this.txtDue = new System.Windows.Forms.TextBox();
            this.lblAmountDep = new System.Windows.Forms.Label();
            this.grpDepositDetails = new System.Windows.Forms.GroupBox();
            this.dtpDueDate = new System.Windows.Forms.DateTimePicker();
            this.lblDueDate = new System.Windows.Forms.Label();
            this.grpLine1 = new System.Windows.Forms.GroupBox();
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.grbDepDueDate.SuspendLayout();
            this.grpDepositDetails.SuspendLayout();
            this.grpLine1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(5, 10);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(375, 30);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "Deposit Calculation Details";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chkAccLessComm
            // 
            this.chkAccLessComm.Location = new System.Drawing.Point(147, 24);
            this.chkAccLessComm.Name = "chkAccLessComm";
            this.chkAccLessComm.Size = new System.Drawing.Size(131, 20);
            this.chkAccLessComm.TabIndex = 1;
            this.chkAccLessComm.Text = "Include Commission";
            this.chkAccLessComm.CheckedChanged += new System.EventHandler(this.checkBoxDepositAccoOnly_CheckedChanged);
            // 
            // grbDepDueDate
            // 
            this.grbDepDueDate.Controls.Add(this.checkBoxDepositAccoOnly);
            this.grbDepDueDate.Controls.Add(this.chkAccLessComm);
            this.grbDepDueDate.Location = new System.Drawing.Point(12, 45);
            this.grbDepDueDate.Name = "grbDepDueDate";
            this.grbDepDueDate.Size = new System.Drawing.Size(365, 51);
            this.grbDepDueDate.TabIndex = 12;
            this.grbDepDueDate.TabStop = false;
            this.grbDepDueDate.Text = "Calculate on :";
            // 
            // checkBoxDepositAccoOnly
            // 
            this.checkBoxDepositAccoOnly.Location = new System.Drawing.Point(10, 24);
            this.checkBoxDepositAccoOnly.Name = "checkBoxDepositAccoOnly";
            this.checkBoxDepositAccoOnly.Size = new System.Drawing.Size(131, 20);
            this.checkBoxDepositAccoOnly.TabIndex = 0;
            this.checkBoxDepositAccoOnly.Text = "Accommodation Only";
            this.checkBoxDepositAccoOnly.CheckedChanged += new System.EventHandler(this.checkBoxDepositAccoOnly_CheckedChanged);
            // 
            // lblNoDays
            // 
            this.lblNoDays.Location = new System.Drawing.Point(233, 78);
            this.lblNoDays.Name = "lblNoDays";
            this.lblNoDays.Size = new System.Drawing.Size(70, 20);
            this.lblNoDays.TabIndex = 2;
            this.lblNoDays.Text = "No of Days :";
            this.lblNoDays.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDays
            // 
            this.txtDays.Location = new System.Drawing.Point(309, 79);
            this.txtDays.MaxLength = 3;
            this.txtDays.Name = "txtDays";
            this.txtDays.Size = new System.Drawing.Size(50, 20);
            this.txtDays.TabIndex = 6;
            this.txtDays.Text = "0";
            this.txtDays.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDays.TextChanged += new System.EventHandler(this.txtNoDays_TextChanged);
            // 
            // rdoSelectDate
            // 
            this.rdoSelectDate.Location = new System.Drawing.Point(10, 15);
            this.rdoSelectDate.Name = "rdoSelectDate";
            this.rdoSelectDate.Size = new System.Drawing.Size(185, 15);
            this.rdoSelectDate.TabIndex = 2;
            this.rdoSelectDate.Text = "Select a date";
            this.rdoSelectDate.CheckedChanged += new System.EventHandler(this.rdoSelectDate_CheckedChanged);
            // 
            // rdoTransCreated
            // 
            this.rdoTransCreated.Location = new System.Drawing.Point(10, 80);
            this.rdoTransCreated.Name = "rdoTransCreated";
            this.rdoTransCreated.Size = new System.Drawing.Size(215, 20);
            this.rdoTransCreated.TabIndex = 5;
            this.rdoTransCreated.Text = "From generation of transaction date";
            this.rdoTransCreated.CheckedChanged += new System.EventHandler(this.rdoSelectDate_CheckedChanged);
            // 
            // rdoResArrival
            // 
            this.rdoResArrival.Location = new System.Drawing.Point(10, 30);
            this.rdoResArrival.Name = "rdoResArrival";
            this.rdoResArrival.Size = new System.Drawing.Size(185, 30);
            this.rdoResArrival.TabIndex = 3;
            this.rdoResArrival.Text = "From reservation arrival date";
            this.rdoResArrival.CheckedChanged += new System.EventHandler(this.rdoSelectDate_CheckedChanged);
            // 
            // rdoResCreated
            // 
            this.rdoResCreated.Location = new System.Drawing.Point(10, 50);
            this.rdoResCreated.Name = "rdoResCreated";
            this.rdoResCreated.Size = new System.Drawing.Size(185, 35);
            this.rdoResCreated.TabIndex = 4;
            this.rdoResCreated.Text = "From reservation creation date";
            this.rdoResCreated.CheckedChanged += new System.EventHandler(this.rdoSelectDate_CheckedChanged);
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new System.Drawing.Point(264, 60);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(95, 20);
            this.btnCalculate.TabIndex = 11;
            this.btnCalculate.Text = "Re-Calculate";
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // lblAccPack
            // 
            this.lblAccPack.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAccPack.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAccPack.Location = new System.Drawing.Point(5, 30);
            this.lblAccPack.Name = "lblAccPack";
            this.lblAccPack.Size = new System.Drawing.Size(51, 20);
            this.lblAccPack.TabIndex = 7;
            this.lblAccPack.Text = "Amount :";
            this.lblAccPack.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtAmount
            // 
            this.txtAmount.Location = new System.Drawing.Point(55, 30);
            this.txtAmount.MaxLength = 9;
            this.txtAmount.Name = "txtAmount";
            this.txtAmount.ReadOnly = true;
            this.txtAmount.Size = new System.Drawing.Size(65, 20);
            this.txtAmount.TabIndex = 7;
            this.txtAmount.Text = "0.00";
            this.txtAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPerc
            // 
            this.txtPerc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPerc.Location = new System.Drawing.Point(55, 60);
            this.txtPerc.Name = "txtPerc";
            this.txtPerc.Size = new System.Drawing.Size(65, 20);
            this.txtPerc.TabIndex = 9;
            this.txtPerc.Text = "0.00";
            this.txtPerc.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblPerc
            // 
            this.lblPerc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPerc.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblPerc.Location = new System.Drawing.Point(12, 59);
            this.lblPerc.Name = "lblPerc";
            this.lblPerc.Size = new System.Drawing.Size(44, 20);
            this.lblPerc.TabIndex = 1;
            this.lblPerc.Text = "Perc. :";
            this.lblPerc.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDue
            // 
            this.txtDue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDue.Location = new System.Drawing.Point(194, 60);
            this.txtDue.Name = "txtDue";
            this.txtDue.Size = new System.Drawing.Size(65, 20);
            this.txtDue.TabIndex = 10;
            this.txtDue.Text = "0.00";
            this.txtDue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblAmountDep
            // 
            this.lblAmountDep.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAmountDep.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAmountDep.Location = new System.Drawing.Point(121, 60);
            this.lblAmountDep.Name = "lblAmountDep";
            this.lblAmountDep.Size = new System.Drawing.Size(73, 20);
            this.lblAmountDep.TabIndex = 8;
            this.lblAmountDep.Text = "Total Due:";
            this.lblAmountDep.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // grpDepositDetails
            // 
            this.grpDepositDetails.Controls.Add(this.txtAmount);
            this.grpDepositDetails.Controls.Add(this.dtpDueDate);
            this.grpDepositDetails.Controls.Add(this.lblDueDate);
            this.grpDepositDetails.Controls.Add(this.btnCalculate);
            this.grpDepositDetails.Controls.Add(this.lblAccPack);
            this.grpDepositDetails.Controls.Add(this.txtPerc);
            this.grpDepositDetails.Controls.Add(this.lblPerc);
            this.grpDepositDetails.Controls.Add(this.txtDue);
            this.grpDepositDetails.Controls.Add(this.lblAmountDep);
            this.grpDepositDetails.Location = new System.Drawing.Point(12, 213);
            this.grpDepositDetails.Name = "grpDepositDetails";
            this.grpDepositDetails.Size = new System.Drawing.Size(365, 90);
            this.grpDepositDetails.TabIndex = 13;
            this.grpDepositDetails.TabStop = false;
            this.grpDepositDetails.Text = "Deposit Details :";
            // 
            // dtpDueDate
            // 
            this.dtpDueDate.Enabled = false;
            this.dtpDueDate.Location = new System.Drawing.Point(194, 30);
            this.dtpDueDate.Name = "dtpDueDate";
            this.dtpDueDate.Size = new System.Drawing.Size(165, 20);
            this.dtpDueDate.TabIndex = 8;
            this.dtpDueDate.CloseUp += new System.EventHandler(this.dtpDueDate_CloseUp);
            this.dtpDueDate.ValueChanged += new System.EventHandler(this.dtpDueDate_ValueChanged);
            // 
            // lblDueDate
            // 
            this.lblDueDate.Location = new System.Drawing.Point(126, 30);
            this.lblDueDate.Name = "lblDueDate";
            this.lblDueDate.Size = new System.Drawing.Size(68, 20);
            this.lblDueDate.TabIndex = 16;
            this.lblDueDate.Text = "Due Date :";
            this.lblDueDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // grpLine1
            // 
            this.grpLine1.Controls.Add(this.lblNoDays);
            this.grpLine1.Controls.Add(this.txtDays);
            this.grpLine1.Controls.Add(this.rdoSelectDate);
            this.grpLine1.Controls.Add(this.rdoTransCreated);
            this.grpLine1.Controls.Add(this.rdoResArrival);
            this.grpLine1.Controls.Add(this.rdoResCreated);
            this.grpLine1.Location = new System.Drawing.Point(12, 102);
            this.grpLine1.Name = "grpLine1";
            this.grpLine1.Size = new System.Drawing.Size(365, 105);
            this.grpLine1.TabIndex = 14;
            this.grpLine1.TabStop = false;
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(207, 310);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 12;
            // 
            // SuhDepositReCalc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(389, 346);
            this.Controls.Add(this.grbDepDueDate);
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.grpDepositDetails);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.grpLine1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(395, 375);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(395, 375);
            this.Name = "SuhDepositReCalc";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Re-Calculate Deposit Due Details";
            this.grbDepDueDate.ResumeLayout(false);
            this.grpDepositDetails.ResumeLayout(false);
            this.grpDepositDetails.PerformLayout();
            this.grpLine1.ResumeLayout(false);
            this.grpLine1.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

        void initControls()
        {
            // Every value set below fires handlers; they must stay suppressed until all three
            // calculations have run in this order.
            mIgnoreEvents = true;
            
            // Venue setting for the number of days between the reference date and the due date.
            int depDue = mActiveVenue.DepositDue;
            // Limits typing: up to three digits for days and digits with a point for the money and
            // percentage fields.
            FennolioValidateText.initialise(txtDays, 3, "0-9", true);
            FennolioValidateText.initialise(txtDue, 10, "0-9,.", false);
            FennolioValidateText.initialise(txtPerc, 5, "0-9,.", false);
            FennolioValidateText.initialise(txtAmount, 10, "0-9,.", false);

            
            // The venue setting is stored as a signed count; only its magnitude is used, and the
            // arrival rule subtracts it itself.
            if (depDue < 0)
                depDue *= -1;


            this.checkBoxDepositAccoOnly.Checked = mActiveVenue.DepositAccomOnly;
            this.chkAccLessComm.Checked = mActiveVenue.DepositLessComm;
			// A percentage already on the reservation wins; zero or less falls back to the cached
			// default for it.
			txtPerc.Text = mRes.DepositPercentage > 0 ? mRes.DepositPercentage.ToString("0.00") : SdlCache.GetDepositPerc(mRes).ToString("0.00");
            // Venue date type 0, 1 and 2 map to arrival, creation and transaction date; any other
            // value leaves every radio unchecked, so updateDepDueDate then shows the
            // select-date-option message.
            rdoResArrival.Checked = mActiveVenue.DepositDateType == 0;
            rdoResCreated.Checked = mActiveVenue.DepositDateType == 1;
            rdoTransCreated.Checked = mActiveVenue.DepositDateType == 2;
            // Set while handlers are suppressed, so txtNoDays_TextChanged returns early and the
            // date is set by the explicit call below.
            txtDays.Text = depDue.ToString("0");
            // CalculateAmount must come before the due date, so the transaction-date rule counts
            // from the earliest qualifying charge date rather than DateTime.Now.
            CalculateAmount();
            updateDepDueDate();
            calculateDepositDue();

            mIgnoreEvents = false;
        }

        /// <summary>
        /// Reads the amount and percentage from the text boxes, so it must run after
        /// CalculateAmount has written txtAmount.
        /// </summary>
        private void calculateDepositDue()
        {
            decimal ft_due = 0;
            float ft_perc = 0.0f;
            try
            {
                ft_due = decimal.Parse(txtAmount.Text);
                ft_perc = float.Parse(txtPerc.Text);
            }
            catch
            {
                ft_due = 0;
                ft_perc = 0.0f;
            }
            // The percentage is applied to the amount, e.g. 25.00 on 1200.00 gives 300.00; any
            // parse failure gives 0.00.
            txtDue.Text = ((decimal)(ft_perc / 100) * ft_due).ToString("0.00");
        }

        /// <summary>
        /// Saves before closing; no DialogResult is set here.
        /// </summary>
        private void OK_Clicked()
        {
            SaveDepositValues();
            Close();
        }

        /// <summary>
        /// Text that fails to parse saves a zero amount and percentage rather than raising an
        /// error.
        /// </summary>
        public void SaveDepositValues()
        {
            decimal depDue = 0;
            float dep_perc = 0.0f;
            try
            {
                depDue = decimal.Parse(txtDue.Text);
                dep_perc = float.Parse(this.txtPerc.Text);
            }
            catch
            {
                depDue = 0;
                dep_perc = 0.0f;
            }

            // Only the date part is stored, dropping any time of day from the picker.
            mRes.DepositDate = dtpDueDate.Value.Date;
            mRes.DepositPercentage = dep_perc;
            mRes.DepositAmount = depDue;
            // Marked custom only when the percentage differs from the cached default; the amount
            // and date do not affect the flag.
            if (dep_perc == SdlCache.GetDepositPerc(mRes))
                mRes.CustomDeposit = false;
            else
                mRes.CustomDeposit = true;

            // Only the deposit fields are sent to the server, keyed by reservation and venue.
            SdlDB.DBServer.SaveReservationDepositValues(new BelraBex.Structs.ReservationDepositValues
			{
				ReservationID = mRes.ReservationID,
				DepositDate = mRes.DepositDate,
				DepositPercentage = mRes.DepositPercentage,
				DepositAmount = mRes.DepositAmount,
				CustomDeposit = mRes.CustomDeposit,
				VenueID = mRes.VenueID
			});
        }

        private void Cancel_Clicked()
        {
            Close();
        }

        /// <summary>
        /// Updates the days field after the picker closes, e.g. arrival on the 10th and a chosen
        /// 12th gives "2", which fires txtNoDays_TextChanged; a chosen 3rd gives "-7", which that
        /// handler ignores.
        /// </summary>
        private void dtpDueDate_CloseUp(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;

            // Whole days between the chosen date and arrival, negative when the date falls before
            // arrival.
            txtDays.Text = ((TimeSpan)(dtpDueDate.Value - mRes.DateArrival)).Days.ToString();
        }

        /// <summary>
        /// Not guarded by mIgnoreEvents, so the colour is also set when setup or updateDepDueDate
        /// assigns the value.
        /// </summary>
        private void dtpDueDate_ValueChanged(object sender, EventArgs e)
        {
            // Red flags a due date already in the past; only the date part is compared.
            if (dtpDueDate.Value.Date < DateTime.Now.Date)
            {
                txtPerc.BackColor = txtDue.BackColor = System.Drawing.Color.Red;
            }
            else
            {
                txtPerc.BackColor = txtDue.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Rebuilds the amount from scratch on each call, so toggling either checkbox never double
        /// counts.
        /// </summary>
        private void CalculateAmount()
        {
            decimal fAmount = 0;
            if (mTrans != null)
            {
                for (int i = 0; i < mTrans.Count; ++i)
                {
                    // With an agent only that agent's account charges count; without one only
                    // charges with no account billed to the reservation's contact.
                    if (mRes.AgentID <= 0 || mRes.AgentID == mTrans[i].AccountID)
                    {
                        // Example: with agent 5 only charges on account 5 count; with no agent, a
                        // charge on account 0 for the reservation's contact counts.
                        if (mRes.AgentID > 0 || (mTrans[i].AccountID <= 0 && mRes.ContactID == mTrans[i].ContactID))
                        {
                            if (includeToDeposit(mTrans[i]))
                            {
                                // Tracks the earliest qualifying charge for the transaction-date
                                // due-date rule.
                                if (mFirstAccDate > mTrans[i].DateCreated)
                                    mFirstAccDate = mTrans[i].DateCreated;
                                fAmount += mTrans[i].Amount;
                            }
                        }
                    }
                }

                // Commission is worked out on the summed amount after all qualifying lines,
                // including any commission expense lines, have been added.
                if (mFromRates && chkAccLessComm.Checked == true)
                {
                    // Looked up by the reservation's other account and rate name; zero or less
                    // leaves the amount unchanged.
                    double fCommPerc = SdlDB.DBServer.GetCommissionPercentage(mRes.OtherAccID, mRes.RateNameID);
                    if (fCommPerc > 0)
                    {
                        // Subtracts the commission share, e.g. 10 percent of 1000.00 leaves
                        // 900.00; it goes through float, so cents may round slightly.
                        fAmount += (decimal)((float)fAmount * fCommPerc / 100) * -1;
                    }
                }

            }
            // Written as text because calculateDepositDue reads the amount back from this box.
            txtAmount.Text = ((decimal )fAmount).ToString("0.00");
        }

        /// <summary>
        /// Tests run in order: other reservation, payment line, expense line, then the
        /// accommodation filter; the first that rejects returns false.
        /// </summary>
        private Boolean includeToDeposit(BelraBex.SdhTransaction pTran)
        {
            // Charges from other reservations never count, even within the same pro-forma list.
            if (mRes.ReservationID != pTran.ReservationID)
                return false;

            // Payment lines never count toward the deposit base.
            if (pTran.PaymentTypeID > 0)
                return false;
            // Expense lines count only when commission is included, and then only expense type 2.
            if (pTran.ExpenseTypeID > 0)
            {
                if(chkAccLessComm.Checked == false)
                    return false;
                // Expense lines stop here, so the accommodation filter below never applies to
                // them.
                return pTran.ExpenseTypeID == (int)BelraBex.Enums.ExpenseTypeConsts.Commissions;
            }

            // Conference bookings exclude products flagged non-accommodation; other bookings keep
            // only products flagged accommodation.
            if (checkBoxDepositAccoOnly.Checked)
            {
                if (mRes.IsConference)
                {
                    if (pTran.ProductID <= 0)
                        return false;
                    if(SdlCache.IsNonAccommodation(pTran.ProductID) == true)
                        return false;
                }
                else
                {
                    if (pTran.ProductID <= 0)
                        return false;
                    if(SdlCache.IsAccommodation(pTran.ProductID) == false)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only refreshes the total due from the current amount and percentage text; it does not
        /// re-sum the charges.
        /// </summary>
        private void btnCalculate_Click(object sender, EventArgs e)
        {
            calculateDepositDue();
        }

        /// <summary>
        /// Moves the due date whenever the user types a non-negative day count under one of the
        /// date rules.
        /// </summary>
        private void txtNoDays_TextChanged(object sender, System.EventArgs e)
        {
            if (mIgnoreEvents)
                return;

            // An empty field is left alone so the user can clear and retype it.
            if (txtDays.Text.Length <= 0)
                return;

            // A value that is not a whole number makes int.Parse throw here.
            int days = int.Parse(txtDays.Text);

            // Negative counts, such as those written by dtpDueDate_CloseUp, leave the due date
            // where it is.
            if (days < 0)
                return;

            updateDepDueDate();
                
        }

        /// <summary>
        /// Shared by all four radios; one click fires it for the button that clears and the one
        /// that becomes checked, so updateDepDueDate can run twice.
        /// </summary>
        private void rdoSelectDate_CheckedChanged(object sender, System.EventArgs e)
        {
            // Enabling runs even when events are suppressed, so the controls match the chosen rule
            // from the start.
            dtpDueDate.Enabled = rdoSelectDate.Checked;
            txtDays.Enabled = !rdoSelectDate.Checked;

            if (mIgnoreEvents)
                return;

            // When Select a date becomes checked, the picker keeps its current value and the days
            // field is disabled.
            if (rdoSelectDate.Checked == false)
                if(mIgnoreEvents == false)
                    updateDepDueDate();
           
        }

        /// <summary>
        /// Example: arrival on 20 March with 7 days under the arrival rule gives 13 March; under
        /// the creation rule, creation on 1 March gives 8 March.
        /// </summary>
        private void updateDepDueDate()
        {
            // Starting value only; each rule branch replaces it and the message branch returns
            // before it is used.
            DateTime futDueDate = SqlDateTime.MinValue.Value;

            // An empty days field is treated as zero so int.Parse below gets a number.
            if (rdoResArrival.Checked || rdoResCreated.Checked || rdoTransCreated.Checked)
                if (txtDays.Text.Length <= 0)
                    txtDays.Text = "0";

            // Arrival counts days backwards; creation and transaction dates count forwards.
            if (rdoResArrival.Checked)
                futDueDate = mRes.DateArrival.AddDays(-int.Parse(txtDays.Text));
            else if (rdoResCreated.Checked)
                futDueDate = mRes.DateCreated.AddDays(int.Parse(txtDays.Text));
            else if (rdoTransCreated.Checked)
                futDueDate = mFirstAccDate.AddDays(int.Parse(txtDays.Text));
            else if (rdoSelectDate.Checked)
                futDueDate = dtpDueDate.Value;
            else
            {
                // Shown when no radio is checked, including after a venue date type outside 0 to
                // 2.
                MessageBox.Show(this, SdlResources.getValue("strSelDateOption"), SdlResources.getValue("strDeposits"));
                rdoResArrival.Focus();
                return;
            }

            // Dates outside the picker's range fall back to today, because setting Value out of
            // range would throw.
            if (futDueDate > dtpDueDate.MaxDate)
                futDueDate = DateTime.Today;

            if (futDueDate < dtpDueDate.MinDate)
                futDueDate = DateTime.Today;

            // Assigning Value fires dtpDueDate_ValueChanged, which recolours the percentage and
            // due boxes.
            dtpDueDate.Value = futDueDate;
        }

        /// <summary>
        /// Handles both the accommodation and commission checkboxes; it re-sums the amount, but
        /// Total Due changes only on Re-Calculate.
        /// </summary>
        private void checkBoxDepositAccoOnly_CheckedChanged(object sender, System.EventArgs e)
        {
            if (mIgnoreEvents == false)
                CalculateAmount();
        }

    };
}
