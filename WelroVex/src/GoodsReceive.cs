/*
 * Captures a goods-received entry against a supplier, and in return mode records units sent back
 * from an entry already held. The header controls are filled and checked first:
 * SaveHeaderButton_Click runs doChecks, imports the online supplier's lines where there are any,
 * locks the header and calls changeFormSize(false) to show the line grid. Lines enter the grid
 * only through addGRVProducts. Every later cell edit passes through
 * OrderDataGrid_CellValueChanged, which rebuilds the related cells of that row and then calls
 * updateOrderTotal to refresh the totals text boxes and the raw totals kept in their Tags. These
 * handlers share the flags mUpdate, mIgnore and mDoDataChangeCheck, which stop the cell writes
 * they make from setting off further recalculation. Saving goes through doSave, which either
 * chains saveHeader, saveDetails, saveGoodsOnHand and the order-total update in that order, or
 * hands the whole job to saveGoodsReturned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Linq;

using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

using JalvaVel;

using SharedUtils;
using ObvoTec;

using LANREVO;

namespace WelroVex
{
    using SdlUser = BelraBex.SdlUser;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class GoodsReceive : FormTemplate
    {
        /// <summary>
        /// The supplier account picked through ChangeSupplierButton_Click. An accountID of zero or
        /// less is read as no supplier chosen. Its name and VenueReference feed the title bar, the
        /// return confirmation and the online-supplier test.
        /// </summary>
        private SdlAccount mAccount;
        /// <summary>
        /// Set each time the header Continue button runs, before doChecks is called. The internet
        /// check in doChecks, the row lookup in addGRVProducts and the automatic product picker in
        /// changeFormSize therefore all see the current supplier.
        /// </summary>
        private bool mIsOnlineSupplier = false;

        /// <summary>
        /// Cleared by addGRVProducts for the length of its row loop and set again at its end. While
        /// it is false, the cell handler returns early for every column except units received, so
        /// values copied in from a product list are kept as given.
        /// </summary>
        private bool mDoDataChangeCheck = false;
        /// <summary>
        /// Gate for recalculation in OrderDataGrid_CellValueChanged. Each case clears it before
        /// writing cells and sets it back afterwards, so the CellValueChanged events raised by
        /// those writes return at once. doChecks also reads it: while it is true, the
        /// purchase-order reference and internal order number checks are skipped.
        /// </summary>
        private bool mUpdate = false;
        /// <summary>
        /// One-shot skip. The next CellValueChanged call that gets past the earlier gates clears it
        /// and returns without recalculating. Error paths set it just before writing a zero into a
        /// cell, so the first event that write raises does not start a new round of maths.
        /// </summary>
        private bool mIgnore = false;
        /// <summary>
        /// When true, the header Continue button only renames the reference and opens the grid,
        /// without running doChecks or importing lines. Editing the inclusive unit price then also
        /// keeps the row's stored tax percentage.
        /// </summary>
        private bool mViewPrevEntry = false;
        private bool mCopyGRV = false;
        /// <summary>
        /// Return mode. doSave then runs saveGoodsReturned instead of the receive stages, and the
        /// details Close button never deletes the header. A units-to-return value above what is
        /// still held is reset to 0 and Save &amp; Close is disabled.
        /// </summary>
        private bool mSupplierReturn = false;

        /// <summary>
        /// Progress dialog opened by doSave and by the reference rename. saveDetails and
        /// saveGoodsReturned close it themselves before an early false, and doSave closes it again
        /// in its finally block.
        /// </summary>
        private FennolioWaitDiag wait;

        /// <summary>
        /// Callback type for the refresh event below. The event is static, so every subscriber is
        /// called after any instance of this form finishes a Save &amp; Close.
        /// </summary>
        public delegate void refreshFunc();
        public static event refreshFunc callerRefreshFunc;

        /// <summary>
        /// Reference the entry was opened under. Empty means a new entry, and only then can rows be
        /// removed. In the previous-entry view, a reference that differs from it triggers the
        /// rename in SaveHeaderButton_Click.
        /// </summary>
        private readonly string mOrderNumber = "";
        /// <summary>
        /// Tax held inside the delivery charge. With the inclusive box ticked it is D × t / (100 +
        /// t), so a charge of 115 at 15% gives 1725 / 115 = 15; with the box clear it is 0.
        /// SaveHeaderButton_Click sets it, updateOrderTotal refreshes it, and the save confirmation
        /// shows it.
        /// </summary>
        private decimal mDeliveryTaxAmount = 0;
        private IContainer components;
        private GroupBox HeaderGroupBox;
        public TextBox RefNoTextBox;
        private Label InvNoLabel;
        private TextBox OrderNoTextBox;
        private Label OrderNoLabel;
        private Button ChangeSupplierButton;
        private TextBox SupplierNameTextBox;
        private Label SupplierName;
        private Label EmployeeLabel;
        private ComboBox UsersComboBox;
        private TabDataGridView OrderDataGrid;
        private Button SaveCloseButton;
        private Button SaveHeaderButton;
        private Button ButtonCancel;
        private TextBox VenueAccountTextBox;
        private Label VenueAccountLabel;
        private Label OrderTotalLabel;
        private ComboBox StorageAreaComboBox;
        private Label StorageAreaLabel;
        private TextBox InvTaxPercTextBox;
        private Label InvTaxLabel;
        private TextBox SupplierDiscountTextBox;
        private Label SupplierDiscountLabel;
        private Button AddProductButton;
        private Button SaveButton;
        private CheckBox DiscountIncludeTaxCheckBox;
        private TextBox DeliveryTextBox;
        private Label DeliveryLabel;
        private GroupBox TotalsGroupBox;
        private TextBox InvoiceTotalExclTextBox;
        private Label LineItemsLabel;
        private TextBox InvoiceTotalTextBox;
        private Label InvoiceTotalLabel;
        private TextBox PlusDeliveryTextBox;
        private Label PlusDeliveryLabel;
        private TextBox LessDiscountTextBox;
        private Label LessDiscountLabel;
        private Panel DetailsPanel;
        private Button AddProducts;
        private Button RemoveButton;
        private Button HeaderCloseButton;
        private CheckBox DeliveryIncludeTaxCheckBox;
        private Label DeliveryIncludingTaxTotalLabel;
        private TextBox InvoiceTaxTextBox;
        private Label InvoiceTaxLabel;
        private Label LineTaxLabel;
        private Label labelDate;
        private DateTimePicker DeliveryDatedateTimePicker;
        private Button buttonDeSelectAll;
        private Button buttonSelectAll;
        private TextBox LineItemsDiscountTxb;
        private Label label1;
        /// <summary>
        /// The handlers below look these columns up by name as strings, such as Cells["hdrTotal"].
        /// Renaming a column here without changing those strings breaks the lookups at run time.
        /// </summary>
        private DataGridViewTextBoxColumn hdrProduct;
        private DataGridViewTextBoxColumn hdrUnitsToReturn;
        private DataGridViewTextBoxColumn hdrMeasurementType;
        private DataGridViewTextBoxColumn hdrMeasurement;
        private DataGridViewTextBoxColumn hdrTotNumUnits;
        private DataGridViewTextBoxColumn hdrTotalUnits;
        private DataGridViewTextBoxColumn hdrTaxPerc;
        private DataGridViewTextBoxColumn hdrNumUnits;
        private DataGridViewTextBoxColumn hdrNumUnitsReturned;
        private DataGridViewTextBoxColumn hdrUnitPrice;
        private DataGridViewTextBoxColumn hdrUnitPriceIncl;
        private DataGridViewTextBoxColumn hdrTotalExcl;
        private DataGridViewTextBoxColumn hdrTaxAmount;
        private DataGridViewTextBoxColumn hdrTotal;
        private DataGridViewCheckBoxColumn hdrExclVat;
        private DataGridViewTextBoxColumn hdrGoodsID;
        private DataGridViewTextBoxColumn hdrLineItemDiscountExcl;
        private DataGridViewTextBoxColumn hdrLineItemDiscountIncl;
        private Label labelForeignCurrency;
        private CheckBox checkBoxViewLocalCurr;
        private ComboBox comboBoxForeignCurrency;

        /// <summary> Load's all the currencies and sets up the form according to forex status </summary>
        /// <param name="pCurrencyNumber">If this is a -1 then set to &lt;None&gt; else set to currencyNumber </param>
        private void loadForeignCurrencies(int pCurrencyNumber)
        {
            // cs is a struct, so each Items.Add stores its own boxed copy. Setting SelectedItem to
            // an equal copy still selects the matching entry, because the combo box finds items by
            // equality, which for a struct compares the field values.
            ComboStruct cs = new ComboStruct();
            List<SdhCurrency> forex = SdlDB.DBServer.LoadAllCurrencies();

            // Clear the control
            this.comboBoxForeignCurrency.Items.Clear();
            // The local "<None>" entry always comes first. Its rate of 1 leaves amounts unchanged
            // in convertCurrAmount, and its ID of -1 makes convertCurrAmounts skip any conversion.
            cs.Text = "<None>";
            cs.ID = -1;
            cs.Rate = 1;
            cs.CurrancySymbol = SdlCache.ActiveVenueCurrencySymbol;

            // Add the default value - local currency '<None>' no forex
            this.comboBoxForeignCurrency.Items.Add(cs);
            if (pCurrencyNumber == -1)
                this.comboBoxForeignCurrency.SelectedItem = cs;

            // Prepare the rest of the data
            if (!SdlCache.ListIsNullOrEmpty(forex))
            {
                // One entry is added per loaded currency, in the order returned. The entry whose
                // CurrencyNumber equals pCurrencyNumber becomes selected. If none matches and
                // pCurrencyNumber is not -1, nothing is selected.
                foreach (SdhCurrency curr in forex)
                {
                    cs = new ComboStruct();
                    cs.Text = curr.Name;
                    cs.ID = curr.CurrencyNumber;
                    cs.Rate = curr.ExchangeRate;
                    cs.CurrancySymbol = curr.Symbol;
                    this.comboBoxForeignCurrency.Items.Add(cs);
                    if (curr.CurrencyNumber == pCurrencyNumber)
                        this.comboBoxForeignCurrency.SelectedItem = cs;
                }
            }
            else
            {
                // With no currencies loaded, the list keeps only "<None>" and is disabled, so the
                // entry stays in local currency.
                this.comboBoxForeignCurrency.Enabled = false;
            }
        }
        #region Properties
        /// <summary>
        /// Passes straight through to the base form. Sealed so no subclass can replace it;
        /// changeFormSize writes the details title through it.
        /// </summary>
        public sealed override string Text { get { return base.Text; } set { base.Text = value; } }
        #endregion

        /// <summary>
        /// Sets Text for each data grid column in code form
        /// </summary>
        private void setDataGridTypes()
        {
        }

        /// <summary>
        /// Initialises all the enforcing, and max column length
        /// </summary>
        private void doEnforcing()
        {
            // Each header text box is limited to the width of its column in SdlGoodsReceivedHeader
            // and to the listed characters. The delivery box takes only digits and dots, which
            // keeps letters out of the Convert.ToDecimal calls made on its text.
            FennolioValidateText.initialise(RefNoTextBox, SdlCache.UIColumnLength("SdlGoodsReceivedHeader", "InvoiceNumber"), @"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            FennolioValidateText.initialise(OrderNoTextBox, SdlCache.UIColumnLength("SdlGoodsReceivedHeader", "OrderNumber"), @"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(VenueAccountTextBox, SdlCache.UIColumnLength("SdlGoodsReceivedHeader", "VenueAccountNumber"), @"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(DeliveryTextBox, SdlCache.UIColumnLength("SdlGoodsReceivedHeader", "DeliveryCost"), "0-9,.", false);
        }

        /// <summary>
        /// Load users
        /// </summary>
        private void loadUsers()
        {
            SdlCache.EmployeeInfo user = new SdlCache.EmployeeInfo();

            // Only active users are listed, each under its display name, and the active user is
            // preselected. doChecks refuses to continue while no employee is selected.
            foreach (SdlUser u in SdlCache.Users)
            {
                if (u.IsActive == true)
                {
                    user.mName = SdlCache.DisplayName(u.UserID);
                    user.mUserID = u.UserID;
                    UsersComboBox.Items.Add(user);
                    if (u.UserID == SdlCache.ActiveUserID)
                        UsersComboBox.SelectedItem = user;
                }
            }
        }

        /// <summary>
        /// Load storage areas
        /// </summary>
        private void loadStorageAreas()
        {
            // Only active storage areas are listed. The area with AreaID 1 is preselected when it
            // is active; otherwise nothing is selected and doChecks asks for one.
            // saveGoodsReturned reads mID from the selected entry as its default area.
            SdlCache.ComboStruct entry = new SdlCache.ComboStruct();

            // storageArea
            foreach (StorageArea storArea in SdlCache.StorageAreas)
            {
                if (storArea.IsActive == true)
                {
                    entry.mID = storArea.AreaID;
                    entry.mDesc = storArea.Name;
                    StorageAreaComboBox.Items.Add(entry);
                    if (storArea.AreaID == 1)
                        StorageAreaComboBox.SelectedItem = entry;
                }
            }
        }

        /// <summary>
        /// Save header
        /// </summary>
        private void SaveHeaderButton_Click(object sender, EventArgs e)
        {
            // Worked out before any other check, so the delivery tax is current for
            // updateOrderTotal and the save message. Empty delivery and tax boxes hold "0" and
            // "0.00" from their TextChanged handlers, so these conversions do not meet empty text.
            if (DeliveryIncludeTaxCheckBox.Checked)
                mDeliveryTaxAmount = (Convert.ToDecimal(DeliveryTextBox.Text) * Convert.ToDecimal(InvTaxPercTextBox.Text.Trim()))
                        / (100M + Convert.ToDecimal(InvTaxPercTextBox.Text.Trim()));
            else mDeliveryTaxAmount = 0M;

            // An account ID of zero or less means no supplier has been chosen yet, so nothing past
            // this point may run.
            if (mAccount.accountID <= 0)
            {
                MessageBox.Show("First select the supplier !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                ChangeSupplierButton.Focus();
                return;
            }

            // A supplier counts as online only when it has a venue reference. For online suppliers
            // the manual product buttons are disabled, because their lines are imported instead.
            mIsOnlineSupplier = mAccount.accountID > 0 && !string.IsNullOrEmpty(mAccount.VenueReference);

            if (mIsOnlineSupplier)
            {
                AddProductButton.Enabled = AddProducts.Enabled = false;
            }

            // Resets the product column header text each time the details view is opened from
            // here.
            OrderDataGrid.Columns["hdrProduct"].HeaderText = "Product";

            // Check if this is a read only session
            if (mViewPrevEntry)
            {
                // Any exception in the rename is swallowed, so the totals refresh and the switch
                // to the grid below still run.
                try
                {
                    // The rename only happens when the reference really changed. Any reference
                    // already used by another header is refused first, so no two entries end up
                    // sharing an OrderNumber.
                    if (mOrderNumber != RefNoTextBox.Text)
                    {
                        // The count uses the reference text as typed, untrimmed, which is the same
                        // value the updates below write.
                        if (SdlDB.DBServer.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + SdlDB.SQLString(RefNoTextBox.Text.ToString(), false)) > 0)
                        {
                            MessageBox.Show(this, "Reference number already exists! \nPlease correct this before continuing.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            RefNoTextBox.Focus();
                            RefNoTextBox.SelectAll();
                            return;
                        }

                        // The header, detail and goods-on-hand rows are all moved from
                        // mOrderNumber to the new reference, one statement each, so the details
                        // and stock records keep pointing at the renamed header.
                        wait = new FennolioWaitDiag("Updating Reference Number...", "Updating");
                        this.Cursor = Cursors.WaitCursor;

                        // header
                        SdlDB.DBServer.SetDataSet1("UPDATE SdlGoodsReceivedHeader SET OrderNumber=" + SdlDB.SQLString(RefNoTextBox.Text, false) + " WHERE OrderNumber=" + SdlDB.SQLString(mOrderNumber, false));

                        // details
                        SdlDB.DBServer.SetDataSet1("UPDATE SdlGoodsReceivedDetail SET OrderNumber=" + SdlDB.SQLString(RefNoTextBox.Text, false) + " WHERE OrderNumber=" + SdlDB.SQLString(mOrderNumber, false));

                        // goods on hand
                        SdlDB.DBServer.SetDataSet1("UPDATE SdlGoodsOnHand SET OrderNumber=" + SdlDB.SQLString(RefNoTextBox.Text, false) + " WHERE OrderNumber=" + SdlDB.SQLString(mOrderNumber, false));
                        wait.kill();
                        this.Cursor = Cursors.Default;
                    }
                }
                catch { }
                // In the previous-entry view doChecks is not run, the grid is not unlocked and no
                // lines are imported. Only the totals and the view change.
                updateOrderTotal();
                changeFormSize(false);
                return;
            }

            // Every header check has to pass before any lines are imported or the grid is
            // unlocked.
            if (doChecks())
            {
                if (mIsOnlineSupplier)
                {
                    // Loads the online supplier's GRVs for mAccount; a null list imports nothing.
                    // Every line of every GRV becomes one entry with ProdID -1, which tells
                    // addGRVProducts to find the product by the supplier's product name.
                    // Quantities and amounts are copied across as text.
                    var bf = new Bidfoods(mAccount).GRVs;
                    List<GoodsRecieveProductSelect.ProductDetails> products = new List<GoodsRecieveProductSelect.ProductDetails>();

                    if (bf != null)
                    {
                        foreach (Bidfoods.GRV grv in bf)
                        {
                            foreach (Bidfoods.GRVLine line in grv.LineItems)
                            {
                                products.Add(new GoodsRecieveProductSelect.ProductDetails()
                                {
                                    ProdID = -1,
                                    UnitsRecieved = line.Qty.ToString(),
                                    TotalUnitsRecieved = line.Qty.ToString(),
                                    UnitPriceTaxExcl = line.UnitpriceExcl.ToString(),
                                    UnitPriceTaxIncl = line.UnitpriceIncl.ToString(),
                                    TaxAmmount = line.VatAmount.ToString(),
                                    TotalExcl = line.ExtendedCostExcl.ToString(),
                                    TotalIncl = line.ExtendedCostIncl.ToString(),
                                    TotalUnits = "0",
                                    Discount = "0",
                                    ExVatTick = false,
                                    SupplierProduct = line.ProductName,
                                    SupplierUOM = line.UOM
                                });
                            }
                        }
                    }

                    // Imported lines go through the same row builder as manually picked products.
                    addGRVProducts(products);
                }

                // The header is locked once the grid opens, so the tax percentage and supplier
                // that the line maths depends on cannot change underneath it.
                OrderDataGrid.Enabled = true;
                HeaderGroupBox.Enabled = false;
                // The Units To Return column is shown whenever the grid opens after a passed
                // header check, in receive and return mode alike.
                OrderDataGrid.Columns["hdrUnitsToReturn"].Visible = true;
                updateOrderTotal();
                // Switching to the details view sets mUpdate. For an offline supplier with an
                // empty grid it also opens the product picker.
                changeFormSize(false);
            }
        }

        /// <summary>
        /// Save details
        /// </summary>
        private bool saveDetails()
        {
            // Builds one detail record per grid row and stops at the first incomplete row. The
            // wait dialog is closed before returning false, because the caller opened it.
            List<DetailsStruct> details = new List<DetailsStruct>();
            foreach (DataGridViewRow row in OrderDataGrid.Rows)
            {
                if (!row.IsNewRow)
                {
                    // The trimmed reference is the key for every detail record, the same trimmed
                    // form doChecks tested for duplicates.
                    DetailsStruct detStruct = new DetailsStruct() { OrderNumber = RefNoTextBox.Text.Trim() };
                    // product
                    if (row.Cells["hdrProduct"].Value != null)
                        detStruct.ProductID = (int)row.Tag;
                    else
                    {
                        // A null product cell stops the whole save. By this point, cost prices
                        // from earlier rows have already been written to their products.
                        MessageBox.Show("Please select a product first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        wait.kill();
                        return false;
                    }

                    // number units
                    if (row.Cells["hdrNumUnits"].Value == null)
                    {
                        MessageBox.Show("Please enter the number of units received !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        wait.kill();
                        return false;
                    }

                    // price per unit
                    if (row.Cells["hdrUnitPrice"].Value == null)
                    {
                        MessageBox.Show("Please enter the unit price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        wait.kill();
                        return false;
                    }

                    // inputOK, which doSave runs first, refuses rows with zero or negative units
                    // received, so the division below has a non-zero divisor. For example, a total
                    // excl of 100 over 4 units gives a unit price of 25 before the discount.
                    detStruct.UnitsReceived = Convert.ToDecimal(row.Cells["hdrNumUnits"].Value);
                    // The unit price is taken from the tax-exclusive line total, so it reflects
                    // any edit made to the total rather than to the price cell.
                    detStruct.UnitPrice = Convert.ToDecimal(row.Cells["hdrTotalExcl"].Value) /
                                          Convert.ToDecimal(row.Cells["hdrNumUnits"].Value);

                    // Falls back to the units received when no measured total exists. For example,
                    // a unit-counted line with a total units value of 0 and 6 received stores 6.
                    detStruct.TotalUnits = Convert.ToDecimal(Convert.ToDecimal(row.Cells["hdrTotalUnits"].Value.ToString()) > 0 ?
                        row.Cells["hdrTotalUnits"].Value.ToString() : row.Cells["hdrNumUnits"].Value.ToString());

                    // Goods on hand starts out equal to the full quantity received on the line.
                    detStruct.TotalGoodsOnHand = detStruct.TotalUnits;

                    detStruct.TaxPercentage = Convert.ToDouble(row.Cells["hdrTaxPerc"].Value);

                    // The measurement ID follows the unit type text written by addGRVProducts.
                    // "mg" looks up a weight by the measurement text, "ml" looks up a volume, and
                    // "Units" or an empty measurement gives 0. Any other type text leaves the
                    // struct's default value.
                    if (row.Cells["hdrMeasurement"].Value != null)
                    {
                        if (row.Cells["hdrMeasurementType"].Value.ToString() == "mg")
                            detStruct.MeasurementID = SdlCache.GetProductWeightID(row.Cells["hdrMeasurement"].Value.ToString());
                        else if (row.Cells["hdrMeasurementType"].Value.ToString() == "ml")
                            detStruct.MeasurementID = SdlCache.GetProductVolumeID(row.Cells["hdrMeasurement"].Value.ToString());
                        else if (row.Cells["hdrMeasurementType"].Value.ToString() == "Units")
                            detStruct.MeasurementID = 0;
                    }
                    else detStruct.MeasurementID = 0;

                    detStruct.Discount = Convert.ToDecimal(row.Cells["hdrLineItemDiscountExcl"].Value.ToString());
                    // The line discount is spread evenly over the units. For example, a total excl
                    // of 100 over 4 units with a discount of 8 gives 25 − 2 = 23 per unit.
                    detStruct.UnitPrice -= detStruct.Discount / Convert.ToDecimal(row.Cells["hdrNumUnits"].Value);

                    details.Add(detStruct);

                    // go thru products and update price
                    var prod = SdlCache.GetProduct(detStruct.ProductID);
                    // The product's cost price is overwritten with the net unit price from this
                    // line. If the same product appears on several rows, the last row processed
                    // sets the cost.
                    prod.CostPrice = detStruct.UnitPrice;
                    // The product is saved inside the loop, row by row, ahead of the single detail
                    // save below. Cost prices from earlier rows are therefore already stored when
                    // a later row stops the loop or the detail save returns false.
                    SdlDB.DBServer.SaveProduct(ref prod);
                }
            }

            // All rows go to the database in one call, and its result becomes this method's
            // result. doSave only moves on to goods on hand when it is true.
            return SdlDB.DBServer.SaveGoodsReceivedDetails(details);
        }

        /// <summary>
        /// Save goods returned
        /// </summary>
        private bool saveGoodsReturned()
        {
            GoodsReturnDetailsStruct grDetails;
            List<GoodsReturnDetailsStruct> grDetailsCol = new List<GoodsReturnDetailsStruct>();
            List<string> lnStr = new List<string>();

            // The selected storage area ID. It is used both as the default area for a return and
            // to look up the balance left in that area.
            int storID = Convert.ToInt32((((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID).ToString());
            string orderNumber = RefNoTextBox.Text.Trim();

            SdhProduct product = null;
            decimal unitsToReturn = 0;
            int goodsID = -1;
            double taxPerc = 0;
            decimal totalUnits = 0;
            int measureID = 0;

            // Check cell values
            foreach (DataGridViewRow row in OrderDataGrid.Rows)
            {
                // The first pass checks every row before any return record is built, so a bad row
                // stops the method with nothing collected.
                if (!row.IsNewRow)
                {
                    if (row.Cells["hdrProduct"].Value == null)
                    {
                        MessageBox.Show("Please select a product first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        wait.kill();
                        return false;
                    }

                    if (row.Cells["hdrNumUnits"].Value == null)
                    {
                        MessageBox.Show("Please enter the number of units received !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        wait.kill();
                        return false;
                    }

                    if (row.Cells["hdrUnitPrice"].Value == null)
                    {
                        MessageBox.Show("Please enter the unit price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        wait.kill();
                        return false;
                    }
                }
            }

            // Check return amount's
            foreach (DataGridViewRow row in OrderDataGrid.Rows)
            {
                // Rows with zero, negative or empty return quantities are skipped, not rejected.
                unitsToReturn = Convert.ToDecimal(row.Cells["hdrUnitsToReturn"].Value);

                // The grid does not let users add rows, so this second pass needs no IsNewRow
                // test. Convert.ToDecimal turns an empty cell into 0, which is skipped here.
                if (unitsToReturn <= 0)
                    continue;

                // The product comes from the row Tag. A product no longer in the cache is skipped.
                product = SdlCache.GetProduct((int)row.Tag);

                if (product == null)
                    continue;

                goodsID = Convert.ToInt32(row.Cells["hdrGoodsID"].Value);
                taxPerc = Convert.ToDouble(row.Cells["hdrTaxPerc"].Value);
                // Same fallback as in saveDetails: a measured total above 0 is used, otherwise the
                // units received.
                totalUnits = Convert.ToDecimal(Convert.ToDecimal(row.Cells["hdrTotalUnits"].Value) > 0 ?
                        row.Cells["hdrTotalUnits"].Value : row.Cells["hdrNumUnits"].Value);
                measureID = 0;

                if (row.Cells["hdrMeasurement"].Value != null)
                {
                    if (row.Cells["hdrMeasurementType"].Value.ToString() == "mg")
                        measureID = SdlCache.GetProductWeightID(row.Cells["hdrMeasurement"].Value.ToString());
                    else if (row.Cells["hdrMeasurementType"].Value.ToString() == "ml")
                        measureID = SdlCache.GetProductVolumeID(row.Cells["hdrMeasurement"].Value.ToString());
                    else if (row.Cells["hdrMeasurementType"].Value.ToString() == "Units")
                        measureID = 0;
                }

                decimal unitPrice;
                // A price that does not parse leaves unitPrice at 0 instead of stopping the
                // return.
                decimal.TryParse(row.Cells["hdrUnitPrice"].Value.ToString(), out unitPrice);

                grDetails = new GoodsReturnDetailsStruct {
                    GoodsID = goodsID,
                    OrderNumber = orderNumber,
                    ProductID = product.ProductID,
                    UnitPrice = unitPrice,
                    TaxPercentage = taxPerc,
                    TotalGoodsOnHand = totalUnits,
                    MeasurementID = measureID,
                    UnitsReturned = unitsToReturn
                };

                if (product.IsStockItem)
                {
                    // The requested units are converted into the same measure as the stored
                    // balance before the two are compared.
                    decimal amountRemaining = getRemainingGRVAmmount(grDetails.OrderNumber, grDetails.ProductID, storID);
                    // For example, a bulk volume product returning 2 units gives 2000 ml to
                    // compare against the balance. A non-bulk one with a sales quantity of 750
                    // gives 1500.
                    decimal amountToReturn = unitsToMeasurement(grDetails.ProductID, grDetails.UnitsReturned);

                    // The selected area alone cannot cover the return, so the balance across all
                    // storage areas is checked next. The return is refused outright only if even
                    // that total falls short.
                    if (amountRemaining < amountToReturn)
                    {
                        decimal total = SdlDB.DBServer.GetGRVProductBalanceInAllStorageAreas(grDetails.ProductID, grDetails.OrderNumber);
                        if (total < amountToReturn)
                        {
                            MessageBox.Show("Can not return stock amount as there is only "
                                + total.ToString("0.00") + " " + row.Cells["hdrMeasurementType"].Value.ToString()
                                + " of stock remaining for this product (" + row.Cells["hdrProduct"].Value.ToString() + ") for the GRV!",
                                "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // Unlike the cancelled-dialog case further down, this refusal ends the
                            // whole return: nothing collected so far is saved.
                            return false;
                        }

                        // When the product appears on more than one row, the unit price is passed
                        // on so the dialog can tell the lines apart. Otherwise null is passed.
                        bool hasProductMultipleTime = OrderDataGrid.Rows.Cast<DataGridViewRow>().Count(r => ((int)r.Tag) == grDetails.ProductID) > 1;

                        // Ask the amount to be returned per storage area;
                        GoodsReturnByStorageArea frmStorageReturn = new GoodsReturnByStorageArea(grDetails.ProductID, grDetails.OrderNumber, grDetails.UnitsReturned, hasProductMultipleTime ? (decimal?)grDetails.UnitPrice : null);
                        // The dialog is modal, and its ReturnData is read once it closes.
                        frmStorageReturn.ShowDialog();

                        // Cancelling the per-area dialog, or returning no rows from it, skips this
                        // product. The rest of the return still goes ahead.
                        if (frmStorageReturn.ReturnData == null || frmStorageReturn.ReturnData.Count <= 0)
                            continue;

                        foreach (var item in frmStorageReturn.ReturnData)
                        {
                            // Each storage area gets its own copy of the record, differing only in
                            // area and quantity.
                            GoodsReturnDetailsStruct grDetailsNew = cloneGoodsReturnDetails(grDetails);
                            grDetailsNew.StorageAreaID = item.StorageAreaID;
                            grDetailsNew.UnitsReturned = item.UnitsToReturn;

                            grDetailsCol.Add(grDetailsNew);
                            lnStr.Add(row.Cells["hdrProduct"].Value.ToString() + " (" + grDetailsNew.UnitsReturned.ToString() + " units - " + SdlCache.GetStorageAreaName(grDetailsNew.StorageAreaID) + ") \n");
                        }
                    }
                    else
                    {
                        // Get the selected storage id
                        grDetails.StorageAreaID = storID;
                        // The selected area's balance covers the request, so the whole quantity is
                        // taken from that area.
                        grDetailsCol.Add(grDetails);
                        lnStr.Add(row.Cells["hdrProduct"].Value.ToString() + " (" + grDetails.UnitsReturned.ToString() + " units) \n");                        
                    }
                }
                else
                {
                    // Set to -1 on non-stock items
                    grDetails.StorageAreaID = -1;
                    // Non-stock items skip both balance checks and are saved without an area.
                    grDetailsCol.Add(grDetails);
                    lnStr.Add(row.Cells["hdrProduct"].Value.ToString() + " (" + grDetails.UnitsReturned.ToString() + " units) \n");
                }
            }

            // Nothing is saved unless at least one line qualifies and the user confirms.
            if (grDetailsCol.Count > 0)
            {
                // The message names the supplier but not the individual lines being returned.
                string str = "The selected products will be returned to " + mAccount.name;
                str += "\n Would you like to Continue ?";

                // Answering No returns false, the same result as having nothing to return, so Save
                // & Close leaves the form open.
                if (MessageBox.Show(this, str, "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    return SdlDB.DBServer.SaveGoodsReturnedDetails(grDetailsCol, SdlCache.ActiveUserID);
            }
            return false;
        }

        /// <summary>
        /// Creates new object basing on the given object
        /// </summary>
        private GoodsReturnDetailsStruct cloneGoodsReturnDetails(GoodsReturnDetailsStruct pGrDetails)
        {
            // Create new object and initialise
            GoodsReturnDetailsStruct newGrDetails = new GoodsReturnDetailsStruct
            {
                GoodsID = pGrDetails.GoodsID,
                OrderNumber = pGrDetails.OrderNumber,
                ProductID = pGrDetails.ProductID,
                UnitsReturned = pGrDetails.UnitsReturned,
                UnitPrice = pGrDetails.UnitPrice,
                TaxPercentage = pGrDetails.TaxPercentage,
                MeasurementID = pGrDetails.MeasurementID,
                TotalGoodsOnHand = pGrDetails.TotalGoodsOnHand,
                StorageAreaID = pGrDetails.StorageAreaID
            };

            // Each of the nine fields is copied by hand. A field added to GoodsReturnDetailsStruct
            // must be added here too, or the per-area copies will lose it.
            return newGrDetails;
        }

        /// <summary>
        /// Convert the given units to units in the correct measurment(s)
        /// </summary>
        private decimal unitsToMeasurement(int pProductID, decimal pUnits)
        {
            // The result is in the unit the stock balance is kept in: ml for volume, mg for
            // weight, and plain units otherwise.
            decimal result = 0;
            MeasurementTypes measureType = SdlCache.GetProductMeasurementType(pProductID);

            switch (measureType)
            {
                case MeasurementTypes.Volume:
                    SdhProduct prod = SdlCache.GetProduct(pProductID);
                    // A bulk volume product counts units as litres, so 3 units give 3000 ml.
                    // Otherwise each unit holds SalesQuantity, so 3 units of 330 give 990.
                    if (prod.IsBulkProduct)
                        result = pUnits * 1000;
                    else
                        result = pUnits * prod.SalesQuantity;
                    break;
                case MeasurementTypes.Weight:
                    SdhProduct prod2 = SdlCache.GetProduct(pProductID);
                    // A bulk weight product counts units as kilograms, so 2 units give 2000000 mg.
                    // Otherwise 2 units with a SalesQuantity of 500 give 1000.
                    if (prod2.IsBulkProduct)
                        result = pUnits * 1000000;
                    else
                        result = pUnits * prod2.SalesQuantity;
                    break;
                case MeasurementTypes.Unspecified:
                default:
                    // Products with no measurement type, or with any other type, pass through
                    // unchanged.
                    result = pUnits;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the remaining Invoice ammount
        /// </summary>
        /// <param name="pOrderNumber">GRV number string</param>
        /// <param name="pProductID">The product ID</param>
        /// <param name="pStorageAreaID">The storage area ID the product is stored in.</param>
        /// <returns>A decimal type for this value</returns>
        private decimal getRemainingGRVAmmount(string pOrderNumber, int pProductID, int pStorageAreaID)
        {
            decimal amount = 0;
            // Reads only non-negative balances for this order, product and area. The order number
            // is quoted through SQLString, and the IDs are integers placed straight into the text.
            // NOLOCK is the SQL Server hint that reads without waiting on locks, so uncommitted
            // rows can be counted.
            string select = "SELECT BalanceAvail FROM SdlGoodsOnHand (NOLOCK) WHERE OrderNumber=" + SdlDB.SQLString(pOrderNumber, false)
                + " AND BalanceAvail>=0 AND ProductID=" + pProductID + " AND StorageAreaID=" + pStorageAreaID;


            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(select));
            // A missing table gives 0. Several matching rows are summed, so an order holding the
            // product in more than one record at this area returns their total.
            if (dt == null)
                return 0;

            foreach (DataRow dr in dt.Rows)
                amount += SdlDB.SQLGetDecimal(dr[0]);

            return amount;
        }

        /// <summary>
        /// This method checks if the input is OK
        /// </summary>
        private bool inputOK()
        {
            // Refuses an empty grid, and any row with a blank product or with zero or negative
            // units received.
            if (OrderDataGrid.Rows.Count <= 0)
            {
                MessageBox.Show("Please select a product first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            foreach (DataGridViewRow row in OrderDataGrid.Rows)
            {
                if (!row.IsNewRow)
                {
                    // Only an empty-string product is caught here. A null product cell passes and
                    // is reported later by saveDetails.
                    if (row.Cells["hdrProduct"].Value != null && row.Cells["hdrProduct"].Value.ToString() == "")
                    {
                        MessageBox.Show("Please select a product first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        // Selecting the column flags it to the user; no single row is picked out.
                        hdrProduct.Selected = true;
                        return false;
                    }

                    // Convert.ToDecimal returns 0 for a null cell, so an empty units cell fails
                    // this test too.
                    if (Convert.ToDecimal(row.Cells["hdrNumUnits"].Value) <= 0)
                    {
                        MessageBox.Show("Please make sure the Units Received column is completed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        hdrNumUnits.Selected = true;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Preliminary checks
        /// </summary>
        private bool doChecks()
        {
            // Filled through the ref argument of IsDouble below.
            bool isOk = false;

            // Check reference number !
            if (RefNoTextBox.Text == "")
            {
                MessageBox.Show("First enter the reference number !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                RefNoTextBox.Focus();
                return false;
            }

            // Check if the reference already exists
            if (SdlDB.DBServer.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + SdlDB.SQLString(RefNoTextBox.Text.Trim(), false)) > 0
                || (SdlDB.DBServer.CountRows("SdlPurchaseOrderHeader", "WHERE OrderNumber=" + SdlDB.SQLString(RefNoTextBox.Text.Trim().ToUpper(), false)) > 0
                && !mUpdate))
            {
                // An existing goods-received header with the trimmed reference always blocks. A
                // purchase order with the same reference in upper case blocks only while mUpdate
                // is false.
                MessageBox.Show("The reference number already exists !\nReference numbers cannot be the same !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                RefNoTextBox.Focus();
                return false;
            }

            // Check if the internal order number already exists
            if ((SdlDB.DBServer.CountRows("SdlPurchaseOrderHeader", "WHERE InternalOrderNumber=" + SdlDB.SQLString(OrderNoTextBox.Text.Trim().ToUpper(), false)) > 0) && !mUpdate)
            {
                // Like the reference test, this purchase-order check on the upper-cased internal
                // order number applies only while mUpdate is false.
                MessageBox.Show("The Internal Order Number already exits on a Purchase Order !\nInternal Order Numbers cannot be the same !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                OrderNoTextBox.Focus();
                return false;
            }

            // Check if stock for this day has been closed
            if (SdlDB.DBServer.CountRows1("SdClosingStock", DeliveryDatedateTimePicker.Value, "WHERE DateClosed >=@SelectedDate", "@SelectedDate") > 0)
            {
                // The query counts closing-stock rows dated on or after the delivery date, so a
                // later close also blocks an earlier delivery. For example, stock closed on the
                // 10th blocks a delivery dated the 9th.
                MessageBox.Show("Stock has already been closed for this day, please select a different delivery date !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                DeliveryDatedateTimePicker.Focus();
                return false;
            }

            // Check the Supplier Discount format
            FennolioValidate.mFennolioValidate.IsDouble(SupplierDiscountTextBox, ref isOk);
            if (!isOk)
            {
                MessageBox.Show("Supplier Discount is in incorrect format !\nPlease use '0.00' format !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                SupplierDiscountTextBox.Focus();
                return false;
            }

            // Check tax %
            try
            {
                // Only the conversions matter here. Any text that fails, the tax percentage
                // included, lands in the catch and shows the delivery message.
                double taxPercentage = Convert.ToDouble(InvTaxPercTextBox.Text.Trim());

                if (!DeliveryIncludeTaxCheckBox.Checked)
                {
                    decimal devTax = Convert.ToDecimal(DeliveryTextBox.Text) * (Convert.ToDecimal(taxPercentage) / 100);
                }
                else
                {
                    decimal devTax = Convert.ToDecimal(DeliveryTextBox.Text) * (Convert.ToDecimal(taxPercentage))
                        / (100M + Convert.ToDecimal(taxPercentage));
                }
            }
            catch
            {
                MessageBox.Show(this,"Please enter a valid delivery cost amount!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                DeliveryTextBox.Focus();
                return false;
            }

            // Check if supplier has been selected.
            if (SupplierNameTextBox.Text == "")
            {
                // SupplierNameTextBox is read-only and filled only by ChangeSupplierButton_Click,
                // so it stays empty until a supplier has been chosen.
                MessageBox.Show("First select the supplier !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                ChangeSupplierButton.Focus();
                return false;
            }

            if (StorageAreaComboBox.SelectedIndex < 0)
            {
                MessageBox.Show("First select the storage area !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                StorageAreaComboBox.Focus();
                return false;
            }

            if (UsersComboBox.SelectedIndex < 0)
            {
                MessageBox.Show("First select the employee !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                UsersComboBox.Focus();
                return false;
            }

            // Online suppliers need a live connection before their lines can be pulled.
            if (mIsOnlineSupplier && !SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show("Internet required for online supplier !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                OrderNoTextBox.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Close button clicked event
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Outside return mode, an open Save & Close means the entry is unsaved. Confirming the
            // close deletes the header stored under the current reference.
            if (!mSupplierReturn)
            {
                // An enabled Save & Close is taken to mean the entry is still open for saving.
                if (SaveCloseButton.Enabled)
                {
                    if (MessageBox.Show(this,"Closing this window will cause you to lose all entries that you have entered so far and cannot be undone !\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
                        == DialogResult.Yes)
                    {
                        if (!mSupplierReturn)
                        {
                            // Only the header row under the trimmed reference is deleted. The
                            // statement goes through the data-set call, and the returned table is
                            // not read.
                            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("DELETE FROM SdlGoodsReceivedHeader WHERE OrderNumber="
                                + SdlDB.SQLString(RefNoTextBox.Text.Trim(), false)));
                        }

                        Close();
                    }
                }
                else
                {
                    // With Save & Close disabled, the form closes without asking or deleting.
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Change supplier clicked event
        /// </summary>
        private void ChangeSupplierButton_Click(object sender, EventArgs e)
        {
            var form = new SuhAccountContacts(SuhAccountContacts.AccountTypes.SupplierAndVenue);
            // ShowDialog is modal, so AccountID is read after the list closes. A value of zero or
            // less leaves the form as it was.
            form.ShowDialog(this);
            // Choosing the venue's own account forces the tax, delivery and discount to zero and
            // locks those fields.
            if (form.AccountID == SdlCache.ActiveVenueAccountID)
            {
                mAccount = SdlDB.DBServer.LoadAccount(form.AccountID);
                SupplierNameTextBox.Text = mAccount.name;
                VenueAccountTextBox.Text = "Venue Account";
                InvTaxPercTextBox.Text = "0";
                DeliveryTextBox.Text = SupplierDiscountTextBox.Text = "0.00";
                // All six header inputs that could add tax, delivery or discount are disabled
                // together, so the total maths sees only zeros for them.
                VenueAccountTextBox.Enabled = SupplierDiscountTextBox.Enabled =
                    DeliveryTextBox.Enabled = DeliveryIncludeTaxCheckBox.Enabled =
                    DiscountIncludeTaxCheckBox.Enabled = InvTaxPercTextBox.Enabled = false;
            }
            else if (form.AccountID > 0)
            {
                mAccount = SdlDB.DBServer.LoadAccount(form.AccountID); // Load the new supplier
                SupplierNameTextBox.Text = mAccount.name; // set the text
                VenueAccountTextBox.Text = "Venue Account"; // Set the Venue account back

                // Set the tax amount to the default if it is zero
                if (InvTaxPercTextBox.Text == "0")
                {
                    // Only the exact text "0" is replaced, as left by the venue account branch. A
                    // box the user emptied shows "0.00" from its TextChanged handler and keeps it.
                    int defTaxID = SdlCache.GetDefaultTaxID(); // Get the default tax id
                    double defTaxAmount = SdlCache.GetTaxInfo(defTaxID).mPercentage; // Get the tax percentage
                    InvTaxPercTextBox.Text = defTaxAmount.ToString(); // Set the default tax value
                }

                // Enable the controls.
                DeliveryTextBox.Enabled = VenueAccountTextBox.Enabled = SupplierDiscountTextBox.Enabled =
                    DeliveryIncludeTaxCheckBox.Enabled = DiscountIncludeTaxCheckBox.Enabled =
                    InvTaxPercTextBox.Enabled = RefNoTextBox.Enabled = true;

                // An empty delivery box is filled with "0.00" once the controls are re-enabled.
                if (string.IsNullOrEmpty(DeliveryTextBox.Text))
                    DeliveryTextBox.Text = "0.00";
            }
        }

        /// <summary>
        /// Save Close clicked event
        /// </summary>
        private void SaveCloseButton_Click(object sender, EventArgs e)
        {
            try { foreach (DataGridViewRow row in OrderDataGrid.Rows) { if (row.Cells[hdrExclVat.Index].Value != null) { bool temp = (bool)row.Cells[hdrExclVat.Index].Value; } } }
            catch { }

            // The refresh callback runs only after a successful save.
            if (doSave(mSupplierReturn))
            {
                // The form closes first, and only then are the refresh subscribers called.
                Close();
                if (callerRefreshFunc != null)
                    callerRefreshFunc();  // Call the delegate
            }
        }

        /// <summary>
        /// Save clicked event
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // SaveButton is set invisible in InitializeComponent. The result is ignored, and the
            // form stays open whichever way the save goes.
            doSave(mSupplierReturn);
        }

        /// <summary>
        /// Saves the Goods Received entry (in stages)
        /// </summary>
        private bool doSave(bool isReturn = false)
        {
            bool result = false;

            // Receive mode validates, confirms and saves in stages. Return mode hands everything
            // to saveGoodsReturned, which runs its own checks and confirmation.
            if (!isReturn)
            {
                // Verify that input is OK !
                if (!inputOK())
                    return false;

                // Sets the currency to the local currency 
                if (checkBoxViewLocalCurr.Checked == true)
                    checkBoxViewLocalCurr.Checked = false;

                // Unchecking the local view raises checkBoxViewLocalCurr_CheckedChanged, which
                // calls convertCurrAmounts(false). For a real foreign currency, that multiplies
                // the grid prices, supplier discount and delivery by the rate and reruns
                // updateOrderTotal. The selected currency's symbol then labels the amounts in the
                // message.
                ComboStruct cs = (ComboStruct)comboBoxForeignCurrency.SelectedItem;

                // Validate if the user wishes to continue
                if (MessageBox.Show("Please verify that the information below is correct as per supplier invoice. Once captured, this cannot be reversed.\n\n"
                    + "Order Total : " + InvoiceTotalTextBox.Text.Trim() + "\n"
                    + "Tax Total : " + getTotal(InvoiceTaxTextBox.Text).ToString(cs.CurrancySymbol + " 0.00") + "\n"
                    + "Delivery Tax : " + mDeliveryTaxAmount.ToString(cs.CurrancySymbol + " 0.00") + "\n"
                    + "Line Item Discount : " + getTotal(LineItemsDiscountTxb.Text).ToString(cs.CurrancySymbol + " 0.00") + "\n\n" + "Continue ?",
                    "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    // Switch feedback back to the Foreign Currency.
                    checkBoxViewLocalCurr.Checked = true;

                    // Create the wait dialog - this will keep it updated on how much completed.
                    wait = new FennolioWaitDiag("Saving entry...", "Saving");
                    // Re-checking the box above has already divided the amounts back by the rate
                    // before the save stages read them. The finally block restores the wait cursor
                    // and closes the dialog whatever happens.
                    this.Cursor = Cursors.WaitCursor;
                    // Each stage runs only when the one before it returned true. A failure names
                    // the failed stage, leaves result false, and does not undo stages already
                    // stored.
                    try
                    {
                        // Saving header (doChecks has already been done, all validation is complete by this point.)
                        if (saveHeader())
                        {
                            // Saving all the details
                            if (saveDetails())
                            {
                                // Saving Goods on hand - which is the GRV stock control
                                if (saveGoodsOnHand())
                                {
                                    // The Tags hold the raw totals worked out by updateOrderTotal.
                                    // Reading them avoids parsing the formatted text that carries
                                    // the currency symbol.
                                    double total = Convert.ToDouble(InvoiceTotalTextBox.Tag);
                                    double tax = Convert.ToDouble(InvoiceTaxTextBox.Tag);

                                    // A false result here shows no message. The method then
                                    // returns false, with the header, details and goods on hand
                                    // already stored.
                                    if (SdlDB.DBServer.UpdateOrderTotals(this.RefNoTextBox.Text.Trim(), total, tax))
                                    {
                                        // Update the products
                                        if (SdlDB.DBServer.ReloadProducts())
                                        {
                                            // The product cache is refilled from the database only
                                            // when ReloadProducts returns true, picking up the
                                            // cost prices saveDetails wrote.
                                            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
                                        }

                                        // The activity text carries the delivery date and the
                                        // upper-cased reference.
                                        SdlDB.DBServer.AddActivity(
                                            string.Format("Goods Received was saved for the Delivery Date : {0}, Supplier Ref Number : {1}",
                                            DeliveryDatedateTimePicker.Value, RefNoTextBox.Text.Trim().ToUpper()),
                                            ActivityCategory.GoodsReceived, -1, SdlCache.ActiveUserID);
                                        result = true;
                                    }
                                }
                                else
                                    MessageBox.Show("Could not Save Goods On Hand, Please contact semper support", "Goods On Hand", MessageBoxButtons.OK, MessageBoxIcon.Stop);// Show the user an error
                            }
                            else
                                MessageBox.Show("Could not Save Goods Received Details, Please contact semper support", "Goods Received Details", MessageBoxButtons.OK, MessageBoxIcon.Stop);// Show the user an error
                        }
                        else
                            MessageBox.Show("Could not Save Goods Received Header, Please contact semper support", "Goods Received Header", MessageBoxButtons.OK, MessageBoxIcon.Stop);// Show the user an error
                    }
                    finally // This will always execute
                    {
                        wait.kill(); // Close the wait dialog.
                        this.Cursor = Cursors.Default; // Reset the cursor ;)
                    }
                }
            }
            else
            {
                // No wait dialog or cursor change is used on this path.
                result = saveGoodsReturned();

                // Update order totals only if the save returned worked
                if (result)
                {
                    // The Tags hold the raw totals from the last updateOrderTotal. A Tag that was
                    // never set converts to 0.
                    double total = Convert.ToDouble(InvoiceTotalTextBox.Tag);
                    double tax = Convert.ToDouble(InvoiceTaxTextBox.Tag);
                    SdlDB.DBServer.UpdateOrderTotals(this.RefNoTextBox.Text.Trim(), total, tax);
                }
            }

            // Final answer is returned back to the calling method.
            return result;
        }

        /// <summary>
        /// Converts the value to a double
        /// </summary>
        /// <param name="pAmount">A string variable which holds a the currency symbol and an amount in text format.</param>
        /// <returns>A double type variable.</returns>
        private double getTotal(string pAmount)
        {
            // Keeps only digits, commas, dots and minus signs before converting, so formatted
            // values such as "R 1,234.50" can be read back. The result is parsed with the current
            // culture.
            return Convert.ToDouble(System.Text.RegularExpressions.Regex.Replace(pAmount, "[^0-9,.-]", ""));
        }

        /// <summary>
        /// Updates the order total
        /// </summary>
        private bool updateOrderTotal()
        {
            // The local names do not match their sums. As the loop below shows, totalExclTax
            // gathers the line tax amounts and totTax gathers the tax-exclusive line totals.
            double incomeStat = 0;
            double totalExclTax = 0;
            double totTax = 0;
            double totalDisc = 0;
            double totalDiscIncl = 0;
            double totalDiscExcl = 0;
            double discTaxAmmount = 0;
            double itemDisc = 0;
            double delTax = 0;
            double total = 0;
            double invTax = 0;
            double deliveryCharge = 0;

            //get the supplier discount from the SupplierDiscountTextBox
            double supplierDiscount = SupplierDiscountTextBox.Text.Trim().Length > 0 ?
                Convert.ToDouble(SupplierDiscountTextBox.Text.Trim()) : 0;

            //get the tax percentage
            double taxPerc = Convert.ToDouble(InvTaxPercTextBox.Text.Trim().Length > 0 ? InvTaxPercTextBox.Text.Trim() : "0");

            // Loop thru table for new rows
            foreach (DataGridViewRow row in OrderDataGrid.Rows)
            {
                // The supplier discount and header tax percentage read above treat an empty box as
                // 0. Each row adds its tax amount, its tax-exclusive total, and its inclusive and
                // exclusive line discounts to the sums.
                if (!row.IsNewRow)
                {
                    // Rows marked Ex Vat add no tax to the line tax total, whatever their tax
                    // amount cell holds.
                    if (row.Cells["hdrTaxAmount"].Value != null)
                        totalExclTax += (((row.Cells[hdrExclVat.Index].Value != null && (row.Cells[hdrExclVat.Index].Value.ToString() != "") &&
                            (bool)row.Cells[hdrExclVat.Index].Value) ? 0 : Convert.ToDouble(row.Cells["hdrTaxAmount"].Value)));


                    if (row.Cells["hdrTotalExcl"].Value != null)
                    {
                        // A cell that will not convert shows an error, zeroes the row's exclusive
                        // total and returns false before any label is updated. mIgnore is set
                        // first, so the event raised by writing that zero does not recalculate
                        // again.
                        try
                        {
                            totTax += Convert.ToDouble(row.Cells["hdrTotalExcl"].Value);
                            itemDisc += Convert.ToDouble(row.Cells["hdrNumUnitsReturned"].Value ?? 0);
                            totalDisc += Convert.ToDouble(row.Cells["hdrUnitPrice"].Value);
                            totalDiscIncl += Convert.ToDouble(row.Cells["hdrLineItemDiscountIncl"].Value ?? 0);
                            totalDiscExcl += Convert.ToDouble(row.Cells["hdrLineItemDiscountExcl"].Value ?? 0);

                            // Adds the tax held in each taxed line's inclusive discount, for
                            // example 1.5 in a discount of 11.5 at 15%.
                            if (Convert.ToDouble(row.Cells["hdrTaxPerc"].Value) > 0)
                            {
                                discTaxAmmount += getTaxAmount(Convert.ToDouble(row.Cells["hdrTaxPerc"].Value),
                                    Convert.ToDouble(row.Cells["hdrLineItemDiscountIncl"].Value ?? 0));
                            }
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(this, "The value inserted is not valid!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            mIgnore = true;
                            row.Cells["hdrTotalExcl"].Value = 0;
                            return false;
                        }
                    }
                }
            }

            string itemSymbol = SdlCache.ActiveVenueCurrencySymbol;
            // Amounts show the local symbol while the local view is ticked, and the selected
            // currency's symbol otherwise.
            if (!(checkBoxViewLocalCurr.Checked))
                itemSymbol = ((ComboStruct)comboBoxForeignCurrency.SelectedItem).CurrancySymbol;

            LineTaxLabel.Text = "Line Tax : " + (totalExclTax).ToString(itemSymbol + " 0.00");
            // The line total incl is the exclusive line totals plus the line tax, for example 200
            // + 30 = 230.
            OrderTotalLabel.Text = "Line Total (Tax incl) : " + (totTax + totalExclTax).ToString(itemSymbol + " 0.00");
            // Recomputed the same way as in SaveHeaderButton_Click, so a changed delivery charge,
            // tax percentage or checkbox shows up here.
            if (!string.IsNullOrEmpty(DeliveryTextBox.Text) && !string.IsNullOrEmpty(InvTaxPercTextBox.Text))
            {
                if (DeliveryIncludeTaxCheckBox.Checked)
                    mDeliveryTaxAmount = (Convert.ToDecimal(DeliveryTextBox.Text) * Convert.ToDecimal(InvTaxPercTextBox.Text.Trim()))
                            / (100M + Convert.ToDecimal(InvTaxPercTextBox.Text.Trim()));
                else mDeliveryTaxAmount = 0M;
            }
            // Line tax plus the tax inside an inclusive delivery charge.
            DeliveryIncludingTaxTotalLabel.Text = "Line Tax (Incl Delivery Tax) : " + ((Convert.ToDecimal(totalExclTax) + mDeliveryTaxAmount).ToString(itemSymbol + " 0.00"));

            //is any discount existing
            if (SupplierDiscountTextBox.Text.Length > 0)
            {
                // incomeStat is the supplier discount without its tax. With the inclusive box
                // ticked, 115 at 15% gives 115 − 15 = 100. With the box clear, the amount is taken
                // as already exclusive.
                LessDiscountTextBox.Text = (supplierDiscount).ToString(itemSymbol + " 0.00");

                //does the discount incl tax
                if (DiscountIncludeTaxCheckBox.Checked)
                    incomeStat = supplierDiscount - (supplierDiscount * (taxPerc / (100 + taxPerc)));
                else
                    incomeStat = supplierDiscount;
            }
            else
            {
                LessDiscountTextBox.Text = itemSymbol + " 0.00";
            }

            LineItemsDiscountTxb.Text = totalDiscIncl.ToString(itemSymbol + " 0.00");

            if (DeliveryTextBox.Text.Length > 0)
            {
                // The delivery is always shown tax-inclusive. An exclusive charge has the delivery
                // tax added to it.
                PlusDeliveryTextBox.Text = (DeliveryIncludeTaxCheckBox.Checked ? Convert.ToDecimal(DeliveryTextBox.Text)
                    : (Convert.ToDecimal(DeliveryTextBox.Text) + mDeliveryTaxAmount)).ToString(itemSymbol + " 0.00");
            }
            else
            {
                PlusDeliveryTextBox.Text = itemSymbol + " 0.00";
            }

            double totalInclItem = totTax + totalExclTax;

            // The delivery charge is read back from the formatted display text through getTotal.
            deliveryCharge = DeliveryTextBox.Text.Trim().Length > 0 ? getTotal(PlusDeliveryTextBox.Text) : 0;

            // Only an exclusive delivery adds its delivery tax on top of the charge.
            delTax = DeliveryIncludeTaxCheckBox.Checked ? 0 : Convert.ToDouble(mDeliveryTaxAmount);

            //set total
            total = (totalInclItem) - supplierDiscount - totalDiscIncl + deliveryCharge + delTax;
            // For example, lines of 200 excl and 30 tax, a supplier discount of 23, line discounts
            // of 11.5 incl and an inclusive delivery of 50 give 230 − 23 − 11.5 + 50 = 245.5. The
            // Tag keeps the unformatted value that doSave reads.
            InvoiceTotalTextBox.Text = total.ToString(itemSymbol + " 0.00");
            InvoiceTotalTextBox.Tag = total;

            //Calculate tax for total
            double taxMultiplierPerc = Convert.ToDouble(InvTaxPercTextBox.Text) / (Convert.ToDouble(InvTaxPercTextBox.Text) + 100);

            //does the discount incl tax
            double discIncTax = DiscountIncludeTaxCheckBox.Checked ? getTotal(LessDiscountTextBox.Text) * taxMultiplierPerc + discTaxAmmount : 0;

            //does the deliverycharge incl tax
            double delIncTax = DeliveryIncludeTaxCheckBox.Checked ? deliveryCharge * taxMultiplierPerc : 0;

            //does the deliverycharge excl tax
            double delExcTax = DeliveryIncludeTaxCheckBox.Checked ? deliveryCharge - delIncTax : deliveryCharge;

            //set tax total
            invTax = totalExclTax + delIncTax - discIncTax;            
            // Invoice tax is the line tax plus the tax inside an inclusive delivery, less the tax
            // inside the supplier and line discounts when the discount box is ticked. At 15% the
            // multiplier is 15 / 115. Line tax 30, an inclusive delivery of 115 (tax 15), a
            // discount of 23 (tax 3) and line-discount tax of 1.5 give 30 + 15 − 4.5 = 40.5.
            InvoiceTaxTextBox.Text = invTax.ToString(itemSymbol + " 0.00");
            InvoiceTaxTextBox.Tag = invTax;

            //set total before tax adds
            InvoiceTotalExclTextBox.Text = (totTax - incomeStat - totalDiscExcl + delExcTax).ToString(itemSymbol + " 0.00");

            // The exclusive total above is the exclusive line totals, less the exclusive supplier
            // discount and line discounts, plus the exclusive delivery. For example, 200 − 20 − 10
            // + 100 = 270. A true result tells the cell handler that every row converted.
            return true;
        }

        /// <summary>
        /// Bit of a nasty event! however gratefully accepted my Mr.TaxMan!
        /// This method accounts for the full tax calc matrix!!
        /// Cool
        /// </summary>
        private void OrderDataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            double value = 0;
            int rowindex = e.RowIndex;
            // Runs for every value change, including the ones this handler and the other methods
            // write themselves. The flag checks below decide which of those are acted on.
            string colname = OrderDataGrid.Columns[e.ColumnIndex].Name;

            // A non-numeric inclusive total is caught first, checked on the current row. The
            // edited row's total, tax and exclusive total are then zeroed with mIgnore set, so the
            // first event raised by those writes is skipped.
            if (e.RowIndex > -1 && colname == "hdrTotal" && OrderDataGrid.CurrentRow != null)
            {
                if (OrderDataGrid.CurrentRow.Cells["hdrTotal"].Value == null)
                    return;

                if (!double.TryParse(OrderDataGrid.CurrentRow.Cells["hdrTotal"].Value.ToString(), out value))
                {
                    MessageBox.Show(this, "The value inserted is not valid!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    mIgnore = true;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0;
                    return;
                }
            }

            // Revision validation ensure that the return number is <= than the received - computed
            if (e.RowIndex > -1 && colname == "hdrUnitsToReturn")
            {
                // Before the return quantity is checked, every return cell is forced to a number,
                // and an empty cell becomes "0".
                mUpdate = true;

                // First check that all the returns are the correct format, if not display error message.
                for(int row = 0;row<OrderDataGrid.Rows.Count;row++)
                {
                    // Every row's return cell is checked, not only the edited one. If any of them
                    // fails to parse, the edited row's cell is reset to 0 and the handler returns;
                    // in return mode Save & Close is also disabled.
                    if (OrderDataGrid.Rows[row].Cells["hdrUnitsToReturn"].Value == null)
                        OrderDataGrid.Rows[row].Cells["hdrUnitsToReturn"].Value = "0";
                    if(!double.TryParse(OrderDataGrid.Rows[row].Cells["hdrUnitsToReturn"].Value.ToString(),out value))
                    {
                            OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitsToReturn"].Value = 0;
                            if (mSupplierReturn)
                                SaveCloseButton.Enabled = false;
                            return;
                    }
                }
                
                // Reads the edited row's return, earlier returns and units received. Empty cells
                // convert to 0.
                double unitsToReturn = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitsToReturn"].Value);
                double numRt = Convert.ToDouble(this.OrderDataGrid.Rows[e.RowIndex].Cells[hdrNumUnitsReturned.Index].Value);
                double nmUnits = Convert.ToDouble(this.OrderDataGrid.Rows[e.RowIndex].Cells[hdrNumUnits.Index].Value);

                // The return may not exceed what is still held. For example, 10 received with 3
                // already returned allows at most 7. In return mode an excess is reset to 0 and
                // saving is blocked.
                if (unitsToReturn > (nmUnits - numRt))
                {
                    if (mSupplierReturn)
                    {
                        OrderDataGrid.Rows[rowindex].Cells["hdrUnitsToReturn"].Value = "0";
                        MessageBox.Show(this, "Please enter valid amount of units to return !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        OrderDataGrid.CurrentCell = OrderDataGrid.Rows[rowindex].Cells["hdrUnitsToReturn"];
                        mUpdate = true;
                        this.SaveCloseButton.Enabled = false;
                        return;
                    }
                }
                // Outside return mode, an excess is not reset here, and Save & Close is enabled
                // whenever this point is reached.
                this.SaveCloseButton.Enabled = true;
            }

            // Just adding a fail-safe.
            var hdrNumUnitsColumnIndex = this.OrderDataGrid.Columns["hdrNumUnits"] != null ? this.OrderDataGrid.Columns["hdrNumUnits"].Index : 9;
            // While addGRVProducts fills rows, mDoDataChangeCheck is false. So only edits to units
            // received are recalculated, and the values being loaded are left as they are.
            if (!mDoDataChangeCheck && e.ColumnIndex != hdrNumUnitsColumnIndex)
                return;

            // Gate for the writes each case makes. A case clears mUpdate before writing, so the
            // events those writes raise stop here, and it sets mUpdate back when done.
            if (!(mUpdate))
                return;

            // Consumes a skip requested by an error path or by exclVatChanged. Only that one event
            // is ignored.
            if (mIgnore)
            {
                mIgnore = false;
                return;
            }

            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                if (e.ColumnIndex < 0 || e.RowIndex < 0)
                    return;

                // Totals are refreshed before this row is rebuilt, and a row that fails to convert
                // stops the handler. Each case calls updateOrderTotal again after its own writes.
                if (!updateOrderTotal())
                    return;

                // Empty cells are set to zero so the calculations below can convert every value.
                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value == null || OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value == DBNull.Value)
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value = 0;
                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value == null || OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value == DBNull.Value)
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = 0.0;
                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value == null || OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value == DBNull.Value)
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = 0.0;
                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value == null || OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value == DBNull.Value)
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = 0.00;
                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value == null || OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value == DBNull.Value)
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0.0;
                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value == null || OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value == DBNull.Value)
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0.0;
                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value == null || OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value == DBNull.Value)
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0.0;
                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitsToReturn"].Value == null || OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitsToReturn"].Value == DBNull.Value)
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitsToReturn"].Value = 0;

                // Any exception in a case sets mUpdate back to true, so later edits are still
                // recalculated.
                try
                {
                    switch (OrderDataGrid.Columns[e.ColumnIndex].Name)
                    {
                            #region Unit's to Return
                        case "hdrUnitsToReturn":
                            // mUpdate stays false while this case writes the line totals, so those
                            // writes do not start another calculation.
                            mUpdate = false;
                            double toReturn = 0;

                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitsToReturn"].Value != null)
                            {
                                try
                                {
                                    toReturn = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value);
                                    double numRet = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells[hdrNumUnitsReturned.Index].Value);
                                    double nmUnits = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells[hdrNumUnits.Index].Value);

                                    // The line is repriced on the units kept after this return and
                                    // earlier returns. For example, 10 received, 2 returned and 3
                                    // to return at 20 excl and 15% gives 5 × 20 = 100 excl, 115
                                    // incl and 15 tax.
                                    double units = (nmUnits - toReturn - numRet);
                                    // The base unit price comes from the cell's Tag, not its
                                    // displayed value, and is converted when a foreign currency is
                                    // being viewed.
                                    double unitPrice = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells[hdrUnitPrice.Index].Tag);

                                    // convertCurrAmount with false multiplies by the selected
                                    // rate. For example, a Tag price of 20 at a rate of 2 gives 40
                                    // for the foreign view.
                                    ComboStruct comboBoxCurr = (ComboStruct)comboBoxForeignCurrency.SelectedItem;
                                    if (!(checkBoxViewLocalCurr.Checked))
                                    {
                                        unitPrice = (double)convertCurrAmount(Convert.ToDecimal(unitPrice), comboBoxCurr.Rate, false);
                                    }

                                    double perc = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells[hdrTaxPerc.Index].Value);
                                    // The tax here uses the row's own tax percentage, not the
                                    // header rate.
                                    double total = units * unitPrice * ((100.00 + perc) / 100.00);
                                    double totEx = units * unitPrice;
                                    double tax = total - totEx;

                                    OrderDataGrid.Rows[e.RowIndex].Cells[hdrTotalExcl.Index].Value = totEx.ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells[hdrTotal.Index].Value = total.ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells[hdrTaxAmount.Index].Value = tax.ToString();

                                    updateOrderTotal();
                                }
                                catch
                                {
                                    // A non-numeric entry is reset to "0" and focused. mUpdate is
                                    // restored here because the break skips the line after the
                                    // catch.
                                    OrderDataGrid.Rows[rowindex].Cells["hdrUnitsToReturn"].Value = "0";
                                    MessageBox.Show(this,"Please enter a numeric value !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    OrderDataGrid.CurrentCell = OrderDataGrid.Rows[rowindex].Cells["hdrUnitsToReturn"];
                                    mUpdate = true;
                                    break;
                                }
                            }
                            mUpdate = true;
                            break;
                            #endregion
                            #region Product
                        case "hdrProduct":
                            // The row Tag holds the product ID. An unknown product leaves the row
                            // as it is.
                            SdhProduct product = SdlCache.GetProduct((int)OrderDataGrid.Rows[e.RowIndex].Tag);
                            if (product == null)
                                break;

                            // The first tax ID listed for the product type decides the line's tax
                            // percentage. The tax amount treats units × unit price as tax
                            // inclusive, so 4 × 28.75 = 115 at 15% gives 115 × 15 / 115 = 15.
                            List<int> taxIDs = SdlDB.DBServer.GetTaxIDs(product.ProductTypeID);
                            if (taxIDs != null && taxIDs.Count > 0)
                            {
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = SdlCache.GetTaxInfo(taxIDs[0]).mPercentage.ToString();
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = ((Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value)
                                    * Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value))
                                    * SdlCache.GetTaxInfo(taxIDs[0]).mPercentage / (100.0 + SdlCache.GetTaxInfo(taxIDs[0]).mPercentage)).ToString();
                            }

                            break;
                            #endregion
                            #region Measurement
                        case "hdrMeasurement":
                            // Total units is the measurement amount times units received; for
                            // example, 6 units of 750 ml give 4500 ml. A measurement of "< None >"
                            // gives 0.
                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value.ToString() == "ml")
                            {
                                if (OrderDataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() != "< None >")
                                {
                                    int amount = SdlCache.GetProductVolume(SdlCache.GetProductVolumeID(OrderDataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString())).AmountInML;
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = amount * Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value);
                                }
                                else
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = 0;
                            }
                            else if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value.ToString() == "mg")
                            {
                                // Same rule by weight, with amounts in mg.
                                if (OrderDataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() != "< None >")
                                {
                                    int amount = SdlCache.GetProductWeight(SdlCache.GetProductWeightID(OrderDataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString())).AmountInMG;
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = amount * Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value);
                                }
                                else
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = 0;
                            }
                            break;
                            #endregion
                            #region Number Units
                        case "hdrNumUnits":
                            // Editing units received rebuilds the total-units text and the line
                            // totals from the current unit price.
                            mUpdate = false;

                            // Ensure that only number value are entered in the table.
                            double parsedUnits = 0;
                            // A non-numeric entry on the current row is reset to 0 with a message,
                            // and the case stops with mUpdate back on.
                            if (e.RowIndex > -1 && OrderDataGrid.Columns[e.ColumnIndex].Name == "hdrNumUnits" && OrderDataGrid.CurrentRow != null)
                            {
                                if (OrderDataGrid.CurrentRow.Cells["hdrNumUnits"].Value == null)
                                    break;

                                if (!double.TryParse(OrderDataGrid.CurrentRow.Cells["hdrNumUnits"].Value.ToString(), out parsedUnits))
                                {
                                    MessageBox.Show(this, "Please enter only numbers!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value = 0;
                                    mUpdate = true;
                                    break;
                                }
                            }

                            // The type text is compared in upper case, so the "ml" written by
                            // addGRVProducts matches.
                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value != null
                                && OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value.ToString().ToUpper().Contains("ML"))
                            {
                                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurement"].Value.ToString() != "< None >")
                                {
                                    int amountInML = 0;
                                    // A volume lookup that throws counts as an unknown size.
                                    try { amountInML = SdlCache.GetProductVolume(SdlCache.GetProductVolumeID(OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurement"].Value.ToString())).AmountInML; }
                                    catch { amountInML = -1; }

                                    // An unknown volume size is taken as 1000 ml per unit.
                                    if (amountInML < 0)
                                        amountInML = 1000;

                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = amountInML * Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value);
                                }

                                // Volumes under 1000 ml are shown in ML, and anything larger in
                                // litres. For example, 750 shows "750 ML", 1500 shows "1.5 Litre"
                                // and 2500 shows "2.5 Litres".
                                if (Convert.ToDecimal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) < 1000)
                                {
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = Convert.ToDecimal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value).ToString() + " ML";
                                }
                                else
                                {
                                    decimal mlUnits = Convert.ToDecimal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) / 1000;
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = (mlUnits >= 2 ? mlUnits.ToString() + " Litres" : mlUnits.ToString() + " Litre");
                                }
                            }
                            else if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value != null
                                && OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value.ToString().ToUpper().Contains("MG"))
                            {
                                if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurement"].Value.ToString() != "< None >")
                                {
                                    int amountInMG = 0;
                                    try { amountInMG = SdlCache.GetProductWeight(SdlCache.GetProductWeightID(OrderDataGrid.Rows[e.RowIndex].Cells["hdrMeasurement"].Value.ToString())).AmountInMG; }
                                    catch { amountInMG = -1; }

                                    // An unknown weight size is taken as 1000000 mg per unit.
                                    if (amountInMG < 0)
                                        amountInMG = 1000000;

                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = amountInMG * Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value);
                                }

                                // Weights are kept in mg. Under 1000000 they are shown in grams,
                                // for example 500000 shows "500 Grams". From that point up they
                                // are shown in kg, for example 2000000 shows "2 KG".
                                if (Convert.ToDecimal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) < 1000000)
                                {
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = (Convert.ToDecimal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) / 1000).ToString() + " Grams";
                                }
                                else
                                {
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = (Convert.ToDecimal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) / 1000000).ToString() + " KG";
                                }
                            }
                            else
                            {
                                // Unit-counted products keep total units equal to units received,
                                // shown as, for example, "6 Units".
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value;
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = Convert.ToDecimal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value).ToString() + " Units";
                            }

                            // The line is rebuilt from units received and the unit price. For
                            // example, 4 × 25 gives 100 excl and, with Ex Vat clear, 115 incl at a
                            // header tax of 15%, leaving 15 tax. The header percentage is used
                            // here, not the row's.
                            double unitsReceived = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value);
                            double rowUnitPrice = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value);
                            OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (unitsReceived * rowUnitPrice).ToString();

                            // Convert.ToBoolean gives false for an empty Ex Vat cell, so such rows
                            // are taxed.
                            if (!Convert.ToBoolean(OrderDataGrid.Rows[e.RowIndex].Cells["hdrExclVat"].Value))
                            {
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = addTax(Convert.ToDouble(InvTaxPercTextBox.Text), unitsReceived * rowUnitPrice).ToString();
                            }
                            else
                            {
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = (unitsReceived * rowUnitPrice).ToString();
                            }

                            OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = (Convert.ToBoolean(OrderDataGrid.Rows[e.RowIndex].Cells["hdrExclVat"].Value) ? 0 :
                                Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value) - Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value)).ToString();

                            updateOrderTotal();

                            mUpdate = true;
                            break;
                            #endregion
                            #region Total
                        case "hdrTotal":
                            mUpdate = false;
                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != null)
                            {
                                if (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value) > 0)
                                {
                                    // The header rate replaces whatever rate the row held before.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = Convert.ToDouble(InvTaxPercTextBox.Text);
                                    // Works backwards from an inclusive total. For example, 115 at
                                    // 15% gives tax 15, excl 100, and with 4 units a unit price of
                                    // 25 and an inclusive unit price of 28.75.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = ((Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value) * Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value)) / (100 + Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value))).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value) - Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value)).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value) / (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value))).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = addTax(Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value), Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value)).ToString();
                                    // Rewrites the entered total as a plain number string. The
                                    // event this raises stops at the mUpdate gate.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value).ToString();
                                }
                                else
                                {
                                    // With no units yet the total is cleared, since no unit price
                                    // could be worked out.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0;
                                    MessageBox.Show(this, "Please enter the number of units first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                }
                            }

                            updateOrderTotal();

                            mUpdate = true;
                            break;
                            #endregion
                            #region Total Excl
                        case "hdrTotalExcl":
                            mUpdate = false;
                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != null)
                            {
                                if (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value) > 0)
                                {
                                    // The cell value is read as a string here. A value with a dot
                                    // is normalised through a numeric round trip.
                                    if (((string)OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).Contains("."))
                                    {
                                        OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value) * 1).ToString();
                                    }

                                    // Editing the exclusive total treats the line as untaxed, so
                                    // the tax percentage and tax amount are set to zero.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0;
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = 0;
                                    // For example, 100 over 4 units gives a unit price of 25. With
                                    // the rate at 0, the inclusive price is also 25.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value) / (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value))).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = addTax(Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value), Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value)).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).ToString();
                                }
                                else
                                {
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0;
                                    MessageBox.Show(this, "Please enter the number of units first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                }
                            }
                            updateOrderTotal();
                            mUpdate = true;
                            break;
                            #endregion
                            #region Unit Price Tax Inclusive
                        case "hdrUnitPriceIncl":
                            mUpdate = false;
                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != null && OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != DBNull.Value)
                            {
                                double numUnits = getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value.ToString());
                                double unitsReturned = OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnitsReturned"].Value == null ? 0 : getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnitsReturned"].Value.ToString());
                                double unitsToReturnCol = OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitsToReturn"].Value == null ? 0 : getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitsToReturn"].Value.ToString());

                                if (numUnits > 0)
                                {
                                    double unitPriceTaxInl = getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value.ToString());

                                    // The inclusive total only counts units still held: units
                                    // received, less those returned, less those to be returned.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = (unitPriceTaxInl * (numUnits - unitsReturned - unitsToReturnCol)).ToString();
                                    // In the previous-entry view the row keeps its stored tax
                                    // percentage. Otherwise it takes 0 for Ex Vat rows or the
                                    // header rate for the rest.
                                    if (!mViewPrevEntry)
                                    {
                                        if (this.OrderDataGrid.Rows[e.RowIndex].Cells["hdrExclVat"].Value != null && (bool)(this.OrderDataGrid.Rows[e.RowIndex].Cells["hdrExclVat"].Value))
                                            OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = 0;
                                        else
                                            OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = Convert.ToDouble(InvTaxPercTextBox.Text);
                                    }
                                    // Works back from the inclusive total: 28.75 × (10 − 2 − 3) =
                                    // 143.75 at 15% gives tax 18.75 and excl 125. The unit price
                                    // divides by all units received, so it comes to 125 / 10 =
                                    // 12.5.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = ((Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value)
                                        * Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value))
                                            / (100 + Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value))).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value)
                                        - Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value)).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value)
                                        / (Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value))).ToString();
                                }
                                else
                                {
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = 0.0;
                                    MessageBox.Show(this, "Please enter the number of units first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                }
                            }
                            updateOrderTotal();
                            mUpdate = true;
                            break;
                            #endregion
                            #region Unit Price
                        case "hdrUnitPrice":
                            mUpdate = false;
                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != null && OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != DBNull.Value)
                            {
                                double numUnits = getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrNumUnits"].Value.ToString());
                                if (numUnits > 0)
                                {
                                    // For example, 25 over 4 units gives 100 excl. With the rate
                                    // forced to 0, the total and the inclusive price equal the
                                    // exclusive ones.
                                    double pUnitPrice = getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value.ToString());

                                    // Editing the exclusive unit price also treats the line as
                                    // untaxed.
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (pUnitPrice * numUnits).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).ToString();
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0;
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = 0;
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = addTax(Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value),
                                        Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value)).ToString();
                                }
                                else
                                {
                                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = 0.0;
                                    MessageBox.Show(this, "Please enter the number of units first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                }
                            }
                            updateOrderTotal();
                            mUpdate = true;
                            break;
                            #endregion
                            #region Line Item Discount Inc Tax
                        case "hdrLineItemDiscountIncl":
                            mUpdate = false;
                            //Get underlying cell values
                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value != null &&
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value != DBNull.Value)
                            {
                                // The inclusive discount is turned back into an exclusive one at
                                // the row's rate, so 11.5 at 15% gives 10.
                                double lineItemInclTax = getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value.ToString());
                                double taxPercentage = getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value.ToString());

                                //Sets the column value to double
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value = lineItemInclTax.ToString();

                                //Sets the column value to ex tax amount
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value = removeTax(taxPercentage, lineItemInclTax).ToString();
                            }
                            updateOrderTotal();
                            mUpdate = true;
                            break;
                            #endregion
                            #region Line Item Discount Ex Tax.
                        case "hdrLineItemDiscountExcl":
                            mUpdate = false;
                            //Get underlying cell values
                            if (OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value != null &&
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value != DBNull.Value)
                            {
                                // The reverse of the case above: 10 excl at 15% gives 11.5 incl.
                                double lineItemExcTax = getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value.ToString());
                                double taxPercentage = getTotal(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value.ToString());

                                //Sets the column value to double
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value = lineItemExcTax.ToString();

                                //Sets the column value to incl tax amount.
                                OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value = addTax(taxPercentage, lineItemExcTax).ToString();
                            }
                            updateOrderTotal();
                            mUpdate = true;
                            break;
                            #endregion
                    }
                }
                catch
                {
                    // The error is swallowed, and only mUpdate is restored.
                    mUpdate = true;
                }
            }
        }

        /// <summary>
        /// Data Error event
        /// </summary>
        private void OrderDataGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Raised when typed text cannot become the cell's value type. addGRVProducts gives the
            // units cell of unit-counted products an int type, which is the case this message
            // names, but the message shows for any such error.
            MessageBox.Show(this, "Please enter only whole numbers when the measurement is in units !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            // The editor is reset to 0 so the grid can leave the invalid cell.
            OrderDataGrid.EditingControl.Text = "0";
        }

        /// <summary>
        /// Add new product clicked event
        /// </summary>
        private void AddProductButton_Click(object sender, EventArgs e)
        {
            // Stops here when ActiveUserMayExecute refuses the active user.
            if (!SdlCache.ActiveUserMayExecute(917, this))
                return;

            var form = new SuhProduct(-1, -1);
            form.ShowDialog(this);

            // A NewAddedProductID above 0 means the dialog stored a new product.
            if (form.NewAddedProductID > 0)
            {
                SdhProduct newProduct = SdlCache.GetProduct(form.NewAddedProductID);

                // Do we have the product in cache
                if (newProduct == null || newProduct.ProductID <= 0)
                {
                    // The new product could not be found in the cache, so it is logged and left
                    // off the entry rather than added as a broken row.
                    SdlDB.WriteLog("Could NOT find product in Cache after user added it from GRV 'AddProductButton_Click()' (Name: " + form.AddedProductStr + ", ID: " + form.NewAddedProductID + ")", SdlDB.LogType.Error);
                    MessageBox.Show(this, "Could not add '" + form.AddedProductStr + "' to GRV !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                // The new product enters as a single line with zero quantities and prices, through
                // the same row builder as picked products.
                List<GoodsRecieveProductSelect.ProductDetails> products = new List<GoodsRecieveProductSelect.ProductDetails>();
                products.Add(new GoodsRecieveProductSelect.ProductDetails()
                {
                    ProdID = form.NewAddedProductID,
                    UnitsRecieved = "0",
                    TotalUnitsRecieved = "0",
                    UnitPriceTaxExcl = "0",
                    TaxAmmount = "0",
                    TotalExcl = "0",
                    TotalIncl = "0",
                    TotalUnits = "0",
                    ExVatTick = false,
                    Discount = "0"
                });

                if (products != null && products.Count > 0)
                {
                    addGRVProducts(products);
                }
            }
        }

        /// <summary>
        /// InternalOrderNumber changed event
        /// </summary>
        private void OrderNoTextBox_Leave(object sender, EventArgs e)
        {
            // Stored in upper case. doChecks also upper-cases it when looking up purchase orders.
            OrderNoTextBox.Text = OrderNoTextBox.Text.ToUpper();
        }

        /// <summary>
        /// Delivery Charges changes event
        /// </summary>
        private void DeliveryTextBox_TextChanged(object sender, EventArgs e)
        {
            // An emptied delivery box becomes "0", so every later Convert.ToDecimal on it has a
            // number. Setting the text raises TextChanged again, but the box is no longer empty,
            // so it stops there.
            if (DeliveryTextBox.Text.Trim().Length <= 0)
                DeliveryTextBox.Text = "0";
        }

        /// <summary>
        /// Supplier Discount Amount key pressed event
        /// </summary>
        private void SupplierDiscountTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Runs before the key reaches the box. When the box is empty it is set to "0" and the
            // key goes through unfiltered. Otherwise only control keys, digits and one dot are let
            // through.
            if (SupplierDiscountTextBox.Text.Trim().Length <= 0)
                SupplierDiscountTextBox.Text = "0";
            else
            {
                if (!char.IsControl(e.KeyChar)
                    && !char.IsDigit(e.KeyChar)
                    && e.KeyChar != '.')
                {
                    e.Handled = true;
                }

                // only allow one decimal point
                if (e.KeyChar == '.'
                    && (sender as TextBox).Text.IndexOf('.') > -1)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Tax% changed event
        /// </summary>
        private void InvTaxPercTextBox_TextChanged(object sender, EventArgs e)
        {
            // An emptied tax box becomes "0.00", which ChangeSupplierButton_Click does not treat
            // as a zero to replace.
            if (InvTaxPercTextBox.Text.Trim().Length <= 0)
                InvTaxPercTextBox.Text = "0.00";
        }

        /// <summary>
        /// Discount incl tax checked changed event
        /// </summary>
        private void DiscountIncludeTaxCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Only the discount checkbox recalculates at once. The delivery checkbox is read at
            // the next recalculation.
            updateOrderTotal();
        }

        /// <summary>
        /// This changes the form view to reflect the user's options
        /// </summary>
        public void changeFormSize(bool pShowHeader)
        {
            // True shows the header group at the small size. False shows the line panel at 958 ×
            // 700, centres the panel in the form and puts the supplier and references in the
            // title.
            if (pShowHeader)
            {
                this.Size = new Size(312, 429);
                HeaderGroupBox.Visible = true;
                DetailsPanel.Visible = false;
            }
            else
            {
                // Showing the details view turns on recalculation in the cell handler.
                mUpdate = true;
                this.Size = new Size(958, 700);
                DetailsPanel.Size = new Size(940, 648);
                HeaderGroupBox.Visible = false;
                DetailsPanel.Visible = true;
                DetailsPanel.Location = new Point((this.Width - DetailsPanel.Width - 10) / 2, (this.Height - DetailsPanel.Height - 20) / 2);
                // The title reads the order label, order number, reference and mAccount.name, so
                // mAccount must be set before the details are shown.
                this.Text = ("Goods Receive Entry - " + OrderNoLabel.Text + " " + OrderNoTextBox.Text + " / Supplier Ref : " + RefNoTextBox.Text + " / Supplier Name : " + mAccount.name);
            }

            //center form
            this.Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2);
            //if no products are in the GRV then simply press the select producs button
            if (!mIsOnlineSupplier && OrderDataGrid.Rows.Count <= 0)
            {
                // PerformClick runs AddProducts_Click as if the button were pressed.
                AddProducts.PerformClick();
            }
        }

        /// <summary>
        /// Add Products clicked event
        /// </summary>
        private void AddProducts_Click(object sender, EventArgs e)
        {
            List<int> productIDs = new List<int>();
            foreach (DataGridViewRow dr in OrderDataGrid.Rows)
            {
                productIDs.Add((int)dr.Tag);
            }

            // The picker receives the header tax text. Only a non-null SelectedProducts list is
            // passed on.
            var productSelectForm = new GoodsRecieveProductSelect(InvTaxPercTextBox.Text);
            productSelectForm.ShowDialog(this);
            if(productSelectForm.SelectedProducts != null)
            {
                addGRVProducts(productSelectForm.SelectedProducts);
            }
        }

        /// <summary>
        /// Adds the GRV products.
        /// </summary>
        /// <param name="pSelectedProducts">The selected products.</param>
        private void addGRVProducts(List<GoodsRecieveProductSelect.ProductDetails> pSelectedProducts)
        {
            // A null or empty list returns before any flag changes.
            if (pSelectedProducts == null || pSelectedProducts.Count <= 0)
                return;

            mDoDataChangeCheck = false;

            foreach (var product in pSelectedProducts)
            {
                SdhProduct prod = null;
                // Cleared on every pass, so the grid is editable after any load. The per-cell
                // ReadOnly settings below then decide which cells can be typed in.
                OrderDataGrid.ReadOnly = false;
                // Rows.Add appends at the end, so every write below addresses the new row as
                // Rows.Count − 1.
                OrderDataGrid.Rows.Add();

                if (mIsOnlineSupplier)
                {
                    // For online lines, a positive ProdID is looked up directly.
                    if (product.ProdID > 0)
                    {
                        prod = SdlCache.GetProduct(product.ProdID);
                    }
                    else
                    {
                        // A line with no product ID is given the product of the supplier's name;
                        // with none of that name it takes the fail safe below
                        prod = SdlCache.GetProduct(SdlCache.GetProductID(product.SupplierProduct));
                    }
                }
                else
                {
                    // Offline lines carry the product ID given by the picker or the new-product
                    // dialog.
                    prod = SdlCache.GetProduct(product.ProdID);
                }

                //Fail Safe!!!!!!
                if (prod == null)
                {
                    // A null product from either lookup is replaced with the one LoadProduct2
                    // returns, and the row takes its name and Tag from that product.
                    prod = SdlDB.DBServer.LoadProduct2();
                }

                // The cells receive the list's text values unchanged. Except for units received,
                // the events these writes raise are not recalculated, because mDoDataChangeCheck
                // is false.
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrProduct"].Value = prod.Name;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrNumUnits"].Value = product.UnitsRecieved;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotalUnits"].Value = product.TotalUnits;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotNumUnits"].Value = product.TotalUnitsRecieved;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotal"].Value = product.TotalIncl;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPrice"].Value = product.UnitPriceTaxExcl;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPrice"].ToolTipText = product.UnitPriceTaxExclToolTipText;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPriceIncl"].Value = product.UnitPriceTaxIncl;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTaxAmount"].Value = product.TaxAmmount;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotalExcl"].Value = product.TotalExcl;
                // Ex Vat lines carry a tax percentage of 0, and the rest take the header rate.
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTaxPerc"].Value = (product.ExVatTick == true ? 0 : Convert.ToDouble(InvTaxPercTextBox.Text));
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrExclVat"].Value = product.ExVatTick;
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountExcl"].Value = product.Discount;
                DataGridViewCell cel = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountIncl"];
                // The inclusive discount is the exclusive discount plus the header tax, or plus
                // nothing when Ex Vat is ticked. For example, a discount of 10 at 15% gives 11.5.
                cel.Value = addTax(product.ExVatTick == true ? 0 : Convert.ToDouble(InvTaxPercTextBox.Text), Convert.ToDouble(product.Discount)).ToString();

                // The editable side follows the tax state. Ex Vat rows edit the exclusive price,
                // total and discount; taxed rows edit the inclusive ones. The other side is greyed
                // out, read-only and worked out by the cell handler.
                if (product.ExVatTick)
                {
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotal"].Style.BackColor = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPriceIncl"].Style.BackColor =
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountIncl"].Style.BackColor = Color.Gainsboro;
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotal"].ReadOnly = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPriceIncl"].ReadOnly =
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountIncl"].ReadOnly = true;
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotalExcl"].Style.BackColor = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPrice"].Style.BackColor =
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountExcl"].Style.BackColor = Color.White;
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotalExcl"].ReadOnly = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPrice"].ReadOnly
                        = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountExcl"].ReadOnly = false;
                }
                else
                {
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotal"].Style.BackColor = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPriceIncl"].Style.BackColor
                        = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountIncl"].Style.BackColor = Color.White;
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotal"].ReadOnly = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPriceIncl"].ReadOnly
                        = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountIncl"].ReadOnly = false;
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotalExcl"].Style.BackColor = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPrice"].Style.BackColor =
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountExcl"].Style.BackColor = Color.Gainsboro;
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrTotalExcl"].ReadOnly = OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrUnitPrice"].ReadOnly =
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrLineItemDiscountExcl"].ReadOnly = true;
                }

                // The row Tag holds the product ID. Saving, returns and the product picker all
                // read it back from here.
                OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Tag = prod.ProductID;

                if (prod.MeasurementTypeID == (int)MeasurementTypes.Unit)
                {
                    // Unit-counted products accept whole numbers only. Other input goes to the
                    // DataError handler.
                    OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrNumUnits"].ValueType = typeof(int);
                }

                // The texts "ml", "mg" and "Units" written here are the ones saveDetails,
                // saveGoodsReturned and the cell handler compare against.
                switch (SdlCache.GetProductMeasurementType(prod.ProductID))
                {
                    case MeasurementTypes.Volume:
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "ml";
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurement"].Value = SdlCache.GetProductMeasurementString(prod);
                        // A product without a set size shows a prompt in place of the measurement
                        // and keeps units received editable.
                        if (OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurement"].Value.ToString() == "Unspecified")
                        {
                            OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Enter in Litre";
                            OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrNumUnits"].ReadOnly = false;
                        }
                        break;
                    case MeasurementTypes.Weight:
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "mg";
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurement"].Value = SdlCache.GetProductMeasurementString(prod);
                        if (OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurement"].Value.ToString() == "Unspecified")
                        {
                            OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Enter in KG";
                            OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrNumUnits"].ReadOnly = false;
                        }
                        break;
                    case MeasurementTypes.Unspecified:
                    default:
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "Units";
                        OrderDataGrid.Rows[OrderDataGrid.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Units";
                        break;
                }
            }

            mDoDataChangeCheck = true;
            // The product column is locked after any load, so product names cannot be typed over.
            hdrProduct.ReadOnly = true;

            // Once there are more than 24 rows, the third column is narrowed.
            if (OrderDataGrid.Rows.Count > 24)
                OrderDataGrid.Columns[2].Width = 58;

            updateOrderTotal();

            // The Ex Vat column is read-only, so a click does not edit the check itself.
            // OrderDataGrid_CellClick toggles it through exclVatChanged instead.
            OrderDataGrid.Columns["hdrExclVat"].ReadOnly = true;
        }


        /// <summary>
        /// Remove clicked event
        /// </summary>
        private void RemoveButton_Click(object sender, EventArgs e)
        {
            if (OrderDataGrid.SelectedRows.Count <= 0)
                return;

            // Every selected row is removed before the column width and totals are updated.
            foreach (DataGridViewRow row in OrderDataGrid.SelectedRows)
            {
                OrderDataGrid.Rows.Remove(row);
            }

            // Above 24 rows the third column narrows to 58; at 24 or fewer it returns to 75.
            if (OrderDataGrid.Rows.Count > 24)
                OrderDataGrid.Columns[2].Width = 58;
            else
                OrderDataGrid.Columns[2].Width = 75;

            updateOrderTotal();
        }

        /// <summary>
        /// Selection changed Event for the Datagrid
        /// </summary>
        private void OrderDataGrid_SelectionChanged(object sender, EventArgs e)
        {
            // Rows can be removed only from a new entry, meaning one with no loaded order number.
            RemoveButton.Enabled = (mOrderNumber == "" && OrderDataGrid.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Header close clicked event
        /// </summary>
        private void HeaderCloseButton_Click(object sender, EventArgs e)
        {
            // Closes without deleting anything, unlike the Close button on the details panel.
            Close();
        }

        /// <summary>
        /// Reference Number leave event
        /// </summary>
        private void RefNoTextBox_Leave(object sender, EventArgs e)
        {
            // Stored in upper case, so the duplicate checks in doChecks compare the same text that
            // is saved.
            RefNoTextBox.Text = RefNoTextBox.Text.ToUpper();
        }

        /// <summary>
        /// Executed when Exvat is changed
        /// </summary>
        private void exclVatChanged(bool pCellValue, DataGridViewCellEventArgs e)
        {
            // Called both by a cell click and by the select-all buttons, which build an event
            // argument for each row.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            if (OrderDataGrid.Columns[e.ColumnIndex].Name == "hdrExclVat")
            {
                DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell cell2 = new DataGridViewTextBoxCell();

                // mIgnore is set for the whole block, so the first event raised by the writes
                // below is skipped. mUpdate is also cleared around the final two writes.
                mIgnore = true;
                cell = (DataGridViewTextBoxCell)OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"];
                cell2 = (DataGridViewTextBoxCell)OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"];
                double taxPerc = 0.0d;

                OrderDataGrid.Rows[e.RowIndex].Cells["hdrExclVat"].Value = pCellValue;

                // Clearing Ex Vat makes the line taxed at the header rate. The exclusive total is
                // kept, the inclusive total and tax are rebuilt from it, and the inclusive cells
                // become the editable ones.
                if (!pCellValue)
                {
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Style.BackColor = Color.White;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Style.BackColor = Color.Gainsboro;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].ReadOnly = false;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].ReadOnly = true;

                    taxPerc = Convert.ToDouble(InvTaxPercTextBox.Text);
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = taxPerc;
                    
                    double lineItemVal = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value);
                    // Rebuilds the inclusive total from the exclusive one. For example, 100 at 15%
                    // gives 115 with a tax of 15.
                    double total = addTax(taxPerc, lineItemVal);

                    // Rewriting the exclusive total turns it into a plain number string.
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = lineItemVal.ToString();
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = total.ToString();
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = (total - lineItemVal).ToString();

                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Style.BackColor = Color.Gainsboro;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].ReadOnly = true;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Style.BackColor = Color.White;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].ReadOnly = false;

                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Style.BackColor = Color.Gainsboro;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].ReadOnly = true;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Style.BackColor = Color.White;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].ReadOnly = false;

                    mUpdate = false;
                    // For example, a unit price of 25 at 15% gives an inclusive price of 28.75,
                    // and an inclusive discount of 11.5 gives 10 excl.
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value =
                        addTax(taxPerc, Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value)).ToString();
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value =
                        removeTax(taxPerc, Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value)).ToString();

                    mUpdate = true;
                }
                else
                {
                    // Ticking Ex Vat makes the line untaxed. The total is set to the exclusive
                    // total, the tax to 0.00, and the exclusive cells become editable; the
                    // exclusive-total column as a whole is also opened for editing.
                    OrderDataGrid.Columns["hdrTotalExcl"].ReadOnly = false;

                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Style.BackColor = Color.Gainsboro;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Style.BackColor = Color.White;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].ReadOnly = true;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].ReadOnly = false;

                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).ToString();
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTotal"].Value).ToString();
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = ("0.00");

                    // The old rate is read just before it is set to zero. From here on, the incl
                    // and excl values are equal.
                    taxPerc = Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value);
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = 0;

                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Style.BackColor = Color.White;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].ReadOnly = false;

                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Style.BackColor = Color.Gainsboro;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].ReadOnly = true;

                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Style.BackColor = Color.White;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].ReadOnly = false;

                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Style.BackColor = Color.Gainsboro;
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].ReadOnly = true;

                    mUpdate = false;
                    // With no tax, the inclusive unit price copies the exclusive one, and the
                    // exclusive discount copies the inclusive one.
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value =
                        Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value).ToString();
                    OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value =
                        Convert.ToDouble(OrderDataGrid.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value).ToString();

                    mUpdate = true;
                }

                // Cleared at the end of every change, whether or not the skip was used.
                mIgnore = false;
            }
        }

        /// <summary>
        /// Cell clicked event for Datagrid control
        /// </summary>
        private void OrderDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            // Field comparison to see if the user clicked on "Exvat"
            if (e.ColumnIndex == OrderDataGrid.Rows[e.RowIndex].Cells["hdrExclVat"].ColumnIndex)
            {
                DataGridViewCell cell = ((DataGridView)sender)[e.ColumnIndex, e.RowIndex];
                // An empty cell gives false, so a click on it applies the taxed state. A set value
                // is flipped.
                bool checkBool = false;

                // Field comparison to see if the cell value is null or not. 
                if (cell.Value != null && !string.IsNullOrEmpty(cell.Value.ToString()))
                    checkBool = !(Convert.ToBoolean(cell.Value)); //Toggle

                exclVatChanged(checkBool, e);
            }
        }

        /// <summary>
        /// Keypress event
        /// </summary>
        private void OrderDataGrid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The Delete key works only while RemoveButton is enabled, so the same new-entry rule
            // applies to it.
            if (Keys.Delete == e.KeyCode && RemoveButton.Enabled)
                RemoveButton.PerformClick();
        }

        /// <summary>
        /// Select all clicked event
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            // Each row gets the ticked state through exclVatChanged, the same path a click takes.
            mIgnore = true;
            foreach (DataGridViewRow dr in OrderDataGrid.Rows)
            {
                exclVatChanged(true, new DataGridViewCellEventArgs(hdrExclVat.Index, dr.Index));
            }
            mIgnore = false;
        }

        /// <summary>
        /// De-select all clicked event
        /// </summary>
        private void buttonDeSelectAll_Click(object sender, EventArgs e)
        {
            // Each row is set back to taxed at the header rate through exclVatChanged.
            mIgnore = true;
            foreach (DataGridViewRow dr in OrderDataGrid.Rows)
            {
                exclVatChanged(false, new DataGridViewCellEventArgs(hdrExclVat.Index, dr.Index));
            }
            mIgnore = false;
        }

        /// <summary>
        /// Gets the purchase order details discount.
        /// </summary>
        /// <param name="pOrderNumber">The order number.</param>
        /// <returns>returns</returns>
        private double getDetailsDiscount(string pOrderNumber)
        {
            double returnAmount = 0;
            // Sums the discounts stored for an order's detail rows, adding tax to each taxed one.
            // A discount of 10 at 15% counts as 11.5; one with a rate of 0 counts as stored.
            string select = "SELECT Discount, TaxPerc FROM SdlGoodsReceivedDetail (NOLOCK) WHERE OrderNumber="
                + SdlDB.SQLString(pOrderNumber, false);
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(select));
            // A missing table gives 0.
            if (dt == null)
                return 0;

            double tax = 0;
            double discount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                discount = SdlDB.SQLGetDouble(dr[0]);
                tax = SdlDB.SQLGetDouble(dr[1]);
                // Each discount is rounded to cents before it is added, and the sum is rounded
                // again.
                returnAmount += (tax > 0 ? Math.Round(addTax(tax, discount), 2) : discount);
            }

            return Math.Round(returnAmount, 2);
        }

        /// <summary>
        /// Add's tax onto the price.
        /// </summary>
        /// <param name="pTaxPercentage">The tax percentage.</param>
        /// <param name="pAmountExcl">The amount excl.</param>
        /// <returns>returns Tax Inclusive</returns>
        private double addTax(double pTaxPercentage, double pAmountExcl)
        {
            // For example, 100 at 15% gives 115.
            return (pAmountExcl * (1 + (pTaxPercentage / 100.0)));
        }

        /// <summary>
        /// Remove's the tax.
        /// </summary>
        /// <param name="pTaxPercentage">The tax percentage.</param>
        /// <param name="pAmountInc">The amount inc.</param>
        /// <returns>returns product excluding tax amount</returns>
        private double removeTax(double pTaxPercentage, double pAmountInc)
        {
            // For example, 115 at 15% gives 100.
            return pAmountInc - getTaxAmount(pTaxPercentage, pAmountInc);
        }

        /// <summary>
        /// Gets the TAX amount.
        /// </summary>
        /// <param name="pTaxPercentage">The tax percentage.</param>
        /// <param name="pAmountIncl">The amount include.</param>
        /// <returns>returns only the tax amount</returns>
        private double getTaxAmount(double pTaxPercentage, double pAmountIncl)
        {
            // For example, 115 at 15% gives 115 − 100 = 15.
            return pAmountIncl - (pAmountIncl / (1 + (pTaxPercentage / 100.0)));
        }

        /// <summary>
        /// This method makes sure all the cells are formated, and handles exeptions
        /// </summary>
        /// <param name="sender">Interface object</param>
        /// <param name="e">The event object</param>
        private void OrderDataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Formatting changes only the text shown. Each cell Value keeps its full precision,
            // which the handlers read back.
            switch (OrderDataGrid.Columns[e.ColumnIndex].Name)
            {
                case "hdrLineItemDiscountIncl":
                case "hdrLineItemDiscountExcl":
                case "hdrUnitPriceIncl":
                case "hdrUnitPrice":
                case "hdrTaxAmount":
                case "hdrTotal":
                case "hdrTotalExcl":
                    {
                        try
                        {
                            // Money columns are shown with two decimals. A value that cannot be
                            // converted is shown as it stands.
                            if (e != null && e.Value != null)
                            {
                                e.Value = Convert.ToDecimal(e.Value).ToString("0.00");
                                e.FormattingApplied = true;
                            }
                        }
                        catch (System.FormatException) { e.FormattingApplied = false; }

                        break;
                    }
            }
        }

        /// <summary>
        /// Checkbox return checked changed event.
        /// </summary>
        private void checkBoxViewLocalCurr_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox state is passed as pIsForeignCurrency: ticking it divides amounts by
            // the rate, and clearing it multiplies them.
            convertCurrAmounts(checkBoxViewLocalCurr.Checked);
        }

        /// <summary>
        /// Manages the currency amount convertors.
        /// </summary>
        private void convertCurrAmounts(bool pIsForeignCurrency)
        {
            ComboStruct cs = (ComboStruct)comboBoxForeignCurrency.SelectedItem;

            // The local "<None>" entry has ID −1, so no conversion happens without a real foreign
            // currency.
            if (cs.ID > 0)
            {
                // Only the inclusive unit price and inclusive discount of each row are converted.
                // With mUpdate and mDoDataChangeCheck on, each write raises CellValueChanged, and
                // the matching case rebuilds that row's totals, tax and exclusive values from the
                // new figure.
                for (int i = 0; i < OrderDataGrid.Rows.Count; i++)
                {
                    // Parsed with the "en" culture, so a dot is always read as the decimal
                    // separator.
                    decimal orderDataGridUnitPriceIncl = Convert.ToDecimal(OrderDataGrid.Rows[i].Cells["hdrUnitPriceIncl"].Value, System.Globalization.CultureInfo.GetCultureInfo("en"));
                    decimal unitPriceCurr = convertCurrAmount(orderDataGridUnitPriceIncl, cs.Rate, pIsForeignCurrency);
                    // The value is written as a decimal, not a string. The cell handler reads it
                    // back through getTotal on its text.
                    OrderDataGrid.Rows[i].Cells["hdrUnitPriceIncl"].Value = unitPriceCurr;

                    if (OrderDataGrid.Rows[i].Cells["hdrLineItemDiscountIncl"] != null
                        && OrderDataGrid.Rows[i].Cells["hdrLineItemDiscountIncl"].Value != DBNull.Value)
                    {
                        decimal orderDataGridLineDiscountIncl = Convert.ToDecimal(OrderDataGrid.Rows[i].Cells["hdrLineItemDiscountIncl"].Value, System.Globalization.CultureInfo.GetCultureInfo("en"));
                        decimal lineItemDiscountExclCurr = convertCurrAmount(orderDataGridLineDiscountIncl, cs.Rate, pIsForeignCurrency);
                        OrderDataGrid.Rows[i].Cells["hdrLineItemDiscountIncl"].Value = lineItemDiscountExclCurr;
                    }
                }

                // Covert the Supplier disount text box.
                double supplierDiscount = SupplierDiscountTextBox.Text.Trim().Length > 0 ? Convert.ToDouble(SupplierDiscountTextBox.Text.Trim()) : 0;
                // The supplier discount and delivery are converted as well and written back with
                // two decimals.
                supplierDiscount = (double)convertCurrAmount(Convert.ToDecimal(supplierDiscount), cs.Rate, pIsForeignCurrency);
                SupplierDiscountTextBox.Text = supplierDiscount.ToString("0.00");

                // Covert the delivery text box.
                double deliveryCharge = DeliveryTextBox.Text.Trim().Length > 0 ? Convert.ToDouble(DeliveryTextBox.Text.Trim()) : 0;
                deliveryCharge = (double)convertCurrAmount(Convert.ToDecimal(deliveryCharge), cs.Rate, pIsForeignCurrency);
                DeliveryTextBox.Text = deliveryCharge.ToString("0.00");

                // Now update all the totals...
                updateOrderTotal();
            }
        }

        private decimal convertCurrAmount(decimal pAmount, decimal pExchangeRate, bool pIsForeignCurrency)
        {
            if (pIsForeignCurrency)
            {
                // For example, at a rate of 2, an amount of 100 becomes 50 on this branch and 200
                // on the other.
                return (pAmount / pExchangeRate);
            }
            else
            {
                return (pAmount * pExchangeRate);
            }
        }

        /// <summary>
        /// Releases the components container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The logic above relies on these settings: users cannot add or
        /// delete grid rows, and cells edit on entry. Units To Return, Unit Type and Total Units
        /// start hidden, the Save button is hidden, and both include-tax boxes and the
        /// local-currency box start ticked.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            this.HeaderGroupBox = new System.Windows.Forms.GroupBox();
            this.comboBoxForeignCurrency = new System.Windows.Forms.ComboBox();
            this.labelForeignCurrency = new System.Windows.Forms.Label();
            this.labelDate = new System.Windows.Forms.Label();
            this.DeliveryDatedateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.DeliveryIncludeTaxCheckBox = new System.Windows.Forms.CheckBox();
            this.HeaderCloseButton = new System.Windows.Forms.Button();
            this.DeliveryTextBox = new System.Windows.Forms.TextBox();
            this.DeliveryLabel = new System.Windows.Forms.Label();
            this.OrderNoTextBox = new System.Windows.Forms.TextBox();
            this.OrderNoLabel = new System.Windows.Forms.Label();
            this.DiscountIncludeTaxCheckBox = new System.Windows.Forms.CheckBox();
            this.SupplierDiscountTextBox = new System.Windows.Forms.TextBox();
            this.SupplierDiscountLabel = new System.Windows.Forms.Label();
            this.InvTaxPercTextBox = new System.Windows.Forms.TextBox();
            this.StorageAreaComboBox = new System.Windows.Forms.ComboBox();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.VenueAccountTextBox = new System.Windows.Forms.TextBox();
            this.VenueAccountLabel = new System.Windows.Forms.Label();
            this.SaveHeaderButton = new System.Windows.Forms.Button();
            this.UsersComboBox = new System.Windows.Forms.ComboBox();
            this.EmployeeLabel = new System.Windows.Forms.Label();
            this.ChangeSupplierButton = new System.Windows.Forms.Button();
            this.SupplierNameTextBox = new System.Windows.Forms.TextBox();
            this.SupplierName = new System.Windows.Forms.Label();
            this.RefNoTextBox = new System.Windows.Forms.TextBox();
            this.InvTaxLabel = new System.Windows.Forms.Label();
            this.InvNoLabel = new System.Windows.Forms.Label();
            this.OrderDataGrid = new SharedUtils.TabDataGridView();
            this.hdrProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitsToReturn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrMeasurementType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrMeasurement = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTotNumUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTotalUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTaxPerc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrNumUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrNumUnitsReturned = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitPriceIncl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTotalExcl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTaxAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrExclVat = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.hdrGoodsID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrLineItemDiscountExcl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrLineItemDiscountIncl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SaveCloseButton = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.OrderTotalLabel = new System.Windows.Forms.Label();
            this.AddProductButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.TotalsGroupBox = new System.Windows.Forms.GroupBox();
            this.LineItemsDiscountTxb = new System.Windows.Forms.TextBox();
            this.InvoiceTaxTextBox = new System.Windows.Forms.TextBox();
            this.InvoiceTotalTextBox = new System.Windows.Forms.TextBox();
            this.PlusDeliveryTextBox = new System.Windows.Forms.TextBox();
            this.PlusDeliveryLabel = new System.Windows.Forms.Label();
            this.LessDiscountTextBox = new System.Windows.Forms.TextBox();
            this.LessDiscountLabel = new System.Windows.Forms.Label();
            this.InvoiceTotalExclTextBox = new System.Windows.Forms.TextBox();
            this.InvoiceTotalLabel = new System.Windows.Forms.Label();
            this.InvoiceTaxLabel = new System.Windows.Forms.Label();
            this.LineItemsLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.DetailsPanel = new System.Windows.Forms.Panel();
            this.checkBoxViewLocalCurr = new System.Windows.Forms.CheckBox();
            this.buttonDeSelectAll = new System.Windows.Forms.Button();
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.AddProducts = new System.Windows.Forms.Button();
            this.DeliveryIncludingTaxTotalLabel = new System.Windows.Forms.Label();
            this.LineTaxLabel = new System.Windows.Forms.Label();
            this.HeaderGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OrderDataGrid)).BeginInit();
            this.TotalsGroupBox.SuspendLayout();
            this.DetailsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // HeaderGroupBox
            // 
            this.HeaderGroupBox.Controls.Add(this.comboBoxForeignCurrency);
            this.HeaderGroupBox.Controls.Add(this.labelForeignCurrency);
            this.HeaderGroupBox.Controls.Add(this.labelDate);
            this.HeaderGroupBox.Controls.Add(this.DeliveryDatedateTimePicker);
            this.HeaderGroupBox.Controls.Add(this.DeliveryIncludeTaxCheckBox);
            this.HeaderGroupBox.Controls.Add(this.HeaderCloseButton);
            this.HeaderGroupBox.Controls.Add(this.DeliveryTextBox);
            this.HeaderGroupBox.Controls.Add(this.DeliveryLabel);
            this.HeaderGroupBox.Controls.Add(this.OrderNoTextBox);
            this.HeaderGroupBox.Controls.Add(this.OrderNoLabel);
            this.HeaderGroupBox.Controls.Add(this.DiscountIncludeTaxCheckBox);
            this.HeaderGroupBox.Controls.Add(this.SupplierDiscountTextBox);
            this.HeaderGroupBox.Controls.Add(this.SupplierDiscountLabel);
            this.HeaderGroupBox.Controls.Add(this.InvTaxPercTextBox);
            this.HeaderGroupBox.Controls.Add(this.StorageAreaComboBox);
            this.HeaderGroupBox.Controls.Add(this.StorageAreaLabel);
            this.HeaderGroupBox.Controls.Add(this.VenueAccountTextBox);
            this.HeaderGroupBox.Controls.Add(this.VenueAccountLabel);
            this.HeaderGroupBox.Controls.Add(this.SaveHeaderButton);
            this.HeaderGroupBox.Controls.Add(this.UsersComboBox);
            this.HeaderGroupBox.Controls.Add(this.EmployeeLabel);
            this.HeaderGroupBox.Controls.Add(this.ChangeSupplierButton);
            this.HeaderGroupBox.Controls.Add(this.SupplierNameTextBox);
            this.HeaderGroupBox.Controls.Add(this.SupplierName);
            this.HeaderGroupBox.Controls.Add(this.RefNoTextBox);
            this.HeaderGroupBox.Controls.Add(this.InvTaxLabel);
            this.HeaderGroupBox.Controls.Add(this.InvNoLabel);
            this.HeaderGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HeaderGroupBox.Location = new System.Drawing.Point(7, 12);
            this.HeaderGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.HeaderGroupBox.Name = "HeaderGroupBox";
            this.HeaderGroupBox.Size = new System.Drawing.Size(292, 386);
            this.HeaderGroupBox.TabIndex = 0;
            this.HeaderGroupBox.TabStop = false;
            this.HeaderGroupBox.Text = "Order Header Details";
            // 
            // comboBoxForeignCurrency
            // 
            this.comboBoxForeignCurrency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxForeignCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxForeignCurrency.FormattingEnabled = true;
            this.comboBoxForeignCurrency.Location = new System.Drawing.Point(111, 245);
            this.comboBoxForeignCurrency.Name = "comboBoxForeignCurrency";
            this.comboBoxForeignCurrency.Size = new System.Drawing.Size(175, 21);
            this.comboBoxForeignCurrency.TabIndex = 115;
            // 
            // labelForeignCurrency
            // 
            this.labelForeignCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelForeignCurrency.Location = new System.Drawing.Point(-3, 244);
            this.labelForeignCurrency.Name = "labelForeignCurrency";
            this.labelForeignCurrency.Size = new System.Drawing.Size(106, 20);
            this.labelForeignCurrency.TabIndex = 114;
            this.labelForeignCurrency.Text = "Foreign Currency :";
            this.labelForeignCurrency.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDate
            // 
            this.labelDate.AutoSize = true;
            this.labelDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDate.Location = new System.Drawing.Point(28, 99);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(77, 13);
            this.labelDate.TabIndex = 113;
            this.labelDate.Text = "Delivery Date :";
            // 
            // DeliveryDatedateTimePicker
            // 
            this.DeliveryDatedateTimePicker.AccessibleRole = System.Windows.Forms.AccessibleRole.Clock;
            this.DeliveryDatedateTimePicker.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DeliveryDatedateTimePicker.CustomFormat = "dd MMMM yyyy HH:mm:ss";
            this.DeliveryDatedateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DeliveryDatedateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DeliveryDatedateTimePicker.Location = new System.Drawing.Point(111, 93);
            this.DeliveryDatedateTimePicker.Name = "DeliveryDatedateTimePicker";
            this.DeliveryDatedateTimePicker.Size = new System.Drawing.Size(175, 20);
            this.DeliveryDatedateTimePicker.TabIndex = 112;
            // 
            // DeliveryIncludeTaxCheckBox
            // 
            this.DeliveryIncludeTaxCheckBox.AutoSize = true;
            this.DeliveryIncludeTaxCheckBox.Checked = true;
            this.DeliveryIncludeTaxCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DeliveryIncludeTaxCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DeliveryIncludeTaxCheckBox.Location = new System.Drawing.Point(111, 222);
            this.DeliveryIncludeTaxCheckBox.Name = "DeliveryIncludeTaxCheckBox";
            this.DeliveryIncludeTaxCheckBox.Size = new System.Drawing.Size(141, 17);
            this.DeliveryIncludeTaxCheckBox.TabIndex = 111;
            this.DeliveryIncludeTaxCheckBox.Text = "Delivery inclusive of Tax";
            this.DeliveryIncludeTaxCheckBox.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.DeliveryIncludeTaxCheckBox.UseVisualStyleBackColor = true;
            // 
            // HeaderCloseButton
            // 
            this.HeaderCloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HeaderCloseButton.Location = new System.Drawing.Point(206, 352);
            this.HeaderCloseButton.Name = "HeaderCloseButton";
            this.HeaderCloseButton.Size = new System.Drawing.Size(80, 25);
            this.HeaderCloseButton.TabIndex = 13;
            this.HeaderCloseButton.Text = "Close";
            this.HeaderCloseButton.UseVisualStyleBackColor = true;
            this.HeaderCloseButton.Click += new System.EventHandler(this.HeaderCloseButton_Click);
            // 
            // DeliveryTextBox
            // 
            this.DeliveryTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DeliveryTextBox.Location = new System.Drawing.Point(111, 196);
            this.DeliveryTextBox.Name = "DeliveryTextBox";
            this.DeliveryTextBox.Size = new System.Drawing.Size(175, 20);
            this.DeliveryTextBox.TabIndex = 6;
            this.DeliveryTextBox.TextChanged += new System.EventHandler(this.DeliveryTextBox_TextChanged);
            // 
            // DeliveryLabel
            // 
            this.DeliveryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DeliveryLabel.Location = new System.Drawing.Point(-1, 196);
            this.DeliveryLabel.Name = "DeliveryLabel";
            this.DeliveryLabel.Size = new System.Drawing.Size(106, 20);
            this.DeliveryLabel.TabIndex = 110;
            this.DeliveryLabel.Text = "Delivery Charges :";
            this.DeliveryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // OrderNoTextBox
            // 
            this.OrderNoTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrderNoTextBox.Location = new System.Drawing.Point(111, 69);
            this.OrderNoTextBox.Name = "OrderNoTextBox";
            this.OrderNoTextBox.Size = new System.Drawing.Size(175, 20);
            this.OrderNoTextBox.TabIndex = 1;
            this.OrderNoTextBox.Leave += new System.EventHandler(this.OrderNoTextBox_Leave);
            // 
            // OrderNoLabel
            // 
            this.OrderNoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrderNoLabel.Location = new System.Drawing.Point(1, 63);
            this.OrderNoLabel.Name = "OrderNoLabel";
            this.OrderNoLabel.Size = new System.Drawing.Size(103, 26);
            this.OrderNoLabel.TabIndex = 0;
            this.OrderNoLabel.Text = "Internal Order # :";
            this.OrderNoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DiscountIncludeTaxCheckBox
            // 
            this.DiscountIncludeTaxCheckBox.AutoSize = true;
            this.DiscountIncludeTaxCheckBox.Checked = true;
            this.DiscountIncludeTaxCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DiscountIncludeTaxCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DiscountIncludeTaxCheckBox.Location = new System.Drawing.Point(111, 173);
            this.DiscountIncludeTaxCheckBox.Name = "DiscountIncludeTaxCheckBox";
            this.DiscountIncludeTaxCheckBox.Size = new System.Drawing.Size(145, 17);
            this.DiscountIncludeTaxCheckBox.TabIndex = 5;
            this.DiscountIncludeTaxCheckBox.Text = "Discount inclusive of Tax";
            this.DiscountIncludeTaxCheckBox.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.DiscountIncludeTaxCheckBox.UseVisualStyleBackColor = true;
            this.DiscountIncludeTaxCheckBox.CheckedChanged += new System.EventHandler(this.DiscountIncludeTaxCheckBox_CheckedChanged);
            // 
            // SupplierDiscountTextBox
            // 
            this.SupplierDiscountTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplierDiscountTextBox.Location = new System.Drawing.Point(111, 147);
            this.SupplierDiscountTextBox.Name = "SupplierDiscountTextBox";
            this.SupplierDiscountTextBox.Size = new System.Drawing.Size(175, 20);
            this.SupplierDiscountTextBox.TabIndex = 4;
            this.SupplierDiscountTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SupplierDiscountTextBox_KeyPress);
            // 
            // SupplierDiscountLabel
            // 
            this.SupplierDiscountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplierDiscountLabel.Location = new System.Drawing.Point(2, 139);
            this.SupplierDiscountLabel.Name = "SupplierDiscountLabel";
            this.SupplierDiscountLabel.Size = new System.Drawing.Size(103, 34);
            this.SupplierDiscountLabel.TabIndex = 107;
            this.SupplierDiscountLabel.Text = "Supplier Discount  \r\nAmount :";
            this.SupplierDiscountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // InvTaxPercTextBox
            // 
            this.InvTaxPercTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvTaxPercTextBox.Location = new System.Drawing.Point(111, 121);
            this.InvTaxPercTextBox.Name = "InvTaxPercTextBox";
            this.InvTaxPercTextBox.Size = new System.Drawing.Size(46, 20);
            this.InvTaxPercTextBox.TabIndex = 3;
            this.InvTaxPercTextBox.TextChanged += new System.EventHandler(this.InvTaxPercTextBox_TextChanged);
            // 
            // StorageAreaComboBox
            // 
            this.StorageAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaComboBox.FormattingEnabled = true;
            this.StorageAreaComboBox.Location = new System.Drawing.Point(111, 298);
            this.StorageAreaComboBox.Name = "StorageAreaComboBox";
            this.StorageAreaComboBox.Size = new System.Drawing.Size(175, 21);
            this.StorageAreaComboBox.TabIndex = 9;
            // 
            // StorageAreaLabel
            // 
            this.StorageAreaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaLabel.Location = new System.Drawing.Point(-1, 299);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(106, 20);
            this.StorageAreaLabel.TabIndex = 102;
            this.StorageAreaLabel.Text = "Storage Area :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // VenueAccountTextBox
            // 
            this.VenueAccountTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VenueAccountTextBox.Location = new System.Drawing.Point(111, 272);
            this.VenueAccountTextBox.Name = "VenueAccountTextBox";
            this.VenueAccountTextBox.Size = new System.Drawing.Size(175, 20);
            this.VenueAccountTextBox.TabIndex = 7;
            // 
            // VenueAccountLabel
            // 
            this.VenueAccountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VenueAccountLabel.Location = new System.Drawing.Point(-1, 271);
            this.VenueAccountLabel.Name = "VenueAccountLabel";
            this.VenueAccountLabel.Size = new System.Drawing.Size(106, 20);
            this.VenueAccountLabel.TabIndex = 101;
            this.VenueAccountLabel.Text = "Venue Account :";
            this.VenueAccountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SaveHeaderButton
            // 
            this.SaveHeaderButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveHeaderButton.Location = new System.Drawing.Point(117, 352);
            this.SaveHeaderButton.Name = "SaveHeaderButton";
            this.SaveHeaderButton.Size = new System.Drawing.Size(80, 25);
            this.SaveHeaderButton.TabIndex = 11;
            this.SaveHeaderButton.Text = "Continue";
            this.SaveHeaderButton.UseVisualStyleBackColor = true;
            this.SaveHeaderButton.Click += new System.EventHandler(this.SaveHeaderButton_Click);
            // 
            // UsersComboBox
            // 
            this.UsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UsersComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UsersComboBox.FormattingEnabled = true;
            this.UsersComboBox.Location = new System.Drawing.Point(111, 325);
            this.UsersComboBox.Name = "UsersComboBox";
            this.UsersComboBox.Size = new System.Drawing.Size(175, 21);
            this.UsersComboBox.TabIndex = 10;
            // 
            // EmployeeLabel
            // 
            this.EmployeeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EmployeeLabel.Location = new System.Drawing.Point(2, 324);
            this.EmployeeLabel.Name = "EmployeeLabel";
            this.EmployeeLabel.Size = new System.Drawing.Size(106, 20);
            this.EmployeeLabel.TabIndex = 9;
            this.EmployeeLabel.Text = "Employee :";
            this.EmployeeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ChangeSupplierButton
            // 
            this.ChangeSupplierButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChangeSupplierButton.Location = new System.Drawing.Point(234, 17);
            this.ChangeSupplierButton.Name = "ChangeSupplierButton";
            this.ChangeSupplierButton.Size = new System.Drawing.Size(52, 23);
            this.ChangeSupplierButton.TabIndex = 8;
            this.ChangeSupplierButton.Text = "Change";
            this.ChangeSupplierButton.UseVisualStyleBackColor = true;
            this.ChangeSupplierButton.Click += new System.EventHandler(this.ChangeSupplierButton_Click);
            // 
            // SupplierNameTextBox
            // 
            this.SupplierNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplierNameTextBox.Location = new System.Drawing.Point(111, 17);
            this.SupplierNameTextBox.Name = "SupplierNameTextBox";
            this.SupplierNameTextBox.ReadOnly = true;
            this.SupplierNameTextBox.Size = new System.Drawing.Size(120, 20);
            this.SupplierNameTextBox.TabIndex = 100;
            // 
            // SupplierName
            // 
            this.SupplierName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplierName.Location = new System.Drawing.Point(-1, 17);
            this.SupplierName.Name = "SupplierName";
            this.SupplierName.Size = new System.Drawing.Size(106, 20);
            this.SupplierName.TabIndex = 6;
            this.SupplierName.Text = "Supplier Name :";
            this.SupplierName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // RefNoTextBox
            // 
            this.RefNoTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RefNoTextBox.Location = new System.Drawing.Point(111, 43);
            this.RefNoTextBox.Name = "RefNoTextBox";
            this.RefNoTextBox.Size = new System.Drawing.Size(175, 20);
            this.RefNoTextBox.TabIndex = 0;
            this.RefNoTextBox.Leave += new System.EventHandler(this.RefNoTextBox_Leave);
            // 
            // InvTaxLabel
            // 
            this.InvTaxLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvTaxLabel.Location = new System.Drawing.Point(51, 120);
            this.InvTaxLabel.Name = "InvTaxLabel";
            this.InvTaxLabel.Size = new System.Drawing.Size(54, 20);
            this.InvTaxLabel.TabIndex = 105;
            this.InvTaxLabel.Text = "Tax % :";
            this.InvTaxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // InvNoLabel
            // 
            this.InvNoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvNoLabel.Location = new System.Drawing.Point(6, 40);
            this.InvNoLabel.Name = "InvNoLabel";
            this.InvNoLabel.Size = new System.Drawing.Size(98, 24);
            this.InvNoLabel.TabIndex = 2;
            this.InvNoLabel.Text = "Supplier Ref # :";
            this.InvNoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // OrderDataGrid
            // 
            this.OrderDataGrid.AllowUserToAddRows = false;
            this.OrderDataGrid.AllowUserToDeleteRows = false;
            this.OrderDataGrid.AllowUserToResizeRows = false;
            this.OrderDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OrderDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.OrderDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrProduct,
            this.hdrUnitsToReturn,
            this.hdrMeasurementType,
            this.hdrMeasurement,
            this.hdrTotNumUnits,
            this.hdrTotalUnits,
            this.hdrTaxPerc,
            this.hdrNumUnits,
            this.hdrNumUnitsReturned,
            this.hdrUnitPrice,
            this.hdrUnitPriceIncl,
            this.hdrTotalExcl,
            this.hdrTaxAmount,
            this.hdrTotal,
            this.hdrExclVat,
            this.hdrGoodsID,
            this.hdrLineItemDiscountExcl,
            this.hdrLineItemDiscountIncl});
            this.OrderDataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.OrderDataGrid.Location = new System.Drawing.Point(3, 2);
            this.OrderDataGrid.Name = "OrderDataGrid";
            this.OrderDataGrid.Size = new System.Drawing.Size(989, 353);
            this.OrderDataGrid.TabIndex = 12;
            this.OrderDataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OrderDataGrid_CellClick);
            this.OrderDataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OrderDataGrid_CellFormatting);
            this.OrderDataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OrderDataGrid_CellValueChanged);
            this.OrderDataGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OrderDataGrid_DataError);
            this.OrderDataGrid.SelectionChanged += new System.EventHandler(this.OrderDataGrid_SelectionChanged);
            this.OrderDataGrid.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OrderDataGrid_PreviewKeyDown);
            // 
            // hdrProduct
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrProduct.DefaultCellStyle = dataGridViewCellStyle1;
            this.hdrProduct.HeaderText = "Product";
            this.hdrProduct.Name = "hdrProduct";
            this.hdrProduct.ReadOnly = true;
            this.hdrProduct.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.hdrProduct.Width = 145;
            // 
            // hdrUnitsToReturn
            // 
            this.hdrUnitsToReturn.HeaderText = "Units To Return";
            this.hdrUnitsToReturn.Name = "hdrUnitsToReturn";
            this.hdrUnitsToReturn.ReadOnly = true;
            this.hdrUnitsToReturn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrUnitsToReturn.Visible = false;
            this.hdrUnitsToReturn.Width = 75;
            // 
            // hdrMeasurementType
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrMeasurementType.DefaultCellStyle = dataGridViewCellStyle2;
            this.hdrMeasurementType.HeaderText = "Unit Type";
            this.hdrMeasurementType.Name = "hdrMeasurementType";
            this.hdrMeasurementType.ReadOnly = true;
            this.hdrMeasurementType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrMeasurementType.Visible = false;
            this.hdrMeasurementType.Width = 50;
            // 
            // hdrMeasurement
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrMeasurement.DefaultCellStyle = dataGridViewCellStyle3;
            this.hdrMeasurement.HeaderText = "Measurement";
            this.hdrMeasurement.Name = "hdrMeasurement";
            this.hdrMeasurement.ReadOnly = true;
            this.hdrMeasurement.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.hdrMeasurement.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrMeasurement.Width = 80;
            // 
            // hdrTotNumUnits
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTotNumUnits.DefaultCellStyle = dataGridViewCellStyle4;
            this.hdrTotNumUnits.HeaderText = "Total Units Received";
            this.hdrTotNumUnits.Name = "hdrTotNumUnits";
            this.hdrTotNumUnits.ReadOnly = true;
            this.hdrTotNumUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTotNumUnits.Width = 70;
            // 
            // hdrTotalUnits
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTotalUnits.DefaultCellStyle = dataGridViewCellStyle5;
            this.hdrTotalUnits.HeaderText = "Total Units";
            this.hdrTotalUnits.Name = "hdrTotalUnits";
            this.hdrTotalUnits.ReadOnly = true;
            this.hdrTotalUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTotalUnits.Visible = false;
            this.hdrTotalUnits.Width = 90;
            // 
            // hdrTaxPerc
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTaxPerc.DefaultCellStyle = dataGridViewCellStyle6;
            this.hdrTaxPerc.HeaderText = "Tax%";
            this.hdrTaxPerc.Name = "hdrTaxPerc";
            this.hdrTaxPerc.ReadOnly = true;
            this.hdrTaxPerc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTaxPerc.Width = 42;
            // 
            // hdrNumUnits
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.hdrNumUnits.DefaultCellStyle = dataGridViewCellStyle7;
            this.hdrNumUnits.HeaderText = "Units Received";
            this.hdrNumUnits.Name = "hdrNumUnits";
            this.hdrNumUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrNumUnits.Width = 65;
            // 
            // hdrNumUnitsReturned
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.hdrNumUnitsReturned.DefaultCellStyle = dataGridViewCellStyle8;
            this.hdrNumUnitsReturned.HeaderText = "Units Returned";
            this.hdrNumUnitsReturned.Name = "hdrNumUnitsReturned";
            this.hdrNumUnitsReturned.ReadOnly = true;
            this.hdrNumUnitsReturned.Width = 60;
            // 
            // hdrUnitPrice
            // 
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrUnitPrice.DefaultCellStyle = dataGridViewCellStyle9;
            this.hdrUnitPrice.HeaderText = "Unit Price (Tax Excl)";
            this.hdrUnitPrice.Name = "hdrUnitPrice";
            this.hdrUnitPrice.ReadOnly = true;
            this.hdrUnitPrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrUnitPrice.Width = 70;
            // 
            // hdrUnitPriceIncl
            // 
            this.hdrUnitPriceIncl.HeaderText = "Unit Price (Tax Incl)";
            this.hdrUnitPriceIncl.Name = "hdrUnitPriceIncl";
            this.hdrUnitPriceIncl.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrUnitPriceIncl.Width = 80;
            // 
            // hdrTotalExcl
            // 
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTotalExcl.DefaultCellStyle = dataGridViewCellStyle10;
            this.hdrTotalExcl.HeaderText = "Total (Tax Excl)";
            this.hdrTotalExcl.Name = "hdrTotalExcl";
            this.hdrTotalExcl.ReadOnly = true;
            this.hdrTotalExcl.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // hdrTaxAmount
            // 
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle11.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTaxAmount.DefaultCellStyle = dataGridViewCellStyle11;
            this.hdrTaxAmount.HeaderText = "Tax Amount";
            this.hdrTaxAmount.Name = "hdrTaxAmount";
            this.hdrTaxAmount.ReadOnly = true;
            this.hdrTaxAmount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTaxAmount.Width = 60;
            // 
            // hdrTotal
            // 
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle12.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTotal.DefaultCellStyle = dataGridViewCellStyle12;
            this.hdrTotal.HeaderText = "Total (Tax Incl)";
            this.hdrTotal.Name = "hdrTotal";
            this.hdrTotal.ReadOnly = true;
            this.hdrTotal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // hdrExclVat
            // 
            this.hdrExclVat.FalseValue = "T";
            this.hdrExclVat.HeaderText = "Ex Vat";
            this.hdrExclVat.IndeterminateValue = "T";
            this.hdrExclVat.Name = "hdrExclVat";
            this.hdrExclVat.TrueValue = "T";
            this.hdrExclVat.Width = 60;
            // 
            // hdrGoodsID
            // 
            this.hdrGoodsID.HeaderText = "GoodsID";
            this.hdrGoodsID.Name = "hdrGoodsID";
            this.hdrGoodsID.Visible = false;
            // 
            // hdrLineItemDiscountExcl
            // 
            dataGridViewCellStyle13.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrLineItemDiscountExcl.DefaultCellStyle = dataGridViewCellStyle13;
            this.hdrLineItemDiscountExcl.HeaderText = "Discount (Tax Excl)";
            this.hdrLineItemDiscountExcl.Name = "hdrLineItemDiscountExcl";
            this.hdrLineItemDiscountExcl.ReadOnly = true;
            // 
            // hdrLineItemDiscountIncl
            // 
            this.hdrLineItemDiscountIncl.HeaderText = "Discount (Tax Incl)";
            this.hdrLineItemDiscountIncl.Name = "hdrLineItemDiscountIncl";
            // 
            // SaveCloseButton
            // 
            this.SaveCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SaveCloseButton.Location = new System.Drawing.Point(816, 422);
            this.SaveCloseButton.Name = "SaveCloseButton";
            this.SaveCloseButton.Size = new System.Drawing.Size(85, 25);
            this.SaveCloseButton.TabIndex = 13;
            this.SaveCloseButton.Text = "Save && Close";
            this.SaveCloseButton.UseVisualStyleBackColor = true;
            this.SaveCloseButton.Click += new System.EventHandler(this.SaveCloseButton_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonCancel.Location = new System.Drawing.Point(904, 422);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(85, 25);
            this.ButtonCancel.TabIndex = 14;
            this.ButtonCancel.Text = "Close";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // OrderTotalLabel
            // 
            this.OrderTotalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OrderTotalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrderTotalLabel.Location = new System.Drawing.Point(735, 402);
            this.OrderTotalLabel.Name = "OrderTotalLabel";
            this.OrderTotalLabel.Size = new System.Drawing.Size(254, 15);
            this.OrderTotalLabel.TabIndex = 102;
            this.OrderTotalLabel.Text = "Line Total (Tax incl) : R 0.00";
            this.OrderTotalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AddProductButton
            // 
            this.AddProductButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddProductButton.Location = new System.Drawing.Point(0, 392);
            this.AddProductButton.Name = "AddProductButton";
            this.AddProductButton.Size = new System.Drawing.Size(105, 25);
            this.AddProductButton.TabIndex = 103;
            this.AddProductButton.Text = "Add New Product";
            this.AddProductButton.UseVisualStyleBackColor = true;
            this.AddProductButton.Click += new System.EventHandler(this.AddProductButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SaveButton.Location = new System.Drawing.Point(713, 419);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(85, 25);
            this.SaveButton.TabIndex = 105;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Visible = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // TotalsGroupBox
            // 
            this.TotalsGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.TotalsGroupBox.Controls.Add(this.LineItemsDiscountTxb);
            this.TotalsGroupBox.Controls.Add(this.InvoiceTaxTextBox);
            this.TotalsGroupBox.Controls.Add(this.InvoiceTotalTextBox);
            this.TotalsGroupBox.Controls.Add(this.PlusDeliveryTextBox);
            this.TotalsGroupBox.Controls.Add(this.PlusDeliveryLabel);
            this.TotalsGroupBox.Controls.Add(this.LessDiscountTextBox);
            this.TotalsGroupBox.Controls.Add(this.LessDiscountLabel);
            this.TotalsGroupBox.Controls.Add(this.InvoiceTotalExclTextBox);
            this.TotalsGroupBox.Controls.Add(this.InvoiceTotalLabel);
            this.TotalsGroupBox.Controls.Add(this.InvoiceTaxLabel);
            this.TotalsGroupBox.Controls.Add(this.LineItemsLabel);
            this.TotalsGroupBox.Controls.Add(this.label1);
            this.TotalsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TotalsGroupBox.Location = new System.Drawing.Point(143, 365);
            this.TotalsGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.TotalsGroupBox.Name = "TotalsGroupBox";
            this.TotalsGroupBox.Size = new System.Drawing.Size(524, 75);
            this.TotalsGroupBox.TabIndex = 111;
            this.TotalsGroupBox.TabStop = false;
            this.TotalsGroupBox.Text = "Order Totals";
            // 
            // LineItemsDiscountTxb
            // 
            this.LineItemsDiscountTxb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LineItemsDiscountTxb.Enabled = false;
            this.LineItemsDiscountTxb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LineItemsDiscountTxb.Location = new System.Drawing.Point(426, 16);
            this.LineItemsDiscountTxb.Name = "LineItemsDiscountTxb";
            this.LineItemsDiscountTxb.Size = new System.Drawing.Size(75, 20);
            this.LineItemsDiscountTxb.TabIndex = 11;
            // 
            // InvoiceTaxTextBox
            // 
            this.InvoiceTaxTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InvoiceTaxTextBox.Enabled = false;
            this.InvoiceTaxTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvoiceTaxTextBox.Location = new System.Drawing.Point(252, 15);
            this.InvoiceTaxTextBox.Name = "InvoiceTaxTextBox";
            this.InvoiceTaxTextBox.Size = new System.Drawing.Size(75, 20);
            this.InvoiceTaxTextBox.TabIndex = 9;
            // 
            // InvoiceTotalTextBox
            // 
            this.InvoiceTotalTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InvoiceTotalTextBox.Enabled = false;
            this.InvoiceTotalTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvoiceTotalTextBox.Location = new System.Drawing.Point(426, 41);
            this.InvoiceTotalTextBox.Name = "InvoiceTotalTextBox";
            this.InvoiceTotalTextBox.Size = new System.Drawing.Size(75, 20);
            this.InvoiceTotalTextBox.TabIndex = 7;
            // 
            // PlusDeliveryTextBox
            // 
            this.PlusDeliveryTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.PlusDeliveryTextBox.Enabled = false;
            this.PlusDeliveryTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PlusDeliveryTextBox.Location = new System.Drawing.Point(100, 43);
            this.PlusDeliveryTextBox.Name = "PlusDeliveryTextBox";
            this.PlusDeliveryTextBox.Size = new System.Drawing.Size(75, 20);
            this.PlusDeliveryTextBox.TabIndex = 5;
            // 
            // PlusDeliveryLabel
            // 
            this.PlusDeliveryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.PlusDeliveryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PlusDeliveryLabel.Location = new System.Drawing.Point(4, 41);
            this.PlusDeliveryLabel.Name = "PlusDeliveryLabel";
            this.PlusDeliveryLabel.Size = new System.Drawing.Size(97, 20);
            this.PlusDeliveryLabel.TabIndex = 4;
            this.PlusDeliveryLabel.Text = "Delivery Charge :";
            this.PlusDeliveryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LessDiscountTextBox
            // 
            this.LessDiscountTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LessDiscountTextBox.Enabled = false;
            this.LessDiscountTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LessDiscountTextBox.Location = new System.Drawing.Point(100, 14);
            this.LessDiscountTextBox.Name = "LessDiscountTextBox";
            this.LessDiscountTextBox.Size = new System.Drawing.Size(75, 20);
            this.LessDiscountTextBox.TabIndex = 3;
            // 
            // LessDiscountLabel
            // 
            this.LessDiscountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LessDiscountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LessDiscountLabel.Location = new System.Drawing.Point(14, 12);
            this.LessDiscountLabel.Name = "LessDiscountLabel";
            this.LessDiscountLabel.Size = new System.Drawing.Size(86, 20);
            this.LessDiscountLabel.TabIndex = 2;
            this.LessDiscountLabel.Text = "Discount :";
            this.LessDiscountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // InvoiceTotalExclTextBox
            // 
            this.InvoiceTotalExclTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InvoiceTotalExclTextBox.Enabled = false;
            this.InvoiceTotalExclTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvoiceTotalExclTextBox.Location = new System.Drawing.Point(252, 43);
            this.InvoiceTotalExclTextBox.Name = "InvoiceTotalExclTextBox";
            this.InvoiceTotalExclTextBox.Size = new System.Drawing.Size(75, 20);
            this.InvoiceTotalExclTextBox.TabIndex = 1;
            // 
            // InvoiceTotalLabel
            // 
            this.InvoiceTotalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InvoiceTotalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvoiceTotalLabel.Location = new System.Drawing.Point(333, 41);
            this.InvoiceTotalLabel.Name = "InvoiceTotalLabel";
            this.InvoiceTotalLabel.Size = new System.Drawing.Size(87, 20);
            this.InvoiceTotalLabel.TabIndex = 6;
            this.InvoiceTotalLabel.Text = "Incl Total :";
            this.InvoiceTotalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // InvoiceTaxLabel
            // 
            this.InvoiceTaxLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InvoiceTaxLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvoiceTaxLabel.Location = new System.Drawing.Point(162, 14);
            this.InvoiceTaxLabel.Name = "InvoiceTaxLabel";
            this.InvoiceTaxLabel.Size = new System.Drawing.Size(90, 20);
            this.InvoiceTaxLabel.TabIndex = 8;
            this.InvoiceTaxLabel.Text = "Invoice Tax :";
            this.InvoiceTaxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LineItemsLabel
            // 
            this.LineItemsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LineItemsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LineItemsLabel.Location = new System.Drawing.Point(159, 43);
            this.LineItemsLabel.Name = "LineItemsLabel";
            this.LineItemsLabel.Size = new System.Drawing.Size(93, 20);
            this.LineItemsLabel.TabIndex = 0;
            this.LineItemsLabel.Text = "Excl Total :";
            this.LineItemsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(321, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 20);
            this.label1.TabIndex = 10;
            this.label1.Text = "Line Discounts:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DetailsPanel
            // 
            this.DetailsPanel.Controls.Add(this.checkBoxViewLocalCurr);
            this.DetailsPanel.Controls.Add(this.buttonDeSelectAll);
            this.DetailsPanel.Controls.Add(this.buttonSelectAll);
            this.DetailsPanel.Controls.Add(this.OrderTotalLabel);
            this.DetailsPanel.Controls.Add(this.RemoveButton);
            this.DetailsPanel.Controls.Add(this.AddProducts);
            this.DetailsPanel.Controls.Add(this.OrderDataGrid);
            this.DetailsPanel.Controls.Add(this.AddProductButton);
            this.DetailsPanel.Controls.Add(this.TotalsGroupBox);
            this.DetailsPanel.Controls.Add(this.SaveCloseButton);
            this.DetailsPanel.Controls.Add(this.SaveButton);
            this.DetailsPanel.Controls.Add(this.ButtonCancel);
            this.DetailsPanel.Controls.Add(this.DeliveryIncludingTaxTotalLabel);
            this.DetailsPanel.Controls.Add(this.LineTaxLabel);
            this.DetailsPanel.Location = new System.Drawing.Point(310, 12);
            this.DetailsPanel.Name = "DetailsPanel";
            this.DetailsPanel.Size = new System.Drawing.Size(992, 447);
            this.DetailsPanel.TabIndex = 112;
            // 
            // checkBoxViewLocalCurr
            // 
            this.checkBoxViewLocalCurr.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.checkBoxViewLocalCurr.AutoSize = true;
            this.checkBoxViewLocalCurr.Checked = true;
            this.checkBoxViewLocalCurr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxViewLocalCurr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxViewLocalCurr.Location = new System.Drawing.Point(686, 364);
            this.checkBoxViewLocalCurr.Name = "checkBoxViewLocalCurr";
            this.checkBoxViewLocalCurr.Size = new System.Drawing.Size(129, 17);
            this.checkBoxViewLocalCurr.TabIndex = 116;
            this.checkBoxViewLocalCurr.Text = "View in local currency";
            this.checkBoxViewLocalCurr.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.checkBoxViewLocalCurr.UseVisualStyleBackColor = true;
            this.checkBoxViewLocalCurr.CheckedChanged += new System.EventHandler(this.checkBoxViewLocalCurr_CheckedChanged);
            // 
            // buttonDeSelectAll
            // 
            this.buttonDeSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeSelectAll.Location = new System.Drawing.Point(713, 423);
            this.buttonDeSelectAll.Name = "buttonDeSelectAll";
            this.buttonDeSelectAll.Size = new System.Drawing.Size(85, 25);
            this.buttonDeSelectAll.TabIndex = 114;
            this.buttonDeSelectAll.Text = "DeSelect All";
            this.buttonDeSelectAll.UseVisualStyleBackColor = true;
            this.buttonDeSelectAll.Click += new System.EventHandler(this.buttonDeSelectAll_Click);
            // 
            // buttonSelectAll
            // 
            this.buttonSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectAll.Location = new System.Drawing.Point(713, 397);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size(85, 25);
            this.buttonSelectAll.TabIndex = 113;
            this.buttonSelectAll.Text = "Select All";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
            // 
            // RemoveButton
            // 
            this.RemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveButton.Enabled = false;
            this.RemoveButton.Location = new System.Drawing.Point(0, 423);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(104, 25);
            this.RemoveButton.TabIndex = 113;
            this.RemoveButton.Text = "Delete";
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // AddProducts
            // 
            this.AddProducts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddProducts.Location = new System.Drawing.Point(0, 361);
            this.AddProducts.Name = "AddProducts";
            this.AddProducts.Size = new System.Drawing.Size(104, 25);
            this.AddProducts.TabIndex = 112;
            this.AddProducts.Text = "Select Products";
            this.AddProducts.UseVisualStyleBackColor = true;
            this.AddProducts.Click += new System.EventHandler(this.AddProducts_Click);
            // 
            // DeliveryIncludingTaxTotalLabel
            // 
            this.DeliveryIncludingTaxTotalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.DeliveryIncludingTaxTotalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DeliveryIncludingTaxTotalLabel.Location = new System.Drawing.Point(735, 383);
            this.DeliveryIncludingTaxTotalLabel.Name = "DeliveryIncludingTaxTotalLabel";
            this.DeliveryIncludingTaxTotalLabel.Size = new System.Drawing.Size(254, 17);
            this.DeliveryIncludingTaxTotalLabel.TabIndex = 114;
            this.DeliveryIncludingTaxTotalLabel.Text = "Line Tax (Incl Delivery Tax) : R 0.00";
            this.DeliveryIncludingTaxTotalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LineTaxLabel
            // 
            this.LineTaxLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.LineTaxLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LineTaxLabel.Location = new System.Drawing.Point(735, 365);
            this.LineTaxLabel.Name = "LineTaxLabel";
            this.LineTaxLabel.Size = new System.Drawing.Size(254, 18);
            this.LineTaxLabel.TabIndex = 115;
            this.LineTaxLabel.Text = "Line Tax : R 0.00";
            this.LineTaxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GoodsReceive
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1860, 1029);
            this.Controls.Add(this.HeaderGroupBox);
            this.Controls.Add(this.DetailsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.Name = "GoodsReceive";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Goods Received Entry";
            this.HeaderGroupBox.ResumeLayout(false);
            this.HeaderGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OrderDataGrid)).EndInit();
            this.TotalsGroupBox.ResumeLayout(false);
            this.TotalsGroupBox.PerformLayout();
            this.DetailsPanel.ResumeLayout(false);
            this.DetailsPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// One entry in the currency list. The text is what the combo box shows. For
        /// "&lt;None&gt;", ID is −1 and the rate is 1.
        /// </summary>
        private struct ComboStruct
        {
            /// <summary>
            /// The exchange rate handed to convertCurrAmount; it is 1 for the local entry.
            /// </summary>
            public decimal Rate;
            public string Text;
            /// <summary>
            /// -1 for "&lt;None&gt;"; otherwise the currency number matched against
            /// pCurrencyNumber.
            /// </summary>
            public int ID;
            /// <summary>
            /// The symbol placed in front of amounts by updateOrderTotal and by the save message in
            /// doSave.
            /// </summary>
            public string CurrancySymbol;

            /// <summary>
            /// The combo box shows each item through ToString, so this decides the text the list
            /// displays.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }
    }
}
