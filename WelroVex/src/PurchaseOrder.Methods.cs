/*
 * Holds the purchase-order form's data steps. The category filter hides grid rows, and amount
 * turns the currency-formatted boxes and cells into decimals. saveHeader stores the header, then
 * adopts the new number in mOrderNumber and clears the new/copy flags; saveDetails stamps every
 * row with mOrderNumber, so it must run after saveHeader. convertOrderToGRV builds a
 * goods-received header, its details and the goods on hand from the saved order, then sets
 * mCompletedIndicator to 2 and saves the header again. LaodPurchaseOrder fills the form from a
 * stored order or from a copy of one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;
using static JalvaVel.SdlDB;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    // The purchase order's load, filter and save steps its handlers call: the header and detail rows go to
    // SdlPurchaseOrderHeader / SdlPurchaseOrderDetail through the server's GarletorPurchaseOrderHeader and
    // PurchaseOrderDetails, and a completed order becomes a goods received (header, details, totals).
    public partial class PurchaseOrder
    {
        /// <summary>CompletedIndicator of the saved header: 0 open, 2 received in full (PurchasedOrders refuses it then).</summary>
        private int mCompletedIndicator = 0;

        /// <summary>Fills the sub-category filter with "&lt; ALL &gt;" and the sub-categories of the selected category.</summary>
        private void loadSubCategories()
        {
            // Adds the active sub-categories of the category in cache order after "< ALL >" (id
            // -1). Index 0 is then selected, so after each category change the filter passes
            // everything.
            SubCatComboBox.BeginUpdate();
            SubCatComboBox.Items.Clear();
            SdlCache.ComboStruct lCombo = new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 };
            SubCatComboBox.Items.Add(lCombo);
            int lCategoryID = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            if (lCategoryID > 0)
            {
                foreach (SubCategory lSub in SdlCache.SubCategories.Where(S => S.IsActive && S.ProductTypeID == lCategoryID))
                    SubCatComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = lSub.Name, mID = lSub.SubCategoryID });
            }
            SubCatComboBox.SelectedIndex = 0;
            SubCatComboBox.EndUpdate();
        }

        /// <summary>Shows the row when its product is in the selected category and sub-category ("&lt; ALL &gt;" passes all); selected rows stay visible.</summary>
        private void checkProduct(DataGridViewRow pRow)
        {
            // The grid's new-entry row carries no product tag.
            if (pRow.IsNewRow)
                return;
            // A null cell counts as unticked. Ticked rows stay visible whatever the filter.
            if (pRow.Cells["Selected"].Value != null && (bool)pRow.Cells["Selected"].Value)
            {
                pRow.Visible = true;
                return;
            }
            // A product missing from the cache hides the row.
            SdhProduct lProduct = SdlCache.GetProduct(Convert.ToInt32(pRow.Tag));
            int lCategoryID = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            int lSubCategoryID = SubCatComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)SubCatComboBox.SelectedItem).mID;
            bool lVisible = lProduct != null
                && (lCategoryID <= 0 || lProduct.ProductTypeID == lCategoryID)
                && (lSubCategoryID <= 0 || lProduct.SubCategoryID == lSubCategoryID);
            // Deselects the row before hiding it, so hidden rows leave the selection.
            if (pRow.Selected && !lVisible)
                pRow.Selected = false;
            pRow.Visible = lVisible;
        }

        /// <summary>
        /// Strips the venue currency symbol and surrounding spaces, then parses. For example, "$
        /// 12.50" with symbol "$" gives 12.50. Null, "" or any text that fails to parse gives 0,
        /// because TryParse sets its out value to 0 on failure.
        /// </summary>
        private static decimal amount(string pText)
        {
            decimal lValue;
            decimal.TryParse((pText ?? "").Replace(SdlCache.ActiveVenueCurrencySymbol, "").Trim(), out lValue);
            return lValue;
        }

        /// <summary>Saves the header under the supplier's reference (renaming the order when the reference changed).</summary>
        private bool saveHeader()
        {
            // The order number is the supplier reference, trimmed and upper-cased; for example, "
            // ab12 " becomes "AB12".
            string lOrderNumber = SupplierRefNoTextBox.Text.Trim().ToUpper();
            GarletorPurchaseOrderHeader lHeader = new GarletorPurchaseOrderHeader();
            lHeader.OrderNumber = lOrderNumber;
            lHeader.InternalOrderNumber = InternalOrderNoTextBox.Text.Trim();
            // New and copied orders take the current time. An existing order keeps its stored
            // date, looked up under the old mOrderNumber before that field is replaced below.
            lHeader.CaptureDateTime = mIsNewOrder || mCopyOrder ? DateTime.Now : getCaptureDate(mOrderNumber);
            // The date comes from one picker and the time of day from the other.
            lHeader.DeliveryDateTime = DeliveryDatePicker.Value.Date + DeliveryTimePicker.Value.TimeOfDay;
            lHeader.TaxPercentage = Convert.ToDouble(amount(TaxPercTextBox.Text));
            lHeader.DiscountAmount = amount(SupplierDiscountTextBox.Text);
            lHeader.DiscountInclTax = DiscountIncludeTaxCheckBox.Checked;
            lHeader.DeliveryCost = amount(DeliveryChargesTextBox.Text);
            lHeader.DeliveryCostInclTax = DeliveryIncludeTaxCheckBox.Checked;
            lHeader.VenueAccountName = VenueAccountTextBox.Text;
            lHeader.SupplierID = mSupplierID;
            // Fallbacks when nothing is selected: the contact becomes -1, the user becomes the
            // active user, and the storage area below becomes 1.
            lHeader.SupplierContactID = SupplierContactPersonCbx.SelectedItem == null ? -1 : ((SdlCache.EmployeeInfo)SupplierContactPersonCbx.SelectedItem).mUserID;
            lHeader.SupplierContacTelNo = SupplierContactTelTxb.Text;
            lHeader.SupplierContacCellNo = SupplierContactCellTxb.Text;
            lHeader.UserID = UsersComboBox.SelectedItem == null ? SdlCache.ActiveUserID : ((SdlCache.EmployeeInfo)UsersComboBox.SelectedItem).mUserID;
            lHeader.CompletedIndicator = mCompletedIndicator;
            // Both totals take the tax-inclusive total from the text box.
            lHeader.TotalAmount = lHeader.TotalOrderAmount = amount(DetailsTotalInclTxb.Text);
            lHeader.TotalTax = amount(DetailsTaxAmmountTxb.Text);
            lHeader.StorageAreaID = StorageAreaComboBox.SelectedItem == null ? 1 : ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;

            // New and copied orders pass "" as the old number. An existing order passes its stored
            // number, under which the server saves, and renames the order when the reference
            // changed.
            string lOldOrderNumber = mIsNewOrder || mCopyOrder ? "" : mOrderNumber;
            // On failure mOrderNumber and both flags stay as they were, so a retry takes the same
            // path.
            if (!DBServer.SavePurchaseOrderHeader(ref lHeader, lOldOrderNumber))
                return false;
            // Only after a successful save does the form switch to the new number and drop the
            // new/copy flags, so later saves update this header.
            mOrderNumber = lOrderNumber;
            mIsNewOrder = mCopyOrder = false;
            return true;
        }

        /// <summary>Saves one detail row per product on the order.</summary>
        private bool saveDetails()
        {
            List<PurchaseOrderDetailsStruct> lDetails = new List<PurchaseOrderDetailsStruct>();
            int lUserID = UsersComboBox.SelectedItem == null ? SdlCache.ActiveUserID : ((SdlCache.EmployeeInfo)UsersComboBox.SelectedItem).mUserID;
            foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
            {
                if (lRow.IsNewRow)
                    continue;
                PurchaseOrderDetailsStruct lDS = new PurchaseOrderDetailsStruct();
                // Copied rows carry -1 here, as LaodPurchaseOrder sets them; rows of a loaded
                // order keep their stored id.
                lDS.GoodsID = Convert.ToInt32(lRow.Cells["hdrGoodsID"].Value);
                lDS.OrderNumber = mOrderNumber;
                lDS.ProductID = Convert.ToInt32(lRow.Tag);
                lDS.MeasurementID = 0;
                // MeasurementID stays 0 unless both cells are filled and the type is "mg" (weight
                // lookup) or "ml" (volume lookup).
                if (lRow.Cells["hdrMeasurement"].Value != null && lRow.Cells["hdrMeasurementType"].Value != null)
                {
                    if (lRow.Cells["hdrMeasurementType"].Value.ToString() == "mg")
                        lDS.MeasurementID = SdlCache.GetProductWeightID(lRow.Cells["hdrMeasurement"].Value.ToString());
                    else if (lRow.Cells["hdrMeasurementType"].Value.ToString() == "ml")
                        lDS.MeasurementID = SdlCache.GetProductVolumeID(lRow.Cells["hdrMeasurement"].Value.ToString());
                }
                lDS.UnitsOrdered = Convert.ToDecimal(lRow.Cells["hdrUnitsOrdered"].Value);
                lDS.UnitsReceived = Convert.ToDecimal(lRow.Cells["hdrUnitsRecieved"].Value);
                // Parses the row's tax-inclusive total cell through amount, so a blank cell gives
                // 0.
                lDS.PriceIncl = amount(Convert.ToString(lRow.Cells["hdrPriceIncl"].Value));
                // Every row is stamped with the current time and the user read once above.
                lDS.DateTimeRecieved = DateTime.Now;
                lDS.EmployeeID = lUserID;
                lDS.Remarks = Convert.ToString(lRow.Cells["hdrRemarks"].Value);
                lDS.IsCancelled = false;
                lDS.ExcludeTax = Convert.ToBoolean(lRow.Cells["hdrExclVat"].Value);
                lDetails.Add(lDS);
            }
            // All rows go to the server in one call, and its result is returned.
            return DBServer.SavePurchaseOrderDetails(lDetails);
        }

        /// <summary>
        /// Turns the saved order into a goods received under the same number: the header (supplier, storage area, tax,
        /// delivery and discount of the order), one detail per row (convertDetails), the totals and the goods on hand; the
        /// order is then marked received in full.
        /// </summary>
        private bool convertOrderToGRV(string pOrderNumber)
        {
            // Starts from the header object the server returns, then overwrites the fields below.
            BelraBex.GoodsReceived.GoodsReceivedHeader lHeader = DBServer.LoadGoodsReceivedHeader();
            lHeader.OrderNumber = pOrderNumber;
            // The invoice number is set to the order number as well.
            lHeader.InvoiceNumber = pOrderNumber;
            lHeader.Supplier = new GarletorAccount { accountID = mSupplierID };
            lHeader.VenueAccountNumber = VenueAccountTextBox.Text;
            lHeader.UserID = UsersComboBox.SelectedItem == null ? SdlCache.ActiveUserID : ((SdlCache.EmployeeInfo)UsersComboBox.SelectedItem).mUserID;
            lHeader.StorageAreaID = StorageAreaComboBox.SelectedItem == null ? 1 : ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;
            lHeader.TaxPercentage = Convert.ToDouble(amount(TaxPercTextBox.Text));
            lHeader.SupplierDiscount = Convert.ToDouble(amount(SupplierDiscountTextBox.Text));
            lHeader.DiscountInclTax = DiscountIncludeTaxCheckBox.Checked;
            lHeader.DeliveryCost = amount(DeliveryChargesTextBox.Text);
            lHeader.DeliveryIncludeTax = DeliveryIncludeTaxCheckBox.Checked;
            // The invoice is marked tax-inclusive, and the delivery date is now rather than the
            // order's delivery date.
            lHeader.InvoiceInclTax = true;
            lHeader.DeliveryDate = DateTime.Now;
            lHeader.SupplierContactID = SupplierContactPersonCbx.SelectedItem == null ? -1 : ((SdlCache.EmployeeInfo)SupplierContactPersonCbx.SelectedItem).mUserID;
            lHeader.ContactTel = SupplierContactTelTxb.Text;
            lHeader.ContactCell = SupplierContactCellTxb.Text;
            // an order is in the venue's own currency: GoodsReceive's "<None>" (-1, rate 1), which it opens the delivery with
            lHeader.CurrencyNumber = -1;
            lHeader.ForeignRate = 1;
            // "" as the old number: the header is new, so it is inserted (an unchanged number would update).
            DBServer.SaveGoodsReceivedHeader(ref lHeader, "");

            // Details are saved first, then totals. If either fails, the method returns before any
            // goods go on hand and before the order is marked complete; a failed convertDetails
            // also skips updateOrderTotals.
            if (!convertDetails(pOrderNumber) || !updateOrderTotals(pOrderNumber))
                return false;

            // the received units go on hand in the storage area at the lines' unit prices (the goods received form then
            // opens the delivery read-only)
            List<GoodsOnHand> lGoods = new List<GoodsOnHand>();
            // Reads the details just stored back from the server, so the goods on hand match the
            // stored lines, with TotalUnits as the units received.
            foreach (DetailsStruct lLine in DBServer.LoadGoodsReceivedDetails(new List<string> { pOrderNumber }))
                lGoods.Add(new GoodsOnHand { OrderNumber = pOrderNumber, ProductID = lLine.ProductID, StorageAreaID = lHeader.StorageAreaID, UnitsReceived = lLine.TotalUnits, UnitPrice = Convert.ToDouble(lLine.UnitPrice), TaxPercentage = lLine.TaxPercentage, ReceivingUserID = lHeader.UserID });
            // A failed save returns false and leaves the order's indicator unchanged.
            if (!DBServer.SaveGoodsOnHand(0, lGoods))
                return false;

            // The value 2 means received in full. Because an earlier save already cleared the
            // new/copy flags, saveHeader now updates the existing header with it.
            mCompletedIndicator = 2;
            return saveHeader();
        }

        /// <summary>Loads a stored order (or a copy of it, under a new internal number) into the header and the grid.</summary>
        private void LaodPurchaseOrder()
        {
            // Passes mCopyOrder so the server returns the order as a copy.
            PurchaseOrderInfo lInfo = DBServer.GetExistingPurchaseOrderInfo(mOrderNumber, mCopyOrder);
            // A copy starts with an empty supplier reference and gets a new internal number.
            SupplierRefNoTextBox.Text = mCopyOrder ? "" : lInfo.SupplierRef;
            if (mCopyOrder)
                generateNewInternalOrderNumber();
            else
                InternalOrderNoTextBox.Text = lInfo.InternalRef;
            // The pickers are set only when a real date is stored; otherwise they keep their
            // current values. saveHeader later takes the date from one picker and the time from
            // the other.
            if (lInfo.DeliveryDate > DateTimePicker.MinimumDateTime)
                DeliveryDatePicker.Value = DeliveryTimePicker.Value = lInfo.DeliveryDate;
            TaxPercTextBox.Text = lInfo.TaxPercentage;
            SupplierDiscountTextBox.Text = lInfo.SupplierDiscount.ToString("0.00");
            DeliveryChargesTextBox.Text = lInfo.DeliveryCharges.ToString("0.00");
            VenueAccountTextBox.Text = lInfo.VenueAccount;
            DiscountIncludeTaxCheckBox.Checked = lInfo.DiscountInclusiveTax;
            DeliveryIncludeTaxCheckBox.Checked = lInfo.DeliveryInclusiveTax;
            mSupplierID = lInfo.SupplierID;
            mContactID = lInfo.SupplierContactID;
            if (mSupplierID > 0)
                SupplierNameTextBox.Text = DBServer.LoadAccount(mSupplierID).name;
            // The contact numbers are set after loadSupplierContacts, so the numbers stored with
            // the order replace any the contact handler wrote during that load.
            loadSupplierContacts();
            SupplierContactTelTxb.Text = lInfo.ContactTel;
            SupplierContactCellTxb.Text = lInfo.ContactCell;
            setSelectedStorageArea(lInfo.StorageAreaID);
            // Selects the user who saved the order; if none matches, the current selection stays.
            foreach (SdlCache.EmployeeInfo lUser in UsersComboBox.Items)
            {
                if (lUser.mUserID == lInfo.UserID)
                    UsersComboBox.SelectedItem = lUser;
            }

            // Passes the tax percentage parsed from the text box filled above.
            foreach (PurchaseOrderTableInfo lLine in DBServer.GetExistingPurchaseOrderTableInfo(mOrderNumber, mCopyOrder, amount(TaxPercTextBox.Text)))
            {
                SdhProduct lProduct = SdlCache.GetProduct(lLine.ProductID);
                // Lines whose product is no longer in the cache are skipped.
                if (lProduct == null)
                    continue;
                addProductToDataGridView(lProduct, true);
                // Takes the last row as the one addProductToDataGridView just added.
                DataGridViewRow lRow = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1];
                // A copy drops the stored goods id and uses -1.
                lRow.Cells["hdrGoodsID"].Value = mCopyOrder ? -1 : lLine.GoodsID;
                lRow.Cells["hdrUnitsOrdered"].Value = lLine.UnitsOrdered;
                lRow.Cells["hdrUnitPriceIncl"].Value = lLine.UnitPriceIncl.ToString("0.00");
                lRow.Cells["hdrPriceIncl"].Value = lLine.TotalIncl.ToString("0.00");
                lRow.Cells["hdrPriceExcl"].Value = lLine.TotalExcl.ToString("0.00");
                lRow.Cells["hdrRemarks"].Value = lLine.Remarks;
                lRow.Cells["hdrUnitsRecieved"].Value = lLine.UnitsRecieved;
                lRow.Cells["hdrUnitsOutstanding"].Value = lLine.UnitsOutstanding;
                lRow.Cells["hdrExclVat"].Value = lLine.ExclVat;
            }
            // Recomputes the totals from the grid's rows.
            calculateOrderTotals();
        }
    }
}

namespace WelroVex
{
    using JalvaVel;

    public partial class PurchaseOrder
    {
        /// <summary>The supplier's contact person chosen: the order's contact numbers become the person's work and cell numbers.</summary>
        private void SupplierContactPersonCbx_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Does nothing while mIgnore is set or when nothing is selected.
            if (mIgnore || SupplierContactPersonCbx.SelectedItem == null)
                return;
            mContactID = ((SdlCache.EmployeeInfo)SupplierContactPersonCbx.SelectedItem).mUserID;
            // An id of 0 or below, or a contact the server cannot load, leaves the numbers
            // unchanged.
            if (mContactID <= 0)
                return;
            BelraBex.SdlContact lContact = SdlDB.DBServer.LoadContact(mContactID);
            if (lContact == null)
                return;
            SupplierContactTelTxb.Text = lContact.TelNumberWork;
            SupplierContactCellTxb.Text = lContact.TelNumberCell;
        }
    }
}
