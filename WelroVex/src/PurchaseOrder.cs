/*
 * Runs a two-step purchase order screen. The header panel gathers the supplier reference,
 * delivery, tax, discount, supplier, contact, employee and storage area, and once doHeaderChecks
 * accepts them the form switches to the details panel, whose grid lists products with quantities
 * and prices. Every grid row is tagged with its product ID, and all price helpers read the tax
 * percentage straight from TaxPercTextBox, so that text must hold a number whenever rows are added
 * or edited. Editing a quantity or price cell runs CellEndEdit, which rewrites the row's related
 * cells and then has calculateOrderTotals refresh the totals from the ticked rows. The details
 * Continue button first strips unticked rows and then saves through saveHeader and saveDetails,
 * while Receive Order saves and also converts the order into a goods received document; the
 * mIgnore flag is raised around programmatic changes so the handlers that check it skip that work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

using JalvaVel;
using SDKSampleCSharp;
using SharedUtils;
using BelraBex;
using static BelraBex.Structs;
using static JalvaVel.SdlDB;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class PurchaseOrder : FormTemplate
    {
        #region Private Members
        /// <summary>
        /// Account ID of the chosen supplier or venue account, set in ChangeSupplierButton_Click;
        /// while it is zero or less loadSupplierContacts does nothing.
        /// </summary>
        int mSupplierID = 0;
        /// <summary>
        /// When set, doHeaderChecks treats the supplier reference like a new order's and requires
        /// that it does not exist yet in either header table.
        /// </summary>
        bool mCopyOrder = false;
        /// <summary>
        /// Guard flag: handlers that check it return at once while it is true. It is raised for the
        /// whole constructor, while addProductToDataGridView fills a row, during Select All and
        /// Deselect All, and while CellValueChanged writes its own cells.
        /// </summary>
        bool mIgnore = false;
        /// <summary>
        /// A new order gets default header values and a generated internal number, and its grid is
        /// filled from the product cache when the header is accepted.
        /// </summary>
        bool mIsNewOrder = false;
        /// <summary>
        /// Kept from the constructor argument; the constructor disables the screen for cancelled
        /// orders and leaves the Receive Order button off.
        /// </summary>
        bool mIsCancelled = false;
        /// <summary>
        /// Set by CellEndEdit once an edited row has a positive quantity; button1_Click copies
        /// ordered units into received units only while it is set.
        /// </summary>
        bool mHasChanged = false;
        /// <summary>
        /// Kept from the constructor argument; for a received order the constructor calls
        /// disableAll with true.
        /// </summary>
        bool mRecievedOrder = false;
        /// <summary>
        /// Supplier reference the order is stored under. doHeaderChecks compares the typed
        /// reference with it to detect a rename and then updates it, and checkSupplierRef writes it
        /// back into the text box when a typed reference is rejected.
        /// </summary>
        string mOrderNumber = string.Empty;
        /// <summary>
        /// Contact picked in the account dialog, -1 for none; loadSupplierContacts lists only that
        /// contact when it is positive and belongs to the account.
        /// </summary>
        int mContactID = -1;
        /// <summary>
        /// Progress dialog shown while saving or converting; each save path calls kill on it
        /// afterwards.
        /// </summary>
        FennolioWaitDiag waitDialog = null;

        /// <summary>
        /// Quantities handed in by the caller for a new order. When present, loadProducts writes
        /// them into the grid and SaveHeaderBtn_Click presses Continue on the user's behalf.
        /// </summary>
        private List<StockPlannerProduct> mStockPlannerProducts;
        #endregion

        #region Public Members
        /// <summary>
        /// True once the order was saved or converted, so callers can read it after the form
        /// closes; only this assembly can set it.
        /// </summary>
        public bool Saved
        {
            get;
            internal set;
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Takes the supplier reference and flags that pick the mode (new, cancelled, open at
        /// details, copy, already received) plus optional planned quantities for a new order. It
        /// sets up the controls, fills defaults or loads the existing order, and decides whether
        /// the header or the details panel shows first.
        /// </summary>
        public PurchaseOrder(string pOrderNumber, bool pIsNewOrder = false, bool pIsCancelled = false, bool pToDetails = false, bool pCopyPo = false, bool pRecievedOrder = false, List<StockPlannerProduct> pStockPlannerProducts = null)
        {
            InitializeComponent();

            // Raised so the handlers that check mIgnore do nothing while controls are filled
            // below; lowering it is the last step.
            mIgnore = true;
            mOrderNumber = pOrderNumber;
            mIsNewOrder = pIsNewOrder;
            mIsCancelled = pIsCancelled;
            mCopyOrder = pCopyPo;
            mRecievedOrder = pRecievedOrder;

            // Column styles, formats and value types are set before any row is added or loaded, so
            // the column rules are in place for every row.
            styleDataGridView();

            // A received order calls disableAll with true, which sets Enabled to true on every
            // listed control; a cancelled order or one opened straight at details calls it with
            // false, turning those controls off and making the Ex. Vat column read-only.
            if (pRecievedOrder)
            {
                disableAll(true);
            }
            else if (pIsCancelled || pToDetails)
            {
                disableAll(false);
            }
            // Opening at details for an order that is not cancelled turns the Receive Order button
            // back on after disableAll switched it off.
            if (pToDetails && !pIsCancelled)
            {
                RecieveBtn.Enabled = true;
            }

            // Input rules, the employee list and the storage areas are set up in every mode,
            // before new-order defaults or the loaded order fill the fields.
            doValidateText();
            loadUsers();
            loadStorageAreas();
            // A new order starts at the current date and time, the default tax rate, zero delivery
            // and discount with both marked as tax inclusive, and a freshly generated internal
            // order number.
            if (pIsNewOrder)
            {
                DeliveryDatePicker.Value = DateTime.Now;
                DeliveryTimePicker.Value = DateTime.Now;
                // The default rate's percentage becomes the text every price helper later parses,
                // so it must convert to a number.
                TaxPercTextBox.Text = SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage.ToString();
                DeliveryChargesTextBox.Text = "0.00";
                SupplierDiscountTextBox.Text = "0.00";
                DeliveryIncludeTaxCheckBox.Checked = DiscountIncludeTaxCheckBox.Checked = true;
                generateNewInternalOrderNumber();

                // The planner items are added to a new list, so adding or removing items in the
                // caller's list later does not change this form's list; the items themselves are
                // shared.
                if (pStockPlannerProducts != null)
                {
                    mStockPlannerProducts = new List<StockPlannerProduct>();
                    mStockPlannerProducts.AddRange(pStockPlannerProducts);
                }
            }
            else
            {
                // Every order that is not new fills its fields through LaodPurchaseOrder.
                LaodPurchaseOrder();
            }

            ProductsDataGridView.Columns["hdrExclVat"].Visible = Convert.ToDouble(TaxPercTextBox.Text) > 0;
            // Shows the header panel unless the caller asked to open at the details panel.
            changeFormSize(!pToDetails);
            mIgnore = false;
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Turns every grid row into a DetailsStruct for pOrderNumber holding received units, a
        /// tax-exclusive unit price, the measurement ID and the row's tax rate. Along the way it
        /// sets each product's cost price to that unit price and saves the product, row by row,
        /// before all details are saved in one call whose result is returned.
        /// </summary>
        private bool convertDetails(string pOrderNumber)
        {
            int lProductID = 0;
            List<DetailsStruct> lDetailsStruct = new List<DetailsStruct>();

            foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
            {
                // Each row's order number comes from the argument, not from the text box.
                var lDS = new DetailsStruct { OrderNumber = pOrderNumber };

                // The row Tag holds the product ID written by addProductToDataGridView; a null Tag
                // converts to 0.
                lProductID = Convert.ToInt32(lRow.Tag);
                lDS.ProductID = Convert.ToInt32(lRow.Tag);

                // Received units are read as decimal; a null cell converts to 0.
                lDS.UnitsReceived = Convert.ToDecimal(lRow.Cells["hdrUnitsRecieved"].Value);

                decimal lTotalIncl;
                lTotalIncl = 0;
                // Strips the venue currency symbol before parsing; text that does not parse leaves
                // the total at 0, while ToString needs the cell to hold a value.
                decimal.TryParse(lRow.Cells["hdrPriceIncl"].Value.ToString().Replace(SdlCache.ActiveVenueCurrencySymbol, ""), out lTotalIncl);

                decimal lUnitIncl = 0;
                // Only a positive total is divided, so a zero total leaves the unit price at 0; a
                // positive total over zero units ordered throws DivideByZeroException.
                if (lTotalIncl > 0)
                {
                    // Derives the unit price from the total over units ordered, which the total
                    // covers. For example, 230.00 for 10 units gives 23.00 each.
                    lUnitIncl = lTotalIncl / Convert.ToDecimal(lRow.Cells["hdrUnitsOrdered"].Value);
                }

                // Starts as the inclusive unit price and stays so for rows ticked Ex. Vat
                // (Convert.ToBoolean of a null cell gives false, so those count as unticked) or
                // when the tax rate is zero.
                decimal lUnitExcl = lUnitIncl;
                if (!Convert.ToBoolean(lRow.Cells["hdrExclVat"].Value))
                {
                    if (Convert.ToDecimal(TaxPercTextBox.Text) > 0)
                    {
                        // removeTax takes the tax share out: 23.00 at 15 percent gives 23.00 -
                        // 23.00 / 1.15 = 3.00 tax, so 20.00 is stored as the unit price.
                        lUnitExcl = removeTax(Convert.ToDecimal(TaxPercTextBox.Text), lUnitIncl);
                    }
                }

                lDS.UnitPrice = lUnitExcl;

                // The hidden measurement type chooses the lookup: mg maps the shown text to a
                // weight ID, ml to a volume ID, and Units to 0; any other type leaves
                // MeasurementID at its default.
                if (lRow.Cells["hdrMeasurement"].Value != null)
                {
                    if (lRow.Cells["hdrMeasurementType"].Value.ToString() == "mg")
                    {
                        lDS.MeasurementID = SdlCache.GetProductWeightID(lRow.Cells["hdrMeasurement"].Value.ToString());
                    }
                    else if (lRow.Cells["hdrMeasurementType"].Value.ToString() == "ml")
                    {
                        lDS.MeasurementID = SdlCache.GetProductVolumeID(lRow.Cells["hdrMeasurement"].Value.ToString());
                    }
                    else if (lRow.Cells["hdrMeasurementType"].Value.ToString() == "Units")
                    {
                        lDS.MeasurementID = 0;
                    }
                }
                else
                {
                    // A row with no measurement value stores 0.
                    lDS.MeasurementID = 0;
                }

                // Convert.ToInt32 rounds the decimal to the nearest whole number with ties going
                // to the even one, so 2.5 received becomes 2 and 3.5 becomes 4; goods on hand are
                // set to the same count.
                lDS.TotalUnits = Convert.ToInt32(lDS.UnitsReceived);
                lDS.TotalGoodsOnHand = lDS.TotalUnits;

                // Rows ticked Ex. Vat are stored with 0 percent tax; the others take the header
                // rate.
                if (!Convert.ToBoolean(lRow.Cells["hdrExclVat"].Value))
                {
                    lDS.TaxPercentage = Convert.ToDouble(TaxPercTextBox.Text);
                }
                else
                {
                    lDS.TaxPercentage = 0;
                }

                lDetailsStruct.Add(lDS);

                // The cached product gets the new exclusive unit price as its cost price and is
                // saved straight away, once for each row.
                var lProduct = SdlCache.GetProduct(lProductID);
                lProduct.CostPrice = lDS.UnitPrice;

                DBServer.SaveProduct(ref lProduct);
            }
            // All rows are sent together, and the return value is that save's result.
            return DBServer.SaveGoodsReceivedDetails(lDetailsStruct);
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Reads TotalAmount and TotalTax from the order's header row, writes them back through
        /// DBServer.UpdateOrderTotals, then refreshes the product cache when the server reports
        /// that products need reloading; it returns the update's result.
        /// </summary>
        private bool updateOrderTotals(string pOrderNumber)
        {
            decimal lTotal = 0;
            decimal lTotalTax = 0;
            //Get Totals from DB
            string lSql = "SELECT TotalAmount, TotalTax" + " FROM SdlPurchaseOrderHeader" + " WHERE OrderNumber=" + SdlDB.SQLString(pOrderNumber);
            DataTable lDataTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(lSql));
            // Only the first row is used; with no matching row both totals stay 0 and zeros are
            // written.
            foreach (DataRow lRow in lDataTable.Rows)
            {
                lTotal = SdlDB.SQLGetDecimal(lRow[0]);
                lTotalTax = SdlDB.SQLGetDecimal(lRow[1]);
                break;
            }
            // The decimals are converted to double for the update call.
            bool lResult = DBServer.UpdateOrderTotals(pOrderNumber, Convert.ToDouble(lTotal), Convert.ToDouble(lTotalTax));

            // SdlCache.Products is replaced with a fresh load only when ReloadProducts returns
            // true; this does not change the returned result.
            if (DBServer.ReloadProducts())
            {
                SdlCache.Products = DBServer.LoadAllProducts();
            }
            return lResult;
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Validates the header before the details step and returns false at the first problem,
        /// after showing a message and focusing the field concerned. For an existing order whose
        /// reference was changed, it also stores the new reference in the database while checking.
        /// </summary>
        private bool doHeaderChecks()
        {
            bool lResult = false;
            // References are compared and stored trimmed and upper-cased, so 'ab-1 ' and 'AB-1'
            // count as the same reference.
            string lOrderNumber = SupplierRefNoTextBox.Text.Trim().ToUpper();
            if (string.IsNullOrEmpty(lOrderNumber))
            {
                MessageBox.Show("First enter the reference number !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SupplierRefNoTextBox.Focus();
                return false;
            }

            // New and copied orders must use a reference not yet present in either header table.
            if (mIsNewOrder || mCopyOrder)
            {
                if (!checkSupplierRef(lOrderNumber))
                {
                    return false;
                }
            }
            // An existing order whose typed reference differs from mOrderNumber is renamed: the
            // new reference must be unused, is written to the database here and becomes
            // mOrderNumber. This runs before the remaining checks, so a later failing check leaves
            // the rename stored.
            if (!mCopyOrder && !mIsNewOrder && mOrderNumber != lOrderNumber)
            {
                if (!checkSupplierRef(lOrderNumber))
                {
                    return false;
                }
                if (!DBServer.UpdatePurchaseOrderSupplierRef(mOrderNumber, lOrderNumber))
                {
                    MessageBox.Show("Unable to save the new supplier ref number !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                mOrderNumber = lOrderNumber;
            }

            // Converting the delivery and tax texts here acts as their check: any exception from
            // either conversion lands in the catch below and rejects the header.
            try
            {
                decimal zDeliveryTax;
                if (!DeliveryIncludeTaxCheckBox.Checked)
                {
                    // Delivery not inclusive of tax has the tax added on top, so 100.00 at 15
                    // percent gives 15.00.
                    zDeliveryTax = (Convert.ToDecimal(DeliveryChargesTextBox.Text) * (Convert.ToDecimal(TaxPercTextBox.Text.Trim()) / 100));
                }
                else
                {
                    // Delivery inclusive of tax has its tax share taken out, so 115.00 at 15
                    // percent gives 115 x 15 / 115 = 15.00.
                    zDeliveryTax = (Convert.ToDecimal(DeliveryChargesTextBox.Text) * Convert.ToDecimal(TaxPercTextBox.Text.Trim()) / (100 + Convert.ToDecimal(TaxPercTextBox.Text.Trim())));
                }
            }
            catch
            {
                // The message names the delivery cost, though a tax text that fails to convert
                // also ends up here.
                MessageBox.Show(this, "Please enter a valid delivery cost amount!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DeliveryChargesTextBox.Focus();
                return false;
            }

            // IsDouble reports through lResult, which starts false, so the discount must pass this
            // check for the header to be accepted.
            FennolioValidate.mFennolioValidate.IsDouble(SupplierDiscountTextBox, ref lResult);

            if (!lResult)
            {
                MessageBox.Show("Supplier Discount is in incorrect format !" + "\n" + "Please use '0.00' format !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SupplierDiscountTextBox.Focus();
                return false;
            }

            // The supplier name box is read-only and filled by ChangeSupplierButton_Click, so an
            // empty name means no account has been chosen.
            if (string.IsNullOrEmpty(SupplierNameTextBox.Text))
            {
                MessageBox.Show("First select the supplier !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ChangeSupplierButton.Focus();
                return false;
            }

            // No employee is selected when loadUsers did not find the active user among the active
            // users, so the user must pick one.
            if (UsersComboBox.SelectedIndex < 0)
            {
                MessageBox.Show("First select the employee !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                UsersComboBox.Focus();
                return false;
            }

            // With a tax rate of zero or below, the unit price column is relabelled as exclusive;
            // text that does not parse leaves the label as it is.
            decimal lTaxPerc;
            if (decimal.TryParse(TaxPercTextBox.Text, out lTaxPerc))
            {
                if (lTaxPerc <= 0)
                {
                    ProductsDataGridView.Columns["hdrUnitPriceIncl"].HeaderText = "Unit Price (Excl.)";                    
                }
            }

            return true;
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Counts rows with this reference in both the goods received and the purchase order header
        /// tables; any match rejects it.
        /// </summary>
        private bool checkSupplierRef(string currentOrderNumber)
        {
            if (DBServer.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + SdlDB.SQLString(currentOrderNumber)) + DBServer.CountRows("SdlPurchaseOrderHeader", "WHERE OrderNumber=" + SdlDB.SQLString(currentOrderNumber)) > 0)
            {
                MessageBox.Show("The reference number already exists !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On rejection the text box goes back to mOrderNumber.
                SupplierRefNoTextBox.Text = mOrderNumber;
                SupplierRefNoTextBox.Focus();
                return false;
            }

            return true;
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Header Continue button: when doHeaderChecks passes, it fills the category filter, fills
        /// the grid for a new order, and switches to the details panel.
        /// </summary>
        private void SaveHeaderBtn_Click(object sender, EventArgs e)
        {
            //Check that all the details are correct before saving and moving to the details page.
            if (doHeaderChecks())
            {
                loadCategories();
                // Only a new order fills the grid from the product cache here; any other order's
                // grid is left unchanged by this step.
                if (mIsNewOrder)
                {
                    loadProducts();
                }
                // Resizes the form to the details panel, centres it and puts focus in the search
                // box.
                changeFormSize(false);

                // With planner quantities, Continue is pressed at once; by then CellEndEdit,
                // driven by setStockPlannerOrderQty, has ticked each row the planner gave a
                // positive quantity, so those rows are the ones the first Continue keeps.
                if (mStockPlannerProducts != null && mStockPlannerProducts.Count > 0)
                {
                    ContinueBtn.PerformClick();
                }                
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Opens the account picker for suppliers and the venue, applies the chosen account to the
        /// header and reloads the contact list.
        /// </summary>
        private void ChangeSupplierButton_Click(object sender, EventArgs e)
        {
            // Ignored while the constructor is still filling the form.
            if (mIgnore) { return; }
            SuhAccountContacts selectForm = new SuhAccountContacts(SuhAccountContacts.AccountTypes.SupplierAndVenue);
            selectForm.ShowDialog(this);
            // The contact ID is taken from the dialog whatever account it returns.
            mContactID = selectForm.ContactID;

            // Choosing the venue's own account forces tax to 0 and delivery and discount to 0.00
            // and disables those fields; doHeaderChecks later relabels the unit price column as
            // exclusive for this zero rate.
            if (selectForm.AccountID == SdlCache.ActiveVenueAccountID)
            {
                SdlAccount lSupplier = DBServer.LoadAccount(selectForm.AccountID);
                mSupplierID = selectForm.AccountID;
                SupplierNameTextBox.Text = lSupplier.name;
                VenueAccountTextBox.Text = "Venue Account";
                TaxPercTextBox.Text = "0";
                DeliveryChargesTextBox.Text = SupplierDiscountTextBox.Text = "0.00";

                //Lock down all the auto tax settings as venue account is not vat inclusive, there is no delivery charge and that means no discount either
                VenueAccountTextBox.Enabled = SupplierDiscountTextBox.Enabled = DeliveryChargesTextBox.Enabled = DeliveryIncludeTaxCheckBox.Enabled = DiscountIncludeTaxCheckBox.Enabled = TaxPercTextBox.Enabled = false;
            }
            else if (selectForm.AccountID > 0)
            {
                // Any other positive account ID is an outside supplier; an ID of zero or less
                // changes neither the supplier nor these fields.
                SdlAccount lSupplier = DBServer.LoadAccount(selectForm.AccountID);
                mSupplierID = selectForm.AccountID;
                SupplierNameTextBox.Text = lSupplier.name;
                VenueAccountTextBox.Text = "Venue Account";

                // A tax text left at "0" by an earlier venue choice is reset to the default rate;
                // any other tax text is kept.
                if (TaxPercTextBox.Text == "0")
                {
                    TaxPercTextBox.Text = SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage.ToString();
                }

                // Re-enables the fields the venue branch disabled, and the supplier reference box
                // as well.
                TaxPercTextBox.Enabled = DiscountIncludeTaxCheckBox.Enabled = DeliveryIncludeTaxCheckBox.Enabled = SupplierRefNoTextBox.Enabled = VenueAccountTextBox.Enabled = SupplierDiscountTextBox.Enabled = DeliveryChargesTextBox.Enabled = true;

                if (string.IsNullOrEmpty(DeliveryChargesTextBox.Text))
                {
                    DeliveryChargesTextBox.Text = "0.00";
                }
            }
            // Runs for every outcome, so the contact list follows mSupplierID and the newly read
            // mContactID.
            loadSupplierContacts();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        private void CloseHeaderBtn_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Attaches input rules to header text boxes: each gets the length limit of its database
        /// column and a set of allowed characters, letters, digits and a few symbols for the
        /// reference, digits and dot for money and tax, and digits, brackets, dash, space and plus
        /// for the contact numbers.
        /// </summary>
        private void doValidateText()
        {
            FennolioValidateText.initialise(SupplierRefNoTextBox, SdlCache.UIColumnLength("SdlPurchaseOrderHeader", "OrderNumber"), "a-z,A-Z,0-9,.,&,@,_,;,-");
            FennolioValidateText.initialise(DeliveryChargesTextBox, SdlCache.UIColumnLength("SdlPurchaseOrderHeader", "DeliveryCost"), "0-9,.");
            FennolioValidateText.initialise(TaxPercTextBox, SdlCache.UIColumnLength("SdlPurchaseOrderHeader", "TaxPercent "), "0-9,.");
            FennolioValidateText.initialise(SupplierContactTelTxb, SdlCache.UIColumnLength("SdlPurchaseOrderHeader", "SupplierContacTelNo"), "0-9,(,),-, ,+", true);
            FennolioValidateText.initialise(SupplierContactCellTxb, SdlCache.UIColumnLength("SdlPurchaseOrderHeader", "SupplierContacCellNo"), "0-9,(,),-, ,+", true);
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Reads the stored capture date and time for an order reference.
        /// </summary>
        private DateTime getCaptureDate(string pOrderNum)
        {
            string lSql = "SELECT CaptureDateTime" + " FROM SdlPurchaseOrderHeader" + " WHERE OrderNumber=" + SdlDB.SQLString(pOrderNum);
            DataTable lPOTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(lSql));
            // Falls back to the current time unless exactly one header row matches.
            if (lPOTable.Rows.Count != 1)
            {
                return DateTime.Now;
            }

            return SdlDB.SQLGetDateTime(lPOTable.Rows[0].ItemArray[0]);
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Fills the employee list with each active user's display name and ID, preselecting the
        /// logged-in user when that user is active.
        /// </summary>
        private void loadUsers()
        {
            SdlCache.EmployeeInfo zEmployeeInfo;
            zEmployeeInfo = new SdlCache.EmployeeInfo();

            //Load Users
            foreach (var lUser in SdlCache.Users)
            {
                if (lUser.IsActive)
                {
                    zEmployeeInfo.mName = SdlCache.DisplayName(lUser.UserID);
                    zEmployeeInfo.mUserID = lUser.UserID;

                    UsersComboBox.Items.Add(zEmployeeInfo);

                    if (lUser.UserID == SdlCache.ActiveUserID)
                    {
                        UsersComboBox.SelectedItem = zEmployeeInfo;
                    }
                }
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        //Selects the account contact associated with receiving the order
        private void loadSupplierContacts()
        {
            // Nothing is loaded until a supplier or venue account has been chosen.
            if (mSupplierID <= 0)
            {
                return;
            }

            //The venue account has no contact selection
            if (mSupplierID == SdlCache.ActiveVenueAccountID)
            {
                SupplierContactPersonCbx.Enabled = false;
            }
            else
            {
                SupplierContactPersonCbx.Enabled = true;
            }

            SdlCache.EmployeeInfo zContactInfo;
            zContactInfo = new SdlCache.EmployeeInfo();
            // Contacts are read from the database each time an account is applied.
            List<SdlContact> lAccContacts = DBServer.GetAccountContacts(mSupplierID);

            // The list is rebuilt from scratch, so contacts of a previously chosen account do not
            // remain.
            SupplierContactPersonCbx.Items.Clear();
            // A chosen contact narrows the list to just the matching contact of this account, with
            // no '< None >' entry.
            if (lAccContacts.Count > 0 && mContactID > 0)
            {
                foreach (SdlContact lContact in lAccContacts)
                {
                    if (mContactID == lContact.ContactID)
                    {
                        zContactInfo.mUserID = lContact.ContactID;
                        zContactInfo.mName = lContact.Firstname + " " + lContact.Lastname;
                        SupplierContactPersonCbx.Items.Add(zContactInfo);
                    }
                }
            }
            else
            {
                // Without a chosen contact the list starts with '< None >' carrying ID -1,
                // followed by every contact of the account.
                zContactInfo.mUserID = -1;
                zContactInfo.mName = "< None >";
                SupplierContactPersonCbx.Items.Add(zContactInfo);

                if (lAccContacts.Count > 0)
                {
                    foreach (SdlContact lContact in lAccContacts)
                    {
                        zContactInfo.mUserID = lContact.ContactID;
                        zContactInfo.mName = lContact.Firstname + " " + lContact.Lastname;
                        SupplierContactPersonCbx.Items.Add(zContactInfo);
                    }
                }
            }
            // Selects the first entry, the chosen contact or '< None >'; this raises
            // SupplierContactPersonCbx_SelectedIndexChanged.
            SupplierContactPersonCbx.SelectedIndex = 0;
        }

        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Fills the read-only internal order number with a new one generated by the database
        /// server.
        /// </summary>
        private void generateNewInternalOrderNumber()
        {
            InternalOrderNoTextBox.Text = DBServer.GenerateNewInternalOrderNumber();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Switches between the header and the details panel, fixing the form size to fit the
        /// visible panel and centring the form on the primary screen's working area.
        /// </summary>
        public void changeFormSize(bool pShowHeader)
        {
            if (pShowHeader)
            {
                // Header mode pins the form to 308 by 510 by setting both size limits to that
                // value, so the user cannot resize it.
                this.MaximumSize = this.MinimumSize = new Size(308, 510);
                this.Size = MaximumSize;

                HeaderPanel.Visible = true;
                DetailsPanel.Visible = false;
            }
            else
            {
                // Details mode adds 35 and 50 to the panel size, so the 1100 by 608 designed panel
                // gives a 1135 by 658 form.
                this.MaximumSize = this.MinimumSize = new Size(DetailsPanel.Width + 35, DetailsPanel.Height + 50);
                this.Size = MaximumSize;

                HeaderPanel.Visible = false;
                DetailsPanel.Visible = true;

                // Centres the panel with a further 45 taken off the height, using integer
                // division: (1135 - 1100) / 2 = 17 across and (658 - 608 - 45) / 2 = 2 down.
                DetailsPanel.Location = new Point((this.Width - DetailsPanel.Width) / 2, (this.Height - DetailsPanel.Height - 45) / 2);

                // The title shows the internal number, supplier reference and supplier name as
                // they stand when the details open.
                Text = "Purchase Order Entry - " + OrderNoLabel.Text.Trim() + " " + InternalOrderNoTextBox.Text.Trim() + " / Supplier Ref : " + SupplierRefNoTextBox.Text.Trim() + " / Supplier Name : " + SupplierNameTextBox.Text.Trim();

                // Focus goes to the search box so typing filters at once and Tab jumps into the
                // grid.
                SearchTextBox.Focus();
                SearchTextBox.Select();
            }
            // For a 1920 by 1040 working area and a 1135 by 658 form, the form is placed at (392,
            // 191).
            this.Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2);
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Despite its name, sets Enabled on every listed header and details control to the
        /// argument, so false disables them and true enables them.
        /// </summary>
        private void disableAll(bool enabled = false)
        {
            SupplierRefNoTextBox.Enabled = InternalOrderNoTextBox.Enabled = DeliveryDatePicker.Enabled = DeliveryTimePicker.Enabled = TaxPercTextBox.Enabled = SupplierDiscountTextBox.Enabled = DiscountIncludeTaxCheckBox.Enabled = DeliveryChargesTextBox.Enabled = DeliveryIncludeTaxCheckBox.Enabled = VenueAccountTextBox.Enabled = SupplierNameTextBox.Enabled = SupplierContactTelTxb.Enabled = SupplierContactCellTxb.Enabled = UsersComboBox.Enabled = SupplierContactPersonCbx.Enabled = ChangeSupplierButton.Enabled = ProductsDataGridView.Enabled = FilterGroupBox.Enabled = SelectAllButton.Enabled = DeselectButton.Enabled = AddProductBtn.Enabled = RemoveProductBtn.Enabled = RecieveBtn.Enabled = ContinueBtn.Enabled = StorageAreaComboBox.Enabled = ProductsViewStorageAreaComboBox.Enabled = enabled;
            // The Ex. Vat column is read-only whenever the controls are disabled and editable
            // whenever they are enabled.
            ProductsDataGridView.Columns["hdrExclVat"].ReadOnly = !enabled;
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        //Added for category and subcategory filtering of production products
        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sub-categories are reloaded for the new category before filtering, since
            // filterByCategory does nothing while no sub-category is selected.
            loadSubCategories();
            filterByCategory();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        //Added for category and subcategory filtering of production products
        private void SubCatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            filterByCategory();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Filters the grid as the user types: rows whose product name or description contains the
        /// text, ignoring case, go through checkProduct, the same per-row check filterByCategory
        /// uses, and all other rows are hidden.
        /// </summary>
        private void SearchTextBox_TextChanged(object sender, EventArgs e)
        {
            ProductsDataGridView.SuspendLayout();
            if (SearchTextBox.Text.Length > 0)
            {
                // Nothing is filtered until both category lists have a selection.
                if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null) { return; }
                // The search text is trimmed and upper-cased and so are the cell values, so '
                // cola' matches 'Diet Cola'.
                string lValue = SearchTextBox.Text.Trim().ToUpper();
                string lProductName = string.Empty;
                string lDescription = string.Empty;
                foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
                {
                    lProductName = lRow.Cells["hdrProduct"].Value.ToString().ToUpper();
                    lDescription = lRow.Cells["hdrDescription"].Value.ToString().ToUpper();
                    if (lProductName.Contains(lValue) || lDescription.Contains(lValue))
                    {
                        checkProduct(lRow);
                    }
                    else
                    {
                        lRow.Visible = false;
                    }
                }
            }
            else
            {
                // Clearing the text re-runs checkProduct on every row, so rows hidden by the text
                // search can show again.
                if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null) { return; }
                foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
                {
                    checkProduct(lRow);
                }
            }
            ProductsDataGridView.ResumeLayout();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        private void ResetFilterBtn_Click(object sender, EventArgs e)
        {
            // Setting both indexes to 0 raises their change handlers when the index actually
            // changes; the Clear call then empties the search text in every case, which re-runs
            // the text filter.
            CategoryComboBox.SelectedIndex = SubCatComboBox.SelectedIndex = 0;
            SearchTextBox.Clear();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Fills the category filter with '&lt; ALL &gt;' (ID -1) and every active product type of
        /// the Product kind with an ID of at least 1000, the same floor loadProducts uses for rows,
        /// then loads the matching sub-categories.
        /// </summary>
        private void loadCategories()
        {
            // BeginUpdate and EndUpdate hold repainting while the list is rebuilt.
            CategoryComboBox.BeginUpdate();
            CategoryComboBox.Items.Clear();

            SdlCache.ComboStruct lComboStruct;
            lComboStruct = new SdlCache.ComboStruct();
            lComboStruct.mDesc = "< ALL >";
            lComboStruct.mID = -1;
            CategoryComboBox.Items.Add(lComboStruct);

            foreach (var lProductType in SdlCache.ProductTypes)
            {
                if (lProductType.IsActive && lProductType.ProductTypeType == Enums.ProductTypeTypes.Product && lProductType.ProductTypeID >= 1000)
                {
                    lComboStruct = new SdlCache.ComboStruct();
                    lComboStruct.mDesc = lProductType.Name;
                    lComboStruct.mID = lProductType.ProductTypeID;
                    CategoryComboBox.Items.Add(lComboStruct);
                }
            }
            // Sorting is switched on after the items are added, so the list is re-ordered by
            // display text and Items[0] below is whichever entry sorts first.
            CategoryComboBox.Sorted = true;

            // Selecting an item after the list was cleared changes the index, which raises
            // CategoryComboBox_SelectedIndexChanged and so loads sub-categories and filters.
            CategoryComboBox.SelectedItem = CategoryComboBox.Items[0];

            CategoryComboBox.EndUpdate();

            // Loads the sub-categories again once the update block has ended.
            loadSubCategories();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Re-applies checkProduct to every row for the selected category and sub-category after
        /// clearing any search text.
        /// </summary>
        private void filterByCategory()
        {
            if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null) { return; }
            // Clearing a non-empty search raises SearchTextBox_TextChanged, which already
            // re-checks every row before the loop here does so again.
            SearchTextBox.Text = string.Empty;

            ProductsDataGridView.SuspendLayout();
            foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
            {
                checkProduct(lRow);
            }
            ProductsDataGridView.ResumeLayout();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Raised when an edited value cannot be turned into the cell's type, such as letters typed
        /// into a decimal quantity column; the editor text is replaced by "0", and handling the
        /// event keeps the grid's own error dialog from showing.
        /// </summary>
        private void ProductsDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            ProductsDataGridView.EditingControl.Text = "0";
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            // mIgnore stays raised while every row's Selected box is ticked, so the guarded
            // handlers skip these changes; totals are not recalculated in this method.
            mIgnore = true;
            foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
            {
                lRow.Cells["Selected"].Value = true;
            }
            mIgnore = false;
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        private void DeselectButton_Click(object sender, EventArgs e)
        {
            mIgnore = true;
            foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
            {
                lRow.Cells["Selected"].Value = false;
            }
            mIgnore = false;
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// After a cell passes validation, an emptied price cell is set back to "0.00" and an
        /// emptied quantity cell to "0", so later decimal parsing finds a number.
        /// </summary>
        private void ProductsDataGridView_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (mIgnore)
            {
                return;
            }

            if (e.RowIndex < 0)
            {
                return;
            }

            // The Ex. Vat checkbox is handled by CellContentClick and CellValueChanged instead.
            if (e.ColumnIndex == ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"].ColumnIndex)
            {
                return;
            }

            var lCell = ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (lCell == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(lCell.EditedFormattedValue.ToString()))
            {
                var lColumnName = lCell.OwningColumn.Name;
                if (lColumnName == "hdrUnitPriceIncl" || lColumnName == "hdrPriceIncl" || lColumnName == "hdrPriceExcl")
                {
                    ProductsDataGridView.Rows[lCell.RowIndex].Cells[lCell.OwningColumn.Name].Value = "0.00"; 
                }
                else if (lColumnName == "hdrUnitsOrdered" || lColumnName == "hdrUnitsRecieved")
                {
                    ProductsDataGridView.Rows[lCell.RowIndex].Cells[lCell.OwningColumn.Name].Value = "0";
                }
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// After the user finishes editing a cell, brings the row's quantities and prices back into
        /// line with each other and recalculates the order totals. Quantity edits clamp received
        /// units and work out outstanding units; quantity and price edits recompute the other price
        /// cells from the one just entered.
        /// </summary>
        private void ProductsDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (mIgnore)
            {
                return;
            }

            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex == ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"].ColumnIndex)
            {
                return;
            }

            var lCell = ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Skips cells left empty and cells greyed on the row itself, which is the total column
            // that addProductToDataGridView or CellValueChanged locked for the row's tax mode.
            if (lCell == null ||  string.IsNullOrEmpty(lCell.EditedFormattedValue.ToString()) || lCell.Style.BackColor == Color.Gainsboro)
            {
                return;
            }
            var lColumnName = lCell.OwningColumn.Name;

            // Negative quantities become zero, and received units may not exceed ordered units.
            if (lColumnName == "hdrUnitsOrdered" || lColumnName == "hdrUnitsRecieved")
            {
                decimal lOrdered;
                decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitsOrdered"].EditedFormattedValue.ToString(), out lOrdered);
                if (lOrdered < 0)
                {
                    lOrdered = 0;
                    ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitsRecieved"].Value = "0";
                }

                decimal lRecieved;
                decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitsRecieved"].EditedFormattedValue.ToString(), out lRecieved);
                if (lRecieved < 0)
                {
                    lRecieved = 0;
                    ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitsRecieved"].Value = "0";
                }
                // For example, 12 received against 10 ordered is cut back to 10.
                if (lRecieved > lOrdered) //user is trying to recieve more than ordered
                {
                    lRecieved = lOrdered;
                    ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitsRecieved"].Value = lOrdered.ToString();
                }
                // Outstanding is ordered minus received, so 10 ordered with 4 received shows 6.
                ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitsOutstanding"].Value = (lOrdered - lRecieved).ToString();
                // Any positive quantity ticks the row and sets mHasChanged, so a row with units
                // entered counts in the totals and survives the first Continue.
                if (lRecieved > 0 || lOrdered > 0)
                {
                    mHasChanged = true;
                    ProductsDataGridView.Rows[lCell.RowIndex].Cells["Selected"].Value = true;
                }
            }

            // A quantity or price edit recomputes the row's price cells; an edit of received units
            // does not.
            if (lColumnName == "hdrUnitsOrdered" || lColumnName == "hdrUnitPriceIncl" || lColumnName == "hdrPriceIncl" || lColumnName == "hdrPriceExcl")
            {
                decimal lOrdered;
                decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitsOrdered"].EditedFormattedValue.ToString(), out lOrdered);
                // With zero or fewer units ordered, both totals are zeroed and the unit price is
                // left as it was.
                if (lOrdered <= 0)
                {
                    ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceExcl"].Value = "0.00";
                    ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value = "0.00";
                }
                else
                {
                    decimal lUnitValue;

                    decimal lLastEnteredValue;
                    decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].EditedFormattedValue.ToString(), out lLastEnteredValue);
                    // lUnitValue starts as the current inclusive total over units ordered, and
                    // each case below may replace it.
                    lUnitValue = lLastEnteredValue / lOrdered;

                    decimal lExclVatValue;
                    decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceExcl"].EditedFormattedValue.ToString(), out lExclVatValue);

                    switch (lColumnName)
                    {
                        case "hdrUnitsOrdered":
                            // Units Ordered changed: the total is rebuilt from the unit price, so
                            // 10 units at 23.00 gives 230.00, and the unit price is then
                            // re-derived from that rounded total.
                            decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitPriceIncl"].Value.ToString(), out lUnitValue);
                            ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value = (lOrdered * lUnitValue).ToString("0.00");

                            decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value.ToString(), out lLastEnteredValue);

                            lUnitValue = (lLastEnteredValue / lOrdered);
                            ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitPriceIncl"].Value = lUnitValue;

                            // The exclusive total has the tax taken out, 230.00 giving 200.00 at
                            // 15 percent; a row ticked Ex. Vat copies the inclusive total
                            // unchanged.
                            if (!Convert.ToBoolean(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrExclVat"].Value))
                            {
                                ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceExcl"].Value = removeTax(Convert.ToDecimal(TaxPercTextBox.Text), lUnitValue * lOrdered);
                            }
                            else
                            {
                                ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceExcl"].Value = ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value;
                            }

                            // Loads the last-price tooltip for the row's unit price cell if it has
                            // none yet.
                            setUnitToolTipText(ProductsDataGridView.Rows[lCell.RowIndex]);
                            break;

                        // Total (Tax Incl.) typed, reached only for rows not ticked Ex. Vat since
                        // that tick greys and locks this cell: 115.00 for 5 units at 15 percent
                        // gives 100.00 exclusive and 23.00 a unit.
                        case "hdrPriceIncl":
                            ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceExcl"].Value = removeTax(Convert.ToDecimal(TaxPercTextBox.Text), lLastEnteredValue);

                            if (lLastEnteredValue > 0)
                            {
                                ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitPriceIncl"].Value = lLastEnteredValue / lOrdered;
                            }
                            break;

                        // Reached only for rows ticked Ex. Vat, since otherwise this cell is
                        // greyed and locked and the check above returns.
                        case "hdrPriceExcl":
                            //The entered excl. price is taken over into the incl. price before the tax is added
                            ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value = lExclVatValue;

                            if (lExclVatValue > 0)
                            {
                                decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value.ToString(), out lLastEnteredValue);

                                ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitPriceIncl"].Value = lLastEnteredValue / lOrdered;
                            }
                            // The inclusive total is then rebuilt from the typed exclusive total:
                            // 100.00 at 15 percent gives 115.00, and over 4 units the unit price
                            // becomes 28.75.
                            ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value = addTax(Convert.ToDecimal(TaxPercTextBox.Text), lExclVatValue).ToString("0.00");

                            decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value.ToString(), out lLastEnteredValue);

                            ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitPriceIncl"].Value = (lLastEnteredValue / lOrdered).ToString("0.00");
                            break;

                        // Unit price typed: the inclusive total becomes the new unit price times
                        // units ordered, so 12.50 for 4 units gives 50.00, and the exclusive total
                        // follows unless the row is ticked Ex. Vat.
                        case "hdrUnitPriceIncl":
                            // This first write uses the unit value derived from the old total; the
                            // next two steps replace it using the typed unit price.
                            ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value = lUnitValue * lOrdered;

                            decimal.TryParse(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrUnitPriceIncl"].Value.ToString(), out lUnitValue);

                            ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value = lOrdered * lUnitValue;
                            if (!Convert.ToBoolean(ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrExclVat"].Value))
                            {
                                ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceExcl"].Value = removeTax(Convert.ToDecimal(TaxPercTextBox.Text), lUnitValue * lOrdered);
                            }
                            else
                            {
                                ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceExcl"].Value = ProductsDataGridView.Rows[lCell.RowIndex].Cells["hdrPriceIncl"].Value;
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
            // Every handled edit ends by refreshing the totals box.
            calculateOrderTotals();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Delete in the grid acts like the Remove button, confirmation included, but only while
        /// that button is enabled.
        /// </summary>
        private void ProductsDataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (mIgnore)
            {
                return;
            }

            if (Keys.Delete == e.KeyCode)
            {
                if (RemoveProductBtn.Enabled)
                {
                    RemoveProductBtn.PerformClick();
                }
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Refreshes the totals on every cell click.
        /// </summary>
        private void ProductsDataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            calculateOrderTotals();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Opens the product picker and adds a ticked row for each picked product found in the
        /// cache, then refreshes the totals.
        /// </summary>
        private void AddProductBtn_Click(object sender, EventArgs e)
        {
            List<int> lProductIDs = new List<int>();
            lProductIDs.Add(-1);
            FennolioProductSelect lSelectProduct = new FennolioProductSelect(true, true, lProductIDs);
            lSelectProduct.ShowDialog();
            // A null SelectedIDs adds nothing; picking a product already in the grid adds a second
            // row for it.
            if (lSelectProduct.SelectedIDs != null)
            {
                SdhProduct lProduct;
                foreach (int tProductID in lSelectProduct.SelectedIDs)
                {
                    lProduct = SdlCache.GetProduct(tProductID);
                    if (lProduct != null)
                    {
                        // Products whose type is not of the Product kind are skipped inside
                        // addProductToDataGridView.
                        addProductToDataGridView(lProduct, true);
                    }
                }
            }

            calculateOrderTotals();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Removes, after confirmation, the rows highlighted by the grid's own row selection, which
        /// are not the same as the rows ticked in the Selected column.
        /// </summary>
        private void RemoveProductBtn_Click(object sender, EventArgs e)
        {
            if (ProductsDataGridView.SelectedRows.Count <= 0) { return; }

            if (MessageBox.Show(this, "Are you sure you want to remove the selected item(s) from the Order?", "Semper", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                foreach (DataGridViewRow tRow in ProductsDataGridView.SelectedRows)
                {
                    ProductsDataGridView.Rows.Remove(tRow);
                }
                calculateOrderTotals();
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Details Continue button with two stages told apart by its text: the first click keeps
        /// only ticked rows and relabels the button Save, the second confirms the totals and saves
        /// header and details.
        /// </summary>
        private void ContinueBtn_Click(object sender, EventArgs e)
        {
            //1st click filters out unwanted products
            if (ContinueBtn.Text == "Continue")
            {
                //Check that atleast one is checked
                bool zOneChecked = false;
                foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
                {
                    // The cast needs each Selected cell to hold a bool, which
                    // addProductToDataGridView always stores.
                    if ((bool)lRow.Cells["Selected"].Value)
                    {
                        zOneChecked = true;
                        break;
                    }
                }

                if (!zOneChecked)
                {
                    MessageBox.Show("Please select at least one product!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                ContinueBtn.Text = "Save";
                // Walks backwards so RemoveAt does not shift the rows still to be visited.
                for (int lRowIndex = ProductsDataGridView.Rows.Count - 1; lRowIndex >= 0; lRowIndex--)
                {
                    if (!(bool)ProductsDataGridView.Rows[lRowIndex].Cells["Selected"].FormattedValue)
                    {
                        ProductsDataGridView.Rows.RemoveAt(lRowIndex);
                    }
                    else
                    {
                        // Ticked rows hidden by a filter are kept and shown again.
                        ProductsDataGridView.Rows[lRowIndex].Visible = true;
                    }
                }

                // From here on the ticks and filters are locked, so the set of rows stays fixed
                // for saving.
                ProductsDataGridView.Columns["Selected"].ReadOnly = true;
                FilterGroupBox.Enabled = SelectAllButton.Enabled = DeselectButton.Enabled = false;
                ContinueBtn.ForeColor = Color.ForestGreen;
            }
            //2nd click saves the document and its details
            else
            {
                if (ProductsDataGridView.Rows.Count <= 0)
                {
                    MessageBox.Show("At least one product is required to be one the purchase order!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                bool zSaved = false;
                // The amounts shown come from the totals box as last calculated.
                DialogResult lResult = MessageBox.Show("Please verify that the information below is correct as per supplier invoice. Once captured, this cannot be reversed." +
                   "\n\n" + "Total Incl. : " + SdlCache.ActiveVenueCurrencySymbol + " " + DetailsTotalInclTxb.Text +
                   "\n" + "Total Excl. : " + SdlCache.ActiveVenueCurrencySymbol + " " + DetailsTotalExclTxb.Text +
                   "\n" + "Tax Total : " + SdlCache.ActiveVenueCurrencySymbol + " " + DetailsTaxAmmountTxb.Text +
                   "\n\n" + "Continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (lResult == DialogResult.Yes)
                {
                    this.waitDialog = new FennolioWaitDiag("Saving Purchase Order...", "Saving");
                    this.Cursor = Cursors.WaitCursor;

                    // saveDetails runs only when saveHeader succeeds, and Saved is set only when
                    // both succeed.
                    if (saveHeader() && saveDetails())
                    {
                        Saved = zSaved = true;
                    }
                    // The wait dialog and cursor are reset on both outcomes, before the form
                    // closes or the error shows.
                    this.waitDialog.kill();
                    this.Cursor = Cursors.Default;

                    //close the window after succesful save
                    if (zSaved)
                    {
                        Close();
                    }
                    else
                    {
                        MessageBox.Show("Could not save the order!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Receive Order button: keeps the ticked rows with positive received units, saves the
        /// order, converts it into a goods received document and opens that document for the same
        /// reference. Each point where it can stop shows a message or asks for confirmation first.
        /// </summary>
        private void CompleteBtn_Click(object sender, EventArgs e)
        {
            if (ProductsDataGridView.Rows.Count <= 0)
            {
                MessageBox.Show("At least one product is required to be one the purchase order!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // At least one row must be ticked.
            if (ProductsDataGridView.Rows.Cast<DataGridViewRow>().Count(R => R.Cells["Selected"].FormattedValue != null && (bool)R.Cells["Selected"].FormattedValue) <= 0)
            {
                MessageBox.Show("At least one product is required to be one the purchase order!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string lOrderNumber = SupplierRefNoTextBox.Text.Trim().ToUpper();
            // An empty supplier reference stops here without a message.
            if (string.IsNullOrEmpty(lOrderNumber)) { return; }
            if (MessageBox.Show(this, "This will convert the order into a Goods Received and can not be reversed.\n\nWould you like to continue?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            //Remove unselected products
            for (int i = ProductsDataGridView.Rows.Count - 1; i >= 0; i--)
            {
                // Unticked rows are removed once the user confirms, before the received-units
                // checks below.
                if (ProductsDataGridView.Rows[i].Cells["Selected"].FormattedValue != null)
                {
                    if (!(bool)ProductsDataGridView.Rows[i].Cells["Selected"].FormattedValue)
                    {
                        ProductsDataGridView.Rows.RemoveAt(i);
                    }
                }
            }

            //Check that there is a value in the recieved cell and remove if no value
            bool zZeroRecieved = false;
            int zInValidCount = 0;
            for (int i = ProductsDataGridView.Rows.Count - 1; i >= 0; i--)
            {
                // Counts rows whose received units are missing or zero or less.
                if (ProductsDataGridView.Rows[i].Cells["hdrUnitsRecieved"].Value == null || Convert.ToDecimal(ProductsDataGridView.Rows[i].Cells["hdrUnitsRecieved"].Value) <= 0)
                {
                    zZeroRecieved = true;
                    zInValidCount++;
                }
            }

            if (zZeroRecieved)
            {
                // If every remaining row has nothing received, for example 3 rows out of 3, the
                // conversion stops; with 1 of 3 the user is asked whether to drop that row.
                if (zInValidCount == ProductsDataGridView.Rows.Count)
                {
                    MessageBox.Show("Total Units received may not be zero!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                //warn the user and get confirmation to continue
                if (MessageBox.Show("There are products that have no units received and will be taken off the order should you choose to continue." + "\n\n" + "Continue Anyway?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

                //Remove the products with no recieved value
                for (int i = ProductsDataGridView.Rows.Count - 1; i >= 0; i--)
                {
                    // Drops the rows counted above, then the totals are recalculated for the rows
                    // that remain.
                    if (ProductsDataGridView.Rows[i].Cells["hdrUnitsRecieved"].Value == null || Convert.ToDecimal(ProductsDataGridView.Rows[i].Cells["hdrUnitsRecieved"].Value) <= 0)
                    {
                        ProductsDataGridView.Rows.RemoveAt(i);
                    }
                }
                calculateOrderTotals();
            }

            this.waitDialog = new FennolioWaitDiag("Converting Purchase Order...", "Saving");
            var lCursor = Cursor.Current;
            this.Cursor = Cursors.WaitCursor;

            // Saves header and details, then converts the order under the typed reference; each
            // step runs only if the one before succeeded.
            if (saveHeader() && saveDetails() && convertOrderToGRV(lOrderNumber))
            {
                Hide();
                waitDialog.kill();
                this.Cursor = lCursor;

                //Open GRV
                GoodsReceive lReceiveOrder = new GoodsReceive(lOrderNumber, false, false, false);
                // The goods received form opens modally with its reference box enabled while this
                // form stays hidden, and this form closes once it returns.
                lReceiveOrder.RefNoTextBox.Enabled = true;
                lReceiveOrder.ShowDialog();
                Saved = true;

                Close();
            }

            // Also reached after a failed step, leaving the form open with its rows as trimmed
            // above.
            waitDialog.kill();
            this.Cursor = lCursor;
        }
        #endregion               

        #region CR#402_20170512-automation_feature_SOH_App_release
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Adds a row for each cached product that is active, purchasable, not a small product, not
        /// a recipe and of a type with an ID of at least 1000, then sorts the rows.
        /// </summary>
        public void loadProducts()
        {
            //Load POS Products
            foreach (var lProduct in SdlCache.Products)
            {
                if (lProduct.IsActive && lProduct.CanBePurchased && !lProduct.IsSmallProduct && !lProduct.IsRecipe && lProduct.ProductTypeID >= 1000)
                {
                    addProductToDataGridView(lProduct);
                }
            }

            // Column 1 is hdrProduct, so rows end up in product name order.
            ProductsDataGridView.Sort(ProductsDataGridView.Columns[1], ListSortDirection.Ascending);

            // Planner quantities are applied after sorting.
            if (mStockPlannerProducts != null)
            {
                setStockPlannerOrderQty();
            }
        }

        /// <summary>
        /// Writes each planned order quantity into the Units Ordered cell of the row with that
        /// product ID and pushes it through a begin and end edit, so CellEndEdit recomputes the
        /// row's totals and ticks it as it would for a typed value.
        /// </summary>
        private void setStockPlannerOrderQty()
        {
            if (ProductsDataGridView.Rows != null && ProductsDataGridView.Rows.Count > 0)
            {               
                foreach (DataGridViewRow row in ProductsDataGridView.Rows)
                {
                    foreach (StockPlannerProduct item in mStockPlannerProducts)
                    {
                        // Rows are matched to planner items by the product ID in the row Tag; a
                        // product listed twice is written twice and the later quantity stays.
                        if (Convert.ToInt32(row.Tag) == item.ProductID)
                        {
                            // The cell must be current for BeginEdit to open it.
                            ProductsDataGridView.CurrentCell = row.Cells["hdrUnitsOrdered"];
                            // set before the edit begins, so the edit holds it (Mono's EndEdit writes back the text
                            // its edit began with)
                            row.Cells["hdrUnitsOrdered"].Value = item.OrderQty;
                            ProductsDataGridView.BeginEdit(true);
                            ProductsDataGridView.EndEdit();
                        }
                    }
                }
                // Leaves the first row's Units Ordered cell current once all quantities are set.
                ProductsDataGridView.CurrentCell = ProductsDataGridView.Rows[0].Cells["hdrUnitsOrdered"];
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Appends one grid row for a product with zero quantities and totals, a unit price from
        /// the last purchase price plus tax, and the measurement columns that convertDetails reads.
        /// The row starts tax inclusive, so only its inclusive total is editable.
        /// </summary>
        private void addProductToDataGridView(SdhProduct P, bool pSetSelected = false)
        {
            //Only productys should be added
            if (SdlCache.GetProductType(P.ProductTypeID).ProductTypeType != Enums.ProductTypeTypes.Product)
                return;

            // Raised so the guarded handlers ignore the cell writes below.
            mIgnore = true;
            //Add product to data grid
            ProductsDataGridView.Rows.Add();
            // The row Tag carries the product ID that every later lookup and save reads.
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Tag = P.ProductID;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrGoodsID"].Value = -1;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["Selected"].Value = pSetSelected;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrProduct"].Value = P.Name;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrDescription"].Value = P.Description;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrUnitsOrdered"].Value = Convert.ToDecimal(0);
            // The last price has tax added: 20.00 at 15 percent shows 23.00.
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrUnitPriceIncl"].Value = addTax(Convert.ToDecimal(TaxPercTextBox.Text), Convert.ToDecimal(DBServer.GetProductLastPrice(P.ProductID))).ToString("0.00");
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrPriceIncl"].Value = "0.00";
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrPriceExcl"].Value = "0.00";
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrRemarks"].Value = string.Empty;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrUnitsRecieved"].Value = Convert.ToDecimal(0);
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrUnitsOutstanding"].Value = Convert.ToDecimal(0);
            // The hidden type (Units, ml or mg) is what convertDetails matches to pick a
            // measurement lookup; volumes and weights reported as Unspecified show a prompt
            // instead of a measurement.
            switch (SdlCache.GetProductMeasurementType(P.ProductID))
            {
                case Enums.MeasurementTypes.NotSpecified:
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Units";
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "Units";
                    break;
                case Enums.MeasurementTypes.Volume:
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "ml";
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = SdlCache.GetProductMeasurementString(SdlCache.GetProduct(P.ProductID));
                    if (ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value.ToString() == "Unspecified")
                    {
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Enter in Litre";
                    }
                    break;
                case Enums.MeasurementTypes.Weight:
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "mg";
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = SdlCache.GetProductMeasurementString(SdlCache.GetProduct(P.ProductID));
                    if (ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value.ToString() == "Unspecified")
                    {
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Enter in KG";
                    }
                    break;
                default:
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Units";
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "Units";
                    break;
            }

            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrExclVat.Index].Value = false; //Prices are tax inclusive unless changed
            // The inclusive total is editable and white, the exclusive total read-only and grey;
            // CellValueChanged swaps these when Ex. Vat is ticked.
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrPriceIncl"].ReadOnly = false;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrPriceIncl"].Style.BackColor = System.Drawing.Color.White;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrPriceExcl"].ReadOnly = true;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrPriceExcl"].Style.BackColor = System.Drawing.Color.Gainsboro; //Greyed out unless the tax excl column is ticked

            mIgnore = false;
        }

        /// <summary>
        /// Locks and greys the product, description, outstanding and measurement columns, sets
        /// display formats for the inclusive prices, and gives the quantity, price and checkbox
        /// columns decimal or bool value types.
        /// </summary>
        private void styleDataGridView()
        {
            ProductsDataGridView.Columns["hdrProduct"].ReadOnly = true;
            ProductsDataGridView.Columns["hdrProduct"].DefaultCellStyle.BackColor = Color.Gainsboro;
            ProductsDataGridView.Columns["hdrDescription"].ReadOnly = true;
            ProductsDataGridView.Columns["hdrDescription"].DefaultCellStyle.BackColor = Color.Gainsboro;
            ProductsDataGridView.Columns["hdrUnitsOutstanding"].ReadOnly = true;
            ProductsDataGridView.Columns["hdrUnitsOutstanding"].DefaultCellStyle.BackColor = Color.Gainsboro;
            ProductsDataGridView.Columns["hdrMeasurement"].ReadOnly = true;
            ProductsDataGridView.Columns["hdrMeasurement"].DefaultCellStyle.BackColor = Color.Gainsboro;

            // These formats allow two to four decimals, though CellFormatting replaces the display
            // of these columns with two decimals.
            ProductsDataGridView.Columns["hdrPriceIncl"].DefaultCellStyle.Format = "0.00##";
            ProductsDataGridView.Columns["hdrUnitPriceIncl"].DefaultCellStyle.Format = "0.00##";

            // With a decimal value type, typed text that is not a number raises DataError.
            ProductsDataGridView.Columns["hdrUnitsOrdered"].CellTemplate.ValueType = typeof(decimal);
            ProductsDataGridView.Columns["hdrUnitsRecieved"].CellTemplate.ValueType = typeof(decimal);
            ProductsDataGridView.Columns["hdrUnitPriceIncl"].CellTemplate.ValueType = typeof(decimal);
            ProductsDataGridView.Columns["hdrPriceIncl"].CellTemplate.ValueType = typeof(decimal);
            ProductsDataGridView.Columns["Selected"].CellTemplate.ValueType = typeof(bool);
            ProductsDataGridView.Columns["hdrExclVat"].CellTemplate.ValueType = typeof(bool);
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        private void calculatePrices(string pColName, int pRowIndex)
        {
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Sums the ticked rows' inclusive totals with delivery added and discount taken off, and
        /// fills the totals boxes. For example, one ticked row of 230.00 at 15 percent with an
        /// inclusive delivery of 11.50 and no discount gives 241.50 inclusive, 1.50 + 30.00 = 31.50
        /// tax and 210.00 exclusive.
        /// </summary>
        private void calculateOrderTotals()   //Tax is only counted for rows that are not marked as tax exclusive
        {

            decimal zDiscount = 0;
            decimal zDelivery = 0;
            decimal zVatDiscount = 0;
            decimal zVatDelivery = 0;
            decimal zTotal = 0;          
            decimal zTotalIncl = 0;
            decimal zTaxTotal = 0;
            // The tax text must convert to a decimal or this throws.
            decimal zVatPercent = Convert.ToDecimal(TaxPercTextBox.Text);

            if (DeliveryChargesTextBox.Text.Length > 0)
            {
                zDelivery = Convert.ToDecimal(DeliveryChargesTextBox.Text);
                // Delivery and discount contribute a tax share only when marked inclusive;
                // otherwise their tax share is zero.
                if (DeliveryIncludeTaxCheckBox.Checked)
                {
                    zVatDelivery = zDelivery * zVatPercent / (100 + zVatPercent);
                }
                else
                {
                    zVatDelivery = 0;
                }
            }

            if (SupplierDiscountTextBox.Text.Length > 0)
            {
                zDiscount = Convert.ToDecimal(SupplierDiscountTextBox.Text);
                if (DiscountIncludeTaxCheckBox.Checked)
                {
                    zVatDiscount = zDiscount * zVatPercent / (100 + zVatPercent);
                }
                else
                {
                    zVatDiscount = 0;
                }
            }

            // The running total starts from delivery less discount, so 50.00 delivery and 20.00
            // discount start it at 30.00.
            zTotal = zDelivery - zDiscount;

            zTaxTotal = zVatDelivery - zVatDiscount;

            foreach (DataGridViewRow tRow in ProductsDataGridView.Rows)
            {                
                decimal tValue;
                tValue = 0;
                // Only ticked rows count, and a total that does not parse is skipped.
                if (tRow.Cells["Selected"].Value != null && (bool)tRow.Cells["Selected"].Value && tRow.Cells["hdrPriceIncl"].Value != null && decimal.TryParse(tRow.Cells["hdrPriceIncl"].Value.ToString(), out tValue))
                {
                    zTotal += tValue;
                    // Rows ticked Ex. Vat add their inclusive total with no tax share.
                    if (tRow.Cells["hdrExclVat"].Value == null || !(bool)tRow.Cells["hdrExclVat"].Value)
                    {
                        zTaxTotal += getTaxAmount(zVatPercent, tValue);
                    }
                }
            }

            // Despite its name this holds total minus tax, which goes to the exclusive box; zTotal
            // goes to the inclusive box.
            zTotalIncl = zTotal - zTaxTotal;

            DetailsDiscountTxb.Text = zDiscount.ToString(" 0.00"); 
            DetailsDeliveryChargesTxb.Text =  zDelivery.ToString(" 0.00"); 
            // The format string starts with a space, so the boxes show values like ' 210.00'.
            DetailsTotalExclTxb.Text =  zTotalIncl.ToString(" 0.00"); 
            DetailsTotalInclTxb.Text =  zTotal.ToString(" 0.00"); 
            DetailsTaxAmmountTxb.Text =  zTaxTotal.ToString(" 0.00"); 
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        //Adds the vat to the unit price
        private decimal addTax(decimal pTaxPercentage, decimal pAmountExcl)
        {
            // Adds the percentage on top: 100.00 at 15 gives 115.00.
            return pAmountExcl * (1 + pTaxPercentage / 100);
        }

        //Calculates the excl vat amount
        private decimal removeTax(decimal pTaxPercentage, decimal pAmountInc)
        {
            // Takes out the tax share: 115.00 at 15 gives 100.00.
            return pAmountInc - getTaxAmount(pTaxPercentage, pAmountInc);
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        //Calculates the vat amount in the total
        private decimal getTaxAmount(decimal pTaxPercentage, decimal pAmountIncl)
        {
            // Tax share of an inclusive amount: 115.00 at 15 gives 115.00 - 115.00 / 1.15 = 15.00,
            // and a rate of 0 gives 0.
            return pAmountIncl - (pAmountIncl / (1 + pTaxPercentage / 100));
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Adds every active storage area to both the header and the details storage lists,
        /// preselecting area ID 1 in both when it is active.
        /// </summary>
        private void loadStorageAreas()
        {
            SdlCache.ComboStruct lCombo;
            lCombo = new SdlCache.ComboStruct();

            foreach (StorageArea lStorage in SdlCache.StorageAreas)
            {
                if (lStorage.IsActive)
                {
                    lCombo.mID = lStorage.AreaID;
                    lCombo.mDesc = lStorage.Name;

                    StorageAreaComboBox.Items.Add(lCombo);
                    ProductsViewStorageAreaComboBox.Items.Add(lCombo);

                    if (lStorage.AreaID == 1)
                    {
                        StorageAreaComboBox.SelectedItem = lCombo;
                        ProductsViewStorageAreaComboBox.SelectedItem = lCombo;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the area with the given ID in both lists and stops at the first match; an ID not
        /// in the list leaves both selections unchanged.
        /// </summary>
        private void setSelectedStorageArea(int pStorageAreaID)
        {
            foreach (SdlCache.ComboStruct lCombo in StorageAreaComboBox.Items)
            {
                if (pStorageAreaID == lCombo.mID)
                {
                    StorageAreaComboBox.SelectedItem = lCombo;
                    ProductsViewStorageAreaComboBox.SelectedItem = lCombo;
                    break;
                }
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Committing at once raises CellValueChanged for the Ex. Vat cell straight after the
        /// click.
        /// </summary>
        private void ProductsDataGridView_CellContentClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"].ColumnIndex)
            {
                //Use this for checkbox cells so it will work directly to check / uncheck them.
                //Otherwise the user will have to click in the checkbox and out again to register.
                ProductsDataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Reacts to an Ex. Vat tick change: swaps which total column is editable, resets the
        /// inclusive total to suit the new mode and refreshes the totals.
        /// </summary>
        private void ProductsDataGridView_CellValueChanged(Object sender, DataGridViewCellEventArgs e)
        {
            if (mIgnore)
            {
                return;
            }

            if (e.RowIndex >= 0 && e.ColumnIndex == ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"].ColumnIndex)
            {
                // EditedFormattedValue is read so the new tick state is used even while the cell
                // is still being edited.
                bool lExclVat = Convert.ToBoolean(((DataGridViewCheckBoxCell)ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"]).EditedFormattedValue);

                // A tick makes the exclusive total the editable white one and greys the inclusive
                // total; removing it does the reverse.
                ProductsDataGridView.Rows[e.RowIndex].Cells["hdrPriceIncl"].ReadOnly = lExclVat;
                ProductsDataGridView.Rows[e.RowIndex].Cells["hdrPriceIncl"].Style.BackColor = lExclVat ? Color.Gainsboro : Color.White;

                ProductsDataGridView.Rows[e.RowIndex].Cells["hdrPriceExcl"].ReadOnly = !lExclVat;
                ProductsDataGridView.Rows[e.RowIndex].Cells["hdrPriceExcl"].Style.BackColor = !lExclVat ? Color.Gainsboro : Color.White;

                decimal lVatPercent = Convert.ToDecimal(TaxPercTextBox.Text);
                decimal lValue;
                decimal.TryParse(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitsOrdered"].EditedFormattedValue.ToString(), out lValue);

                decimal lPrice;
                var lUnitValueString = ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].EditedFormattedValue.ToString();
                decimal.TryParse(lUnitValueString, out lPrice);

                // Raised so the write below does not re-enter this handler.
                mIgnore = true;
                if (lExclVat)
                {
                    // Ticked: the inclusive total takes the exclusive total's value, and
                    // calculateOrderTotals adds no tax share for this row.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrPriceIncl"].Value = ProductsDataGridView.Rows[e.RowIndex].Cells["hdrPriceExcl"].Value;
                }
                else
                {
                    // Unticked: the inclusive total is rebuilt from unit price times units
                    // ordered, so 23.00 and 10 units give 230.00; the exclusive total is not
                    // recomputed here.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrPriceIncl"].Value = (lPrice * lValue).ToString("0.00");
                }
                mIgnore = false;

                calculateOrderTotals();
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Copies a header storage area choice with a positive ID to the details list.
        /// </summary>
        private void StorageAreaComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (StorageAreaComboBox.SelectedItem != null)
            {
                SdlCache.ComboStruct lCombo = (SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem;
                if (lCombo.mID > 0)
                {
                    ProductsViewStorageAreaComboBox.SelectedItem = lCombo;
                }
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Marks Tab as an input key so SearchTextBox_KeyDown receives it instead of focus moving
        /// on.
        /// </summary>
        private void SearchTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Tab)
            {
                e.IsInputKey = true;
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Tab in the search box jumps into the Units Ordered cell of the top displayed row and
        /// starts editing it.
        /// </summary>
        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Tab)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;

                // FirstDisplayedScrollingRowIndex is -1 when no row is displayed, and then nothing
                // happens.
                int lVisibleItemFromTop = ProductsDataGridView.FirstDisplayedScrollingRowIndex;
                if (lVisibleItemFromTop < 0) { return; }

                ProductsDataGridView.CurrentCell = ProductsDataGridView.Rows[lVisibleItemFromTop].Cells[hdrUnitsOrdered.Index];
                ProductsDataGridView.BeginEdit(true);
            }
        }
        #endregion

        #region CR#402_20170512-automation_feature_SOH_App_release
        /// <summary>
        /// Clicking a unit price cell loads its last-price tooltip.
        /// </summary>
        private void ProductsDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) { return; }

            if (e.ColumnIndex == hdrUnitPriceIncl.Index)
            {
                setUnitToolTipText(ProductsDataGridView.Rows[e.RowIndex]);
            }
        }

        private void setUnitToolTipText(DataGridViewRow pDataGridViewRow)
        {
            DataGridViewCell selectedCell = pDataGridViewRow.Cells[hdrUnitPriceIncl.Index];
            // The tooltip is fetched from the database only once per cell, while its text is still
            // empty.
            if (string.IsNullOrEmpty(selectedCell.ToolTipText))
            {
                int productID = Convert.ToInt32(pDataGridViewRow.Tag);
                selectedCell.ToolTipText = getUnitTooltipText(productID);
            }
        }

        private string getUnitTooltipText(int pProductID)
        {
            decimal lastPrice = 0;

            // A product ID of 0 or less shows a last price of 0.00 without a database call.
            if (pProductID > 0)
            {
                lastPrice = DBServer.GetProductLastPrice(pProductID);
            }

            return "Last Unit Price (Excl.) = " + lastPrice.ToString("0.00");
        }
        #endregion

        /// <summary>
        /// Receive All button: first pushes the first visible row's ordered and received cells
        /// through a begin and end edit, which runs CellEndEdit for that row, then, if mHasChanged
        /// is set, makes every row's received units equal its ordered units.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            decimal ordered;
            decimal recieved;

            foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
            {
                if (lRow.Visible)
                {
                    if (lRow.Cells["hdrUnitsOrdered"].Visible)
                    {
                        ProductsDataGridView.CurrentCell = lRow.Cells["hdrUnitsOrdered"];
                        ProductsDataGridView.BeginEdit(true);
                        ProductsDataGridView.EndEdit(); 
                    }
                    if (lRow.Cells["hdrUnitsRecieved"].Visible)
                    {
                        ProductsDataGridView.CurrentCell = lRow.Cells["hdrUnitsRecieved"];
                        ProductsDataGridView.BeginEdit(true);
                        ProductsDataGridView.EndEdit(); 
                    }
                    // Only the first visible row is edited; the break stops the loop after it.
                    break; 
                }
            }
            foreach (DataGridViewRow lRow in ProductsDataGridView.Rows)
            {
                // With mHasChanged still false nothing is copied; it becomes true once CellEndEdit
                // has seen a positive quantity in any row.
                if (mHasChanged)
                {
                    decimal.TryParse(ProductsDataGridView.Rows[lRow.Index].Cells["hdrUnitsOrdered"].EditedFormattedValue.ToString(), out ordered);
                    // Applies to every row, hidden ones included: 6 ordered becomes 6 received and
                    // 0 outstanding.
                    ProductsDataGridView.Rows[lRow.Index].Cells["hdrUnitsRecieved"].Value = ordered;

                    decimal.TryParse(ProductsDataGridView.Rows[lRow.Index].Cells["hdrUnitsRecieved"].EditedFormattedValue.ToString(), out recieved);
                    ProductsDataGridView.Rows[lRow.Index].Cells["hdrUnitsOutstanding"].Value = (ordered - recieved).ToString();

                    // A row is ticked when it has any units and unticked otherwise; totals are not
                    // recalculated in this method.
                    ProductsDataGridView.Rows[lRow.Index].Cells["Selected"].Value = (recieved > 0 || ordered > 0) ? true : false;
                }
            }
        }

        /// <summary>
        /// Shows the three price columns with exactly two decimals while the stored value keeps its
        /// precision, so 43.478 shows as 43.48.
        /// </summary>
        private void ProductsDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            string pType = ProductsDataGridView.Columns[e.ColumnIndex].Name;

            if (pType == "hdrUnitPriceIncl" || pType == "hdrPriceExcl" || pType == "hdrPriceIncl")
            {
                try
                {
                    if (e != null && e.Value != null)
                    {
                        // CellEndEdit reads the EditedFormattedValue of the inclusive total, which
                        // for cells not being edited is this two-decimal text, so it works with
                        // the rounded amount.
                        e.Value = Convert.ToDecimal(e.Value).ToString("0.00");
                        e.FormattingApplied = true;
                    }
                }
                catch (System.FormatException)
                {
                    // A value that cannot be converted to a decimal leaves the default formatting
                    // in place.
                    e.FormattingApplied = false;
                }
            }
        }
    }
}
