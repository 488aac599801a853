/*
 * Defines a stored rate rule and builds a tree of chargeable items for one terminal, optionally
 * for one room. LinkedRateRule is read from and written to the LinkedRateRule table by RuleID, and
 * ApplyRule adjusts a value by a percentage, an optional rounding and a fixed amount, in that
 * order. NodeClass reads the cached product types, subcategories and products in SdlCache and
 * returns category nodes holding subcategory nodes and product leaves. Minibar categories appear
 * only for a room whose minibar category matches, and their products pass a stock check that can
 * hide them or colour them red or orange. Other categories appear only when the terminal's
 * category configuration gives them a storage area.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Globalization;
using System.Drawing;
using DatabaseHandlers;
using SBase;
using System.Windows.Forms;

namespace BelraBex
{
    public class LinkedRateRule
    {
        /// <summary>
        /// A value of 0 or below means the rule is not stored yet: initialize sets -1, and Save
        /// inserts a new row while RuleID is 0 or below.
        /// </summary>
        public int RuleID { get; set; }
        /// <summary>
        /// A signed percent, so 10 adds 10% and -10 takes 10% off.
        /// </summary>
        public decimal Percentage { get; set; }
        /// <summary>
        /// Cast to Enums.RoundOption, where 0 means no rounding. It affects the value only when
        /// Percentage is also nonzero.
        /// </summary>
        public int RoundOption { get; set; }
        /// <summary>
        /// A signed amount applied after the percentage and any rounding.
        /// </summary>
        public decimal FixedAmount { get; set; }
        public bool IsActive { get; set; }

        public LinkedRateRule()
        {
            initialize();
        }
        /// <summary>
        /// Loads only for a positive id. If no row matches, the defaults stay and RuleID remains
        /// -1.
        /// </summary>
        public LinkedRateRule(int pRuleID)
        {
            initialize();

            if (pRuleID > 0)
                Load(pRuleID);
        }

        void initialize()
        {
            this.RuleID = -1;
            this.Percentage = 0.0m;
            this.RoundOption = 0;
            this.FixedAmount = 0.0m;
            this.IsActive = true;
        }

        /// <summary>
        /// Inserts when RuleID is 0 or below and updates otherwise. Returns true only when the
        /// command affects at least one row, so an update for a RuleID that has no row returns
        /// false. Exceptions are logged and give false.
        /// </summary>
        public bool Save(int pActiveUserID)
        {
            bool mayExecute = false;
            string sql = string.Empty;
            try
            {
                if (this.RuleID <= 0)
                {
                    // The new key comes from the sequence named LinkedRateRule before the insert
                    // runs.
                    this.RuleID = SdlSequence.GetNextValue("LinkedRateRule");

                    // A new row is always stored as active. The IsActive property is written only
                    // by the update branch.
                    sql = "INSERT INTO LinkedRateRule (RuleID, Percentage, RoundOption, FixedAmount, IsActive) " + 
                          "VALUES ( " +
                          Utils.SQLSetIdStr(this.RuleID) + " ," +
                          "@Percentage" + " ," +
                          Utils.SQLSetIdStr(this.RoundOption) + " ," +
                          "@FixedAmount" + " ," +
                          DatabaseHandler.SQLBoolean(true) +
                          ")";
                }
                else //update
                {
                    sql = "UPDATE LinkedRateRule SET " +
                          "Percentage=" + "@Percentage" +
                          ", RoundOption=" + Utils.SQLSetIdStr(this.RoundOption) +
                          ", FixedAmount=" + "@FixedAmount" +
                          ", IsActive=" + DatabaseHandler.SQLBoolean(this.IsActive) +
                          " WHERE RuleID=" + this.RuleID.ToString();
                }
                using (DatabaseInterface.IDatabase database = DatabaseHandler.GetDatabaseHandler())
                {
                    // Both statements contain the @Percentage and @FixedAmount placeholders, so
                    // both parameters are added whichever branch built the SQL.
                    database.CreateCommand(sql);
                    database.AddParameter("@Percentage", DbType.Currency, this.Percentage, ParameterDirection.Input);
                    database.AddParameter("@FixedAmount", DbType.Currency, this.FixedAmount, ParameterDirection.Input);
                    mayExecute = database.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception error)
            {
                Utils.WriteLog(error, Utils.LogType.ERROR);
            }

            return mayExecute;
        }
        /// <summary>
        /// Fills the fields from the first matching row. When no row matches, the fields keep their
        /// values. Errors are logged and not thrown.
        /// </summary>
        public void Load(int pRuleID)
        {
            string sql = string.Empty;
            try
            {
                sql = "SELECT RuleID, Percentage, RoundOption, FixedAmount, IsActive" +
                      " FROM LinkedRateRule" +
                      " WHERE RuleID=" + pRuleID.ToString();
                using (DatabaseInterface.IDatabase database = DatabaseHandler.GetDatabaseHandler())
                {
                    database.CreateCommand(sql);
                    using (DbDataReader reader = database.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Reader indexes follow the column order of the SELECT list.
                            this.RuleID = database.SQLGetId(reader, 0);
                            this.Percentage = database.SQLGetDecimal(reader, 1);
                            this.RoundOption = database.SQLGetId(reader, 2);
                            this.FixedAmount = database.SQLGetDecimal(reader, 3);
                            this.IsActive = database.SQLGetBoolean(reader, 4);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Utils.WriteLog(error, Utils.LogType.ERROR);
            }
        }

        /// <summary>
        /// Returns pValue unchanged for an unsaved rule, a value of 0 or below, or a rule with all
        /// three settings zero. Otherwise it applies the percentage, rounds, adds the fixed amount,
        /// trims trailing zeros and floors at 0. Example: 200 with Percentage 10, no rounding and
        /// FixedAmount -5 becomes 220, then 215.
        /// </summary>
        public decimal ApplyRule(decimal pValue)
        {
            if (this.RuleID <= 0 || pValue <= 0
                || (this.Percentage == 0 && this.RoundOption == 0 && this.FixedAmount == 0))
                return pValue;

            //INCREMENT/DECREMENT PERCENTAGE
            if (pValue > 0 && this.Percentage != 0)
            {
                // Example: Percentage -15 on 80 gives -12, so the value becomes 68.
                decimal percentageAmt = pValue * (this.Percentage / 100);
                pValue += percentageAmt;
            }


            // Rounding follows only a percentage change. A rule with only RoundOption set returns
            // the input with just its trailing zeros removed.
            if (this.Percentage != 0 && this.RoundOption != 0)
            {
                pValue = SdlCache.RoundToNearest(pValue, (Enums.RoundOption)this.RoundOption);
            }

            //FIXED INCREMENT/DECREMENT
            if (this.FixedAmount != 0)
            {
                // Both branches have the same effect as adding FixedAmount; Math.Abs makes the
                // subtraction of a negative amount explicit.
                if (this.FixedAmount < 0) //decrement
                {
                    pValue -= Math.Abs(this.FixedAmount);
                }
                else //increment
                {
                    pValue += this.FixedAmount;
                }
            }

            pValue = removeTrailingZeros(pValue);

            // Floors the result at zero, so 3 with FixedAmount -5 gives -2 and then 0.
            if (pValue < 0)
                pValue = 0;

            return pValue;
        }

        /// <summary>
        /// Relies on decimal division returning the smallest scale that represents the quotient
        /// exactly, so 12.500 comes back as 12.5 with no change in value.
        /// </summary>
        public decimal removeTrailingZeros(decimal value)
        {
            return value / 1.0000000000000000000000000000m;
        }

        /// <summary>
        /// Returns an empty string for an unsaved or all-zero rule. Example: Percentage 10, a
        /// nonzero RoundOption and FixedAmount 5 give "+10% ," then the RoundOption enum name, then
        /// " ,+", the venue currency symbol and " 5".
        /// </summary>
        public string GetRuleDisplayString()
        {
            string displayText = string.Empty;

            if (this.RuleID <= 0 ||
               this.Percentage == 0 && this.RoundOption == 0 && this.FixedAmount == 0)
                return "";

            if (this.Percentage != 0)
            {
                 bool isPositive = this.Percentage > 0;

                 // "0.###" prints up to three decimals, so 12.5 shows as 12.5. Negative values
                 // carry their own minus sign, which is why only positives get a "+".
                 displayText += (isPositive ? "+" : "") + this.Percentage.ToString("0.###") + "% ";
            }

            if (this.Percentage != 0 && this.RoundOption != 0)
            {
                displayText += (this.Percentage != 0) ? "," : "";
                // The enum member name is shown as the text for the rounding step.
                displayText += ((Enums.RoundOption)this.RoundOption).ToString() + " ";
            }

            if (this.FixedAmount != 0)
            {
                // The comma is written whenever Percentage is nonzero, that is, when a percentage
                // part precedes. A rule with only a fixed amount gets no leading comma.
                displayText += (this.Percentage != 0 || (this.Percentage != 0 && this.RoundOption != 0)) ? "," : "";
                bool isPositive = this.FixedAmount > 0;

                // The currency symbol goes into a custom format string, and the Replace removes
                // whole-unit decimals: 5 prints as "<symbol> 5.00" and then becomes "<symbol> 5",
                // while 5.50 keeps its decimals.
                displayText += (isPositive ? "+" : "") + this.FixedAmount.ToString(SdlCache.ActiveVenue.CurrencySymbol + " 0.00").Replace(".00", "");
            }

            return displayText;
        }

        //STATIC METHODS
        internal static bool Delete(int pRuleID)
        {
            // Returns false for an id of 0 or below without touching the database. Otherwise it
            // returns true once the command runs, even when no row matched. Unlike Save and Load,
            // errors are logged and then rethrown wrapped.
            if (pRuleID <= 0)
                return false;

            bool mayExecute = false;
            try
            {
                string sql = "DELETE FROM LinkedRateRule" +
                             " WHERE RuleID=" + pRuleID.ToString();
                using (DatabaseInterface.IDatabase database = DatabaseHandler.GetDatabaseHandler())
                {
                    database.CreateCommand(sql);
                    database.ExecuteNonQuery();
                    mayExecute = true;
                }
            }
            catch (Exception error)
            {
                Utils.WriteLog(error, Utils.LogType.ERROR);
                throw new Exception("Error Deleting Rate Rule. " + error.Message, error);
            }

            return mayExecute;
        }
    }

    /// <summary>
    /// Builds the charge tree of category, subcategory and product nodes from the cached catalogue.
    /// The static methods call one another top-down, starting from LoadChargeNodes.
    /// </summary>
    public class NodeClass
    {
        /// <summary>
        /// Per-node payload. ForeColor and BackColor are set only for minibar products with low or
        /// missing stock; HTMLForeColor and HTMLBackColor are not set here.
        /// </summary>
        public struct NodeInfo
        {
            public int ProductID;
            public int StorageAreaID;
            public int ProductTypeID;
            public int PackageRateNameID;
            public int SubCategoryID;
            public string Name;
            public string Description;
            public Color ForeColor;
            public string HTMLForeColor;
            public Color BackColor;
            public string HTMLBackColor;
            public bool IsStockItem;
            public int ReOrderLevel;
            public int ImageIndex;
            public bool IsMiniBarProduct;
        }

        /// <summary>
        /// Category and subcategory nodes get a list of Children, product leaves get null. Because
        /// Node is a struct, it is copied on each assignment.
        /// </summary>
        public struct Node
        {
            public string Label;
            public NodeInfo Data;
            public List<Node> Children;
        }

        /// <summary>
        /// Produces one top-level node per eligible product type, each with its subcategory nodes
        /// first and then the products filed directly under it. Any exception is wrapped and
        /// rethrown, and nothing is returned in that case.
        /// </summary>
        public static List<Node> LoadChargeNodes(int pRoomID, int ActiveTerminalID)
        {
            List<Node> nodes = new List<Node>();
            SdhProduct room = null;

            try
            {
                if (SdlCache.ProductTypes.Count > 0)
                {
                    Node node;
                    // When POS cannot run, stockEnabled is false and mayShow skips every stock
                    // check.
                    bool stockEnabled = Devices.MayExecuteApp((int)Enums.ShAppTypes.POS);
                    SdhTerminal scrTerminal = SdhTerminals.Load(ActiveTerminalID);

                    if (pRoomID > 0)
                        room = SdlCache.Products.FirstOrDefault(P => P.ProductID == pRoomID);

                    // A cached product with a ProductID of 0 or below counts as no room.
                    if (room != null && room.ProductID <= 0)
                        room = null;

                    foreach (SdhProductType PT in SdlCache.ProductTypes)
                    {
                        if (PT.IsActive && PT.ProductTypeID != (int)Enums.ProductTypes.CharityDonation)
                        {
                            // Minibar categories are offered only when a room id is given, and
                            // then only the one matching the room's MiniBarCategoryID.
                            if (pRoomID <= 0 && PT.IsMiniBar)
                                continue;

                            if (PT.IsMiniBar && room.MiniBarCategoryID != PT.ProductTypeID)
                                continue;

                            // Minibar and Accommodation types keep -1 here and skip the terminal
                            // configuration check.
                            int storageAreaID = -1;
                            if (!PT.IsMiniBar && PT.ProductTypeID != (int)Enums.ProductTypes.CharityDonation && PT.ProductTypeID != (int)Enums.ProductTypes.Accommodation)
                            {
                                // Types flagged as conference or accommodation are left out, and
                                // so is every regular type when the terminal has no category
                                // configuration.
                                if (PT.IsConference || PT.IsAccommodation || scrTerminal.CategoryStoragePrinterList == null ||
                                    scrTerminal.CategoryStoragePrinterList.Count <= 0)
                                    continue;

                                // If several entries exist for the same category, the last one
                                // wins.
                                foreach (Structs.CategoryStoragePrinter sConfig in scrTerminal.CategoryStoragePrinterList.Where(p => p.CategoryID == PT.ProductTypeID))
                                {
                                    storageAreaID = sConfig.StorageAreaID;
                                }

                                // A regular category with no positive storage area on this
                                // terminal is left out.
                                if (storageAreaID <= 0)
                                    continue;
                            }

                            node = new Node();

                            node.Label = PT.Name;
                            node.Data = new NodeInfo();
                            node.Data.ProductTypeID = PT.ProductTypeID;
                            node.Data.Name = PT.Name;
                            node.Data.Description = PT.Description;
                            node.Data.ImageIndex = PT.ImageIndex;
                            node.Data.StorageAreaID = storageAreaID;

                            // Subcategory nodes come first, then the products directly under the
                            // category are appended after them.
                            node.Children = loadChargeSubcategoryNodes(node, PT, stockEnabled, room);
                            node.Children.AddRange(loadChargeCategoryProductNodes(node, PT, stockEnabled, room));
                            nodes.Add(checkNode(node));
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw new Exception("Could not get Calendar Rooms", error);
            }

            return nodes;
        }


        /// <summary>
        /// Lists products whose main category or any of CategoryID2 to CategoryID5 is this
        /// category, except those that loadChargeSubCategoryProductNodes places under one of this
        /// category's subcategories. For the Accommodation type only the special Accommodation
        /// product is kept.
        /// </summary>
        static List<Node> loadChargeCategoryProductNodes(Node pCategoryNode, SdhProductType pProductType, bool pStockEnabled, SdhProduct pRoom)
        {
            List<Node> nodes = new List<Node>();

            if (SdlCache.Products.Count > 0)
            {
                foreach (SdhProduct P in SdlCache.Products)
                {
                    // Skips inactive and never-sold products, and small-unit products that have no
                    // master product.
                    if (!P.IsActive || (P.IsSmallProduct && P.MasterProductID <= 0) || P.NeverSold || (pProductType.ProductTypeID == (int)Enums.ProductTypes.Accommodation && P.ProductID != (int)Enums.SpecialCategoryProductID.Accommodation))
                        continue;

                    if (P.ProductTypeID != pCategoryNode.Data.ProductTypeID && P.CategoryID2 != pCategoryNode.Data.ProductTypeID &&
                        P.CategoryID3 != pCategoryNode.Data.ProductTypeID && P.CategoryID4 != pCategoryNode.Data.ProductTypeID &&
                        P.CategoryID5 != pCategoryNode.Data.ProductTypeID)
                        continue;

                    // A product with any subcategory belonging to this category is left out here,
                    // because it is listed under that subcategory node. Subcategories of other
                    // categories do not exclude it.
                    if ((P.SubCategoryID > 0 || P.SubCategoryID2 > 0 || P.SubCategoryID3 > 0 || P.SubCategoryID4 > 0 || P.SubCategoryID5 > 0)
                        && ((P.SubCategoryID > 0 && SdlCache.SubCategories.FirstOrDefault(S => S.SubCategoryID == P.SubCategoryID).ProductTypeID == pCategoryNode.Data.ProductTypeID)
                        || (P.SubCategoryID2 > 0 && SdlCache.SubCategories.FirstOrDefault(S => S.SubCategoryID == P.SubCategoryID2).ProductTypeID == pCategoryNode.Data.ProductTypeID)
                        || (P.SubCategoryID3 > 0 && SdlCache.SubCategories.FirstOrDefault(S => S.SubCategoryID == P.SubCategoryID3).ProductTypeID == pCategoryNode.Data.ProductTypeID)
                        || (P.SubCategoryID4 > 0 && SdlCache.SubCategories.FirstOrDefault(S => S.SubCategoryID == P.SubCategoryID4).ProductTypeID == pCategoryNode.Data.ProductTypeID)
                        || (P.SubCategoryID5 > 0 && SdlCache.SubCategories.FirstOrDefault(S => S.SubCategoryID == P.SubCategoryID5).ProductTypeID == pCategoryNode.Data.ProductTypeID)))
                        continue;

                    decimal currentBalance = 0;
                    // Minibar products use their own minibar storage area; other products use the
                    // storage area the terminal configured for the category.
                    int storageAreaID =  pProductType.IsMiniBar ? P.MiniBarStorageAreaID :  pCategoryNode.Data.StorageAreaID;
                    // For the room's own minibar category, the room's minibar storage area
                    // overrides the product's, so stock is checked and shown for that room.
                    if (pRoom != null && pRoom.MiniBarCategoryID > 0 && pProductType.ProductTypeID == pRoom.MiniBarCategoryID && pRoom.MiniBarStorageAreaID > 0)
                        storageAreaID = pRoom.MiniBarStorageAreaID;
                    // Only minibar products are stock-checked. mayShow can hide a product and
                    // fills currentBalance for the colouring below.
                    if (pProductType.IsMiniBar && ! mayShow(P, storageAreaID, out currentBalance, pStockEnabled))
                        continue;

                    Node node = new Node();

                    node.Label = P.Name + " - " + P.Description;
                    node.Data.ProductID = P.ProductID;
                    // The category node never sets SubCategoryID, so direct products carry 0 here.
                    node.Data.SubCategoryID = pCategoryNode.Data.SubCategoryID;
                    node.Data.ProductTypeID = pCategoryNode.Data.ProductTypeID;
                    node.Data.IsMiniBarProduct = pProductType.IsMiniBar;
                    node.Data.IsMiniBarProduct = pProductType.IsMiniBar;
                    node.Data.StorageAreaID = storageAreaID;
                    node.Data.IsStockItem = false;
                    node.Data.ReOrderLevel = P.ReOrderLevel;
                    node.Data.Name = P.Name;
                    node.Data.Description = P.Description;
                    node.Data.ImageIndex = P.ImageIndex;
                    // Example with SalesQuantity 1 and ReOrderLevel 5: a stock item with balance 3
                    // turns orange, and one with 0.5 turns red. A recipe turns red at a balance of
                    // 0 or below, since mayShow reports 0 when any ingredient is short.
                    if (pProductType.IsMiniBar)
                    {
                        if (P.IsRecipe)
                        {
                            // "(R)" on a second line marks a recipe. The description is made
                            // non-null alongside it.
                            node.Data.Name += "\n(R)";
                            node.Data.Description = node.Data.Description ?? "";

                            if (currentBalance <= 0)
                            {
                                node.Data.ForeColor = Color.White;
                                node.Data.BackColor = Color.Red;
                            }
                        }
                        else if (P.IsStockItem)
                        {
                            node.Data.IsStockItem = true;
                            if (currentBalance < P.SalesQuantity)
                            {
                                node.Data.ForeColor = Color.White;
                                node.Data.BackColor = Color.Red;
                            }
                            else if (currentBalance <= P.ReOrderLevel)
                            {
                                node.Data.ForeColor = Color.Black;
                                node.Data.BackColor = Color.Orange;
                            }
                        }
                        else if (P.IsSmallProduct && currentBalance < P.SalesQuantity)
                        {
                            node.Data.ForeColor = Color.White;
                            node.Data.BackColor = Color.Red;
                        }
                    }
                    // Product nodes are leaves.
                    node.Children = null;
                    nodes.Add(checkNode(node));
                }
            }

            return nodes;
        }

        /// <summary>
        /// Adds a node for every active subcategory of the category, even one with no products.
        /// Each node inherits the category's storage area and gets its products from
        /// loadChargeSubCategoryProductNodes.
        /// </summary>
        static List<Node> loadChargeSubcategoryNodes(Node pCategoryNode, SdhProductType pProductType, bool pStockEnabled, SdhProduct pRoom)
        {
            List<Node> nodes = new List<Node>();

            if (SdlCache.SubCategories.Count > 0)
            {
                foreach (SubCategory S in SdlCache.SubCategories)
                {
                    if (S.IsActive && S.ProductTypeID == pCategoryNode.Data.ProductTypeID)
                    {
                        Node node = new Node();
                        node.Label = S.Name;
                        node.Data = new NodeInfo();
                        // The category node never sets ProductID, so this copies 0.
                        node.Data.ProductID = pCategoryNode.Data.ProductID;
                        node.Data.SubCategoryID = S.SubCategoryID;
                        node.Data.ProductTypeID = pCategoryNode.Data.ProductTypeID;
                        node.Data.StorageAreaID = pCategoryNode.Data.StorageAreaID;
                        node.Data.Name = S.Name;
                        node.Data.Description = S.Description;
                        node.Data.ImageIndex = 371; //SUBCATEGORY
                        node.Children = loadChargeSubCategoryProductNodes(pCategoryNode, node, pProductType, pStockEnabled, pRoom);
                        nodes.Add(checkNode(node));
                    }
                }
            }

            return nodes;
        }

        /// <summary>
        /// Lists products with any of their five subcategory slots equal to this subcategory. It
        /// applies the same activity filters, storage area choice, stock check and colouring as the
        /// direct-product method.
        /// </summary>
        static List<Node> loadChargeSubCategoryProductNodes(Node pCategoryNode, Node pSubCategoryNode, SdhProductType pProductType, bool pStockEnabled, SdhProduct pRoom)
        {
            List<Node> nodes = new List<Node>();

            if (SdlCache.Products.Count > 0)
            {
                foreach (SdhProduct P in SdlCache.Products)
                {
                    // Products with no subcategory at all are skipped before the slot comparison.
                    if (!P.IsActive || (P.IsSmallProduct && P.MasterProductID <= 0) || P.NeverSold || (P.SubCategoryID <= 0 && P.SubCategoryID2 <= 0 && P.SubCategoryID3 <= 0 && P.SubCategoryID4 <= 0 && P.SubCategoryID5 <= 0))
                        continue;

                    if (P.SubCategoryID != pSubCategoryNode.Data.SubCategoryID && P.SubCategoryID2 != pSubCategoryNode.Data.SubCategoryID && P.SubCategoryID3 != pSubCategoryNode.Data.SubCategoryID
                        && P.SubCategoryID4 != pSubCategoryNode.Data.SubCategoryID && P.SubCategoryID5 != pSubCategoryNode.Data.SubCategoryID)
                        continue;

                    decimal currentBalance = 0;
                    int storageAreaID = pProductType.IsMiniBar ? P.MiniBarStorageAreaID : pCategoryNode.Data.StorageAreaID;
                    // The category node's ProductTypeID equals pProductType's, so this matches the
                    // room override in the direct-product method.
                    if (pRoom != null && pRoom.MiniBarCategoryID > 0 && pCategoryNode.Data.ProductTypeID == pRoom.MiniBarCategoryID && pRoom.MiniBarStorageAreaID > 0)
                        storageAreaID = pRoom.MiniBarStorageAreaID;
                    if (pProductType.IsMiniBar && ! mayShow(P, storageAreaID, out currentBalance, pStockEnabled))
                        continue;

                    Node node = new Node();
                    node.Label = P.Name + " - " + P.Description;
                    node.Data = new NodeInfo();
                    node.Data.ProductID = P.ProductID;
                    node.Data.SubCategoryID = pSubCategoryNode.Data.SubCategoryID;
                    node.Data.ProductTypeID = pSubCategoryNode.Data.ProductTypeID;
                    node.Data.IsMiniBarProduct = pProductType.IsMiniBar;
                    node.Data.StorageAreaID = storageAreaID;
                    node.Data.IsStockItem = false;
                    node.Data.ReOrderLevel = P.ReOrderLevel;
                    node.Data.Name = P.Name;
                    node.Data.Description = P.Description;
                    node.Data.ImageIndex = P.ImageIndex;
                    if (pProductType.IsMiniBar)
                    {
                        if (P.IsRecipe)
                        {
                            node.Data.Name += "\n(R)";
                            node.Data.Description = node.Data.Description ?? "";
                            if (currentBalance <= 0)
                            {
                                node.Data.ForeColor = Color.White;
                                node.Data.BackColor = Color.Red;
                            }
                        }
                        else if (P.IsSmallProduct && currentBalance < P.SalesQuantity)
                        {
                            node.Data.ForeColor = Color.White;
                            node.Data.BackColor = Color.Red;
                        }
                        else if (P.IsStockItem)
                        {
                            node.Data.IsStockItem = true;
                            if (currentBalance < P.SalesQuantity)
                            {
                                node.Data.ForeColor = Color.White;
                                node.Data.BackColor = Color.Red;
                            }
                            else if (currentBalance <= P.ReOrderLevel)
                            {
                                node.Data.ForeColor = Color.Black;
                                node.Data.BackColor = Color.Orange;
                            }
                        }
                    }
                    node.Children = null;
                    nodes.Add(checkNode(node));
                }
            }

            return nodes;
        }

        /// <summary>
        /// Returns a corrected copy, so callers must use the returned node rather than the one they
        /// passed in.
        /// </summary>
        static Node checkNode(Node pNode)
        {
            // IN CASE THE NODE DOES NOT HAVE A PICTURE INDEX
            pNode.Data = checkNodeInfo(pNode.Data);

            return pNode;
        }
        static NodeInfo checkNodeInfo(NodeInfo pNodeInfo)
        {
            // Image index 2 is mapped to 394.
            if (pNodeInfo.ImageIndex == 0)
                pNodeInfo.ImageIndex = 994; //PRODUCT/OTHERS
            if (pNodeInfo.ImageIndex == 2)
                pNodeInfo.ImageIndex = 394;

            return pNodeInfo;
        }

        /// <summary>
        /// Returns whether a product may be shown and puts the balance found in pAvail. With stock
        /// disabled or no positive storage area, it returns true with pAvail 0.
        /// </summary>
        static bool mayShow(SdhProduct pProduct, int pStorageAreaID, out decimal pAvail, bool pStockEnabled)
        {
            pAvail = 0;

            if (!pStockEnabled || pStorageAreaID <= 0)
                return true;

            // Products that are never sold, or sold only in smaller units, are hidden.
            if (pProduct.NeverSold)
                return false;

            if (pProduct.OnlySoldSmallerUnits)
                return false;

            SdhProduct mproduct;
            // Recipes are never hidden. The loop stops at the first ingredient with a zero or
            // insufficient balance and leaves pAvail at 0; otherwise pAvail holds the last
            // ingredient's balance. Recipe balances come from GetCurrentBalance, which takes no
            // storage area.
            if (pProduct.IsRecipe)
            {
                // Ingredient ids are taken as of the current time.
                List<int> recipeProducts = Recipes.GetRecipeProductIDs(pProduct.ProductID, DateTime.Now);
                for (int c = 0; c < recipeProducts.Count; c++)
                {
                    mproduct = SdlCache.Products.FirstOrDefault(P => P.ProductID == recipeProducts[c]);
                    if (mproduct.ProductID <= 0)
                        mproduct = null;

                    // A small-unit ingredient is measured by its master product's balance. Below
                    // its SalesQuantity, the recipe reports 0.
                    if (mproduct.IsSmallProduct)
                    {
                        pAvail = SdhProducts.GetCurrentBalance(mproduct.MasterProductID);
                        if (pAvail < mproduct.SalesQuantity)
                        {
                            pAvail = 0;
                            return true;
                        }
                    }
                    else  
                        pAvail = SdhProducts.GetCurrentBalance(recipeProducts[c]);

                    // An ingredient with a balance of exactly 0 also ends the check.
                    if (pAvail == 0)
                        return true;
                }

                return true;
            }

            mproduct = SdlCache.Products.FirstOrDefault(P => P.ProductID == pProduct.MasterProductID);

            if (mproduct != null && mproduct.ProductID <= 0)
                mproduct = null;

            // A small-unit product is shown only if it is the one its master product names as
            // SmallUnitsProductID.
            if (pProduct.MasterProductID > 0 && mproduct.SmallUnitsProductID != pProduct.ProductID)
                return false;

            // Stock items use their own balance in the storage area, and small-unit products use
            // their master's. Any other product is shown with pAvail 0.
            if (pProduct.IsStockItem)
                pAvail = SdhProducts.GetCurrentBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);

            else if (pProduct.IsSmallProduct && pProduct.MasterProductID > 0) //CONSUMPTION FOR SMALL UNITS
                pAvail = SdhProducts.GetCurrentBalanceInStorageArea(pProduct.MasterProductID, pStorageAreaID);

            return true;
        }
    }
}
