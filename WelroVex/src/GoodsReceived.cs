/*
 * Lists recorded deliveries for a date range and supplier, or returns when Show Returns is
 * checked, and opens the GoodsReceive capture form from the selected row in view, copy, return or
 * new mode. Each row's Tag holds the order number that every row action passes on, and SubItems
 * follow the column order set in InitializeComponent. The constructor sets a default range, fills
 * the list and both combos, and subscribes loadGRVs to GoodsReceive.callerRefreshFunc until the
 * form closes. Voiding reverses each received line's stock before deleting the header and detail
 * rows. Reports reuse the list's date range and supplier filter with a stored procedure picked in
 * the reports combo.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using JalvaVel;
using SharedUtils;
using ZenviDex;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Collections.Generic;

namespace WelroVex
{
    using SdlEnums = BelraBex.Enums.SdlEnums;
	public partial class GoodsReceived : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Designer-owned container, released in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView GoodsReceivedListView;
		private System.Windows.Forms.Button NewButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.ColumnHeader hdrOrderNumber;
		private System.Windows.Forms.ColumnHeader hdrInvNumber;
		private System.Windows.Forms.ColumnHeader hdrInvAmount;
		private System.Windows.Forms.ColumnHeader hdrSupplierName;
		private System.Windows.Forms.ColumnHeader hdrDateTime;
		private System.Windows.Forms.ColumnHeader hdrReceivedBy;
		private System.Windows.Forms.DateTimePicker FromDateTimePicker;
		private System.Windows.Forms.DateTimePicker ToDateTimePicker;
		private System.Windows.Forms.Label ToLabel;
		private System.Windows.Forms.Label FromLabel;
		private System.Windows.Forms.Button ApplyFilterButton;
		private System.Windows.Forms.Button viewButton;
		private System.Windows.Forms.GroupBox FilterGroupBox;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.Button CopyButton;
		private System.Windows.Forms.Button RefreshButton;
		private System.Windows.Forms.Button ReturnButton;
		private CheckBox chkShowReturns;
		private ComboBox SuppliersComboBox;
		private Label suppliersComboBoxLabel;
		private Button priceComparisonBtn;
		private Button convertToPOBtn;
		Button GenerateReportBtn;
		ComboBox ReportsComboBox;		
		Label label1;

		/// <summary>
		/// InitializeComponent has to run first because every later line reads controls it creates.
		/// </summary>
		public GoodsReceived()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The default range starts at midnight thirty days before today, e.g. if today is the
			// 31st it starts at 00:00 on the 1st.
			FromDateTimePicker.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(-30);
			// The range ends one second before tomorrow's midnight, i.e. 23:59:59 today, so
			// everything received today is included.
			ToDateTimePicker.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(1).AddSeconds(-1);
			
			// These three loads fill the list, the supplier filter with "< ALL >" selected, and
			// the report choices with index 0 selected.
			loadGRVs();
			loadSuppliers();
			loadReports();
			// The capture form calls this delegate after saving, so this list reloads without the
			// user pressing Refresh.
			GoodsReceive.callerRefreshFunc += new GoodsReceive.refreshFunc(loadGRVs);
			// Removing a new delegate instance works because delegate removal matches on target
			// and method. Without this, the static delegate would keep calling loadGRVs on a
			// closed form.
			this.FormClosed += (s, args) => GoodsReceive.callerRefreshFunc -= new GoodsReceive.refreshFunc(loadGRVs);
		}

		/// <summary>
		/// Deletes every header row whose InvoiceAmount is NULL, whatever its date or supplier.
		/// Detail rows and stock are not touched.
		/// </summary>
		private void deleteZeroGRVs()
		{
			string cmd = string.Format(@"DELETE FROM SdlGoodsReceivedHeader WHERE InvoiceAmount IS NULL");
			SdlDB.DBServer.SetDataSet1(cmd);
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void GoodsReceivedListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any exception from the focus and text checks is swallowed, so the buttons keep
			// whatever state was last assigned.
			try
			{
				// MultiSelect is false, so the count is 0 or 1. DeleteButton is not part of this
				// chain.
				CopyButton.Enabled = viewButton.Enabled = ReturnButton.Enabled = priceComparisonBtn.Enabled = GoodsReceivedListView.SelectedItems.Count > 0;

				if(GoodsReceivedListView.FocusedItem != null)
				{
					// Rows whose text contains "SEMPER VARIANCE" cannot be returned or
					// price-compared, so those two buttons are turned off again after the
					// selection rule above enabled them.
					if (GoodsReceivedListView.FocusedItem.Text.ToUpper().Contains("SEMPER VARIANCE"))
					{
						ReturnButton.Enabled = priceComparisonBtn.Enabled = false;
					}
				}
			}
			catch {}
		}

		private void ViewButton_Click(object sender, System.EventArgs e)
		{
			// Returns before any other work when the active user lacks the GrvsView right.
			if(!SdlCache.ActiveUserMayExecute((int)SdlEnums.SdhPermissionType.GrvsView, this)) return;

			// With nothing selected there is no Tag to read, so the button is turned off and the
			// method returns.
			if(GoodsReceivedListView.SelectedItems.Count <= 0)
			{
				viewButton.Enabled = false;
				return;
			}

			//get the data for the selected item
			string sOrderNumber = ((ListView)GoodsReceivedListView).SelectedItems[0].Tag.ToString();

			// Across the four callers the flags are all false for View, the second is true for
			// Copy, the third for Return and the fourth for New, so all false opens the stored
			// delivery as it is.
			GoodsReceive GRVForm = new GoodsReceive(sOrderNumber,false, false, false);
			// ShowDialog blocks until the dialog closes, so the reload below sees whatever the
			// dialog saved.
			GRVForm.ShowDialog(this);
			viewButton.Enabled = CopyButton.Enabled = false;
			// Reload whichever list was showing, because the dialog may have changed the delivery.
			if (chkShowReturns.Checked)
				loadGoodsReturned();
			else
				loadGRVs();
		}

		private void NewButton_Click(object sender, System.EventArgs e)
		{					
			// A delivery can only be captured against stock items, so the form opens only if at
			// least one active stock item exists.
			bool stockItemExists = false;
			//check products first if there are stock items available.
			foreach(BelraBex.SdhProduct prod in SdlCache.Products)
			{
				// A product counts only when it is both active and a stock item. An inactive stock
				// item does not unlock the form.
				if(prod.IsActive && prod.IsStockItem)	//if any one of the stock items is active show the GRV form
				{
					stockItemExists = true;
					break;
				}
			}

			if(stockItemExists)
			{
				//may proceed with GoodsReceive form
				GoodsReceive GRVForm = new GoodsReceive("",false, false, true);
				// The capture form is opened modeless. The list is refreshed through the
				// callerRefreshFunc delegate rather than here.
				GRVForm.Show();;
			}
			else
			{
				//no stock items are available so a message must be displayed
				MessageBox.Show("No products have been setup as stock items !\nPlease setup at least one stock item first !","Semper",MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		private void FromDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Keeps the end of the range after its start by pushing it to one day past the start.
			// Setting To here raises its own ValueChanged, but the condition is then false, so it
			// does not loop.
			if(ToDateTimePicker.Value <= FromDateTimePicker.Value)
			{
				// For example, moving From to the 10th at 09:00 while To is the 9th sets To to the
				// 11th at 09:00. The end-of-day time set by the constructor is not kept.
				ToDateTimePicker.Value = FromDateTimePicker.Value.AddDays(1);
			}
		}

		private void ToDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Dragging To back to or before From snaps it to From plus one day rather than moving
			// From.
			if(ToDateTimePicker.Value <= FromDateTimePicker.Value)
			{
				// The assignment raises this handler again, but To is then after From, so the
				// second call does nothing.
				ToDateTimePicker.Value = FromDateTimePicker.Value.AddDays(1);
			}
		}

		private void ApplyFilterButton_Click(object sender, System.EventArgs e)
		{
			if (chkShowReturns.Checked)
				loadGoodsReturned();
			else
				loadGRVs();
		}

		private void GoodsReceivedListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// String comparison is the default for every column except the date column.
			FennolioListViewSorterClass.dataType type = FennolioListViewSorterClass.dataType.StringData;
			// Column 1 holds the date and time, so it is sorted as dates; every other column is
			// sorted as text.
			if(e.Column == 1)
			{
				type = FennolioListViewSorterClass.dataType.DateTimeData;
			}
			// The sorter receives the clicked ListView as the sender, so it works on the control
			// that raised the event.
			FennolioListViewSorterClass.SortListView(sender, e.Column, type);
		}

		private void GoodsReceivedListView_DoubleClick(object sender, System.EventArgs e)
		{
			// The View button's enabled state is the gate, so a double-click does nothing without
			// a selection. PerformClick still runs the permission check in ViewButton_Click.
			if(viewButton.Enabled)
			{
				viewButton.PerformClick();
			}
		}

		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			// The GrvsDelete right is checked before the selection and stock checks.
			if(!SdlCache.ActiveUserMayExecute((int)SdlEnums.SdhPermissionType.GrvsDelete, this)) return;

			if(GoodsReceivedListView.SelectedItems.Count <= 0)
			{
				return;
			}
			
			string OrderNumber = ((ListView)GoodsReceivedListView).SelectedItems[0].Tag.ToString();

			// Refuse the void when any line's GoodsOnHand differs from TotUnitsReceived, since
			// part of that delivery has already been used or moved and reversing it would leave
			// stock figures wrong.
			if(SdlDB.DBServer.CountRows("SdlGoodsReceivedDetail","WHERE TotUnitsReceived <> GoodsOnHand AND OrderNumber = " + SdlDB.SQLString(OrderNumber,true)) > 0)
			{
                MessageBox.Show(this, "Stock has already been consumed and cannot be voided!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if(MessageBox.Show(this, "Voiding an entry removes the GRV and all line items of the GRV!\nContinue?","Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
			{
				return;
			}

			// The inner join returns only detail lines whose header still exists. Each row gives
			// product, received quantity and storage area, read by position as r[0], r[1] and r[2]
			// below.
			string sql = String.Format(
				@"SELECT ProductID,NumUnitsReceived,StorageAreaID FROM SdlGoodsReceivedDetail INNER JOIN SdlGoodsReceivedHeader ON SdlGoodsReceivedDetail.OrderNumber=SdlGoodsReceivedHeader.OrderNumber WHERE SdlGoodsReceivedDetail.OrderNumber={0}", SdlDB.SQLString(OrderNumber,true)
				);
			DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

			// Each received line is taken back out of stock in its own storage area by passing the
			// received quantity negated, e.g. 12 units received become -12 on hand.
			foreach(DataRow r in dt.Rows)
			{
				// SQLGetId and SQLGetDecimal turn the untyped DataRow cells into an id and a
				// quantity.
				int prod = SdlDB.SQLGetId(r[0]);
				decimal numUnits = SdlDB.SQLGetDecimal(r[1]);
				int storageAreaId = SdlDB.SQLGetId(r[2]);

				SdlDB.DBServer.UpdateStockOnHand(prod, storageAreaId, numUnits * (-1), false, SdlCache.ActiveUserID, 0,"");
			}

			// The header and detail rows are deleted only after the stock has been reversed,
			// because the reversal reads its quantities from these rows.
			dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(String.Format(@"DELETE FROM SdlGoodsReceivedHeader WHERE OrderNumber={0}", SdlDB.SQLString(OrderNumber,true))));
			// The header is removed first and the detail lines second, both keyed on the same
			// quoted order number.
			dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(String.Format(@"DELETE FROM SdlGoodsReceivedDetail WHERE OrderNumber={0}", SdlDB.SQLString(OrderNumber,true))));

            MessageBox.Show(this, "GRV (" + OrderNumber + ") has been deleted!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);

			loadGRVs();
		}

		private void CopyButton_Click(object sender, System.EventArgs e)
		{
			//get the data for the selected item
			if(GoodsReceivedListView.SelectedItems.Count <= 0)
			{
				CopyButton.Enabled = false;
				return;
			}
			string sOrderNumber = ((ListView)GoodsReceivedListView).SelectedItems[0].Tag.ToString();
			// The second flag marks copy mode, so the dialog starts from the selected delivery's
			// data.
			GoodsReceive GRVForm = new GoodsReceive(sOrderNumber, true, false, false);
			GRVForm.ShowDialog(this);
			loadGRVs();
			// After the dialog closes the selection may no longer match the reloaded list, so the
			// row buttons are switched off.
			DeleteButton.Enabled = CopyButton.Enabled = false;
		}

		private void RefreshButton_Click(object sender, EventArgs e)
		{
			// Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the list
			// is reloaded by the call below rather than by the combo's handler.
			SuppliersComboBox.SelectedIndex = 0;
			loadGRVs();
		}

		private void ReturnButton_Click(object sender, EventArgs e)
		{
			//get the data for the selected item
			if (GoodsReceivedListView.SelectedItems.Count <= 0)
			{
				ReturnButton.Enabled = false;
				return;
			}
			string sOrderNumber = ((ListView)GoodsReceivedListView).SelectedItems[0].Tag.ToString();

			// The third flag marks return mode. The form is built from the selected delivery's
			// order number.
			GoodsReceive GRVForm = new GoodsReceive(sOrderNumber, false, true, false);
			// Sizes the capture form for a return before it is shown.
			GRVForm.changeFormSize(false);
			GRVForm.ShowDialog(this);
		}

		private void chkShowReturns_CheckedChanged(object sender, EventArgs e)
		{
			// Toggling the box swaps the list between returns and received deliveries, using the
			// current date range.
			if (chkShowReturns.Checked)
			{
				loadGoodsReturned();
			}
			else
				loadGRVs();
		}

		private void loadSuppliers()
		{
			// BeginUpdate and EndUpdate wrap the refill so the combo repaints once rather than
			// after every item.
			SuppliersComboBox.BeginUpdate();
			SuppliersComboBox.Items.Clear();

			//blank option which will be set as the default value
			SuppliersComboBox.Items.Add(new SdlCache.ComboStruct() { mID = -1, mDesc = "< ALL >" });

			// Besides active supplier accounts, the venue's own account is listed, so deliveries
			// recorded against the venue itself can be filtered too.
			foreach (BelraBex.Structs.AccountsStruct supplier in SdlCache.Accounts.Where(a => a.mIsActive && (a.mAccountTypeID == (int)SdlEnums.SdhAccountType.Supplier || a.mAccountID == SdlCache.ActiveVenueAccountID)))
			{
				SuppliersComboBox.Items.Add(new SdlCache.ComboStruct() { mID = supplier.mAccountID, mDesc = supplier.mName });
			}

			SuppliersComboBox.EndUpdate();
			// Selecting in code does not raise SelectionChangeCommitted, so filling the combo
			// never triggers a list load.
			SuppliersComboBox.SelectedIndex = 0;
		}

		private void SuppliersComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// This event fires only when the user picks an entry, so each choice reloads the
			// received list straight away.
			loadGRVs();
		}

		private void priceComparisonBtn_Click(object sender, EventArgs e)
		{
            if (GoodsReceivedListView.SelectedItems.Count <= 0)
            {
                return;
            }

            // The order number comes from the row's Tag, not from its visible text.
            string orderNumber = GoodsReceivedListView.SelectedItems[0].Tag.ToString();
            // SubItems[1] is the date column and SubItems[2] the supplier name, matching the
            // column order in InitializeComponent.
            DateTime grvDate = Convert.ToDateTime(GoodsReceivedListView.SelectedItems[0].SubItems[1].Text);
            string supplierName = GoodsReceivedListView.SelectedItems[0].SubItems[2].Text;

            GRVPriceComparison comparisonReport = new GRVPriceComparison(orderNumber, grvDate, supplierName);
		}

		private void convertToPOBtn_Click(object sender, EventArgs e)
		{
			// Without a focused row there is nothing to convert, so the button does nothing.
			if (GoodsReceivedListView.FocusedItem != null)
			{
				// This uses the focused row rather than the selected row. An empty order number
				// does nothing.
				string orderNumber = GoodsReceivedListView.FocusedItem.Tag.ToString();
				if(String.IsNullOrEmpty(orderNumber))
				{
					return;
				}
				// Only Yes continues; No and Cancel both leave without creating a purchase order.
				if (
					MessageBox.Show(
						"Would you like to copy Goods Received Order #: " + orderNumber + " as a Purchase Order?",
						"Semper", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes
					)
				{
					// The purchase order form is built from the delivery's order number and shown
					// modally.
					PurchaseOrder po = new PurchaseOrder(orderNumber);
					po.ShowDialog();
				}
			}
		}

		private void loadReports()
		{
			// The combo is sorted, so display order is alphabetical. generateReport matches on
			// mID, so the order in which items are added does not matter.
			ReportsComboBox.BeginUpdate();
			ReportsComboBox.Items.Clear();
			ReportsComboBox.Items.Add(new SdlCache.ComboStruct() { mID = (int)SdlEnums.SdhReportType.GoodsReceived, mDesc = "Goods Received" }); ;
			ReportsComboBox.Items.Add(new SdlCache.ComboStruct() { mID = (int)SdlEnums.SdhReportType.GoodsReceivedCategory, mDesc = "Goods Received Per Category" });
			ReportsComboBox.Items.Add(new SdlCache.ComboStruct() { mID = (int)SdlEnums.SdhReportType.GoodsReceivedPerSupplier, mDesc = "Goods Received Per Supplier" });
			ReportsComboBox.Items.Add(new SdlCache.ComboStruct() { mID = (int)SdlEnums.SdhReportType.GoodsReturned, mDesc = "Goods Returned" });
			ReportsComboBox.EndUpdate();
			// After sorting, index 0 is "Goods Received", because it is a prefix of both "Per"
			// entries and "Rec" sorts before "Ret".
			ReportsComboBox.SelectedIndex = 0;
		}

		#region Component Designer generated code
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here. The controls are released by
			// base.Dispose.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.GoodsReceivedListView = new System.Windows.Forms.ListView();
			this.hdrOrderNumber = new System.Windows.Forms.ColumnHeader();
			this.hdrDateTime = new System.Windows.Forms.ColumnHeader();
			this.hdrSupplierName = new System.Windows.Forms.ColumnHeader();
			this.hdrInvNumber = new System.Windows.Forms.ColumnHeader();
			this.hdrInvAmount = new System.Windows.Forms.ColumnHeader();
			this.hdrReceivedBy = new System.Windows.Forms.ColumnHeader();
			this.NewButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.FromDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.ToDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.ApplyFilterButton = new System.Windows.Forms.Button();
			this.ToLabel = new System.Windows.Forms.Label();
			this.FromLabel = new System.Windows.Forms.Label();
			this.viewButton = new System.Windows.Forms.Button();
			this.FilterGroupBox = new System.Windows.Forms.GroupBox();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.CopyButton = new System.Windows.Forms.Button();
			this.RefreshButton = new System.Windows.Forms.Button();
			this.ReturnButton = new System.Windows.Forms.Button();
			this.chkShowReturns = new System.Windows.Forms.CheckBox();
			this.SuppliersComboBox = new System.Windows.Forms.ComboBox();
			this.suppliersComboBoxLabel = new System.Windows.Forms.Label();
			this.priceComparisonBtn = new System.Windows.Forms.Button();
			this.convertToPOBtn = new System.Windows.Forms.Button();
			this.GenerateReportBtn = new System.Windows.Forms.Button();
			this.ReportsComboBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.FilterGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// GoodsReceivedListView
			// 
			this.GoodsReceivedListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrOrderNumber,
            this.hdrDateTime,
            this.hdrSupplierName,
            this.hdrInvNumber,
            this.hdrInvAmount,
            this.hdrReceivedBy});
			this.GoodsReceivedListView.FullRowSelect = true;
			this.GoodsReceivedListView.GridLines = true;
			this.GoodsReceivedListView.HideSelection = false;
			this.GoodsReceivedListView.Location = new System.Drawing.Point(13, 12);
			this.GoodsReceivedListView.MultiSelect = false;
			this.GoodsReceivedListView.Name = "GoodsReceivedListView";
			this.GoodsReceivedListView.Size = new System.Drawing.Size(807, 470);
			this.GoodsReceivedListView.TabIndex = 1;
			this.GoodsReceivedListView.UseCompatibleStateImageBehavior = false;
			this.GoodsReceivedListView.View = System.Windows.Forms.View.Details;
			this.GoodsReceivedListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.GoodsReceivedListView_ColumnClick);
			this.GoodsReceivedListView.SelectedIndexChanged += new System.EventHandler(this.GoodsReceivedListView_SelectedIndexChanged);
			this.GoodsReceivedListView.DoubleClick += new System.EventHandler(this.GoodsReceivedListView_DoubleClick);
			// 
			// hdrOrderNumber
			// 
			this.hdrOrderNumber.Text = "Supplier Ref #";
			this.hdrOrderNumber.Width = 145;
			// 
			// hdrDateTime
			// 
			this.hdrDateTime.Text = "Date & Time";
			this.hdrDateTime.Width = 143;
			// 
			// hdrSupplierName
			// 
			this.hdrSupplierName.Text = "Supplier Name";
			this.hdrSupplierName.Width = 157;
			// 
			// hdrInvNumber
			// 
			this.hdrInvNumber.Text = "Internal Order #";
			this.hdrInvNumber.Width = 112;
			// 
			// hdrInvAmount
			// 
			this.hdrInvAmount.Text = "Amount";
			this.hdrInvAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.hdrInvAmount.Width = 88;
			// 
			// hdrReceivedBy
			// 
			this.hdrReceivedBy.Text = "Received By Employee";
			this.hdrReceivedBy.Width = 139;
			// 
			// NewButton
			// 
			this.NewButton.Location = new System.Drawing.Point(12, 526);
			this.NewButton.Name = "NewButton";
			this.NewButton.Size = new System.Drawing.Size(80, 25);
			this.NewButton.TabIndex = 2;
			this.NewButton.Text = "New";
			this.NewButton.UseVisualStyleBackColor = true;
			this.NewButton.Click += new System.EventHandler(this.NewButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CloseButton.Location = new System.Drawing.Point(740, 587);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 4;
			this.CloseButton.Text = "Close";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// FromDateTimePicker
			// 
			this.FromDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.FromDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FromDateTimePicker.Location = new System.Drawing.Point(43, 15);
			this.FromDateTimePicker.Name = "FromDateTimePicker";
			this.FromDateTimePicker.Size = new System.Drawing.Size(140, 20);
			this.FromDateTimePicker.TabIndex = 5;
			this.FromDateTimePicker.ValueChanged += new System.EventHandler(this.FromDateTimePicker_ValueChanged);
			// 
			// ToDateTimePicker
			// 
			this.ToDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.ToDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ToDateTimePicker.Location = new System.Drawing.Point(222, 15);
			this.ToDateTimePicker.Name = "ToDateTimePicker";
			this.ToDateTimePicker.Size = new System.Drawing.Size(140, 20);
			this.ToDateTimePicker.TabIndex = 6;
			this.ToDateTimePicker.ValueChanged += new System.EventHandler(this.ToDateTimePicker_ValueChanged);
			// 
			// ApplyFilterButton
			// 
			this.ApplyFilterButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.ApplyFilterButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ApplyFilterButton.Location = new System.Drawing.Point(368, 12);
			this.ApplyFilterButton.Name = "ApplyFilterButton";
			this.ApplyFilterButton.Size = new System.Drawing.Size(80, 25);
			this.ApplyFilterButton.TabIndex = 9;
			this.ApplyFilterButton.Text = "Search";
			this.ApplyFilterButton.UseVisualStyleBackColor = true;
			this.ApplyFilterButton.Click += new System.EventHandler(this.ApplyFilterButton_Click);
			// 
			// ToLabel
			// 
			this.ToLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.ToLabel.AutoSize = true;
			this.ToLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ToLabel.Location = new System.Drawing.Point(196, 17);
			this.ToLabel.Name = "ToLabel";
			this.ToLabel.Size = new System.Drawing.Size(26, 13);
			this.ToLabel.TabIndex = 8;
			this.ToLabel.Text = "To :";
			// 
			// FromLabel
			// 
			this.FromLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.FromLabel.AutoSize = true;
			this.FromLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FromLabel.Location = new System.Drawing.Point(6, 17);
			this.FromLabel.Name = "FromLabel";
			this.FromLabel.Size = new System.Drawing.Size(36, 13);
			this.FromLabel.TabIndex = 7;
			this.FromLabel.Text = "From :";
			// 
			// viewButton
			// 
			this.viewButton.Enabled = false;
			this.viewButton.Location = new System.Drawing.Point(100, 527);
			this.viewButton.Name = "viewButton";
			this.viewButton.Size = new System.Drawing.Size(78, 24);
			this.viewButton.TabIndex = 10;
			this.viewButton.Text = "View";
			this.viewButton.UseVisualStyleBackColor = true;
			this.viewButton.Click += new System.EventHandler(this.ViewButton_Click);
			// 
			// FilterGroupBox
			// 
			this.FilterGroupBox.Controls.Add(this.ToDateTimePicker);
			this.FilterGroupBox.Controls.Add(this.ToLabel);
			this.FilterGroupBox.Controls.Add(this.FromLabel);
			this.FilterGroupBox.Controls.Add(this.ApplyFilterButton);
			this.FilterGroupBox.Controls.Add(this.FromDateTimePicker);
			this.FilterGroupBox.Location = new System.Drawing.Point(184, 557);
			this.FilterGroupBox.Name = "FilterGroupBox";
			this.FilterGroupBox.Size = new System.Drawing.Size(452, 41);
			this.FilterGroupBox.TabIndex = 11;
			this.FilterGroupBox.TabStop = false;
			this.FilterGroupBox.Text = "Filter";
			// 
			// DeleteButton
			// 
			this.DeleteButton.Enabled = false;
			this.DeleteButton.Location = new System.Drawing.Point(740, 556);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(80, 25);
			this.DeleteButton.TabIndex = 12;
			this.DeleteButton.Text = "Delete";
			this.DeleteButton.UseVisualStyleBackColor = true;
			this.DeleteButton.Visible = false;
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// CopyButton
			// 
			this.CopyButton.Enabled = false;
			this.CopyButton.Location = new System.Drawing.Point(12, 557);
			this.CopyButton.Name = "CopyButton";
			this.CopyButton.Size = new System.Drawing.Size(80, 25);
			this.CopyButton.TabIndex = 13;
			this.CopyButton.Text = "Copy";
			this.CopyButton.UseVisualStyleBackColor = true;
			this.CopyButton.Click += new System.EventHandler(this.CopyButton_Click);
			// 
			// RefreshButton
			// 
			this.RefreshButton.Location = new System.Drawing.Point(98, 557);
			this.RefreshButton.Name = "RefreshButton";
			this.RefreshButton.Size = new System.Drawing.Size(80, 25);
			this.RefreshButton.TabIndex = 16;
			this.RefreshButton.Text = "Refresh";
			this.RefreshButton.UseVisualStyleBackColor = true;
			this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
			// 
			// ReturnButton
			// 
			this.ReturnButton.BackColor = System.Drawing.SystemColors.Control;
			this.ReturnButton.Enabled = false;
			this.ReturnButton.Location = new System.Drawing.Point(705, 526);
			this.ReturnButton.Name = "ReturnButton";
			this.ReturnButton.Size = new System.Drawing.Size(115, 25);
			this.ReturnButton.TabIndex = 20;
			this.ReturnButton.Text = "Record Return";
			this.ReturnButton.UseVisualStyleBackColor = false;
			this.ReturnButton.Click += new System.EventHandler(this.ReturnButton_Click);
			// 
			// chkShowReturns
			// 
			this.chkShowReturns.AutoSize = true;
			this.chkShowReturns.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkShowReturns.ForeColor = System.Drawing.Color.Red;
			this.chkShowReturns.Location = new System.Drawing.Point(717, 502);
			this.chkShowReturns.Name = "chkShowReturns";
			this.chkShowReturns.Size = new System.Drawing.Size(103, 19);
			this.chkShowReturns.TabIndex = 22;
			this.chkShowReturns.Text = "Show Returns";
			this.chkShowReturns.UseVisualStyleBackColor = true;
			this.chkShowReturns.CheckedChanged += new System.EventHandler(this.chkShowReturns_CheckedChanged);
			// 
			// SuppliersComboBox
			// 
			this.SuppliersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SuppliersComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.SuppliersComboBox.FormattingEnabled = true;
			this.SuppliersComboBox.Location = new System.Drawing.Point(260, 499);
			this.SuppliersComboBox.Name = "SuppliersComboBox";
			this.SuppliersComboBox.Size = new System.Drawing.Size(245, 21);
			this.SuppliersComboBox.Sorted = true;
			this.SuppliersComboBox.TabIndex = 23;
			this.SuppliersComboBox.SelectionChangeCommitted += new System.EventHandler(this.SuppliersComboBox_SelectionChangeCommitted);
			// 
			// suppliersComboBoxLabel
			// 
			this.suppliersComboBoxLabel.AutoSize = true;
			this.suppliersComboBoxLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.suppliersComboBoxLabel.Location = new System.Drawing.Point(183, 500);
			this.suppliersComboBoxLabel.Name = "suppliersComboBoxLabel";
			this.suppliersComboBoxLabel.Size = new System.Drawing.Size(71, 16);
			this.suppliersComboBoxLabel.TabIndex = 24;
			this.suppliersComboBoxLabel.Text = "Suppliers: ";
			// 
			// priceComparisonBtn
			// 
			this.priceComparisonBtn.BackColor = System.Drawing.SystemColors.Control;
			this.priceComparisonBtn.Enabled = false;
			this.priceComparisonBtn.Location = new System.Drawing.Point(13, 496);
			this.priceComparisonBtn.Name = "priceComparisonBtn";
			this.priceComparisonBtn.Size = new System.Drawing.Size(165, 25);
			this.priceComparisonBtn.TabIndex = 25;
			this.priceComparisonBtn.Text = "Price Comparison";
			this.priceComparisonBtn.UseVisualStyleBackColor = false;
			this.priceComparisonBtn.Click += new System.EventHandler(this.priceComparisonBtn_Click);
			// 
			// convertToPOBtn
			// 
			this.convertToPOBtn.Location = new System.Drawing.Point(13, 588);
			this.convertToPOBtn.Name = "convertToPOBtn";
			this.convertToPOBtn.Size = new System.Drawing.Size(165, 24);
			this.convertToPOBtn.TabIndex = 26;
			this.convertToPOBtn.Text = "Create as PO";
			this.convertToPOBtn.UseVisualStyleBackColor = true;
			this.convertToPOBtn.Click += new System.EventHandler(this.convertToPOBtn_Click);
			// 
			// GenerateReportBtn
			// 
			this.GenerateReportBtn.Location = new System.Drawing.Point(449, 527);
			this.GenerateReportBtn.Name = "GenerateReportBtn";
			this.GenerateReportBtn.Size = new System.Drawing.Size(104, 24);
			this.GenerateReportBtn.TabIndex = 30;
			this.GenerateReportBtn.Text = "Generate Report";
			this.GenerateReportBtn.UseVisualStyleBackColor = true;
			this.GenerateReportBtn.Click += new System.EventHandler(this.GenerateReportBtn_Click);
			// 
			// ReportsComboBox
			// 
			this.ReportsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ReportsComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ReportsComboBox.FormattingEnabled = true;
			this.ReportsComboBox.Location = new System.Drawing.Point(260, 530);
			this.ReportsComboBox.Name = "ReportsComboBox";
			this.ReportsComboBox.Size = new System.Drawing.Size(183, 21);
			this.ReportsComboBox.Sorted = true;
			this.ReportsComboBox.TabIndex = 31;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(192, 531);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(62, 16);
			this.label1.TabIndex = 32;
			this.label1.Text = "Reports: ";
			// 
			// GoodsReceived
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(833, 621);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ReportsComboBox);
			this.Controls.Add(this.GenerateReportBtn);
			this.Controls.Add(this.convertToPOBtn);
			this.Controls.Add(this.priceComparisonBtn);
			this.Controls.Add(this.suppliersComboBoxLabel);
			this.Controls.Add(this.SuppliersComboBox);
			this.Controls.Add(this.chkShowReturns);
			this.Controls.Add(this.ReturnButton);
			this.Controls.Add(this.RefreshButton);
			this.Controls.Add(this.CopyButton);
			this.Controls.Add(this.DeleteButton);
			this.Controls.Add(this.FilterGroupBox);
			this.Controls.Add(this.viewButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.GoodsReceivedListView);
			this.Controls.Add(this.NewButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(839, 650);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(839, 587);
			this.Name = "GoodsReceived";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Goods Received";
			this.FilterGroupBox.ResumeLayout(false);
			this.FilterGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Chooses the stored procedure from the selected report's mID and prints it for the list's
        /// current date range and supplier.
        /// </summary>
        private void generateReport()
        {
            //Get the id of the report type selected
            int reportTypeSelectedID = ((SdlCache.ComboStruct)ReportsComboBox.SelectedItem).mID;

            // The plain Goods Received summary is the default when the selected report matches
            // none of the cases below.
            SdlEnums.SdhReportStoreProcedure reportDataProcedure = SdlEnums.SdhReportStoreProcedure.SproStockListSummaryEnhanced;

            // Each branch maps one of the four report ids added in loadReports to its data
            // procedure.
            if (reportTypeSelectedID == (int)SdlEnums.SdhReportType.GoodsReceived)
            {
                reportDataProcedure = SdlEnums.SdhReportStoreProcedure.SproStockListSummaryEnhanced;
            }
            else if (reportTypeSelectedID == (int)SdlEnums.SdhReportType.GoodsReceivedCategory)
            {
                reportDataProcedure = SdlEnums.SdhReportStoreProcedure.SproReportGetGRVPerCategory;
            }
            else if (reportTypeSelectedID == (int)SdlEnums.SdhReportType.GoodsReceivedPerSupplier)
            {
                reportDataProcedure = SdlEnums.SdhReportStoreProcedure.SproReportGetGRVPerSupplier;
            }
            else if (reportTypeSelectedID == (int)SdlEnums.SdhReportType.GoodsReturned)
            {
                reportDataProcedure = SdlEnums.SdhReportStoreProcedure.SproReportGoodsReturned;
            }

            // The picker values go in exactly as shown, so the default range runs from midnight
            // thirty days ago to 23:59:59 today.
            SqlParameter paramFrom = new SqlParameter("@DtFrom", FromDateTimePicker.Value);
            SqlParameter paramTo = new SqlParameter("@DtTo", ToDateTimePicker.Value);
            // Index 0 is the "< ALL >" entry, sent as -1 so the report is not limited to one
            // supplier. This depends on "< ALL >" sorting first in the sorted list.
            SqlParameter paramSupplierID = new SqlParameter("@SupplierID", SuppliersComboBox.SelectedIndex == 0 ? -1 : ((SdlCache.ComboStruct)SuppliersComboBox.SelectedItem).mID);

            // Every report is printed under the combined GoodsReceivedGoodsReturned type with the
            // same date range and supplier filter as the list, and only the data procedure and
            // title change.
            ZenviDex.FennolioPrintReports.SalesReportSingle((int)SdlEnums.SdhReportType.GoodsReceivedGoodsReturned, reportDataProcedure,
                ((SdlCache.ComboStruct)ReportsComboBox.SelectedItem).mDesc, "Displayed GRV List", "GoodsReceived",
                paramTo, paramFrom, paramSupplierID);

        }

		/// <summary>
		/// The button's only action is to build and print the report selected in ReportsComboBox.
		/// </summary>
		private void GenerateReportBtn_Click(object sender, EventArgs e)
		{
			generateReport();
		}

		
    }
}
