/*
 * Shows a modal picker for a rate name. It fills a FennolioRateNamesList with one of three lists:
 * the product rates for an account, the conference rates, or the account rates. Every constructor
 * passes true for the accommodation-only flag. RateNameID is read after the dialog closes: it
 * holds the chosen positive ID, or -1 if the user closed without choosing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhAccountRates.
	/// </summary>
	public class SuhAccountRates : JalvaVel.FormTemplate
	{		
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Button SelectButton;
		private FennolioRateNamesList FennolioRateNamesList;
		private System.Windows.Forms.Label label2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Result of the dialog; only a positive value means a rate name was picked.
		/// </summary>
		public int RateNameID
		{
			get
			{
				return mRateNameID;
			}
		}
		private int mRateNameID = -1;
		public SuhAccountRates(int pProductID, int pAccountID, int pRateNameID)
		{
			initialise(pProductID, pAccountID, pRateNameID, true, false, DateTime.MinValue, DateTime.MinValue);
		}
		public SuhAccountRates(int pProductID, int pAccountID, int pRateNameID, DateTime pStartDate, DateTime pEndDate)
		{
			initialise(pProductID, pAccountID, pRateNameID, true, false, pStartDate, pEndDate);
		}
        public SuhAccountRates(int pAccountID, int pRateNameID, DateTime pStartDate, DateTime pEndDate)
        {
            initialise(-1, pAccountID, pRateNameID, true, false, pStartDate, pEndDate);
        }
        public SuhAccountRates(int pAccountID, int pRateNameID, bool pConfOnly, DateTime pStartDate, DateTime pEndDate)
        {
            initialise(-1, pAccountID, pRateNameID, true, pConfOnly, pStartDate, pEndDate);
        }
		/// <summary>
		/// Designer setup runs first so that FennolioRateNamesList exists. Without an active
		/// database the list stays empty and no preselection or double-click hook is added.
		/// </summary>
		private void initialise(int pProductID, int pAccountID, int pRateNameID, bool pAccomOnly, bool pConfOnly, DateTime pStartDate, DateTime pEndDate)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (!JalvaVel.SdlDB.Active)
			{
				return;
			}

			// A positive product ID takes precedence over pConfOnly. The public constructors that
			// accept pConfOnly always pass -1 as the product ID.
			if (pProductID > 0)
			{
				FennolioRateNamesList.loadProductAccountRateNames(pProductID, pAccountID, RateConsts.ACCOMODATION, pAccomOnly, pStartDate, pEndDate);
			}
            else if (pConfOnly)
            {
                FennolioRateNamesList.loadConfAccountRateNames(pAccomOnly, pStartDate, pEndDate, pAccountID);
            }
			else
			{
				FennolioRateNamesList.loadAccountRateNames(pAccountID, RateConsts.ACCOMODATION, pAccomOnly, pStartDate, pEndDate);
			}

			FennolioRateNamesList.mRatesListView.DoubleClick += new System.EventHandler(this.mRatesListView_DoubleClick);
			// Preselects the caller's current rate name, so pressing Select at once returns it.
			FennolioRateNamesList.setActiveRateNameID(pRateNameID);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhAccountRates));
            this.CloseButton = new System.Windows.Forms.Button();
            this.SelectButton = new System.Windows.Forms.Button();
            this.FennolioRateNamesList = new WelroVex.FennolioRateNamesList();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SelectButton
            // 
            resources.ApplyResources(this.SelectButton, "SelectButton");
            this.SelectButton.Name = "SelectButton";
            this.SelectButton.Click += new System.EventHandler(this.SelectButton_Click);
            // 
            // FennolioRateNamesList
            // 
            resources.ApplyResources(this.FennolioRateNamesList, "FennolioRateNamesList");
            this.FennolioRateNamesList.Name = "FennolioRateNamesList";
            this.FennolioRateNamesList.RateNameEnabled = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // SuhAccountRates
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.FennolioRateNamesList);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.SelectButton);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhAccountRates";
            this.ResumeLayout(false);

		}
		#endregion		

		/// <summary>
		/// Select and double-click both close the dialog only when a positive ID is active;
		/// otherwise the dialog stays open with RateNameID at 0 or below.
		/// </summary>
		private void SelectButton_Click(object sender, System.EventArgs e)
		{
			mRateNameID = FennolioRateNamesList.getActiveRateNameID();

			if (mRateNameID > 0)
			{
				Close();
			}
		}
		/// <summary>
		/// Resets the result to -1 so the caller can tell that the dialog was dismissed.
		/// </summary>
		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			mRateNameID = -1;
			Close();
		}

		private void mRatesListView_DoubleClick(object sender, System.EventArgs e)
		{
			mRateNameID = FennolioRateNamesList.getActiveRateNameID();
			if (mRateNameID > 0)
			{
				Close();
			}
		}
		
	}
}
