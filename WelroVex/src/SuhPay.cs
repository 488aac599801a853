/*
 * Records one payment against a reservation, an account or a contact, through a modal dialog. A
 * constructor picks the account and contact pair and prefills the amount and description.
 * getPaymentTypes then fills the payment type, currency and device lists, and doDescription
 * rebuilds the description and the Save state whenever the type or currency changes. Edits to the
 * amount fields run calcRateChange, which turns the forex tendered into a local amount and change.
 * Save runs saveTran, which validates the input, may hand off to an external payment step, then
 * saves the payment and any change or gratuity adjustments. On closing after a successful save,
 * the reservation and its group or conference members may be confirmed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using BelraBex;
using System.Collections.Generic;
using Elegant.Ui;
using static JalvaVel.SdlDB;
using System.Linq;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhPay : FormTemplate
	{
		/// <summary>
		/// Set only in SuhPay_Closing, to the result of saving the reservation as Confirmed, and
		/// stays false otherwise.
		/// </summary>
		public bool ConfirmRes = false;
		private SdhReservation mRes = null;
		/// <summary>
		/// Starts null and is passed by ref to SdlCache.AddTranToTranArray after each transaction
		/// is saved, so callers read the saved rows through TranArray.
		/// </summary>
		private List<SdhTransaction> mTranArray = null;
		public List<SdhTransaction> TranArray
		{
			get { return mTranArray; }
			set { ; }
		}
		/// <summary>
		/// True when the reservation has a group folio, is charged to the master, and is not the
		/// folio reservation itself; it drives the "Room Balance" prefill and description prefix.
		/// </summary>
		private Boolean mRoomBalance = false;
		/// <summary>
		/// -1 means no contact; doText and the balance query test for values above zero.
		/// </summary>
		private int mContactID = -1;
		private int mAccountID = -1;
		/// <summary>
		/// Reset to true at the start of saveTran, cleared by each failed validation or rejected
		/// external payment, and read by SuhPay_Closing together with saveClicked.
		/// </summary>
		private Boolean mMayProcess = true;
		private Boolean saveClicked = false;
		/// <summary>
		/// Field initialisers run before any constructor body, so the venue and currencies are
		/// loaded before InitializeComponent.
		/// </summary>
		private SdlVenueInfo mActiveVenue = DBServer.GetActiveVenue();
		/// <summary>
		/// May be null; getPaymentTypes skips filling the currency list in that case.
		/// </summary>
		private List<SdhCurrency> mCurrencies = DBServer.LoadAllCurrencies();

		private System.Windows.Forms.TextBox DescriptionTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox AmountTextBox;
		private System.Windows.Forms.Label AmountLabel;
		private System.Windows.Forms.Label PayTypeLabel;
		private System.Windows.Forms.ComboBox PayTypecomboBox;
		private System.Windows.Forms.Button SaveButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Label PayDateLabel;
		private System.Windows.Forms.DateTimePicker PayDateTimePicker;
		private System.Windows.Forms.ComboBox comboBoxForex;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxChange;
		private System.Windows.Forms.Label labelChange;
		private System.Windows.Forms.TextBox textBoxForexAmount;
		private System.Windows.Forms.Label labelForexAmount;
		private System.Windows.Forms.Label labelForexRate;
		private System.Windows.Forms.Label labelLocalRate;
		private System.Windows.Forms.ComboBox DevicesComboBox;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Also used for the currency combo items, where mPayTypeID holds a CurrencyID instead of a
		/// payment type id; ToString supplies the text shown in the list.
		/// </summary>
		private struct PayTypeStruct
		{
			public string mName;
			public int mPayTypeID;
			public override string ToString()
			{
				return mName;
			}
		}

		/// <summary>
		/// The first list entry is "&lt;None&gt;" with DeviceID -1, while a default-constructed
		/// value has DeviceID 0.
		/// </summary>
		private struct PaymentDevice
		{
			public string Name;
			public int DeviceID;
			public override string ToString()
			{
				return Name;
			}
		}

		/// <summary>
		/// Contact-only payment: the account is -1 and there is no deposit balance.
		/// </summary>
		public SuhPay(SdhReservation res)
		{
			initialiseContact(res, -1, res.ContactID, decimal.Zero);
		}

	    /// <summary>
	    /// A positive account id wins: the contact stays -1, and only without an account does the
	    /// reservation's own contact get used.
	    /// </summary>
	    public SuhPay(SdhReservation res, int accountID, decimal depositBal)
		{
			int lContactID = -1;
			if (accountID <= 0)
			{
				lContactID = res.ContactID;
			}
			initialiseContact(res, accountID, lContactID, depositBal);
		}
		
		/// <summary>
		/// The reservation's contact is used only when neither an account nor a contact was given.
		/// </summary>
		public SuhPay(SdhReservation res, int accountID, int contactID, decimal depositBal)
		{
			if (accountID <= 0 && contactID <= 0)
			{
				contactID = res.ContactID;
			}
			initialiseContact(res, accountID, contactID, depositBal);
		}

		/// <summary>
		/// InitializeComponent must run before any control is touched. The prefill then takes one
		/// of three paths: the room balance (company plus guest), the deposit balance, or the
		/// balance from the server. Example: BalanceCompany 150 and BalanceGuest -200 give -50,
		/// which is shown as "0.00".
		/// </summary>
		private void initialiseContact(SdhReservation res, int accountID, int contactID, decimal depositBal)
		{
			InitializeComponent();
			this.ActiveControl = AmountTextBox;
			AmountTextBox.Focus();
			mContactID = contactID;
			mAccountID = accountID;

			if (res != null)
			{
				//generic text-validator
				FennolioValidateText.initialise(DescriptionTextBox, SdlCache.UIColumnLength("SdTransactions", "Comments"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
				// Amount fields accept only digits and a dot, up to the stored column length.
				FennolioValidateText.initialise(AmountTextBox, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
				FennolioValidateText.initialise(textBoxForexAmount, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);

				this.mRes = res;
				mRoomBalance = (mRes.GroupReservationFolio > 0 && mRes.ChargeMaster && mRes.ReservationID != mRes.GroupReservationFolio);
				// Selects no payment type, so the doDescription call inside it empties the
				// description before the prefill below writes its own text.
				getPaymentTypes(-1);
				// Leaving no type selected keeps Save disabled until the user commits a choice.
				PayTypecomboBox.SelectedIndex = -1;
				if (mRoomBalance)
				{
					decimal lBalance = (mRes.BalanceCompany + mRes.BalanceGuest);
					AmountTextBox.Text = (lBalance > decimal.Zero ? lBalance.ToString("0.00") : "0.00");
					DescriptionTextBox.Text = "Room Balance";
				}
				else if (depositBal > decimal.Zero && res.ReservationStatusID <= 1 && res.AgentID == mAccountID)
				{
					// Used only for a reservation with status 1 or lower whose agent is the paying
					// account.
					AmountTextBox.Text = depositBal.ToString("0.00");
					DescriptionTextBox.Text = "Deposit";
				}
				else
				{
					// The last argument is true only for a contact-only payment, with a contact
					// and no account.
					decimal lBalance= DBServer.CalculateReservationContactAccountBalance(mRes.ReservationID, mContactID, mAccountID, mContactID > 0 && !(mAccountID > 0)); 
					AmountTextBox.Text = (lBalance > decimal.Zero ? lBalance.ToString("0.00") : "0.00");
				}
			}
			doText();
		}

		/// <summary>
		/// Account-only payment with no reservation; the amount keeps the designer default "0.00".
		/// </summary>
		public SuhPay(int accountID)
		{
			InitializeComponent();
			this.ActiveControl = AmountTextBox;
			AmountTextBox.Focus();
			mContactID = -1;
			mAccountID = accountID;

			//generic text-validator
			FennolioValidateText.initialise(DescriptionTextBox, SdlCache.UIColumnLength("SdTransactions", "Comments"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
			FennolioValidateText.initialise(AmountTextBox, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
			FennolioValidateText.initialise(textBoxForexAmount, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
			getPaymentTypes(-1);
			PayTypecomboBox.SelectedIndex = -1;
			doText();
		}

		/// <summary>
		/// Rebuilds all three lists and reselects the given type, if it passes the filter in
		/// getPaymentTypes; the doDescription call at its end then updates the description and
		/// Save.
		/// </summary>
		public void setVals(decimal pBalance, int pPaymentTypeID)
		{
			AmountTextBox.Text = pBalance.ToString("0.00");
			getPaymentTypes(pPaymentTypeID);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhPay));
			this.DescriptionTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.AmountTextBox = new System.Windows.Forms.TextBox();
			this.AmountLabel = new System.Windows.Forms.Label();
			this.PayTypeLabel = new System.Windows.Forms.Label();
			this.PayTypecomboBox = new System.Windows.Forms.ComboBox();
			this.SaveButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.PayDateLabel = new System.Windows.Forms.Label();
			this.PayDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.comboBoxForex = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxChange = new System.Windows.Forms.TextBox();
			this.labelChange = new System.Windows.Forms.Label();
			this.textBoxForexAmount = new System.Windows.Forms.TextBox();
			this.labelForexAmount = new System.Windows.Forms.Label();
			this.labelForexRate = new System.Windows.Forms.Label();
			this.labelLocalRate = new System.Windows.Forms.Label();
			this.DevicesComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// DescriptionTextBox
			// 
			this.DescriptionTextBox.Location = new System.Drawing.Point(128, 92);
			this.DescriptionTextBox.Name = "DescriptionTextBox";
			this.DescriptionTextBox.Size = new System.Drawing.Size(175, 20);
			this.DescriptionTextBox.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 91);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(109, 20);
			this.label1.TabIndex = 12;
			this.label1.Text = "Description :";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AmountTextBox
			// 
			this.AmountTextBox.Location = new System.Drawing.Point(128, 144);
			this.AmountTextBox.Name = "AmountTextBox";
			this.AmountTextBox.Size = new System.Drawing.Size(90, 20);
			this.AmountTextBox.TabIndex = 5;
			this.AmountTextBox.Text = "0.00";
			this.AmountTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.AmountTextBox.TextChanged += new System.EventHandler(this.AmountTextBox_TextChanged);
			// 
			// AmountLabel
			// 
			this.AmountLabel.Location = new System.Drawing.Point(12, 143);
			this.AmountLabel.Name = "AmountLabel";
			this.AmountLabel.Size = new System.Drawing.Size(109, 20);
			this.AmountLabel.TabIndex = 10;
			this.AmountLabel.Text = "Local Amount :";
			this.AmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PayTypeLabel
			// 
			this.PayTypeLabel.Location = new System.Drawing.Point(12, 12);
			this.PayTypeLabel.Name = "PayTypeLabel";
			this.PayTypeLabel.Size = new System.Drawing.Size(109, 20);
			this.PayTypeLabel.TabIndex = 9;
			this.PayTypeLabel.Text = "Payment Type :";
			this.PayTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PayTypecomboBox
			// 
			this.PayTypecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.PayTypecomboBox.ItemHeight = 13;
			this.PayTypecomboBox.Location = new System.Drawing.Point(128, 12);
			this.PayTypecomboBox.MaxDropDownItems = 10;
			this.PayTypecomboBox.Name = "PayTypecomboBox";
			this.PayTypecomboBox.Size = new System.Drawing.Size(175, 21);
			this.PayTypecomboBox.TabIndex = 0;
			this.PayTypecomboBox.SelectionChangeCommitted += new System.EventHandler(this.PayTypecomboBox_SelectionChangeCommitted);
			// 
			// SaveButton
			// 
			this.SaveButton.Enabled = false;
			this.SaveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SaveButton.Location = new System.Drawing.Point(128, 223);
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Size = new System.Drawing.Size(87, 25);
			this.SaveButton.TabIndex = 10;
			this.SaveButton.Text = "Save & Close";
			this.SaveButton.UseMnemonic = false;
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CloseButton.Location = new System.Drawing.Point(219, 223);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(84, 25);
			this.CloseButton.TabIndex = 11;
			this.CloseButton.Text = "Cancel";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// PayDateLabel
			// 
			this.PayDateLabel.Location = new System.Drawing.Point(13, 66);
			this.PayDateLabel.Name = "PayDateLabel";
			this.PayDateLabel.Size = new System.Drawing.Size(109, 20);
			this.PayDateLabel.TabIndex = 53;
			this.PayDateLabel.Text = "Bank Date :";
			this.PayDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PayDateTimePicker
			// 
			this.PayDateTimePicker.Location = new System.Drawing.Point(128, 66);
			this.PayDateTimePicker.Name = "PayDateTimePicker";
			this.PayDateTimePicker.Size = new System.Drawing.Size(175, 20);
			this.PayDateTimePicker.TabIndex = 2;
			// 
			// comboBoxForex
			// 
			this.comboBoxForex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxForex.Enabled = false;
			this.comboBoxForex.ItemHeight = 13;
			this.comboBoxForex.Location = new System.Drawing.Point(128, 39);
			this.comboBoxForex.MaxDropDownItems = 10;
			this.comboBoxForex.Name = "comboBoxForex";
			this.comboBoxForex.Size = new System.Drawing.Size(175, 21);
			this.comboBoxForex.TabIndex = 1;
			this.comboBoxForex.SelectionChangeCommitted += new System.EventHandler(this.comboBoxForex_SelectionChangeCommitted);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 39);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(109, 20);
			this.label2.TabIndex = 56;
			this.label2.Text = "Forex Exchange :";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxChange
			// 
			this.textBoxChange.Enabled = false;
			this.textBoxChange.Location = new System.Drawing.Point(128, 170);
			this.textBoxChange.Name = "textBoxChange";
			this.textBoxChange.Size = new System.Drawing.Size(90, 20);
			this.textBoxChange.TabIndex = 6;
			this.textBoxChange.Text = "0.00";
			this.textBoxChange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxChange.TextChanged += new System.EventHandler(this.textBoxChange_TextChanged_1);
			// 
			// labelChange
			// 
			this.labelChange.Location = new System.Drawing.Point(12, 169);
			this.labelChange.Name = "labelChange";
			this.labelChange.Size = new System.Drawing.Size(109, 20);
			this.labelChange.TabIndex = 58;
			this.labelChange.Text = "Change :";
			this.labelChange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxForexAmount
			// 
			this.textBoxForexAmount.Enabled = false;
			this.textBoxForexAmount.Location = new System.Drawing.Point(128, 118);
			this.textBoxForexAmount.Name = "textBoxForexAmount";
			this.textBoxForexAmount.Size = new System.Drawing.Size(90, 20);
			this.textBoxForexAmount.TabIndex = 4;
			this.textBoxForexAmount.Text = "0.00";
			this.textBoxForexAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxForexAmount.TextChanged += new System.EventHandler(this.textBoxForexAmount_TextChanged);
			// 
			// labelForexAmount
			// 
			this.labelForexAmount.Location = new System.Drawing.Point(12, 117);
			this.labelForexAmount.Name = "labelForexAmount";
			this.labelForexAmount.Size = new System.Drawing.Size(109, 20);
			this.labelForexAmount.TabIndex = 59;
			this.labelForexAmount.Text = "Forex Tendered :";
			this.labelForexAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelForexRate
			// 
			this.labelForexRate.Location = new System.Drawing.Point(224, 143);
			this.labelForexRate.Name = "labelForexRate";
			this.labelForexRate.Size = new System.Drawing.Size(79, 20);
			this.labelForexRate.TabIndex = 61;
			this.labelForexRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelLocalRate
			// 
			this.labelLocalRate.Location = new System.Drawing.Point(224, 117);
			this.labelLocalRate.Name = "labelLocalRate";
			this.labelLocalRate.Size = new System.Drawing.Size(79, 20);
			this.labelLocalRate.TabIndex = 62;
			this.labelLocalRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DevicesComboBox
			// 
			this.DevicesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DevicesComboBox.Enabled = false;
			this.DevicesComboBox.ItemHeight = 13;
			this.DevicesComboBox.Location = new System.Drawing.Point(128, 196);
			this.DevicesComboBox.MaxDropDownItems = 10;
			this.DevicesComboBox.Name = "DevicesComboBox";
			this.DevicesComboBox.Size = new System.Drawing.Size(175, 21);
			this.DevicesComboBox.TabIndex = 64;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 197);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(109, 20);
			this.label3.TabIndex = 65;
			this.label3.Text = "Payment Device :";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SuhPay
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(315, 255);
			this.ControlBox = false;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.DevicesComboBox);
			this.Controls.Add(this.labelLocalRate);
			this.Controls.Add(this.labelForexRate);
			this.Controls.Add(this.textBoxForexAmount);
			this.Controls.Add(this.labelForexAmount);
			this.Controls.Add(this.labelChange);
			this.Controls.Add(this.textBoxChange);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboBoxForex);
			this.Controls.Add(this.PayDateTimePicker);
			this.Controls.Add(this.PayDateLabel);
			this.Controls.Add(this.DescriptionTextBox);
			this.Controls.Add(this.AmountTextBox);
			this.Controls.Add(this.SaveButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.AmountLabel);
			this.Controls.Add(this.PayTypeLabel);
			this.Controls.Add(this.PayTypecomboBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(321, 284);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(321, 284);
			this.Name = "SuhPay";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Payments";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SuhPay_Closing);
			this.Load += new System.EventHandler(this.SuhPay_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Fills the payment type, currency and device lists, then refreshes the description. payID
		/// preselects a type only when it is positive and present in the filtered list. The
		/// last-used device id is read from the venue's Server key under LocalMachine.
		/// </summary>
		private void getPaymentTypes(int payID)
		{
			PayTypecomboBox.BeginUpdate();
			PayTypecomboBox.Items.Clear();
			PayTypeStruct payType;

			foreach (SdlPaymentType lPaymentType in SdlCache.Payments)
			{
				// Leaves out inactive types, the Change type (it is only written as a separate
				// adjustment) and types not marked for display.
				if (lPaymentType.IsActive && lPaymentType.PaymentTypeID != (int)BelraBex.Enums.PaymentTypeConsts.Change && lPaymentType.DispSelection)
				{
					payType.mName = lPaymentType.Name;
					payType.mPayTypeID = lPaymentType.PaymentTypeID;
					PayTypecomboBox.Items.Add(payType);
					if (payID > 0 && payID == lPaymentType.PaymentTypeID)
					{
						PayTypecomboBox.SelectedItem = payType;
					}
				}
			}
			PayTypecomboBox.EndUpdate();

			comboBoxForex.BeginUpdate();
			comboBoxForex.Items.Clear();
			if (mCurrencies != null)
			{
				foreach (SdhCurrency lExchangeRate in mCurrencies)
				{
					// Currency entries reuse the payment type struct, with the text "Name -
					// Symbol" and the CurrencyID as the id.
					payType.mName = lExchangeRate.Name + " - " + lExchangeRate.Symbol;
					payType.mPayTypeID = lExchangeRate.CurrencyID;
					comboBoxForex.Items.Add(payType);
				}
			}
			comboBoxForex.EndUpdate();

			Microsoft.Win32.RegistryKey lKey = null;
			try
			{
				// Opened read-only and created when missing; an access error leaves the key null,
				// so the device defaults to "<None>".
				lKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lordalia\\LO" + SdlCache.ActiveVenueID.ToString() + "\\Server", false);
				if (lKey == null)
				{
					lKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Lordalia\\LO" + SdlCache.ActiveVenueID.ToString() + "\\Server");
				}
			}
			catch (UnauthorizedAccessException)
			{
				lKey = null;
			}
			catch (System.Security.SecurityException)
			{
				lKey = null;
			}
			int lDeviceID = -1;
			if (lKey != null)
			{
				Object lObj = lKey.GetValue("LastUsedDeviceID");
				if (lObj != null)
				{
					// The unboxing cast expects an integer value, matching what saveRegistryValue
					// writes.
					lDeviceID = (int)lObj;
				}
			}

			DevicesComboBox.BeginUpdate();
			DevicesComboBox.Items.Clear();
			PaymentDevice lDevice = new PaymentDevice();
			lDevice.DeviceID = -1;
			lDevice.Name = "<None>";
			DevicesComboBox.Items.Add(lDevice);
			DevicesComboBox.SelectedItem = lDevice;
			List<SdlPaymentDevices> lPaymentDevices = (List<SdlPaymentDevices>)DBServer.LoadAllPaymentDevices();
			for (int i = 0; i < lPaymentDevices.Count; i++)
			{
				lDevice.DeviceID = lPaymentDevices[i].PaymentDeviceID;
				lDevice.Name = lPaymentDevices[i].Name;
				DevicesComboBox.Items.Add(lDevice);
				if (lDeviceID == lDevice.DeviceID) DevicesComboBox.SelectedItem = lDevice;
			}
			// When at least one device loaded, the selection ends on the first loaded device,
			// replacing any match from the registry value.
			if (DevicesComboBox.Items.Count > 1) DevicesComboBox.SelectedIndex = 1; 
			DevicesComboBox.EndUpdate();

			doDescription();
		}

		/// <summary>
		/// True only for payment type ids 14 and 15; doDescription tests the same pair.
		/// </summary>
		private Boolean isForexPaymentType()
		{
			int lPayID = getPaymentType();
			return (lPayID == 14 || lPayID == 15);
		}

		/// <summary>
		/// Resets all forex and device controls first, then enables only those the committed type
		/// needs; the device list is enabled only for type id 2.
		/// </summary>
		private void PayTypecomboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			comboBoxForex.Enabled = false;
			textBoxForexAmount.Enabled = false;
			comboBoxForex.SelectedIndex = -1;
			labelForexAmount.Text = "Forex Tendered :";
			labelForexRate.Text = "";
			labelLocalRate.Text = "";
            DevicesComboBox.Enabled = false;
			if (PayTypecomboBox.SelectedItem != null)
			{
				PayTypeStruct lItem = (PayTypeStruct)PayTypecomboBox.SelectedItem;
				if (isForexPaymentType())
				{
					textBoxForexAmount.Enabled = true;
					comboBoxForex.Enabled = true;
					// The first currency is picked automatically, so getForexPaymentType returns a
					// valid id right away.
					if (comboBoxForex.Items.Count > 0) comboBoxForex.SelectedIndex = 0;
				}
				else
				{
					// Setting the text raises textBoxForexAmount_TextChanged, which reruns
					// calcRateChange.
					textBoxForexAmount.Text = "0.00";
				}
				if (lItem.mPayTypeID == 2)
				{
					DevicesComboBox.Enabled = true;
				}
			}
			doDescription();
			calcRateChange();
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			Close();
		}


		/// <summary>
		/// Applies only to forex types: blank or unparseable forex text shows an error, moves focus
		/// back, and returns false; parsing uses the current culture.
		/// </summary>
		private Boolean doForexChecks()
		{
			if (isForexPaymentType())
			{
				if (textBoxForexAmount.Text.Trim().Length <= 0)
				{
					MessageBox.Show(this, "Enter a valid forex amount !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
					textBoxForexAmount.Focus();
					return false;
				}
				else
				{
					try
					{
						decimal v = Convert.ToDecimal(textBoxForexAmount.Text);
					}
					catch
					{
						MessageBox.Show(this, "Enter a valid forex amount !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
						textBoxForexAmount.Focus();
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Checks run in order: payment type, then description, forex input, amount text, then a
		/// non-zero value. Each failure shows a message, focuses the field, clears mMayProcess and
		/// returns. Some types then need an external step (a payment dialog, a banking process or a
		/// card device) before the transaction is saved and the form closes.
		/// </summary>
		private void saveTran()
		{
			int payType = -1;
			string description = string.Empty;
			decimal amount = 0;
			mMayProcess = true;
			payType = getPaymentType();
			if (payType > 0)
			{
				// Text made only of spaces passes this check and is then trimmed to an empty
				// comment.
				if (DescriptionTextBox.Text != string.Empty && DescriptionTextBox.Text.Length > 0) //check for description
				{
					description = DescriptionTextBox.Text.Trim();
					if (!doForexChecks()) //check for forex
					{
						mMayProcess = false; return;
					}
					if (AmountTextBox.Text != string.Empty && AmountTextBox.Text.Length > 0) //check amount
					{
						try
						{
							if (isForexPaymentType())
							{
								// For forex the local amount comes from the forex tendered, not
								// from AmountTextBox: 200 tendered at a rate of 2 gives 100, so
								// the full tendered value is recorded and any change is saved
								// separately.
								amount = Convert.ToDecimal(textBoxForexAmount.Text) / getForexExchangeRate(getForexPaymentType());
							}
							else
							{
								amount = Convert.ToDecimal(AmountTextBox.Text);
							}
						}
						catch 
						{
							MessageBox.Show(this, SdlResources.getValue("strValidAmt"), SdlResources.getValue("strAmt"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							AmountTextBox.Focus(); 
							mMayProcess = false; return;
						}
						if (amount != decimal.Zero)
						{
							// Payments are stored as negative amounts: 250.00 becomes -250.00, and
							// a negative entry is kept as it is.
							if (amount > decimal.Zero) amount *= decimal.MinusOne;
							string lReference = string.Empty;
							// Type 12 opens SuhVCSPayment with the positive amount and an email
							// address taken from a contact, from the account, or from the built-in
							// default.
							if (payType == 12)
							{
								string lDefaultEmailAddressName = "info@payments.example";
								SdlContact lContact = new SdlContact();
								if (mAccountID > 0)
								{
									SdlAccount lAccount = DBServer.LoadAccount(mAccountID);

									// With no reservation the account's default contact is used;
									// otherwise the choice depends on whether the account is the
									// reservation's other account and/or its agent.
									if (mRes == null || mRes.ReservationID < 0)
									{
										//Account transaction-> Allocate to Account contact: 
										lContact = DBServer.LoadContact(lAccount.defaultContactID);
									}
									else if (mRes.OtherAccID == mAccountID && mRes.OtherAccID == mRes.AgentID && mRes.PaymentContactID > 0)
									{
										//Account transaction-> Allocate to person paying for the reservation: 
										lContact = DBServer.LoadContact(mRes.PaymentContactID);
									}
									else if (mRes.OtherAccID == mAccountID)
									{
										//Account transaction-> Allocate to person booking the reservation: 
										lContact = DBServer.LoadContact(mRes.BookedByContactID);
									}
									else if (mRes.AgentID == mAccountID)
									{
										//Account transaction-> Allocate to person paying for the reservation: 
										lContact = DBServer.LoadContact(mRes.PaymentContactID);
									}
									else
									{
										//Account transaction-> Allocate to Account contact: 
										lContact = DBServer.LoadContact(lAccount.defaultContactID);
									}

									//Email: 
									if (lContact != null && !String.IsNullOrEmpty(lContact.EmailAddress))
									{
										lDefaultEmailAddressName = lContact.EmailAddress;
									}
									else if (!String.IsNullOrEmpty(lAccount.emailAddress))
									{
										lDefaultEmailAddressName = lAccount.emailAddress;
									}
								} 
								else
								{
									lContact = SdlCache.GetContact(mContactID);
									if (lContact != null && !String.IsNullOrEmpty(lContact.EmailAddress))
									{
										lDefaultEmailAddressName = lContact.EmailAddress;
									}
								}
								SuhVCSPayment fVCSPayment = new SuhVCSPayment((mRes == null ? -1 : mRes.ReservationID), mAccountID, mContactID, description, ((amount * decimal.MinusOne)), lDefaultEmailAddressName);
								// The dialog can dispose itself during construction, and then
								// nothing is saved.
								if (fVCSPayment.IsDisposed)
								{ 
									mMayProcess = false; return; 
								}
								fVCSPayment.ShowDialog(this);
								// Whether the transaction is saved, and its card reference, come
								// from the dialog.
								mMayProcess = fVCSPayment.PaymentAccepted;
								lReference = fVCSPayment.Reference;
							}
							else if (payType == 17)
							{
								// Type 17 runs an external Banking.exe with the venue id and the
								// positive amount, and blocks until it exits; only exit code 1
								// lets the save continue. The executable path depends on the
								// machine name.
								System.Diagnostics.Process lProcess = new System.Diagnostics.Process();
								if (System.Environment.MachineName.ToUpper() == "DEVBOX-PC")
								{
									//for debug
									lProcess.StartInfo.FileName = "C:\\LordaliaCode\\trunk\\Banking\\bin\\Debug\\Banking.exe";
								}
								else
								{
									lProcess.StartInfo.FileName = System.Windows.Forms.Application.StartupPath + "\\mPay\\Banking.exe";
								}
								lProcess.StartInfo.Arguments = SdlCache.ActiveVenueID.ToString() + " " + (amount * decimal.MinusOne).ToString();
								lProcess.Start();
								lProcess.WaitForExit();
								mMayProcess = (lProcess.ExitCode == 1);
							}
							else if (payType == 20)
							{ 
								// Type 20 is saved with a positive amount, unlike the other types.
								amount = Math.Abs(amount);
							}

							if (mMayProcess)
							{
								SdhTransaction tran = DBServer.LoadTransaction(Enums.TransactionTypes.Payment);
								// The date comes from the picker and the time of day from the
								// clock.
								tran.BankDate = new DateTime(PayDateTimePicker.Value.Year, PayDateTimePicker.Value.Month, PayDateTimePicker.Value.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
								tran.CreditCardReference = lReference;
								if (mRes == null)
								{
									tran.ReservationID = -1;
									tran.ConfResID = -1;
									tran.DateEffective = DateTime.Now;
								}
								else
								{
									tran.ReservationID = mRes.ReservationID;
									// Effective date: the arrival if it is later than the bank
									// date, now if today is the arrival day or now lies inside the
									// stay, otherwise the arrival (for example after departure).
									if (mRes.DateArrival > tran.BankDate) tran.DateEffective = mRes.DateArrival;
									else if (DateTime.Now.Date == mRes.DateArrival.Date || (DateTime.Now > mRes.DateArrival && DateTime.Now < mRes.DateDeparture)) tran.DateEffective = DateTime.Now;
									else tran.DateEffective = mRes.DateArrival;
									// ConfResID is set only for conference reservations; otherwise
									// it keeps the value LoadTransaction gave it.
									if (mRes.IsConference) tran.ConfResID = mRes.ConfResID;
								}
								tran.AccountID = mAccountID;
								tran.ContactID = mContactID;
								tran.PaymentTypeID = payType;
								tran.Comments = description;
								tran.Amount = amount;
								if (!String.IsNullOrEmpty(JalvaVel.SdlCache.ActiveTerminal.TerminalNo))
								{
									tran.TerminalID = JalvaVel.SdlCache.ActiveTerminal.TerminalNo;
								}
								if (isForexPaymentType())
								{
									//add the change
									if (textBoxChange.Text.Trim().Length > 0)
									{
										// The change adjustment is saved before the payment so
										// that its TransactionID can be stored in the payment's
										// ChangeTransactionID.
										decimal lChange = Convert.ToDecimal(textBoxChange.Text);
										if (lChange > decimal.Zero)
										{
											SdhTransaction lTran = DBServer.LoadTransaction(Enums.TransactionTypes.Adjustment);
											lTran.DateEffective = DateTime.Now;
											lTran.ReservationID = tran.ReservationID;
											lTran.ConfResID = tran.ConfResID;
											lTran.AccountID = tran.AccountID;
											lTran.ContactID = tran.ContactID;
											lTran.PaymentTypeID = (int)BelraBex.Enums.PaymentTypeConsts.Change;
											lTran.Comments = SdlCache.GetPaymentTypeDescription((int)BelraBex.Enums.PaymentTypeConsts.Change);
											lTran.Amount = lChange;
											DBServer.SaveReservationTransaction(ref lTran, SdlCache.ActiveUserID);
											SdlCache.AddTranToTranArray(lTran, ref mTranArray);
											tran.ChangeTransactionID = lTran.TransactionID;
										}
									}
									int lForexID = getForexPaymentType();
									tran.ForexCurrencyID = lForexID;
									tran.ForexAmount = Convert.ToDecimal(textBoxForexAmount.Text);
									tran.ForexExchangeRate = getForexExchangeRate(lForexID);
									tran.ForexSymbol = getForexExchangeSymbol(lForexID);
								}
								//add card device if EFT
								PaymentDevice lDevice = new PaymentDevice();
								// For any type other than 2 the default struct gives DeviceID 0,
								// and that 0 is also written to the registry as the last-used
								// device.
								if (payType == 2 && DevicesComboBox.SelectedItem != null)
								{
									lDevice = (PaymentDevice)DevicesComboBox.SelectedItem;
								}
								tran.PaymentDeviceID = lDevice.DeviceID;
								saveRegistryValue(lDevice.DeviceID);
								// Gratuity
								decimal lChangeAmount = 0;
								// For a device of type 2, StartTransaction may return a different
								// amount. With both values negative, tran.Amount -100 and -110
								// back gives a change amount of 10, saved as a gratuity while
								// tran.Amount stays -100. Otherwise the returned amount replaces
								// tran.Amount.
								if (PayBayInterface.GetPaymentDeviceType(tran.PaymentDeviceID) == 2) //iPOS 2 only
								{
									lReference = string.Empty;
									if (PayBayInterface.StartTransaction(tran.PaymentDeviceID, Enums.PayBayTransactionType.Sale, ref amount, out lReference))
									{
										if (amount < tran.Amount)
										{
											lChangeAmount = (amount - tran.Amount) * decimal.MinusOne;
										}
										else
										{
											tran.Amount = amount;
										}
										tran.CreditCardReference = lReference;
									}
									else
									{
										SdlDB.WriteLog("Trans Failed", SdlDB.LogType.Events);
										MessageBox.Show(this, "Could not process credit card transaction !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
										mMayProcess = false; return;
									}
								}
								// Only after a successful save are the gratuity, the activity
								// entry, the list update and the cash drawer handled. A failed
								// save closes the form with mMayProcess false, so closing confirms
								// nothing.
								if (DBServer.SaveReservationTransaction(ref tran, SdlCache.ActiveUserID))
								{
									if (lChangeAmount > decimal.Zero)
									{
										addGratuity(tran, lChangeAmount);
									}
									DBServer.AddActivity("User applied " + PayTypecomboBox.Text.Trim() + " payment", Enums.ActivityCategory.Transaction, tran.TransactionID, SdlCache.ActiveUserID);
									SdlCache.AddTranToTranArray(tran, ref mTranArray);
									if (tran.PaymentTypeID == (int)BelraBex.Enums.PaymentTypeConsts.Cash) Opendrawer();
									Close();
								}
								else
								{
									if (tran.PaymentDeviceID > 0) MessageBox.Show(this, "Could not process credit card transaction !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
									mMayProcess = false; Close(); return;
								}
							}
						}
						else
						{
							MessageBox.Show(this, SdlResources.getValue("strValidAmt"), SdlResources.getValue("strAmt"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							AmountTextBox.Focus(); mMayProcess = false; return;
						}
					}
					else
					{
						MessageBox.Show(this, SdlResources.getValue("strValidAmt"), SdlResources.getValue("strAmt"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						AmountTextBox.Focus(); mMayProcess = false; return;
					}
				}
				else
				{
					MessageBox.Show(this, SdlResources.getValue("strEnterDescPay"), SdlResources.getValue("strDesc"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					DescriptionTextBox.Focus(); mMayProcess = false; return;
				}
			}
			else
			{
				MessageBox.Show(this, SdlResources.getValue("strSelPayType"), SdlResources.getValue("strPayType"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				PayTypecomboBox.Focus(); mMayProcess = false; return;
			}
		}

		/// <summary>
		/// Copies the saved payment into an expense adjustment for the gratuity, clears its ids so
		/// that it saves as a new row, and applies tax from expense tax info 26. The caller ignores
		/// the result.
		/// </summary>
		private bool addGratuity(SdhTransaction pTran, decimal pAmount)
		{
			SdhTransaction lTran = SdlCache.DeepCopy(pTran);
			lTran.TransactionType = BelraBex.Enums.TransactionTypes.Adjustment;
			lTran.Comments = SdlCache.GetExpenseTypeDescription((int)BelraBex.Enums.ExpenseTypeConsts.GratuityDebit);
			lTran.TransactionID = -1;
			lTran.LevyID = lTran.PaymentTypeID = lTran.ProductID = -1;
			lTran.ExpenseTypeID = (int)BelraBex.Enums.ExpenseTypeConsts.GratuityDebit;
			lTran.AmountInclLevies = 0;
			lTran.Amount = pAmount;
			lTran.Quantity = 1;
			lTran.DateEffective = DateTime.Now;
			lTran.Tip_UserID = pTran.UserID;
			lTran.IsPOSPrinted = true;
			// Only the first tax entry is used, and only when it is active.
			List<BelraBex.Structs.TaxInfo> lTaxes = JalvaVel.SdlCache.GetExpenseTaxInfos(26);
			Boolean lIsLongStay = false;
			if (lTaxes != null)
			{
				for (int i=0; i<lTaxes.Count; i++)
				{
					if (i == 0)
					{
						if (lTaxes[i].mIsActive)
						{
							lTran.Tax1ID = lTaxes[i].mTaxID;
							string lTaxLabel = lTran.TaxLabel;
							lTran.Tax1 = JalvaVel.SdlCache.CalculateTax(ref lIsLongStay, lTran.Amount, lTaxes[i].mTaxID, lTran.ProductID, DateTime.Now.Date, lTran.RateNameID, ref lTaxLabel, lTran.Quantity);
							lTran.Tax1Perc = lTaxes[i].mPercentage;
							lTran.IsLongStay = lIsLongStay;
							lTran.TaxLabel = lTaxLabel;
						}
					}
				}
			}
			// These -1 values are passed as the group folio and progressive arguments of
			// SaveNewTransaction.
			int mProgressive = -1;
			int mGroupReservationFolio = -1;
			
			return DBServer.SaveNewTransaction(ref lTran, mGroupReservationFolio, mProgressive, -1, -1, true, lTran.UserID);
		}

		/// <summary>
		/// Opens the key writable, creating it if needed; access errors are swallowed, so the
		/// device is simply not remembered.
		/// </summary>
		private void saveRegistryValue(int pDeviceID)
		{
			try
			{
				Microsoft.Win32.RegistryKey lKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lordalia\\LO" + SdlCache.ActiveVenueID.ToString() + "\\Server", true);
				if (lKey == null)
				{
					lKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Lordalia\\LO" + SdlCache.ActiveVenueID.ToString() + "\\Server");
				}
				if (lKey != null)
				{
					lKey.SetValue("LastUsedDeviceID", pDeviceID);
				}
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (System.Security.SecurityException)
			{
			}
		}

		/// <summary>
		/// saveClicked stays true even if saveTran fails; SuhPay_Closing also requires mMayProcess
		/// before it confirms anything.
		/// </summary>
		private void SaveButton_Click(object sender, EventArgs e)
		{
			saveClicked = true;
			saveTran();
		}

		/// <summary>
		/// Native drawer calls, used only by Opendrawer.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("USBCR.DLL")]
		private static extern int DrawerOpen(int drawerNum);

		[System.Runtime.InteropServices.DllImport("USBCR.DLL")]
		private static extern int DrawerState(int drawerNum);

		private void YesDepositRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			doDescription();
		}

		/// <summary>
		/// Returns -1 when no type is selected, which every caller treats as "no payment type".
		/// </summary>
		private int getPaymentType()
		{
			if (PayTypecomboBox.SelectedItem == null)
			{
				return -1;
			}
			else
			{
				PayTypeStruct lt = (PayTypeStruct)PayTypecomboBox.SelectedItem;
				return lt.mPayTypeID;
			}
		}

		/// <summary>
		/// Returns the CurrencyID of the selected currency, or -1 when none is selected.
		/// </summary>
		private int getForexPaymentType()
		{
			if (comboBoxForex.SelectedItem == null)
			{
				return -1;
			}
			else
			{
				PayTypeStruct lt = (PayTypeStruct)comboBoxForex.SelectedItem;
				return lt.mPayTypeID;
			}
		}

		private string getPaymentTypeName()
		{
			if (PayTypecomboBox.SelectedItem == null)
			{
				return "";
			}
			else
			{
				return ((PayTypeStruct)PayTypecomboBox.SelectedItem).ToString();
			}
		}

		/// <summary>
		/// Overwrites the description with a prefix ("Deposit - " when arrival is after the picked
		/// date, "Room Balance - " for a room balance) followed by the type name. Save is enabled
		/// only when a type is chosen; for forex types a missing currency or an exchange date
		/// before today disables Save again and shows a warning.
		/// </summary>
		private void doDescription()
		{
			if (mRes != null && mRes.DateArrival > PayDateTimePicker.Value.Date) //deposit
			{
				DescriptionTextBox.Text = "Deposit - ";
			}
			else if (mRoomBalance) //balance
			{
				DescriptionTextBox.Text = "Room Balance - ";				
			}
			else
			{
				DescriptionTextBox.Text = "";
			}

			int payID = getPaymentType();
			SaveButton.Enabled = (payID > 0);
			if (payID > 0)
			{
				DescriptionTextBox.Text += getPaymentTypeName(); //description follows
				if (payID == 14 || payID == 15)
				{
					int forexID = getForexPaymentType();
					if (forexID > 0)
					{
						SdhCurrency lCurrency = JalvaVel.SdlCache.GetCurrency(forexID, mCurrencies);
						if (lCurrency != null && lCurrency.CurrencyID > 0)
						{
							DescriptionTextBox.Text += " (" + lCurrency.Name + " - " + lCurrency.Symbol + ")";
							labelForexAmount.Text = "Forex Tendered " + lCurrency.Symbol + " :";
						}
						else
						{
							SaveButton.Enabled = false;
							MessageBox.Show(this, "We could not find the Foreign Exchange on your system.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
						// Runs on each refresh with a forex currency selected, so an outdated
						// exchange date warns again on every type or currency change.
						if (JalvaVel.SdlDB.DBServer.GetForexDate() < DateTime.Today.Date)
						{
							SaveButton.Enabled = false;
							MessageBox.Show(this, "Please enter Foreign Exchange for TODAY before continuing. (see Front Desk -->  Foreign Exchange).", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
					else
					{
						SaveButton.Enabled = false;
						MessageBox.Show(this, "Please enter Foreign Exchange before continuing. (see Front Desk -->  Foreign Exchange).", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
			}
			else
			{
				DescriptionTextBox.Text = string.Empty;
			}
		}

		/// <summary>
		/// The title names the contact only for a contact-only payment; otherwise it names the
		/// account, including the -1 account when neither id is set.
		/// </summary>
		private void doText()
		{
			if (mContactID > 0 && mAccountID <= 0)
			{
				this.Text = "Payments allocated to : " + DBServer.GetContactNameSurname(mContactID);
			}
			else
			{
				this.Text = "Payments allocated to : " + DBServer.GetAccountName(mAccountID);
			}
			labelChange.Text = "Change " + SdlCache.ActiveVenueCurrencySymbol + " :";
			AmountLabel.Text = "Local Amount " + SdlCache.ActiveVenueCurrencySymbol + " :";
		}

		/// <summary>
		/// Runs on every close, including Cancel and a failed permission check, but changes data
		/// only after a successful Save. It requires the deposit date to equal the arrival date or
		/// a non-zero deposit balance, status 0 or lower, and a venue that forces deposits. The
		/// question is asked last, so it appears only when all the other conditions hold.
		/// </summary>
		private void SuhPay_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (mRes == null) return;
			decimal depositBalance = DBServer.CalculateDepositOnReservation(mRes.ReservationID, mContactID, mAccountID);
			if (mRes.DateArrival.Date == mRes.DepositDate.Date || depositBalance != decimal.Zero)
			{
				if (mRes.ReservationStatusID <= 0 && mActiveVenue.ForceDepositPayment && saveClicked && mMayProcess && MessageBox.Show(this, SdlResources.getValue("strDepRec"), SdlResources.getValue("strResStatus"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					if (mRes.ChargeMaster == false && mActiveVenue.ForceDepositPayment)
					{
						//DONE BY TRIGGER ...
					}
					else if (mRes.GroupReservationFolio > 0) //done for group owner only. If linked, take no action
					{
						// Group members are updated only when the user agrees; the reservation
						// itself is confirmed below either way.
						if (MessageBox.Show(this, SdlResources.getValue("strConfirmEntireG"), SdlResources.getValue("strGroup"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
						{
							DBServer.ChangeGroupVals(mRes.ReservationID, mRes.GroupReservationFolio, "ReservationStatusID", 1, false);
						}
					}
					else if (mRes.IsConference)
					{
						Cursor lCursor = Cursor.Current;
						Cursor.Current = Cursors.WaitCursor;
						// Only member reservations that are neither the conference nor a
						// conference room are confirmed here.
						foreach (SdhReservation lRes in DBServer.GetConferenceReservations(mRes.ReservationID).Where(a => (!a.IsConference && !a.IsConfRoom)))
						{
							SdhReservation lRes2 = lRes;
							lRes2.ReservationStatusID = (int)BelraBex.Enums.ReservationStatusConsts.Confirmed;
							DBServer.SaveReservation(ref lRes2, SdlCache.ActiveUserID);
						}
						Cursor.Current = lCursor;
					}
					mRes.ReservationStatusID = (int)BelraBex.Enums.ReservationStatusConsts.Confirmed;
					ConfirmRes = DBServer.SaveReservation(ref mRes, SdlCache.ActiveUserID);
					if (!mRes.IsConfRoom && !mRes.IsConference && SdlCache.AutomateCorrespondenceActive(true))
					{
						if (MessageBox.Show(this, "Must the automated actions be activated ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							if (mActiveVenue.AllowSMSWebservice)
							{
								// Only the first automated correspondence entry is used for both
								// the SMS and the document.
								if (SdlCache.AutomateCorrespondence[0].SendSMS)
								{
									SdlCache.SendSMS(mRes, SdlCache.AutomateCorrespondence[0].SMSText);
								}
							}
							if (SdlCache.AutomateCorrespondence[0].SendDOC)
							{
								new DorraVan.FennolioWordApplication(mRes, SdlCache.AutomateCorrespondence[0].DOCName);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Closes at once if the user lacks permission 814, then sets the bank date to today.
		/// </summary>
		private void SuhPay_Load(object sender, System.EventArgs e)
		{
			if (!SdlCache.ActiveUserMayExecute(814, this))
			{
				Close();
			}
			PayDateTimePicker.Value = DateTime.Today;
		}

		/// <summary>
		/// At venue 15667 the native drawer 7 opens only when DrawerState returns 113; other venues
		/// run Till.bat from the startup folder if it exists.
		/// </summary>
		public void Opendrawer()
		{
			if (SdlCache.ActiveVenueID == 15667)
			{
				if (DrawerState(7) == 113)
				{ 
					//You can replace this by:   if (DrawerState(7) == Convert.ToInt32('q')) ...
					DrawerOpen(7);
				}
			}
			else
			{
				//Test and Other Customers...
				if (System.IO.File.Exists(Application.StartupPath + "\\Till.bat"))
				{
					System.Diagnostics.Process.Start(Application.StartupPath + "\\Till.bat");
				}
			}
		}

		private void comboBoxForex_SelectionChangeCommitted(object sender, EventArgs e)
		{
			doDescription();
			calcRateChange();
		}

		/// <summary>
		/// Keeps at most two decimals by dropping the last character. Setting Text raises this
		/// event again, so pasting "1.2345" becomes "1.234" and then "1.23".
		/// </summary>
		private void AmountTextBox_TextChanged(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(AmountTextBox.Text) && AmountTextBox.Text.Contains('.'))
			{
				int lIndex = AmountTextBox.Text.IndexOf(".");
				if (AmountTextBox.Text.Length > lIndex + 3)
				{
					AmountTextBox.Text = AmountTextBox.Text.Remove(AmountTextBox.Text.Length - 1, 1);
					AmountTextBox.SelectionStart = AmountTextBox.Text.Length + 1;
				}
			}
			calcRateChange();
		}

		private void textBoxForexAmount_TextChanged(object sender, EventArgs e)
		{
			calcRateChange();
		}

		/// <summary>
		/// Converts the forex tendered to local money and subtracts the local amount to get the
		/// change, shown as zero if negative. Example: rate 2, 250 tendered and amount 100 give a
		/// local value of 125, a forex equivalent of 200 and change of 25. A parse failure stops
		/// the update partway, and the exception is swallowed.
		/// </summary>
		private void calcRateChange()
		{
			try
			{
				labelForexRate.Text = "";
				labelLocalRate.Text = "";
				textBoxChange.Text = "0.00";
				int lcurrencyID = getForexPaymentType();
				if (lcurrencyID > 0)
				{
					decimal lChange = decimal.Zero;
					if (textBoxForexAmount.Text.Trim().Length > 0)
					{
						lChange = Convert.ToDecimal(textBoxForexAmount.Text) / getForexExchangeRate(lcurrencyID);
					}
					else
					{
						lChange = decimal.Zero;
					}
					if (textBoxForexAmount.Text.Trim().Length > 0)
					{
						labelLocalRate.Text = "(" + SdlCache.ActiveVenueCurrencySymbol + ((Convert.ToDecimal(textBoxForexAmount.Text) / getForexExchangeRate(lcurrencyID)).ToString("0.00") + ")");
					}
					if (AmountTextBox.Text.Trim().Length > 0)
					{
						labelForexRate.Text = "(" + getForexExchangeSymbol(lcurrencyID) + ((Convert.ToDecimal(AmountTextBox.Text) * getForexExchangeRate(lcurrencyID)).ToString("0.00####") + ")");
						lChange -= Convert.ToDecimal(AmountTextBox.Text);
					}
					textBoxChange.Text = (lChange < decimal.Zero ? decimal.Zero.ToString("0.00") : lChange.ToString("0.00"));
				}
			}
			catch 
			{
				;    
			}

		}

		/// <summary>
		/// An unknown currency gives a rate of 1, so amounts pass through unconverted.
		/// </summary>
		private decimal getForexExchangeRate(int pForexPaymentTypeID)
		{
			SdhCurrency lCurrency = SdlCache.GetCurrency(pForexPaymentTypeID, mCurrencies);
			if (lCurrency == null || lCurrency.CurrencyID <= 0)
			{
				return decimal.One;
			}
			return lCurrency.ExchangeRate;
		}

		private string getForexExchangeSymbol(int pForexPaymentTypeID)
		{
			SdhCurrency lCurrency = SdlCache.GetCurrency(pForexPaymentTypeID, mCurrencies);
			if (lCurrency == null || lCurrency.CurrencyID <= 0)
			{
				return "";
			}
			return lCurrency.Symbol;
		}

		/// <summary>
		/// Applies the same two-decimal trimming as AmountTextBox_TextChanged to the change field.
		/// </summary>
		private void textBoxChange_TextChanged_1(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(textBoxChange.Text) && textBoxChange.Text.Contains('.'))
			{
				int lIndex = textBoxChange.Text.IndexOf(".");
				if (textBoxChange.Text.Length > lIndex + 3)
				{
					textBoxChange.Text = textBoxChange.Text.Remove(textBoxChange.Text.Length - 1, 1);
					textBoxChange.SelectionStart = textBoxChange.Text.Length + 1;
				}
			}
		}
	}
}
