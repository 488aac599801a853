/*
 * Shows a modal dialog for one account. The dialog loads or receives the account, hands it to the
 * embedded FennolioAccount control for editing, and sets the title and type button from the
 * account type. When OK is pressed, OK_Clicked checks the name, account number, group code and
 * venue reference. It then copies the control's fields into the account and saves it with SdlDB.
 * If the active flag changed since load, it logs an activity. Finally it reloads
 * SdlCache.Accounts. The Load handler closes the dialog when the user lacks the permission for
 * editing or creating this kind of account.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Elegant.Ui;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Dialog that edits one SdlAccount through the embedded FennolioAccount control. OK validates,
	/// saves, logs any activation change and reloads the account cache.
	/// </summary>
	public class SuhAccount : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Account being edited; OK_Clicked replaces it with the control's Account and then with
		/// the copy returned by SaveAccount.
		/// </summary>
		public SdlAccount mAccount;
		private FennolioAccount fennolioAccount1;
		private string mAccountCell = 	"";
		private string mAccountTel = 	"";
		private string mAccountEmail = 	"";
		private string mAccountPostalCntry = 	"";
		private string mAccountPostalProv = 	"";
		private string mAccountPostalCit = 	"";
		private string mAccountPostalAddress = 	"";
		private string mAccountPostalCode = 	"";


		/// <summary>
		/// Passed to fennolioAccount1.initialise; only the three- and four-argument type
		/// constructors can set it true.
		/// </summary>
		private bool mFromRes = false;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button TypeButton;
		/// <summary>
		/// Active flag as loaded, compared with the saved account in OK_Clicked to decide whether
		/// an activation or deactivation activity is logged.
		/// </summary>
		private bool mIsActive = true;
		
        /// <summary>
        /// When true, the edit and create permission checks (506 and 504) in SuhAccount_Load are
        /// skipped; it is also handed to the control.
        /// </summary>
        private bool mFromSetupAdmin = false;

		private System.Windows.Forms.Button AttachmentsButton;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Uses the given account object as is; its type is resolved in initialise from AccountType
		/// or accountTypeID.
		/// </summary>
		public SuhAccount(SdlAccount pAccount)
		{
			mIsActive = pAccount.isActive;
			initialise(pAccount);
		}

		/// <summary>
		/// Loads the account by ID and keeps whatever type it was stored with.
		/// </summary>
		public SuhAccount(int pAccountID)
		{
			SdlAccount lAccount = JalvaVel.SdlDB.DBServer.LoadAccount(pAccountID);
			mIsActive = lAccount.isActive;
			initialise(lAccount);
		}
		/// <summary>
		/// Overrides the loaded account's type before initialise, so the title comes from the given
		/// type. The contacts page is added only for an existing account (ID above 0).
		/// </summary>
		public SuhAccount(int pAccountTypeID, int pAccountID, bool pFromRes, bool pFromSetupAdmin)
		{
			SdlAccount lAccount = JalvaVel.SdlDB.DBServer.LoadAccount(pAccountID);
			mIsActive = lAccount.isActive;
			lAccount.accountTypeID = pAccountTypeID;
			lAccount.AccountType = JalvaVel.SdlCache.GetAccountType(pAccountTypeID);
			mFromSetupAdmin = pFromSetupAdmin;
			mFromRes = pFromRes;
			initialise(lAccount);
			if (pAccountID > 0)
			{
				// this.Text was set to the type name by initialise, so the contacts page gets true
				// only when that name is exactly "Supplier".
				fennolioAccount1.addContactsPage(this.Text == "Supplier");
			}
		}
		public SuhAccount(int pAccountTypeID, int pAccountID)
		{
			SdlAccount lAccount = JalvaVel.SdlDB.DBServer.LoadAccount(pAccountID);
			mIsActive = lAccount.isActive;
			lAccount.accountTypeID = pAccountTypeID;
			lAccount.AccountType = JalvaVel.SdlCache.GetAccountType(pAccountTypeID);
			mFromRes = false;
			initialise(lAccount);
			if (pAccountID > 0)
			{
				fennolioAccount1.addContactsPage(this.Text == "Supplier");
			}

		}
		/// <summary>
		/// Sets accountTypeID but not AccountType, so initialise finds the name through
		/// SdlCache.GetAccountType. No contacts page is added here.
		/// </summary>
		public SuhAccount(int pAccountTypeID, int pAccountID, bool pFromRes)
		{
			SdlAccount lAccount = JalvaVel.SdlDB.DBServer.LoadAccount(pAccountID);
			mIsActive = lAccount.isActive;
			lAccount.accountTypeID = pAccountTypeID;
			mFromRes = pFromRes;
			initialise(lAccount);
		}
		private void initialise(SdlAccount pAccount)
		{
			mAccount = pAccount;

            // The blacklist warning is shown before the controls are built, so it appears as soon
            // as the dialog is constructed.
            if (mAccount.redFlag)
            {
                System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strAccBlackListed"), SdlResources.getValue("strBlackList"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

			InitializeComponent();

			// Without an active database the form is built but the control is never initialised,
			// and the title, buttons and snapshot fields keep their defaults.
			if (!JalvaVel.SdlDB.Active)
			{
				return;
			}

			fennolioAccount1.initialise(mAccount, mFromRes);
			fennolioAccount1.mFromSetupAdmin = mFromSetupAdmin;

			// The title prefers the attached AccountType. Otherwise a positive accountTypeID is
			// looked up in the cache; a missing entry leaves the designer title.
			if (mAccount.AccountType != null)
			{
				this.Text = TypeButton.Text = mAccount.AccountType.Name;
			}
			else if (mAccount.accountTypeID > 0)
			{
				SdlAccountType lType = SdlCache.GetAccountType(mAccount.accountTypeID);
				if (lType != null)
				{
					this.Text = TypeButton.Text = lType.Name;
				}
			}
			// Type IDs of 1 or less (1 is treated as a venue in SuhAccount_Load) cannot have their
			// type changed here.
			if (mAccount.accountTypeID <= 1)
			{
				TypeButton.Enabled = false;
			}
            

			// A new, unsaved account (ID 0 or below) also cannot change type until it has been
			// saved.
			if (mAccount.accountID <= 0)
			{
				TypeButton.Enabled = false;
			}
			// The attachments icon shows whether any attachment is stored for this account;
			// AttachmentsButton_Click repeats the same check after its dialog closes.
			if (JalvaVel.SdlDB.DBServer.AttachmentExist(-1, mAccount.accountID, -1)) AttachmentsButton.Image = global::WelroVex.Properties.Resources.attachment___present_16_x_16;
			else AttachmentsButton.Image = global::WelroVex.Properties.Resources.attachment_16_x_16;

			mAccountCell = fennolioAccount1.Account.cellNo;
			mAccountTel = fennolioAccount1.Account.telNo;
			mAccountEmail = fennolioAccount1.Account.emailAddress;


			mAccountPostalCntry  = fennolioAccount1.Account.AddressPostalCntry;
			mAccountPostalProv  = fennolioAccount1.Account.AddressPostalProv;
			mAccountPostalCit  = fennolioAccount1.Account.AddressPostalCity;
			mAccountPostalAddress  = fennolioAccount1.Account.AddressPostalAddress;
			mAccountPostalCode = fennolioAccount1.Account.AddressPostalCode;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhAccount));
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.TypeButton = new System.Windows.Forms.Button();
            this.AttachmentsButton = new System.Windows.Forms.Button();
            this.fennolioAccount1 = new WelroVex.FennolioAccount();
            this.SuspendLayout();
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.Name = "button3";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // TypeButton
            // 
            resources.ApplyResources(this.TypeButton, "TypeButton");
            this.TypeButton.Name = "TypeButton";
            this.TypeButton.Click += new System.EventHandler(this.TypeButton_Click);
            // 
            // AttachmentsButton
            // 
            resources.ApplyResources(this.AttachmentsButton, "AttachmentsButton");
            this.AttachmentsButton.Name = "AttachmentsButton";
            this.AttachmentsButton.UseVisualStyleBackColor = true;
            this.AttachmentsButton.Click += new System.EventHandler(this.AttachmentsButton_Click);
            // 
            // fennolioAccount1
            // 
            this.fennolioAccount1.Account = null;
            resources.ApplyResources(this.fennolioAccount1, "fennolioAccount1");
            this.fennolioAccount1.Name = "fennolioAccount1";
            // 
            // SuhAccount
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.button2);
            this.Controls.Add(this.AttachmentsButton);
            this.Controls.Add(this.TypeButton);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.fennolioAccount1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SuhAccount";
            this.Load += new System.EventHandler(this.SuhAccount_Load);
            this.ResumeLayout(false);

		}
		#endregion


		
        /// <summary>
        /// Returns true only after a successful save. On any failed check it shows a message and
        /// returns false, which keeps the dialog open.
        /// </summary>
        private bool OK_Clicked()
        {

            // Suppliers (type 11) get stricter checks: a unique name on insert and a required,
            // unique account number.
            if (mAccount.accountTypeID == 11) // If Account Type = Supplier
            {
                if (mAccount.accountID < 0) // Check on only new insert ( not check if existing supplier save even if supplier has same name )
                {
                    // The name comparison ignores case, so "acme" and "ACME" count as the same
                    // supplier.
                    foreach (AccountsStruct Account in SdlCache.Accounts)
                    {
                        if (Account.mName.ToUpper() == mAccount.name.ToUpper())
                        {
                            MessageBox.Show("A supplier already exist with the same name !", "Supplier", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
                if (string.IsNullOrEmpty(mAccount.AccountNumber))
                {
                    MessageBox.Show(this, "The account number can not be left empty.", SdlResources.getValue("strAccounts"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                else if (SdlDB.DBServer.CountRows(SdlCache.GetSharedTableName("SdAccounts"),
                    "WHERE AccountID<>" + mAccount.accountID.ToString() +
                    " AND AccountNumber='" + mAccount.AccountNumber.Replace("'", "''") + "'") > 0)
                {
                    MessageBox.Show(this, "The account number specified is already used by another account. Please insert an unique account number.", SdlResources.getValue("strAccounts"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            // For suppliers a duplicate number has already returned false above, so this yes/no
            // prompt is reached only by other account types. Answering No cancels the save.
            if (!string.IsNullOrEmpty(mAccount.AccountNumber) &&
                SdlDB.DBServer.CountRows(SdlCache.GetSharedTableName("SdAccounts"),
                    "WHERE AccountID<>" + mAccount.accountID.ToString() +
                    " AND AccountNumber='" + mAccount.AccountNumber.Replace("'", "''") + "'") > 0)
            {
                if (MessageBox.Show(this, SdlResources.getValue("strAccNoUsed"), SdlResources.getValue("strAccounts"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1)!=DialogResult.Yes)
                {
                    return false;
                }
            }
            // GroupCode and VenueReference must be filled together: having either one requires the
            // other.
            if (!string.IsNullOrEmpty(mAccount.GroupCode) || !string.IsNullOrEmpty(mAccount.VenueReference))
            {
                     if (string.IsNullOrEmpty(mAccount.GroupCode))
                    {
                        MessageBox.Show("Please fill in the GroupCode !", "Supplier", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                     if (string.IsNullOrEmpty(mAccount.VenueReference))
                     {
                         MessageBox.Show("Please fill in the Venue Reference !", "Supplier", MessageBoxButtons.OK, MessageBoxIcon.Error);
                         return false;
                     }
                   
                
            }
            // An empty name skips saving and falls through to the "no name" message at the end.
            if (mAccount.name.Length > 0)
			{
				// Field values are copied from the control into the account only when it is
				// active; an inactive account is saved with the values it already holds.
				if (fennolioAccount1.Account.isActive)
				{
                    fennolioAccount1.Account.VATRegNumber = fennolioAccount1.VATregNo;
                    fennolioAccount1.Account.companyRegNumber = fennolioAccount1.CompRegNo;
                    fennolioAccount1.Account.webURL = fennolioAccount1.WebUrl;
                    fennolioAccount1.Account.description = fennolioAccount1.Description;
                    fennolioAccount1.Account.comment = fennolioAccount1.Comment;
                    fennolioAccount1.Account.emailAddress = fennolioAccount1.EmailAddress;
                    fennolioAccount1.Account.AccountNumber = fennolioAccount1.AccountNo;
                    fennolioAccount1.Account.HasCreditLimit = fennolioAccount1.HasCreditLimit;
                    fennolioAccount1.Account.CreditLimit = fennolioAccount1.CreditLimit;
                    fennolioAccount1.Account.cellNo = fennolioAccount1.Cell;
                    fennolioAccount1.Account.telNo = fennolioAccount1.Tell;
                    fennolioAccount1.Account.SpecialText = fennolioAccount1.Special;
                    fennolioAccount1.Account.faxNo = fennolioAccount1.Fax;
                    fennolioAccount1.Account.SpecialAutoDisplay = fennolioAccount1.SpecialAutoDisplay;
                    fennolioAccount1.Account.countryID = fennolioAccount1.Country;
                    fennolioAccount1.Account.Taxed = fennolioAccount1.Taxed;
                    // If reading Deposit throws, the exception is ignored and DepositPercentage
                    // keeps its earlier value.
                    try
                    {
                        fennolioAccount1.Account.DepositPercentage = fennolioAccount1.Deposit;
                    }
                    catch { }

                    fennolioAccount1.Account.AddressWorkCntry = fennolioAccount1.AddresWork.CountryStr;
                    fennolioAccount1.Account.AddressWorkProv = fennolioAccount1.AddresWork.Province;
                    fennolioAccount1.Account.AddressWorkCity = fennolioAccount1.AddresWork.City;
                    fennolioAccount1.Account.AddressWorkAddress = fennolioAccount1.AddresWork.Address;
                    fennolioAccount1.Account.AddressWorkCode = fennolioAccount1.AddresWork.Code;

                    fennolioAccount1.Account.AddressPostalCntry = fennolioAccount1.AddresPostal.CountryStr;
                    fennolioAccount1.Account.AddressPostalProv = fennolioAccount1.AddresPostal.Province;
                    fennolioAccount1.Account.AddressPostalCity = fennolioAccount1.AddresPostal.City;
                    fennolioAccount1.Account.AddressPostalAddress = fennolioAccount1.AddresPostal.Address;
                    fennolioAccount1.Account.AddressPostalCode = fennolioAccount1.AddresPostal.Code;


                    fennolioAccount1.Account.StaffPosAccount = fennolioAccount1.StaffPosAccount;
				}
                
				mAccount = fennolioAccount1.Account;

				// SaveAccount takes the account by ref, and the returned version is pushed back
				// into the control so later saves use it.
				if (SdlDB.DBServer.SaveAccount(ref mAccount, SdlCache.ActiveUserID))
				{
					fennolioAccount1.Account = mAccount;

                    if (mAccount.isActive != mIsActive)
                    {
                        // The activity text reads "User Activated company X" or "User De-Activated
                        // company X", depending on the new isActive value.
                        SdlDB.DBServer.AddActivity("User " + (mAccount.isActive ? string.Empty : "De-") + "Activated company " + mAccount.name, ActivityCategory.Account, mAccount.accountID, SdlCache.ActiveUserID);
                    }
				}
				else
				{
					return false;
				}
                // Rate information is saved for every type except suppliers, and only after the
                // account save succeeded.
                if (mAccount.accountTypeID != 11)
                {
                    fennolioAccount1.saveAccountRateInfo();
                }
				// Reloading the cache makes the supplier duplicate-name check in OK_Clicked see
				// the account just saved.
				SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
				return true;
			}

			MessageBox.Show(this, SdlResources.getValue("strNoName"), SdlResources.getValue("strAccounts"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return false;
		}

		private void Cancel_Clicked()
		{
			this.Close();
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			Cancel_Clicked();
		}

		/// <summary>
		/// OK handler. Setting DialogResult closes the modal dialog only when OK_Clicked succeeded.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			if (OK_Clicked())
			{
				DialogResult = DialogResult.OK;
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			int id = mAccount.accountID;
			if (OK_Clicked())
			{
				if (id == -1)
				{
                    fennolioAccount1.addContactsPage(this.Text == "Supplier");
				}
			}
		}

		/// <summary>
		/// The type of a saved supplier is locked once any goods-received header references it. The
		/// button is then disabled for the rest of the session.
		/// </summary>
		private void TypeButton_Click(object sender, System.EventArgs e)
		{
            if (mAccount.accountID > 0 && mAccount.accountTypeID ==11)
            {
                if (SdlDB.DBServer.CountRows("SdlGoodsReceivedHeader", string.Format("WHERE SupplierID={0}", mAccount.accountID)) > 0)
                {
                    TypeButton.Enabled = false;
                    MessageBox.Show("A GRV has been recorded for this supplier.\nYou may not change the account type.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
			SuhAccountType lType = new SuhAccountType(mAccount.accountTypeID);
			if (lType.ShowDialog() == DialogResult.OK)
			{
				mAccount.accountTypeID = lType.getAccountTypeID();
				// LoadAccountType supplies a fallback whose name is shown when no cached type
				// matches the chosen ID.
				SdlAccountType lAccountType = SdlDB.DBServer.LoadAccountType();
				
				foreach (SdlAccountType tmplAT in SdlCache.LuAccountTypes)
				{
					if (tmplAT.AccountTypeID == mAccount.accountTypeID)
					{
						lAccountType = tmplAT;
					}
				}
				this.Text = TypeButton.Text = lAccountType.Name;
			}
		}

		/// <summary>
		/// Picks a permission by case: creating a venue (type 1) is refused outright, editing needs
		/// 506, a new supplier needs 909, and any other new account needs 504.
		/// </summary>
		private void SuhAccount_Load(object sender, System.EventArgs e)
		{
			if (mAccount!=null && mAccount.accountID<=0 && mAccount.accountTypeID==1)
			{
				MessageBox.Show(this, SBase.SdlResources.getValue("strNewAVenue"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.Close();
			}
			if (mAccount!=null && mAccount.accountID>0)
			{
				if (!this.mFromSetupAdmin && !SdlCache.ActiveUserMayExecute(506, this))
				{
					this.Close();
					return;
				}
			}
			else
			{
                // A new supplier is always checked against 909, even when the dialog was opened
                // from setup admin.
                if (mAccount!=null && mAccount.accountID<=0 && mAccount.accountTypeID==11)
                {
                    if (!SdlCache.ActiveUserMayExecute(909, this))
                    {
                        this.Close();
                    }
                    return;
                }
                else
                {
                    if (!this.mFromSetupAdmin && !SdlCache.ActiveUserMayExecute(504, this))
                    {
                        this.Close();
                    }
                }
			}
		}

		/// <summary>
		/// Attachments are keyed on accountID, so a new account must be saved first to have a
		/// positive ID.
		/// </summary>
		private void AttachmentsButton_Click(object sender, EventArgs e)
		{
            if (mAccount.accountID <= 0)
            {
                MessageBox.Show(this, "Save the supplier before adding an attachment !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            FennolioAttachments lAttachments = new FennolioAttachments(-1, mAccount.accountID, -1, null);
            lAttachments.ShowDialog(this);
            if (JalvaVel.SdlDB.DBServer.AttachmentExist(-1, mAccount.accountID, -1)) AttachmentsButton.Image = global::WelroVex.Properties.Resources.attachment___present_16_x_16;
            else AttachmentsButton.Image = global::WelroVex.Properties.Resources.attachment_16_x_16;
		}


	}
}
