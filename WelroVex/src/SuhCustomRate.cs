/*
 * Shows a dialog for editing a custom rate that it loads by ID, and saves the rate back when OK is
 * pressed. The accommodation rates and the extra product rates are copied into two DataTables, and
 * each table is shown in a DataGrid through a DataView. The radio buttons set a row filter so that
 * only the rows for the chosen rate type are visible. When OK is pressed, the table rows are read
 * back by position into the rate object before it is saved. This only works because loadData and
 * okClicked add and read the rows in the same order.
 */
using System;
using System.Windows.Forms;
using System.Data;
using WelroVex;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Modal form. The caller reads DialogResult, CustomRate, CustomRateID, CustomRateChanged and
	/// mIsComplimentary after it closes.
	/// </summary>
	public class SuhCustomRate : FormTemplate
	{
		#region members
		/// <summary>
		/// Nothing shown here sets this to false. When it is false, OK closes the form with
		/// DialogResult.OK without saving.
		/// </summary>
		private bool mMaySave = true;
		private bool mCustomRateChanged = false;

		/// <summary>
		/// When true, the Adult4 to Adult9p rows are left out of the grid and the package checkbox
		/// is disabled.
		/// </summary>
		private bool mLockedByCRS = false;
		/// <summary>
		/// When true, Cancel saves the rate anyway, with the prompts suppressed; see cancelClicked.
		/// </summary>
		private bool mCreateOnCancel = false;
        /// <summary>
        /// Set only by the create-on-cancel path. It skips the package-name check and the
        /// zero-price prompts in okClicked.
        /// </summary>
        private bool mIgnoreMessages = false;
        /// <summary>
        /// Read and changed by okClicked's zero-price prompt, so the caller can check it after the
        /// form closes.
        /// </summary>
        public bool mIsComplimentary = false;

        private SdhCustomRate mCustomRate = null;

		private DataView mRatesDataView;
		private DataView mProductsDataView;
		private FennolioOkCancel FennolioOkCancel;
		private System.Windows.Forms.RadioButton PerUnitRadioButton;
		private System.Windows.Forms.RadioButton PerPersonRadioButton;
		private System.Windows.Forms.RadioButton SlidingRadioButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DataGrid RatesDataGrid;
		private System.Windows.Forms.CheckBox checkBoxPackage;
		private System.Windows.Forms.DataGrid ProductsDataGrid;
		private System.Windows.Forms.Label labelPackageNote;
		private System.Windows.Forms.TextBox PackageNameTextBox;
		private System.ComponentModel.Container components = null;
		#endregion members

		#region Properties

		/// <summary>
		/// Returns -1 when no rate was loaded, which happens when the database was inactive during
		/// initialise.
		/// </summary>
		public int CustomRateID
		{
			get
			{
				if (mCustomRate == null)
					return -1;

				return mCustomRate.CustomRateID; 
			}
		}

		/// <summary>
		/// Set by okClicked by comparing the rate totals before and after. Moving 10.00 from Adult1
		/// to Adult2 keeps the sum the same, so this stays false.
		/// </summary>
		public bool CustomRateChanged
		{
			set
			{
				mCustomRateChanged = value;
			}
			get
			{
				return mCustomRateChanged;
			}
		}

		public SdhCustomRate CustomRate
		{
			get
			{
				return mCustomRate;
			}
		}
		#endregion Properties

		#region constructor

		public SuhCustomRate(int pCustomRateID, bool pMayEdit, bool pIsResComplimentary)
		{
			InitializeComponent();
            initialise(false, pCustomRateID, pMayEdit, pIsResComplimentary);
		}
        /// <summary>
        /// Works out the CRS lock from the reservation through SdlCache and takes the rate ID from
        /// the reservation.
        /// </summary>
        public SuhCustomRate(SdhReservation pRes, bool pMayEdit, bool pIsResComplimentary)
        {
            InitializeComponent();
            initialise(SdlCache.IsLockedByCRS(pRes), pRes.CustomRateID, pMayEdit, pIsResComplimentary);
		}

        public SuhCustomRate(bool pLockedByCRS, int pCustomRateID, bool pMayEdit, bool pIsResComplimentary, bool pCreateOnCancel)
		{
			InitializeComponent();
			mCreateOnCancel = pCreateOnCancel;
            initialise(pLockedByCRS, pCustomRateID, pMayEdit, pIsResComplimentary);
		}

        /// <summary>
        /// Does nothing if the database is inactive, which leaves mCustomRate null and the OK and
        /// Cancel handlers unwired. The rate must be loaded before the text box and checkbox are
        /// filled. createGridColumns must run before loadData, because loadData binds to the views
        /// created there. Setting checkBoxPackage.Checked to true raises
        /// checkBoxPackage_CheckedChanged, which enables the name box and the products grid.
        /// </summary>
        private void initialise(bool pLockedByCRS, int pCustomRateID, bool pMayEdit, bool pIsResComplimentary)
		{
            if (!SdlDB.Active)
                return;

			// saves
			mLockedByCRS = pLockedByCRS;
			mCustomRate = SdlDB.DBServer.LoadCustomRates(pCustomRateID);
            mIsComplimentary = pIsResComplimentary;

			// event assignment
			FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(okClicked);
			FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(cancelClicked);
			// Clears the control's changed flag so the values loaded below start out unchanged.
			FennolioOkCancel.Changed = false;

			// load data
			PackageNameTextBox.Text = this.mCustomRate.PackageName;
			this.checkBoxPackage.Checked = this.mCustomRate.IsPackage;
			createGridColumns();
			loadData();

			// set read only
			this.checkBoxPackage.Enabled = !this.mLockedByCRS;
			// In view-only mode the grids become read-only, OK is hidden, and Cancel is relabelled
			// Close. Cancel still runs cancelClicked.
			if (!pMayEdit)
			{
				this.checkBoxPackage.Enabled = false;
				this.RatesDataGrid.ReadOnly = true;
				this.ProductsDataGrid.ReadOnly = true;
				this.FennolioOkCancel.OKButton.Visible = false;
				this.FennolioOkCancel.CancelButton.Text = "Close";
			}
		}
		#endregion constructor

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhCustomRate));
            this.PerUnitRadioButton = new System.Windows.Forms.RadioButton();
            this.PerPersonRadioButton = new System.Windows.Forms.RadioButton();
            this.SlidingRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.RatesDataGrid = new System.Windows.Forms.DataGrid();
            this.checkBoxPackage = new System.Windows.Forms.CheckBox();
            this.ProductsDataGrid = new System.Windows.Forms.DataGrid();
            this.labelPackageNote = new System.Windows.Forms.Label();
            this.FennolioOkCancel = new FennolioOkCancel();
            this.PackageNameTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.RatesDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProductsDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // PerUnitRadioButton
            // 
            resources.ApplyResources(this.PerUnitRadioButton, "PerUnitRadioButton");
            this.PerUnitRadioButton.Name = "PerUnitRadioButton";
            this.PerUnitRadioButton.CheckedChanged += new System.EventHandler(this.SlidingRadioButton_CheckedChanged);
            // 
            // PerPersonRadioButton
            // 
            resources.ApplyResources(this.PerPersonRadioButton, "PerPersonRadioButton");
            this.PerPersonRadioButton.Name = "PerPersonRadioButton";
            this.PerPersonRadioButton.CheckedChanged += new System.EventHandler(this.SlidingRadioButton_CheckedChanged);
            // 
            // SlidingRadioButton
            // 
            resources.ApplyResources(this.SlidingRadioButton, "SlidingRadioButton");
            this.SlidingRadioButton.Checked = true;
            this.SlidingRadioButton.Name = "SlidingRadioButton";
            this.SlidingRadioButton.TabStop = true;
            this.SlidingRadioButton.CheckedChanged += new System.EventHandler(this.SlidingRadioButton_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // RatesDataGrid
            // 
            resources.ApplyResources(this.RatesDataGrid, "RatesDataGrid");
            this.RatesDataGrid.CaptionVisible = false;
            this.RatesDataGrid.DataMember = "";
            this.RatesDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.RatesDataGrid.Name = "RatesDataGrid";
            // 
            // checkBoxPackage
            // 
            resources.ApplyResources(this.checkBoxPackage, "checkBoxPackage");
            this.checkBoxPackage.Name = "checkBoxPackage";
            this.checkBoxPackage.UseVisualStyleBackColor = true;
            this.checkBoxPackage.CheckedChanged += new System.EventHandler(this.checkBoxPackage_CheckedChanged);
            // 
            // ProductsDataGrid
            // 
            resources.ApplyResources(this.ProductsDataGrid, "ProductsDataGrid");
            this.ProductsDataGrid.CaptionVisible = false;
            this.ProductsDataGrid.DataMember = "";
            this.ProductsDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.ProductsDataGrid.Name = "ProductsDataGrid";
            // 
            // labelPackageNote
            // 
            resources.ApplyResources(this.labelPackageNote, "labelPackageNote");
            this.labelPackageNote.Name = "labelPackageNote";
            // 
            // FennolioOkCancel
            // 
            resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // PackageNameTextBox
            // 
            resources.ApplyResources(this.PackageNameTextBox, "PackageNameTextBox");
            this.PackageNameTextBox.Name = "PackageNameTextBox";
            // 
            // SuhCustomRate
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.labelPackageNote);
            this.Controls.Add(this.ProductsDataGrid);
            this.Controls.Add(this.PackageNameTextBox);
            this.Controls.Add(this.checkBoxPackage);
            this.Controls.Add(this.PerUnitRadioButton);
            this.Controls.Add(this.PerPersonRadioButton);
            this.Controls.Add(this.SlidingRadioButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.RatesDataGrid);
            this.Controls.Add(this.FennolioOkCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SuhCustomRate";
            ((System.ComponentModel.ISupportInitialize)(this.RatesDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProductsDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region functions
		/// <summary>
		/// Backing tables for the two grids. They are created once, and their columns are added on
		/// the first createGridColumns call.
		/// </summary>
		private DataTable mRatesDataTable = new DataTable();
		private DataTable mProductsDataTable = new DataTable();
		private DataGridTableStyle mRatesTableStyle = new DataGridTableStyle();
		private DataGridTableStyle mProductsTableStyle = new DataGridTableStyle();

		/// <summary>
		/// The column-count checks keep columns and views from being added a second time if this
		/// runs again. addStyles then rebuilds the column styles from scratch.
		/// </summary>
		private void createGridColumns()
		{
            if (!SdlDB.Active)
                return;

			// rates grid.
			if (mRatesDataTable.Columns.Count <= 0)
			{
				// DataMember is empty, so the style maps to the unnamed table source that loadData
				// binds.
				mRatesTableStyle.MappingName = RatesDataGrid.DataMember;
				RatesDataGrid.TableStyles.Add(mRatesTableStyle);
			
				// create columns
				mRatesDataTable.Columns.Add(new DataColumn("RateText", typeof(System.String)));
				mRatesDataTable.Columns.Add(new DataColumn("Rate", typeof(System.Decimal)));

				// groups data view
				mRatesDataView = new DataView(mRatesDataTable);
				mRatesDataView.AllowDelete = false;
				mRatesDataView.AllowNew = false;
			}

			if (mProductsDataTable.Columns.Count <= 0)
			{
				// products grid.
				mProductsTableStyle.MappingName = ProductsDataGrid.DataMember;
				ProductsDataGrid.TableStyles.Add(mProductsTableStyle);
			
				// create columns
				mProductsDataTable.Columns.Add(new DataColumn("ProductID", typeof(System.Int32)));
				mProductsDataTable.Columns.Add(new DataColumn("RateText", typeof(System.String)));
				mProductsDataTable.Columns.Add(new DataColumn("Rate", typeof(System.Decimal)));

				// groups data view
				mProductsDataView = new DataView(mProductsDataTable);
				mProductsDataView.AllowDelete = false;
				mProductsDataView.AllowNew = false;
			}
			
			// create style
			addStyles();
		}

		/// <summary>
		/// Clears and re-adds both table styles so that repeated calls leave exactly one set of
		/// column styles per grid. Only the Rate columns can be edited.
		/// </summary>
		private void addStyles()
		{
            if (!SdlDB.Active)
                return;

			if (mRatesDataTable.Columns.Count > 0)
			{
				mRatesTableStyle.GridColumnStyles.Clear();
				RatesDataGrid.TableStyles.Clear();

				// group
				DataGridTextBoxColumn tsc = new DataGridTextBoxColumn();
				tsc.Width = 180;
				tsc.ReadOnly = true;
				tsc.HeaderText = "Accommodation";
				tsc.MappingName = "RateText";
				tsc.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
				mRatesTableStyle.GridColumnStyles.Add(tsc);

				// rate
				tsc = new DataGridTextBoxColumn();
				tsc.Width = 70;
				tsc.ReadOnly = false;
				tsc.HeaderText = "Rate";
				tsc.MappingName = "Rate";
				tsc.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
				mRatesTableStyle.GridColumnStyles.Add(tsc);
	
				RatesDataGrid.TableStyles.Add(mRatesTableStyle);
			}

			if (mProductsDataTable.Columns.Count > 0)
			{
				mProductsTableStyle.GridColumnStyles.Clear();
				ProductsDataGrid.TableStyles.Clear();

				// group
				DataGridTextBoxColumn tsc = new DataGridTextBoxColumn();
				// Zero width hides the ID but keeps the column mapped, so okClicked can read it
				// from index 0.
				tsc.Width = 0;
				tsc.ReadOnly = true;
				tsc.HeaderText = "ProductID";
				tsc.MappingName = "ProductID";
				tsc.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
				mProductsTableStyle.GridColumnStyles.Add(tsc);
				
				tsc = new DataGridTextBoxColumn();
				tsc.Width = 180;
				tsc.ReadOnly = true;
				tsc.HeaderText = "Extra Products";
				tsc.MappingName = "RateText";
				tsc.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
				mProductsTableStyle.GridColumnStyles.Add(tsc);

				// rate
				tsc = new DataGridTextBoxColumn();
				tsc.Width = 70;
				tsc.ReadOnly = false;
				tsc.HeaderText = "Rate";
				tsc.MappingName = "Rate";
				tsc.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
				mProductsTableStyle.GridColumnStyles.Add(tsc);

				ProductsDataGrid.TableStyles.Add(mProductsTableStyle);
			}
		}
		/// <summary>
		/// Fills the tables in a fixed order that okClicked depends on. Unlocked, there are 17 rate
		/// rows: Adult1 to Adult9p at 0 to 8, Child1 to Child3 at 9 to 11, Unit at 12, Adultpp at
		/// 13, and the three child pp rows at 14 to 16. When locked by CRS, the six Adult4 to
		/// Adult9p rows are left out, so Child1 moves to index 3 and there are 11 rows.
		/// </summary>
		private void loadData()
		{
            if (!SdlDB.Active)
                return;

            if (mCustomRate == null)
				return;

			object [] vals = null;
			// RateType 2 selects sliding, 1 per person, and 0 per unit. Any other value leaves the
			// designer default, which is Sliding.
			if (mCustomRate.RateType == 2) 
			{
				SlidingRadioButton.Checked = true;
			}
			else if (mCustomRate.RateType == 1) 
			{
				PerPersonRadioButton.Checked = true;
			}
			else if (mCustomRate.RateType == 0) 
			{
				PerUnitRadioButton.Checked = true;
			}

			// Unbinds the grid while its table is cleared and refilled, then rebinds it to the
			// view below.
			RatesDataGrid.DataSource = null;
			mRatesDataTable.Rows.Clear();
			// The rate goes in as a "0.00" string and is converted to the Decimal type of the Rate
			// column when the row is added.
			vals = new object[]{"Adult1", mCustomRate.Adult1.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{"Adult2", mCustomRate.Adult2.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{"Adult3", mCustomRate.Adult3.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			if (!mLockedByCRS)
			{
				vals = new object[]{"Adult4", mCustomRate.Adult4.ToString("0.00")};
				fillGrid(mRatesDataTable, vals);
				vals = new object[]{"Adult5", mCustomRate.Adult5.ToString("0.00")};
				fillGrid(mRatesDataTable, vals);
				vals = new object[]{"Adult6", mCustomRate.Adult6.ToString("0.00")};
				fillGrid(mRatesDataTable, vals);
				vals = new object[]{"Adult7", mCustomRate.Adult7.ToString("0.00")};
				fillGrid(mRatesDataTable, vals);
				vals = new object[]{"Adult8", mCustomRate.Adult8.ToString("0.00")};
				fillGrid(mRatesDataTable, vals);
				vals = new object[]{"Adult9p", mCustomRate.Adult9p.ToString("0.00")};
				fillGrid(mRatesDataTable, vals);
			}
			// The child row labels come from the venue's child text in SdlCache, and setFilter
			// matches these same strings.
			vals = new object[]{SdlCache.ActiveVenueChild1Text, mCustomRate.Child1.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{SdlCache.ActiveVenueChild2Text, mCustomRate.Child2.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{SdlCache.ActiveVenueChild3Text, mCustomRate.Child3.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{"Unit", mCustomRate.Unit.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{"Adultpp", mCustomRate.Adultpp.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{SdlCache.ActiveVenueChild1Text + "pp", mCustomRate.Child1pp.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{SdlCache.ActiveVenueChild2Text + "pp", mCustomRate.Child2pp.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);
			vals = new object[]{SdlCache.ActiveVenueChild3Text + "pp", mCustomRate.Child3pp.ToString("0.00")};
			fillGrid(mRatesDataTable, vals);

			RatesDataGrid.DataSource = mRatesDataTable;
			RatesDataGrid.SetDataBinding(mRatesDataView, "");
			mRatesDataView.RowFilter = mRatesDataView.RowFilter;  
			// Applies the filter for whichever radio button is now checked.
			setFilter();

			ProductsDataGrid.DataSource = null;
			mProductsDataTable.Rows.Clear();
			if (SdlCache.Products != null && SdlCache.Products.Count > 0)
			{
                foreach (SdhProduct product in SdlCache.Products)
				{
                    // && binds tighter than ||. A product is listed if it is active and flagged as
                    // a custom-rate package, or if it already appears among this rate's extra
                    // products.
                    if (product.IsActive && product.IsCustomRatePackage || productExistCustomRate(mCustomRate, product.ProductID))
					{
                        vals = new object[] { product.ProductID, product.Name + " - " + product.Description, SdlDB.DBServer.GetExtraProductRate(mCustomRate, product.ProductID).ToString("0.00") };
                        fillGrid(mProductsDataTable, vals);
					}
				}
			}
			ProductsDataGrid.DataSource = mProductsDataTable;
			ProductsDataGrid.SetDataBinding(mProductsDataView, "");
		}

		/// <summary>
		/// Returns false straight away for a non-positive ID or a rate with no extra products.
		/// Otherwise it asks the server.
		/// </summary>
		private bool productExistCustomRate(SdhCustomRate pCustomRate, int productID)
		{
			if (productID <= 0)
				return false;
			if (pCustomRate.ExtraProducts == null || pCustomRate.ExtraProducts.Count <= 0)
				return false;
			return SdlDB.DBServer.ProductExistCustomRate(pCustomRate, productID);
		}

		/// <summary>
		/// Returns without adding a row if the database is inactive. The values must follow the
		/// table's column order.
		/// </summary>
		private void fillGrid(DataTable pDataTable, object [] vals)
		{
            if (!SdlDB.Active)
                return;

			DataRow aRow = pDataTable.NewRow();
			aRow.ItemArray = vals;
			pDataTable.Rows.Add(aRow);
		}

		/// <summary>
		/// Builds a DataView RowFilter expression that shows only the rows for the selected rate
		/// type. The child labels are inserted into the expression as they are.
		/// </summary>
		private void setFilter()
		{
            if (!SdlDB.Active)
                return;

			string filter = "";	
			if (this.SlidingRadioButton.Checked)
			{	
				// Sliding shows the per-adult-count rows and the three plain child rows. Adult4 to
				// Adult9p match nothing when those rows were left out.
				filter += "(RateText='Adult1' OR RateText='Adult2' OR RateText='Adult3' OR RateText='Adult4' OR " +
					"RateText='Adult5' OR RateText='Adult6' OR RateText='Adult7' OR RateText='Adult8' OR " +
					"RateText='Adult9p' OR RateText='" + SdlCache.ActiveVenueChild1Text + "' OR RateText='" + SdlCache.ActiveVenueChild2Text + "' OR RateText='" + 
					SdlCache.ActiveVenueChild3Text + "')";
			}
			else if (this.PerUnitRadioButton.Checked)
			{
				filter += "RateText='Unit'";
			}
			else if (this.PerPersonRadioButton.Checked)
			{
				filter += "(RateText='Adultpp' OR RateText='" + SdlCache.ActiveVenueChild1Text + "pp' OR RateText='" + SdlCache.ActiveVenueChild2Text + "pp' OR RateText='" +
					SdlCache.ActiveVenueChild3Text + "pp')";
			}
			mRatesDataView.RowFilter = filter;  
		}

		/// <summary>
		/// Validates, copies the grid values into mCustomRate, checks for a zero total, and saves.
		/// startTotal must be read before the fields are overwritten so that CustomRateChanged
		/// compares old against new.
		/// </summary>
		private void okClicked()
		{
			// A package needs a non-blank name. The form stays open with the name box selected.
			if (this.checkBoxPackage.Checked && PackageNameTextBox.Text.Trim() == "" && !this.mIgnoreMessages)
			{
				MessageBox.Show(this, "Please enter a package name.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.PackageNameTextBox.Focus();
				this.PackageNameTextBox.SelectAll();
				return;
			}

			decimal startTotal = getRateTotal();

			mCustomRate.PackageName = PackageNameTextBox.Text;
			mCustomRate.IsPackage = checkBoxPackage.Checked;
			if (SlidingRadioButton.Checked)
				mCustomRate.RateType = 2;
			else if (PerPersonRadioButton.Checked)
				mCustomRate.RateType = 1;
			else if (PerUnitRadioButton.Checked)
				mCustomRate.RateType = 0; 
			int j;
			j = 0;
			// Reads column 1 (Rate) of each row by position. j must advance in exactly the order
			// loadData added the rows, including skipping Adult4 to Adult9p when the rate is
			// locked by CRS.
			mCustomRate.Adult1 = Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Adult2	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Adult3	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			if (!mLockedByCRS)
			{
				mCustomRate.Adult4	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
				mCustomRate.Adult5	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
				mCustomRate.Adult6	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
				mCustomRate.Adult7	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
				mCustomRate.Adult8	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
				mCustomRate.Adult9p	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			}
			mCustomRate.Child1	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Child2	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Child3	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Unit	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Adultpp	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Child1pp	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Child2pp	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);
			mCustomRate.Child3pp	= Convert.ToDecimal(mRatesDataTable.Rows[j++].ItemArray[1]);

			decimal rate = 0;
			ExtraProduct extra = new ExtraProduct();
			// The extra product list is rebuilt from the grid, and products whose rate is zero or
			// less are dropped.
			mCustomRate.ExtraProducts = new System.Collections.Generic.List<ExtraProduct>();
			if (mProductsDataTable.Rows.Count > 0)
			{
				foreach (DataRow row in mProductsDataTable.Rows)
				{
					// Column 2 is Rate and column 0 is ProductID, matching the column order set in
					// createGridColumns.
					rate = Convert.ToDecimal(row.ItemArray[2]); 
                    if (rate > 0)
                    {
                        extra.ProductID = Convert.ToInt32(row.ItemArray[0]);
                        extra.Unit = rate;
                        mCustomRate.ExtraProducts.Add(extra);
                    }
				}
			}

            // The else belongs to the inner if. If the reservation is not complimentary, the user
            // is asked whether to make it complimentary and saving continues either way. If it
            // already is complimentary, answering No returns with the form still open, but
            // mCustomRate already holds the grid values.
            if (!this.mIgnoreMessages && getRateTotal() == 0)
                if (!mIsComplimentary)
                    mIsComplimentary = MessageBox.Show(this, "Zero price has been entered. Do you wish to change this " +
                                            "reservation type to COMPLIMENTARY ?", "Semper",
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                else
                    if (MessageBox.Show(this, "Zero price has been entered.\n" +	
                                                    "Do you wish to continue with a rate set as zero ?",
                                                    "Semper",
                                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        return;

            if (mMaySave)
            {
                // If SaveCustomRates returns false, DialogResult is set to Cancel. The rate is
                // passed by ref, so the server call may replace mCustomRate.
                CustomRateChanged = startTotal != getRateTotal();
                if (!SdlDB.DBServer.SaveCustomRates(ref mCustomRate))
                    DialogResult = DialogResult.Cancel;
                else
                    DialogResult = DialogResult.OK;
            }
            else
                DialogResult = DialogResult.OK;

			Close();
		}
		/// <summary>
		/// Sums all 17 rate fields whether or not they are shown. Hidden Adult4 to Adult9p values
		/// still count toward the total.
		/// </summary>
		private decimal getRateTotal()
		{
			return mCustomRate.Adult1 + mCustomRate.Adult2 + mCustomRate.Adult3 + 
				mCustomRate.Adult4 + mCustomRate.Adult5 + mCustomRate.Adult6 + 
				mCustomRate.Adult7 + mCustomRate.Adult8 + mCustomRate.Adult9p + 
				mCustomRate.Child1 + mCustomRate.Child2 + mCustomRate.Child3 +
				mCustomRate.Unit +
				mCustomRate.Adultpp + mCustomRate.Child1pp + mCustomRate.Child2pp +
				mCustomRate.Child3pp;
		}

		private bool hasValues()
		{
			return 
				false 
				;
		}

		/// <summary>
		/// With mCreateOnCancel set, and after the user confirms, the package is unchecked, which
		/// also clears the name. Messages are then suppressed and the OK path runs, so the
		/// zero-priced rate is saved rather than discarded.
		/// </summary>
		private void cancelClicked()
		{
			if (this.mCreateOnCancel)
			{
				if (MessageBox.Show(this, "This wil create transaction with zero value.\n" +	
					"Do you wish to continue ?", "Semper",
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					return;
				this.checkBoxPackage.Checked = false;
				this.mIgnoreMessages = true;
				okClicked();
				return;
			}
			DialogResult = DialogResult.Cancel;
			Close();
		}

		#endregion functions

		/// <summary>
		/// Handles CheckedChanged for all three radio buttons. Changing the selection fires this
		/// twice, once for the button being unchecked and once for the button being checked, and
		/// both calls build the same filter.
		/// </summary>
		private void SlidingRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			setFilter();
		}
		/// <summary>
		/// The name box and the products grid are enabled only for packages. Unchecking clears the
		/// name, so a non-package is saved with an empty PackageName.
		/// </summary>
		private void checkBoxPackage_CheckedChanged(object sender, System.EventArgs e)
		{
			this.PackageNameTextBox.Enabled = this.ProductsDataGrid.Enabled = this.checkBoxPackage.Checked;
			if (!this.checkBoxPackage.Checked)
			{
				PackageNameTextBox.Text = "";
			}
		}
	}
}
