/*
 * Finds stock-variance transactions that have no cost price, lets the user enter a cost per
 * product, and books the result as goods received or stock loss. The constructor runs
 * FixButtonClick, which calls loadFix and then switches the form to FixListView. loadFix first
 * cancels stock-issue transactions, voiding their invoices first, and then lists unpriced variance
 * totals per product. Cells are edited through one floating text box: MouseDown records the row
 * and point, MouseClick positions the box, and Enter or losing focus writes it back. A second path
 * (loadData, packListView, CorrectButton_Click) recalculates each product's balance and posts
 * corrections for the products whose figures do not agree.
 */
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public class SuhVerifyStock : FormTemplate
    {
        /// <summary>
        /// Products whose recalculated balance differs from the stored balance. loadData appends to
        /// it and packListView reads it. CorrectButton_Click clears it before reloading, so rows
        /// from an earlier run do not pile up.
        /// </summary>
        private List<StockVerifyDetails> mOutdatedProductsDetails = new List<StockVerifyDetails>();
        /// <summary>
        /// Row under the pointer at the last MouseDown. The edit box writes its text into this row,
        /// so MouseDown must run before MouseClick. It is null after a click on empty space, but
        /// MouseClick then finds no sub-item at the same point and stops.
        /// </summary>
        private ListViewItem mLI;
        /// <summary>
        /// MouseDown coordinates that MouseClick reuses for its hit test, so both handlers resolve
        /// the same cell.
        /// </summary>
        private int mItemSelectedX;
        private int mItemSelectedY;
        /// <summary>
        /// Column index of the cell being edited. The commit handlers write to this column, and the
        /// TextChanged filter checks it against the New Cost Price columns.
        /// </summary>
        private int subItemSelected;
        private string subItemText;
        private IContainer components;
        private ListView ProductsListView;
        private ColumnHeader hdrProductName;
        private ColumnHeader hdrMeasurement;
        private ColumnHeader hdrSalesPrice;
        private ColumnHeader hdrLastCostPrice;
        private ColumnHeader hdrStockOnHand;
        private ColumnHeader hdrGRV;
        private ColumnHeader hdrVariance;
        private ColumnHeader hdrNewCostPrice;
        private Button CloseButton;
        private Button CorrectButton;
        private ColumnHeader hdrStockLoss;
        private ColumnHeader hdrSales;
        private ColumnHeader hdrReversed;
        private ColumnHeader hdrIssued;
        /// <summary>
        /// One text box is shared by both list views as the in-place cell editor. It is positioned
        /// and shown per click and hidden after each commit.
        /// </summary>
        private TextBox CostPriceTextBox;
        private Button FixButton;
        private Button UpdateCostButton;
        private ListView FixListView;
        private ColumnHeader hdrNameFix;
        private ColumnHeader hdrSalesFix;
        private ColumnHeader hdrCostPriceFix;
        private ColumnHeader hdrNewCostPriceFix;
        private ColumnHeader hdrRecordedCost;
        private Button CopyCostPriceButton;
        private ColumnHeader hdrStockTakeVariance;
        private ColumnHeader hdrQuantity;
        private ColumnHeader hdrAmount;

        /// <summary>
        /// Opens straight into the fix view, so loadFix's database work, including its
        /// cancellations, runs while the form is being constructed.
        /// </summary>
        public SuhVerifyStock()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because FixButtonClick fills FixListView and
            // toggles controls that only exist after that call.
            this.FixButtonClick();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Copies Last Cost Price into New Cost Price on every row whose last cost is not zero.
        /// Rows with a zero last cost stay blank, so UpdateCostButton_Click will still ask for
        /// them. loadFix writes the last cost as "0.00" text, so Convert.ToDecimal can parse it.
        /// </summary>
        private void CopyCostPriceButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.FixListView.Items)
            {
                if (Convert.ToDecimal(item.SubItems[this.hdrCostPriceFix.Index].Text) != 0M)
                {
                    item.SubItems[this.hdrNewCostPriceFix.Index].Text = item.SubItems[this.hdrCostPriceFix.Index].Text;
                }
            }
        }

        /// <summary>
        /// Checks all rows first and stops at the first blank New Cost Price. That row is selected
        /// and nothing is written to the database until every row has a value.
        /// </summary>
        private void CorrectButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.ProductsListView.Items)
            {
                if (string.IsNullOrEmpty(item.SubItems[this.hdrNewCostPrice.Index].Text))
                {
                    MessageBox.Show(this, "Please fill in a cost price !", "Verify Stock", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.ProductsListView.Select();
                    item.Selected = true;
                    return;
                }
            }
            // ID starts at 1 and keeps that value when no earlier order with this prefix exists.
            // The header and every detail line built in this call share the same number.
            Cursor.Current = Cursors.WaitCursor;
            List<DetailsStruct> items = new List<DetailsStruct>();
            double subTotal = 0.0;
            int ID = 1;
            string orderNumber = "SEMPER VERIFY STOCK";
            foreach (ListViewItem productItem in this.ProductsListView.Items)
            {
                decimal balanceDiff;
                decimal costPrice;
                int productID;
                // If the variance or cost text fails to parse, or the Tag is not an int, the row
                // is skipped with no database change and no message.
                try
                {
                    balanceDiff = Convert.ToDecimal(productItem.SubItems[this.hdrVariance.Index].Text);
                    costPrice = Convert.ToDecimal(productItem.SubItems[this.hdrNewCostPrice.Index].Text);
                    productID = (int)productItem.Tag;
                }
                catch
                {
                    continue;
                }
                // Prices this product's unpriced, uncancelled transactions whose comment starts
                // with 'Stock Variance', matched on ProductID. UpdateCostButton_Click instead
                // matches Stock_ProductID with the exact comment and the venue account.
                string updateSql = "UPDATE SdTransactions SET CostPrice=" + costPrice.ToString() + " WHERE ProductID=" + SdlDB.SQLSetIdStr(productID) + " AND COMMENTS LIKE 'Stock Variance%' AND (CostPrice IS NULL OR CostPrice=0) AND Cancel_TransactionID IS NULL";
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(updateSql));
                // A positive variance becomes a goods-received line. Zero or a negative variance
                // goes to SaveStockLoss with the sign flipped: a variance of -3 records a loss of
                // 3, and 0 records a loss of 0.
                if (balanceDiff > 0M)
                {
                    SdhProduct product = SdlCache.GetProduct(productID);
                    int measurementTypeID = 0;
                    decimal multiplier = 1M;
                    // Takes the newest order by DateTimeReceived and adds one to its numeric
                    // suffix: "SEMPER VERIFY STOCK7" gives ID 8. Convert.ToInt32 throws if the
                    // suffix is not a whole number. The header is saved only after the loop, so
                    // every row in one click reads the same last order.
                    string lastOrderSql = "SELECT TOP 1 OrderNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber LIKE '" + orderNumber + "%' ORDER BY DateTimeReceived DESC";
                    foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lastOrderSql)).Rows)
                    {
                        ID = Convert.ToInt32(SdlDB.SQLGetString(row[0]).Replace("SEMPER VERIFY STOCK", "")) + 1;
                    }
                    // Picks the multiplier that turns the variance into base units. Bulk volume
                    // uses ×1000 and bulk weight uses ×1,000,000, both with measurement ID 0.
                    // Non-bulk products use the volume or weight entry whose amount equals
                    // SalesQuantity, as both ID and multiplier. With no match, or another
                    // measurement type, the ID stays 0 and the multiplier stays 1.
                    switch (SdlCache.GetProductMeasurementType(productID))
                    {
                        case MeasurementTypes.Volume:
                            if (product.IsBulkProduct)
                            {
                                measurementTypeID = 0;
                                multiplier = 1000M;
                            }
                            else
                            {
                                foreach (ProductVolume volume in SdlCache.ProductVolumes)
                                {
                                    if (product.SalesQuantity == volume.AmountInML)
                                    {
                                        measurementTypeID = volume.VolumeID;
                                        multiplier = volume.AmountInML;
                                        break;
                                    }
                                }
                            }
                            break;

                        case MeasurementTypes.Weight:
                            if (product.IsBulkProduct)
                            {
                                measurementTypeID = 0;
                                multiplier = 1000000M;
                            }
                            else
                            {
                                foreach (ProductWeight weight in SdlCache.ProductWeights)
                                {
                                    if (product.SalesQuantity == weight.AmountInMG)
                                    {
                                        measurementTypeID = weight.WeightID;
                                        multiplier = weight.AmountInMG;
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                    // TotalUnits is truncated to an int, while TotalGoodsOnHand keeps the
                    // decimals. A variance of 2.5 with multiplier 750 gives 1875 for both. A
                    // variance of 0.0015 with multiplier 1000 gives 1.5 goods on hand but 1 unit.
                    DetailsStruct details = new DetailsStruct
                    {
                        OrderNumber = orderNumber + ID.ToString(),
                        ProductID = productID,
                        TaxPercentage = SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage,
                        TotalUnits = (int)(balanceDiff * multiplier),
                        TotalGoodsOnHand = balanceDiff * multiplier,
                        UnitPrice = costPrice,
                        MeasurementID = measurementTypeID,
                        UnitsReceived = balanceDiff
                    };
                    // Subtotal before tax: a cost of 12.50 on a variance of 4 adds 50.
                    subTotal += Convert.ToDouble(costPrice * balanceDiff);
                    items.Add(details);
                }
                else
                {
                    SdlDB.DBServer.SaveStockLoss(-1, productID, -1, -1, -1, balanceDiff * -1M, "Stock Verify");
                }
            }
            // A header is written only when at least one positive variance produced a line.
            // Loss-only runs create no order.
            if (items.Count > 0)
            {
                BelraBex.GoodsReceived.GoodsReceivedHeader header = SdlDB.DBServer.LoadGoodsReceivedHeader();
                header.DeliveryTaxAmount = header.DeliveryCost = 0M;
                header.InvoiceInclTax = false;
                header.DeliveryIncludeTax = header.DiscountInclTax = true;
                header.OrderNumber = orderNumber + ID.ToString();
                // Uses the first active storage area. With none, FirstOrDefault yields null and
                // reading AreaID throws before anything is saved.
                header.StorageAreaID = (from S in SdlCache.StorageAreas
                                        where S.IsActive
                                        select S).FirstOrDefault<StorageArea>().AreaID;
                header.SupplierDiscount = 0.0;
                // The supplier on this order is the active venue's own account, using that
                // account's default contact.
                header.Supplier = new GarletorAccount { accountID = SdlCache.ActiveVenueAccountID, defaultContactID = SdlDB.DBServer.LoadAccount(SdlCache.ActiveVenueAccountID).defaultContactID };
                header.VenueAccountNumber = "Venue Account";
                header.TaxPercentage = SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage;
                header.UserID = SdlCache.ActiveUserID;
                // The header is saved before UpdateOrderTotals and the details, which refer to the
                // order by its number.
                SdlDB.DBServer.SaveGoodsReceivedHeader(ref header, "");
                // Tax is applied to the whole subtotal: 50 at 15% gives 7.5 tax and a total of
                // 57.5.
                double taxAmount = subTotal * (header.TaxPercentage / 100.0);
                SdlDB.DBServer.UpdateOrderTotals(orderNumber + ID.ToString(), subTotal + taxAmount, taxAmount);
                SdlDB.DBServer.SaveGoodsReceivedDetails(items);
            }
            Cursor.Current = Cursors.Default;
            // Only when the list had rows: shows the success message, clears the stored
            // mismatches, recalculates them with loadData, and rebuilds the list.
            if (this.ProductsListView.Items.Count > 0)
            {
                MessageBox.Show(this, "Stock updated successfully .", "Verify Stock", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.mOutdatedProductsDetails.Clear();
                this.loadData();
                this.packListView();
            }
        }

        /// <summary>
        /// The filter only acts while a New Cost Price column is being edited in the list that is
        /// currently visible.
        /// </summary>
        private void CostPriceTextBox_TextChanged(object sender, EventArgs e)
        {
            if (((this.subItemSelected == this.hdrNewCostPrice.Index) && this.ProductsListView.Visible) || ((this.subItemSelected == this.hdrNewCostPriceFix.Index) && this.FixListView.Visible))
            {
                if (!FennolioValidateText.validateText(this.CostPriceTextBox.Text, "0-9,."))
                {
                    // The sender is CostPriceTextBox itself, so removing its own text empties the
                    // box. One rejected character discards the whole entry.
                    this.CostPriceTextBox.Text = this.CostPriceTextBox.Text.Replace(((TextBox)sender).Text, "");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter writes the box's text into the recorded row and column, then hides the box. Escape
        /// hides the box without this handler writing anything.
        /// </summary>
        private void editBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.mLI.SubItems[this.subItemSelected].Text = this.CostPriceTextBox.Text;
                this.CostPriceTextBox.Hide();
            }
            if (e.KeyChar == '\x001b')
            {
                this.CostPriceTextBox.Hide();
            }
        }

        private void FixButton_Click(object sender, EventArgs e)
        {
            this.FixButtonClick();
        }

        /// <summary>
        /// Loads the fix data before switching views, and hides the balance list and its button
        /// while showing the fix list, Update and Copy Cost Price.
        /// </summary>
        private void FixButtonClick()
        {
            Cursor.Current = Cursors.WaitCursor;
            this.loadFix();
            this.ProductsListView.Visible = this.CorrectButton.Visible = false;
            this.CopyCostPriceButton.Visible = this.FixListView.Visible = this.UpdateCostButton.Visible = true;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Runs on LostFocus and writes the text back the same way Enter does, with no further
        /// validation.
        /// </summary>
        private void FocusOver(object sender, EventArgs e)
        {
            this.mLI.SubItems[this.subItemSelected].Text = this.CostPriceTextBox.Text;
            this.CostPriceTextBox.Hide();
        }

        /// <summary>
        /// The order in each AddRange sets the column indexes that the hdr*.Index lookups rely on.
        /// Both list views share the same MouseDown and MouseClick handlers. In FixListView, the
        /// Qty and Amount columns have width 0, so they cannot be seen but still carry the totals
        /// that UpdateCostButton_Click parses.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProductsListView = new System.Windows.Forms.ListView();
            this.hdrProductName = new System.Windows.Forms.ColumnHeader();
            this.hdrMeasurement = new System.Windows.Forms.ColumnHeader();
            this.hdrSalesPrice = new System.Windows.Forms.ColumnHeader();
            this.hdrLastCostPrice = new System.Windows.Forms.ColumnHeader();
            this.hdrNewCostPrice = new System.Windows.Forms.ColumnHeader();
            this.hdrStockOnHand = new System.Windows.Forms.ColumnHeader();
            this.hdrGRV = new System.Windows.Forms.ColumnHeader();
            this.hdrStockLoss = new System.Windows.Forms.ColumnHeader();
            this.hdrStockTakeVariance = new System.Windows.Forms.ColumnHeader();
            this.hdrSales = new System.Windows.Forms.ColumnHeader();
            this.hdrIssued = new System.Windows.Forms.ColumnHeader();
            this.hdrReversed = new System.Windows.Forms.ColumnHeader();
            this.hdrVariance = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.CorrectButton = new System.Windows.Forms.Button();
            this.CostPriceTextBox = new System.Windows.Forms.TextBox();
            this.FixButton = new System.Windows.Forms.Button();
            this.UpdateCostButton = new System.Windows.Forms.Button();
            this.FixListView = new System.Windows.Forms.ListView();
            this.hdrNameFix = new System.Windows.Forms.ColumnHeader();
            this.hdrSalesFix = new System.Windows.Forms.ColumnHeader();
            this.hdrRecordedCost = new System.Windows.Forms.ColumnHeader();
            this.hdrCostPriceFix = new System.Windows.Forms.ColumnHeader();
            this.hdrNewCostPriceFix = new System.Windows.Forms.ColumnHeader();
            this.hdrQuantity = new System.Windows.Forms.ColumnHeader();
            this.hdrAmount = new System.Windows.Forms.ColumnHeader();
            this.CopyCostPriceButton = new System.Windows.Forms.Button();
            base.SuspendLayout();
            this.ProductsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.hdrProductName, this.hdrMeasurement, this.hdrSalesPrice, this.hdrLastCostPrice, this.hdrNewCostPrice, this.hdrStockOnHand, this.hdrGRV, this.hdrStockLoss, this.hdrStockTakeVariance, this.hdrSales, this.hdrIssued, this.hdrReversed, this.hdrVariance });
            this.ProductsListView.FullRowSelect = true;
            this.ProductsListView.GridLines = true;
            this.ProductsListView.Location = new System.Drawing.Point(8, 12);
            this.ProductsListView.MultiSelect = false;
            this.ProductsListView.Name = "ProductsListView";
            this.ProductsListView.ShowGroups = false;
            this.ProductsListView.Size = new System.Drawing.Size(0x432, 0x1a9);
            this.ProductsListView.TabIndex = 1;
            this.ProductsListView.TabStop = false;
            this.ProductsListView.UseCompatibleStateImageBehavior = false;
            this.ProductsListView.View = System.Windows.Forms.View.Details;
            this.ProductsListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ProductsListView_MouseClick);
            this.ProductsListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ProductsListView_MouseDown);
            this.hdrProductName.Text = "Name";
            this.hdrProductName.Width = 130;
            this.hdrMeasurement.Text = "Measurement";
            this.hdrMeasurement.Width = 80;
            this.hdrSalesPrice.Text = "Sales Price";
            this.hdrSalesPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrSalesPrice.Width = 70;
            this.hdrLastCostPrice.Text = "Last Cost Price";
            this.hdrLastCostPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrLastCostPrice.Width = 85;
            this.hdrNewCostPrice.Text = "New Cost Price";
            this.hdrNewCostPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrNewCostPrice.Width = 0x55;
            this.hdrStockOnHand.Text = "Stock On Hand";
            this.hdrStockOnHand.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrStockOnHand.Width = 0x58;
            this.hdrGRV.Text = "GRV";
            this.hdrGRV.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrStockLoss.Text = "Loss";
            this.hdrStockLoss.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrStockTakeVariance.Text = "Stock Take Variance";
            this.hdrStockTakeVariance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrStockTakeVariance.Width = 0x72;
            this.hdrSales.Text = "Sales";
            this.hdrSales.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrSales.Width = 50;
            this.hdrIssued.Text = "Issued";
            this.hdrIssued.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrIssued.Width = 50;
            this.hdrReversed.Text = "Reversed (Process)";
            this.hdrReversed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrReversed.Width = 110;
            this.hdrVariance.Text = "Variance";
            this.hdrVariance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.CloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.CloseButton.Location = new System.Drawing.Point(0x19c, 0x1be);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 0x19);
            this.CloseButton.TabIndex = 2;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            this.CorrectButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.CorrectButton.Location = new System.Drawing.Point(12, 0x191);
            this.CorrectButton.Name = "CorrectButton";
            this.CorrectButton.Size = new System.Drawing.Size(0x68, 0x19);
            this.CorrectButton.TabIndex = 3;
            this.CorrectButton.Text = "Correct Balance";
            this.CorrectButton.UseVisualStyleBackColor = true;
            this.CorrectButton.Click += new System.EventHandler(this.CorrectButton_Click);
            this.CostPriceTextBox.Location = new System.Drawing.Point(0, 0);
            this.CostPriceTextBox.Name = "CostPriceTextBox";
            this.CostPriceTextBox.Size = new System.Drawing.Size(0, 20);
            this.CostPriceTextBox.TabIndex = 5;
            this.CostPriceTextBox.TextChanged += new System.EventHandler(this.CostPriceTextBox_TextChanged);
            this.CostPriceTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.editBox_KeyPress);
            this.CostPriceTextBox.LostFocus += new System.EventHandler(this.FocusOver);
            this.FixButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.FixButton.Location = new System.Drawing.Point(0x7a, 0x191);
            this.FixButton.Name = "FixButton";
            this.FixButton.Size = new System.Drawing.Size(0x68, 0x19);
            this.FixButton.TabIndex = 6;
            this.FixButton.Text = "Fix Stock Trans";
            this.FixButton.UseVisualStyleBackColor = true;
            this.FixButton.Visible = false;
            this.FixButton.Click += new System.EventHandler(this.FixButton_Click);
            this.UpdateCostButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.UpdateCostButton.Location = new System.Drawing.Point(12, 0x1be);
            this.UpdateCostButton.Name = "UpdateCostButton";
            this.UpdateCostButton.Size = new System.Drawing.Size(0x68, 0x19);
            this.UpdateCostButton.TabIndex = 8;
            this.UpdateCostButton.Text = "Update";
            this.UpdateCostButton.UseVisualStyleBackColor = true;
            this.UpdateCostButton.Visible = false;
            this.UpdateCostButton.Click += new System.EventHandler(this.UpdateCostButton_Click);
            this.FixListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.hdrNameFix, this.hdrSalesFix, this.hdrRecordedCost, this.hdrCostPriceFix, this.hdrNewCostPriceFix, this.hdrQuantity, this.hdrAmount });
            this.FixListView.FullRowSelect = true;
            this.FixListView.GridLines = true;
            this.FixListView.Location = new System.Drawing.Point(8, 12);
            this.FixListView.MultiSelect = false;
            this.FixListView.Name = "FixListView";
            this.FixListView.Size = new System.Drawing.Size(0x1e5, 0x1a9);
            this.FixListView.TabIndex = 9;
            this.FixListView.UseCompatibleStateImageBehavior = false;
            this.FixListView.View = System.Windows.Forms.View.Details;
            this.FixListView.Visible = false;
            this.FixListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ProductsListView_MouseClick);
            this.FixListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ProductsListView_MouseDown);
            this.hdrNameFix.Text = "Name";
            this.hdrNameFix.Width = 130;
            this.hdrSalesFix.Text = "Sale";
            this.hdrSalesFix.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrSalesFix.Width = 0x4b;
            this.hdrRecordedCost.Text = "Cost Price";
            this.hdrRecordedCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrRecordedCost.Width = 0x4b;
            this.hdrCostPriceFix.Text = "Last Cost Price";
            this.hdrCostPriceFix.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrCostPriceFix.Width = 90;
            this.hdrNewCostPriceFix.Text = "New Cost Price";
            this.hdrNewCostPriceFix.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrNewCostPriceFix.Width = 90;
            this.hdrQuantity.Text = "Qty";
            this.hdrQuantity.Width = 0;
            this.hdrAmount.Text = "Amount";
            this.hdrAmount.Width = 0;
            this.CopyCostPriceButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.CopyCostPriceButton.Location = new System.Drawing.Point(0x76, 0x1be);
            this.CopyCostPriceButton.Name = "CopyCostPriceButton";
            this.CopyCostPriceButton.Size = new System.Drawing.Size(0x68, 0x19);
            this.CopyCostPriceButton.TabIndex = 10;
            this.CopyCostPriceButton.Text = "Copy Cost Price";
            this.CopyCostPriceButton.UseVisualStyleBackColor = true;
            this.CopyCostPriceButton.Visible = false;
            this.CopyCostPriceButton.Click += new System.EventHandler(this.CopyCostPriceButton_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x1f6, 480);
            base.Controls.Add(this.CopyCostPriceButton);
            base.Controls.Add(this.UpdateCostButton);
            base.Controls.Add(this.FixButton);
            base.Controls.Add(this.CostPriceTextBox);
            base.Controls.Add(this.CorrectButton);
            base.Controls.Add(this.CloseButton);
            base.Controls.Add(this.FixListView);
            base.Controls.Add(this.ProductsListView);
            base.MaximizeBox = false;
            base.MaximumSize = new System.Drawing.Size(510, 510);
            base.MinimumSize = new System.Drawing.Size(510, 510);
            base.Name = "SuhVerifyStock";
            base.ShowInTaskbar = true;
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Verify Stock";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Rebuilds mOutdatedProductsDetails. It queries each active, stock, purchasable product
        /// and reads its balance across all storage areas in sales units. It sums its movements
        /// through a scratch StockVerify table, adds usage through a smaller-unit product and
        /// through recipes, and keeps the product if the figures do not agree.
        /// </summary>
        private void loadData()
        {
            FennolioWaitDiag diag = new FennolioWaitDiag("Verifying Stock.\nPlease Wait...", "Verify Stock");
            // Drops any StockVerify left from an earlier run so the CREATE TABLE below does not
            // fail.
            SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("IF OBJECT_ID('dbo.StockVerify', 'U') IS NOT NULL DROP TABLE dbo.StockVerify"));
            SdhProduct product;
            string sql = "SELECT ProductID FROM SdlProducts WHERE StockItem=" + SdlDB.SQLBoolean(true) + " AND IsActive=" + SdlDB.SQLBoolean(true) + " AND CanBePurchased=" + SdlDB.SQLBoolean(true) + " ORDER BY Name";
            DataTable productsTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            sql = "CREATE TABLE StockVerify(ProductID INT NULL, GRV FLOAT NULL,Sales FLOAT NULL,Issued FLOAT NULL,StockTakeVariance FLOAT NULL,StockLoss FLOAT NULL,ReversedProcess FLOAT NULL, SmallProductID INT NULL)";
            SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            foreach (DataRow row in productsTable.Rows)
            {
                int productID = SdlDB.SQLGetId(row[0]);
                decimal balance = SdlDB.DBServer.GetProductBalanceInAllStorageAreas(productID);
                try
                {
                    product = SdlCache.GetProduct(productID);
                    if ((product.MeasurementTypeID > 0) && (product.SalesQuantity > 0M))
                    {
                        // Converts the raw balance into sales units, rounded to two places: 2250
                        // with a SalesQuantity of 750 gives 3.
                        balance = Math.Round(balance / product.SalesQuantity, 2);
                    }
                    // Bulk products are divided again, into litres or kilograms: 5000 becomes 5
                    // for volume and 5 for weight when the balance is 5,000,000.
                    if (product.IsBulkProduct)
                    {
                        if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                        {
                            balance /= 1000M;
                        }
                        else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                        {
                            balance /= 1000000M;
                        }
                    }
                }
                catch
                {
                    continue;
                }
                // Inserts one row of subquery sums for the product. GRV excludes orders whose
                // number starts with 'SEMPER VARIANCE'. Sales counts uncancelled, stock-updated,
                // printed transactions, leaving out stock-issued and stock-variance comments.
                // Stock-take variance is BalanceAvailable minus UnitsRecorded. Reversed counts
                // cancelled, stock-updated, non-excluded transactions effective no later than
                // their change date.
                sql = string.Concat(new object[] { "INSERT INTO StockVerify(ProductID, GRV,Sales,Issued,StockTakeVariance,StockLoss,ReversedProcess,SmallProductID) SELECT ", SdlDB.SQLGetId(productID), ",(SELECT SUM(NumUnitsReceived) FROM SdlGoodsReceivedDetail WHERE ProductID=", SdlDB.SQLSetIdStr(productID), " AND OrderNumber IN (SELECT OrderNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber NOT LIKE 'SEMPER VARIANCE%')),(SELECT SUM(Quantity) FROM SdTransactions WHERE ProductID=", SdlDB.SQLSetIdStr(productID), " AND Cancel_TransactionID IS NULL AND StockUpdated=", SdlDB.SQLBoolean(true), " AND IsPOSPrinted=", SdlDB.SQLBoolean(true), " AND Comments NOT LIKE 'Stock Issued%' AND Comments <> 'Stock Variance'),(SELECT SUM(Quantity) FROM SdlIssuedStock WHERE ProductID=", SdlDB.SQLSetIdStr(productID), "),(SELECT SUM(ISNULL(BalanceAvailable,0) - ISNULL(UnitsRecorded,0)) FROM SdlStockTake WHERE ProductID=", SdlDB.SQLSetIdStr(productID), " AND IsTransCreated=", SdlDB.SQLBoolean(true), "),(SELECT SUM(Quantity) FROM SdlStockLoss WHERE ProductID=", SdlDB.SQLSetIdStr(productID), "),(SELECT SUM(Quantity) FROM SdTransactions WHERE ProductID=", SdlDB.SQLSetIdStr(productID), " AND Cancel_TransactionID IS NOT NULL AND StockUpdated=", SdlDB.SQLBoolean(true), " AND StockExcluded=", SdlDB.SQLBoolean(false), " AND DateEffective<=DateChanged),(SELECT SmallUnitProductID FROM SdlProducts WHERE ProductID=", SdlDB.SQLSetIdStr(productID), ") as SmallProductID" });
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                sql = "SELECT GRV,Sales,Issued,StockTakeVariance,StockLoss,ReversedProcess,SmallProductID FROM StockVerify WHERE ProductID=" + productID;
                foreach (DataRow sumsRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql)).Rows)
                {
                    decimal goodsReceived = SdlDB.SQLGetDecimal(sumsRow[0]);
                    decimal sales = SdlDB.SQLGetDecimal(sumsRow[1]);
                    decimal issued = SdlDB.SQLGetDecimal(sumsRow[2]);
                    decimal variance = SdlDB.SQLGetDecimal(sumsRow[3]);
                    decimal loss = SdlDB.SQLGetDecimal(sumsRow[4]);
                    decimal process = SdlDB.SQLGetDecimal(sumsRow[5]);
                    int smallProductID = SdlDB.SQLGetId(sumsRow[6]);
                    // When a smaller-unit product is linked, its sales, issues, losses and
                    // reversals are gathered the same way. They are then converted into this
                    // product's units and added in.
                    if (smallProductID > 0)
                    {
                        sql = "INSERT INTO StockVerify(ProductID, Sales,Issued,StockLoss,ReversedProcess) SELECT " + SdlDB.SQLGetId(smallProductID) + ",(SELECT SUM(Quantity) FROM SdTransactions WHERE ProductID=" + SdlDB.SQLSetIdStr(smallProductID) + " AND Cancel_TransactionID IS NULL AND StockUpdated=" + SdlDB.SQLBoolean(true) + " AND IsPOSPrinted=" + SdlDB.SQLBoolean(true) + " AND Comments NOT LIKE 'Stock Issued%' AND Comments <> 'Stock Variance'),(SELECT SUM(Quantity) FROM SdlIssuedStock WHERE ProductID=" + SdlDB.SQLSetIdStr(smallProductID) + "),(SELECT SUM(Quantity) FROM SdlStockLoss WHERE ProductID=" + SdlDB.SQLSetIdStr(smallProductID) + "),(SELECT SUM(Quantity) FROM SdTransactions WHERE ProductID=" + SdlDB.SQLSetIdStr(smallProductID) + " AND Cancel_TransactionID IS NOT NULL AND StockUpdated=" + SdlDB.SQLBoolean(true) + " AND StockExcluded=" + SdlDB.SQLBoolean(false) + " AND DateEffective<=DateChanged)";
                        SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                        sql = "SELECT Sales,Issued,StockLoss,ReversedProcess FROM StockVerify WHERE ProductID=" + smallProductID;
                        foreach (DataRow smallSumsRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql)).Rows)
                        {
                            decimal smallSales = SdlDB.SQLGetDecimal(smallSumsRow[0]);
                            decimal smallIssued = SdlDB.SQLGetDecimal(smallSumsRow[1]);
                            decimal smallLoss = SdlDB.SQLGetDecimal(smallSumsRow[2]);
                            decimal smallProcess = SdlDB.SQLGetDecimal(smallSumsRow[3]);
                            sql = "SELECT RecipeID FROM SdlRecipeProductsQty WHERE ProductID=" + smallProductID;
                            foreach (DataRow recipeRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql)).Rows)
                            {
                                int recipeID = SdlDB.SQLGetId(recipeRow[0]);
                                // For one recipe, sums the recipe's sales from active and
                                // qualifying cancelled transactions, plus its stock losses.
                                sql = "SELECT SUM(T.Quantity),(SELECT R.Quantity FROM SdlRecipeProductsQty R WHERE R.ProductID=" + SdlDB.SQLSetIdStr(smallProductID) + " AND R.RecipeID=" + SdlDB.SQLSetIdStr(recipeID) + "),(SELECT SUM(Quantity) FROM SdlStockLoss L WHERE L.ProductID=" + SdlDB.SQLSetIdStr(recipeID) + ") FROM SdTransactions T WHERE T.ProductID=" + SdlDB.SQLSetIdStr(recipeID) + " AND ((Cancel_TransactionID IS NULL AND StockUpdated=" + SdlDB.SQLBoolean(true) + ") OR (Cancel_TransactionID IS NOT NULL AND StockUpdated=" + SdlDB.SQLBoolean(true) + " AND StockExcluded=" + SdlDB.SQLBoolean(false) + " AND DateEffective<=DateChanged))";
                                foreach (DataRow recipeSumsRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql)).Rows)
                                {
                                    decimal recipeSales = SdlDB.SQLGetDecimal(recipeSumsRow[0]);
                                    decimal recipeLoss = SdlDB.SQLGetDecimal(recipeSumsRow[2]);
                                    if ((recipeSales > 0M) || (recipeLoss > 0M))
                                    {
                                        // The recipe quantity is read as of now. Loss is
                                        // multiplied by the raw quantity, and only the sales
                                        // contribution gets the unit conversion below.
                                        decimal recipeProductQuantity = SdlDB.DBServer.GetRecipeProductQuantity(recipeID, smallProductID, DateTime.Now);
                                        recipeLoss = recipeProductQuantity * recipeLoss;
                                        if (product.IsBulkProduct)
                                        {
                                            switch (product.MeasurementTypeID)
                                            {
                                                case 1:
                                                    // For bulk products, case 1 divides by 1000 and case
                                                    // 2 by 1,000,000. For non-bulk products, the
                                                    // division is by SalesQuantity: using 25 per recipe
                                                    // out of 750 and selling 30 recipes adds 1 to sales.
                                                    recipeProductQuantity /= 1000M;
                                                    break;

                                                case 2:
                                                    recipeProductQuantity /= 1000000M;
                                                    break;
                                            }
                                        }
                                        else if (product.SalesQuantity > 0M)
                                        {
                                            recipeProductQuantity /= product.SalesQuantity;
                                        }
                                        sales += recipeSales * recipeProductQuantity;
                                        loss += recipeLoss;
                                    }
                                }
                            }
                            // Scales the small product's figures by its SalesQuantity relative to
                            // the main product: a small size of 25 against a main size of 750
                            // multiplies each figure by 1/30. This is skipped when the small
                            // product is missing or its SalesQuantity is zero.
                            SdhProduct smallProduct = SdlCache.GetProduct(smallProductID);
                            if ((smallProduct != null) && (smallProduct.SalesQuantity > 0M))
                            {
                                if (product.IsBulkProduct)
                                {
                                    if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                                    {
                                        smallSales *= smallProduct.SalesQuantity / 1000M;
                                        smallIssued *= smallProduct.SalesQuantity / 1000M;
                                        smallLoss *= smallProduct.SalesQuantity / 1000M;
                                        smallProcess *= smallProduct.SalesQuantity / 1000M;
                                    }
                                    else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                                    {
                                        smallSales *= smallProduct.SalesQuantity / 1000000M;
                                        smallIssued *= smallProduct.SalesQuantity / 1000000M;
                                        smallLoss *= smallProduct.SalesQuantity / 1000000M;
                                        smallProcess *= smallProduct.SalesQuantity / 1000000M;
                                    }
                                }
                                else if (product.SalesQuantity > 0M)
                                {
                                    smallSales *= smallProduct.SalesQuantity / product.SalesQuantity;
                                    smallIssued *= smallProduct.SalesQuantity / product.SalesQuantity;
                                    smallLoss *= smallProduct.SalesQuantity / product.SalesQuantity;
                                    smallProcess *= smallProduct.SalesQuantity / product.SalesQuantity;
                                }
                                sales += smallSales;
                                issued += smallIssued;
                                loss += smallLoss;
                                process += smallProcess;
                            }
                        }
                    }
                    // Adds recipe usage of the main product itself, using the same conversion as
                    // for the small product.
                    sql = "SELECT RecipeID FROM SdlRecipeProductsQty WHERE ProductID=" + productID;
                    foreach (DataRow recipeRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql)).Rows)
                    {
                        int recipeID = SdlDB.SQLGetId(recipeRow[0]);
                        sql = "SELECT SUM(T.Quantity),(SELECT R.Quantity FROM SdlRecipeProductsQty R WHERE R.ProductID=" + SdlDB.SQLSetIdStr(productID) + " AND R.RecipeID=" + SdlDB.SQLSetIdStr(recipeID) + "),(SELECT SUM(Quantity) FROM SdlStockLoss L WHERE L.ProductID=" + SdlDB.SQLSetIdStr(recipeID) + ") FROM SdTransactions T WHERE T.ProductID=" + SdlDB.SQLSetIdStr(recipeID) + " AND ((Cancel_TransactionID IS NULL AND StockUpdated=" + SdlDB.SQLBoolean(true) + ") OR (Cancel_TransactionID IS NOT NULL AND StockUpdated=" + SdlDB.SQLBoolean(true) + " AND StockExcluded=" + SdlDB.SQLBoolean(false) + " AND DateEffective<=DateChanged))";
                        foreach (DataRow recipeSumsRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql)).Rows)
                        {
                            decimal recipeSales = SdlDB.SQLGetDecimal(recipeSumsRow[0]);
                            decimal recipeLoss = SdlDB.SQLGetDecimal(recipeSumsRow[2]);
                            if ((recipeSales > 0M) || (recipeLoss > 0M))
                            {
                                decimal recipeProductQuantity = SdlDB.DBServer.GetRecipeProductQuantity(recipeID, productID, DateTime.Now);
                                recipeLoss = recipeProductQuantity * recipeLoss;
                                if (product.IsBulkProduct)
                                {
                                    switch (product.MeasurementTypeID)
                                    {
                                        case 1:
                                            recipeProductQuantity /= 1000M;
                                            break;

                                        case 2:
                                            recipeProductQuantity /= 1000000M;
                                            break;
                                    }
                                }
                                else if (product.SalesQuantity > 0M)
                                {
                                    recipeProductQuantity /= product.SalesQuantity;
                                }
                                sales += recipeSales * recipeProductQuantity;
                                loss += recipeLoss;
                            }
                        }
                    }
                    // Puts the stock-take variance into the same units as the balance: bulk volume
                    // is divided by 1000 and bulk weight by 1,000,000. Non-bulk, non-unit products
                    // are divided by SalesQuantity.
                    if (product.IsBulkProduct)
                    {
                        variance = (product.MeasurementTypeID == (int)MeasurementTypes.Volume) ? (variance / 1000M) : ((product.MeasurementTypeID == (int)MeasurementTypes.Weight) ? (variance / 1000000M) : variance);
                    }
                    else if ((product.MeasurementTypeID != (int)MeasurementTypes.Unit) && (product.SalesQuantity > 0M))
                    {
                        variance /= product.SalesQuantity;
                    }
                    // Exact decimal comparison. With GRV 100, sales 60, variance 2, loss 3,
                    // reversed 0 and issued 5, the expected balance is 30. A balance of 30 is not
                    // listed, while 28 is.
                    if ((goodsReceived - ((((sales + variance) + loss) + process) + issued)) != balance)
                    {
                        StockVerifyDetails item = new StockVerifyDetails
                        {
                            ProductID = productID,
                            GoodsReceived = goodsReceived,
                            Sales = sales,
                            StockTakeVariance = variance,
                            StockLoss = loss,
                            ReversedProcess = process,
                            StockOnHand = balance,
                            Issued = issued
                        };
                        this.mOutdatedProductsDetails.Add(item);
                    }
                }
            }
            // Removes the scratch table once every product has been checked.
            sql = "DROP TABLE StockVerify";
            SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            diag.kill();
        }

        /// <summary>
        /// Rebuilds FixListView. It first cancels stock-issue transactions, then lists, per
        /// product, the summed quantity and amount of unpriced stock-variance transactions on the
        /// venue account. It runs on open and again after each Update that changed something.
        /// </summary>
        private void loadFix()
        {
            FennolioWaitDiag diag = new FennolioWaitDiag("Loading transactions.\nPlease Wait...", "Update Cost Price");
            try
            {
                string description = "Stock Transaction Fix";
                SdhInvoice invoice = SdlDB.DBServer.LoadInvoice();
                // Selects uncancelled transactions that are stock issues or have the given expense
                // type, each with the first non-cancelled invoice linked to it.
                string stockIssueSql = "SELECT T.TransactionID,(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction S WHERE S.TransactionID=T.TransactionID AND S.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID FROM SdTransactions T WHERE ((Comments LIKE 'Stock Issued - %' AND ProductID IS NOT NULL) OR (ExpenseTypeID=" + 0x19 + ")) AND Cancel_TransactionID IS NULL";
                foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(stockIssueSql)).Rows)
                {
                    int transactionID = SdlDB.SQLGetId(row[0]);
                    int invoiceID = SdlDB.SQLGetId(row[1]);
                    // A transaction with no invoice ID above zero is cancelled directly. Otherwise
                    // it is cancelled only after VoidInvoice returns true, and a failed void
                    // leaves it active.
                    if ((invoiceID <= 0) || SdlDB.DBServer.VoidInvoice(invoice, invoiceID, description, SdlCache.ActiveUserID, true))
                    {
                        SdhTransaction transaction = null;
                        SdlDB.DBServer.LoadTransaction1(ref transaction, transactionID);
                        SdlDB.DBServer.CancelTransaction(transaction, description, SdlCache.ActiveUserID);
                    }
                }
            }
            catch
            {
            }
            // One row per Stock_ProductID, summing quantity and amount over the venue's unpriced,
            // uncancelled transactions whose comment is exactly 'Stock Variance'.
            string varianceSql = "SELECT Stock_ProductID,SUM(Quantity),SUM(Amount) FROM SdTransactions WHERE Comments='Stock Variance' AND AccountID=" + SdlDB.SQLGetId(SdlCache.ActiveVenueAccountID) + " AND (CostPrice IS NULL OR CostPrice=0) AND Cancel_TransactionID IS NULL GROUP BY Stock_ProductID";
            DataTable dataSetTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(varianceSql));
            this.FixListView.BeginUpdate();
            // Clearing first lets a reload replace the list, so products priced by the last
            // update, which the query no longer returns, disappear.
            this.FixListView.Items.Clear();
            foreach (DataRow varianceRow in dataSetTable.Rows)
            {
                SdhProduct product = SdlCache.GetProduct(SdlDB.SQLGetId(varianceRow[0]));
                if (product != null)
                {
                    ListViewItem item = new ListViewItem(product.Name);
                    decimal quantity = 0M;
                    foreach (DataRow rateRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT TOP 1 Unit FROM SdMonthRates WHERE ProductID=" + product.ProductID + " AND MonthVal=" + DateTime.Now.Month + " AND YearVal=" + DateTime.Now.Year + " AND RateNameID=" + SdlCache.ActiveVenueDefaultRateNameID + " AND IsActive=" + SdlDB.SQLBoolean(true))).Rows)
                    {
                        // The Unit field holds comma-separated values, one per day of the month.
                        // On the 5th this takes the fifth value (index 4). With no matching rate
                        // row, the Sale column shows 0.00.
                        quantity = Convert.ToDecimal(SdlDB.SQLGetString(rateRow[0]).Split(new char[] { Convert.ToChar(",") })[DateTime.Now.Day - 1]);
                    }
                    item.SubItems.Add(quantity.ToString("0.00"));
                    // The Cost Price column is always 0.00, and New Cost Price starts blank so
                    // Update cannot run until a cost is entered or copied.
                    item.SubItems.Add("0.00");
                    item.SubItems.Add(SdlDB.DBServer.GetProductLastPrice(product.ProductID).ToString("0.00"));
                    item.SubItems.Add("");
                    // These fill the hidden Qty and Amount columns. The Tag keeps the product ID
                    // that UpdateCostButton_Click reads back.
                    item.SubItems.Add(SdlDB.SQLGetId(varianceRow[1]).ToString());
                    item.SubItems.Add(SdlDB.SQLGetId(varianceRow[2]).ToString());
                    item.Tag = product.ProductID;
                    this.FixListView.Items.Add(item);
                }
            }
            this.FixListView.EndUpdate();
            diag.kill();
        }

        /// <summary>
        /// Turns mOutdatedProductsDetails into ProductsListView rows. Sub-items are added in the
        /// same order as the columns, so each value lines up with its header's index.
        /// </summary>
        private void packListView()
        {
            this.ProductsListView.BeginUpdate();
            this.ProductsListView.Items.Clear();
            foreach (StockVerifyDetails details in this.mOutdatedProductsDetails)
            {
                ListViewItem item = new ListViewItem(SdlCache.GetProductName(details.ProductID));
                string unitName = "Units";
                SdhProduct product = SdlCache.GetProduct(details.ProductID);
                // The unit label is Litre or KG for bulk products. Otherwise it is the name of the
                // volume or weight entry matching SalesQuantity, or Units when nothing matches.
                if (product.IsBulkProduct)
                {
                    unitName = (product.MeasurementTypeID == (int)MeasurementTypes.Volume) ? "Litre" : ((product.MeasurementTypeID == (int)MeasurementTypes.Weight) ? "KG" : "Units");
                }
                else if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                {
                    foreach (ProductVolume volume in SdlCache.ProductVolumes)
                    {
                        if (product.SalesQuantity == volume.AmountInML)
                        {
                            unitName = volume.Name;
                            break;
                        }
                    }
                }
                else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                {
                    foreach (ProductWeight weight in SdlCache.ProductWeights)
                    {
                        if (product.SalesQuantity == weight.AmountInMG)
                        {
                            unitName = weight.Name;
                            break;
                        }
                    }
                }
                item.SubItems.Add(unitName);
                decimal sellingPrice = 0M;
                // Uses the same day-of-month lookup as loadFix. The selling price stays 0 when
                // there is no active rate for this month.
                foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(string.Concat(new object[] { "SELECT TOP 1 Unit FROM SdMonthRates WHERE ProductID=", SdlDB.SQLSetIdStr(product.ProductID), " AND MonthVal=", SdlDB.SQLSetIdStr(DateTime.Now.Month), " AND YearVal=", SdlDB.SQLSetIdStr(DateTime.Now.Year), " AND RateNameID=", SdlDB.SQLSetIdStr(SdlCache.ActiveVenueDefaultRateNameID), " AND IsActive=", SdlDB.SQLBoolean(true) }))).Rows)
                {
                    sellingPrice = Convert.ToDecimal(SdlDB.SQLGetString(row[0]).Split(new char[] { Convert.ToChar(",") })[DateTime.Now.Day - 1]);
                }
                item.SubItems.Add(sellingPrice.ToString("0.00"));
                decimal costPrice = SdlDB.DBServer.GetProductLastPrice(details.ProductID);
                item.SubItems.Add(costPrice.ToString("0.00"));
                // The new cost is pre-filled with the last cost when that is above zero. A blank
                // cell blocks CorrectButton_Click, and MouseClick only allows editing here when
                // the last cost is zero.
                item.SubItems.Add((costPrice > 0M) ? costPrice.ToString("0.00") : "");
                item.SubItems.Add(details.StockOnHand.ToString());
                item.SubItems.Add(details.GoodsReceived.ToString());
                item.SubItems.Add(details.StockLoss.ToString("0.####"));
                // Stock-take variance is shown with its sign flipped.
                item.SubItems.Add((details.StockTakeVariance * -1M).ToString());
                item.SubItems.Add(details.Sales.ToString());
                item.SubItems.Add(details.Issued.ToString());
                item.SubItems.Add(details.ReversedProcess.ToString());
                // The Variance column is the stock on hand minus the expected balance, and it is
                // the value CorrectButton_Click posts. For example, an expected balance of 30
                // against 28 on hand gives -2, which is booked as a loss of 2.
                decimal expectedBalance = details.GoodsReceived - ((((details.ReversedProcess + details.Sales) + details.StockLoss) + details.StockTakeVariance) + details.Issued);
                decimal difference = details.StockOnHand - expectedBalance;
                item.SubItems.Add(difference.ToString("0.####"));
                item.Tag = details.ProductID;
                this.ProductsListView.Items.Add(item);
            }
            this.ProductsListView.Sort();
            this.ProductsListView.EndUpdate();
        }

        /// <summary>
        /// Shared by both lists. It hit-tests at the MouseDown point and opens the editor only on
        /// an allowed cell.
        /// </summary>
        private void ProductsListView_MouseClick(object sender, MouseEventArgs e)
        {
            ListView view = (ListView)sender;
            ListViewHitTestInfo info = view.HitTest(this.mItemSelectedX, this.mItemSelectedY);
            if (info.SubItem != null)
            {
                int index = info.Item.SubItems.IndexOf(info.SubItem);
                if (view == this.ProductsListView)
                {
                    // In the balance list, only the New Cost Price cell can be edited, and only
                    // when the selected row's last cost reads zero.
                    if ((index != this.hdrNewCostPrice.Index) || (Convert.ToDecimal(this.ProductsListView.SelectedItems[0].SubItems[this.hdrLastCostPrice.Index].Text) != 0M))
                    {
                        return;
                    }
                    // Editing is also refused once the product has any goods-received detail rows.
                    if ((index == this.hdrNewCostPrice.Index) && (SdlDB.DBServer.CountRows("SdlGoodsReceivedDetail", "WHERE ProductID=" + SdlDB.SQLSetIdStr((int)info.Item.Tag)) > 0))
                    {
                        return;
                    }
                }
                else if ((view == this.FixListView) && (index != this.hdrNewCostPriceFix.Index))
                {
                    return;
                }
                int columnRight = 0;
                int columnLeft = 0;
                // columnLeft ends as the left edge of the clicked column. With widths 130, 80 and 70,
                // column 2 starts at 210. The +10 and +12 offsets place the box inside the list.
                for (int i = 0; i <= index; i++)
                {
                    columnLeft = columnRight;
                    columnRight += view.Columns[i].Width;
                }
                // Records the column and its current text, then sizes the box to the column width
                // and row height. Filling and selecting the text after showing the box means
                // typing replaces the old value.
                this.subItemSelected = index;
                this.subItemText = this.mLI.SubItems[this.subItemSelected].Text;
                this.CostPriceTextBox.TextAlign = HorizontalAlignment.Right;
                this.CostPriceTextBox.Size = new Size(view.Columns[index].Width, this.mLI.Bounds.Bottom - this.mLI.Bounds.Top);
                this.CostPriceTextBox.Location = new Point(columnLeft + 10, this.mLI.Bounds.Y + 12);
                this.CostPriceTextBox.Show();
                this.CostPriceTextBox.Text = this.subItemText;
                this.CostPriceTextBox.SelectAll();
                this.CostPriceTextBox.Focus();
            }
        }

        /// <summary>
        /// Only records the row and point. All editing decisions are made in MouseClick.
        /// </summary>
        private void ProductsListView_MouseDown(object sender, MouseEventArgs e)
        {
            ListView view = (ListView)sender;
            this.mLI = view.GetItemAt(e.X, e.Y);
            this.mItemSelectedX = e.X;
            this.mItemSelectedY = e.Y;
        }

        /// <summary>
        /// Checks the fix list for blank New Cost Price cells, then prices each product's unpriced
        /// variance transactions. A non-negative amount is booked as goods received in one shared
        /// order, and a negative amount as stock loss.
        /// </summary>
        private void UpdateCostButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.FixListView.Items)
            {
                if (string.IsNullOrEmpty(item.SubItems[this.hdrNewCostPriceFix.Index].Text))
                {
                    MessageBox.Show(this, "Please fill in a cost price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.FixListView.Select();
                    item.Selected = true;
                    return;
                }
            }
            bool anyUpdated = false;
            Cursor.Current = Cursors.WaitCursor;
            List<DetailsStruct> items = new List<DetailsStruct>();
            double subTotal = 0.0;
            int orderSequence = 1;
            string orderNumber = "SEMPER VERIFY STOCK";
            foreach (ListViewItem fixItem in this.FixListView.Items)
            {
                if (!string.IsNullOrEmpty(fixItem.SubItems[this.hdrNewCostPriceFix.Index].Text))
                {
                    decimal costPrice = Convert.ToDecimal(fixItem.SubItems[this.hdrNewCostPriceFix.Index].Text);
                    // Quantity and Amount come from the zero-width columns filled by loadFix.
                    decimal quantity = Convert.ToDecimal(fixItem.SubItems[this.hdrQuantity.Index].Text);
                    decimal amount = Convert.ToDecimal(fixItem.SubItems[this.hdrAmount.Index].Text);
                    decimal totalUnits = 0M;
                    int measurementID = 0;
                    int productID = (int)fixItem.Tag;
                    SdhProduct product = SdlCache.GetProduct(productID);
                    anyUpdated = true;
                    // Matches the same transactions that loadFix listed: same product, same
                    // comment, same account, unpriced and uncancelled.
                    string updateSql = "UPDATE SdTransactions SET CostPrice=" + costPrice.ToString() + " WHERE Stock_ProductID=" + SdlDB.SQLSetIdStr(productID) + " AND Comments='Stock Variance' AND AccountID=" + SdlDB.SQLGetId(SdlCache.ActiveVenueAccountID) + " AND (CostPrice IS NULL OR CostPrice=0) AND Cancel_TransactionID IS NULL";
                    SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(updateSql));
                    // An amount of exactly zero takes the goods-received path.
                    if (amount >= 0M)
                    {
                        // Same numbering as CorrectButton_Click: the newest order's suffix plus
                        // one, or 1 when none exists.
                        string lastOrderSql = "SELECT TOP 1 OrderNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber LIKE '" + orderNumber + "%' ORDER BY DateTimeReceived DESC";
                        foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lastOrderSql)).Rows)
                        {
                            orderSequence = Convert.ToInt32(SdlDB.SQLGetString(row[0]).Replace("SEMPER VERIFY STOCK", "")) + 1;
                        }
                        // Total units in base units: non-bulk volume uses the matching AmountInML
                        // times the quantity, so 750 × 4 = 3000. Bulk volume uses 1000 × quantity,
                        // and bulk weight 1,000,000 × quantity. Case 0 uses the quantity itself,
                        // and anything else leaves 0.
                        switch (product.MeasurementTypeID)
                        {
                            case 1:
                                if (!product.IsBulkProduct)
                                {
                                    foreach (ProductVolume volume in SdlCache.ProductVolumes)
                                    {
                                        if (product.SalesQuantity == volume.AmountInML)
                                        {
                                            measurementID = volume.VolumeID;
                                            totalUnits = volume.AmountInML * quantity;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    measurementID = 0;
                                    totalUnits = 1000M * quantity;
                                }
                                break;

                            case 2:
                                if (!product.IsBulkProduct)
                                {
                                    foreach (ProductWeight weight in SdlCache.ProductWeights)
                                    {
                                        if (product.SalesQuantity == weight.AmountInMG)
                                        {
                                            measurementID = weight.WeightID;
                                            totalUnits = weight.AmountInMG * quantity;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    measurementID = 0;
                                    totalUnits = 1000000M * quantity;
                                }
                                break;

                            case 0:
                                totalUnits = quantity;
                                break;
                        }
                        // Unlike CorrectButton_Click, TotalGoodsOnHand is set to 0 here, and
                        // TotalUnits is truncated to an int.
                        DetailsStruct details = new DetailsStruct
                        {
                            OrderNumber = orderNumber + orderSequence.ToString(),
                            ProductID = productID,
                            TaxPercentage = SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage,
                            TotalUnits = (int)totalUnits,
                            TotalGoodsOnHand = 0M,
                            UnitPrice = costPrice,
                            MeasurementID = measurementID,
                            UnitsReceived = quantity
                        };
                        subTotal += Convert.ToDouble(costPrice * quantity);
                        items.Add(details);
                    }
                    else
                    {
                        // The quantity is passed without flipping its sign, unlike
                        // CorrectButton_Click, which negates the variance.
                        SdlDB.DBServer.SaveStockLoss(-1, productID, -1, -1, -1, quantity, "Stock Verify");
                    }
                }
            }
            // The header is built the same way as in CorrectButton_Click. It is written only when
            // at least one row took the goods-received path.
            if (items.Count > 0)
            {
                BelraBex.GoodsReceived.GoodsReceivedHeader header = SdlDB.DBServer.LoadGoodsReceivedHeader();
                header.DeliveryTaxAmount = header.DeliveryCost = 0M;
                header.InvoiceInclTax = false;
                header.DeliveryIncludeTax = header.DiscountInclTax = true;
                header.OrderNumber = orderNumber + orderSequence.ToString();
                header.StorageAreaID = (from S in SdlCache.StorageAreas
                                        where S.IsActive
                                        select S).FirstOrDefault<StorageArea>().AreaID;
                header.SupplierDiscount = 0.0;
                header.Supplier = new GarletorAccount { accountID = SdlCache.ActiveVenueAccountID, defaultContactID = SdlDB.DBServer.LoadAccount(SdlCache.ActiveVenueAccountID).defaultContactID };
                header.VenueAccountNumber = "Venue Account";
                header.TaxPercentage = SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage;
                header.UserID = SdlCache.ActiveUserID;
                SdlDB.DBServer.SaveGoodsReceivedHeader(ref header, "");
                double taxAmount = subTotal * (header.TaxPercentage / 100.0);
                SdlDB.DBServer.UpdateOrderTotals(orderNumber + orderSequence.ToString(), subTotal + taxAmount, taxAmount);
                SdlDB.DBServer.SaveGoodsReceivedDetails(items);
            }
            Cursor.Current = Cursors.Default;
            if (this.FixListView.Items.Count > 0)
            {
                MessageBox.Show(this, "Transactions updated successfully !", "Verify Stock", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // Reloads after any row was processed. loadFix runs its cancellation step again, and
            // rows that now have a cost price drop out of the list.
            if (anyUpdated)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.loadFix();
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
