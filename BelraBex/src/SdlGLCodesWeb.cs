/*
 * Builds the rows and dropdown lists for a screen that maps products, product categories,
 * subcategories, payment types, expense types and levies to general-ledger accounts. The list
 * constructor loads every stored GL code record into mGLCodes once. getTableData then walks each
 * source and keeps items that have transactions or are active. For each kept item it calls
 * GetCodeInfo, which uses getGLCode to find the matching stored record, copies its account fields,
 * and fills a default account type when none is stored. DoSort arranges the rows into fixed
 * groups, with DoSortCategories nesting subcategories under their category. getComboItems merges
 * the supplied accounts with those on stored codes into de-duplicated, sorted code and description
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SBase;

namespace BelraBex
{
    public class SdlGLCodesWeb
    {
        /// <summary>
        /// Tags each row with the group it belongs to; the value is stored as an int in
        /// GLCodesTableRow.RowFilter, and DoSort orders the groups by it. Other is shared by
        /// non-accommodation product rows and levy rows, which DoSort tells apart by GLType.
        /// </summary>
        public enum RowFilter
        {
            Accom = 1
            , Other = 2
            , Payment = 3
            , Expense = 4
            , Purchases = 5
            , Categories = 6
            , AccomCategories = 7
            , PurchCategories = 8
            , SubCategories = 9
            , PurchSubCategories = 10
        }

        /// <summary>
        /// One grid row. GetCodeInfo fills the account fields from a stored record, then
        /// getTableData sets Name, GLType, ID, RowFilter and the reference fields. Because this is
        /// a struct, assigning the result of GetCodeInfo to lRow replaces the whole value from the
        /// previous row.
        /// </summary>
        public struct GLCodesTableRow
        {
            public string Name;
            public string GLAccount;
            /// <summary>
            /// Holds the stored GLAccountDescription; getComboItems offers these same descriptions
            /// as dropdown choices.
            /// </summary>
            public string GLAccountDescription;
            public string GLAccountType;
            public int GLAccountTypeID;
            /// <summary>
            /// Filled only when the venue's AccountingSystem is the Xero value; GLPastelID is
            /// filled only otherwise, so one of the two is always left null.
            /// </summary>
            public string InternalGUID;
            public string GLPastelID;
            public string DefaultAccount;
            /// <summary>
            /// Copied as stored, together with ReverseAccount and DefaultAccount; nothing in this
            /// class reads or changes them.
            /// </summary>
            public bool GenerateReversal;
            public string ReverseAccount;
            public int GLType;
            /// <summary>
            /// GetCodeInfo sets this from the record's ProductID when positive, but getTableData
            /// always overwrites it with the id of the product, type, subcategory, payment, expense
            /// or levy.
            /// </summary>
            public int ID;
            public int RowFilter;

            public string RevCentreName;
            /// <summary>
            /// Set to -1 by GetCodeInfo and not changed elsewhere in this class.
            /// </summary>
            public int PosRevenueID;

            //These are only for reference and are used to populate the GL Codes cache in a friendlier way.
            public int CategoryID;
            /// <summary>
            /// GetCodeInfo starts this at -1, and only product rows overwrite it. For subcategory
            /// rows, CategoryID holds the parent product type id, which DoSortCategories compares
            /// against category row IDs.
            /// </summary>
            public int SubCategoryID;
            public string ProductTypeName;
        }

        /// <summary>
        /// Filled by the list-taking constructor; stays null when the parameterless constructor is
        /// used.
        /// </summary>
        public List<GLCodesTableRow> TableData { get; set; }

        /// <summary>
        /// Built once by the list-taking constructor; null after the parameterless one.
        /// </summary>
        public GLAccountCombos ComboItems { get; set; }

        /// <summary>
        /// Every stored GL code record, loaded by the list-taking constructor. getGLCode searches
        /// it and getComboItems reads it. It starts as an empty list, so lookups on a parameterless
        /// instance find nothing.
        /// </summary>
        private List<GarletorGLCode> mGLCodes = new List<GarletorGLCode>();
        /// <summary>
        /// Blank record returned by getGLCode whenever no stored record matches, so GetCodeInfo
        /// never has to handle null. Every unmatched row reads the same instance.
        /// </summary>
        private GarletorGLCode mNewGLCode = new GarletorGLCode();

        /// <summary>
        /// Account supplied by the caller; getComboItems reads only Code and Name.
        /// </summary>
        public struct Account
        {
            public string Name;
            public string Code;
            public string Type;
            public string AccountID;
        }

        /// <summary>
        /// Two independent lists, each de-duplicated and sorted on its own, so entry i of Codes
        /// need not belong with entry i of Descriptions.
        /// </summary>
        public struct GLAccountCombos
        {
            public List<string> Codes;
            public List<string> Descriptions;
        }

        /// <summary>
        /// Order matters here: mGLCodes must be loaded before getTableData and getComboItems run,
        /// because both read it.
        /// </summary>
        public SdlGLCodesWeb(List<Account> pXeroAccounts)
        {
            GarletorGLCode lDBInterface = new GarletorGLCode();

            mGLCodes = lDBInterface.loadall("");

            TableData = getTableData();

            ComboItems = getComboItems(pXeroAccounts);
        }

        /// <summary>
        /// Leaves TableData and ComboItems null; GetCodeInfo on such an instance returns rows built
        /// from the blank record, since mGLCodes is empty.
        /// </summary>
        public SdlGLCodesWeb() { }

        /// <summary>
        /// Collects category, subcategory, product, payment, expense and levy rows into one list
        /// and returns it sorted by DoSort. Purchase rows are added only when the venue's
        /// PastelExludeSuppliersGRVs flag is false.
        /// </summary>
        private List<GLCodesTableRow> getTableData()
        {
            GLCodesTableRow lRow = new GLCodesTableRow();

            //All rows
            List<GLCodesTableRow> lStockCategories = new List<GLCodesTableRow>();

            //Products - Accommodation Products
            List<GLCodesTableRow> lAccommodationsData = new List<GLCodesTableRow>();

            //Products - Non-Accommodation Products
            List<GLCodesTableRow> lNonAccommodationData = new List<GLCodesTableRow>();

            //Purchases of Products
            List<GLCodesTableRow> lPurchaseProducts = new List<GLCodesTableRow>();

            //Sub-Categories
            List<GLCodesTableRow> lAccomSubCategories = new List<GLCodesTableRow>();
            // Neither sub-category list is filled in this method; subcategory rows go straight
            // into lStockCategories in the subcategory loop below.
            List<GLCodesTableRow> lNonAccomSubCategories = new List<GLCodesTableRow>();

            // This list is reused by the type and subcategory loops to decide whether a group has
            // any qualifying product.
            List<SdhProduct> lProducts = SdhProducts.LoadAll(true)
                                                    .OrderBy(P => P.ProductTypeID)
                                                    .ToList();
            foreach (SdhProduct sdhProduct in lProducts)
            {
                // A non-accommodation product needs transactions, or must be active and not
                // flagged NeverSold; an accommodation product in the else branch needs only
                // transactions or active.
                if (SdlCache.IsNonAccommodation(sdhProduct.ProductID)) // Non Acc Product
                {
                    if (sdhProduct.TransExist || (sdhProduct.IsActive && !sdhProduct.NeverSold))
                    {
                        string lProdTypeString = SdhProducts.GetProductTypeName(sdhProduct.ProductID);
                        // Only the product id is positive, so getGLCode matches on the record's
                        // ProductID field.
                        lRow = GetCodeInfo(sdhProduct.ProductID, -1, -1, -1, -1, -1, -1, -1, -1);
                        lRow.Name = sdhProduct.Name;
                        lRow.GLType = (int)Enums.GLCodeType.Product;
                        lRow.ID = sdhProduct.ProductID;
                        lRow.CategoryID = sdhProduct.ProductTypeID;
                        lRow.SubCategoryID = sdhProduct.SubCategoryID;
                        // Shares the Other filter with levy rows; DoSort lists these product rows
                        // first, then levies.
                        lRow.RowFilter = (int)RowFilter.Other;
                        lRow.ProductTypeName = lProdTypeString;
                        lNonAccommodationData.Add(lRow);
                    }
                }
                else //Acc Product 
                {
                    if (sdhProduct.TransExist || sdhProduct.IsActive)
                    {
                        string lProdTypeString = SdhProducts.GetProductTypeName(sdhProduct.ProductID);
                        lRow = GetCodeInfo(sdhProduct.ProductID, -1, -1, -1, -1, -1, -1, -1, -1);
                        lRow.Name = sdhProduct.Name;
                        lRow.GLType = (int)Enums.GLCodeType.Product;
                        lRow.ID = sdhProduct.ProductID;
                        lRow.CategoryID = sdhProduct.ProductTypeID;
                        lRow.SubCategoryID = sdhProduct.SubCategoryID;
                        lRow.RowFilter = (int)RowFilter.Accom;
                        lRow.ProductTypeName = lProdTypeString;
                        lAccommodationsData.Add(lRow);
                    }
                }
            }

            // A type gets a category row only if at least one loaded product of that type
            // qualifies. An inactive type still gets a row when one of its products has
            // transactions.
            foreach (SdhProductType prodType in SdlCache.ProductTypes.OrderBy(P => P.ProductTypeID).ToList())
            {
                if (prodType.ProductTypeType == Enums.ProductTypeTypes.NonAccommodation) //NonAccom ProductType
                {
                    // Example: type 5 is inactive, and its only product has TransExist true: a row
                    // is added. If that product had no transactions, no row is added, even though
                    // the product itself is active.
                    if (lProducts.Any(Prod => Prod.ProductTypeID == prodType.ProductTypeID && (Prod.TransExist || (prodType.IsActive && Prod.IsActive && !Prod.NeverSold))))
                    {
                        lRow = GetCodeInfo(-1, -1, -1, -1, -1, prodType.ProductTypeID, -1, -1, -1);
                        lRow.Name = prodType.Name;
                        lRow.GLType = (int)Enums.GLCodeType.Stock;
                        lRow.ID = prodType.ProductTypeID;
                        lRow.RowFilter = (int)RowFilter.Categories;
                        lRow.ProductTypeName = prodType.Name;
                        lStockCategories.Add(lRow);
                    }

                    // When this venue flag is true, purchase category, purchase subcategory and
                    // purchase product rows are all left out.
                    if (!SdlCache.ActiveVenue.PastelExludeSuppliersGRVs)
                    {
                        // Only products with ProductID above 999 count toward purchase rows; the
                        // purchase product loop below uses the equivalent test ProductID >= 1000.
                        if (lProducts.Any(Prod => Prod.ProductTypeID == prodType.ProductTypeID && Prod.ProductID > 999 && (Prod.Purchased || (prodType.IsActive && Prod.IsActive && Prod.CanBePurchased))))
                        {
                            //purchases
                            lRow = GetCodeInfo(-1, -1, -1, -1, -1, -1, -1, prodType.ProductTypeID, -1);
                            // The suffix separates this row from the sales row of the same type,
                            // which has the same ID.
                            lRow.Name = prodType.Name + " (Purchases)";
                            lRow.GLType = (int)Enums.GLCodeType.Stock;
                            lRow.ID = prodType.ProductTypeID;
                            lRow.RowFilter = (int)RowFilter.PurchCategories;
                            lRow.ProductTypeName = prodType.Name + " - Purchases";
                            lStockCategories.Add(lRow);
                        }
                    }
                }
                else //Any Other ProductType
                {
                    //Accom Product types Tail Off
                    if (lProducts.Any(Prod => Prod.ProductTypeID == prodType.ProductTypeID && (Prod.TransExist || (prodType.IsActive && Prod.IsActive))))
                    {
                        // Accommodation types get the AccomCategories filter and have no purchase
                        // row.
                        lRow = GetCodeInfo(-1, -1, -1, -1, -1, prodType.ProductTypeID, -1, -1, -1);
                        lRow.Name = prodType.Name;
                        lRow.GLType = (int)Enums.GLCodeType.Stock;
                        lRow.ID = prodType.ProductTypeID;
                        lRow.RowFilter = (int)RowFilter.AccomCategories;
                        lRow.ProductTypeName = prodType.Name;
                        lStockCategories.Add(lRow);
                    }
                }
            }

            // Each subcategory can yield a sales row and a purchase row. Both carry the
            // subcategory's ProductTypeID in CategoryID, so DoSortCategories can place them under
            // that type.
            foreach (SubCategory subCategory in SdlCache.SubCategories.OrderBy(P => P.SubCategoryID).ToList())
            {
                string lProdTypeString = SdhProductTypes.getName(subCategory.ProductTypeID);
                //Sales
                if (lProducts.Any(P => P.SubCategoryID == subCategory.SubCategoryID && (P.TransExist || (P.IsActive && subCategory.IsActive && !P.NeverSold))))
                {
                    // Passing the id in the subcategory slot makes getGLCode match on
                    // SubCategoryID; the purchase row below uses the Purchase_SubCategoryID slot
                    // instead.
                    lRow = GetCodeInfo(-1, -1, -1, -1, -1, -1, subCategory.SubCategoryID, -1, -1);
                    lRow.Name = subCategory.Name;
                    lRow.GLType = (int)Enums.GLCodeType.StockSubCategory;
                    lRow.ID = subCategory.SubCategoryID;
                    lRow.CategoryID = subCategory.ProductTypeID;
                    lRow.RowFilter = (int)RowFilter.SubCategories;
                    lRow.ProductTypeName = lProdTypeString;
                    lStockCategories.Add(lRow);
                }

                if (!SdlCache.ActiveVenue.PastelExludeSuppliersGRVs)
                {
                    //Purchases
                    if (lProducts.Any(P => P.SubCategoryID == subCategory.SubCategoryID && P.ProductID > 999 && (P.Purchased || (P.IsActive && subCategory.IsActive && P.CanBePurchased))))
                    {
                        lRow = GetCodeInfo(-1, -1, -1, -1, -1, -1, -1, -1, subCategory.SubCategoryID);
                        lRow.Name = subCategory.Name + " (Purchases)";
                        lRow.GLType = (int)Enums.GLCodeType.StockSubCategory;
                        lRow.ID = subCategory.SubCategoryID;
                        lRow.CategoryID = subCategory.ProductTypeID;
                        lRow.RowFilter = (int)RowFilter.PurchSubCategories;
                        lRow.ProductTypeName = lProdTypeString;
                        lStockCategories.Add(lRow);
                    }
                }
            }

            if (!SdlCache.ActiveVenue.PastelExludeSuppliersGRVs)
            {
                //Purchases
                foreach (SdhProduct sdhProduct in lProducts)
                {
                    // Looked up by Purchase_ProductID, so a product's purchase row can carry a
                    // different account from its sales row, which was matched by ProductID.
                    if (SdlCache.IsNonAccommodation(sdhProduct.ProductID) && sdhProduct.ProductID >= 1000)
                    {
                        if (sdhProduct.Purchased || (sdhProduct.IsActive && sdhProduct.CanBePurchased))
                        {
                            string lProdTypeString = SdhProducts.GetProductTypeName(sdhProduct.ProductID);
                            lRow = GetCodeInfo(-1, -1, -1, -1, sdhProduct.ProductID, -1, -1, -1, -1);
                            lRow.Name = sdhProduct.Name + " (Purchases)";
                            lRow.GLType = (int)Enums.GLCodeType.Product;
                            lRow.ID = sdhProduct.ProductID;
                            lRow.CategoryID = sdhProduct.ProductTypeID;
                            lRow.SubCategoryID = sdhProduct.SubCategoryID;
                            lRow.RowFilter = (int)RowFilter.Purchases;
                            lRow.ProductTypeName = SdhProducts.GetProductTypeName(sdhProduct.ProductID);
                            lPurchaseProducts.Add(lRow);
                        }
                    }
                }
            }

            // The order of these appends does not decide the final order, because DoSort regroups
            // every row by RowFilter.
            if (!SdlCache.ListIsNullOrEmpty(lNonAccommodationData)) { lStockCategories.AddRange(lNonAccommodationData); }
            if (!SdlCache.ListIsNullOrEmpty(lAccommodationsData)) { lStockCategories.AddRange(lAccommodationsData); }
            if (!SdlCache.ListIsNullOrEmpty(lAccomSubCategories)) { lStockCategories.AddRange(lAccomSubCategories); }
            if (!SdlCache.ListIsNullOrEmpty(lAccomSubCategories)) { lStockCategories.AddRange(lNonAccomSubCategories); }
            if (!SdlCache.ListIsNullOrEmpty(lPurchaseProducts)) { lStockCategories.AddRange(lPurchaseProducts); }

            //Payment Types
            foreach (SdlPaymentType sdlPaymentType in SdlPaymentTypes.LoadAll(true))
            {
                // Same rule as the other sources: shown when it has transactions or is active.
                if (sdlPaymentType.TransExist || sdlPaymentType.IsActive)
                {
                    // With only the payment id positive, GetCodeInfo's default account type for
                    // this row is Bank.
                    lRow = GetCodeInfo(-1, sdlPaymentType.PaymentTypeID, -1, -1, -1, -1, -1, -1, -1);
                    lRow.Name = sdlPaymentType.Name;
                    lRow.GLType = (int)Enums.GLCodeType.Payment;
                    lRow.ID = sdlPaymentType.PaymentTypeID;
                    lRow.RowFilter = (int)RowFilter.Payment;
                    lStockCategories.Add(lRow);
                }
            }

            //Expense Types
            foreach (SdlExpenseType sdlExpenseType in SdlExpenseTypes.LoadAll(true))
            {
                if (sdlExpenseType.TransExist || sdlExpenseType.IsActive)
                {
                    // The expense id picks the default account type in GetCodeInfo's switch, so it
                    // is passed through unchanged.
                    lRow = GetCodeInfo(-1, -1, sdlExpenseType.ExpenseTypeID, -1, -1, -1, -1, -1, -1);
                    lRow.Name = sdlExpenseType.Name;
                    lRow.GLType = (int)Enums.GLCodeType.Expense;
                    lRow.ID = sdlExpenseType.ExpenseTypeID;
                    lRow.RowFilter = (int)RowFilter.Expense;
                    lStockCategories.Add(lRow);
                }
            }

            //Levies
            foreach (Structs.LevyInfo levyInfo in SdhLevies.LoadAll(true))
            {
                // LevyInfo exposes m-prefixed fields; levies use the Other filter with GLType
                // Levy.
                if (levyInfo.mTransExist || levyInfo.mIsActive)
                {
                    lRow = GetCodeInfo(-1, -1, -1, levyInfo.mLevyID, -1, -1, -1, -1, -1);
                    lRow.Name = levyInfo.mName;
                    lRow.GLType = (int)Enums.GLCodeType.Levy;
                    lRow.ID = levyInfo.mLevyID;
                    lRow.RowFilter = (int)RowFilter.Other;
                    lStockCategories.Add(lRow);
                }
            }

            lStockCategories = DoSort(lStockCategories);
            
            return lStockCategories;
        }

        /// <summary>
        /// Builds the result from a fixed group order: accommodation categories; categories with
        /// their subcategories; accommodation products; Other products, then levies; expenses;
        /// payments; purchase categories with their subcategories; purchase products. Flat groups
        /// are ordered by Name. A row whose RowFilter is Other but whose GLType is neither Product
        /// nor Levy is not included. The method is static and needs no instance.
        /// </summary>
        public static List<GLCodesTableRow> DoSort(List<GLCodesTableRow> pRows)
        {
            List<GLCodesTableRow> lSortedRows = new List<GLCodesTableRow>();

            // AccomCategories
            lSortedRows.AddRange(pRows.Where(R => R.RowFilter == (int)RowFilter.AccomCategories).ToList().OrderBy(R => R.Name));

            // Categories
            lSortedRows.AddRange( DoSortCategories(pRows.Where(R => R.RowFilter == (int)RowFilter.Categories
                                                                    || R.RowFilter == (int)RowFilter.SubCategories)
                                                        .ToList()));

            // Accommodation
            lSortedRows.AddRange(pRows.Where(R => R.RowFilter == (int)RowFilter.Accom).ToList().OrderBy(R => R.Name));

            // Other
            lSortedRows.AddRange(pRows.Where(R => R.RowFilter == (int)RowFilter.Other && R.GLType == (int)Enums.GLCodeType.Product).ToList().OrderBy(R => R.Name));
            lSortedRows.AddRange(pRows.Where(R => R.RowFilter == (int)RowFilter.Other && R.GLType == (int)Enums.GLCodeType.Levy).ToList().OrderBy(R => R.Name));

            // Expenses
            lSortedRows.AddRange(pRows.Where(R => R.RowFilter == (int)RowFilter.Expense).ToList().OrderBy(R => R.Name));

            // Payments
            lSortedRows.AddRange(pRows.Where(R => R.RowFilter == (int)RowFilter.Payment).ToList().OrderBy(R => R.Name));

            // PurchCategories
            lSortedRows.AddRange(DoSortCategories(pRows.Where(R => R.RowFilter == (int)RowFilter.PurchCategories
                                                                || R.RowFilter == (int)RowFilter.PurchSubCategories)
                                                            .ToList()));

            // Purchases
            lSortedRows.AddRange(pRows.Where(R => R.RowFilter == (int)RowFilter.Purchases).ToList().OrderBy(R => R.Name));

            return lSortedRows;
        }

        /// <summary>
        /// Each Stock row is emitted, followed by the StockSubCategory rows whose CategoryID equals
        /// its ID, in name order. Subcategory rows whose CategoryID matches no Stock row are
        /// dropped. If there are no Stock rows, the result is empty, even when subcategory rows
        /// exist.
        /// </summary>
        private static List<GLCodesTableRow> DoSortCategories(List<GLCodesTableRow> pRows)
        {
            List<GLCodesTableRow> lList = new List<GLCodesTableRow>();

            // Example: categories Food (ID 2) and Bar (ID 3); subcategories Wine and Beer
            // (CategoryID 3) and Snacks (CategoryID 2). The output is Bar, Beer, Wine, Food,
            // Snacks.
            List<GLCodesTableRow> lCategories = pRows.Where(R => R.GLType == (int)Enums.GLCodeType.Stock).OrderByDescending(R => R.RowFilter).ThenBy(R => R.Name).ToList();

            if (!SdlCache.ListIsNullOrEmpty(lCategories))
            {
                List<GLCodesTableRow> lSubCategories = pRows.Where(R => R.GLType == (int)Enums.GLCodeType.StockSubCategory).OrderBy(R => R.Name).ToList();

                for (int i = 0; i < lCategories.Count; i++)
                {
                    lList.Add(lCategories[i]);

                    if (!SdlCache.ListIsNullOrEmpty(lSubCategories))
                    {
                        for (int j = 0; j < lSubCategories.Count; j++)
                        {
                            if (lCategories[i].ID == lSubCategories[j].CategoryID)
                            {
                                lList.Add(lSubCategories[j]);
                            }
                        }
                    }
                }
            }

            return lList;
        }

        /// <summary>
        /// getTableData passes -1 in every slot but one, and only values above zero count as set.
        /// The method finds the stored record, copies its account fields, and adds a default
        /// account type only when the stored one is null or empty.
        /// </summary>
        public GLCodesTableRow GetCodeInfo(int pProductID, int pPaymentID, int pExpenseID, int pLevyID, int pPurchase_ProductID, int pCategoryID
                                            , int pSubCategoryID, int pPurchCategoryID, int pPurchSubCategoryID)
        {
            GarletorGLCode lGlCode = getGLCode(pProductID, pPaymentID, pExpenseID, pLevyID, pPurchase_ProductID, pCategoryID, pSubCategoryID, pPurchCategoryID, pPurchSubCategoryID);

            GLCodesTableRow lRow = new GLCodesTableRow();
            // These -1 defaults mark the row as not linked; getTableData overwrites CategoryID and
            // SubCategoryID only for product and subcategory rows.
            lRow.PosRevenueID = -1;
            lRow.CategoryID = -1;
            lRow.SubCategoryID = -1;

            if (lGlCode.ProductID > 0) { lRow.ID = lGlCode.ProductID; }
            lRow.GLAccount = lGlCode.GLAccount;
            lRow.GLAccountDescription = lGlCode.GLAccountDescription;

            if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero)
            {
                lRow.InternalGUID = (!SdlCache.GuidIsNullOrEmpty(lGlCode.InternalGUID) ? lGlCode.InternalGUID.ToString() : "");
            }
            else
            {
                // Example: a stored GLPastelID of -1 gives "", and 12 gives "12".
                lRow.GLPastelID = (lGlCode.GLPastelID < 0) ? "" : lGlCode.GLPastelID.ToString();
            }

            lRow.DefaultAccount = lGlCode.DefaultAccount;
            lRow.GenerateReversal = lGlCode.GenerateReversal;
            lRow.ReverseAccount = lGlCode.ReverseAccount;

            lRow.GLAccountType = lGlCode.GLAccountType;
            lRow.GLAccountTypeID = lGlCode.GLAccountTypeID;
            // A stored account type always takes priority; the defaults below apply only when it
            // is null or empty.
            if (string.IsNullOrEmpty(lRow.GLAccountType))
            {
                // The checks run in sequence, so a later match would overwrite an earlier one;
                // with one id set per call, only one of them applies.
                if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Pastel)
                {
                    // Under this system, category and subcategory sales rows default to Sales. In
                    // the branch for the other system, only products and levies do.
                    if (pProductID > 0 || pLevyID > 0 || pCategoryID > 0 || pSubCategoryID > 0)
                    {
                        lRow.GLAccountType = "Sales";
                    }

                    if (pPurchase_ProductID > 0 || pPurchCategoryID > 0 || pPurchSubCategoryID > 0)
                    {
                        lRow.GLAccountType = "Cost of Sales";
                    }

                    if (pPaymentID > 0)
                    {
                        lRow.GLAccountType = "Bank";
                    }

                    if (pExpenseID > 0)
                    {
                        // Here GratuityDebit maps to "Current Liabilities", while the branch below
                        // maps it to "Current Liability"; any other expense id defaults to Sales.
                        switch ((Enums.ExpenseTypeConsts) pExpenseID)
                        {
                            case Enums.ExpenseTypeConsts.Commissions:
                                lRow.GLAccountType = "Cost of Sales";
                                break;
                            case Enums.ExpenseTypeConsts.CommissionsPaid:
                                lRow.GLAccountType = "Bank";
                                break;
                            case Enums.ExpenseTypeConsts.GratuityDebit:
                                lRow.GLAccountType = "Current Liabilities";
                                break;
                            default:
                                lRow.GLAccountType = "Sales";
                                break;
                        }
                    }
                }

                // If the AccountingSystem is neither of the two checked values, no default is set
                // and GLAccountType stays as stored.
                if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero)
                {
                    // Category and subcategory sales ids get no default here, so those rows keep
                    // an empty account type under this system.
                    if (pProductID > 0 || pLevyID > 0)
                    {
                        lRow.GLAccountType = "Sales";
                    }
                    if (pPurchase_ProductID > 0 || pPurchCategoryID > 0 || pPurchSubCategoryID > 0)
                    {
                        lRow.GLAccountType = "Cost of Sales";
                    }

                    if (pPaymentID > 0)
                    {
                        lRow.GLAccountType = "Bank";
                    }

                    if (pExpenseID > 0)
                    {
                        // Commissions maps to Expense, and RetainedCredit and GratuityDebit map to
                        // Current Liability. Other ids fall to the default branch's three-way
                        // test.
                        switch ((Enums.ExpenseTypeConsts)pExpenseID)
                        {
                            case Enums.ExpenseTypeConsts.Commissions:
                                lRow.GLAccountType = "Expense";
                                break;
                            case Enums.ExpenseTypeConsts.RetainedCredit:
                            case Enums.ExpenseTypeConsts.GratuityDebit:
                                lRow.GLAccountType = "Current Liability";
                                break;
                            default:
                                // Order of tests: the four listed ids map to Bank; otherwise
                                // refund ids, as judged by SdlCache.IsRefund, map to Current
                                // Liability, except CreditCard; everything else, including
                                // CreditCard, maps to Sales.
                                if (pExpenseID > 0 && (pExpenseID == (int)Enums.ExpenseTypeConsts.CushCheque
                                                       || pExpenseID == (int)Enums.ExpenseTypeConsts.Returns
                                                       || pExpenseID == (int)Enums.ExpenseTypeConsts.Shrinkage
                                                       || pExpenseID == (int) Enums.ExpenseTypeConsts.Discrepancies))
                                {
                                    lRow.GLAccountType = "Bank";
                                }
                                else if (SdlCache.IsRefund(pExpenseID) && pExpenseID != (int)Enums.ExpenseTypeConsts.CreditCard)
                                {
                                    lRow.GLAccountType = "Current Liability";
                                }
                                else
                                {
                                    lRow.GLAccountType = "Sales";
                                }
                                break;
                        }
                    }
                }
            }

            return lRow;
        }

        /// <summary>
        /// Each positive id runs a List.Find on its matching field, returning the first match or
        /// null. A later test overwrites an earlier one, so if several ids were positive, the last
        /// one checked (Purchase_ProductID) would win. Example: levy id 4 with no record whose
        /// LevyID is 4 gives null, and the method falls back to mNewGLCode.
        /// </summary>
        private GarletorGLCode getGLCode(int pProductID, int pPaymentID, int pExpenseID, int pLevyID, int pPurchase_ProductID, int pCategoryID, int pSubCategoryID, int pPurchCategoryID, int pPurchSubCategoryID)
        {
            GarletorGLCode lGlCode = mNewGLCode;

            if (pProductID > 0) { lGlCode = mGLCodes.Find(G => G.ProductID == pProductID); }
            if (pCategoryID > 0) { lGlCode = mGLCodes.Find(G => G.CategoryID == pCategoryID); }
            if (pPurchCategoryID > 0) { lGlCode = mGLCodes.Find(G => G.Purchase_CategoryID == pPurchCategoryID);}
            if (pSubCategoryID > 0) { lGlCode = mGLCodes.Find(G => G.SubCategoryID == pSubCategoryID); }
            if (pPurchSubCategoryID > 0) { lGlCode = mGLCodes.Find(G => G.Purchase_SubCategoryID == pPurchSubCategoryID); }
            if (pPaymentID > 0) { lGlCode = mGLCodes.Find(G => G.PaymentTypeID == pPaymentID); }
            if (pExpenseID > 0) { lGlCode = mGLCodes.Find(G => G.ExpenseTypeID == pExpenseID); }
            if (pLevyID > 0) { lGlCode = mGLCodes.Find(G => G.LevyID == pLevyID); }
            if (pPurchase_ProductID > 0) { lGlCode = mGLCodes.Find(G => G.Purchase_ProductID == pPurchase_ProductID); }

            // Find returns null when nothing matches, so this check sends the caller the blank
            // record instead.
            if(lGlCode != null) { return lGlCode; }

            return mNewGLCode;
        }

        /// <summary>
        /// Returns a code list and a description list for the account dropdowns. Each always
        /// contains an empty entry, has no repeated strings, and is sorted.
        /// </summary>
        private GLAccountCombos getComboItems(List<Account> pXeroAccounts = null)
        {
            GLAccountCombos lCombos = new GLAccountCombos();
            lCombos.Codes = new List<string>();
            lCombos.Descriptions = new List<string>();

            List<Account> lAccounts = new List<Account>();
            // This assigns the caller's list itself rather than a copy, so the accounts added
            // below also appear in the list the caller passed.
            if(pXeroAccounts != null) { lAccounts = pXeroAccounts; }

                try
                {
                    if (!SdlCache.ListIsNullOrEmpty(mGLCodes))
                    {
                        for (int j = 0; j < mGLCodes.Count; j++)
                        {
                            // A stored code is added when the list is empty, or when its code or
                            // its description is not yet present. Example: accounts hold {200,
                            // Sales} and a stored code is {200, Revenue}: it is added, so Codes
                            // gets 200 once and Descriptions gets both names. Additions are
                            // visible to later iterations, so a repeated code and name pair is
                            // added only once.
                            if (SdlCache.ListIsNullOrEmpty(lAccounts)
                                || !lAccounts.Any(A => A.Code == mGLCodes[j].GLAccount)
                                || !lAccounts.Any(A => A.Name == mGLCodes[j].GLAccountDescription))
                            {
                                lAccounts.Add(new Account
                                {
                                    Code = mGLCodes[j].GLAccount
                                    ,
                                    Name = mGLCodes[j].GLAccountDescription
                                });
                            }
                        }
                    }

                    // Flattens the accounts into the two lists, skipping strings already present.
                    if (!SdlCache.ListIsNullOrEmpty(lAccounts))
                    {
                        for (int i = 0; i < lAccounts.Count; i++)
                        {
                            if (!lCombos.Codes.Contains(lAccounts[i].Code))
                            {
                                lCombos.Codes.Add(lAccounts[i].Code);
                            }

                            if (!lCombos.Descriptions.Contains(lAccounts[i].Name))
                            {
                                lCombos.Descriptions.Add(lAccounts[i].Name);
                            }
                        }
                    }

                    // Guarantees a blank choice in both lists; after the sort below it comes
                    // before any non-empty text.
                    if (!lCombos.Codes.Contains(string.Empty))
                    {
                        lCombos.Codes.Add(string.Empty);
                    }
                    if (!lCombos.Descriptions.Contains(string.Empty))
                    {
                        lCombos.Descriptions.Add(string.Empty);
                    }

                }
                catch (Exception Ex)
                {
                    // A failure is only logged. The entries gathered so far are still sorted and
                    // returned, so the caller gets partial lists rather than an exception.
                    Utils.WriteLog(Ex, Utils.LogType.Code);
                }
            // Each list is sorted on its own, which is why Codes and Descriptions do not line up
            // by index.
            lCombos.Codes = lCombos.Codes.OrderBy(c => c).ToList();
            lCombos.Descriptions = lCombos.Descriptions.OrderBy(d => d).ToList();

            return lCombos;
        }
    }
}
