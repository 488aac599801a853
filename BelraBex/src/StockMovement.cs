/*
 * Collects every kind of stock movement recorded for a product and storage area between two dates:
 * sales, stock-take variances, issues, transfers out and in, losses, goods received and returns.
 * GetStockMovementDetails creates an empty instance and calls the seven private getters in turn.
 * Each getter opens its own database handler, runs one batch of one to four SELECT statements,
 * maps the rows into its struct type and then replaces its list field. In every getter a product
 * or storage area ID of zero or less drops that filter, and a from date of DateTime.MinValue is
 * sent as SqlDateTime.MinValue. Where a product has a smaller-unit product, extra result sets read
 * that product's rows and pass their quantities through dbo.GetStockBalanceAsUnits.
 */
using System;
using System.Collections.Generic;

namespace BelraBex {
	/// <summary>
	/// Summary description for StockMovement.
	/// </summary>
	public class StockMovement {
		
		#region Structures
		
		/// <summary>
		/// Sale line read by getSalesMovement. It is filled from plain product rows, smaller-unit
		/// product rows and recipe ingredient rows, so one transaction can yield several entries
		/// with different ProductIDs.
		/// </summary>
		public struct SalesStruct {
			public int TransactionID;
			public int ProductID;
			public string Comments;
			public DateTime DateCreated;
			/// <summary>
			/// For plain rows Units is the transaction quantity rounded to two decimals. For
			/// smaller-unit and recipe rows it is whatever dbo.GetStockBalanceAsUnits returns for
			/// the scaled quantity.
			/// </summary>
			public decimal Units;
			public decimal CostPrice;
			/// <summary>
			/// Net of tax: Amount minus Tax1 for direct rows, and SellingPrice minus a tax
			/// recomputed from the category's tax percentage for recipe rows.
			/// </summary>
			public decimal SalesPrice;
		}

		/// <summary>
		/// Return line read by getReturnsMovement from transactions whose ReturnedDate falls in the
		/// window. getSalesMovement reads the same transaction table but leaves such rows out.
		/// </summary>
		public struct ReturnsStruct {
			public int TransactionID;
			public int ProductID;
			public decimal Units;
			public decimal CostPrice;
			public decimal SalesPrice;
			public string Comments;
			public DateTime ReturnedDate;
			public string ReturnedReason;
			public Enums.ReturnedTypes ReturnedType;
			/// <summary>
			/// Copied from the transaction's StockUpdated flag.
			/// </summary>
			public bool StockReturned;
		}
		
		/// <summary>
		/// One product line of a stock take whose schedule has been applied. DateCreated holds the
		/// schedule's DateStockUpdated value.
		/// </summary>
		public struct VarianceStruct {
			public int ScheduleID;
			public int ProductID;
			public DateTime DateCreated;
			/// <summary>
			/// Units recorded minus the balance available, passed through GetStockBalanceAsUnits. A
			/// positive value means more was counted than the system held; for example, 12 recorded
			/// against 10 available gives 2 before conversion.
			/// </summary>
			public decimal Variance;
			public string Reason;
			public decimal CostPrice;
		}
		
		/// <summary>
		/// Issued-out line. Quantitiy is rescaled for bulk products by getIssuedOutMovement, so it
		/// can differ from the stored quantity.
		/// </summary>
		public struct IssuedStruct {
			public int IssueID;
			public int ProductID;
			public DateTime DateIssued;
			public decimal Quantitiy;
			public string Reason;
			public decimal CostPrice;
		}
		
		#region Transfer Structure
		/// <summary>
		/// One SdlStockTransfer row. The same type serves both directions; the direction is given
		/// by which list in TransfersStruct holds it.
		/// </summary>
		public struct TransferedStruct {
			public int StockTransferID;
			public int ProductID;
			public int ToStorageAreaID;
			public int FromStorageAreaID;
			public DateTime TransferDate;
			public decimal Quantitiy;
			/// <summary>
			/// Average UnitPrice from SdlGoodsOnHand for the source area and product. Rows with a
			/// later StockTransferID are used when any exist, otherwise all rows; see
			/// getTransferedMovement.
			/// </summary>
			public decimal CostPrice;
		}
		
		/// <summary>
		/// Out holds transfers leaving the filtered storage area and In holds those arriving.
		/// </summary>
		public struct TransfersStruct {
			public List<TransferedStruct> In;
			public List<TransferedStruct> Out;
		}
		#endregion
		
		/// <summary>
		/// Stock loss line. Rows come from both the product itself and its smaller-unit product.
		/// </summary>
		public struct LossStruct {
			public int StockLossID;
			public int TransactionID;
			public int ProductID;
			public int StorageAreaID;
			public DateTime DateCreated;
			public string Reason;
			public decimal Quantitiy;
			/// <summary>
			/// Taken from the SdTransactions row linked by TransactionID, through a subquery in
			/// getStockLoss.
			/// </summary>
			public decimal CostPrice;
		}
		
		/// <summary>
		/// Goods received order line, joined to its header for the date, storage area and supplier.
		/// </summary>
		public struct GoodsRecievedStruct {
			public int GoodsID;
			public string OrderNumber;
			public DateTime DateRecieved;
			public int ProductID;
			public int StorageAreaID;
			public int SupplierID;
			/// <summary>
			/// Units received minus units returned on the order line, rounded to two decimals. A
			/// fully returned line therefore shows 0.
			/// </summary>
			public decimal Quantitiy;
			public decimal CostPrice;
		}
		#endregion
		
		#region Variables
		/// <summary>
		/// Each list field is replaced wholesale by its getter, not appended to, so only the latest
		/// query result is kept.
		/// </summary>
		private List<SalesStruct> mSales;
		private List<VarianceStruct> mVariances;
		private List<IssuedStruct> mIssues;
		/// <summary>
		/// Value-type field. getTransferedMovement writes In and Out through this field directly.
		/// Assigning them through the Transfers property would not compile, because the property
		/// returns a copy of the struct.
		/// </summary>
		private TransfersStruct mTransfers;
		private List<LossStruct> mLosses;
		private List<GoodsRecievedStruct> mGoodsRecieved;
		private List<ReturnsStruct> mReturns;
		#endregion
		
		#region Properties
		
		/// <summary>
		/// These properties hand out the list instances themselves, so a caller that changes a list
		/// changes this object's data.
		/// </summary>
		public List<SalesStruct> Sales {
			get { return mSales; }
		}

		public List<VarianceStruct> Variances {
			get { return mVariances; }
		}

