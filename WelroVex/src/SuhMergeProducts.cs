/*
 * Runs a dialog that merges several products into one destination product. On load the mode is
 * fixed: accommodation mode lists accommodation products whose type is 24-hour, and service mode
 * lists service products. loadProducts fills the source list, and loadDefaults fills the
 * destination combo, where accommodation mode offers only products with no reservations. Add and
 * Remove build the merge list, which is relabelled with hourly slots in accommodation mode. Merge
 * validates the choice, then rewrites the product reference columns of each table whose name does
 * not start with SV to point at the destination, deletes each merged product row, runs the meta
 * update and closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex {
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhMergeProducts : JalvaVel.FormTemplate {
		private System.Windows.Forms.ListView ProductListView;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button RemoveButton;
		private System.Windows.Forms.ColumnHeader ProductNamesHeader;
		private System.Windows.Forms.ColumnHeader DescriptionHeader;
		private System.Windows.Forms.ColumnHeader NameHeader;
		private System.Windows.Forms.ColumnHeader TimeHeader;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Button MergeButton;
		private System.Windows.Forms.ListView MergeListView;
		private System.Windows.Forms.ComboBox DefaultComboBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Chooses which products both lists show: true means 24-hour accommodation products, false
		/// means service products. The constructor can set it, and a bool in Tag overrides it again
		/// when the form loads.
		/// </summary>
		private bool mIsAccommodation = true;

		public SuhMergeProducts() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			if (!JalvaVel.SdlDB.Active) return;
		}

		public SuhMergeProducts(bool isAccomm) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// When the database is inactive the constructor returns here, so the mode keeps its
			// default of true.
			if (!JalvaVel.SdlDB.Active) return;
			mIsAccommodation = isAccomm;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhMergeProducts));
			this.ProductNamesHeader = new System.Windows.Forms.ColumnHeader();
			this.NameHeader = new System.Windows.Forms.ColumnHeader();
			this.DescriptionHeader = new System.Windows.Forms.ColumnHeader();
			this.TimeHeader = new System.Windows.Forms.ColumnHeader();
			this.ProductListView = new System.Windows.Forms.ListView();
			this.MergeListView = new System.Windows.Forms.ListView();
			this.AddButton = new System.Windows.Forms.Button();
			this.RemoveButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.MergeButton = new System.Windows.Forms.Button();
			this.DefaultComboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// ProductListView
			// 
			resources.ApplyResources(this.ProductListView, "ProductListView");
			this.ProductListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.ProductNamesHeader,
																							  this.DescriptionHeader});
			this.ProductListView.FullRowSelect = true;
			this.ProductListView.GridLines = true;
			this.ProductListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ProductListView.HideSelection = false;
			this.ProductListView.Name = "ProductListView";
			this.ProductListView.UseCompatibleStateImageBehavior = false;
			this.ProductListView.View = System.Windows.Forms.View.Details;
			// 
			// ProductNamesHeader
			// 
			resources.ApplyResources(this.ProductNamesHeader, "ProductNamesHeader");
			// 
			// DescriptionHeader
			// 
			resources.ApplyResources(this.DescriptionHeader, "DescriptionHeader");
			// 
			// MergeListView
			// 
			resources.ApplyResources(this.MergeListView, "MergeListView");
			this.MergeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.NameHeader,
																							 this.TimeHeader});
			this.MergeListView.FullRowSelect = true;
			this.MergeListView.GridLines = true;
			this.MergeListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.MergeListView.HideSelection = false;
			this.MergeListView.Name = "MergeListView";
			this.MergeListView.UseCompatibleStateImageBehavior = false;
			this.MergeListView.View = System.Windows.Forms.View.Details;
			// 
			// NameHeader
			// 
			resources.ApplyResources(this.NameHeader, "NameHeader");
			// 
			// TimeHeader
			// 
			resources.ApplyResources(this.TimeHeader, "TimeHeader");
			// 
			// AddButton
			// 
			resources.ApplyResources(this.AddButton, "AddButton");
			this.AddButton.Name = "AddButton";
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// RemoveButton
			// 
			resources.ApplyResources(this.RemoveButton, "RemoveButton");
			this.RemoveButton.Name = "RemoveButton";
			this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// MergeButton
			// 
			resources.ApplyResources(this.MergeButton, "MergeButton");
			this.MergeButton.Name = "MergeButton";
			this.MergeButton.Click += new System.EventHandler(this.MergeButton_Click);
			// 
			// DefaultComboBox
			// 
			resources.ApplyResources(this.DefaultComboBox, "DefaultComboBox");
			this.DefaultComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DefaultComboBox.Name = "DefaultComboBox";
			// 
			// SuhMergeProducts
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.MergeButton);
			this.Controls.Add(this.DefaultComboBox);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.MergeListView);
			this.Controls.Add(this.RemoveButton);
			this.Controls.Add(this.ProductListView);
			this.Controls.Add(this.AddButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhMergeProducts";
			this.Load += new System.EventHandler(this.SuhMergeProducts_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Switches every interactive control at once, so MergeButton_Click can lock the form while
		/// its database statements run.
		/// </summary>
		private void enableControls(bool enabled) {
			AddButton.Enabled = enabled;
			RemoveButton.Enabled = enabled;
			CloseButton.Enabled = enabled;
			MergeButton.Enabled = enabled;
			ProductListView.Enabled = enabled;
			MergeListView.Enabled = enabled;
			DefaultComboBox.Enabled = enabled;
		}

		private void CloseButton_Click(object sender, System.EventArgs e) {
			Close();
		}

		/// <summary>
		/// Rebuilds the source list for the current mode and stores each ProductID in the item Tag,
		/// where AddButton_Click reads it back. When the cache holds no products the method returns
		/// before clearing, so the old items stay.
		/// </summary>
		private void loadProducts() {
			int imgIdx = 0;
			ListViewItem item = null;

			if (SdlCache.Products == null) return;
			ProductListView.BeginUpdate();
			ProductListView.Items.Clear();
			foreach (SdhProduct prod in SdlCache.Products) {
				if (mIsAccommodation) {
					if (SdlCache.GetProductType(prod.ProductTypeID).ProductTypeType == ProductTypeTypes.Accommodation && SdlCache.GetProductType(prod.ProductTypeID).Is24Hours) {
						item = new ListViewItem(prod.Name,imgIdx);
						item.SubItems.Add(prod.Description);
						item.Tag = prod.ProductID;
						ProductListView.Items.Add(item);
					}
				}else{
					if (SdlCache.GetProductType(prod.ProductTypeID).ProductTypeType == ProductTypeTypes.Service) {
						item = new ListViewItem(prod.Name,imgIdx);
						item.SubItems.Add(prod.Description);
						item.Tag = prod.ProductID;
						ProductListView.Items.Add(item);
					}
				}
			}
			ProductListView.EndUpdate();
		}

		/// <summary>
		/// Pairs a product ID with its name for the destination combo. ToString returns the name so
		/// the ComboBox shows it, and as a struct it compares field by field when set as
		/// SelectedItem.
		/// </summary>
		struct defaultItem {
			public int productID;
			public string name;
			public override string ToString()
			{
				return name;
			}
		}

		/// <summary>
		/// Remembers the current selection, rebuilds the combo, then reselects the entry with the
		/// same productID. The starting productID of -1 matches no product, so nothing is
		/// reselected when the combo had no selection.
		/// </summary>
		private void loadDefaults() {
			defaultItem curSel;
			defaultItem df;
			int rsCount = 0;

			curSel.name = "";
			curSel.productID = -1;
			if (DefaultComboBox.SelectedItem != null) curSel = (defaultItem)DefaultComboBox.SelectedItem;
			if (SdlCache.Products == null) return;
			DefaultComboBox.BeginUpdate();
			DefaultComboBox.Items.Clear();
			foreach (SdhProduct prod in SdlCache.Products) {
				if (mIsAccommodation) {
					if (SdlCache.GetProductType(prod.ProductTypeID).ProductTypeType == ProductTypeTypes.Accommodation && SdlCache.GetProductType(prod.ProductTypeID).Is24Hours) {
						// Runs one row count per candidate product, and only products with zero or
						// fewer counted reservations become accommodation destinations.
						rsCount = SdlDB.DBServer.CountRows("SdReservations","WHERE ProductID="+prod.ProductID.ToString());
						if (rsCount <= 0) {
							df.productID = prod.ProductID;
							df.name = prod.Name;
							DefaultComboBox.Items.Add(df);
							if (df.productID == curSel.productID) DefaultComboBox.SelectedItem = df;
						}
					}
				}else{
					if (SdlCache.GetProductType(prod.ProductTypeID).ProductTypeType == ProductTypeTypes.Service) {
						df.productID = prod.ProductID;
						df.name = prod.Name;
						DefaultComboBox.Items.Add(df);
						if (df.productID == curSel.productID) DefaultComboBox.SelectedItem = df;
					}
				}
			}
			DefaultComboBox.EndUpdate();
		}

		/// <summary>
		/// Labels each merge row with a half-hour slot, one hour apart, in the second column that
		/// AddButton_Click creates empty. Three rows give 00:00 - 00:30, 01:00 - 01:30 and 02:00 -
		/// 02:30. The hour does not wrap, so the 25th row reads 24:00 - 24:30.
		/// </summary>
		private void CalcTimes() {
			int hour = 0;
			string timeStr = "";

			for (int i = 0;i<MergeListView.Items.Count;i++) {
				if (i != 0) hour++;
				timeStr = hour.ToString("00");
				timeStr += ":00 - ";
				timeStr += hour.ToString("00");
				timeStr += ":30";
				MergeListView.Items[i].SubItems[1].Text = timeStr;
			}
		}

		/// <summary>
		/// Appends each selected product whose Tag ID is positive to the merge list, using the
		/// current item count as its image index. The same product can be added more than once.
		/// </summary>
		private void AddButton_Click(object sender, System.EventArgs e) {
			int productID = 0;
			ListViewItem item = null;

			MergeListView.BeginUpdate();
			foreach (ListViewItem selItem in ProductListView.SelectedItems) {
				productID = (int)selItem.Tag;
				if (productID > 0) {
					item = new ListViewItem(SdlCache.GetProductName(productID),MergeListView.Items.Count);
					item.SubItems.Add("");
					item.Tag = productID;
					MergeListView.Items.Add(item);
				}
			}
			MergeListView.EndUpdate();
			if (mIsAccommodation) CalcTimes();
		}

		/// <summary>
		/// In accommodation mode the slots are recalculated after removal, so the remaining rows
		/// are renumbered from 00:00.
		/// </summary>
		private void RemoveButton_Click(object sender, System.EventArgs e) {
			if (MergeListView.SelectedItems.Count <= 0) return;
			MergeListView.BeginUpdate();
			foreach (ListViewItem item in MergeListView.SelectedItems) {
				MergeListView.Items.Remove(item);
			}
			MergeListView.EndUpdate();
			if (mIsAccommodation) CalcTimes();
		}

		/// <summary>
		/// Returns true only when the destination and every merged product share the same
		/// IsAccommodation result, and false when there is no destination or no merged product. For
		/// example, an accommodation destination with the list [accommodation, service] fails on
		/// the second item and breaks out of the loop with false.
		/// </summary>
		private bool checkAccomTypes() {
			int defProdId = -1;
			bool isDef = false;

			if (DefaultComboBox.SelectedItem == null) return false;
			if (MergeListView.Items.Count <= 0) return false;
			defProdId = ((defaultItem)DefaultComboBox.SelectedItem).productID;
			foreach (ListViewItem item in MergeListView.Items) {
				if (SdlCache.IsAccommodation((int)item.Tag) && SdlCache.IsAccommodation(defProdId)) {
					isDef = true;
				}else
					if (!SdlCache.IsAccommodation((int)item.Tag) && !SdlCache.IsAccommodation(defProdId)) {
						isDef = true;
					}else{
						isDef = false;
						break;
					}
			}
			return isDef;
		}

		/// <summary>
		/// Checks in order that products are listed, that a destination is chosen, that the kinds
		/// agree and that the destination ID is positive. Only then does it lock the controls and
		/// change the database.
		/// </summary>
		private void MergeButton_Click(object sender, System.EventArgs e) {
			int defProdId = -1;
			int mergeProdId = -1;
			SdlDBScripts scripts;

			if (MergeListView.Items.Count <= 0) {
				MessageBox.Show(this, SdlResources.getValue("strFirstSelProdMerge"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if (DefaultComboBox.SelectedItem == null) {
				MessageBox.Show(this, SdlResources.getValue("strFirstSelDestProd"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
				DefaultComboBox.Select();
				DefaultComboBox.Focus();
				return;
			}
			if (!checkAccomTypes()) {
				MessageBox.Show(this, SdlResources.getValue("strProdSameAccom")+"\n"+SdlResources.getValue("strOnAccomType"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			defProdId = ((defaultItem)DefaultComboBox.SelectedItem).productID;
			if (defProdId <= 0) {
				MessageBox.Show(this, SdlResources.getValue("strInvalidDestProd"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			Cursor.Current = Cursors.WaitCursor;
			enableControls(false);
			try {
				foreach (ListViewItem item in MergeListView.Items) {
					mergeProdId = (int)item.Tag;
					// Skips non-positive IDs and the destination itself, so a product is never
					// merged into itself.
					if (mergeProdId > 0 && mergeProdId != defProdId) {
						foreach (Table tbl in SdlCache.DatabaseTables) {
							if (tbl.mName.Trim().ToUpper().Substring(0,2) != "SV") {		// Ignore semper views
								foreach (Column clm in SdlDB.DBServer.TableColumns(tbl.mName)) {
									// Matches columns named exactly PRODUCTID or containing
									// _PRODUCTID, comparing case-sensitively.
									if (clm.mName == "PRODUCTID" || clm.mName.IndexOf("_PRODUCTID") >= 0) {
										// In the products table only the _PRODUCTID reference
										// columns are repointed. The merged row keeps its own
										// PRODUCTID so that deleteID can remove it afterwards. An
										// activity is logged only when that update changed at
										// least one row.
										if (tbl.mName != "SDLPRODUCTS") {
											changeID(tbl.mName,clm.mName,defProdId,mergeProdId);
										}else{
											if (clm.mName.IndexOf("_PRODUCTID") >= 0) {
												if (changeID(tbl.mName,clm.mName,defProdId,mergeProdId)) 
													SdlDB.DBServer.AddActivity("User merged two products: " +
														SdlCache.GetProductName(mergeProdId) +" and "+ SdlCache.GetProductName(defProdId), 
														ActivityCategory.Products, -1, SdlCache.ActiveUserID);
											}
										}
									}
								}
							}
						}
						// Runs after every reference to the merged product has been repointed,
						// removing its product row.
						deleteID("SDLPRODUCTS","PRODUCTID",mergeProdId);
					}
				}
				// Reloads the database scripts and runs the meta update once, after all products
				// are merged.
				scripts = SdlDB.DBServer.LoadDBScripts();
				SdlDB.DBServer.DoMetaUpdate(ref scripts);
				MessageBox.Show(this, SdlResources.getValue("strMergeComp") , "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
				// The click handler normally runs on the UI thread, so the direct doClose call is
				// the usual path.
				if (this.InvokeRequired) {
					this.Invoke( (MethodInvoker)(()=>{
							doClose();
						}));
				}
				else {
					doClose();
				}
			}catch (Exception ex) {
				MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Sets DateArrival to DateDepart on every reservation of the product. It returns true only
		/// when at least one row changed, returns false without an active database, and wraps any
		/// failure.
		/// </summary>
		private bool changeDates(int oldID) {
			string delStr = "";
			bool success = false;

			if (!SdlDB.Active) return success;
			try {
				delStr = "UPDATE SdReservations SET DateArrival=DateDepart WHERE ProductID="+oldID.ToString();
				success = (SdlDB.DBServer.SetDataSet1(delStr)>0);
			}catch (Exception ex) {
				throw new Exception("Could not update dates",ex);
			}
			return success;
		}

		/// <summary>
		/// Moves the product's reservations to the start and end times, writing ETA and StartTime
		/// from start and ETD and EndTime from end. It also clears Is24Hours. Each value is
		/// formatted by SQLStringTables for its column.
		/// </summary>
		private bool changeTimes(int oldID, string start, string end) {
			string upPart = "";
			bool success = false;

			if (!SdlDB.Active) return success;
			try {
				upPart = "UPDATE SdReservations SET ETA="+ SdlDB.DBServer.SQLStringTables("SdReservations","ETA",start,true) +
					",StartTime="+ SdlDB.DBServer.SQLStringTables("SdReservations","StartTime",start,true) +
					",ETD="+ SdlDB.DBServer.SQLStringTables("SdReservations","ETD",end,true) +
					",EndTime="+ SdlDB.DBServer.SQLStringTables("SdReservations","EndTime",end,true) +
					",Is24Hours="+SdlDB.SQLBoolean(false) +
					" WHERE ProductID="+oldID.ToString();
				success = (SdlDB.DBServer.SetDataSet1(upPart)>0);
			}catch (Exception ex) {
				throw new Exception("Could not update times",ex);
			}
			return success;
		}

		/// <summary>
		/// Repoints one column from oldID to newID and returns true only when rows changed. For
		/// example, newID 5 and oldID 9 build UPDATE tableName SET columnName=SQLSetIdStr(5) WHERE
		/// columnName=9. Errors are rethrown with the original exception as the inner exception.
		/// </summary>
		private bool changeID (string tableName, string columnName, int newID, int oldID) {
			string upStr = "";
			bool success = false;

			if (!SdlDB.Active) return success;
			try {
				upStr = "UPDATE "+tableName+" SET "+columnName+"="+SdlDB.SQLSetIdStr(newID) + " WHERE "+columnName+"="+oldID.ToString();
				success = (SdlDB.DBServer.SetDataSet1(upStr)>0);
			}catch (Exception ex) {
				throw new Exception("Could not change ID",ex);
			}
			return success;
		}

		/// <summary>
		/// Deletes the rows where the column equals delID and returns true only when at least one
		/// row was deleted.
		/// </summary>
		private bool deleteID (string tableName, string columnName, int delID) {
			string delStr = "";
			bool success = false;

			if (!SdlDB.Active) return success;
			try {
				delStr = "DELETE FROM "+tableName+" WHERE "+columnName+"="+delID.ToString();
				success = (SdlDB.DBServer.SetDataSet1(delStr)>0);
			}catch (Exception ex) {
				throw new Exception("Could not delete ID",ex);
			}
			return success;
		}

		/// <summary>
		/// A Tag that is not a bool makes the cast throw. In service mode the time column is hidden
		/// because CalcTimes runs only in accommodation mode. Products load before the defaults.
		/// </summary>
		private void SuhMergeProducts_Load(object sender, System.EventArgs e) {
			if (Tag != null) mIsAccommodation = (bool)Tag;
			if (!mIsAccommodation) TimeHeader.Width = 0;
			loadProducts();
			loadDefaults();
		}

		/// <summary>
		/// Closes the form
		/// </summary>
		private void doClose() { Close(); }

	}
}
