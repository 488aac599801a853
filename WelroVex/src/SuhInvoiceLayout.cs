/*
 * A settings dialog that edits the active venue's invoice layout and its list of excluded products
 * and product types. The constructor loads the venue record into checkboxes, radio buttons and
 * text boxes. The CheckedChanged handlers then keep dependent controls enabled and consistent, and
 * some of them restore earlier choices from the mActiveVenue field. On OK, doSave fetches the
 * venue again, writes every control back (radio groups become integer codes), saves it and logs
 * the change. Each add or remove on the exclusion list goes through the server at once, reloads
 * the cached layouts and rebuilds the list view through refresh.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhInvoiceLayout : FormTemplate
	{
		#region " Vars "
		    private GroupBox ExcludeGroupBox;
            private ListView ProductsListView;
            private Button RemoveProductTypeButton;
            private Button AddProductButton;
            private Button AddProductTypeButton;
            private ColumnHeader NameHeader;
            private ColumnHeader DescHeader;
            private CheckBox SinglePackagesCheckBox;		
		    private FennolioOkCancel FennolioOkCancel;
            private GroupBox GroupBoxAccDesc;
            private RadioButton DescTranRadioButtonAcc;
            private RadioButton DescProdTypeRadioButtonAcc;
            private RadioButton DescProdRadioButtonAcc;
            private CheckBox ExclLevyCheckBox;
            private GroupBox GroupBoxNonAccDesc;
            private RadioButton DescTranRadioButtonNonAcc;
            private RadioButton DescProdTypeRadioButtonNonAcc;
            private RadioButton DescProdRadioButtonNonAcc;
            private CheckBox checkBoxDescRateNameAcc;
            private CheckBox checkBoxDescRateNameNonAcc;
            private GroupBox GroupBoxAcc;
            private GroupBox GroupBoxNonAcc;
            private RadioButton RadioButtonAccSingleSummarise;
            private RadioButton RadioButtonAccCategoryOnlySummarise;
            private RadioButton RadioButtonAccDaySummarise;
            private CheckBox CheckBoxAccSummarise;
            private RadioButton RadioButtonNonAccSingleSummarise;
            private RadioButton RadioButtonNonAccCategoryOnlySummarise;
            private RadioButton RadioButtonNonAccDaySummarise;
            private CheckBox CheckBoxNonAccSummarise;
            private RadioButton DescCustomRadioButtonAcc;
            private TextBox TextBoxNonAccCustomDesc;
            private RadioButton DescCustomRadioButtonNonAcc;
            private TextBox TextBoxAccCustomDesc;
            private CheckBox DetailedAccDescCheckBox;
            private RadioButton RadioButtonAccCategoryPriceSummarise;
            private RadioButton RadioButtonNonAccCategoryPriceSummarise;
            private CheckBox CheckBoxPackageByDay;
            private GroupBox groupBoxPDFSettings;
            private CheckBox CheckBoxShowSummary;
            private CheckBox checkBoxShowSubtotals;
            private CheckBox checkBoxShowCustomHeader;
            private GroupBox PackagesGroupBox;
            private CheckBox PackagesByResCheckBox;
            private GroupBox GroupBoxPayExpDesc;
            private RadioButton DescTranRadioButtonPayExp;
            private RadioButton DescPayRadioButtonPayExp;
            private CheckBox CheckBoxPayExpSummarise;
            private RadioButton RadioButtonPayExpDaySummarise;
            private RadioButton RadioButtonPayExpCategoryOnlySummarise;
            private RadioButton RadioButtonPayExpCategoryPriceSummarise;
            private GroupBox GroupBoxPayExp;
            private CheckBox checkBoxPOSSummarise;
            private RadioButton RadioButtonAccProductPriceSummarise;
            private RadioButton RadioButtonNonAccProdPriceSummarise;
            private CheckBox PackagesByPaxCheckBox;
            private CheckBox checkBoxShowRatePDF;
            private CheckBox ConvertCustDocPDF;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Loaded once when the form is built and read by the constructor and the summarise and
        /// package handlers to restore stored choices; doSave replaces it with a fresh copy before
        /// writing.
        /// </summary>
        private BelraBex.SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();

        #endregion

        public SuhInvoiceLayout()
		{
            InitializeComponent();

		    // Without an active database the form keeps its designer defaults, and the OK and
		    // Cancel delegates below are never attached.
		    if (!SdlDB.Active) return;

            // In the portal app, the accommodation group, the detailed accommodation description
            // and all package options are shown but cannot be changed.
            if (SdlDB.CurrentApp == SdlDB.SdlApps.Portal)
			{
				this.DetailedAccDescCheckBox.Enabled = false;
				this.GroupBoxAcc.Enabled = false;
                this.PackagesGroupBox.Enabled = false;
			}

			// FennolioOkCancel calls these delegates rather than raising button events, so saving
			// and cancelling happen only through doSave and doCancel.
			this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.doSave);
			this.FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.doCancel);

			// Lets Enter trigger OK and Esc trigger Cancel.
			this.AcceptButton = this.FennolioOkCancel.OKButton;
			this.CancelButton = this.FennolioOkCancel.CancelButton;

			// Packages
			this.SinglePackagesCheckBox.Checked = this.mActiveVenue.InvoiceSummarisePackages;
			// Handlers were wired in InitializeComponent, so each Checked assignment that changes
			// a value fires its CheckedChanged handler now. Setting SinglePackagesCheckBox above
			// runs SinglePackagesCheckBox_CheckedChanged only when the stored value is true,
			// because every box starts unchecked.
			this.ExclLevyCheckBox.Checked = this.mActiveVenue.InvoiceExclLevyFromPackage;
			this.CheckBoxPackageByDay.Checked = this.mActiveVenue.InvoiceSummarisePackagesByDay;
		    this.PackagesByResCheckBox.Checked = this.mActiveVenue.InvoiceSummarisePackagesByReservation;
		    this.DetailedAccDescCheckBox.Checked = this.mActiveVenue.InvoiceDetailedAccConfDesc;
		    // Set last in the package group on purpose: if the stored value is true,
		    // PackagesByPaxCheckBox_CheckedChanged clears and disables the by-day and
		    // by-reservation boxes that were just loaded.
		    this.PackagesByPaxCheckBox.Checked = this.mActiveVenue.InvoiceSummarisePackagesByPax;

			// Accomodation
			this.TextBoxAccCustomDesc.Text = this.mActiveVenue.InvoiceDescAcc;
            this.checkBoxDescRateNameAcc.Checked = this.mActiveVenue.InvoiceShowRateNameAcc;
			// Codes are 0 for none, 1 for day, 2 for category and price, 3 for single, 4 for
			// category only and 5 for product and price. Ticking the checkbox fires
			// CheckBoxAccSummarise_CheckedChanged first, then the lines below set each radio
			// explicitly. Example: stored 3 gives checked, Single on and the rest off, and
			// Single's handler then forces the custom description.
			this.CheckBoxAccSummarise.Checked = (this.mActiveVenue.InvoiceSummariseAcc != 0);
			this.RadioButtonAccDaySummarise.Checked = (this.mActiveVenue.InvoiceSummariseAcc == 1);
			this.RadioButtonAccCategoryPriceSummarise.Checked = (this.mActiveVenue.InvoiceSummariseAcc == 2);
		    this.RadioButtonAccProductPriceSummarise.Checked = (this.mActiveVenue.InvoiceSummariseAcc == 5);
            this.RadioButtonAccCategoryOnlySummarise.Checked = (this.mActiveVenue.InvoiceSummariseAcc == 4);
			this.RadioButtonAccSingleSummarise.Checked = (this.mActiveVenue.InvoiceSummariseAcc == 3);

			// non Accomodation
			this.TextBoxNonAccCustomDesc.Text = this.mActiveVenue.InvoiceDescNonAcc;
            this.checkBoxDescRateNameNonAcc.Checked = this.mActiveVenue.InvoiceShowRateNameNonAcc;
			// Same codes and order as the accommodation block; the non-accommodation handlers
			// react in the same way.
			this.CheckBoxNonAccSummarise.Checked = (this.mActiveVenue.InvoiceSummariseNonAcc != 0);
			this.RadioButtonNonAccDaySummarise.Checked = (this.mActiveVenue.InvoiceSummariseNonAcc == 1);
			this.RadioButtonNonAccCategoryPriceSummarise.Checked = (this.mActiveVenue.InvoiceSummariseNonAcc == 2);
		    this.RadioButtonNonAccProdPriceSummarise.Checked = (this.mActiveVenue.InvoiceSummariseNonAcc == 5);
            this.RadioButtonNonAccCategoryOnlySummarise.Checked = (this.mActiveVenue.InvoiceSummariseNonAcc == 4);
			this.RadioButtonNonAccSingleSummarise.Checked = (this.mActiveVenue.InvoiceSummariseNonAcc == 3);

			// Payments/Expenses
			this.CheckBoxPayExpSummarise.Checked = (this.mActiveVenue.InvoiceSummarisePayExp != 0);
			this.RadioButtonPayExpDaySummarise.Checked = (this.mActiveVenue.InvoiceSummarisePayExp == 1);
			this.RadioButtonPayExpCategoryPriceSummarise.Checked = (this.mActiveVenue.InvoiceSummarisePayExp == 2);
			this.RadioButtonPayExpCategoryOnlySummarise.Checked = (this.mActiveVenue.InvoiceSummarisePayExp == 4);

            // PDF Settings
            this.checkBoxShowSubtotals.Checked = this.mActiveVenue.ShowSubTotals;
            this.checkBoxShowCustomHeader.Checked = this.mActiveVenue.ShowCustomHeader;
            this.CheckBoxShowSummary.Checked = this.mActiveVenue.ShowSummary;
            this.checkBoxShowRatePDF.Checked = this.mActiveVenue.ShowRatePDF;
            this.ConvertCustDocPDF.Checked = this.mActiveVenue.ConvertCustomDocsPDF;

			// Runs after the summary radios, so this choice replaces the custom description forced
			// by a single-summary handler. A value outside 0 to 3 leaves the designer default, the
			// transaction radio, checked.
			switch (this.mActiveVenue.InvoiceDisplayAcc)
			{
				case 0:
					DescTranRadioButtonAcc.Checked = true;
					break;
				case 1:
					DescProdRadioButtonAcc.Checked = true;
					break;
				case 2:
					DescProdTypeRadioButtonAcc.Checked = true;
					break;
				case 3:
					DescCustomRadioButtonAcc.Checked = true;
					break;
			}

			switch (this.mActiveVenue.InvoiceDisplayNonAcc)
			{
				case 0:
					DescTranRadioButtonNonAcc.Checked = true;
					break;
				case 1:
					DescProdRadioButtonNonAcc.Checked = true;
					break;
				case 2:
					DescProdTypeRadioButtonNonAcc.Checked = true;
					break;
				case 3:
					DescCustomRadioButtonNonAcc.Checked = true;
					break;
			}

			// Any value other than 0 or 1 keeps the designer default, the transaction radio.
			switch (this.mActiveVenue.InvoiceDisplayPayExp)
			{
				case 0:
					DescTranRadioButtonPayExp.Checked = true;
					break;
				case 1:
					DescPayRadioButtonPayExp.Checked = true;
					break;
			}

			// Set explicitly because the checkbox handler only runs when Checked actually changes,
			// and an unchecked stored value causes no change.
			this.RadioButtonAccDaySummarise.Enabled =
			this.RadioButtonAccCategoryOnlySummarise.Enabled =
            this.RadioButtonAccCategoryPriceSummarise.Enabled =
            this.RadioButtonAccProductPriceSummarise.Enabled =
            this.RadioButtonAccSingleSummarise.Enabled = CheckBoxAccSummarise.Checked;

			this.RadioButtonNonAccDaySummarise.Enabled =
			this.RadioButtonNonAccCategoryOnlySummarise.Enabled =
            this.RadioButtonNonAccCategoryPriceSummarise.Enabled =
			this.RadioButtonNonAccSingleSummarise.Enabled =
            this.RadioButtonNonAccProdPriceSummarise.Enabled = CheckBoxNonAccSummarise.Checked;

			this.RadioButtonPayExpDaySummarise.Enabled =
			this.RadioButtonPayExpCategoryOnlySummarise.Enabled =
			this.RadioButtonPayExpCategoryPriceSummarise.Enabled = CheckBoxPayExpSummarise.Checked;

			// The custom text stays visible but can be edited only while its custom radio is
			// selected; the DescCustom handlers keep this in step afterwards.
			this.TextBoxAccCustomDesc.ReadOnly    = !DescCustomRadioButtonAcc.Checked;
			this.TextBoxNonAccCustomDesc.ReadOnly = !DescCustomRadioButtonNonAcc.Checked;

			this.checkBoxPOSSummarise.Checked = this.mActiveVenue.InvoiceSummarisePOSTrans;

			// Fills the exclusion list from the cached layouts and sets the remove button state.
			refresh();
		}

		# region " Dispose "


		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			// Only the explicit dispose path releases components; the null check covers a form
			// that holds none.
			if (disposing)
			{
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

			base.Dispose(disposing);
		}

		# endregion

		#region " Initialize Component "
		/// <summary>
		/// Creates every control, nests them in their group boxes and applies text, size and
		/// position from the form's resource file by name. It also wires the event handlers, which
		/// is why later Checked assignments in the constructor run them. SuspendLayout and
		/// ResumeLayout batch the layout work until all controls are added.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhInvoiceLayout));
			this.ExcludeGroupBox           = new System.Windows.Forms.GroupBox();
			this.AddProductTypeButton      = new System.Windows.Forms.Button();
			this.AddProductButton          = new System.Windows.Forms.Button();
			this.ProductsListView          = new System.Windows.Forms.ListView();
			this.NameHeader                = new System.Windows.Forms.ColumnHeader();
			this.DescHeader                = new System.Windows.Forms.ColumnHeader();
			this.RemoveProductTypeButton   = new System.Windows.Forms.Button();
			this.SinglePackagesCheckBox    = new System.Windows.Forms.CheckBox();
			this.GroupBoxAccDesc           = new System.Windows.Forms.GroupBox();
			this.TextBoxAccCustomDesc      = new System.Windows.Forms.TextBox();
			this.DescCustomRadioButtonAcc  = new System.Windows.Forms.RadioButton();
			this.checkBoxDescRateNameAcc   = new System.Windows.Forms.CheckBox();
			this.DescTranRadioButtonAcc    = new System.Windows.Forms.RadioButton();
			this.DescProdTypeRadioButtonAcc= new System.Windows.Forms.RadioButton();
			this.DescProdRadioButtonAcc    = new System.Windows.Forms.RadioButton();
			this.ExclLevyCheckBox          = new System.Windows.Forms.CheckBox();
			this.GroupBoxNonAccDesc        = new System.Windows.Forms.GroupBox();
			this.TextBoxNonAccCustomDesc   = new System.Windows.Forms.TextBox();
			this.DescCustomRadioButtonNonAcc= new System.Windows.Forms.RadioButton();
			this.checkBoxDescRateNameNonAcc   = new System.Windows.Forms.CheckBox();
			this.DescTranRadioButtonNonAcc    = new System.Windows.Forms.RadioButton();
			this.DescProdTypeRadioButtonNonAcc= new System.Windows.Forms.RadioButton();
			this.DescProdRadioButtonNonAcc    = new System.Windows.Forms.RadioButton();
			this.GroupBoxAcc                  = new System.Windows.Forms.GroupBox();
			this.RadioButtonAccProductPriceSummarise        = new System.Windows.Forms.RadioButton();
			this.RadioButtonAccCategoryPriceSummarise       = new System.Windows.Forms.RadioButton();
			this.RadioButtonAccSingleSummarise              = new System.Windows.Forms.RadioButton();
			this.RadioButtonAccCategoryOnlySummarise        = new System.Windows.Forms.RadioButton();
			this.RadioButtonAccDaySummarise                 = new System.Windows.Forms.RadioButton();
			this.CheckBoxAccSummarise                       = new System.Windows.Forms.CheckBox();
			this.GroupBoxNonAcc                             = new System.Windows.Forms.GroupBox();
			this.RadioButtonNonAccProdPriceSummarise        = new System.Windows.Forms.RadioButton();
			this.RadioButtonNonAccCategoryPriceSummarise    = new System.Windows.Forms.RadioButton();
			this.RadioButtonNonAccSingleSummarise           = new System.Windows.Forms.RadioButton();
			this.RadioButtonNonAccCategoryOnlySummarise     = new System.Windows.Forms.RadioButton();
			this.RadioButtonNonAccDaySummarise              = new System.Windows.Forms.RadioButton();
			this.CheckBoxNonAccSummarise                    = new System.Windows.Forms.CheckBox();
			this.DetailedAccDescCheckBox            = new System.Windows.Forms.CheckBox();
			this.CheckBoxPackageByDay               = new System.Windows.Forms.CheckBox();
			this.groupBoxPDFSettings                = new System.Windows.Forms.GroupBox();
			this.checkBoxShowRatePDF                = new System.Windows.Forms.CheckBox();
			this.ConvertCustDocPDF                  = new System.Windows.Forms.CheckBox();
			this.CheckBoxShowSummary                = new System.Windows.Forms.CheckBox();
			this.checkBoxShowSubtotals              = new System.Windows.Forms.CheckBox();
			this.checkBoxShowCustomHeader           = new System.Windows.Forms.CheckBox();
			this.PackagesGroupBox                   = new System.Windows.Forms.GroupBox();
			this.PackagesByPaxCheckBox              = new System.Windows.Forms.CheckBox();
			this.PackagesByResCheckBox              = new System.Windows.Forms.CheckBox();
			this.GroupBoxPayExpDesc                 = new System.Windows.Forms.GroupBox();
			this.DescTranRadioButtonPayExp          = new System.Windows.Forms.RadioButton();
			this.DescPayRadioButtonPayExp           = new System.Windows.Forms.RadioButton();
			this.CheckBoxPayExpSummarise            = new System.Windows.Forms.CheckBox();
			this.RadioButtonPayExpDaySummarise      = new System.Windows.Forms.RadioButton();
			this.RadioButtonPayExpCategoryOnlySummarise   = new System.Windows.Forms.RadioButton();
			this.RadioButtonPayExpCategoryPriceSummarise  = new System.Windows.Forms.RadioButton();
			this.GroupBoxPayExp                           = new System.Windows.Forms.GroupBox();
			this.checkBoxPOSSummarise                     = new System.Windows.Forms.CheckBox();
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.ExcludeGroupBox.SuspendLayout();
            this.GroupBoxAccDesc.SuspendLayout();
            this.GroupBoxNonAccDesc.SuspendLayout();
            this.GroupBoxAcc.SuspendLayout();
            this.GroupBoxNonAcc.SuspendLayout();
            this.groupBoxPDFSettings.SuspendLayout();
            this.PackagesGroupBox.SuspendLayout();
            this.GroupBoxPayExpDesc.SuspendLayout();
            this.GroupBoxPayExp.SuspendLayout();
            this.SuspendLayout();
            // 
            // ExcludeGroupBox
            // 
            this.ExcludeGroupBox.Controls.Add(this.AddProductTypeButton);
            this.ExcludeGroupBox.Controls.Add(this.AddProductButton);
            this.ExcludeGroupBox.Controls.Add(this.ProductsListView);
            this.ExcludeGroupBox.Controls.Add(this.RemoveProductTypeButton);
            resources.ApplyResources((object)this.ExcludeGroupBox, "ExcludeGroupBox");
            this.ExcludeGroupBox.Name = "ExcludeGroupBox";
            this.ExcludeGroupBox.TabStop = false;
            // 
            // AddProductTypeButton
            // 
            resources.ApplyResources((object)this.AddProductTypeButton, "AddProductTypeButton");
            this.AddProductTypeButton.Name = "AddProductTypeButton";
            this.AddProductTypeButton.Click += new System.EventHandler(this.AddProductTypeButton_Click);
            // 
            // AddProductButton
            // 
            resources.ApplyResources((object)this.AddProductButton, "AddProductButton");
            this.AddProductButton.Name = "AddProductButton";
            this.AddProductButton.Click += new System.EventHandler(this.AddProductButton_Click);
            // 
            // ProductsListView
            // 
            resources.ApplyResources((object)this.ProductsListView, "ProductsListView");
            this.ProductsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameHeader,
            this.DescHeader});
            this.ProductsListView.FullRowSelect = true;
            this.ProductsListView.GridLines = true;
            this.ProductsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ProductsListView.HideSelection = false;
            this.ProductsListView.Name = "ProductsListView";
            this.ProductsListView.UseCompatibleStateImageBehavior = false;
            this.ProductsListView.View = System.Windows.Forms.View.Details;
            this.ProductsListView.SelectedIndexChanged += new System.EventHandler(this.ProductsListView_SelectedIndexChanged);
            // 
            // NameHeader
            // 
            resources.ApplyResources((object)this.NameHeader, "NameHeader");
            // 
            // DescHeader
            // 
            resources.ApplyResources((object)this.DescHeader, "DescHeader");
            // 
            // RemoveProductTypeButton
            // 
            resources.ApplyResources((object)this.RemoveProductTypeButton, "RemoveProductTypeButton");
            this.RemoveProductTypeButton.Name = "RemoveProductTypeButton";
            this.RemoveProductTypeButton.Click += new System.EventHandler(this.RemoveProductTypeButton_Click);
            // 
            // SinglePackagesCheckBox
            // 
            resources.ApplyResources((object)this.SinglePackagesCheckBox, "SinglePackagesCheckBox");
            this.SinglePackagesCheckBox.Name = "SinglePackagesCheckBox";
            this.SinglePackagesCheckBox.CheckedChanged += new System.EventHandler(this.SinglePackagesCheckBox_CheckedChanged);
            // 
            // GroupBoxAccDesc
            // 
            resources.ApplyResources((object)this.GroupBoxAccDesc, "GroupBoxAccDesc");
            this.GroupBoxAccDesc.Controls.Add(this.TextBoxAccCustomDesc);
            this.GroupBoxAccDesc.Controls.Add(this.DescCustomRadioButtonAcc);
            this.GroupBoxAccDesc.Controls.Add(this.checkBoxDescRateNameAcc);
            this.GroupBoxAccDesc.Controls.Add(this.DescTranRadioButtonAcc);
            this.GroupBoxAccDesc.Controls.Add(this.DescProdTypeRadioButtonAcc);
            this.GroupBoxAccDesc.Controls.Add(this.DescProdRadioButtonAcc);
            this.GroupBoxAccDesc.Name = "GroupBoxAccDesc";
            this.GroupBoxAccDesc.TabStop = false;
            // 
            // TextBoxAccCustomDesc
            // 
            resources.ApplyResources((object)this.TextBoxAccCustomDesc, "TextBoxAccCustomDesc");
            this.TextBoxAccCustomDesc.Name = "TextBoxAccCustomDesc";
            // 
            // DescCustomRadioButtonAcc
            // 
            resources.ApplyResources((object)this.DescCustomRadioButtonAcc, "DescCustomRadioButtonAcc");
            this.DescCustomRadioButtonAcc.Name = "DescCustomRadioButtonAcc";
            this.DescCustomRadioButtonAcc.CheckedChanged += new System.EventHandler(this.DescCustomRadioButtonAcc_CheckedChanged);
            // 
            // checkBoxDescRateNameAcc
            // 
            resources.ApplyResources((object)this.checkBoxDescRateNameAcc, "checkBoxDescRateNameAcc");
            this.checkBoxDescRateNameAcc.Name = "checkBoxDescRateNameAcc";
            this.checkBoxDescRateNameAcc.UseVisualStyleBackColor = true;
            // 
            // DescTranRadioButtonAcc
            // 
            resources.ApplyResources((object)this.DescTranRadioButtonAcc, "DescTranRadioButtonAcc");
            this.DescTranRadioButtonAcc.Checked = true;
            this.DescTranRadioButtonAcc.Name = "DescTranRadioButtonAcc";
            this.DescTranRadioButtonAcc.TabStop = true;
            // 
            // DescProdTypeRadioButtonAcc
            // 
            resources.ApplyResources((object)this.DescProdTypeRadioButtonAcc, "DescProdTypeRadioButtonAcc");
            this.DescProdTypeRadioButtonAcc.Name = "DescProdTypeRadioButtonAcc";
            // 
            // DescProdRadioButtonAcc
            // 
            resources.ApplyResources((object)this.DescProdRadioButtonAcc, "DescProdRadioButtonAcc");
            this.DescProdRadioButtonAcc.Name = "DescProdRadioButtonAcc";
            // 
            // ExclLevyCheckBox
            // 
            resources.ApplyResources((object)this.ExclLevyCheckBox, "ExclLevyCheckBox");
            this.ExclLevyCheckBox.Name = "ExclLevyCheckBox";
            // 
            // GroupBoxNonAccDesc
            // 
            resources.ApplyResources((object)this.GroupBoxNonAccDesc, "GroupBoxNonAccDesc");
            this.GroupBoxNonAccDesc.Controls.Add(this.TextBoxNonAccCustomDesc);
            this.GroupBoxNonAccDesc.Controls.Add(this.DescCustomRadioButtonNonAcc);
            this.GroupBoxNonAccDesc.Controls.Add(this.checkBoxDescRateNameNonAcc);
            this.GroupBoxNonAccDesc.Controls.Add(this.DescTranRadioButtonNonAcc);
            this.GroupBoxNonAccDesc.Controls.Add(this.DescProdTypeRadioButtonNonAcc);
            this.GroupBoxNonAccDesc.Controls.Add(this.DescProdRadioButtonNonAcc);
            this.GroupBoxNonAccDesc.Name = "GroupBoxNonAccDesc";
            this.GroupBoxNonAccDesc.TabStop = false;
            // 
            // TextBoxNonAccCustomDesc
            // 
            resources.ApplyResources((object)this.TextBoxNonAccCustomDesc, "TextBoxNonAccCustomDesc");
            this.TextBoxNonAccCustomDesc.Name = "TextBoxNonAccCustomDesc";
            // 
            // DescCustomRadioButtonNonAcc
            // 
            resources.ApplyResources((object)this.DescCustomRadioButtonNonAcc, "DescCustomRadioButtonNonAcc");
            this.DescCustomRadioButtonNonAcc.Name = "DescCustomRadioButtonNonAcc";
            this.DescCustomRadioButtonNonAcc.CheckedChanged += new System.EventHandler(this.DescCustomRadioButtonNonAcc_CheckedChanged);
            // 
            // checkBoxDescRateNameNonAcc
            // 
            resources.ApplyResources((object)this.checkBoxDescRateNameNonAcc, "checkBoxDescRateNameNonAcc");
            this.checkBoxDescRateNameNonAcc.Name = "checkBoxDescRateNameNonAcc";
            this.checkBoxDescRateNameNonAcc.UseVisualStyleBackColor = true;
            // 
            // DescTranRadioButtonNonAcc
            // 
            resources.ApplyResources((object)this.DescTranRadioButtonNonAcc, "DescTranRadioButtonNonAcc");
            this.DescTranRadioButtonNonAcc.Checked = true;
            this.DescTranRadioButtonNonAcc.Name = "DescTranRadioButtonNonAcc";
            this.DescTranRadioButtonNonAcc.TabStop = true;
            // 
            // DescProdTypeRadioButtonNonAcc
            // 
            resources.ApplyResources((object)this.DescProdTypeRadioButtonNonAcc, "DescProdTypeRadioButtonNonAcc");
            this.DescProdTypeRadioButtonNonAcc.Name = "DescProdTypeRadioButtonNonAcc";
            // 
            // DescProdRadioButtonNonAcc
            // 
            resources.ApplyResources((object)this.DescProdRadioButtonNonAcc, "DescProdRadioButtonNonAcc");
            this.DescProdRadioButtonNonAcc.Name = "DescProdRadioButtonNonAcc";
            // 
            // GroupBoxAcc
            // 
            this.GroupBoxAcc.Controls.Add(this.RadioButtonAccProductPriceSummarise);
            this.GroupBoxAcc.Controls.Add(this.RadioButtonAccCategoryPriceSummarise);
            this.GroupBoxAcc.Controls.Add(this.RadioButtonAccSingleSummarise);
            this.GroupBoxAcc.Controls.Add(this.RadioButtonAccCategoryOnlySummarise);
            this.GroupBoxAcc.Controls.Add(this.RadioButtonAccDaySummarise);
            this.GroupBoxAcc.Controls.Add(this.CheckBoxAccSummarise);
            this.GroupBoxAcc.Controls.Add(this.GroupBoxAccDesc);
            resources.ApplyResources((object)this.GroupBoxAcc, "GroupBoxAcc");
            this.GroupBoxAcc.Name = "GroupBoxAcc";
            this.GroupBoxAcc.TabStop = false;
            // 
            // RadioButtonAccProductPriceSummarise
            // 
            resources.ApplyResources((object)this.RadioButtonAccProductPriceSummarise, "RadioButtonAccProductPriceSummarise");
            this.RadioButtonAccProductPriceSummarise.Name = "RadioButtonAccProductPriceSummarise";
            // 
            // RadioButtonAccCategoryPriceSummarise
            // 
            resources.ApplyResources((object)this.RadioButtonAccCategoryPriceSummarise, "RadioButtonAccCategoryPriceSummarise");
            this.RadioButtonAccCategoryPriceSummarise.Name = "RadioButtonAccCategoryPriceSummarise";
            // 
            // RadioButtonAccSingleSummarise
            // 
            resources.ApplyResources((object)this.RadioButtonAccSingleSummarise, "RadioButtonAccSingleSummarise");
            this.RadioButtonAccSingleSummarise.Name = "RadioButtonAccSingleSummarise";
            this.RadioButtonAccSingleSummarise.CheckedChanged += new System.EventHandler(this.RadioButtonAccSingleSummarise_CheckedChanged);
            // 
            // RadioButtonAccCategoryOnlySummarise
            // 
            resources.ApplyResources((object)this.RadioButtonAccCategoryOnlySummarise, "RadioButtonAccCategoryOnlySummarise");
            this.RadioButtonAccCategoryOnlySummarise.Name = "RadioButtonAccCategoryOnlySummarise";
            // 
            // RadioButtonAccDaySummarise
            // 
            resources.ApplyResources((object)this.RadioButtonAccDaySummarise, "RadioButtonAccDaySummarise");
            this.RadioButtonAccDaySummarise.Name = "RadioButtonAccDaySummarise";
            // 
            // CheckBoxAccSummarise
            // 
            resources.ApplyResources((object)this.CheckBoxAccSummarise, "CheckBoxAccSummarise");
            this.CheckBoxAccSummarise.Name = "CheckBoxAccSummarise";
            this.CheckBoxAccSummarise.CheckedChanged += new System.EventHandler(this.CheckBoxAccSummarise_CheckedChanged);
            // 
            // GroupBoxNonAcc
            // 
            this.GroupBoxNonAcc.Controls.Add(this.RadioButtonNonAccProdPriceSummarise);
            this.GroupBoxNonAcc.Controls.Add(this.RadioButtonNonAccCategoryPriceSummarise);
            this.GroupBoxNonAcc.Controls.Add(this.RadioButtonNonAccSingleSummarise);
            this.GroupBoxNonAcc.Controls.Add(this.RadioButtonNonAccCategoryOnlySummarise);
            this.GroupBoxNonAcc.Controls.Add(this.RadioButtonNonAccDaySummarise);
            this.GroupBoxNonAcc.Controls.Add(this.CheckBoxNonAccSummarise);
            this.GroupBoxNonAcc.Controls.Add(this.GroupBoxNonAccDesc);
            resources.ApplyResources((object)this.GroupBoxNonAcc, "GroupBoxNonAcc");
            this.GroupBoxNonAcc.Name = "GroupBoxNonAcc";
            this.GroupBoxNonAcc.TabStop = false;
            // 
            // RadioButtonNonAccProdPriceSummarise
            // 
            resources.ApplyResources((object)this.RadioButtonNonAccProdPriceSummarise, "RadioButtonNonAccProdPriceSummarise");
            this.RadioButtonNonAccProdPriceSummarise.Name = "RadioButtonNonAccProdPriceSummarise";
            // 
            // RadioButtonNonAccCategoryPriceSummarise
            // 
            resources.ApplyResources((object)this.RadioButtonNonAccCategoryPriceSummarise, "RadioButtonNonAccCategoryPriceSummarise");
            this.RadioButtonNonAccCategoryPriceSummarise.Name = "RadioButtonNonAccCategoryPriceSummarise";
            // 
            // RadioButtonNonAccSingleSummarise
            // 
            resources.ApplyResources((object)this.RadioButtonNonAccSingleSummarise, "RadioButtonNonAccSingleSummarise");
            this.RadioButtonNonAccSingleSummarise.Name = "RadioButtonNonAccSingleSummarise";
            this.RadioButtonNonAccSingleSummarise.CheckedChanged += new System.EventHandler(this.RadioButtonNonAccSingleSummarise_CheckedChanged);
            // 
            // RadioButtonNonAccCategoryOnlySummarise
            // 
            resources.ApplyResources((object)this.RadioButtonNonAccCategoryOnlySummarise, "RadioButtonNonAccCategoryOnlySummarise");
            this.RadioButtonNonAccCategoryOnlySummarise.Name = "RadioButtonNonAccCategoryOnlySummarise";
            // 
            // RadioButtonNonAccDaySummarise
            // 
            resources.ApplyResources((object)this.RadioButtonNonAccDaySummarise, "RadioButtonNonAccDaySummarise");
            this.RadioButtonNonAccDaySummarise.Name = "RadioButtonNonAccDaySummarise";
            // 
            // CheckBoxNonAccSummarise
            // 
            resources.ApplyResources((object)this.CheckBoxNonAccSummarise, "CheckBoxNonAccSummarise");
            this.CheckBoxNonAccSummarise.Name = "CheckBoxNonAccSummarise";
            this.CheckBoxNonAccSummarise.CheckedChanged += new System.EventHandler(this.CheckBoxNonAccSummarise_CheckedChanged);
            // 
            // DetailedAccDescCheckBox
            // 
            resources.ApplyResources((object)this.DetailedAccDescCheckBox, "DetailedAccDescCheckBox");
            this.DetailedAccDescCheckBox.Name = "DetailedAccDescCheckBox";
            // 
            // CheckBoxPackageByDay
            // 
            resources.ApplyResources((object)this.CheckBoxPackageByDay, "CheckBoxPackageByDay");
            this.CheckBoxPackageByDay.Name = "CheckBoxPackageByDay";
            // 
            // groupBoxPDFSettings
            // 
            this.groupBoxPDFSettings.Controls.Add(this.checkBoxShowRatePDF);
            this.groupBoxPDFSettings.Controls.Add(this.ConvertCustDocPDF);
            this.groupBoxPDFSettings.Controls.Add(this.CheckBoxShowSummary);
            this.groupBoxPDFSettings.Controls.Add(this.checkBoxShowSubtotals);
            this.groupBoxPDFSettings.Controls.Add(this.checkBoxShowCustomHeader);
            resources.ApplyResources((object)this.groupBoxPDFSettings, "groupBoxPDFSettings");
            this.groupBoxPDFSettings.Name = "groupBoxPDFSettings";
            this.groupBoxPDFSettings.TabStop = false;
            // 
            // checkBoxShowRatePDF
            // 
            resources.ApplyResources((object)this.checkBoxShowRatePDF, "checkBoxShowRatePDF");
            this.checkBoxShowRatePDF.Name = "checkBoxShowRatePDF";
            this.checkBoxShowRatePDF.UseVisualStyleBackColor = true;
            // 
            // ConvertCustDocPDF
            // 
            resources.ApplyResources((object)this.ConvertCustDocPDF, "ConvertCustDocPDF");
            this.ConvertCustDocPDF.Name = "ConvertCustDocPDF";
            this.ConvertCustDocPDF.UseVisualStyleBackColor = true;
            // 
            // CheckBoxShowSummary
            // 
            resources.ApplyResources((object)this.CheckBoxShowSummary, "CheckBoxShowSummary");
            this.CheckBoxShowSummary.Name = "CheckBoxShowSummary";
            this.CheckBoxShowSummary.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowSubtotals
            // 
            resources.ApplyResources((object)this.checkBoxShowSubtotals, "checkBoxShowSubtotals");
            this.checkBoxShowSubtotals.Name = "checkBoxShowSubtotals";
            this.checkBoxShowSubtotals.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowCustomHeader
            // 
            resources.ApplyResources((object)this.checkBoxShowCustomHeader, "checkBoxShowCustomHeader");
            this.checkBoxShowCustomHeader.Name = "checkBoxShowCustomHeader";
            this.checkBoxShowCustomHeader.UseVisualStyleBackColor = true;
            // 
            // PackagesGroupBox
            // 
            this.PackagesGroupBox.Controls.Add(this.PackagesByPaxCheckBox);
            this.PackagesGroupBox.Controls.Add(this.PackagesByResCheckBox);
            this.PackagesGroupBox.Controls.Add(this.SinglePackagesCheckBox);
            this.PackagesGroupBox.Controls.Add(this.ExclLevyCheckBox);
            this.PackagesGroupBox.Controls.Add(this.CheckBoxPackageByDay);
            resources.ApplyResources((object)this.PackagesGroupBox, "PackagesGroupBox");
            this.PackagesGroupBox.Name = "PackagesGroupBox";
            this.PackagesGroupBox.TabStop = false;
            // 
            // PackagesByPaxCheckBox
            // 
            resources.ApplyResources((object)this.PackagesByPaxCheckBox, "PackagesByPaxCheckBox");
            this.PackagesByPaxCheckBox.Name = "PackagesByPaxCheckBox";
            this.PackagesByPaxCheckBox.CheckedChanged += new System.EventHandler(this.PackagesByPaxCheckBox_CheckedChanged);
            // 
            // PackagesByResCheckBox
            // 
            resources.ApplyResources((object)this.PackagesByResCheckBox, "PackagesByResCheckBox");
            this.PackagesByResCheckBox.Name = "PackagesByResCheckBox";
            // 
            // GroupBoxPayExpDesc
            // 
            resources.ApplyResources((object)this.GroupBoxPayExpDesc, "GroupBoxPayExpDesc");
            this.GroupBoxPayExpDesc.Controls.Add(this.DescTranRadioButtonPayExp);
            this.GroupBoxPayExpDesc.Controls.Add(this.DescPayRadioButtonPayExp);
            this.GroupBoxPayExpDesc.Name = "GroupBoxPayExpDesc";
            this.GroupBoxPayExpDesc.TabStop = false;
            // 
            // DescTranRadioButtonPayExp
            // 
            resources.ApplyResources((object)this.DescTranRadioButtonPayExp, "DescTranRadioButtonPayExp");
            this.DescTranRadioButtonPayExp.Checked = true;
            this.DescTranRadioButtonPayExp.Name = "DescTranRadioButtonPayExp";
            this.DescTranRadioButtonPayExp.TabStop = true;
            // 
            // DescPayRadioButtonPayExp
            // 
            resources.ApplyResources((object)this.DescPayRadioButtonPayExp, "DescPayRadioButtonPayExp");
            this.DescPayRadioButtonPayExp.Name = "DescPayRadioButtonPayExp";
            // 
            // CheckBoxPayExpSummarise
            // 
            resources.ApplyResources((object)this.CheckBoxPayExpSummarise, "CheckBoxPayExpSummarise");
            this.CheckBoxPayExpSummarise.Name = "CheckBoxPayExpSummarise";
            this.CheckBoxPayExpSummarise.CheckedChanged += new System.EventHandler(this.CheckBoxPayExpSummarise_CheckedChanged);
            // 
            // RadioButtonPayExpDaySummarise
            // 
            resources.ApplyResources((object)this.RadioButtonPayExpDaySummarise, "RadioButtonPayExpDaySummarise");
            this.RadioButtonPayExpDaySummarise.Name = "RadioButtonPayExpDaySummarise";
            // 
            // RadioButtonPayExpCategoryOnlySummarise
            // 
            resources.ApplyResources((object)this.RadioButtonPayExpCategoryOnlySummarise, "RadioButtonPayExpCategoryOnlySummarise");
            this.RadioButtonPayExpCategoryOnlySummarise.Name = "RadioButtonPayExpCategoryOnlySummarise";
            // 
            // RadioButtonPayExpCategoryPriceSummarise
            // 
            resources.ApplyResources((object)this.RadioButtonPayExpCategoryPriceSummarise, "RadioButtonPayExpCategoryPriceSummarise");
            this.RadioButtonPayExpCategoryPriceSummarise.Name = "RadioButtonPayExpCategoryPriceSummarise";
            // 
            // GroupBoxPayExp
            // 
            this.GroupBoxPayExp.Controls.Add(this.RadioButtonPayExpCategoryPriceSummarise);
            this.GroupBoxPayExp.Controls.Add(this.RadioButtonPayExpCategoryOnlySummarise);
            this.GroupBoxPayExp.Controls.Add(this.RadioButtonPayExpDaySummarise);
            this.GroupBoxPayExp.Controls.Add(this.CheckBoxPayExpSummarise);
            this.GroupBoxPayExp.Controls.Add(this.GroupBoxPayExpDesc);
            resources.ApplyResources((object)this.GroupBoxPayExp, "GroupBoxPayExp");
            this.GroupBoxPayExp.Name = "GroupBoxPayExp";
            this.GroupBoxPayExp.TabStop = false;
            // 
            // checkBoxPOSSummarise
            // 
            resources.ApplyResources((object)this.checkBoxPOSSummarise, "checkBoxPOSSummarise");
            this.checkBoxPOSSummarise.Name = "checkBoxPOSSummarise";
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Changed = false;
            resources.ApplyResources((object)this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // $this
            // 
            resources.ApplyResources((object)this, "$this");
            this.Controls.Add(this.checkBoxPOSSummarise);
            this.Controls.Add(this.PackagesGroupBox);
            this.Controls.Add(this.groupBoxPDFSettings);
            this.Controls.Add(this.DetailedAccDescCheckBox);
            this.Controls.Add(this.GroupBoxPayExp);
            this.Controls.Add(this.GroupBoxNonAcc);
            this.Controls.Add(this.GroupBoxAcc);
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.ExcludeGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhInvoiceLayout";
            this.Load += new System.EventHandler(this.SuhInvoiceLayout_Load);
            this.ExcludeGroupBox.ResumeLayout(false);
            this.GroupBoxAccDesc.ResumeLayout(false);
            this.GroupBoxAccDesc.PerformLayout();
            this.GroupBoxNonAccDesc.ResumeLayout(false);
            this.GroupBoxNonAccDesc.PerformLayout();
            this.GroupBoxAcc.ResumeLayout(false);
            this.GroupBoxAcc.PerformLayout();
            this.GroupBoxNonAcc.ResumeLayout(false);
            this.GroupBoxNonAcc.PerformLayout();
            this.groupBoxPDFSettings.ResumeLayout(false);
            this.groupBoxPDFSettings.PerformLayout();
            this.PackagesGroupBox.ResumeLayout(false);
            this.PackagesGroupBox.PerformLayout();
            this.GroupBoxPayExpDesc.ResumeLayout(false);
            this.GroupBoxPayExpDesc.PerformLayout();
            this.GroupBoxPayExp.ResumeLayout(false);
            this.GroupBoxPayExp.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        #region " Save and cancel "
        private void doSave()
		{
			// Fetches the venue again so any field this dialog does not write keeps the server's
			// current value instead of the copy loaded when the form opened.
			this.mActiveVenue = SdlDB.DBServer.GetActiveVenue();

			// Trimmed so that leading and trailing spaces are not stored in the custom
			// descriptions.
			this.mActiveVenue.InvoiceDescAcc    = this.TextBoxAccCustomDesc.Text.Trim();
			this.mActiveVenue.InvoiceDescNonAcc = this.TextBoxNonAccCustomDesc.Text.Trim();
			this.mActiveVenue.InvoiceExclLevyFromPackage = this.ExclLevyCheckBox.Checked;
			this.mActiveVenue.InvoiceSummarisePackagesByDay = this.CheckBoxPackageByDay.Checked;
			this.mActiveVenue.InvoiceSummarisePackagesByReservation = this.PackagesByResCheckBox.Checked;
			this.mActiveVenue.InvoiceSummarisePackagesByPax = this.PackagesByPaxCheckBox.Checked;
		    this.mActiveVenue.InvoiceShowRateNameAcc = this.checkBoxDescRateNameAcc.Checked;
            this.mActiveVenue.InvoiceShowRateNameNonAcc = this.checkBoxDescRateNameNonAcc.Checked;
		    this.mActiveVenue.InvoiceSummarisePackages = this.SinglePackagesCheckBox.Checked;
		    this.mActiveVenue.InvoiceDetailedAccConfDesc = this.DetailedAccDescCheckBox.Checked;
			this.mActiveVenue.InvoiceSummarisePOSTrans  = this.checkBoxPOSSummarise.Checked;

            this.mActiveVenue.ShowSubTotals = this.checkBoxShowSubtotals.Checked;
            this.mActiveVenue.ShowCustomHeader = this.checkBoxShowCustomHeader.Checked;
            this.mActiveVenue.ShowSummary = this.CheckBoxShowSummary.Checked;
            this.mActiveVenue.ShowRatePDF = this.checkBoxShowRatePDF.Checked;
            this.mActiveVenue.ConvertCustomDocsPDF = this.ConvertCustDocPDF.Checked;

			// Maps the description radio to its code: 0 transaction, 1 product, 2 product type, 3
			// custom. If none is checked, the refetched value is kept.
			if (this.DescTranRadioButtonAcc.Checked)
				this.mActiveVenue.InvoiceDisplayAcc = 0;
			else if (this.DescProdRadioButtonAcc.Checked)
				this.mActiveVenue.InvoiceDisplayAcc = 1;
			else if (this.DescProdTypeRadioButtonAcc.Checked)
				this.mActiveVenue.InvoiceDisplayAcc = 2;
			else if (this.DescCustomRadioButtonAcc.Checked)
				this.mActiveVenue.InvoiceDisplayAcc = 3;

			if (this.DescTranRadioButtonNonAcc.Checked)
				this.mActiveVenue.InvoiceDisplayNonAcc = 0;
			else if (this.DescProdRadioButtonNonAcc.Checked)
				this.mActiveVenue.InvoiceDisplayNonAcc = 1;
			else if (this.DescProdTypeRadioButtonNonAcc.Checked)
				this.mActiveVenue.InvoiceDisplayNonAcc = 2;
			else if (this.DescCustomRadioButtonNonAcc.Checked)
				this.mActiveVenue.InvoiceDisplayNonAcc = 3;

			if (this.DescTranRadioButtonPayExp.Checked)
				this.mActiveVenue.InvoiceDisplayPayExp = 0;
			else if (this.DescPayRadioButtonPayExp.Checked)
				this.mActiveVenue.InvoiceDisplayPayExp = 1;

			// Separate ifs rather than else-if; radios in one group exclude each other, so at most
			// one assigns. Example: category only checked gives 4. If the box is ticked but no
			// radio is set, the refetched value stays.
			if (this.CheckBoxAccSummarise.Checked)
			{
				if (this.RadioButtonAccDaySummarise.Checked)
					this.mActiveVenue.InvoiceSummariseAcc = 1;
                if (this.RadioButtonAccCategoryPriceSummarise.Checked)
                    this.mActiveVenue.InvoiceSummariseAcc = 2;
                if (this.RadioButtonAccProductPriceSummarise.Checked)
                    this.mActiveVenue.InvoiceSummariseAcc = 5;
				if (this.RadioButtonAccCategoryOnlySummarise.Checked)
					this.mActiveVenue.InvoiceSummariseAcc = 4;
				if (this.RadioButtonAccSingleSummarise.Checked)
					this.mActiveVenue.InvoiceSummariseAcc = 3;
			}
			else
			{
				this.mActiveVenue.InvoiceSummariseAcc = 0;
			}

			if (this.CheckBoxNonAccSummarise.Checked)
			{
				if (this.RadioButtonNonAccDaySummarise.Checked)
					this.mActiveVenue.InvoiceSummariseNonAcc = 1;
                if (this.RadioButtonNonAccCategoryPriceSummarise.Checked)
                    this.mActiveVenue.InvoiceSummariseNonAcc = 2;
                if (this.RadioButtonNonAccProdPriceSummarise.Checked)
                    this.mActiveVenue.InvoiceSummariseNonAcc = 5;
				if (this.RadioButtonNonAccCategoryOnlySummarise.Checked)
					this.mActiveVenue.InvoiceSummariseNonAcc = 4;
				if (this.RadioButtonNonAccSingleSummarise.Checked)
					this.mActiveVenue.InvoiceSummariseNonAcc = 3;
			}
			else
			{
				this.mActiveVenue.InvoiceSummariseNonAcc = 0;
			}

			// The payment and expense handler has no default case, so a stored 0 followed by
			// ticking the box leaves no radio checked, and this block then keeps whatever the
			// refetched record holds.
			if (this.CheckBoxPayExpSummarise.Checked)
			{
				if (this.RadioButtonPayExpDaySummarise.Checked)
					this.mActiveVenue.InvoiceSummarisePayExp = 1;
				if (this.RadioButtonPayExpCategoryPriceSummarise.Checked)
					this.mActiveVenue.InvoiceSummarisePayExp = 2;
				if (this.RadioButtonPayExpCategoryOnlySummarise.Checked)
					this.mActiveVenue.InvoiceSummarisePayExp = 4;
			}
			else
			{
				this.mActiveVenue.InvoiceSummarisePayExp = 0;
			}

            // Save the VenueInfo and write to activity log
			SdlDB.DBServer.SaveInvoiceLayout();
			// Passed by ref, so the server call may replace mActiveVenue with the saved instance.
			SdlDB.DBServer.SaveVenueInfo(ref this.mActiveVenue);
			// Logged under the Warning category with the active user's ID before the form closes.
			SdlDB.DBServer.AddActivity("User updated invoice layout settings",
				BelraBex.Enums.ActivityCategory.Warning, -1, SdlCache.ActiveUserID);
            this.Close();
		}

		private void doCancel()
		{
			// Reloads the invoice layout through the server and refreshes the cached list so the
			// exclusion edits shown here do not linger in the cache; venue fields are left
			// untouched.
			SdlDB.DBServer.ReloadInvoiceLayout();
            SdlCache.InvoiceLayout.InvoiceLayouts = SdlDB.DBServer.LoadAllInvoiceLayouts();
			this.Close();
		}

        #endregion

        #region " Product Type stuff "
        /// <summary>
        /// Rebuilds the list view from the cache between BeginUpdate and EndUpdate so it redraws
        /// once. An entry with a positive product ID is shown as a product even if it also has a
        /// type ID, and an entry with neither is skipped. The Tag holds the ID and the third column
        /// holds a "product" or "productType" marker that RemoveProductTypeButton_Click reads back.
        /// A null cache leaves the list empty.
        /// </summary>
        private void refresh()
		{
			this.ProductsListView.BeginUpdate();
			this.ProductsListView.Items.Clear();

		    if (SdlCache.InvoiceLayout.InvoiceLayouts != null)
				foreach (InvoiceLayoutInfo ili in SdlCache.InvoiceLayout.InvoiceLayouts)
				{
					if (ili.mProductID > 0)
					{
						var lvi = new ListViewItem(SdlCache.GetProductName(ili.mProductID), this.ProductsListView.Items.Count);
						lvi.SubItems.Add(SdlCache.GetProductDescription(ili.mProductID));
						lvi.SubItems.Add("product");
						lvi.Tag = ili.mProductID;
						this.ProductsListView.Items.Add(lvi);
					}
					else if (ili.mProductTypeID > 0)
					{
						var lvi = new ListViewItem(SdlCache.GetProductTypesName(ili.mProductTypeID), this.ProductsListView.Items.Count);
						lvi.SubItems.Add(SdlCache.GetProductTypeDescription(ili.mProductTypeID));
						lvi.SubItems.Add("productType");
						lvi.Tag = ili.mProductTypeID;
						this.ProductsListView.Items.Add(lvi);
					}
				}

			this.ProductsListView.EndUpdate();

            // Clearing the items drops any selection, so the remove button is disabled again here.
            this.doEnables();
		}

		private void AddProductButton_Click(object sender, EventArgs e)
		{
		    // The same picker opens with true here and with false in AddProductTypeButton_Click;
		    // only a positive SelectedID leads to any change.
		    var fsatg = new FennolioAddToGrid(true);
			fsatg.ShowDialog();
			if (fsatg.SelectedID > 0)
			{
				SdlDB.DBServer.AddNewProductID(fsatg.SelectedID);
                // Reloading the cache before refresh is what makes the new entry appear, because
                // refresh reads only from the cache.
                SdlCache.InvoiceLayout.InvoiceLayouts = SdlDB.DBServer.LoadAllInvoiceLayouts();
				this.refresh();
			}
		}

		private void AddProductTypeButton_Click(object sender, EventArgs e)
		{
		    var fsatg = new FennolioAddToGrid(false);
			fsatg.ShowDialog();
			if (fsatg.SelectedID > 0)
			{
				SdlDB.DBServer.AddNewProductTypeID(fsatg.SelectedID);
                SdlCache.InvoiceLayout.InvoiceLayouts = SdlDB.DBServer.LoadAllInvoiceLayouts();
				this.refresh();
			}
		}

		private void RemoveProductTypeButton_Click(object sender, EventArgs e)
		{
		    // The server calls do not touch the list view, so SelectedItems stays stable while it
		    // is looped over. The list is rebuilt only after every removal.
		    for (var i = 0; i < this.ProductsListView.SelectedItems.Count; i++)
		    {
		        var id = (int)this.ProductsListView.SelectedItems[i].Tag;

		        // Any marker other than exactly "product" is treated as a product type ID.
		        if (this.ProductsListView.SelectedItems[i].SubItems[2].Text == "product")
		            SdlDB.DBServer.RemoveProductID(id);
		        else
		            SdlDB.DBServer.RemoveProductTypeID(id);
		    }

		    SdlCache.InvoiceLayout.InvoiceLayouts = SdlDB.DBServer.LoadAllInvoiceLayouts();
			this.refresh();
		}

		private void ProductsListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.doEnables();
		}

		private void doEnables()
		{
			// Removal is allowed only while at least one row is selected.
			this.RemoveProductTypeButton.Enabled = this.ProductsListView.SelectedItems.Count > 0;
		}
		#endregion

		private void CheckBoxAccSummarise_CheckedChanged(object sender, EventArgs e)
		{
			if (this.CheckBoxAccSummarise.Checked)
			{
				// Ticking restores the stored code from mActiveVenue. A stored 0 or unknown code
				// picks category and price, so ticking never leaves the group without a choice.
				switch (this.mActiveVenue.InvoiceSummariseAcc)
				{
					case 1:
						this.RadioButtonAccDaySummarise.Checked = true;
						break;
					case 2:
						this.RadioButtonAccCategoryPriceSummarise.Checked = true;
						break;
                    case 5:
                        this.RadioButtonAccProductPriceSummarise.Checked = true;
                        break;
					case 4:
						this.RadioButtonAccCategoryOnlySummarise.Checked = true;
						break;
					case 3:
						this.RadioButtonAccSingleSummarise.Checked = true;
						break;
					default:
						this.RadioButtonAccCategoryPriceSummarise.Checked = true;
						break;
				}
			}
			else
			{
				// Unticking clears every radio; clearing Single fires its handler, which enables
				// the description radios again.
				this.RadioButtonAccDaySummarise.Checked = false;
				this.RadioButtonAccCategoryOnlySummarise.Checked = false;
				this.RadioButtonAccCategoryPriceSummarise.Checked = false;
                this.RadioButtonAccProductPriceSummarise.Checked = false;
				this.RadioButtonAccSingleSummarise.Checked = false;
			}

			this.RadioButtonAccDaySummarise.Enabled =
			this.RadioButtonAccCategoryOnlySummarise.Enabled =
            this.RadioButtonAccCategoryPriceSummarise.Enabled =
            this.RadioButtonAccProductPriceSummarise.Enabled =
			this.RadioButtonAccSingleSummarise.Enabled = this.CheckBoxAccSummarise.Checked;
		}

		private void CheckBoxNonAccSummarise_CheckedChanged(object sender, EventArgs e)
		{
			if (this.CheckBoxNonAccSummarise.Checked)
			{
				switch (this.mActiveVenue.InvoiceSummariseNonAcc)
				{
					case 1:
						this.RadioButtonNonAccDaySummarise.Checked = true;
						break;
					case 2:
						this.RadioButtonNonAccCategoryPriceSummarise.Checked = true;
						break;
                    case 5:
                        this.RadioButtonNonAccProdPriceSummarise.Checked = true;
                        break;
                    case 4:
						this.RadioButtonNonAccCategoryOnlySummarise.Checked = true;
						break;
					case 3:
						this.RadioButtonNonAccSingleSummarise.Checked = true;
						break;
					default:
						this.RadioButtonNonAccCategoryPriceSummarise.Checked = true;
						break;
				}
			}
			else
			{
				this.RadioButtonNonAccDaySummarise.Checked = false;
				this.RadioButtonNonAccCategoryOnlySummarise.Checked = false;
                this.RadioButtonNonAccCategoryPriceSummarise.Checked = false;
                this.RadioButtonNonAccSingleSummarise.Checked = false;
                this.RadioButtonNonAccProdPriceSummarise.Checked = false;
			}

			this.RadioButtonNonAccDaySummarise.Enabled =
			this.RadioButtonNonAccCategoryOnlySummarise.Enabled =
            this.RadioButtonNonAccCategoryPriceSummarise.Enabled =
            this.RadioButtonNonAccSingleSummarise.Enabled =
            this.RadioButtonNonAccProdPriceSummarise.Enabled = this.CheckBoxNonAccSummarise.Checked;
		}

		private void SuhInvoiceLayout_Load(object sender, EventArgs e)
		{
			// Closes the form during Load when the active user fails the 305 check for this form,
			// before any setting can be changed.
			if (!SdlCache.ActiveUserMayExecute(305, this))
				this.Close();
		}

		private void SinglePackagesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
            // The levy, by-reservation, by-pax and by-day options depend on package summarising
            // and are enabled only while it is ticked.
            this.ExclLevyCheckBox.Enabled = 
            this.PackagesByResCheckBox.Enabled =
            this.PackagesByPaxCheckBox.Enabled =
            this.CheckBoxPackageByDay.Enabled = this.SinglePackagesCheckBox.Checked;

			if (this.SinglePackagesCheckBox.Checked)
            {
                this.GroupBoxAcc.Text = "Accommodation (Excl. package transactions)";
                this.GroupBoxNonAcc.Text = "Non-Accommodation (Excl. package transactions)";
            }
			else
			{
				// Turning summarising off also clears by-day and the levy exclusion;
				// by-reservation and by-pax keep their ticks while disabled.
				this.CheckBoxPackageByDay.Checked =
				this.ExclLevyCheckBox.Checked = false;

				this.GroupBoxAcc.Text = "Accommodation";
				this.GroupBoxNonAcc.Text = "Non-Accommodation";
			}
		}

		private void DescCustomRadioButtonNonAcc_CheckedChanged(object sender, EventArgs e)
		{
			// The custom text can be edited only while the custom description is chosen.
			this.TextBoxNonAccCustomDesc.ReadOnly = !this.DescCustomRadioButtonNonAcc.Checked;
		}

		private void DescCustomRadioButtonAcc_CheckedChanged(object sender, EventArgs e)
		{
			this.TextBoxAccCustomDesc.ReadOnly = !this.DescCustomRadioButtonAcc.Checked;
		}

		private void RadioButtonNonAccSingleSummarise_CheckedChanged(object sender, EventArgs e)
		{
			// A single-line summary can use only the custom description, so the other three
			// description radios are disabled and custom is selected. Leaving single enables them
			// again but keeps custom selected.
			if (this.RadioButtonNonAccSingleSummarise.Checked)
			{
				this.DescTranRadioButtonNonAcc.Enabled =
				this.DescProdRadioButtonNonAcc.Enabled =
				this.DescProdTypeRadioButtonNonAcc.Enabled = false;

				this.DescCustomRadioButtonNonAcc.Checked = true;
			}
			else
				this.DescTranRadioButtonNonAcc.Enabled =
				this.DescProdRadioButtonNonAcc.Enabled =
				this.DescProdTypeRadioButtonNonAcc.Enabled = true;
		}

		private void RadioButtonAccSingleSummarise_CheckedChanged(object sender, EventArgs e)
		{
			if (this.RadioButtonAccSingleSummarise.Checked)
			{
				this.DescTranRadioButtonAcc.Enabled =
				this.DescProdRadioButtonAcc.Enabled =
				this.DescProdTypeRadioButtonAcc.Enabled = false;

				this.DescCustomRadioButtonAcc.Checked = true;
			}
			else
				this.DescTranRadioButtonAcc.Enabled =
				this.DescProdRadioButtonAcc.Enabled =
				this.DescProdTypeRadioButtonAcc.Enabled = true;
		}

		private void CheckBoxPayExpSummarise_CheckedChanged(object sender, EventArgs e)
		{
			// Clears all three radios first so that a stored code of 0, or any code without a
			// radio, leaves none selected when the box is ticked.
			this.RadioButtonPayExpDaySummarise.Checked = false;
			this.RadioButtonPayExpCategoryOnlySummarise.Checked = false;
			this.RadioButtonPayExpCategoryPriceSummarise.Checked = false;

			if (this.CheckBoxPayExpSummarise.Checked)
			{
				switch (this.mActiveVenue.InvoiceSummarisePayExp)
				{
					case 1:
						this.RadioButtonPayExpDaySummarise.Checked = true;
						break;
					case 4:
						this.RadioButtonPayExpCategoryOnlySummarise.Checked = true;
						break;
					case 2:
						this.RadioButtonPayExpCategoryPriceSummarise.Checked = true;
						break;
				}
			}

			this.RadioButtonPayExpDaySummarise.Enabled =
			this.RadioButtonPayExpCategoryOnlySummarise.Enabled =
			this.RadioButtonPayExpCategoryPriceSummarise.Enabled = this.CheckBoxPayExpSummarise.Checked;
		}

		private void PackagesByPaxCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// By-pax excludes by-day and by-reservation, so both are disabled while it is ticked.
			this.CheckBoxPackageByDay.Enabled = this.PackagesByResCheckBox.Enabled = !this.PackagesByPaxCheckBox.Checked;

			if (this.PackagesByPaxCheckBox.Checked)
			{
				this.CheckBoxPackageByDay.Checked = false;
				this.PackagesByResCheckBox.Checked = false;
			}
			else
			{
				// Unticking by-pax restores by-day and by-reservation from the values in
				// mActiveVenue rather than leaving them cleared.
				this.CheckBoxPackageByDay.Checked = this.mActiveVenue.InvoiceSummarisePackagesByDay;
				this.PackagesByResCheckBox.Checked = this.mActiveVenue.InvoiceSummarisePackagesByReservation;
			}
		}
	}
}
