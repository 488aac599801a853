/*
 * A dialog that charges priced items to one account. Double-clicking a product or package node in
 * the tree prices it for the effective date and adds the resulting transactions as rows to an
 * editable grid backed by a DataTable. Save & Close turns each row back into a transaction,
 * multiplies the unit amount by the quantity, works out the first active tax, saves it against the
 * account and collects it in TranArray for the caller. The row and column positions set when the
 * columns are built are read back by index when saving and when copying a value down, so that
 * order is shared state.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using JalvaVel;
using BelraBex;
using static WelroVex.SdhTreeNodes;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// This is a dialog to charge items onto a reservation or account
	/// to be changed and go directly to DB to be updated.
	/// </summary>
	public class SuhCharge : FormTemplate
	{
		/// <summary>
		/// Backing table for the grid; saveTrans and CopyRatesValuesDown read its columns by
		/// position, so the order set in createGridColumns must not change.
		/// </summary>
		private System.Data.DataTable mDataTable = new System.Data.DataTable();
		/// <summary>
		/// Built in addStyles; the grid is bound to this view rather than directly to the table.
		/// </summary>
		private System.Data.DataView mDataView;
		private System.Windows.Forms.DataGridTableStyle mTableStyle = new System.Windows.Forms.DataGridTableStyle();

		private SdlAccount mAcc;
		/// <summary>
		/// Starts null; only saveTrans, through AddTranToTranArray, and CloseButton_Click change
		/// it, so a caller sees null after Close.
		/// </summary>
		public List<SdhTransaction> TranArray { get { return mTranArray; } }
		/// <summary>
		/// Stays -1 unless the constructor gets an account; it fills the AccountID column of every
		/// added row and is passed to SaveNewTransaction.
		/// </summary>
		private int mAccountID = -1;
		/// <summary>
		/// Loaded per terminal and passed by ref to the pricing calls, whose mChargeTransactions
		/// are read afterwards to fill the grid.
		/// </summary>
		private SdhTransactionGenerate mGenTrans;

		private List<SdhTransaction> mTranArray;
		private System.Windows.Forms.DataGrid dataGrid;
		private System.Windows.Forms.Label DateLabel;
		private System.Windows.Forms.DateTimePicker EffectiveDatePicker;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Button SaveButton;
		private SuhTreeDisplay ChargeTreeView;
		private System.Windows.Forms.CheckBox RepeatCheckBox;
		private System.Windows.Forms.Button buttonCopyDown;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SuhCharge(SdlAccount account)
			: base()
		{
			// Must run first, since everything below uses the designer-created controls.
			InitializeComponent();
			// With a null account nothing below runs, so the grid has no columns or view and tree
			// double-clicks are not handled.
			if (account != null)
			{
				mGenTrans = SdlDB.DBServer.LoadTransactionGenerate(SdlCache.ActiveTerminal.TerminalNo);
				mAcc = account;
				mAccountID = mAcc.accountID;
				// Columns and the bound view must exist before the tree handler can add rows.
				createGridColumns();

				//create treeview into tree panel
				ChargeTreeView.mFennolioRateNames.LoadAllRates(false);
				// dont show packages
				ChargeTreeView.Initialise(false, true, true,-1);
				// Routes tree double-clicks into pricing and grid filling.
				ChargeTreeView.mDoubleClickFunc1 += new SuhTreeDisplay.treeDoubleClickFunc1(treeView_DoubleClick);

				// Both the tree's active rate and the loaded tree use the venue's default rate
				// name.
				ChargeTreeView.mFennolioRateNames.SetActiveRateNameID(SdlCache.ActiveVenueDefaultRateNameID);
				ChargeTreeView.LoadTreeview(SdlCache.ActiveVenueDefaultRateNameID);

				EffectiveDatePicker.Value = System.DateTime.Now;

				RepeatCheckBox.Enabled = false;
			}
		}


		/// <summary>
		/// Create the datagrid columns.
		/// </summary>
		private void createGridColumns()
		{
			// Guard makes the method run once; a second call would add duplicate columns and a
			// second table style.
			if (mDataTable.Columns.Count > 0 || mAcc == null)
				return;
			// Set the TableStyle.
			mTableStyle.MappingName = dataGrid.DataMember;
			// Add columns below

			// transaction info
			mDataTable.Columns.Add(new System.Data.DataColumn("TranID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("ResID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("ProductID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("PackageID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("AccountID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("LevyID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("ExpenseTypeID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("Effective Date", typeof(System.DateTime)));
			mDataTable.Columns.Add(new System.Data.DataColumn("Description", typeof(System.String)));
			mDataTable.Columns.Add(new System.Data.DataColumn("Quantity", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("Amount", typeof(decimal)));
			mDataTable.Columns.Add(new System.Data.DataColumn("Adults", typeof(Int16)));
			mDataTable.Columns.Add(new System.Data.DataColumn("Child1", typeof(Int16)));
			mDataTable.Columns.Add(new System.Data.DataColumn("Child2", typeof(Int16)));
			mDataTable.Columns.Add(new System.Data.DataColumn("Child3", typeof(Int16)));
			mDataTable.Columns.Add(new System.Data.DataColumn("RateNameID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("StorageAreaID", typeof(int)));
			mDataTable.Columns.Add(new System.Data.DataColumn("CategoryID", typeof(int)));

			// addStyles adds styles in the same order as these columns, so a grid column number
			// equals a table column index, which CopyRatesValuesDown relies on.
			addStyles();
		}



		/// <summary>
		/// Add tablestyles to the datagrid.
		/// </summary>
		private void addStyles()
		{
			// TranID columns
			System.Windows.Forms.DataGridColumnStyle TranIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			TranIDStyle.MappingName = "TranID";
			// Width 0 hides the id column while its value stays in the row for saveTrans; the same
			// pattern is used for every hidden column below.
			TranIDStyle.Width = 0;
			TranIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(TranIDStyle);
			// ResID columns
			System.Windows.Forms.DataGridColumnStyle ResIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			ResIDStyle.MappingName = "ResID";
			ResIDStyle.Width = 0;
			ResIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(ResIDStyle);
			// ProductID columns
			System.Windows.Forms.DataGridColumnStyle ProductIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			ProductIDStyle.MappingName = "ProductID";
			ProductIDStyle.Width = 0;
			ProductIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(ProductIDStyle);
			// PackageID columns
			System.Windows.Forms.DataGridColumnStyle PackageIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			PackageIDStyle.MappingName = "PackageID";
			PackageIDStyle.Width = 0;
			PackageIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(PackageIDStyle);
			// AccountID columns
			System.Windows.Forms.DataGridColumnStyle AccountIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			AccountIDStyle.MappingName = "AccountID";
			AccountIDStyle.Width = 0;
			AccountIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(AccountIDStyle);
			// LevyID columns
			System.Windows.Forms.DataGridColumnStyle LevyIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			LevyIDStyle.MappingName = "LevyID";
			LevyIDStyle.Width = 0;
			LevyIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(LevyIDStyle);
			// ExpenseTypeID columns
			System.Windows.Forms.DataGridColumnStyle ExpenseTypeIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			ExpenseTypeIDStyle.MappingName = "ExpenseTypeID";
			ExpenseTypeIDStyle.Width = 0;
			ExpenseTypeIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(ExpenseTypeIDStyle);
            // Effective Date columns
            FennolioDataGridDatePickerColumn EffectDateCol = new FennolioDataGridDatePickerColumn();
            // No ReadOnly is set, so the effective date can be edited per row.
            EffectDateCol.MappingName = "Effective Date";
            EffectDateCol.HeaderText = "Effective Date";
            EffectDateCol.Width = 90;
            mTableStyle.GridColumnStyles.Add(EffectDateCol);
			// Description columns
			System.Windows.Forms.DataGridColumnStyle DescStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			DescStyle.MappingName = "Description";
			DescStyle.Width = 150;
			DescStyle.HeaderText = "Description";
			DescStyle.Alignment = HorizontalAlignment.Left;
			DescStyle.ReadOnly = false;
			mTableStyle.GridColumnStyles.Add(DescStyle);
            //value columns
            System.Windows.Forms.DataGridColumnStyle pqtn =
                new System.Windows.Forms.DataGridTextBoxColumn();
            // Quantity and Amount are the user-editable values; saveTrans treats Amount as a
            // per-unit price.
            pqtn.MappingName = "Quantity";
            pqtn.Width = 50;
            pqtn.HeaderText = "Quantity";
            pqtn.Alignment = HorizontalAlignment.Center;
            pqtn.ReadOnly = false;
            mTableStyle.GridColumnStyles.Add(pqtn);
            System.Windows.Forms.DataGridColumnStyle pValStyle =
                new System.Windows.Forms.DataGridTextBoxColumn();
            pValStyle.MappingName = "Amount";
            pValStyle.Width = 90;
            pValStyle.HeaderText = "Amount";
            pValStyle.Alignment = HorizontalAlignment.Center;
            pValStyle.ReadOnly = false;
            mTableStyle.GridColumnStyles.Add(pValStyle);

			// Adults columns
			System.Windows.Forms.DataGridColumnStyle AdultsStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			AdultsStyle.MappingName = "Adults";
			AdultsStyle.Width = 0;
			AdultsStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(AdultsStyle);
			// Child1 columns
			System.Windows.Forms.DataGridColumnStyle Child1Style =
				new System.Windows.Forms.DataGridTextBoxColumn();
			Child1Style.MappingName = "Child1";
			Child1Style.Width = 0;
			Child1Style.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(Child1Style);
			// Child2 columns
			System.Windows.Forms.DataGridColumnStyle Child2Style =
				new System.Windows.Forms.DataGridTextBoxColumn();
			Child2Style.MappingName = "Child2";
			Child2Style.Width = 0;
			Child2Style.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(Child2Style);
			// Child3 columns
			System.Windows.Forms.DataGridColumnStyle Child3Style =
				new System.Windows.Forms.DataGridTextBoxColumn();
			Child3Style.MappingName = "Child3";
			Child3Style.Width = 0;
			Child3Style.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(Child3Style);
			// RateNameID columns
			System.Windows.Forms.DataGridColumnStyle RateNameIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			RateNameIDStyle.MappingName = "RateNameID";
			RateNameIDStyle.Width = 0;
			RateNameIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(RateNameIDStyle);
			// StorageAreaID columns
			System.Windows.Forms.DataGridColumnStyle StorageAreaIDStyle =
				new System.Windows.Forms.DataGridTextBoxColumn();
			// CategoryID, the last table column, gets no style here; being last, its lack of a
			// grid column does not shift the numbering of the others.
			StorageAreaIDStyle.MappingName = "StorageAreaID";
			StorageAreaIDStyle.Width = 0;
			StorageAreaIDStyle.ReadOnly = true;
			mTableStyle.GridColumnStyles.Add(StorageAreaIDStyle);


			// Add the style to the DataGrid.
			dataGrid.TableStyles.Add(mTableStyle);
			// Use the DataView created before.
			mDataView = new DataView(mDataTable);
			// Users may delete rows but not add blank ones, so rows only come from fillGrid.
			mDataView.AllowDelete = true;
			mDataView.AllowNew = false;

		}//addStyles


		/// <summary>
		/// Fill the datagrid.
		/// </summary>
		/// <param name="tran">The transaction to add as a row.</param>
		private void fillGrid(SdhTransaction tran)
		{
			// The grid is detached while the row is added and rebound below to the view over the
			// updated table.
			dataGrid.DataSource = null;
			if (tran != null)
			{
				// Values follow the column order of createGridColumns; TranID and ResID are -1 and
				// AccountID comes from the dialog, not the transaction. Amount is written as a
				// two-place string, e.g. 12.3 becomes "12.30", and the decimal column converts it
				// back.
				mDataTable.Rows.Add(new object[] { 
					-1, //tran id
					-1, //res id
					tran.ProductID,
					tran.PackageID,
					mAccountID,
					tran.LevyID,
					tran.ExpenseTypeID,

					tran.DateEffective,
					tran.Comments,
					tran.Quantity,
					tran.Amount == 0 ? "0.00" : tran.Amount.ToString("0.00"),

					tran.Adults,
					tran.Child1,
					tran.Child2,
					tran.Child3,
					tran.RateNameID,
					tran.StorageAreaID,
					tran.CategoryID
													});
			}

			dataGrid.DataSource = mDataTable;
			// The view, with its AllowNew and AllowDelete settings, is what the grid finally
			// shows.
			dataGrid.SetDataBinding(mDataView, "");

		}//fillGrid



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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhCharge));
            this.dataGrid = new System.Windows.Forms.DataGrid();
            this.EffectiveDatePicker = new System.Windows.Forms.DateTimePicker();
            this.DateLabel = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.ChargeTreeView = new WelroVex.SuhTreeDisplay();
            this.RepeatCheckBox = new System.Windows.Forms.CheckBox();
            this.buttonCopyDown = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGrid
            // 
            this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGrid.DataMember = "";
            this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid.Location = new System.Drawing.Point(322, 40);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.Size = new System.Drawing.Size(430, 419);
            this.dataGrid.TabIndex = 3;
            this.dataGrid.MouseLeave += new System.EventHandler(this.dataGrid_MouseLeave);
            // 
            // EffectiveDatePicker
            // 
            this.EffectiveDatePicker.CustomFormat = "dd MMMM yy";
            this.EffectiveDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EffectiveDatePicker.Location = new System.Drawing.Point(95, 10);
            this.EffectiveDatePicker.Name = "EffectiveDatePicker";
            this.EffectiveDatePicker.Size = new System.Drawing.Size(200, 20);
            this.EffectiveDatePicker.TabIndex = 0;
            // 
            // DateLabel
            // 
            this.DateLabel.Location = new System.Drawing.Point(5, 10);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(85, 20);
            this.DateLabel.TabIndex = 36;
            this.DateLabel.Text = "Effective Date";
            this.DateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(672, 464);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 6;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SaveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveButton.Location = new System.Drawing.Point(567, 464);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(100, 25);
            this.SaveButton.TabIndex = 5;
            this.SaveButton.Text = "Save & Close";
            this.SaveButton.UseMnemonic = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // ChargeTreeView
            // 
            this.ChargeTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ChargeTreeView.Location = new System.Drawing.Point(5, 40);
            this.ChargeTreeView.Name = "ChargeTreeView";
            this.ChargeTreeView.Size = new System.Drawing.Size(312, 424);
            this.ChargeTreeView.TabIndex = 2;
            // 
            // RepeatCheckBox
            // 
            this.RepeatCheckBox.Enabled = false;
            this.RepeatCheckBox.Location = new System.Drawing.Point(300, 10);
            this.RepeatCheckBox.Name = "RepeatCheckBox";
            this.RepeatCheckBox.Size = new System.Drawing.Size(320, 20);
            this.RepeatCheckBox.TabIndex = 1;
            this.RepeatCheckBox.Text = "Repeat the charges below for every day of this reservation.";
            // 
            // buttonCopyDown
            // 
            this.buttonCopyDown.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCopyDown.Location = new System.Drawing.Point(310, 464);
            this.buttonCopyDown.Name = "buttonCopyDown";
            this.buttonCopyDown.Size = new System.Drawing.Size(110, 23);
            this.buttonCopyDown.TabIndex = 4;
            this.buttonCopyDown.Text = "Copy down";
            this.buttonCopyDown.UseVisualStyleBackColor = true;
            this.buttonCopyDown.Click += new System.EventHandler(this.buttonCopyDown_Click);
            // 
            // SuhCharge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(754, 502);
            this.Controls.Add(this.buttonCopyDown);
            this.Controls.Add(this.RepeatCheckBox);
            this.Controls.Add(this.ChargeTreeView);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.EffectiveDatePicker);
            this.Controls.Add(this.dataGrid);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(730, 500);
            this.Name = "SuhCharge";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Charges";
            this.Load += new System.EventHandler(this.SuhCharge_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion





		/// <summary>
		/// Generate the prices for a item that is double clicked in the tree.
		/// </summary>
		/// <param name="nde">The node that was double clicked.</param>
		private void treeView_DoubleClick(NodeInfo nde)
		{
			// Stays -1 when the node has neither a product nor a package rate, and then nothing is
			// generated.
			int rateid = -1;
			if (nde.ProductID > 0 || nde.PackageRateNameID > 0)
			{
				// A package rate name on the node takes precedence over the tree's active rate.
				if (nde.PackageRateNameID > 0)
					rateid = nde.PackageRateNameID;
				else
					rateid = ChargeTreeView.GetActiveRateNameID();
				// The node's product type id is passed as the category stored on each generated
				// row.
				generateTransactions(nde.ProductID, rateid, EffectiveDatePicker.Value, nde.StorageAreaID, nde.ProductTypeID);
			}

		}//treeView_DoubleClick




		/// <summary>
		/// Generate transactions according to the rate type for the product.
		/// </summary>
		/// <param name="productID">The product' id.</param>
		/// <param name="rateNameID">The related rate name id selected.</param>
		private void generateTransactions(int productID, int rateNameID, DateTime effectiveDate, int pStorageAreaID, int pCategoryID)
		{
			// Only non-package rates for non-accommodation products are priced here; anything else
			// is ignored silently.
			if (rateNameID > 0 && !SdlDB.DBServer.IsPackage(rateNameID) && !SdlCache.IsAccommodation(productID))
			{
				// The rate type for this product, rate and date chooses the pricing call below.
				RateTypeConsts rtType = SdlDB.DBServer.GetRateType(productID, rateNameID, effectiveDate);
				if (rtType == RateTypeConsts.kUnit)
				{
					// Each pricing call fills mGenTrans by ref; its mChargeTransactions is read
					// after the if-chain.
					SdlDB.DBServer.GetPerUnitPrice(ref mGenTrans, rateNameID, productID, effectiveDate, -1, -1, false);
				}//kUnit

				else if (rtType == RateTypeConsts.kPerPerson)
				{
					// Ask for the number of persons and their ages
					FennolioAskPaxPrice pax = new FennolioAskPaxPrice(productID, rateNameID, 0, 0, 0, 0);
					// Modal, so the head counts are read only after the user closes the dialog.
					pax.ShowDialog(this);
					SdlDB.DBServer.GetPerPersonPrice(ref mGenTrans, rateNameID, productID, effectiveDate, pax.Adults, pax.Child1, pax.Child2, pax.Child3, -1, -1, false);
				}//kPerPerson

				else if (rtType == RateTypeConsts.kSlidingScale) // sliding scale
				{
					// Any other rate type returns without adding rows.
					SdlDB.DBServer.GetSlidingPrice(ref mGenTrans, rateNameID, productID, effectiveDate, 1, 0, 0, 0, 0, -1, -1);
				}//kSlidingScale
				else
					return;

				// Each generated transaction is tagged with the node's storage area and category
				// before becoming a grid row.
				if (mGenTrans.mChargeTransactions != null)
				{
					for (int i = 0; i < mGenTrans.mChargeTransactions.Count; i++)
					{
						mGenTrans.mChargeTransactions[i].StorageAreaID = pStorageAreaID;
						mGenTrans.mChargeTransactions[i].CategoryID = pCategoryID;
						fillGrid(mGenTrans.mChargeTransactions[i]);
					}
				}
			}
		}//generateTransactions



		#region EventHandlers
		/// <summary>
		/// eh
		/// </summary>
		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			// Clearing the list tells the caller that nothing from this dialog is to be used.
			mTranArray = null;
			this.Close();
		}



		/// <summary>
		/// eh
		/// </summary>
		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			// Wait cursor covers the database round trips in saveTrans; the saved cursor is
			// restored after Close.
			Cursor savedCursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			//save trans
			saveTrans();
			//close
			this.Close();
			System.Windows.Forms.Cursor.Current = savedCursor;
		}


		#endregion


		/// <summary>
		/// Saves all the changed transactions in the datagrid to the database.
		/// </summary>
		private void saveTrans()
		{
			if (mDataTable != null && mDataTable.Rows.Count > 0)
			{
				foreach (DataRow roue in mDataTable.Rows)
				{
					// Each row starts from a fresh transaction object; fields not set from the row
					// keep whatever LoadTransaction gave them.
					SdhTransaction tran = (SdhTransaction)SdlDB.DBServer.LoadTransaction(TransactionTypes.kNone);
					int Quant = 0;
					decimal pval = 0;

					#region Fill the transaction
					// Columns are read by position; blank cells fall back to -1, the current time
					// or an empty string.
					if (roue.ItemArray[1] != System.DBNull.Value)
						tran.ReservationID = Convert.ToInt32(roue.ItemArray[1].ToString());
					else
						tran.ReservationID = -1;
					if (roue.ItemArray[2] != System.DBNull.Value)
						tran.ProductID = Convert.ToInt32(roue.ItemArray[2].ToString());
					else
						tran.ProductID = -1;
					if (roue.ItemArray[3] != System.DBNull.Value)
						tran.PackageID = Convert.ToInt32(roue.ItemArray[3].ToString());
					else
						tran.PackageID = -1;
					if (roue.ItemArray[4] != System.DBNull.Value)
						tran.AccountID = Convert.ToInt32(roue.ItemArray[4].ToString());
					else
						tran.AccountID = -1;
					if (roue.ItemArray[5] != System.DBNull.Value)
						tran.LevyID = Convert.ToInt32(roue.ItemArray[5].ToString());
					else
						tran.LevyID = -1;
					if (roue.ItemArray[6] != System.DBNull.Value)
						tran.ExpenseTypeID = Convert.ToInt32(roue.ItemArray[6].ToString());
					else
						tran.ExpenseTypeID = -1;

					if (roue.ItemArray[7] != System.DBNull.Value)
						tran.DateEffective = Convert.ToDateTime(roue.ItemArray[7].ToString());
					else
						tran.DateEffective = System.DateTime.Now;
					if (roue.ItemArray[8] != System.DBNull.Value)
						tran.Comments = Convert.ToString(roue.ItemArray[8].ToString());
					else
						tran.Comments = string.Empty;

					// Head counts are reset so that only one of them can end up non-zero.
					tran.Adults = 0;
					tran.Child1 = 0;
					tran.Child2 = 0;
					tran.Child3 = 0;

					// Only the first positive count in the order Adults, Child1, Child2, Child3 is
					// kept; e.g. Adults 0, Child1 2, Child2 1 gives Child1 2 and Child2 0.
					if (roue.ItemArray[11] != System.DBNull.Value)
						tran.Adults = Convert.ToInt16(roue.ItemArray[11].ToString());
					if (tran.Adults <= 0)
					{
						if (roue.ItemArray[12] != System.DBNull.Value)
							tran.Child1 = Convert.ToInt16(roue.ItemArray[12].ToString());
						if (tran.Child1 <= 0)
						{
							if (roue.ItemArray[13] != System.DBNull.Value)
								tran.Child2 = Convert.ToInt16(roue.ItemArray[13].ToString());
							if (tran.Child2 <= 0)
							{
								if (roue.ItemArray[14] != System.DBNull.Value)
									tran.Child3 = Convert.ToInt16(roue.ItemArray[14].ToString());
							}
						}
					}

					if (roue.ItemArray[15] != System.DBNull.Value)
						tran.RateNameID = Convert.ToInt32(roue.ItemArray[15].ToString());
					else
						tran.RateNameID = -1;
					if (roue.ItemArray[16] != System.DBNull.Value)
						tran.StorageAreaID = Convert.ToInt32(roue.ItemArray[16].ToString());
					else
						tran.StorageAreaID = -1;
					// Unlike the other ids, a blank CategoryID has no fallback and keeps the
					// loaded value.
					if (roue.ItemArray[17] != System.DBNull.Value)
						tran.CategoryID = Convert.ToInt32(roue.ItemArray[17].ToString());

					tran.Tip_UserID = -1;
					// Quantity and amount are used only when both cells are filled and the
					// quantity is positive; otherwise tran.Quantity keeps its loaded value.
					if (roue.ItemArray[9] != System.DBNull.Value &&
						roue.ItemArray[10] != System.DBNull.Value)
					{
						Quant = Convert.ToInt32(roue.ItemArray[9].ToString());
						pval = Convert.ToDecimal(roue.ItemArray[10].ToString());
						if (Quant > 0)
						{
							//pval is price per unit
							//need to multiply by qty to get amount
							pval *= Quant;
							tran.Amount = pval;
							// Set before the tax is worked out, so CalculateTax below receives the
							// grid quantity. Convert.ToInt16 throws if the quantity is above 32767.
							tran.Quantity = Convert.ToInt16(Quant);

							//taxes
							List<BelraBex.Structs.TaxInfo> mTaxes = null;
							// Products look up taxes by the row's category, or by the product type
							// when the category is not positive, together with the reservation;
							// levies use their own tax list.
							if (tran.ProductID > 0)
								mTaxes = SdlDB.DBServer.GetTaxInfos(tran.CategoryID>0?tran.CategoryID:SdlCache.GetProductTypeID(tran.ProductID), tran.ReservationID);
							else if (tran.LevyID > 0)
							mTaxes = SdlDB.DBServer.GetLevyTaxInfos(tran.LevyID);
							if (mTaxes != null && mTaxes.Count > 0)
							{
								// Only the first tax entry is applied, and only when it is active.
								if (mTaxes[0].mIsActive)
								{
									tran.Tax1ID = mTaxes[0].mTaxID;
									bool isLongStay = false;
									string taxlabel = tran.TaxLabel;
									// CalculateTax reports long-stay status and the tax label back
									// through the ref arguments.
									tran.Tax1 = SdlCache.CalculateTax(ref isLongStay, tran.Amount,
										mTaxes[0].mTaxID, tran.ProductID, tran.DateEffective, tran.RateNameID, ref taxlabel, tran.Quantity);
									tran.Tax1Perc = mTaxes[0].mPercentage;
									tran.IsLongStay = isLongStay;
									tran.TaxLabel = taxlabel;
								}

							}//tax
						}
					}

					#endregion


					// Rows whose quantity is not positive are not saved.
					if (tran.Quantity > 0)
					{
						//try save
						tran.POSTerminalID = SdlCache.ActiveTerminal.TerminalNo;
						// The terminal number is set just above; on a successful save the
						// transaction is logged and added to mTranArray, while a failed save only
						// skips the row.
						if (SdlDB.DBServer.SaveNewTransaction(ref tran, this.mAccountID, -1, 
							tran.ProductID, -1, false, SdlCache.ActiveUserID))
						{
							// The activity is logged with the TransactionID held by tran after the
							// save call.
							SdlDB.DBServer.AddActivity("User added charge(s) to reservation", ActivityCategory.kReservation, tran.TransactionID,
							SdlCache.ActiveUserID);
							// add the tran to our local tranarray for the reservation dialog
							SdlCache.AddTranToTranArray(tran, ref mTranArray);
						}
					}//qty > 0

				}//foreach row
			}//rows

		}//saveTrans


		private void dataGrid_MouseLeave(object sender, System.EventArgs e)
		{
			// TableStyles[0] is the style added by addStyles; ending edits on every column of the
			// current row commits typed values into the table before a button is clicked.
			foreach (DataGridColumnStyle ds in dataGrid.TableStyles[0].GridColumnStyles)
			{
				dataGrid.EndEdit(ds, dataGrid.CurrentRowIndex, false);
			}
		}

		private void SuhCharge_Load(object sender, System.EventArgs e)
		{
			// Users without the right to add folio charges get the dialog closed during load.
			if (!SdlCache.ActiveUserMayExecute((int)PackRights.kReception_CanAddNewFolioCharges, this))
			{
				Close();
				return;
			}
			// Expands the first root node so the charge list is visible on opening.
			if (ChargeTreeView.mTreeView != null && ChargeTreeView.mTreeView.Nodes.Count > 0)
				ChargeTreeView.mTreeView.Nodes[0].Expand();
		}

        #region CopyDown

        private void CopyRatesValuesDown()
        {
            int row = 0;
            int col = 0;

            // The current cell chooses both the value to copy and the first row to receive it.
            row = dataGrid.CurrentCell.RowNumber;
            col = dataGrid.CurrentCell.ColumnNumber;
            // Grid column numbers are used directly as table column indexes, which holds because
            // the styles follow the table's column order.
            object val = getRowVal(col, row);

            if (mDataTable != null && mDataTable.Rows.Count > 0)
            {
                // The rows are collected in view order, matching the grid row numbers, before any
                // are changed.
                DataRow[] viewRows = new DataRow[mDataView.Count];
                for (int k = 0; k < viewRows.Length; k++)
                    viewRows[k] = mDataView[k].Row;
                for (int i = 0; i < viewRows.Length; i++)
                {
                    // Rows above the current one are left as they are; e.g. with the cell at row 1
                    // in the Amount column holding 25.00, rows 1 and below all get 25.00 and row 0
                    // keeps its own amount.
                    if (i >= row)
                    {
                        object[] objNewValues = new object[mDataTable.Columns.Count];

                        for (int j = 0; j < mDataTable.Columns.Count; j++)
                        {
                            if (j == col)
                                objNewValues[col] = val;
                            else
                                objNewValues[j] = viewRows[i].ItemArray[j];
                        }
                        // Assigning a whole ItemArray rewrites the row, copying every other column
                        // unchanged.
                        viewRows[i].ItemArray = objNewValues;
                    }
                }
            }
        }//CopyRatesValuesDown

        private object getRowVal(int col, int row)
        {
            object retVal = null;
            // Returns null when the table is empty or the row number is not within the view.
            if (mDataTable != null && mDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < mDataView.Count; i++)
                {
                    if (i == row)
                    {
                        // The row is read through the view, so the index follows the grid's order
                        // rather than the table's.
                        retVal = mDataView[row].Row.ItemArray[col];
                    }
                }
            }

            return retVal;
        }//getRowVal

        #endregion


        #region button

        private void buttonCopyDown_Click(object sender, EventArgs e)
        {
            // Copies the current cell's value into the same column of every row from there down.
            CopyRatesValuesDown();
        }

        #endregion

    }




}
