/*
 * Shows a costing grid for a set of recipes and writes edited selling prices back to products and
 * month rates. The constructor receives tree nodes whose Tag holds a RecipeStruct, and loadRecipes
 * turns each one into a grid row. Each row holds cost, markup, GP % and the selling prices, plus
 * hidden ID, type and taxable cells; the price comes from the default rate's month rate for today
 * and the tax from the product type. Editing the markup, GP or selling price cell runs recalc,
 * which derives the other two and the excl. price through the SdlCache calculation helpers. The
 * Update Rate Table button saves each row to its product, links the product to the default rate
 * where needed and writes the price into six months of month rates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class SuhRecipesCosting : FormTemplate
    {
        #region Declarations

        /// <summary>
        /// Nodes passed to the constructor; each node's Tag is cast to RecipeStruct, so every node
        /// must carry one.
        /// </summary>
        private TreeNodeCollection mRecipeList;
        /// <summary>
        /// Product of the grid row being saved. UpdateRateTableButton_Click sets it before calling
        /// IsProductLinkedToRate, which reads its ProductID, so that order must hold.
        /// </summary>
        private SdhProduct mProduct;
        /// <summary>
        /// While true, recalc returns at once. Cases 3 and 5 of recalc set it during their cell
        /// writes and clear it on both the success path and the error path.
        /// </summary>
        private bool mIgnore;
        /// <summary>
        /// Read only by SaveRecipeCostToMonthRate, which does nothing while this is null or holds
        /// no rate values.
        /// </summary>
        private SdhMonthRates mMonthRates;

        #endregion


        public SuhRecipesCosting(TreeNodeCollection pRecipesList)
        {
            // The grid and its columns are created here, so this must run before loadRecipes fills
            // rows and before applyGridStyles colours columns.
            InitializeComponent();
            //

            mRecipeList = pRecipesList;
            loadRecipes();
            applyGridStyles();
        }

        #region Data methods

        /// <summary>
        /// Adds one grid row per recipe node and sorts the rows by name at the end. Each row
        /// combines three sources: the summed ingredient cost, today's selling price from the
        /// current month's default-rate row, and the tax percentage of the product type.
        /// </summary>
        private void loadRecipes()
        {
            decimal qty = 0;
            decimal selPrice = 0;
            decimal selPriceExcl = 0;
            decimal taxRate = 0;
            string taxable = "";
            int taxTypeId = 0;
            foreach (TreeNode node in mRecipeList)
            {
                RecipeStruct recipe = (RecipeStruct)node.Tag;
                // The cost uses the ingredient prices as stored in the recipe, without reading
                // current database prices.
                decimal totalCost = calculateTotalPrice(recipe);
                // TOP 1 limits the result to one row: the active row of the venue's default rate
                // name for this product in the current month and year. With no such row the loop
                // below doesn't run, so the selling price stays 0 and taxable stays empty.
                string cmd = "SELECT TOP 1  sdm.RateType, sdm.Adultpp, sdm.Unit, sdp.IsTaxable "
                        + " FROM SdMonthRates sdm "
                        + " LEFT JOIN SdlProducts sdp ON sdm.ProductID = sdp.ProductID  "
                        + " WHERE sdm.ProductID=" + recipe.RecipeID +
                        " AND sdm.MonthVal=" + DateTime.Now.Month.ToString() +
                        " AND sdm.YearVal=" + DateTime.Now.Year.ToString() +
                        " AND sdm.RateNameID=" + SdlCache.ActiveVenueDefaultRateNameID.ToString() + 
                        " AND sdm.IsActive=" + SdlDB.SQLBoolean(true);
                DataTable rateTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(cmd));
                //
                int ratetype = 0;
                string[] adultsRate = null;
                // These are reset for each recipe so that a recipe with no rate row doesn't
                // inherit the previous recipe's price or taxable flag.
                taxable = "";
                selPrice = 0;
                foreach (DataRow row in rateTable.Rows)
                {
                    // RateType 1 reads the comma-separated Adultpp list and 0 reads Unit. Any
                    // other type leaves adultsRate null and the selling price at 0.
                    ratetype = SdlDB.SQLGetId(row[0]);
                    if (ratetype == 1)
                        adultsRate = SdlDB.SQLGetString(row[1]).Split(Convert.ToChar(","));
                    else if (ratetype == 0)
                        adultsRate = SdlDB.SQLGetString(row[2]).Split(Convert.ToChar(","));
                    // Upper-cased so that the later comparison with "TRUE" matches however the
                    // stored flag text is cased.
                    taxable = SdlDB.SQLGetString(row[3]).ToString().ToUpper();
                    // The list holds one price per day of the month and is indexed by today's day.
                    // For example, on the 3rd the third entry, index 2, is used.
                    if (adultsRate != null)
                        selPrice = Convert.ToDecimal(adultsRate[DateTime.Now.Day - 1]);
                }
                RecipesDataGrid.Rows.Add();
                // Rows.Count - 1 addresses the row just added, because the grid doesn't allow
                // user-added rows.
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrRecipeProduct"].Value = recipe.Name;
                // The currency symbol goes into the format as a literal prefix, so the cell is
                // text such as "$ 12.50". recalc strips the symbol again before parsing.
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrCostPrice"].Value = totalCost.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00");
                // The hidden type and ID cells are what recalc later reads to find the tax and the
                // product.
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrRecipeProductTypeId"].Value = recipe.ProductTypeID;
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrRecipeProductId"].Value = recipe.RecipeID.ToString();                
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrSellingPrice"].Value = selPrice.ToString("0.00");
                // Below, markup % is (selling / cost − 1) × 100; for example, 15.00 over 10.00
                // gives 50.00, and the cell stays 0 when either value is zero. qty then holds the
                // selling price read back from its own cell.
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrTaxable"].Value = taxable;
                //if product price is manual (not calculated from recipe cost)
                if (selPrice > 0 && totalCost > 0)
                    RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrProfitMarginPercent"].Value =
                    (((selPrice / totalCost) - 1) * 100).ToString("0.00");
                else
                    RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrProfitMarginPercent"].Value = "0";
                //
                qty = 0;
                //
                qty = decimal.Parse((RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrSellingPrice"].Value.ToString().Length > 0 ?
                    RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrSellingPrice"].Value.ToString() : "0").Trim());
                // get product tax type
                taxTypeId = int.Parse(RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrRecipeProductTypeId"].Value.ToString());
                //
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(
                    "SELECT Percentage FROM SdlTaxes sdt " +
                    "INNER JOIN SxProductTypeTax sxt " +
                    "ON sdt.TaxID = sxt.TaxID " +
                    "WHERE sxt.ProductTypeID = " + taxTypeId.ToString()));
                // taxRate restarts at 0 for each recipe. With several tax rows for the type, the
                // last row read wins; with none, the rate is 0.
                taxRate = 0;
                foreach (DataRow row in dt.Rows)
                    taxRate = (row[0].ToString().Length > 0 ? decimal.Parse(row[0].ToString()) : 0);

                //compute calculation
                SdlCache.CalculationType ct = SdlCache.CalculateAmountsFromPriceIncl(qty, totalCost, taxRate, true);
                
                // The excl. price is shown only for taxable products that have a price. The
                // calculation takes the incl. price, cost and tax, and its GP % fills the GP cell
                // below.
                if (qty > 0 && taxable == "TRUE")
                    selPriceExcl = ct.mPriceExcl;
                else
                    selPriceExcl = 0;
                //

                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrSellingPriceExcl"].Value = selPriceExcl.ToString("0.00");
                // GP shows 0.00 whenever the cost or the selling price is zero, and the calculated
                // value is not used in that case.
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrProfit"].Value = (totalCost == 0 || selPrice == 0 ?
                    "0.00" : ct.mGpPercentage.ToString("0.00"));
                // recalc reads the recipe kept in the row Tag when it recomputes the cost for a GP
                // edit and when it restores a bad selling price.
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Tag = recipe;
                // This hidden cell keeps the unformatted cost next to the formatted one.
                RecipesDataGrid.Rows[RecipesDataGrid.Rows.Count - 1].Cells["hdrRecipeCostPrice"].Value =
                totalCost.ToString();
            }

            // Rows end up in ascending product-name order, which is also the order the save loop
            // walks them.
            RecipesDataGrid.Sort(hdrRecipeProduct, System.ComponentModel.ListSortDirection.Ascending);
        }

        /// <summary>
        /// Rounds each ingredient's CostPrice × Units to two decimals through a "0.00" string
        /// before adding it, then rounds the total the same way. For example, 1.234 × 3 = 3.702
        /// adds 3.70. A recipe with no ingredients costs 0. No database prices are read.
        /// </summary>
        private decimal calculateTotalPrice(RecipeStruct pRecipe)
        {
            decimal totalCost = 0;
            if (pRecipe.Products.Count > 0)
            {
                foreach (RecipeProductDetails product in pRecipe.Products)
                    totalCost += Convert.ToDecimal((product.CostPrice * product.Units).ToString("0.00"));
            }
            return Convert.ToDecimal(totalCost.ToString("0.00"));
        }

        /// <summary>
        /// Recomputes the cost from each ingredient's current database cost price, looked up with
        /// the ingredient's Qty and multiplied by its Units. Only the final total is rounded to two
        /// decimals. It can open one Yes/No box per ingredient.
        /// </summary>
        private decimal calculateRecipeCostPrice(RecipeStruct pRecipe)
        {
            decimal totalCost = 0, costPrice = 0;

            foreach (RecipeProductDetails product in pRecipe.Products)
            {
                RecipeProductDetails tempRecipe = product;
                // p supplies the name for the prompt and is the product passed to the cost lookup.
                SdhProduct p = SdlCache.GetProduct(tempRecipe.ProductId);
                decimal qty = tempRecipe.Qty;
                costPrice = SdlDB.DBServer.GetProductCurrentCostPrice(p, qty, -1);

                // Prices are compared at two decimals, and only a lower current price asks the
                // user. For example, stored 2.50 and current 2.40 prompts, while a rise to 2.60 or
                // an equal price is taken silently. Answering No keeps the stored price in the
                // total.
                if (Math.Round(costPrice, 2) < Math.Round(tempRecipe.CostPrice, 2))
                {
                    if ((MessageBox.Show(this, "The price for " + p.Name +
                        " is lower than the current one. Do you wish to apply the new price ?",
                        "Semper", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes))
                    {
                        // Both accepting paths write the current price into tempRecipe.CostPrice.
                        tempRecipe.CostPrice = costPrice;
                        totalCost += (costPrice * tempRecipe.Units);
                    }
                    else
                    {
                        totalCost += (tempRecipe.CostPrice * tempRecipe.Units);
                    }
                }
                else
                {
                    tempRecipe.CostPrice = costPrice;
                    totalCost += (costPrice * tempRecipe.Units);
                }
            }

            return Convert.ToDecimal(totalCost.ToString("0.00"));
        }
        
        #endregion

        #region Widget Methods

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Saves each row that has GP and selling price cells. It links the product to the default
        /// rate when needed, stores GP and price on the product, updates the recipe cost and
        /// rewrites the month rates. rc counts rows skipped because no default rate was found.
        /// </summary>
        private void UpdateRateTableButton_Click(object sender, EventArgs e)
        {
            int pid = -1;
            int rc = 0;
            // The wait dialog stays up for the whole loop and is closed only after the rate names
            // are reloaded.
            FennolioWaitDiag wd = new FennolioWaitDiag("Saving Recipe Costing...", "Recipe");
            //
            for (int i = 0; i < RecipesDataGrid.Rows.Count; i++)
            {
                // Shows progress, for example "Saving Recipe 2 from 5 Recipes...".
                wd.changeLabel("Saving Recipe " + (i + 1).ToString() + " from " + RecipesDataGrid.Rows.Count.ToString() + " Recipes...");

                if (RecipesDataGrid.Rows[i].Cells["hdrProfit"].Value != null
                    && RecipesDataGrid.Rows[i].Cells["hdrSellingPrice"].Value != null)
                {
                    // The product is found by the displayed recipe name, not by the hidden ID
                    // cell.
                    pid = SdlCache.GetProductID(RecipesDataGrid.Rows[i].Cells["hdrRecipeProduct"].Value.ToString());
                    // mProduct must be set here because IsProductLinkedToRate reads it.
                    mProduct = SdlCache.GetProduct(pid);

                    //if product is not linked to current rate
                    if (!IsProductLinkedToRate())
                    {
                        //add product to rate
                        SdhRateName rate = SdlDB.DBServer.LoadRateName();

                        //
                        foreach(SdhRateName r in SdlCache.RateNames.Where((rname)=> rname.RateNameID == SdlCache.ActiveVenueDefaultRateNameID))
                        {
                            // The first cached rate name matching the default rate ID replaces the
                            // one from LoadRateName. With no match, the loaded one is kept, and
                            // its RateNameID decides the branch below.
                            rate = r;
                            break;
                        }
                        //
                        if (rate.RateNameID > 0)
                        {
                            // After this save, the product's ID is part of the rate's ProductIDs,
                            // so IsProductLinkedToRate finds it; the cached rate names are
                            // reloaded after the loop.
                            rate.ProductIDs.Add(mProduct.ProductID);
                            SdlDB.DBServer.SaveRateName(ref rate);
                        }
                        else
                        {
                            MessageBox.Show(this, mProduct.Name + " must be linked to the default rate\n" +
                                "before updating the master rate !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // The row is counted and skipped, so its product, prices and month
                            // rates are left unchanged.
                            rc++;
                            continue;
                        }
                    }
                    //
                    mProduct.ProfitMargin = Convert.ToDouble(RecipesDataGrid.Rows[i].Cells["hdrProfit"].Value.ToString());
                    // ProfitMargin receives the GP % cell and Price receives the incl. selling
                    // price, and SaveProduct stores both.
                    mProduct.Price = Convert.ToDecimal(RecipesDataGrid.Rows[i].Cells["hdrSellingPrice"].Value);
                    SdlDB.DBServer.SaveProduct(ref mProduct);

                    //save to month rate table
                    decimal price = Convert.ToDecimal(RecipesDataGrid.Rows[i].Cells["hdrSellingPrice"].Value);

                    //update recipe cost table
                    //update the recipe selling price in cost price table
                    SdlDB.DBServer.UpdateRecipeCost(mProduct.ProductID, price);
                    //
                    saveRecipeSellingPrice(mProduct.ProductID, price);
                }
            }
            //
            SdlCache.RateNames = SdlDB.DBServer.LoadAllRateNames();
            wd.kill();

            // The success box appears unless every row was skipped for lack of a default rate.
            // Rows passed over for empty cells are not counted, and an empty grid shows nothing
            // because 0 < 0 is false.
            if (rc < RecipesDataGrid.Rows.Count)
                MessageBox.Show(this, "All linked recipes were saved successfully\nto the price list !", "Semper",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Misc Methods

        /// <summary>
        /// Writes pPrice to every day slot of the default rate's month rates for the current month
        /// and the next five. It first makes sure a row for the default rate exists this month.
        /// </summary>
        private void saveRecipeSellingPrice(int pRecipeID, decimal pPrice)
        {
            // Month and year advance together in the loop below and wrap at December.
            int currentMonth = DateTime.Now.Month;
            int currentYear = DateTime.Now.Year;
            string sqlStr = "";
            // priceStr becomes 31 copies of the price, each followed by a comma, such as
            // "15.00,15.00,…,15.00,". loadRecipes splits it and indexes it by day, so every day
            // from 1 to 31 finds a value and the empty piece after the last comma is never read.
            string priceStr = "";
            //ADD RECIPE TO RATE 
            string whereClaus = " WHERE ProductID=" + SdlDB.SQLSetIdStr(pRecipeID) +
                    " AND MonthVal=" + SdlDB.SQLSetIdStr(currentMonth) +
                    " AND YearVal=" + SdlDB.SQLSetIdStr(currentYear) +
                    " AND RateNameID=" + SdlDB.SQLSetIdStr(SdlCache.ActiveVenueDefaultRateNameID);
            // Only the current month gets a row created; later months are updated only where rows
            // already exist.
            if (SdlDB.DBServer.CountRows("SdMonthRates", whereClaus) <= 0)
                SdlDB.DBServer.AddProductMonthRate(pRecipeID, -1, SdlCache.ActiveVenueDefaultRateNameID);

            //CREATE PRICE STRING
            for (int i = 0; i < 31; i++)
                priceStr += pPrice.ToString() + ",";

            //UPDATE MONTHRATE PRICE FOR THE NEXT 6 MONTHS
            for (int i = 1; i <= 6; i++)
            {
                // The wrap check runs before each query. Starting in November, the months written
                // are 11 and 12, then 1 to 4 of the next year.
                if (currentMonth > 12)
                {
                    currentMonth = 1;
                    currentYear++;
                }

                // Only the default rate name's month rates for the product are updated.
                sqlStr = "SELECT MonthRateID, RateType FROM SdMonthRates " +
                    " WHERE ProductID=" + SdlDB.SQLSetIdStr(pRecipeID) +
                    " AND MonthVal=" + SdlDB.SQLSetIdStr(currentMonth) +
                    " AND YearVal=" + SdlDB.SQLSetIdStr(currentYear) +
                    " AND RateNameID=" + SdlDB.SQLSetIdStr(SdlCache.ActiveVenueDefaultRateNameID);

                DataTable data = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStr));

                foreach (DataRow row in data.Rows)
                {
                    int monthRateID = SdlDB.SQLGetId(row.ItemArray[0]);
                    int rateType = SdlDB.SQLGetId(row.ItemArray[1]);


                    // Rate type 0 writes the Unit list and type 1 writes the Adultpp list; type 2
                    // rows are left untouched.
                    if (rateType == 0) //UNIT
                        sqlStr = "UPDATE SdMonthRates SET Unit=" + SdlDB.SQLString(priceStr, false) +
                            " WHERE MonthRateID=" + monthRateID;
                    else if (rateType == 1) //ADULT
                        sqlStr = "UPDATE SdMonthRates SET Adultpp=" + SdlDB.SQLString(priceStr, false) +
                            " WHERE MonthRateID=" + monthRateID;
                    else if (rateType == 2)
                        continue;

                    //Execute command
                    SdlDB.DBServer.SetDataSet1(sqlStr);
                }
                currentMonth++;
            }

        }

        /// <summary>
        /// Checks for the product ID as a whole entry of the comma-separated ProductIDs text.
        /// </summary>
        private bool IsProductLinkedToRate()
        {
            // Only the active row of the default rate name is read; with no such row the method
            // returns false.
            string sqlStr = "SELECT ProductIDs FROM SdlRateNames WHERE RateNameID=" + 
                SdlCache.ActiveVenueDefaultRateNameID.ToString() +
                " AND IsActive="+ SdlDB.SQLBoolean(true);

            foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStr)).Rows)
            {
                // Wrapping both sides in commas matches whole entries only. For ProductIDs
                // "5,112,30", product 12 searches for ",12," in ",5,112,30," and isn't found,
                // while 112 is.
                if (("," + SdlDB.SQLGetString((row as DataRow).ItemArray[0]) + ",").Contains("," + mProduct.ProductID.ToString() + ","))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Puts pTotalCost into this product's entry in mMonthRates for the current month, then
        /// saves the month rates six times, once per month starting now. It changes mMonthRates in
        /// place. It returns early when the rates are missing or empty, or when the product is
        /// accommodation.
        /// </summary>
        private void SaveRecipeCostToMonthRate(int pRecipeID, decimal pTotalCost)
        {
            if (mMonthRates == null) return;
            if (mMonthRates.mRateVals == null) return;
            if (mMonthRates.mRateVals.Count <= 0) return;

            int productID = pRecipeID;
            var rateNameId = SdlCache.ActiveVenueDefaultRateNameID;
            var venueId = SdlCache.ActiveVenueID;
            if (SdlCache.IsAccommodation(productID)) return; //Accommodation 

            for (int j = 0; j < mMonthRates.mRateVals.Count; j++)
            {
                // Only the first entry for this product with no product type is changed; the break
                // below stops at it.
                if (mMonthRates.mRateVals[j].mProductTypeID <= 0 && mMonthRates.mRateVals[j].mProductID == productID)
                {
                    var tempVal = mMonthRates.mRateVals[j];
                    tempVal.mProductID = productID;
                    tempVal.mIsActive = true;
                    tempVal.mIsPackage = false;
                    tempVal.mMonthRateID = -1;
                    tempVal.mMonth = DateTime.Now.Month;
                    tempVal.mYear = DateTime.Now.Year;
                    tempVal.mVenueID = venueId;
                    tempVal.mRateNameID = rateNameId;
                    tempVal.mRateType = mMonthRates.mRateVals[j].mRateType;
                    // Only the list that matches the rate type is replaced with an empty one. The
                    // loop below fills it with 31 copies of the cost rounded to two decimals.
                    if (mMonthRates.mRateVals[j].mRateType == 0)
                        tempVal.mUnit = new List<decimal>();
                    else if (1 == mMonthRates.mRateVals[j].mRateType)
                        tempVal.mAdultpp = new List<decimal>();
                    mMonthRates.mRateVals[j] = tempVal;

                    for (int i = 0; i < 31; i++)
                    {
                        if (1 == mMonthRates.mRateVals[j].mRateType)
                        {
                            mMonthRates.mRateVals[j].mAdultpp.Add(Convert.ToDecimal(pTotalCost.ToString("0.00")));
                        }
                        else
                        {
                            mMonthRates.mRateVals[j].mUnit.Add(Convert.ToDecimal(pTotalCost.ToString("0.00")));
                            tempVal.mRateType = 0;
                        }
                    }

                    break;
                }
            }
            
            //Save the next six months
            //-------------------------
            int daysInCurrentDate = 0;
            int daysInNewDate = 0;
            var newDate = DateTime.Now;

            // Each pass stamps the entry with newDate's month and year, stretches the lists when
            // needed and saves. newDate starts at now and moves on one month per pass, reaching
            // five months ahead.
            for(int m = 0; m < 6; m++)
            {
                for (int j = 0; j < mMonthRates.mRateVals.Count; j++)
                {
                    if (mMonthRates.mRateVals[j].mProductTypeID <= 0 && mMonthRates.mRateVals[j].mProductID == productID)
                    {
                        var tempVal = mMonthRates.mRateVals[j];
                        tempVal.mMonth = newDate.Month;
                        tempVal.mYear = newDate.Year;
                        mMonthRates.mRateVals[j] = tempVal;

                        // When the target month has more days than the current one, the extra
                        // trailing days copy the current month's last day. For example, from a
                        // 28-day February into a 31-day March, indexes 28, 29 and 30 all take
                        // index 27. Every list must hold at least as many entries as the target
                        // month has days.
                        daysInCurrentDate = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                        daysInNewDate = DateTime.DaysInMonth(newDate.Year, newDate.Month);
                        //
                        if (daysInCurrentDate >= daysInNewDate)
                            break;

                        //adjust the last variable
                        for (int i = 1; i <= (daysInNewDate - daysInCurrentDate); i++)
                        {
                            mMonthRates.mRateVals[j].mQuantity[daysInNewDate - i] = mMonthRates.mRateVals[j].mQuantity[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult1[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult1[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult2[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult2[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult3[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult3[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult4[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult4[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult5[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult5[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult6[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult6[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult7[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult7[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult8[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult8[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdult9p[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdult9p[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mChild1[daysInNewDate - i] = mMonthRates.mRateVals[j].mChild1[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mChild2[daysInNewDate - i] = mMonthRates.mRateVals[j].mChild2[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mChild3[daysInNewDate - i] = mMonthRates.mRateVals[j].mChild3[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mUnit[daysInNewDate - i] = mMonthRates.mRateVals[j].mUnit[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mAdultpp[daysInNewDate - i] = mMonthRates.mRateVals[j].mAdultpp[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mChild1pp[daysInNewDate - i] = mMonthRates.mRateVals[j].mChild1pp[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mChild2pp[daysInNewDate - i] = mMonthRates.mRateVals[j].mChild2pp[daysInCurrentDate - 1];
                            mMonthRates.mRateVals[j].mChild3pp[daysInNewDate - i] = mMonthRates.mRateVals[j].mChild3pp[daysInCurrentDate - 1];
                        }

                        // After one matching entry the search stops; the save below runs for every
                        // month either way.
                        break;
                    }

                }

                //save the next six months
                SdlDB.DBServer.SaveMonthRates(ref mMonthRates, false, productID);
                newDate = newDate.AddMonths(1);
            }
        }

        #endregion

        #region Grid Cells Events

        /// <summary>
        /// Each finished cell edit is passed to recalc with the edited row and column.
        /// </summary>
        private void RecipesDataGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            recalc(e.RowIndex, e.ColumnIndex);
        }
        
        #endregion

        #region Misc Methods

        /// <summary>
        /// Derives the row's other price fields from the edited one. The column index picks the
        /// case: 2 is markup %, 3 is GP % and 5 is the incl. selling price, following the column
        /// order in InitializeComponent, so moving columns changes which case runs. A GP or selling
        /// price that won't parse resets that cell and stops the method.
        /// </summary>
        private void recalc(int pRow, int pCol)
        {
            if (mIgnore) return;

            decimal Unit = 0;
            decimal Adultpp = 0;
            decimal buyingPrice = 0;
            decimal gp = 0;
            string temp = "";
            DataTable taxTable;
            int pid = int.Parse(RecipesDataGrid.Rows[pRow].Cells["hdrRecipeProductId"].Value.ToString());
            int taxTypeId = int.Parse(RecipesDataGrid.Rows[pRow].Cells["hdrRecipeProductTypeId"].Value.ToString());

            taxTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(
                    "SELECT Percentage FROM SdlTaxes sdt " +
                    "INNER JOIN SxProductTypeTax sxt " +
                    "ON sdt.TaxID = sxt.TaxID " +
                    "WHERE sxt.ProductTypeID = " + taxTypeId.ToString()));
            Decimal taxPct = 0;
            // As in loadRecipes, the last tax row wins and no row means 0 %.
            foreach (DataRow row in taxTable.Rows)
                taxPct = (row[0].ToString().Length > 0 ? decimal.Parse(row[0].ToString()) : 0);

            //
            try
            {
                temp = RecipesDataGrid.Rows[pRow].Cells["hdrProfit"].Value.ToString().Length > 0 ?
                    RecipesDataGrid.Rows[pRow].Cells["hdrProfit"].Value.ToString() : "0";
                // GP is capped at 99.99, so an entered 120 becomes 99.99 for the calculations
                // below; empty text counts as 0.
                gp = decimal.Parse(temp) > Convert.ToDecimal(99.99) ? Convert.ToDecimal(99.99) : decimal.Parse(temp);
            }
            catch
            {
                RecipesDataGrid.CurrentRow.Cells["hdrProfit"].Value = "0.00";
                return;
            }

            //cost price cell
            buyingPrice = decimal.Parse((RecipesDataGrid.Rows[pRow].Cells["hdrCostPrice"].Value.ToString().Length > 0 ?
                    RecipesDataGrid.Rows[pRow].Cells["hdrCostPrice"].Value.ToString() : "0").
                    Replace(SdlCache.ActiveVenueCurrencySymbol, "").Trim());

            //selling price cell
            Unit = 0;
            // The cost above is parsed after removing the currency symbol, so "$ 12.50" gives
            // 12.50. The selling price is parsed here, and text that won't parse resets the cell
            // to 0.00.
            try
            {
                Unit = decimal.Parse((RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].Value.ToString().Length > 0 ?
                    RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].Value.ToString() : "0").Trim());
                
            }
            catch
            {
                RecipesDataGrid.CurrentRow.Cells["hdrSellingPrice"].Value = "0.00";
                return;
            }


            //
            if (pRow > -1)
                switch (pCol)
                {
                    // Markup edited: the selling price becomes cost × (1 + markup / 100), so 10.00
                    // at 50 gives 15.00. recalc then runs again for the selling price column, so
                    // case 5 fills the excl. price, GP and markup from the new price.
                    case 2: //MarkUp cell edited
                        if (RecipesDataGrid.Rows[pRow].Cells["hdrProfitMarginPercent"].Value != null)
                        {
                            // reset holds the markup implied by the current price and cost, and is
                            // restored when the entered markup isn't a number.
                            string reset = "0";
                            decimal selPrice = Convert.ToDecimal(RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].Value.ToString());
                            if (selPrice > 0 && buyingPrice > 0)
                                reset = (((selPrice / buyingPrice) - 1) * 100).ToString("0.00");
                            //
                            try
                            {
                                // Without a cost the markup is set back to 0 and no price is
                                // derived.
                                if (buyingPrice <= 0)
                                {
                                    RecipesDataGrid.Rows[pRow].Cells["hdrProfitMarginPercent"].Value = "0";
                                    return;
                                }
                                //
                                Unit = (Convert.ToDecimal(RecipesDataGrid.Rows[pRow].Cells["hdrProfitMarginPercent"].Value.ToString()) / 100 + 1) * buyingPrice;
                                RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].Value = Unit.ToString();
                                recalc(pRow, RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].ColumnIndex);
                            }
                            catch
                            {
                                MessageBox.Show(this, "Only numbers allowed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                RecipesDataGrid.Rows[pRow].Cells["hdrProfitMarginPercent"].Value = reset;
                            }
                        }
                        break;
                    // GP edited: the cost is recomputed from database prices through
                    // calculateRecipeCostPrice, which may ask about lower prices.
                    // CalculateAmountsFromGpPercent then returns the excl. and incl. prices for
                    // the capped GP.
                    case 3: //Profit cell modified
                        if (RecipesDataGrid.Rows[pRow].Cells["hdrProfit"].Value != null)
                        {
                            try
                            {
                                mIgnore = true;
                                RecipeStruct rec = (RecipeStruct)RecipesDataGrid.Rows[pRow].Tag;
                                buyingPrice = calculateRecipeCostPrice(rec);

                                if (buyingPrice > 0)
                                {
                                    SdlCache.CalculationType ct = SdlCache.CalculateAmountsFromGpPercent(gp, buyingPrice, taxPct, true);

                                    Adultpp = ct.mPriceExcl; //selling excl
                                    Unit = ct.mPriceIncl; //selling incl
                                }
                                else
                                {
                                    Adultpp = 0;
                                    Unit = 0;
                                }

                                // The GP cell is rewritten with the capped, formatted value.
                                RecipesDataGrid.Rows[pRow].Cells["hdrProfit"].Value = gp.ToString("0.00");
                                RecipesDataGrid.Rows[pRow].Cells["hdrSellingPriceExcl"].Value = Adultpp.ToString("0.00");
                                RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].Value = Unit.ToString("0.00");

                                //Markup percentage
                                if (Unit > 0 && buyingPrice > 0)
                                {
                                    // Markup compares the new incl. price with the recomputed
                                    // cost.
                                    RecipesDataGrid.Rows[pRow].Cells["hdrProfitMarginPercent"].Value =
                                    (((Unit / buyingPrice) - 1) * 100).ToString("0.00");
                                }
                                else
                                    RecipesDataGrid.Rows[pRow].Cells["hdrProfitMarginPercent"].Value = "0";

                                mIgnore = false;
                            }
                            catch
                            {
                                MessageBox.Show(this, "Only numbers allowed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // On error, GP falls back to the product's stored profit margin,
                                // or to 0 if that margin isn't positive.
                                decimal existingProfit = SdlCache.GetProductProfitMargin(SdlCache.GetProductID(RecipesDataGrid.Rows[pRow].Cells["hdrRecipeProduct"].Value.ToString()));
                                RecipesDataGrid.Rows[pRow].Cells["hdrProfit"].Value =
                                    existingProfit > 0 ? existingProfit : 0;

                                mIgnore = false;
                            }

                        }
                        break;
                    // Selling incl. price edited, or reached from case 2:
                    // CalculateAmountsFromPriceIncl turns price, cost and tax into GP % and the
                    // excl. price, and a price of 0 sets both to 0.
                    case 5: //Selling Incl) cell

                        if (RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].Value != null)
                        {
                            RecipeStruct rec = new RecipeStruct();
                            try
                            {
                                mIgnore = true;
                                rec = (RecipeStruct)RecipesDataGrid.Rows[pRow].Tag;

                                //get the new profit
                                if (Unit > 0)
                                {
                                    SdlCache.CalculationType ct = SdlCache.CalculateAmountsFromPriceIncl(Unit, buyingPrice, taxPct, true);

                                    gp = ct.mGpPercentage;
                                    Adultpp = ct.mPriceExcl;
                                }
                                else
                                {
                                    Adultpp = 0;
                                    gp = 0;
                                }

                                RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].Value = Unit.ToString("0.00");
                                RecipesDataGrid.Rows[pRow].Cells["hdrSellingPriceExcl"].Value = Adultpp.ToString("0.00");
                                // The cap is applied by the assignment inside the expression, so
                                // gp itself also ends at 99.99 when it was larger.
                                RecipesDataGrid.Rows[pRow].Cells["hdrProfit"].Value = (gp > Convert.ToDecimal(99.99) ?
                                    (decimal)(gp = Convert.ToDecimal(99.99)) : gp).ToString("0.00");
                                //Markup percentage
                                if (Unit > 0 && buyingPrice > 0)
                                {
                                    RecipesDataGrid.Rows[pRow].Cells["hdrProfitMarginPercent"].Value =
                                    (((Unit / buyingPrice) - 1) * 100).ToString("0.00");
                                }
                                else
                                    RecipesDataGrid.Rows[pRow].Cells["hdrProfitMarginPercent"].Value = "0";

                                mIgnore = false;
                            }
                            catch
                            {
                                MessageBox.Show(this, "Only numbers allowed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                SdhProduct product = SdlCache.GetProduct(SdlCache.GetProductID((RecipesDataGrid.Rows[pRow].Cells["hdrRecipeProduct"].Value).ToString()));
                                // On error, the price is restored from the product. With a
                                // positive margin it is the ingredient total × (margin + 100) /
                                // 100, so 10.00 at 25 gives 12.50; otherwise it is the stored
                                // price, or 0.00.
                                RecipesDataGrid.Rows[pRow].Cells["hdrSellingPrice"].Value =
                                    (product.ProfitMargin > 0 ? (calculateTotalPrice(rec) * ((Convert.ToDecimal(product.ProfitMargin) + 100) / 100))
                                    .ToString("0.00") : (product.Price > 0 ? product.Price.ToString("0.00") : "0.00"));
                                mIgnore = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
        }
        #endregion

        #region Grid Styles
        /// <summary>
        /// Grey marks the three columns the user can't edit.
        /// </summary>
        private void applyGridStyles()
        {
            hdrRecipeProduct.DefaultCellStyle.BackColor = Color.Gainsboro;
            hdrCostPrice.DefaultCellStyle.BackColor = Color.Gainsboro;
            hdrSellingPriceExcl.DefaultCellStyle.BackColor = Color.Gainsboro;
        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private DataGridView RecipesDataGrid;
        private Button UpdateRateTableButton;
        private Button CloseButton;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        /// <summary>
        /// Only the hdr columns are placed in the grid, and their order sets the column indexes
        /// recalc switches on.
        /// </summary>
        private DataGridViewTextBoxColumn hdrRecipeProduct;
        private DataGridViewTextBoxColumn hdrCostPrice;
        private DataGridViewTextBoxColumn hdrProfitMarginPercent;
        private DataGridViewTextBoxColumn hdrProfit;
        private DataGridViewTextBoxColumn hdrSellingPriceExcl;
        private DataGridViewTextBoxColumn hdrSellingPrice;
        private DataGridViewTextBoxColumn hdrRecipeCostPrice;
        private DataGridViewTextBoxColumn hdrRecipeProductId;
        private DataGridViewTextBoxColumn hdrRecipeProductTypeId;
        private DataGridViewTextBoxColumn hdrTaxable;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with ten columns, four of them hidden: recipe cost, product ID, type ID
        /// and taxable. It disallows adding and deleting rows, so the grid holds only the loaded
        /// recipes. GP input is limited to five characters, such as 99.99, and CellEndEdit and both
        /// buttons are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.RecipesDataGrid = new DataGridView();
            this.UpdateRateTableButton = new Button();
            this.CloseButton = new Button();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.hdrRecipeProduct = new DataGridViewTextBoxColumn();
            this.hdrCostPrice = new DataGridViewTextBoxColumn();
            this.hdrProfitMarginPercent = new DataGridViewTextBoxColumn();
            this.hdrProfit = new DataGridViewTextBoxColumn();
            this.hdrSellingPriceExcl = new DataGridViewTextBoxColumn();
            this.hdrSellingPrice = new DataGridViewTextBoxColumn();
            this.hdrRecipeCostPrice = new DataGridViewTextBoxColumn();
            this.hdrRecipeProductId = new DataGridViewTextBoxColumn();
            this.hdrRecipeProductTypeId = new DataGridViewTextBoxColumn();
            this.hdrTaxable = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.RecipesDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // RecipesDataGrid
            // 
            this.RecipesDataGrid.AllowUserToAddRows = false;
            this.RecipesDataGrid.AllowUserToDeleteRows = false;
            this.RecipesDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.RecipesDataGrid.Columns.AddRange(new DataGridViewColumn[] {
            this.hdrRecipeProduct,
            this.hdrCostPrice,
            this.hdrProfitMarginPercent,
            this.hdrProfit,
            this.hdrSellingPriceExcl,
            this.hdrSellingPrice,
            this.hdrRecipeCostPrice,
            this.hdrRecipeProductId,
            this.hdrRecipeProductTypeId,
            this.hdrTaxable});
            this.RecipesDataGrid.Location = new Point(10, 12);
            this.RecipesDataGrid.MultiSelect = false;
            this.RecipesDataGrid.Name = "RecipesDataGrid";
            this.RecipesDataGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.RecipesDataGrid.Size = new Size(662, 326);
            this.RecipesDataGrid.TabIndex = 1;
            this.RecipesDataGrid.CellEndEdit += new DataGridViewCellEventHandler(this.RecipesDataGrid_CellEndEdit);
            // 
            // UpdateRateTableButton
            // 
            this.UpdateRateTableButton.Location = new Point(479, 343);
            this.UpdateRateTableButton.Name = "UpdateRateTableButton";
            this.UpdateRateTableButton.Size = new Size(107, 25);
            this.UpdateRateTableButton.TabIndex = 4;
            this.UpdateRateTableButton.Text = "Update Rate Table";
            this.UpdateRateTableButton.UseVisualStyleBackColor = true;
            this.UpdateRateTableButton.Click += new EventHandler(this.UpdateRateTableButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new Point(592, 343);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(80, 25);
            this.CloseButton.TabIndex = 5;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Recipe Product";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 190;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Cost Price";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Profit %";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Width = 70;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.HeaderText = "Selling Price";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // hdrRecipeProduct
            // 
            this.hdrRecipeProduct.HeaderText = "Recipe Product";
            this.hdrRecipeProduct.Name = "hdrRecipeProduct";
            this.hdrRecipeProduct.ReadOnly = true;
            this.hdrRecipeProduct.Width = 220;
            // 
            // hdrCostPrice
            // 
            this.hdrCostPrice.HeaderText = "Cost Price";
            this.hdrCostPrice.Name = "hdrCostPrice";
            this.hdrCostPrice.ReadOnly = true;
            // 
            // hdrProfitMarginPercent
            // 
            this.hdrProfitMarginPercent.HeaderText = "Profit %";
            this.hdrProfitMarginPercent.Name = "hdrProfitMarginPercent";
            this.hdrProfitMarginPercent.Width = 70;
            // 
            // hdrProfit
            // 
            this.hdrProfit.HeaderText = "GP %";
            this.hdrProfit.MaxInputLength = 5;
            this.hdrProfit.Name = "hdrProfit";
            this.hdrProfit.Width = 70;
            // 
            // hdrSellingPriceExcl
            // 
            this.hdrSellingPriceExcl.HeaderText = "Selling Price (Excl.)";
            this.hdrSellingPriceExcl.Name = "hdrSellingPriceExcl";
            this.hdrSellingPriceExcl.ReadOnly = true;
            this.hdrSellingPriceExcl.Width = 93;
            // 
            // hdrSellingPrice
            // 
            this.hdrSellingPrice.HeaderText = "Selling Price (Incl.)";
            this.hdrSellingPrice.Name = "hdrSellingPrice";
            this.hdrSellingPrice.Width = 96;
            // 
            // hdrRecipeCostPrice
            // 
            this.hdrRecipeCostPrice.HeaderText = "RecipeCostPrice";
            this.hdrRecipeCostPrice.Name = "hdrRecipeCostPrice";
            this.hdrRecipeCostPrice.ReadOnly = true;
            this.hdrRecipeCostPrice.Visible = false;
            // 
            // hdrRecipeProductId
            // 
            this.hdrRecipeProductId.HeaderText = "ProductId";
            this.hdrRecipeProductId.Name = "hdrRecipeProductId";
            this.hdrRecipeProductId.ReadOnly = true;
            this.hdrRecipeProductId.Visible = false;
            // 
            // hdrRecipeProductTypeId
            // 
            this.hdrRecipeProductTypeId.HeaderText = "ProductTypeId";
            this.hdrRecipeProductTypeId.Name = "hdrRecipeProductTypeId";
            this.hdrRecipeProductTypeId.ReadOnly = true;
            this.hdrRecipeProductTypeId.Visible = false;
            // 
            // hdrTaxable
            // 
            this.hdrTaxable.HeaderText = "Taxable";
            this.hdrTaxable.Name = "hdrTaxable";
            this.hdrTaxable.Resizable = DataGridViewTriState.True;
            this.hdrTaxable.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.hdrTaxable.Visible = false;
            // 
            // SuhRecipesCosting
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(684, 380);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.UpdateRateTableButton);
            this.Controls.Add(this.RecipesDataGrid);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(690, 408);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(554, 408);
            this.Name = "SuhRecipesCosting";
            this.ShowInTaskbar = true;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Recipes Costing";
            ((System.ComponentModel.ISupportInitialize)(this.RecipesDataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