		public List<IssuedStruct> Issues {
			get { return mIssues; }
		}

		/// <summary>
		/// Returns a copy of the struct, but its In and Out still refer to the same lists held
		/// here.
		/// </summary>
		public TransfersStruct Transfers {
			get { return mTransfers; }
		}

		public List<LossStruct> Losses {
			get { return mLosses; }
		}

		public List<GoodsRecievedStruct> GoodsRecieved {
			get { return mGoodsRecieved; }
		}

		public List<ReturnsStruct> Returns {
			get { return mReturns; }
		}
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Gives every list field an empty list, so the object is usable before any query runs.
		/// mTransfers is the exception: its In and Out stay null until getTransferedMovement
		/// assigns them, because a default struct holds null references.
		/// </summary>
		public StockMovement() {
			mSales = new List<SalesStruct>();
			mVariances = new List<VarianceStruct>();
			mIssues = new List<IssuedStruct>();
			mTransfers = new TransfersStruct();
			mLosses = new List<LossStruct>();
			mGoodsRecieved = new List<GoodsRecievedStruct>();
			mReturns = new List<ReturnsStruct>();
		}
		#endregion
		
		#region Static Methods
		/// <summary>
		/// The only place the getters are run. Each opens its own handler and fills its own field,
		/// so their order affects only which list is filled first. pSoldViaResConf reaches the
		/// sales query alone. Passing 0 for both IDs returns every product in every storage area
		/// within the window.
		/// </summary>
		public static StockMovement GetStockMovementDetails(int pProductID,int pStorageAreaID,DateTime pFromDate,DateTime pToDate,bool pSoldViaResConf) {
			StockMovement stockMovment = new StockMovement();
			stockMovment.getSalesMovement(pProductID, pStorageAreaID, pFromDate, pToDate,pSoldViaResConf);
			stockMovment.getStockTakeVariances(pProductID, pStorageAreaID, pFromDate, pToDate);
			stockMovment.getIssuedOutMovement(pProductID,pStorageAreaID,pFromDate,pToDate);
			stockMovment.getTransferedMovement(pProductID,pStorageAreaID,pFromDate,pToDate);
			stockMovment.getStockLoss(pProductID,pStorageAreaID,pFromDate,pToDate);
			stockMovment.getGoodsRecievedMovement(pProductID,pStorageAreaID,pFromDate,pToDate);
            stockMovment.getReturnsMovement(pProductID, pStorageAreaID, pFromDate, pToDate);
			return stockMovment;
		}
		#endregion
		
		#region Getters
		
