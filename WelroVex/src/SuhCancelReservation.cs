/*
 * Runs a fixed dialog that settles the money side of cancelling a reservation. It lists the
 * payments, refunds and credit notes tied either to the reservation's account or to its contact,
 * sums them, and lets the user enter a cancellation fee as an amount or as a percentage of that
 * sum. doTotals derives the refund and a balancing total from the fee, and the cancel button is
 * enabled only while the total's text equals the payment total's text. The constructor must run
 * loadPayments before loadRefunds, because the BPay refund option depends on the payments found.
 * After the form closes, the caller reads MayCancel, PayNow, CanFeeAmount, RefundAmount and
 * RefundTypeID.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

using System.Collections.Generic;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhCancelReservation : JalvaVel.FormTemplate

	{
        /// <summary>
        /// True only after the cancel button passes all its checks or Allocate Later is pressed;
        /// the close button sets it false.
        /// </summary>
        public bool MayCancel
		{
			get { return mMayCancel; }
		}

		/// <summary>
		/// Read live from the radio button, so it gives the choice at the moment the caller asks;
		/// Allocate Later forces it to false.
		/// </summary>
		public bool PayNow
		{
			get { return PayNowRadioButton.Checked; }
		}

        public decimal CanFeeAmount
        {
            get { return mCanFeeAmount; }
        }

        public decimal RefundAmount
        {
            get { return mRefundAmount; }
        }

        /// <summary>
        /// Read live from the combo box; -1 when nothing is selected.
        /// </summary>
        public int RefundTypeID
        {
            get { return getExpenseType(); }
        }

		/// <summary>
		/// Boxed into the refund combo box, where ToString supplies the shown text.
		/// </summary>
		private struct ExpenseTypeStruct
		{
			public string		        mName;
            public string               mDescription;
			public int                  mExpenseTypeID;

			public override	string  ToString() 
			{
				return mName;
			}
		}

		private bool				mIsAccount;
		/// <summary>
		/// While true, doTotals leaves the percentage box alone, so a percentage the user typed is
		/// not replaced by the recomputed one.
		/// </summary>
		private bool				mIgnorePerc;
		/// <summary>
		/// While true, percentage changes written by doTotals do not feed back into the fee box,
		/// which stops the two boxes from rewriting each other.
		/// </summary>
		private bool				mIgnorePercAmnt;
		private bool				mMayCancel;
        private decimal             mCanFeeAmount;
        private decimal             mRefundAmount;
		private SdhReservation		mRes;
        private bool                mUsingLordaliaBPay;
        /// <summary>
        /// Set by loadPayments: true only when the venue is not a BPay client but some listed
        /// transaction was paid by BPay.
        /// </summary>
        private bool                mAllowBPayRefund;

		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListView TranListView;
		private System.Windows.Forms.ColumnHeader EffDatecolumnHeader;
		private System.Windows.Forms.ColumnHeader ResponsibleColumnHeader;
		private System.Windows.Forms.ColumnHeader TaxcolumnHeader;
		private System.Windows.Forms.ColumnHeader AmntcolumnHeader;
		private System.Windows.Forms.Button CancelResButton;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox PayTotalTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox TotalTextBox;
		private System.Windows.Forms.TextBox CancelTextBox;
		private System.Windows.Forms.TextBox RefundTextBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox CancelPercTextBox;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton PayLaterRadioButton;
		private System.Windows.Forms.RadioButton PayNowRadioButton;
		private System.Windows.Forms.ComboBox RefundTypeComboBox;
		private System.Windows.Forms.Button buttonAllocateLater;
		private System.ComponentModel.Container components;

		public SuhCancelReservation (SdhReservation pRes, bool pIsAccount)
		{
			// Required Windows Form Designer support
			InitializeComponent ();

			// Without an active database the form keeps only its designer controls: no payments,
			// refund types or totals are loaded.
			if (!SdlDB.Active) return;

            FennolioValidateText.initialise(CancelTextBox, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
            FennolioValidateText.initialise(CancelPercTextBox, 3, "0-9", true);

			mRes = pRes;
			mIsAccount = pIsAccount;

			if (pIsAccount) label1.Text = ("Payments made by " + SdlCache.GetAccountName(mRes.AgentID) + " :");
			else label1.Text = ("Payments made by " + SdlDB.DBServer.GetContactTitleSurname(mRes.ContactID) + " :");

            // Must be set before loadPayments, which combines it with the payments found.
            mUsingLordaliaBPay = SdlDB.DBServer.IsLordaliaBpayClient(SdlCache.ActiveVenueID);

			loadPayments();
			// Runs after loadPayments because it reads mAllowBPayRefund.
			loadRefunds();

			CancelTextBox.Focus();
			CancelTextBox.SelectAll();

			// Guards the first doTotals so that filling the percentage box does not trigger a
			// recalculation of the fee.
			mIgnorePercAmnt = true;
			doTotals();
			mIgnorePercAmnt = false;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// PayTotalTextBox and TotalTextBox share one TextChanged handler that re-evaluates the
		/// cancel button, and both radio buttons share one handler; PayNowRadioButton starts
		/// checked.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhCancelReservation));
			this.CloseButton = new System.Windows.Forms.Button();
			this.CancelResButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.TranListView = new System.Windows.Forms.ListView();
			this.EffDatecolumnHeader = new System.Windows.Forms.ColumnHeader();
			this.ResponsibleColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.TaxcolumnHeader = new System.Windows.Forms.ColumnHeader();
			this.AmntcolumnHeader = new System.Windows.Forms.ColumnHeader();
			this.label3 = new System.Windows.Forms.Label();
			this.PayTotalTextBox = new System.Windows.Forms.TextBox();
			this.TotalTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.CancelTextBox = new System.Windows.Forms.TextBox();
			this.RefundTextBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.CancelPercTextBox = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.RefundTypeComboBox = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.PayLaterRadioButton = new System.Windows.Forms.RadioButton();
			this.PayNowRadioButton = new System.Windows.Forms.RadioButton();
			this.buttonAllocateLater = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// CancelResButton
			// 
			resources.ApplyResources(this.CancelResButton, "CancelResButton");
			this.CancelResButton.Name = "CancelResButton";
			this.CancelResButton.Click += new System.EventHandler(this.CancelResButton_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// TranListView
			// 
			this.TranListView.AllowColumnReorder = true;
			this.TranListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.EffDatecolumnHeader,
			this.ResponsibleColumnHeader,
			this.TaxcolumnHeader,
			this.AmntcolumnHeader});
			resources.ApplyResources(this.TranListView, "TranListView");
			this.TranListView.FullRowSelect = true;
			this.TranListView.GridLines = true;
			this.TranListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.TranListView.HideSelection = false;
			this.TranListView.Name = "TranListView";
			this.TranListView.UseCompatibleStateImageBehavior = false;
			this.TranListView.View = System.Windows.Forms.View.Details;
			// 
			// EffDatecolumnHeader
			// 
			resources.ApplyResources(this.EffDatecolumnHeader, "EffDatecolumnHeader");
			// 
			// ResponsibleColumnHeader
			// 
			resources.ApplyResources(this.ResponsibleColumnHeader, "ResponsibleColumnHeader");
			// 
			// TaxcolumnHeader
			// 
			resources.ApplyResources(this.TaxcolumnHeader, "TaxcolumnHeader");
			// 
			// AmntcolumnHeader
			// 
			resources.ApplyResources(this.AmntcolumnHeader, "AmntcolumnHeader");
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// PayTotalTextBox
			// 
			resources.ApplyResources(this.PayTotalTextBox, "PayTotalTextBox");
			this.PayTotalTextBox.Name = "PayTotalTextBox";
			this.PayTotalTextBox.ReadOnly = true;
			this.PayTotalTextBox.TabStop = false;
			this.PayTotalTextBox.TextChanged += new System.EventHandler(this.PayTotalTextBox_TextChanged);
			// 
			// TotalTextBox
			// 
			resources.ApplyResources(this.TotalTextBox, "TotalTextBox");
			this.TotalTextBox.Name = "TotalTextBox";
			this.TotalTextBox.ReadOnly = true;
			this.TotalTextBox.TabStop = false;
			this.TotalTextBox.TextChanged += new System.EventHandler(this.PayTotalTextBox_TextChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// CancelTextBox
			// 
			resources.ApplyResources(this.CancelTextBox, "CancelTextBox");
			this.CancelTextBox.Name = "CancelTextBox";
			this.CancelTextBox.TextChanged += new System.EventHandler(this.CancelTextBox_TextChanged);
			// 
			// RefundTextBox
			// 
			resources.ApplyResources(this.RefundTextBox, "RefundTextBox");
			this.RefundTextBox.Name = "RefundTextBox";
			this.RefundTextBox.ReadOnly = true;
			this.RefundTextBox.TabStop = false;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// CancelPercTextBox
			// 
			resources.ApplyResources(this.CancelPercTextBox, "CancelPercTextBox");
			this.CancelPercTextBox.Name = "CancelPercTextBox";
			this.CancelPercTextBox.TextChanged += new System.EventHandler(this.CancelPercTextBox_TextChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.RefundTypeComboBox);
			this.groupBox1.Controls.Add(this.groupBox2);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// RefundTypeComboBox
			// 
			this.RefundTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.RefundTypeComboBox, "RefundTypeComboBox");
			this.RefundTypeComboBox.Name = "RefundTypeComboBox";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.PayLaterRadioButton);
			this.groupBox2.Controls.Add(this.PayNowRadioButton);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// PayLaterRadioButton
			// 
			resources.ApplyResources(this.PayLaterRadioButton, "PayLaterRadioButton");
			this.PayLaterRadioButton.Name = "PayLaterRadioButton";
			this.PayLaterRadioButton.UseVisualStyleBackColor = true;
			this.PayLaterRadioButton.CheckedChanged += new System.EventHandler(this.PayNowRadioButton_CheckedChanged);
			// 
			// PayNowRadioButton
			// 
			resources.ApplyResources(this.PayNowRadioButton, "PayNowRadioButton");
			this.PayNowRadioButton.Checked = true;
			this.PayNowRadioButton.Name = "PayNowRadioButton";
			this.PayNowRadioButton.TabStop = true;
			this.PayNowRadioButton.UseVisualStyleBackColor = true;
			this.PayNowRadioButton.CheckedChanged += new System.EventHandler(this.PayNowRadioButton_CheckedChanged);
			// 
			// buttonAllocateLater
			// 
			resources.ApplyResources(this.buttonAllocateLater, "buttonAllocateLater");
			this.buttonAllocateLater.Name = "buttonAllocateLater";
			this.buttonAllocateLater.Click += new System.EventHandler(this.buttonAllocateLater_Click);
			// 
			// SuhCancelReservation
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonAllocateLater);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.CancelPercTextBox);
			this.Controls.Add(this.RefundTextBox);
			this.Controls.Add(this.CancelTextBox);
			this.Controls.Add(this.TotalTextBox);
			this.Controls.Add(this.PayTotalTextBox);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.TranListView);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.CancelResButton);
			this.Controls.Add(this.CloseButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhCancelReservation";
			this.Load += new System.EventHandler(this.SuhCancelReservation_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	
		private void loadPayments()
		{
			bool			relates = false;
			decimal			total = 0;
			decimal			amount;
            decimal         tax1 = 0;
			ListViewItem	lvItem;
			// An empty transaction that is handed to the group query below.
			SdhTransaction	Tran = SdlDB.DBServer.LoadTransaction(TransactionTypes.None);

            List<SdhTransaction> tmpTransactions;

            if (mRes.IsConference)
            {
                tmpTransactions = SdlDB.DBServer.GetConferenceTransactions(mRes.ReservationID);
            }
            else
            {
                tmpTransactions = SdlDB.DBServer.GetReservationGroupTransactions(Tran, mRes.ReservationID, false);
            }

			TranListView.BeginUpdate();
			TranListView.Items.Clear();

			if (tmpTransactions != null)
			{
                bool hasLordaliaBPayTransaction = false;

				for (int i = 0; i < tmpTransactions.Count; i++)
				{
					// Keeps only payments, refunds and credit notes; other charges are neither
					// listed nor summed.
					if (tmpTransactions[i].PaymentTypeID > 0 || SdlCache.IsRefund(tmpTransactions[i].ExpenseTypeID) || tmpTransactions[i].ExpenseTypeID == (int)ExpenseTypes.CreditNote)
					{
						relates = false;
						if (mIsAccount)
						{
							// In account mode, only transactions carrying an account count; in
							// contact mode, only those without one.
							if (tmpTransactions[i].AccountID > 0) relates = true;
						}
						else
						{
							if (tmpTransactions[i].AccountID <= 0) relates = true;
						}

						if (relates)
						{
                            // Once a BPay payment is seen, the flag stays true for the rest of the
                            // loop.
                            if (!hasLordaliaBPayTransaction)
                            {
                                hasLordaliaBPayTransaction = tmpTransactions[i].PaymentTypeID == (int)PaymentTypes.LordaliaBPay;
                            }

							lvItem = new ListViewItem(tmpTransactions[i].DateEffective.ToString("dd MMMM yyyy"));
							if (tmpTransactions[i].AccountID > 0) lvItem.SubItems.Add(SdlDB.DBServer.GetAccountName(tmpTransactions[i].AccountID));
							else lvItem.SubItems.Add(SdlDB.DBServer.GetContactTitleSurname(mRes.ContactID));

                            tax1 = 0;
                            tax1 += tmpTransactions[i].Tax1;

							amount = tmpTransactions[i].Amount;

                            lvItem.SubItems.Add(tax1.ToString("0.00")); 
							lvItem.SubItems.Add(amount.ToString("0.00"));
							TranListView.Items.Add(lvItem);

							total += amount;
						}
					}
				}

                // Only assigned when the query returned a list; otherwise it keeps its previous
                // value.
                mAllowBPayRefund = !mUsingLordaliaBPay && hasLordaliaBPayTransaction;
			}
			
			TranListView.EndUpdate();

			// Setting this text fires doEnable through TextChanged.
			PayTotalTextBox.Text = total.ToString("0.00");
		}
		
		private void loadRefunds()
		{
			ExpenseTypeStruct	etsExpense = initExpenseTypeStruct();

			RefundTypeComboBox.BeginUpdate();
			RefundTypeComboBox.Items.Clear();

			if (SdlCache.ExpenseTypes != null) 
			{
				foreach (SdlExpenseType et in SdlCache.ExpenseTypes)
				{
					// Hides the e-commerce type unless a BPay refund is allowed, and never offers
					// activity payments.
					if (et.IsActive && (mAllowBPayRefund || et.ExpenseTypeID != (int)ExpenseTypes.LordaliaECommerce))
					{
						// Allow credit-notes for the time being... but not activity payments.
						if (et.ExpenseTypeID != (int)ExpenseTypes.ActivityPayment && (et.ShowAsRefund || et.ExpenseTypeID == (int)ExpenseTypes.CreditNote))
						{
							etsExpense.mName = et.Name;
							etsExpense.mDescription = et.Description;
							etsExpense.mExpenseTypeID = et.ExpenseTypeID;

							// The struct is boxed as a copy on each Add, so reusing etsExpense
							// does not change earlier items.
							RefundTypeComboBox.Items.Add(etsExpense);
						}
					}
				}
			}

			RefundTypeComboBox.EndUpdate();
		}

		private ExpenseTypeStruct initExpenseTypeStruct()
		{
			ExpenseTypeStruct	etsReturn;

			// -1 matches the value getExpenseType returns for no selection.
			etsReturn.mExpenseTypeID = -1;
            etsReturn.mName = string.Empty;
            etsReturn.mDescription = string.Empty;

			return etsReturn;
		}

		private void CloseButton_Click (object sender, EventArgs e)
		{
            // Closing without confirming clears the amounts, so the caller sees nothing to apply.
            mCanFeeAmount = 0;
            mRefundAmount = 0;
			mMayCancel = false;
			Close();
		}

		private void PayTotalTextBox_TextChanged (object sender, EventArgs e)
		{
			doEnable();
		}

		private void doEnable()
		{
			// Compares the formatted strings, so both sides must use the same "0.00" format.
			CancelResButton.Enabled = (TotalTextBox.Text == PayTotalTextBox.Text);
		}

		private void doTotals()
		{
			decimal	CancelAmnt = 0;
			decimal	RefundAmnt = 0;

			// An empty or unparsable fee counts as zero here.
			if (CancelTextBox.Text != string.Empty && CancelTextBox.Text.Length > 0)
			{
				try
				{
					CancelAmnt = Convert.ToDecimal(CancelTextBox.Text);
				}
				catch
				{
					CancelAmnt = 0;
				}
			}

			try
			{
				// With a payment total of -200.00 and a fee of 50, this gives |-150| = 150.00.
				decimal Refund = (Convert.ToDecimal(PayTotalTextBox.Text) + CancelAmnt);
				if (Refund < 0) Refund *= -1;
				RefundTextBox.Text = Refund.ToString("0.00");
			}
			catch
			{
				RefundTextBox.Text = "0.00";
			}

			if (RefundTextBox.Text != string.Empty && RefundTextBox.Text.Length > 0)
			{
				try
				{
					RefundAmnt = Convert.ToDecimal(RefundTextBox.Text);
				}
				catch
				{
					RefundAmnt = 0;
				}
			}

			// Continuing the example: -(150 + 50) = -200.00, which equals the payment total. A fee
			// of 250 gives a refund of 50 and a total of -300.00, which disables the cancel
			// button.
			TotalTextBox.Text = ((RefundAmnt + CancelAmnt) * -1).ToString ("0.00");

			if (!mIgnorePerc)
    	{
				try
				{
					// Fee 50 on a total of -200: 50 × (100 / -200) = -25, made positive. A zero
					// payment total throws DivideByZeroException, and the catch sets "0".
					decimal	perc = (Convert.ToDecimal(CancelTextBox.Text) * (100 / Convert.ToDecimal (PayTotalTextBox.Text)));
					if (perc < 0) perc *= -1;
					// Adds 0.05 before the value is formatted to one decimal.
					CancelPercTextBox.Text = (perc + (decimal)0.05).ToString ("0.0");
				}
				catch
				{
					CancelPercTextBox.Text = "0";
				}
			}
		}

		private void CancelResButton_Click (object sender, EventArgs e)
		{
			decimal	cancelAmnt = 0;
			decimal	refundAmnt = 0;
			int		refundType;
				
            // Unlike doTotals, an empty fee is rejected here rather than treated as zero.
            if (CancelTextBox.Text != string.Empty && CancelTextBox.Text.Length > 0)
			{
				try
				{
					cancelAmnt = Convert.ToDecimal(CancelTextBox.Text);
				}
				catch
				{
					MessageBox.Show(this, SdlResources.getValue("strValidAmt"), SdlResources.getValue("strAmt"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					CancelTextBox.Focus();
					return;
				}
			}
			else 
			{
				MessageBox.Show(this, SdlResources.getValue("strValidAmt"), SdlResources.getValue("strAmt"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				CancelTextBox.Focus();
				return;
			}

			if (RefundTextBox.Text != string.Empty && RefundTextBox.Text.Length > 0)
			{
				try
				{
					refundAmnt = Convert.ToDecimal(RefundTextBox.Text);
				}
				catch
				{
					MessageBox.Show(this, SdlResources.getValue("strValidAmt"), SdlResources.getValue("strAmt"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					RefundTextBox.Focus();
					return;
				}
			}
			else 
			{
				MessageBox.Show(this, SdlResources.getValue("strValidAmt"), SdlResources.getValue("strAmt"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				RefundTextBox.Focus();
				return;
			}
			
			// Checked again in case the texts changed after the button was enabled.
			if (TotalTextBox.Text != PayTotalTextBox.Text)
			{
                MessageBox.Show(this, SdlResources.getValue("strBalanceZero"), SdlResources.getValue("strBal"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// A refund method is needed only when paying now and there is something to refund.
			if (PayNowRadioButton.Checked && refundAmnt != 0)
			{
				refundType = getExpenseType();
                if (refundType <= 0)
                {
					MessageBox.Show(this, SdlResources.getValue("strRefundMeth"), SdlResources.getValue("strHRefMeth"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					RefundTypeComboBox.Focus();
					return;
				}
				// Choosing a credit note needs a Yes in the confirmation box; any other answer
				// leaves the form open.
				if (refundType == (int)ExpenseTypes.CreditNote && MessageBox.Show(SdlResources.getValue("strWarning") + "\n\n" + 
					SdlResources.getValue("strErrCreditNoteTrans") + "\n\n" + SdlResources.getValue("strContinue"), SdlResources.getValue("strCreditNote"), 
					MessageBoxButtons.YesNo,	MessageBoxIcon.Question) != DialogResult.Yes) return;	
			}

            mCanFeeAmount = cancelAmnt;
            mRefundAmount = refundAmnt;
			mMayCancel = true;

            // Logged only on the confirming path, not by Allocate Later.
            SdlDB.DBServer.AddActivity("User applied payments to cancelled reservation",
                                       ActivityCategory.Reservation,
                                       mRes.ReservationID,
                                       SdlCache.ActiveUserID);
			Close();
		}

		private int getExpenseType()
		{
			if (RefundTypeComboBox == null) return -1;
			if (RefundTypeComboBox.SelectedItem == null) return -1;
			// Unboxes the struct that loadRefunds stored.
			return ((ExpenseTypeStruct)RefundTypeComboBox.SelectedItem).mExpenseTypeID;
		}

		private void CancelTextBox_TextChanged (object sender, EventArgs e)
		{
			// The flag stops doTotals' update of the percentage box from firing the percentage
			// handler, which would overwrite the fee just typed.
			mIgnorePercAmnt = true;
			doTotals();
			mIgnorePercAmnt = false;
		}

		private void CancelPercTextBox_TextChanged(object sender, EventArgs e)
		{
			if (mIgnorePercAmnt) return;
			// Values above 100 are reset to "100". This assignment re-enters the handler, which
			// then finds 100 acceptable and carries on.
			if (!string.IsNullOrEmpty(CancelPercTextBox.Text) && decimal.Parse(CancelPercTextBox.Text) > 100) CancelPercTextBox.Text = "100"; 
			// Makes the doTotals run caused by writing CancelTextBox keep the user's percentage
			// text.
			mIgnorePerc = true;
			try
			{
				decimal	perc = Convert.ToDecimal(CancelPercTextBox.Text);
				// Example: a total of -200 at 25% gives -50, written as 50.00.
				decimal amnt = (Convert.ToDecimal(PayTotalTextBox.Text) / 100 * perc);
				if (amnt < 0) amnt *= -1;
				CancelTextBox.Text = amnt.ToString ("0.00");
			}
			catch
			{
				CancelTextBox.Text = "0.00";
			}
			mIgnorePerc = false;
		}

		private void PayNowRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio buttons share this handler, so the refund method can be chosen only while
			// Pay Now is checked.
			RefundTypeComboBox.Enabled = PayNowRadioButton.Checked;
		}

		private void buttonAllocateLater_Click(object sender, EventArgs e)
		{
            mCanFeeAmount = 0;
            mRefundAmount = 0;
			mMayCancel = true;
			// Makes PayNow read false for the caller; this also disables the combo box through the
			// shared handler.
			PayLaterRadioButton.Checked = true;
			Close();
		}

		private void SuhCancelReservation_Load(object sender, EventArgs e)
		{
		}

	}
}
