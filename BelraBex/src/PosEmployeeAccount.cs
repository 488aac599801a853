/*
 * Works out staff prices for POS items and applies them to every billable transaction on a tab.
 * GetStaffAmount resolves the tab's account and leaves the given price unchanged unless that is an
 * active staff account. Otherwise it prices the item either from cost (recipe, smaller-unit or
 * last purchase price, plus default tax and a percentage markup) or from the account's daily rate
 * less a percentage, then multiplies by quantity and rounds. ApplyStaffAmountToTable feeds each
 * transaction through GetStaffAmount and recalculates its tax before saving. The other helpers
 * check user rights and whether an account is a staff account.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Static helpers for staff account pricing; no instance state is kept.
    /// </summary>
    public  class PosEmployeeAccount
    {

        /// <summary>
        /// Super users and holders of ALLOW_EMPLOYEE_PRICE_MENU are allowed; for anyone else the
        /// answer is the ALLOW_NON_STAFF_EMPLOYEE_PRICE_MENU right.
        /// </summary>
        public static bool AllowEmployeeAccount(int pUserID)
        {
            if (SdlUsers.getUserFromUserID(pUserID).IsSuperUser || SdlCache.UserMayExecute(pUserID, (int)Enums.UserResources.ALLOW_EMPLOYEE_PRICE_MENU)) return true;
            return SdlCache.UserMayExecute(pUserID, (int)Enums.UserResources.ALLOW_NON_STAFF_EMPLOYEE_PRICE_MENU);
        }

        /// <summary>
        /// Checks the cached account list first and loads accounts afresh only when the ID is not
        /// cached; the result is whether the found account's type ID is 7, and false for
        /// non-positive or unknown IDs.
        /// </summary>
        public static bool IsStaffAcc(int pAccID)
        {
            if (pAccID <= 0) return false;
            foreach (var lAcc in SdlCache.Accounts)
            {
                if (lAcc.mAccountID == pAccID) return (lAcc.mAccountTypeID == 7);
            }
            List<Structs.AccountsStruct> lAccs = GarletorAccount.GetAccountsStruct(string.Empty);
            foreach (var lAcc in lAccs)
            {
                if (lAcc.mAccountID == pAccID) return (lAcc.mAccountTypeID == 7);
            }
            return false;
        }

        /// <summary>
        /// Returns the price for pQty of the product on a staff account. The account is pAccountID
        /// when positive, otherwise the AccountID of the open tab pSelectedPosTabID; errors in that
        /// lookup are logged and rethrown. With no account, a non-STAFFACC account or inactive
        /// staff settings, pAmountPrice comes back unchanged; otherwise the result is a unit price
        /// times quantity, rounded by the account's RoundOption.
        /// </summary>
        public static decimal GetStaffAmount(SdhProduct pProduct, decimal pAmountPrice, int pQty, int pSelectedPosTabID, int pStorageAreaID, int pAccountID = -1)
        {
            decimal lRetVal = 0;
            string lStrSQlStatement = string.Empty;
            int lAccID = -1;
            GarletorAccount lAcc = null;
            if (pAccountID > 0)
            {
                lAccID = pAccountID;
            }
            else
            {
                try
                {
                    lStrSQlStatement = "SELECT AccountID FROM SdPosTabs WHERE PosTabID=" + pSelectedPosTabID.ToString() + " AND Closed=" + DatabaseHandler.SQLBoolean(false);
                    using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(string.Empty))
                    {
                        lDB.CreateCommand(lStrSQlStatement);
                        using (DbDataReader lDBDataReader = lDB.ExecuteReader())
                        {
                            // Only the first row is used.
                            if (lDBDataReader != null && lDBDataReader.HasRows)
                            {
                                while (lDBDataReader.Read())
                                {
                                    lAccID = lDB.SQLGetId(lDBDataReader, 0);
                                    break;
                                }
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    Utils.WriteLog(e, Utils.LogType.ExceptionLog);
                    throw new Exception("Error getting Held By User ID", e);
                }
            }

            if (lAccID <= 0) return pAmountPrice;
            lAcc = new GarletorAccount(lAccID);
            if (lAcc.accountTypeID != (int)Enums.AccountTypes.STAFFACC) return pAmountPrice;
            if (!lAcc.StaffPosAccount.IsActive) return pAmountPrice;
            // Cost price route: the source depends on the product kind, and a value of zero or
            // less falls back to the product's CostPrice.
            if (lAcc.StaffPosAccount.UseCostPrice)
            {
                decimal lCostPrice = 0;
                if (pProduct.IsRecipe)
                {
                    lCostPrice = calculateRecipeCostPrice(pProduct, pQty, pStorageAreaID);
                }
                else if (pProduct.IsSmallProduct)
                {
                    lCostPrice = getSmallerUnitLastCostPrice(pProduct, pQty, pStorageAreaID);
                }
                else
                {
                    lCostPrice = SdhProduct.GetProductLastPrice(pProduct.ProductID);
                }
                lRetVal = lCostPrice <= 0 ? pProduct.CostPrice : lCostPrice;
                Structs.TaxInfo lTaxInfo = SdhTaxes.GetTaxInfo(SdhTaxes.GetDefaultTaxID());
                // Default tax is added, then the account's Percentage as a markup. Example: cost
                // 10 with 15% tax gives 11.50, and a 10% Percentage makes it 12.65. A zero cost
                // skips the tax.
                lRetVal = lRetVal == 0 ? 0 : lRetVal + (lRetVal/100)*(decimal)lTaxInfo.mPercentage;
                if (lAcc.StaffPosAccount.Percentage!=0)
                    lRetVal += (lRetVal/100)*(decimal)lAcc.StaffPosAccount.Percentage;
            }
            else if (lAcc.StaffPosAccount.RateNameID > 0)
            {
                // Apply the selected rate adjustment
                getRate(lAcc.StaffPosAccount.RateNameID, pProduct.ProductID, ref lRetVal);
                // In the rate route the Percentage is a discount: a rate of 100 with Percentage 20
                // gives 80. If today's rates have no entry for the product, lRetVal stays 0.
                if (lAcc.StaffPosAccount.Percentage != 0)
                    lRetVal = (lRetVal - (lRetVal * Convert.ToDecimal(lAcc.StaffPosAccount.Percentage) / 100));
            }
            // A quantity of zero or less counts as 1; for example 12.65 × 3 = 37.95 before
            // rounding.
            pAmountPrice = lRetVal*(pQty <= 0 ? 1 : pQty);
            pAmountPrice = SdlCache.RoundToNearest(pAmountPrice, (Enums.RoundOption)lAcc.StaffPosAccount.RoundOption);
            return pAmountPrice;
        }

        /// <summary>
        /// Reads today's rate for the product from the current month's rates of pRateNameID;
        /// per-person rates use the adult array and other types the unit array, both indexed by day
        /// of month minus one, so the 5th reads index 4. refPrice is left unchanged when the
        /// product has no entry.
        /// </summary>
        private static void getRate(int pRateNameID, int pProductID, ref decimal refPrice)
        {
            SdhMonthRates lRates = new SdhMonthRates(DateTime.Now.Month, DateTime.Now.Year, pRateNameID);
            if (lRates != null && lRates.mRateVals != null)
            {
                foreach (var lVal in lRates.mRateVals)
                {
                    if (lVal.mProductID == pProductID)
                    {
                        if (lVal.mRateType == (int)Enums.ProductRatingTypes.Person)
                            refPrice = lVal.mAdultpp[DateTime.Now.Day - 1];
                        else
                            refPrice = lVal.mUnit[DateTime.Now.Day - 1];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reprices each uncancelled product transaction on the tab through GetStaffAmount, passing
        /// the tab's AccountID and the transaction's current amount as the fallback, then resets
        /// and recalculates its tax and saves it with the note 'Applied Staff Rate'. Returns true
        /// if at least one transaction saved.
        /// </summary>
        public static bool ApplyStaffAmountToTable(SdhPosTab pPosTab, int pActiveUserID)
        {
            bool lRetVal = false;
            SdhProduct lProd = null;
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
            List<SdhTransaction> lTransUpdt =
                lTran.LoadTransactions( "WHERE PosTabID=" +  pPosTab.PosTabID + " AND Cancel_TransactionID IS NULL AND ProductID > 0", 0);

            if (lTransUpdt != null && lTransUpdt.Count > 0)
            {
                foreach (var lT in lTransUpdt)
                {
                    if (lT.ProductID > 0)
                    {
                        // Modifier lines, whose comments start with '*', are left untouched when
                        // their amount is not positive.
                        if (lT.Comments.Trim().StartsWith("*") && lT.Amount <= 0) continue;// Modifier, no amount needed



                        lProd = SdhProducts.GetProduct(lT.ProductID);
                        if (lProd != null && lProd.ProductID >0)
                        {
                            decimal lAmount = GetStaffAmount(lProd, lT.Amount, lT.Quantity, pPosTab.PosTabID,
                                lT.StorageAreaID, pPosTab.AccountID);
                            lT.Amount = lAmount;
                            // Tax is cleared first so a zero amount is saved with no tax; for a
                            // non-zero amount only the first tax entry for the product type is
                            // used, and only when it is active.
                            lT.Tax1ID = -1;
                            lT.Tax1 = 0;
                            lT.Tax1Perc = 0;
                            if (lT.Amount != 0)
                            {
                                List<Structs.TaxInfo> lTaxes = SdhTaxes.GetTaxInfos(SdhProducts.GetProductTypeID(lT.ProductID), lT.ReservationID);
                                if (lTaxes != null && lTaxes.Count > 0)
                                {
                                    if (lTaxes[0].mIsActive)
                                    {
                                        lT.Tax1ID = lTaxes[0].mTaxID;
                                        bool lIsVatOnDisc;
                                        string lTaxLbl = lT.TaxLabel;
                                        lT.Tax1 = SdhTransaction.CalcTax(lT.Amount, lTaxes[0].mTaxID, lT.ProductID, lT.RateNameID, lT.DateEffective, out lIsVatOnDisc, ref lTaxLbl, lT.Quantity);
                                        // When CalcTax reports VAT on discount, the rule
                                        // percentage is stored and the transaction is marked
                                        // IsLongStay; otherwise the standard percentage is stored.
                                        lT.Tax1Perc = lIsVatOnDisc ? lTaxes[0].mRulePercentage : lTaxes[0].mPercentage;
                                        lT.IsLongStay = lIsVatOnDisc;
                                        lT.TaxLabel = lTaxLbl;
                                    }
                                }
                            }
                            if (lT.EditTransaction("Applied Staff Rate", pActiveUserID))
                            {
                                lRetVal = true;
                            }
                        }
                    }
                }
            }
            return lRetVal;
        }

        /// <summary>
        /// Cost of a smaller unit from its master product's last price; without a master the
        /// product's own CostPrice is returned. For a bulk master, SalesQuantity is divided by 1000
        /// for volume or 1,000,000 for weight: 250 by volume at a last price of 40 gives 10. For
        /// other masters it is the ratio of sales quantities: 6 of 24 at 48 gives 12. Other
        /// measurement types or a zero quantity give 0, which the caller replaces with CostPrice.
        /// </summary>
        private static decimal getSmallerUnitLastCostPrice(SdhProduct pSmallerProduct, decimal pQty, int pStorageAreaID)
        {
            decimal lAmount = 0;
            decimal lRetVal = 0;
            SdhProduct lMasterProd = null;
            if (pSmallerProduct.MasterProductID <= 0) return pSmallerProduct.CostPrice;
            lMasterProd = SdhProducts.GetProduct(pSmallerProduct.MasterProductID);
            lAmount = SdhProduct.GetProductLastPrice(lMasterProd.ProductID);
            decimal lMasterQty = pSmallerProduct.SalesQuantity;
            if (lMasterQty > 0)
            {
                if (lMasterProd.IsBulkProduct)
                {
                    switch((Enums.MeasurementTypes)lMasterProd.MeasurementTypeID)
                    {
                        case Enums.MeasurementTypes.Volume:
                            lRetVal = ((lMasterQty/1000)*lAmount);
                            break;
                        case Enums.MeasurementTypes.Weight:
                            lRetVal = ((lMasterQty / 1000000) * lAmount);
                            break;
                    }
                }
                else
                {
                    if (lMasterProd.SalesQuantity > 0)
                        lRetVal = ((lMasterQty / lMasterProd.SalesQuantity) * lAmount);
                }
            }
            return lRetVal;
        }
        
        /// <summary>
        /// Sums last price × units over the ingredients of the recipe whose RecipeID equals the
        /// product ID, e.g. 2 units at 5 plus 0.5 at 8 gives 14. A recipe with no ingredients gives
        /// 0, and no matching recipe gives the product's CostPrice.
        /// </summary>
        private static decimal calculateRecipeCostPrice(SdhProduct pProduct, decimal pRecipeQty, int pStorageAreaID)
        {
            decimal lRetVal = 0;
            List<Structs.RecipeStruct> lRecipes = Recipes.LoadAll(true, DateTime.Now);
            foreach (var lRecipe in lRecipes)
            {
                if (lRecipe.RecipeID == pProduct.ProductID)
                {
                    if (lRecipe.Products.Count > 0)
                    {
                        foreach (var lRecipeProd in lRecipe.Products)
                        {
                            lRetVal += SdhProduct.GetProductLastPrice(lRecipeProd.ProductId)*lRecipeProd.Units;
                        }
                    }

                    return lRetVal;
                }
            }
            return pProduct.CostPrice;
        }

        private static void roundToNearest(decimal pValue, Enums.RoundOption pRoundOption)
        {
            
        }

    }
}