		/// <summary>
		/// Builds one batch of four SELECTs and reads them in order with NextResult. The sets are:
		/// plain sales of the product, sales of its smaller-unit product, recipe ingredient usage
		/// for the product, and recipe ingredient usage for the smaller-unit product. Each reader
		/// block below indexes columns by the matching SELECT's layout, so a change to a column
		/// list must be mirrored in its block.
		/// </summary>
		private void getSalesMovement(int pProductID, int pStorageAreaID, DateTime pFromDate, DateTime pToDate,bool pSoldViaResConf) {
			List<SalesStruct> tmpSales = new List<SalesStruct>();
			SdhProduct aProduct = null;
			// Loaded only for a positive ID. It supplies SmallUnitsProductID for
			// @SmallerUnitProductID and gates the rows of the second result set.
			if (pProductID > 0) {
				aProduct = SdhProducts.GetProduct(pProductID);
			}
			string sql = " SELECT T.TransactionID,T.ProductID,T.DateCreated,ISNULL(CONVERT(DECIMAL(18, 2), T.Quantity), 0) AS SoldUnits,ISNULL(T.CostPrice, 0) AS CostPrice,ISNULL(T.Amount, 0) AS SalesAmount,T.Comments,ISNULL(T.Tax1, 0) AS SalesTax FROM SdTransactions T INNER JOIN SdlProducts P ON P.ProductID=T.ProductID WHERE ";
			// true selects transactions with StockUpdated false and no PosTabID; false selects
			// StockUpdated true with a PosTabID. The same switch is repeated in every SELECT of
			// the batch, so all four sets cover the same kind of sale.
			if (pSoldViaResConf) {
				sql += " T.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND T.PosTabID IS NULL";
			}else {
				sql += " T.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND T.PosTabID IS NOT NULL";
			}
			// The window excludes its start and includes its end. With FromDate at midnight, a
			// sale stamped exactly at midnight is left out and one a second later is included.
			// Rows with Cancel_TransactionID set are dropped.
			sql += " AND T.DateCreated > @FromDate AND T.DateCreated <= @ToDate AND T.Cancel_TransactionID IS NULL" + (pProductID > 0 ? " AND T.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND T.StorageAreaID = @StorageAreaID" : "");
			// Keeps only transactions that have not been returned; a ReturnedDate at or below the
			// cast minimum datetime counts as not returned. Transactions with a later ReturnedDate
			// are reported by getReturnsMovement instead.
			sql += " AND (T.ReturnedDate IS NULL OR T.ReturnedDate <= CAST('1753-1-1' AS DATETIME))";
			// Second set: the same filters, but for the smaller-unit product. P joins on that
			// product, and its SalesQuantity (0 treated as 1) multiplies the quantity before
			// GetStockBalanceAsUnits. For example, quantity 3 with SalesQuantity 6 passes 18, and
			// with SalesQuantity 0 passes 3.
			sql += " SELECT T.TransactionID,T.ProductID,T.DateCreated,dbo.GetStockBalanceAsUnits(T.ProductID, (ISNULL(T.Quantity, 0) * (CASE WHEN P.SalesQuantity <> 0 THEN P.SalesQuantity ELSE 1 END))) AS SoldUnits,ISNULL(T.CostPrice, 0) AS CostPrice,ISNULL(T.Amount, 0) AS SalesAmount,T.Comments,ISNULL(T.Tax1, 0) AS SalesTax FROM SdTransactions T INNER JOIN SdlProducts P ON P.ProductID=T.ProductID WHERE ";
			if (pSoldViaResConf) {
				sql += " T.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND T.PosTabID IS NULL";
			}else {
				sql += " T.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND T.PosTabID IS NOT NULL";
			}
			sql += " AND T.DateCreated > @FromDate AND T.DateCreated <= @ToDate AND T.Cancel_TransactionID IS NULL" + (pProductID > 0 ? " AND T.ProductID = @SmallerUnitProductID" : "") + (pStorageAreaID > 0 ? " AND T.StorageAreaID = @StorageAreaID" : "");
			sql += " AND (T.ReturnedDate IS NULL OR T.ReturnedDate <= CAST('1753-1-1' AS DATETIME))";
			// Third set: ingredient lines of recipe sales. The join takes the SdlRecipeProductsQty
			// link row for @ProductID with the latest AppliedDate not after the sale. The quantity
			// is the latest ingredient quantity for that recipe applied by the sale date, times
			// the transaction quantity, through GetStockBalanceAsUnits. Prices come from
			// SxTransactionRecipeProducts, and CategoryID is returned for the tax lookup.
			string recipeSql = " SELECT SdTransactions.TransactionID,RPQ.ProductID,SdTransactions.DateCreated,(dbo.GetStockBalanceAsUnits(RPQ.ProductID, (SELECT TOP 1 TempRPQ.Quantity FROM SdlRecipeProductsQty TempRPQ"+ System.Environment.NewLine+ "WHERE"+ System.Environment.NewLine+ "TempRPQ.ProductID = RPQ.ProductID"+System.Environment.NewLine+ "AND TempRPQ.RecipeID = TRP.RecipeID"+System.Environment.NewLine+ "AND TempRPQ.AppliedDate <= SdTransactions.DateCreated"+System.Environment.NewLine+ "ORDER BY TempRPQ.AppliedDate DESC)) * SdTransactions.Quantity) AS MeasurementQuantity,ISNULL(TRP.CostPrice, 0) AS CostPrice,ISNULL(TRP.SellingPrice, 0) AS SellingPrice,SdTransactions.Comments,SdTransactions.CategoryID FROM SdTransactions INNER JOIN SdlRecipeProductsQty RPQ ON RPQ.LinkID = (" + System.Environment.NewLine+ "SELECT TOP 1 RPQ.LinkID"+System.Environment.NewLine+ "FROM SdlRecipeProductsQty RPQ"+System.Environment.NewLine+ "WHERE RPQ.ProductID = @ProductID"+System.Environment.NewLine+ "AND RPQ.AppliedDate <= SdTransactions.DateCreated"+System.Environment.NewLine+ "ORDER BY RPQ.AppliedDate DESC " + System.Environment.NewLine+ ") INNER JOIN SxTransactionRecipeProducts TRP ON TRP.TransactionID = SdTransactions.TransactionID AND TRP.ProductID = RPQ.ProductID WHERE ";
			if (pSoldViaResConf) {
				recipeSql += " SdTransactions.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.PosTabID IS NULL";
			}else {
				recipeSql += " SdTransactions.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.PosTabID IS NOT NULL";
			}
			// With a product filter, the sold product must be flagged IsRecipe. The ingredient
			// match itself comes from the join on @ProductID.
			recipeSql += " AND SdTransactions.DateCreated > @FromDate AND SdTransactions.DateCreated <= @ToDate AND SdTransactions.Cancel_TransactionID IS NULL" + (pProductID > 0 ? " AND SdTransactions.ProductID IN (SELECT RP.ProductID FROM SdlProducts RP WHERE RP.IsRecipe= " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")" : "") + (pStorageAreaID > 0 ? " AND SdTransactions.StorageAreaID = @StorageAreaID" : "");
			recipeSql += " AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME))";
			// Fourth set: the same recipe query keyed by @SmallerUnitProductID.
			recipeSql += " SELECT SdTransactions.TransactionID,RPQ.ProductID,SdTransactions.DateCreated,(dbo.GetStockBalanceAsUnits(RPQ.ProductID, (SELECT TOP 1 TempRPQ.Quantity FROM SdlRecipeProductsQty TempRPQ" + System.Environment.NewLine + "WHERE" + System.Environment.NewLine + "TempRPQ.ProductID = RPQ.ProductID" + System.Environment.NewLine + "AND TempRPQ.RecipeID = TRP.RecipeID" + System.Environment.NewLine + "AND TempRPQ.AppliedDate <= SdTransactions.DateCreated" + System.Environment.NewLine + "ORDER BY TempRPQ.AppliedDate DESC)) * SdTransactions.Quantity) AS MeasurementQuantity,ISNULL(TRP.CostPrice, 0) AS CostPrice,ISNULL(TRP.SellingPrice, 0) AS SellingPrice,SdTransactions.Comments,SdTransactions.CategoryID FROM SdTransactions INNER JOIN SdlRecipeProductsQty RPQ ON RPQ.LinkID = (" + System.Environment.NewLine + "SELECT TOP 1 RPQ.LinkID" + System.Environment.NewLine + "FROM SdlRecipeProductsQty RPQ" + System.Environment.NewLine + "WHERE RPQ.ProductID = @SmallerUnitProductID" + System.Environment.NewLine + "AND RPQ.AppliedDate <= SdTransactions.DateCreated" + System.Environment.NewLine + "ORDER BY RPQ.AppliedDate DESC " + System.Environment.NewLine + ") INNER JOIN SxTransactionRecipeProducts TRP ON TRP.TransactionID = SdTransactions.TransactionID AND TRP.ProductID = RPQ.ProductID WHERE ";
			if (pSoldViaResConf) {
				recipeSql += " SdTransactions.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.PosTabID IS NULL";
			}else {
				recipeSql += " SdTransactions.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.PosTabID IS NOT NULL";
			}
			recipeSql += " AND SdTransactions.DateCreated > @FromDate AND SdTransactions.DateCreated <= @ToDate AND SdTransactions.Cancel_TransactionID IS NULL" + (pProductID > 0 ? " AND SdTransactions.ProductID IN (SELECT RP.ProductID FROM SdlProducts RP WHERE RP.IsRecipe= " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")" : "") + (pStorageAreaID > 0 ? " AND SdTransactions.StorageAreaID = @StorageAreaID" : "");
			recipeSql += " AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME))";
			// The recipe SELECTs are appended after the two plain ones, fixing the result-set
			// order the reader relies on.
			sql += recipeSql;
			// The handler, its command and the reader live only inside this block and are disposed
			// when it ends.
			using (DatabaseHandlers.DatabaseInterface.IDatabase aDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler()) {
				aDatabase.CreateCommand(sql);
				aDatabase.SetCommandTimeout(0);
				// SQL Server datetime cannot hold DateTime.MinValue, so an open start date is sent
				// as SqlDateTime.MinValue. ToDate gets no such substitution and has to lie within
				// the datetime range.
				aDatabase.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue : pFromDate, System.Data.ParameterDirection.Input);
				aDatabase.AddParameter("@ToDate",   System.Data.DbType.DateTime, pToDate,   System.Data.ParameterDirection.Input);
				if (pProductID > 0) {
					aDatabase.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
					if (aProduct != null && aProduct.ProductID > 0) {
						// Bound only when the product loaded with a positive ID. Its
						// SmallUnitsProductID is sent as it is, including 0.
						aDatabase.AddParameter("@SmallerUnitProductID", System.Data.DbType.Int32, aProduct.SmallUnitsProductID, System.Data.ParameterDirection.Input);
					}
				}
				if (pStorageAreaID > 0) {
					aDatabase.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
				}
				using (System.Data.Common.DbDataReader dr = aDatabase.ExecuteReader()) {
					if (dr.HasRows) {
						while (dr.Read()) {
							SalesStruct newSale = new SalesStruct();
							newSale.TransactionID = aDatabase.SQLGetId(dr, 0);
							newSale.ProductID = aDatabase.SQLGetId(dr, 1);
							newSale.DateCreated = aDatabase.SQLGetDateTime(dr,  2);
							newSale.Units = aDatabase.SQLGetDecimal(dr, 3);
							newSale.CostPrice = aDatabase.SQLGetDecimal(dr, 4);
							// Column 5 is Amount and column 7 is Tax1. For example, Amount 115
							// with Tax1 15 gives SalesPrice 100.
							newSale.SalesPrice = aDatabase.SQLGetDecimal(dr, 5)-aDatabase.SQLGetDecimal(dr, 7);//Exclude tax
							newSale.Comments = aDatabase.SQLGetString(dr, 6);
							tmpSales.Add(newSale);
						}
					}
					if (dr.NextResult()) {
						if (dr.HasRows) {
							while (dr.Read()) {
								// Rows of the smaller-unit set are kept only when the product has
								// a SmallUnitsProductID above zero; otherwise they are read and
								// discarded.
								if (aProduct != null && aProduct.SmallUnitsProductID > 0) {
									SalesStruct newSale = new SalesStruct();
									newSale.TransactionID = aDatabase.SQLGetId(dr, 0);
									newSale.ProductID = aDatabase.SQLGetId(dr, 1);
									newSale.DateCreated = aDatabase.SQLGetDateTime(dr,  2);
									newSale.Units = aDatabase.SQLGetDecimal(dr, 3);
									newSale.CostPrice = aDatabase.SQLGetDecimal(dr, 4);
									newSale.SalesPrice = aDatabase.SQLGetDecimal(dr, 5) -aDatabase.SQLGetDecimal(dr, 7);//Exclude tax
									newSale.Comments = aDatabase.SQLGetString(dr, 6);
									tmpSales.Add(newSale);
								}
							}
						}
					}
					if (dr.NextResult()) {
						if (dr.HasRows) {
							while (dr.Read()) {
								// Here column 5 is the recipe line's SellingPrice and column 7 is
								// CategoryID, not Tax1, so the tax is recomputed. The category's
								// tax percentage goes with the selling price through
								// SdlCache.CalcTax, and that tax is subtracted. If CalcTax
								// returned 15 for a selling price of 115, SalesPrice would be 100.
								decimal taxUnits = aDatabase.SQLGetDecimal(dr, 5);
								decimal taxPer = SdhTaxes.GetTaxPercentage(SdhTaxes.GetTaxID(aDatabase.SQLGetId(dr,7)), -1);
								decimal taxAmount = SdlCache.CalcTax(taxUnits,taxPer);
								SalesStruct newSale = new SalesStruct();
								newSale.TransactionID = aDatabase.SQLGetId(dr, 0);
								newSale.ProductID = aDatabase.SQLGetId(dr, 1);
								newSale.DateCreated = aDatabase.SQLGetDateTime(dr,  2);
								newSale.Units = aDatabase.SQLGetDecimal(dr, 3);
								newSale.CostPrice = aDatabase.SQLGetDecimal(dr, 4);
								newSale.SalesPrice =taxUnits- taxAmount;
								newSale.Comments = aDatabase.SQLGetString(dr, 6);
								tmpSales.Add(newSale);
							}
						}
					}
					// Same mapping for the smaller-unit recipe set. Unlike the second set, no
					// SmallUnitsProductID check gates these rows.
					if (dr.NextResult()) {
						if (dr.HasRows) {
							while (dr.Read()) {
									decimal taxUnits = aDatabase.SQLGetDecimal(dr, 5);
									decimal taxPer = SdhTaxes.GetTaxPercentage(SdhTaxes.GetTaxID(aDatabase.SQLGetId(dr,7)), -1);
									decimal taxAmount = SdlCache.CalcTax(taxUnits,taxPer);
									SalesStruct newSale = new SalesStruct();
									newSale.TransactionID = aDatabase.SQLGetId(dr, 0);
									newSale.ProductID = aDatabase.SQLGetId(dr, 1);
									newSale.DateCreated = aDatabase.SQLGetDateTime(dr,  2);
									newSale.Units = aDatabase.SQLGetDecimal(dr, 3);
									newSale.CostPrice = aDatabase.SQLGetDecimal(dr, 4);
									newSale.SalesPrice =taxUnits- taxAmount;
									newSale.Comments = aDatabase.SQLGetString(dr, 6);
									tmpSales.Add(newSale);
							}
						}
					}
				}
			}
			// The list is swapped in only after the reader closes, so an exception during reading
			// leaves the previous mSales in place.
			this.mSales = tmpSales;
		}
		
