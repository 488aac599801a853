/*
 * Edits a product that is sold as a smaller unit of a master product, such as a glass poured from
 * a bottle or a portion weighed from a bulk item. The constructor loads both products from the
 * cache, fills the pickers, and applies active and inactive rules. The unit's cost comes from the
 * master's last cost and the unit quantity. Four price boxes (selling incl, selling excl, GP% and
 * GP amount) keep each other in step through TextChanged handlers that share the
 * mIgnoreTextChanged guard. Choosing another unit relinks and saves the master. Updating the price
 * writes a 12-month rate through doRates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public partial class SmallUnitProducts : FormTemplate
	{
		/// <summary>
		/// Disposed together with the form in Dispose when it has been set.
		/// </summary>
		private IContainer           components;
		/// <summary>
		/// The unit being edited. ChooseButton_Click replaces it, and a negative ProductID marks it
		/// as not yet saved, which switches on the name-clash checks and locks pricing until it is
		/// saved.
		/// </summary>
		private SdhProduct           mProduct;
		/// <summary>
		/// The master's bulk flag, measurement type and sales quantity drive the cost derivation,
		/// the quantity label and the divisibility check in inputOK.
		/// </summary>
		private SdhProduct           mMasterProduct;
		/// <summary>
		/// A re-entrancy guard shared by the four price handlers and the quantity handler. While it
		/// is set, text written by one handler does not start a recalculation in another.
		/// </summary>
		private bool                 mIgnoreTextChanged;
		/// <summary>
		/// The unit cost computed by setLastCostPrice. The incl, excl and GP-amount handlers read
		/// this field, not the cost box.
		/// </summary>
		private decimal              mLastCostPrice;
		/// <summary>
		/// The last price doRates sent to the price list, restored when Can be Sold is ticked
		/// again.
		/// </summary>
		private decimal              mPrice;
		/// <summary>
		/// The caller's master last cost, which defaults to 0. When no value is passed, every
		/// derived unit cost is 0.00.
		/// </summary>
		private decimal              mMasterLastCostPrice;
		/// <summary>
		/// Set by the Update Rates button and never cleared on this form.
		/// </summary>
		private bool                 mUpdatePriceButtonClicked;
		private decimal              mLoadedSellingPrice;
		private bool                 mIgnoreDeleteCheckChanged;
		private TextBox              NameTextBox;
		private Label                CodeLabel;
		private Label                DescriptionLabel;
		private TextBox              DescTextBox;
		private Label                ProfitMarginLabel;
		/// <summary>
		/// The four price-side boxes are ProfitMarginTextBox (GP%), ProfitMarginAmount (GP amount),
		/// textBoxPrice (selling incl) and textBoxPriceExcl (selling excl). Editing any one of them
		/// rewrites the other three.
		/// </summary>
		private TextBox              ProfitMarginTextBox;
		private Label                TypeLabel;
		private TextBox              TypeTextBox;
		private CheckBox             IsActiveCheckBox;
		private Label                SubCategoryLabel;
		private ComboBox             SubCategoryComboBox;
		private Button               SaveCloseButton;
		private Button               CloseButton;
		private Label                MasterLabel;
		private TextBox              MasterTextBox;
		private Button               ChooseButton;
		private Label                SalesQtyLabel;
		private TextBox              SalesQtyTextBox;
		private Label                UnitLabel;
		/// <summary>
		/// Captioned "Can be Sold" and ticked by default, so ticked means the product is sellable
		/// and the pricing boxes are enabled.
		/// </summary>
		private CheckBox             NeverSoldCheckBox;
		private CheckBox             NeverIssuedCheckBox;
		private Button               ChangeCategoryButton;
		private TextBox              textBoxPrice;
		private Label                PriceLabel;
		private Button               buttonUpdateRate;
		private Label                ConverterLabel;
		private TextBox              textBoxBarCode;
		private Label                label1;
		private Label                EmployeeLabel;
		private ComboBox             MealCategoryComboBox;
		private TextBox              textBoxPriceExcl;
		private Label                label3;
		/// <summary>
		/// Disabled and read-only. Only setLastCostPrice writes it, and the GP% handler parses its
		/// text.
		/// </summary>
		private TextBox              CostPriceTextBox;
		private Label                CostLabel;
		private TextBox              ProfitMarginAmount;
		private Label                label2;
		private Button               buttonResetCalculations;
		private CheckBox             CanBeSoldAsDoubleCbx;


		/// <summary>
		/// Reads whichever unit is loaded now, so after Choose it returns the newly chosen unit's
		/// ID.
		/// </summary>
		public int SmallUnitProductID { get { return mProduct.ProductID; } }

		/// <summary>
		/// A missing unit or master is replaced by a new product of the other one's type (ID -1). A
		/// new unit is forced active, and an inactive one opens with most controls locked.
		/// </summary>
		public SmallUnitProducts	(int pSmallUnitProductID, int pMasterProductID, decimal pMasterProductLastCostPrice = 0)
		{
			InitializeComponent					();
			mProduct			= SdlCache.GetProduct(pSmallUnitProductID);
			mMasterProduct		= SdlCache.GetProduct(pMasterProductID);
			mMasterLastCostPrice= pMasterProductLastCostPrice;
			if (mProduct	   == null)	mProduct		= SdlDB.DBServer.LoadProduct1(mMasterProduct.ProductTypeID, -1);
			if (mMasterProduct == null)	mMasterProduct	= SdlDB.DBServer.LoadProduct1(mProduct.ProductTypeID,       -1);
			// Must run after both products are set, because loading the sub and meal categories
			// reads mProduct.
			initialise							();
			initProduct							();
			if (mProduct.ProductID < 0)
			{
				// Setting Checked to true raises CheckedChanged, but the handler only acts on an
				// untick, so the recipe check does not run here.
				IsActiveCheckBox.Checked		= true;
				IsActiveCheckBox.Enabled		= false;
			}
			if (!mProduct.IsActive)
			{
				disableInactiveProperties		();
			}
		}

		/// <summary>
		/// Only the active flag, save and close stay usable, so the product can be reactivated and
		/// saved.
		/// </summary>
		private void disableInactiveProperties	()
		{
			// InitializeComponent adds every control directly to the form, so this single loop
			// reaches all of them.
			foreach (Control control in Controls)
			{
				control.Enabled	= false;
			}
			IsActiveCheckBox.Enabled	= true;
			SaveCloseButton.Enabled		= true;
			CloseButton.Enabled			= true;
		}

		/// <summary>
		/// Derives the unit's cost from the master's last cost in proportion to the unit's
		/// quantity. If the quantity is empty, zero or not a number, mLastCostPrice keeps its
		/// previous value and only the GP% box is reset.
		/// </summary>
		private void setLastCostPrice			()
		{
			decimal sales = 0;

			try
			{
				// Convert.ToDecimal follows the current culture, so the decimal separator must
				// match the user's settings.
				if (!string.IsNullOrEmpty(SalesQtyTextBox.Text)) 		
					sales = Convert.ToDecimal(SalesQtyTextBox.Text);
				else
					ProfitMarginTextBox.Text = "0.00";
			}
			catch(Exception)
			{
				// Non-numeric text falls back to a quantity of 0, so the cost below is not
				// recalculated.
				sales					= 0;
				ProfitMarginTextBox.Text = "0.00";
			}

			// The cost is recalculated only for a positive quantity, so a division by the master
			// size never sees zero from this side.
			if (sales > 0)
			{
				if (mMasterProduct.IsBulkProduct)
				{
					switch ((MeasurementTypes)mMasterProduct.MeasurementTypeID)
					{
					// For litres the quantity is divided by 1000, so 250 at a master cost of 40.00
					// gives 0.25 * 40.00 = 10.00.
					case MeasurementTypes.Litres:
						mLastCostPrice	= sales / 1000 * mMasterLastCostPrice;
						break;
					// For kgs the quantity is divided by 1,000,000, so 500000 at a master cost of
					// 80.00 gives 0.5 * 80.00 = 40.00. Any other measurement type leaves the cost
					// unchanged.
					case MeasurementTypes.Kgs:
						mLastCostPrice	= sales / 1000000 * mMasterLastCostPrice;
						break;
					default:
						break;
					}
				}
				else if (mMasterProduct.SalesQuantity > 0)
					mLastCostPrice		= sales / mMasterProduct.SalesQuantity * mMasterLastCostPrice;
			}
			// The box always shows the current mLastCostPrice, including a value kept from an
			// earlier call.
			CostPriceTextBox.Text = mLastCostPrice.ToString("0.00");
		}

		private void initialise					()
		{
			// Each box is limited to its database column length or a fixed width, and to an
			// allowed character set. Name, description and barcode share one set, and the quantity
			// and selling incl boxes take digits and points only. GP%, selling excl and GP amount
			// also accept a minus sign.
			FennolioValidateText.initialise				(NameTextBox,               SdlCache.UIColumnLength("SdlProducts", "Name"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
			FennolioValidateText.initialise				(DescTextBox,               SdlCache.UIColumnLength("SdlProducts", "Description"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
			FennolioValidateText.initialise				(SalesQtyTextBox,           SdlCache.UIColumnLength("SdlProducts", "SalesQuantity"), "0-9,.", false);
			FennolioValidateText.initialise				(textBoxPrice,              10, "0-9,.", true);
			FennolioValidateText.initialise				(ProfitMarginTextBox,        7, "0-9,.,-", true);
			FennolioValidateText.initialise				(textBoxPriceExcl,          10, "0-9,.,-", true);
			FennolioValidateText.initialise				(ProfitMarginAmount, 10, "0-9,.,-", true);
			FennolioValidateText.initialise				(textBoxBarCode, SdlCache.UIColumnLength("SdlProducts", "BarCode"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
			// Both loaders select the entry that matches mProduct, so the product must already be
			// loaded.
			loadSubCategories						();
			loadMealCategory();
		}

		private void loadMealCategory()
		{
			SdlCache.ComboStruct combo	= new SdlCache.ComboStruct();

			// BeginUpdate and EndUpdate suspend repainting while the list is refilled.
			this.MealCategoryComboBox.BeginUpdate();
			MealCategoryComboBox.Items.Clear();
			combo.mDesc					= "< None >";
			combo.mID					= -1;
			MealCategoryComboBox.Items.Add(combo);
			// "< None >" (ID -1) is selected first, so a product whose meal category is missing or
			// inactive opens showing None.
			MealCategoryComboBox.SelectedItem		= combo;
			foreach (SdlMealCategory cat in SdlCache.MealCategory)
			{
				if (cat.IsActive)
				{
					combo.mDesc			= cat.Description;
					combo.mID			= cat.MealCategoryID;
					MealCategoryComboBox.Items.Add	(combo);
					// Only active categories are listed, so a product linked to an inactive one
					// keeps None selected.
					if (mProduct.MealCategoryID == cat.MealCategoryID)
					{
						MealCategoryComboBox.SelectedItem	= combo;
					}
				}
			}
			MealCategoryComboBox.EndUpdate();

		}

		private void loadSubCategories			()
		{
			SubCategoryComboBox.Items.Clear	();
			SdlCache.ComboStruct comb	= new SdlCache.ComboStruct();
			comb.mDesc					= "< None >";
			comb.mID					= -1;
			SubCategoryComboBox.Items.Add	(comb);
			SubCategoryComboBox.SelectedItem= comb;
			// Only active sub categories of the product's current type are offered.
			// ChangeCategoryButton_Click calls this again after the type changes.
			foreach (SubCategory dep in SdlCache.SubCategories)
			{
				if (dep.IsActive && dep.ProductTypeID == mProduct.ProductTypeID)
				{
					comb.mID			= dep.SubCategoryID;
					comb.mDesc			= dep.Name;
					SubCategoryComboBox.Items.Add(comb);
					// A SubCategoryID of -1 or one not listed leaves "< None >" selected.
					if (mProduct.SubCategoryID == comb.mID)
					{
						SubCategoryComboBox.SelectedItem	= comb;
					}
				}
			}
			SubCategoryComboBox.DisplayMember= "Name";
		}

		private bool inputOK					()
		{
			// Checks run in a fixed order. The first failure shows a message, focuses the box
			// concerned and returns false.
			if (NameTextBox.Text.Length <= 0)
			{
				MessageBox.Show("Please enter the name of the product !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				NameTextBox.SelectAll();
				NameTextBox.Focus();
				return false;
			}
			if (ProfitMarginTextBox.Text.Length <= 0)
			{
				MessageBox.Show("Please enter the profit margin of the product !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				ProfitMarginTextBox.SelectAll();
				ProfitMarginTextBox.Focus();
				return false;
			}
			if (DescTextBox.Text.Length <= 0)
			{
				MessageBox.Show("Please enter the description of the product !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				DescTextBox.SelectAll();
				DescTextBox.Focus();
				return false;
			}
			try
			{
				// The parse is only a numeric test, and its result is discarded.
				Convert.ToDouble(ProfitMarginTextBox.Text);
			}
			catch
			{
				MessageBox.Show(this, "Profit margin must be a number !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				ProfitMarginTextBox.Focus();
				ProfitMarginTextBox.SelectAll();
				return false;
			}
			// A quantity must be present and above zero, which also keeps the divisibility test
			// below from dividing by zero.
			if (string.IsNullOrEmpty(SalesQtyTextBox.Text) || Convert.ToDecimal(SalesQtyTextBox.Text) <= 0)
			{
				MessageBox.Show(this, "Please enter a quantity !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				SalesQtyTextBox.Focus	();
				return false;
			}
			// A non-bulk master must split into whole units. A master of 24 with a quantity of 5
			// leaves a remainder of 4 and is rejected, while 6 passes.
			if (!mMasterProduct.IsBulkProduct && mMasterProduct.SalesQuantity % Convert.ToDecimal(SalesQtyTextBox.Text) != 0)
			{
				MessageBox.Show(this, "The quantity does not divide equally into the size of the master product. Please correct the size specified for the master product or the quantity !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				SalesQtyTextBox.Focus	();
				SalesQtyTextBox.SelectAll();
				return false;
			}
			// Name clashes with other products and with sub categories are checked only for a
			// product not yet saved (negative ID).
			if (mProduct.ProductID < 0)
			{
				foreach (SdhProduct Prod in SdlCache.Products)
				{
					// The comparison is case-sensitive, and only the typed name is trimmed.
					if (Prod.Name == NameTextBox.Text.Trim())
					{
						MessageBox.Show	(this, "The product already exists ! Please change the name !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
						NameTextBox.Focus	();
						NameTextBox.SelectAll();
						return false;
					}
				}
				foreach (SubCategory dep in SdlCache.SubCategories)
				{
					if (dep.Name == NameTextBox.Text.Trim())
					{
						MessageBox.Show	(this, "The name you entered is already in use for a sub category ! Please change the name !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
						NameTextBox.Focus	();
						NameTextBox.SelectAll();
						return false;
					}
				}
			}
			// Barcodes are compared ignoring case and surrounding spaces, and the product being
			// edited is skipped so it can keep its own barcode.
			if (textBoxBarCode.Text.Trim().Length > 0 && SdlCache.Products != null)
			{
				foreach (SdhProduct thisProduct in SdlCache.Products)
				{
					if (thisProduct.ProductID != mProduct.ProductID && string.Compare(thisProduct.BarCode.ToUpper().Trim(), textBoxBarCode.Text.ToUpper().Trim(), true) == 0)
					{
						MessageBox.Show(this, "Barcode is already in use !\nPlease change the barcode !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
						textBoxBarCode.Focus();
						textBoxBarCode.SelectAll();
						return false;
					}
				}
			}
			return true;
		}

		private void SaveButton_Click	(object sender, EventArgs e)
		{
			save();
		}

		private void SaveCloseButton_Click			(object sender, EventArgs e)
		{
			// The dialog closes only when save reports success, so a failed save leaves the user's
			// input in place.
			if (save())
				Close();
		}

		private void CloseButton_Click				(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Switching to another small unit deactivates and unlinks the current one first. The
		/// chosen unit is then linked to this master, and the master points to it through exactly
		/// one of its portioned or small-unit IDs, with the other set to -1.
		/// </summary>
		private void ChooseButton_Click				(object sender, EventArgs e)
		{
			// Opens the picker in small-units mode, filtered by the master's measurement type.
			FennolioAddToGrid		AddToGrid	= new FennolioAddToGrid(true, FennolioAddToGrid.showType.SmallUnits, mMasterProduct.MeasurementTypeID);
			AddToGrid.ShowDialog			(this);
			// A SelectedID of 0 or less means nothing was chosen, and everything is left as it
			// was.
			if (AddToGrid.SelectedID > 0)
			{
				// The current unit is unlinked and saved only if it differs from the choice and is
				// still active.
				if (mProduct.ProductID != AddToGrid.SelectedID && mProduct.IsActive)
				{
					mProduct.IsActive		= false;
					mProduct.MasterProductID= -1;
					SdlDB.DBServer.SaveProduct(ref mProduct);
				}
				mProduct					= SdlCache.GetProduct(AddToGrid.SelectedID);
				mProduct.MasterProductID	= mMasterProduct.ProductID;
				mProduct.IsActive			= true;
				// A separate cache copy of the master is fetched, and its links are changed and
				// saved. The chosen unit's new master link and active flag are held in mProduct
				// and are not saved here.
				SdhProduct					masterProduct	= SdlCache.GetProduct(mMasterProduct.ProductID);
				if (mMasterProduct.IsPortioned)
				{
					masterProduct.PortionedProductID		= AddToGrid.SelectedID;
					masterProduct.SmallUnitsProductID		= -1;
				}
				else
				{
					masterProduct.SmallUnitsProductID		= AddToGrid.SelectedID;
					masterProduct.PortionedProductID		= -1;
				}
				SdlDB.DBServer.SaveProduct(ref masterProduct);
				// The cache is reloaded before initProduct so the form shows the saved links.
				SdlCache.Products			= SdlDB.DBServer.LoadAllProducts();
				initProduct					();
			}
		}

		private void ChangeCategoryButton_Click		(object sender, EventArgs e)
		{
			// The picker returns a product type ID, which becomes the product's category.
			FennolioAddToGrid		AddToGrid	= new FennolioAddToGrid(false, FennolioAddToGrid.showType.Other, -1);
			AddToGrid.ShowDialog			(this);
			if (AddToGrid.SelectedID > 0)
			{
				mProduct.ProductTypeID		 = AddToGrid.SelectedID;
				// Sub categories belong to a type, so the old one is cleared before the list is
				// reloaded for the new type.
				mProduct.SubCategoryID		 = -1;
				if (mProduct.ProductTypeID > 0)
					TypeTextBox.Text		 = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.ProductTypeID);
				loadSubCategories			();
			}
		}

		/// <summary>
		/// pCalculatePrice rebuilds the price from the master's last received price.
		/// pMasterButtonClicked skips the GP and goods-received checks and always writes the price
		/// list without asking.
		/// </summary>
		private void updatePrice(bool pCalculatePrice, bool pMasterButtonClicked)
		{
			// Rates are keyed by ProductID, so a new product (negative ID) cannot be priced.
			if (mProduct.ProductID < 0)
			{ MessageBox.Show(this, "Product must be saved before the price can be calculated !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
			if (textBoxPrice.Text.Length <= 0 & pMasterButtonClicked)
			{ MessageBox.Show(this, "No price specified !\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
			if (ProfitMarginTextBox.Text.Length <= 0 && !pMasterButtonClicked)
			{ MessageBox.Show(this, "No profit margin specified !\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
			if (Convert.ToDecimal(ProfitMarginTextBox.Text) <= 0 && !pMasterButtonClicked)
			{ MessageBox.Show(this, "No profit margin specified !\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
			// The 99.99 cap applies in both modes.
			if (Convert.ToDecimal(ProfitMarginTextBox.Text) > (decimal)99.99)
			{ MessageBox.Show(this, "GP% cannot be more than 99.99!\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
			// The goods-received check looks up the master through the unit's MasterProductID.
			if (SdlDB.DBServer.GetProductLastPrice(mProduct.MasterProductID) <= 0 && !pMasterButtonClicked)
			{ MessageBox.Show(this, "No goods received found for this product !\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
			bool				saveToDb;
			// When the user declines, the price is still recalculated and shown in the box but not
			// written to the price list.
			if (!pMasterButtonClicked)	saveToDb	= MessageBox.Show(this, "Would you like to update the price list ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes;
			else						saveToDb	= true;
			decimal			totalcost		= 0;
			if (pCalculatePrice)
			{
				try
				{
					// MeasurementTypeID 1 divides by 1000 and any other type by 1,000,000. A last
					// price of 40.00 with a unit of 250 gives 40.00 / (1000 / 250) = 10.00. A zero
					// sales quantity is treated as 1.
					if (mMasterProduct.IsBulkProduct)
						totalcost				= SdlDB.DBServer.GetProductLastPrice(mMasterProduct.ProductID) / 
													((decimal)(mMasterProduct.MeasurementTypeID == (int)MeasurementTypes.Volume ? 1000 : 1000000) / 
													(mProduct.SalesQuantity > 0 ? mProduct.SalesQuantity : 1));
					else
						totalcost				= SdlDB.DBServer.GetProductLastPrice(mMasterProduct.ProductID) / 
													((mMasterProduct.SalesQuantity > 0 ? mMasterProduct.SalesQuantity : 1)  / 
													(mProduct.SalesQuantity > 0 ? mProduct.SalesQuantity : 1));
				}
				catch (Exception Ex)
				{
					throw (new Exception("Could not calculate price!", Ex));
				}
				// The stored margin is added on top of cost, so a cost of 10.00 at 30 gives 13.00.
				mProduct.Price				= totalcost + totalcost * (SdlCache.GetProductProfitMargin(mProduct.ProductID) / 100);
				// Writing the box fires textBoxPrice_TextChanged, which refreshes GP and the
				// exclusive price.
				textBoxPrice.Text			= mProduct.Price.ToString("0.00");
			}
			else
			{
				try
				{
					// The manual path takes the box as it stands, and non-numeric text gives a
					// price of 0.
					mProduct.Price					= Convert.ToDecimal(textBoxPrice.Text);
				}
				catch
				{
					mProduct.Price = 0;
				}
			}

			if (saveToDb)
			{
				// Passing false only chooses the "Updating price list" text for the wait dialog.
				doRates						(false);
				MessageBox.Show					(this, "Price has been set for the next 12 months.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// If the product is not yet in the active default rate, it is added there, or to the first
		/// rate name when the default is not found. It is then priced for 12 months at the price
		/// box value, with non-numeric text counting as 0.
		/// </summary>
		private void doRates				(bool pIsNew)
		{
			// pIsNew only changes the text of the wait dialog.
			FennolioWaitDiag			WaitDiag	= pIsNew ? new FennolioWaitDiag("Adding product to rates...", "Saving Rate") : new FennolioWaitDiag("Updating price list...", "Saving Rate");

			decimal				newPrice;
			try
			{
				newPrice						= Convert.ToDecimal(textBoxPrice.Text);
			}
			catch
			{
				newPrice = 0;
			}
			// Kept so that ticking Can be Sold again restores this price.
			mPrice							= newPrice;

            // The link is first checked in the database text of the default rate. Only when it is
            // absent is the cached rate list updated.
            if (SdlCache.RateNames != null && !IsProductLinkedToRate())
            {
                var rateFound = SdlCache.RateNames.FirstOrDefault(r => r.RateNameID == SdlCache.ActiveVenueDefaultRateNameID) ?? SdlCache.RateNames.First();
                if (rateFound != null)
                    if (!rateFound.ProductIDs.Contains(mProduct.ProductID))
                    {
                        rateFound.ProductIDs.Add(mProduct.ProductID);
                        SdlDB.DBServer.SaveRateName(ref rateFound); // Update ProductIDs
                    }
            }
            // The 12-month rate is always written against the active default rate name, even when
            // the product was just added to the first rate name instead.
            SdlDB.DBServer.UpdateProductMonthRate(mProduct.ProductID, -1, SdlCache.ActiveVenueDefaultRateNameID, 12, newPrice);
			WaitDiag.kill					();
		}

		/// <summary>
		/// Matches the product ID as a whole entry of the comma-separated ProductIDs text of the
		/// active default rate.
		/// </summary>
		private bool IsProductLinkedToRate()
		{
			string						SQL		= @"SELECT ProductIDs FROM SdlRateNames WHERE RateNameID=" + SdlCache.ActiveVenueDefaultRateNameID.ToString() + 
												  " AND IsActive=" + SdlDB.SQLBoolean(true);
			// The list and the ID are both wrapped in commas before matching. For "3,17,42" the
			// text becomes ",3,17,42,", so product 17 matches ",17,", while product 4 does not
			// match inside 42.
			return (from DataRow unitRow 
					in SdlDB.GetDataSetTable	(SdlDB.DBServer.GetDataSet1(SQL)).Rows
					select SdlDB.SQLGetString	(unitRow[0])).Any(IDs => ("," + IDs + ",").Contains("," + mProduct.ProductID.ToString() + ","));
		}
		
		private void buttonUpdatePrice_Click		(object sender, EventArgs e)
		{
			// Rebuilds the price from the master's last received price and asks before writing the
			// rate.
			updatePrice						(true, false);
		}

		private void buttonUpdateRate_Click			(object sender, EventArgs e)
		{
			mUpdatePriceButtonClicked		= true;
			// Takes the typed selling incl price as it stands and writes it to the price list
			// without asking.
			updatePrice						(false, true);
		}
		
		/// <summary>
		/// Unticking "Can be Sold" locks the pricing boxes and zeroes the price. Ticking it again
		/// restores the last price sent to the price list, which is 0 until doRates has run.
		/// </summary>
		private void NeverSoldCheckBox_CheckedChanged	(object sender, EventArgs e)
		{
			if (!NeverSoldCheckBox.Checked)
			{
				buttonUpdateRate.Enabled = textBoxPriceExcl.Enabled = textBoxPrice.Enabled = ProfitMarginAmount.Enabled = ProfitMarginTextBox.Enabled	= false;
				// This assignment fires textBoxPrice_TextChanged, so the GP and exclusive boxes
				// are recalculated from 0.00.
				textBoxPrice.Text		 = "0.00";
			}
			else
			{
				buttonUpdateRate.Enabled = textBoxPriceExcl.Enabled = textBoxPrice.Enabled = ProfitMarginAmount.Enabled = ProfitMarginTextBox.Enabled	= true;
				textBoxPrice.Text		 =  mPrice.ToString("0.00");
			}
		}
		
		/// <summary>
		/// The label shows the quantity converted to a larger unit, so 750 ml shows "(0.75 litre)".
		/// Non-numeric text leaves both the label and the cost untouched.
		/// </summary>
		private void SalesQtyTextBox_TextChanged		(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(SalesQtyTextBox.Text))
			{
				// Empty text updates only the label and returns, so the cost and GP% keep their
				// previous values.
				ConverterLabel.Text = mMasterProduct.MeasurementTypeID == (int)MeasurementTypes.Volume ? "(0 litre)" : mMasterProduct.MeasurementTypeID == (int)MeasurementTypes.Weight ? "(0 gram)" : "";
				return;
			}
			else
			{
				try	//Test the input is numeric else leave.
				{
					Convert.ToDecimal(SalesQtyTextBox.Text);
				}
				catch
				{
					return;
				}
			}
			// A unit-measured master shows no conversion text.
			if (mMasterProduct.MeasurementTypeID != (int)MeasurementTypes.Unit)
			{
				string				converterText;
				if (SalesQtyTextBox.Text == "")
					converterText		= "(0" + (UnitLabel.Text == "ml" ? " litre)" : " gram)");
				else if (Convert.ToDecimal(SalesQtyTextBox.Text) < 1000000 || UnitLabel.Text == "ml")
					converterText		= "(" + (Convert.ToDecimal(SalesQtyTextBox.Text) / 1000).ToString() + ((UnitLabel.Text == "ml" ? (Convert.ToDecimal(SalesQtyTextBox.Text) < 2000 ? " litre)" : " litres)") : (Convert.ToDecimal(SalesQtyTextBox.Text) < 2000) ? " gram)" : " grams)"));
				else
					converterText		= "(" + (Convert.ToDecimal(SalesQtyTextBox.Text) / 1000000).ToString() + " kg)";
				ConverterLabel.Text = converterText;
			}
			// While the other price boxes are being updated, a quantity change does not
			// recalculate cost.
			if (!mIgnoreTextChanged)
			{
				// Recomputes the unit cost from the new quantity, then makes sure GP% is not left
				// blank.
				setLastCostPrice			();
				if (string.IsNullOrEmpty(ProfitMarginTextBox.Text))
					ProfitMarginTextBox.Text= "0.00";
			}
		}
		
		private void textBoxPrice_TextChanged		(object sender, EventArgs e)
		{
			// Each price box updates the others. The guard stops those writes from firing their
			// own handlers and looping back. It must be cleared on every path out, including after
			// the catch.
			if (mIgnoreTextChanged) return;
			mIgnoreTextChanged = true;

		    try
            {
                decimal vatRate = 0;
                // A non-taxable product keeps a VAT rate of 0.
                if (mProduct.IsTaxable)
                {
                    // If the category has several tax rows, the last row read wins. A blank
                    // percentage counts as zero.
                    foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID)).Rows)
                    {
                        vatRate = dr[0].ToString().Length > 0
                            ? decimal.Parse(dr[0].ToString())
                            : decimal.Zero;
                    }
                }
                // GP is worked out against mLastCostPrice and not the cost box text. The displayed
                // GP% is capped at 99.99.
                var calculation = SdlCache.CalculateAmountsFromPriceIncl(Convert.ToDecimal(textBoxPrice.Text), mLastCostPrice, vatRate, mProduct.IsTaxable);
                ProfitMarginAmount.Text = calculation.mGpAmount.ToString("0.00");
                ProfitMarginTextBox.Text = calculation.mGpPercentage > (decimal)99.99 ? "99.99" : calculation.mGpPercentage.ToString("0.00");
                textBoxPriceExcl.Text = calculation.mPriceExcl.ToString("0.00");
            }
			catch 
			{
				// Non-numeric selling text zeroes the other three boxes.
				ProfitMarginTextBox.Text		= "0.00";
				ProfitMarginAmount.Text			= "0.00";
				textBoxPriceExcl.Text			= "0.00";
			}
			mIgnoreTextChanged = false;
		}

		/// <summary>
		/// If the value is above 99.99, the text is replaced with "99.99" before the guard is set.
		/// That assignment re-enters this handler, which then recalculates the other boxes from
		/// 99.99.
		/// </summary>
		private void ProfitMarginTextBox_TextChanged(object sender, EventArgs e)
		{
			// Returns at once while another handler is writing, so its writes into this box are
			// not recomputed.
			if (mIgnoreTextChanged) return;
			try
			{
				decimal		gpPercent = decimal.Parse(ProfitMarginTextBox.Text);
				if (gpPercent > (decimal)99.99)
				{
					MessageBox.Show(this, "GP% cannot be more than 99.99!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
					ProfitMarginTextBox.Text = "99.99";
					mIgnoreTextChanged = false;
					return;
				}

				// The guard is set only after the cap check, so the "99.99" write above is able to
				// re-enter this handler.
				mIgnoreTextChanged = true;

				decimal vatRate = 0;
				if (mProduct.IsTaxable)
				{
					foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID)).Rows)
					{
						vatRate				= dr[0].ToString().Length > 0 ? decimal.Parse(dr[0].ToString()) : decimal.Zero;
					}
				}
				// Unlike the other handlers, this one takes the cost from the cost box text. A
				// blank or non-numeric cost lands in the catch and zeroes the prices.
				var calculation = SdlCache.CalculateAmountsFromGpPercent(gpPercent, decimal.Parse(CostPriceTextBox.Text), vatRate, mProduct.IsTaxable);
				ProfitMarginAmount.Text = calculation.mGpAmount.ToString("0.00");
				textBoxPriceExcl.Text = calculation.mPriceExcl.ToString("0.00");
				textBoxPrice.Text = calculation.mPriceIncl.ToString("0.00");
			}
			catch
			{
				ProfitMarginAmount.Text			= "0.00";
				textBoxPriceExcl.Text			= "0.00";
				textBoxPrice.Text				= "0.00";
			}
			// The guard is cleared after both the normal path and the catch.
			mIgnoreTextChanged = false;
		}
		
		private void ProfitMarginAmount_TextChanged	(object sender, EventArgs e)
		{
			// This handler works from the GP amount and mLastCostPrice, and writes back the GP%,
			// incl and excl values.
			if (mIgnoreTextChanged) return;
			mIgnoreTextChanged = true;
			try
			{
				decimal			VATRate = 0;
				if (mProduct.IsTaxable)
				{
					foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID.ToString())).Rows)
						VATRate					= dr[0].ToString().Length > 0 ? decimal.Parse(dr[0].ToString()) : 0;
				}
				var calculation = SdlCache.CalculateAmountsFromGpAmount(decimal.Parse(ProfitMarginAmount.Text), mLastCostPrice, VATRate, mProduct.IsTaxable);
				// No 99.99 cap is applied here, unlike in the selling incl handler.
				ProfitMarginTextBox.Text = calculation.mGpPercentage.ToString("0.00");
				textBoxPrice.Text = calculation.mPriceIncl.ToString("0.00");
				textBoxPriceExcl.Text = calculation.mPriceExcl.ToString("0.00");
			}
			catch
			{
				ProfitMarginTextBox.Text		= "0.00";
				textBoxPriceExcl.Text			= "0.00";
				textBoxPrice.Text				= "0.00";
			}
			mIgnoreTextChanged = false;
		}

		private void textBoxPriceExcl_TextChanged		(object sender, EventArgs e)
		{
			// This handler works from the exclusive price and mLastCostPrice.
			if (mIgnoreTextChanged) return;
			mIgnoreTextChanged = true;

			try
			{
				decimal				vatRate			= 0M,
									prsPrice		= 0M,
									gpAmount		= 0M,
									prInclPrice		= 0M;
				if (mProduct.IsTaxable)
				{
					foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID)).Rows)
					{
						vatRate			= dr[0].ToString().Length > 0 ? decimal.Parse(dr[0].ToString()) : 0;
					}
				}
				// A blank or non-numeric exclusive price lands in the catch and zeroes the other
				// three boxes.
				var calculation			= SdlCache.CalculateAmountsFromPriceExcl(decimal.Parse(textBoxPriceExcl.Text), mLastCostPrice, vatRate, mProduct.IsTaxable);
				prInclPrice				= calculation.mPriceIncl;
				gpAmount				= calculation.mGpAmount;
				prsPrice				= calculation.mGpPercentage;
				textBoxPrice.Text		= prInclPrice.ToString("0.00");
				ProfitMarginAmount.Text = gpAmount.ToString("0.00");
				ProfitMarginTextBox.Text = prsPrice.ToString("0.00");
			}
			catch
			{
				ProfitMarginTextBox.Text		= "0.00";
				ProfitMarginAmount.Text			= "0.00";
				textBoxPrice.Text				= "0.00";
			}
			mIgnoreTextChanged = false;
		}

		/// <summary>
		/// Only for an unsaved product does the description follow the name as it is typed.
		/// </summary>
		private void NameTextBox_TextChanged(object sender, EventArgs e)
		{
			// A saved product keeps its description when it is renamed.
			if (mProduct.ProductID <= 0)
				DescTextBox.Text = NameTextBox.Text;
		}

		/// <summary>
		/// The Leave handlers put "0.00" into a box left empty, so later parsing does not see blank
		/// text.
		/// </summary>
		private void ProfitMarginTextBox_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(ProfitMarginTextBox.Text))
				ProfitMarginTextBox.Text = "0.00";
		}

		private void textBoxPrice_Leave(object sender, EventArgs e)
		{
			// The "0.00" write fires the box's TextChanged handler, so leaving an empty price box
			// recalculates GP from a price of zero.
			if (string.IsNullOrEmpty(textBoxPrice.Text))
				textBoxPrice.Text = "0.00";
		}

		private void ProfitMarginAmount_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(ProfitMarginAmount.Text))
				ProfitMarginAmount.Text = "0.00";
		}

		private void textBoxPriceExcl_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(textBoxPriceExcl.Text))
				textBoxPriceExcl.Text = "0.00";
		}

		/// <summary>
		/// Zeroing the inclusive price triggers its handler, which zeroes GP% and GP amount and
		/// recalculates the exclusive price.
		/// </summary>
		private void buttonResetCalculations_Click(object sender, EventArgs e)
		{
			textBoxPrice.Text = "0.00";
		}

		/// <summary>
		/// A product used in any current recipe cannot be deactivated. The box is ticked again and
		/// then locked for the rest of the dialog.
		/// </summary>
		private void IsActiveCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!IsActiveCheckBox.Checked)
			{
				// Ticking the box again does nothing here. Only an untick is checked.
				if (mIgnoreDeleteCheckChanged) return;
				// Loads the recipes that contain this product as of now.
				List<SdhProduct> recipeProducts = SdlDB.DBServer.LoadRecipeProductsContainingProduct(mProduct.ProductID, DateTime.Now);
				if (recipeProducts != null && recipeProducts.Count > 0)
				{
					// This stays set afterwards, so later unticks skip the recipe check.
					mIgnoreDeleteCheckChanged	= true;
					// Setting Checked re-enters this handler, but with the box now ticked the
					// outer test skips it. The product's IsActive is set back to true as well.
					IsActiveCheckBox.Checked	= mProduct.IsActive = true;
					var message					= "Product is active on Recipe/s\n";
					foreach (var recipeProduct in recipeProducts)
					{
						message += "\n" + (recipeProduct.Name);
					}
					message    += "\n\nPlease remove it from Recipe/s before making it inactive.";
					MessageBox.Show(this, message, @"Can not Deactivate Product", MessageBoxButtons.OK, MessageBoxIcon.Information);
					// The box is locked, so the product cannot be deactivated again in this
					// dialog.
					IsActiveCheckBox.Enabled	= false;
				}

			}

		}

	    protected override void Dispose			(bool disposing)
		{
			// Disposes the container only when disposing from code, then lets the base form
			// release its own resources.
			if (disposing && (components != null))
				components.Dispose					();
			base.Dispose						(disposing);
            
		}

		/// <summary>
		/// Places every control directly on the form at a fixed 324 by 440 size and attaches the
		/// event handlers. The ticked defaults for Is Active and Can be Sold are set before their
		/// CheckedChanged handlers are attached, so neither handler runs here while mProduct is
		/// still unset.
		/// </summary>
		private void InitializeComponent()
		{
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.CodeLabel = new System.Windows.Forms.Label();
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.DescTextBox = new System.Windows.Forms.TextBox();
            this.ProfitMarginLabel = new System.Windows.Forms.Label();
            this.ProfitMarginTextBox = new System.Windows.Forms.TextBox();
            this.TypeLabel = new System.Windows.Forms.Label();
            this.TypeTextBox = new System.Windows.Forms.TextBox();
            this.IsActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.SubCategoryLabel = new System.Windows.Forms.Label();
            this.SubCategoryComboBox = new System.Windows.Forms.ComboBox();
            this.SaveCloseButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.MasterLabel = new System.Windows.Forms.Label();
            this.MasterTextBox = new System.Windows.Forms.TextBox();
            this.ChooseButton = new System.Windows.Forms.Button();
            this.SalesQtyLabel = new System.Windows.Forms.Label();
            this.SalesQtyTextBox = new System.Windows.Forms.TextBox();
            this.UnitLabel = new System.Windows.Forms.Label();
            this.NeverSoldCheckBox = new System.Windows.Forms.CheckBox();
            this.NeverIssuedCheckBox = new System.Windows.Forms.CheckBox();
            this.ChangeCategoryButton = new System.Windows.Forms.Button();
            this.textBoxPrice = new System.Windows.Forms.TextBox();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.buttonUpdateRate = new System.Windows.Forms.Button();
            this.ConverterLabel = new System.Windows.Forms.Label();
            this.textBoxBarCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.EmployeeLabel = new System.Windows.Forms.Label();
            this.MealCategoryComboBox = new System.Windows.Forms.ComboBox();
            this.textBoxPriceExcl = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.CostPriceTextBox = new System.Windows.Forms.TextBox();
            this.CostLabel = new System.Windows.Forms.Label();
            this.ProfitMarginAmount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonResetCalculations = new System.Windows.Forms.Button();
            this.CanBeSoldAsDoubleCbx = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // NameTextBox
            // 
            this.NameTextBox.Location = new System.Drawing.Point(100, 83);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new System.Drawing.Size(122, 20);
            this.NameTextBox.TabIndex = 1;
            this.NameTextBox.TextChanged += new System.EventHandler(this.NameTextBox_TextChanged);
            // 
            // CodeLabel
            // 
            this.CodeLabel.Location = new System.Drawing.Point(11, 82);
            this.CodeLabel.Name = "CodeLabel";
            this.CodeLabel.Size = new System.Drawing.Size(83, 20);
            this.CodeLabel.TabIndex = 3;
            this.CodeLabel.Text = "Code :";
            this.CodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.Location = new System.Drawing.Point(11, 108);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(83, 20);
            this.DescriptionLabel.TabIndex = 5;
            this.DescriptionLabel.Text = "Description :";
            this.DescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DescTextBox
            // 
            this.DescTextBox.Location = new System.Drawing.Point(100, 109);
            this.DescTextBox.Name = "DescTextBox";
            this.DescTextBox.Size = new System.Drawing.Size(198, 20);
            this.DescTextBox.TabIndex = 4;
            // 
            // ProfitMarginLabel
            // 
            this.ProfitMarginLabel.Location = new System.Drawing.Point(176, 261);
            this.ProfitMarginLabel.Name = "ProfitMarginLabel";
            this.ProfitMarginLabel.Size = new System.Drawing.Size(51, 20);
            this.ProfitMarginLabel.TabIndex = 7;
            this.ProfitMarginLabel.Text = "GP (%) :";
            this.ProfitMarginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ProfitMarginTextBox
            // 
            this.ProfitMarginTextBox.Location = new System.Drawing.Point(229, 262);
            this.ProfitMarginTextBox.Name = "ProfitMarginTextBox";
            this.ProfitMarginTextBox.Size = new System.Drawing.Size(69, 20);
            this.ProfitMarginTextBox.TabIndex = 6;
            this.ProfitMarginTextBox.TextChanged += new System.EventHandler(this.ProfitMarginTextBox_TextChanged);
            this.ProfitMarginTextBox.Leave += new System.EventHandler(this.ProfitMarginTextBox_Leave);
            // 
            // TypeLabel
            // 
            this.TypeLabel.Location = new System.Drawing.Point(11, 134);
            this.TypeLabel.Name = "TypeLabel";
            this.TypeLabel.Size = new System.Drawing.Size(83, 20);
            this.TypeLabel.TabIndex = 9;
            this.TypeLabel.Text = "Category :";
            this.TypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TypeTextBox
            // 
            this.TypeTextBox.Location = new System.Drawing.Point(100, 135);
            this.TypeTextBox.Name = "TypeTextBox";
            this.TypeTextBox.ReadOnly = true;
            this.TypeTextBox.Size = new System.Drawing.Size(122, 20);
            this.TypeTextBox.TabIndex = 8;
            // 
            // IsActiveCheckBox
            // 
            this.IsActiveCheckBox.Checked = true;
            this.IsActiveCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.IsActiveCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.IsActiveCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.IsActiveCheckBox.Location = new System.Drawing.Point(17, 9);
            this.IsActiveCheckBox.Name = "IsActiveCheckBox";
            this.IsActiveCheckBox.Size = new System.Drawing.Size(77, 20);
            this.IsActiveCheckBox.TabIndex = 96;
            this.IsActiveCheckBox.Text = "Is Active";
            this.IsActiveCheckBox.CheckedChanged += new System.EventHandler(this.IsActiveCheckBox_CheckedChanged);
            // 
            // SubCategoryLabel
            // 
            this.SubCategoryLabel.BackColor = System.Drawing.Color.Transparent;
            this.SubCategoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.SubCategoryLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SubCategoryLabel.Location = new System.Drawing.Point(11, 160);
            this.SubCategoryLabel.Name = "SubCategoryLabel";
            this.SubCategoryLabel.Size = new System.Drawing.Size(83, 20);
            this.SubCategoryLabel.TabIndex = 98;
            this.SubCategoryLabel.Text = "Sub Category :";
            this.SubCategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SubCategoryComboBox
            // 
            this.SubCategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCategoryComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.SubCategoryComboBox.ItemHeight = 13;
            this.SubCategoryComboBox.Location = new System.Drawing.Point(100, 161);
            this.SubCategoryComboBox.Name = "SubCategoryComboBox";
            this.SubCategoryComboBox.Size = new System.Drawing.Size(198, 21);
            this.SubCategoryComboBox.TabIndex = 97;
            // 
            // SaveCloseButton
            // 
            this.SaveCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SaveCloseButton.Location = new System.Drawing.Point(132, 370);
            this.SaveCloseButton.Name = "SaveCloseButton";
            this.SaveCloseButton.Size = new System.Drawing.Size(85, 25);
            this.SaveCloseButton.TabIndex = 99;
            this.SaveCloseButton.Text = "Save && Close";
            this.SaveCloseButton.UseVisualStyleBackColor = true;
            this.SaveCloseButton.Click += new System.EventHandler(this.SaveCloseButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(223, 370);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 25);
            this.CloseButton.TabIndex = 101;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // MasterLabel
            // 
            this.MasterLabel.Location = new System.Drawing.Point(-2, 56);
            this.MasterLabel.Name = "MasterLabel";
            this.MasterLabel.Size = new System.Drawing.Size(96, 20);
            this.MasterLabel.TabIndex = 103;
            this.MasterLabel.Text = "Master Product :";
            this.MasterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // MasterTextBox
            // 
            this.MasterTextBox.Enabled = false;
            this.MasterTextBox.Location = new System.Drawing.Point(100, 57);
            this.MasterTextBox.Name = "MasterTextBox";
            this.MasterTextBox.Size = new System.Drawing.Size(198, 20);
            this.MasterTextBox.TabIndex = 102;
            // 
            // ChooseButton
            // 
            this.ChooseButton.Location = new System.Drawing.Point(223, 83);
            this.ChooseButton.Name = "ChooseButton";
            this.ChooseButton.Size = new System.Drawing.Size(75, 20);
            this.ChooseButton.TabIndex = 104;
            this.ChooseButton.Text = "Choose";
            this.ChooseButton.UseVisualStyleBackColor = true;
            this.ChooseButton.Click += new System.EventHandler(this.ChooseButton_Click);
            // 
            // SalesQtyLabel
            // 
            this.SalesQtyLabel.Location = new System.Drawing.Point(32, 235);
            this.SalesQtyLabel.Name = "SalesQtyLabel";
            this.SalesQtyLabel.Size = new System.Drawing.Size(62, 20);
            this.SalesQtyLabel.TabIndex = 106;
            this.SalesQtyLabel.Text = "Quantity :";
            this.SalesQtyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SalesQtyTextBox
            // 
            this.SalesQtyTextBox.Location = new System.Drawing.Point(100, 237);
            this.SalesQtyTextBox.Name = "SalesQtyTextBox";
            this.SalesQtyTextBox.Size = new System.Drawing.Size(117, 20);
            this.SalesQtyTextBox.TabIndex = 105;
            this.SalesQtyTextBox.TextChanged += new System.EventHandler(this.SalesQtyTextBox_TextChanged);
            // 
            // UnitLabel
            // 
            this.UnitLabel.Location = new System.Drawing.Point(216, 236);
            this.UnitLabel.Name = "UnitLabel";
            this.UnitLabel.Size = new System.Drawing.Size(22, 20);
            this.UnitLabel.TabIndex = 107;
            this.UnitLabel.Text = "ml";
            this.UnitLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // NeverSoldCheckBox
            // 
            this.NeverSoldCheckBox.AutoSize = true;
            this.NeverSoldCheckBox.Checked = true;
            this.NeverSoldCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.NeverSoldCheckBox.Location = new System.Drawing.Point(100, 11);
            this.NeverSoldCheckBox.Name = "NeverSoldCheckBox";
            this.NeverSoldCheckBox.Size = new System.Drawing.Size(84, 17);
            this.NeverSoldCheckBox.TabIndex = 108;
            this.NeverSoldCheckBox.Text = "Can be Sold";
            this.NeverSoldCheckBox.UseVisualStyleBackColor = true;
            this.NeverSoldCheckBox.CheckedChanged += new System.EventHandler(this.NeverSoldCheckBox_CheckedChanged);
            // 
            // NeverIssuedCheckBox
            // 
            this.NeverIssuedCheckBox.AutoSize = true;
            this.NeverIssuedCheckBox.Checked = true;
            this.NeverIssuedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.NeverIssuedCheckBox.Location = new System.Drawing.Point(190, 11);
            this.NeverIssuedCheckBox.Name = "NeverIssuedCheckBox";
            this.NeverIssuedCheckBox.Size = new System.Drawing.Size(94, 17);
            this.NeverIssuedCheckBox.TabIndex = 109;
            this.NeverIssuedCheckBox.Text = "Can be Issued";
            this.NeverIssuedCheckBox.UseVisualStyleBackColor = true;
            // 
            // ChangeCategoryButton
            // 
            this.ChangeCategoryButton.Location = new System.Drawing.Point(223, 135);
            this.ChangeCategoryButton.Name = "ChangeCategoryButton";
            this.ChangeCategoryButton.Size = new System.Drawing.Size(75, 20);
            this.ChangeCategoryButton.TabIndex = 110;
            this.ChangeCategoryButton.Text = "Choose";
            this.ChangeCategoryButton.UseVisualStyleBackColor = true;
            this.ChangeCategoryButton.Click += new System.EventHandler(this.ChangeCategoryButton_Click);
            // 
            // textBoxPrice
            // 
            this.textBoxPrice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxPrice.Location = new System.Drawing.Point(101, 289);
            this.textBoxPrice.Name = "textBoxPrice";
            this.textBoxPrice.Size = new System.Drawing.Size(69, 20);
            this.textBoxPrice.TabIndex = 111;
            this.textBoxPrice.TextChanged += new System.EventHandler(this.textBoxPrice_TextChanged);
            this.textBoxPrice.Leave += new System.EventHandler(this.textBoxPrice_Leave);
            // 
            // PriceLabel
            // 
            this.PriceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PriceLabel.Location = new System.Drawing.Point(24, 288);
            this.PriceLabel.Name = "PriceLabel";
            this.PriceLabel.Size = new System.Drawing.Size(71, 20);
            this.PriceLabel.TabIndex = 112;
            this.PriceLabel.Text = "Selling Incl :";
            this.PriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonUpdateRate
            // 
            this.buttonUpdateRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonUpdateRate.Location = new System.Drawing.Point(219, 315);
            this.buttonUpdateRate.Name = "buttonUpdateRate";
            this.buttonUpdateRate.Size = new System.Drawing.Size(79, 45);
            this.buttonUpdateRate.TabIndex = 114;
            this.buttonUpdateRate.Text = "Update Rates";
            this.buttonUpdateRate.UseVisualStyleBackColor = true;
            this.buttonUpdateRate.Click += new System.EventHandler(this.buttonUpdateRate_Click);
            // 
            // ConverterLabel
            // 
            this.ConverterLabel.AutoSize = true;
            this.ConverterLabel.Location = new System.Drawing.Point(233, 240);
            this.ConverterLabel.Name = "ConverterLabel";
            this.ConverterLabel.Size = new System.Drawing.Size(43, 13);
            this.ConverterLabel.TabIndex = 117;
            this.ConverterLabel.Text = "( x litre )";
            this.ConverterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxBarCode
            // 
            this.textBoxBarCode.Location = new System.Drawing.Point(100, 211);
            this.textBoxBarCode.Name = "textBoxBarCode";
            this.textBoxBarCode.Size = new System.Drawing.Size(117, 20);
            this.textBoxBarCode.TabIndex = 152;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(41, 214);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 151;
            this.label1.Text = "Barcode :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EmployeeLabel
            // 
            this.EmployeeLabel.BackColor = System.Drawing.Color.Transparent;
            this.EmployeeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.EmployeeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EmployeeLabel.Location = new System.Drawing.Point(9, 185);
            this.EmployeeLabel.Name = "EmployeeLabel";
            this.EmployeeLabel.Size = new System.Drawing.Size(85, 21);
            this.EmployeeLabel.TabIndex = 154;
            this.EmployeeLabel.Text = "Meal Category : ";
            this.EmployeeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // MealCategoryComboBox
            // 
            this.MealCategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MealCategoryComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.MealCategoryComboBox.ItemHeight = 13;
            this.MealCategoryComboBox.Location = new System.Drawing.Point(100, 186);
            this.MealCategoryComboBox.Name = "MealCategoryComboBox";
            this.MealCategoryComboBox.Size = new System.Drawing.Size(198, 21);
            this.MealCategoryComboBox.TabIndex = 153;
            // 
            // textBoxPriceExcl
            // 
            this.textBoxPriceExcl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxPriceExcl.Location = new System.Drawing.Point(101, 315);
            this.textBoxPriceExcl.Name = "textBoxPriceExcl";
            this.textBoxPriceExcl.Size = new System.Drawing.Size(69, 20);
            this.textBoxPriceExcl.TabIndex = 156;
            this.textBoxPriceExcl.TextChanged += new System.EventHandler(this.textBoxPriceExcl_TextChanged);
            this.textBoxPriceExcl.Leave += new System.EventHandler(this.textBoxPriceExcl_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(28, 318);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 13);
            this.label3.TabIndex = 157;
            this.label3.Text = "Selling Excl :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // CostPriceTextBox
            // 
            this.CostPriceTextBox.Enabled = false;
            this.CostPriceTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CostPriceTextBox.Location = new System.Drawing.Point(101, 263);
            this.CostPriceTextBox.MaxLength = 7;
            this.CostPriceTextBox.Name = "CostPriceTextBox";
            this.CostPriceTextBox.ReadOnly = true;
            this.CostPriceTextBox.Size = new System.Drawing.Size(69, 20);
            this.CostPriceTextBox.TabIndex = 159;
            this.CostPriceTextBox.Text = "0.00";
            // 
            // CostLabel
            // 
            this.CostLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CostLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CostLabel.Location = new System.Drawing.Point(-1, 261);
            this.CostLabel.Name = "CostLabel";
            this.CostLabel.Size = new System.Drawing.Size(96, 20);
            this.CostLabel.TabIndex = 158;
            this.CostLabel.Text = "Cost Price (Excl) :";
            this.CostLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ProfitMarginAmount
            // 
            this.ProfitMarginAmount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ProfitMarginAmount.Location = new System.Drawing.Point(229, 288);
            this.ProfitMarginAmount.MaxLength = 7;
            this.ProfitMarginAmount.Name = "ProfitMarginAmount";
            this.ProfitMarginAmount.Size = new System.Drawing.Size(69, 20);
            this.ProfitMarginAmount.TabIndex = 160;
            this.ProfitMarginAmount.TextChanged += new System.EventHandler(this.ProfitMarginAmount_TextChanged);
            this.ProfitMarginAmount.Leave += new System.EventHandler(this.ProfitMarginAmount_Leave);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(187, 287);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 20);
            this.label2.TabIndex = 161;
            this.label2.Text = "GP :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonResetCalculations
            // 
            this.buttonResetCalculations.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.buttonResetCalculations.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonResetCalculations.Location = new System.Drawing.Point(100, 341);
            this.buttonResetCalculations.Name = "buttonResetCalculations";
            this.buttonResetCalculations.Size = new System.Drawing.Size(70, 23);
            this.buttonResetCalculations.TabIndex = 162;
            this.buttonResetCalculations.Text = "Reset";
            this.buttonResetCalculations.Click += new System.EventHandler(this.buttonResetCalculations_Click);
            // 
            // CanBeSoldAsDoubleCbx
            // 
            this.CanBeSoldAsDoubleCbx.AutoSize = true;
            this.CanBeSoldAsDoubleCbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CanBeSoldAsDoubleCbx.ForeColor = System.Drawing.Color.Black;
            this.CanBeSoldAsDoubleCbx.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CanBeSoldAsDoubleCbx.Location = new System.Drawing.Point(17, 34);
            this.CanBeSoldAsDoubleCbx.Name = "CanBeSoldAsDoubleCbx";
            this.CanBeSoldAsDoubleCbx.Size = new System.Drawing.Size(142, 17);
            this.CanBeSoldAsDoubleCbx.TabIndex = 163;
            this.CanBeSoldAsDoubleCbx.Text = "Can be sold as a Double";
            // 
            // SmallUnitProducts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(314, 407);
            this.Controls.Add(this.CanBeSoldAsDoubleCbx);
            this.Controls.Add(this.buttonResetCalculations);
            this.Controls.Add(this.ProfitMarginAmount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CostPriceTextBox);
            this.Controls.Add(this.CostLabel);
            this.Controls.Add(this.textBoxPriceExcl);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonUpdateRate);
            this.Controls.Add(this.textBoxPrice);
            this.Controls.Add(this.PriceLabel);
            this.Controls.Add(this.EmployeeLabel);
            this.Controls.Add(this.MealCategoryComboBox);
            this.Controls.Add(this.textBoxBarCode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ConverterLabel);
            this.Controls.Add(this.ChangeCategoryButton);
            this.Controls.Add(this.NeverIssuedCheckBox);
            this.Controls.Add(this.NeverSoldCheckBox);
            this.Controls.Add(this.SalesQtyTextBox);
            this.Controls.Add(this.UnitLabel);
            this.Controls.Add(this.SalesQtyLabel);
            this.Controls.Add(this.ChooseButton);
            this.Controls.Add(this.MasterLabel);
            this.Controls.Add(this.MasterTextBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SaveCloseButton);
            this.Controls.Add(this.SubCategoryLabel);
            this.Controls.Add(this.SubCategoryComboBox);
            this.Controls.Add(this.IsActiveCheckBox);
            this.Controls.Add(this.TypeLabel);
            this.Controls.Add(this.TypeTextBox);
            this.Controls.Add(this.ProfitMarginLabel);
            this.Controls.Add(this.ProfitMarginTextBox);
            this.Controls.Add(this.DescriptionLabel);
            this.Controls.Add(this.DescTextBox);
            this.Controls.Add(this.CodeLabel);
            this.Controls.Add(this.NameTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(324, 440);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(324, 440);
            this.Name = "SmallUnitProducts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Smaller Unit Product";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
