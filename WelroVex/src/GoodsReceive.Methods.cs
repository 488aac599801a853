using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using SdlUser = BelraBex.SdlUser;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    // The goods-received capture form's constructor and the header / goods-on-hand steps of its save.
    public partial class GoodsReceive
    {
        /// <summary>
        /// pOrderNumber "" and pNew: a new delivery. Otherwise the stored delivery pOrderNumber is opened: to view and
        /// edit it (mViewPrevEntry), as a copy under a new reference (pCopyGRV), or to return goods to the supplier
        /// (pSupplierReturn).
        /// </summary>
        public GoodsReceive(string pOrderNumber, bool pCopyGRV, bool pSupplierReturn, bool pNew)
        {
            InitializeComponent();
            // mIgnore stays true until the last line, so anything that reads it during the fills
            // below sees the form as still loading.
            mIgnore = true;
            mOrderNumber = pOrderNumber ?? "";
            mCopyGRV = pCopyGRV;
            mSupplierReturn = pSupplierReturn;
            // Viewing needs a stored number and none of the three flags. A copy or a return of the
            // same number is not viewing.
            mViewPrevEntry = !pNew && !pCopyGRV && !pSupplierReturn && mOrderNumber.Length > 0;
            // The default account is kept until loadEntry finds a stored supplier with an account
            // ID above 0.
            mAccount = SdlDB.DBServer.LoadAccount(-1);

            setDataGridTypes();
            doEnforcing();
            loadUsers();
            loadStorageAreas();

            // pNew always gets the defaults, even when a number is given. The number is still kept
            // in mOrderNumber.
            if (pNew || mOrderNumber.Length == 0)
            {
                DeliveryDatedateTimePicker.Value = DateTime.Now;
                InvTaxPercTextBox.Text = SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage.ToString();
                DeliveryTextBox.Text = SupplierDiscountTextBox.Text = "0.00";
                // -1 opens the delivery in the venue's own currency, the same value
                // convertOrderToGRV stores.
                loadForeignCurrencies(-1);
            }
            else
            {
                loadEntry();
            }
            // a return types the units to return into their column, which its save reads
            if (mSupplierReturn)
            {
                OrderDataGrid.Columns["hdrUnitsToReturn"].Visible = true;
                OrderDataGrid.Columns["hdrUnitsToReturn"].ReadOnly = false;
            }
            // a stored delivery is only viewed (its Continue renames it): nothing to save, so Close just closes it
            SaveCloseButton.Enabled = !mViewPrevEntry;
            // changeFormSize runs last, after the grid columns for a return are shown.
            changeFormSize(true);
            mIgnore = false;
        }

        /// <summary>Fills the header and the lines from the stored delivery (a copy keeps the lines but takes a new reference).</summary>
        private void loadEntry()
        {
            // mCopyGRV goes to the server too, so the header it returns is already the copy's.
            BelraBex.GoodsReceived.GoodsReceivedHeader lHeader = SdlDB.DBServer.GetGRVHeaderDetails(mOrderNumber, mCopyGRV);
            // A copy starts with an empty reference so it gets a new one; viewing keeps the stored
            // one, which saveHeader may rename.
            RefNoTextBox.Text = mCopyGRV ? "" : lHeader.OrderNumber;
            OrderNoTextBox.Text = lHeader.InvoiceNumber;
            // Without a supplier account above 0, mAccount stays the default loaded in the
            // constructor.
            if (lHeader.Supplier != null && lHeader.Supplier.accountID > 0)
            {
                mAccount = SdlDB.DBServer.LoadAccount(lHeader.Supplier.accountID);
                SupplierNameTextBox.Text = mAccount.name;
            }
            VenueAccountTextBox.Text = lHeader.VenueAccountNumber;
            InvTaxPercTextBox.Text = lHeader.TaxPercentage.ToString();
            SupplierDiscountTextBox.Text = lHeader.SupplierDiscount.ToString("0.00");
            DiscountIncludeTaxCheckBox.Checked = lHeader.DiscountInclTax;
            DeliveryTextBox.Text = lHeader.DeliveryCost.ToString("0.00");
            DeliveryIncludeTaxCheckBox.Checked = lHeader.DeliveryIncludeTax;
            // DateTimePicker.Value throws below its minimum, so an unset stored date keeps the
            // picker's own value.
            if (lHeader.DeliveryDate > DateTimePicker.MinimumDateTime)
                DeliveryDatedateTimePicker.Value = lHeader.DeliveryDate;
            // There is no break, so the last matching area wins. With no match, the selection is
            // left as it was.
            foreach (object lItem in StorageAreaComboBox.Items)
            {
                if (((SdlCache.ComboStruct)lItem).mID == lHeader.StorageAreaID)
                    StorageAreaComboBox.SelectedItem = lItem;
            }
            loadForeignCurrencies(lHeader.CurrencyNumber);

            // The lines are always read by mOrderNumber, so a copy takes its lines from the stored
            // delivery.
            foreach (DetailsStruct lLine in SdlDB.DBServer.LoadGoodsReceivedDetails(new List<string> { mOrderNumber }))
            {
                SdhProduct lProduct = SdlCache.GetProduct(lLine.ProductID);
                int lIndex = OrderDataGrid.Rows.Add();
                DataGridViewRow lRow = OrderDataGrid.Rows[lIndex];
                // Tag holds the product ID. saveGoodsOnHand skips rows whose Tag is null.
                lRow.Tag = lLine.ProductID;
                lRow.Cells["hdrProduct"].Value = lProduct == null ? lLine.ProductID.ToString() : lProduct.Name;
                // A copy's lines carry no GoodsID of the stored delivery.
                lRow.Cells["hdrGoodsID"].Value = mCopyGRV ? (int?)null : lLine.GoodsID;
                lRow.Cells["hdrNumUnits"].Value = lLine.UnitsReceived;
                lRow.Cells["hdrNumUnitsReturned"].Value = lLine.UnitsReturned;
                lRow.Cells["hdrTotalUnits"].Value = lLine.TotalUnits;
                lRow.Cells["hdrTotNumUnits"].Value = lLine.TotalUnits;
                lRow.Cells["hdrTaxPerc"].Value = lLine.TaxPercentage;
                // Line total excl = price × units + discount, e.g. 10.00 × 3 + 1.50 = 31.50.
                // saveGoodsOnHand takes the discount off again: (31.50 − 1.50) / 3 = 10.00.
                decimal lExcl = lLine.UnitPrice * lLine.UnitsReceived + lLine.Discount;
                // The tax is on the total including the discount: 31.50 at 15% gives 4.725, so the
                // total is 36.225.
                decimal lTax = lExcl * (decimal)lLine.TaxPercentage / 100;
                lRow.Cells["hdrUnitPrice"].Value = lLine.UnitPrice;
                lRow.Cells["hdrUnitPriceIncl"].Value = addTax(lLine.TaxPercentage, (double)lLine.UnitPrice);
                lRow.Cells["hdrTotalExcl"].Value = lExcl;
                lRow.Cells["hdrTaxAmount"].Value = lTax;
                lRow.Cells["hdrTotal"].Value = lExcl + lTax;
                lRow.Cells["hdrLineItemDiscountExcl"].Value = lLine.Discount;
                lRow.Cells["hdrMeasurementType"].Value = "Units";
                lRow.Cells["hdrMeasurement"].Value = lProduct == null ? "" : SdlCache.GetProductMeasurementString(lProduct);
            }
            updateOrderTotal();
        }

        /// <summary>Saves the delivery's header (a changed reference renames the stored delivery).</summary>
        private bool saveHeader()
        {
            ComboStruct lCurrency = (ComboStruct)comboBoxForeignCurrency.SelectedItem;
            BelraBex.GoodsReceived.GoodsReceivedHeader lHeader = SdlDB.DBServer.LoadGoodsReceivedHeader();
            // The reference is stored upper-cased, the same form GetOrderNumber checks for.
            lHeader.OrderNumber = RefNoTextBox.Text.Trim().ToUpper();
            lHeader.InvoiceNumber = OrderNoTextBox.Text.Trim().ToUpper();
            lHeader.Supplier = new GarletorAccount { accountID = mAccount.accountID, defaultContactID = mAccount.defaultContactID };
            lHeader.VenueAccountNumber = VenueAccountTextBox.Text.Trim();
            // With no employee chosen, the active user is recorded.
            lHeader.UserID = UsersComboBox.SelectedItem == null ? SdlCache.ActiveUserID : ((SdlCache.EmployeeInfo)UsersComboBox.SelectedItem).mUserID;
            // With no storage area chosen, area 1 is used; saveGoodsOnHand uses the same fallback.
            lHeader.StorageAreaID = StorageAreaComboBox.SelectedItem == null ? 1 : ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;
            lHeader.TaxPercentage = Convert.ToDouble(InvTaxPercTextBox.Text.Trim());
            lHeader.SupplierDiscount = getTotal(SupplierDiscountTextBox.Text);
            lHeader.DiscountInclTax = DiscountIncludeTaxCheckBox.Checked;
            lHeader.DeliveryCost = Convert.ToDecimal(getTotal(DeliveryTextBox.Text));
            lHeader.DeliveryIncludeTax = DeliveryIncludeTaxCheckBox.Checked;
            lHeader.DeliveryTaxAmount = mDeliveryTaxAmount;
            lHeader.InvoiceInclTax = true;
            lHeader.DeliveryDate = DeliveryDatedateTimePicker.Value;
            lHeader.CurrencyNumber = lCurrency.ID;
            lHeader.ForeignRate = lCurrency.Rate;
            lHeader.SupplierContactID = mAccount.defaultContactID;
            // Only a viewed delivery passes its old number, so the stored row is renamed. A new
            // delivery or a copy passes "" and is inserted.
            SdlDB.DBServer.SaveGoodsReceivedHeader(ref lHeader, mViewPrevEntry ? mOrderNumber : "");
            // Success is read back: a header row must exist under the saved reference.
            return SdlDB.DBServer.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + SdlDB.SQLString(lHeader.OrderNumber, false)) > 0;
        }

        /// <summary>Puts the received units of every stock line into the storage area (SdlGoodsOnHand), at the line's net unit price.</summary>
        private bool saveGoodsOnHand()
        {
            List<GoodsOnHand> lGoods = new List<GoodsOnHand>();
            int lStorageAreaID = StorageAreaComboBox.SelectedItem == null ? 1 : ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;
            int lUserID = UsersComboBox.SelectedItem == null ? SdlCache.ActiveUserID : ((SdlCache.EmployeeInfo)UsersComboBox.SelectedItem).mUserID;
            foreach (DataGridViewRow lRow in OrderDataGrid.Rows)
            {
                // The grid's new row and rows without a product are not stock and are skipped.
                if (lRow.IsNewRow || lRow.Tag == null)
                    continue;
                decimal lUnits = Convert.ToDecimal(lRow.Cells["hdrNumUnits"].Value);
                GoodsOnHand lGoh = new GoodsOnHand();
                // Every line is booked under the header's reference, taken from the same text box
                // with the same trim and upper case.
                lGoh.OrderNumber = RefNoTextBox.Text.Trim().ToUpper();
                lGoh.ProductID = (int)lRow.Tag;
                lGoh.StorageAreaID = lStorageAreaID;
                // TotalUnits wins when above 0; otherwise the received units are booked.
                lGoh.UnitsReceived = Convert.ToDecimal(lRow.Cells["hdrTotalUnits"].Value) > 0 ? Convert.ToDecimal(lRow.Cells["hdrTotalUnits"].Value) : lUnits;
                // Net unit price = (total excl − discount) / units. 0 units gives price 0 instead
                // of a division by zero.
                lGoh.UnitPrice = lUnits == 0 ? 0 : Convert.ToDouble((Convert.ToDecimal(lRow.Cells["hdrTotalExcl"].Value) - Convert.ToDecimal(lRow.Cells["hdrLineItemDiscountExcl"].Value)) / lUnits);
                lGoh.TaxPercentage = Convert.ToDouble(lRow.Cells["hdrTaxPerc"].Value);
                lGoh.ReceivingUserID = lUserID;
                lGoods.Add(lGoh);
            }
            return SdlDB.DBServer.SaveGoodsOnHand(0, lGoods);
        }
    }
}