		/// <summary>
		/// Reads stock-take variances for schedules that have been applied, from a single result
		/// set.
		/// </summary>
		private void getStockTakeVariances(int pProductID,int pStorageAreaID,DateTime pFromDate,DateTime pToDate) {
            // Milliseconds are stripped from the start because the query compares DateStockUpdated
            // after converting it through style 120 text, which drops fractions of a second. For
            // example, 10:00:00.750 becomes 10:00:00.000, so an update stamped 10:00:00.400 still
            // matches. ToDate keeps its milliseconds.
            pFromDate = pFromDate.AddMilliseconds(-(pFromDate.Millisecond));
			List<VarianceStruct> tmpVariances = new List<VarianceStruct>();
			// Unlike most getters, this window includes its start (>=). The product filter applies
			// to the stock-take line and the storage area filter to the schedule.
			string sql = " SELECT  SC.ScheduleID,ST.ProductID,SC.DateStockUpdated,dbo.GetStockBalanceAsUnits(ST.ProductID,(ST.UnitsRecorded - ST.BalanceAvailable)) AS Variance,ST.Reason,ST.CostPrice FROM SdlStockSchedule SC INNER JOIN SdlStockTake ST ON ST.ScheduleID = SC.ScheduleID WHERE SC.DateStockUpdated IS NOT NULL AND CONVERT(DATETIME, CONVERT(VARCHAR(20), SC.DateStockUpdated, 120)) >= @FromDate AND CONVERT(DATETIME, CONVERT(VARCHAR(20), SC.DateStockUpdated, 120)) <= @ToDate" + (pProductID > 0 ? " AND ST.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND SC.StorageAreaID = @StorageAreaID" : "");
			using (DatabaseHandlers.DatabaseInterface.IDatabase aDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler()) {
				aDatabase.CreateCommand(sql);
				aDatabase.SetCommandTimeout(0);
				aDatabase.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue : pFromDate, System.Data.ParameterDirection.Input);
				aDatabase.AddParameter("@ToDate",   System.Data.DbType.DateTime, pToDate,   System.Data.ParameterDirection.Input);
				if (pProductID > 0) {
					aDatabase.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
				}
				if (pStorageAreaID > 0) {
					aDatabase.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
				}
				using (System.Data.Common.DbDataReader dr = aDatabase.ExecuteReader()) {
					if (dr.HasRows) {
						while (dr.Read()) {
							VarianceStruct newVariance = new VarianceStruct();
							newVariance.ScheduleID = aDatabase.SQLGetId(dr, 0);
							newVariance.ProductID = aDatabase.SQLGetId(dr, 1);
							newVariance.DateCreated = aDatabase.SQLGetDateTime(dr,  2);
							newVariance.Variance = aDatabase.SQLGetDecimal(dr, 3);
							newVariance.Reason = aDatabase.SQLGetString(dr, 4);
							newVariance.CostPrice = aDatabase.SQLGetDecimal(dr, 5);
							tmpVariances.Add(newVariance);
						}
					}
				}
			}
			this.mVariances = tmpVariances;
		}
		
		/// <summary>
		/// Reads issued-out stock from one result set. The quantity is rounded to two decimals in
		/// SQL and rescaled per product below.
		/// </summary>
		private void getIssuedOutMovement(int pProductID,int pStorageAreaID,DateTime pFromDate,DateTime pToDate) {
			List<IssuedStruct> tmpIssues = new List<IssuedStruct>();
			// The window excludes its start and includes its end.
			string sql = " SELECT I.IssueID,I.ProductID,I.DateIssued,CONVERT(DECIMAL(18, 2), I.Quantity),I.Reason,ISNULL(I.CostPrice, 0) AS CostPrice" + System.Environment.NewLine + "	FROM SdlIssuedStock I " + System.Environment.NewLine + "WHERE I.DateIssued > @FromDate AND I.DateIssued <= @ToDate" + (pProductID > 0 ? " AND I.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND I.StorageAreaID = @StorageAreaID" : "") ;
			using (DatabaseHandlers.DatabaseInterface.IDatabase aDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler()) {

				aDatabase.CreateCommand(sql);
				aDatabase.SetCommandTimeout(0);
				aDatabase.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue : pFromDate, System.Data.ParameterDirection.Input);
				aDatabase.AddParameter("@ToDate",   System.Data.DbType.DateTime, pToDate,   System.Data.ParameterDirection.Input);
				if (pProductID > 0) {
					aDatabase.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
				}
				if (pStorageAreaID > 0) {
					aDatabase.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
				}
				using (System.Data.Common.DbDataReader dr = aDatabase.ExecuteReader()) {
					if (dr.HasRows) {
						while (dr.Read()) {
							// The product is looked up per row from SdlCache, so every issued row
							// needs a cached product for its ProductID.
							SdhProduct aProduct = SdlCache.GetProduct(aDatabase.SQLGetId(dr, 1));
							decimal issueQty = aDatabase.SQLGetDecimal(dr, 3);
							//convert issued quantity to KG
							decimal issuedUnits = issueQty;
							// Only bulk products are rescaled: a volume quantity of 2500 becomes
							// 2.5 and a weight quantity of 3000000 becomes 3. Any other
							// measurement type, or any non-bulk product, keeps the stored
							// quantity.
							if (aProduct.IsBulkProduct) {
								if (aProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume) { //kgs
									issuedUnits = (issueQty / 1000);
								}else if (aProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight) { //kgs
									issuedUnits = (issueQty / 1000000);
								}
							}
							IssuedStruct newIssue = new IssuedStruct();
							newIssue.IssueID = aDatabase.SQLGetId(dr, 0);
							newIssue.ProductID = aDatabase.SQLGetId(dr, 1);
							newIssue.DateIssued = aDatabase.SQLGetDateTime(dr,  2);
							newIssue.Quantitiy = issuedUnits;
							newIssue.Reason = aDatabase.SQLGetString(dr, 4);
							newIssue.CostPrice = aDatabase.SQLGetDecimal(dr, 5);
							tmpIssues.Add(newIssue);
						}
					}
				}
			}
			this.mIssues = tmpIssues;
		}
		
		/// <summary>
		/// Runs two result sets over SdlStockTransfer. The first, filtered on the source area,
		/// becomes Out; the second, filtered on the destination area, becomes In. With no storage
		/// area filter both sets hold every transfer in the window, so each transfer then appears
		/// in both lists.
		/// </summary>
		private void getTransferedMovement(int pProductID,int pStorageAreaID,DateTime pFromDate,DateTime pToDate) {
			List<TransferedStruct> tmpTransfers = new List<TransferedStruct>();
			string sql = string.Empty;
			// CostPrice: ISNULL first tries the average UnitPrice of goods-on-hand rows for the
			// source area and product with a StockTransferID greater than this transfer's. It
			// falls back to the average over all such rows. For example, later rows priced 4 and 6
			// give 5 whatever the older rows hold. If neither subquery finds rows, the value is
			// null.
			sql += " SELECT STFrom.StockTransferID,STFrom.ProductID,STFrom.ToStorageAreaID,STFrom.FromStorageAreaID,STFrom.TransferDate,ISNULL(STFrom.Units, 0) AS StockTransferFromUnits,ISNULL( (SELECT AVG(SdlGoodsOnHand.UnitPrice) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.StockTransferID>STFrom.StockTransferID AND SdlGoodsOnHand.StorageAreaID=STFrom.FromStorageAreaID AND SdlGoodsOnHand.ProductID=STFrom.ProductID),(SELECT AVG(SdlGoodsOnHand.UnitPrice) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.StorageAreaID=STFrom.FromStorageAreaID AND SdlGoodsOnHand.ProductID=STFrom.ProductID) ) AS CostPrice FROM SdlStockTransfer STFrom WHERE STFrom.TransferDate > @FromDate AND STFrom.TransferDate <= @ToDate" + (pProductID > 0 ? " AND STFrom.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND STFrom.FromStorageAreaID = @StorageAreaID" : "");
			// Incoming set. Its cost is still priced from FromStorageAreaID, not the receiving
			// area, and it reuses the outgoing column alias.
			sql += " SELECT STTo.StockTransferID,STTo.ProductID,STTo.ToStorageAreaID,STTo.FromStorageAreaID,STTo.TransferDate,ISNULL(STTo.Units, 0) AS StockTransferFromUnits,ISNULL( (SELECT AVG(SdlGoodsOnHand.UnitPrice) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.StockTransferID>STTo.StockTransferID AND SdlGoodsOnHand.StorageAreaID=STTo.FromStorageAreaID AND SdlGoodsOnHand.ProductID=STTo.ProductID),(SELECT AVG(SdlGoodsOnHand.UnitPrice) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.StorageAreaID=STTo.FromStorageAreaID AND SdlGoodsOnHand.ProductID=STTo.ProductID) ) AS CostPrice FROM SdlStockTransfer STTo WHERE STTo.TransferDate > @FromDate AND STTo.TransferDate <= @ToDate" + (pProductID > 0 ? " AND STTo.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND STTo.ToStorageAreaID = @StorageAreaID" : "") ;
			using (DatabaseHandlers.DatabaseInterface.IDatabase aDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler()) {

				aDatabase.CreateCommand(sql);
				aDatabase.SetCommandTimeout(0);
				aDatabase.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue : pFromDate, System.Data.ParameterDirection.Input);
				aDatabase.AddParameter("@ToDate",   System.Data.DbType.DateTime, pToDate,   System.Data.ParameterDirection.Input);
				if (pProductID > 0) {
					aDatabase.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
				}
				if (pStorageAreaID > 0) {
					aDatabase.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
				}
				using (System.Data.Common.DbDataReader dr = aDatabase.ExecuteReader()) {
					tmpTransfers = new List<TransferedStruct>();
					if (dr.HasRows) {
						while (dr.Read()) {
							TransferedStruct newTransfer = new TransferedStruct();
							newTransfer.StockTransferID = aDatabase.SQLGetId(dr, 0);
							newTransfer.ProductID = aDatabase.SQLGetId(dr, 1);
							newTransfer.ToStorageAreaID = aDatabase.SQLGetId(dr, 2);
							newTransfer.FromStorageAreaID = aDatabase.SQLGetId(dr, 3);
							newTransfer.TransferDate = aDatabase.SQLGetDateTime(dr,  4);
							newTransfer.Quantitiy = aDatabase.SQLGetDecimal(dr, 5);
							newTransfer.CostPrice = aDatabase.SQLGetDecimal(dr, 6);
							tmpTransfers.Add(newTransfer);
						}
					}
					// Out is assigned before NextResult, so it is set even when the batch yields
					// no second result. In that case In receives the fresh empty list.
					this.mTransfers.Out = tmpTransfers;
					tmpTransfers = new List<TransferedStruct>();
					if (dr.NextResult()) {
						if (dr.HasRows) {
							while (dr.Read()) {
								TransferedStruct newTransfer = new TransferedStruct();
								newTransfer.StockTransferID = aDatabase.SQLGetId(dr, 0);
								newTransfer.ProductID = aDatabase.SQLGetId(dr, 1);
								newTransfer.ToStorageAreaID = aDatabase.SQLGetId(dr, 2);
								newTransfer.FromStorageAreaID = aDatabase.SQLGetId(dr, 3);
								newTransfer.TransferDate = aDatabase.SQLGetDateTime(dr,  4);
								newTransfer.Quantitiy = aDatabase.SQLGetDecimal(dr, 5);
								newTransfer.CostPrice = aDatabase.SQLGetDecimal(dr, 6);
								tmpTransfers.Add(newTransfer);
							}
						}
					}
					this.mTransfers.In = tmpTransfers;
				}
			}
		}
		
		/// <summary>
		/// Reads stock losses in two result sets, the product's own rows and rows for its
		/// smaller-unit product, and appends both to one list.
		/// </summary>
		private void getStockLoss(int pProductID,int pStorageAreaID,DateTime pFromDate,DateTime pToDate) {
			List<LossStruct> tmpLosses = new List<LossStruct>();
			SdhProduct aProduct = null;
			if (pProductID > 0) {
				aProduct = SdhProducts.GetProduct(pProductID);
			}
			// CostPrice comes from the linked sale transaction found by TransactionID. The window
			// excludes its start and includes its end.
			string stockLoss = "  SELECT SL.StockLossID ,SL.TransactionID ,SL.ProductID ,SL.StorageAreaID ,SL.DateCreated ,SL.Reason,ISNULL(SL.Quantity, 0) AS StockLossUnits,(SELECT ISNULL(SdTransactions.CostPrice, 0) FROM SdTransactions WHERE SdTransactions.TransactionID = SL.TransactionID) AS CostPrice FROM SdlStockLoss SL WHERE SL.DateCreated > @FromDate AND SL.DateCreated <= @ToDate" + (pProductID > 0 ? " AND SL.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND SL.StorageAreaID = @StorageAreaID" : "");
			// For the smaller-unit product the quantity is rounded to two decimals, multiplied by
			// SalesQuantity (0 treated as 1) and passed to GetStockBalanceAsUnits. For example,
			// 2.5 lost at SalesQuantity 4 passes 10.
			stockLoss += "  SELECT SL.StockLossID,SL.TransactionID,SL.ProductID,SL.StorageAreaID,SL.DateCreated,SL.Reason,dbo.GetStockBalanceAsUnits(SL.ProductID, ISNULL(CONVERT(DECIMAL(18, 2), SL.Quantity), 0) * (CASE WHEN P.SalesQuantity <> 0 THEN P.SalesQuantity ELSE 1 END)) AS StockLossUnits,(SELECT ISNULL(SdTransactions.CostPrice, 0) FROM SdTransactions WHERE SdTransactions.TransactionID = SL.TransactionID) AS CostPrice FROM SdlStockLoss SL  INNER JOIN SdlProducts P ON P.ProductID=SL.ProductID WHERE SL.DateCreated > @FromDate AND SL.DateCreated <= @ToDate" + (pProductID > 0 ? " AND SL.ProductID = @SmallerUnitProductID" : "") + (pStorageAreaID > 0 ? " AND SL.StorageAreaID = @StorageAreaID" : "") ;
			using (DatabaseHandlers.DatabaseInterface.IDatabase aDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler()) {

				aDatabase.CreateCommand(stockLoss);
				aDatabase.SetCommandTimeout(0);
				aDatabase.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue : pFromDate, System.Data.ParameterDirection.Input);
				aDatabase.AddParameter("@ToDate",   System.Data.DbType.DateTime, pToDate,   System.Data.ParameterDirection.Input);
				if (pProductID > 0) {
					aDatabase.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
					if (aProduct != null && aProduct.ProductID > 0) {
						aDatabase.AddParameter("@SmallerUnitProductID", System.Data.DbType.Int32, aProduct.SmallUnitsProductID, System.Data.ParameterDirection.Input);
					}
				}
				if (pStorageAreaID > 0) {
					aDatabase.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
				}
				using (System.Data.Common.DbDataReader dr = aDatabase.ExecuteReader()) {
					if (dr.HasRows) {
						while (dr.Read()) {
							LossStruct newLoss = new LossStruct();
							newLoss.StockLossID = aDatabase.SQLGetId(dr, 0);
							newLoss.TransactionID = aDatabase.SQLGetId(dr, 1);
							newLoss.ProductID = aDatabase.SQLGetId(dr, 2);
							newLoss.StorageAreaID = aDatabase.SQLGetId(dr, 3);
							newLoss.DateCreated = aDatabase.SQLGetDateTime(dr,  4);
							newLoss.Reason = aDatabase.SQLGetString(dr, 5);
							newLoss.Quantitiy = aDatabase.SQLGetDecimal(dr, 6);
							newLoss.CostPrice = aDatabase.SQLGetDecimal(dr, 7);
							tmpLosses.Add(newLoss);
						}
					}
					// Rows of this set are added without the SmallUnitsProductID check that the
					// sales reader applies.
					if (dr.NextResult()) {
						if (dr.HasRows) {
							while (dr.Read()) {
								LossStruct newLoss = new LossStruct();
								newLoss.StockLossID = aDatabase.SQLGetId(dr, 0);
								newLoss.TransactionID = aDatabase.SQLGetId(dr, 1);
								newLoss.ProductID = aDatabase.SQLGetId(dr, 2);
								newLoss.StorageAreaID = aDatabase.SQLGetId(dr, 3);
								newLoss.DateCreated = aDatabase.SQLGetDateTime(dr,  4);
								newLoss.Reason = aDatabase.SQLGetString(dr, 5);
								newLoss.Quantitiy = aDatabase.SQLGetDecimal(dr, 6);
								newLoss.CostPrice = aDatabase.SQLGetDecimal(dr, 7);
								tmpLosses.Add(newLoss);
							}
						}
					}
				}
			}
			this.mLosses = tmpLosses;
		}
		#region getGoodsRecievedMovement
		/// <summary>
		/// Reads goods received lines from one result set.
		/// </summary>
		private void getGoodsRecievedMovement(int pProductID,int pStorageAreaID,DateTime pFromDate,DateTime pToDate) {
			List<GoodsRecievedStruct> tmpGoodsRecieved = new List<GoodsRecievedStruct>();
			// The date, product and area filters sit in the INNER JOIN condition, which filters
			// the same way a WHERE clause would. Both ends of the window are inclusive, and orders
			// whose number starts with the quoted prefix are left out.
			string sql = " SELECT D.GoodsID,H.OrderNumber,H.DateTimeReceived,D.ProductID,H.StorageAreaID,H.SupplierID,CONVERT(DECIMAL(18, 2), (D.NumUnitsReceived - D.NumUnitsReturned)) AS Quantity,CONVERT(DECIMAL(18, 2), D.UnitPrice) AS CostPrice FROM SdlGoodsReceivedDetail D INNER JOIN SdlGoodsReceivedHeader H ON H.DateTimeReceived >= @FromDate AND H.DateTimeReceived <= @ToDate AND H.OrderNumber = D.OrderNumber" + (pProductID > 0 ? " AND D.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND H.StorageAreaID = @StorageAreaID" : "") + " AND H.OrderNumber NOT LIKE 'SEMPER VARIANCE%'";
			using (DatabaseHandlers.DatabaseInterface.IDatabase aDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler()) {
				aDatabase.CreateCommand(sql);
				aDatabase.SetCommandTimeout(0);
				aDatabase.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue : pFromDate, System.Data.ParameterDirection.Input);
				aDatabase.AddParameter("@ToDate",   System.Data.DbType.DateTime, pToDate,   System.Data.ParameterDirection.Input);
				if (pProductID > 0) {
					aDatabase.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
				}
				if (pStorageAreaID > 0) {
					aDatabase.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
				}
				using (System.Data.Common.DbDataReader dr = aDatabase.ExecuteReader()) {
					if (dr.HasRows) {
						while (dr.Read()) {
							GoodsRecievedStruct newGoodsRecieved = new GoodsRecievedStruct();
							newGoodsRecieved.GoodsID = aDatabase.SQLGetId(dr, 0);
							newGoodsRecieved.OrderNumber = aDatabase.SQLGetString(dr, 1);
							newGoodsRecieved.DateRecieved = aDatabase.SQLGetDateTime(dr,  2);
							newGoodsRecieved.ProductID = aDatabase.SQLGetId(dr, 3);
							newGoodsRecieved.StorageAreaID = aDatabase.SQLGetId(dr, 4);
							newGoodsRecieved.SupplierID = aDatabase.SQLGetId(dr, 5);
							newGoodsRecieved.Quantitiy = aDatabase.SQLGetDecimal(dr, 6);
							newGoodsRecieved.CostPrice = aDatabase.SQLGetDecimal(dr, 7);
							tmpGoodsRecieved.Add(newGoodsRecieved);
						}
					}
				}
			}
			this.mGoodsRecieved = tmpGoodsRecieved;
		}
		#endregion
        #region getReturns
        /// <summary>
        /// Reads returns of tabbed sales (PosTabID set) whose ReturnedDate falls in an inclusive
        /// window. It uses two result sets, the product's own rows and its smaller-unit product's
        /// rows; the latter are scaled by SalesQuantity as in the sales query.
        /// </summary>
        private void getReturnsMovement(int pProductID, int pStorageAreaID, DateTime pFromDate, DateTime pToDate) {
            List<ReturnsStruct> tmpReturns = new List<ReturnsStruct>();
			string sql = string.Empty;
            sql = "SELECT  T.TransactionID,T.ProductID,ISNULL(CONVERT(DECIMAL(18, 2), T.Quantity), 0) AS SoldUnits,ISNULL(T.CostPrice, 0) AS CostPrice,ISNULL(T.Amount, 0) AS SalesAmount,T.Comments,T.ReturnedDate,T.ReturnedReason,T.ReturnedType,T.StockUpdated FROM SdTransactions T INNER JOIN SdlProducts P ON P.ProductID=T.ProductID WHERE T.PosTabID IS NOT NULL AND T.Cancel_TransactionID IS NULL AND T.ReturnedDate IS NOT NULL AND T.ReturnedDate >= @FromDate AND T.ReturnedDate <= @ToDate";
            if (pProductID>0) {
                sql += " AND T.ProductID = @ProductID";
            }
			if (pStorageAreaID>0) {
                sql += " AND T.StorageAreaID = @StorageAreaID";
            }
			// The semicolon separates the two statements of the batch; the reader then moves from
			// the first to the second with NextResult.
			sql += ";";
            sql += "SELECT  T.TransactionID,T.ProductID,dbo.GetStockBalanceAsUnits(T.ProductID, (ISNULL(T.Quantity, 0) * (CASE WHEN P.SalesQuantity <> 0 THEN P.SalesQuantity ELSE 1 END))) AS SoldUnits,ISNULL(T.CostPrice, 0) AS CostPrice,ISNULL(T.Amount, 0) AS SalesAmount,T.Comments,T.ReturnedDate,T.ReturnedReason,T.ReturnedType,T.StockUpdated FROM SdTransactions T INNER JOIN SdlProducts P ON P.ProductID=T.ProductID WHERE T.PosTabID IS NOT NULL AND T.Cancel_TransactionID IS NULL AND T.ReturnedDate IS NOT NULL AND T.ReturnedDate >= @FromDate AND T.ReturnedDate <= @ToDate";
            if (pProductID>0) {
                sql += " AND T.ProductID = @SmallerUnitProductID";
            }
			if (pStorageAreaID>0) {
                sql += " AND T.StorageAreaID = @StorageAreaID";
            }
            // Loaded only to supply the @SmallerUnitProductID value.
            SdhProduct aProduct = null;
            if (pProductID > 0) {
                aProduct = SdhProducts.GetProduct(pProductID);
            }
            using( DatabaseHandlers.DatabaseInterface.IDatabase aDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler() ) {
                aDatabase.CreateCommand(sql);
                aDatabase.SetCommandTimeout(0);
                aDatabase.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate == System.DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue : pFromDate , System.Data.ParameterDirection.Input);
                aDatabase.AddParameter("@ToDate", System.Data.DbType.DateTime, pToDate, System.Data.ParameterDirection.Input);
                if (pProductID > 0) {
                    aDatabase.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
                    if (aProduct != null && aProduct.ProductID > 0) {
                        aDatabase.AddParameter("@SmallerUnitProductID", System.Data.DbType.Int32, aProduct.SmallUnitsProductID, System.Data.ParameterDirection.Input);
                    }
                }
                if (pStorageAreaID > 0) {
                    aDatabase.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
                }
                using(System.Data.Common.DbDataReader dr = aDatabase.ExecuteReader()) {
                    if (dr.HasRows) {
                        while(dr.Read()) {
                            ReturnsStruct newReturn = new ReturnsStruct();
                            newReturn.TransactionID = aDatabase.SQLGetId(dr, 0);
                            newReturn.ProductID = aDatabase.SQLGetId(dr, 1);
                            newReturn.Units = aDatabase.SQLGetDecimal(dr, 2);
                            newReturn.CostPrice = aDatabase.SQLGetDecimal(dr, 3);
                            // The raw Amount, with no tax removed, unlike SalesStruct.SalesPrice.
                            newReturn.SalesPrice = aDatabase.SQLGetDecimal(dr, 4);
                            newReturn.Comments = aDatabase.SQLGetString(dr, 5);
                            newReturn.ReturnedDate = aDatabase.SQLGetDateTime(dr, 6);
                            newReturn.ReturnedReason = aDatabase.SQLGetString(dr, 7);
                            // Read with GetByte directly rather than through a helper, so the
                            // column has to hold a byte value that maps onto Enums.ReturnedTypes.
                            newReturn.ReturnedType = (Enums.ReturnedTypes)dr.GetByte(8);
                            newReturn.StockReturned = aDatabase.SQLGetBoolean(dr, 9);
                            tmpReturns.Add(newReturn);
                        }
                        // The second result set is read only inside the first set's HasRows
                        // branch. Smaller-unit returns are therefore collected only when the
                        // product itself has returns in the window.
                        if (dr.NextResult() && dr.HasRows) {
                            while (dr.Read()) {
                                ReturnsStruct newReturn = new ReturnsStruct();
                                newReturn.TransactionID = aDatabase.SQLGetId(dr, 0);
                                newReturn.ProductID = aDatabase.SQLGetId(dr, 1);
                                newReturn.Units = aDatabase.SQLGetDecimal(dr, 2);
                                newReturn.CostPrice = aDatabase.SQLGetDecimal(dr, 3);
                                newReturn.SalesPrice = aDatabase.SQLGetDecimal(dr, 4);
                                newReturn.Comments = aDatabase.SQLGetString(dr, 5);
                                newReturn.ReturnedDate = aDatabase.SQLGetDateTime(dr, 6);
                                newReturn.ReturnedReason = aDatabase.SQLGetString(dr, 7);
                                newReturn.ReturnedType = (Enums.ReturnedTypes)dr.GetByte(8);
                                newReturn.StockReturned = aDatabase.SQLGetBoolean(dr, 9);
                                tmpReturns.Add(newReturn);
                            }
                        }
                    }
                }
            }
            // Replaces the earlier list only after both result sets have been read.
            this.mReturns = tmpReturns;
        }
        #endregion
		#endregion
	}
}
