/*
 * Shows purchase orders in a list that can be filtered by supplier and by the Outstanding or
 * Cancelled radio button, and lets the user create, view, copy, receive, cancel, print or email
 * the focused order. Each row's Tag is read as its order number. The action handlers pass that
 * number to a modal PurchaseOrder dialog with a different set of flags, to PurchaseOrderWordClass
 * for print or email, or to the server's CancelPurchaseOrder, and most of them then call
 * loadOrders. getOrderIndicator reads an order's CompletedIndicator from the header table, and
 * both the cancel checks and the button enabling in enableButtons depend on it. The mIgnoreEvents
 * flag keeps the filter change events from reloading while the constructor does its first load.
 */
using JalvaVel;
using SharedUtils;
using DorraVan;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public partial class PurchasedOrders : FormTemplate
	{

		/// <summary>
		/// Set to true only in the constructor, around the first load; while it is true, the three
		/// filter handlers skip loadOrders.
		/// </summary>
		bool mIgnoreEvents;

		public PurchasedOrders()
		{
			InitializeComponent();
			// If the user may not run this function, the form is built but left empty: no
			// suppliers or orders are loaded, and all event handlers stay live.
			if (!SdlDB.DBServer.MayExecuteApp((int)appFunction.Beverages_PurchaseOrders))
				return;
			// The filter controls raise change events while they are filled, and each event would
			// call loadOrders. The flag holds them back so the list loads exactly once, after the
			// supplier list is ready.
			mIgnoreEvents = true;
			loadSuppliers();
			loadOrders();
			mIgnoreEvents = false;
		}

		#region BUTTONS

		/// <summary>
		/// Passes an empty order number with the second flag set, the only caller that sets it.
		/// ShowDialog is modal, so loadOrders runs only once the dialog has closed.
		/// </summary>
		private void NewBtn_Click(object sender, EventArgs e)
		{
			PurchaseOrder purchaseOrder = new PurchaseOrder("" , true, false, false, false , false, null);
			purchaseOrder.ShowDialog();
			loadOrders();
		}

		private void RefreshBtn_Click(object sender, EventArgs e)
		{
			// Setting these controls raises their change events with mIgnoreEvents false, so
			// loadOrders can run more than once before this explicit call.
			SuppliersComboBox.SelectedIndex = 0;
			OutstandingRadioBtn.Checked = true;
			loadOrders();
		}

		private void ViewBtn_Click(object sender, EventArgs e)
		{
			if (PurchaseOrderListView.FocusedItem == null)
				return;

			// Each row's Tag is taken as its order number; the same read and empty check open
			// every single-order action below.
			string lOrderNum = PurchaseOrderListView.FocusedItem.Tag.ToString();
			if (string.IsNullOrEmpty(lOrderNum))
				return;

			// The Cancelled filter state is passed in, so an order opened from the cancelled list
			// is shown in that mode.
			bool cancelled = CancelledRadioBtn.Checked;
			PurchaseOrder purchaseOrder = new PurchaseOrder(lOrderNum, false, cancelled, false, false, false, null);
			purchaseOrder.ShowDialog();
			loadOrders();
		}

		private void PurchaseOrderListView_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Going through the button's own click path gives a double-click the same focus and
			// order-number checks as View.
			ViewBtn.PerformClick();
		}

		private void CopyBtn_Click(object sender, EventArgs e)
		{
			if (PurchaseOrderListView.FocusedItem == null)
				return;

			string lOrderNum = PurchaseOrderListView.FocusedItem.Tag.ToString();
			if (string.IsNullOrEmpty(lOrderNum))
				return;

			// Only the fifth flag is set here, unlike View and New, which use other flag positions
			// for the same dialog.
			PurchaseOrder purchaseOrder = new PurchaseOrder(lOrderNum, false, false, false, true, false, null);
			purchaseOrder.ShowDialog();
			loadOrders();

        }

		private void PrintBtn_Click(object sender, EventArgs e)
		{
			if (PurchaseOrderListView.FocusedItem == null)
				return;
            string lOrderNum = PurchaseOrderListView.FocusedItem.Tag.ToString();
			if (String.IsNullOrEmpty(lOrderNum))
				return;

			DialogResult result = MessageBox.Show("Would like to open the document to view?", "Lordalia", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            if (result == DialogResult.Cancel)
                return;

            // Yes opens the document to view. No sets lPrint, so the document is printed instead.
            // Cancel aborts before any document is built.
            bool lPrint = (result == DialogResult.No);

			// The object is built only for what its constructor does; no reference is kept, and
			// the list is not reloaded after printing.
			new PurchaseOrderWordClass(lOrderNum, false, lPrint);
		}

		/// <summary>
		/// Looks up the order's supplier contact and supplier, offers to fill in a missing email
		/// address, then sends the order document.
		/// </summary>
		private void EmailBtn_Click(object sender, EventArgs e)
		{
			if (PurchaseOrderListView.FocusedItem == null)
				return;

			string lOrderNum = PurchaseOrderListView.FocusedItem.Tag.ToString();
			if (string.IsNullOrEmpty(lOrderNum))
				return;

			string lSvrCmd = string.Empty;
			// Both IDs start at -1. With no matching header row they stay -1, so the contact
			// branch is skipped and the supplier branch runs with ID -1, unless the active venue
			// account ID is also -1.
			int lSupplierContactID = -1;
			int lSupplierID = -1;

			lSvrCmd = "SELECT SupplierContactID, SupplierID FROM SdlPurchaseOrderHeader WHERE OrderNumber=" + SdlDB.SQLString(lOrderNum, false);
			DataTable lDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSvrCmd));
			if (lDataTable.Rows.Count > 0)
			{
				// When several header rows match, each one overwrites the last, so the IDs from
				// the final row win.
				foreach (DataRow drDBRow in lDataTable.Rows)
				{
					lSupplierContactID = SdlDB.SQLGetId(drDBRow[0]);
					lSupplierID = SdlDB.SQLGetId(drDBRow[1]);
				}
			}
			// A supplier contact, when present, decides the email check, so the supplier account's
			// address is checked only when there is no contact. Orders whose supplier is the
			// active venue account skip the check. The document is sent whatever the user answers.
			if (lSupplierContactID > 0)
			{
				SdlContact lContact = SdlCache.GetContact(lSupplierContactID);
				if (string.IsNullOrEmpty(lContact.EmailAddress))
				{
					if (MessageBox.Show("There is no email address recorded on this Suppliers Contact would you like to add one now?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						SuhContact lSuhContact = new SuhContact(lContact.ContactID,"EmailAddress");
						lSuhContact.ShowDialog();
					}
				}
			}
			else if(lSupplierID != SdlCache.ActiveVenueAccountID)
			{
				if (string.IsNullOrEmpty(SdlDB.DBServer.LoadAccount(lSupplierID).emailAddress))
				{
					// The user's answer is checked first, so the setup screen opens only when they
					// say Yes and also have Suppliers_Setup rights. Without those rights a Yes
					// does nothing and gives no message.
					if (MessageBox.Show("There is no email address recorded on this Supplier would you like to add one now?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes && SdlCache.ActiveUserMayExecute(appFunction.Suppliers_Setup) == true)
					{
						FennolioTablesSetup lFennolioTablesSetup = new FennolioTablesSetup(FennolioTablesSetup.tableType.Suppliers);
						lFennolioTablesSetup.ShowDialog(this);
					}
				}
			}
            // Differs from the Print call only in the second argument, true here and false there.
            new PurchaseOrderWordClass(lOrderNum, true, false);
        }

		#endregion BUTTONS

		#region Complete and 	Cancel Order
		/// <summary>
		/// No status check is made here, so the Enabled state set by enableButtons is the only
		/// thing that keeps status 3 orders out.
		/// </summary>
		private void RecievedBtn_Click(object sender, EventArgs e)
		{
			if (PurchaseOrderListView.FocusedItem == null)
				return;

			string lOrderNum = PurchaseOrderListView.FocusedItem.Tag.ToString();
			if (string.IsNullOrEmpty(lOrderNum))
			{
                // Only the receive action reports an empty order number; the other actions return
                // without a message.
                MessageBox.Show("No Order Number!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// The fourth and sixth flags are set, a combination no other button uses.
			PurchaseOrder purchaseOrder = new PurchaseOrder(lOrderNum, false, false, true, false, true, null);
			purchaseOrder.ShowDialog();
			loadOrders();
		}

		private void CancelOrderBtn_Click(object sender, EventArgs e)
		{
			if (PurchaseOrderListView.FocusedItem == null)
				return;
			string lOrderNum = PurchaseOrderListView.FocusedItem.Tag.ToString();
			if (string.IsNullOrEmpty(lOrderNum))
				return;

			// Status comes from the CompletedIndicator column: 3 returns silently, 2 is refused as
			// already completed, 1 asks for an extra warning before the normal confirmation. -1,
			// meaning no header row was found, falls through to the confirmation like any open
			// order.
			int lStatus = getOrderIndicator(lOrderNum);

			if(lStatus == 3)
				return;
			else if (lStatus == 2)
			{
				MessageBox.Show(this, "This order has already been Completed and cannot be cancelled.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			else if (lStatus == 1)
			{
				if (MessageBox.Show(this, "This order was partially delivered.\n\nOnce deleted it can not be reversed.", "Lordalia", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
					return;
			}

			if (MessageBox.Show(this, "Are you sure you want to cancel order '" + lOrderNum + "' ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				return;

			// The server call receives the active user's ID with the order number; loadOrders then
			// rebuilds the list under the current filter.
			SdlDB.DBServer.CancelPurchaseOrder(lOrderNum, SdlCache.ActiveUserID);
			loadOrders();
		}

		#endregion Complete and Cancel Order

		#region LoadData

		/// <summary>
		/// Called only from the constructor. Neither Reset nor the Suppliers setup screen calls it
		/// again, so suppliers added in that screen appear here only after the form is reopened.
		/// </summary>
		private void loadSuppliers()
		{
			// BeginUpdate and EndUpdate keep the combo from redrawing after each item is added.
			SuppliersComboBox.BeginUpdate();
			SuppliersComboBox.Items.Clear();
			// The "< ALL >" entry carries ID -1 as the no-filter value. SuppliersComboBox has
			// Sorted = true, so index 0 is whichever item sorts first; it is not certain to be
			// this entry.
			SuppliersComboBox.Items.Add(new SdlCache.ComboStruct { mID = -1, mDesc = "< ALL >" });
			// Account type 11 gives the supplier accounts. The active venue account is added as
			// well, so orders raised against the venue itself can be filtered.
			foreach (var item in SdlCache.Accounts.Where(a => a.mIsActive && (a.mAccountTypeID == (int)BelraBex.Enums.AccountTypeConsts.Supplier || a.mAccountID == SdlCache.ActiveVenueAccountID)))
			{
				SuppliersComboBox.Items.Add(new SdlCache.ComboStruct { mID = item.mAccountID, mDesc = item.mName });
			}
			SuppliersComboBox.EndUpdate();
			// Setting the index raises SelectedIndexChanged. During the constructor, mIgnoreEvents
			// is true at this point, so no load happens yet.
			SuppliersComboBox.SelectedIndex = 0;
		}

		#endregion LoadData

		#region Close Button
		private void CloseBtn_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion Close Button

		#region Sorting

		private void PurchaseOrderListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Every column is sorted as a string, so amounts and dates are ordered as text: "100"
			// sorts before "20".
			FennolioListViewSorterClass.dataType lDataType = FennolioListViewSorterClass.dataType.ciString;
			SharedUtils.FennolioListViewSorterClass.SortListView(sender, e.Column, lDataType);
		}
		#endregion Sorting

		#region ClickEvents
		private void PurchaseOrderListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// With MultiSelect off, FocusedItem can still be set after the selection is cleared,
			// so the buttons follow focus rather than selection.
			enableButtons(PurchaseOrderListView.FocusedItem != null);
		}
		#endregion ClickEvents

		#region Other
		/// <summary>
		/// Called only from the list's selection handler. Every action button except New starts
		/// disabled in InitializeComponent, so none of them is usable until a row gets focus.
		/// </summary>
		private void enableButtons(bool pEnable)
		{
            EmailBtn.Enabled = CopyBtn.Enabled = PrintBtn.Enabled = ViewBtn.Enabled = pEnable;

            // In the Cancelled view, cancel and receive are always disabled, whatever the stored
            // status of the order.
            if (PurchaseOrderListView.FocusedItem != null && !CancelledRadioBtn.Checked)
			{
				// This runs one database query on every selection change. CancelOrderBtn is turned
				// off only for status 2 and RecievedBtn only for status 3, so an unknown status
				// (-1) leaves both enabled.
				int lStatus = getOrderIndicator(PurchaseOrderListView.FocusedItem.Tag.ToString());

				CancelOrderBtn.Enabled = (lStatus != 2);
				RecievedBtn.Enabled = (lStatus != 3);
			}
			else
			{
				CancelOrderBtn.Enabled = RecievedBtn.Enabled = false;
			}
        }
		/// <summary>
		/// Returns the CompletedIndicator of the order's header row, or -1 when the number is empty
		/// or no row matches. Both CancelOrderBtn_Click and enableButtons read 2 and 3 from this
		/// one value, so any change to the column's meaning affects both.
		/// </summary>
		private int getOrderIndicator(string pOrderNumber)
		{
			int lOrderIndicator = -1;
			if (!String.IsNullOrEmpty(pOrderNumber))
			{
				string lSvrCmd = "SELECT CompletedIndicator FROM SdlPurchaseOrderHeader WHERE OrderNumber=" + SdlDB.SQLString(pOrderNumber, false);
				DataTable lDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSvrCmd));
				if (lDataTable.Rows.Count > 0)
				{
					// Only the first matching row is read, and the break ends the loop straight
					// after it. An empty or null order number skips the query and returns -1.
					foreach (DataRow drDBRow in lDataTable.Rows)
					{
						lOrderIndicator = SdlDB.SQLGetId(drDBRow[0]);
						break;
					}
				}
			}
			return lOrderIndicator;
		}

		#endregion Other

		#region Filters

		/// <summary>
		/// The radio buttons share FilterGroupBox, so switching between them clears one and checks
		/// the other. Each raises CheckedChanged, so with mIgnoreEvents false one switch calls
		/// loadOrders twice.
		/// </summary>
		private void OutstandingRadioBtn_CheckedChanged(object sender, EventArgs e)
		{
			if (!mIgnoreEvents)
				loadOrders();
		}

		private void CancelledRadioBtn_CheckedChanged(object sender, EventArgs e)
		{
			if (!mIgnoreEvents)
				loadOrders();
		}

		private void SuppliersComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!mIgnoreEvents)
				loadOrders();
		}

		private void SuppliersBtn_Click(object sender, EventArgs e)
		{
			if (SdlCache.ActiveUserMayExecute(appFunction.Suppliers_Setup))
			{
				FennolioTablesSetup lTablesSetup = new FennolioTablesSetup(FennolioTablesSetup.tableType.Suppliers);
				// Nothing is reloaded after the setup screen closes, neither the supplier combo
				// nor the order list.
				lTablesSetup.ShowDialog(this);
				
			}
			else
			{
				// When the user lacks rights, the button is disabled only after they first click
				// it.
				SuppliersBtn.Enabled = false;
			}
		}
		#endregion Filter Radio Buttons

		#region Initialize Component

		/// <summary>
		/// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button RefreshBtn;
		private System.Windows.Forms.Button CopyBtn;
		private System.Windows.Forms.GroupBox FilterGroupBox;
		private System.Windows.Forms.Button ViewBtn;
		private System.Windows.Forms.Button NewBtn;
		private System.Windows.Forms.ColumnHeader hdrDelivaryDateTime;
		private System.Windows.Forms.ColumnHeader hdrAmount;
		private System.Windows.Forms.ColumnHeader hdrContactDetails;
		private System.Windows.Forms.ColumnHeader hdrSupplierName;
		private System.Windows.Forms.ColumnHeader hdrCaptureDateTime;
		private System.Windows.Forms.ColumnHeader hdrOrderNumber;
		/// <summary>
		/// Columns appear in AddRange order: order number, capture date, supplier, contact, amount,
		/// delivery date, employee. e.Column in the sort handler counts from 0 in that order.
		/// </summary>
		private System.Windows.Forms.ListView PurchaseOrderListView;
		private System.Windows.Forms.ColumnHeader hdrEmployee;
		private System.Windows.Forms.RadioButton CancelledRadioBtn;
		private System.Windows.Forms.ComboBox SuppliersComboBox;
		private System.Windows.Forms.Label suppliersComboBoxLabel;
		private System.Windows.Forms.Button RecievedBtn;
		private System.Windows.Forms.Button CloseBtn;
		private System.Windows.Forms.Button CancelOrderBtn;
		private System.Windows.Forms.Button PrintBtn;
		private System.Windows.Forms.Button EmailBtn;
		private System.Windows.Forms.RadioButton OutstandingRadioBtn;
		private System.Windows.Forms.Button SuppliersBtn;
		private System.Windows.Forms.GroupBox groupBoxKey;
		private System.Windows.Forms.Label labelBlack;
		private System.Windows.Forms.Label labelGreen;
		private System.Windows.Forms.Label labelPartialOrder;
		private System.Windows.Forms.Label labelOrange;
		private System.Windows.Forms.Label labelCompleteOrder;
		private System.Windows.Forms.Label labelFullOutstanding;

		/// <summary>
		/// Disposes the designer container when it exists, then lets the base form dispose the
		/// child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// OutstandingRadioBtn.Checked is set before its CheckedChanged handler is attached, so
		/// that assignment cannot call loadOrders while mIgnoreEvents is still false.
		/// SuppliersComboBox uses DropDownList, so the user can only pick from the loaded
		/// suppliers. The list has MultiSelect off and FullRowSelect on. The key labels use
		/// matching fore and back colours so they show as solid swatches beside their captions. The
		/// form's minimum and maximum sizes are equal, which fixes its size.
		/// </summary>
		private void InitializeComponent()
		{
            this.RefreshBtn = new System.Windows.Forms.Button();
            this.CopyBtn = new System.Windows.Forms.Button();
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            this.OutstandingRadioBtn = new System.Windows.Forms.RadioButton();
            this.CancelledRadioBtn = new System.Windows.Forms.RadioButton();
            this.SuppliersComboBox = new System.Windows.Forms.ComboBox();
            this.suppliersComboBoxLabel = new System.Windows.Forms.Label();
            this.ViewBtn = new System.Windows.Forms.Button();
            this.NewBtn = new System.Windows.Forms.Button();
            this.hdrDelivaryDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrAmount = new System.Windows.Forms.ColumnHeader();
            this.hdrContactDetails = new System.Windows.Forms.ColumnHeader();
            this.hdrSupplierName = new System.Windows.Forms.ColumnHeader();
            this.hdrCaptureDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrOrderNumber = new System.Windows.Forms.ColumnHeader();
            this.PurchaseOrderListView = new System.Windows.Forms.ListView();
            this.hdrEmployee = new System.Windows.Forms.ColumnHeader();
            this.RecievedBtn = new System.Windows.Forms.Button();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.CancelOrderBtn = new System.Windows.Forms.Button();
            this.PrintBtn = new System.Windows.Forms.Button();
            this.EmailBtn = new System.Windows.Forms.Button();
            this.SuppliersBtn = new System.Windows.Forms.Button();
            this.groupBoxKey = new System.Windows.Forms.GroupBox();
            this.labelBlack = new System.Windows.Forms.Label();
            this.labelGreen = new System.Windows.Forms.Label();
            this.labelPartialOrder = new System.Windows.Forms.Label();
            this.labelOrange = new System.Windows.Forms.Label();
            this.labelCompleteOrder = new System.Windows.Forms.Label();
            this.labelFullOutstanding = new System.Windows.Forms.Label();
            this.FilterGroupBox.SuspendLayout();
            this.groupBoxKey.SuspendLayout();
            this.SuspendLayout();
            // 
            // RefreshBtn
            // 
            this.RefreshBtn.Location = new System.Drawing.Point(242, 47);
            this.RefreshBtn.Name = "RefreshBtn";
            this.RefreshBtn.Size = new System.Drawing.Size(80, 25);
            this.RefreshBtn.TabIndex = 33;
            this.RefreshBtn.Text = "Reset";
            this.RefreshBtn.UseVisualStyleBackColor = true;
            this.RefreshBtn.Click += new System.EventHandler(this.RefreshBtn_Click);
            // 
            // CopyBtn
            // 
            this.CopyBtn.Enabled = false;
            this.CopyBtn.Location = new System.Drawing.Point(113, 525);
            this.CopyBtn.Name = "CopyBtn";
            this.CopyBtn.Size = new System.Drawing.Size(79, 25);
            this.CopyBtn.TabIndex = 32;
            this.CopyBtn.Text = "Copy";
            this.CopyBtn.UseVisualStyleBackColor = true;
            this.CopyBtn.Click += new System.EventHandler(this.CopyBtn_Click);
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.Controls.Add(this.OutstandingRadioBtn);
            this.FilterGroupBox.Controls.Add(this.CancelledRadioBtn);
            this.FilterGroupBox.Controls.Add(this.SuppliersComboBox);
            this.FilterGroupBox.Controls.Add(this.suppliersComboBoxLabel);
            this.FilterGroupBox.Controls.Add(this.RefreshBtn);
            this.FilterGroupBox.Location = new System.Drawing.Point(282, 491);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Size = new System.Drawing.Size(330, 88);
            this.FilterGroupBox.TabIndex = 30;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Filter";
            // 
            // OutstandingRadioBtn
            // 
            this.OutstandingRadioBtn.AutoSize = true;
            this.OutstandingRadioBtn.Checked = true;
            this.OutstandingRadioBtn.Location = new System.Drawing.Point(76, 51);
            this.OutstandingRadioBtn.Name = "OutstandingRadioBtn";
            this.OutstandingRadioBtn.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.OutstandingRadioBtn.Size = new System.Drawing.Size(82, 17);
            this.OutstandingRadioBtn.TabIndex = 42;
            this.OutstandingRadioBtn.TabStop = true;
            this.OutstandingRadioBtn.Text = "Outstanding";
            this.OutstandingRadioBtn.UseVisualStyleBackColor = true;
            this.OutstandingRadioBtn.CheckedChanged += new System.EventHandler(this.OutstandingRadioBtn_CheckedChanged);
            // 
            // CancelledRadioBtn
            // 
            this.CancelledRadioBtn.AutoSize = true;
            this.CancelledRadioBtn.ForeColor = System.Drawing.Color.Black;
            this.CancelledRadioBtn.Location = new System.Drawing.Point(164, 51);
            this.CancelledRadioBtn.Name = "CancelledRadioBtn";
            this.CancelledRadioBtn.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.CancelledRadioBtn.Size = new System.Drawing.Size(72, 17);
            this.CancelledRadioBtn.TabIndex = 41;
            this.CancelledRadioBtn.Text = "Cancelled";
            this.CancelledRadioBtn.UseVisualStyleBackColor = true;
            this.CancelledRadioBtn.CheckedChanged += new System.EventHandler(this.CancelledRadioBtn_CheckedChanged);
            // 
            // SuppliersComboBox
            // 
            this.SuppliersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SuppliersComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.SuppliersComboBox.FormattingEnabled = true;
            this.SuppliersComboBox.Location = new System.Drawing.Point(76, 21);
            this.SuppliersComboBox.Name = "SuppliersComboBox";
            this.SuppliersComboBox.Size = new System.Drawing.Size(245, 21);
            this.SuppliersComboBox.Sorted = true;
            this.SuppliersComboBox.TabIndex = 38;
            this.SuppliersComboBox.SelectedIndexChanged += new System.EventHandler(this.SuppliersComboBox_SelectedIndexChanged);
            // 
            // suppliersComboBoxLabel
            // 
            this.suppliersComboBoxLabel.AutoSize = true;
            this.suppliersComboBoxLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.suppliersComboBoxLabel.Location = new System.Drawing.Point(6, 22);
            this.suppliersComboBoxLabel.Name = "suppliersComboBoxLabel";
            this.suppliersComboBoxLabel.Size = new System.Drawing.Size(64, 16);
            this.suppliersComboBoxLabel.TabIndex = 39;
            this.suppliersComboBoxLabel.Text = "Supplier: ";
            // 
            // ViewBtn
            // 
            this.ViewBtn.Enabled = false;
            this.ViewBtn.Location = new System.Drawing.Point(113, 496);
            this.ViewBtn.Name = "ViewBtn";
            this.ViewBtn.Size = new System.Drawing.Size(79, 24);
            this.ViewBtn.TabIndex = 29;
            this.ViewBtn.Text = "View";
            this.ViewBtn.UseVisualStyleBackColor = true;
            this.ViewBtn.Click += new System.EventHandler(this.ViewBtn_Click);
            // 
            // NewBtn
            // 
            this.NewBtn.Location = new System.Drawing.Point(13, 496);
            this.NewBtn.Name = "NewBtn";
            this.NewBtn.Size = new System.Drawing.Size(80, 25);
            this.NewBtn.TabIndex = 27;
            this.NewBtn.Text = "New";
            this.NewBtn.UseVisualStyleBackColor = true;
            this.NewBtn.Click += new System.EventHandler(this.NewBtn_Click);
            // 
            // hdrDelivaryDateTime
            // 
            this.hdrDelivaryDateTime.Text = "Delivery Date & Time";
            this.hdrDelivaryDateTime.Width = 139;
            // 
            // hdrAmount
            // 
            this.hdrAmount.Text = "Amount";
            this.hdrAmount.Width = 88;
            // 
            // hdrContactDetails
            // 
            this.hdrContactDetails.Text = "Contact Name/Tel #";
            this.hdrContactDetails.Width = 127;
            // 
            // hdrSupplierName
            // 
            this.hdrSupplierName.Text = "Supplier Name";
            this.hdrSupplierName.Width = 118;
            // 
            // hdrCaptureDateTime
            // 
            this.hdrCaptureDateTime.Text = "Capture Date & Time";
            this.hdrCaptureDateTime.Width = 116;
            // 
            // hdrOrderNumber
            // 
            this.hdrOrderNumber.Text = "Order #";
            this.hdrOrderNumber.Width = 93;
            // 
            // PurchaseOrderListView
            // 
            this.PurchaseOrderListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrOrderNumber,
            this.hdrCaptureDateTime,
            this.hdrSupplierName,
            this.hdrContactDetails,
            this.hdrAmount,
            this.hdrDelivaryDateTime,
            this.hdrEmployee});
            this.PurchaseOrderListView.FullRowSelect = true;
            this.PurchaseOrderListView.GridLines = true;
            this.PurchaseOrderListView.HideSelection = false;
            this.PurchaseOrderListView.Location = new System.Drawing.Point(12, 12);
            this.PurchaseOrderListView.MultiSelect = false;
            this.PurchaseOrderListView.Name = "PurchaseOrderListView";
            this.PurchaseOrderListView.Size = new System.Drawing.Size(807, 470);
            this.PurchaseOrderListView.TabIndex = 26;
            this.PurchaseOrderListView.UseCompatibleStateImageBehavior = false;
            this.PurchaseOrderListView.View = System.Windows.Forms.View.Details;
            this.PurchaseOrderListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.PurchaseOrderListView_ColumnClick);
            this.PurchaseOrderListView.SelectedIndexChanged += new System.EventHandler(this.PurchaseOrderListView_SelectedIndexChanged);
            this.PurchaseOrderListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PurchaseOrderListView_MouseDoubleClick);
            // 
            // hdrEmployee
            // 
            this.hdrEmployee.Text = "Employee";
            this.hdrEmployee.Width = 122;
            // 
            // RecievedBtn
            // 
            this.RecievedBtn.Enabled = false;
            this.RecievedBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RecievedBtn.ForeColor = System.Drawing.Color.ForestGreen;
            this.RecievedBtn.Location = new System.Drawing.Point(739, 493);
            this.RecievedBtn.Name = "RecievedBtn";
            this.RecievedBtn.Size = new System.Drawing.Size(78, 25);
            this.RecievedBtn.TabIndex = 34;
            this.RecievedBtn.Text = "Receive";
            this.RecievedBtn.UseVisualStyleBackColor = true;
            this.RecievedBtn.Click += new System.EventHandler(this.RecievedBtn_Click);
            // 
            // CloseBtn
            // 
            this.CloseBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseBtn.Location = new System.Drawing.Point(739, 555);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(80, 24);
            this.CloseBtn.TabIndex = 35;
            this.CloseBtn.Text = "Close";
            this.CloseBtn.UseVisualStyleBackColor = true;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // CancelOrderBtn
            // 
            this.CancelOrderBtn.Enabled = false;
            this.CancelOrderBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CancelOrderBtn.ForeColor = System.Drawing.Color.Red;
            this.CancelOrderBtn.Location = new System.Drawing.Point(739, 524);
            this.CancelOrderBtn.Name = "CancelOrderBtn";
            this.CancelOrderBtn.Size = new System.Drawing.Size(80, 25);
            this.CancelOrderBtn.TabIndex = 36;
            this.CancelOrderBtn.Text = "Cancel";
            this.CancelOrderBtn.UseVisualStyleBackColor = true;
            this.CancelOrderBtn.Click += new System.EventHandler(this.CancelOrderBtn_Click);
            // 
            // PrintBtn
            // 
            this.PrintBtn.Enabled = false;
            this.PrintBtn.Location = new System.Drawing.Point(198, 496);
            this.PrintBtn.Name = "PrintBtn";
            this.PrintBtn.Size = new System.Drawing.Size(78, 24);
            this.PrintBtn.TabIndex = 37;
            this.PrintBtn.Text = "Print";
            this.PrintBtn.UseVisualStyleBackColor = true;
            this.PrintBtn.Click += new System.EventHandler(this.PrintBtn_Click);
            // 
            // EmailBtn
            // 
            this.EmailBtn.Enabled = false;
            this.EmailBtn.Location = new System.Drawing.Point(198, 526);
            this.EmailBtn.Name = "EmailBtn";
            this.EmailBtn.Size = new System.Drawing.Size(78, 24);
            this.EmailBtn.TabIndex = 38;
            this.EmailBtn.Text = "Email";
            this.EmailBtn.UseVisualStyleBackColor = true;
            this.EmailBtn.Click += new System.EventHandler(this.EmailBtn_Click);
            // 
            // SuppliersBtn
            // 
            this.SuppliersBtn.Location = new System.Drawing.Point(113, 554);
            this.SuppliersBtn.Name = "SuppliersBtn";
            this.SuppliersBtn.Size = new System.Drawing.Size(163, 25);
            this.SuppliersBtn.TabIndex = 39;
            this.SuppliersBtn.Text = "Suppliers";
            this.SuppliersBtn.UseVisualStyleBackColor = true;
            this.SuppliersBtn.Click += new System.EventHandler(this.SuppliersBtn_Click);
            // 
            // groupBoxKey
            // 
            this.groupBoxKey.Controls.Add(this.labelBlack);
            this.groupBoxKey.Controls.Add(this.labelGreen);
            this.groupBoxKey.Controls.Add(this.labelPartialOrder);
            this.groupBoxKey.Controls.Add(this.labelOrange);
            this.groupBoxKey.Controls.Add(this.labelCompleteOrder);
            this.groupBoxKey.Controls.Add(this.labelFullOutstanding);
            this.groupBoxKey.Location = new System.Drawing.Point(619, 491);
            this.groupBoxKey.Name = "groupBoxKey";
            this.groupBoxKey.Size = new System.Drawing.Size(114, 88);
            this.groupBoxKey.TabIndex = 40;
            this.groupBoxKey.TabStop = false;
            // 
            // labelBlack
            // 
            this.labelBlack.AutoSize = true;
            this.labelBlack.BackColor = System.Drawing.Color.Black;
            this.labelBlack.ForeColor = System.Drawing.Color.Black;
            this.labelBlack.Location = new System.Drawing.Point(7, 58);
            this.labelBlack.Name = "labelBlack";
            this.labelBlack.Size = new System.Drawing.Size(13, 13);
            this.labelBlack.TabIndex = 4;
            this.labelBlack.Text = "  ";
            // 
            // labelGreen
            // 
            this.labelGreen.AutoSize = true;
            this.labelGreen.BackColor = System.Drawing.Color.ForestGreen;
            this.labelGreen.ForeColor = System.Drawing.Color.ForestGreen;
            this.labelGreen.Location = new System.Drawing.Point(7, 36);
            this.labelGreen.Name = "labelGreen";
            this.labelGreen.Size = new System.Drawing.Size(13, 13);
            this.labelGreen.TabIndex = 2;
            this.labelGreen.Text = "  ";
            // 
            // labelPartialOrder
            // 
            this.labelPartialOrder.AutoSize = true;
            this.labelPartialOrder.Location = new System.Drawing.Point(19, 15);
            this.labelPartialOrder.Name = "labelPartialOrder";
            this.labelPartialOrder.Size = new System.Drawing.Size(71, 13);
            this.labelPartialOrder.TabIndex = 1;
            this.labelPartialOrder.Text = "- Partial Order";
            // 
            // labelOrange
            // 
            this.labelOrange.AutoSize = true;
            this.labelOrange.BackColor = System.Drawing.Color.Orange;
            this.labelOrange.ForeColor = System.Drawing.Color.Orange;
            this.labelOrange.Location = new System.Drawing.Point(7, 15);
            this.labelOrange.Name = "labelOrange";
            this.labelOrange.Size = new System.Drawing.Size(13, 13);
            this.labelOrange.TabIndex = 0;
            this.labelOrange.Text = "  ";
            // 
            // labelCompleteOrder
            // 
            this.labelCompleteOrder.AutoSize = true;
            this.labelCompleteOrder.Location = new System.Drawing.Point(19, 36);
            this.labelCompleteOrder.Name = "labelCompleteOrder";
            this.labelCompleteOrder.Size = new System.Drawing.Size(86, 13);
            this.labelCompleteOrder.TabIndex = 3;
            this.labelCompleteOrder.Text = "- Complete Order";
            // 
            // labelFullOutstanding
            // 
            this.labelFullOutstanding.AutoSize = true;
            this.labelFullOutstanding.Location = new System.Drawing.Point(19, 58);
            this.labelFullOutstanding.Name = "labelFullOutstanding";
            this.labelFullOutstanding.Size = new System.Drawing.Size(89, 13);
            this.labelFullOutstanding.TabIndex = 5;
            this.labelFullOutstanding.Text = "- Full Outstanding";
            // 
            // PurchasedOrders
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(829, 591);
            this.Controls.Add(this.groupBoxKey);
            this.Controls.Add(this.SuppliersBtn);
            this.Controls.Add(this.EmailBtn);
            this.Controls.Add(this.PrintBtn);
            this.Controls.Add(this.CancelOrderBtn);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.RecievedBtn);
            this.Controls.Add(this.CopyBtn);
            this.Controls.Add(this.FilterGroupBox);
            this.Controls.Add(this.ViewBtn);
            this.Controls.Add(this.NewBtn);
            this.Controls.Add(this.PurchaseOrderListView);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(837, 622);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(837, 622);
            this.Name = "PurchasedOrders";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Purchased Orders";
            this.FilterGroupBox.ResumeLayout(false);
            this.FilterGroupBox.PerformLayout();
            this.groupBoxKey.ResumeLayout(false);
            this.groupBoxKey.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Initialize Component
    }
}
